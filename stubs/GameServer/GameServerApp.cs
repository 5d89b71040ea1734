// Stands in for the game's own web server (a plain local stand-in, not a rebuild of it).
// State is kept in memory only; each Build() starts with empty state.

using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

public static class GameServerApp
{
	public const int DefaultPort = 49787;
	public const string DefaultVersion = "1.6.5";

	// Same order as SharedCode.LeaderBoardStats.StatsType in the game.
	static readonly string[] StatNames =
	{
		"MatchesWon", "MatchesPlayed", "RoundsWon", "RoundsPlayed", "Points",
		"LastCardsWon", "LastCardsPlayed", "PlayersEliminated", "CardsDrawn", "CardsPlayed",
		"TimesOnFire", "TimesSkipped", "TimesNuked", "JokersPlayed", "AcesPlayed",
		"JacksPlayed", "SevensPlayed", "FoursPlayed", "TwosPlayed", "FastestLastCard"
	};
	const int MatchesWon = 0;
	const int Points = 4;
	const int FastestLastCard = 19;

	class Member
	{
		public int Id;
		public string Name;
		public HashSet<string> Devices = new HashSet<string>();
		public double[] Stats = new double[StatNames.Length];
	}

	class State
	{
		public readonly object Lock = new object();
		public int LastInstallId;
		public List<Member> Members = new List<Member>();
	}

	/// <summary>The port from "--port N" on the command line, else GAME_SERVER_PORT, else 49787.</summary>
	public static int ReadPort(string[] args)
	{
		int i = Array.IndexOf(args, "--port");
		string text = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		return string.IsNullOrEmpty(text) ? DefaultPort : int.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>Listens on http://localhost:port.</summary>
	public static WebApplication Build(int port)
	{
		var builder = WebApplication.CreateBuilder();
		// Keep the console to the startup lines and the one-line request log below.
		builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
		builder.WebHost.UseUrls("http://localhost:" + port.ToString(CultureInfo.InvariantCulture));

		string version = Environment.GetEnvironmentVariable("GAME_SERVER_VERSION");
		if (string.IsNullOrEmpty(version))
		{
			version = DefaultVersion;
		}

		var state = new State();
		var app = builder.Build();

		app.MapPost("/DataRequest.aspx", async (HttpRequest request) =>
		{
			IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
			string act = Field(form, "act");
			LogRequest(request, act, form);

			switch (act)
			{
				case "GetAppVersion":
					return Text(version);
				case "CreateInstallID":
					return Text(CreateInstallId(state));
				case "RegisterMemberDevice":
					return Xml(RegisterMember(state, Field(form, "uname"), Field(form, "did")));
				case "US":
					return Text(UploadStats(state, Field(form, "uid"), Field(form, "data")));
				case "GetLB":
					return Xml(Leaderboard(state));
				default:
					return Text("");
			}
		});

		app.MapGet("/DaldaTec/DataRequest.aspx", (HttpRequest request) =>
		{
			string act = Field(request.Query, "act");
			LogRequest(request, act, request.Query);

			if (act != "GetXML")
			{
				return Text("");
			}
			return Xml(News(Field(request.Query, "numRows")));
		});

		return app;
	}

	static string CreateInstallId(State state)
	{
		lock (state.Lock)
		{
			state.LastInstallId++;
			return state.LastInstallId.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The member with that (trimmed) name, made on first use; empty for an empty name.</summary>
	static string RegisterMember(State state, string name, string deviceId)
	{
		if (string.IsNullOrWhiteSpace(name))
		{
			return "";
		}
		name = name.Trim();
		lock (state.Lock)
		{
			Member member = state.Members.FirstOrDefault(m => m.Name == name);
			if (member == null)
			{
				member = new Member { Id = state.Members.Count + 1, Name = name };
				state.Members.Add(member);
			}
			if (!string.IsNullOrEmpty(deviceId))
			{
				member.Devices.Add(deviceId);
			}
			return "<Member UserID=\"" + member.Id.ToString(CultureInfo.InvariantCulture)
				+ "\" UserName=\"" + XmlEscape(member.Name) + "\" />";
		}
	}

	/// <summary>
	/// Adds "v1|v2|...|" (StatsType order, trailing "|" optional) to the member's totals;
	/// FastestLastCard keeps the lowest value above zero. "true", or "false" for an unknown
	/// uid or unreadable data (nothing is changed then).
	/// </summary>
	static string UploadStats(State state, string uidText, string data)
	{
		int uid;
		if (!int.TryParse(uidText, NumberStyles.Integer, CultureInfo.InvariantCulture, out uid) || string.IsNullOrEmpty(data))
		{
			return "false";
		}

		List<string> parts = data.Split('|').ToList();
		if (parts[parts.Count - 1] == "")
		{
			parts.RemoveAt(parts.Count - 1);
		}
		if (parts.Count == 0 || parts.Count > StatNames.Length)
		{
			return "false";
		}
		var values = new double[parts.Count];
		for (int i = 0; i < parts.Count; i++)
		{
			if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]) || !double.IsFinite(values[i]))
			{
				return "false";
			}
		}

		lock (state.Lock)
		{
			Member member = state.Members.FirstOrDefault(m => m.Id == uid);
			if (member == null)
			{
				return "false";
			}
			for (int i = 0; i < values.Length; i++)
			{
				if (i == FastestLastCard)
				{
					if (values[i] > 0 && (member.Stats[i] <= 0 || values[i] < member.Stats[i]))
					{
						member.Stats[i] = values[i];
					}
				}
				else
				{
					member.Stats[i] += values[i];
				}
			}
			return "true";
		}
	}

