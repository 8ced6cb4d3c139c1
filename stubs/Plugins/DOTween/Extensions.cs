// Stand-in for DOTween (DG.Tweening): the shortcut extensions that start tweens on transforms and UI, the tween
// settings (ease, delay, loops, relative, auto-kill, callbacks) and the tween controls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// This stub ignores snapping here and in every other shortcut that takes it. DOTween, when
        /// snapping is true, rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new ValueTweener(() => target.position, v => target.position = v, endValue, duration), target);
        }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new ValueTweener(() => target.localPosition, v => target.localPosition = v, endValue, duration), target);
        }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new ValueTweener(() => target.localScale, v => target.localScale = v, endValue, duration), target);
        }
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(new RotationTweener(() => target.rotation, q => target.rotation = q, endValue, duration, mode), target);
        }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(new RotationTweener(() => target.localRotation, q => target.localRotation = q, endValue, duration, mode), target);
        }

        // Controls for the tweens whose target is this component.
        public static int DOPause(this Component target) { return DOTween.Pause(target); }
        public static int DOPlayForward(this Component target) { return DOTween.PlayForward(target); }
        public static int DOPlayBackwards(this Component target) { return DOTween.PlayBackwards(target); }
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }

    // DOTween's UI module.
    public static class ShortcutExtensions46
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Add(new ValueTweener(() => target.color, v => target.color = v, endValue, duration), target);
        }
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(new ValueTweener(() => One(target.color.a), v => { Color c = target.color; c.a = v.x; target.color = c; }, One(endValue), duration), target);
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(new ValueTweener(() => One(target.alpha), v => target.alpha = v.x, One(endValue), duration), target);
        }
        static Vector4 One(float x) { return new Vector4(x, 0, 0, 0); }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new ValueTweener(() => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration), target);
        }
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new ValueTweener(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration), target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t.startupDone || t.elapsedDelay > 0) return t;
            t.delay = delay;
            t.delayComplete = delay <= 0;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }
        public static T SetRelative<T>(this T t) where T : Tween { return t.SetRelative(true); }
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (!t.startupDone) t.isRelative = isRelative;
            return t;
        }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { t.onRewind = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        // From: the end value becomes the start, set at once, and the tween goes to the current value.
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener
        {
            if (!t.startupDone) t.SetFrom(isRelative);
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void PlayForward(this Tween t) { t.PlayForward(); }
        public static void PlayBackwards(this Tween t) { t.PlayBackwards(); }
        public static T Play<T>(this T t) where T : Tween { t.Play(); return t; }
        public static T Pause<T>(this T t) where T : Tween { t.Pause(); return t; }
        public static void Restart(this Tween t, bool includeDelay = true) { t.Restart(includeDelay); }
        public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }
    }
}
