/*
 * Draws a credits panel with immediate-mode GUI, centered on screen and shifted by m_BoxOffset,
 * stacking labels and link buttons downward by fixed pixel steps. The menu button's Back caption
 * loads the options scene. Because of ExecuteInEditMode, OnGUI also draws in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CreditsScreen : MonoBehaviour
{
	#region PUBLIC FIELDS
	public MainMenuButton 			m_MenuButton;
	public Vector2					m_Dimensions;
	public Vector2					m_BoxOffset;
	public GUIStyle					m_GUIStyle_Header;
	public GUIStyle					m_GUIStyle_Version;
	public GUIStyle					m_GUIStyle_URL;
	public GUIStyle					m_GUIStyle_CreditHeader;
	public GUIStyle					m_GUIStyle_CreditText;
	public AudioClip				m_AudioClip_LinkPress;
	#endregion
	#region UNITY FUNCTIONS
	void Start ()
	{
		m_MenuButton.ButtonClicked += new MainMenuButton.ButtonClicked_EventHandler(m_MenuButton_ButtonClicked);
	}

	void m_MenuButton_ButtonClicked (object sender, string caption)
	{
		// Any caption other than Back is ignored.
		switch(caption)
		{
		case "Back":
			Application.LoadLevel("GameOptions");
			break;
		}
	}
	void Audio_PlayPress()
	{
		if(m_AudioClip_LinkPress != null && SoundOptionsScreen.mSoundEnabled == true)
		{
			AudioSource.PlayClipAtPoint(m_AudioClip_LinkPress,transform.position);
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
	#endregion
	#region GUI
	void OnGUI()
	{
		AppGlobal.AdjustGUI();
		
		Vector2 l_Center = new Vector2(Screen.width * 0.5f + m_BoxOffset.x, Screen.height * 0.5f + m_BoxOffset.y);
		// Centers a box of m_Dimensions on that point: 400 by 300 on an 800 by 600 screen with
		// zero offset gives x 200 and y 150.
		Rect l_Rect = new Rect(l_Center.x - (m_Dimensions.x * 0.5f),l_Center.y -(m_Dimensions.y * 0.5f),m_Dimensions.x,m_Dimensions.y);
		// The background extends 60 units below m_Dimensions.y, while l_Rect keeps the original
		// height for each row.
		GUI.Box(new Rect(l_Rect.x,l_Rect.y,l_Rect.width,l_Rect.height + 60),"Nuke Your Neighbor ver " + AppGlobal.mVersion,m_GUIStyle_Header);
		l_Rect.y += 70;
		// The end year comes from the local clock on every frame.
		GUI.Label(l_Rect,"Copyright © 2008-" + System.DateTime.Now.Year + " Northwind Pixel Studio,  All rights reserved.",m_GUIStyle_CreditText);
		l_Rect.y += 35;
		GUI.Label(l_Rect,"PROGRAMMING, DESIGN, SOUND AND GRAPHICS",m_GUIStyle_CreditHeader);
		l_Rect.y += 25;
		GUI.Label(l_Rect,"Sam Porter",m_GUIStyle_CreditText);
		l_Rect.y += 25;
		// Centers the link horizontally using the style's fixedWidth, so that width must be set in
		// the style for the button to be sized and placed as intended.
		if(GUI.Button(new Rect(l_Rect.x + l_Rect.width * 0.5f - m_GUIStyle_URL.fixedWidth * 0.5f,l_Rect.y,m_GUIStyle_URL.fixedWidth,m_GUIStyle_URL.fixedHeight),"www.NorthwindPixel.example",m_GUIStyle_URL))
		{
			Audio_PlayPress();
			Application.OpenURL("http://www.northwindpixel.example");
		}
		l_Rect.y += 40;
		GUI.Label(l_Rect,"MUSIC AND SOUND",m_GUIStyle_CreditHeader);
		l_Rect.y += 25;
		GUI.Label(l_Rect,"Jamie Cole",m_GUIStyle_CreditText);
		l_Rect.y += 25;
		if(GUI.Button(new Rect(l_Rect.x + l_Rect.width * 0.5f - m_GUIStyle_URL.fixedWidth * 0.5f,l_Rect.y,m_GUIStyle_URL.fixedWidth,m_GUIStyle_URL.fixedHeight),"www.RiverbeatPercussion.example",m_GUIStyle_URL))
		{
			Audio_PlayPress();
			Application.OpenURL("http://www.RiverbeatPercussion.example");
		}
		l_Rect.y += 40;
		GUI.Label(l_Rect,"GRAPHICS",m_GUIStyle_CreditHeader);
		l_Rect.y += 25;
		GUI.Label(l_Rect,"Robin Hale\nMorgan Drake",m_GUIStyle_CreditText);
		l_Rect.y += 50;
		GUI.Label(l_Rect,"For the latest Games, Developer Tools, News and Support\nfrom Northwind Pixel Studio visit www.NorthwindPixel.example",m_GUIStyle_CreditText);
	}
	#endregion
}
