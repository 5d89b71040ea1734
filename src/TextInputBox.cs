using UnityEngine;

/// <summary>
/// A prompt line, the typed text and an "OK" / "Cancel" menu. While enabled it takes the characters
/// typed each frame; return counts as "OK". Listeners read Text and may change the prompt through
/// Caption.
/// </summary>
public class TextInputBox : MonoBehaviour
{
	public delegate void InputComplete_EventHandler(object sender, string caption);
	public event InputComplete_EventHandler InputComplete;

	public string m_DefaultCaption = "Enter a Name";
	public TextMesh m_Caption;
	public TextMesh m_Text;
	public GameMenu3D m_GameMenu3D;

	private string m_Value = string.Empty;

	/// <summary>
	/// Runs the first time Show activates the box.
	/// </summary>
	void Awake()
	{
		m_GameMenu3D.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(m_GameMenu3D_ButtonClicked);
	}

	public string Text
	{
		get { return m_Value; }
	}

	public string Caption
	{
		set { m_Caption.text = value; }
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		enabled = true;

		m_Value = string.Empty;
		m_Text.text = m_Value;
		Caption = m_DefaultCaption;
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
		enabled = false;
	}

	void Update()
	{
		foreach (char c in Input.inputString)
		{
			if (c == '\b')
			{
				if (m_Value.Length > 0)
				{
					m_Value = m_Value.Substring(0, m_Value.Length - 1);
				}
			}
			else if (c == '\n' || c == '\r')
			{
				// The rest of the frame's characters are dropped; a listener may hide the box.
				m_Text.text = m_Value;
				RaiseInputComplete("OK");
				return;
			}
			else
			{
				m_Value += c;
			}
		}

		m_Text.text = m_Value;
	}

	void m_GameMenu3D_ButtonClicked(object sender, string caption)
	{
		RaiseInputComplete(caption);
	}

	void RaiseInputComplete(string caption)
	{
		if (InputComplete != null)
		{
			InputComplete(this, caption);
		}
	}
}
