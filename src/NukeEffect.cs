/*
 * Plays a timed explosion at the pile position from three particle emitters cloned from prefabs at
 * Start. ShowNukeEmitters positions them, plays the sound and schedules the stages with Invoke.
 * HideEmitters cancels all pending stages and stops every emitter.
 */
using UnityEngine;

public class NukeEffect : MonoBehaviour
{
    public ParticleEmitter m_FirePlumePrefab;
    private ParticleEmitter m_FirePlume;
    public ParticleEmitter m_SmokePlumePrefab;
    private ParticleEmitter m_SmokePlume;
    public ParticleEmitter m_FireRingPrefab;
    private ParticleEmitter m_FireRing;
    private bool m_IsVisible;
    public bool IsVisible
    {
        get { return m_IsVisible; }
    }
    //--
    public AudioClip m_NukeExplosionClip;

    // Use this for initialization
    void Start()
    {
        m_IsVisible = false;
        // Each clone starts with emission off. SetPositions and the show and hide methods use all
        // three clones, so all three prefabs must be assigned.
        if ( m_FirePlumePrefab != null )
        {
            m_FirePlume = (ParticleEmitter)Instantiate( m_FirePlumePrefab );
            m_FirePlume.emit = false;
        }
        if ( m_SmokePlumePrefab != null )
        {
            m_SmokePlume = (ParticleEmitter)Instantiate( m_SmokePlumePrefab );
            m_SmokePlume.emit = false;
        }
        if ( m_FireRingPrefab != null )
        {
            m_FireRing = (ParticleEmitter)Instantiate( m_FireRingPrefab );
            m_FireRing.emit = false;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
    private void SetPositions( Vector3 position ) 
    {
        position.z = -2; //2 units in front of black backdrop
        m_FirePlume.transform.position = position;
        m_SmokePlume.transform.position = position;
        m_FireRing.transform.position = position;
    }
    /// <summary>
    /// Timeline from the call: the fire plume and ring turn on at 0, the ring turns off at 0.5 s,
    /// smoke turns on at 1.5 s, the fire plume turns off at 2 s, and smoke turns off with IsVisible
    /// going false at 2.5 s.
    /// </summary>
    public void ShowNukeEmitters()
    {
        SetPositions( Globals.GetCardCenterPosition( Globals.CardPosition.Pile ) );
        AudioPlayExplosion();

        m_FirePlume.emit = true;
        m_IsVisible = true;
        Invoke( "HideFirePlume", 2f );

        ShowFireRing();
        Invoke( "ShowSmokePlume", 1.5f );
        
    }
    private void ShowSmokePlume() 
    {
        m_SmokePlume.emit = true;
        Invoke( "HideSmokePlume", 1f );
    }
    private void ShowFireRing() 
    {
        m_FireRing.emit = true;
        Invoke( "HideFireRing", .5f );
    }
    private void HideSmokePlume()
    {
        m_SmokePlume.emit = false;
        m_IsVisible = false;
    }
    private void HideFireRing()
    {
        m_FireRing.emit = false;
    }
    private void HideFirePlume()
    {
        m_FirePlume.emit = false;
    }
    public void HideEmitters()
    {
        // Removes every pending Invoke on this component, so no later stage turns an emitter back
        // on.
        CancelInvoke();
        ToggleEmitters( false );
    }

    private void ToggleEmitters( bool bEmit ) 
    {
        m_FirePlume.emit = bEmit;
        m_SmokePlume.emit = bEmit;
        m_FireRing.emit = bEmit;
        m_IsVisible = bEmit;
    }

    public void AudioPlayExplosion()
    {
        if ( m_NukeExplosionClip != null && SoundOptionsScreen.mSoundEnabled )
        {
            // Plays at the pile's center.
            AudioSource.PlayClipAtPoint( m_NukeExplosionClip, Globals.GetCardCenterPosition( Globals.CardPosition.Pile ) );
        }
    }
}
