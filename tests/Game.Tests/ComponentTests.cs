/*
 * Builds small scenes of single game components through Stage.Load, drives them frame by frame
 * with Runner, and checks what Runner.Look reports, the events Runner.TakeEvents returns, or the
 * components' own fields. Values set inside a build lambda are in place before Awake, which has
 * run by the time Stage.Load returns, as the AnimateScale test relies on; Start and input wait for
 * the first Runner.Frame. Screen positions assume the camera Stage.Camera makes, with the world
 * origin at pixel (400, 240), 48 px per world unit and y counting up. Game statics such as
 * SoundOptionsScreen.mSoundEnabled, PauseButton.mGamePaused and the Globals cards are set
 * directly, since a static keeps whatever value an earlier test left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The components no scene places, and what no job reaches of placed ones, each put on
/// a GameObject as a scene would and held to the rule it exists for.
/// </summary>
public class ComponentTests
{
	// ---------------- OnGUI variants ----------------

	[Fact]
	public void GameMenu_ButtonRaisesItsCaption_EmptyCaptionKeepsItsSlot_DisabledInputIsSilent()
	{
		GameMenu menu = null;
		Stage.Load(() =>
		{
			menu = new GameObject("Menu").AddComponent<GameMenu>();
			// The empty middle caption draws no button but keeps its 50 px slot, so with three
			// slots 70 px apart centred on y 240 the outer buttons sit at 240 + 70 = 310 and 240 -
			// 70 = 170.
			menu.m_ButtonCaptions = new[] { "New Game", "", "Quit" };
			menu.m_AudioClip_Pressed = new AudioClip { name = "click" };
		});
		// A static, so it is set here rather than left to an earlier test; the "sound: click"
		// event checked below depends on it.
		SoundOptionsScreen.mSoundEnabled = true;
		var clicked = new List<string>();
		menu.ButtonClicked += (sender, caption) => clicked.Add(caption);
		Runner.Frame();

		// Middle alignment: 50 px buttons 20 apart, centred on the screen; the empty slot is kept.
		Assert.Equal(new[] { "New Game", "Quit" }, Runner.Look().Where(s => s.Kind == "button").Select(s => s.Text));
		Assert.Equal(310f, Stage.Find("button", "New Game").Point.y, 3);
		Assert.Equal(170f, Stage.Find("button", "Quit").Point.y, 3);

		Stage.Click("button", "Quit");
		Assert.Equal(new[] { "Quit" }, clicked);
		Assert.Contains("sound: click", Runner.TakeEvents());

		// With input disabled the click neither raises ButtonClicked nor plays the sound, so
		// clicked keeps its single entry.
		menu.m_DisableInput = true;
		Stage.Click("button", "Quit");
		Assert.Single(clicked);
		Assert.DoesNotContain("sound: click", Runner.TakeEvents());
	}

	[Fact]
	public void GUIMessagePrompt_ShowsItsCaption_ButtonsRunLeftToRight_BypassMutesOnlyTheSound()
	{
		GUIMessagePrompt prompt = null;
		Stage.Load(() =>
		{
			prompt = new GameObject("Prompt").AddComponent<GUIMessagePrompt>();
			prompt.m_GUIContent_Background = new GUIContent("");
			prompt.m_ButtonCaptions = new[] { "Yes", "No" };
			prompt.m_AudioClip_Pressed = new AudioClip { name = "click" };
			// As the first click shows, bypassing audio drops the click sound but still lets
			// ButtonClicked through.
			prompt.m_BypassAudio = true;
			prompt.Caption = "Delete profile?";
		});
		SoundOptionsScreen.mSoundEnabled = true;
		var clicked = new List<string>();
		prompt.ButtonClicked += (sender, caption) => clicked.Add(caption);
		Runner.Frame();

		Assert.NotNull(Stage.Find("box", "Delete profile?"));
		// 200 px buttons 20 apart, the row centred on x = 400.
		Assert.Equal(290f, Stage.Find("button", "Yes").Point.x, 3);
		Assert.Equal(510f, Stage.Find("button", "No").Point.x, 3);

		Stage.Click("button", "No");
		Assert.Equal(new[] { "No" }, clicked);
		Assert.DoesNotContain(Runner.TakeEvents(), e => e.StartsWith("sound:"));
		prompt.m_BypassAudio = false;
		Stage.Click("button", "Yes");
		Assert.Equal(new[] { "No", "Yes" }, clicked);
		Assert.Contains("sound: click", Runner.TakeEvents());
	}

	[Fact]
	public void GUIMessageBox_ShowsItsCaptionInABoxCentredOnItsObject_WhileVisible()
	{
		GUIMessageBox box = null;
		Stage.Load(() =>
		{
			Stage.Camera();
			box = new GameObject("Box").AddComponent<GUIMessageBox>();
			// World (2, 1) lands at pixel (400 + 2 × 48, 240 + 48) = (496, 288), where the box is
			// expected to be centred.
			box.transform.position = new Vector3(2, 1, 0);
		});
		Runner.Frame();
		Assert.NotNull(Stage.Find("box", "GUIMessageBox"));   // the default caption, set at Start

		box.Caption = "Hello";
		Runner.Frame();
		Shown shown = Stage.Find("box", "Hello");
		Assert.Equal(400f + 2 * 48, shown.Point.x, 3);
		Assert.Equal(240f + 1 * 48, shown.Point.y, 3);
		Assert.Equal(5 * 8 * 1.4f, shown.Rect.width, 3);   // the text's size times m_BackgroundScale

		// With m_Visible false the next frame's OnGUI draws no box at all.
		box.m_Visible = false;
		Runner.Frame();
		Assert.DoesNotContain(Runner.Look(), s => s.Kind == "box");
	}

	[Fact]
	public void CardHintBox_ShowsTheSelectedCardBeforeTheHighlightedOne_OnlyWhileEnabled()
	{
		CardHintBox hint = null;
		Stage.Load(() =>
		{
			Stage.Camera();
			hint = new GameObject("Hint").AddComponent<CardHintBox>();
		});
		PlayingCard seven = Card(PlayingCard.Rank.Seven), jack = Card(PlayingCard.Rank.Jack);
		// Both are statics on Globals; the finally block clears them so later tests start with no
		// card chosen or highlighted.
		Globals.mSelectedCard = null;
		Globals.mHighlightedCard = seven;
		try
		{
			Runner.Frame();
			Assert.DoesNotContain(Runner.Look(), s => s.Kind == "box");   // starts disabled

			hint.ToggleEnabled(true);
			Runner.Frame();
			// A highlighted Seven with no selection shows the Seven's caption; once mSelectedCard
			// is set the Jack's caption replaces it, so the selected card wins over the
			// highlighted one.
			Assert.NotNull(Stage.Find("box", "Seven of Hearts\nPoints:  7\nActions:  Skips the next player"));
			Globals.mSelectedCard = jack;
			Runner.Frame();
			Assert.NotNull(Stage.Find("box", jack.Caption));

			hint.ToggleEnabled(false);
			Runner.Frame();
			Assert.DoesNotContain(Runner.Look(), s => s.Kind == "box");
			// Disabling also empties the caption of the GUIMessageBox on the same object, not only
			// its drawing.
			Assert.Equal("", hint.GetComponent<GUIMessageBox>().Caption);
		}
		finally
		{
			Globals.mSelectedCard = Globals.mHighlightedCard = null;
		}
	}

	// A card as an asset: it gets no messages, only its caption is read.
	static PlayingCard Card(PlayingCard.Rank rank)
	{
		// Runner.Prefab marks the object as an asset, which LoadScene leaves standing and FindAll
		// never returns.
		GameObject asset = Runner.Prefab(rank.ToString());
		asset.AddComponent<MeshRenderer>();
		PlayingCard card = asset.AddComponent<PlayingCard>();
		card.m_rank = rank;
		card.m_suit = PlayingCard.Suit.Hearts;
		return card;
	}

	[Fact]
	public void CreditsScreen_ShowsTheVersion_LinkOpensItsSiteWithASound_BackLoadsGameOptions()
	{
		Stage.Load(() =>
		{
			Stage.Camera();
			var back = new GameObject("Back");
			back.transform.position = new Vector3(0, -4, 0);
			back.AddComponent<MeshRenderer>();
			back.AddComponent<Clickable3DObject>();
			Stage.Text(back, "Back");
			var credits = new GameObject("Credits").AddComponent<CreditsScreen>();
			credits.m_MenuButton = back.AddComponent<MainMenuButton>();
			credits.m_Dimensions = new Vector2(500, 300);
			credits.m_GUIStyle_URL.fixedWidth = 240;
			credits.m_GUIStyle_URL.fixedHeight = 20;
			credits.m_AudioClip_LinkPress = new AudioClip { name = "link" };
		});
		// Registered so the Back button's load of GameOptions succeeds; Runner.QueueLoad turns an
		// unregistered name into an error event and loads nothing.
		Runner.RegisterScene("GameOptions", () => { });
		SoundOptionsScreen.mSoundEnabled = true;
		AppGlobal.mVersion = "1.6.5";
		Runner.Frame();
		Assert.Contains(Runner.Look(), shown => shown.Kind == "box" && shown.Text.EndsWith(" ver 1.6.5"));

		Stage.Click("button", "www.RiverbeatPercussion.example");
		List<string> events = Runner.TakeEvents();
		Assert.Contains("url: http://www.RiverbeatPercussion.example", events);
		Assert.Contains("sound: link", events);

		// The Back object at world y = -4 sits at pixel y 240 - 4 × 48 = 48 on the centre column.
		Stage.Click(400, 240 - 4 * 48);   // the 3D "Back" button
		Assert.Equal("GameOptions", Runner.SceneName);
	}

	[Fact]
	public void PlayerStats_ShowsTheProfilesRecords_AwardsPagesStepWithinRange()
	{
		Stage.Load(() => new GameObject("Stats").AddComponent<PlayerStats>());
		ProfileScreen.LoadProfiles(true);
		ProfileScreen.mCurrentProfile = "Ann";
		ProfileScreen.mGameType = ProfileScreen.GameType.Classic;
		ProfileScreen.mDifficulty = ProfileScreen.Difficulty.Normal;
		ProfileScreen.CreateNewProfile("Ann");
		ProfileScreen.GetRecords("Ann", out XmlNode records);
		((XmlElement)records).SetAttribute("Matches_Played", "3");
		Runner.Frame();
		Assert.NotNull(Stage.Find("box", "Classic - Normal - Player Record: Ann"));
		Assert.NotNull(Stage.Find("label", "3"));   // the matches played

		Stage.Click("button", "Awards");
		// The awards page starts at the first of 15 awards; Previous is withheld there, while Next
		// steps one award on.
		Assert.NotNull(Stage.Find("box", "Classic - Normal - Awards: Ann   ( 0 of 15 )"));
		Assert.NotNull(Stage.Find("label", "Drawless Round"));
		Assert.Null(Stage.Find("button", "Previous"));   // not drawn at the first award
		Stage.Click("button", "Next");
		Assert.NotNull(Stage.Find("label", "Drawless Match"));
		Assert.NotNull(Stage.Find("button", "Previous"));
	}

	[Fact]
	public void ScrollingText_MovesItsCaptionByItsVelocityEachStep_HidesAfterItsLifetime_FlashesEvenly_ACaptionShownAfterAHideOutlivesTheOldTimers()
	{
		ScrollingText text = null;
		Stage.Load(() =>
		{
			Stage.Camera();
			var go = new GameObject("Scrolling");
			go.AddComponent<GUIMessageBox>();
			text = go.AddComponent<ScrollingText>();
		});
		PauseButton.mGamePaused = false;
		Runner.Frame();
		Assert.DoesNotContain(Runner.Look(), s => s.Kind == "box");   // hidden at Start

		// The caption is shown now with a 1 s lifetime, so end is when it should expire.
		float end = Runner.Time + 1f;
		text.ShowScrolling("+50", new Vector3(0, 0, 0), new Vector2(0.1f, 0), 1f);
		// The velocity is applied per frame, not per second: 25 frames × 0.1 = 2.5 units, which is
		// pixel 400 + 2.5 × 48 = 520.
		for (int i = 0; i < 25; i++) Runner.Frame();
		Assert.Equal(2.5f, text.transform.position.x, 3);
		Assert.Equal(400f + 2.5f * 48, Stage.Find("box", "+50").Point.x, 1);

		// Past the 1 s lifetime the caption is hidden, and one more frame shows it has stopped:
		// IsActive is false and the position no longer moves.
		Stage.RunTo(end + 0.05f);
		float x = text.transform.position.x;
		Runner.Frame();
		Assert.False(text.IsActive);
		Assert.DoesNotContain(Runner.Look(), s => s.Kind == "box");
		Assert.Equal(x, text.transform.position.x);

		FlashThenShowAfterAHide(caption => text.ShowFlashingTimed(caption, Vector3.zero),
			caption => text.ShowScrolling(caption, Vector3.zero, new Vector2(), 1f), text.Hide, caption => Stage.Find("box", caption) != null);
	}

	/// <summary>The GamePlay scene's 3D scrolling text (EffectManager's pool), as its prefab holds it.</summary>
	[Fact]
	public void ScrollingText3D_FlashingTimedTogglesEvenlyOverItsLifetime_ACaptionShownAfterAHideOutlivesTheOldTimers()
	{
		ScrollingText3D text = null;
		Stage.Load(() =>
		{
			Stage.Camera();
			var go = new GameObject("Scrolling Text");
			text = go.AddComponent<ScrollingText3D>();
			text.m_TextMesh = Stage.Text(go, "");
			text.m_TextMesh.renderer.sharedMaterial = new Material();
			var background = new GameObject("Text Background");
			background.transform.parent = go.transform;
			background.AddComponent<MeshRenderer>();
			text.m_BackgroundTransform = background.transform;
		});
		// PauseButton.mGamePaused is a static, so it is cleared before the timed captions are run.
		PauseButton.mGamePaused = false;
		Runner.Frame();
		FlashThenShowAfterAHide(caption => text.ShowFlashingTimed(caption, Vector3.zero),
			caption => text.ShowScrolling(caption, Vector3.zero, new Vector2(), 1f), text.Hide, caption => Stage.Find("text", caption) != null);
	}

	/// <summary>
	/// ShowFlashingTimed with its defaults (two flashes over 3 s), then a caption scrolling for 1 s,
	/// hidden at 0.5 s and followed by another.
	/// </summary>
	static void FlashThenShowAfterAHide(Action<string> flash, Action<string> scroll, Action hide, Func<string, bool> shown)
	{
		// Two flashes over 3 s leave the caption shown at 1 s and hidden at 2 s; running on to 3.1
		// s lets the flash timers finish before the scrolling checks.
		float start = Runner.Time;
		flash("SKIPPED");
		Stage.RunTo(start + 1f);
		Assert.True(shown("SKIPPED"));
		Stage.RunTo(start + 2f);
		Assert.False(shown("SKIPPED"));   // hidden by the first flash, at 1.5 s
		Stage.RunTo(start + 3.1f);

		start = Runner.Time;
		scroll("REVERSE");
		Stage.RunTo(start + 0.5f);
		// Hidden at 0.5 s, then a fresh 1 s caption: if REVERSE's timer, due at 1 s, still ran it
		// would hide PLAY AGAIN by 1.2 s; PLAY AGAIN's own timer, due at 1.5 s, hides it by 1.6 s.
		hide();
		scroll("PLAY AGAIN");
		Stage.RunTo(start + 1.2f);
		Assert.True(shown("PLAY AGAIN"));   // the first caption's Hide, due at 1 s, is gone
		Stage.RunTo(start + 1.6f);
		Assert.False(shown("PLAY AGAIN"));
	}

	// ---------------- placed parts no job reaches ----------------

	[Fact]
	public void Clickable3DObject_WithNoRendererOfItsOwn_IsHitOnItsChildsBounds()
	{
		Clickable3DObject label = null;
		Stage.Load(() =>
		{
			Stage.Camera();
			label = new GameObject("Label").AddComponent<Clickable3DObject>();
			Stage.Text(label.gameObject, "Sign In");
		});
		int released = 0;
		label.OnMouseUp += sender => released++;
		// A click 2 units (96 px) to the right of the label misses and the one at its centre hits,
		// so exactly one release is counted and no error event appears.
		Stage.Click(400 + 2 * 48, 240);   // beside it
		Stage.Click(400, 240);
		Assert.Equal(1, released);
		Assert.DoesNotContain(Runner.TakeEvents(), e => e.StartsWith("error:"));
	}

	[Fact]
	public void LoadScreen_ASceneWithItsOwnOverlay_ReplacesTheShownOneWhole()
	{
		Stage.Load(() =>
		{
			Stage.Camera();
			var go = new GameObject("LoadScreen");
			go.AddComponent<GUITexture>();
			go.AddComponent<LoadScreen>().m_GUIStyle_Caption = new GUIStyle();
		});
		Runner.Frame();
		// Load enables the overlay at once; three frames later only one GUITexture is left and it
		// is disabled.
		LoadScreen.Load("T");
		Assert.True(LoadScreen.instance.guiTexture.enabled);
		Frames(3);
		Assert.Equal(new[] { false }, Runner.FindAll<GUITexture>().Select(t => t.enabled));
	}

	// ---------------- animations ----------------

	[Fact]
	public void AnimateHover_RisesByItsDistanceThenSinksBackToItsStart()
	{
		Transform t = null;
		Stage.Load(() =>
		{
			var go = new GameObject("Hover");
			go.transform.position = new Vector3(0, 1, 0);
			var hover = go.AddComponent<AnimateHover>();
			hover.m_HoverDistance = 0.5f;
			hover.m_HoverSpeed = 1f;
			t = go.transform;
		});
		// The 0.021 margins below allow one 0.02 step past each limit, the top at 1 + 0.5 = 1.5
		// and the bottom at 1.
		List<float> ys = Track(() => t.position.y, 1.5f);
		int top = ys.IndexOf(ys.Max());
		Assert.InRange(ys[top], 1.5f, 1.521f);   // a limit may be passed by one step
		Assert.InRange(ys.Skip(top).Min(), 0.979f, 1.0f);
		Assert.True(ys.Last() > ys.Skip(top).Min());   // rising again
	}

	[Fact]
	public void AnimatePosition_TravelsToItsFarEnd_SnapsThereAndBack_InitializeRestartsFromTheStart()
	{
		Transform t = null;
		AnimatePosition mover = null;
		Stage.Load(() =>
		{
			var go = new GameObject("Mover");
			go.transform.position = new Vector3(1, 0, 0);
			mover = go.AddComponent<AnimatePosition>();
			mover.m_HoverDistance = 2;
			mover.m_HoverSpeed = new Vector3(1, 0, 0);
			t = go.transform;
		});
		List<float> xs = Track(() => t.position.x, 4.5f);
		// 1 + 1 × 2 = 3; IndexOf compares floats exactly, so this finds the frame where the mover
		// snapped to its far end, and 1 must later appear exactly as it snaps back.
		int far = xs.IndexOf(3f);   // start + speed * distance
		Assert.True(far > 0);
		Assert.Contains(1f, xs.Skip(far));
		Assert.InRange(xs.Max(), 3f, 3.021f);
		Assert.InRange(xs.Min(), 0.979f, 1f);

		mover.Initialize();
		// Initialize puts the object back at its start at once; the next frame moves it 1 × 0.02
		// forward to 1.02.
		Assert.Equal(1f, t.position.x);
		Runner.Frame();
		Assert.Equal(1.02f, t.position.x, 4);   // forward again
	}

	[Fact]
	public void AnimateRotation_SpinsAtItsSpeed_EachEnableResetsThePoseAndTheSpeed()
	{
		GameObject go = null;
		Stage.Load(() =>
		{
			go = new GameObject("Spinner");
			go.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 10));
			go.AddComponent<AnimateRotation>().m_rotationSpeed = new Vector3(0, 0, 90);
		});
		Frames(50);
		// 50 frames are 1 s at 90 degrees per second, so 10 + 90 = 100.
		Assert.Equal(100f, go.transform.eulerAngles.z, 2);

		go.GetComponent<AnimateRotation>().m_rotationSpeed = new Vector3(0, 0, 360);
		go.active = false;
		go.active = true;
		// Deactivating and reactivating restores the starting 10 degrees; the 360 degree speed set
		// above is dropped, so 25 frames (0.5 s) at 90 add 45 to give 55.
		Assert.Equal(10f, go.transform.eulerAngles.z, 2);
		Frames(25);
		Assert.Equal(55f, go.transform.eulerAngles.z, 2);   // the speed taken in Awake
	}

	[Fact]
	public void AnimateScale_PingPongGrowsToItsMaximum_SwapsItsBoundsAndShrinksBack()
	{
		Transform t = null;
		Stage.Load(() =>
		{
			var go = new GameObject("Scaled");
			go.transform.localScale = new Vector3(2, 2, 2);
			var scale = go.AddComponent<AnimateScale>();
			scale.m_MinScalePercentage = 0.5f;
			scale.m_MaxScalePercentage = 1f;
			scale.m_Increment = 1f;
			scale.m_AnimationType = AnimateScale.AnimationType.PingPong;
			t = go.transform;
		});
		Assert.Equal(1f, t.localScale.x);   // Awake: the default scale times the minimum
		// Growing runs from 2 × 0.5 = 1 up to 2 × 1 = 2; the 0.041 margins allow one step past
		// either bound before the direction flips.
		List<float> xs = Track(() => t.localScale.x, 1.5f);
		int top = xs.IndexOf(xs.Max());
		Assert.InRange(xs[top], 2f, 2.041f);
		Assert.InRange(xs.Skip(top).Min(), 0.959f, 1f);
		Assert.True(xs.Last() > xs.Skip(top).Min());   // growing again
	}

	[Fact]
	public void AnimateVisibility_ShowsForItsVisibleTime_ThenHidesItsRenderersAndItsChildrensForItsHiddenTime()
	{
		MeshRenderer own = null, child = null;
		Stage.Load(() =>
		{
			var go = new GameObject("Blinking");
			var blink = go.AddComponent<AnimateVisibility>();
			blink.m_VisibleDuration = 1f;
			blink.m_HiddenDuration = 0.5f;
			own = go.GetComponent<MeshRenderer>();
			var c = new GameObject("Child");
			c.transform.parent = go.transform;
			child = c.AddComponent<MeshRenderer>();
		});
		bool[] At(float time)
		{
			Stage.RunTo(time);
			return new[] { own.enabled, child.enabled };
		}
		// With 1 s shown and 0.5 s hidden the cycle is 1.5 s: shown in 0 to 1 and 1.5 to 2.5,
		// hidden in 1 to 1.5 and 2.5 to 3, and the four sample times fall one in each.
		Assert.Equal(new[] { true, true }, At(0.9f));
		Assert.Equal(new[] { false, false }, At(1.3f));
		Assert.Equal(new[] { true, true }, At(1.9f));
		Assert.Equal(new[] { false, false }, At(2.8f));
	}

	[Fact]
	public void AnimateNumber_CountsUpByAtMostMaxIncrementPerStep_ThenRaisesComplete()
	{
		AnimateNumber number = null;
		Stage.Load(() => number = new GameObject("Score").AddComponent<AnimateNumber>());
		int completed = 0;
		number.OnAnimationComplete += sender => completed++;
		// Starting at 5, adding at most 10 at a time with steps more than 0.1 s apart: adding 23
		// shows 15, then 25, then the remaining 3 to reach 28.
		number.Initialize(5, 10, 0.1f);
		number.StartAnimation(23);

		var shown = new List<string> { number.m_TextMesh.text };
		var times = new List<float>();
		while (Runner.Time < 1f)
		{
			Runner.Frame();
			if (number.m_TextMesh.text != shown.Last())
			{
				shown.Add(number.m_TextMesh.text);
				times.Add(Runner.Time);
			}
		}
		Assert.Equal(new[] { "5", "15", "25", "28" }, shown);
		Assert.All(times.Zip(times.Skip(1), (a, b) => b - a), gap => Assert.True(gap > 0.1f));
		Assert.Equal(1, completed);

		number.StartAnimation(0);   // nothing to add completes at once
		Assert.Equal(2, completed);
	}

	[Fact]
	public void PulsingText_GrowsByItsIncrementOverASwitch_ThenShrinksBackButNotBelowItsStartSize()
	{
		Transform t = null;
		Stage.Load(() =>
		{
			var go = new GameObject("Pulsing");
			go.transform.localScale = new Vector3(2, 2, 2);
			go.AddComponent<PulsingText>();   // 0.1 per second, switching every second, up to 2x
			t = go.transform;
		});
		// Running to 3.02 s puts the last reading just after the third second has ended.
		List<float> xs = Track(() => t.localScale.x, 3.02f);
		Assert.Equal(2f, xs.Min());
		Assert.Equal(2.2f, xs.Max(), 3);   // 1.0 to 1.1 of the start size in the second second
		Assert.Equal(2f, xs.Last(), 3);   // and back in the third
	}

	// ---------------- cursors, counters, logs ----------------

	[Fact]
	public void CustomCursor_HidesTheSystemPointer_AndDrawsItsPictureAtTheMouse()
	{
		Screen.showCursor = true;
		Stage.Load(() => new GameObject("Cursor").AddComponent<CustomCursor>().m_Texture = new Texture());
		Runner.MousePosition = new Vector3(100, 200, 0);
		Runner.Frame();
		Shown picture = Runner.Look().Single(s => s.Kind == "texture");
		// Look's rects count y upward from the bottom, so a picture whose top is at the pointer's
		// y 200 has its bottom edge at 190, 10 px lower.
		Assert.Equal((100f, 190f, 10f), (picture.Rect.x, picture.Rect.y, picture.Rect.width));   // top-left at the pointer
		// The game only sets Screen.showCursor (unity-surface.txt); the stand-in keeps its getter internal.
		Assert.False((bool)typeof(Screen).GetProperty("showCursor").GetGetMethod(true).Invoke(null, null));
	}

	[Fact]
	public void HandCursor_DrawsItsPictureAtTheMouseOnlyWhileTheButtonIsHeld()
	{
		Stage.Load(() => new GameObject("Hand").AddComponent<HandCursor>().cursorImage = new Texture());
		Runner.MousePosition = new Vector3(300, 100, 0);
		Runner.Frame();
		Assert.DoesNotContain(Runner.Look(), s => s.Kind == "texture");
		Runner.MouseHeld = true;
		Runner.Frame();
		Shown hand = Runner.Look().Single(s => s.Kind == "texture");
		// The same bottom-up rect: a 32 px picture topped at the pointer's y 100 starts at 100 -
		// 32 = 68.
		Assert.Equal((300f, 68f, 32f, 32f), (hand.Rect.x, hand.Rect.y, hand.Rect.width, hand.Rect.height));
	}

	[Fact]
	public void FrameCounter_ReportsTheFramesCountedInEachFullSecond()
	{
		Stage.Load(() => new GameObject("FPS").AddComponent<FrameCounter>());
		Stage.RunTo(0.5f);
		Assert.NotNull(Stage.Find("label", "FPS: 0"));   // no full second yet
		Stage.RunTo(1.5f);
		// A second of 0.02 s frames is 50 frames; at 0.5 s no second has been completed, so 0 is
		// shown.
		Assert.NotNull(Stage.Find("label", "FPS: 50"));   // frames of 0.02 s
	}

	[Fact]
	public void GameChatLog_ClearsItsTextWhenTheSceneStarts()
	{
		TextMesh log = null;
		Stage.Load(() =>
		{
			Stage.Camera();
			var go = new GameObject("ChatLog");
			go.AddComponent<GameChatLog>();
			log = Stage.Text(go, "editor text");
		});
		Assert.NotNull(Stage.Find("text", "editor text"));
		Runner.Frame();
		// Start emptied the text, and Runner.Look leaves out a TextMesh with empty text, so
		// nothing of it is shown.
		Assert.Equal("", log.text);
		Assert.DoesNotContain(Runner.Look(), s => s.Kind == "text");
	}

	// ---------------- input ----------------

	public class Receiver : MonoBehaviour
	{
		public readonly List<string> Got = new List<string>();
		void OnMouseDown() => Got.Add("down");
		void OnMouseUp() => Got.Add("up");
	}

	[Fact]
	public void GUIInputListener_SendsPressAndReleaseToTheGUIElementUnderTheMouse_MenuButtonRestartActsOnPress()
	{
		Receiver receiver = null;
		Stage.Load(() =>
		{
			Stage.Camera().gameObject.AddComponent<GUILayer>();
			new GameObject("Listener").AddComponent<GUIInputListener>();
			// Viewport x 0.25 and 0.75 are pixels 200 and 600 on the 800 px wide screen these
			// checks assume.
			receiver = GuiElement("Receiver", 0.25f).AddComponent<Receiver>();
			GuiElement("Restart", 0.75f).AddComponent<MenuButton>().m_ButtonType = MenuButton.ButtonType.Restart;
		});
		Stage.Click(200, 240);
		Assert.Equal(new[] { "down", "up" }, receiver.Got);
		// x 400 lies between the two 40 px squares, 180 to 220 and 580 to 620.
		Stage.Click(400, 240);   // over no element
		Assert.Equal(2, receiver.Got.Count);

		// Restart calls Globals.ResetMatch, whose first steps clear the round (the rest needs a Deck).
		Globals.mRound = 3;
		// Pressing over Restart resets the round in the frame of the press, before any release.
		Runner.MousePosition = new Vector3(600, 240, 0);
		Runner.MouseHeld = true;
		Runner.Frame();
		Assert.Equal(0, Globals.mRound);
		Runner.MouseHeld = false;
		Runner.Frame();
	}

	// A GUITexture 40 px square centred at viewport (x, 0.5).
	static GameObject GuiElement(string name, float x)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, 0.5f, 0);
		// With a zero scale the pixel inset alone sizes the element, as in Unity's GUITexture: -20
		// to 20 around the centre, a 40 px square.
		go.transform.localScale = Vector3.zero;
		go.AddComponent<GUITexture>().pixelInset = new Rect(-20, -20, 40, 40);
		return go;
	}

	[Fact]
	public void ScrollBar_DragOnTheBarReportsTheButtonOffsetAsAPercentageOfTheTrack()
	{
		var reported = new List<float>();
		ScrollBar bar = Bar(ScrollBar.ScrollDirection.Horizontal, reported);   // the track runs -4.4 .. 4.4

		Runner.MouseHeld = true;
		// A quarter along the 8.8 unit track is -4.4 + 0.25 × 8.8 = -2.2, pixel 400 - 2.2 × 48 ≈
		// 294.
		Runner.MousePosition = new Vector3(400 - 2.2f * 48, 240, 0);   // a quarter along
		Runner.Frame();
		Assert.Equal(0.25f, reported.Last(), 3);
		Assert.Equal(-2.2f, bar.GetComponentInChildren<ScrollBarButton>().transform.position.x, 3);
		Runner.MousePosition = new Vector3(790, 400, 0);   // off the bar but still held: clamped at the end
		Runner.Frame();
		Assert.Equal(1f, reported.Last(), 3);

		Runner.MouseHeld = false;
		Runner.Frame();
		int count = reported.Count;
		// The drag ended with the release; a new press at (790, 400), off the bar, reports
		// nothing.
		Runner.MouseHeld = true;   // a press off the bar starts no drag
		Runner.Frame();
		Assert.Equal(count, reported.Count);
	}

	[Fact]
	public void ScrollBar_VerticalSetPositionForPercentage_PlacesTheButtonDownFromTheTop_ReportsThatPercentage()
	{
		var reported = new List<float>();
		ScrollBar bar = Bar(ScrollBar.ScrollDirection.Vertical, reported);   // the track runs 4.4 .. -4.4

		// Vertical runs from the top: 4.4 - 0.25 × 8.8 = 2.2.
		bar.SetPositionForPercentage(0.25f);
		Assert.Equal(0.25f, reported.Last(), 2);
		Assert.Equal(2.2f, bar.GetComponentInChildren<ScrollBarButton>().transform.position.y, 2);
	}

	/// <summary>
	/// An initialized bar 10 long (-5 .. 5) along direction, with a button 1 long, at the centre of
	/// the screen; what it reports goes to reported.
	/// </summary>
	static ScrollBar Bar(ScrollBar.ScrollDirection direction, List<float> reported)
	{
		ScrollBar bar = null;
		bool vertical = direction == ScrollBar.ScrollDirection.Vertical;
		Stage.Load(() =>
		{
			Stage.Camera();
			var go = new GameObject("Bar");
			go.transform.localScale = vertical ? new Vector3(1, 10, 1) : new Vector3(10, 1, 1);
			go.AddComponent<MeshRenderer>();
			bar = go.AddComponent<ScrollBar>();
			bar.m_ScrollDirection = direction;
			var button = new GameObject("Button");
			button.transform.parent = go.transform;
			// 0.1 of the parent's 10 makes the button one unit long along the bar.
			button.transform.localScale = vertical ? new Vector3(1, 0.1f, 1) : new Vector3(0.1f, 1, 1);
			button.AddComponent<MeshRenderer>();
			button.AddComponent<ScrollBarButton>();
		});
		// Initialize is called after the load, and OnScroll is hooked after that, so only moves
		// made later are reported.
		bar.Initialize();
		bar.OnScroll += (sender, button, percentage) => reported.Add(percentage);
		return bar;
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Runner.Frame();
	}

	// The value after each frame until the game time reaches the given seconds.
	static List<float> Track(Func<float> read, float seconds)
	{
		var values = new List<float>();
		// The 0.001 margin absorbs float error in Runner.Time: at 1.5 s, 75 frames give 75 × 0.02
		// as a float that may land just under 1.5, which would otherwise take a 76th frame.
		while (Runner.Time < seconds - 0.001f)
		{
			Runner.Frame();
			values.Add(read());
		}
		return values;
	}
}
