// The scenes the game loads, built as their scene files would hold them, registered in
// build order: Application.LoadLevel(int) follows it, Logo is index 0. World units: the camera sees
// x -8.33..8.33, y -5..5 (48 pixels a unit).
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Registration order is build order, so inserting or moving an entry shifts the index of every
	/// later scene: as listed, Logo is 0, GamePlay (built by GamePlayScene.Build, not here) is 8
	/// and News is 14.
	/// </summary>
	public static void Register()
	{
		Runner.RegisterScene("Logo", Logo);
		Runner.RegisterScene("Splash", Splash);
		Runner.RegisterScene("Profiles", Profiles);
		Runner.RegisterScene("GameType", GameType);
		Runner.RegisterScene("Difficulty", Difficulty);
		Runner.RegisterScene("ProfileOptions", ProfileOptions);
		Runner.RegisterScene("PlayerRecords", PlayerRecords);
		Runner.RegisterScene("PlayerAwards", PlayerAwards);
		Runner.RegisterScene("GamePlay", GamePlayScene.Build);
		Runner.RegisterScene("GameOptions", GameOptions);
		Runner.RegisterScene("Help", Help);
		Runner.RegisterScene("Credits", Credits);
		Runner.RegisterScene("SoundOptions", SoundOptions);
		Runner.RegisterScene("Leaderboard", Leaderboard);
		Runner.RegisterScene("News", News);
	}

	// ------------------------------------------------------------------ scenes

	static void Logo()
	{
		Common();
		// At 16.67 by 10 units the quad exactly fills the camera's view of x -8.33..8.33 and y
		// -5..5; z 5 puts it behind everything else at z 0.
		GameObject background = Parts.Quad("Logo", null, new Vector3(0, 0, 5), new Vector3(16.67f, 10, 1));
		// Quad adds a MeshRenderer, so the Renderer from the renderer property can be cast to it.
		new GameObject("LogoScreen").AddComponent<LogoScreen>().m_Background = (MeshRenderer)background.renderer;

		// Kept for the whole run (each makes itself DontDestroyOnLoad).
		GameObject music = new GameObject("Music");
		music.AddComponent<AudioSource>();
		MusicController controller = music.AddComponent<MusicController>();
		controller.m_AudioClip_Menu = Parts.Clip("menu");
		controller.m_AudioClip_Postgame = Parts.Clip("postgame");

		new GameObject("AutoRotate").AddComponent<AutoRotate>();

		// An 800 by 480 pixel rectangle centred on the object: the inset starts at minus half of
		// each size.
		GameObject loading = new GameObject("LoadScreen");
		GUITexture texture = loading.AddComponent<GUITexture>();
		texture.pixelInset = new Rect(-400, -240, 800, 480);
		// With zero x and y scale, the GUITexture takes no extra size from the screen, so the
		// pixel inset alone sets its size.
		loading.transform.localScale = new Vector3(0, 0, 1);
		loading.AddComponent<LoadScreen>().m_GUIStyle_Caption = new GUIStyle();

		new GameObject("AdBannerManager").AddComponent<AdBannerManager>();
	}

	static void Splash()
	{
		Common();
		// Menu stacks its buttons one unit apart from its own position, so the four buttons sit at
		// y 1.5, 0.5, -0.5 and -1.5.
		GameMenu3D menu = Parts.Menu("Main Menu", null, new Vector3(0, 1.5f, 0), "Start Game", "Leaderboard", "Help & Options", "Quit");
		new GameObject("MainMenuScreen").AddComponent<MainMenuScreen>().m_GameMenu3D = menu;
		// This runs after the scene is built, so it reaches every menu button made above.
		PressSounds();
	}

	static void Profiles()
	{
		Common();
		GameObject root = Parts.Object("Menus", null, Vector3.zero);

		// The status line starts empty; a Clickable3DObject makes it pressable, and the 7 by 0.6
		// scale gives that press area a size.
		Clickable3DObject status = Parts.Text("Leaderboard Status", root.transform, new Vector3(0, 4.2f, 0), "").gameObject.AddComponent<Clickable3DObject>();
		status.transform.localScale = new Vector3(7, 0.6f, 1);

		// Three profile slots plus Back, at y 3, 2, 1 and 0 relative to the root.
		GameMenu3D profiles = Parts.Menu("Profile Menu", root.transform, new Vector3(-3, 3, 0), "New Profile", "New Profile", "New Profile", "Back");
		// Three blank buttons, one beside each profile slot at the same heights; child i of this
		// menu lines up with profile slot i.
		GameMenu3D delete = Parts.Menu("Delete Menu", root.transform, new Vector3(-0.2f, 3, 0), "", "", "");
		for (int i = 0; i < 3; i++)
		{
			Transform button = delete.transform.GetChild(i);
			// Menu names each of these "Button " with an empty caption, so each gets a distinct
			// name here.
			button.name = "Delete " + (i + 1);
			// This scale replaces the 4 by 0.8 size that Menu gave the button, which makes a small
			// 0.8 square.
			button.localScale = new Vector3(0.8f, 0.8f, 1);
		}
		GameMenu3D confirm = Parts.Menu("Delete Prompt", root.transform, new Vector3(4.5f, 2, 0), "Yes", "No");
		for (int i = 0; i < 2; i++)
		{
			// Yes and No are narrowed from 4 to 2.5 units. The loop stops at 2 because the prompt
			// text added next becomes a third child.
			confirm.transform.GetChild(i).localScale = new Vector3(2.5f, 0.8f, 1);
		}
		// At local y 1 the question sits one unit above Yes, at y 3 in the world.
		Parts.Text("Prompt", confirm.transform, new Vector3(0, 1, 0), "Delete this profile?");

		// The box has no parent, so it stays outside the menus root; InputBox leaves it inactive.
		TextInputBox input = InputBox("Profile Name Box", null, new Vector3(0, -2.2f, 0));
		input.m_DefaultCaption = "Enter a Profile Name";

		ProfileScreen screen = new GameObject("ProfileScreen").AddComponent<ProfileScreen>();
		screen.m_TextInputBox = input;
		screen.m_ProfileMenuButtons = profiles;
		screen.m_DeleteProfileButtons = delete;
		screen.m_DeleteConfirmationPrompt = confirm;
		screen.m_LBSignInStatus = status;
		screen.m_LeaderBoardSignInPrefab = SignInPrefab();
		// Only the status line and the three menus hang under this root. LeaderBoardSignIn.Show
		// switches off whatever root it is given, and later turns back on only what was there.
		screen.m_MenusRoot = root;
		PressSounds();
	}

	static void GameType()
	{
		Common();
		Parts.Text("Title", null, new Vector3(0, 4, 0), "Game Type");
		GameMenu3D menu = Parts.Menu("Game Type Menu", null, new Vector3(0, 1.5f, 0), "Classic", "Elimination", "Back");
		new GameObject("GameTypeScreen").AddComponent<GameTypeScreen>().m_GameMenu3D = menu;
		PressSounds();
	}

	static void Difficulty()
	{
		Common();
		Parts.Text("Title", null, new Vector3(0, 4, 0), "Difficulty");
		GameMenu3D menu = Parts.Menu("Difficulty Menu", null, new Vector3(0, 2, 0), "Easy", "Normal", "Hard", "Back");
		new GameObject("DifficultyScreen").AddComponent<DifficultyScreen>().m_GameMenu3D = menu;
		PressSounds();
	}

	static void ProfileOptions()
	{
		Common();
		// The heading starts empty.
		TextMesh heading = Parts.Text("Heading", null, new Vector3(0, 4, 0), "");
		GameMenu3D menu = Parts.Menu("Profile Options Menu", null, new Vector3(0, 2, 0), "Begin Match", "View Record", "Change Difficulty", "Back");
		ProfileOptions screen = new GameObject("ProfileOptions").AddComponent<ProfileOptions>();
		screen.m_GameMenu3D = menu;
		screen.m_Heading = heading;
		PressSounds();
	}

	static void PlayerRecords()
	{
		Common();
		// PlayerRecords writes into m_Played, m_Won, m_Ratio and m_Lower by index and never
		// allocates them here, so these arrays must already hold at least 9, 3, 3 and 3 slots.
		PlayerRecords screen = new GameObject("PlayerRecords").AddComponent<PlayerRecords>();
		screen.m_Heading = Parts.Text("Heading", null, new Vector3(0, 4.3f, 0), "");

		Parts.Text("Played Caption", null, new Vector3(-1.5f, 3.3f, 0), "Played");
		Parts.Text("Won Caption", null, new Vector3(1, 3.3f, 0), "Won");
		Parts.Text("Ratio Caption", null, new Vector3(3.5f, 3.3f, 0), "Win %");
		string[] upper = { "Matches", "Rounds", "Last Cards" };
		for (int i = 0; i < 3; i++)
		{
			// The rows sit at y 2.6, 2.0 and 1.4, under the column captions at y 3.3.
			float y = 2.6f - i * 0.6f;
			Parts.Text(upper[i] + " Caption", null, new Vector3(-5.5f, y, 0), upper[i]);
			screen.m_Played[i] = Parts.Text(upper[i] + " Played", null, new Vector3(-1.5f, y, 0), "");
			screen.m_Won[i] = Parts.Text(upper[i] + " Won", null, new Vector3(1, y, 0), "");
			screen.m_Ratio[i] = Parts.Text(upper[i] + " Ratio", null, new Vector3(3.5f, y, 0), "");
		}
		string[] played = { "Jokers Played", "Aces Played", "Jacks Played", "Sevens Played", "Fours Played", "Twos Played" };
		for (int i = 0; i < played.Length; i++)
		{
			float y = 0.6f - i * 0.5f;
			Parts.Text(played[i] + " Caption", null, new Vector3(-5.5f, y, 0), played[i]);
			// m_Played slots 0 to 2 hold the upper rows, so these six counts fill slots 3 to 8, at
			// y 0.6 down to -1.9.
			screen.m_Played[3 + i] = Parts.Text(played[i], null, new Vector3(-1.5f, y, 0), "");
		}
		string[] lower = { "Fastest Last Card", "Largest Two Chain", "Fours In A Row" };
		for (int i = 0; i < lower.Length; i++)
		{
			// These rows reuse the heights 0.6, 0.1 and -0.4 of the first three count rows, but
			// sit in a right-hand column at x 3 and 6.5.
			float y = 0.6f - i * 0.5f;
			Parts.Text(lower[i] + " Caption", null, new Vector3(3, y, 0), lower[i]);
			screen.m_Lower[i] = Parts.Text(lower[i], null, new Vector3(6.5f, y, 0), "");
		}

		screen.m_Back = Parts.Button("Back", null, new Vector3(-3, -3.8f, 0), new Vector3(3, 0.8f, 1));
		screen.m_Awards = Parts.Button("Awards", null, new Vector3(3, -3.8f, 0), new Vector3(3, 0.8f, 1));
		PressSounds();
	}

	static void PlayerAwards()
	{
		Common();
		PlayerAwards screen = new GameObject("PlayerAwards").AddComponent<PlayerAwards>();
		screen.m_Heading = Parts.Text("Heading", null, new Vector3(0, 4.3f, 0), "");
		screen.m_AwardNumber = Parts.Text("Award Number", null, new Vector3(-5, 2, 0), "");
		screen.m_AwardTitle = Parts.Text("Award Title", null, new Vector3(0, 2, 0), "");
		screen.m_GreenCheck = (MeshRenderer)Parts.Quad("Green Check", null, new Vector3(5, 2, 0), new Vector3(0.8f, 0.8f, 1)).renderer;
		// Parts.Material makes a new material for every quad, so tinting this shared material
		// turns only the check green.
		screen.m_GreenCheck.sharedMaterial.color = Color.green;
		screen.m_AwardDescription = Parts.Text("Award Description", null, new Vector3(0, 0.3f, 0), "");
		screen.m_Last = Parts.Button("Last", null, new Vector3(-4.5f, -3.5f, 0), new Vector3(3, 0.8f, 1));
		screen.m_Records = Parts.Button("Records", null, new Vector3(0, -3.5f, 0), new Vector3(3, 0.8f, 1));
		screen.m_Next = Parts.Button("Next", null, new Vector3(4.5f, -3.5f, 0), new Vector3(3, 0.8f, 1));
		PressSounds();
	}

	static void GameOptions()
	{
		Common();
		Parts.Text("Title", null, new Vector3(0, 4, 0), "Help & Options");
		GameMenu3D menu = Parts.Menu("Options Menu", null, new Vector3(0, 2, 0), "How To Play", "Credits", "Audio", "Back");
		new GameObject("GameOptionsScreen").AddComponent<GameOptionsScreen>().m_GameMenu3D = menu;
		PressSounds();
	}

	static void Help()
	{
		Common();
		HelpScreen screen = new GameObject("HelpScreen").AddComponent<HelpScreen>();
		// The back control is a plain Clickable, not a MainMenuButton. Help therefore has no menu
		// buttons and makes no PressSounds call.
		screen.m_BackButton = Clickable("Back", null, new Vector3(0, -4.3f, 0), new Vector3(3, 0.7f, 1));

		GameObject box = new GameObject("TutorialBox");
		TutorialBox tutorial = box.AddComponent<TutorialBox>();
		tutorial.m_SpriteSheetAnimations = new SpriteSheetAnimator[19];
		for (int i = 0; i < 19; i++)
		{
			// All 19 pages lie on top of each other, 7 by 3.6 centred at y 1.8. z 1 puts them
			// behind the boxes and arrows at z 0, and the arrows at x ±6.2 (from 4.9 to 7.5 wide)
			// stay clear of the page edge at 3.5.
			tutorial.m_SpriteSheetAnimations[i] = Parts.Quad("Page " + (i + 1), box.transform, new Vector3(0, 1.8f, 1), new Vector3(7, 3.6f, 1)).AddComponent<SpriteSheetAnimator>();
		}
		tutorial.m_TutorialHeaderBox = MessageBox("Heading Box", box.transform, new Vector3(0, 4.3f, 0));
		tutorial.m_TutorialMessageBox = MessageBox("Message Box", box.transform, new Vector3(0, -1.3f, 0));
		tutorial.m_NavBack = Clickable("Previous", box.transform, new Vector3(-6.2f, 1.8f, 0), new Vector3(2.6f, 0.8f, 1));
		tutorial.m_NavForward = Clickable("Next", box.transform, new Vector3(6.2f, 1.8f, 0), new Vector3(2.6f, 0.8f, 1));
		// Clickable gives each control a press clip; these two lose theirs, which leaves the clip
		// set on the tutorial box below as the one set for page turns.
		tutorial.m_NavBack.m_AudioClip_OnPress = null;
		tutorial.m_NavForward.m_AudioClip_OnPress = null;
		tutorial.m_NavButtonEnabled = Color.white;
		tutorial.m_NavButtonDisabled = new Color(0.4f, 0.4f, 0.4f, 1);
		tutorial.m_AudioClip_OnPress = Parts.Clip("page");
		tutorial.m_PageText = Parts.Text("Page Number", box.transform, new Vector3(0, -3.2f, 0), "");
	}

	static void Credits()
	{
		Common();
		CreditsScreen3D screen = new GameObject("CreditsScreen3D").AddComponent<CreditsScreen3D>();
		Parts.Text("Heading", null, new Vector3(0, 4.3f, 0), "Credits");
		screen.m_Title = Parts.Text("Title", null, new Vector3(0, 3.4f, 0), "ver");
		screen.m_LVGLink = Clickable("Game: Northwind Pixel Studio", null, new Vector3(0, 1.6f, 0), new Vector3(8, 0.8f, 1));
		screen.m_SSDLink = Clickable("Music: Riverbeat Percussion", null, new Vector3(0, 0.4f, 0), new Vector3(8, 0.8f, 1));
		screen.m_Copyright = Parts.Text("Copyright", null, new Vector3(0, -1.4f, 0), "");
		screen.m_Back = Parts.Button("Back", null, new Vector3(0, -3.5f, 0), new Vector3(3, 0.8f, 1));
		PressSounds();
	}

	static void SoundOptions()
	{
		Common();
		Parts.Text("Title", null, new Vector3(0, 4, 0), "Audio");
		GameMenu3D menu = Parts.Menu("Sound Menu", null, new Vector3(0, 1.5f, 0), "Sound", "Music", "Back");
		SoundOptionsScreen screen = new GameObject("SoundOptionsScreen").AddComponent<SoundOptionsScreen>();
		screen.m_GameMenu3D = menu;
		// Menu adds its buttons as children in caption order, so child 0 is Sound and child 1 is
		// Music.
		screen.m_SoundButton = menu.transform.GetChild(0).GetComponent<MainMenuButton>();
		screen.m_MusicButton = menu.transform.GetChild(1).GetComponent<MainMenuButton>();
		PressSounds();
	}

	static void Leaderboard()
	{
		Common();
		LeaderboardScreen screen = new GameObject("LeaderboardScreen").AddComponent<LeaderboardScreen>();
		Parts.Text("Title", null, new Vector3(0, 4.3f, 0), "Leaderboard");
		string[] headings = { "Rank", "Name", "Matches Won", "Points" };
		float[] columns = { -6, -3, 1.5f, 5 };
		TextMesh[] texts = new TextMesh[4];
		for (int i = 0; i < 4; i++)
		{
			Parts.Text(headings[i] + " Heading", null, new Vector3(columns[i], 3.4f, 0), headings[i]);
			// Each column is one TextMesh. LeaderboardScreen joins up to ten rows into it with
			// line breaks, so the rows run down from y 2.8.
			texts[i] = Parts.Text(headings[i], null, new Vector3(columns[i], 2.8f, 0), "");
		}
		screen.m_Ranks = texts[0];
		screen.m_Names = texts[1];
		screen.m_MatchesWon = texts[2];
		screen.m_Points = texts[3];
		screen.m_Status = Parts.Text("Status", null, new Vector3(0, 0.5f, 0), "");
		screen.m_Back = Parts.Button("Back", null, new Vector3(0, -4, 0), new Vector3(3, 0.8f, 1));
		PressSounds();
	}

	static void News()
	{
		Common();
		Parts.Text("Title", null, new Vector3(0, 4, 0), "News");
		// News has no menu buttons, so it makes no PressSounds call.
		new GameObject("NewsScreen").AddComponent<NewsScreen>();
	}

	// ------------------------------------------------------------------ pieces of these scenes

	/// <summary>Every scene: a camera and an AppGlobal with the WebInterface prefab.</summary>
	static void Common()
	{
		// The camera and the AppGlobal are made anew with each scene; Parts.AppGlobal also makes a
		// fresh WebInterface prefab for it.
		Parts.Camera();
		Parts.AppGlobal();
	}

	/// <summary>A pressable quad that is not a menu button: a Clickable3DObject with a caption.</summary>
	static Clickable3DObject Clickable(string caption, Transform parent, Vector3 localPosition, Vector3 size)
	{
		GameObject go = Parts.Quad("Button " + caption, parent, localPosition, size);
		// There is no MainMenuButton here, so PressSounds never touches this control and its press
		// clip is set directly.
		Clickable3DObject clickable = go.AddComponent<Clickable3DObject>();
		clickable.m_AudioClip_OnPress = Parts.Clip("button");
		// z -0.1 puts the caption just in front of its quad, so the quad does not hide it.
		Parts.Text("Caption", go.transform, new Vector3(0, 0, -0.1f), caption);
		return clickable;
	}

	static TutorialMessageBox MessageBox(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Parts.Object(name, parent, localPosition);
		Parts.Text("Text", go.transform, Vector3.zero, "");
		// The text child exists before the TutorialMessageBox is added.
		return go.AddComponent<TutorialMessageBox>();
	}

	/// <summary>
	/// A TextInputBox, inactive: the prompt line, the typed text with a flashing cursor beside it,
	/// and "OK" / "Cancel" side by side below.
	/// </summary>
	static TextInputBox InputBox(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Parts.Object(name, parent, localPosition);
		TextInputBox box = go.AddComponent<TextInputBox>();
		box.m_Caption = Parts.Text("Prompt", go.transform, Vector3.zero, "");
		box.m_Text = Parts.Text("Typed Text", go.transform, new Vector3(0, -0.7f, 0), "");
		// The cursor is a separate text at x 2.5, to the right of the typed text.
		Parts.Text("Cursor", go.transform, new Vector3(2.5f, -0.7f, 0), "").gameObject.AddComponent<FlashingTextCursor3D>();
		GameObject menu = Parts.Object("Input Menu", go.transform, new Vector3(0, -1.7f, 0));
		// At x ±1.6 and 2.8 units wide, OK spans -3.0..-0.2 and Cancel spans 0.2..3.0, leaving a
		// 0.4 gap between them.
		Parts.Button("OK", menu.transform, new Vector3(-1.6f, 0, 0), new Vector3(2.8f, 0.8f, 1));
		Parts.Button("Cancel", menu.transform, new Vector3(1.6f, 0, 0), new Vector3(2.8f, 0.8f, 1));
		// The GameMenu3D goes on only after both buttons are its children, as Menu also does.
		box.m_GameMenu3D = menu.AddComponent<GameMenu3D>();
		// This is done last, so every child made above starts inactive with the box.
		go.SetActiveRecursively(false);
		return box;
	}

	/// <summary>
	/// The LeaderBoardSignIn prefab: its panel holds the caption, the signed-in menu, the user name
	/// box and the error dialog (whose OK sits clear of the box's OK / Cancel).
	/// </summary>
	static LeaderBoardSignIn SignInPrefab()
	{
		GameObject prefab = Runner.Prefab("LeaderBoardSignIn");
		// LeaderBoardSignIn.Awake reads m_SignedInMenu, m_TextInputBox and m_Panel, so it must not
		// run before the assignments below have set them.
		LeaderBoardSignIn signIn = prefab.AddComponent<LeaderBoardSignIn>();
		GameObject panel = Parts.Object("Panel", prefab.transform, Vector3.zero);
		signIn.m_Panel = panel;
		signIn.m_Caption = Parts.Text("Caption", panel.transform, new Vector3(0, 3, 0), "");
		signIn.m_SignedInMenu = Parts.Menu("Signed In Menu", panel.transform, new Vector3(0, 2, 0), "Sign Out", "Back");
		// This box overlaps the signed-in menu (y 2.2 against y 2). LeaderBoardSignIn.Show keeps
		// only one of them up: signed in it hides the box, signed out it turns off the menu.
		signIn.m_TextInputBox = InputBox("User Name Box", panel.transform, new Vector3(0, 2.2f, 0));

		// z -1 puts the dialog in front of the rest of the panel. It starts active here; Show
		// turns it off.
		GameObject error = Parts.Object("Error Dialog", panel.transform, new Vector3(0, -0.5f, -1));
		ErrorMessageDialog dialog = error.AddComponent<ErrorMessageDialog>();
		dialog.m_Caption = Parts.Text("Message", error.transform, Vector3.zero, "");
		// The dialog's OK sits 0.9 below the dialog, at panel y -1.4. The input box's OK / Cancel
		// sit at 2.2 - 1.7 = 0.5, so the two never overlap.
		dialog.m_ButtonOk = Clickable("OK", error.transform, new Vector3(0, -0.9f, 0), new Vector3(2, 0.7f, 1));
		signIn.m_ErrorMessageDialog = dialog;
		return signIn;
	}

	/// <summary>Menu buttons play a press sound (when sound is on).</summary>
	static void PressSounds()
	{
		foreach (MainMenuButton button in Runner.FindAll<MainMenuButton>())
		{
			// Only empty press clips are filled in, so a clip that is already set stays.
			if (button.m_AudioClip_Pressed == null)
			{
				button.m_AudioClip_Pressed = Parts.Clip("button");
			}
		}
	}
}
