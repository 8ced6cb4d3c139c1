// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes built from their views in Scenes/ under the data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return name != null; } }
        public bool IsValid() { return name != null; }
        /// <summary>
        /// Unlike Unity, this gives every root, including objects kept with DontDestroyOnLoad,
        /// because Load keeps those in the same root list. Unity lists only the scene's own roots.
        /// </summary>
        public GameObject[] GetRootGameObjects() { return Engine.Roots; }
    }

    public static class SceneManager
    {
        // The build order of the scenes.
        public static string[] BuildOrder = { "Login", "Project", "UI" };
        static Scene s_active;
        static string s_pending;
        static readonly List<KeyValuePair<AsyncOperation, string>> s_async = new List<KeyValuePair<AsyncOperation, string>>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void ResetAll() { s_active = default(Scene); s_pending = null; s_async.Clear(); sceneLoaded = null; }

        public static Scene GetActiveScene() { return s_active; }
        public static int sceneCountInBuildSettings { get { return BuildOrder.Length; } }

        public static void LoadScene(int index) { LoadScene(BuildOrder[index]); }
        public static void LoadScene(string name) { s_pending = name; }
        /// <summary>
        /// The mode is ignored: an Additive load still destroys every root not kept, unlike Unity,
        /// which adds the new scene's objects to those already there.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode) { s_pending = name; }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(BuildOrder[index]); }
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            s_async.Add(new KeyValuePair<AsyncOperation, string>(op, name));
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) { return LoadSceneAsync(name); }

        // Called by the frame loop at the end of each frame.
        internal static void ProcessPending()
        {
            foreach (var p in s_async.ToList())
            {
                AsyncOperation op = p.Key;
                // Progress rises by a fixed 0.3 at each frame's end, up to 0.9, whatever the
                // scene's size; in Unity it follows the actual loading.
                if (op.progress < 0.9f) { op.progress = Mathf.Min(0.9f, op.progress + 0.3f); continue; }
                if (!op.allowSceneActivation) continue;
                s_async.Remove(p);
                Load(p.Value);
                op.Complete();
            }
            if (s_pending != null)
            {
                string name = s_pending;
                s_pending = null;
                Load(name);
            }
        }

        // Loads a scene now: destroys all but the objects kept with DontDestroyOnLoad and builds the scene's view.
        public static void Load(string name)
        {
            int index = Array.IndexOf(BuildOrder, name);
            if (index < 0 && int.TryParse(name, out index)) name = BuildOrder[index];
            if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (var r in Engine.Roots) if (!r.m_keep) Engine.DestroyNow(r);
            s_active = new Scene { name = name, buildIndex = index };
            Engine.LevelLoadTime = Time.time;
            string file = Path.Combine(Path.Combine(Application.dataPath, "Scenes"), name);
            if (File.Exists(file)) View.Load(file, false);
            else if (Directory.Exists(file))   // a scene's view may come in parts: the files of its folder, read as one
                View.Build(Directory.GetFiles(file).OrderBy(f => f, StringComparer.Ordinal).SelectMany(File.ReadAllLines).ToArray(), false, name);
            else Debug.LogError("no view of scene " + name + " at " + file);
            var handler = sceneLoaded;
            if (handler != null) Engine.Safe(() => handler(s_active, LoadSceneMode.Single));
        }
    }
}
