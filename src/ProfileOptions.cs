/*
 * Menu for the chosen profile: on start it titles the screen with the profile, game type and
 * difficulty kept statically by ProfileScreen, then turns each button caption into a scene load.
 */
using UnityEngine;

public class ProfileOptions : MonoBehaviour {

	public GameMenu3D m_GameMenu3D;
	public TextMesh m_Heading;
	
	// Use this for initialization
	void Start () {
		m_GameMenu3D.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(m_GameMenu3D_ButtonClicked);
		
		m_Heading.text = ProfileScreen.mCurrentProfile +
			" - " + ProfileScreen.mGameType.ToString() +
			" - " + ProfileScreen.mDifficulty.ToString();
	}

	void m_GameMenu3D_ButtonClicked (object sender, string caption)
	{
		switch (caption)
		{
			case "Begin Match":
				// Only this case deactivates the menu objects before the load starts, and it loads
				// through LoadScreen rather than loading the level directly.
				ToggleMenu(false);
				LoadScreen.Load("GamePlay");
				break;
			case "View Record":
				Application.LoadLevel("PlayerRecords");
				break;
			case "Change Difficulty":
				Application.LoadLevel("Difficulty");
				break;
			case "Back":
				Application.LoadLevel("Profiles");
				break;
		}
	}
	
	void ShowMenu()
	{
		ToggleMenu(true);
	}
	
	void ToggleMenu(bool Show)
	{
		m_GameMenu3D.gameObject.SetActiveRecursively(Show);
	}

}
