/*
 * Moves an object back and forth along m_HoverSpeed, applied per second through Translate in local
 * axes. It runs between the start position and a switch point at start + m_HoverSpeed *
 * m_HoverDistance, snapping to the far end at each turn.
 */
using UnityEngine;

public class AnimatePosition : MonoBehaviour
{
	private Vector3 m_InitPosition;
	private Vector3 m_SwitchPosition;
	public float m_HoverDistance;
	public Vector3 m_HoverSpeed;
	Transform m_Transform;
	bool m_Forward = true;
	
	// Use this for initialization
	void Awake ()	
	{
	    m_Transform = transform;
	}
	
	void Start ()
	{
	    m_InitPosition = m_Transform.position;	
		// A speed of (2,0,0) with distance 3 puts the switch point 6 units along x from the start.
		m_SwitchPosition = m_InitPosition + (m_HoverSpeed * m_HoverDistance);
	}
	
	public void Initialize ()
	{
	    m_Forward = true;
		m_Transform.position = m_InitPosition;
		m_SwitchPosition = m_InitPosition + (m_HoverSpeed * m_HoverDistance);
	}
	
	void OnEnabled ()
	{
		Initialize ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_Forward)
		{
			// The forward leg ends when the distance from the start reaches m_HoverDistance, and
			// the object then jumps to m_SwitchPosition.
			if (Vector3.Distance (m_Transform.position, m_InitPosition) < m_HoverDistance)
			{
			   m_Transform.Translate (m_HoverSpeed * Time.deltaTime);
			}
			else
			{
				m_Forward = false;
				m_Transform.position = m_SwitchPosition;
			}
		}
		else
		{
			// The return leg ends once the object is m_HoverDistance from the switch point, and it
			// then snaps back to the start.
			if (Vector3.Distance (m_Transform.position, m_SwitchPosition) < m_HoverDistance)
			{
			   m_Transform.Translate (m_HoverSpeed * -Time.deltaTime);
			}
			else
			{
			   m_Forward = true;
			   m_Transform.position = m_InitPosition;
			}
		}
	}
}
