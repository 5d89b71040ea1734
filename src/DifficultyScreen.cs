/*
 * Turns clicks on the difficulty menu into scene changes. A difficulty caption stores the chosen
 * level in the static ProfileScreen.mDifficulty before loading the profile options scene, and Back
 * returns to the game type scene.
 */
using UnityEngine;


public class DifficultyScreen : MonoBehaviour
{

public GameMenu3D m_GameMenu3D;

void Start()
{
	m_GameMenu3D.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(m_GameMenu3D_ButtonClicked);	
}

void m_GameMenu3D_ButtonClicked(object sender, string caption)
{
	switch (caption)
	{
		case "Back": Application.LoadLevel("GameType"); break;
		case "Easy": ProfileScreen.mDifficulty = ProfileScreen.Difficulty.Easy; Application.LoadLevel("ProfileOptions"); break;
		case "Normal": ProfileScreen.mDifficulty = ProfileScreen.Difficulty.Normal; Application.LoadLevel("ProfileOptions"); break;
		case "Hard": ProfileScreen.mDifficulty = ProfileScreen.Difficulty.Hard; Application.LoadLevel("ProfileOptions"); break;
	}
}

}
