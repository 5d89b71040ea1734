// The pieces every scene is built from, as a Unity scene file would hold them: a camera, blank
// placeholders for the art (a MeshRenderer with a plain Material, sized where clicks or layout need a
// size), 3D texts, menu buttons and menus. World units: the camera sees x -8.33..8.33, y -5..5
// (48 pixels a unit); objects lie at z >= 0, the camera at z -10.
using UnityEngine;

static class Parts
{
	public static Camera Camera()
	{
		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		return camera;
	}

	/// <summary>Every scene holds an AppGlobal with the WebInterface prefab.</summary>
	public static AppGlobal AppGlobal()
	{
		GameObject webInterface = Runner.Prefab("WebInterface");
		webInterface.AddComponent<WebInterface>();
		AppGlobal appGlobal = new GameObject("AppGlobal").AddComponent<AppGlobal>();
		appGlobal.m_WebInterfacePrefab = webInterface.GetComponent<WebInterface>();
		return appGlobal;
	}

	public static GameObject Object(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>A blank placeholder for art: a unit quad scaled to size.</summary>
	public static GameObject Quad(string name, Transform parent, Vector3 localPosition, Vector3 size)
	{
		GameObject go = Object(name, parent, localPosition);
		go.transform.localScale = size;
		go.AddComponent<MeshRenderer>().sharedMaterial = Material(name);
		return go;
	}

	public static TextMesh Text(string name, Transform parent, Vector3 localPosition, string text)
	{
		GameObject go = Object(name, parent, localPosition);
		TextMesh textMesh = go.AddComponent<TextMesh>();
		go.renderer.sharedMaterial = Material(name);
		textMesh.text = text;
		return textMesh;
	}

	/// <summary>
	/// A MainMenuButton as GameMenu3D expects it: a quad with a Clickable3DObject and a TextMesh
	/// child holding the caption, a little in front of the quad.
	/// </summary>
	public static MainMenuButton Button(string caption, Transform parent, Vector3 localPosition, Vector3 size)
	{
		GameObject go = Quad("Button " + caption, parent, localPosition, size);
		go.AddComponent<Clickable3DObject>();
		MainMenuButton button = go.AddComponent<MainMenuButton>();
		Text("Caption", go.transform, new Vector3(0, 0, -0.1f), caption);
		return button;
	}

	/// <summary>A GameMenu3D with its buttons stacked from the top, one unit apart.</summary>
	public static GameMenu3D Menu(string name, Transform parent, Vector3 localPosition, params string[] captions)
	{
		GameObject go = Object(name, parent, localPosition);
		for (int i = 0; i < captions.Length; i++)
		{
			Button(captions[i], go.transform, new Vector3(0, -i * 1.0f, 0), new Vector3(4, 0.8f, 1));
		}
		return go.AddComponent<GameMenu3D>();
	}

	public static Material Material(string name)
	{
		return new Material { name = name, color = Color.white };
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}
}
