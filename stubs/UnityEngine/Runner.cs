// Stands in for the Unity engine: its player loop. Not Unity API -- the Runner that the host and the tests drive:
// settings, scenes, frames, input, assets, and reading what is shown and what happened.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Shown
    {
        public string Kind;
        public string Text;
        public GameObject Object;
        public Vector2 Point;
        public Rect Rect;
    }

    public static partial class Runner
    {
        /// <summary>
        /// Each frame is exactly 0.02 s of game time, so Time is frameCount times 0.02 and never
        /// follows the real clock, unlike Unity, where a frame lasts as long as it takes to run.
        /// </summary>
        internal const float FrameLength = 0.02f;
        const double FrameSeconds = 0.02;

        static long frameCount;
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static string pendingLoad;
        static Vector3 nextMousePosition;
        static bool nextMouseHeld;
        static string nextTyped = "";

        static Runner() => Reset();

        internal static string Server { get; private set; }

        public static bool QuitRequested { get; private set; }
        public static string SceneName { get; private set; }
        public static float Time => (float)(frameCount * FrameSeconds);

        public static Vector3 MousePosition { get => nextMousePosition; set => nextMousePosition = value; }
        public static bool MouseHeld { get => nextMouseHeld; set => nextMouseHeld = value; }
        public static void Type(string chars) => nextTyped += chars;

        public static void Reset(string prefsPath = null, int? seed = null, string server = null)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            scripts.Clear();
            animations.Clear();
            cameras.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            requests.Clear();
            events.Clear();
            GUI.drawn.Clear();
            GUI.ResetMatrix();
            scenes.Clear();
            pendingLoad = null;
            building = false;
            SceneName = null;
            QuitRequested = false;
            frameCount = 0;

            nextMousePosition = Vector3.zero;
            nextMouseHeld = false;
            nextTyped = "";
            Input.position = Vector3.zero;
            Input.held = Input.down = Input.up = false;
            Input.typed = "";

            prefsPath ??= Environment.GetEnvironmentVariable("GAME_PREFS");
            if (string.IsNullOrEmpty(prefsPath))
                prefsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cardgame", "playerprefs.json");
            PlayerPrefs.Load(prefsPath);

            if (seed == null && int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out int envSeed))
                seed = envSeed;
            Random.generator = new System.Random(seed ?? Environment.TickCount);

            server ??= Environment.GetEnvironmentVariable("GAME_SERVER");
            Server = string.IsNullOrEmpty(server) ? null : server;
        }

        // ---------------------------------------------------------------- scenes

        public static void RegisterScene(string name, Action build) =>
            scenes.Add(new KeyValuePair<string, Action>(name, build));

        internal static void QueueLoad(string name)
        {
            // An unknown scene becomes an error event and the load is dropped; Unity logs this
            // same kind of error, and neither throws to the caller.
            if (scenes.FindIndex(s => s.Key == name) < 0)
                events.Add($"error: Level '{name}' (-1) couldn't be loaded because it has not been added to the build settings.");
            else
                pendingLoad = name;
        }

        internal static void QueueLoad(int index)
        {
            if (index < 0 || index >= scenes.Count)
                events.Add($"error: Level '' ({index}) couldn't be loaded because it has not been added to the build settings.");
            else
                pendingLoad = scenes[index].Key;
        }

        public static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
                throw new ArgumentException($"Scene '{name}' is not registered.");
            pendingLoad = null;

            var doomed = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.isAsset && !go.destroyed && go.transform.parent == null && !go.keep)
                    doomed.Add(go);
            foreach (GameObject go in doomed)
                DestroyNow(go);
            destroyQueue.RemoveAll(o => o.destroyed);

            events.Add("load: " + name);
            SceneName = name;
            building = true;
            try { scenes[index].Value(); }
            finally { building = false; }
            AwakenPending();
            Compact();
        }

        // ---------------------------------------------------------------- the frame

        public static void Frame()
        {
            // 1. a queued level load
            if (pendingLoad != null)
                LoadScene(pendingLoad);

            // 2. Start, for enabled behaviours on active objects that have not started
            for (int i = 0; i < scripts.Count; i++)
            {
                MonoBehaviour mb = scripts[i];
                if (!mb.started && mb.awake && !mb.destroyed && mb.isEnabled && mb.owner.activeSelf)
                {
                    mb.started = true;
                    Call(mb, Msg.Start);
                }
            }

            // 3. this frame's input
            Input.down = nextMouseHeld && !Input.held;
            Input.up = !nextMouseHeld && Input.held;
            Input.held = nextMouseHeld;
            Input.position = nextMousePosition;
            Input.typed = nextTyped;
            nextTyped = "";

            // 4, 5. FixedUpdate, Update
            Broadcast(Msg.FixedUpdate);
            // FixedUpdate, broadcast just above, runs exactly once per frame here, whereas Unity
            // runs it zero, one or several times a frame, as many fixed steps as real time has
            // covered.
            Broadcast(Msg.Update);

            // 6. due Invokes, 7. coroutines
            RunDueInvokes();
            ResumeCoroutines();

            // 8. animations
            foreach (Animation anim in animations.ToArray())
                if (anim.awake && !anim.destroyed && anim.isEnabled && anim.owner.activeSelf)
                    anim.Advance(FrameLength);

            // 9. OnGUI, recorded for Look
            GUI.drawn.Clear();
            // OnGUI gets one call per frame here; Unity calls it several times a frame, once for
            // each GUI event such as layout, repaint and each input event.
            Broadcast(Msg.OnGUI);
            GUI.ResetMatrix();

            // 10. queued Destroys
            RunQueuedDestroys();

            // 11. web requests in flight complete
            foreach (WWW www in requests.ToArray())
                www.Complete();
            requests.Clear();

            // 12. the clock
            frameCount++;
            Compact();
        }

        static void Broadcast(Msg msg)
        {
            int count = scripts.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = scripts[i];
                if (!mb.started || mb.destroyed || !mb.isEnabled || !mb.owner.activeSelf) continue;
                if (Handlers(mb)[(int)msg] == null) continue;
                if (msg == Msg.OnGUI) GUI.ResetMatrix();
                Call(mb, msg);
            }
        }

        public static void Run(float seconds)
        {
            long frames = (long)Math.Ceiling(seconds / FrameLength - 1e-4);
            for (long i = 0; i < frames && !QuitRequested; i++)
                Frame();
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour mb in scripts.ToArray())
                if (mb.awake && !mb.destroyed && Live(mb.owner))
                    Call(mb, Msg.OnApplicationQuit);
            events.Add("quit");
            QuitRequested = true;
        }

        internal static void AddRequest(WWW www) => requests.Add(www);

        // ---------------------------------------------------------------- assets

        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        // ---------------------------------------------------------------- reading

        public static List<string> TakeEvents()
        {
            var taken = new List<string>(events);
            events.Clear();
            return taken;
        }

        public static List<T> FindAll<T>() where T : Component
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed && !c.owner.isAsset)
                    found.Add(t);
            return found;
        }

        public static List<Shown> Look()
        {
            var shown = new List<Shown>();
            Camera cam = Camera.mainCamera;
            if (cam != null)
            {
                foreach (Component c in components)
                {
                    if (c.destroyed || !Live(c.owner) || !c.owner.activeSelf) continue;
                    if (c is TextMesh text)
                    {
                        Renderer r = text.renderer;
                        Material m = r?.currentMaterial;
                        if (r == null || !r.enabled || string.IsNullOrEmpty(text.text) || (m != null && m.color.a <= 0f)) continue;
                        Vector3 p = cam.WorldToScreenPoint(text.transform.position);
                        shown.Add(new Shown { Kind = "text", Text = text.text, Object = c.owner, Point = p, Rect = new Rect(p.x, p.y, 0f, 0f) });
                    }
                    else if (c is Renderer renderer && renderer.enabled && c.owner.GetComponent(typeof(TextMesh)) == null)
                    {
                        Bounds b = renderer.bounds;
                        Vector3 a = cam.WorldToScreenPoint(b.min), z = cam.WorldToScreenPoint(b.max);
                        var rect = new Rect(Math.Min(a.x, z.x), Math.Min(a.y, z.y), Math.Abs(z.x - a.x), Math.Abs(z.y - a.y));
                        shown.Add(new Shown
                        {
                            Kind = "renderer", Object = c.owner, Rect = rect,
                            Point = new Vector2(rect.x + rect.width / 2f, rect.y + rect.height / 2f)
                        });
                    }
                }
            }
            shown.AddRange(GUI.drawn);
            return shown.FindAll(s => s.Point.x >= 0f && s.Point.x <= Screen.Width && s.Point.y >= 0f && s.Point.y <= Screen.Height);
        }
    }
}
