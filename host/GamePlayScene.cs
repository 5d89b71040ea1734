// The GamePlay scene as its scene file would hold it: the table with the deck, the pile
// and four seats, the card and effect prefabs, the seats' icon frames, the last-card and suit
// dialogs, the doors, the round and match summaries, the pause button and menu, and the message,
// awards and saving boxes. Objects are created in the order their Start methods must run (Start
// order = creation order). World units: the camera sees x -8.33..8.33, y -5..5 (48 pixels a unit);
// the camera is at z -10, so everything that is clicked lies at z > -10.
using UnityEngine;

static class GamePlayScene
{
	// A card on the table: big enough to see and to drag (the bottom seat's cards; the others are
	// shown at 90%).
	static readonly Vector3 CardSize = new Vector3(1.2f, 1.7f, 1);

	// The six places cards lie (HandLocation centres). The pile sits straight above the bottom
	// hand, so a card is dragged mostly upward onto it.
	static readonly Vector3 BottomSeat = new Vector3(0, -3.85f, 0);
	static readonly Vector3 LeftSeat = new Vector3(-7.35f, 0.4f, 0);
	static readonly Vector3 TopSeat = new Vector3(0, 3.95f, 0);
	static readonly Vector3 RightSeat = new Vector3(7.35f, 0.4f, 0);
	static readonly Vector3 DeckPlace = new Vector3(-2.0f, 0.4f, 0);
	static readonly Vector3 PilePlace = new Vector3(0, 0.4f, 0);

	public static void Build()
	{
		Parts.Camera();
		Parts.AppGlobal();

		// Materials shared by the last-card buttons (named by colour) and the frames' blocks.
		Material red = Colored("Red", new Color(0.9f, 0.1f, 0.1f));
		Material green = Colored("Green", new Color(0.1f, 0.8f, 0.1f));
		Material blue = Colored("Blue", new Color(0.1f, 0.3f, 0.9f));
		Material yellow = Colored("Yellow", new Color(0.95f, 0.9f, 0.1f));
		Material redPressed = Colored("Red Pressed", new Color(0.5f, 0.05f, 0.05f));
		Material greenPressed = Colored("Green Pressed", new Color(0.05f, 0.45f, 0.05f));
		Material bluePressed = Colored("Blue Pressed", new Color(0.05f, 0.15f, 0.5f));
		Material yellowPressed = Colored("Yellow Pressed", new Color(0.55f, 0.5f, 0.05f));
		Material[] buttonMaterials = { red, green, blue, yellow, redPressed, greenPressed, bluePressed, yellowPressed };

		PlayingCard cardPrefab = CardPrefab();
		LastCardButton lastCardButtonPrefab = LastCardButtonPrefab(buttonMaterials);

		// Effects first: everything that shows scrolling text or blasts uses its pools.
		EffectManager effects = new GameObject("EffectManager").AddComponent<EffectManager>();
		effects.m_CardBlastEffectPrefab = CardBlastPrefab();
		effects.m_NukeEffectPrefab = NukePrefab();
		effects.m_ScrollingTextPrefab = ScrollingTextPrefab();

		// Messages ("ROUND 1", "High Carding For Dealer", ...): clicking the box hides it.
		GameObject messageBox = Parts.Quad("Message Box", null, new Vector3(0, 2.15f, -1), new Vector3(7, 0.8f, 1));
		messageBox.AddComponent<Clickable3DObject>();
		messageBox.AddComponent<MessageBox>();
		Text("Message", messageBox.transform, new Vector3(0, 2.15f, -1.1f), "");

		AwardsBoxObject();
		SavingMessageObject();

		LastCardDialogObject(lastCardButtonPrefab, buttonMaterials);

		GameObject suitDialog = Parts.Quad("Suit Choose Dialog", null, new Vector3(0, 0.4f, -3), new Vector3(6.4f, 2.3f, 1));
		SuitChooseDialog suitChooseDialog = suitDialog.AddComponent<SuitChooseDialog>();
		suitChooseDialog.m_CardPrefab = cardPrefab;
		suitChooseDialog.m_CardSpacing = 1.45f;

		DeckObject(cardPrefab);

		IconFrameObject("Left", Globals.CardPosition.Player_Left, "Rex", new Vector3(-7.0f, -3.2f, 0.5f), lastCardButtonPrefab);
		IconFrameObject("Top", Globals.CardPosition.Player_Top, "Mona", new Vector3(-4.0f, 4.3f, 0.5f), lastCardButtonPrefab);
		IconFrameObject("Right", Globals.CardPosition.Player_Right, "Duke", new Vector3(7.0f, -3.2f, 0.5f), lastCardButtonPrefab);
		IconFrameObject("Bottom", Globals.CardPosition.Player_Bottom, "", new Vector3(-4.6f, -4.3f, 0.5f), lastCardButtonPrefab);

		// The doors: one clip, played forward to open and backward to close. A fresh clip each
		// build, since DoorAnimater.Start adds its two events to it.
		GameObject doors = new GameObject("Doors");
		doors.transform.position = new Vector3(0, 0, -1);
		Animation animation = doors.AddComponent<Animation>();
		animation.AddClip(new AnimationClip { name = "SlideDoors", length = 1.5f }, "SlideDoors");
		doors.AddComponent<DoorAnimater>().m_DoorsSound = Parts.Clip("doors");

		GamePlayScreen screen = new GameObject("GamePlayScreen").AddComponent<GamePlayScreen>();
		screen.m_RoundSummary = SummaryScreen("Round Summary", "ROUND SUMMARY", false, "Continue");
		screen.m_MatchSummary = SummaryScreen("Match Summary", "MATCH SUMMARY", true, "New Match", "Quit");

		// The pause menu before the pause button, whose Start hides the menu.
		GameMenu3D pauseMenu = Parts.Menu("Pause Menu", null, new Vector3(0, 1.2f, -6), "Resume", "Quit");
		PressSound(pauseMenu.gameObject);
		GameObject pause = Parts.Quad("Pause", null, new Vector3(7.75f, 4.6f, -1), new Vector3(1.0f, 0.55f, 1));
		pause.AddComponent<Clickable3DObject>();
		Text("Caption", pause.transform, new Vector3(7.75f, 4.6f, -1.1f), "Pause");
		pause.AddComponent<PauseButton>().m_PauseMenu = pauseMenu;
	}

