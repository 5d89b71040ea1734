/*
 * Sends form posts to one server endpoint and hands back the replies. Each request coroutine fills
 * a WWWForm with an act field, usually adds device and app fields through AppendStandardParams,
 * waits on a WWW, then raises an event or writes a global. Awake stores the instance in a static
 * field and keeps its GameObject alive across scene loads, so callers can reach the Start methods
 * through mSelf.
 */
using UnityEngine;
using System.Collections;

public class WebInterface : MonoBehaviour 
{
	public static WebInterface mSelf = null;
	
	void Awake()
	{
		mSelf = this;
		DontDestroyOnLoad(mSelf.gameObject);
	}

	/// <summary>
	/// Builds the hash key from the long time string, the device model and the game ID, and sends
	/// that same time string as the timestamp field.
	/// </summary>
	public static void AppendStandardParams(ref WWWForm frm)
	{
		string ts = System.DateTime.Now.ToLongTimeString();
		AppendStandardParams(ref frm, ts + "-" + SystemInfo.deviceModel + "-" + SharedCode.mGameID  , ts);
	}
	private void AppendStandardParams(ref WWWForm frm, string hashKey)
	{
		AppendStandardParams(ref frm, hashKey, System.DateTime.Now.ToLongTimeString());
	}
	/// <summary>
	/// Device strings are URL-escaped before they are added, while gid and installid go in
	/// unescaped.
	/// </summary>
	public static void AppendStandardParams(ref WWWForm frm, string hashKey, string timestamp)
	{
		frm.AddField("did", WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier));
		frm.AddField("gid", SharedCode.mGameID);
		frm.AddField("dm", WWW.EscapeURL(SystemInfo.deviceModel));
		frm.AddField("os", WWW.EscapeURL(SystemInfo.operatingSystem));
		frm.AddField("pf", WWW.EscapeURL(Application.platform.ToString()));
		frm.AddField("ver", WWW.EscapeURL(AppGlobal.mVersion));
		frm.AddField("bm", "Android");
		frm.AddField("installid", AppGlobal.InstallID.ToString());
		frm.AddField("timestamp", timestamp);
		frm.AddField("newhash", WWW.EscapeURL(SharedCode.CreateSerial(hashKey)));		
	}
	
	//----------------------------
	//       Version Stuff
	//----------------------------
	
	public void StartDownloadAppVersion()
	{
		StartCoroutine(DownloadAppVersion());
	}
	/// <summary>
	/// Sends only the act field, without the standard parameters; a non-empty reply is unescaped
	/// and stored as the highest known version.
	/// </summary>
	private IEnumerator DownloadAppVersion()
	{
		WWWForm frm = new WWWForm();
		frm.AddField("act", "GetAppVersion");

		WWW w = new WWW(SharedCode.TELLEREN_Data, frm);
		yield return w;
		if(w.isDone && !string.IsNullOrEmpty(w.text))
		{
			AppGlobal.mMaxVersion = WWW.UnEscapeURL(w.text);
		}
	}
	
	//-----------------------------
	//  LeaderboardScores Stuff 
	//-----------------------------
	public delegate void UploadStatsComplete_EventHandler(string response);
	public event UploadStatsComplete_EventHandler UploadLeaderboardScoresComplete;
	/// <summary>
	/// Does nothing unless a positive user ID is stored.
	/// </summary>
	public void StartUploadLeaderboardScores()
	{
		if(SharedCode.LeaderBoardStats.UserID > 0)
		{
			StartCoroutine(UploadLeaderboardScoresData(SharedCode.LeaderBoardStats.UserID,  SharedCode.LeaderBoardStats.Data));
		}
	}
	private IEnumerator UploadLeaderboardScoresData(int userID, string data)
	{
		WWWForm frm = new WWWForm();
		frm.AddField("act", "US");

		frm.AddField("uid", userID);
		frm.AddField("data", data);
		AppendStandardParams(ref frm);

		WWW w = new WWW(SharedCode.TELLEREN_Data, frm);
		yield return w;
		// Listeners get the raw reply before it is parsed below.
		if(UploadLeaderboardScoresComplete != null)
		{
			UploadLeaderboardScoresComplete(w.text);
		}
		// If the reply parses as true, the local stats are cleared and their file deleted;
		// otherwise they are saved to disk so they are kept. The saving message fades out in both
		// cases.
		if(SharedCode.ParseBool(w.text))
		{	
			SharedCode.LeaderBoardStats.ResetAndDeleteFile();	
		}
		else //Upload Failed
		{
			SharedCode.LeaderBoardStats.SaveToDisk();
		}
		
		SavingMessage.mSelf.BeginFadeOut();
	}
	
	
	public delegate void OnDownloadLeaderBoardComplete_EventHandler(string response);
	public event OnDownloadLeaderBoardComplete_EventHandler OnDownloadLeaderBoard;
	public void StartDownloadLeaderBoard(int userAccountID)
	{
		StartCoroutine(DownloadLeaderBoard(userAccountID));
	}
	private IEnumerator DownloadLeaderBoard(int userAccountID)
	{
		WWWForm frm = new WWWForm();
		frm.AddField("act", "GetLB");
		frm.AddField("uid", userAccountID);
		AppendStandardParams(ref frm);

		WWW w = new WWW(SharedCode.TELLEREN_Data, frm);
		yield return w;
		if(OnDownloadLeaderBoard != null)
		{
			OnDownloadLeaderBoard(w.text);
		}
	}

	public void StartCreateInstallID()
	{
		StartCoroutine(CreateInstallID());
	}
	/// <summary>
	/// An empty reply leaves the current install ID unchanged.
	/// </summary>
	private IEnumerator CreateInstallID()
	{
		WWWForm frm = new WWWForm();
		frm.AddField("act", "CreateInstallID");
		AppendStandardParams(ref frm);

		WWW w = new WWW(SharedCode.TELLEREN_Data, frm);
		yield return w;
		if(!string.IsNullOrEmpty(w.text))
		{
			AppGlobal.InstallID = SharedCode.ParseInt(w.text);
		}
	}
	
	
	//---------------------
	// RegisterMemberDevice
	//---------------------
	public event OnRegisterDeviceComplete_EventHandler OnRegisterDeviceComplete;
	public delegate void OnRegisterDeviceComplete_EventHandler(string response);
	/// <summary>
	/// The result arrives through OnRegisterDeviceComplete.
	/// </summary>
	public void StartRegisterMemberDevice(string userName)
	{
		StartCoroutine(RegisterMemberDevice(userName));
	}
	/// <summary>
	/// The raw reply, such as &lt;Member UserID="7" UserName="Alice" /&gt;, goes to listeners
	/// unparsed; it is empty when the request failed.
	/// </summary>
	private IEnumerator RegisterMemberDevice(string userName)
	{
		WWWForm frm = new WWWForm();
		frm.AddField("act", "RegisterMemberDevice");
		frm.AddField("uname", userName);
		AppendStandardParams(ref frm);

		WWW w = new WWW(SharedCode.TELLEREN_Data, frm);
		yield return w;
		if(OnRegisterDeviceComplete != null)
		{
			OnRegisterDeviceComplete(w.text);
		}
	}

	//---------------------
	// MemberDevices
	//---------------------
	public event GetMemberDevicesComplete_EventHandler OnGetMemberDevicesComplete;
	public delegate void GetMemberDevicesComplete_EventHandler(string response);
	//---------------------
	// CheckMemberDeviceID
	//---------------------
	public event OnCheckMemberDeviceIDComplete_EventHandler OnCheckMemberDeviceIDComplete;
	/// <summary>
	/// Unlike the other handlers, this one receives an integer ID rather than the raw reply text.
	/// </summary>
	public delegate void OnCheckMemberDeviceIDComplete_EventHandler(int memberDeviceID);

}
