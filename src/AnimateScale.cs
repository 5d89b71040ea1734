/*
 * Scales an object between two fractions of its starting localScale at m_Increment per second. It
 * has three modes: grow or shrink once and stop, ping-pong by swapping min and max at each end, or
 * loop by jumping back to min. The direction comes from comparing min and max, so a min above max
 * makes it shrink instead.
 */
using UnityEngine;

public class AnimateScale : MonoBehaviour
{
	public enum AnimationType {
        AnimateAndStop,
        PingPong,
        Loop
	}
	
	Transform m_LocalTransform;
	Vector3 m_DefaultScale;
	/// <summary>
	/// Multiplier applied to m_DefaultScale; it starts at m_MinScalePercentage, so 0.5 halves the
	/// original scale.
	/// </summary>
	float m_CurrentScalePercentage;
	
	public float m_MinScalePercentage;
	public float m_MaxScalePercentage;
	public float m_Increment;
	public AnimationType m_AnimationType;
	
	Vector3 m_MinScale;
	Vector3 m_MaxScale;
	
	// Use this for initialization
	void Awake ()
	{
	    m_LocalTransform = transform;
		m_DefaultScale = m_LocalTransform.localScale;
		m_CurrentScalePercentage = m_MinScalePercentage;
		// Applies the start scale at once so the first frame does not show the default size.
		m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (m_AnimationType)
		{
		case AnimationType.AnimateAndStop:
			if (m_MinScalePercentage < m_MaxScalePercentage)
			{
				if (m_CurrentScalePercentage < m_MaxScalePercentage)
				{
					m_CurrentScalePercentage += m_Increment * Time.deltaTime;
					m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
				}
			}
			else
			{
				// When min equals max, neither branch moves anything.
				if ((m_MinScalePercentage > m_MaxScalePercentage) && (m_CurrentScalePercentage > m_MaxScalePercentage))
				{
					m_CurrentScalePercentage -= m_Increment * Time.deltaTime;
					m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
				}
			}
			break;
			
		case AnimationType.PingPong:
			if (m_MinScalePercentage < m_MaxScalePercentage)
			{
				if (m_CurrentScalePercentage < m_MaxScalePercentage)
				{
					m_CurrentScalePercentage += m_Increment * Time.deltaTime;
					m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
				}
				else
				{
					// Swapping the bounds flips the direction test above, so the next frames
					// shrink toward the old min; a 0.5-to-1.2 range becomes 1.2-to-0.5.
					float nTemp = m_MaxScalePercentage;
					m_MaxScalePercentage = m_MinScalePercentage;
					m_MinScalePercentage = nTemp;
				}
			}
			else
			{
				if ((m_MinScalePercentage > m_MaxScalePercentage) && (m_CurrentScalePercentage > m_MaxScalePercentage))
				{
					m_CurrentScalePercentage -= m_Increment * Time.deltaTime;
					m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
				}
				else
				{
					float nTemp = m_MaxScalePercentage;
					m_MaxScalePercentage = m_MinScalePercentage;
					m_MinScalePercentage = nTemp;
				}
			}
			break;
			
		case AnimationType.Loop:
			if (m_MinScalePercentage < m_MaxScalePercentage)
			{
				if (m_CurrentScalePercentage < m_MaxScalePercentage)
				{
					m_CurrentScalePercentage += m_Increment * Time.deltaTime;
					m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
				}
				else
				{
					// Loop jumps back to min without applying it; the next frame's step applies
					// the new scale.
					m_CurrentScalePercentage = m_MinScalePercentage;
				}
			}
			else
			{
				if ((m_MinScalePercentage > m_MaxScalePercentage) && (m_CurrentScalePercentage > m_MaxScalePercentage))
				{
					m_CurrentScalePercentage -= m_Increment * Time.deltaTime;
					m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
				}
				else
				{
					m_CurrentScalePercentage = m_MinScalePercentage;
				}
			}
			break;
		}	
	}

	/// <summary>
	/// The ScaleTo methods set only the transform. m_CurrentScalePercentage is unchanged, so a
	/// running Update keeps moving from its own value.
	/// </summary>
	public void ScaleToMin ()
	{
		m_LocalTransform.localScale = m_DefaultScale * m_MinScalePercentage;
	}

	public void ScaleToMax ()
	{
		m_LocalTransform.localScale = m_DefaultScale * m_MaxScalePercentage;
	}
	
	public void ScaleToDefault ()
	{
		m_LocalTransform.localScale = m_DefaultScale;
	}
}
