using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.AspNetCore.Builder;
using Xunit;

/// <summary>
/// The online jobs against the server stand-in, started
/// in each test on a local port, driven through the host's typed commands as a user would.
/// </summary>
public class OnlineJobTests
{
	[Fact]
	public async Task InstallIdAskedOnce_KeptAndSentWithLaterRequests()
	{
		await using var server = await Server.Start();
		// The server has handed out ids 1 and 2 to other devices, so this one gets 3.
		await server.Post("act=CreateInstallID");
		await server.Post("act=CreateInstallID");
		string prefs;
		using (Session s = Launch(server))
		{
			prefs = s.PrefsPath;
			Seen launch = s.Look();
			Assert.Equal(1, launch.Times("act=CreateInstallID&"));
			Assert.Contains("reply: 3", launch.Events);
			s.Click("Leaderboard");
			Assert.Contains(s.Look().Events, e => e.Contains("act=GetLB&") && e.Contains("&installid=3&"));
		}
		using (Session s = Launch(server, prefs))
		{
			s.Click("Leaderboard");
			Seen again = s.Look();
			Assert.Equal(0, again.Times("act=CreateInstallID&"));
			Assert.Contains(again.Events, e => e.Contains("act=GetLB&") && e.Contains("&installid=3&"));
		}
	}

	[Fact]
	public async Task SignIn_EmptyNameOrServerStoppedRefused_KeptAfterRestart_SignOut_OnALaterVisitToo()
	{
		await using var server = await Server.Start();
		string prefs;
		using (Session s = Launch(server))
		{
			prefs = s.PrefsPath;
			EnterProfilesTwice(s);
			Assert.Equal("Not signed in to Leaderboard", s.Look().Texts[0]);
			s.Click("Not signed in to Leaderboard");
			Assert.Contains("Enter your Leaderboard user name", s.Look().Texts);

			s.Do("key return");
			s.Do("wait 0.2");
			Seen empty = s.Look();
			Assert.Contains("Could not reach the leaderboard server", empty.Texts);
			Assert.Contains(empty.Events, e => e.Contains("act=RegisterMemberDevice&uname=&"));
			s.Click("OK");
			Assert.DoesNotContain("Could not reach the leaderboard server", s.Look().Texts);

			s.Do("type Zed");
			s.Do("key return");
			s.Do("wait 0.2");
			Seen signedIn = s.Look();
			Assert.Equal("Signed in as Zed", signedIn.Texts[0]);
			Assert.Contains("New Profile", signedIn.Texts);
			Assert.Contains("reply: <Member UserID=\"1\" UserName=\"Zed\" />", signedIn.Events);
			Assert.Equal(0, signedIn.Times("error:"));
			Assert.DoesNotContain(signedIn.Objects, o => o.StartsWith("Delete"));   // every slot is empty
		}
		using (Session s = Launch(server, prefs))
		{
			EnterProfilesTwice(s);
			Assert.Equal("Signed in as Zed", s.Look().Texts[0]);
			s.Click("Signed in as Zed");
			Assert.Equal(new[] { "Signed in as Zed", "Sign Out", "Back" }, s.Look().Texts);
			s.Click("Sign Out");
			Seen signedOut = s.Look();
			Assert.Equal("Not signed in to Leaderboard", signedOut.Texts[0]);
			Assert.Equal(0, signedOut.Times("error:"));

			await server.Stop();
			SignIn(s, "Zed");
			Seen refused = s.Look();
			Assert.Contains("Could not reach the leaderboard server", refused.Texts);
			Assert.Contains(refused.Events, e => e.StartsWith("reply: (failed)"));
			s.Click("OK");
			s.Click("Cancel");
			Assert.Equal("Not signed in to Leaderboard", s.Look().Texts[0]);
		}
	}

	[Fact]
	public async Task Leaderboard_ShowsTheServersRows_OrTheErrorWhenStopped_BackToMenu()
	{
		await using var server = await Server.Start();
		await server.Post("act=RegisterMemberDevice&uname=Ann");
		await server.Post("act=RegisterMemberDevice&uname=Bob");
		await server.Post("act=US&uid=1&data=1|2|0|0|40|");
		await server.Post("act=US&uid=2&data=3|3|0|0|120|");
		using (Session s = Launch(server))
		{
			s.Click("Leaderboard");
			s.Do("wait 0.5");
			Assert.Equal(new[] { "Leaderboard", "Rank", "1\\n2", "Name", "Bob\\nAnn", "Matches Won", "3\\n1", "Points", "120\\n40", "Back" }, s.Look().Texts);
			s.Click("Back");
			Assert.Equal(Menu, s.Look().Texts);

			await server.Stop();
			s.Click("Leaderboard");
			s.Do("wait 0.5");
			Seen stopped = s.Look();
			Assert.Contains("Could not reach the leaderboard server", stopped.Texts);
			Assert.DoesNotContain("Bob\\nAnn", stopped.Texts);
			s.Click("Back");
			Seen menu = s.Look();
			Assert.Equal("Splash", menu.Scene);
			Assert.Equal(Menu, menu.Texts);
		}
	}

