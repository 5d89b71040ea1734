using System;
using System.IO;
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
