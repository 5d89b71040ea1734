/*
 * Draws a prompt panel with a horizontal row of buttons around the screen centre, shifted by
 * m_PromptOffset, and raises ButtonClicked with the caption of the pressed button. Each frame,
 * OnGUI draws the background box and then a second box with the additional content over the same
 * rectangle. It then lays out one button per caption from left to right. A click plays the press
 * sound unless audio is bypassed or disabled, then notifies any subscribers.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class GUIMessagePrompt : MonoBehaviour 
{
public delegate void ButtonClicked_EventHandler(object sender, string caption);

public Vector2 m_PromptOffset;
public Vector2 m_BackgroundSize = new Vector2(250, 450);
public GUIContent m_GUIContent_Background;
public GUIContent m_GUIContent_Additional;
public GUIStyle m_GUIStyle_Background;
public GUIStyle m_GUIStyle_Additional;
public GUIStyle m_GUIStyle_Buttons;
public float m_ButtonSpacing = 20;
public Vector2 m_ButtonOffset = new Vector2(0, 0);
public Vector2 m_ButtonSize = new Vector2(200, 25);
public string[] m_ButtonCaptions;
public AudioClip m_AudioClip_Pressed;
public bool m_Visible = true;
public bool m_ShowButtonImagesOnly;
public bool m_BypassAudio;

public event ButtonClicked_EventHandler ButtonClicked;

public string Caption
{
	get { return m_GUIContent_Background.text; }
	set { m_GUIContent_Background.text = value; }
}

 
void OnGUI()
{ 
	AppGlobal.AdjustGUI();

    if (m_ButtonCaptions != null && m_Visible)
    {
        Vector2 position = new Vector2(Screen.width * 0.5f + m_PromptOffset.x, Screen.height * 0.5f + m_PromptOffset.y);
        // Span of the row between the first and last button centres, used to centre it.
        float totalWidth = ((m_ButtonCaptions.Length - 1) * (m_ButtonSize.x + m_ButtonSpacing));
        GUI.Box(new Rect(position.x - m_BackgroundSize.x * 0.5f, position.y - m_BackgroundSize.y * 0.5f, m_BackgroundSize.x, m_BackgroundSize.y), m_GUIContent_Background, m_GUIStyle_Background);
        GUI.Box(new Rect(position.x - m_BackgroundSize.x * 0.5f, position.y - m_BackgroundSize.y * 0.5f, m_BackgroundSize.x, m_BackgroundSize.y), m_GUIContent_Additional, m_GUIStyle_Additional);
         

        // The row starts half the span left of centre. With three 200-wide buttons and spacing 20
        // the span is 440, so the first centre sits 220 left of the prompt centre.
        Vector2 location = new Vector2(position.x - totalWidth * 0.5f + m_ButtonOffset.x, position.y + m_ButtonOffset.y);
         
        for (int i = 0; i < m_ButtonCaptions.Length; i++)
        {
            // An empty caption leaves a gap: no button is drawn, but the position still advances
            // below, so the other buttons keep their places.
            if (m_ButtonCaptions[i] != string.Empty)
            {
                if (GUI.Button(new Rect(location.x - m_ButtonSize.x * 0.5f, location.y - m_ButtonSize.y * 0.5f, m_ButtonSize.x, m_ButtonSize.y), (m_ShowButtonImagesOnly ? string.Empty : m_ButtonCaptions[i]), m_GUIStyle_Buttons))
                {
                    HandleButtonClick(m_ButtonCaptions[i]);
                }
            }

            location.x += (m_ButtonSize.x + m_ButtonSpacing);
        } 
    }
}

void HandleButtonClick(string caption)
{
	AudioPlayPress();

    if (ButtonClicked != null) { ButtonClicked(this, caption); }
     
}

public void AudioPlayPress()
{
    if(m_AudioClip_Pressed != null && SoundOptionsScreen.mSoundEnabled && !m_BypassAudio)
		AudioSource.PlayClipAtPoint(m_AudioClip_Pressed, transform.position);
}
 
}
