/*
 * Polls the mouse every frame against the bounds of the first renderer on this object or its
 * children. It reports hover, hold, press and release both as SendMessage calls to this object's
 * components and as C# events that pass this component as sender. IsMouseInBounds decides hits and
 * Update turns button state into the four notifications. m_Pressed carries the press across frames
 * so the release is still reported.
 */
using UnityEngine;

public class Clickable3DObject : MonoBehaviour
{
	#region PUBLIC FIELDS
	/// <summary>
	/// Scales the hit bounds on every axis, but only as a second test after the unscaled bounds are
	/// hit, so values above 1 never widen the clickable area. A value of 0.5 on bounds 2 units wide
	/// leaves a box 1 unit wide.
	/// </summary>
	public float			m_OffsetScale = 1f;
	public AudioClip		m_AudioClip_OnPress;
	public bool				m_BypassAudio;
	public TextMesh			m_Text;
	/// <summary>
	/// When true, Update skips all hit testing and notifications.
	/// </summary>
	[HideInInspector]
	public bool				m_BypassClick;
	#endregion
	#region PRIVATE FIELDS
	private Bounds			m_OffsetBounds;
	private bool			m_Pressed; 
	#endregion
	#region EVENTS
	public event			OnMouseOver_EventHandler 	OnMouseOver;
	public delegate void	OnMouseOver_EventHandler	(object sender);
	
	public event			OnMouseDown_EventHandler 	OnMouseDown;
	public delegate void	OnMouseDown_EventHandler	(object sender);
	
	public event			OnMousePressed_EventHandler	OnMousePressed;
	public delegate void	OnMousePressed_EventHandler	(object sender);
	
	public event			OnMouseUp_EventHandler	OnMouseUp;
	public delegate void	OnMouseUp_EventHandler	(object sender);
	#endregion
	#region UNITY FUNCTIONS
	// Use this for initialization
	void Awake ()
	{
		if(m_Text == null)
		{
			m_Text = GetComponent<TextMesh>();
		}
		if(m_Text == null)
		{
			m_Text = GetComponentInChildren<TextMesh>();
		}
	}
	
	void Start ()
	{
	}
	#endregion
	#region PUBLIC FUNCTIONS
	public void Audio_PlayOnPress()
	{
		if(m_AudioClip_OnPress != null && SoundOptionsScreen.mSoundEnabled && m_BypassAudio == false)
		{
			AudioSource.PlayClipAtPoint(m_AudioClip_OnPress,transform.position);
		}
	}
	void Update()
	{
		// An object with no renderer still takes clicks; IsMouseInBounds then tests the first
		// renderer among its children.
		if(m_BypassClick == false && enabled == true)
		{
			if(renderer == null || renderer.enabled == true)
			{
				if(IsMouseInBounds() == true)
				{
					gameObject.SendMessage("OnMouseOver",SendMessageOptions.DontRequireReceiver);
					if(OnMouseOver != null)
					{
						OnMouseOver(this);
					}
					// Fires on every frame the button is held over the object, not just once; the
					// press notification below fires on the first frame alone.
					if(Input.GetMouseButton(0) == true)
					{
						m_Pressed = true;
						gameObject.SendMessage("OnMouseDown",SendMessageOptions.DontRequireReceiver);
						if(OnMouseDown != null)
						{
							OnMouseDown(this);
						}
					}
					if(Input.GetMouseButtonDown(0) == true)
					{
						m_Pressed = true;
						Audio_PlayOnPress();
						gameObject.SendMessage("OnMousePressed",SendMessageOptions.DontRequireReceiver);
						if(OnMousePressed != null)
						{
							OnMousePressed(this);
						}
					}
				}
				// Checked outside the bounds test, so releasing after dragging off the object
				// still sends the release and clears the flag.
				if(m_Pressed == true && Input.GetMouseButton(0) == false)
				{
					gameObject.SendMessage("OnMouseUp",SendMessageOptions.DontRequireReceiver);
					m_Pressed = false;
					if(OnMouseUp != null)
					{
						OnMouseUp(this);
					}
				}
			}
		}
	}
	
	public bool IsMouseInBounds()
	{
		Ray l_Ray = Camera.allCameras[0].ScreenPointToRay(Input.mousePosition);
		Renderer l_Renderer = GetComponentInChildren<Renderer>();
		if(l_Renderer == null)
		{
			return false;
		}
		Bounds l_Bounds = l_Renderer.bounds;
		bool l_Contained = false;
		l_Contained = l_Bounds.IntersectRay(l_Ray);
		if(m_OffsetScale != 1f && l_Contained)
		{
			Vector3 l_Size = l_Bounds.size;
			l_Size = new Vector3(l_Size.x * m_OffsetScale,l_Size.y * m_OffsetScale,l_Size.z * m_OffsetScale);
			l_Bounds.size = l_Size;
			l_Contained = l_Bounds.IntersectRay(l_Ray);
		}
		return l_Contained;
	}
	#endregion
}