	[Fact]
	public async Task StatsUpload_KeptWhenServerStopped_SavedOnQuit_UploadedAfterNextMatch()
	{
		await using var server = await Server.Start();
		string prefs;
		using (Session s = Launch(server))
		{
			prefs = s.PrefsPath;
			s.Click("Start Game");
			SignIn(s, "Una");
			s.Click("New Profile");
			s.Do("type Al");
			s.Do("key return");
			await server.Stop();

			BeginMatch(s);
			Assert.Contains("text \"Saving Stats...\"", Bot.Play(s, look => look.Contains("\"New Match\""), 900));
			s.Do("wait 3");
			Seen failed = s.Look();
			Assert.Contains(failed.Events, e => e.Contains("act=US&uid=1&"));
			Assert.Contains(failed.Events, e => e.StartsWith("reply: (failed)"));
			Assert.Equal(1, Stat(prefs, "MatchesPlayed"));

			// A new match counts one more match played, which only a save on quit keeps.
			s.Click("New Match");
			s.Do("wait 1");
			s.Do("quit");
			Assert.Equal(2, Stat(prefs, "MatchesPlayed"));
		}

		// The server is back with its member (the stand-in keeps no state across starts).
		await server.Start();
		await server.Post("act=RegisterMemberDevice&uname=Una");
		using (Session s = Launch(server, prefs))
		{
			s.Click("Start Game");
			BeginMatch(s);
			Assert.Contains("text \"Saving Stats...\"", Bot.Play(s, look => look.Contains("\"New Match\""), 900));
			s.Do("wait 3");
			Seen uploaded = s.Look();
			string[] data = Regex.Match(uploaded.Events.Single(e => e.Contains("act=US&uid=1&")), "&data=([^&]*)").Groups[1].Value.Split('|');
			Assert.Equal("3", data[1]);
			Assert.Contains("reply: true", uploaded.Events);
			Assert.Null(Stat(prefs, "MatchesPlayed"));

			foreach (string caption in new[] { "Quit", "Back", "Back", "Leaderboard" })
			{
				s.Click(caption);
			}
			s.Do("wait 0.5");
			Assert.Equal(new[] { "Leaderboard", "Rank", "1", "Name", "Una", "Matches Won", Whole(data[0]), "Points", Whole(data[4]), "Back" }, s.Look().Texts);
		}
	}

	[Fact]
	public async Task News_LogsTheRowsTheServerReturns()
	{
		// NewsScreen names this address itself; the game server setting does not apply to it.
		await using var server = await Server.Start(49787);
		using (var s = new Session(scene: "News", server: server.Url))
		{
			s.Do("wait 0.2");
			Seen news = s.Look();
			Assert.Equal("News", news.Scene);
			Assert.Contains("request: GET http://localhost:49787/DaldaTec/DataRequest.aspx?act=GetXML&numRows=5", news.Events);
			string reply = news.Events.Single(e => e.StartsWith("reply: <News>")).Substring("reply: ".Length);
			Assert.EndsWith("</News>", reply);
			Assert.Equal(5, Regex.Matches(reply, "<Row ").Count);
			Assert.Contains("log: " + reply, news.Events);
		}
	}

	// ------------------------------------------------------------------ helpers

	static readonly string[] Menu = { "Start Game", "Leaderboard", "Help & Options", "Quit" };

	/// <summary>The server stand-in on a local port; Stop and Start again give it a fresh state.</summary>
	sealed class Server : IAsyncDisposable
	{
		static readonly HttpClient Client = new HttpClient();
		WebApplication m_App;
		public int Port;
		public string Url => "http://localhost:" + Port;

		public static async Task<Server> Start(int port = 0)
		{
			var server = new Server { Port = port > 0 ? port : FreePort() };
			await server.Start();
			return server;
		}

		public async Task Start()
		{
			m_App = GameServerApp.Build(Port);
			await m_App.StartAsync();
		}

		public async Task Stop()
		{
			if (m_App != null)
			{
				await m_App.StopAsync();
				await m_App.DisposeAsync();
				m_App = null;
			}
		}

		public ValueTask DisposeAsync() => new ValueTask(Stop());

		/// <summary>A request made by someone else (another device), to give the server some state.</summary>
		public async Task Post(string form)
		{
			var fields = form.Split('&').Select(f => f.Split('=', 2)).Select(p => new KeyValuePair<string, string>(p[0], p[1]));
			using HttpResponseMessage reply = await Client.PostAsync(Url + "/DataRequest.aspx", new FormUrlEncodedContent(fields));
			reply.EnsureSuccessStatusCode();
		}

		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}




	/// <summary>A start of the program against the server that has waited out the logo (seed 1: the
	/// bot finishes a Classic match on Easy in about 330 game seconds).</summary>
	static Session Launch(Server server, string prefs = null)
	{
		var s = new Session(seed: 1, prefsPath: prefs, server: server.Url);
		s.Do("wait 4");
		return s;
	}


	/// <summary>From the main menu to the Profiles screen, back, and there again.</summary>
	static void EnterProfilesTwice(Session s)
	{
		foreach (string caption in new[] { "Start Game", "Back", "Start Game" })
		{
			s.Click(caption);
		}
	}

	/// <summary>On the Profiles screen, signed out: the sign-in panel, the name, OK.</summary>
	static void SignIn(Session s, string name)
	{
		s.Click("Not signed in to Leaderboard");
		s.Do("type " + name);
		s.Do("key return");
		s.Do("wait 0.2");
	}

	/// <summary>On the Profiles screen: profile Al, Classic, Easy, Begin Match.</summary>
	static void BeginMatch(Session s)
	{
		foreach (string caption in new[] { "Al", "Classic", "Easy", "Begin Match" })
		{
			s.Click(caption);
		}
	}

	/// <summary>A value of the leaderboard stats kept in the preferences file, or null when none are kept.</summary>
	static int? Stat(string prefs, string name)
	{
		using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(prefs));
		if (!doc.RootElement.GetProperty("strings").TryGetProperty("LeaderBoardStats", out JsonElement stats))
		{
			return null;
		}
		var xml = new XmlDocument();
		xml.LoadXml(stats.GetString());
		return int.Parse(xml.DocumentElement.SelectSingleNode(name).InnerText, CultureInfo.InvariantCulture);
	}

	static string Whole(string value)
	{
		return ((int)float.Parse(value, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
	}
}
