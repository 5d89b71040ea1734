using UnityEngine;



/// <summary>
/// Store the hand position relative to the camera and transform info for rendering and dealing
/// of cards.
/// </summary>
public class HandLocation: MonoBehaviour 
{
	/// <summary>
	/// Position on the table relative to the camera movement.
	/// </summary>
	public Globals.CardPosition m_Location;
	
	
	/// <summary>
	/// Transform reference for a Vector3 for the card's position.
	/// </summary>
	public Transform m_LocalTransform;
	
	
	/// <summary>
	/// Card back that is either visible or hidden if an alternate is required to be rendered.
	/// </summary>
	public PlayingCardBack	m_PlayingCardBack;
	
	
	/// <summary>
	/// Alternate card back rendering something special (like a Hi Card placeholder to read "2" or "A" or "High" for example.
	/// </summary>
	public PlayingCardBack	m_PlayingCardBack_Alternate;
	
	
	/// <summary>
	/// Outline the card is to show when rendering the alternate.
	/// </summary>
	public GameObject m_CardOutline;
	
	
	/// <summary>
	/// Mainly used for editing purposes; allows viewing of card position and rotation in the editor.
	/// </summary>
	public MeshRenderer	m_DebugArrow;
	
	
	/// <summary>
	/// Internal reference to MeshRenderer for the card. Basically hides the card to prepare it for dealing and animating.
	/// </summary>
	private MeshRenderer meshRender;
	
	/// <summary>
	/// Internal helper variable to store the current state of the card outline/identity card rendering.
	/// </summary>
	private bool m_showAlternate = true;
	
	
	/// <summary>
	/// Static reference to the HandLocation associated with the deck. Needed for all player picks up cards.
	/// </summary>
	public static HandLocation mDeck_HandLocation = null;
	
	
	void Awake()
	{
		// Jsut always hide the debug editor arrow.
		m_DebugArrow.enabled = false;
	}


	// Hide the object's mesh visibility if it has one.
	void Start () 
	{
		// Cache transform for fastest possible movements
		// since if it's this highest level object in play
		// we shouldn't have to move it.
		m_LocalTransform = transform;
		
		// Only the first MeshRenderer found in this object or its children is hidden.
		meshRender = (MeshRenderer)gameObject.GetComponentInChildren(typeof(MeshRenderer));
		if(meshRender != null)
		{
			meshRender.enabled = false;
		}
		
		// Make absolutlely sure the card back is showing (iddentity).
		ToggleCardBack(false);
		
		// The deck's HandLocation is registered statically. With more than one deck location, the
		// last to start wins.
		if(m_Location == Globals.CardPosition.Deck)
		{
			mDeck_HandLocation = this;
		}
	}
	
	
	// Switches between the normal and alternate card backs/indentity.
	public void ToggleCardBack(bool bShowAlternate)
	{
		// Only the deck location has alternate card backs; skip if nothing changes.
		if(m_Location == Globals.CardPosition.Deck && m_showAlternate != bShowAlternate)
		{	
			m_PlayingCardBack.renderer.enabled = !bShowAlternate;
			m_PlayingCardBack_Alternate.renderer.enabled = bShowAlternate;
			m_CardOutline.renderer.enabled = bShowAlternate;
			
			m_showAlternate = bShowAlternate;
		}
	}
}
