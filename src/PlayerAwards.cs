/*
 * Shows a profile's awards one at a time on TextMesh labels. Start clears ProfileScreen's cached
 * values, counts completed awards, wires the three buttons and shows award 0. Each arrow handler
 * moves the index and calls LoadSelectedAward, which redraws the award and hides whichever arrow
 * would step out of range.
 */
using System;
using UnityEngine;

public class PlayerAwards : MonoBehaviour 
{
	public TextMesh m_Heading;
	public TextMesh m_AwardTitle;
	public TextMesh m_AwardDescription;	

	public TextMesh m_AwardNumber;
	public MeshRenderer m_GreenCheck;

	public MainMenuButton m_Records;
	public MainMenuButton m_Next;
	public MainMenuButton m_Last;

	private int m_AwardsCompleted;
	/// <summary>
	/// Index of the shown award, kept in 0 to (int)ProfileScreen.MaxAward by the arrow handlers and
	/// cast straight to ProfileScreen.Awards.
	/// </summary>
	private int m_AwardSelectedIndex;
	

	// Use this for initialization
	void Start () 
	{
		ProfileScreen.ClearCachedValues();		
		m_AwardsCompleted = ProfileScreen.CountAwardsCompleted(ProfileScreen.mCurrentProfile);
		
		m_Records.ButtonClicked += new MainMenuButton.ButtonClicked_EventHandler(m_Records_ButtonClicked);	
		m_Next.ButtonClicked += new MainMenuButton.ButtonClicked_EventHandler(m_Next_ButtonClicked);						
		m_Last.ButtonClicked += new MainMenuButton.ButtonClicked_EventHandler(m_Last_ButtonClicked);
		
		// The total is MaxAward + 1 because indexes are zero-based, so a MaxAward of 19 reads "of
		// 20".
		m_Heading.text = ProfileScreen.mGameType.ToString() + " - " + ProfileScreen.mDifficulty.ToString() + " - Awards: " + ProfileScreen.mCurrentProfile + "   ( " + m_AwardsCompleted + " of " + ((int)(ProfileScreen.MaxAward + 1)) + " )";				
		
		m_AwardSelectedIndex = 0;
		LoadSelectedAward();
	}
	
	void m_Last_ButtonClicked (object sender, string caption)
	{		
		if (m_AwardSelectedIndex > 0)
		{
			m_AwardSelectedIndex--;
			LoadSelectedAward();
		}
	}

	void m_Next_ButtonClicked (object sender, string caption)
	{		
		if (m_AwardSelectedIndex < (int)ProfileScreen.MaxAward)
		{
			m_AwardSelectedIndex++;
			LoadSelectedAward();
		}
	}

	void m_Records_ButtonClicked (object sender, string caption)
	{		
		Application.LoadLevel("PlayerRecords");
	}
	
	private void LoadSelectedAward()
	{
		// Next is hidden at the last award and Last at the first; the else-if branches only
		// reactivate a button that is currently inactive.
		if (m_AwardSelectedIndex == (int)ProfileScreen.MaxAward)
		{			
			m_Next.gameObject.SetActiveRecursively(false);
		}
		else if (!m_Next.gameObject.active)
		{
			m_Next.gameObject.SetActiveRecursively(true);
		}
		
		if (m_AwardSelectedIndex == 0)
		{			
			m_Last.gameObject.SetActiveRecursively(false);
		}
		else if (!m_Last.gameObject.active)
		{
			m_Last.gameObject.SetActiveRecursively(true);
		}
		
		m_AwardTitle.text = ProfileScreen.GetAwardsCaption((ProfileScreen.Awards)m_AwardSelectedIndex);		
		// The shown number is one-based, so index 0 reads "1".
		m_AwardNumber.text = (m_AwardSelectedIndex + 1).ToString();
		m_GreenCheck.enabled = ProfileScreen.GetAwardCompleted(ProfileScreen.mCurrentProfile,(ProfileScreen.Awards)m_AwardSelectedIndex);
		
		// Splits on single spaces and rebuilds the text with a line break after the ninth word,
		// then after every eighth. The counter is 8 at the ninth word, resets to 0 and is bumped
		// to 1, so later lines count 1 to 8. Repeated spaces give empty chunks that still count as
		// words.
		string[] chunks = ProfileScreen.GetAwardsDescription((ProfileScreen.Awards)m_AwardSelectedIndex).Split(new string[] {" "}, StringSplitOptions.None);
		
		string myCaption = string.Empty;
		int counter = 0;
		foreach (string chunk in chunks)
		{
            myCaption += chunk;
			
			if (counter >= 8)
			{
				myCaption += "\n";
				counter = 0;
			}
			else
				myCaption += " ";
			
			counter++;
		}
		
	    m_AwardDescription.text = myCaption;		
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
}
