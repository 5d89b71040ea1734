using UnityEngine;


/// <summary>
///	Renders GUI elements for the match summary and round summary screens.
///	Also handles the toggling of the scrolling leader label.
///	Manages what GUIOverlay to render.
/// </summary>
[ExecuteInEditMode]
public class GamePlayScreen : MonoBehaviour 
{
	/// <summary>
	/// The type of screen to render. Only one screen can ever be active at a single time.
	/// </summary>
	public enum GUIOverlay
	{
		None,
		RoundSummary,
		MatchSummary
	};
	
	
	/// <summary>
	/// Determines which type of screen to render.
	/// Helpful to keep this static for globaly access.
	/// </summary>
	public static GamePlayScreen.GUIOverlay mGUIOverlay = GUIOverlay.None;
	
	
	// Offset in pixels to render the label "Place | Name | Points..."
	public Vector2	m_HeaderOffset;
	
	
	// GUI Style for the header caption.
	public GUIStyle	m_GUIStyle_Header;
	
	
	// Offset in pixels to render the place/name/points summary.
	public Vector2	m_ContentOffset;
	
	
	// Preset size of buttons to render.
	public Vector2	m_ButtonSize = new Vector2(100, 30);
	
	
	// GUI Style for the leader caption.
	public GUIStyle	m_GUIStyle_LeaderCaption;
	
	
	// Time in seconds to toggle match leader names.
	private float	m_SwitchDelay = 1;
	
	
	// True to show the name of the leader; else show the word "Leader".
	private bool	m_ShowLeaderSwitch = false;
	
	
	// Timestamp of the last time we switched the leader name/word.
	private float	m_LastSwitch;
	
	
	// Renderer for the round summary screen.
	public SummaryScreen3D	m_RoundSummary;
	
	
	// Renderer for the match summary screen.
	public SummaryScreen3D	m_MatchSummary;
	
	
	// Helper to deactivate the auto-rotate script while this screen is active.
	void Awake()
	{
		// AutoRotate stays off for as long as this screen object exists; OnDestroy turns it back
		// on.
		if(AutoRotate.mSelf != null)
		{
			AutoRotate.mSelf.enabled = false;
		}
	}
	
	
	// Helper to reactivate the auto-rotate script when leaving this screen.
	void OnDestroy()
	{
		if(AutoRotate.mSelf != null)
		{
			AutoRotate.mSelf.enabled = true;
		}
	}
	
	
	// Using this to help with refactoring the old scripts.
	public static GamePlayScreen mSelf;
	
	
	// Start is called just before any of the Update methods is called the first time.
	void Start()
	{
		mSelf = this;
	}
	
	
	// FixedUpdate is called every fixed framerate frame.
	// Toggle match leader screen names/word.
	void FixedUpdate()
	{
		ToggleLeaderSwitch();
	}
	
