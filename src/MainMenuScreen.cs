/*
 * Routes main-menu clicks to levels. It subscribes to the 3D menu's ButtonClicked and loads
 * profiles on Start, then maps each button caption to a level load or to quitting.
 */
using UnityEngine;

public class MainMenuScreen : MonoBehaviour
{
    public GameMenu3D m_GameMenu3D;

    private void Start()
    {
        m_GameMenu3D.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler( m_GameMenu3D_ButtonClicked );
        ProfileScreen.LoadProfiles();
    }

    private void m_GameMenu3D_ButtonClicked( object sender, string caption )
    {
        // Captions must match these strings exactly; any other caption does nothing.
        switch ( caption ) 
        { 
            case "Start Game":
                Application.LoadLevel( "Profiles" );
                break;
            case "Leaderboard":
                Application.LoadLevel( "Leaderboard" );
                break;
            case "Help & Options":
                Application.LoadLevel( "GameOptions" );
                break;
            case "Quit":
                Application.Quit();
                break;
        }
    }

}
