/*
 * Creates the card objects for a four-seat card game and keeps them in one static list, mCards. It
 * shuffles and deals them, puts discarded pile cards back into the draw stack, and answers AI and
 * rule queries about where cards lie. Each card's m_CardPosition names the stack it is in, and its
 * m_OrderIndex gives its place in that stack. The static helpers scan the list from 0 to
 * mTotalCardsInDeck. FixedUpdate starts the match once the load screen is hidden and then moves
 * the game state along. The timed steps are chained through Invoke by method name (ShowRound to
 * OpenDoors, ShowGameTypeMessage to DealHiCard, CheckHiCard to ShowDealer to DealCards), so
 * renaming any of these methods breaks the chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class Deck : MonoBehaviour
{
	public HandLocation[] m_HandLocations;
	/// <summary>
	/// CreateCards builds 54 cards per deck (four suits of ranks 1 to 13, plus two jokers), so the
	/// default of 2 gives 108 cards.
	/// </summary>
	public int m_decks = 2;
	/// <summary>
	/// DealCards hands out m_cardsPerPlayer * 4 cards to the seats and then turns one more card
	/// onto the pile.
	/// </summary>
	public int m_cardsPerPlayer = 5;
	public PlayingCard m_cardPrefab;
	/// <summary>
	/// The list is replaced by ShuffleCards and ShufflePileCards and reordered by
	/// SortAndReorderPositions, so an index from a Get...Index helper is only valid until the next
	/// of those calls.
	/// </summary>
	public static List<PlayingCard> mCards = new List<PlayingCard>();	
	/// <summary>
	/// Set once in CreateCards. Every scan in this class loops up to this count rather than up to
	/// mCards.Count.
	/// </summary>
	public static int mTotalCardsInDeck = 0;
	public static PlayingCard.Suit mChosenSuit = PlayingCard.Suit.NoSuit;	
	public static PlayingCardSuitOnly mPlayingCardSuitOnly;
	public PlayingCardSuitOnly m_PlayingCardSuitOnlyPrefab;
	public GUIText m_GUIText_Debug;
	public TargetCircle m_TargetCircle;
	public GameObject m_RedArrowPrefab;
	CardHintBox3D m_CardHintBox;
	/// <summary>
	/// Four arrows drawn around the pile. InitializeRedArrows gives each one a 90-degree step of
	/// rotation.
	/// </summary>
	GameObject[] m_RedArrows = new GameObject[4];
	public static Deck mDeck;
	bool m_RedArrowDirectionSwitch;
	/// <summary>
	/// This starts as true so that the ToggleRedArrows(false) call in Start counts as a change and
	/// really hides the freshly created arrows.
	/// </summary>
	bool m_RedArrowsShowing = true;
	/// <summary>
	/// The distance each arrow is pushed out from the pile centre along its own x axis. It is also
	/// the speed of the bobbing in UpdateRedArrows.
	/// </summary>
	public float m_RedArrowTranslationOffset = 0.5f;
	/// <summary>
	/// The realtime stamp of the last bob reversal. ToggleRedArrows resets it to 0, so the next
	/// update flips the direction at once.
	/// </summary>
	float m_RedArrowLastDirectionChanged;
	public float m_DelayAfterHiCarding = 5.0f;
	public float m_DelayAfterCardTallyComplete = 5.0f;
	
	public AudioClip m_Audio_CardSwitch;
	public AudioClip m_Audio_Reversed;
	public AudioClip m_Audio_Skipped;
	public AudioClip m_Audio_NukeDrop;
	public AudioClip m_Audio_Victory;
	public AudioClip m_Audio_Defeat;
	
	/// <summary>
	/// Holds the identities of cards handed out by DealHiCard, DealCards and DealPenaltyCards.
	/// DealCards only adds while Count &lt;= m_cardsPerPlayer * 4, so any entries already present
	/// when it runs count toward that limit.
	/// </summary>
	public static List<int> mDealCardIdentities;
	/// <summary>
	/// Running counters for each position, indexed by (int)CardPosition. Any position enum value of
	/// 8 or more would fall outside the array.
	/// </summary>
	static int[] orderID = new int[8];
	/// <summary>
	/// Scratch hand sizes for IsGameOver, indexed directly by (int)CardPosition. This assumes the
	/// four player positions have the values 0 to 3.
	/// </summary>
	static int[] playerCardCounts = new int[4];
	bool m_MatchStarted = false;
	
	void Awake()
	{
		// Lines the music controller's z position up with the deck's z position.
		if(MusicController.mSelf != null) 
			MusicController.mSelf.SetZPosition(transform.position.z);
	}

	void Start ()
	{
		// Sets the shared instance that the static helpers (DealPenaltyCards, QueueMatchSummary
		// and others) go through to reach instance methods.
		mDeck = this;
		
		// The deck's own AudioSource is the looping alarm that Audio_Alarm drives. It is set to
		// loop and held silent here.
		if(audio != null)	
		{
			audio.loop = true;
			audio.Stop();
		}
		
		// The cards must exist before any other step, because every later query scans mCards.
		CreateCards();
		// Replaces the prefab reference with a hidden instance, so from here on m_TargetCircle is
		// the scene object and not the prefab.
		m_TargetCircle = (TargetCircle)Instantiate(m_TargetCircle);
		m_TargetCircle.renderer.enabled = false;
		
		mPlayingCardSuitOnly = (PlayingCardSuitOnly)Instantiate(m_PlayingCardSuitOnlyPrefab);
		mPlayingCardSuitOnly.Hide();
		
		InitializeRedArrows();
		ToggleRedArrows(false);
		
		m_CardHintBox = GetComponentInChildren<CardHintBox3D>();
		ToggleCardHintBox(false);
		
		m_MatchStarted = false;
	}
	
	public void Audio_CardSwitch(bool play)
	{
		// The play flag lets the caller turn the sound off per call without a check of its own.
		if(m_Audio_CardSwitch != null && SoundOptionsScreen.mSoundEnabled && play)
			AudioSource.PlayClipAtPoint(m_Audio_CardSwitch, transform.position);
	}
	
	public void Audio_Alarm(bool play)
	{
		if(audio != null && SoundOptionsScreen.mSoundEnabled)
		{
			// A play request starts the loop if it is silent. If the loop is already playing, it
			// raises the pitch by 0.15 instead. After a stop the pitch is 0.75, so three play
			// calls give 0.75, then 0.90, then 1.05.
			if(play)
			{
				if(!audio.isPlaying)
					audio.Play();
				else
					audio.pitch = audio.pitch + 0.15f;
			}
			else
			{					
				// Stopping also resets the pitch, so the next alarm starts low again.
				audio.Stop();
				audio.pitch = 0.75f;
			}
		}
	}
	
	public void Audio_NukeDrop()
	{
		if(m_Audio_NukeDrop != null && SoundOptionsScreen.mSoundEnabled)
			AudioSource.PlayClipAtPoint(m_Audio_NukeDrop, transform.position);
	}
	
	public void Audio_Reversed()
	{
		if(m_Audio_Reversed != null && SoundOptionsScreen.mSoundEnabled)
			AudioSource.PlayClipAtPoint(m_Audio_Reversed, transform.position);
	}
	
	public void Audio_Skipped()
	{
		if(m_Audio_Skipped != null && SoundOptionsScreen.mSoundEnabled)
			AudioSource.PlayClipAtPoint(m_Audio_Skipped, transform.position);
	}
	
	public void Audio_Victory()
	{
		if(m_Audio_Victory != null && SoundOptionsScreen.mSoundEnabled)
			AudioSource.PlayClipAtPoint(m_Audio_Victory, transform.position);
	}
	
	public void Audio_Defeat()
	{
		if(m_Audio_Defeat != null && SoundOptionsScreen.mSoundEnabled)
			AudioSource.PlayClipAtPoint(m_Audio_Defeat, transform.position);
	}
	
	public void Audio_CallVictory(float timeout)
	{
		// Invoke finds the method by its name string, so Audio_Victory must keep that exact name.
		// The timeout is in seconds.
		Invoke("Audio_Victory", timeout);	
	}
	
	public void Audio_CallDefeat(float timeout)
	{
		Invoke("Audio_Defeat", timeout);	
	}
	
	void InitializeRedArrows()
	{
		for(int i = 0; i < m_RedArrows.Length; ++i)
		{
			m_RedArrows[i] = (GameObject)Instantiate(m_RedArrowPrefab);
			// The rotations are 0, 90, 180 and 270 degrees about z, so the local x axes of the
			// four arrows point in four different directions.
			m_RedArrows[i].transform.Rotate(0, 0, i * 90);
		}
	}
	
	public void ToggleRedArrows(bool Show)
	{		
		// Only a real change of state does anything, so calling this every step, as FixedUpdate
		// does, does not keep resetting the arrows.
		if(m_RedArrowsShowing != Show)
		{
			m_RedArrowsShowing = Show;
			m_RedArrowDirectionSwitch = false;
			m_RedArrowLastDirectionChanged = 0;
			
			if(Show)
			{
				Vector3 arrowPosition = Globals.GetCardCenterPosition(Globals.CardPosition.Pile);
				// Places the arrows at the pile's x and y, with z set to -15.
				arrowPosition = new Vector3(arrowPosition.x, arrowPosition.y, -15.0f);
				for(int i = 0; i < m_RedArrows.Length; ++i)
				{
					m_RedArrows[i].transform.position = arrowPosition;
					// Translate works in each arrow's own rotated frame here, so the same offset
					// pushes the four arrows apart in four directions around the pile.
					m_RedArrows[i].transform.Translate(new Vector3(m_RedArrowTranslationOffset, 0.0f, 0.0f));
				}
			}
			
			for(int i = 0; i < m_RedArrows.Length; ++i)
			{
				m_RedArrows[i].renderer.enabled = Show;
			}
		}
	}
	
	void UpdateRedArrows()
	{
		// Reverses the bob every 0.25 seconds of real time. Inside FixedUpdate, Time.deltaTime is
		// the fixed step, so with an offset of 0.5 and a step of 0.02 each call moves an arrow
		// 0.01 units.
		if(m_RedArrowLastDirectionChanged + 0.25f < Time.realtimeSinceStartup)
		{
			m_RedArrowLastDirectionChanged = Time.realtimeSinceStartup;
			m_RedArrowDirectionSwitch = !m_RedArrowDirectionSwitch;
		}
		
		for(int i = 0; i < m_RedArrows.Length; ++i)
		{
			if(m_RedArrowDirectionSwitch)
				m_RedArrows[i].transform.Translate(new Vector3(-m_RedArrowTranslationOffset * Time.deltaTime, 0.0f, 0.0f));
			else
				m_RedArrows[i].transform.Translate(new Vector3(m_RedArrowTranslationOffset * Time.deltaTime, 0.0f, 0.0f));
		}
	}
	
	void FixedUpdate ()
	{
	    // The debug readout is built every step, but only while the debug text is enabled. It runs
	    // before the pause check, so it keeps updating while the game is paused.
	    if(m_GUIText_Debug.enabled)
		{
	    	m_GUIText_Debug.text =  "CountCardsAwaitingMove: " + CountCardsAwaitingMove() 
			+ "\nDeck.mDealCardIdentities: " + mDealCardIdentities.Count
			+"\nLoadScreen.instance: " + (LoadScreen.instance == null ? "null" : "not null")
	    		+ "\nDeck.CardsInDeck: " + CountCardsInPosition(Globals.CardPosition.Deck)
	    		+ "\nLastCardDialog.LastCardAIButtonSpeed: " + LastCardDialog.LastCardAIButtonSpeed
	    		+ "\nInput.MousePosition: " + Input.mousePosition.ToString()
	    		+ "\nmChosenSuit: " + mChosenSuit.ToString()
	    		+ "\nm_MatchStarted: " + m_MatchStarted
	    		+ "\nGameState: " + Globals.mGameState.ToString()
				+ "\nSelectedCard: " + (Globals.mSelectedCard != null ? Globals.mSelectedCard.m_rank.ToString() : "null")
				+ "\nmWaitingOnPlayer: " + ((Globals.mWaitingOnPlayer != null) ? Globals.mWaitingOnPlayer.CardPosition.ToString() : "null")
				+ "\nTurn: " + Globals.mCurrentPlayerPosition.ToString();
		}
		
	    if(PauseButton.mGamePaused)
			return;	
		
		// Waits until the load screen is gone, then resets the match and starts round one exactly
		// once. The return makes the first active step do nothing else.
		if(!m_MatchStarted)
		{
			if(!LoadScreen.mIsVisible)
			{
				Globals.ResetMatch();
				m_MatchStarted = true;
				mDeck.ShowRound();
			}
			return;
		}
		
		if(m_RedArrowsShowing)
			UpdateRedArrows();
					
		// The game leaves Dealing only when no card is still queued to move.
		if(Globals.mGameState == Globals.GameState.Dealing && CountCardsAwaitingMove() <= 0)		
			Globals.mGameState = Globals.GameState.Playing;
		
		if(Globals.mShowCardTally)
			UpdateCardTally();
		
		// Moves the discard pile back under the draw stack. This happens only while play is idle:
		// at most 25 counted cards in the Deck, more than 10 on the pile, the suit dialog closed,
		// and no card moving or queued.
		if(Globals.mGameState == Globals.GameState.Playing && CountCardsInPosition(Globals.CardPosition.Deck) <= 25 && CountCardsInPosition(Globals.CardPosition.Pile) > 10 && !SuitChooseDialog.mSuitChooseDialog.m_IsVisible && CountCardsMoving() <= 0 && CountCardsAwaitingMove() <= 0)
		{
			ShufflePileCards();
		}
		
		// Show the targets
		if(Globals.mSelectedCard != null || Globals.mHighlightedCard != null)
			ToggleRedArrows(true);
		else
			ToggleRedArrows(false);
	}
	
	void CreateCards()
	{
		mDealCardIdentities = new List<int>(20);
		
		int cardNum = 0;
		// Builds the cards deck by deck. Suit values 0 to 3 get ranks 1 to 13 through the casts,
		// and then two jokers with NoSuit are added.
		for(int I = 0; I < m_decks; ++I)
		{
			for(int i = 0; i < 4; ++i)
			{
				for(int j = 1; j < 14; ++j)
				{				
					mCards.Add((PlayingCard)Instantiate(m_cardPrefab));
					mCards[cardNum].m_rank = (PlayingCard.Rank)j;
					mCards[cardNum].m_suit = (PlayingCard.Suit)i;
					++cardNum;
				}
			}		
			
			mCards.Add((PlayingCard)Instantiate(m_cardPrefab));
			mCards[cardNum].m_rank = PlayingCard.Rank.Joker;
			mCards[cardNum].m_suit = PlayingCard.Suit.NoSuit;
			++cardNum;
			
			mCards.Add((PlayingCard)Instantiate(m_cardPrefab));
			mCards[cardNum].m_rank = PlayingCard.Rank.Joker;
			mCards[cardNum].m_suit = PlayingCard.Suit.NoSuit;
			++cardNum;
		}
				
		mTotalCardsInDeck = mCards.Count;
		
		// Identities are 1-based in creation order and unique across decks. With m_decks = 2 they
		// run from 1 to 108. The identity is set before InitSourceRect runs.
		for(cardNum = 0; cardNum < mCards.Count; ++cardNum)
		{
			mCards[cardNum].m_identity = cardNum + 1;
			mCards[cardNum].InitSourceRect();
		}
	}
	
	public void UpdateCardTally()
	{
		// The tally advances only once no card is queued to move and nothing on the pile is still
		// active.
		if(CountCardsAwaitingMove() <= 0 && CountActivePileCards() <= 0)
		{
			Player CurrentPlayerObject;
			Globals.GetPlayerForPosition(Globals.mCurrentPlayerPosition, out CurrentPlayerObject);
			
			if(CurrentPlayerObject != null)
			{
				// A false result from the current player's UpdateCardTally moves the turn to the
				// next seat. If that seat's tally is already complete, every seat is done, and
				// after m_DelayAfterCardTallyComplete seconds either a new round or the match
				// summary is scheduled.
				if(!CurrentPlayerObject.UpdateCardTally())
				{
					Globals.mCurrentPlayerPosition = Globals.GetNextPlayerPosition();
					CurrentPlayerObject = null;
					Globals.GetPlayerForPosition(Globals.mCurrentPlayerPosition, out CurrentPlayerObject);
					
					if(CurrentPlayerObject.m_CardTallyComplete)
					{
						Globals.mShowCardTally = false;
						if(Globals.mGameState != Globals.GameState.MatchOver)
							Invoke("CallDealCards_NewRound", m_DelayAfterCardTallyComplete);						
						else
							Invoke("QueueMatchSummary", m_DelayAfterCardTallyComplete);
					}
				}
			}
		}
	}
	
	public void CallDealCards_NewRound()
	{
		// The last winner becomes the current player before the doors close, so that seat starts
		// the next round.
		Globals.mCurrentPlayerPosition = Globals.mLastWinner;
		EffectManager.HideActiveScrollingText();
		CloseDoors();
	}
	
	public void QueueMatchSummary()
	{
		EffectManager.HideActiveScrollingText();
		mDeck.CloseDoors();
	}
	
	public void FlipAllPlayerCards(bool faceUp)
	{
		// Sets FaceUp on every card held by one of the four seats. Deck and pile cards are left
		// unchanged.
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == Globals.CardPosition.Player_Bottom 
			|| mCards[i].m_CardPosition == Globals.CardPosition.Player_Left
			|| mCards[i].m_CardPosition == Globals.CardPosition.Player_Right
			|| mCards[i].m_CardPosition == Globals.CardPosition.Player_Top)
			{
				mCards[i].FaceUp = faceUp;
			}
		}
	}

	public void ShuffleCards ()
	{
		// Removes cards at random from a copy of the list one at a time. Random.Range with int
		// arguments excludes the maximum, so every card is picked exactly once, in a uniformly
		// random order. Each card is Reset as it is picked.
		List<PlayingCard> shuffledPile = new List<PlayingCard>(mCards);
		List<PlayingCard> finalPile = new List<PlayingCard>();
		
		while(shuffledPile.Count > 0)
		{
			int cardIndex = UnityEngine.Random.Range(0, shuffledPile.Count);
			shuffledPile[cardIndex].Reset();
			finalPile.Add(shuffledPile[cardIndex]);
			shuffledPile.RemoveAt(cardIndex);
		}
		
		mCards = finalPile;
	}

	public void ShufflePileCards ()
	{
		List<PlayingCard> shuffledPile = new List<PlayingCard>();
		List<PlayingCard> finalPile = new List<PlayingCard>();
		int currentPileCardIndex = 0;
		
		// The top pile card (the one with the highest m_OrderIndex) is found first, so it can stay
		// on the pile.
		GetTopPileCardIndex(out currentPileCardIndex);
		
		int orderIndex = 0;
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			// A pile card is taken out for reshuffling only if its renderer is off and it is not
			// the top card. Visible pile cards stay where they are.
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && !mCards[i].renderer.enabled)
			{
				if(currentPileCardIndex == -1 || mCards[i].m_identity != mCards[currentPileCardIndex].m_identity)
				{
					mCards[i].Reset();
					shuffledPile.Add(mCards[i]);
					continue;
				}
			}
			
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile)
			{
				// The pile cards that stay are renumbered from 0 in list order, which closes the
				// gaps left by the cards taken out.
				mCards[i].m_OrderIndex = orderIndex;
				orderIndex++;
			}
			finalPile.Add(mCards[i]);
		}
		
		// The removed cards go to the end of the list in random order, drawn the same way as in
		// ShuffleCards.
		while(shuffledPile.Count > 0)
		{
			int cardIndex = UnityEngine.Random.Range(0, shuffledPile.Count);
			finalPile.Add(shuffledPile[cardIndex]);
			shuffledPile.RemoveAt(cardIndex);
		}
		
		mCards = finalPile;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			// Every card left at position None is sent to the Deck stack, including the reshuffled
			// cards if their Reset left them there.
			if(mCards[i].m_CardPosition == Globals.CardPosition.None)
			{
				mCards[i].SetPosition(Globals.CardPosition.Deck, true);
			}
		}
	}
	
	public void ShowGameTypeMessage()
	{
		// Only the Classic and Elimination types show a message. Either way, the high-card draw
		// starts 3 seconds later.
		switch(ProfileScreen.mGameType)
		{
		case ProfileScreen.GameType.Classic:
			MessageBox.ShowMessage("Empty your hand first to win!", 2.0f);
			break;
		case ProfileScreen.GameType.Elimination:
			MessageBox.ShowMessage("Eliminate all other players to win!", 2.0f);
			break;
		}		
		
		Invoke("DealHiCard", 3.0f);
	}
	
	public void DealHiCard()
	{
		MessageBox.ShowMessage("High Carding For Dealer", 1.5f);
		
		Globals.mGameState = Globals.GameState.HiCarding;
		
		ShuffleCards();
		
		Globals.CardPosition currentPlayerPosition = Globals.mCurrentPlayerPosition;
		
		// Every card first goes to the Deck with m_OrderIndex -1. Until SortAndReorderPositions
		// runs, CountCardsInPosition does not count these cards.
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			mCards[i].m_OrderIndex = -1;
			mCards[i].SetPosition(Globals.CardPosition.Deck, true);
		}
		
		// After the shuffle, the first four cards go one to each seat, starting at the current
		// player. The seats advance in enum order from Player_Left up to Player_Bottom and then
		// wrap around.
		for(int i = 0; i < 4; ++i)
		{
			mCards[i].m_IsHiCard = true;
			mDealCardIdentities.Add(mCards[i].m_identity);
			mCards[i].SetPosition(currentPlayerPosition);
				
			if(currentPlayerPosition < Globals.CardPosition.Player_Bottom)
				currentPlayerPosition++;
			else
				currentPlayerPosition = Globals.CardPosition.Player_Left;
		}
		
		SortAndReorderPositions();
	}
	
	public static void SortAndReorderPositions()
	{
		// Sorts with PlayingCard's own comparison. Each card then gets the count of cards at its
		// position that came before it in the sorted list: three cards on the pile get 0, 1 and 2.
		// After this, no card keeps -1.
		mCards.Sort();
		for(int i = 0; i < orderID.Length; ++i)
		{
			orderID[i] = 0;
		}
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			mCards[i].m_OrderIndex = orderID[(int)mCards[i].m_CardPosition];
			orderID[(int)mCards[i].m_CardPosition]++;
		}
	}
	
	public void CheckHiCard()
	{
		PlayingCard HiCard = null;
		
		// Takes the highest GetRankValue among the flagged high cards in the first four list
		// slots. On a tie, the card found first is kept.
		for(int i = 0; i < 4; ++i)
		{
			if(mCards[i].m_IsHiCard)
			{
				if(HiCard == null || HiCard.GetRankValue() < mCards[i].GetRankValue())
					HiCard = mCards[i];
			}
		}
		
		HiCard.m_IsHighestHiCard = true;
		
		// Passes the dealer's clockwise and counterclockwise neighbours, so that the neighbour
		// with the higher card decides the direction of play.
		switch(HiCard.m_CardPosition)
		{
		case Globals.CardPosition.Player_Bottom:	DeterminePlayDirection(Globals.CardPosition.Player_Left, Globals.CardPosition.Player_Right);
													break;
		case Globals.CardPosition.Player_Top:		DeterminePlayDirection(Globals.CardPosition.Player_Right, Globals.CardPosition.Player_Left);
													break;
		case Globals.CardPosition.Player_Left:		DeterminePlayDirection(Globals.CardPosition.Player_Top, Globals.CardPosition.Player_Bottom);
													break;
		case Globals.CardPosition.Player_Right:		DeterminePlayDirection(Globals.CardPosition.Player_Bottom, Globals.CardPosition.Player_Top);
													break;
		}
		
		if(HiCard != null)
		{
			ScrollingText3D availableScrollingText;
			if(EffectManager.GetAvailableScrollingText(out availableScrollingText))
			{
				Vector3 position = HiCard.m_LocalTransform.position;
				position.z -= 5;
				availableScrollingText.Color = Color.yellow;
				availableScrollingText.ShowBouncingStatic("DEALER", position, new Vector2(0.0f, 0.015f), 0.20f);
			}
			// The dealer's seat becomes the current player, and ShowDealer runs 1.5 seconds later.
			Globals.mCurrentPlayerPosition = HiCard.m_CardPosition;
		}
		Invoke("ShowDealer", 1.5f);
	}
	
	void DeterminePlayDirection(Globals.CardPosition positionClockwise, Globals.CardPosition positionCounterClockwise)
	{
		int firstNeighbourRank = 0;
		
		// The first neighbour found stores its rank. The second is then compared to it, and play
		// turns toward whichever of the two is higher. On a tie, play turns toward the first one
		// found. If the left neighbour holds 9 and the right holds 5, the result is Clockwise in
		// either scan order. If only one neighbour is found, the direction stays as it was.
		for(int i = 0; i < 4; ++i)
		{
			if(mCards[i].m_IsHiCard)
			{
				if(mCards[i].m_CardPosition == positionCounterClockwise)
				{
					if(firstNeighbourRank > 0)
					{
						if(mCards[i].GetRankValue() > firstNeighbourRank)
							Globals.mCurrentPlayDirection = Globals.PlayDirection.CounterClockwise;
						else
							Globals.mCurrentPlayDirection = Globals.PlayDirection.Clockwise;
					}
					else
						firstNeighbourRank = mCards[i].GetRankValue();
				}
				else if(mCards[i].m_CardPosition == positionClockwise)
				{
					if(firstNeighbourRank > 0)
					{
						if(mCards[i].GetRankValue() > firstNeighbourRank)
							Globals.mCurrentPlayDirection = Globals.PlayDirection.Clockwise;
						else
							Globals.mCurrentPlayDirection = Globals.PlayDirection.CounterClockwise;
					}
					else
						firstNeighbourRank = mCards[i].GetRankValue();
				}
			}
		}
	}
	
	public void ShowDealer()
	{
		EffectManager.HideActiveScrollingText();
		// Announces the dealer and the direction of play. The deal starts 3 seconds later.
		MessageBox.ShowMessage(IconFrame.GetScreenName(Globals.mCurrentPlayerPosition) + " Deals " + (Globals.mCurrentPlayDirection == Globals.PlayDirection.Clockwise ? "Clockwise" : "Counterclockwise"), 2.0f);
		Invoke("DealCards", 3.0f);
	}
	
	public void ShowRound()
	{
		// The round counter is reset before it is shown, so the message shows the new round's
		// number.
		Globals.ResetRound();
		MessageBox.ShowMessage("ROUND " + Globals.mRound, 2.0f);
		Invoke("OpenDoors", 3.0f);
	}
	
	public void OpenDoors()
	{
		// The cards are shuffled before the doors start opening.
		ShuffleCards();
		DoorAnimater.mDoorAnimater.m_DoorAction = DoorAnimater.Action.OpenDoors;
	}
	
	public void CloseDoors()
	{
		DoorAnimater.mDoorAnimater.m_DoorAction = DoorAnimater.Action.CloseDoors;
	}
	
	public void DealCards()
	{
		ShuffleCards();
		
		Globals.mGameState = Globals.GameState.Dealing;
		
		Globals.CardPosition currentPlayerPosition = Globals.mCurrentPlayerPosition;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			mCards[i].m_OrderIndex = -1;
			mCards[i].SetPosition(Globals.CardPosition.Deck, true);
		}

		// Counting from the dealer, each dealt card goes to the next seat in the play direction,
		// so the dealer gets every fourth card. With 5 cards per player and an empty identity
		// list, cards 0 to 19 go to the seats, card 20 lifts the count to 21 and goes to the pile,
		// and the rest stay in the Deck.
		for(int i = 0; i <= mTotalCardsInDeck; ++i)
		{
			if(mDealCardIdentities.Count <= m_cardsPerPlayer * 4)
			{
				mCards[i].m_IsDealCard = true;
				
				mDealCardIdentities.Add(mCards[i].m_identity);
				
				if(mDealCardIdentities.Count <= m_cardsPerPlayer * 4)
				{
					currentPlayerPosition = GetNextPlayerInDirection(currentPlayerPosition);
					mCards[i].SetPosition(currentPlayerPosition);
				}
				else
				{
					// Before moving to the pile, the card is marked as coming from the seat that
					// was dealt last.
					mCards[i].m_CardPosition = currentPlayerPosition;
					mCards[i].SetPosition(Globals.CardPosition.Pile);
				}
			}
		}
		
		// The player record goes up by m_cardsPerPlayer for the bottom seat on each deal.
		ProfileScreen.IncrementRecordsValue(Globals.CardPosition.Player_Bottom, ProfileScreen.ProfileFields.Cards_Dealt, m_cardsPerPlayer);
		
		SortAndReorderPositions();
	}
	
	Globals.CardPosition GetNextPlayerInDirection(Globals.CardPosition playerPosition)
	{
		// Clockwise steps up through the enum and wraps from Player_Bottom to Player_Left.
		// Counterclockwise steps down and wraps the other way. This assumes the four seat values
		// are contiguous, with Player_Left lowest and Player_Bottom highest.
		if(Globals.mCurrentPlayDirection == Globals.PlayDirection.Clockwise)
		{
			if(playerPosition < Globals.CardPosition.Player_Bottom)
				playerPosition++;
			else
				playerPosition = Globals.CardPosition.Player_Left;
		}
		else
		{
			if(playerPosition > Globals.CardPosition.Player_Left)
				playerPosition--;
			else
				playerPosition = Globals.CardPosition.Player_Bottom;
		}	
		return playerPosition;
	}
	
	static public void DealPenaltyCards(int CardsToDeal, Globals.CardPosition cardPosition, PlayingCard.PenaltyCardType penaltyType)
	{
		IconFrame.ClearProgressBlocks(cardPosition, true);
		ProfileScreen.IncrementRecordsValue(cardPosition, ProfileScreen.ProfileFields.Cards_Dealt, CardsToDeal);
		
		// The award stats for the bottom seat go up once per call, not once per card. The record
		// just above goes up by CardsToDeal, even if fewer cards are actually dealt.
		if(cardPosition == Globals.CardPosition.Player_Bottom)
		{
			Player.mAwardStats[(int)Player.AwardStats.CardsDrawn_Round]++;
			Player.mAwardStats[(int)Player.AwardStats.CardsDrawn_Match]++;
		}
		
		for(int i = 0; i < CardsToDeal; ++i)
		{
			PlayingCard topCard;
			GetTopDeckCard(out topCard);
			
			// If the draw stack is empty, the pile is reshuffled into it once. If it is still
			// empty, this card is skipped.
			if(topCard == null)
			{
				mDeck.ShufflePileCards();
				GetTopDeckCard(out topCard);
			}
			
			if(topCard != null)
			{
				mDealCardIdentities.Add(topCard.m_identity);
				topCard.SetPosition(cardPosition);
				topCard.m_IsDealCard = true;
				topCard.m_PenaltyCardType = penaltyType;
			}
		}
		
		// Called once after all the cards are drawn, so the order indices stay correct for the
		// next top-card lookup.
		SortAndReorderPositions();
	}
	
	static public int CountCardsInPosition(Globals.CardPosition cardPosition)
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			// Cards with m_OrderIndex -1 (those reset to the Deck during a deal, before sorting)
			// are left out of the count.
			if(mCards[i].m_CardPosition == cardPosition && mCards[i].m_OrderIndex > -1)
				cardCount++;
		}
		
		return cardCount;
	}
	
	static public int GetLowestCardCountInAllPositions()
	{
		// A local array that hides the static one of the same name, so this count does not disturb
		// IsGameOver's scratch counts.
		int[] playerCardCounts = new int[4];
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_OrderIndex > -1)
			{
				switch(mCards[i].m_CardPosition)
				{
				case Globals.CardPosition.Player_Bottom:	playerCardCounts[0]++;
					break;
				case Globals.CardPosition.Player_Left:	playerCardCounts[1]++;
					break;
				case Globals.CardPosition.Player_Right:	playerCardCounts[2]++;
					break;
				case Globals.CardPosition.Player_Top:	playerCardCounts[3]++;
					break;
				}
			}
		}
		
		// Takes the smallest of the four hand sizes. A seat holding no cards gives 0.
		int lowest = playerCardCounts[0];
		for(int i = 1; i < playerCardCounts.Length; ++i)
		{
			if(playerCardCounts[i] < lowest)
				lowest = playerCardCounts[i];
		}
		
		return lowest;
	}
	
	static public bool GetTopPileCardIndex(out int cardIndex)
	{
		cardIndex = -1;
			
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile)
			{
				// Returns the pile card with the highest order index. On ties, the card earliest
				// in the list is kept. If the pile is empty, the result is -1 and false.
				if(cardIndex == -1 || mCards[i].m_OrderIndex > mCards[cardIndex].m_OrderIndex)
					cardIndex = i;
			}
		}
		
		return (cardIndex > -1);
	}
	
	static public void GetTopDeckCard(out PlayingCard card)
	{
		card = null;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == Globals.CardPosition.Deck)
			{
				if(card == null || mCards[i].m_OrderIndex > card.m_OrderIndex)
					card = mCards[i];
			}
		}
	}
	
	static public bool GetTopDeckCardIndex(out int cardIndex)
	{
		cardIndex = -1;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == Globals.CardPosition.Deck)
			{
				if(cardIndex == -1 || mCards[i].m_OrderIndex > mCards[cardIndex].m_OrderIndex)
				{
					cardIndex = i;
				}
			}
		}
		
		return (cardIndex > -1);
	}
	
	static public bool IsTopmostCardInPosition(ref PlayingCard card)
	{
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			// A card counts as topmost unless another card at the same position has a strictly
			// higher order index, so a tie still counts as topmost.
			if(mCards[i].m_CardPosition == card.m_CardPosition && mCards[i].m_OrderIndex > card.m_OrderIndex)
				return false;
		}
		return true;
	}
	
	static public bool DoesPositionHavePlayableCard(Globals.CardPosition cardPosition)
	{
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == cardPosition && mCards[i].IsCardPlayable())
				return true;
		}
		
		return false;
	}
	
	static public bool GetBestPlayableCardIndex(Globals.CardPosition cardPosition, out int cardIndex)
	{
		cardIndex = -1;	
		
		// When some seat is down to 2 cards or fewer, or in Elimination mode, the first playable
		// Joker is preferred, then a Two, then a Seven. The empty-bodied ifs form a chain that
		// stops at the first lookup that succeeds.
		if(GetLowestCardCountInAllPositions() <= 2 || ProfileScreen.mGameType == ProfileScreen.GameType.Elimination)
		{
			if(GetPlayableCardIndexForRank(cardPosition, PlayingCard.Rank.Joker, out cardIndex));
			else if(GetPlayableCardIndexForRank(cardPosition, PlayingCard.Rank.Two, out cardIndex));
			else GetPlayableCardIndexForRank(cardPosition, PlayingCard.Rank.Seven, out cardIndex);
		}
		
		// A playable Four takes over an earlier pick. After a Joker, any Four will do. After
		// another card, the Four must share that card's suit. If no such Four exists, the earlier
		// pick stays.
		if(CountPlayableCardsInPositionForRank(cardPosition, PlayingCard.Rank.Four) > 0)
		{
			if(cardIndex != -1)
			{
				int indexOfFour = -1;
				
				if(mCards[cardIndex].m_rank == PlayingCard.Rank.Joker)
					GetPlayableCardIndexForRank(cardPosition, PlayingCard.Rank.Four, out indexOfFour);
				else
					GetPlayableCardIndexForRankAndSuit(cardPosition, PlayingCard.Rank.Four, mCards[cardIndex].m_suit, out indexOfFour);
				
				if(indexOfFour != -1)
					cardIndex = indexOfFour;
			}
			else
			{
				PlayingCard[] fourCards = null;
				if(GetAllPlayableCardForRank(cardPosition, PlayingCard.Rank.Four, out fourCards))
				{
					PlayingCard foundFourCard = null;
					for(int i = 0; i < fourCards.Length; ++i)
					{
						// With no earlier pick, the first Four whose suit has more than one
						// playable card is chosen. The Four counts itself, so at least one other
						// playable card of that suit must be in the hand.
						if(CountPlayableCardsInPositionForSuit(cardPosition,fourCards[i].m_suit) > 1)
						{
							foundFourCard = fourCards[i];
							break;
						}
					}
					
					if(foundFourCard != null)
					{
						// Turns the chosen card back into a list index by matching its identity.
						// Identities are unique, so only one index can match.
						for(int i = 0; i < mTotalCardsInDeck; ++i)
						{
							if(mCards[i].m_identity == foundFourCard.m_identity)
							{
								cardIndex = i;
							}
						}
					}
				}
			}
		}
		
		if(cardIndex == -1)
		{
			// If nothing else was chosen, the playable card with the most GetCardPoints is taken.
			// On ties, the card earliest in the list is kept.
			for(int i = 0; i < mTotalCardsInDeck; ++i)
			{
				if(mCards[i].m_CardPosition == cardPosition && mCards[i].IsCardPlayable())
				{
					if(cardIndex == -1 || mCards[i].GetCardPoints() > mCards[cardIndex].GetCardPoints())
						cardIndex = i;
				}
			}
		}
	
		return (cardIndex > -1);
	}
	
	static public bool GetPlayableCardIndexForRank(Globals.CardPosition cardPosition, PlayingCard.Rank rank, out int cardIndex)
	{
		cardIndex = -1;	
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			// Returns the first match in list order, not the best one.
			if(mCards[i].m_CardPosition == cardPosition && mCards[i].m_rank == rank && mCards[i].IsCardPlayable())
			{
				cardIndex = i;
				break;
			}
		}
		
		return (cardIndex > -1);
	}
	
	static public bool GetAllPlayableCardForRank(Globals.CardPosition cardPosition, PlayingCard.Rank rank, out PlayingCard[] cards)
	{
		List<PlayingCard> tempCardList = new List<PlayingCard>();
		cards = null;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == cardPosition && mCards[i].m_rank == rank && mCards[i].IsCardPlayable())
			{
				tempCardList.Add(mCards[i]);
			}
		}
		
		// The array is empty, not null, when no card matches.
		cards = tempCardList.ToArray();
		
		return tempCardList.Count > 0;
	}
	
	static public bool GetPlayableCardIndexForRankAndSuit(Globals.CardPosition cardPosition, PlayingCard.Rank rank, PlayingCard.Suit suit, out int cardIndex)
	{
		cardIndex = -1;	
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == cardPosition && mCards[i].m_rank == rank && mCards[i].m_suit == suit && mCards[i].IsCardPlayable())
			{
				cardIndex = i;
				break;
			}
		}
		
		return (cardIndex > -1);
	}
	
	static public int CountCardsInPositionForRank(Globals.CardPosition cardPosition, PlayingCard.Rank rank)
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == cardPosition && mCards[i].m_rank == rank)
				cardCount++;
		}
		
		return cardCount;
	}
	
	static public int CountCardsInPositionForSuit(Globals.CardPosition cardPosition, PlayingCard.Suit suit)
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == cardPosition && mCards[i].m_suit == suit)
				cardCount++;
		}
		
		return cardCount;
	}
	
	static public int CountPlayableCardsInPositionForRank(Globals.CardPosition cardPosition, PlayingCard.Rank rank)
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == cardPosition && mCards[i].m_rank == rank && mCards[i].IsCardPlayable())
				cardCount++;
		}
		
		return cardCount;
	}
	
	static public int CountPlayableCardsInPositionForSuit(Globals.CardPosition cardPosition, PlayingCard.Suit suit)
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == cardPosition && mCards[i].m_suit == suit && mCards[i].IsCardPlayable())
				cardCount++;
		}
		
		return cardCount;
	}
	
	static public int CountActiveTwos()
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			// Counts pile cards still flagged active. The Deactivate helpers clear this flag.
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && mCards[i].m_rank == PlayingCard.Rank.Two && mCards[i].m_IsActive)
				cardCount++;
		}
		
		return cardCount;
	}
	
	static public int CountActiveJokers()
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && mCards[i].m_rank == PlayingCard.Rank.Joker && mCards[i].m_IsActive)
				cardCount++;
		}
		
		return cardCount;
	}
	
	static public void DeactivateActiveTwos()
	{
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && mCards[i].m_rank == PlayingCard.Rank.Two && mCards[i].m_IsActive)
				mCards[i].m_IsActive = false;
		}
	}
	
	static public int CountActiveFours()
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && mCards[i].m_rank == PlayingCard.Rank.Four && mCards[i].m_IsActive)
				cardCount++;
		}
		
		return cardCount;
	}
	
	static public int CountActiveFoursForLastPosition(Globals.CardPosition lastPosition)
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			// Same as CountActiveFours, but only for Fours whose m_LastPosition matches the given
			// seat.
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && mCards[i].m_LastPosition == lastPosition && mCards[i].m_rank == PlayingCard.Rank.Four && mCards[i].m_IsActive)
				cardCount++;
		}
		
		return cardCount;
	}
	
	static public void DeactivateActiveFours()
	{
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && mCards[i].m_rank == PlayingCard.Rank.Four && mCards[i].m_IsActive)
				mCards[i].m_IsActive = false;
		}
	}
	
	static public void DeactivateAllPileCards()
	{
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			// Clears the active flag on every pile card. The cards themselves stay where they are.
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && mCards[i].m_IsActive)
				mCards[i].m_IsActive = false;
		}
	}
	
	static public int CountActivePileCards()
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && mCards[i].m_IsActive)
				cardCount++;
		}
		
		return cardCount;
	}
	
	static public int CountActivePileCardsForPreviousPosition(Globals.CardPosition previousPosition)
	{
		int cardCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			// Counts the active pile cards whose m_LastPosition is the given seat.
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && mCards[i].m_LastPosition == previousPosition && mCards[i].m_IsActive)
				cardCount++;
		}
		
		return cardCount;
	}
		
	static public int CountCardsAwaitingMove()
	{
		int awaitingMoveCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_AwaitingMove)
				awaitingMoveCount++;
		}
		
		return awaitingMoveCount;
	}
	
	static public int CountCardsMoving()
	{
		int cardsMovingCount = 0;
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardIsMoving)
				cardsMovingCount++;
		}
		
		return cardsMovingCount;
	}
	
	static public bool IsAnyActiveTwosAndFours()
	{
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			if(mCards[i].m_CardPosition == Globals.CardPosition.Pile && mCards[i].m_IsActive)
			{
				// Any active Two or Four on the pile holds back a game-over result.
				if(mCards[i].m_rank == PlayingCard.Rank.Two || mCards[i].m_rank == PlayingCard.Rank.Four)
					return true;
			}
		}
		
		return false;
	}
	
	static public bool IsGameOver()
	{
		Globals.CardPosition winnerPosition;
		// Wrapper that drops the winner and treats the current deck card as not a joker.
		return IsGameOver(out winnerPosition, false);
	}
	
	static public bool IsGameOver(out Globals.CardPosition winnerPosition, bool bIsCurrentDeckCardAJoker)
	{
		winnerPosition = Globals.CardPosition.None;
		
		// While a Two or Four penalty is still active, the round cannot end, even if a hand is
		// empty.
		if(IsAnyActiveTwosAndFours())
			return false;
	
		for(int i = 0; i < playerCardCounts.Length; ++i)
		{
			playerCardCounts[i] = 0;
		}
		
		for(int i = 0; i < mTotalCardsInDeck; ++i)
		{
			switch(mCards[i].m_CardPosition)
			{
			case Globals.CardPosition.Player_Left:	
			case Globals.CardPosition.Player_Top:	
			case Globals.CardPosition.Player_Right:
			case Globals.CardPosition.Player_Bottom:
				playerCardCounts[(int)mCards[i].m_CardPosition]++;
				break;
			}
		}
		
		// The shortest hand decides whether any seat has run out of cards.
		int shortestHand = playerCardCounts[0];
		
		for(int i = 0; i < playerCardCounts.Length; ++i)
		{
			if(shortestHand > playerCardCounts[i])
				shortestHand = playerCardCounts[i];
		}
		
		if(shortestHand <= 0)
		{
			Globals.CardPosition startingPosition = Globals.mCurrentPlayerPosition;
			Globals.PlayDirection playDirection = (Globals.mCurrentPlayDirection == Globals.PlayDirection.Clockwise ? Globals.PlayDirection.CounterClockwise : Globals.PlayDirection.Clockwise);
			
			// Walks one full lap from the current player in the reverse of the play direction,
			// using Globals.GetNextPlayerPosition. Each empty seat overwrites winnerPosition, so
			// when several seats are empty, the one visited last wins.
			do
			{
				if(playerCardCounts[(int)startingPosition] <= 0)
				{
					winnerPosition = startingPosition;
				}
				startingPosition = Globals.GetNextPlayerPosition(1, playDirection, startingPosition);
				
			}while(startingPosition != Globals.mCurrentPlayerPosition);
		}
		
		// Create a fail safe at doomsday so it's the current player's fault
		if(bIsCurrentDeckCardAJoker && playerCardCounts[(int)Globals.mCurrentPlayerPosition] == 0)
		{
			// The joker case: if the current player has no cards, that player wins, whatever the
			// walk above found.
			winnerPosition = Globals.mCurrentPlayerPosition;
			return true;
		}
		
		// In Elimination mode with no winner yet, the winner is decided from how many players are
		// not eliminated.
		if(winnerPosition == Globals.CardPosition.None && ProfileScreen.mGameType == ProfileScreen.GameType.Elimination)
		{
			int playersRemaining = 0;
			
			for(int i = 0; i < Globals.mPlayers.Length; ++i)
			{
				if(!Globals.mPlayers[i].m_Eliminated)
					playersRemaining++;
			}
			
			if(playersRemaining == 2)
			{
				// This is a fail safe for the last two people
				// if the last card is a joker and it was 2 people
				// The first player with no cards wins
				if(bIsCurrentDeckCardAJoker)
				{
					// With two players left and a joker as the current deck card, the current
					// player wins, whatever its card count.
					winnerPosition = Globals.mCurrentPlayerPosition;
				}
			}
			else if(playersRemaining == 1)
			{
				// With one player left, that player's seat is the winner.
				for(int i = 0; i < Globals.mPlayers.Length; ++i)
				{
					if(!Globals.mPlayers[i].m_Eliminated)
						winnerPosition = Globals.mPlayers[i].m_CardPosition;	
				}
			}
			else if(playersRemaining <= 0)
			{
				// No players left still counts as game over, but with no winner.
				winnerPosition = Globals.CardPosition.None;
				return true;
			}
		}
		
		// True whenever a winner was found by any of the checks above.
		return winnerPosition != Globals.CardPosition.None;
	}
	
	public void ToggleCardHintBox(bool Show)
	{
		// GetComponentInChildren in Start may have found no hint box, so the null check lets the
		// call be a no-op.
		if(m_CardHintBox != null)
			m_CardHintBox.ToggleEnabled(Show);
	}
}
