using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The round or the match summary in 3D text, laid out as GamePlayScreen.DrawSummaryScreen lays
/// it out: one column per player in place order, points counted up, then the stat rows.
/// GamePlayScreen.Overlay activates the object and then calls LoadValues.
/// </summary>
public class SummaryScreen3D : MonoBehaviour
{
	public bool m_IsMatchSummary;
	
	public GameMenu3D m_GameMenu3D;
	
	// One entry per column, 1ST to 4TH.
	public TextMesh[] m_Places = new TextMesh[4];
	public TextMesh[] m_Names = new TextMesh[4];
	public AnimateNumber[] m_Points = new AnimateNumber[4];
	public TextMesh[] m_StatValues = new TextMesh[4];
	
	// Captions of the rows in m_StatValues, one per line.
	public TextMesh m_StatCaptions;
	
	public int m_PointsMaxIncrement = 5;
	public float m_PointsIncrementSpeed = 0.05f;
	
	static string[] mPlaceCaptions = new string[] { "1ST", "2ND", "3RD", "4TH" };
	
	/// <summary>
	/// The object is shown and hidden many times, so the menu is subscribed once here.
	/// </summary>
	void Awake()
	{
		m_GameMenu3D.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(m_GameMenu3D_ButtonClicked);
	}
	
	public void LoadValues()
	{
		List<string> captions = new List<string>();
		List<string>[] values = new List<string>[Player.mSortedPlayers.Count];
		
		for (int i = 0; i < Player.mSortedPlayers.Count; i++)
		{
			values[i] = new List<string>();
			
			m_Places[i].text = mPlaceCaptions[i];
			m_Names[i].text = Player.mSortedPlayers[i].m_ScreenName;
			
			m_Points[i].Initialize(0, m_PointsMaxIncrement, m_PointsIncrementSpeed);
			m_Points[i].StartAnimation(Player.mSortedPlayers[i].m_Points);
		}
		
		if (m_IsMatchSummary)
		{
			captions.Add("Rounds Won");
			
			for (int i = 0; i < Player.mSortedPlayers.Count; i++)
			{
				// As on the GUI summary, only rounds actually won are shown.
				values[i].Add(Player.mSortedPlayers[i].m_RoundsWon > 0 ? Player.mSortedPlayers[i].m_RoundsWon.ToString() : string.Empty);
			}
		}
		
		for (int stat = 0; stat < (int)Player.RoundStats.LastEnum; stat++)
		{
			// The round summary shows only Cards Drawn and Fastest Last Card.
			if (!m_IsMatchSummary
				&& (Player.RoundStats)stat != Player.RoundStats.CardsDrawn
				&& (Player.RoundStats)stat != Player.RoundStats.FastestLastCard)
			{
				continue;
			}
			
			captions.Add(Player.GetRoundStatDescription((Player.RoundStats)stat));
			
			for (int i = 0; i < Player.mSortedPlayers.Count; i++)
			{
				float value;
				if (m_IsMatchSummary)
				{
					value = Player.GetMatchStatValue((Player.RoundStats)stat, Player.mSortedPlayers[i].m_position);
				}
				else
				{
					value = Player.GetRoundStatValue((Player.RoundStats)stat, Player.mSortedPlayers[i].m_position);
				}
				
				if (value <= 0)
				{
					values[i].Add("-");
				}
				else if ((Player.RoundStats)stat == Player.RoundStats.FastestLastCard)
				{
					values[i].Add(value.ToString("f2") + "s");
				}
				else
				{
					values[i].Add(((int)value).ToString());
				}
			}
		}
		
		m_StatCaptions.text = string.Join("\n", captions.ToArray());
		
		for (int i = 0; i < Player.mSortedPlayers.Count; i++)
		{
			m_StatValues[i].text = string.Join("\n", values[i].ToArray());
		}
		
		// Showing the match summary saves the match's leaderboard stats; SavingMessage starts the
		// upload.
		if (m_IsMatchSummary && SavingMessage.mSelf != null)
		{
			SavingMessage.mSelf.Show("Saving Stats...");
		}
	}
	
	void m_GameMenu3D_ButtonClicked(object sender, string caption)
	{
		switch (caption)
		{
			case "Continue":
				GamePlayScreen.ContinueNextRound();
				break;
			case "New Match":
				GamePlayScreen.ContinueNextMatch();
				break;
			case "Quit":
				GamePlayScreen.ExitToMenu();
				break;
		}
	}
}
