/*
 * Drives one seat at a four-player card table and keeps its statistics. Each fixed step,
 * UpdatePlayer lays out the hand and, for AI seats, schedules UpdateAI through Invoke; UpdateAI
 * then plays the best card or draws. Update handles the bottom seat's press, drag and drop input.
 * While the last card dialog is open, AI seats press buttons through UpdateAILastCard and
 * AddButtonColor. At round end, UpdateCardTally tallies the seat's cards one per call. Per-seat
 * stats live in m_RoundStats and m_MatchStats, and the static award and nuke arrays are shared by
 * every instance.
 */
using UnityEngine;
using System.Collections.Generic;

using static SharedCode;

/// <summary>
/// Awake reads m_Location from this component, so the attribute ensures it exists.
/// </summary>
[RequireComponent(typeof(HandLocation))]
public class Player : MonoBehaviour 
{		
	//
	// Members
	//
	public Globals.CardPosition m_CardPosition;
	/// <summary>
	/// Flipped by UpdateCardBackAlternating and read through ShowAlternateCardBack.
	/// </summary>
	private bool m_ShowAlternateCardBack;
	/// <summary>
	/// Time.realtimeSinceStartup value of the last flip.
	/// </summary>
	private float m_LastAlternate;
	/// <summary>
	/// Running from StartLastCardCall until a wrong press sets Failed or EndLastCardCall sets
	/// Waiting; AddButtonColor ignores presses unless Running.
	/// </summary>
	public LastCardCallStatus m_LastCardCallStatus;
	/// <summary>
	/// One slot per last card dialog button, filled left to right, where None marks an empty slot.
	/// It is allocated only for the four seat positions and stays null for any other position.
	/// </summary>
	private LastCardButton.ButtonColor[] m_ButtonColors;
	/// <summary>
	/// Time.time of the last AI button press, or of the moment the AI timer was armed.
	/// </summary>
	private float m_LastButtonAdded;
	/// <summary>
	/// Starts at zero, so the first UpdateAILastCard call only arms the timer and the first press
	/// comes on a later step.
	/// </summary>
	private float m_ButtonAddDelay;
	/// <summary>
	/// Set once this seat's tally has finished; ResetRound clears it.
	/// </summary>
	public bool m_CardTallyComplete;
	/// <summary>
	/// Summed by AddPoints, shown by HandleRoundLost and zeroed by ResetRound.
	/// </summary>
	private int m_PointsAddedThisRound;
	public int m_FoursPlayInRow;
	[HideInInspector]
	public bool m_Eliminated;
	/// <summary>
	/// Both arrays are indexed by RoundStats and sized by its LastEnum value, which is 14. Match
	/// values are only folded in from round values by UpdateMatchStats.
	/// </summary>
	public float[] m_RoundStats = new float[(int)RoundStats.LastEnum];
	public float[] m_MatchStats = new float[(int)RoundStats.LastEnum];
		
	//
	// Static Members
	//
	public static int[] mAwardStats = new int[(int)AwardStats.LastEnum];
	/// <summary>
	/// Has three slots indexed by position value; SetPlayersNuked ignores values outside them, and
	/// every instance's ResetRound clears them.
	/// </summary>
	public static bool[] mPlayersNuked = new bool[3];
	/// <summary>
	/// Null until LoadPlayersInPlaceOrder first builds it.
	/// </summary>
	public static List<PointsPair> mSortedPlayers = null;
	
	//
	// Properties
	//
	public Globals.CardPosition CardPosition
	{
		get { return m_CardPosition; }
	}
	
	public bool ShowAlternateCardBack
	{
		get { return m_ShowAlternateCardBack; }
	}
		
	//
	// Methods
	//	  
	void Awake()
	{
		useGUILayout = false;
		m_CardPosition = GetComponent<HandLocation>().m_Location;
		
		// Only the four seats register in Globals.mPlayers and get button slots, at the index
		// equal to their position value.
		if(m_CardPosition == Globals.CardPosition.Player_Bottom || m_CardPosition == Globals.CardPosition.Player_Top || m_CardPosition == Globals.CardPosition.Player_Left || m_CardPosition == Globals.CardPosition.Player_Right)
		{
			Globals.mPlayers[(int)m_CardPosition] = this;
			
			m_ButtonColors = new LastCardButton.ButtonColor[LastCardDialog.LastCardButtonCount];
			for(int i = 0; i < m_ButtonColors.Length; i++)
			{
				m_ButtonColors[i] = LastCardButton.ButtonColor.None;
			}
		}
	}
	
	void Start()
	{
	}
	
