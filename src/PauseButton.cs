/*
 * Toggles a static pause flag when clicked and shows the pause menu while paused. The menu's
 * Resume clears the flag and hides the menu, and Quit leaves through GamePlayScreen.ExitToMenu.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    public static PauseButton mSelf = null;
    public GameMenu3D m_PauseMenu;
    /// <summary>
    /// Static, so other code can check the pause state without a reference.
    /// </summary>
    public static bool mGamePaused;
    // Use this for initialization
    void Start()
    {
        mSelf = this;
        m_PauseMenu.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler( m_PauseMenu_ButtonClicked );
        m_PauseMenu.Visible = false;
    }

    private void m_PauseMenu_ButtonClicked( object sender, string caption )
    {
        switch ( caption ) 
        { 
            case "Resume":
                mGamePaused = false;
                m_PauseMenu.Visible = mGamePaused;
                break;
            case "Quit":
                GamePlayScreen.ExitToMenu();
                break;
        }
    }
    private void OnMouseUp()
    {
        mGamePaused = !mGamePaused;
        m_PauseMenu.Visible = mGamePaused;
    }
}
