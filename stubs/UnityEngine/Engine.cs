// Stand-in for the Unity engine: the frame loop (messages, coroutines, Invoke, Destroy), Time and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float time { get; internal set; }
        /// <summary>
        /// This is the simulated Time.time, not wall-clock seconds since startup as in Unity, so it
        /// moves by FrameStep on each Step however long the frame really took.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static float unscaledTime { get { return time; } }
        public static float timeSinceLevelLoad { get { return time - Engine.LevelLoadTime; } }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Setting timeScale changes nothing in this stub: Step advances time and sets deltaTime by
        /// FrameStep whatever its value, unlike Unity, where it scales both. That is also why
        /// unscaledDeltaTime and unscaledTime can return the scaled values.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// No physics step runs in the shown loop, so a coroutine yielding this resumes in the ordinary
    /// coroutine pass after Update, unlike Unity, where it resumes after FixedUpdate.
    /// </summary>
    public class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_until;
        /// <summary>
        /// The deadline is taken from the simulated Time.time when the object is constructed, not
        /// from a real clock as in Unity, so it ends after enough Steps, not after that much real
        /// time.
        /// </summary>
        public WaitForSecondsRealtime(float time) { m_until = Time.time + time; }
        public override bool keepWaiting { get { return Time.time < m_until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_pred;
        public WaitUntil(Func<bool> predicate) { m_pred = predicate; }
        public override bool keepWaiting { get { return !m_pred(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_pred;
        public WaitWhile(Func<bool> predicate) { m_pred = predicate; }
        public override bool keepWaiting { get { return m_pred(); } }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { progress = 1f; isDone = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float WaitUntilTime;
        internal bool Done;
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    // The engine's loop. The player and the tests drive it: Step() runs one frame.
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long in simulated time, unlike Unity, where frame length
        /// varies; for example 20 Steps move Time.time on by 1 second.
        /// </summary>
        public const float FrameStep = 0.05f;
        internal static float LevelLoadTime;
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<Action> s_mainThread = new List<Action>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        public static bool Quit { get; set; }
        // Things that run at the end of each frame (scene loads, UI bookkeeping).
        public static event Action EndOfFrame;

        class InvokeEntry { public MonoBehaviour Target; public string Method; public float At; public float Repeat; }

        // Start afresh: no objects, time 0. Tests call it before each run.
        public static void Reset()
        {
            WaitForBackground();   // the last run's downloads end, and their callbacks go with it
            foreach (var r in s_roots.ToList()) DestroyNow(r);
            s_roots.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_destroy.Clear(); s_invokes.Clear();
            lock (s_mainThread) s_mainThread.Clear();
            Time.deltaTime = FrameStep; LevelLoadTime = Time.time; Quit = false;   // time goes on, as in one long run of the program
            EndOfFrame = null;
            Input.ResetAll();
            SceneManagement.SceneManager.ResetAll();
            Triggers2D.Reset();
        }

        public static void Frames(int n) { for (int i = 0; i < n && !Quit; i++) Step(); }

        // Runs frames until the condition holds; false if it never did within maxFrames.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 2000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        // Work on a worker thread (downloads) that the next frame waits for, so that runs repeat exactly.
        static int s_background;
        public static void RunInBackground(Action work)
        {
            lock (s_mainThread) s_background++;
            var t = new System.Threading.Thread(() =>
            {
                try { work(); }
                finally { lock (s_mainThread) { s_background--; System.Threading.Monitor.PulseAll(s_mainThread); } }
            }) { IsBackground = true };
            t.Start();
        }
        static void WaitForBackground()
        {
            var until = DateTime.UtcNow.AddSeconds(30);
            lock (s_mainThread)
                while (s_background > 0 && DateTime.UtcNow < until) System.Threading.Monitor.Wait(s_mainThread, 100);
        }

        // Queues an action to run on the main thread in the next frame (for callbacks from worker threads).
        public static void Post(Action action) { lock (s_mainThread) s_mainThread.Add(action); }

        /// <summary>
        /// Step itself sends Start, Update and LateUpdate but no FixedUpdate message, unlike Unity,
        /// which runs FixedUpdate before Update at the fixedDeltaTime rate; WaitForEndOfFrame
        /// coroutines resume after LateUpdate, and no rendering takes place in between.
        /// </summary>
        public static void Step()
        {
            WaitForBackground();
            DestroyDue();   // queued between frames by the input's handlers: done before this frame, as at the end of theirs in Unity
            Time.deltaTime = FrameStep;
            Time.time += FrameStep;
            Time.frameCount++;
            Action[] posted;
            lock (s_mainThread) { posted = s_mainThread.ToArray(); s_mainThread.Clear(); }
            foreach (var a in posted) Safe(a);
            foreach (var r in s_roots.ToArray()) (r.GetComponent(typeof(Canvas)) as Canvas)?.Drive();
            RunStarts();
            Triggers2D.Step();
            foreach (var b in s_behaviours.ToArray()) if (b.m_started && b.isActiveAndEnabled && !b.m_destroyed) Message(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in s_behaviours.ToArray()) if (b.m_started && b.isActiveAndEnabled && !b.m_destroyed) Message(b, "LateUpdate");
            RunCoroutines(true);
            EndOfFrame?.Invoke();
            DestroyDue();
            SceneManagement.SceneManager.ProcessPending();
            Input.EndFrame();
        }

        static void DestroyDue()
        {
            var due = s_destroy.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due) { s_destroy.Remove(p); DestroyNow(p.Key); }
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var pending = s_behaviours.Where(b => !b.m_started && b.isActiveAndEnabled && !b.m_destroyed).ToList();
                if (pending.Count == 0) return;
                foreach (var b in pending)
                {
                    if (b.m_started || !b.isActiveAndEnabled) continue;
                    b.m_started = true;
                    Message(b, "Start");
                }
            }
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            lock (s_methods)
            {
                if (s_methods.TryGetValue(key, out var m)) return m;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                    if (m != null) break;
                }
                s_methods[key] = m;
                return m;
            }
        }
        internal static void Message(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            Safe(() =>
            {
                object r = m.Invoke(b, null);
                if (r is IEnumerator e && name == "Start") StartCoroutine(b, e, null);
            });
        }
        internal static void CallMessage(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return;
            int n = m.GetParameters().Length;
            Safe(() =>
            {
                object r = m.Invoke(b, n == 0 ? null : new[] { value });
                if (r is IEnumerator e) StartCoroutine(b, e, name);
            });
        }

        // ---- scene graph ----
        internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }
        internal static int RootIndex(GameObject go) { return s_roots.IndexOf(go); }
        public static GameObject[] Roots { get { return s_roots.Where(r => !r.m_destroyed).ToArray(); } }
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (var r in s_roots.ToArray())
                foreach (var g in r.Descendants(true))
                    if (!g.m_destroyed) yield return g;
        }

        internal static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in s_roots.ToArray())
                {
                    if (r.m_destroyed || r.name != parts[0] || !r.activeInHierarchy) continue;
                    if (parts.Length == 1) return r;
                    Transform t = FindActivePath(r.transform, parts[1].Split('/'), 0);
                    if (t != null) return t.gameObject;
                }
                if (name.StartsWith("/")) return null;
                foreach (var g in AllSceneObjects())
                {
                    if (!g.activeInHierarchy) continue;
                    Transform t = FindActivePath(g.transform, name.Split('/'), 0, true);
                    if (t != null) return t.gameObject;
                }
                return null;
            }
            foreach (var g in AllSceneObjects()) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
        static Transform FindActivePath(Transform t, string[] parts, int i, bool selfFirst = false)
        {
            if (selfFirst)
            {
                if (t.name != parts[0]) return null;
                return parts.Length == 1 ? t : FindActivePath(t, parts, 1);
            }
            if (i == parts.Length) return t;
            foreach (var c in t.m_children)
                if (c.name == parts[i] && c.gameObject.activeInHierarchy)
                {
                    var r = FindActivePath(c, parts, i + 1);
                    if (r != null) return r;
                }
            return null;
        }

        // ---- activation ----
        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject go)
        {
            return go.Descendants(true).Select(g => new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)).ToList();
        }
        internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var p in before)
            {
                bool now = p.Key.activeInHierarchy;
                if (now == p.Value) continue;
                foreach (var c in p.Key.m_components.ToArray())
                {
                    if (now) Activate(c); else if (!(c is Behaviour b) || b.m_enabled) Deactivate(c);
                }
            }
        }
        // The object became active (or the component was added or enabled on an active object).
        internal static void Activate(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null)
            {
                if (c is Behaviour eb && eb.m_enabled) EngineCallbacks(c, true);
                return;
            }
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                if (!s_behaviours.Contains(b)) s_behaviours.Add(b);
                Message(b, "Awake");
                if (b.m_destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.m_enabled && !b.m_onEnabled)
            {
                b.m_onEnabled = true;
                Message(b, "OnEnable");
            }
        }
        internal static void Deactivate(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null) { if (c is Behaviour eb) EngineCallbacks(c, false); return; }
            if (!b.gameObject.activeInHierarchy) StopCoroutines(b, x => true);
            if (b.m_onEnabled)
            {
                b.m_onEnabled = false;
                Message(b, "OnDisable");
            }
        }
        // Engine behaviours (UI components and the like) that want OnEnable/OnDisable implement IEngineBehaviour.
        static void EngineCallbacks(Component c, bool enable)
        {
            if (c is IEngineBehaviour e) Safe(() => { if (enable) e.OnEngineEnable(); else e.OnEngineDisable(); });
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float at) { s_destroy.Add(new KeyValuePair<Object, float>(obj, at)); }
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                foreach (var ch in go.transform.m_children.ToArray()) DestroyNow(ch.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.m_components.ToArray())
                {
                    if (active && c is Behaviour b && b.m_enabled) Deactivate(c);
                    DestroyComponent(c);
                }
                go.m_destroyed = true;
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                s_roots.Remove(go);
                go.OnDestroyed();
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");   // as Unity refuses
            else if (obj is Component c)
            {
                if (c.gameObject.activeInHierarchy && c is Behaviour b && b.m_enabled) Deactivate(c);
                DestroyComponent(c);
                c.gameObject.m_components.Remove(c);
            }
            else { obj.m_destroyed = true; obj.OnDestroyed(); }
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                if (mb.m_awoken) Message(mb, "OnDestroy");
                s_behaviours.Remove(mb);
            }
            c.m_destroyed = true;
            c.OnDestroyed();
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            co.Stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);   // runs to its first yield now, as Unity does
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_coroutines.Where(c => c.Owner == (object)owner && which(c)).ToList()) { c.Done = true; s_coroutines.Remove(c); }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.Done) continue;
                if ((co.Waiting is WaitForEndOfFrame) != endOfFrame) continue;
                if (!Ready(co)) continue;
                Advance(co);
            }
        }
        static bool Ready(Coroutine co)
        {
            object w = co.Waiting;
            if (w is WaitForSeconds) return Time.time >= co.WaitUntilTime;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is AsyncOperation ao) return ao.isDone;
            if (w is Coroutine other) return other.Done;
            if (w is WWW www) return www.isDone;
            return true;
        }
        static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                if (co.Owner.m_destroyed) { Finish(co); return; }
                IEnumerator top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!more)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction))
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Waiting = cur;
                if (cur is WaitForSeconds ws) co.WaitUntilTime = Time.time + ws.m_Seconds;
                return;
            }
        }
        static void Finish(Coroutine co) { co.Done = true; s_coroutines.Remove(co); }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
        {
            s_invokes.Add(new InvokeEntry { Target = b, Method = method, At = Time.time + time, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour b, string method)
        {
            s_invokes.RemoveAll(e => e.Target == (object)b && (method == null || e.Method == method));
        }
        internal static bool IsInvoking(MonoBehaviour b, string method)
        {
            return s_invokes.Any(e => e.Target == (object)b && e.Method == method);
        }
        static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (e.At > Time.time + 1e-4f) continue;
                if (e.Target.m_destroyed) { s_invokes.Remove(e); continue; }
                if (e.Repeat > 0) e.At += e.Repeat; else s_invokes.Remove(e);
                if (e.Target.isActiveAndEnabled || e.Repeat <= 0) CallMessage(e.Target, e.Method, null);
            }
        }
    }

    // Implemented by engine components that react to being enabled or disabled.
    public interface IEngineBehaviour
    {
        void OnEngineEnable();
        void OnEngineDisable();
    }
}