	public static string mLastMatchLeader = string.Empty;
	
	
	// Toggle the match leader screen label.
	void ToggleLeaderSwitch()
	{
		// The label flips once m_SwitchDelay seconds have passed since the last flip. With a delay
		// of 1 it alternates about once a second.
		if(m_LastSwitch + m_SwitchDelay < Time.time)
		{		
			m_LastSwitch = Time.time;
			m_ShowLeaderSwitch = !m_ShowLeaderSwitch;
		}
	}
	
	
	// Which type of screen to render.
	public static GamePlayScreen.GUIOverlay Overlay
	{
		set
		{
			// Store the new overlay.
			mGUIOverlay = value;
			
			// Always reset the players order any time we change the overlay.
			// Fix some of the sorting bugs.
			Player.LoadPlayersInPlaceOrder();
			
			// Choose which overlay to render.
			switch(value)
			{
				// Match summary overlay.
				case GUIOverlay.MatchSummary:
				
					// Show the object.
					GamePlayScreen.mSelf.m_MatchSummary.gameObject.SetActiveRecursively(true);
					
					// Load values into the match summary renderer.
					GamePlayScreen.mSelf.m_MatchSummary.LoadValues();
					
					// Play the Postgame music track.
					MusicController.Play(MusicController.Clip.Postgame);
					
					break;
					
				// Round summary overlay.
				case GUIOverlay.RoundSummary:
				
					// Show the object.
					GamePlayScreen.mSelf.m_RoundSummary.gameObject.SetActiveRecursively(true);
					
					// Load values into the round summary renderer.
					GamePlayScreen.mSelf.m_RoundSummary.LoadValues();
					
					// Play the Postgame music track.
					MusicController.Play(MusicController.Clip.Postgame);
					break;
					
				// Anything else; assume no overlay.
				default:
				
					// Hide both overlay objects, if not hidden already.
					GamePlayScreen.mSelf.m_MatchSummary.gameObject.SetActiveRecursively(false);
					GamePlayScreen.mSelf.m_RoundSummary.gameObject.SetActiveRecursively(false);
					break;
			}
		}
	}
	
	
	// Helper to continue the next round (after the round summary screen).
	public static void ContinueNextRound()
	{
		// Reset overlay.
		GamePlayScreen.Overlay = GamePlayScreen.GUIOverlay.None;
		
		// Save the player with the most points for the Last Match Leader label.
		if (Player.mSortedPlayers != null && Player.mSortedPlayers.Count > 0)
		    mLastMatchLeader = Player.mSortedPlayers[0].m_ScreenName;
		
		// Start to fade out the music.
		MusicController.StartFadeOut(0.02f);

		// Show round.
		Deck.mDeck.ShowRound();
	}
	
	
	// Helper to continue the next match (after the match summary screen).
	public static void ContinueNextMatch()
	{
		// Reset overlay.
		GamePlayScreen.Overlay = GamePlayScreen.GUIOverlay.None;
		
		// Start to fade out the music.
		MusicController.StartFadeOut(0.02f);

		// Reset match and round.
		Globals.ResetMatch();
		Globals.ResetRound();
		
		// Restart next round.
		Deck.mDeck.OpenDoors();
	}
	
		
	// Helper to reset all values prior to exiting to To the Menu.
	public static void ExitToMenu()
	{
		// Clear the deck entirely.
		while(Deck.mCards.Count > 0)
		{
			GameObject.DestroyImmediate(Deck.mCards[0].gameObject);
			Deck.mCards.RemoveAt(0);
		}
		Deck.mDealCardIdentities.Clear();
		
		// Reset the static deck object.
		Deck.mDeck = null;
		
		// Reset game variables.
		Globals.mGameState = Globals.GameState.Pregame;
		Globals.mHighlightedCard = null;
		Globals.mSelectedCard = null;
		Globals.mShowCardTally = false;
		Globals.mWaitingOnPlayer = null;
		PauseButton.mGamePaused = false;
		
		// Hide match overlays.
		Overlay = GUIOverlay.None;
		
		// Play the menu music.
		MusicController.Play(MusicController.Clip.Menu);
		
		// Load menu level.
		Application.LoadLevel("ProfileOptions");
	}
	
	
	// Helper functiont to draw a generic summary screen field.
	void DrawSummaryScreen(Rect BGRect)
	{
		Rect contentRect = BGRect;
		contentRect.x	+= m_ContentOffset.x;
		contentRect.y	+= m_ContentOffset.y;
		
		// Each column is a fifth of the background width: a caption column plus four player
		// columns. A 500 px background gives 100 px columns.
		float columnWidth = BGRect.width * 0.2f;
		
		// Show "Place" label.
		GUI.Label(contentRect, new GUIContent("Place"));
		
		// Show player place fields.
		string place = string.Empty;
		// The place labels are fixed at four columns, while the name and stat rows follow
		// mSortedPlayers.Count, so the header assumes four players.
		for(int i=0; i<4; i++)
		{
			// x moves before each draw, so column 0 stays free for the row caption.
			contentRect.x += columnWidth;
			
			switch(i)
			{
				case 0: place = "1ST"; break;
				case 1: place = "2ND"; break;
				case 2: place = "3RD"; break;
				case 3: place = "4TH"; break;
			}
			
			GUI.Label(contentRect, new GUIContent(place));
		}
		
		
		// Go down a line.
		const float vSpacing = 16f;
		
		// Show the "Name" caption.
		contentRect = BGRect;
		contentRect.x	+= m_ContentOffset.x;
		contentRect.y	+= m_ContentOffset.y + vSpacing;
		GUI.Label(contentRect, new GUIContent("Name"));
		
		// Show each player name.
		for(int i=0; i<Player.mSortedPlayers.Count; i++)
		{
			contentRect.x += columnWidth;
			GUI.Label(contentRect, new GUIContent(Player.mSortedPlayers[i].m_ScreenName));
		}
		
		
		// Go to next line.
		contentRect.x = BGRect.x + m_ContentOffset.x;
		contentRect.y += vSpacing;
		
		// Show the "Points" caption.
		GUI.Label(contentRect, new GUIContent("Points"));
		
		// Show each player's points.
		for(int i=0; i<Player.mSortedPlayers.Count; i++)
		{
			contentRect.x += columnWidth;
			GUI.Label(contentRect, new GUIContent(Player.mSortedPlayers[i].m_Points.ToString()));
		}
		
		// Go to next line.
		contentRect.x = BGRect.x + m_ContentOffset.x;
		contentRect.y += vSpacing;
		
		// Show the match summary screen only stats.
		if(mGUIOverlay == GUIOverlay.MatchSummary)
		{
			// Show the "Rounds Won" caption.
			GUI.Label(contentRect, new GUIContent("Rounds Won"));
			
			// Show each player's rounds won.
			for(int i=0; i<Player.mSortedPlayers.Count; i++)
			{
				contentRect.x += columnWidth;
				
				// Only show non-zero values.
				if(Player.mSortedPlayers[i].m_RoundsWon > 0)
				{
					GUI.Label(contentRect, new GUIContent(Player.mSortedPlayers[i].m_RoundsWon.ToString()));
				}
			}
			
			// Go to next line.
			contentRect.x = BGRect.x + m_ContentOffset.x;
			contentRect.y += vSpacing;
		}
		
		
		// Iterate through all round stat captions.
		for(int i=0; i<(int)Player.RoundStats.LastEnum; i++)
		{
			// The Round Summary screen only shows the Cards Drawn and Fastest Last Card stats;
			// the Match Summary screen shows every stat.
			if(mGUIOverlay == GUIOverlay.RoundSummary)
			{
				if((Player.RoundStats)i != Player.RoundStats.CardsDrawn
					&& (Player.RoundStats)i != Player.RoundStats.FastestLastCard)
					continue;
			}
			
			// Show the "{stat name}" caption.
			GUI.Label(contentRect, new GUIContent(Player.GetRoundStatDescription((Player.RoundStats)i)));
			
			// Show each player's value.
			for(int j=0; j<Player.mSortedPlayers.Count; j++)
			{
				contentRect.x += columnWidth;
				
				// Choose the proper stats source to use.
				float value = 0;
				// The round summary reads per-round values and the match summary reads totals for
				// the match, both looked up by the player's m_position.
				if(mGUIOverlay == GUIOverlay.RoundSummary)
				{
					value = Player.GetRoundStatValue((Player.RoundStats)i, Player.mSortedPlayers[j].m_position);
				}
				else
				{
					value = Player.GetMatchStatValue((Player.RoundStats)i, Player.mSortedPlayers[j].m_position);
				}
				
				// Only show non-zero values.
				if(value > 0)
				{
					// Show two decimals in seconds for the Fastest Last Card stat.		
					if((Player.RoundStats)i == Player.RoundStats.FastestLastCard)
					{
						GUI.Label(contentRect, value.ToString("f2") + "s");
					}
					else
					{
						GUI.Label(contentRect, ((int)value).ToString());
					}
				}
				else
				{
					GUI.Label(contentRect, "-");
				}
			}
			
			// Go to next line.
			contentRect.x = BGRect.x + m_ContentOffset.x;
			contentRect.y += vSpacing;
		}
		
	}
}