	void UpdatePlayer()
	{
		// Clearing mWaitingOnPlayer before scheduling stops the next fixed step from queuing a
		// second UpdateAI. The integer Random.Range excludes its maximum, so the wait is 1 or 2
		// seconds.
		if(Globals.mWaitingOnPlayer == this && m_CardPosition != Globals.CardPosition.Player_Bottom && Deck.CountCardsAwaitingMove() == 0)
		{
			Globals.mWaitingOnPlayer = null;
			StartAIWait(Random.Range(1, 3));
		}
		
		if(Globals.mGameState != Globals.GameState.Pregame)
		{
			// Hands are laid out on every fixed step except in Pregame.
			SortCards();
		}
		
		if(m_CardPosition == Globals.CardPosition.Player_Bottom && Globals.mGameState == Globals.GameState.Playing)
		{
			// Stays -1 when it is not the bottom seat's turn, so the DRAW hint below can only
			// appear on that turn.
			int playableIndex = -1;
			if(Globals.mCurrentPlayerPosition == Globals.CardPosition.Player_Bottom)
			{
				Deck.GetBestPlayableCardIndex(Globals.CardPosition.Player_Bottom, out playableIndex);
			}
			
			// Hint the player to draw when there is nothing to play
			bool dialogsHidden = SuitChooseDialog.mSuitChooseDialog != null && !SuitChooseDialog.mSuitChooseDialog.m_IsVisible && LastCardDialog.mLastCardDialog != null && !LastCardDialog.mLastCardDialog.m_IsVisible;
			
			ScrollingText3D drawText;
			// The conditions are evaluated left to right. A free scrolling text is fetched only
			// once the earlier conditions hold, and the count check keeps at most one DRAW caption
			// on screen.
			if(Globals.mCurrentPlayerPosition == Globals.CardPosition.Player_Bottom && playableIndex == -1 && dialogsHidden && Deck.CountCardsAwaitingMove() <= 0 && !EffectManager.mNukeEffect.IsVisible && EffectManager.GetAvailableScrollingText(out drawText) && EffectManager.CountActiveScrollingTextForCaption("DRAW") <= 0)
			{
				int topCardIndex;
				Deck.GetTopDeckCardIndex(out topCardIndex);
				
				if(topCardIndex != -1)
				{
					// The caption is placed over the top deck card, moved 5 units along -z and
					// slightly left.
					Vector3 textPosition = Deck.mCards[topCardIndex].m_LocalTransform.position;
					textPosition.z -= 5f;
					textPosition.x -= 0.001f;
					drawText.Color = Color.white;
					drawText.ShowBouncingStatic("DRAW", textPosition, new Vector2(0f, 0.015f), 0.2f);
				}
			}
		}
	}
	
	public static void SetPlayersNuked(Globals.CardPosition position)
	{
		// Casts the position to its int value; values outside the array leave it unchanged.
		int index = (int)position;
		if(index < mPlayersNuked.Length && index >= 0)
		{
			mPlayersNuked[index] = true;
		}
	}
	
	public void HandleRoundWon()
	{
		// Rad symbols are counted later by LoadPlayersInPlaceOrder as rounds won.
		IconFrame.AddRadSymbol(m_CardPosition);
		
		Vector3 textPosition = Globals.GetCardCenterPosition(m_CardPosition);
		ScrollingText3D st;
		if(EffectManager.GetAvailableScrollingText(out st))
		{
			textPosition.z -= 5f;
			st.Color = Color.yellow;
			st.ShowBouncingStatic("WINNER", textPosition, new Vector2(0f, 0.012f), 0.6f);
		}
	}
	
	void HandleRoundLost()
	{
		Vector3 textPosition = Globals.GetCardCenterPosition(m_CardPosition);
		
		if(ProfileScreen.mGameType == ProfileScreen.GameType.Elimination)
		{
			// Clears the eliminated mark of the seat in Globals.mCurrentPlayerPosition, not of
			// this seat.
			IconFrame.SetEliminated(Globals.mCurrentPlayerPosition, false);
		}
		
		ScrollingText3D st;
		if(EffectManager.GetAvailableScrollingText(out st))
		{
			textPosition.z -= 5f;
			st.Color = Color.red;
			st.ShowBouncingStatic("+" + m_PointsAddedThisRound + "  POINTS", textPosition, new Vector2(0f, 0.001f), 0.4f);
		}
		
		// The award array is static, so this counts round losses by any seat.
		mAwardStats[(int)AwardStats.RoundsLost]++;
	}
	
	void HandleRoundTied()
	{
		Vector3 textPosition = Globals.GetCardCenterPosition(m_CardPosition);
		
		if(ProfileScreen.mGameType == ProfileScreen.GameType.Elimination)
		{
			IconFrame.SetEliminated(Globals.mCurrentPlayerPosition, false);
		}
		
		ScrollingText3D st;
		if(EffectManager.GetAvailableScrollingText(out st))
		{
			textPosition.z -= 5f;
			st.Color = Color.yellow;
			st.ShowBouncingStatic("+0 POINTS", textPosition, new Vector2(0f, 0.001f), 0.4f);
		}
	}
	
