/*
 * Shows a paged tutorial made of one sprite-sheet animation object per page, a header and a body
 * caption chosen by the current page index, and back and forward buttons. Awake publishes the
 * instance through a static field, and Start refreshes the display and subscribes to the two
 * buttons' press events. Each page change clamps the index to the animation array before
 * redrawing. The button tints, the "n / total" label, the visible animation and both captions are
 * recomputed from m_CurrentPage in the same order by Init and IncrementPage. The page count comes
 * from the animation array length, while text exists only for indexes 0 through 18.
 */
using UnityEngine;

public class TutorialBox : MonoBehaviour 
{
	/// <summary>
	/// One entry per page; the array length is the page count used for clamping, the page label and
	/// the button tints, and only the entry at m_CurrentPage is left active.
	/// </summary>
	public SpriteSheetAnimator[] m_SpriteSheetAnimations;
	/// <summary>
	/// Zero-based index into m_SpriteSheetAnimations, kept within 0..Length-1 by IncrementPage.
	/// </summary>
	private int m_CurrentPage = 0;
	
	/// <summary>
	/// Set in Awake so that TutorialMessageBox can call Init from its own Start after clearing its
	/// caption.
	/// </summary>
	public static TutorialBox mTutorialBox = null;

	//Text Boxes
	public TutorialMessageBox m_TutorialHeaderBox;
	public TutorialMessageBox m_TutorialMessageBox;
	
	//Nav Buttons
	public Clickable3DObject m_NavForward;
	public Clickable3DObject m_NavBack;
	
	/// <summary>
	/// Tints applied to the nav buttons' material: enabled when a move in that direction is
	/// possible, disabled at either end.
	/// </summary>
	public Color m_NavButtonEnabled;
	public Color m_NavButtonDisabled;
	
	/// <summary>
	/// Played through Audio_PlayPress only when a nav press actually changes the page.
	/// </summary>
	public AudioClip m_AudioClip_OnPress;
	
	public TextMesh m_PageText;
	
	void Awake()
	{
		mTutorialBox = this;
	}

	/// <summary>
	/// Init runs here and again from each TutorialMessageBox.Start; the later call restores
	/// captions that the message box's Start resets to empty, whichever Start runs first.
	/// </summary>
	void Start() 
	{
		Init();

		m_NavForward.OnMousePressed += m_NavForward_OnMousePressed;
		m_NavBack.OnMousePressed += m_NavBack_OnMousePressed;
	}

