// Stand-in for the Unity engine's runtime services: Time, Screen, Application, Debug, Input,
// PlayerPrefs and Resources. What a device, a build or an asset would give is set by the host
// through the public fields here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// There is no time scale, so scaled and unscaled values always match. realtimeSinceStartup
        /// follows the frame deltas here rather than the wall clock, as it does in Unity.
        /// </summary>
        internal static void Advance(float delta)
        {
            deltaTime = unscaledDeltaTime = delta;
            time += delta;
            unscaledTime += delta;
            realtimeSinceStartup += delta;
            frameCount++;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        public static int width;
        public static int height;
        public static bool fullScreen;

        /// <summary>
        /// The change applies at once, while Unity applies a new resolution when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() => SetResolution(1920, 1080, false);

        static Screen() => Reset();
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static bool isEditor;
        public static RuntimePlatform platform;
        public static string version;
        public static string buildGUID;
        public static string persistentDataPath;

        public static event LogCallback logMessageReceived;

        static Application() => Reset();

        internal static void Reset()
        {
            isEditor = false;
            platform = RuntimePlatform.LinuxPlayer;
            version = "1.0";
            buildGUID = "";
            persistentDataPath = Path.Combine(Path.GetTempPath(), "unity3d-persistent");
        }

        internal static void Log(LogType type, string condition, string stackTrace)
        {
            Console.Error.WriteLine(type + ": " + condition);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild;

        /// <summary>
        /// The stack trace passed to listeners is always empty, where Unity supplies one.
        /// </summary>
        public static void Log(object message) => Application.Log(LogType.Log, message?.ToString(), "");
        public static void LogWarning(object message) => Application.Log(LogType.Warning, message?.ToString(), "");
        public static void LogError(object message) => Application.Log(LogType.Error, message?.ToString(), "");
        public static void LogException(Exception exception) => Application.Log(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
    }

    public enum KeyCode
    {
        F5 = 286,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306
    }

    /// <summary>
    /// The host holds keys and buttons down, sets axes and the mouse; a press or release counts in
    /// the frame that first sees it. Typed text and the wheel are cleared after each frame.
    /// </summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtonsHeld = new HashSet<int>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        public static string inputString = "";
        private static HashSet<KeyCode> _keysLastFrame = new HashSet<KeyCode>();
        private static HashSet<int> _buttonsLastFrame = new HashSet<int>();

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysHeld.Contains(key) && !_keysLastFrame.Contains(key);
        public static bool GetMouseButton(int button) => mouseButtonsHeld.Contains(button);
        public static bool GetMouseButtonDown(int button) => mouseButtonsHeld.Contains(button) && !_buttonsLastFrame.Contains(button);
        public static bool GetMouseButtonUp(int button) => !mouseButtonsHeld.Contains(button) && _buttonsLastFrame.Contains(button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        internal static void EndFrame()
        {
            _keysLastFrame = new HashSet<KeyCode>(keysHeld);
            _buttonsLastFrame = new HashSet<int>(mouseButtonsHeld);
            inputString = "";
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            keysHeld.Clear();
            mouseButtonsHeld.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
            EndFrame();
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory only, so Save does nothing and nothing outlasts the process,
        /// unlike Unity, which stores them persistently.
        /// </summary>
        private static readonly Dictionary<string, object> _prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => _prefs.TryGetValue(key, out object v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => _prefs[key] = value;
        public static void Save() { }
        public static void DeleteAll() => _prefs.Clear();
    }

    /// <summary>The host puts assets under their path in the Resources folders.</summary>
    public static class Resources
    {
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.Where(a => path == "" || a.Key.StartsWith(path.TrimEnd('/') + "/"))
                .OrderBy(a => a.Key, StringComparer.Ordinal).Select(a => a.Value).OfType<T>().ToArray();
    }
}