	public void ResetRound()
	{
		// Clears this seat's round state, plus the round-scoped award entries and nuke flags
		// shared by all seats. Entries ending in _Match, UniquePlayersNuked, RoundsLost and
		// RoundsAllPlayersEliminated survive until ResetMatch.
		IconFrame.ClearProgressBlocks(m_CardPosition, false);
		m_CardTallyComplete = false;
		IconFrame.SetEliminated(m_CardPosition, false);
		m_PointsAddedThisRound = 0;
		
		mAwardStats[(int)AwardStats.CardsDrawn_Round] = 0;
		mAwardStats[(int)AwardStats.LastCardFailures_Round] = 0;
		mAwardStats[(int)AwardStats.EliminationsByTwo] = 0;
		mAwardStats[(int)AwardStats.EliminationsByJoker] = 0;
		mAwardStats[(int)AwardStats.PlayersEliminated_Round] = 0;
		mAwardStats[(int)AwardStats.TurnsThisRound] = 0;
		
		for(int i = 0; i < m_RoundStats.Length; i++)
		{
			m_RoundStats[i] = 0f;
		}
		
		for(int i = 0; i < mPlayersNuked.Length; i++)
		{
			mPlayersNuked[i] = false;
		}
	}
	
	public void UpdateMatchStats()
	{
		// Must run before ResetRound zeroes the round values. Example: a match value of 10 and a
		// round value of 3 give 13.
		for(int i = 0; i < m_RoundStats.Length; i++)
		{
			if(i == (int)RoundStats.FastestLastCard)
			{
				// Fastest time is kept as the lowest non-zero value
				if(m_RoundStats[i] > 0f && (m_MatchStats[i] == 0f || m_MatchStats[i] > m_RoundStats[i]))
				{
					// Example: a match fastest of 2.5 and a round fastest of 1.8 give 1.8. A round
					// value of 0, meaning no time was recorded, is ignored.
					m_MatchStats[i] = m_RoundStats[i];
				}
			}
			else
			{
				m_MatchStats[i] += m_RoundStats[i];
			}
		}
	}
	
	public void ResetMatch()
	{
		// Runs ResetRound first, then also clears rad symbols, points, match stats and every award
		// entry.
		ResetRound();
		IconFrame.ClearRadSymbols(m_CardPosition);
		IconFrame.ClearPoints(m_CardPosition);
		
		for(int i = 0; i < m_MatchStats.Length; i++)
		{
			m_MatchStats[i] = 0f;
		}
		
		for(int i = 0; i < mAwardStats.Length; i++)
		{
			mAwardStats[i] = 0;
		}
	}
	
	public static void InrementRoundStat(RoundStats stat, Globals.CardPosition cardPosition)
	{
		// Adds exactly 1 to the stat.
		InrementRoundStat(stat, cardPosition, 1f);
	}
	
