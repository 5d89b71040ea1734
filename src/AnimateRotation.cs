using System;
using UnityEngine;

public class AnimateRotation : MonoBehaviour
{
	public Vector3 m_rotationSpeed;
    private Vector3 m_InitialRotationSpeed;
	public bool m_Alternate;
	public bool m_Randomize;
	private Quaternion m_DefaultRotation;
	Transform m_Transform;
	
	// Use this for initialization
	void Awake ()	
	{
	    m_Transform = transform;
		m_DefaultRotation = m_Transform.localRotation;
		m_InitialRotationSpeed = m_rotationSpeed;
	}
	
	// Use this for initialization
	void Start ()	
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_Transform.localRotation *= Quaternion.Euler (m_rotationSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Each enable resets the pose and picks a new speed from the speed captured in Awake, so
	/// repeated enables do not compound.
	/// </summary>
	void OnEnable ()
	{
		m_Transform.localRotation = m_DefaultRotation;

		// With m_Alternate, half the enables spin in reverse and the other half take the initial
		// speed.
		if (m_Alternate)
		{
			if (UnityEngine.Random.Range (0, 2) == 0)
			{
				m_rotationSpeed = -m_InitialRotationSpeed;	
			}
			else
			{
				m_rotationSpeed = m_InitialRotationSpeed;
			}
		}
		else
		{
			m_rotationSpeed = m_InitialRotationSpeed;
		}

		// Randomizing draws each axis within plus or minus the chosen speed, so a zero axis stays
		// zero.
		if (m_Randomize)
		{
			m_rotationSpeed = new Vector3 (UnityEngine.Random.Range (-m_rotationSpeed.x, m_rotationSpeed.x),
				UnityEngine.Random.Range (-m_rotationSpeed.y, m_rotationSpeed.y),
				UnityEngine.Random.Range (-m_rotationSpeed.z, m_rotationSpeed.z));
		}
	}
}
