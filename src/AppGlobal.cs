using UnityEngine;
using static SharedCode;

public class AppGlobal : MonoBehaviour {
	const string ppInstallID	= "Install";	
	public static AppGlobal mSelf;
	public static Vector2 mCenterScreen;
	public static Vector2 mScale;
	static bool mScaleSet = false;
	public static string mVersion = "1.6.5";			// major.minor.revision - major is for significant releases, minor for revisions/features and revision for bug fixes	
	public static string mMaxVersion = "0";
	
	public WebInterface m_WebInterfacePrefab;
	
	public static bool mIsPaidVersion;
	
	// Use this for initialization
	void Awake () 
	{
		mSelf = this;
		if ((WebInterface.mSelf == null) && (m_WebInterfacePrefab != null))
		{
			Instantiate (m_WebInterfacePrefab);	
		}
	}
	
	void Start ()
	{
		InitScale ();
		InitInstallID ();
	}

	static void InitScale ()
	{
		// The scale maps an 800 by 480 design layout onto the real screen; a 1600 by 960 screen
		// gives a scale of 2 on both axes.
		mCenterScreen = new Vector2 (Screen.width/2, Screen.height/2);
		mScale = new Vector2 (Screen.width/800.0f, Screen.height/480.0f);
		mScaleSet = true;		
	}
	
	/// <summary>
	/// Scales around the screen centre; it works before Start because it sets up the scale when
	/// none is set yet.
	/// </summary>
	public static void AdjustGUI ()
	{
		if (mScaleSet == false)
		{
			InitScale ();	
		}
		GUIUtility.ScaleAroundPivot (mScale, mCenterScreen);
	}
	
	void OnApplicationQuit ()
	{
		if (LeaderBoardStats.WaitingToUpload)
		{
			LeaderBoardStats.SaveToDisk ();
		}
	}
	
	private static int mInstallID = 0;	// holds the server supplied install id for this game for this device

	/// <summary>
	/// used to initialize the installID if stored value is 0
	/// </summary>
	public static void InitInstallID ()
	{
		// Needs WebInterface.mSelf to exist, which Awake creates from the prefab when none is
		// present.
		if (InstallID <= 0)
		{
			WebInterface.mSelf.StartCreateInstallID ();
		}
	}
	
	/// <summary>
	/// A value of zero or less counts as unset: the getter reloads from PlayerPrefs, and the setter
	/// only stores positive IDs.
	/// </summary>
	public static int InstallID
	{
		get 
		{
			if (mInstallID <= 0)
			{
				mInstallID = PlayerPrefs.GetInt (ppInstallID, 0);
			}
			return mInstallID;
		}
		set
		{
			mInstallID = value;
			if (mInstallID > 0)
			{
				PlayerPrefs.SetInt (ppInstallID, mInstallID);
			}
		}
	}
}