	public static void InrementRoundStat(RoundStats stat, Globals.CardPosition cardPosition, float AmountToAdd)
	{
		if(Globals.mPlayers == null)
		{
			return;
		}
		
		int statIndex = (int)stat;
		// Updates every registered player whose position matches, and does nothing when
		// Globals.mPlayers is null.
		foreach(Player player in Globals.mPlayers)
		{
			if(player.m_CardPosition != cardPosition)
			{
				continue;
			}
			
			if(stat == RoundStats.FastestLastCard)
			{
				// Keeps the lowest non-zero time. Example: 0 then 3.2 gives 3.2; 2.7 then lowers
				// it to 2.7; a later 4.0 is ignored.
				if(player.m_RoundStats[statIndex] == 0f || AmountToAdd < player.m_RoundStats[statIndex])
				{
					player.m_RoundStats[statIndex] = AmountToAdd;
				}
			}
			else
			{
				player.m_RoundStats[statIndex] += AmountToAdd;
			}
		}
		
		// Only the bottom seat's stats reach LeaderBoardStats.
		if(cardPosition != Globals.CardPosition.Player_Bottom)
		{
			return;
		}
		
		switch(stat)
		{
		case RoundStats.CardsDrawn:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.CardsDrawn, AmountToAdd);
			break;
		case RoundStats.CardsPlayed:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.CardsPlayed, AmountToAdd);
			break;
		case RoundStats.LastCardsWon:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.LastCardsWon, AmountToAdd);
			break;
		case RoundStats.FastestLastCard:
			// Passes the amount just reported, not the kept round minimum.
			LeaderBoardStats.SetValue(LeaderBoardStats.StatsType.FastestLastCard, AmountToAdd);
			break;
		case RoundStats.TimesOnFire:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.TimesOnFire, AmountToAdd);
			break;
		case RoundStats.TimesSkipped:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.TimesSkipped, AmountToAdd);
			break;
		case RoundStats.TimesNuked:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.TimesNuked, AmountToAdd);
			break;
		case RoundStats.JokersPlayed:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.JokersPlayed, AmountToAdd);
			break;
		case RoundStats.AcesPlayed:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.AcesPlayed, AmountToAdd);
			break;
		case RoundStats.JacksPlayed:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.JacksPlayed, AmountToAdd);
			break;
		case RoundStats.SevensPlayed:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.SevensPlayed, AmountToAdd);
			break;
		case RoundStats.FoursPlayed:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.FoursPlayed, AmountToAdd);
			break;
		case RoundStats.TwosPlayed:
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.TwosPlayed, AmountToAdd);
			break;
		case RoundStats.PointsAdded:
			// PointsAdded maps to the Points leaderboard stat.
			LeaderBoardStats.IncrementValue(LeaderBoardStats.StatsType.Points, AmountToAdd);
			break;
		}
	}
	
	public static float GetRoundStatValue(RoundStats stat, Globals.CardPosition cardPosition)
	{
		// Returns the first matching player's value, or 0 when none matches or Globals.mPlayers is
		// null.
		if(Globals.mPlayers != null)
		{
			foreach(Player player in Globals.mPlayers)
			{
				if(player.m_CardPosition == cardPosition)
				{
					return player.m_RoundStats[(int)stat];
				}
			}
		}
		
		return 0f;
	}
	
	public static float GetMatchStatValue(RoundStats stat, Globals.CardPosition cardPosition)
	{
		// Same lookup as GetRoundStatValue, reading the match array instead.
		if(Globals.mPlayers != null)
		{
			foreach(Player player in Globals.mPlayers)
			{
				if(player.m_CardPosition == cardPosition)
				{
					return player.m_MatchStats[(int)stat];
				}
			}
		}
		
		return 0f;
	}
	
	public static string GetRoundStatDescription(RoundStats stat)
	{
		// Display labels; TimesOnFire shows as "Wild Mode", and LastEnum falls to "Undefined".
		switch(stat)
		{
		case RoundStats.CardsDrawn:
			return "Cards Drawn";
		case RoundStats.CardsPlayed:
			return "Cards Played";
		case RoundStats.JokersPlayed:
			return "Jokers Played";
		case RoundStats.AcesPlayed:
			return "Aces Played";
		case RoundStats.JacksPlayed:
			return "Jacks Played";
		case RoundStats.SevensPlayed:
			return "Sevens Played";
		case RoundStats.FoursPlayed:
			return "Fours Played";
		case RoundStats.TwosPlayed:
			return "Twos Played";
		case RoundStats.LastCardsWon:
			return "Last Card Calls";
		case RoundStats.FastestLastCard:
			return "Fastest Last Card";
		case RoundStats.TimesOnFire:
			return "Wild Mode";
		case RoundStats.TimesSkipped:
			return "Times Skipped";
		case RoundStats.TimesNuked:
			return "Times Nuked";
		case RoundStats.PointsAdded:
			return "Points Added";
		default:
			return "Undefined";
		}
	}
	
	void Update()
	{
		// Input is read per rendered frame and skipped while paused.
		if(PauseButton.mGamePaused)
		{
			return;
		}
		
		UpdateInput();
	}
	
	void FixedUpdate()
	{
		if(PauseButton.mGamePaused)
		{
			return;
		}
		
		// Layout, turn scheduling and AI button presses run at the fixed step. The null check on
		// m_ButtonColors excludes non-seat instances.
		UpdatePlayer();
		
		if(LastCardDialog.mLastCardDialog != null && m_ButtonColors != null && LastCardDialog.mLastCardDialog.m_IsVisible)
		{
			UpdateAILastCard();
		}
	}
	
	public void UpdateCardBackAlternating()
	{
		// Flips at most once per 0.15 s of real time, which ignores Time.timeScale, so callers
		// must call it repeatedly.
		if(m_LastAlternate + 0.15f < Time.realtimeSinceStartup)
		{
			m_LastAlternate = Time.realtimeSinceStartup;
			m_ShowAlternateCardBack = !m_ShowAlternateCardBack;
		}
	}
	
	// Invoked by name from StartAIWait
	void UpdateAI()
	{
		// The call arrives 1 or 2 seconds after scheduling, so the game state is checked again.
		// The AI plays its best card, or else draws the top deck card.
		if(Globals.mGameState != Globals.GameState.Playing)
		{
			return;
		}
		
		int playableIndex;
		Deck.GetBestPlayableCardIndex(m_CardPosition, out playableIndex);
		
		if(playableIndex != -1)
		{
			Deck.mCards[playableIndex].HandleCardClickedAI();
		}
		else
		{
			int topCardIndex;
			Deck.GetTopDeckCardIndex(out topCardIndex);
			
			if(topCardIndex != -1)
			{
				Deck.mCards[topCardIndex].DrawCard(m_CardPosition);
			}
		}
	}
	
	void UpdateInput()
	{
		// Only the bottom seat, on its own turn while Playing, takes input.
		if(Globals.mGameState != Globals.GameState.Playing || m_CardPosition != Globals.CardPosition.Player_Bottom || Globals.mCurrentPlayerPosition != Globals.CardPosition.Player_Bottom)
		{
			return;
		}
		
		// Any open dialog or any card in motion or queued to move cancels both selection and
		// highlight.
		bool inputAllowed = !LastCardDialog.mLastCardDialog.m_IsVisible && !SuitChooseDialog.mSuitChooseDialog.m_IsVisible && Deck.CountCardsMoving() <= 0 && Deck.CountCardsAwaitingMove() <= 0;
		if(!inputAllowed)
		{
			Globals.mSelectedCard = null;
			Globals.mHighlightedCard = null;
			Deck.mDeck.ToggleCardHintBox(false);
			return;
		}
		
		if(Input.GetMouseButton(0))
		{
			// A selected card stays selected while the button is held; SortCards leaves it out of
			// the layout.
			if(Globals.mSelectedCard != null)
			{
				return;
			}
			
			// Find the front-most playable card under the pointer
			PlayingCard hoveredCard = null;
			for(int i = 0; i < Deck.mTotalCardsInDeck; i++)
			{
				PlayingCard card = Deck.mCards[i];
				if(card.m_CardPosition == Globals.CardPosition.Player_Bottom && !card.m_AwaitingMove && card.IsCardPlayable() && card.IsMouseInBounds())
				{
					// The smallest z wins. SortCards gives higher order indexes smaller z, so with
					// 5 cards, order 4 (z offset 0.1) beats order 3 (0.2).
					if(hoveredCard == null || card.m_LocalTransform.position.z < hoveredCard.m_LocalTransform.position.z)
					{
						hoveredCard = card;
					}
				}
			}
			
			if(hoveredCard != null)
			{
				// The first press on a card highlights it and records the pointer. Dragging more
				// than 10 pixels upward while still over that card selects it.
				if(Globals.mHighlightedCard == hoveredCard)
				{
					// Dragging upward picks the card up
					if(Globals.mHighlightStartPosition.y + 10f < Input.mousePosition.y)
					{
						Globals.mSelectedCard = hoveredCard;
						Globals.mHighlightedCard = null;
					}
				}
				else
				{
					// The switch sound plays only when the highlight moves to a different card.
					Deck.mDeck.Audio_CardSwitch(true);
					Globals.mHighlightedCard = hoveredCard;
					Globals.mHighlightStartPosition = Input.mousePosition;
				}
			}
			else
			{
				Globals.mHighlightedCard = null;
				Deck.mDeck.ToggleCardHintBox(false);
			}
		}
		else
		{
			if(Globals.mSelectedCard != null)
			{
				// On release, a selected card dropped over the pile is played. Otherwise it is
				// only deselected, and the next layout puts it back in the hand.
				if(Globals.mSelectedCard.IsMouseInPile() || Globals.mSelectedCard.IntersectsWithPile())
				{
					Globals.mSelectedCard.HandleCardClicked();
				}
				Globals.mSelectedCard = null;
			}
			
			Globals.mHighlightedCard = null;
			Deck.mDeck.ToggleCardHintBox(false);
		}
	}
	
	/// <summary>
	/// Tallies the next card of this player; returns true while a card is still tallying
	/// </summary>
	public bool UpdateCardTally()
	{
		// Finishes at once when the seat in Globals.mCurrentPlayerPosition holds no cards.
		if(m_CardTallyComplete || Deck.CountCardsInPosition(Globals.mCurrentPlayerPosition) <= 0)
		{
			m_CardTallyComplete = true;
			return false;
		}
		
		PlayingCard card;
		GetNextCardToTally(out card);
		
		// Starts one card per call; true tells the caller to keep calling.
		if(card != null)
		{
			card.TallyCard_Start();
			return true;
		}
		
		// The outcome is shown once, after no untallied card remains. In Classic mode even the
		// round winner reaches HandleRoundLost.
		if(Globals.mRoundWinner == Globals.CardPosition.None)
		{
			HandleRoundTied();
		}
		else if(ProfileScreen.mGameType == ProfileScreen.GameType.Classic || Globals.mRoundWinner != m_CardPosition)
		{
			HandleRoundLost();
		}
		
		m_CardTallyComplete = true;
		return false;
	}
	
	public void GetNextCardToTally(out PlayingCard card)
	{
		card = null;
		
		// Returns the first untallied card of this seat in deck order, or null.
		for(int i = 0; i < Deck.mTotalCardsInDeck; i++)
		{
			if(Deck.mCards[i].m_CardPosition == m_CardPosition && !Deck.mCards[i].m_HasBeenTallied)
			{
				card = Deck.mCards[i];
				return;
			}
		}
	}
	
	public void StartAIWait(float seconds)
	{
		// Invoke looks the method up by name, so the string must match UpdateAI.
		Invoke("UpdateAI", seconds);
	}
	
	/// <summary>
	/// Lays out the cards of this player's hand
	/// </summary>
	public void SortCards()
	{
		// AI seats use 0.1. The bottom seat uses 0.25, narrowing to 0.2 at 15 cards and 0.15 at
		// 25.
		float cardSpacing = 0.1f;
		float middleIndex = 0f;
		int cardCount = Deck.CountCardsInPosition(m_CardPosition);
		
		// Bottom-seat cards drop their fan rotation while this holds; the icon frames are pushed
		// to z 250 in that case and reset otherwise.
		bool handRaised = Globals.mGameState == Globals.GameState.Playing && Globals.mCurrentPlayerPosition == Globals.CardPosition.Player_Bottom && Input.GetMouseButton(0) && !LastCardDialog.mLastCardDialog.m_IsVisible && !SuitChooseDialog.mSuitChooseDialog.m_IsVisible && Deck.DoesPositionHavePlayableCard(Globals.CardPosition.Player_Bottom);
		
		if(handRaised)
		{
			IconFrame.SetZPosition(Globals.CardPosition.Player_Bottom, 250f);
			IconFrame.SetZPosition(Globals.CardPosition.Player_Left, 250f);
		}
		else
		{
			IconFrame.ResetPosition(Globals.CardPosition.Player_Bottom);
			IconFrame.ResetPosition(Globals.CardPosition.Player_Left);
		}
		
		if(cardCount > 1)
		{
			// Example: 7 cards give 3.5, which is truncated to 3 for the fan, so order 3 gets no
			// extra tilt. With 0 or 1 card it stays 0.
			middleIndex = cardCount * 0.5f;
		}
		
		if(m_CardPosition == Globals.CardPosition.Player_Bottom)
		{
			cardSpacing = 0.25f;
			if(cardCount >= 15)
			{
				cardSpacing = 0.2f;
			}
			if(cardCount >= 25)
			{
				cardSpacing = 0.15f;
			}
		}
		
		float depthSpacing = 0.1f;
		float handStart = 0f;
		// Example: 8 bottom cards at 0.25 spacing give 1.0, so order 0 sits at center.x - 1.0 and
		// order 7 at center.x + 0.75.
		float halfHandWidth = cardCount > 1 ? cardCount * cardSpacing * 0.5f : 0f;
		Vector3 center = Globals.GetCardCenterPosition(m_CardPosition);
		
		// Left and Top run toward negative coordinates from handStart and Right and Bottom toward
		// positive ones, so their orders mirror each other.
		switch(m_CardPosition)
		{
		case Globals.CardPosition.Player_Left:
			handStart = center.y + halfHandWidth;
			break;
		case Globals.CardPosition.Player_Right:
			handStart = center.y - halfHandWidth;
			break;
		case Globals.CardPosition.Player_Top:
			handStart = center.x + halfHandWidth;
			break;
		case Globals.CardPosition.Player_Bottom:
			handStart = center.x - halfHandWidth;
			break;
		}
		
		for(int i = 0; i < Deck.mTotalCardsInDeck; i++)
		{
			PlayingCard card = Deck.mCards[i];
			// Skips other seats' cards and cards queued to move.
			if(card.m_CardPosition != m_CardPosition || card.m_AwaitingMove)
			{
				continue;
			}
			
			Vector3 position = card.m_LocalTransform.position;
			// Higher order indexes sit at lower z. Example: with 5 cards, order 0 is at +0.5 and
			// order 4 at +0.1.
			position.z = center.z + (cardCount - card.m_OrderIndex) * depthSpacing;
			
			switch(card.m_CardPosition)
			{
			// The Deck and Pile branches run only for a Player whose own position is Deck or Pile,
			// since other cards were skipped above.
			case Globals.CardPosition.Deck:
				float stackOffset = 0.0005f;
				// Each order index offsets x and y by 0.0005 to stagger the stack.
				position.x = center.x + card.m_OrderIndex * stackOffset;
				position.y = center.y + card.m_OrderIndex * stackOffset;
				card.m_LocalTransform.position = position;
				card.m_LocalTransform.rotation = Quaternion.identity;
				break;
				
			case Globals.CardPosition.Pile:
				card.m_LocalTransform.position = position;
				if(!card.m_AwaitingMove || card.m_CardIsMoving)
				{
					// Sets a random z component only while it is 0, so each pile card keeps the
					// tilt it first got.
					if(card.m_LocalTransform.rotation.z == 0f)
					{
						Quaternion pileRotation = card.m_LocalTransform.rotation;
						pileRotation.z = Random.rotation.z;
						card.m_LocalTransform.rotation = pileRotation;
					}
				}
				break;
				
			default:
				switch(card.m_CardPosition)
				{
				case Globals.CardPosition.Player_Left:
					position.y = handStart - cardSpacing * card.m_OrderIndex;
					position.x = center.x;
					break;
				case Globals.CardPosition.Player_Right:
					position.y = handStart + cardSpacing * card.m_OrderIndex;
					position.x = center.x;
					break;
				case Globals.CardPosition.Player_Top:
					position.x = handStart - cardSpacing * card.m_OrderIndex;
					position.y = center.y;
					break;
				case Globals.CardPosition.Player_Bottom:
					position.x = handStart + cardSpacing * card.m_OrderIndex;
					position.y = center.y;
					break;
				}
				
				if(card.m_CardPosition == Globals.CardPosition.Player_Bottom)
				{
					card.FaceUp = true;
					
					// The selected card follows the pointer
					if(Globals.mSelectedCard != null && Globals.mSelectedCard == card)
					{
						// Leaves the outer switch before its transform is set, so the selected
						// card is not pulled back into the hand.
						break;
					}
				}
				
				if(!card.m_AwaitingMove || card.m_CardIsMoving)
				{
					Quaternion rotation = Globals.GetCardCenterRotation(card.m_CardPosition);
					float fanAngle = 0.05f;
					if(m_CardPosition == Globals.CardPosition.Player_Left)
					{
						fanAngle *= -1f;
					}
					// Fans around the middle card, and the Left seat reverses the sign. Example:
					// with 7 cards, order 0 adds 0.15 and order 6 subtracts 0.15 from the
					// quaternion's z component.
					rotation.z -= (card.m_OrderIndex - (int)middleIndex) * fanAngle;
					
					if(handRaised && card.m_CardPosition == Globals.CardPosition.Player_Bottom)
					{
						card.m_LocalTransform.rotation = Quaternion.identity;
					}
					else
					{
						card.m_LocalTransform.rotation = rotation;
					}
					card.m_LocalTransform.position = position;
				}
				break;
			}
		}
	}
	
	public void StartLastCardCall()
	{
		// Requires m_ButtonColors, which exists only for the four seats.
		m_LastCardCallStatus = LastCardCallStatus.Running;
		
		for(int i = 0; i < m_ButtonColors.Length; i++)
		{
			m_ButtonColors[i] = LastCardButton.ButtonColor.None;
		}
		
		IconFrame.ClearButtonResults(m_CardPosition);
		IconFrame.AssignButtonPattern(m_CardPosition);
		
		if(m_CardPosition == Globals.CardPosition.Player_Bottom)
		{
			ProfileScreen.IncrementRecordsValue(m_CardPosition, ProfileScreen.ProfileFields.Last_Cards_Played, 1f);
		}
	}
	
	public void EndLastCardCall()
	{
		m_LastCardCallStatus = LastCardCallStatus.Waiting;
		IconFrame.ClearButtonResults(m_CardPosition);
		IconFrame.HideButtons(m_CardPosition);
	}
	
	public ButtonResult AddButtonColor(LastCardButton.ButtonColor buttonColor)
	{
		// Presses after a failure, or before or after a call, return None.
		if(m_LastCardCallStatus != LastCardCallStatus.Running)
		{
			return ButtonResult.None;
		}
		
		for(int i = 0; i < m_ButtonColors.Length; i++)
		{
			// Fills the first empty slot, so presses are matched in order.
			if(m_ButtonColors[i] != LastCardButton.ButtonColor.None)
			{
				continue;
			}
			
			m_ButtonColors[i] = buttonColor;
			
			if(LastCardDialog.mLastCardDialog.ProcessButton(buttonColor, i))
			{
				if(m_CardPosition == Globals.CardPosition.Player_Bottom)
				{
					LastCardDialog.mLastCardDialog.MarkButtonResult(i, false);
				}
				IconFrame.MarkButtonResult(m_CardPosition, i, false);
				
				// Last button of the pattern completes the call
				if(i == m_ButtonColors.Length - 1)
				{
					LastCardDialog.m_LastCardWinner = this;
					if(m_CardPosition == Globals.CardPosition.Player_Bottom)
					{
						LastCardDialog.mLastCardDialog.Audio_LastCardSuceeded(true);
					}
				}
				return ButtonResult.Correct;
			}
			
			if(m_CardPosition == Globals.CardPosition.Player_Bottom)
			{
				LastCardDialog.mLastCardDialog.MarkButtonResult(i, true);
			}
			IconFrame.MarkButtonResult(m_CardPosition, i, true);
			// A wrong press fails the whole call; later presses return None.
			m_LastCardCallStatus = LastCardCallStatus.Failed;
			return ButtonResult.Incorrect;
		}
		
		// Reached when every slot is already filled.
		return ButtonResult.None;
	}
	
	public void AddPoints(int pointsToAdd)
	{
		m_PointsAddedThisRound += pointsToAdd;
		IconFrame.AddPoints(m_CardPosition, pointsToAdd);
		InrementRoundStat(RoundStats.PointsAdded, m_CardPosition, pointsToAdd);
	}
	
	public void UpdateAILastCard()
	{
		if(m_CardPosition == Globals.CardPosition.Player_Bottom)
		{
			return;
		}
		
		if(m_ButtonAddDelay <= 0f)
		{
			m_ButtonAddDelay = LastCardDialog.LastCardAIButtonSpeed;
			if(m_CardPosition == Globals.mCurrentPlayerPosition)
			{
				// The cast truncates, so only speeds of 50 or more are shortened. Example: 60
				// becomes 59, while 1.5 stays 1.5.
				m_ButtonAddDelay -= (int)(m_ButtonAddDelay * 0.02f);
			}
			m_LastButtonAdded = Time.time;
		}
		else if(Time.time >= m_LastButtonAdded + m_ButtonAddDelay)
		{
			LastCardButton.ButtonColor nextColor = LastCardButton.ButtonColor.None;
			// The expected color is the dialog's color for the first empty slot, or None when all
			// slots are full.
			for(int i = 0; i < m_ButtonColors.Length; i++)
			{
				if(m_ButtonColors[i] == LastCardButton.ButtonColor.None)
				{
					nextColor = LastCardDialog.mLastCardDialog.GetButtonColorForIndex(i);
					break;
				}
			}
			
			int chanceCorrect = LastCardDialog.ChanceForAIToAddCorrectButton;
			if(m_CardPosition == Globals.mCurrentPlayerPosition)
			{
				// Same truncation: a chance of 50 becomes 51, and chances below 50 are unchanged.
				chanceCorrect += (int)(chanceCorrect * 0.02f);
			}
			
			// Random.Range(0, 100) yields 0 to 99, so a chance of 51 succeeds 52 times in 100.
			if(Random.Range(0, 100) <= chanceCorrect)
			{
				AddButtonColor(nextColor);
			}
			else
			{
				// The random color comes from values 0 to 2 and may still match the expected one.
				AddButtonColor((LastCardButton.ButtonColor)Random.Range(0, 3));
			}
			
			// The timer restarts after every press.
			m_ButtonAddDelay = LastCardDialog.LastCardAIButtonSpeed;
			m_LastButtonAdded = Time.time;
		}
	}
	
	public static void LoadPlayersInPlaceOrder()
	{
		mSortedPlayers = new List<PointsPair>();
		
		if(Globals.mPlayers != null && Globals.mPlayers.Length > 0)
		{
			// Builds one entry for each of position values 0 to 3 from IconFrame data; the list
			// stays empty when no players are registered.
			for(int i = 0; i < 4; i++)
			{
				Globals.CardPosition position = (Globals.CardPosition)i;
				mSortedPlayers.Add(new PointsPair(position, IconFrame.GetScreenName(position), IconFrame.GetPoints(position), IconFrame.CountActiveRadSymbols(position)));
			}
		}
		
		// The sort is ascending by points, so the seat with the fewest points comes first.
		mSortedPlayers.Sort();
	}
	
	//
	// Nested Types
	//
	public struct PointsPair : System.IComparable<PointsPair>
	{
		public Globals.CardPosition m_position;
		public int m_Points;
		public string m_ScreenName;
		public int m_RoundsWon;
		
		public PointsPair(Globals.CardPosition position, string screenName, int points, int roundsWon)
		{
			m_position = position;
			m_ScreenName = screenName;
			m_Points = points;
			m_RoundsWon = roundsWon;
		}
		
		public int CompareTo(PointsPair other)
		{
			// Compares points only, and List.Sort is unstable, so tied seats may come in any
			// order.
			return m_Points.CompareTo(other.m_Points);
		}
	}
	
	/// <summary>
	/// Indexes the static mAwardStats array shared by all seats, and LastEnum sizes that array.
	/// </summary>
	public enum AwardStats
	{
		LastCardFailures_Round = 0,
		LastCardFailures_Match = 1,
		UniquePlayersNuked = 2,
		RoundsLost = 3,
		CardsDrawn_Round = 4,
		CardsDrawn_Match = 5,
		PlayersEliminated_Round = 6,
		PlayersEliminated_Match = 7,
		RoundsAllPlayersEliminated = 8,
		EliminationsByTwo = 9,
		EliminationsByJoker = 10,
		TurnsThisRound = 11,
		LastEnum = 12,
	}
	
	/// <summary>
	/// Returned by AddButtonColor; None means the press was not accepted.
	/// </summary>
	public enum ButtonResult
	{
		Correct = 0,
		Incorrect = 1,
		None = 2,
	}
	
	public enum LastCardCallStatus
	{
		Waiting = 0,
		Running = 1,
		Failed = 2,
	}
	
	/// <summary>
	/// LastEnum sizes both stat arrays, so new values must go before it.
	/// </summary>
	public enum RoundStats
	{
		CardsDrawn = 0,
		CardsPlayed = 1,
		LastCardsWon = 2,
		FastestLastCard = 3,
		TimesOnFire = 4,
		TimesSkipped = 5,
		TimesNuked = 6,
		JokersPlayed = 7,
		AcesPlayed = 8,
		JacksPlayed = 9,
		SevensPlayed = 10,
		FoursPlayed = 11,
		TwosPlayed = 12,
		PointsAdded = 13,
		LastEnum = 14,
	}
}
