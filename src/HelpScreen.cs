using UnityEngine;


/// <summary>
/// Component that just manages scene loading/changing for the Help screen.
/// </summary>
public class HelpScreen : MonoBehaviour
{
	// Handle to the back button.
	public Clickable3DObject m_BackButton;
	
	
	// Start is called just before any of the Update methods is called the first time.
	void Start()
	{
		// The handler is added in Start and never removed; it lives as long as this component.
		m_BackButton.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_BackButton_OnMousePressed);
	}
	
	
	// Handles button press... only events we need right now.
	void m_BackButton_OnMousePressed(object sender)
	{
		// Return to the game options scene.
		Application.LoadLevel("GameOptions");
	}
	
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
