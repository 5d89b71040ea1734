/*
 * Pulses a text mesh by scaling it between its starting size and m_MaxScalePercentage times that
 * size, reversing direction every m_SwitchDuration seconds.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class PulsingText : MonoBehaviour {
	
	private Transform m_LocalTransform;
	private Vector3 m_InitalScale;
	private float m_LastSwitch = 0;
	private bool m_Increase = false;
  	public float m_ScaleIncrement = 0.1f;
	public float m_SwitchDuration = 1f;
	public float m_MaxScalePercentage = 2f;
	private float m_ScalePercentage = 1f;
	
	// Use this for initialization
	void Awake () 
    {
        m_LocalTransform = transform;
        m_InitalScale = transform.localScale;
    }
	
	// Update is called once per frame
	void Update () {
	
        if( m_Increase )
			m_ScalePercentage += m_ScaleIncrement * Time.deltaTime;
		else
			m_ScalePercentage -= m_ScaleIncrement * Time.deltaTime;
		
		// The clamp holds the scale at a limit for the rest of a half-cycle; with the defaults it
		// only moves between 1.0 and 1.1.
		m_ScalePercentage = Mathf.Clamp(m_ScalePercentage, 1f, m_MaxScalePercentage);
		
				
        m_LocalTransform.localScale = m_InitalScale * m_ScalePercentage;
		
		if( m_LastSwitch + m_SwitchDuration <= Time.time )
		{
			m_Increase = !m_Increase;
			m_LastSwitch = Time.time;
		}
	}
}
