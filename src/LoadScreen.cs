/*
 * Shows a full-screen loading caption while a level loads and keeps it up for at least a minimum
 * time. The static Load overloads call Show on the live instance, start the level load and then
 * mark the load complete. Update hides the texture once the load flag is set and m_MinimumDuration
 * has passed, and starts a music fade-out. OnGUI draws the caption with up to three animated dots
 * while it is visible.
 */
using UnityEngine;

[RequireComponent( typeof( GUITexture ) )]
public class LoadScreen : MonoBehaviour
{
    /// <summary>
    /// The one live instance. When it is null, Load skips Show, so the level still loads but
    /// nothing is drawn.
    /// </summary>
    public static LoadScreen instance = null;

    public float m_MinimumDuration = 3f;

    public GUIStyle m_GUIStyle_Caption;
    public string m_Caption = "Loading";

    private float m_LastAnimation;
    private int m_AnimationIteration;
    private static float mStartTime;
    private static bool mLoadComplete;
    public static bool mIsVisible;

    private void Awake()
    {
        // A newer instance replaces the old one, and the old GameObject goes with it, so its
        // texture can't stay on screen.
        if ( instance != null )
            Destroy( instance.gameObject );

        instance = this;
        instance.guiTexture.enabled = false;
        // GUITexture positions are in viewport units, so this centers the texture.
        transform.position = new Vector3( 0.5f, 0.5f, 0 );
        // Kept across level loads, because the load it covers replaces the current scene.
        DontDestroyOnLoad( gameObject );
        DontDestroyOnLoad( instance );
    }

    public static void Load( int index )
    {
        if ( instance != null )
        {
            instance.Show();
        }

        Application.LoadLevel( index );
        // Set after LoadLevel returns. Show cleared this flag first, so Update cannot hide the
        // screen before this point.
        mLoadComplete = true;
        
    }

    public static void Load( string name )
    {
        if ( instance != null )
        {
            instance.Show();
        }

        Application.LoadLevel( name );
        mLoadComplete = true;
    }

    private void Show()
    {
        instance.guiTexture.enabled = true;
        m_AnimationIteration = 0;
        m_LastAnimation = 0f;
        mIsVisible = true;
        mLoadComplete = false;
        mStartTime = Time.time;
    }

    private void Update()
    {
        if ( mIsVisible && mLoadComplete )
        {
            // With the default of 3 seconds, a Show at time 10 keeps the screen up until Time.time
            // reaches 13, even if loading finished sooner.
            if ( Time.time >= mStartTime + m_MinimumDuration )
            {
                instance.guiTexture.enabled = false;
                mIsVisible = false;
                MusicController.StartFadeOut( .1f );
            }
        }
    }
    private void OnGUI()
    {
        AppGlobal.AdjustGUI();
        if ( mIsVisible ) 
        {
            int maxAnimationIterations = 3;

            string caption = m_Caption;

            // Every half second the dot count steps 0, 1, 2, 3 and back to 0.
            if ( Time.time > m_LastAnimation + 0.5f )
            {
                if ( m_AnimationIteration < maxAnimationIterations )
                {
                    m_AnimationIteration++;
                }
                else
                {
                    m_AnimationIteration = 0;
                }
                m_LastAnimation = Time.time;
            }

            // Pads with spaces to three characters so the caption keeps its width. For example,
            // iteration 2 gives "Loading.. ".
            for ( int i = 0; i < maxAnimationIterations; i++ )
            {
                if ( i < m_AnimationIteration )
                {
                    caption += ".";
                }
                else
                    caption += " ";
            }
            GUI.Box( new Rect( 0, 0, Screen.width, Screen.height ), caption, m_GUIStyle_Caption );
        }
    }

}
