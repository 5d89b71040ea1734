using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The jobs of issue 3 (design §8: 1, 2, 3, 5, 9, 10 and the News screen), driven through the host's
/// typed commands as a user would: click a caption, read what `look` shows.
/// </summary>
public class StartJobTests
{
	[Fact]
	public void Job1_LogoShows_ThenAboutThreeSecondsLaterTheMainMenu()
	{
		using (var s = new Session())
		{
			Screen logo = Look(s);
			Assert.Equal("Logo", logo.Scene);
			Assert.Contains(logo.Objects, o => o.StartsWith("Logo at "));
			Assert.Contains("play: menu on Music", logo.Events);

			s.Do("wait 2.5");
			Assert.Equal("Logo", Look(s).Scene);

			s.Do("wait 1.5");
			Screen menu = Look(s);
			Assert.Equal("Splash", menu.Scene);
			Assert.Equal(new[] { "Start Game", "Leaderboard", "Help & Options", "Quit" }, menu.Texts);
			Assert.Contains("load: Splash", menu.Events);
		}
	}

	[Fact]
	public void Job2_MainMenu_EachButtonReachesItsScreen_QuitEndsTheProgram()
	{
		var screens = new[] { ("Start Game", "Profiles", "Back"), ("Leaderboard", "Leaderboard", "Rank"), ("Help & Options", "GameOptions", "How To Play") };
		foreach (var (button, scene, shown) in screens)
		{
			using (Session s = Launch())
			{
				Click(s, button);
				Screen screen = Look(s);
				Assert.Equal(scene, screen.Scene);
				Assert.Contains(shown, screen.Texts);
			}
		}
		using (Session s = Launch())
		{
			Click(s, "Quit");
			Assert.Contains("quit", Look(s).Events);
		}
	}

	[Fact]
	public void Job3_Profiles_CreateRefuseCancelDeleteSelect_KeptAfterRestart()
	{
		string prefs;
		using (Session s = Launch())
		{
			prefs = s.PrefsPath;
			Click(s, "Start Game");
			Screen empty = Look(s);
			Assert.Equal(new[] { "Not signed in to Leaderboard", "New Profile", "New Profile", "New Profile", "Back" }, empty.Texts);
			Assert.DoesNotContain(empty.Objects, o => o.StartsWith("Delete"));

			MakeProfile(s, "Alice");
			Click(s, "New Profile");
			s.Do("type Carol");
			Click(s, "OK");
			Screen two = Look(s);
			Assert.Equal(new[] { "Alice", "Carol", "New Profile", "Back" }, two.Texts.Skip(1));
			Assert.Contains(two.Objects, o => o.StartsWith("Delete 1 at "));
			Assert.Contains(two.Objects, o => o.StartsWith("Delete 2 at "));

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
				Assert.Contains(message, Look(s).Texts);
				Click(s, "Cancel");
			}
			Click(s, "New Profile");
			s.Do("type Bob");
			Click(s, "Cancel");
			Assert.Equal(new[] { "Alice", "Carol", "New Profile", "Back" }, Look(s).Texts.Skip(1));
		}

