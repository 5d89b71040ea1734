using UnityEngine;


/// <summary>
/// Abstarct away all rendering for the game type screen.
/// Handles loading of the next scene.
/// </summary>
public class GameTypeScreen : MonoBehaviour
{
	// Game Menu 3D object to render this scene for us.
	public GameMenu3D m_GameMenu3D;
	
	
	void Awake()
	{
		m_GameMenu3D.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(this.m_GameMenu3D_ButtonClicked);
	}

	
	// Handle a button click.
	// Usually should just be to switch to another scene. Replace functionality of OnMouseDown handler.
	void m_GameMenu3D_ButtonClicked(object	sender,
									string	caption)
	{
		// The caption text chooses the action. A caption not listed here does nothing.
		switch(caption)
		{
			case "Back":
				Application.LoadLevel("Profiles");
				break;
			
			case "Classic":
				// The game type is stored statically before the scene loads so later scenes can
				// read it.
				ProfileScreen.mGameType = ProfileScreen.GameType.Classic;
				Application.LoadLevel("Difficulty");
				break;
		
			case "Elimination":
				ProfileScreen.mGameType = ProfileScreen.GameType.Elimination;
				Application.LoadLevel("Difficulty");
				break;
				
		}	
	}
}