	// ------------------------------------------------------------------ the table

	/// <summary>
	/// The Deck with its six HandLocations (a Player on each seat), the hint box, the debug text and
	/// the alarm's AudioSource. The Deck component is added last: its Start reads the hint box,
	/// which must have started first.
	/// </summary>
	static void DeckObject(PlayingCard cardPrefab)
	{
		GameObject deckObject = new GameObject("Table");

		HandLocation left = Seat("Seat Left", Globals.CardPosition.Player_Left, LeftSeat, 90);
		HandLocation top = Seat("Seat Top", Globals.CardPosition.Player_Top, TopSeat, 180);
		HandLocation right = Seat("Seat Right", Globals.CardPosition.Player_Right, RightSeat, -90);
		HandLocation bottom = Seat("Seat Bottom", Globals.CardPosition.Player_Bottom, BottomSeat, 0);

		// The deck shows its own card back (the deck's cards are hidden), and the alternate back
		// with the outline flashes when the bottom seat has to draw.
		HandLocation deck = Place("Deck Place", Globals.CardPosition.Deck, DeckPlace);
		Vector3 deckCard = new Vector3(CardSize.x * 0.9f, CardSize.y * 0.9f, 1);
		deck.m_PlayingCardBack = CardBack("Deck", deck.transform, DeckPlace + new Vector3(0, 0, 0.5f), deckCard, 45);
		deck.m_PlayingCardBack_Alternate = CardBack("Deck Draw", deck.transform, DeckPlace + new Vector3(0, 0, 0.5f), deckCard, 55);
		deck.m_CardOutline = Quad("Deck Outline", deck.transform, DeckPlace + new Vector3(0, 0, 0.6f), deckCard + new Vector3(0.1f, 0.1f, 0));

		HandLocation pile = Place("Pile Place", Globals.CardPosition.Pile, PilePlace);

		GameObject hintBox = Quad("Card Hint", deckObject.transform, new Vector3(5.2f, -1.7f, -1), new Vector3(3.8f, 1.5f, 1));
		Text("Hint Text", hintBox.transform, new Vector3(5.2f, -1.7f, -1.1f), "");
		hintBox.AddComponent<CardHintBox3D>();

		GameObject debug = Parts.Object("Debug Text", deckObject.transform, new Vector3(0.01f, 0.99f, 0));
		GUIText debugText = debug.AddComponent<GUIText>();
		debugText.enabled = false;

		AudioSource alarm = deckObject.AddComponent<AudioSource>();
		alarm.clip = Parts.Clip("alarm");

		Deck component = deckObject.AddComponent<Deck>();
		component.m_HandLocations = new HandLocation[] { left, top, right, bottom, deck, pile };
		component.m_cardPrefab = cardPrefab;
		component.m_GUIText_Debug = debugText;

		GameObject suitOnly = Runner.Prefab("Chosen Suit");
		suitOnly.transform.localScale = CardSize;
		suitOnly.AddComponent<MeshRenderer>().sharedMaterial = Parts.Material("Chosen Suit");
		component.m_PlayingCardSuitOnlyPrefab = suitOnly.AddComponent<PlayingCardSuitOnly>();

		GameObject circle = Runner.Prefab("Target Circle");
		circle.transform.localScale = new Vector3(1.8f, 1.8f, 1);
		circle.AddComponent<MeshRenderer>().sharedMaterial = Parts.Material("Target Circle");
		component.m_TargetCircle = circle.AddComponent<TargetCircle>();

		GameObject arrow = Runner.Prefab("Red Arrow");
		arrow.transform.localScale = new Vector3(0.5f, 0.3f, 1);
		arrow.AddComponent<MeshRenderer>().sharedMaterial = Colored("Red Arrow", Color.red);
		component.m_RedArrowPrefab = arrow;

		component.m_Audio_CardSwitch = Parts.Clip("card switch");
		component.m_Audio_Reversed = Parts.Clip("reversed");
		component.m_Audio_Skipped = Parts.Clip("skipped");
		component.m_Audio_NukeDrop = Parts.Clip("nuke drop");
		component.m_Audio_Victory = Parts.Clip("victory");
		component.m_Audio_Defeat = Parts.Clip("defeat");
	}

