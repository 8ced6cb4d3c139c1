// Stand-in for the Unity engine: Application, Debug, Input and Screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        // Set by the player or a test: the data folder holding StreamingAssets and Scenes.
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        // Unset, as Unity's player on Linux: ~/.config/unity3d/<company>/<product> (no project settings here: Unity's default company).
        static string s_persistent;
        public static string persistentDataPath
        {
            get { return s_persistent ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "DefaultCompany", "ARVREditor"); }
            set { s_persistent = value; }
        }
        /// <summary>
        /// Fixed at WindowsPlayer whatever the host is, unlike Unity, which reports the platform it
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// A fixed string here; Unity gives the version set in the project's player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }
        public static event Func<bool> wantsToQuit;
        static bool s_quitCancelled;
        // The addresses that OpenURL was asked for (it prints each one).
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>
        /// Only records and prints the address; Unity hands it to the system, which opens it in a
        /// browser or the matching application.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("OpenURL " + url);
        }
        public static void Quit()
        {
            s_quitCancelled = false;
            foreach (var b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) Engine.CallMessage(b, "OnApplicationQuit", null);
            if (s_quitCancelled) return;
            if (wantsToQuit != null && !wantsToQuit()) return;
            Engine.Quit = true;
        }
        public static void CancelQuit() { s_quitCancelled = true; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// The context object is ignored here; in Unity it selects that object in the editor when
        /// the message is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        /// <summary>
        /// The DrawLine and DrawRay overloads draw nothing here, whereas Unity draws them in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        // Every line logged, for tests to read.
        public static readonly List<string> Lines = new List<string>();
        static void Write(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }

    // Input as the player's typed lines or a test set it: held keys and buttons, and what went down or up this frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Always 0 here, so GetTouch is never reached with a real touch; in Unity it counts the
        /// fingers on a touch screen.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { return new Touch(); }
        public static string inputString { get; set; } = "";
        public static bool anyKeyDown { get { return s_down.Count > 0; } }
        public static bool anyKey { get { return s_held.Count > 0; } }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetMouseButton(int button) { return s_held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return s_up.Contains(KeyCode.Mouse0 + button); }
        // An axis set for this frame; else "Mouse X"/"Mouse Y": the mouse's movement since the last frame (sensitivity 0.1, as Unity's default).
        public static float GetAxis(string axisName)
        {
            if (s_axes.TryGetValue(axisName, out var v)) return v;
            if (axisName == "Mouse X") return (mousePosition.x - s_lastMouse.x) * 0.1f;
            if (axisName == "Mouse Y") return (mousePosition.y - s_lastMouse.y) * 0.1f;
            return 0f;
        }
        static Vector3 s_lastMouse;
        // The pointer put on a UI object (UserInput): there at once, without a mouse movement.
        internal static void Warp(Vector3 position) { mousePosition = s_lastMouse = position; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        // For the player and tests: press or release a key (or mouse button, KeyCode.Mouse0..2) before the next frame.
        public static void Press(KeyCode key) { if (s_held.Add(key)) s_down.Add(key); }
        public static void Release(KeyCode key) { if (s_held.Remove(key)) s_up.Add(key); }
        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
        internal static void EndFrame() { s_down.Clear(); s_up.Clear(); s_axes.Clear(); inputString = ""; s_lastMouse = mousePosition; }
        internal static void ResetAll() { s_held.Clear(); EndFrame(); mousePosition = s_lastMouse = Vector3.zero; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; }
        // The desktop's resolution, which the window first fills; the window's size is width and height.
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
        /// <summary>
        /// The new size applies at once here; in Unity the switch happens only when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }
}
