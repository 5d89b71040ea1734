/*
 * Blinks a bar cursor on the TextMesh: every m_FlashDelay seconds, empty text becomes "|", and any
 * other text is trimmed and stripped of bars, so "|" turns empty again.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class FlashingTextCursor3D : MonoBehaviour

{
    public float m_FlashDelay = 0.2f;
    private TextMesh m_TextMesh;
    float m_LastFlash;
	
    void Awake()
	{
        m_TextMesh = GetComponent<TextMesh>();
	}	
	
    void Update()
	{
		//Only operate after the time has lapsed!
        if (m_LastFlash + m_FlashDelay <= Time.time)
		{
			string caption = m_TextMesh.text;
			if (caption == string.Empty)
			{
				caption += "|";
			}
			else
			{
				caption = caption.Trim().Replace("|", string.Empty);
			}
            m_TextMesh.text = caption;
			
			m_LastFlash = Time.time;
		}
	}
}
