using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Pos = Globals.CardPosition;
using Rank = PlayingCard.Rank;
using Suit = PlayingCard.Suit;

/// <summary>
/// The game rules the jobs rest on, run on the game's own objects as the GamePlay
/// scene holds them: one table for the class, every test arranging the cards, turn and seats it
/// relies on, then calling the game's methods.
/// </summary>
public class RuleTests : IClassFixture<RuleTests.Table>
{
	const string Profile = "Tess";

	/// <summary>
	/// The GamePlay scene loaded as the menus leave it (profile chosen, load screen hidden). The
	/// first frame runs every Start and the first FixedUpdate, where Deck starts the match
	/// (ResetMatch, ShowRound); its queued "OpenDoors" is cancelled, so no deal follows and the
	/// tests lay out the cards themselves.
	/// </summary>
	public sealed class Table : IDisposable
	{
		/// <summary>
		/// One preferences file per table, deleted in Dispose.
		/// </summary>
		readonly string m_Prefs = Path.Combine(Path.GetTempPath(), "cardgame-rules-" + Guid.NewGuid().ToString("N") + ".json");

		public Table()
		{
			Deck.mCards.Clear();   // cards of a table an earlier test left without ExitToMenu
			// A fixed seed gives the same random choices on every run.
			Runner.Reset(prefsPath: m_Prefs, seed: 1, server: "http://localhost:1");
			Scenes.Register();
			LoadScreen.mIsVisible = false;
			PauseButton.mGamePaused = false;
			Globals.mGameState = Globals.GameState.Pregame;
			ProfileScreen.mCurrentProfile = Profile;
			ProfileScreen.mGameType = ProfileScreen.GameType.Classic;
			ProfileScreen.mDifficulty = ProfileScreen.Difficulty.Normal;
			ProfileScreen.LoadProfiles(true);
			ProfileScreen.ClearCachedValues();
			SharedCode.LeaderBoardStats.UserID = 0;
			Runner.LoadScene("GamePlay");
			Runner.Frame();
			Runner.Frame();
			// The "OpenDoors" invoke is queued during the frames, so it can only be cancelled
			// after them.
			Deck.mDeck.CancelInvoke();
			Runner.TakeEvents();
		}

		public void Dispose()
		{
			GamePlayScreen.ExitToMenu();
			// Tests switch to Elimination, and this static value outlives the table.
			ProfileScreen.mGameType = ProfileScreen.GameType.Classic;
			File.Delete(m_Prefs);
		}
	}

	/// <summary>
	/// Clockwise play order. Each seat cast to int also indexes Globals.mPlayers.
	/// </summary>
	static readonly Pos[] Seats = { Pos.Player_Bottom, Pos.Player_Left, Pos.Player_Top, Pos.Player_Right };

	/// <summary>
	/// Every card back in the deck (nothing moving, nothing active, no chosen suit, no tally), Bottom to play
	/// clockwise in a Classic game, no seat eliminated, no progress blocks or rounds won.
	/// </summary>
	static void Clear()
	{
		for (int i = 0; i < Deck.mCards.Count; i++)
		{
			PlayingCard c = Deck.mCards[i];
			// Stops the card's queued invokes, so none fires during a later frame or Stage.RunTo.
			c.CancelInvoke();
			c.m_CardPosition = Pos.Deck;
			c.m_LastPosition = Pos.None;
			c.m_OrderIndex = i;
			c.m_IsActive = false;
			c.m_overrideSuit = Suit.NoSuit;
			c.m_AwaitingMove = false;
			c.m_CardIsMoving = false;
			c.m_IsDealCard = false;
			c.m_PenaltyCardType = PlayingCard.PenaltyCardType.None;
		}
		Deck.mDeck.CancelInvoke();
		Deck.mDealCardIdentities.Clear();
		Deck.mChosenSuit = Suit.NoSuit;
		PlayingCard.mPlayerOfTheFirstTwo = null;
		Globals.mGameState = Globals.GameState.Playing;
		Globals.mCurrentPlayerPosition = Pos.Player_Bottom;
		Globals.mCurrentPlayDirection = Globals.PlayDirection.Clockwise;
		Globals.mWaitingOnPlayer = null;
		Globals.mShowCardTally = false;
		PauseButton.mGamePaused = false;
		ProfileScreen.mGameType = ProfileScreen.GameType.Classic;
		// HandleRoundOver reads these stats, so each test starts them from zero.
		Array.Clear(Player.mAwardStats, 0, Player.mAwardStats.Length);
		foreach (Pos seat in Seats)
		{
			Globals.mPlayers[(int)seat].m_Eliminated = false;
			IconFrame.ClearProgressBlocks(seat, false);
			IconFrame.ClearRadSymbols(seat);
		}
		// Tests compare the whole queue.
		AwardQueue().Clear();
	}

