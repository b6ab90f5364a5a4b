// Stand-in for the Unity engine: Time, Input, Application, Screen, Random, Debug, PlayerPrefs, LayerMask and friends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>Fixed 60 frames a second: deltaTime follows timeScale, unscaledDeltaTime does not.</summary>
    public static class Time
    {
        public static float time { get { return (float)Engine._time; } }
        public static float realtimeSinceStartup { get { return (float)Engine._unscaledTime; } }
        public static float deltaTime { get { return Engine._inFrame ? Engine._deltaTime : Engine._timeScale / Engine.FramesPerSecond; } }
        /// <summary>
        /// Gives deltaTime unchanged, whereas Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get { return 1.0f / Engine.FramesPerSecond; } }

        public static float timeScale
        {
            get { return Engine._timeScale; }
            set { Engine._timeScale = Math.Max(0.0f, value); }
        }
    }

    /// <summary>The pointer and keys as the host set them for this frame (Engine.Touch, Engine.Key). No touches: the pointer is the mouse.</summary>
    public static class Input
    {
        private static Vector3 _mousePosition;
        private static bool _down;
        private static bool _held;
        private static bool _up;
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

        private static bool _hasPending;
        private static Vector3 _pendingPosition;
        private static bool _pendingDown;
        private static bool _pendingHeld;
        private static bool _pendingUp;
        private static readonly HashSet<KeyCode> _pendingKeys = new HashSet<KeyCode>();

        internal static void Reset()
        {
            _mousePosition = Vector3.zero;
            _down = false;
            _held = false;
            _up = false;
            _keys.Clear();
            _keysUp.Clear();
            _hasPending = false;
            _pendingDown = false;
            _pendingHeld = false;
            _pendingUp = false;
            _pendingKeys.Clear();
        }

        internal static void SetPending(Vector3 position, bool down, bool held, bool up)
        {
            _hasPending = true;
            _pendingPosition = new Vector3(position.x, position.y, 0.0f);
            _pendingDown |= down;
            _pendingUp |= up;
            _pendingHeld = (held || down) && !up;
        }

        internal static void SetPendingKey(KeyCode key)
        {
            _pendingKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            if (_hasPending)
            {
                _mousePosition = _pendingPosition;
                _down = _pendingDown;
                _up = _pendingUp;
                _held = _pendingHeld;
                _hasPending = false;
                _pendingDown = false;
                _pendingUp = false;
            }
            _keys.Clear();
            foreach (KeyCode k in _pendingKeys)
            {
                _keys.Add(k);
            }
            _pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            _down = false;
            _up = false;
            _keysUp.Clear();
            foreach (KeyCode k in _keys)
            {
                _keysUp.Add(k);
            }
            _keys.Clear();
        }

        public static Vector3 mousePosition { get { return _mousePosition; } }

        /// <summary>
        /// Any button other than 0 reads false here, while Unity reports the right and middle
        /// buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _down;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && (_held || _down);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keys.Contains(key) || (key == KeyCode.Mouse0 && _down);
        }
    }

    /// <summary>The device application: an Android player; version from the game assembly; OpenURL and Quit are told to the host.</summary>
    public static class Application
    {
        private static int _targetFrameRate = -1;
        private static bool _runInBackground;

        internal static void Reset()
        {
            _targetFrameRate = -1;
            _runInBackground = false;
        }

        public static event Action<string, string, LogType> logMessageReceived;

        internal static void RaiseLog(string condition, LogType type)
        {
            Action<string, string, LogType> handler = logMessageReceived;
            if (handler != null)
            {
                // The stack-trace argument is always empty here; Unity passes the captured trace
                // to its handlers.
                handler(condition, string.Empty, type);
            }
        }

        /// <summary>The views assembly's informational version without "+...", else its version as major.minor.build.</summary>
        public static string version
        {
            get
            {
                Assembly a = Engine.Views ?? Assembly.GetEntryAssembly();
                if (a == null)
                {
                    return "1.0";
                }
                AssemblyInformationalVersionAttribute info = a.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                if (info != null && !string.IsNullOrEmpty(info.InformationalVersion))
                {
                    string v = info.InformationalVersion;
                    int plus = v.IndexOf('+');
                    return plus >= 0 ? v.Substring(0, plus) : v;
                }
                Version ver = a.GetName().Version;
                return ver == null ? "1.0" : string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", ver.Major, ver.Minor, Math.Max(0, ver.Build));
            }
        }
        /// <summary>
        /// Always English here, whatever the machine's language, unlike Unity, which reports the
        /// system language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return Engine._reachability; } }

        public static int targetFrameRate
        {
            get { return _targetFrameRate; }
            set { _targetFrameRate = value; }
        }

        /// <summary>Engine.DataDir as a full path without a trailing separator; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Path.GetFullPath(Engine.DataDir).TrimEnd('/', '\\');
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// The same folder as persistentDataPath here, while Unity gives a separate cache folder.
        /// </summary>
        public static string temporaryCachePath { get { return persistentDataPath; } }

        public static void OpenURL(string url)
        {
            // The URL is only printed; unlike Unity, nothing opens it.
            Engine.Print("[url] " + url);
        }

        public static void Quit()
        {
            Engine.Print("[quit]");
            Engine.QuitRequested = true;
        }
    }

    /// <summary>A 720 x 1280 portrait phone screen.</summary>
    public static class Screen
    {
        private static int _sleepTimeout = SleepTimeout.SystemSetting;
        private static ScreenOrientation _orientation = ScreenOrientation.Portrait;

        internal static void Reset()
        {
            _sleepTimeout = SleepTimeout.SystemSetting;
            _orientation = ScreenOrientation.Portrait;
        }

        /// <summary>
        /// Width, height and dpi are fixed here, while Unity reports the real display.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320.0f; } }

        public static int sleepTimeout
        {
            get { return _sleepTimeout; }
            set { _sleepTimeout = value; }
        }
    }

    /// <summary>Seedable random numbers (GAME_SEED at Engine.Start, else the clock).</summary>
    public static class Random
    {
        private static System.Random _random = new System.Random();
        private static int _seed;

        public static void InitState(int seed)
        {
            _seed = seed;
            // Uses System.Random, so a given seed yields a different sequence than Unity's
            // generator.
            _random = new System.Random(seed);
        }

        /// <summary>An int in [min, max) (min when max &lt;= min).</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return _random.Next(min, max);
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = _random.NextDouble() * 2.0 - 1.0;
                double angle = _random.NextDouble() * Math.PI * 2.0;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)Math.Pow(_random.NextDouble(), 1.0 / 3.0); }
        }
    }

    /// <summary>Log lines go to Engine.Output: "[warning] text", "[error] text".</summary>
    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Write("[warning] ", message, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write("[error] ", message, LogType.Error);
        }

        /// <summary>"[error] Type: message (at the method that threw)".</summary>
        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            while (exception is TargetInvocationException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            string text = exception.GetType().Name + ": " + exception.Message;
            if (exception.StackTrace != null)
            {
                string first = exception.StackTrace.Split('\n')[0].Trim();
                if (first.StartsWith("at ", StringComparison.Ordinal))
                {
                    int inPos = first.IndexOf(" in ", StringComparison.Ordinal);
                    if (inPos > 0)
                    {
                        first = first.Substring(0, inPos);
                    }
                    text += " (" + first + ")";
                }
            }
            Write("[error] ", text, LogType.Exception);
        }

        private static void Write(string tag, object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Engine.Print(tag + text);
            Application.RaiseLog(text, type);
        }
    }

    /// <summary>Key-value settings kept as JSON in Engine.DataDir/PlayerPrefs.json (read at first use after Engine.Start, written on every change).</summary>
    public static class PlayerPrefs
    {
        private static SortedDictionary<string, int> _ints;
        private static SortedDictionary<string, float> _floats;
        private static SortedDictionary<string, string> _strings;
        private static readonly object _lock = new object();

        internal static void Reset()
        {
            lock (_lock)
            {
                _ints = null;
                _floats = null;
                _strings = null;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static void Load()
        {
            if (_ints != null)
            {
                return;
            }
            _ints = new SortedDictionary<string, int>(StringComparer.Ordinal);
            _floats = new SortedDictionary<string, float>(StringComparer.Ordinal);
            _strings = new SortedDictionary<string, string>(StringComparer.Ordinal);
            string path = FilePath;
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                JObject root = JObject.Parse(File.ReadAllText(path));
                JObject ints = root["ints"] as JObject;
                if (ints != null)
                {
                    foreach (JProperty p in ints.Properties())
                    {
                        _ints[p.Name] = p.Value.Value<int>();
                    }
                }
                JObject floats = root["floats"] as JObject;
                if (floats != null)
                {
                    foreach (JProperty p in floats.Properties())
                    {
                        _floats[p.Name] = p.Value.Value<float>();
                    }
                }
                JObject strings = root["strings"] as JObject;
                if (strings != null)
                {
                    foreach (JProperty p in strings.Properties())
                    {
                        _strings[p.Name] = p.Value.Value<string>();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        private static void Write()
        {
            JObject root = new JObject();
            root["ints"] = JObject.FromObject(_ints);
            root["floats"] = JObject.FromObject(_floats);
            root["strings"] = JObject.FromObject(_strings);
            File.WriteAllText(FilePath, root.ToString(Formatting.Indented));
        }

        public static void SetString(string key, string value)
        {
            lock (_lock)
            {
                Load();
                _ints.Remove(key);
                _floats.Remove(key);
                _strings[key] = value ?? string.Empty;
                // The file is rewritten at once on each change. Unity defers writing to disk until
                // Save is called or the application quits.
                Write();
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (_lock)
            {
                Load();
                string v;
                return _strings.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static bool HasKey(string key)
        {
            lock (_lock)
            {
                Load();
                return _ints.ContainsKey(key) || _floats.ContainsKey(key) || _strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (_lock)
            {
                Load();
                bool removed = _ints.Remove(key) | _floats.Remove(key) | _strings.Remove(key);
                if (removed)
                {
                    Write();
                }
            }
        }

        public static void Save()
        {
            lock (_lock)
            {
                Load();
                Write();
            }
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }

    /// <summary>Layer masks; the engine's built-in layer names.</summary>
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] _names = new string[32];

        private int _mask;

        static LayerMask()
        {
            _names[0] = "Default";
            _names[1] = "TransparentFX";
            _names[2] = "Ignore Raycast";
            _names[4] = "Water";
            _names[5] = "UI";
        }

        public int value
        {
            get { return _mask; }
            set { _mask = value; }
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m = new LayerMask();
            m._mask = intVal;
            return m;
        }
    }
}
