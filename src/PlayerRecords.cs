/*
 * Fills a fixed grid of TextMesh labels with the current profile's records once, in Start, and
 * offers buttons to the awards and profile-options scenes. Counts are shown as stored, win ratios
 * are computed from the won and played counts, and the fastest time is reformatted to two
 * decimals.
 */
using UnityEngine;

public class PlayerRecords : MonoBehaviour 
{
	public TextMesh m_Heading;	
	
	/// <summary>
	/// Holds nine played counts, three won counts, three ratios and three lower records.
	/// LoadRecords writes fixed indexes, so each array assigned in the inspector needs at least
	/// that many entries.
	/// </summary>
	public TextMesh[] m_Played = new TextMesh[9];
	public TextMesh[] m_Won = new TextMesh[3];
	public TextMesh[] m_Ratio = new TextMesh[3];
	public TextMesh[] m_Lower = new TextMesh[3];
	
	public MainMenuButton m_Back;
	public MainMenuButton m_Awards;

	// Use this for initialization
	void Start () 
	{
		// Cleared before LoadRecords reads any record.
		ProfileScreen.ClearCachedValues();		
		m_Back.ButtonClicked += new MainMenuButton.ButtonClicked_EventHandler(m_Back_ButtonClicked);
		m_Awards.ButtonClicked += new MainMenuButton.ButtonClicked_EventHandler(m_Awards_ButtonClicked);

		LoadRecords();
	}

	void m_Awards_ButtonClicked (object sender, string caption)
	{		
        Application.LoadLevel("PlayerAwards");
	}

	void m_Back_ButtonClicked (object sender, string caption)
	{
		Application.LoadLevel("ProfileOptions");
	}
		
	private void LoadRecords()
	{
		m_Heading.text = ProfileScreen.mDifficulty.ToString() + " - Player Record: " + ProfileScreen.mCurrentProfile;
		
		m_Played[0].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Matches_Played);
		m_Played[1].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Rounds_Played);
		m_Played[2].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Last_Cards_Played);
		m_Played[3].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Jokers_Played);
		m_Played[4].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Aces_Played);
		m_Played[5].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Jacks_Played);
		m_Played[6].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Sevens_Played);
		m_Played[7].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Fours_Played);
		m_Played[8].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Twos_Played);
		
		m_Won[0].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Matches_Won);
		m_Won[1].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Rounds_Won);
		m_Won[2].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Last_Cards_Won);
		
		m_Ratio[0].text = GetRatio(ProfileScreen.ProfileFields.Matches_Won, ProfileScreen.ProfileFields.Matches_Played);
		m_Ratio[1].text = GetRatio(ProfileScreen.ProfileFields.Rounds_Won, ProfileScreen.ProfileFields.Rounds_Played);
		m_Ratio[2].text = GetRatio(ProfileScreen.ProfileFields.Last_Cards_Won, ProfileScreen.ProfileFields.Last_Cards_Played);
		
		m_Lower[0].text = GetTimeInSeconds(ProfileScreen.ProfileFields.Fastest_LastCard);
		m_Lower[1].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Largest_Two_Chain);
		m_Lower[2].text = ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Fours_In_A_Row);
	}
	
	private string GetRatio(ProfileScreen.ProfileFields numerator, ProfileScreen.ProfileFields denominator)
	{
		float ratio = 0.0f;
		
		// Both stored counts must parse as integers, or int.Parse throws. A zero or negative
		// denominator leaves the ratio at 0, so the result is "0 %" and no division happens.
		int numeratorValue = int.Parse(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, numerator));
		int denominatorValue = int.Parse(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, denominator));
		
		if (denominatorValue > 0)
		{			
			ratio = ((float)numeratorValue / denominatorValue);
		}
		
		// Truncates rather than rounds: 2 won of 3 played gives 0.666..., times 100 is 66.66...,
		// shown as "66 %".
		return (int)(ratio * 100.0f) + " %";
	}
	
	private string GetTimeInSeconds(ProfileScreen.ProfileFields field)
	{		
		// The stored text is parsed as a float and shown with two decimals, so 7.5 becomes "7.50";
		// text that is not a number makes float.Parse throw.
		return float.Parse(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, field)).ToString("f2");
	}
}