	private void TogglePages()
	{
		if(m_SpriteSheetAnimations != null && m_SpriteSheetAnimations.Length > 0)
		{
			// Deactivates every page first so that only one stays active; SetActiveRecursively
			// also switches the objects' children.
			foreach(SpriteSheetAnimator ssa in m_SpriteSheetAnimations)
			{
				ssa.gameObject.SetActiveRecursively(false);
			}
			
			//Turn on current page
			m_SpriteSheetAnimations[m_CurrentPage].gameObject.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Redraws the buttons, the page and both captions for the current index without changing it.
	/// </summary>
	public void Init()
	{
		ToggleNavButtons();
		TogglePages();
		m_TutorialMessageBox.Caption = GetDescription();
		m_TutorialHeaderBox.Caption = GetHeading();
	}

	void m_NavBack_OnMousePressed (object sender)
	{
		// The sound plays only when a previous page exists; on the first page the press still goes
		// through IncrementPage, which clamps back to 0 and redraws.
		if(m_CurrentPage > 0)
		{
			Audio_PlayPress();
		}
		IncrementPage(-1);
	}

	void m_NavForward_OnMousePressed (object sender)
	{
		// Likewise there is no sound on the last page; with 19 pages, a forward press at index 18
		// is clamped back to 18.
		if(m_CurrentPage < m_SpriteSheetAnimations.Length - 1)
		{
			Audio_PlayPress();
		}
		IncrementPage(1);
	}

	/// <summary>
	/// Negative amounts move back. Example with 19 pages: index 18 plus 1 gives 19, which is above
	/// Length - 1 = 18, so it is set to 18; index 0 minus 1 gives -1, which is set to 0. The redraw
	/// below matches Init.
	/// </summary>
	public void IncrementPage(int amount)
	{
		m_CurrentPage += amount;
		if(m_CurrentPage < 0)
		{
			m_CurrentPage = 0;
		}
		else if(m_CurrentPage > m_SpriteSheetAnimations.Length - 1)
		{
			m_CurrentPage = m_SpriteSheetAnimations.Length - 1;
		}
		
		ToggleNavButtons();
		TogglePages();
		m_TutorialMessageBox.Caption = GetDescription();
		m_TutorialHeaderBox.Caption = GetHeading();
	}
	
	/// <summary>
	/// Needs both an assigned clip and the global sound option switched on; the clip plays at this
	/// object's position.
	/// </summary>
	public void Audio_PlayPress()
	{
		if(m_AudioClip_OnPress != null && SoundOptionsScreen.mSoundEnabled)
		{
			AudioSource.PlayClipAtPoint(m_AudioClip_OnPress, transform.position);
		}
	}
	
	private void ToggleNavButtons()
	{
		// Shown one-based, so index 0 of 19 pages reads "1 / 19".
		m_PageText.text = (m_CurrentPage + 1) + " / " + m_SpriteSheetAnimations.Length;
		if(m_CurrentPage > 0) //Back Nav
		{
			m_NavBack.renderer.material.color = m_NavButtonEnabled;
		}
		else
		{
			m_NavBack.renderer.material.color = m_NavButtonDisabled;
		}
		
		if(m_CurrentPage < m_SpriteSheetAnimations.Length - 1) //Forward Nav
		{
			m_NavForward.renderer.material.color = m_NavButtonEnabled;
		}
		else
		{
			m_NavForward.renderer.material.color = m_NavButtonDisabled;
		}
	}
	
	/// <summary>
	/// Body text for the current index; indexes past 18 fall to the default case and clear the
	/// caption.
	/// </summary>
	private string GetDescription()
	{
		switch(m_CurrentPage)
		{
			case 0:
				return "Before the first round of every match the Dealer and direction" +
						"\nof play is determined by high carding." +
						"\nThe first player to receive the highest ranked card will be the dealer" +
						"\nand direction of play will be towards the dealers' neighbor with the" +
						"\nhigher ranked card of the two.";
			case 1:
				return "On all subsequent rounds in a match, the Dealer is always the winner" +
						"\nof the previous round and the direction of play remains the same" +
						"\nas it was when the previous round ended.";
			case 2:
				return "Be the first player to get rid of all of your cards to win the round." +
						"\nThe point value of the cards in each players hand will be tallied up" +
						"\nat the end of each round and added to their match score.  When a player" +
						"\nwins 3 rounds the match is over.  The player with the least total number" +
						"\nof points at the end of the match wins the match.";
			case 3:
				return "Elimination has the same rules as Classic except you can also win by" +
						"\neliminating every player at the table first.  Players are eliminated" +
						"\nanytime they are forced to draw penalty cards from a Joker, Two or Last" +
						"\nCard call.  Eliminated players may continue to call Last Card and" +
						"\neliminate the remianing players until the round ends.";
			case 4:
				return "A card is playable if the card is Wild or if it matches the suit or rank" +
						"\nof the card at the top of the Pile." +
						"\nPlayable cards will appear white when it is your turn to play." +
						"\nThe current players turn is indicated by flashing yellow borders around" +
						"\nthe current players' cards.";
			case 5:
				return "If you do not have a playable card a message will be displayed" +
						"\nabove the Deck indicating that you must draw a card." +
						"\nTap the deck once to draw a card when this message appears." +
						"\nIf the drawn card is playable it can be played immediately.";
			case 6:
				return "Drag your finger horizontally across each card to view the card's" +
						"\nvalue and actions." +
						"\nUpon touching the screen the cards will be oriented evenly" +
						"\nto improve your ability select the appropriate card.";
			case 7:
				return "In order to play a card, hilite the desired card, drag the card up" +
						"\nto the center of the pile and then release it." +
						"\nIf you selected the wrong card then release it while the card" +
						"\nis not over the pile and it will return to your hand.";
			case 8:
				return "Each time you play a Joker you will be given the opportunity to choose" +
						"\nthe suit for the next player to play." +
						"\nTap the desired card on the dialog pictured above in order to choose the" +
						"\nsuit.  Choosing a suit that the next player does not have will prevent them" +
						"\nfrom playing a card so it is important to choose strategically.";
			case 9:
				return "When someone plays their second to last card a pattern of colors" +
						"\nand four colored buttons will be displayed as shown above." +
						"\nThe first player to enter the pattern by pressing the buttons" +
						"\nin the correct order will sucessfully call last card.";
			case 10:
				return "When the player who played their second to last card sucessfully" +
						"\ncalls last card they are safe and their turn is over." +
						"\nIf another player called last card first then the player of the" +
						"\nsecond to last card is dealt two penalty cards and their turn is over.";
			case 11:
				return "Wild mode is achieved when a player accumulates three Bonus Blocks." +
						"\nBonus Blocks are the Red blocks located next to the players nametag and" +
						"\nare earned by Nuking other players with Two's and Jokers, or by calling" +
						"\nlast card.  Bonus Blocks are lost anytime a player is dealt penatly cards.";
			case 12:
				return "When Wild Mode is active the players' nametag will set on fire\n" +
						"and all cards in the players hand are Wild, meaning they can be\n" +
						"played on any card except for an active Two.";
			case 13:
				return "Aces can be played on a matching suit or another Ace.\n" +
						"The Ace will reverse the direction of play which can come in\n" +
						"handy to prevent a neighbor from playing their final card.";
			case 14:
				return "Jokers are wild and can be played on any card except for an active Two.\n" +
						"When a Joker is played the player in the direction of play will receive\n" +
						"Five penalty cards and lose their turn.  The player of the joker will also\n" +
						"be able to choose the starting suit for the next player.";
			case 15:
				return "Jacks are wild and can be played on any card except for an active Two.";
			case 16:
				return "Sevens skip the next players' turn.";
			case 17:
				return "Each time a Four is played the player is given a turn to play another card.\n" +
						"Fours can be played continuously until you run out of playable cards.\n" +
						"If a players' second to last card is a Four the player will automatically\n" + 
						"call last card skipping the pattern sequence.";
			case 18:
				return "When a Two is played it becomes active and will appear flashing Red.\n" +
						"While a Two is active, the next player must play a Two if they have one.\n" +
						"If they do not have a Two they will be given two penalty cards for\n" + 
						"every active Two on the pile and lose their turn.";
			default:
				return string.Empty;
		}
	}
	
	/// <summary>
	/// Heading paired with GetDescription by the same index, so both switches must stay in step
	/// when pages are added or reordered.
	/// </summary>
	private string GetHeading()
	{
		switch(m_CurrentPage)
		{
			case 0:
				return "High Carding For Dealer";
			case 1:
				return "High Carding (Continued)";
			case 2:
				return "Objective (Classic)";
			case 3:
				return "Objective (Elimination)";
			case 4:
				return "Playable Cards";
			case 5:
				return "Drawing";
			case 6:
				return "Hiliting and Selecting";
			case 7:
				return "Playing a Card";
			case 8:
				return "Choosing the Suit";
			case 9:
				return "Calling Last Card";
			case 10:
				return "Calling Last Card (Continued)";
			case 11:
				return "Wild Mode";
			case 12:
				return "Wild Mode (Continued)";
			case 13:
				return "Aces";
			case 14:
				return "Jokers";
			case 15:
				return "Jacks";
			case 16:
				return "Sevens";
			case 17:
				return "Fours";
			case 18:
				return "Twos";
			default:
				return string.Empty;
		}
	}
	
	void Update () 
	{
		
	}
}
