/*
 * Shows a caption on a 3D TextMesh with a background object behind it, and animates both in one of
 * four ways: scrolling, flashing a set number of times, flashing at a fixed period, or bouncing.
 * Setting Caption also sizes the background, doubling its depth scale for captions with a line
 * break. Each Show method sets the mode, caption and position, then schedules timed steps with
 * Invoke. FixedUpdate moves the transform each physics step unless the game is paused, and Hide
 * cancels pending calls and resets state.
 */
using UnityEngine;

public class ScrollingText3D : MonoBehaviour
{
	public enum Behavior
	{
		Stopped,
		Scrolling,
		FlashingTimed,
		FlashingStatic,
		Bouncing
	}
	
	public TextMesh m_TextMesh;
	private Vector2 m_Velocity;			// Movement speed in Unity Units / FixedUpdate
	/// <summary>
	/// This is the period for FlashingStatic toggles and Bouncing reversals. A value of zero or
	/// less ends either loop in Hide.
	/// </summary>
	private float m_SecondsPerSwitch;
	
	private Transform m_LocalTransform;			// ie ScrollingTextPrefab
	private Renderer m_Background;
	public Transform m_BackgroundTransform;
	
	/// <summary>
	/// Holds the real time of the last Bouncing reversal.
	/// </summary>
	private float m_LastBounce;
	
	/// <summary>
	/// Holds the background's scale as captured at Start. Single-line captions restore it.
	/// </summary>
	private Vector3 m_originalSize;
	
	// Use this for initialization
	void Start ()
	{
		m_LocalTransform = transform;
		
		// Hide and the Caption setter use the background renderer and its original scale, so both
		// are read before the first Hide.
		m_Background = m_BackgroundTransform.renderer;
		m_originalSize = m_BackgroundTransform.localScale; 
		Hide();
	}
	
	public string Caption
	{
		get {return m_TextMesh.text;}
		set 
		{ 
			m_TextMesh.text = value; 
			// +Fit background
			Vector3 min = m_TextMesh.renderer.bounds.min;
			Vector3 max = m_TextMesh.renderer.bounds.max;
			m_Background.bounds.SetMinMax(min, max);
			
		    // Only the z scale changes, and it doubles whatever the line count. For example, an
		    // original scale of (1, 1, 0.5) becomes (1, 1, 1).
		    if (value.Contains("\n"))
				m_BackgroundTransform.localScale = new Vector3(m_originalSize.x, m_originalSize.y, m_originalSize.z*2);
			else
				m_BackgroundTransform.localScale = m_originalSize;			
		
			// -Fit
		}
	}
	
	public float SecondsPerSwitch
	{
		get {return m_SecondsPerSwitch;}
	}
	public Color Color
	{
		// Sets the colour on the text's material only, not on the background.
		set { m_TextMesh.renderer.material.color = value; }
	}
	
	public bool IsActive
	{
		get {return (m_Behavior != Behavior.Stopped);}
	}
	
	/// <summary>
	/// Decides what FixedUpdate does. Stopped means there is no movement and IsActive returns
	/// false.
	/// </summary>
	private Behavior m_Behavior = Behavior.Stopped;
	
	// Update is called once per frame
	private void FixedUpdate ()
	{
		
		// While the game is paused, neither movement nor the bounce timing check runs.
		if (PauseButton.mGamePaused)
			return;
		
		switch (m_Behavior)
		{
		case Behavior.Scrolling:
		case Behavior.FlashingTimed:
		case Behavior.FlashingStatic:
			m_LocalTransform.position = new Vector3(m_LocalTransform.position.x + m_Velocity.x, m_LocalTransform.position.y + m_Velocity.y, m_LocalTransform.position.z);
			break;
		case Behavior.Bouncing:
			m_LocalTransform.position = new Vector3(m_LocalTransform.position.x + m_Velocity.x, m_LocalTransform.position.y + m_Velocity.y, m_LocalTransform.position.z);				
			// This check runs every physics step and flips the velocity once a full period has
			// passed in real time.
			SwitchDirectionAndInvoke();
			break;
		}
	}
	
