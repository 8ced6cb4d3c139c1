// Stand-in for DOTween Pro (DG.Tweening): the DOTweenAnimation component, a tween set up in the Inspector (here: in
// the view) on its own object's transform, CanvasGroup or Graphic, built when the component wakes (or when it is
// first played) and played forward and backward by its controls, as DOTween Pro does.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween Pro's component offers more animation types than these, such as punch, shake and
    /// text. Only the types listed here are built, and None builds no tween.
    /// </summary>
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, UIWidthHeight }

    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1;
        public Ease easeType = Ease.OutQuad;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public bool isRelative;
        public bool isFrom;
        public bool autoKill = true;
        public bool isActive = true;
        public bool autoPlay = true;
        public Component target;
        public DOTweenAnimationType animationType;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1, 1, 1, 1);
        public bool optionalBool0;
        public RotateMode optionalRotationMode = RotateMode.Fast;
        public bool hasOnComplete, hasOnRewind;
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onRewind = new UnityEvent();

        [System.NonSerialized] public Tween tween;
        bool m_created;

        void Awake() { CreateTween(); }

        void OnDestroy()
        {
            if (tween != null) tween.Kill(false);
            tween = null;
        }

        public void CreateTween()
        {
            if (m_created || !isActive) return;
            m_created = true;
            Transform t = target != null ? target.transform : transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    if (t is RectTransform rt) tween = rt.DOAnchorPos3D(endValueV3, duration, optionalBool0);
                    else tween = t.DOMove(endValueV3, duration, optionalBool0);
                    break;
                case DOTweenAnimationType.LocalMove: tween = t.DOLocalMove(endValueV3, duration, optionalBool0); break;
                case DOTweenAnimationType.Rotate: tween = t.DORotate(endValueV3, duration, optionalRotationMode); break;
                case DOTweenAnimationType.LocalRotate: tween = t.DOLocalRotate(endValueV3, duration, optionalRotationMode); break;
                case DOTweenAnimationType.Scale:
                    tween = t.DOScale(optionalBool0 ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration);
                    break;
                case DOTweenAnimationType.Color:
                    Graphic g = target as Graphic ?? GetComponent<Graphic>();
                    if (g != null) tween = g.DOColor(endValueColor, duration);
                    break;
                case DOTweenAnimationType.Fade:
                    CanvasGroup cg = target as CanvasGroup ?? (target as Graphic == null ? GetComponent<CanvasGroup>() : null);
                    Graphic fg = target as Graphic ?? GetComponent<Graphic>();
                    if (cg != null) tween = cg.DOFade(endValueFloat, duration);
                    else if (fg != null) tween = fg.DOFade(endValueFloat, duration);
                    break;
                case DOTweenAnimationType.UIWidthHeight:
                    if (t is RectTransform st) tween = st.DOSizeDelta(optionalBool0 ? new Vector2(endValueFloat, endValueFloat) : endValueV2, duration);
                    break;
            }
            if (tween == null) return;
            if (isFrom) ((Tweener)tween).From(isRelative); else tween.SetRelative(isRelative);
            tween.SetTarget(gameObject).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetEase(easeType).OnKill(() => tween = null);
            if (hasOnComplete && onComplete != null) tween.OnComplete(onComplete.Invoke);
            if (hasOnRewind && onRewind != null) tween.OnRewind(onRewind.Invoke);
            if (autoPlay) tween.Play(); else tween.Pause();
        }

        // The controls act on every tween of this object, as DOTween Pro's do (DOTween.PlayForward(gameObject), ...).
        public void DOPlay() { CreateTween(); DOTween.Play(gameObject); }
        public void DOPlayForward() { CreateTween(); DOTween.PlayForward(gameObject); }
        public void DOPlayBackwards() { CreateTween(); DOTween.PlayBackwards(gameObject); }
        public void DOPause() { CreateTween(); DOTween.Pause(gameObject); }
        // fromHere: a relative tween starts again from where its target is now.
        public void DORestart(bool fromHere = false)
        {
            CreateTween();
            if (tween == null) return;
            if (fromHere && isRelative && !isFrom) tween.startupDone = false;
            DOTween.Restart(gameObject);
        }
        public void DOKill()
        {
            DOTween.Kill(gameObject);
            tween = null;
        }
    }
}
