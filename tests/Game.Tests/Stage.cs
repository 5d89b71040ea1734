using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// One scene built as a scene file would hold it, on a fresh engine (same process, so the game's
/// statics carry over: each test sets the ones it relies on).
/// </summary>
static class Stage
{
	static readonly string Prefs = Path.Combine(Path.GetTempPath(), "cardgame-parts-" + Environment.ProcessId + ".json");

	/// <summary>Runs build as scene "T" (Awake after it; Start on the next frame); events so far are dropped.</summary>
	public static void Load(Action build, string server = "http://localhost:1")
	{
		File.Delete(Prefs);
		Runner.Reset(prefsPath: Prefs, seed: 1, server: server);
		Runner.RegisterScene("T", build);
		Runner.LoadScene("T");
		Runner.TakeEvents();
	}

	/// <summary>The main camera: orthographic size 5 at z -10, so 48 px per world unit about (400, 240).</summary>
	public static Camera Camera()
	{
		var cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	/// <summary>A child of parent at its origin, showing text.</summary>
	public static TextMesh Text(GameObject parent, string text)
	{
		var t = new GameObject("Text");
		t.transform.parent = parent.transform;
		t.transform.localPosition = Vector3.zero;
		var mesh = t.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	/// <summary>Press and release at a screen point (y up), then one more frame.</summary>
	public static void Click(float x, float y)
	{
		Runner.MousePosition = new Vector3(x, y, 0);
		Runner.MouseHeld = true;
		Runner.Frame();
		Runner.MouseHeld = false;
		Runner.Frame();
		Runner.Frame();
	}

	/// <summary>Clicks the centre of the GUI item of that kind and text drawn by the last frame.</summary>
	public static void Click(string kind, string text)
	{
		Shown s = Find(kind, text);
		if (s == null) throw new InvalidOperationException("nothing shown: " + kind + " " + text);
		Click(s.Point.x, s.Point.y);
	}

	public static Shown Find(string kind, string text) => Runner.Look().FirstOrDefault(s => s.Kind == kind && s.Text == text);

	/// <summary>Runs frames until the game time reaches t.</summary>
	public static void RunTo(float t)
	{
		while (Runner.Time < t - 0.001f) Runner.Frame();
	}
}
