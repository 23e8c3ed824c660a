// Stand-in for Unity's UnityEngine runtime services: Debug (writes each message to the console as one
// line), Application (persistentDataPath, logMessageReceived), Screen (a 1080 x 1920 portrait phone),
// SleepTimeout, Input and KeyCode (the host can press a key for the next frame), and AndroidJavaClass
// (each static call is printed the way the Android host receives it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    internal static class StdOut
    {
        private static readonly object s_lock = new object();

        internal static void Line(string line)
        {
            lock (s_lock)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }
    }

    public static class Debug
    {
        private static readonly object s_lock = new object();

        public static void Log(object message) => Write(LogType.Log, ToText(message), "");

        public static void LogWarning(object message) => Write(LogType.Warning, ToText(message), "");

        public static void LogError(object message) => Write(LogType.Error, ToText(message), "");

        public static void LogException(Exception exception)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static string ToText(object message) => message == null ? "Null" : message.ToString();

        private static void Write(LogType type, string text, string stackTrace)
        {
            lock (s_lock)
            {
                switch (type)
                {
                    case LogType.Log:
                        StdOut.Line(text);
                        break;
                    case LogType.Warning:
                        StdOut.Line("Warning: " + text);
                        break;
                    case LogType.Exception:
                        StdOut.Line("Exception: " + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
                        break;
                    default:
                        StdOut.Line("Error: " + text);
                        break;
                }
                Application.RaiseLog(text, stackTrace, type);
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised for every Debug message (Reporter listens here).</summary>
        public static event LogCallback logMessageReceived;

        private static string s_persistentDataPath;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null) return;
            try
            {
                handlers(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                StdOut.Line("Exception: in a log handler: " + e.Message);
            }
        }

        /// <summary>A folder next to the running binaries: &lt;base directory&gt;/PersistentData, created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PersistentData");
                    Directory.CreateDirectory(dir);
                    s_persistentDataPath = dir.Replace('\\', '/');
                }
                return s_persistentDataPath;
            }
        }

        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_downKeys = new HashSet<KeyCode>();
        private static GameObject s_pendingTap;
        private static GameObject s_currentTap;

        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>Where the last tap was (the tapped object's position).</summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>True during a frame in which a key was pressed or the screen was tapped.</summary>
        public static bool anyKey => s_downKeys.Count > 0 || !Object.IsNull(s_currentTap);

        public static bool GetKeyDown(KeyCode key) => s_downKeys.Contains(key);

        /// <summary>
        /// Host-facing: the key goes down for the next frame (the Android back key is Escape). The game
        /// reads it in FixedUpdate, so it stays down until a frame that ran a FixedUpdate is over.
        /// </summary>
        public static void SetKeyDown(KeyCode key) { s_pendingKeys.Add(key); }

        /// <summary>The object tapped just before this frame, if any (what a raycast would hit).</summary>
        internal static GameObject CurrentTap => Object.IsNull(s_currentTap) ? null : s_currentTap;

        internal static void RecordTap(GameObject go, Vector3 position)
        {
            s_pendingTap = go;
            mousePosition = position;
        }

        internal static void BeginFrame()
        {
            foreach (KeyCode k in s_pendingKeys) s_downKeys.Add(k);
            s_pendingKeys.Clear();
            s_currentTap = s_pendingTap;
            s_pendingTap = null;
        }

        internal static void EndFrame(bool fixedStepRan)
        {
            if (fixedStepRan) s_downKeys.Clear();
            s_currentTap = null;
        }
    }

    /// <summary>The Android plugin class: each static call is printed as "host &lt;- name(args)".</summary>
    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className) { }

        public void CallStatic(string methodName, params object[] args) => Print(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            return default;
        }

        private static void Print(string methodName, object[] args)
        {
            string list = args == null ? "" : string.Join(", ", args.Select(a => a == null ? "null" : a.ToString()));
            StdOut.Line("host <- " + methodName + "(" + list + ")");
        }
    }
}
