// Stand-in for the Unity engine: the pointer and keyboard on the UI, driven by the player's typed commands and by tests,
// with the events Unity's event system would send; and the UI as plain text (Tree).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UserInput
    {
        static GameObject s_hover;          // the object the pointer entered last
        static Vector3 s_hoverPosition;     // the mouse position then
        static bool s_stay;                 // put there by Hover: the pointer stays on it while the mouse moves
        static int s_pressFrame = -1;       // the frame of the last press or click on the UI
        static readonly PointerEventData[] s_press = new PointerEventData[3];   // the held left, right and middle buttons

        // Over a UI object: the one entered last is still shown and the mouse has not moved since (or Hover put the pointer
        // there); and in the frame of a press or click on the UI, as Unity answers from that frame's raycast, whatever
        // its handlers hid.
        internal static bool PointerOverUI()
        {
            return Time.frameCount <= s_pressFrame || s_hover && s_hover.activeInHierarchy && (s_stay || Input.mousePosition == s_hoverPosition);
        }

        // A left click: enter, down (the selection follows, as Unity's input module and Selectable do), up, click. As
        // Unity's input module, the click goes to the pressed object only if it is still the one that takes the click
        // (a press that hides the object, or a handler that takes the press but not the click, gives no click).
        public static void Click(GameObject go)
        {
            if (!Reachable(go, "click")) return;
            PointerEventData data = PointAt(go);
            data.clickCount = 1;
            s_pressFrame = Time.frameCount + 1;
            Press(go, data);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            if (data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go))
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
        }

        // Types into an InputField (focused, and left focused), or sets a Slider, Scrollbar, Dropdown (option text or index) or Toggle (true/false).
        public static void Type(GameObject go, string text)
        {
            if (!Reachable(go, "type")) return;
            text = text ?? "";
            var input = go.GetComponent<InputField>();
            if (input != null)
            {
                if (!input.IsActive() || !input.IsInteractable() || input.readOnly) { Debug.LogError("type: " + PathOf(go) + " takes no input"); return; }
                input.ActivateInputField();
                input.text = text;
                return;
            }
            var sel = go.GetComponent<Selectable>();
            if (sel == null || sel is Button) { Debug.LogError("type: " + PathOf(go) + " has no InputField, Slider, Scrollbar, Dropdown or Toggle"); return; }
            if (!sel.IsActive() || !sel.IsInteractable()) { Debug.LogError("type: " + PathOf(go) + " is not interactable"); return; }
            sel.Select();
            if (sel is Slider || sel is Scrollbar)
            {
                if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) { Debug.LogError("type: '" + text + "' is not a number"); return; }
                if (sel is Slider slider) slider.value = v; else ((Scrollbar)sel).value = v;
            }
            else if (sel is Dropdown dropdown)
            {
                int index = dropdown.options.FindIndex(o => o.text == text);
                if (index < 0 && !int.TryParse(text, out index)) index = -1;
                if (index < 0 || index >= dropdown.options.Count) { Debug.LogError("type: " + PathOf(go) + " has no option '" + text + "'"); return; }
                dropdown.value = index;
            }
            else if (sel is Toggle toggle)
            {
                string t = text.Trim().ToLowerInvariant();
                if (t != "true" && t != "false" && t != "on" && t != "off") { Debug.LogError("type: a toggle takes true or false, not '" + text + "'"); return; }
                toggle.isOn = t == "true" || t == "on";
            }
            else Debug.LogError("type: " + PathOf(go) + " has no InputField, Slider, Scrollbar, Dropdown or Toggle");
        }

        // Presses the modifiers and the key for one frame, then releases the key, and the modifiers a frame later
        // (held while the key goes down and up, as fingers do).
        public static void Key(KeyCode key, params KeyCode[] modifiers)
        {
            foreach (KeyCode m in modifiers) Input.Press(m);
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            if (modifiers.Length > 0) Engine.Step();
            foreach (KeyCode m in modifiers) Input.Release(m);
        }

        // The pointer onto the object, where it stays until Exit or another Hover, even as the mouse moves (Move).
        public static void Hover(GameObject go)
        {
            if (!Reachable(go, "hover")) return;
            PointAt(go);
            s_stay = true;
        }

        // The pointer leaves the object (and the UI, when the object is under the pointer).
        public static void Exit(GameObject go)
        {
            if (go == null) { Debug.LogError("exit: no object"); return; }
            var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            if (s_hover && s_hover.transform.IsChildOf(go.transform)) MoveHover(null, data);
            else ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerExitHandler);
        }

        // The mouse moved to a point of the screen: off the UI (the 3D view), as the pointer leaves the object it was on,
        // unless Hover put it there. An object pressed with a button that is held gets its drag.
        public static void Move(Vector3 position)
        {
            Input.mousePosition = position;
            if (!s_stay) MoveHover(null, new PointerEventData(EventSystem.current) { position = position });
            foreach (PointerEventData d in s_press)
            {
                if (d == null || d.pointerDrag == null) continue;
                d.delta = (Vector2)position - d.position;
                d.position = position;
                d.pointerCurrentRaycast = new RaycastResult { gameObject = PointerOverUI() ? s_hover : null, screenPosition = position };
                if (!d.dragging)
                {
                    ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.beginDragHandler);
                    d.dragging = true;
                }
                if (d.pointerPress != d.pointerDrag)
                {
                    ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
                    d.pointerPress = null;
                }
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
            }
        }

        // A key goes down; a mouse button (Mouse0..2) where the pointer is, as Unity's input module: on the UI object under
        // it, the press with that button (pointerId -1, -2, -3); off the UI, the selection is dropped.
        public static void Down(KeyCode key)
        {
            Input.Press(key);
            int b = key - KeyCode.Mouse0;
            if (b < 0 || b > 2) return;
            GameObject over = PointerOverUI() ? s_hover : null;
            Vector2 p = Input.mousePosition;
            var data = new PointerEventData(EventSystem.current)
            {
                button = (PointerEventData.InputButton)b,
                pointerId = -1 - b,
                position = p,
                pressPosition = p,
                pointerEnter = over,
                pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = p },
            };
            if (over != null) s_pressFrame = Time.frameCount + 1;
            Press(over, data);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            s_press[b] = data;
        }

        // A key goes up; a mouse button's release goes to the object it pressed, then the click if the pointer is still on
        // that object, else the drop where it is.
        public static void Up(KeyCode key)
        {
            Input.Release(key);
            int b = key - KeyCode.Mouse0;
            if (b < 0 || b > 2 || s_press[b] == null) return;
            PointerEventData data = s_press[b];
            s_press[b] = null;
            GameObject over = PointerOverUI() ? s_hover : null;
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
            {
                data.clickCount = 1;
                s_pressFrame = Time.frameCount + 1;
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            else if (data.dragging) ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler);
            if (data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
        }

        // Presses the left button on one object, drags to the other and releases there, a frame after the press and after
        // the move, as a mouse does: down, begin drag, drag, enter, up, drop, end drag.
        public static void Drag(GameObject from, GameObject to)
        {
            if (!Reachable(from, "drag") || !Reachable(to, "drag")) return;
            PointerEventData data = PointAt(from);
            Input.Press(KeyCode.Mouse0);
            Press(from, data);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(from);
            if (data.pointerDrag != null)
            {
                data.dragging = true;
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
            }
            Engine.Step();
            Vector3 p = to.transform.position;
            data.delta = p - from.transform.position;
            data.position = p;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = to, screenPosition = p };
            Input.Warp(p);
            if (data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            MoveHover(to, data);
            Engine.Step();
            Input.Release(KeyCode.Mouse0);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (data.dragging)
            {
                ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
        }

        // The shown hierarchy as text, one object a line indented by depth, with what the UI shows on it; outside any Canvas,
        // the world position and rotation (Euler angles) and the local scale.
        public static string Tree(Transform root = null)
        {
            var sb = new StringBuilder();
            if (root != null) Write(sb, root, 0);
            else foreach (GameObject r in Engine.Roots) if (r.activeInHierarchy && (r.hideFlags & HideFlags.HideInHierarchy) == 0) Write(sb, r.transform, 0);
            return sb.ToString();
        }

        // An object by path, even an inactive one: "Root/Child/..." from a root of the scene, or a path below any root,
        // else as GameObject.Find finds it.
        public static GameObject Resolve(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string p = path.Trim().TrimStart('/');
            string[] parts = p.Split(new[] { '/' }, 2);
            var found = new List<GameObject>();
            foreach (GameObject r in Engine.Roots)
            {
                if (r.name != parts[0]) continue;
                Transform t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
                if (t != null) found.Add(t.gameObject);
            }
            foreach (GameObject r in Engine.Roots)
            {
                Transform t = r.transform.Find(p);
                if (t != null) found.Add(t.gameObject);
            }
            return found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault() ?? GameObject.Find(path.Trim());
        }

        static bool Reachable(GameObject go, string action)
        {
            if (!go) { Debug.LogError(action + ": no object"); return false; }
            if (!go.activeInHierarchy) { Debug.LogError(action + ": " + PathOf(go) + " is not active"); return false; }
            if (!BlocksRaycasts(go)) { Debug.LogError(action + ": " + PathOf(go) + " takes no pointer events (CanvasGroup.blocksRaycasts is off)"); return false; }
            return true;
        }

        static bool BlocksRaycasts(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }

        // Moves the mouse onto the object and the pointer into it.
        static PointerEventData PointAt(GameObject go)
        {
            Vector3 p = go.transform.position;
            Input.Warp(p);
            s_stay = false;
            var data = new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left,
                pointerId = -1,
                position = p,
                pressPosition = p,
                pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = p },
            };
            MoveHover(go, data);
            return data;
        }

        // Pointer down: a selection elsewhere is dropped first, then the down handler (a Selectable selects itself).
        static void Press(GameObject go, PointerEventData data)
        {
            EventSystem es = EventSystem.current;
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            data.pointerPress = pressed ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
        }

        // Exit to the objects left (up to the common parent), enter to the objects entered, as Unity does.
        static void MoveHover(GameObject target, PointerEventData data)
        {
            GameObject old = s_hover ? s_hover : null;
            s_hover = target;
            s_hoverPosition = Input.mousePosition;
            data.pointerEnter = target;
            if (old == target) return;
            Transform common = null;
            if (old != null && target != null)
                for (Transform t = target.transform; t != null && common == null; t = t.parent)
                    if (old.transform.IsChildOf(t)) common = t;
            if (old != null)
                for (Transform t = old.transform; t != null && t != common; t = t.parent)
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
            data.hovered.Clear();
            if (target != null)
                for (Transform t = target.transform; t != null && t != common; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                    data.hovered.Add(t.gameObject);
                }
        }

        static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        static void Write(StringBuilder sb, Transform t, int depth)
        {
            GameObject go = t.gameObject;
            sb.Append(' ', depth * 2).Append(go.name);
            if (!go.activeInHierarchy) { sb.Append(" (inactive)\n"); return; }
            if (go.GetComponentInParent<Canvas>() == null)
                sb.Append(" (position ").Append(Numbers(t.position)).Append(" rotation ").Append(Numbers(t.eulerAngles)).Append(" scale ").Append(Numbers(t.localScale)).Append(')');
            Describe(sb, go);
            sb.Append('\n');
            foreach (Transform c in t.m_children.ToArray())
                if (c.gameObject.activeSelf && !c.gameObject.m_destroyed) Write(sb, c, depth + 1);
        }

        static void Describe(StringBuilder sb, GameObject go)
        {
            foreach (Component c in go.m_components)
            {
                if (!c || c is Behaviour b && !b.enabled) continue;
                switch (c)
                {
                    case Text text: sb.Append(' ').Append(Quote(text.text)); break;
                    case InputField input: sb.Append(" [input ").Append(Quote(input.text)).Append(input.isFocused ? " focused]" : "]"); break;
                    case Toggle toggle: sb.Append(toggle.isOn ? " [on]" : " [off]"); break;
                    case Slider slider: sb.Append(" [slider ").Append(Number(slider.value)).Append(']'); break;
                    case Scrollbar bar: sb.Append(" [scrollbar ").Append(Number(bar.value)).Append(']'); break;
                    case Dropdown dropdown:
                        sb.Append(" [dropdown ").Append(dropdown.value < dropdown.options.Count ? Quote(dropdown.options[dropdown.value].text) : "\"\"")
                          .Append(" of ").Append(string.Join(" | ", dropdown.options.Select(o => o.text))).Append(']');
                        break;
                    case Button _: sb.Append(" [button]"); break;
                    case CanvasGroup group when !group.blocksRaycasts: sb.Append(" (blocksRaycasts=false)"); break;
                    case CanvasGroup group when !group.interactable: sb.Append(" (interactable=false)"); break;
                }
                if (c is Selectable s && !s.interactable) sb.Append(" (interactable=false)");
            }
        }

        static string Quote(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }
        static string Number(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }
        static string Numbers(Vector3 v) { return Number(v.x) + "," + Number(v.y) + "," + Number(v.z); }
    }
}