	/// <summary>A player's seat: its HandLocation (rotated as its cards lie) and its Player.</summary>
	static HandLocation Seat(string name, Globals.CardPosition position, Vector3 center, float angle)
	{
		HandLocation location = Place(name, position, center);
		location.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		location.gameObject.AddComponent<Player>();
		return location;
	}

	/// <summary>
	/// A HandLocation: a card-sized marker (hidden by its Start) and the editor's debug arrow
	/// (hidden by its Awake).
	/// </summary>
	static HandLocation Place(string name, Globals.CardPosition position, Vector3 center)
	{
		GameObject go = Parts.Quad(name, null, center, new Vector3(CardSize.x * 0.9f, CardSize.y * 0.9f, 1));
		HandLocation location = go.AddComponent<HandLocation>();
		location.m_Location = position;
		location.m_DebugArrow = (MeshRenderer)Quad("Debug Arrow", go.transform, center + new Vector3(0, 0, 1), new Vector3(0.3f, 0.6f, 1)).renderer;
		return location;
	}

	static PlayingCardBack CardBack(string name, Transform parent, Vector3 position, Vector3 size, int index)
	{
		PlayingCardBack back = Quad(name, parent, position, size).AddComponent<PlayingCardBack>();
		back.m_cardIndex = index;
		return back;
	}

	/// <summary>
	/// The card: its face (the renderer, hidden until the card is turned up), the plain back 45 and
	/// the alternate back 55, the outline, and two spark emitters. Sounds for deal, play, draw and
	/// tally.
	/// </summary>
	static PlayingCard CardPrefab()
	{
		GameObject card = Runner.Prefab("Card");
		card.transform.localScale = CardSize;
		MeshRenderer face = card.AddComponent<MeshRenderer>();
		face.sharedMaterial = Parts.Material("Card Sheet");
		face.enabled = false;

		CardBack("Back 45", card.transform, new Vector3(0, 0, -0.01f), CardSize, 45).renderer.enabled = false;
		CardBack("Back 55", card.transform, new Vector3(0, 0, -0.01f), CardSize, 55).renderer.enabled = false;
		GameObject outline = Quad("Outline", card.transform, new Vector3(0, 0, 0.01f), CardSize + new Vector3(0.1f, 0.1f, 0));
		outline.renderer.enabled = false;
		Parts.Object("Sparks", card.transform, Vector3.zero).AddComponent<ParticleEmitter>().emit = false;
		Parts.Object("Glow", card.transform, Vector3.zero).AddComponent<ParticleEmitter>().emit = false;

		PlayingCard playingCard = card.AddComponent<PlayingCard>();
		playingCard.m_CardOutline = outline;
		playingCard.m_Audio_DealClip = Parts.Clip("card deal");
		playingCard.m_Audio_PlayClip = Parts.Clip("card play");
		playingCard.m_Audio_DrawClip = Parts.Clip("card draw");
		playingCard.m_Audio_TallyClip = Parts.Clip("card tally");
		return playingCard;
	}

