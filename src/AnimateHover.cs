/*
 * Bobs an object up and down from the world position captured in Awake, moving m_HoverSpeed units
 * per second up to m_HoverDistance above that base and back.
 */
using UnityEngine;

public class AnimateHover : MonoBehaviour 
{
    private Vector3 m_InitPosition;
	public float m_HoverDistance;
	public float m_HoverSpeed;
	Transform m_Transform;
	bool m_Rising = true;
	
	void Awake ()	
	{
	    m_Transform = transform;
		Initialize ();	
	}

	/// <summary>
	/// Re-captures the current position as the base, so call it after moving the object to make the
	/// bob range follow.
	/// </summary>
	public void Initialize ()
	{
	    m_InitPosition = m_Transform.position;	
	}
	
	void Update ()
	{
		if (m_Rising)
		{
			if (m_Transform.position.y < m_InitPosition.y + m_HoverDistance)
			{
			   m_Transform.Translate (new Vector3 (0, (m_HoverSpeed * Time.deltaTime), 0));
			}
			else
			{
			   m_Rising = false;
			}
		}
		else
		{
			if (m_Transform.position.y > m_InitPosition.y)
			{
				m_Transform.Translate (new Vector3 (0, -(m_HoverSpeed * Time.deltaTime), 0));
			}
			else
			{
			   m_Rising = true;
			}
		}
	}	
}