	/// <summary>Takes a card of that rank and suit from the deck and lays it on top in position.</summary>
	static PlayingCard Put(Rank rank, Suit suit, Pos position, bool active = false)
	{
		// First throws when no such card is left in the deck, so a test can take each card only
		// once until Clear. A Joker matches on rank alone, whatever suit is passed.
		PlayingCard card = Deck.mCards.First(c => c.m_CardPosition == Pos.Deck && c.m_rank == rank && (rank == Rank.Joker || c.m_suit == suit));
		// The count is taken while the card still sits in the deck, so the card lands one above
		// the current top: with two cards on the pile it gets index 2. Setting the position first
		// would make the count include the card itself.
		card.m_OrderIndex = Deck.CountCardsInPosition(position);
		card.m_CardPosition = position;
		card.m_IsActive = active;
		return card;
	}

	/// <summary>
	/// Three plain cards (no Hearts) in every seat, so no hand is empty or short: Bottom Threes,
	/// Left Fives, Top Sixes, Right Eights.
	/// </summary>
	static void Hands()
	{
		// No Two, Four, Seven, Jack, Ace or Joker, the ranks these tests treat as special.
		Rank[] ranks = { Rank.Three, Rank.Five, Rank.Six, Rank.Eight };
		for (int seat = 0; seat < 4; seat++)
		{
			foreach (Suit suit in new[] { Suit.Clubs, Suit.Diamonds, Suit.Spades })
			{
				Put(ranks[seat], suit, Seats[seat]);
			}
		}
	}

	static void Empty(Pos seat)
	{
		// Only card fields change, never the list, so the enumeration stays valid. Order indices
		// are left as they were.
		foreach (PlayingCard c in Deck.mCards.Where(c => c.m_CardPosition == seat))
		{
			c.m_CardPosition = Pos.Deck;
		}
	}

