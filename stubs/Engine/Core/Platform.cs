// Stands in for part of the Unity engine: Time, Screen, Input, Cursor, Debug, Application, SystemInfo, GUI, Microphone.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        // Real seconds since the previous frame (at most 0.1) times timeScale; advanced by EngineHost.Step.
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here; in Unity Screen.width and Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum TouchPhase { Moved }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
    }

    // Takes the host's input: the mouse position and buttons it sets; no touches.
    public static class Input
    {
        static readonly bool[] held = new bool[3], pressedSinceFrame = new bool[3], releasedSinceFrame = new bool[3];
        static readonly bool[] down = new bool[3], up = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;
        public static Gyroscope gyro { get; } = new Gyroscope();

        /// <summary>
        /// Only buttons 0 to 2 exist here, and a higher index throws IndexOutOfRangeException;
        /// Unity accepts buttons 0 to 6.
        /// </summary>
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "no touches");

        // Host side: Down/Up answer true during the next frame only.
        public static void SetMouseButton(int button, bool pressed)
        {
            if (held[button] == pressed) return;
            held[button] = pressed;
            (pressed ? pressedSinceFrame : releasedSinceFrame)[button] = true;
        }

        internal static void NextFrame()
        {
            for (int i = 0; i < held.Length; i++)
            {
                down[i] = pressedSinceFrame[i];
                up[i] = releasedSinceFrame[i];
                pressedSinceFrame[i] = releasedSinceFrame[i] = false;
            }
        }
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        /// <summary>
        /// Does nothing; Unity changes the cursor's image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine("[log] " + (message ?? "Null"));
        public static void LogWarning(object message) => Console.Out.WriteLine("[warning] " + (message ?? "Null"));
        public static void LogError(object message) => Console.Out.WriteLine("[error] " + (message ?? "Null"));
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogException(Exception exception) => LogError(exception);
    }

    public enum RuntimePlatform { Android, LinuxPlayer }

    public static class Application
    {
        // UNITY_DATA, else ~/.local/share/BackOffice; created if missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "BackOffice");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');
        /// <summary>
        /// Fixed; Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version => "1.0";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Only prints the URL to standard output; Unity opens it with the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("[open] " + url);
    }

    public static class SystemInfo
    {
        // This machine's id from /etc/machine-id, else the host name.
        public static string deviceUniqueIdentifier { get; } =
            File.Exists("/etc/machine-id") && File.ReadAllText("/etc/machine-id").Trim() is string id && id != "" ? id : Environment.MachineName;
    }

    public static class GUI
    {
        // This frame's labels (cleared before OnGUI).
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text) => labels.Add(text);
    }

    public static class Microphone
    {
        public static string[] devices => new string[0];
    }
}
