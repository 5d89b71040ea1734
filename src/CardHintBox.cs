/*
 * Shows the caption of the selected card, or else the highlighted one, in a GUIMessageBox while
 * enabled. ToggleEnabled changes visibility only on a real change and clears the caption when
 * disabling.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMessageBox))]
public class CardHintBox : MonoBehaviour 
{
	GUIMessageBox m_GUIMessageBox;
	bool m_Enabled;
	
	// Use this for initialization
	void Start ()
	{
		m_GUIMessageBox = GetComponentInChildren<GUIMessageBox> ();
		m_GUIMessageBox.Caption = string.Empty; 
		m_GUIMessageBox.m_Visible = m_Enabled;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_Enabled)
		{
			// The selected card takes priority, and when neither is set the previous caption
			// stays.
			if (Globals.mSelectedCard != null)
			{
				m_GUIMessageBox.Caption = Globals.mSelectedCard.Caption;
			}
			else if (Globals.mHighlightedCard != null)
			{
				m_GUIMessageBox.Caption = Globals.mHighlightedCard.Caption;
			}
		}
	}
	
	public void ToggleEnabled (bool bEnabled)
	{
		if (m_Enabled != bEnabled)
		{
			m_GUIMessageBox.m_Visible = bEnabled;
		}
		
		if (!bEnabled)
		{
			m_GUIMessageBox.Caption = string.Empty;
		}
		
		m_Enabled = bEnabled;
	}
}
