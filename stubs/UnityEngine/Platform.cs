// Stand-in for the Unity engine's platform services (Time, Input, Application, Screen, Debug, PlayerPrefs,
// WWW/WWWForm): only what the game's scripts call, plus the Input setters a host program uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD;
        static float scale = 1f;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        /// <summary>
        /// Each frame is a fixed EngineLoop.FrameStep here, unlike Unity, where deltaTime is the
        /// measured length of the last frame times timeScale.
        /// </summary>
        public static float deltaTime => EngineLoop.FrameStep * scale;
        public static float unscaledDeltaTime => EngineLoop.FrameStep;
        public static float time => (float)timeD;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    // What the host set is seen during the next Tick and cleared at its end.
    public static partial class Input
    {
        static readonly HashSet<int> buttons = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetMouseButtonDown(int button) => buttons.Add(button);
        public static void SetKeyDown(KeyCode key) => keys.Add(key);
        public static void SetAxis(string axis, float value) => axes[axis] = value;

        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// An axis not set this frame reads 0 here, unlike Unity, which throws for an axis not
        /// defined in its input settings and smooths keyboard axes.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

        internal static void Clear() { buttons.Clear(); keys.Clear(); axes.Clear(); }
    }

    public static class Application
    {
        static string dataPath;
        public static string persistentDataPath
        {
            get
            {
                var p = dataPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
            set => dataPath = value;
        }
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;

        public static void Quit()
        {
            EngineLoop.Broadcast("OnApplicationQuit", null, false);
            EngineLoop.QuitRequested = true;
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
    public static class Screen { public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting; }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
        /// <summary>
        /// Warnings and errors print exactly like plain messages here, unlike Unity, which tags
        /// each with its own log type.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log(message);
        public static void LogException(Exception exception) => Console.WriteLine(exception);
    }

    // Kept in PlayerPrefs.json under persistentDataPath; written on every change.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static Store store;
        static string file;

        static Store S
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (store == null || f != file)
                {
                    file = f;
                    store = File.Exists(f) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(f)) ?? new Store() : new Store();
                }
                return store;
            }
        }
        /// <summary>
        /// Every Set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        static void Set<T>(Dictionary<string, T> d, string key, T value)
        {
            S.ints.Remove(key); S.strings.Remove(key);
            d[key] = value;
            Save();
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(S.strings, key, value);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(S.ints, key, value);
        public static void Save() => File.WriteAllText(file ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonConvert.SerializeObject(S));
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
    }

    // Starts the form POST at once on a background task; isDone once it finished (text empty and error set on failure).
    // Honours http_proxy / HTTP_PROXY, read at each request.
    public class WWW
    {
        volatile bool done;
        string body = "", failure;

        readonly Task request;

        // The frame waits for the answer (at most 10 s), so a request is done on the frame that asks.
        public bool isDone { get { if (!done) request.Wait(TimeSpan.FromSeconds(10)); return done; } }
        public string text => done ? body : "";
        public string error => done ? failure : null;

        public WWW(string url, WWWForm form)
        {
            var fields = form.fields.ToArray();
            request = Task.Run(async () =>
            {
                try
                {
                    using (var client = Client())
                    using (var response = await client.PostAsync(url, new FormUrlEncodedContent(fields)))
                    {
                        var s = await response.Content.ReadAsStringAsync();
                        if (response.IsSuccessStatusCode) body = s;
                        else failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { failure = e.Message; }
                finally { done = true; }
            });
        }

        static HttpClient Client()
        {
            var proxy = Environment.GetEnvironmentVariable("http_proxy");
            if (string.IsNullOrEmpty(proxy)) proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
            var handler = new HttpClientHandler { UseProxy = false };
            if (!string.IsNullOrEmpty(proxy))
            {
                handler.Proxy = new WebProxy(proxy) { BypassProxyOnLocal = false };
                handler.UseProxy = true;
            }
            return new HttpClient(handler, true) { Timeout = TimeSpan.FromSeconds(30) };
        }
    }
}
