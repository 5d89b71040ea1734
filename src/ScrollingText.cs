/*
 * Shows a caption in a child GUIMessageBox and animates it in one of four ways: scrolling at a
 * fixed velocity, flashing a set number of times, flashing at a fixed period, or bouncing back and
 * forth. Each Show method sets the mode, caption and position, then schedules its timed steps with
 * Invoke. FixedUpdate moves the transform each physics step unless the game is paused. Hide
 * cancels pending calls and resets the mode, period, visibility, colour and velocity.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScrollingText : MonoBehaviour
{
	public enum Behavior
	{
		Stopped,
		Scrolling,
		FlashingTimed,
		FlashingStatic,
		Bouncing
	}
	
	private Vector2 m_Velocity;			// Movement speed in Unity Units / FixedUpdate
	/// <summary>
	/// This is the period for FlashingStatic toggles and Bouncing reversals. A value of zero or
	/// less ends either loop in Hide.
	/// </summary>
	private float m_SecondsPerSwitch;
	
	private Transform m_LocalTransform;			// ie ScrollingTextPrefab
	
	/// <summary>
	/// Holds the real time of the last Bouncing reversal.
	/// </summary>
	private float m_LastBounce;
	
	GUIMessageBox m_GUIMessageBox;
	// Use this for initialization
	void Start ()
	{
		// The Show methods, properties and Hide use these cached fields, so Start must run before
		// any of them is called.
		m_GUIMessageBox = GetComponentInChildren<GUIMessageBox>();
		m_LocalTransform = transform;
		
		Hide();
	}
	
	public string Caption
	{
		get {return m_GUIMessageBox.Caption;}
	}
	
	public float SecondsPerSwitch
	{
		get {return m_SecondsPerSwitch;}
	}
	
	public Color Color
	{
		set { m_GUIMessageBox.Color = value; }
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
		
		// The flashing modes never set a velocity, so they move only if one is still set, which is
		// zero after Hide.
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
	
	/// <summary>
	/// Velocity defaults to zero, which leaves the caption in place until Hide runs after
	/// lifeTimeInSeconds.
	/// </summary>
	public void ShowScrolling(string caption, Vector3 origin, Vector2 velocity =  new Vector2(), float lifeTimeInSeconds = 3.0f)
	{
		SwitchVisibility(true);
		m_GUIMessageBox.Caption = caption;
		m_LocalTransform.position = origin;
		m_Behavior = Behavior.Scrolling;
		m_Velocity = velocity;		
		Invoke("Hide", lifeTimeInSeconds);
	}
	
	public void ShowFlashingTimed( string caption, Vector3 position, int totalFlashes = 2, float lifeTimeInSeconds = 3.0f)
	{
		m_Behavior = Behavior.FlashingTimed;
		SwitchVisibility(true);
		m_GUIMessageBox.Caption = caption;
		m_LocalTransform.position = position;
		
		// The flashes are spread evenly over the lifetime, e.g. 2 flashes over 3 s toggle at 1.5 s
		// and 3 s.
		float fractionalSeconds = (lifeTimeInSeconds / totalFlashes);
		// With zero flashes, fractionalSeconds is infinite, but the loop schedules nothing and
		// Hide still runs at the end of the lifetime.
		for (int i=0; i<totalFlashes; i++)
			Invoke("SwitchVisibility", fractionalSeconds * (i + 1));
		Invoke ("Hide", lifeTimeInSeconds);
	}
	
	public void ShowFlashingStatic(string caption, Vector3 position, float secondsPerSwitch)
	{
		m_Behavior = Behavior.FlashingStatic;
		SwitchVisibility(true);
		m_GUIMessageBox.Caption = caption;
		m_LocalTransform.position = position;
		m_SecondsPerSwitch = secondsPerSwitch;
		// The first toggle comes one period after showing, and each toggle schedules the next one.
		Invoke("SwitchVisibilityAndInvoke", m_SecondsPerSwitch);
	}
	
	public void ShowBouncingStatic(string caption, Vector3 position, Vector2 velocity, float secondsPerSwitch)
	{
		m_Behavior = Behavior.Bouncing;
		SwitchVisibility(true);
		m_GUIMessageBox.Caption = caption;
		m_LocalTransform.position = position;
		m_Velocity = velocity;
		m_SecondsPerSwitch = secondsPerSwitch;
		// This seeds the clock for the reversal check. For example, with a 2 s period shown at 10
		// s, the first reversal comes after 12 s.
		m_LastBounce = Time.realtimeSinceStartup;
		Invoke("SwitchDirectionAndInvoke", m_SecondsPerSwitch);
	}
	
	
	private void SwitchVisibility()
	{
		// Toggles from the box's current visibility, so repeated calls alternate between on and
		// off.
		SwitchVisibility (!m_GUIMessageBox.m_Visible);
	}
	
	private void SwitchVisibility(bool enabled)
	{
		m_GUIMessageBox.m_Visible = enabled;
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
		if (m_SecondsPerSwitch > 0)
		{
			// Real time, as ShowBouncingStatic seeds it.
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
	/// Hide cancels pending Invoke calls, so old toggles can't fire on a caption shown later.
	/// </summary>
	public void Hide()
	{
		CancelInvoke();
		m_Behavior = Behavior.Stopped;
		// With the period at zero, any later call to either self-scheduling method goes straight
		// to Hide.
		m_SecondsPerSwitch = 0;
		SwitchVisibility(false);
		// Colour goes back to white, so a colour set through Color lasts only until the next Hide.
		m_GUIMessageBox.Color = Color.white;
		m_Velocity = new Vector2(0,0);
	}
}
