/*
 * Blinks this object's MeshRenderer and those of its children, keeping them visible for
 * m_VisibleDuration seconds and hidden for m_HiddenDuration. Enabling resets it to visible, and
 * the first Update starts the timer.
 */
using UnityEngine;

[RequireComponent (typeof (MeshRenderer))]
public class AnimateVisibility : MonoBehaviour
{
	public float m_VisibleDuration = 1;
	public float m_HiddenDuration = 1;
	private float m_LastSwitch;
	private float m_WaitDuration;
	private MeshRenderer m_MeshRenderer;
	private MeshRenderer[] m_ChildMeshRenderers;
	private bool m_Enabled;
	
	// Use this for initialization
	void Awake ()
	{
		m_MeshRenderer = GetComponent<MeshRenderer> ();
		// GetComponentsInChildren includes this object's own renderer, so that renderer is toggled
		// through both fields.
		m_ChildMeshRenderers = GetComponentsInChildren<MeshRenderer> ();
	}
	
	public void Initialize ()
	{
		m_LastSwitch = 0;
		ToggleRenderers (true);
	}
	
	void OnEnable ()
	{
		Initialize ();
	}
	
	public void ToggleRenderers (bool enabled)
	{
		if (m_MeshRenderer != null)
		{
			m_MeshRenderer.enabled = enabled;
		}
		
		if (m_ChildMeshRenderers != null)
		{
			for (int i = 0; i < m_ChildMeshRenderers.Length; i++)
			{
				m_ChildMeshRenderers [i].enabled = enabled;	
			}
		}
		
		m_Enabled = enabled;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Zero marks a fresh start after Initialize, so the first visible span is timed from this
		// frame.
		if (m_LastSwitch == 0)
		{
			ToggleRenderers (true);	
			m_LastSwitch = Time.time;
			m_WaitDuration = m_VisibleDuration;
		}
		else if ((m_LastSwitch + m_WaitDuration) < Time.time)
		{
			// Flips from the last applied state and then picks the duration for the new state.
			bool visible = !m_Enabled;
			ToggleRenderers (visible);
			if (visible)
			{
				m_WaitDuration = m_VisibleDuration;
			}
			else
			{
				m_WaitDuration = m_HiddenDuration;
			}
			m_LastSwitch = Time.time;
		}
	}
}
