// Stand-in for the Unity engine: the UI helpers of namespace UnityEngine (Canvas, CanvasGroup, Font, text enums, RectOffset,
// the clipboard through TextEditor and GUIUtility).
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Canvas : Behaviour, IEngineBehaviour
    {
        RenderMode m_renderMode = RenderMode.ScreenSpaceOverlay;
        public RenderMode renderMode { get { return m_renderMode; } set { m_renderMode = value; Drive(); } }
        public Camera worldCamera { get; set; }

        // As Unity, a root Screen Space - Overlay canvas covers the screen: its rectangle is the screen's size, its pivot
        // at the screen's centre (kept so when enabled and each frame, as the screen may change).
        internal void Drive()
        {
            var rt = m_gameObject != null ? transform as RectTransform : null;
            if (rt == null || rt.m_parent != null || !enabled || m_renderMode != RenderMode.ScreenSpaceOverlay) return;
            Vector3 s = rt.m_localScale;
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(s.x != 0 ? Screen.width / s.x : Screen.width, s.y != 0 ? Screen.height / s.y : Screen.height);
            rt.m_localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
        void IEngineBehaviour.OnEngineEnable() { Drive(); }
        void IEngineBehaviour.OnEngineDisable() { }
    }

    // Fades and blocks the UI below it: with blocksRaycasts false it takes no clicks, with interactable false its selectables are off.
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    [Serializable]
    public class RectOffset : ISerializedCopy
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public object CopyWith(Func<Object, Object> remap) { return new RectOffset(left, right, top, bottom); }
    }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    // The clipboard: kept in memory.
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    // Copy puts the selected text on the clipboard (nothing when nothing is selected, as in Unity).
    public class TextEditor
    {
        public GUIContent content = new GUIContent();
        public int cursorIndex { get; set; }
        public int selectIndex { get; set; }
        public string text { get { return content.text; } set { content.text = value ?? ""; cursorIndex = Mathf.Min(cursorIndex, content.text.Length); selectIndex = Mathf.Min(selectIndex, content.text.Length); } }
        public string SelectedText { get { return text.Substring(Mathf.Min(cursorIndex, selectIndex), Mathf.Abs(cursorIndex - selectIndex)); } }
        public void SelectAll() { cursorIndex = 0; selectIndex = text.Length; }
        public void Copy() { if (selectIndex != cursorIndex) GUIUtility.systemCopyBuffer = SelectedText; }
    }
}
