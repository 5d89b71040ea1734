using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.Loader;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as a user starts it (host/Program): its own copy of the game, the engine
/// stand-in and the host, loaded afresh so that every static starts as at launch, a PlayerPrefs
/// file of its own, and the host's typed commands.
/// </summary>
sealed class Session : IDisposable
{
	static readonly string[] Fresh = { "Host", "Assembly-CSharp", "UnityEngine", "AdMob" };

	readonly Context m_Context = new Context();
	readonly MethodInfo m_Execute;
	public readonly string PrefsPath;

	/// <param name="server">the game server's address; by default a closed local port, as when the
	/// server is stopped</param>
	public Session(string scene = "Logo", int seed = 1, string prefsPath = null, string server = "http://localhost:1")
	{
		PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "cardgame-test-" + Guid.NewGuid().ToString("N") + ".json");
		Assembly engine = m_Context.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
		Assembly host = m_Context.LoadFromAssemblyName(new AssemblyName("Host"));
		engine.GetType("UnityEngine.Runner").GetMethod("Reset").Invoke(null, new object[] { PrefsPath, seed, server });
		host.GetType("Scenes").GetMethod("Register").Invoke(null, null);
		engine.GetType("UnityEngine.Runner").GetMethod("LoadScene").Invoke(null, new object[] { scene });
		m_Execute = host.GetType("Commands").GetMethod("Execute");
	}

	/// <summary>Runs one typed command and returns what the host prints for it.</summary>
	public string Do(string command)
	{
		return (string)m_Execute.Invoke(null, new object[] { command });
	}

	/// <summary>`look`, read: the scene, the texts and objects in order, what happened.</summary>
	public Seen Look()
	{
		var screen = new Seen();
		bool happened = false;
		foreach (string line in Do("look").Split('\n'))
		{
			if (happened)
			{
				Match count = Regex.Match(line.Trim(), @"^(.*) \(x(\d+)\)$");
				screen.Events.Add(count.Success ? count.Groups[1].Value : line.Trim());
				screen.Counts.Add(count.Success ? int.Parse(count.Groups[2].Value) : 1);
			}
			else if (line.StartsWith("scene ")) screen.Scene = line.Split(' ')[1];
			else if (line.StartsWith("text \"")) screen.Texts.Add(line.Substring(6, line.LastIndexOf("\" at ") - 6));
			else if (line.StartsWith("object ")) screen.Objects.Add(line.Substring(7));
			else if (line == "happened:") happened = true;
		}
		return screen;
	}

	/// <summary>A click on the text or button that reads caption; there must be one.</summary>
	public void Click(string caption)
	{
		Xunit.Assert.StartsWith("clicked", Do("click " + caption));
	}

	public void Dispose()
	{
		m_Context.Unload();
	}

	sealed class Context : AssemblyLoadContext
	{
		public Context() : base(isCollectible: true) { }

		protected override Assembly Load(AssemblyName name)
		{
			if (Array.IndexOf(Fresh, name.Name) < 0)
			{
				return null;
			}
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}
}

/// <summary>What one `look` shows; each event once, with how many times it happened.</summary>
sealed class Seen
{
	public string Scene;
	public readonly List<string> Texts = new List<string>(), Objects = new List<string>(), Events = new List<string>();
	public readonly List<int> Counts = new List<int>();

	/// <summary>How many times events containing part happened.</summary>
	public int Times(string part)
	{
		int times = 0;
		for (int i = 0; i < Events.Count; i++)
		{
			if (Events[i].Contains(part)) times += Counts[i];
		}
		return times;
	}
}
