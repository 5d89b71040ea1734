using UnityEngine;
using System.Xml;

/// <summary>
/// Signs this device in to the online leaderboard under a user name, or signs it out. Made once
/// from a prefab by ProfileScreen and kept across scene loads; its panel is shown over the menus
/// that Show hides.
/// </summary>
public class LeaderBoardSignIn : MonoBehaviour
{
	public delegate void OnSignInComplete_EventHandler(LeaderBoardSignIn sender, bool complete);
	public event OnSignInComplete_EventHandler OnSignInComplete;

	public static LeaderBoardSignIn mSelf = null;

	public GameObject m_Panel;
	public TextMesh m_Caption;
	public GameMenu3D m_SignedInMenu;
	public TextInputBox m_TextInputBox;
	public ErrorMessageDialog m_ErrorMessageDialog;

	private GameObject m_MenusRoot;
	private Transform[] m_HiddenMenus;

	void Awake()
	{
		mSelf = this;
		DontDestroyOnLoad(gameObject);

		m_SignedInMenu.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(m_SignedInMenu_ButtonClicked);
		m_TextInputBox.InputComplete += new TextInputBox.InputComplete_EventHandler(m_TextInputBox_InputComplete);

		m_Panel.SetActiveRecursively(false);
	}

	/// <summary>
	/// Signed in, the panel names the user and offers "Sign Out" and "Back"; signed out, it asks for
	/// the leaderboard user name.
	/// </summary>
	public void Show(GameObject menusRoot)
	{
		m_MenusRoot = menusRoot;
		// Only what shows now comes back when the panel hides.
		m_HiddenMenus = m_MenusRoot.transform.GetComponentsInChildren<Transform>();
		m_MenusRoot.SetActiveRecursively(false);

		// The whole panel comes up, then the parts this state does not use go again.
		m_Panel.SetActiveRecursively(true);
		m_ErrorMessageDialog.gameObject.SetActiveRecursively(false);

		int userID;
		string userName;
		if (ProfileScreen.GetUserIDs(out userID, out userName))
		{
			m_TextInputBox.Hide();
			m_Caption.text = "Signed in as " + userName;
		}
		else
		{
			m_SignedInMenu.gameObject.SetActiveRecursively(false);
			ShowUserNamePrompt();
		}
	}

	void ShowUserNamePrompt()
	{
		m_Caption.text = string.Empty;
		m_TextInputBox.Show();
		m_TextInputBox.Caption = "Enter your Leaderboard user name";
	}

	void HidePanel()
	{
		m_TextInputBox.Hide();
		m_Panel.SetActiveRecursively(false);
		foreach (Transform menu in m_HiddenMenus)
		{
			menu.gameObject.active = true;
		}
	}

	void m_SignedInMenu_ButtonClicked(object sender, string caption)
	{
		switch (caption)
		{
			case "Sign Out":
				ProfileScreen.SignOutUser();
				HidePanel();
				if (OnSignInComplete != null)
				{
					OnSignInComplete(this, false);
				}
				break;
			case "Back":
				HidePanel();
				break;
		}
	}

	void m_TextInputBox_InputComplete(object sender, string caption)
	{
		if (caption == "Cancel")
		{
			HidePanel();
		}
		else
		{
			string userName = m_TextInputBox.Text;

			// The box goes while the request is out, so the name is sent once.
			m_TextInputBox.Hide();
			m_Caption.text = "Signing in as " + userName + "...";

			WebInterface.mSelf.OnRegisterDeviceComplete += new WebInterface.OnRegisterDeviceComplete_EventHandler(WebInterface_OnRegisterDeviceComplete);
			WebInterface.mSelf.StartRegisterMemberDevice(userName);
		}
	}

	/// <summary>
	/// The reply reads &lt;Member UserID="7" UserName="Alice" /&gt;; an empty or unreadable reply, or
	/// no user id, leaves the user signed out.
	/// </summary>
	void WebInterface_OnRegisterDeviceComplete(string response)
	{
		WebInterface.mSelf.OnRegisterDeviceComplete -= new WebInterface.OnRegisterDeviceComplete_EventHandler(WebInterface_OnRegisterDeviceComplete);

		int userID = 0;
		string userName = string.Empty;

		if (!string.IsNullOrEmpty(response))
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.LoadXml(response);
				userID = SharedCode.GetAttributeValue_Int(doc.DocumentElement, "UserID");
				userName = SharedCode.GetAttributeValue(doc.DocumentElement, "UserName");
			}
			catch (XmlException)
			{
			}
		}

		if (userID > 0)
		{
			ProfileScreen.SignInUserID(userID, userName);
			HidePanel();
			if (OnSignInComplete != null)
			{
				OnSignInComplete(this, true);
			}
		}
		else
		{
			ShowUserNamePrompt();
			m_ErrorMessageDialog.Show("Could not reach the leaderboard server");
		}
	}
}