	/// <summary>Every member, by matches won (most first), then fewer points, then user id.</summary>
	static string Leaderboard(State state)
	{
		var sb = new StringBuilder("<Leaderboard>");
		lock (state.Lock)
		{
			var ordered = state.Members
				.OrderByDescending(m => m.Stats[MatchesWon])
				.ThenBy(m => m.Stats[Points])
				.ThenBy(m => m.Id);
			int rank = 1;
			foreach (Member m in ordered)
			{
				sb.Append("<Row Rank=\"").Append(rank.ToString(CultureInfo.InvariantCulture))
					.Append("\" UserID=\"").Append(m.Id.ToString(CultureInfo.InvariantCulture))
					.Append("\" UserName=\"").Append(XmlEscape(m.Name))
					.Append("\" MatchesWon=\"").Append(m.Stats[MatchesWon].ToString(CultureInfo.InvariantCulture))
					.Append("\" Points=\"").Append(m.Stats[Points].ToString(CultureInfo.InvariantCulture))
					.Append("\" />");
				rank++;
			}
		}
		sb.Append("</Leaderboard>");
		return sb.ToString();
	}

	/// <summary>N rows (0..50; missing or invalid -> 5), dated today.</summary>
	static string News(string numRowsText)
	{
		int count;
		if (!int.TryParse(numRowsText, NumberStyles.Integer, CultureInfo.InvariantCulture, out count))
		{
			count = 5;
		}
		count = Math.Clamp(count, 0, 50);
		string date = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

		var sb = new StringBuilder("<News>");
		for (int i = 1; i <= count; i++)
		{
			string id = i.ToString(CultureInfo.InvariantCulture);
			sb.Append("<Row ID=\"").Append(id)
				.Append("\" Title=\"News item ").Append(id)
				.Append("\" Date=\"").Append(date)
				.Append("\" />");
		}
		sb.Append("</News>");
		return sb.ToString();
	}

	static string Field(IEnumerable<KeyValuePair<string, StringValues>> fields, string name)
	{
		foreach (var pair in fields)
		{
			if (pair.Key == name && pair.Value.Count > 0)
			{
				return pair.Value[0];
			}
		}
		return null;
	}

	/// <summary>One console line: method, path, act, then every other field as name=value.</summary>
	static void LogRequest(HttpRequest request, string act, IEnumerable<KeyValuePair<string, StringValues>> fields)
	{
		var sb = new StringBuilder();
		sb.Append(DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)).Append(' ')
			.Append(request.Method).Append(' ').Append(request.Path.Value)
			.Append(" act=").Append(OneLine(act));
		foreach (var pair in fields)
		{
			if (pair.Key != "act")
			{
				sb.Append(' ').Append(OneLine(pair.Key)).Append('=').Append(OneLine(pair.Value.ToString()));
			}
		}
		Console.WriteLine(sb.ToString());
	}

	static string OneLine(string text)
	{
		return (text ?? "").Replace("\r", "\\r").Replace("\n", "\\n");
	}

	static string XmlEscape(string text)
	{
		return System.Security.SecurityElement.Escape(text);
	}

	static IResult Text(string body)
	{
		return Results.Text(body, "text/plain; charset=utf-8");
	}

	static IResult Xml(string body)
	{
		return Results.Text(body, body.Length == 0 ? "text/plain; charset=utf-8" : "text/xml; charset=utf-8");
	}
}
