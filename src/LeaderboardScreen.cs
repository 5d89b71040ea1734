using UnityEngine;
using System.Xml;

/// <summary>
/// Downloads the leaderboard when the scene starts and lists its first ten rows, one column per
/// field.
/// </summary>
public class LeaderboardScreen : MonoBehaviour
{
	const int MaxRows = 10;

	public TextMesh m_Status;
	public TextMesh m_Ranks;
	public TextMesh m_Names;
	public TextMesh m_MatchesWon;
	public TextMesh m_Points;
	public MainMenuButton m_Back;

	void Start()
	{
		m_Back.ButtonClicked += new MainMenuButton.ButtonClicked_EventHandler(m_Back_ButtonClicked);

		m_Status.text = "Loading...";
		m_Ranks.text = string.Empty;
		m_Names.text = string.Empty;
		m_MatchesWon.text = string.Empty;
		m_Points.text = string.Empty;

		WebInterface.mSelf.OnDownloadLeaderBoard += new WebInterface.OnDownloadLeaderBoardComplete_EventHandler(WebInterface_OnDownloadLeaderBoard);
		WebInterface.mSelf.StartDownloadLeaderBoard(ProfileScreen.GetUserID());
	}

	/// <summary>
	/// WebInterface outlives this scene, so its event must not keep this screen.
	/// </summary>
	void OnDestroy()
	{
		WebInterface.mSelf.OnDownloadLeaderBoard -= new WebInterface.OnDownloadLeaderBoardComplete_EventHandler(WebInterface_OnDownloadLeaderBoard);
	}

	void m_Back_ButtonClicked(object sender, string caption)
	{
		Application.LoadLevel("Splash");
	}

	/// <summary>
	/// The reply reads &lt;Leaderboard&gt;&lt;Row Rank="1" UserID="7" UserName="Alice" MatchesWon="3"
	/// Points="120" /&gt;...&lt;/Leaderboard&gt;; it is empty when the server could not be reached.
	/// </summary>
	void WebInterface_OnDownloadLeaderBoard(string response)
	{
		XmlDocument doc = new XmlDocument();
		try
		{
			doc.LoadXml(response);
		}
		catch (XmlException)
		{
			// An empty reply, from a request that failed, does not parse either.
			m_Status.text = "Could not reach the leaderboard server";
			return;
		}

		string ranks = string.Empty;
		string names = string.Empty;
		string matchesWon = string.Empty;
		string points = string.Empty;

		int rows = 0;
		foreach (XmlNode row in doc.DocumentElement.SelectNodes("Row"))
		{
			if (rows == MaxRows)
			{
				break;
			}

			string separator = rows > 0 ? "\n" : string.Empty;
			ranks += separator + SharedCode.GetAttributeValue(row, "Rank");
			names += separator + SharedCode.GetAttributeValue(row, "UserName");
			matchesWon += separator + SharedCode.GetAttributeValue_Int(row, "MatchesWon");
			points += separator + SharedCode.GetAttributeValue_Int(row, "Points");
			rows++;
		}

		m_Status.text = string.Empty;
		m_Ranks.text = ranks;
		m_Names.text = names;
		m_MatchesWon.text = matchesWon;
		m_Points.text = points;
	}
}
