/*
 * Shows the caption of the selected card, or else the highlighted one, on a child TextMesh while
 * enabled, polling in FixedUpdate. Both renderers start hidden; ToggleEnabled shows or hides them
 * only on a change and empties the text when disabling.
 */
using UnityEngine;

public class CardHintBox3D : MonoBehaviour 
{
	private TextMesh m_Text;
	private bool m_Enabled;
	private Renderer m_ThisRenderer;
	private Renderer m_TextRenderer;
	
	// Use this for initialization
	void Start ()
	{
		m_Text = GetComponentInChildren<TextMesh> ();
		m_Text.text = string.Empty; 
		m_ThisRenderer = renderer;
		m_TextRenderer = m_Text.renderer;
		
		m_ThisRenderer.enabled = false; 
		m_TextRenderer.enabled = false;
	}
	
	void FixedUpdate ()
	{
		if (m_Enabled)
		{
			// The selected card takes priority, and when neither is set the last caption remains.
			if (Globals.mSelectedCard != null)
			{
				m_Text.text = Globals.mSelectedCard.Caption;
			}
			else if (Globals.mHighlightedCard != null)
			{
				m_Text.text = Globals.mHighlightedCard.Caption;
			}
		}
	}
	
	public void ToggleEnabled (bool bEnabled)
	{
		if (m_Enabled != bEnabled)
		{
			m_ThisRenderer.enabled = bEnabled;
			m_TextRenderer.enabled = bEnabled;
		}
		
		if (!bEnabled)
		{
			m_Text.text = string.Empty;
		}
		
		m_Enabled = bEnabled;
	}
}