	static List<ProfileScreen.Awards> AwardQueue()
	{
		// Reads the private static queue by reflection and returns the live list, so clearing it
		// empties the queue AwardsBox shows from. If the field is renamed or stops being static,
		// GetField returns null and this throws.
		return (List<ProfileScreen.Awards>)typeof(AwardsBox).GetField("mQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	static PlayingCard Best(Pos seat)
	{
		return Deck.GetBestPlayableCardIndex(seat, out int index) ? Deck.mCards[index] : null;
	}

	static string Record(ProfileScreen.ProfileFields field) => ProfileScreen.GetRecordsValue(Profile, field, true);

	// ---------------- which card is playable ----------------

	[Fact]
	public void IsCardPlayable_OnlyInTurn_ActiveTwoTakesOnlyTwos_JackJokerWild_ThreeBlocksWild_ChosenSuitAlone_ElseSuitOrRank()
	{
		Clear();
		Put(Rank.Five, Suit.Clubs, Pos.Pile);
		PlayingCard top = Put(Rank.Nine, Suit.Hearts, Pos.Pile);
		PlayingCard fiveHearts = Put(Rank.Five, Suit.Hearts, Pos.Player_Bottom);
		PlayingCard nineClubs = Put(Rank.Nine, Suit.Clubs, Pos.Player_Bottom);
		PlayingCard fiveSpades = Put(Rank.Five, Suit.Spades, Pos.Player_Bottom);
		PlayingCard jack = Put(Rank.Jack, Suit.Clubs, Pos.Player_Bottom);
		PlayingCard joker = Put(Rank.Joker, Suit.NoSuit, Pos.Player_Bottom);
		PlayingCard twoClubs = Put(Rank.Two, Suit.Clubs, Pos.Player_Bottom);
		PlayingCard leftHearts = Put(Rank.Six, Suit.Hearts, Pos.Player_Left);

		// Suit or rank of the top pile card (the Five of Clubs under it does not count).
		Assert.True(fiveHearts.IsCardPlayable());
		Assert.True(nineClubs.IsCardPlayable());
		Assert.False(fiveSpades.IsCardPlayable());
		Assert.False(twoClubs.IsCardPlayable());
		Assert.True(jack.IsCardPlayable());
		Assert.True(joker.IsCardPlayable());
		// Only the seat whose turn it is.
		Assert.False(leftHearts.IsCardPlayable());
		Globals.mCurrentPlayerPosition = Pos.Player_Left;
		Assert.True(leftHearts.IsCardPlayable());
		Assert.False(fiveHearts.IsCardPlayable());
		Globals.mCurrentPlayerPosition = Pos.Player_Bottom;

		// A chosen suit on the pile card decides alone: its own suit and rank no longer count.
		top.m_overrideSuit = Suit.Spades_Center;
		Assert.True(fiveSpades.IsCardPlayable());
		Assert.False(fiveHearts.IsCardPlayable());
		Assert.False(nineClubs.IsCardPlayable());
		Assert.True(jack.IsCardPlayable());
		top.m_overrideSuit = Suit.NoSuit;

		// Three progress blocks of the seat's own frame (wild mode) make anything playable.
		for (int i = 0; i < 3; i++) IconFrame.AddProgressBlock(Pos.Player_Left);
		IconFrame.AddProgressBlock(Pos.Player_Bottom);
		IconFrame.AddProgressBlock(Pos.Player_Bottom);
		// Two blocks are not enough; the third turns wild mode on.
		Assert.False(fiveSpades.IsCardPlayable());
		IconFrame.AddProgressBlock(Pos.Player_Bottom);
		Assert.True(fiveSpades.IsCardPlayable());

		// An active Two on top takes only Twos, wild cards and wild mode included.
		PlayingCard two = Put(Rank.Two, Suit.Hearts, Pos.Pile, active: true);
		Assert.True(twoClubs.IsCardPlayable());
		Assert.False(jack.IsCardPlayable());
		Assert.False(joker.IsCardPlayable());
		Assert.False(fiveHearts.IsCardPlayable());
		Assert.False(fiveSpades.IsCardPlayable());
		// Clears Bottom's blocks so the inactive Two is judged by suit and rank alone.
		IconFrame.ClearProgressBlocks(Pos.Player_Bottom, false);
		two.m_IsActive = false;
		// The Five of Hearts matches by suit, the Two of Clubs by rank.
		Assert.True(fiveHearts.IsCardPlayable());
		Assert.True(twoClubs.IsCardPlayable());
		Assert.False(nineClubs.IsCardPlayable());

		// Nothing is playable on an empty pile.
		Empty(Pos.Pile);
		// Even a wild card needs a pile card.
		Assert.False(jack.IsCardPlayable());
		Assert.False(Deck.DoesPositionHavePlayableCard(Pos.Player_Bottom));
	}

	// ---------------- turn order ----------------

	[Fact]
	public void GetNextPlayerPosition_ClockwiseBottomLeftTopRight_CounterClockwiseBack_SevenStepsTwo_FourStaysPut_AdvancingWaitsOnTheNewSeat()
	{
		Clear();
		for (int i = 0; i < 4; i++)
		{
			// (i + 1) % 4 is the next seat clockwise and (i + 3) % 4 the one before it, so from
			// Bottom counter-clockwise is Right.
			Assert.Equal(Seats[(i + 1) % 4], Globals.GetNextPlayerPosition(1, Globals.PlayDirection.Clockwise, Seats[i]));
			Assert.Equal(Seats[(i + 3) % 4], Globals.GetNextPlayerPosition(1, Globals.PlayDirection.CounterClockwise, Seats[i]));
			Assert.Equal(Seats[(i + 2) % 4], Globals.GetNextPlayerPosition(2, Globals.PlayDirection.Clockwise, Seats[i]));
			Assert.Equal(Seats[i], Globals.GetNextPlayerPosition(0, Globals.PlayDirection.CounterClockwise, Seats[i]));
		}

		// Advancing follows the current seat and direction, and the seat it reaches is the one
		// waited on, yours too.
		Globals.mCurrentPlayerPosition = Pos.Player_Top;
		// Set to Top first, so the test shows it moving to the new seat.
		Globals.mWaitingOnPlayer = Globals.mPlayers[(int)Pos.Player_Top];
		Globals.mCurrentPlayDirection = Globals.PlayDirection.CounterClockwise;
		// Two seats counter-clockwise from Top is Bottom.
		Globals.AdvanceNextPlayerPosition(2);
		Assert.Equal(Pos.Player_Bottom, Globals.mCurrentPlayerPosition);
		Assert.Same(Globals.mPlayers[(int)Pos.Player_Bottom], Globals.mWaitingOnPlayer);
		Globals.ReversePlayDirection();
		Globals.AdvanceNextPlayerPosition();
		Assert.Equal(Pos.Player_Left, Globals.mCurrentPlayerPosition);
		Assert.Same(Globals.mPlayers[(int)Pos.Player_Left], Globals.mWaitingOnPlayer);
	}

	[Fact]
	public void GetNextPlayerPosition_SkipsEliminatedSeatsOnlyWhilePlayingElimination_StopsOnItsOwnSeat()
	{
		Clear();
		Globals.mPlayers[(int)Pos.Player_Left].m_Eliminated = true;
		Globals.mPlayers[(int)Pos.Player_Top].m_Eliminated = true;
		ProfileScreen.mGameType = ProfileScreen.GameType.Elimination;
		Assert.Equal(Pos.Player_Right, Globals.GetNextPlayerPosition(1, Globals.PlayDirection.Clockwise, Pos.Player_Bottom));
		// Clockwise from Bottom, Left and Top are out, so step one reaches Right and step two is
		// Bottom again.
		Assert.Equal(Pos.Player_Bottom, Globals.GetNextPlayerPosition(2, Globals.PlayDirection.Clockwise, Pos.Player_Bottom));
		// Counter-clockwise from Right, both Top and Left are passed over.
		Assert.Equal(Pos.Player_Bottom, Globals.GetNextPlayerPosition(1, Globals.PlayDirection.CounterClockwise, Pos.Player_Right));

		// Outside Playing no seat is skipped, even in Elimination.
		Globals.mGameState = Globals.GameState.RoundOver;
		Assert.Equal(Pos.Player_Left, Globals.GetNextPlayerPosition(1, Globals.PlayDirection.Clockwise, Pos.Player_Bottom));
		Globals.mGameState = Globals.GameState.Playing;
		ProfileScreen.mGameType = ProfileScreen.GameType.Classic;
		Assert.Equal(Pos.Player_Left, Globals.GetNextPlayerPosition(1, Globals.PlayDirection.Clockwise, Pos.Player_Bottom));

		// Every seat out, its own included: the walk ends where it started.
		ProfileScreen.mGameType = ProfileScreen.GameType.Elimination;
		foreach (Pos seat in Seats) Globals.mPlayers[(int)seat].m_Eliminated = true;
		Assert.Equal(Pos.Player_Bottom, Globals.GetNextPlayerPosition(1, Globals.PlayDirection.Clockwise, Pos.Player_Bottom));
	}

	[Fact]
	public void HandleCardPlayed_End_PlainAndJackPassOn_SevenSkips_FourPlaysAgain_AceReversesThenPasses()
	{
		Clear();
		Hands();
		Pos Play(Rank rank, Suit suit)
		{
			// Only a Four goes down active.
			PlayingCard card = Put(rank, suit, Pos.Pile, active: rank == Rank.Four);
			// The handler is given the seat the card came from, here the seat whose turn it is.
			card.m_LastPosition = Globals.mCurrentPlayerPosition;
			card.HandleCardPlayed_End();
			return Globals.mCurrentPlayerPosition;
		}
		Assert.Equal(Pos.Player_Left, Play(Rank.Nine, Suit.Hearts));
		Assert.Equal(Pos.Player_Top, Play(Rank.Jack, Suit.Hearts));
		// The Seven from Top skips Right and lands on Bottom.
		Assert.Equal(Pos.Player_Bottom, Play(Rank.Seven, Suit.Hearts));
		// The active Four keeps the turn on Bottom.
		Assert.Equal(Pos.Player_Bottom, Play(Rank.Four, Suit.Hearts));
		// The Ace turns play counter-clockwise, then passes one seat: Bottom to Right.
		Assert.Equal(Pos.Player_Right, Play(Rank.Ace, Suit.Hearts));
		Assert.Equal(Globals.PlayDirection.CounterClockwise, Globals.mCurrentPlayDirection);
		Assert.Equal(Pos.Player_Top, Play(Rank.Nine, Suit.Spades));
		// A second Ace turns it back clockwise: Top to Right.
		Assert.Equal(Pos.Player_Right, Play(Rank.Ace, Suit.Spades));
		Assert.Equal(Globals.PlayDirection.Clockwise, Globals.mCurrentPlayDirection);
		// Every hand still holds its three cards, so the round never ends here.
		Assert.Equal(Globals.GameState.Playing, Globals.mGameState);
	}

	[Fact]
	public void HandleCardPlayed_End_TwoPassesToANextSeatHoldingATwo_ElseItDrawsTwoPerActiveTwoAndLosesItsTurn()
	{
		Clear();
		Hands();
		ProfileScreen.mGameType = ProfileScreen.GameType.Elimination;
		// Left holds a Two, so the first Two passes to it; Top holds none.
		Put(Rank.Two, Suit.Spades, Pos.Player_Left);
		ProfileScreen.GetRecords(Profile, out var records);
		records.Attributes.RemoveAll();

		PlayingCard first = Put(Rank.Two, Suit.Hearts, Pos.Pile, active: true);
		first.m_LastPosition = Pos.Player_Bottom;
		first.HandleCardPlayed_End();
		Assert.Equal(Pos.Player_Left, Globals.mCurrentPlayerPosition);
		Assert.Equal(1, Deck.CountActiveTwos());
		// Left answered without drawing: its three cards plus the Two.
		Assert.Equal(4, Deck.CountCardsInPosition(Pos.Player_Left));

		// Left answers with its Two; Top has none: it draws 2 x 2, and the turn goes past it.
		PlayingCard second = Deck.mCards.First(c => c.m_CardPosition == Pos.Player_Left && c.m_rank == Rank.Two);
		second.m_CardPosition = Pos.Pile;
		// Index 1 lays it above the first Two, which sat at index 0.
		second.m_OrderIndex = 1;
		second.m_IsActive = true;
		second.m_LastPosition = Pos.Player_Left;
		second.HandleCardPlayed_End();
		Assert.Equal(Pos.Player_Right, Globals.mCurrentPlayerPosition);
		// Three dealt cards plus the four drawn.
		Assert.Equal(3 + 4, Deck.CountCardsInPosition(Pos.Player_Top));
		Assert.Equal(0, Deck.CountActivePileCards());
		Assert.Equal(1, IconFrame.CountActiveProgressBlocks(Pos.Player_Left));
		Assert.True(Globals.mPlayers[(int)Pos.Player_Top].m_Eliminated);
		Assert.Null(PlayingCard.mPlayerOfTheFirstTwo);
		Assert.Equal("2", Record(ProfileScreen.ProfileFields.Largest_Two_Chain));   // the chain counts for its first player
		// Only the bottom seat's Two is counted; Left's is not.
		Assert.Equal("1", Record(ProfileScreen.ProfileFields.Twos_Played));
	}

	[Fact]
	public void SuitChooseDialog_AComputerSeatNamesTheSuitItHoldsMostOf_TheJokerTakesIt_TheTurnPassesByTwo_InEliminationTheDrawerIsOut()
	{
		Clear();
		Hands();
		ProfileScreen.mGameType = ProfileScreen.GameType.Elimination;
		// With this Nine, Left holds two Spades against one Club and one Diamond, so Spades is the
		// suit it names.
		Put(Rank.Nine, Suit.Spades, Pos.Player_Left);
		PlayingCard joker = Put(Rank.Joker, Suit.NoSuit, Pos.Pile);
		Globals.mCurrentPlayerPosition = Pos.Player_Left;

		SuitChooseDialog.mSuitChooseDialog.ToggleVisibility(true);
		// The extra 0.1 s lets the delayed computer choice fire within the run.
		Stage.RunTo(Runner.Time + SuitChooseDialog.mSuitChooseDialog.m_AIChooseDelay + 0.1f);
		Assert.False(SuitChooseDialog.mSuitChooseDialog.m_IsVisible);
		Assert.Equal(Suit.Spades, joker.m_suit);
		Assert.Equal(Suit.Spades_Center, joker.m_overrideSuit);
		Assert.Equal(Suit.Spades, Deck.mChosenSuit);
		// Two steps clockwise from Left pass over Top to Right.
		Assert.Equal(Pos.Player_Right, Globals.mCurrentPlayerPosition);
		// Only Top, the seat passed over, is out.
		Assert.Equal(new[] { false, false, true, false }, Seats.Select(seat => Globals.mPlayers[(int)seat].m_Eliminated));
	}

	// ---------------- round over ----------------

	[Fact]
	public void IsGameOver_ActiveTwosOrFoursHoldTheRound_AnEmptyHandWins_NearestInTurnOrderFromTheNextSeat()
	{
		Clear();
		Hands();
		Assert.False(Deck.IsGameOver(out Pos winner, false));
		Assert.Equal(Pos.None, winner);

		Empty(Pos.Player_Top);
		// Top's hand is empty, yet an active Four on top holds the round.
		PlayingCard four = Put(Rank.Four, Suit.Hearts, Pos.Pile, active: true);
		Assert.False(Deck.IsGameOver(out winner, false));
		four.m_IsActive = false;
		PlayingCard two = Put(Rank.Two, Suit.Hearts, Pos.Pile, active: true);
		Assert.False(Deck.IsGameOver(out winner, false));
		two.m_IsActive = false;
		Assert.True(Deck.IsGameOver(out winner, false));
		Assert.Equal(Pos.Player_Top, winner);

		// Left and Top out: the first of them after the current seat in the play direction wins.
		Empty(Pos.Player_Left);
		// Clockwise from Bottom, Left comes before Top.
		Assert.True(Deck.IsGameOver(out winner, false));
		Assert.Equal(Pos.Player_Left, winner);
		Globals.mCurrentPlayDirection = Globals.PlayDirection.CounterClockwise;
		// Counter-clockwise from Bottom the walk reaches Right, then Top.
		Assert.True(Deck.IsGameOver(out winner, false));
		Assert.Equal(Pos.Player_Top, winner);

		// The current seat's own empty hand comes last, unless the Joker fail-safe is asked for.
		Globals.mCurrentPlayDirection = Globals.PlayDirection.Clockwise;
		// Top's own empty hand is passed over. Clockwise from Top the walk goes Right, Bottom,
		// Left, so Left wins.
		Globals.mCurrentPlayerPosition = Pos.Player_Top;
		Assert.True(Deck.IsGameOver(out winner, false));
		Assert.Equal(Pos.Player_Left, winner);
		// With the fail-safe, the current seat's empty hand wins first.
		Assert.True(Deck.IsGameOver(out winner, true));
		Assert.Equal(Pos.Player_Top, winner);
	}

	[Fact]
	public void IsGameOver_Elimination_LastSeatLeftWins_TwoLeftOnlyWithTheJokerFailSafe_NoneLeftEndsWithoutWinner()
	{
		Clear();
		Hands();
		ProfileScreen.mGameType = ProfileScreen.GameType.Elimination;
		Globals.mPlayers[(int)Pos.Player_Left].m_Eliminated = true;
		Globals.mPlayers[(int)Pos.Player_Top].m_Eliminated = true;
		Globals.mCurrentPlayerPosition = Pos.Player_Right;
		// With two seats left the round ends only with the fail-safe, and then the current seat
		// wins.
		Assert.False(Deck.IsGameOver(out Pos winner, false));
		Assert.True(Deck.IsGameOver(out winner, true));
		Assert.Equal(Pos.Player_Right, winner);

		Globals.mPlayers[(int)Pos.Player_Right].m_Eliminated = true;
		Assert.True(Deck.IsGameOver(out winner, false));
		Assert.Equal(Pos.Player_Bottom, winner);

		Globals.mPlayers[(int)Pos.Player_Bottom].m_Eliminated = true;
		Assert.True(Deck.IsGameOver(out winner, false));
		Assert.Equal(Pos.None, winner);

		ProfileScreen.mGameType = ProfileScreen.GameType.Classic;
		// Classic ignores eliminations, and every hand still holds cards.
		Assert.False(Deck.IsGameOver(out winner, false));
	}

	[Fact]
	public void HandleRoundOver_WinnerTakesARoundAndItsAwards_ThirdRoundEndsTheMatch_NoWinnerIsADraw()
	{
		Clear();
		Hands();
		ProfileScreen.GetAwards(Profile).Attributes.RemoveAll();
		ProfileScreen.GetRecords(Profile, out var records);
		records.Attributes.RemoveAll();
		Player.mAwardStats[(int)Player.AwardStats.LastCardFailures_Round] = 1;

		Globals.HandleRoundOver(Pos.Player_Bottom);
		Assert.Equal(1, IconFrame.CountActiveRadSymbols(Pos.Player_Bottom));
		Assert.Equal(Pos.Player_Bottom, Globals.mLastWinner);
		Assert.Equal(Pos.Player_Bottom, Globals.mRoundWinner);
		Assert.Equal(Globals.GameState.RoundOver, Globals.mGameState);
		Assert.True(Globals.mShowCardTally);
		Assert.Equal("1", Record(ProfileScreen.ProfileFields.Rounds_Won));
		Assert.Equal(new[] { ProfileScreen.Awards.Drawless_Round }, AwardQueue());   // one card-drawing-free round; a failed last-card call

		// A draw adds no round win and keeps the last winner.
		Globals.HandleRoundOver(Pos.None);
		Assert.Equal(Pos.None, Globals.mRoundWinner);
		Assert.Equal(Pos.Player_Bottom, Globals.mLastWinner);
		Assert.Equal(Globals.GameState.RoundOver, Globals.mGameState);
		Assert.Equal(new[] { 1, 0, 0, 0 }, Seats.Select(IconFrame.CountActiveRadSymbols));

		Globals.HandleRoundOver(Pos.Player_Bottom);
		Assert.Equal(2, IconFrame.CountActiveRadSymbols(Pos.Player_Bottom));
		Assert.Equal(Globals.GameState.RoundOver, Globals.mGameState);
		Assert.Equal("2", Record(ProfileScreen.ProfileFields.Rounds_Won));
		// Drawless_Round is already stored, so it is not queued again.
		Assert.Equal(new[] { ProfileScreen.Awards.Drawless_Round }, AwardQueue());

		// The leaderboard counts only the bottom seat's match wins.
		SharedCode.LeaderBoardStats.UserID = 7;
		SharedCode.LeaderBoardStats.ResetArray();
		// Two rounds already won, so this third one ends the match for Left.
		IconFrame.AddRadSymbol(Pos.Player_Left);
		IconFrame.AddRadSymbol(Pos.Player_Left);
		Globals.HandleRoundOver(Pos.Player_Left);
		Assert.Equal(Globals.GameState.MatchOver, Globals.mGameState);
		Assert.Equal(Pos.Player_Left, Globals.mLastWinner);
		Assert.Equal("2", Record(ProfileScreen.ProfileFields.Rounds_Won));
		// Left won the match, so the bottom seat's record stays at zero.
		Assert.Equal("0", Record(ProfileScreen.ProfileFields.Matches_Won));
		Assert.StartsWith("0|", SharedCode.LeaderBoardStats.Data);

		Globals.HandleRoundOver(Pos.Player_Bottom);
		Assert.Equal(Globals.GameState.MatchOver, Globals.mGameState);
		Assert.Equal("1", Record(ProfileScreen.ProfileFields.Matches_Won));
		Assert.StartsWith("1|", SharedCode.LeaderBoardStats.Data);
		SharedCode.LeaderBoardStats.UserID = 0;
	}

	// ---------------- the computer's choice ----------------

	[Fact]
	public void GetBestPlayableCardIndex_MostPoints_ButJokerThenTwoThenSevenWhenAHandIsDownToTwoOrInElimination()
	{
		Clear();
		Hands();
		Put(Rank.Seven, Suit.Hearts, Pos.Pile);
		PlayingCard king = Put(Rank.King, Suit.Hearts, Pos.Player_Bottom);
		PlayingCard seven = Put(Rank.Seven, Suit.Clubs, Pos.Player_Bottom);
		PlayingCard two = Put(Rank.Two, Suit.Hearts, Pos.Player_Bottom);
		Assert.Same(king, Best(Pos.Player_Bottom));

		ProfileScreen.mGameType = ProfileScreen.GameType.Elimination;
		// In Elimination the Joker, Two, Seven order applies even with full hands.
		Assert.Same(two, Best(Pos.Player_Bottom));
		ProfileScreen.mGameType = ProfileScreen.GameType.Classic;

		// Right drops to two cards, which moves the pick off most points.
		Deck.mCards.First(c => c.m_CardPosition == Pos.Player_Right).m_CardPosition = Pos.Deck;
		// Renumbers order indices after the card has left Right.
		Deck.SortAndReorderPositions();
		Assert.Same(two, Best(Pos.Player_Bottom));
		two.m_CardPosition = Pos.Deck;
		Assert.Same(seven, Best(Pos.Player_Bottom));
		PlayingCard joker = Put(Rank.Joker, Suit.NoSuit, Pos.Player_Bottom);
		Assert.Same(joker, Best(Pos.Player_Bottom));

		Globals.mCurrentPlayerPosition = Pos.Player_Left;
		// Left holds only non-Heart Fives, none of which match the Seven of Hearts.
		Assert.False(Deck.GetBestPlayableCardIndex(Pos.Player_Left, out int none));
		Assert.Equal(-1, none);
	}

	[Fact]
	public void GetBestPlayableCardIndex_AFourReplacesAPickOfItsSuitOrAJoker_AloneOnlyWhenItsSuitHasAnotherPlayableCard()
	{
		Clear();
		Hands();
		Put(Rank.Nine, Suit.Hearts, Pos.Pile);
		PlayingCard fourHearts = Put(Rank.Four, Suit.Hearts, Pos.Player_Bottom);
		PlayingCard nineSpades = Put(Rank.Nine, Suit.Spades, Pos.Player_Bottom);
		// The Four is the only playable Heart, so the Nine of Spades is kept.
		Assert.Same(nineSpades, Best(Pos.Player_Bottom));
		Put(Rank.Six, Suit.Hearts, Pos.Player_Bottom);
		// With another Heart playable, the Four of Hearts takes over.
		Assert.Same(fourHearts, Best(Pos.Player_Bottom));

		Clear();
		Hands();
		ProfileScreen.mGameType = ProfileScreen.GameType.Elimination;
		Put(Rank.Four, Suit.Diamonds, Pos.Pile);
		PlayingCard seven = Put(Rank.Seven, Suit.Diamonds, Pos.Player_Bottom);
		PlayingCard fourSpades = Put(Rank.Four, Suit.Spades, Pos.Player_Bottom);
		// In Elimination the Seven goes before the Four of Spades.
		Assert.Same(seven, Best(Pos.Player_Bottom));
		PlayingCard fourDiamonds = Put(Rank.Four, Suit.Diamonds, Pos.Player_Bottom);
		// A Four of the Seven's suit replaces that pick.
		Assert.Same(fourDiamonds, Best(Pos.Player_Bottom));
		seven.m_CardPosition = Pos.Deck;
		fourDiamonds.m_CardPosition = Pos.Deck;
		Put(Rank.Joker, Suit.NoSuit, Pos.Player_Bottom);
		// The Four of Spades, playable by rank, replaces the Joker pick.
		Assert.Same(fourSpades, Best(Pos.Player_Bottom));
	}

	// ---------------- records and awards ----------------

	[Fact]
	public void IncrementRecordsValue_OnlyTheBottomSeat_SumsTruncated_ChainsKeepTheMaximum_FastestKeepsTheLowest_HundredWinsAward()
	{
		Clear();
		ProfileScreen.GetRecords(Profile, out var records);
		records.Attributes.RemoveAll();
		ProfileScreen.GetAwards(Profile).Attributes.RemoveAll();
		// The Fastest record also sets this speed, so it starts from zero.
		LastCardDialog.mPlayersBestSpeed = 0;
		void Add(ProfileScreen.ProfileFields field, float amount) => ProfileScreen.IncrementRecordsValue(Pos.Player_Bottom, field, amount);

		ProfileScreen.IncrementRecordsValue(Pos.Player_Left, ProfileScreen.ProfileFields.Jokers_Played, 1);
		Assert.Equal("0", Record(ProfileScreen.ProfileFields.Jokers_Played));
		// Each amount is truncated before it is added. So 1.7 and 1.7 give 1 + 1 = 2, not the 3
		// that truncating their 3.4 sum would give.
		Add(ProfileScreen.ProfileFields.Jokers_Played, 1.7f);
		Add(ProfileScreen.ProfileFields.Jokers_Played, 1.7f);
		Assert.Equal("2", Record(ProfileScreen.ProfileFields.Jokers_Played));

		foreach (ProfileScreen.ProfileFields chain in new[] { ProfileScreen.ProfileFields.Largest_Two_Chain, ProfileScreen.ProfileFields.Fours_In_A_Row })
		{
			// A chain keeps its largest value: 3 then 2 stays 3.
			Add(chain, 3);
			Add(chain, 2);
			Assert.Equal("3", Record(chain));
			Add(chain, 5);
			Assert.Equal("5", Record(chain));
		}

		// The lowest time is kept: 2.5 then 3 stays 2.5.
		Add(ProfileScreen.ProfileFields.Fastest_LastCard, 2.5f);
		Add(ProfileScreen.ProfileFields.Fastest_LastCard, 3f);
		Assert.Equal(2.5f, float.Parse(Record(ProfileScreen.ProfileFields.Fastest_LastCard)));
		Add(ProfileScreen.ProfileFields.Fastest_LastCard, 1.25f);
		Assert.Equal(1.25f, float.Parse(Record(ProfileScreen.ProfileFields.Fastest_LastCard)));
		Assert.Equal(1.25f, LastCardDialog.mPlayersBestSpeed);

		// 99 wins queue nothing; the hundredth queues Avid_Gamer.
		Add(ProfileScreen.ProfileFields.Matches_Won, 99);
		Assert.Empty(AwardQueue());
		Add(ProfileScreen.ProfileFields.Matches_Won, 1);
		Assert.Equal("100", Record(ProfileScreen.ProfileFields.Matches_Won));
		Assert.Equal(new[] { ProfileScreen.Awards.Avid_Gamer }, AwardQueue());
	}

	[Fact]
	public void SetAwardsCompleted_StoresAndQueuesAnAwardOnce_OnlyForTheBottomSeat_TheBoxShowsIt()
	{
		Clear();
		Globals.mGameState = Globals.GameState.Pregame;
		ProfileScreen.GetAwards(Profile).Attributes.RemoveAll();

		// Ignored: only the bottom seat stores awards.
		ProfileScreen.SetAwardsCompleted(Pos.Player_Left, ProfileScreen.Awards.Dominator);
		ProfileScreen.SetAwardsCompleted(Pos.Player_Bottom, ProfileScreen.Awards.Drawless_Round);
		// A repeat is neither stored nor queued a second time.
		ProfileScreen.SetAwardsCompleted(Pos.Player_Bottom, ProfileScreen.Awards.Drawless_Round);
		ProfileScreen.SetAwardsCompleted(Pos.Player_Bottom, ProfileScreen.Awards.Button_Pusher);
		Assert.Equal(new[] { ProfileScreen.Awards.Drawless_Round, ProfileScreen.Awards.Button_Pusher }, AwardQueue());
		Assert.True(ProfileScreen.GetAwardCompleted(Profile, ProfileScreen.Awards.Drawless_Round, true));
		Assert.False(ProfileScreen.GetAwardCompleted(Profile, ProfileScreen.Awards.Dominator, true));

		// The box takes the first on the next frame and holds the game while it shows.
		Runner.Frame();
		// Shown with a space where the award name has an underscore.
		Assert.Equal("Drawless Round", AwardsBox.mAwardsBox.m_TextMesh_Body.text);
		Assert.True(PauseButton.mGamePaused);
		Assert.Equal(new[] { ProfileScreen.Awards.Button_Pusher }, AwardQueue());
	}
}
