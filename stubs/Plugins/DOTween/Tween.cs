// Stand-in for DOTween (DG.Tweening): tweens that run on the engine's frame loop. A hidden DontDestroyOnLoad object's
// Update advances every tween by Time.deltaTime; a tween keeps its start and end values and its position in
// [0, duration], so it can be played forward, backward, paused, restarted, completed or killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = DOTween.defaultLoopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool isRelative, isBackwards, isComplete, startupDone, delayComplete = true;
        internal bool autoKill = DOTween.defaultAutoKill, isPlaying = true, active = true;
        internal TweenCallback onComplete, onRewind, onKill;

        internal abstract void Startup();                  // reads the start value from the target
        internal abstract void Apply(float eased, int loop); // writes start + change * eased (plus a loop's increment)

        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            if (!delayComplete && !isBackwards)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                delayComplete = true;
            }
            if (!startupDone) DoStartup();
            if (!isBackwards)
            {
                position += dt;
                while (position >= duration)
                {
                    if (duration > 0 && (loops < 0 || completedLoops + 1 < loops)) { completedLoops++; position -= duration; continue; }
                    Finish();
                    return;
                }
            }
            else
            {
                isComplete = false;
                position -= dt;
                while (position <= 0)
                {
                    if (duration > 0 && completedLoops > 0) { completedLoops--; position += duration; continue; }
                    position = 0;
                    isPlaying = false;
                    ApplyNow();
                    DOTween.Callback(onRewind);
                    return;
                }
            }
            ApplyNow();
        }

        internal void DoStartup() { startupDone = true; Startup(); }

        internal void ApplyNow()
        {
            float t = duration > 0 ? position / duration : 1f;
            bool back = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            Apply(DOTween.Evaluate(ease, back ? 1f - t : t), loopType == LoopType.Incremental ? completedLoops : 0);
        }

        void Finish()
        {
            position = duration;
            isPlaying = false;
            isComplete = true;
            ApplyNow();
            DOTween.Callback(onComplete);
            if (autoKill) Kill(false);
        }

        // ---- the control methods (TweenExtensions and DOTween call these) ----
        internal bool Play()
        {
            if (!active || isPlaying) return false;
            if ((!isBackwards && !isComplete) || (isBackwards && (completedLoops > 0 || position > 0))) { isPlaying = true; return true; }
            return false;
        }
        internal bool PlayForward()
        {
            if (!active) return false;
            if (isComplete) { isBackwards = false; isPlaying = false; return false; }
            isBackwards = false;
            return Play();
        }
        internal bool PlayBackwards()
        {
            if (!active) return false;
            if (completedLoops == 0 && position <= 0) { isPlaying = false; return false; }
            isBackwards = true;
            return Play();
        }
        internal bool Pause()
        {
            if (!active || !isPlaying) return false;
            isPlaying = false;
            return true;
        }
        internal bool Restart(bool includeDelay)
        {
            if (!active) return false;
            isBackwards = false;
            isComplete = false;
            position = 0;
            completedLoops = 0;
            if (includeDelay) { elapsedDelay = 0; delayComplete = delay <= 0; }
            if (!startupDone) DoStartup();
            ApplyNow();
            isPlaying = true;
            return true;
        }
        internal bool Complete()
        {
            if (!active || loops < 0 || isComplete) return false;
            if (!startupDone) DoStartup();
            isBackwards = false;
            completedLoops = loops - 1;
            Finish();
            return true;
        }
        internal bool Kill(bool complete)
        {
            if (!active) return false;
            if (complete) Complete();
            if (!active) return true;
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
            DOTween.Callback(onKill);
            return true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom(bool relative);
    }

    // Vector3, Vector2, Color and float values, kept as Vector4.
    internal sealed class ValueTweener : Tweener
    {
        readonly Func<Vector4> m_get;
        readonly Action<Vector4> m_set;
        readonly Vector4 m_endValue;
        Vector4 m_start, m_change;

        internal ValueTweener(Func<Vector4> getter, Action<Vector4> setter, Vector4 endValue, float duration)
        {
            m_get = getter; m_set = setter; m_endValue = endValue; this.duration = duration;
        }
        internal override void Startup()
        {
            m_start = m_get();
            m_change = isRelative ? m_endValue : m_endValue - m_start;
        }
        internal override void SetFrom(bool relative)
        {
            Vector4 current = m_get();
            m_start = relative ? current + m_endValue : m_endValue;
            m_change = current - m_start;
            startupDone = true;
            m_set(m_start);
        }
        internal override void Apply(float eased, int loop) { m_set(m_start + m_change * (loop + eased)); }
    }

    // Rotations: an end value in Euler angles, reached as RotateMode says.
    internal sealed class RotationTweener : Tweener
    {
        readonly Func<Quaternion> m_get;
        readonly Action<Quaternion> m_set;
        readonly RotateMode m_mode;
        Vector3 m_end, m_start, m_change;
        Quaternion m_startRot;
        bool m_addMode;

        internal RotationTweener(Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            m_get = getter; m_set = setter; m_end = endValue; this.duration = duration; m_mode = mode;
        }
        internal override void Startup()
        {
            m_startRot = m_get();
            m_start = m_startRot.eulerAngles;
            m_addMode = m_mode == RotateMode.WorldAxisAdd || m_mode == RotateMode.LocalAxisAdd;
            if (m_addMode || isRelative) m_change = m_end;
            else if (m_mode == RotateMode.FastBeyond360) m_change = m_end - m_start;
            else m_change = Shortest(m_end, m_start);
        }
        // Fast: each axis takes the short way round, never more than 180 degrees.
        static Vector3 Shortest(Vector3 end, Vector3 start)
        {
            Vector3 c = new Vector3(end.x > 360 ? end.x % 360 : end.x, end.y > 360 ? end.y % 360 : end.y, end.z > 360 ? end.z % 360 : end.z) - start;
            return new Vector3(Wrap(c.x), Wrap(c.y), Wrap(c.z));
        }
        static float Wrap(float v)
        {
            float abs = Math.Abs(v);
            return abs > 180 ? (v > 0 ? -(360 - abs) : 360 - abs) : v;
        }
        internal override void SetFrom(bool relative)
        {
            m_startRot = m_get();
            Vector3 current = m_startRot.eulerAngles;
            bool add = relative || m_mode == RotateMode.WorldAxisAdd || m_mode == RotateMode.LocalAxisAdd;
            m_start = add ? current + m_end : m_end;
            m_change = m_mode == RotateMode.Fast && !add ? Shortest(current, m_start) : current - m_start;
            m_addMode = false;
            startupDone = true;
            m_set(Quaternion.Euler(m_start));
        }
        internal override void Apply(float eased, int loop)
        {
            Vector3 amount = m_change * (loop + eased);
            if (!m_addMode) { m_set(Quaternion.Euler(m_start + amount)); return; }
            Quaternion add = Quaternion.Euler(amount);
            m_set(m_mode == RotateMode.WorldAxisAdd ? add * m_startRot : m_startRot * add);
        }
    }

    // The tween manager, with the target-based controls of DOTween.
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static bool defaultAutoKill = true;

        static readonly List<Tween> s_tweens = new List<Tween>();
        static DOTweenComponent s_runner;

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            if (s_runner == null)
            {
                // Created on the first tween; made again when the engine has destroyed it (a reset), and with it its tweens.
                if (!ReferenceEquals(s_runner, null)) s_tweens.Clear();
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_runner = go.AddComponent<DOTweenComponent>();
            }
            tween.target = target;
            s_tweens.Add(tween);
            return tween;
        }
        internal static void Remove(Tween t) { s_tweens.Remove(t); }

        internal static void Update(float dt)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (!t.active) continue;
                // As DOTween's safe mode: a tween whose target was destroyed is killed.
                if (t.target is UnityEngine.Object o && !o) { t.Kill(false); continue; }
                try { t.Advance(dt); }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween was killed because of an error: " + e.Message);
                    t.Kill(false);
                }
            }
        }

        internal static void Callback(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>
        /// Tweens are matched here only by reference to their target. DOTween's target-or-id
        /// controls also match a tween's id, which this stub does not have.
        /// </summary>
        static int ForTarget(object target, Func<Tween, bool> action)
        {
            int n = 0;
            foreach (Tween t in s_tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target) && action(t)) n++;
            return n;
        }
        public static int Play(object targetOrId) { return ForTarget(targetOrId, t => t.Play()); }
        public static int PlayForward(object targetOrId) { return ForTarget(targetOrId, t => t.PlayForward()); }
        public static int PlayBackwards(object targetOrId) { return ForTarget(targetOrId, t => t.PlayBackwards()); }
        public static int Pause(object targetOrId) { return ForTarget(targetOrId, t => t.Pause()); }
        public static int Restart(object targetOrId, bool includeDelay = true) { return ForTarget(targetOrId, t => t.Restart(includeDelay)); }
        public static int Kill(object targetOrId, bool complete = false) { return ForTarget(targetOrId, t => t.Kill(complete)); }

        // The eases, with DOTween's curves (overshoot 1.70158 for Back, amplitude 1.70158 for Elastic; t in [0, 1]).
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f, pi = (float)Math.PI, half = pi / 2;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return -(float)Math.Cos(t * half) + 1;
                case Ease.OutSine: return (float)Math.Sin(t * half);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(pi * t) - 1);
                case Ease.InQuad: return t * t;
                // Unset always eases as OutQuad in this stub, even after defaultEaseType is
                // changed. In DOTween, an unset ease falls back to whatever the current default
                // ease is.
                case Ease.Unset:
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -0.5f * ((2 * t - 1) * (2 * t - 3) - 1);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return Pow(t - 1, 3) + 1;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 0.5f * (Pow(2 * t - 2, 3) + 2);
                case Ease.InQuart: return Pow(t, 4);
                case Ease.OutQuart: return -(Pow(t - 1, 4) - 1);
                case Ease.InOutQuart: return t < 0.5f ? 8 * Pow(t, 4) : -0.5f * (Pow(2 * t - 2, 4) - 2);
                case Ease.InQuint: return Pow(t, 5);
                case Ease.OutQuint: return Pow(t - 1, 5) + 1;
                case Ease.InOutQuint: return t < 0.5f ? 16 * Pow(t, 5) : 0.5f * (Pow(2 * t - 2, 5) + 2);
                case Ease.InExpo: return t == 0 ? 0 : Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1 ? 1 : -Pow(2, -10 * t) + 1;
                case Ease.InOutExpo:
                    if (t == 0 || t == 1) return t;
                    return t < 0.5f ? 0.5f * Pow(2, 10 * (2 * t - 1)) : 0.5f * (-Pow(2, -10 * (2 * t - 1)) + 2);
                case Ease.InCirc: return -((float)Math.Sqrt(1 - t * t) - 1);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return t < 0.5f ? -0.5f * ((float)Math.Sqrt(1 - 4 * t * t) - 1) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1);
                case Ease.InElastic:
                {
                    if (t == 0 || t == 1) return t;
                    float u = t - 1;
                    return -(A * Pow(2, 10 * u) * Sin(u, 0.3f));
                }
                case Ease.OutElastic: return t == 0 || t == 1 ? t : A * Pow(2, -10 * t) * Sin(t, 0.3f) + 1;
                case Ease.InOutElastic:
                {
                    if (t == 0 || t == 1) return t;
                    float u = 2 * t - 1;
                    if (u < 0) return -0.5f * (A * Pow(2, 10 * u) * Sin(u, 0.45f));
                    return A * Pow(2, -10 * u) * Sin(u, 0.45f) * 0.5f + 1;
                }
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: return (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1;
                case Ease.InOutBack:
                {
                    const float s2 = s * 1.525f;
                    float u = 2 * t;
                    if (u < 1) return 0.5f * (u * u * ((s2 + 1) * u - s2));
                    u -= 2;
                    return 0.5f * (u * u * ((s2 + 1) * u + s2) + 2);
                }
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) * 0.5f : OutBounce(2 * t - 1) * 0.5f + 0.5f;
            }
            return t;
        }
        static float Pow(float x, float y) { return (float)Math.Pow(x, y); }
        // Elastic: sin((u - s) * 2pi / period), its phase s set by the amplitude A.
        const float A = 1.70158f;
        static float Sin(float u, float period)
        {
            double s = period / (2 * Math.PI) * Math.Asin(1 / A);
            return (float)Math.Sin((u - s) * (2 * Math.PI) / period);
        }
        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    // The hidden object's behaviour: advances the tweens each frame.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Time advances here by Time.deltaTime alone. DOTween also scales it by DOTween.timeScale
        /// and by each tween's own timeScale, and it can update tweens in LateUpdate, FixedUpdate
        /// or on unscaled time.
        /// </summary>
        void Update() { DOTween.Update(Time.deltaTime); }
    }
}
