/*
 * A GUITexture button that acts on mouse down rather than on release. Only the Restart type does
 * anything, resetting the match through Globals.
 */
using UnityEngine;

[RequireComponent( typeof( GUITexture ) )]
public class MenuButton : MonoBehaviour
{
    public enum ButtonType { Restart, PageLeft, PageRight }
    public ButtonType m_ButtonType;
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnMouseUp() 
    {
        //do nothing
    }
    
    private void OnMouseDown()
    {
        HandleClick();
    }

    private void HandleClick()
    {
        // PageLeft and PageRight have no case here, so clicking them has no effect.
        switch (m_ButtonType)
        {
           case ButtonType.Restart:
                Globals.ResetMatch();
                break;
        }
    }
}
