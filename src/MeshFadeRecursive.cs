/*
 * Fades every MeshRenderer under this object between transparent and each renderer's starting
 * alpha. StartFadeIn or StartFadeOut sets the direction, the speed and a starting alpha, and
 * Update then steps all alphas each frame through IncrementAlpha. When every renderer has reached
 * its end value, the state returns to None and OnFadeComplete fires once with the direction that
 * finished.
 */
using UnityEngine;

public class MeshFadeRecursive : MonoBehaviour
{
    public delegate void OnFadeComplete_EventHandler( FadeState fadeState );
    public event OnFadeComplete_EventHandler OnFadeComplete;
    
    public enum FadeState { None, FadeIn, FadeOut }
    public float m_FadeSpeed = 5f;

    private FadeState m_FadeState;

    private MeshRenderer[] m_MeshRenderers;

    /// <summary>
    /// The alpha each material had at Awake; it caps all later alpha values.
    /// </summary>
    private float[] m_MaxAlphas;

    /// <summary>
    /// A per-renderer flag that is set once that renderer hits its target. The fade ends only when
    /// all flags are set.
    /// </summary>
    private bool[] m_FadeComplete;
    
    private void Awake()
    {
        m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
        m_MaxAlphas = new float[m_MeshRenderers.Length];
        m_FadeComplete = new bool[ m_MeshRenderers.Length];

        for ( int i = 0; i < m_MeshRenderers.Length; i++ )
        {
            m_MaxAlphas[ i ] = m_MeshRenderers[i].material.color.a;
        }
    }
    public FadeState CurrentState
    {
        get { return m_FadeState; }
    }
    private void Start()
    {
    }
    private void ResetCompleteFlags()
    {
        for ( int i = 0; i < m_FadeComplete.Length; i++ )
        {
            m_FadeComplete[ i ] = false;
        }
    }
    private bool FadeComplete 
    { 
        get 
        { 
            // With no renderers this is true at once, so a fade completes on its first Update.
            for ( int i = 0; i < m_FadeComplete.Length; i++ )
            {
                if ( !m_FadeComplete[ i ] ) return false;
            }
            return true;
        } 
    }
    private void Update()
    {
        switch ( m_FadeState )
        { 
            case FadeState.FadeOut:
                
                if ( IncrementAlpha( -m_FadeSpeed * Time.deltaTime ) )
                {
                    m_FadeState = FadeState.None;
                    if ( OnFadeComplete != null )
                    {
                        OnFadeComplete( FadeState.FadeOut );
                    }
                }
               
                break;
            case FadeState.FadeIn:
                if ( IncrementAlpha( m_FadeSpeed * Time.deltaTime ) )
                {
                    m_FadeState = FadeState.None;
                    if ( OnFadeComplete != null )
                    {
                        OnFadeComplete( FadeState.FadeIn );
                    }
                }
               
                break;
        }
    }
    public void SetAlpha( float a )
    {
        for ( int i = 0; i < m_MeshRenderers.Length; i++ )
        {
            Color c = m_MeshRenderers[ i ].material.color;
            c.a = Mathf.Clamp( a, 0f, m_MaxAlphas[ i ] );
           
            m_MeshRenderers[ i ].material.color = c;
        }
    }
    private bool IncrementAlpha( float alphaToAdd )
    { 
        //change the alpha on all meshrenders
        for ( int i = 0; i < m_MeshRenderers.Length; i++ )
        {
            Color m = m_MeshRenderers[ i ].material.color;
            // Clamping to the max makes the equality test below exact. With a max of 0.8, a speed
            // of 2 and 0.1 s frames, alpha goes 0.2, 0.4, 0.6 and then 0.8, and that renderer is
            // done.
            float a = Mathf.Clamp01( m.a + alphaToAdd );
            m.a = Mathf.Clamp( a, 0f, m_MaxAlphas[ i ] );
            if ( alphaToAdd < 0f &&  m.a == 0f ) 
            {
                m_FadeComplete[ i ] = true;
            }
            else if ( alphaToAdd > 0f && m.a == m_MaxAlphas[ i ] )
            {
                m_FadeComplete[ i ] = true;
            }

            m_MeshRenderers[ i ].material.color = m;
        }

        return FadeComplete;
    }

    public void StartFadeIn( float speed ) 
    {
        // Snaps to fully transparent first, so a fade-in always starts from zero.
        SetAlpha( 0f );
        m_FadeSpeed = speed;
        m_FadeState = FadeState.FadeIn;
        ResetCompleteFlags();
    }
    public void StartFadeOut( float speed ) 
    {
        // Clamped per renderer, so this restores each starting alpha rather than forcing 1.
        SetAlpha( 1f );
        m_FadeSpeed = speed;
        m_FadeState = FadeState.FadeOut;
        ResetCompleteFlags();
    }

   
}