	// ------------------------------------------------------------------ the seats' frames

	/// <summary>
	/// A seat's icon frame: name and points, three progress blocks (wild mode at three), three rad
	/// symbols (rounds won), the wild-mode emitter, the eliminated caption, and the small last-card
	/// buttons (instantiated by its Start from the prefab).
	/// </summary>
	static void IconFrameObject(string seat, Globals.CardPosition position, string screenName, Vector3 center, LastCardButton buttonPrefab)
	{
		GameObject frame = Parts.Quad("Frame " + seat, null, center, new Vector3(2.4f, 1.0f, 1));
		Transform t = frame.transform;
		TextMesh nameText = Text("Name", t, center + new Vector3(-0.3f, 0.25f, -0.1f), screenName);
		TextMesh points = Text("Points", t, center + new Vector3(0.8f, 0.25f, -0.1f), "0");

		Material fireOn = Colored("Fire On", new Color(1f, 0.5f, 0f));
		Material fireOff = Colored("Fire Off", new Color(0.3f, 0.3f, 0.3f));
		Material radOn = Colored("Rad On", Color.yellow);
		Material radOff = Colored("Rad Off", new Color(0.3f, 0.3f, 0.3f));
		for (int i = 0; i < 3; i++)
		{
			// Progress blocks ("fire", wild mode at three) fill from the lowest; rad symbols (rounds
			// won) left to right.
			ProgressBlock block = Quad(seat + " Fire " + (i + 1), t, center + new Vector3(-1.0f, -0.35f + i * 0.3f, -0.1f), new Vector3(0.25f, 0.25f, 1)).AddComponent<ProgressBlock>();
			block.m_Material_Active = fireOn;
			block.m_Material_Disabled = fireOff;
			RadSymbol rad = Quad(seat + " Round Won " + (i + 1), t, center + new Vector3(-0.4f + i * 0.4f, -0.25f, -0.1f), new Vector3(0.3f, 0.3f, 1)).AddComponent<RadSymbol>();
			rad.m_Material_Active = radOn;
			rad.m_Material_Disabled = radOff;
		}

		GameObject wildFire = Parts.Object("Wild Fire", t, Vector3.zero);
		wildFire.AddComponent<ParticleEmitter>();

		GameObject eliminated = Parts.Object("Eliminated", t, Vector3.zero);
		eliminated.transform.position = center + new Vector3(0, 0, -0.2f);
		Text("Caption", eliminated.transform, center + new Vector3(0, 0, -0.2f), "ELIMINATED");

		IconFrame iconFrame = frame.AddComponent<IconFrame>();
		iconFrame.m_CardPosition = position;
		iconFrame.m_ScreenName = screenName;
		iconFrame.m_TextMesh_Name = nameText;
		iconFrame.m_TextMesh_Points = points;
		iconFrame.m_LastCardButtonPrefab = buttonPrefab;
		iconFrame.m_EliminatedCaption = eliminated;
		iconFrame.m_AudioClip_WildMode = Parts.Clip("wild mode");
		iconFrame.m_AudioClip_Extinguish = Parts.Clip("extinguish");
	}

	// ------------------------------------------------------------------ dialogs

	/// <summary>
	/// A last-card button: the coloured quad with its green check and red X (a prefab for the
	/// pattern shown by the dialog and the frames).
	/// </summary>
	static LastCardButton LastCardButtonPrefab(Material[] materials)
	{
		GameObject prefab = Runner.Prefab("Pattern Button");
		prefab.transform.localScale = new Vector3(0.6f, 0.6f, 1);
		prefab.AddComponent<MeshRenderer>().sharedMaterial = materials[0];
		LastCardButton button = prefab.AddComponent<LastCardButton>();
		SetMaterials(button, materials);
		button.m_GreenCheck = Quad("Check", prefab.transform, new Vector3(0, 0, -0.1f), new Vector3(0.4f, 0.4f, 1));
		button.m_RedX = Quad("X", prefab.transform, new Vector3(0, 0, -0.1f), new Vector3(0.4f, 0.4f, 1));
		return button;
	}

