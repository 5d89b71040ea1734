using UnityEngine;



/// <summary>
///	General helper class to give each object singleton like access to objects and methods that control game state.
///	Singleton is not enforced, only provides shared methods/variables.
/// </summary>
public class Globals : MonoBehaviour
{
	/// <summary>
	/// Player positions match the index of the mPlayers array.
	/// </summary>
	public enum CardPosition
	{
		/// <summary>
		/// The values 0 to 3 are used as indexes into mPlayers; GetNextPlayerPosition indexes the
		/// array with them.
		/// </summary>
		Player_Left = 0,
		Player_Top = 1,
		Player_Right = 2,
		Player_Bottom = 3,
		Deck = 4,
		Pile = 5,
		HUD = 6,
		None = 7,
	};
	
	
	/// <summary>
	/// Defines the current state of the game. Mostly used by Pregame, Game, GamePlayScreen in OnGUI().
	/// </summary>
	public enum GameState
	{
		Pregame,
		HiCarding,
		Dealing,
		Playing,
		RoundOver,
		MatchOver,
	};
	
	
	/// <summary>
	/// Affects where AdvanceNextPlayerPosition() will progress.
	/// </summary>
	public enum PlayDirection
	{
		Clockwise,
		CounterClockwise
	};
	
	
	/// <summary>
	/// Used to determine visual state of GUI 3D cards.
	/// </summary>
	public enum PlayMode
	{
		Playing,
		LastCard,
		SuitChoose
	}
	
	
	/// <summary>
	/// Static variable that tracks the current direction of play.
	/// </summary>
	public static PlayDirection mCurrentPlayDirection = PlayDirection.Clockwise;
	
	
	/// <summary>
	/// Static array of all 4 Players. Providing global access to placement of cards/decisions/gui states.
	/// </summary>
	public static Player[] mPlayers = new Player[4];
	
	
	/// <summary>
	/// Static card that the player has requested to play. This is what causes
	/// the card select to move to another card. If this card is accepted as
	/// a match to the pile (draw card or suit or rank, etc), then the Highlight and Animate_Highlight
	/// scripts will operate on this card, otherwise, returning immediately to the player's hand.
	/// </summary>
	public static PlayingCard mSelectedCard = null;
	
	
	/// <summary>
	/// Card that is currently highlighted.
	/// </summary>
	public static PlayingCard mHighlightedCard = null;
	
	
	/// <summary>
	/// Start position of the highlight.
	/// </summary>
	public static Vector2   mHighlightStartPosition;
	

	
	/// <summary>
	/// Static variable to track which player the game is currently asking to play.
	/// </summary>
	public static CardPosition mCurrentPlayerPosition = CardPosition.Player_Bottom;
	
	
	/// <summary>
	/// Helper variable to make reading and maintaining code a bit more easiy in many of the
	/// components that need to know if the computer is playing or not.
	/// </summary>
	public static Player mWaitingOnPlayer = null;
	
	
	/// <summary>
	/// Variable to manage OnGUI logic and other processes from running at times in the game
	/// that are not valid.
	/// </summary>
	public static GameState mGameState = GameState.Pregame;

	
	/// <summary>
	/// Flag to put HandController's OnGUI in debug mode, rendering numbers over the cards that match
	/// the hand and the pile.
	/// </summary>
	public static bool mShowCardTally = false;
	
	
	/// <summary>
	/// Current round in the match. Helps to track awards and also to know if it's round 0
	/// (well, round 1, I cheat a little here) and the game needs to be in HiCard mode.
	/// </summary>
	public static int mRound = 0;
	
	
	/// <summary>
	/// The position of the last player to win a round.
	/// </summary>
	public static CardPosition mLastWinner = CardPosition.Player_Bottom;
	
	
	/// <summary>
	/// The position of the player who went out in the last round.
	/// </summary>
	public static CardPosition mRoundWinner = CardPosition.None;	
	
	
	// Flips the static play direction.
	public static void ReversePlayDirection()
	{
		if(mCurrentPlayDirection == PlayDirection.Clockwise)
		{
			mCurrentPlayDirection = PlayDirection.CounterClockwise;
		}
		else
		{
			mCurrentPlayDirection = PlayDirection.Clockwise;
		}
	}
	
	
	// Helper to advance to the next player position based on play direction and number of steps/skips to move.
	public static void AdvanceNextPlayerPosition()
	{
		AdvanceNextPlayerPosition(1);
	}
	public static void AdvanceNextPlayerPosition(int positionToAdvance)
	{
		// The new position is stored before the switch and the turn count below, so both act on
		// the seat that now has the turn.
		mCurrentPlayerPosition = GetNextPlayerPosition(positionToAdvance);
		switch(mCurrentPlayerPosition)
		{
			// Deck and pile are not players.
			case CardPosition.Deck:
			case CardPosition.Pile:
				break;
				
			// Every seat refreshes mWaitingOnPlayer, the bottom one too. On Deck or Pile it keeps
			// its previous value.
			case CardPosition.Player_Bottom:
			case CardPosition.Player_Left:
			case CardPosition.Player_Top:
			case CardPosition.Player_Right:
				
				// Store mWaitingOnPlayer for OnGUI polling elsewhere
				GetPlayerForPosition(mCurrentPlayerPosition, out mWaitingOnPlayer);
				break;
		}
		
		// Count turns that player had during the round.
		if(mGameState == GameState.Playing && mCurrentPlayerPosition == CardPosition.Player_Bottom)
		{
			Player.mAwardStats[(int)Player.AwardStats.TurnsThisRound]++;
		}
	}
	
	
	// Helper to return a static CardPosition to capture Globals.currentPlayerPosition.
	public static CardPosition GetNextPlayerPosition()
	{
		return GetNextPlayerPosition(1);
	}
	public static CardPosition GetNextPlayerPosition(int positionToAdvance)
	{
		return GetNextPlayerPosition(positionToAdvance, mCurrentPlayDirection);	
	}
	public static CardPosition GetNextPlayerPosition(int positionToAdvance, PlayDirection playerDirection)
	{
		return GetNextPlayerPosition(positionToAdvance, playerDirection, mCurrentPlayerPosition);
	}
	/// <summary>
	/// Walks the four seats one step at a time in the given direction. Clockwise runs Bottom, Left,
	/// Top, Right, then back to Bottom. Each of positionToAdvance steps is a full move, so 2
	/// clockwise from Bottom lands on Top, with no eliminations.
	/// </summary>
	public static CardPosition GetNextPlayerPosition(int 			positionToAdvance, 
														PlayDirection 	playerDirection, 
														CardPosition	currentPosition)
	{
		// Cache start point for comparison later.
		CardPosition original = currentPosition;

		// Catch anti-clockwise/skips.
		for(int i=0; i<positionToAdvance; i++)
		{
			// If the player to the right/left was knocked out, skip them.
			do
			{
				// Figure out where we are and where we need to go so that we're prepared next time.
				switch(currentPosition)
				{
					case CardPosition.Player_Bottom:
					{
						if(playerDirection == PlayDirection.Clockwise)
						{
							currentPosition = CardPosition.Player_Left;
						}
						else
						{
							currentPosition = CardPosition.Player_Right;
						}
					}	break;
					
					case CardPosition.Player_Left:
					{
						if (playerDirection == PlayDirection.Clockwise)
						{
							currentPosition = CardPosition.Player_Top;
						}
						else
						{
							currentPosition = CardPosition.Player_Bottom;
						}
					}	break;
				
					case CardPosition.Player_Top:
					{
						if(playerDirection == PlayDirection.Clockwise)
						{
							currentPosition = CardPosition.Player_Right;
						}
						else
						{
							currentPosition = CardPosition.Player_Left;
						}
					}	break;
						
					case CardPosition.Player_Right:
					{
						if(playerDirection == PlayDirection.Clockwise)
						{
							currentPosition = CardPosition.Player_Bottom;
						}
						else
						{
							currentPosition = CardPosition.Player_Top;
						}
					}	break;
				}
			} 
			// Keep stepping past knocked-out seats only while playing an Elimination game;
			// stopping on the starting seat ends the loop even if every other seat is eliminated.
			while(mGameState == GameState.Playing &&
				ProfileScreen.mGameType == ProfileScreen.GameType.Elimination &&
				mPlayers[(int)currentPosition].m_Eliminated &&
				currentPosition != original);
		}
		
		return currentPosition;
	}
	
	
	// Helper to grab a static player by a position.
	public static bool GetPlayerForPosition(CardPosition position, out Player playerOut)
	{
		playerOut = null;
		// Matches on each player's m_CardPosition rather than the array index. Returns false and a
		// null player when nothing matches.
		for(int i=0; i<mPlayers.Length; i++)
		{
			if(mPlayers[i] != null && mPlayers[i].m_CardPosition == position)
			{
				playerOut = mPlayers[i];
				break;
			}
		}
		
		return playerOut != null;
	}
	public static bool GetPlayerIndexForPosition(CardPosition position, out int playerIndex)
	{
		// -1 means not found, which the return value reports as false.
		playerIndex = -1;
		for(int i=0; i<mPlayers.Length; i++)
		{
			if(mPlayers[i] != null && mPlayers[i].m_CardPosition == position)
			{
				playerIndex = i;
				break;
			}
		}
		
		return playerIndex > -1;
	}
	
	
	// Helper to grab the center of a card position/HandLocation.
	public static Vector3 GetCardCenterPosition(CardPosition cardPosition)
	{
		// Each card position is expected to have one HandLocation. Without a match the result is
		// the origin.
		foreach(HandLocation handLoc in Deck.mDeck.m_HandLocations)
		{
			if(handLoc.m_Location == cardPosition)
			{
				return new Vector3(	handLoc.m_LocalTransform.position.x,
									handLoc.m_LocalTransform.position.y,
									handLoc.m_LocalTransform.position.z -0.05f);
			}
		}
		
		return new Vector3(0, 0, 0);
	}
	public static Vector2 GetCardCenterPosition2D(CardPosition cardPosition)
	{
		Vector3 pos = GetCardCenterPosition(cardPosition);
		return new Vector2(pos.x, pos.y);
	}
	
	
	// Get the icon frame center position
	public static Vector3 GetIconFrameCenterPosition(Globals.CardPosition cardPosition)
	{
		return IconFrame.GetCenterPosition(cardPosition);
	}
	
	
	// Helper to grab the rotation of the card by hand index.
	public static Quaternion GetCardCenterRotation(CardPosition cardPosition)
	{
		foreach(HandLocation handLoc in Deck.mDeck.m_HandLocations)
		{
			if(handLoc.m_Location == cardPosition)
			{
				return handLoc.m_LocalTransform.rotation;
			}
		}
		
		// Identity is returned when the position has no hand location.
		return Quaternion.identity;
	}
	
	
	// Helper to commit round over changes as a result of calling it.
	public static void HandleRoundOver(CardPosition playerWhoWentOut)
	{
		// Store the winner for rendering (so as not to conflict with Last Match Leader!)
		mRoundWinner = playerWhoWentOut;
		
		// Find the winning player.
		Player winningPlayer = null;
		// winningPlayer stays null when no player holds the position, for example a tie. The award
		// and round-win branch below depends on that.
		GetPlayerForPosition(playerWhoWentOut, out winningPlayer);
		
		// Update all players positioning awards.
		for(int i=0; i<mPlayers.Length; i++)
		{
			mPlayers[i].UpdateMatchStats();
		}
		
		// Only perform awards/announcements if there is a winner (in case of pile/last card tie).
		if(winningPlayer != null)
		{
			// Only track awards for the bottom (human) player.
			if(winningPlayer.m_CardPosition == CardPosition.Player_Bottom)
			{
				// No cards drawn this round: complete Drawless_Round.
				if(Player.mAwardStats[(int)Player.AwardStats.CardsDrawn_Round] == 0)
				{
					ProfileScreen.SetAwardsCompleted(CardPosition.Player_Bottom, 
														ProfileScreen.Awards.Drawless_Round);
				}
				
				// Complete Button_Pusher.
				if(Player.mAwardStats[(int)Player.AwardStats.LastCardFailures_Round] == 0)
				{
					ProfileScreen.SetAwardsCompleted(CardPosition.Player_Bottom, 
														ProfileScreen.Awards.Button_Pusher);
				}
				
				// Elimination-only awards.
				if(ProfileScreen.mGameType == ProfileScreen.GameType.Elimination)
				{
					// Check that the winner has no cards left.
					if(Deck.CountCardsInPosition(winningPlayer.m_CardPosition) <= 0)
					{
						// Complete the Classic Style award.
						ProfileScreen.SetAwardsCompleted(CardPosition.Player_Bottom,
															ProfileScreen.Awards.Classic_Style);
					}
				
					// Check for three knockouts.
					if(Player.mAwardStats[(int)Player.AwardStats.PlayersEliminated_Round] == 3)
					{
						// Complete the Eliminator award.
						ProfileScreen.SetAwardsCompleted(CardPosition.Player_Bottom,
															ProfileScreen.Awards.Eliminator);
						
						// Track the Eliminator award total. This will put the player into
						// the run to earned the Master Eliminator award.
						Player.mAwardStats[(int)Player.AwardStats.RoundsAllPlayersEliminated]++;
						
						// Award Triple Kill if the player took 3 turns or fewer.
						if(Player.mAwardStats[(int)Player.AwardStats.TurnsThisRound] <= 3)
						{
							// Complete the Triple Kill award.
							ProfileScreen.SetAwardsCompleted(CardPosition.Player_Bottom,
																ProfileScreen.Awards.Triple_Kill);
						}
					}
					
					// Check for a Twos mishap.
					if(Player.mAwardStats[(int)Player.AwardStats.EliminationsByTwo] == 3)
					{
						// Complete the Twos For Everyone award.
						ProfileScreen.SetAwardsCompleted(CardPosition.Player_Bottom,
															ProfileScreen.Awards.Twos_For_Everyone);
					}
					
					// Check for a Jokers mishap.
					if(Player.mAwardStats[(int)Player.AwardStats.EliminationsByJoker] == 3)
					{
						// Complete the Joker For Everyone award.
						ProfileScreen.SetAwardsCompleted(CardPosition.Player_Bottom,
															ProfileScreen.Awards.Jokers_For_Everyone);
					}
				}
				
				// Say some positive/flattering/boastful things about us.
				Deck.mDeck.Audio_CallVictory(0.5f);
			}
			else
			{
				// Say some negative/sarcastic/down-in-the-mouth things about us.
				Deck.mDeck.Audio_CallDefeat(0.5f);
			}
		
			// Track rounds won.
			ProfileScreen.IncrementRecordsValue(playerWhoWentOut, ProfileScreen.ProfileFields.Rounds_Won, 1);
			if(playerWhoWentOut == CardPosition.Player_Bottom)
			{
				SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatsType.RoundsWon, 1);
			}
			
			// Update the static winningPlayer object with the rounds won for rendering
			// the match/round summaries later.
			winningPlayer.HandleRoundWon();
			
			// Track last round winner.
			Globals.mLastWinner = winningPlayer.m_CardPosition;
		}
		else
		{
			MessageBox.ShowMessage("It's a Draw!", 2f);
		}
		
