// Stands in for the Unity engine: the platform services (Application, Screen, Time, Input, PlayerPrefs, Random,
// SystemInfo, Debug, WWW, WWWForm), driven by the Runner's simulated clock, input and settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        Android = 11
    }

    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public enum DeviceOrientation
    {
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public static class Application
    {
        /// <summary>
        /// These are fixed: the platform is always Android and never the editor, whatever machine
        /// runs the stub, while Unity reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;

        public static void LoadLevel(string name) => Runner.QueueLoad(name);
        public static void LoadLevel(int index) => Runner.QueueLoad(index);

        /// <summary>
        /// No browser is opened here, unlike Unity; the address is only recorded as an event.
        /// </summary>
        public static void OpenURL(string url) => Runner.AddEvent("url: " + url);

        public static void Quit() => Runner.Quit();
    }

    public static class Screen
    {
        internal const int Width = 800;
        internal const int Height = 480;

        public static int width => Width;
        public static int height => Height;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool showCursor { internal get; set; } = true;
    }

    public static class Time
    {
        public static float deltaTime => Runner.FrameLength;
        public static float time => Runner.Time;
        /// <summary>
        /// This follows the simulated clock, as time does, while Unity's realtimeSinceStartup is
        /// real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup => Runner.Time;
    }

    public static class Input
    {
        // The current frame's input, set by the Runner at step 3 of each frame.
        internal static Vector3 position;
        internal static bool held, down, up;
        internal static string typed = "";

        public static Vector3 mousePosition => position;
        public static string inputString => typed;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;

        /// <summary>
        /// Only button 0 exists here, so any other index is always false; Unity also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    // One JSON file {"ints":{..},"floats":{..},"strings":{..}}, written on every change.
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
        static string path;

        internal static void Load(string file)
        {
            path = file;
            values.Clear();
            if (!File.Exists(file)) return;
            try
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                foreach (JsonProperty group in doc.RootElement.EnumerateObject())
                    foreach (JsonProperty entry in group.Value.EnumerateObject())
                    {
                        if (group.Name == "ints") values[entry.Name] = entry.Value.GetInt32();
                        else if (group.Name == "floats") values[entry.Name] = entry.Value.GetSingle();
                        else if (group.Name == "strings") values[entry.Name] = entry.Value.GetString() ?? "";
                    }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                Runner.AddEvent($"error: PlayerPrefs file {file} is unreadable ({e.Message}); starting empty");
                values.Clear();
            }
        }

        static void Save()
        {
            var ints = new SortedDictionary<string, int>(StringComparer.Ordinal);
            var floats = new SortedDictionary<string, float>(StringComparer.Ordinal);
            var strings = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (var pair in values)
            {
                if (pair.Value is int i) ints[pair.Key] = i;
                else if (pair.Value is float f) floats[pair.Key] = f;
                else strings[pair.Key] = (string)pair.Value;
            }
            string json = JsonSerializer.Serialize(new { ints, floats, strings }, new JsonSerializerOptions { WriteIndented = true });
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            string temp = path + ".tmp";
            File.WriteAllText(temp, json);
            File.Move(temp, path, true);
        }

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue) =>
            values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) =>
            values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        /// <summary>
        /// Unity keeps changes in memory until Save or quit, while here each set rewrites the whole
        /// file at once.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }

        public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }

        public static void DeleteKey(string key)
        {
            if (values.Remove(key))
                Save();
        }
    }

    public static class Random
    {
        internal static System.Random generator = new System.Random();

        // Unity's int Range excludes the maximum.
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;

        // Unity's float Range includes both ends.
        public static float Range(float min, float max)
        {
            float t = generator.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            return min + (max - min) * t;
        }

        // A uniformly random rotation (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                double u1 = generator.NextDouble(), u2 = generator.NextDouble() * 2 * Math.PI, u3 = generator.NextDouble() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }

    public static class SystemInfo
    {
        const string DeviceIdKey = "UnityStandIn.DeviceId";

        public static string deviceModel => "Stand-in Device";
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;

        public static string deviceUniqueIdentifier
        {
            get
            {
                // Unity reads this identifier from the device; here a random GUID is made on first
                // use and kept in PlayerPrefs, so deleting that key or the file gives a new one.
                string id = PlayerPrefs.GetString(DeviceIdKey, "");
                if (id.Length == 0)
                {
                    id = Guid.NewGuid().ToString("N");
                    PlayerPrefs.SetString(DeviceIdKey, id);
                }
                return id;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Runner.AddEvent("log: " + (message == null ? "Null" : message.ToString()));

        /// <summary>
        /// Only the type name and message are recorded; Unity's LogException also logs the stack
        /// trace.
        /// </summary>
        public static void LogException(Exception exception) =>
            Runner.AddEvent($"error: {exception.GetType().Name}: {exception.Message}");

        // Nothing is drawn here: the line is recorded as an event.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) =>
            Runner.AddEvent($"line: {start} to {end} {color}");
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public WWWForm() { }

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    // A real HTTP request in the background. It completes (isDone, text) only at the end of a Runner frame, which
    // waits for it, so runs repeat exactly.
    public sealed class WWW
    {
        const string GameServer = "https://www.cardgames.example";
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        internal Task<string> request;
        internal DateTime started;
        bool m_Done;
        string m_Text = "";

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            string address = url;
            if (Runner.Server != null && url.StartsWith(GameServer, StringComparison.OrdinalIgnoreCase))
                address = Runner.Server.TrimEnd('/') + url.Substring(GameServer.Length);

            var sent = new StringBuilder();
            if (form != null)
                foreach (var field in form.fields)
                    sent.Append(sent.Length > 0 ? "&" : "").Append(field.Key).Append('=').Append(field.Value);
            Runner.AddEvent(form == null ? $"request: GET {address}" : $"request: POST {address} {sent}");

            started = DateTime.UtcNow;
            List<KeyValuePair<string, string>> body = form?.fields.ConvertAll(f => f);
            request = Task.Run(async () =>
            {
                using var message = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, address);
                if (body != null)
                    message.Content = new FormUrlEncodedContent(body);
                using HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException($"HTTP {(int)response.StatusCode} {response.ReasonPhrase}");
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            });
            Runner.AddRequest(this);
        }

        public bool isDone => m_Done;
        /// <summary>
        /// Progress jumps from 0 straight to 1, where Unity reports partial download progress in
        /// between.
        /// </summary>
        public float progress => m_Done ? 1f : 0f;
        public string text => m_Done ? m_Text : "";

        // Waits for the reply (up to 15 s from the start); a failure leaves text "".
        internal void Complete()
        {
            TimeSpan left = started.AddSeconds(15) - DateTime.UtcNow;
            string failure = null;
            try
            {
                if (!request.IsCompleted && (left <= TimeSpan.Zero || !request.Wait(left)))
                    failure = "timed out";
                else
                    m_Text = request.Result ?? "";
            }
            catch (AggregateException e)
            {
                Exception inner = e.GetBaseException();
                failure = inner is TaskCanceledException ? "timed out" : inner.Message;
            }
            m_Done = true;
            if (failure != null)
            {
                m_Text = "";
                Runner.AddEvent("reply: (failed) " + failure);
            }
            else
            {
                Runner.AddEvent("reply: " + (m_Text.Length > 300 ? m_Text.Substring(0, 300) : m_Text));
            }
        }

        // Letters, digits and -_. stay; space becomes +; everything else is %XX of its UTF-8 bytes.
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            var result = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.')
                    result.Append(c);
                else if (c == ' ')
                    result.Append('+');
                else
                    result.Append('%').Append(b.ToString("X2"));
            }
            return result.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            if (s == null) return null;
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