	static void SetMaterials(LastCardButton button, Material[] m)
	{
		button.m_Material_Red = m[0];
		button.m_Material_Green = m[1];
		button.m_Material_Blue = m[2];
		button.m_Material_Yellow = m[3];
		button.m_Material_Red_Pressed = m[4];
		button.m_Material_Green_Pressed = m[5];
		button.m_Material_Blue_Pressed = m[6];
		button.m_Material_Yellow_Pressed = m[7];
		button.m_Audio_PressCorrect = Parts.Clip("press correct");
		button.m_Audio_PressIncorrect = Parts.Clip("press incorrect");
	}

	/// <summary>
	/// The last-card dialog: its panel and caption (the pattern is laid over the panel by its
	/// Start), and the four colour buttons the player presses (inactive until the pattern shows).
	/// </summary>
	static void LastCardDialogObject(LastCardButton buttonPrefab, Material[] materials)
	{
		Vector3 center = new Vector3(0, -1.0f, -1);
		GameObject panel = Parts.Quad("Last Card Dialog", null, center, new Vector3(7.5f, 1.2f, 1));
		Text("Caption", panel.transform, center + new Vector3(0, 0.45f, -0.1f), "LAST CARD! Press the pattern");

		GameObject control = Parts.Object("Last Card Buttons", null, new Vector3(0, -2.2f, -1));
		string[] colours = { "Red", "Green", "Blue", "Yellow" };
		for (int i = 0; i < colours.Length; i++)
		{
			Vector3 p = new Vector3(-2.4f + i * 1.6f, -2.2f, -1);
			GameObject go = Quad(colours[i], control.transform, p, new Vector3(1.4f, 0.6f, 1));
			go.renderer.sharedMaterial = materials[i];
			go.AddComponent<Clickable3DObject>();
			Text("Caption", go.transform, p + new Vector3(0, 0, -0.1f), colours[i]);
			LastCardButton button = go.AddComponent<LastCardButton>();
			button.m_ButtonColor = (LastCardButton.ButtonColor)i;
			SetMaterials(button, materials);
		}

		LastCardDialog dialog = panel.AddComponent<LastCardDialog>();
		dialog.m_LastCardButtonPrefab = buttonPrefab;
		GameObject plus = Runner.Prefab("Plus");
		plus.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		plus.AddComponent<MeshRenderer>().sharedMaterial = Parts.Material("Plus");
		dialog.m_PlusSignPrefab = plus;
		dialog.m_LastCardButtonsControl = control;
		dialog.m_Audio_LastCardSuceeded = Parts.Clip("last card");
	}

	/// <summary>Shows the awards as they are earned: header, award name and its description.</summary>
	static void AwardsBoxObject()
	{
		Vector3 center = new Vector3(0, -1.4f, -2);
		GameObject box = Parts.Quad("Awards Box", null, center, new Vector3(8, 2, 1));
		TextMesh header = Text("Header", box.transform, center + new Vector3(0, 0.65f, -0.1f), "AWARD EARNED!");
		TextMesh body = Text("Award", box.transform, center + new Vector3(0, 0.05f, -0.1f), "");
		TextMesh description = Text("Description", box.transform, center + new Vector3(0, -0.55f, -0.1f), "");
		AwardsBox awards = box.AddComponent<AwardsBox>();
		awards.m_TextMesh_Header = header;
		awards.m_TextMesh_Body = body;
		awards.m_TextMesh_Description = description;
		awards.m_AudioClip_Show = Parts.Clip("award");
	}

	/// <summary>The "Saving Stats..." notice shown with the match summary (fades in and out).</summary>
	static void SavingMessageObject()
	{
		Vector3 center = new Vector3(5.4f, -1.5f, -6);
		GameObject go = Parts.Object("Saving Message", null, center);
		Quad("Saving Panel", go.transform, center, new Vector3(3.6f, 0.7f, 1));
		TextMesh caption = Text("Saving Caption", go.transform, center + new Vector3(0, 0, -0.1f), "");
		go.AddComponent<MeshFadeRecursive>();
		go.AddComponent<SavingMessage>().m_Caption = caption;
	}

