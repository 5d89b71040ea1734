/*
 * Draws a caption in a box centred on the screen position of this object, and runs in edit mode
 * too. Setting Caption rebuilds the content and measures it with the background style, so the box
 * is the measured size times m_BackgroundScale.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class GUIMessageBox : MonoBehaviour
{
private Transform m_LocalTransform;
private GUIContent m_GUIContent_Caption;
public GUIStyle m_GUIStyle_Background;
public string m_DefaultCaption = "GUIMessageBox";
private string m_caption = string.Empty;
public bool m_Visible = true;
public float m_BackgroundScale = 1.4f;
private Vector2 m_CaptionSize;

void Start ()
{
	m_LocalTransform = transform; 
	Caption = m_DefaultCaption;
}

public string Caption
{
    get { return m_caption; }
    set { m_caption = value; m_GUIContent_Caption = new GUIContent(m_caption); m_CaptionSize = m_GUIStyle_Background.CalcSize(m_GUIContent_Caption); }
}

public Color Color
{
    set { m_GUIStyle_Background.normal.textColor = value; }
}

void OnGUI()
{
	AppGlobal.AdjustGUI();

    if (m_Visible)
	{
		Vector3 hudPosition = Camera.allCameras[0].WorldToScreenPoint(m_LocalTransform.position);
		Vector2 size = new Vector2(m_CaptionSize.x*m_BackgroundScale, m_CaptionSize.y *m_BackgroundScale);
		// WorldToScreenPoint counts y from the bottom while GUI rectangles count from the top, so
		// y is flipped against Screen.height.
		GUI.Box(new Rect(hudPosition.x-size.x*0.5f, -(hudPosition.y-Screen.height)-size.y*0.5f, size.x, size.y), m_GUIContent_Caption, m_GUIStyle_Background);
	}
}
 
}
