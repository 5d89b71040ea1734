using UnityEngine;

[ExecuteInEditMode]
public class CustomCursor : MonoBehaviour
{
	public Texture	m_Texture;
	// Use this for initialization
	void Start ()
	{
		// Hides the system pointer so only the picture drawn in OnGUI shows.
		Screen.showCursor = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnGUI()
	{
		if(m_Texture != null)
		{
			// Mouse y counts from the bottom and GUI y from the top, so it is flipped.
			GUI.Label(new Rect(Input.mousePosition.x,Screen.height - Input.mousePosition.y,10f,10f),m_Texture);
		}
	}
}