	public void ShowScrolling(string caption, Vector3 origin, Vector2 velocity =  new Vector2(), float lifeTimeInSeconds = 3.0f)
	{
		SwitchVisibility(true);
		// Goes through the Caption setter, so the background is resized for the new text.
		Caption = caption;
		m_LocalTransform.position = origin;
		m_Behavior = Behavior.Scrolling;
		m_Velocity = velocity;		
		Invoke("Hide", lifeTimeInSeconds);
	}
	
	public void ShowFlashingTimed( string caption, Vector3 position, int totalFlashes = 2, float lifeTimeInSeconds = 3.0f)
	{
		m_Behavior = Behavior.FlashingTimed;
		SwitchVisibility(true);
		Caption = caption;
		m_LocalTransform.position = position;
		
		// For example, 4 flashes over 3 s toggle every 0.75 s. With zero flashes nothing is
		// scheduled, and Hide still runs at the end of the lifetime.
		float fractionalSeconds = (lifeTimeInSeconds / totalFlashes);
		for (int i=0; i<totalFlashes; i++)
			Invoke("SwitchVisibility", fractionalSeconds * (i + 1));
		Invoke ("Hide", lifeTimeInSeconds);
	}
	
	public void ShowFlashingStatic(string caption, Vector3 position, float secondsPerSwitch)
	{
		m_Behavior = Behavior.FlashingStatic;
		SwitchVisibility(true);
		Caption = caption;
		m_LocalTransform.position = position;
		m_SecondsPerSwitch = secondsPerSwitch;
		// The first toggle comes one period after showing, and each toggle schedules the next one.
		Invoke("SwitchVisibilityAndInvoke", m_SecondsPerSwitch);
	}
	
	public void ShowBouncingStatic(string caption, Vector3 position, Vector2 velocity, float secondsPerSwitch)
	{
		m_Behavior = Behavior.Bouncing;
		SwitchVisibility(true);
		Caption = caption;
		m_LocalTransform.position = position;
		m_Velocity = velocity;
		m_SecondsPerSwitch = secondsPerSwitch;
		// This seeds the clock for the reversal check, so the first reversal comes one period
		// after showing.
		m_LastBounce = Time.realtimeSinceStartup;
		Invoke("SwitchDirectionAndInvoke", m_SecondsPerSwitch);
	}
	
	
	private void SwitchVisibility()
	{
		// Toggles from the text renderer's enabled flag, and the background is set to match it
		// rather than toggled on its own.
		SwitchVisibility (!m_TextMesh.renderer.enabled);
	}
	
	private void SwitchVisibility(bool enabled)
	{
		m_TextMesh.renderer.enabled = enabled;
		// Turns the background object and its children on or off together with the text.
		m_Background.gameObject.SetActiveRecursively(enabled);
	}
	
	private void SwitchVisibilityAndInvoke()
	{
		// With a period of zero or less, the loop ends in Hide instead of scheduling itself again.
		if (m_SecondsPerSwitch > 0)
		{
			SwitchVisibility();
			Invoke("SwitchVisibilityAndInvoke", m_SecondsPerSwitch);			
		}
		else
			Hide();
	}
	
	private void SwitchDirection()
	{
		m_Velocity = -m_Velocity;
	}
	
	private void SwitchDirectionAndInvoke()
	{
		// With a period of zero or less, the bounce ends in Hide.
		if (m_SecondsPerSwitch > 0)
		{
			if (m_LastBounce + m_SecondsPerSwitch < Time.realtimeSinceStartup)
			{
				SwitchDirection();
				m_LastBounce = Time.realtimeSinceStartup;
			}
		}
		else
			Hide();
	}
	
	/// <summary>
	/// Visibility goes off first, so text and background are hidden before state is reset; pending
	/// Invoke calls are cancelled, so none reaches a caption shown later.
	/// </summary>
	public void Hide()
	{
		CancelInvoke();
		SwitchVisibility (false);
		m_Behavior = Behavior.Stopped;
		// With the period at zero, any later call to either self-scheduling method goes straight
		// to Hide.
		m_SecondsPerSwitch = 0;
		// Colour goes back to white, so a colour set through Color lasts only until the next Hide.
		m_TextMesh.renderer.material.color = Color.white;
		m_Velocity = new Vector2(0,0);
	}
}