	/// <summary>
	/// A summary screen, inactive until GamePlayScreen shows it: the four place columns (place,
	/// name, counted-up points, stat values), the caption column, and its menu.
	/// </summary>
	static SummaryScreen3D SummaryScreen(string name, string title, bool isMatch, params string[] buttons)
	{
		GameObject root = Parts.Quad(name, null, new Vector3(0, 0, -5), new Vector3(15.5f, 9.2f, 1));
		Transform t = root.transform;
		Text("Title", t, new Vector3(0, 4.1f, -5.1f), title);
		Text("Place Caption", t, new Vector3(-6.0f, 3.3f, -5.1f), "Place");
		Text("Name Caption", t, new Vector3(-6.0f, 2.7f, -5.1f), "Name");
		Text("Points Caption", t, new Vector3(-6.0f, 2.1f, -5.1f), "Points");
		TextMesh statCaptions = Text("Stat Captions", t, new Vector3(-6.0f, 1.3f, -5.1f), "");

		SummaryScreen3D summary = root.AddComponent<SummaryScreen3D>();
		summary.m_IsMatchSummary = isMatch;
		for (int i = 0; i < 4; i++)
		{
			float x = -3.0f + i * 2.5f;
			summary.m_Places[i] = Text("Place " + (i + 1), t, new Vector3(x, 3.3f, -5.1f), "");
			summary.m_Names[i] = Text("Name " + (i + 1), t, new Vector3(x, 2.7f, -5.1f), "");
			summary.m_Points[i] = Text("Points " + (i + 1), t, new Vector3(x, 2.1f, -5.1f), "").gameObject.AddComponent<AnimateNumber>();
			summary.m_StatValues[i] = Text("Stats " + (i + 1), t, new Vector3(x, 1.3f, -5.1f), "");
		}
		summary.m_StatCaptions = statCaptions;

		GameMenu3D menu = Parts.Menu(name + " Menu", null, new Vector3(0, -2.9f, -5.5f), buttons);
		menu.transform.parent = t;
		PressSound(menu.gameObject);
		summary.m_GameMenu3D = menu;

		root.SetActiveRecursively(false);
		return summary;
	}

	// ------------------------------------------------------------------ effect prefabs

	static CardBlastEffect CardBlastPrefab()
	{
		GameObject prefab = Runner.Prefab("Card Blast");
		CardBlastEffect blast = prefab.AddComponent<CardBlastEffect>();
		blast.m_FireBallPrefab = Emitter("Fire Ball");
		blast.m_SmokeBallPrefab = Emitter("Smoke Ball");
		blast.m_SmallExplosionClip = Parts.Clip("small explosion");
		return blast;
	}

	static NukeEffect NukePrefab()
	{
		GameObject prefab = Runner.Prefab("Nuke");
		NukeEffect nuke = prefab.AddComponent<NukeEffect>();
		nuke.m_FirePlumePrefab = Emitter("Fire Plume");
		nuke.m_SmokePlumePrefab = Emitter("Smoke Plume");
		nuke.m_FireRingPrefab = Emitter("Fire Ring");
		nuke.m_NukeExplosionClip = Parts.Clip("nuke explosion");
		return nuke;
	}

	/// <summary>A scrolling text: its TextMesh and, beside it (not under it), its background.</summary>
	static ScrollingText3D ScrollingTextPrefab()
	{
		GameObject prefab = Runner.Prefab("Scrolling Text");
		ScrollingText3D text = prefab.AddComponent<ScrollingText3D>();
		text.m_TextMesh = Text("Text", prefab.transform, new Vector3(0, 0, -0.1f), "");
		text.m_BackgroundTransform = Quad("Text Background", prefab.transform, Vector3.zero, new Vector3(2.6f, 0.6f, 1)).transform;
		return text;
	}

	static ParticleEmitter Emitter(string name)
	{
		ParticleEmitter emitter = Runner.Prefab(name).AddComponent<ParticleEmitter>();
		emitter.emit = false;
		return emitter;
	}

	// ------------------------------------------------------------------ helpers

	/// <summary>A placeholder quad placed and sized in world units, then put under its parent.</summary>
	static GameObject Quad(string name, Transform parent, Vector3 position, Vector3 size)
	{
		GameObject go = Parts.Quad(name, null, position, size);
		go.transform.parent = parent;
		return go;
	}

	/// <summary>A 3D text placed in world units, then put under its parent.</summary>
	static TextMesh Text(string name, Transform parent, Vector3 position, string text)
	{
		TextMesh textMesh = Parts.Text(name, null, position, text);
		textMesh.transform.parent = parent;
		return textMesh;
	}

	static Material Colored(string name, Color color)
	{
		Material material = Parts.Material(name);
		material.color = color;
		return material;
	}

	static void PressSound(GameObject menu)
	{
		foreach (MainMenuButton button in menu.transform.GetComponentsInChildren<MainMenuButton>())
		{
			button.m_AudioClip_Pressed = Parts.Clip("button");
		}
	}
}