		// Check whether the player has won the match.
		if(IconFrame.CountActiveRadSymbols(playerWhoWentOut) >= 3)
		{
			// ignore some awards if there is no winner (tie condition)
			if(winningPlayer != null)
			{	
				// Track the match win.
				ProfileScreen.IncrementRecordsValue(playerWhoWentOut, ProfileScreen.ProfileFields.Matches_Won, 1);
				if(playerWhoWentOut == CardPosition.Player_Bottom)
				{
					SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatsType.MatchesWon, 1);
				}
			}
				
			// Check for master eliminator award.
			if(Player.mAwardStats[(int)Player.AwardStats.RoundsAllPlayersEliminated] == 3)
			{
				ProfileScreen.SetAwardsCompleted(playerWhoWentOut, ProfileScreen.Awards.Master_Eliminator);
			}
			
			// Set up Convenience function to properly set up final content for match.
			HandleMatchOver(playerWhoWentOut);
		}
		else
		{			
			// Update the state of the game to wait for input.
			mGameState = GameState.RoundOver;
		}
		
		// Turn on the card tally display.
		mShowCardTally = true;
	}
	
	
	// Helper to set up the content for the match over/summary screen.
	public static void HandleMatchOver(CardPosition playerWhoWentOut)
	{
		// Update the state of the game to wait for input.
		mGameState = GameState.MatchOver;
		
		// Some awards only apply to the bottom-most player.
		if(playerWhoWentOut == CardPosition.Player_Bottom)
		{
			// Drawless Match has it's record against it if any cards were drawn by the player.
			if(Player.mAwardStats[(int)Player.AwardStats.CardsDrawn_Match] == 0)
			{
				ProfileScreen.SetAwardsCompleted(CardPosition.Player_Bottom, 
													ProfileScreen.Awards.Drawless_Match);
			}	
	
			// Speed Dialer award.
			if(Player.mAwardStats[(int)Player.AwardStats.LastCardFailures_Match] == 0)
			{
				ProfileScreen.SetAwardsCompleted(CardPosition.Player_Bottom, 
													ProfileScreen.Awards.Speed_Dialer);
			}
				
			// Dominator award.
			if(Player.mAwardStats[(int)Player.AwardStats.RoundsLost] == 0)
			{
				ProfileScreen.SetAwardsCompleted(CardPosition.Player_Bottom, 
													ProfileScreen.Awards.Dominator);
			}
		}
	}
	
	
	// Helper to clear temp variables between rounds.
	public static void ResetRound()
	{
		// Accout for Aces/suit choose taking wild mode.
		Deck.mChosenSuit = PlayingCard.Suit.NoSuit;
		
		// Inc round counter.
		mRound++;
		
		// Stats/SharedCode.
		ProfileScreen.IncrementRecordsValue(CardPosition.Player_Bottom, ProfileScreen.ProfileFields.Rounds_Played, 1);
		SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatsType.RoundsPlayed, 1);
		
		// Hide any active scrolling text effects.
		EffectManager.HideActiveScrollingText();
		
		// Do a soft reset on each of the players.
		for(int i=0; i<mPlayers.Length; i++)
		{
			mPlayers[i].ResetRound();
		}
	}
	
	
	// Helper to clear temp variables between matches.
	public static void ResetMatch()
	{
		// Accout for Aces/suit choose taking wild mode.
		Deck.mChosenSuit = PlayingCard.Suit.NoSuit;

		// Clear the last match leader.
		GamePlayScreen.mLastMatchLeader = string.Empty;		
		
		// Reset the round counter.
		mRound = 0;
		
		// Kill any existing invokes. Hi Carding has this as a risk.
		Deck.mDeck.CancelInvoke();
		
		// Hide any active scrolling text effects.
		EffectManager.HideActiveScrollingText();
		
		// Stats/SharedCode.
		ProfileScreen.IncrementRecordsValue(CardPosition.Player_Bottom, ProfileScreen.ProfileFields.Matches_Played, 1);
		SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatsType.MatchesPlayed, 1);

		
		// Close out any cleanup stuff that wasn't done for some reason.
		if(Deck.mPlayingCardSuitOnly != null)
		{
			Deck.mPlayingCardSuitOnly.Hide();
		}
		
		// Do a full reset on each player.
		for(int i=0; i<mPlayers.Length; i++)
		{
			mPlayers[i].ResetMatch();
		}
	}
}
