/*
 * Drives the game as a user would. Each test opens one or more Sessions, each a fresh load of the
 * game with its own preferences file. It clicks captions and types commands, then checks the
 * scene, texts and events that look reports. Reopening a Session on an earlier Session's
 * preferences path checks what survives a restart. Launch waits out the logo, so most tests begin
 * at the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The start, the menus and the screens they lead to, driven through the host's
/// typed commands as a user would: click a caption, read what `look` shows.
/// </summary>
public class StartJobTests
{
	[Fact]
	public void LogoShows_ThenAboutThreeSecondsLaterTheMainMenu()
	{
		// A default Session starts in the Logo scene.
		using (var s = new Session())
		{
			Seen logo = s.Look();
			Assert.Equal("Logo", logo.Scene);
			Assert.Contains(logo.Objects, o => o.StartsWith("Logo at "));
			Assert.Contains("play: menu on Music", logo.Events);

			// The logo is still up at 2.5 s and gone by 4 s in total, so the switch happens in
			// between.
			s.Do("wait 2.5");
			Assert.Equal("Logo", s.Look().Scene);

			s.Do("wait 1.5");
			Seen menu = s.Look();
			Assert.Equal("Splash", menu.Scene);
			// Texts come in on-screen order, so the whole menu is compared at once.
			Assert.Equal(new[] { "Start Game", "Leaderboard", "Help & Options", "Quit" }, menu.Texts);
			Assert.Contains("load: Splash", menu.Events);
		}
	}

	[Fact]
	public void MainMenu_EachButtonReachesItsScreen_QuitEndsTheProgram()
	{
		// Each entry gives the button, the scene it should reach, and one text that scene must
		// show.
		var screens = new[] { ("Start Game", "Profiles", "Back"), ("Leaderboard", "Leaderboard", "Rank"), ("Help & Options", "GameOptions", "How To Play") };
		foreach (var (button, scene, shown) in screens)
		{
			// A fresh Session per button, so every button is clicked from the main menu.
			using (Session s = Launch())
			{
				s.Click(button);
				Seen screen = s.Look();
				Assert.Equal(scene, screen.Scene);
				Assert.Contains(shown, screen.Texts);
			}
		}
		using (Session s = Launch())
		{
			s.Click("Quit");
			Assert.Contains("quit", s.Look().Events);
		}
	}

	[Fact]
	public void Profiles_CreateRefuseCancelDeleteSelect_KeptAfterRestart()
	{
		string prefs;
		using (Session s = Launch())
		{
			// The path is kept so that the second Session reopens the same saved profiles.
			prefs = s.PrefsPath;
			s.Click("Start Game");
			Seen empty = s.Look();
			// The first text is the sign-in line, which later checks skip with Skip(1); each of
			// the three empty slots reads New Profile.
			Assert.Equal(new[] { "Not signed in to Leaderboard", "New Profile", "New Profile", "New Profile", "Back" }, empty.Texts);
			Assert.DoesNotContain(empty.Objects, o => o.StartsWith("Delete"));

			// Alice is confirmed with the return key and Carol with the OK button, so both ways of
			// confirming are covered.
			MakeProfile(s, "Alice");
			s.Click("New Profile");
			s.Do("type Carol");
			s.Click("OK");
			Seen two = s.Look();
			Assert.Equal(new[] { "Alice", "Carol", "New Profile", "Back" }, two.Texts.Skip(1));
			// Delete objects are numbered by slot, and there is one for each filled slot.
			Assert.Contains(two.Objects, o => o.StartsWith("Delete 1 at "));
			Assert.Contains(two.Objects, o => o.StartsWith("Delete 2 at "));

			// Refused names: the slot caption itself, names with < or >, and a duplicate. Each is
			// followed by Cancel to close the message.
			var refused = new[]
			{
				("New Profile", "Invalid Name.  Enter a Different Name."),
				("Al<ice", "Invalid Name.  Enter a Different Name."),
				("Al>ice", "Invalid Name.  Enter a Different Name."),
				("Alice", "Profile Exists.  Enter a Different Name."),
			};
			foreach (var (name, message) in refused)
			{
				MakeProfile(s, name);
				Assert.Contains(message, s.Look().Texts);
				s.Click("Cancel");
			}
			s.Click("New Profile");
			s.Do("type Bob");
			// Cancel discards the typed name, so the list is unchanged.
			s.Click("Cancel");
			Assert.Equal(new[] { "Alice", "Carol", "New Profile", "Back" }, s.Look().Texts.Skip(1));
		}

		// Profiles made in the first Session must still be listed after this restart.
		using (Session s = Launch(prefs))
		{
			s.Click("Start Game");
			Assert.Equal(new[] { "Alice", "Carol", "New Profile", "Back" }, s.Look().Texts.Skip(1));

			// Profile 1 is deleted by clicking at the position that look reports for its Delete
			// object.
			ClickObject(s, "Delete 1");
			Assert.Equal(new[] { "Yes", "No", "Delete this profile?" }, s.Look().Texts.Skip(1));
			s.Click("No");
			Assert.Equal(new[] { "Alice", "Carol", "New Profile", "Back" }, s.Look().Texts.Skip(1));
			ClickObject(s, "Delete 1");
			s.Click("Yes");
			// Carol moves to the first slot, leaving two empty slots.
			Assert.Equal(new[] { "Carol", "New Profile", "New Profile", "Back" }, s.Look().Texts.Skip(1));

			s.Click("Back");
			Assert.Equal("Splash", s.Look().Scene);
			s.Click("Start Game");
			s.Click("Carol");
			Seen gameType = s.Look();
			Assert.Equal("GameType", gameType.Scene);
			Assert.Equal(new[] { "Game Type", "Classic", "Elimination", "Back" }, gameType.Texts);
		}
	}

	[Fact]
	public void GameTypeDifficultyProfileOptions_LeadWhereTheCodeSays()
	{
		using (Session s = Launch())
		{
			s.Click("Start Game");
			MakeProfile(s, "Alice");
			s.Click("Alice");
			// Back from GameType returns to Profiles.
			s.Click("Back");
			Assert.Equal("Profiles", s.Look().Scene);
			s.Click("Alice");
			s.Click("Classic");
			Seen difficulty = s.Look();
			Assert.Equal("Difficulty", difficulty.Scene);
			Assert.Equal(new[] { "Difficulty", "Easy", "Normal", "Hard", "Back" }, difficulty.Texts);
			s.Click("Back");
			Assert.Equal("GameType", s.Look().Scene);

			s.Click("Classic");
			s.Click("Hard");
			Seen options = s.Look();
			Assert.Equal("ProfileOptions", options.Scene);
			// The header joins the profile, the game type and the difficulty.
			Assert.Equal(new[] { "Alice - Classic - Hard", "Begin Match", "View Record", "Change Difficulty", "Back" }, options.Texts);

			s.Click("Back");
			Assert.Equal("Profiles", s.Look().Scene);
			s.Click("Alice");
			s.Click("Elimination");
			s.Click("Easy");
			Assert.Equal("Alice - Elimination - Easy", s.Look().Texts[0]);
			// After a new difficulty is picked, the screen returns to ProfileOptions with the
			// header updated.
			s.Click("Change Difficulty");
			Assert.Equal("Difficulty", s.Look().Scene);
			s.Click("Normal");
			Assert.Equal("Alice - Elimination - Normal", s.Look().Texts[0]);

			s.Click("Begin Match");
			Seen match = s.Look();
			Assert.Equal("GamePlay", match.Scene);
			Assert.Contains("load: GamePlay", match.Events);
		}
	}

	[Fact]
	public void RecordsAndAwards_ForTheChosenProfile()
	{
		using (Session s = Launch())
		{
			s.Click("Start Game");
			MakeProfile(s, "Alice");
			s.Click("Alice");
			s.Click("Classic");
			s.Click("Hard");
			s.Click("View Record");
			Seen record = s.Look();
			Assert.Equal("PlayerRecords", record.Scene);
			Assert.Equal("Hard - Player Record: Alice", record.Texts[0]);
			// A new profile's record shows only zeros: no text starts with 1 to 9.
			Assert.Equal(14, record.Texts.Count(t => t == "0"));
			Assert.Equal(3, record.Texts.Count(t => t == "0 %"));
			Assert.Contains("0.00", record.Texts);
			Assert.DoesNotContain(record.Texts, t => Regex.IsMatch(t, "^[1-9]"));

			s.Click("Awards");
			Seen first = s.Look();
			Assert.Equal("PlayerAwards", first.Scene);
			// The first award page has a Next but no Last.
			Assert.Equal(new[] { "Classic - Hard - Awards: Alice   ( 0 of 15 )", "1", "Drawless Round", "Win a round without drawing a single card ", "Records", "Next" }, first.Texts);
			s.Click("Next");
			Seen second = s.Look();
			Assert.Equal(new[] { "2", "Drawless Match" }, second.Texts.Skip(1).Take(2));
			Assert.Contains("Last", second.Texts);
			s.Click("Last");
			Assert.Equal(first.Texts, s.Look().Texts);

			// 14 more clicks on Next move from page 1 to page 15, which has Last but no Next.
			for (int i = 0; i < 14; i++)
			{
				s.Click("Next");
			}
			Seen last = s.Look();
			Assert.Equal(new[] { "15", "Two Impossible" }, last.Texts.Skip(1).Take(2));
			Assert.Contains("Last", last.Texts);
			Assert.DoesNotContain("Next", last.Texts);

			s.Click("Records");
			Assert.Equal("PlayerRecords", s.Look().Scene);
			// Back from the records returns to the profile's options.
			s.Click("Back");
			Assert.Equal("ProfileOptions", s.Look().Scene);
		}
	}

	[Fact]
	public void HelpAndOptions_HowToPlay_Credits_Audio_Back()
	{
		string prefs;
		using (Session s = Launch())
		{
			prefs = s.PrefsPath;
			s.Click("Help & Options");
			Assert.Equal(new[] { "Help & Options", "How To Play", "Credits", "Audio", "Back" }, s.Look().Texts);

			s.Click("How To Play");
			Seen page1 = s.Look();
			Assert.Equal("Help", page1.Scene);
			Assert.Contains("1 / 19", page1.Texts);
			Assert.Contains("High Carding For Dealer", page1.Texts);
			Assert.Contains(page1.Texts, t => t.StartsWith("Before the first round of every match the Dealer"));
			s.Click("Next");
			Seen page2 = s.Look();
			Assert.Contains("2 / 19", page2.Texts);
			Assert.Contains("High Carding (Continued)", page2.Texts);
			Assert.Contains(page2.Texts, t => t.StartsWith("On all subsequent rounds in a match"));
			s.Click("Previous");
			Assert.Equal(page1.Texts, s.Look().Texts);
			s.Click("Back");
			Assert.Equal("GameOptions", s.Look().Scene);

			s.Click("Credits");
			Seen credits = s.Look();
			Assert.Equal("Credits", credits.Scene);
			Assert.Contains("ver. " + AppGlobal.mVersion, credits.Texts);
			Assert.Contains("Copyright © 2008-" + DateTime.Now.Year + " Northwind Pixel Studio,  All rights reserved.", credits.Texts);
			s.Click("Game: Northwind Pixel Studio");
			s.Click("Music: Riverbeat Percussion");
			// The two credit lines open one URL each, in the order they were clicked.
			List<string> opened = s.Look().Events.Where(e => e.StartsWith("url: ")).ToList();
			Assert.Equal(new[] { "url: http://www.northwindpixel.example", "url: http://www.RiverbeatPercussion.example" }, opened);
			s.Click("Back");
			Assert.Equal("GameOptions", s.Look().Scene);

			s.Click("Audio");
			Assert.Equal(new[] { "Audio", "Sound: On", "Music: On", "Back" }, s.Look().Texts);
			s.Click("Sound: On");
			s.Click("Music: On");
			Seen off = s.Look();
			Assert.Equal(new[] { "Audio", "Sound: Off", "Music: Off", "Back" }, off.Texts);
			// Turning music off stops the Music channel.
			Assert.Contains("stop: Music", off.Events);
		}

		// A plain Session rather than Launch, so the logo's start is visible: with music saved
		// off, nothing plays at launch.
		using (Session s = new Session(prefsPath: prefs))
		{
			Assert.DoesNotContain(s.Look().Events, e => e.StartsWith("play: "));
			s.Do("wait 4");
			s.Click("Help & Options");
			s.Click("Audio");
			Seen kept = s.Look();
			Assert.Equal(new[] { "Audio", "Sound: Off", "Music: Off", "Back" }, kept.Texts);
			// With sound saved off, the clicks make no sound events.
			Assert.DoesNotContain(kept.Events, e => e.StartsWith("sound: "));

			s.Click("Music: Off");
			s.Click("Sound: Off");
			Seen on = s.Look();
			Assert.Equal(new[] { "Audio", "Sound: On", "Music: On", "Back" }, on.Texts);
			// Turning music back on restarts the menu music.
			Assert.Contains("play: menu on Music", on.Events);

			s.Click("Back");
			Assert.Equal("GameOptions", s.Look().Scene);
			s.Click("Back");
			Assert.Equal("Splash", s.Look().Scene);
		}
	}

	// ------------------------------------------------------------------ helpers



	/// <summary>A start of the program that has waited out the logo: the main menu.</summary>
	static Session Launch(string prefs = null)
	{
		var s = new Session(prefsPath: prefs);
		// 4 s is past the logo's switch, which comes after 2.5 s.
		s.Do("wait 4");
		return s;
	}


	static void ClickObject(Session s, string name)
	{
		// An object line reads "name at x,y". Skipping the name plus " at " (4 characters) leaves
		// the coordinates, and the comma becomes a space to form the click command.
		string at = s.Look().Objects.Single(o => o.StartsWith(name + " at ")).Substring(name.Length + 4);
		Assert.StartsWith("clicked", s.Do("click " + at.Replace(',', ' ')));
	}

	/// <summary>On the Profiles screen: New Profile, type the name, key return.</summary>
	static void MakeProfile(Session s, string name)
	{
		s.Click("New Profile");
		s.Do("type " + name);
		// The return key confirms the name in place of the OK button.
		s.Do("key return");
	}
}
