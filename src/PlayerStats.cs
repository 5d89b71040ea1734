/*
 * Draws the current profile's records or awards with immediate-mode GUI, switching between the two
 * views through on-screen buttons instead of loading another scene. Each OnGUI pass centres a
 * background box of m_Dimensions, draws a heading box behind it, and hands the same rect to
 * DrawRecords or DrawAwards. It then lays the navigation buttons under that rect. m_StatType picks
 * the view and m_AwardSelectedIndex picks the award; both change only when a button is clicked.
 * Text labels are routed through a GUIContent cache, and every value shown comes from
 * ProfileScreen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// With this attribute, OnGUI draws in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class PlayerStats : MonoBehaviour 
{	
	public GUIStyle m_GUIStyle_Header;
	public GUIStyle m_GUIStyle_RecordsText;
	
	public Vector2 m_HeaderOffset;
	
	public Vector2 m_Dimensions = new Vector2(200, 50);	
	
	public GUIContent m_GUIContent_Background;
	public GUIStyle m_GUIStyle_Background;
	
	public Vector2 m_ButtonDimensions = new Vector2(100, 20);	
	public GUIStyle m_GUIStyle_Buttons;

	public Texture m_AwardIcon;	
	/// <summary>
	/// This field is not serialized and defaults to Records, the first enum value, so the screen
	/// always opens on the records view.
	/// </summary>
	private StatType m_StatType;
	public GUIStyle m_GUIStyle_AwardButtons;
	
	public GUIStyle m_GUIStyle_AwardDescription;
	public GUIStyle m_GUIStyle_AwardIcon;
	
	public Vector2 m_AwardsBoxDimensions = new Vector2(100, 20);
	public Vector2 m_AwardIconDimensions = new Vector2(20, 20);
	private Vector2 scrollPosition;
	
	private int m_AwardsCompleted;
	/// <summary>
	/// Index of the shown award. Previous and Next are drawn only while a step stays inside 0 to
	/// (int)ProfileScreen.MaxAward.
	/// </summary>
	private int m_AwardSelectedIndex;

	public AudioClip m_Audio_ButtonPress;
	
	/// <summary>
	/// Maps text to GUIContent so that repeated OnGUI passes reuse one object per distinct string.
	/// The map is never cleared, so it gains an entry for every new caption or value it sees.
	/// </summary>
	Dictionary<string, GUIContent> mGuiContents = new Dictionary<string, GUIContent>();	
	
	// Use this for initialization
	void Start () 
	{
		ProfileScreen.ClearCachedValues();
		// Counted only once here, so the Awards heading does not change while the screen stays
		// open.
		m_AwardsCompleted = ProfileScreen.CountAwardsCompleted(ProfileScreen.mCurrentProfile);
	}
	
	public enum StatType
	{
		Records,
		Awards,
	}
	
	GUIContent GetGuiContent(string text)
	{
		GUIContent content;
		
		if (!mGuiContents.TryGetValue(text, out content))
		{
			content = new GUIContent(text);
			mGuiContents.Add(text, content);
		}
		
		return content;
	}
	
	public void Audio_Press()
	{
		// Stays silent when no clip is assigned or sound is off in SoundOptionsScreen; otherwise
		// the clip plays at this object's position.
		if (m_Audio_ButtonPress != null && SoundOptionsScreen.mSoundEnabled)
		{            
			AudioSource.PlayClipAtPoint(m_Audio_ButtonPress, transform.position);
		}
	}	
	
	void OnGUI()
	{
		// Called first in every pass, ahead of all layout and drawing below.
		AppGlobal.AdjustGUI();
		
		// On a 1024 x 768 screen with m_Dimensions of 200 x 50, the centre is (512, 384) and the
		// rect below is (412, 359, 200, 50).
		Vector2 screenCenter =  new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
			
		// Sets the dimensions  to the center		
		Rect rect = new Rect(screenCenter.x - m_Dimensions.x * 0.5f, 
			                 screenCenter.y - m_Dimensions.y * 0.5f, 
							 m_Dimensions.x, 
							 m_Dimensions.y);			
		string caption = string.Empty;		
		
		switch(m_StatType)
		{
		 case StatType.Records:
		 	caption = ProfileScreen.mGameType.ToString() + " - " + ProfileScreen.mDifficulty.ToString() + " - Player Record: " + ProfileScreen.mCurrentProfile;		 	
			break;
		 case StatType.Awards:
		 	caption = ProfileScreen.mGameType.ToString() + " - " + ProfileScreen.mDifficulty.ToString() + " - Awards: " + ProfileScreen.mCurrentProfile + "   ( " + m_AwardsCompleted + " of " + ((int)(ProfileScreen.MaxAward + 1)) + " )";
			break;
		}
		
		// The heading box is the background's size plus 60 in height, shifted by m_HeaderOffset.
		// Because it is drawn before the background, the background sits on top of it.
		GUI.Box(new Rect(rect.x + m_HeaderOffset.x,
			             rect.y + m_HeaderOffset.y,
						 rect.width,
						 rect.height + 60.0f), GetGuiContent(caption), m_GUIStyle_Header);
						 
		GUI.Box(rect, m_GUIContent_Background, m_GUIStyle_Background);
		
		
		switch(m_StatType)
		{
		 case StatType.Records:
		 	DrawRecords(screenCenter, rect);
		 	break;
		 case StatType.Awards:
		 	DrawAwards(screenCenter, rect);
		 	break;
		}
		
		// Buttons sit 10 below the background. With a button width of 100, their left edges are
		// 225 left of centre, 10 left of centre and 125 right of centre. Back/Records and
		// Awards/Next share the outer slots.
		switch(m_StatType)
		{
		 case StatType.Records:			 
			 
		 	if (GUI.Button(new Rect(screenCenter.x - m_ButtonDimensions.x * 2.25f, 
			                	    rect.yMax + 10.0f, 
					                m_ButtonDimensions.x, 
					                m_ButtonDimensions.y), GetGuiContent("Back"), m_GUIStyle_Buttons))
			{
				Audio_Press();
				Application.LoadLevel("ProfileOptions");
			}
		 	
		 	if (GUI.Button(new Rect(screenCenter.x + m_ButtonDimensions.x * 1.25f, 
			                	    rect.yMax + 10.0f, 
					                m_ButtonDimensions.x, 
					                m_ButtonDimensions.y), GetGuiContent("Awards"), m_GUIStyle_Buttons))
			{
				Audio_Press();
				// The new view is drawn from the next OnGUI pass onward.
				m_StatType = StatType.Awards;
			}
			
			break;
			
		 case StatType.Awards:
			 
		 	if (GUI.Button(new Rect(screenCenter.x - m_ButtonDimensions.x * 2.25f, 
			                	    rect.yMax + 10.0f, 
					                m_ButtonDimensions.x, 
					                m_ButtonDimensions.y), GetGuiContent("Records"), m_GUIStyle_Buttons))
			{
				Audio_Press();
				m_StatType = StatType.Records;
			}
			
			// The index test comes first, so at index 0 the Previous button is not drawn at all;
			// Next below is hidden the same way at MaxAward.
			if (m_AwardSelectedIndex > 0 &&
				GUI.Button(new Rect(screenCenter.x -  m_ButtonDimensions.x * 0.1f, 
			                	    rect.yMax + 10.0f, 
					                m_ButtonDimensions.x, 
					                m_ButtonDimensions.y), GetGuiContent("Previous"), m_GUIStyle_Buttons))
			{
				Audio_Press();
				m_AwardSelectedIndex--;
			}
				
			if (m_AwardSelectedIndex < (int)ProfileScreen.MaxAward &&
				GUI.Button(new Rect(screenCenter.x + m_ButtonDimensions.x * 1.25f, 
			                	    rect.yMax + 10.0f, 
					                m_ButtonDimensions.x, 
					                m_ButtonDimensions.y), GetGuiContent("Next"), m_GUIStyle_Buttons))
			{
				Audio_Press();
				m_AwardSelectedIndex++;
			}
			
			break;
		}
	}
	
	private void DrawRecords(Vector2 screenCenter, Rect BGRect)
	{
		// Positions are relative to the background. Rows start 35 down and are 20 apart, and row
		// names sit 3% of its width in. The PLAYED, WON and RATIO columns sit 150, 295 and 445
		// from its left edge.
		float lineOffSet = 20.0f;
		float yOffset = 35.0f;	
		
		float x = 150.0f;
		float xDif = 145.0f;
		
		Rect r = BGRect;
		
		r.y += BGRect.height * 0.03f;		
		r.x += x;		
		
		GUI.Label(r, GetGuiContent("PLAYED"), m_GUIStyle_RecordsText);
		
		r.x += xDif;
		GUI.Label(r, GetGuiContent("WON"), m_GUIStyle_RecordsText);

		r.x += xDif;
		GUI.Label(r, GetGuiContent("RATIO"), m_GUIStyle_RecordsText);

		
		
		r = BGRect;
		r.x += BGRect.width * 0.03f;
		r.y += yOffset;
			

		GUI.Label(r, GetGuiContent("Matches"), m_GUIStyle_RecordsText);
		
		r.y += lineOffSet;
		
		GUI.Label(r, GetGuiContent("Rounds"), m_GUIStyle_RecordsText);

		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent("Last Card Calls"), m_GUIStyle_RecordsText);

		// A half-line gap separates the three match rows from the per-field rows.
		r.y += lineOffSet * 0.5f;
		
		// Labels every ProfileFields value after Matches_Played up to Twos_Played by its enum
		// name, with underscores turned into spaces. The value loop below walks the same range, so
		// names and numbers line up row by row.
		for (int i = (int)ProfileScreen.ProfileFields.Matches_Played + 1; i <= (int)ProfileScreen.ProfileFields.Twos_Played; i++)
		{		
			r.y += lineOffSet;						
			GUI.Label(r, GetGuiContent(((ProfileScreen.ProfileFields)i).ToString().Replace("_", " ")), m_GUIStyle_RecordsText);									
		}
		
		
		r = BGRect;
		r.x += x;				
		r.y += yOffset;
		
		GUI.Label(r, GetGuiContent(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Matches_Played)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Rounds_Played)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Last_Cards_Played)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet * 0.5f;
		
		for (int i = (int)ProfileScreen.ProfileFields.Matches_Played + 1; i <= (int)ProfileScreen.ProfileFields.Twos_Played; i++)
		{		
			r.y += lineOffSet;									
			GUI.Label(r, GetGuiContent(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, (ProfileScreen.ProfileFields)i)), m_GUIStyle_RecordsText);	
		}		
		
		r = BGRect;
		r.x += x;
		r.x += xDif;
		r.y += yOffset;
		
		GUI.Label(r, GetGuiContent(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Matches_Won)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Rounds_Won)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Last_Cards_Won)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		
		// After the three won rows and one extra line, this moves 101.5 (0.7 of a column) back
		// left and adds the same half-line gap as the ratio column. Both columns then sit 90 below
		// the first row, so each description shares a row with its value.
		r.x -= (xDif * 0.7f);
		r.y += lineOffSet * 0.5f;
		
		GUI.Label(r, GetGuiContent(ProfileScreen.GetProfileFieldDescription(ProfileScreen.ProfileFields.Fastest_LastCard)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent(ProfileScreen.GetProfileFieldDescription(ProfileScreen.ProfileFields.Largest_Two_Chain)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent(ProfileScreen.GetProfileFieldDescription(ProfileScreen.ProfileFields.Fours_In_A_Row)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		
		
		r = BGRect;
		r.x += x;
		r.x += (xDif * 2.0f);
		r.y += yOffset;
		
		GUI.Label(r, GetGuiContent(GetRatio(ProfileScreen.ProfileFields.Matches_Won, ProfileScreen.ProfileFields.Matches_Played)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent(GetRatio(ProfileScreen.ProfileFields.Rounds_Won, ProfileScreen.ProfileFields.Rounds_Played)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent(GetRatio(ProfileScreen.ProfileFields.Last_Cards_Won, ProfileScreen.ProfileFields.Last_Cards_Played)), m_GUIStyle_RecordsText);	
		r.y += lineOffSet;
		r.y += lineOffSet * 0.5f;
		
		GUI.Label(r, GetGuiContent(GetTimeInSeconds(ProfileScreen.ProfileFields.Fastest_LastCard)), m_GUIStyle_RecordsText);			
		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Largest_Two_Chain)), m_GUIStyle_RecordsText);			
		r.y += lineOffSet;
		GUI.Label(r, GetGuiContent(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, ProfileScreen.ProfileFields.Fours_In_A_Row)), m_GUIStyle_RecordsText);
		r.y += lineOffSet;
	}
	
	private void DrawAwards(Vector2 screenCenter, Rect BGRect)
	{
		Rect topLabel = new Rect(5.0f, 
								 5.0f, 								 
			                     m_AwardsBoxDimensions.x, 
			                     m_AwardsBoxDimensions.y);		
		
		// Insets the group by 5 at the left and top and trims 10 off the width and 15 off the
		// height. BeginGroup makes the rects below relative to that corner and must stay paired
		// with EndGroup.
		BGRect.x += 5.0f;
		BGRect.y += 5.0f;
		BGRect.height -= 15.0f;
		BGRect.width -= 10.0f;
		
		GUI.BeginGroup(BGRect);
		
		// Award Title
		GUI.Label(topLabel, GetGuiContent(ProfileScreen.GetAwardsCaption((ProfileScreen.Awards)m_AwardSelectedIndex)), m_GUIStyle_AwardButtons);		
		
		// Award Description
		GUI.Label(new Rect(topLabel.x + 10.0f, 
			               topLabel.y + 30.0f,
						   topLabel.width - 100.0f,
						   topLabel.height - 40.0f),
						   GetGuiContent(ProfileScreen.GetAwardsDescription((ProfileScreen.Awards)m_AwardSelectedIndex)), 
						   m_GUIStyle_AwardDescription);		
		
		// Award Number
		GUI.Label(new Rect(topLabel.x + topLabel.width - 45.0f, 
			               topLabel.y - 20.0f,
						   topLabel.width - 100.0f,
						   topLabel.height),
						   new GUIContent((m_AwardSelectedIndex + 1).ToString()), 
						   m_GUIStyle_AwardDescription);
		
		// The completion icon is drawn only for finished awards, at the lower left of the award
		// box, 5 above its bottom edge.
		if (ProfileScreen.GetAwardCompleted(ProfileScreen.mCurrentProfile,(ProfileScreen.Awards)m_AwardSelectedIndex))
		{	
			GUI.Box(new Rect(topLabel.x, 
							 topLabel.y + topLabel.height - (m_AwardIconDimensions.y + 5.0f),
							 m_AwardIconDimensions.x,
							 m_AwardIconDimensions.y), m_AwardIcon, m_GUIStyle_AwardIcon);
		}	
		
		GUI.EndGroup();
	}
	
	private string GetRatio(ProfileScreen.ProfileFields numerator, ProfileScreen.ProfileFields denominator)
	{
		float ratio = 0.0f;
		
		// int.Parse throws if either stored count is not a whole number. A denominator of 0 or
		// less keeps the ratio at 0.
		int numeratorValue = int.Parse(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, numerator));
		int denominatorValue = int.Parse(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, denominator));
		
		if (denominatorValue > 0)
		{			
			ratio = ((float)numeratorValue / denominatorValue);
		}
		
		// Truncated, not rounded: 1 of 3 gives 33.33..., shown as "33 %".
		return (int)(ratio * 100.0f) + " %";
	}
	
	private string GetTimeInSeconds(ProfileScreen.ProfileFields field)
	{		
		// Shows a stored float with two decimals, so 12 becomes "12.00".
		return float.Parse(ProfileScreen.GetRecordsValue(ProfileScreen.mCurrentProfile, field)).ToString("f2");
	}
}
