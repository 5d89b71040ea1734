/*
 * Shows a white logo background for three seconds, then darkens it each frame and loads the
 * "Splash" level once the red channel reaches zero.
 */
using UnityEngine;

public class LogoScreen : MonoBehaviour
{
    private bool m_fadingOut;
    private float m_FadeRate = .035f;

    public MeshRenderer m_Background;

    private Material m_bgMaterial;
    void Start()
    {
        // sharedMaterial is edited directly, so the color change applies to every renderer using
        // that material.
        m_bgMaterial = m_Background.renderer.sharedMaterial;
        m_bgMaterial.color = Color.white;
        Invoke( "StartFadeOut", 3f );
    }
    void Update()
    {
        if ( m_fadingOut )
        {
            Color backgroundColor = m_bgMaterial.color;

            if ( backgroundColor.r > 0.0f )
            {
                // Starting from white, a step of 0.035 per frame takes 29 frames before red drops
                // to zero or below.
                m_bgMaterial.color = new Color( backgroundColor.r - m_FadeRate, backgroundColor.g - m_FadeRate, backgroundColor.b - m_FadeRate, 1f );
            }
            else
            {
                Application.LoadLevel( "Splash" );
            }
        }
    }
    private void StartFadeOut()
    {
        m_fadingOut = true;
    }
}
