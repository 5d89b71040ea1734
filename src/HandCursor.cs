using UnityEngine;



/// <summary>
/// Helper componene to render the hand cursor in the game and menu area.
/// </summary>
public class HandCursor : MonoBehaviour 
{
	/// <summary>
	/// The cursor to be rendered.
	/// </summary>
	public Texture cursorImage;



    /// <summary>
    /// Show a custom cursor while the left mouse button is held.
    /// </summary>
	void OnGUI ()
	{
	    if (Input.GetMouseButton(0) == true)
	    {
       		// GUI y runs downward while Input.mousePosition y runs upward, so y is flipped. The
       		// cursor is drawn 32x32 with its top-left at the pointer.
       		GUI.DrawTexture(new Rect(Input.mousePosition.x, 
                                     Screen.height - Input.mousePosition.y,
                                     32,32), cursorImage);
	    }
	}
}
