/*
 * Plays looping background music from one persistent instance reached through static methods. Play
 * swaps clips at a fixed volume of 0.25. StartFadeIn and StartFadeOut set a fade state that
 * FixedUpdate advances until FadeEnded clears it, and a new fade is ignored while another is
 * running. Play and both fade starters return early when music is disabled in the options or no
 * instance exists.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController mSelf;
    public AudioClip m_AudioClip_Menu;
    public AudioClip m_AudioClip_Postgame;
    public enum Clip { Menu, Postgame }
    public enum State { None, FadingOut, FadingIn }
    private State m_State;

    /// <summary>
    /// The Z position at Awake, restored whenever the menu clip plays.
    /// </summary>
    private float m_MenuZ;
    private float m_InitialVolume = .25f;
    private float m_FadeSpeed;

    private void Awake()
    {
        mSelf = this;
        m_MenuZ = transform.position.z;
        DontDestroyOnLoad( mSelf.gameObject );
        Play( Clip.Menu );
    }
    public void ResetZPosition()
    {
        transform.position = new Vector3( transform.position.x, transform.position.y, m_MenuZ );
    }
    public void SetZPosition( float z )
    {
        transform.position = new Vector3( transform.position.x, transform.position.y, z );
    }
    public static void Play( Clip clip )
    { 
        if ( !SoundOptionsScreen.mMusicEnabled || mSelf == null ) return;

        if ( mSelf.audio != null && mSelf.audio.isPlaying ) 
            mSelf.audio.Stop();

        switch ( clip ) 
        { 
           
            case Clip.Menu:
                // Menu and Postgame both reset the volume to 0.25; only Menu also moves the object
                // back to its starting Z.
                mSelf.audio.volume = mSelf.m_InitialVolume;
                mSelf.audio.clip = mSelf.m_AudioClip_Menu;
                mSelf.ResetZPosition();
                break;
            case Clip.Postgame:
                mSelf.audio.volume = mSelf.m_InitialVolume;
                mSelf.audio.clip = mSelf.m_AudioClip_Postgame;
                break;
        }

        mSelf.audio.loop = true;
        mSelf.audio.Play();

    }
    /// <summary>
    /// Only clears looping, so the current clip plays to its end and then stops.
    /// </summary>
    public static void Stop()
    {
        if ( mSelf.audio != null )
        {
            mSelf.audio.loop = false;
        }
    }
    public static void StopImmediately()
    {
        if ( mSelf.audio != null )
        {
            mSelf.audio.Stop();
        }
    }


    public static void StartFadeIn( Clip clip, float fadeSpeed )
    {
        if ( !SoundOptionsScreen.mMusicEnabled || mSelf == null ) return;
        if ( mSelf.m_State == State.None )
        {
            mSelf.m_State = State.FadingIn;
            mSelf.m_FadeSpeed = fadeSpeed;
            Play( clip );
            // Set after Play, so the clip starts silent and FixedUpdate raises the volume.
            mSelf.audio.volume = 0;
        }
    }
    public static void StartFadeOut( float fadeSpeed )
    {
        if ( !SoundOptionsScreen.mMusicEnabled || mSelf == null ) return;

        // Ignored while a fade is running. The volume jumps to 0.25 before fading down.
        if ( mSelf.m_State == State.None )
        {
            mSelf.m_State = State.FadingOut;
            mSelf.m_FadeSpeed = fadeSpeed;
            mSelf.audio.volume = mSelf.m_InitialVolume;
        }
    }

    private void FixedUpdate()
    {
        switch ( m_State )
        { 
            case State.FadingIn:
                if ( audio.volume < m_InitialVolume )
                {
                    // Time.deltaTime here is the fixed timestep. At a speed of 0.1, rising from 0
                    // to 0.25 takes 2.5 seconds, and the clamp stops the volume at 0.25.
                    audio.volume = Mathf.Clamp( audio.volume + Time.deltaTime * m_FadeSpeed, audio.volume, m_InitialVolume );
                }
                else
                {
                    FadeEnded();
                }
                break;
            case State.FadingOut:
                if ( audio.volume > 0 )
                {
                    audio.volume = Mathf.Clamp( audio.volume - Time.deltaTime * m_FadeSpeed, 0, m_InitialVolume );
                }
                else
                {
                    FadeEnded();
                }
                break;
        }
    }
    private void FadeEnded()
    {
        switch ( m_State )
        {
            case State.FadingIn:
                break;
            case State.FadingOut:
                // A finished fade-out stops playback; a fade-in just ends with the clip playing.
                audio.Stop();
                audio.loop = false;
                break;
        }

        m_State = State.None;
    }
}
