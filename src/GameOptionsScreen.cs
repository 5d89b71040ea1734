/*
 * Maps captions from the options menu to scene loads: help, credits, sound options, or back to the
 * splash scene. Captions not listed are ignored.
 */
using UnityEngine;
  
public class GameOptionsScreen : MonoBehaviour
{
 
public GameMenu3D m_GameMenu3D;

void Start ()
{
    m_GameMenu3D.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(m_GameMenu3D_ButtonClicked);
}

void m_GameMenu3D_ButtonClicked(object sender, string caption)
{
    switch (caption)
    {
		case "How To Play":
    		Application.LoadLevel("Help");
    	break;

	   case "Credits":
		   Application.LoadLevel("Credits");
	   break;
		
		case "Audio":
			Application.LoadLevel("SoundOptions");
		break;
		
		case "Back":
			Application.LoadLevel("Splash");
		break;
    }
}
 
}
