/*
 * A clickable 3D menu button. Pressing swaps in a pressed material, and releasing restores the
 * original, plays a click sound and raises ButtonClicked with the TextMesh caption. An optional
 * flash interval blinks the button and its text, and CompareTo orders buttons by height.
 */
using UnityEngine;

public class MainMenuButton : MonoBehaviour, System.IComparable<MainMenuButton>
{
    public delegate void ButtonClicked_EventHandler( object sender, string caption );
    public event ButtonClicked_EventHandler ButtonClicked;
    public float m_FlashInterval;
    private float m_LastFlash;
    private TextMesh m_TextMesh;
    //--
    public Material m_Material_Pressed;
    private Material m_Material_Released;
    public AudioClip m_AudioClip_Pressed;

    public bool m_BypassAudio;
    /// <summary>
    /// Compares other against this, so sorting puts higher buttons (larger y) first.
    /// </summary>
    public int CompareTo( MainMenuButton other )
    {
        return other.transform.position.y.CompareTo( this.transform.position.y );
    }
	private void Awake()
	{
        m_TextMesh = GetComponentInChildren<TextMesh>();
        // Saved so OnMouseUp can restore the look after a press replaced it.
        m_Material_Released = renderer.material;
	}

    public void AudioPlayPress() 
    {
        // Sound plays only when audio is not bypassed, a clip is set and sound is enabled in the
        // options.
        if ( !m_BypassAudio )
        {
            if ( m_AudioClip_Pressed != null && SoundOptionsScreen.mSoundEnabled )
            {
                AudioSource.PlayClipAtPoint( m_AudioClip_Pressed, this.transform.position );
            }
        }
    }

    public string Caption
    {
        get { return m_TextMesh == null ? string.Empty : m_TextMesh.text; }
        set { if ( m_TextMesh != null ) m_TextMesh.text = value; }
    }
    private void FixedUpdate()
	{
        // A zero or negative interval disables flashing. Otherwise visibility toggles once per
        // interval, and the text follows the button's renderer.
        if ( m_FlashInterval > 0f && Time.time > m_LastFlash + m_FlashInterval ) 
        {
            renderer.enabled = !renderer.enabled;
            if ( m_TextMesh != null )
            {
                m_TextMesh.renderer.enabled = renderer.enabled;
            }
            m_LastFlash = Time.time;
        }
	}
    private void OnMouseUp() 
    {
        renderer.material = m_Material_Released;
        AudioPlayPress();

        if ( ButtonClicked != null )
        {
            ButtonClicked( this, this.Caption );
        }
    }
    private void OnMouseDown() 
    {
        if ( m_Material_Pressed != null )
        {
            renderer.material = m_Material_Pressed;
        }
    }
}
