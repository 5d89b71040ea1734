/*
 * Manages local player profiles and the screen for picking them; all profiles are kept as one XML
 * string in PlayerPrefs and loaded lazily into a static XmlDocument that every static helper
 * shares. Each PlayerProfile element holds Records and Awards subtrees keyed by game type and
 * difficulty, plus a GameSettings node. The screen fills three profile buttons and matching delete
 * buttons, and handles creating, deleting with confirmation, and selecting a profile, whose name,
 * game type and difficulty stay in static fields for later scenes. Leaderboard sign-in is a
 * separate small XML string under its own key, mirrored into SharedCode.LeaderBoardStats. Record
 * and award reads go through caches keyed only by field or award, so they keep the first profile's
 * values until ClearCachedValues runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ProfileScreen : MonoBehaviour {

	public TextInputBox m_TextInputBox;
	/// <summary>
	/// Null until LoadProfiles runs; after that its root is the stored document, or an empty
	/// Profiles element when nothing was stored.
	/// </summary>
	private static XmlDocument mProfilesXML;
	/// <summary>
	/// Holds the name from the delete button while the confirmation prompt is open; it is emptied
	/// whenever the prompt closes.
	/// </summary>
	private string m_ProfileToDelete = string.Empty;

	public GameMenu3D m_ProfileMenuButtons;
	public GameMenu3D m_DeleteProfileButtons;
	public GameMenu3D m_DeleteConfirmationPrompt;
	
	/// <summary>
	/// Set by LoadProfileButtons so the per-frame check in Update stops reloading.
	/// </summary>
	private bool m_ButtonsInitialized = false;

	public Clickable3DObject m_LBSignInStatus;
	TextMesh m_LBStatusText;
	
	public LeaderBoardSignIn m_LeaderBoardSignInPrefab;
	
	public GameObject m_MenusRoot;
	
	int m_userID = 0;
	string m_userName = string.Empty;

	/// <summary>
	/// Set when a profile button is picked; ProfileOptions reads it for its heading.
	/// </summary>
	public static string mCurrentProfile = string.Empty;
	
	/// <summary>
	/// Together with mGameType this picks the Records and Awards subtree through ProfileSubPath.
	/// </summary>
	public static Difficulty mDifficulty = Difficulty.Normal;
	
	public static GameType mGameType = GameType.Classic;


	/// <summary>
	/// Order matters: CountAwardsCompleted walks these by integer up to MaxAward, so Classic awards
	/// must stay at or before Two_Impossible and Elimination-only awards after it.
	/// </summary>
	public enum Awards
	{
		Drawless_Round,
		Drawless_Match,
		Dominator,
		Easy_Out,
		Parting_Gift,
		Salt_In_The_Wound,
		Button_Pusher,
		Speed_Dialer,
		What_Goes_Around,
		Two_Timer,
		Smooth_Move,
		Ruthless,
		Avid_Gamer,
		Dedicated,
		Two_Impossible,
		Classic_Style,
		From_The_Grave,
		Eliminator,
		Master_Eliminator,
		Triple_Kill,
		Twos_For_Everyone,
		Jokers_For_Everyone
	}

	public enum Difficulty
	{
		Easy,
		Normal,
		Hard,
		LastEnum
	}
	
	public enum GameType
	{
		Classic, 
		Elimination
	}
	
	//The order of this enumeration should coincide with the order in which the Player Name Plate fields are rendered
	public enum ProfileFields
	{
		Matches_Played,
		Rounds_Played,
		Matches_Won,
		Rounds_Won,
		Cards_Dealt,
		Cards_Played,
		Last_Cards_Played,
		Last_Cards_Won,
		Jokers_Played,
		Aces_Played,
		Jacks_Played,
		Sevens_Played,
		Fours_Played,
		Twos_Played,
		Fastest_LastCard,
		Fours_In_A_Row,
		Largest_Two_Chain,
		LastEnum
	}

	
	//Player preferences caching
	private static Dictionary<ProfileFields, string> mCachedRecords = new Dictionary<ProfileFields, string>();
	
	//Dictionary to optimize Award Awarding
	private static Dictionary<Awards, bool> mCachedAwards = new Dictionary<Awards, bool>();
	
	/// <summary>
	/// Classic counts Drawless_Round through Two_Impossible (15 awards); any other game type counts
	/// all 22.
	/// </summary>
	public static Awards MaxAward
	{
		get
		{
			switch (mGameType)
			{
				case GameType.Classic:
					return Awards.Two_Impossible;
				default:
					return Awards.Jokers_For_Everyone;
			}
		}
	}

	/// <summary>
	/// Kept apart from the PlayerProfiles key, so sign-in survives profile edits.
	/// </summary>
	public static string LeaderboardSignInKey = "lbsignin";

	// Use this for initialization
	void Awake () 
	{
		// The subscription at the end of Awake dereferences LeaderBoardSignIn.mSelf, so an
		// instance must exist by then, either from here or from an earlier one.
		if (m_LeaderBoardSignInPrefab != null && LeaderBoardSignIn.mSelf == null)
		{
			Instantiate(m_LeaderBoardSignInPrefab);
		}
		
		m_TextInputBox.InputComplete += new TextInputBox.InputComplete_EventHandler(m_TextInputBox_InputComplete);
		// The input box starts disabled; the New Profile button later calls Show on it.
		m_TextInputBox.enabled = false;
		
		m_ProfileMenuButtons.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(m_ProfileMenuButtons_ButtonClicked);
		m_DeleteProfileButtons.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(m_DeleteProfileButtons_ButtonClicked);
		m_DeleteConfirmationPrompt.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(m_DeleteConfirmationPrompt_ButtonClicked);
		
		m_LBSignInStatus.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_LBSignInStatus_OnMouseUp);
		// Fetched in Awake because Start and the sign-in callback both write to it through
		// UpdateSignedInUser.
		m_LBStatusText = m_LBSignInStatus.GetComponent<TextMesh>();
		
		LeaderBoardSignIn.mSelf.OnSignInComplete += new LeaderBoardSignIn.OnSignInComplete_EventHandler(mSelf_OnSignInComplete);
	}

	void OnDestroy()
	{
		// A new delegate for the same method and target compares equal, so this removes the
		// handler added in Awake and the longer-lived sign-in object stops calling this screen.
		LeaderBoardSignIn.mSelf.OnSignInComplete -= new LeaderBoardSignIn.OnSignInComplete_EventHandler(mSelf_OnSignInComplete);
	}

	void mSelf_OnSignInComplete (LeaderBoardSignIn sender, bool complete)
	{
		UpdateSignedInUser();
	}

	void m_LBSignInStatus_OnMouseUp (object sender)
	{
		// Completion comes back through mSelf_OnSignInComplete, which refreshes the status label.
		LeaderBoardSignIn.mSelf.Show(m_MenusRoot);
	}
	
	
	void Start () {
		
		// Delete captions and the confirmation prompt start hidden before the buttons are filled.
		m_DeleteProfileButtons.TextVisible = false;
		m_DeleteConfirmationPrompt.Visible = false;
		LoadProfileButtons();
		
		UpdateSignedInUser();
	}
	
	/// <summary>
	/// Reads the stored sign-in; a positive user ID shows the name in yellow, while zero or less
	/// shows the not-signed-in text in red.
	/// </summary>
	void UpdateSignedInUser()
	{
		int userID = 0;
		string userName = string.Empty;
	
		GetUserIDs(out userID, out userName);
		
		SharedCode.LeaderBoardStats.Initialize();
		
		m_userID = userID;
		m_userName = userName;
		if (userID>0)
		{
			m_LBStatusText.text = "Signed in as " + userName;
			m_LBStatusText.renderer.material.color = Color.yellow;
		}
		else
		{
			m_LBStatusText.text = "Not signed in to Leaderboard";
			m_LBStatusText.renderer.material.color = Color.red;
		}
	}

	
	/// <summary>
	/// Call this whenever the profile, game type or difficulty changes, or after records or awards
	/// are written, since neither cache is keyed by screen name.
	/// </summary>
	public static void ClearCachedValues()
	{
		mCachedRecords.Clear();
		mCachedAwards.Clear();
	}
	
	/// <summary>
	/// Only Yes deletes anything; every caption clears the pending name, hides the prompt and shows
	/// the profile buttons again.
	/// </summary>
	void m_DeleteConfirmationPrompt_ButtonClicked (object sender, string caption)
	{
		switch (caption)
		{
			case "Yes":
				if (m_ProfileToDelete != string.Empty)
				{
					XmlNode Profile = FindProfileNode(m_ProfileToDelete);
					
					if (Profile != null)
					{
						// Removes only the first PlayerProfile whose ScreenName matches exactly.
						mProfilesXML.DocumentElement.RemoveChild(Profile);
					}
					
					// Buttons are rebuilt before saving, so any nameless profiles
					// LoadProfileButtons drops from the document are saved away too.
					LoadProfileButtons();
				
					SaveProfiles();
				}
				break;
		}
		m_ProfileToDelete = string.Empty;
		m_DeleteConfirmationPrompt.Visible = false;
		ToggleProfileButtons(true);
	}
	
	/// <summary>
	/// Empty captions are ignored; otherwise the name waits for the confirmation prompt's answer.
	/// </summary>
	void m_DeleteProfileButtons_ButtonClicked (object sender, string caption)
	{
		if (caption != string.Empty)
		{
			ToggleProfileButtons(false);
			m_ProfileToDelete = caption;
			m_DeleteConfirmationPrompt.Visible = true;
		}
	}
	
	/// <summary>
	/// Any caption besides New Profile and Back is a profile name; empty slots show "New Profile",
	/// which is why that name is refused at creation.
	/// </summary>
	void m_ProfileMenuButtons_ButtonClicked (object sender, string caption)
	{
		switch (caption)
		{
			case "New Profile":
				m_TextInputBox.Show();
				ToggleProfileButtons(false);
				break;
			case "Back":
				Application.LoadLevel("Splash");
				break;
			default:
				mCurrentProfile = caption;
				Application.LoadLevel("GameType");
				break;
		}
	}
	
	
	/// <summary>
	/// Loads the buttons only if no load has finished yet and both menus report at least one
	/// button.
	/// </summary>
	void InitializeProfileButtons()
	{
		if (m_ButtonsInitialized == false
			&& m_ProfileMenuButtons != null && m_ProfileMenuButtons.ButtonsLength>0
			&& m_DeleteProfileButtons != null && m_DeleteProfileButtons.ButtonsLength>0)
		{
			
			LoadProfileButtons();
		}
	}

	/// <summary>
	/// Each of the first three slots starts as "New Profile", then profiles with a non-empty
	/// ScreenName fill slots in document order. Each slot holding a profile gets a delete button
	/// with the same caption; "New Profile" slots have theirs hidden. Nameless profiles are removed
	/// after the scan, not during it, so the ChildNodes loop is not disturbed. Example: profiles A,
	/// blank, B give slots A, B, New Profile and delete buttons A, B, hidden.
	/// </summary>
	void LoadProfileButtons()
	{
		LoadProfiles();
		List<XmlNode> toRemove = new List<XmlNode>();
		int n;
		for (n=0;n<3;n++)
		{
			m_ProfileMenuButtons.SetButtonCaption(n, "New Profile");
		}

		n=0;
		foreach (XmlNode profile in mProfilesXML.DocumentElement.ChildNodes)
		{
			if (string.IsNullOrEmpty(profile.Attributes["ScreenName"].InnerText))
			{
				toRemove.Add(profile);
				continue;
			}
			
			// Profiles beyond the menu's button count stay in the document but get no button.
			if (n<m_ProfileMenuButtons.ButtonsLength)
			{
				m_ProfileMenuButtons.SetButtonCaption(n, profile.Attributes["ScreenName"].InnerText);
			}
			
			n++;
		}

		for (int i = 0; i < 3; i++)
		{
			if (m_ProfileMenuButtons.GetButtonCaption(i) == "New Profile")
			{
				m_DeleteProfileButtons.ToggleButton(i, false);
			}
			else
			{
				m_DeleteProfileButtons.ToggleButton(i, true);
				m_DeleteProfileButtons.SetButtonCaption(i, m_ProfileMenuButtons.GetButtonCaption(i));
			}
		}
		
		while (toRemove.Count>0)
		{
			mProfilesXML.DocumentElement.RemoveChild(toRemove[0]);
			toRemove.RemoveAt(0);
		}

		// Caption text on the delete buttons is hidden again after the captions are set.
		m_DeleteProfileButtons.TextVisible = false;
		m_ButtonsInitialized = true;
	}
	
	// Update is called once per frame
	void Update () {
		InitializeProfileButtons();
	}
	
	/// <summary>
	/// Cancel restores the buttons. A non-empty name is refused if it equals "new profile" in any
	/// case, contains an angle bracket, or already exists; the reason shows in the box's caption
	/// and the box stays open. Empty text does nothing.
	/// </summary>
	void m_TextInputBox_InputComplete (object sender, string caption)
	{
		if (caption == "Cancel")
		{
			ToggleProfileButtons(true);
			LoadProfileButtons();
			m_TextInputBox.Hide();
		}
		else if (!string.IsNullOrEmpty(m_TextInputBox.Text))
		{
			if (m_TextInputBox.Text.ToLower() == "new profile" 
				|| m_TextInputBox.Text.Contains("<")
				|| m_TextInputBox.Text.Contains(">"))
			{
				m_TextInputBox.Caption = "Invalid Name.  Enter a Different Name.";
			}
			else if (!CreateNewProfile(m_TextInputBox.Text))
			{
				m_TextInputBox.Caption = "Profile Exists.  Enter a Different Name.";
			}
			else
			{
				ToggleProfileButtons(true);
				LoadProfileButtons();
				m_TextInputBox.Hide();
			}
		}
	}
	
	/// <summary>
	/// Both menus are shown or hidden together; delete captions stay hidden either way.
	/// </summary>
	void ToggleProfileButtons(bool enabled)
	{
		m_ProfileMenuButtons.Visible = enabled;
		m_DeleteProfileButtons.Visible = enabled;
		m_DeleteProfileButtons.TextVisible = false;
	}

	public static void LoadProfiles()
	{
		LoadProfiles(false);
	}
	
	/// <summary>
	/// The stored string is read only on first use or when forced; otherwise the in-memory
	/// document, unsaved edits included, is kept, and a forced read throws those edits away. An
	/// empty stored value gives an empty Profiles root, and malformed XML makes LoadXml throw.
	/// </summary>
	public static void LoadProfiles(bool ForceDiskRead)
	{
		if (ForceDiskRead || mProfilesXML == null) //Exisitence of mProfilesXML is redundant to restart ForceDiskRead, but doesn't hurt
		{
			mProfilesXML = new XmlDocument();
			
			string profiles = PlayerPrefs.GetString("PlayerProfiles");
			
			if (!string.IsNullOrEmpty(profiles))
			{
				mProfilesXML.LoadXml(profiles);
			}
			else
			{
				mProfilesXML.LoadXml("<Profiles></Profiles>");
			}
		}
	}
	
	/// <summary>
	/// Returns false for an empty name or an existing profile, so callers use it to make sure a
	/// profile exists before reading; only a real creation writes to PlayerPrefs.
	/// </summary>
	public static bool CreateNewProfile(string screenName)
	{
		if (string.IsNullOrEmpty(screenName))
			return false;
		
		if (mProfilesXML == null)
			LoadProfiles();
		
		if (GetProfile(screenName) != null)
			return false;
		
		XmlNode newProfile = mProfilesXML.CreateElement("PlayerProfile");
		// Names are matched later in FindProfileNode by exact, case-sensitive comparison of this
		// attribute.
		newProfile.Attributes.Append(mProfilesXML.CreateAttribute("ScreenName"));
		newProfile.Attributes["ScreenName"].InnerText = screenName;
		mProfilesXML.DocumentElement.AppendChild(newProfile);
		
		SaveProfiles();
		
		return true;
	}

	/// <summary>
	/// Each call parses a fresh document, using an empty LBInfo element when nothing is stored;
	/// edits to the returned node persist only when its OwnerDocument is written back.
	/// </summary>
	public static XmlNode GetLeaderboardPlayerPrefs()
	{
		string lbpref = PlayerPrefs.GetString(LeaderboardSignInKey);
		if (string.IsNullOrEmpty(lbpref))
			lbpref = "<LBInfo/>";
		
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(lbpref);
		return doc.DocumentElement;
	}
	
	/// <summary>
	/// Call this function to toggle the signed in user.
	/// </summary>
	/// <param name="userID">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="userName">
	/// A <see cref="System.String"/>
	/// </param>
	public static void SignInUserID(int userID, string userName)
	{
		XmlNode lbPrefs = GetLeaderboardPlayerPrefs();
		if (lbPrefs != null)
		{
			SharedCode.SetAttributeValue(lbPrefs, "UserID", userID.ToString(), SharedCode.SetAttributeCondition.None);
			SharedCode.SetAttributeValue(lbPrefs, "UserName", userName, SharedCode.SetAttributeCondition.None);
			
			// The whole owning document is serialized, not just the edited element.
			PlayerPrefs.SetString(LeaderboardSignInKey, lbPrefs.OwnerDocument.OuterXml);
		}
		
		// The live stats object gets the new ID at once, without another read of PlayerPrefs.
		SharedCode.LeaderBoardStats.UserID = userID;
	}
	
	
	/// <summary>
	/// Call this function to set no logged in user.
	/// </summary>
	public static void SignOutUser()
	{
		XmlNode lbPrefs = GetLeaderboardPlayerPrefs();
		if (lbPrefs != null)
		{
			SharedCode.SetAttributeValue(lbPrefs, "UserID", "0", SharedCode.SetAttributeCondition.None_AllowBlank);
			SharedCode.SetAttributeValue(lbPrefs, "UserName", string.Empty, SharedCode.SetAttributeCondition.None_AllowBlank);
			
			PlayerPrefs.SetString(LeaderboardSignInKey, lbPrefs.OwnerDocument.OuterXml);
		}
		
		SharedCode.LeaderBoardStats.UserID = 0;
	}
	
	/// <summary>
	/// Returns the logged in user name and id.
	/// </summary>
	/// <param name="userID">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="userName">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public static bool GetUserIDs(out int userID, out string userName)
	{
		// Outputs default to 0 and empty; the result is true only for a positive stored UserID,
		// though the name is returned whatever the ID.
		userID = 0;
		userName = string.Empty;
		
		XmlNode lbPrefs = GetLeaderboardPlayerPrefs();
		if (lbPrefs != null)
		{
			userID = SharedCode.GetAttributeValue_Int(lbPrefs, "UserID");
			userName = SharedCode.GetAttributeValue(lbPrefs, "UserName");
		
			return userID>0;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the logged in user ID, or 0 if no user is logged in.
	/// </summary>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public static int GetUserID()
	{
		XmlNode lbPrefs = GetLeaderboardPlayerPrefs();
		if (lbPrefs != null)
		{
			return SharedCode.GetAttributeValue_Int(lbPrefs, "UserID");
		}
		
		return 0;
	}
	
	/// <summary>
	/// Returns the logged in user name.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public static string GetUserName()
	{
		XmlNode lbPrefs = GetLeaderboardPlayerPrefs();
		
		if (lbPrefs != null)
		{
			return SharedCode.GetAttributeValue(lbPrefs, "UserName");
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Writes the whole shared document back under PlayerProfiles; it does nothing if the document
	/// was never loaded.
	/// </summary>
	public static void SaveProfiles()
	{
		if (mProfilesXML != null)
		{
			PlayerPrefs.SetString("PlayerProfiles", mProfilesXML.OuterXml);
		}
	}

	/// <summary>
	/// Scans the root's children, skipping non-elements and other element names, and returns the
	/// first exact ScreenName match or null. The document must already be loaded; the public
	/// callers load it first.
	/// </summary>
	private static XmlNode FindProfileNode(string screenName)
	{
		foreach (XmlNode child in mProfilesXML.DocumentElement.ChildNodes)
		{
			if (child.NodeType != XmlNodeType.Element || child.Name != "PlayerProfile")
				continue;
			
			XmlAttribute nameAttribute = child.Attributes["ScreenName"];
			if (nameAttribute != null && nameAttribute.Value == screenName)
				return child;
		}
		
		return null;
	}

	public static XmlNode GetProfile(string screenName)
	{
		if (string.IsNullOrEmpty(screenName))
			return null;
		
		if (mProfilesXML == null)
			LoadProfiles();
			
		return FindProfileNode(screenName);
	}
	
	/// <summary>
	/// Returns true for any non-empty name, even when no profile matches; the profile must already
	/// exist for GetSubNode, which callers ensure by calling CreateNewProfile first.
	/// </summary>
	public static bool GetRecords(string screenName, out XmlNode xmlRecords)
	{
		xmlRecords = null;
		
		if (string.IsNullOrEmpty(screenName))
			return false;
			
		if (mProfilesXML == null)
			LoadProfiles();
		
		// Example: Elimination on Hard reads Elimination_Hard/Records under the profile; Classic
		// on Hard reads Hard/Records.
		xmlRecords = GetSubNode(FindProfileNode(screenName), ProfileSubPath + "/Records");
		
		return true;
	}
	
	public static XmlNode GetAwards(string screenName)
	{
		if (string.IsNullOrEmpty(screenName))
			return null;
		
		if (mProfilesXML == null)
			LoadProfiles();
		
		return GetSubNode(FindProfileNode(screenName), ProfileSubPath + "/Awards");
	}

	/// <summary>
	/// GameSettings is shared across game types and difficulties and is created if missing; an
	/// empty name returns null rather than strDefault.
	/// </summary>
	public static string GetProfileSetting(string screenName, string settingName, string strDefault)
	{
		if (string.IsNullOrEmpty(screenName))
			return null;
			
		if (mProfilesXML == null)
			LoadProfiles();
		
		XmlNode node = GetSubNode(FindProfileNode(screenName), "GameSettings");
		return GetAttributeValue(ref node, settingName, strDefault);
	}

	/// <summary>
	/// Changes only the in-memory document; SaveProfiles persists it, and the named profile must
	/// already exist.
	/// </summary>
	public static void SetProfileSetting(string screenName, string settingName, string settingValue)
	{
		if (mProfilesXML == null)
			LoadProfiles();
		
		XmlNode node = GetSubNode(FindProfileNode(screenName), "GameSettings");
		SetAttributeValue(ref node, settingName, settingValue);
	}
	
	/// <summary>
	/// Walks childPath one segment at a time, appending an empty element for each missing segment,
	/// so reading also builds structure. Empty segments from leading, trailing or doubled slashes
	/// are skipped. Each segment is used as an XPath step, so it must be a valid element name.
	/// Example: "Hard/Records" on a bare profile appends Hard, then Records inside it, and returns
	/// Records.
	/// </summary>
	public static XmlNode GetSubNode(XmlNode parent, string childPath)
	{
		XmlNode existingChild = null;
		string[] parts = childPath.Split('/');
		
		foreach (string s in parts)
		{
			if (s != string.Empty)
			{
				existingChild = parent.SelectSingleNode(s);
				if (existingChild == null)
				{
					parent.AppendChild(parent.OwnerDocument.CreateElement(s));
				}
				// Selecting again after the append leaves parent on the node that was just found
				// or created.
				parent = parent.SelectSingleNode(s);
			}
		}
		
		return parent;
	}
	
	/// <summary>
	/// Classic data sits directly under the difficulty name, such as Normal; other types add a
	/// prefix, such as Elimination_Normal.
	/// </summary>
	static string ProfileSubPath
	{
		get
		{
			switch (mGameType)
			{
				case GameType.Classic:
					return mDifficulty.ToString();
				default:
					return mGameType.ToString() + "_" + mDifficulty.ToString();
			}
		}
	}
	
	public static string GetRecordsValue(Globals.CardPosition position, ProfileFields field)
	{
		string screenName = IconFrame.GetScreenName (position);
		
		// Position lookups always bypass the cache, since it is keyed by field alone and different
		// positions map to different players.
		return GetRecordsValue(screenName, field, true);
	}
	
	public static string GetRecordsValue(string screenName, ProfileFields field)
	{
		return GetRecordsValue(screenName, field, false);
	}

	/// <summary>
	/// The first cached read of a field stores its value, and later cached reads return it for any
	/// screen name until ClearCachedValues. Reading first makes sure the profile and its records
	/// path exist; a missing attribute reads as "0".
	/// </summary>
	public static string GetRecordsValue(string screenName, ProfileFields field, bool bypassCaching)
	{
		if (bypassCaching == false)
		{
			string value = string.Empty;
			
			if (mCachedRecords.TryGetValue(field, out value))
			{
				return value;
			}
		}
		
		CreateNewProfile(screenName);
		XmlNode records;
		
		// Reached only for an empty name, and that "0" is never cached.
		if (!GetRecords(screenName, out records))
			return "0";
		
		string retVal = GetAttributeValue(ref records, field.ToString(), "0");
		
		if (bypassCaching == false)
		{
			// Add cannot meet a duplicate key here, because it runs only after TryGetValue has
			// missed.
			mCachedRecords.Add(field, retVal);
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Returns the text of the first attribute with this exact name, or strDefault; node must not
	/// be null.
	/// </summary>
	public static string GetAttributeValue(ref XmlNode node, string attributeName, string strDefault)
	{
		for (int i=0; i<node.Attributes.Count; i++)
		{
			if (node.Attributes[i].Name == attributeName)
			{
				return node.Attributes[i].InnerText;
			}
		}
		
		return strDefault;
	}
	
	/// <summary>
	/// Overwrites the first attribute with this name, or appends a new one; changes stay in memory
	/// until SaveProfiles.
	/// </summary>
	public static void SetAttributeValue(ref XmlNode node, string attributeName, string value)
	{
		for (int i=0; i<node.Attributes.Count; i++)
		{
			if (node.Attributes[i].Name == attributeName)
			{
				node.Attributes[i].InnerText = value;
				return;
			}
		}
		
		node.Attributes.Append(node.OwnerDocument.CreateAttribute(attributeName));
		node.Attributes[attributeName].InnerText = value;
	}

	
	/// <summary>
	/// Only the bottom player's stats are recorded. Largest_Two_Chain and Fours_In_A_Row keep the
	/// highest value and Fastest_LastCard keeps the lowest, with 0 meaning unset; every other field
	/// adds and truncates to an int. Example: Matches_Won at 99 plus 1 writes 100 and grants
	/// Avid_Gamer. The cache and PlayerPrefs are not updated here.
	/// </summary>
	public static void IncrementRecordsValue(Globals.CardPosition position, ProfileFields field, float amountToAdd)
	{
		if (position != Globals.CardPosition.Player_Bottom)
			return;
		
		string screenName = IconFrame.GetScreenName (Globals.CardPosition.Player_Bottom);
			
		CreateNewProfile(screenName);
		XmlNode records;
		
		if (GetRecords(screenName, out records))
		{
			if (records != null)
			{
				// Parsed as float so that fractional Fastest_LastCard times round-trip; counters
				// are written back as truncated ints.
				float currVal = float.Parse(GetAttributeValue(ref records, field.ToString(), "0"));
				
				switch (field)
				{
					case ProfileFields.Largest_Two_Chain:
						if (amountToAdd > currVal)
							SetAttributeValue(ref records, field.ToString(), ((int)amountToAdd).ToString());
						break;
					case ProfileFields.Fours_In_A_Row:
						if (amountToAdd > currVal)
							SetAttributeValue(ref records, field.ToString(), ((int)amountToAdd).ToString());
						break;
					case ProfileFields.Fastest_LastCard:
						if (currVal == 0 || amountToAdd < currVal)
							SetAttributeValue(ref records, field.ToString(), amountToAdd.ToString());
						
						// LastCardDialog.mPlayersBestSpeed follows the same rule, with 0 meaning
						// no time yet.
						if (LastCardDialog.mPlayersBestSpeed == 0 || amountToAdd < LastCardDialog.mPlayersBestSpeed)
							LastCardDialog.mPlayersBestSpeed = amountToAdd;
						break;
					default:
						SetAttributeValue(ref records, field.ToString(), ((int)(amountToAdd + currVal)).ToString());
						
						if (field == ProfileFields.Matches_Won && (int)(amountToAdd + currVal) >= 100)
						{
							SetAwardsCompleted(Globals.CardPosition.Player_Bottom, Awards.Avid_Gamer);
						}
						if (field == ProfileFields.Matches_Won && (int)(amountToAdd + currVal) >= 1000)
						{
							SetAwardsCompleted(Globals.CardPosition.Player_Bottom, Awards.Dedicated);
						}
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Only the first award is queued for display, since a stored true blocks repeats. bool.Parse
	/// throws on stored text other than true or false, and mCachedAwards is left unchanged.
	/// </summary>
	public static void SetAwardsCompleted(Globals.CardPosition position, Awards award)
	{
		if (position != Globals.CardPosition.Player_Bottom)
			return;
			
		string screenName = IconFrame.GetScreenName (position);
		
		CreateNewProfile(screenName);
		XmlNode awards = GetAwards(screenName);
		
		if (awards != null && bool.Parse(GetAttributeValue(ref awards, award.ToString(), "false")) == false)
		{
			SetAttributeValue(ref awards, award.ToString(), "true");
			
			//Trigger Award
			AwardsBox.mAwardsBox.QueueAward(award);
		}
		
	}
	
	public static bool GetAwardCompleted(string screenName, Awards award)
	{
		return GetAwardCompleted(screenName, award, false);
	}
	
	public static bool GetAwardCompleted(string screenName, Awards award, bool bypassCaching)
	{
		
		if (bypassCaching == false)
		{
			bool value = false;
			if (mCachedAwards.TryGetValue(award, out value))
			{
				return value;
			}
		}
		
		CreateNewProfile(screenName);
		XmlNode awards = GetAwards(screenName);
		
		if (awards == null)
			return false;
			
		// Counts as won only when the stored text is exactly lowercase "true".
		string retVal = GetAttributeValue(ref awards, award.ToString(), "false");
		
		if (bypassCaching == false)
		{
			mCachedAwards.Add (award, retVal == "true");
		}

		return retVal == "true";
	}
	
	/// <summary>
	/// Returns the number of awards that the specififed profile has won.
	/// </summary>
	/// <param name="screenName">A profile box screen name</param>
	public static int CountAwardsCompleted(string screenName)
	{
		int retVal = 0;
		
		CreateNewProfile(screenName);
		XmlNode awards = GetAwards(screenName);
		
		if (awards == null)
			return retVal;
		
		// Example: Classic can count at most 15 awards, Elimination at most 22; the caches are
		// bypassed.
		for (int n=0;n<=(int)MaxAward;n++)
		{
			if (bool.Parse(GetAttributeValue(ref awards, ((ProfileScreen.Awards)n).ToString(), "false")))
			{
				retVal++;
			}
		}
		
		return retVal;
	}
	
	public static string GetProfileFieldDescription(ProfileFields field)
	{
		switch (field)
		{
			case ProfileFields.Matches_Played:
			case ProfileFields.Rounds_Played:
			case ProfileFields.Matches_Won:
			case ProfileFields.Rounds_Won:
			case ProfileFields.Last_Cards_Played:
			case ProfileFields.Last_Cards_Won:
			case ProfileFields.Jokers_Played:
			case ProfileFields.Aces_Played:
			case ProfileFields.Jacks_Played:
			case ProfileFields.Sevens_Played:
			case ProfileFields.Fours_Played:
			case ProfileFields.Twos_Played:
				// Example: Matches_Played becomes "Matches Played"; Cards_Dealt and Cards_Played
				// are not listed here and fall through to "Undefined".
				return field.ToString().Replace("_", " ");
			case ProfileFields.Fastest_LastCard:
				return "Fastest Last Card Call (Seconds)";
			case ProfileFields.Fours_In_A_Row:
				return "Highest chain of Four's played";
			case ProfileFields.Largest_Two_Chain:
				return "Highest chain of Two's started";
			default:
				return "Undefined";
		}
	}
	
	public static string GetAwardsCaption(Awards award)
	{
		// Example: Salt_In_The_Wound becomes "Salt In The Wound".
		return award.ToString().Replace("_", " ");
	}
	
	public static string GetAwardsDescription(Awards award)
	{
		switch (award)
		{
			case Awards.Avid_Gamer:
				return "Win 100 matches";
			case Awards.Dedicated:
				return "Win 1,000 matches";
			case Awards.Dominator:
				return "Complete a match without losing a round";
			case Awards.What_Goes_Around:
				return "Play the last two in a chain of two's that Nuke's the player who started the chain";
			case Awards.Two_Timer:
				return "Play twice in a single chain of two's";
			case Awards.Drawless_Match:
				return "Win a match without drawing a single card";
			case Awards.Drawless_Round:
				return "Win a round without drawing a single card";
			case Awards.Easy_Out:
				return "Win a round in a single turn by playing a combination including one or more Fours";
			case Awards.Parting_Gift:
				return "Win a round by playing a Two as your very last card";
			case Awards.Salt_In_The_Wound:
				return "Win a round by playing a Joker as your very last card";
			case Awards.Smooth_Move:
				return "Win a round in a single turn by playing a combination including one or more Fours and ending with a Joker";
			case Awards.Ruthless:
				return "Nuke every player at the table at least once in a single round using Two's and Joker's";
			case Awards.Speed_Dialer:
				return "Win a match without losing a single last card call";
			case Awards.Button_Pusher:
				return "Win a round without losing a single last card call";
			case Awards.Two_Impossible:
				return "Partake in a chain where all 8 Two's in the deck are played in a single chain";
			
			// Awards from here on come after Two_Impossible, so Classic counts leave them out.
			case Awards.Classic_Style:
				return "Win an Elimination round by emptying your hand";
			case Awards.From_The_Grave:
				return "Call last card on a player while already eliminated";
			case Awards.Eliminator:
				return "Eliminate all players in a round";
			case Awards.Master_Eliminator:
				return "Eliminate all players in every round in a match";
			case Awards.Triple_Kill:
				return "Eliminate all players in a round in 3 or less turns";
			case Awards.Twos_For_Everyone:
				return "Eliminate all players in a round using only Twos";
			case Awards.Jokers_For_Everyone:
				return "Eliminate all players in a round using only Jokers";
			default:
				return "Undefined";
		}
	}

}