		using (Session s = Launch(prefs))
		{
			Click(s, "Start Game");
			Assert.Equal(new[] { "Alice", "Carol", "New Profile", "Back" }, Look(s).Texts.Skip(1));

			ClickObject(s, "Delete 1");
			Assert.Equal(new[] { "Yes", "No", "Delete this profile?" }, Look(s).Texts.Skip(1));
			Click(s, "No");
			Assert.Equal(new[] { "Alice", "Carol", "New Profile", "Back" }, Look(s).Texts.Skip(1));
			ClickObject(s, "Delete 1");
			Click(s, "Yes");
			Assert.Equal(new[] { "Carol", "New Profile", "New Profile", "Back" }, Look(s).Texts.Skip(1));

			Click(s, "Back");
			Assert.Equal("Splash", Look(s).Scene);
			Click(s, "Start Game");
			Click(s, "Carol");
			Screen gameType = Look(s);
			Assert.Equal("GameType", gameType.Scene);
			Assert.Equal(new[] { "Game Type", "Classic", "Elimination", "Back" }, gameType.Texts);
		}
	}

	[Fact]
	public void Job5_GameTypeDifficultyProfileOptions_LeadWhereTheCodeSays()
	{
		using (Session s = Launch())
		{
			Click(s, "Start Game");
			MakeProfile(s, "Alice");
			Click(s, "Alice");
			Click(s, "Back");
			Assert.Equal("Profiles", Look(s).Scene);
			Click(s, "Alice");
			Click(s, "Classic");
			Screen difficulty = Look(s);
			Assert.Equal("Difficulty", difficulty.Scene);
			Assert.Equal(new[] { "Difficulty", "Easy", "Normal", "Hard", "Back" }, difficulty.Texts);
			Click(s, "Back");
			Assert.Equal("GameType", Look(s).Scene);

			Click(s, "Classic");
			Click(s, "Hard");
			Screen options = Look(s);
			Assert.Equal("ProfileOptions", options.Scene);
			Assert.Equal(new[] { "Alice - Classic - Hard", "Begin Match", "View Record", "Change Difficulty", "Back" }, options.Texts);

			Click(s, "Back");
			Assert.Equal("Profiles", Look(s).Scene);
			Click(s, "Alice");
			Click(s, "Elimination");
			Click(s, "Easy");
			Assert.Equal("Alice - Elimination - Easy", Look(s).Texts[0]);
			Click(s, "Change Difficulty");
			Assert.Equal("Difficulty", Look(s).Scene);
			Click(s, "Normal");
			Assert.Equal("Alice - Elimination - Normal", Look(s).Texts[0]);

			Click(s, "Begin Match");
			Screen match = Look(s);
			Assert.Equal("GamePlay", match.Scene);
			Assert.Contains("load: GamePlay", match.Events);
		}
	}

	[Fact]
	public void Job9_RecordsAndAwards_ForTheChosenProfile()
	{
		using (Session s = Launch())
		{
			Click(s, "Start Game");
			MakeProfile(s, "Alice");
			Click(s, "Alice");
			Click(s, "Classic");
			Click(s, "Hard");
			Click(s, "View Record");
			Screen record = Look(s);
			Assert.Equal("PlayerRecords", record.Scene);
			Assert.Equal("Hard - Player Record: Alice", record.Texts[0]);
			Assert.Equal(14, record.Texts.Count(t => t == "0"));
			Assert.Equal(3, record.Texts.Count(t => t == "0 %"));
			Assert.Contains("0.00", record.Texts);
			Assert.DoesNotContain(record.Texts, t => Regex.IsMatch(t, "^[1-9]"));

			Click(s, "Awards");
			Screen first = Look(s);
			Assert.Equal("PlayerAwards", first.Scene);
			Assert.Equal(new[] { "Classic - Hard - Awards: Alice   ( 0 of 15 )", "1", "Drawless Round", "Win a round without drawing a single card ", "Records", "Next" }, first.Texts);
			Click(s, "Next");
			Screen second = Look(s);
			Assert.Equal(new[] { "2", "Drawless Match" }, second.Texts.Skip(1).Take(2));
			Assert.Contains("Last", second.Texts);
			Click(s, "Last");
			Assert.Equal(first.Texts, Look(s).Texts);

			for (int i = 0; i < 14; i++)
			{
				Click(s, "Next");
			}
			Screen last = Look(s);
			Assert.Equal(new[] { "15", "Two Impossible" }, last.Texts.Skip(1).Take(2));
			Assert.Contains("Last", last.Texts);
			Assert.DoesNotContain("Next", last.Texts);

			Click(s, "Records");
			Assert.Equal("PlayerRecords", Look(s).Scene);
			Click(s, "Back");
			Assert.Equal("ProfileOptions", Look(s).Scene);
		}
	}

	[Fact]
	public void Job10_HelpAndOptions_HowToPlay_Credits_Audio_Back()
	{
		string prefs;
		using (Session s = Launch())
		{
			prefs = s.PrefsPath;
			Click(s, "Help & Options");
			Assert.Equal(new[] { "Help & Options", "How To Play", "Credits", "Audio", "Back" }, Look(s).Texts);

			Click(s, "How To Play");
			Screen page1 = Look(s);
			Assert.Equal("Help", page1.Scene);
			Assert.Contains("1 / 19", page1.Texts);
			Assert.Contains("High Carding For Dealer", page1.Texts);
			Assert.Contains(page1.Texts, t => t.StartsWith("Before the first round of every match the Dealer"));
			Click(s, "Next");
			Screen page2 = Look(s);
			Assert.Contains("2 / 19", page2.Texts);
			Assert.Contains("High Carding (Continued)", page2.Texts);
			Assert.Contains(page2.Texts, t => t.StartsWith("On all subsequent rounds in a match"));
			Click(s, "Previous");
			Assert.Equal(page1.Texts, Look(s).Texts);
			Click(s, "Back");
			Assert.Equal("GameOptions", Look(s).Scene);

			Click(s, "Credits");
			Screen credits = Look(s);
			Assert.Equal("Credits", credits.Scene);
			Assert.Contains("ver. " + AppGlobal.mVersion, credits.Texts);
			Assert.Contains("Copyright © 2008-" + DateTime.Now.Year + " Northwind Pixel Studio,  All rights reserved.", credits.Texts);
			Click(s, "Game: Northwind Pixel Studio");
			Click(s, "Music: Riverbeat Percussion");
			List<string> opened = Look(s).Events.Where(e => e.StartsWith("url: ")).ToList();
			Assert.Equal(new[] { "url: http://www.northwindpixel.example", "url: http://www.RiverbeatPercussion.example" }, opened);
			Click(s, "Back");
			Assert.Equal("GameOptions", Look(s).Scene);

			Click(s, "Audio");
			Assert.Equal(new[] { "Audio", "Sound: On", "Music: On", "Back" }, Look(s).Texts);
			Click(s, "Sound: On");
			Click(s, "Music: On");
			Screen off = Look(s);
			Assert.Equal(new[] { "Audio", "Sound: Off", "Music: Off", "Back" }, off.Texts);
			Assert.Contains("stop: Music", off.Events);
		}

		using (Session s = new Session(prefsPath: prefs))
		{
			Assert.DoesNotContain(Look(s).Events, e => e.StartsWith("play: "));
			s.Do("wait 4");
			Click(s, "Help & Options");
			Click(s, "Audio");
			Screen kept = Look(s);
			Assert.Equal(new[] { "Audio", "Sound: Off", "Music: Off", "Back" }, kept.Texts);
			Assert.DoesNotContain(kept.Events, e => e.StartsWith("sound: "));

			Click(s, "Music: Off");
			Click(s, "Sound: Off");
			Screen on = Look(s);
			Assert.Equal(new[] { "Audio", "Sound: On", "Music: On", "Back" }, on.Texts);
			Assert.Contains("play: menu on Music", on.Events);

			Click(s, "Back");
			Assert.Equal("GameOptions", Look(s).Scene);
			Click(s, "Back");
			Assert.Equal("Splash", Look(s).Scene);
		}
	}

	[Fact]
	public void News_SceneRequestsTheNews()
	{
		using (var s = new Session(scene: "News"))
		{
			s.Do("wait 0.1");
			Screen news = Look(s);
			Assert.Equal("News", news.Scene);
			Assert.Contains("request: GET http://localhost:49787/DaldaTec/DataRequest.aspx?act=GetXML&numRows=5", news.Events);
		}
	}

	// ------------------------------------------------------------------ helpers

	sealed class Screen
	{
		public string Scene;
		public readonly List<string> Texts = new List<string>(), Objects = new List<string>(), Events = new List<string>();
	}

	/// <summary>The `look` output: the scene, the texts, the objects ("NAME at x,y"), what happened (counts dropped).</summary>
	static Screen Look(Session s)
	{
		var screen = new Screen();
		bool happened = false;
		foreach (string line in s.Do("look").Split('\n'))
		{
			if (happened) screen.Events.Add(Regex.Replace(line.Trim(), @" \(x\d+\)$", ""));
			else if (line.StartsWith("scene ")) screen.Scene = line.Split(' ')[1];
			else if (line.StartsWith("text \"")) screen.Texts.Add(line.Substring(6, line.LastIndexOf("\" at ") - 6));
			else if (line.StartsWith("object ")) screen.Objects.Add(line.Substring(7));
			else if (line == "happened:") happened = true;
		}
		return screen;
	}

	/// <summary>A start of the program that has waited out the logo: the main menu.</summary>
	static Session Launch(string prefs = null)
	{
		var s = new Session(prefsPath: prefs);
		s.Do("wait 4");
		return s;
	}

	static void Click(Session s, string caption)
	{
		Assert.StartsWith("clicked", s.Do("click " + caption));
	}

	static void ClickObject(Session s, string name)
	{
		string at = Look(s).Objects.Single(o => o.StartsWith(name + " at ")).Substring(name.Length + 4);
		Assert.StartsWith("clicked", s.Do("click " + at.Replace(',', ' ')));
	}

	/// <summary>On the Profiles screen: New Profile, type the name, key return.</summary>
	static void MakeProfile(Session s, string name)
	{
		Click(s, "New Profile");
		s.Do("type " + name);
		s.Do("key return");
	}
}
