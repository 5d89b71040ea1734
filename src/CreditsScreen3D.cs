using UnityEngine;

public class CreditsScreen3D : MonoBehaviour
{
	public MainMenuButton m_Back;
	public TextMesh m_Copyright;
	public TextMesh m_Title;
	public Clickable3DObject m_LVGLink;
	public Clickable3DObject m_SSDLink;
	
	// Use this for initialization
	void Start ()
	{
		m_Back.ButtonClicked += new MainMenuButton.ButtonClicked_EventHandler(m_Back_ButtonClicked);
		m_LVGLink.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_LVGLink_OnMousePressed);
		m_SSDLink.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_SSDLink_OnMousePressed);
		m_Copyright.text = "Copyright © 2008-" + System.DateTime.Now.Year + " Northwind Pixel Studio,  All rights reserved.";
		// Appends to whatever title text the scene already holds, so the label keeps its authored
		// prefix.
		m_Title.text += ". " + AppGlobal.mVersion;
	}

	void m_SSDLink_OnMousePressed (object sender)
	{
		Application.OpenURL("http://www.RiverbeatPercussion.example");
	}

	void m_LVGLink_OnMousePressed (object sender)
	{
		Application.OpenURL("http://www.northwindpixel.example");
	}

	void m_Back_ButtonClicked (object sender, string caption)
	{
		// Loads the options scene whatever the caption.
		Application.LoadLevel("GameOptions");
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
