/*
 * Wraps a child TextMesh as a settable caption; Start clears it, then asks the tutorial instance,
 * if one exists, to refill it.
 */
using UnityEngine;

public class TutorialMessageBox : MonoBehaviour 
{
	private TextMesh m_TextMesh;
	
	void Awake()
	{
		m_TextMesh = GetComponentInChildren<TextMesh>();
	}
	
	void Start () 
	{
		Caption = string.Empty;

		//Initialize the page
		if(TutorialBox.mTutorialBox != null)
		{
			TutorialBox.mTutorialBox.Init();
		}
	}
	
	void Update () 
	{

	}
	
	public string Caption
	{
		get
		{
			return m_TextMesh.text;
		}
		set
		{
			m_TextMesh.text = value;
		}
	}
}
