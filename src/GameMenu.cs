/*
 * Draws a menu as a vertical column of buttons on a background box centred on the screen plus
 * m_MenuOffset, and raises ButtonClicked with the caption of the pressed button. Each OnGUI pass
 * places button centres downward from a start height chosen by m_ButtonsAlignment, and empty
 * captions leave gaps. While m_DisableInput is set, buttons are still drawn and clickable but
 * produce no sound or event.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class GameMenu : MonoBehaviour
{
public enum ButtonsAlignment
{
	TopCenter,
	MiddleCenter,
	BottomCenter
}

public delegate void ButtonClicked_EventHandler(object sender, string caption);

public Vector2 m_MenuOffset;
public bool m_DisableInput;
public Vector2 m_BackgroundSize = new Vector2(250, 450);
public GUIContent m_GUIContent_Background;
public GUIStyle m_GUIStyle_Background;
public GUIStyle m_GUIStyle_Buttons;
public float m_ButtonSpacing = 20;
public ButtonsAlignment m_ButtonsAlignment = ButtonsAlignment.MiddleCenter;
public Vector2 m_ButtonOffset = new Vector2(0, 0);
public Vector2 m_ButtonSize = new Vector2(210, 50);
public string[] m_ButtonCaptions;
public AudioClip m_AudioClip_Pressed;
public bool m_Visible = true;
public bool m_ShowButtonImagesOnly;

public event ButtonClicked_EventHandler ButtonClicked;

 
void OnGUI()
{
	AppGlobal.AdjustGUI();

    if (m_ButtonCaptions != null && m_Visible)
	{
        Vector2 position = new Vector2(Screen.width*0.5f+m_MenuOffset.x, Screen.height*0.5f+m_MenuOffset.y);
        float totalHeight = ((m_ButtonCaptions.Length-1)*(m_ButtonSize.y+m_ButtonSpacing));
		GUI.Box(new Rect(position.x-m_BackgroundSize.x*0.5f, position.y-m_BackgroundSize.y*0.5f, m_BackgroundSize.x, m_BackgroundSize.y), m_GUIContent_Background, m_GUIStyle_Background);
		
        Vector2 location = new Vector2(m_ButtonOffset.x+position.x, 0);

        // TopCenter puts the first button centre at the menu centre, and BottomCenter puts the
        // last one there.
        switch (m_ButtonsAlignment)
        {
			case ButtonsAlignment.TopCenter: location.y = position.y + m_ButtonOffset.y; break;
			// MiddleCenter starts half the column span above centre. With four 50-tall buttons and
			// spacing 20 the span is 210, so the first centre is 105 above and the last 105 below.
			case ButtonsAlignment.MiddleCenter: location.y = position.y - totalHeight * 0.5f + m_ButtonOffset.y; break;
			case ButtonsAlignment.BottomCenter: location.y = position.y - totalHeight + m_ButtonOffset.y; break;
        }
		
		for (int i = 0; i < m_ButtonCaptions.Length; i++)
		{
			if (m_ButtonCaptions[i] != string.Empty)
			{
			    if (GUI.Button(new Rect(location.x-m_ButtonSize.x*0.5f, location.y-m_ButtonSize.y*0.5f, m_ButtonSize.x, m_ButtonSize.y), (m_ShowButtonImagesOnly ? string.Empty : m_ButtonCaptions[i]), m_GUIStyle_Buttons))
			    {
			        HandleButtonClick(m_ButtonCaptions[i]);
			    }
			}
			location.y+=(m_ButtonSize.y+m_ButtonSpacing);
		}
	}
}

void HandleButtonClick(string caption)
{
	if (!m_DisableInput)
	{
		AudioPlayPress();
		
		if (ButtonClicked != null) {ButtonClicked(this, caption);}
	}
}

public void AudioPlayPress()
{
    // Sound plays only when a clip is assigned and SoundOptionsScreen.mSoundEnabled is true.
    if(m_AudioClip_Pressed!=null && SoundOptionsScreen.mSoundEnabled)
           AudioSource.PlayClipAtPoint(m_AudioClip_Pressed, transform.position);
}

}
