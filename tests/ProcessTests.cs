/*
 * Drives the node-graph editor through simulated input and checks what it builds, shows, saves and
 * runs. Editor starts a World with a server and a signed-in account, then Open loads a project the
 * way the launcher does and waits for its scene. OpenEditor shows the editor panel. Drop, Wire,
 * RowMenu and Band then act on it through the shared pointer helpers Down, Move and Up, and the
 * assertions read MainManager's lists, the dialogs and the saved data.txt. Graph writes data.txt
 * lines directly, so the last test can run the ActionController with no editor open.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The process (node-graph) editor in scene UI: opened from the scene panel, blocks dragged from the palette, wired, saved.
public class ProcessTests
{
    /// <summary>
    /// Path prefixes for Find: H reaches the scene panel's hierarchy grid and N the editor root.
    /// Every lookup below appends a relative path to one of them.
    /// </summary>
    const string H = "Canvas/InspectorUI/Grid/HierarchyUI/", N = "Canvas/NodesComponent/";

    // Signs in with 场景面板/交互逻辑, then opens a new AR project as the launcher does (its templates copied).
    static World Editor(bool perm = true, string folder = null, bool mr = true)
    {
        // The World is returned to the caller, which disposes it through using. Tests that reopen
        // a project build a second one on the same folder.
        var w = new World(copyData: true);
        w.StartServer();
        // The account gets the 场景面板/交互逻辑 permission only when perm is true. With perm false, the
        // first test expects the scene panel's TopFrameButton to be non-interactable.
        w.AddAccount("pe", "pw", "user", null, perm ? new[] { "场景面板/交互逻辑" } : new string[0]);
        World.Launch("pe");
        // By default the project goes under w.Temp/projects/pr. A caller-given folder that already
        // exists is opened as it stands, with its saved data kept.
        Open(folder ?? Path.Combine(w.Temp, "projects", "pr"), mr);
        return w;
    }

    // Opens the project as the launcher does in a new run (a new one gets the template's folders and files), until its scene is in.
    static void Open(string folder, bool mr)
    {
        // Only a missing folder gets the template skeleton of subfolders, copied prefabs and data
        // files. Reopening an existing project leaves its data.txt and Data files untouched, which
        // the reload tests depend on.
        if (!Directory.Exists(folder))
        {
            foreach (string d in new[] { "Texture", "Source", "ABModel", "Particle", "Avi", "Data", "Model" })
                Directory.CreateDirectory(Path.Combine(folder, d));
            // Each tuple pairs a prefab folder under LightPrefabs with its target: Model prefabs
            // go to Model and Image prefabs to Texture, both copied with "AR".
            foreach (var (from, to) in new[] { ("Model", "Model"), ("Image", "Texture") })
                StartScript.SetCopy(Application.dataPath + "/LightPrefabs/" + from + "Prefabs", folder + "/" + to, "AR");
            string tpl = Application.dataPath + "/Resources/select_window/";
            File.Copy(tpl + "addData.txt", folder + "/Data/addData.txt");
            File.Copy(tpl + "ControlData.txt", folder + "/Data/ControlData.txt");
            // A root-only xml scene and a pr.txt holding "AR" or "VR" according to mr.
            File.WriteAllText(Path.Combine(folder, "pr.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>");
            File.WriteAllText(Path.Combine(folder, "pr.txt"), mr ? "AR" : "VR");
        }
        // These static fields are set before the loading object is created, because SetScene and
        // the xml loader read them. btn_pathorname is btn_path plus pr.xml.
        EditProjectUI.is_ar = true;
        EditProjectUI.is_mr = mr;
        EditProjectUI.type = "AR";
        // The converted folder path gets a trailing backslash, so the file name can be appended
        // directly on the next line.
        EditProjectUI.btn_path = StartScript.WindowsToIOS(folder) + "\\";
        EditProjectUI.btn_pathorname = EditProjectUI.btn_path + "pr.xml";
        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
        var loading = (GameObject)Object.Instantiate(AssetBundleManager.loadingObj);
        loading.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
        // The first wait ends once the UI scene is active and SceneUI has created entries. On
        // timeout the whole debug log is the failure message.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI" && SceneUI.Instance != null && SceneUI.Instance.createList.Count > 0, 100),
            string.Join("\n", Debug.Lines));
        // The second wait is for the project-type root object: 识别图 for MR and 初始点 otherwise. The
        // xml loader's cancall must also be back at 0. Two further frames let the scene settle.
        Assert.True(Engine.RunUntil(() => Find(mr ? "ParentObj/识别图" : "ParentObj/初始点") != null && cyderel.xml_to_scene_op.cancall == 0, 200));
        Engine.Frames(2);
    }

    /// <summary>
    /// Resolves a slash-separated path through UserInput. The tests compare the result to null to
    /// check whether an object is present.
    /// </summary>
    static GameObject Find(string path) { return UserInput.Resolve(path); }

    // Opens the editor from the scene panel's TopFrameButton.
    static void OpenEditor()
    {
        // The click is followed by three frames before the Manager is looked for. A failure
        // reports the last 30 log lines.
        UserInput.Click(Find(H + "TopFrameButton"));
        Engine.Frames(3);
        Assert.True(Find(N + "Manager") != null, string.Join("\n", Debug.Lines.Skip(Debug.Lines.Count - 30)));
    }

    /// <summary>
    /// Passing true includes inactive children, so labels in hidden groups are listed too.
    /// </summary>
    static string[] Labels(Transform t) { return t.GetComponentsInChildren<Text>(true).Select(x => x.text).ToArray(); }
    /// <summary>
    /// Keeps only the last 40 log lines as a failure message.
    /// </summary>
    static string Log => string.Join("\n", Debug.Lines.Skip(Debug.Lines.Count - 40));
    static MainManager M => MainManager.Instance;
    /// <summary>
    /// World position of the component container. Drops are placed at offsets from it, and a point
    /// well outside it yields no block.
    /// </summary>
    static Vector3 Canvas => Find(N + "ComponentBackImage/ComponentContainer").transform.position;

    // A left press as Unity's input module drives it: it goes to the nearest handler up the parents (the selection moves
    // to the nearest Selectable), moves send drag and enter/exit, the release goes to the pressed object; a frame runs
    // after each step.
    static PointerEventData Down(GameObject go, Vector3? at = null)
    {
        // The pointer is hovered only when no explicit point is given. Band passes a point on the
        // background, so no hover is needed there.
        if (at == null) UserInput.Hover(go);
        // Chained assignment: the mouse position and the event's press position get the same
        // value.
        Vector3 p = Input.mousePosition = at ?? go.transform.position;
        Input.Press(KeyCode.Mouse0);
        var d = new PointerEventData(EventSystem.current) { position = p, pressPosition = p, pointerEnter = go, pointerCurrentRaycast = new RaycastResult { gameObject = go } };
        // Mirrors the input module. If the nearest ISelectHandler up the parents is not the
        // current selection, the selection is cleared before the press.
        if (ExecuteEvents.GetEventHandler<ISelectHandler>(go) != EventSystem.current.currentSelectedGameObject) EventSystem.current.SetSelectedGameObject(null, d);
        // ExecuteHierarchy returns the object that took pointer-down. It is kept as pointerPress
        // so that Up sends the release to that same object.
        d.pointerPress = ExecuteEvents.ExecuteHierarchy(go, d, ExecuteEvents.pointerDownHandler);
        // The drag target is the nearest IDragHandler up the parents. When there is none, Move
        // sends no drag event.
        d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
        Engine.Frames(1);
        return d;
    }
    static void Move(PointerEventData d, Vector3 p, GameObject over = null)
    {
        Input.mousePosition = d.position = p;
        // Exit and enter are sent only when a new over object is given and differs from the
        // current one. Wire relies on this so the target node sees the pointer enter before the
        // release.
        if (over != null && over != d.pointerEnter)
        {
            ExecuteEvents.ExecuteHierarchy(d.pointerEnter, d, ExecuteEvents.pointerExitHandler);
            ExecuteEvents.ExecuteHierarchy(d.pointerEnter = over, d, ExecuteEvents.pointerEnterHandler);
        }
        // The drag event goes straight to the stored drag handler, not through the hierarchy.
        if (d.pointerDrag != null) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
        Engine.Frames(1);
    }
    static void Up(PointerEventData d)
    {
        Input.Release(KeyCode.Mouse0);
        // Only pointer-up is sent, and it goes to the pressed object rather than to whatever lies
        // under the pointer at release.
        ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
        Engine.Frames(1);
    }
    // A right press and release on the object, through the engine's input module as the player sends them.
    static void RightClick(GameObject go)
    {
        // Unlike Down, this goes through UserInput, so the engine's input module routes the right
        // button itself.
        UserInput.Hover(go);
        UserInput.Down(KeyCode.Mouse1);
        Engine.Frames(1);
        UserInput.Up(KeyCode.Mouse1);
        Engine.Frames(1);
    }

    // A palette entry (its group opened) dragged to a point and dropped there: the new block, if any.
    static G_Component Drop(Vector3 at, params string[] path)
    {
        string entry = path.Last();
        // Every element of path except the last names a group header, opened in order so nested
        // groups such as 控制/流程 show their entries.
        foreach (string group in path.Take(path.Length - 1))
        {
            // A header counts as open when its Image1 child is active. Only closed headers are
            // clicked, since a click on an open one would close it again.
            var head = Find(N + "TopFrame/Mask/Grid").GetComponentsInChildren<Button>().First(b => b.transform.Find("Text").GetComponent<Text>().text == group);
            if (!head.transform.Find("Image1").gameObject.activeSelf) { UserInput.Click(head.gameObject); Engine.Frames(1); }
        }
        // First throws when no entry carries the label, so a misspelled name fails here.
        var item = Find(N + "TopFrame/Mask/Grid").GetComponentsInChildren<NodesOnDrag>().First(e => e.transform.Find("Text").GetComponent<Text>().text == entry);
        // The block count before the drop tells whether the drop added anything.
        int n = M.componentList.Count;
        var d = Down(item.gameObject);
        Move(d, at);
        Up(d);
        // The new block is the list's last one only if the count grew. Otherwise null, as for a
        // drop that lands off the canvas.
        return M.componentList.Count > n ? M.componentList.Last() : null;
    }
    /// <summary>
    /// Each row's label, read from its node button's Text, in button order.
    /// </summary>
    static string[] Rows(G_Component c) { return c.nodeButtonList.Select(b => b.transform.Find("Text").GetComponent<Text>().text).ToArray(); }

    [Fact]
    public void Opening_shows_the_palette_and_an_empty_canvas_and_back_returns_to_the_scene()
    {
        using (var w = Editor())
        {
            // With the permission granted, the scene panel's button to open the editor is enabled.
            Assert.True(Find(H + "TopFrameButton").GetComponent<Button>().interactable);
            OpenEditor();
            Assert.Contains("控制", Labels(Find(N + "TopFrame/Mask/Grid").transform));
            Assert.Contains("定时执行", Labels(Find(N + "TopFrame/Mask/Grid").transform));
            Assert.Empty(MainManager.Instance.componentList);
            // Saving with no blocks creates no data.txt. The wait lets the save operation finish
            // first.
            UserInput.Key(KeyCode.S, KeyCode.LeftControl);   // no blocks, never saved: no data.txt
            Assert.True(Engine.RunUntil(() => cyderel.scene_to_xml_op.cancall == 0, 100));
            Assert.False(File.Exists(Path.Combine(w.Temp, "projects", "pr", "data.txt")));

            const string Help = "SceneUI/ToolbarImage/Mask2/Grid/Help_op";
            // Each of the two close buttons is tried in turn on a freshly opened node help. Both
            // must leave NodeHelp_op's cancall at 0.
            foreach (string close in new[] { "CloseButton1", "CloseButton2" })
            {
                UserInput.Click(Find(Help));
                Engine.Frames(1);
                // The help panel may be present under either its clone name or its plain name.
                Assert.NotNull(Find("NodeHelpUI(Clone)") ?? Find("NodeHelpUI"));
                UserInput.Click(NodeHelpUI.Instance.transform.Find(close).gameObject);
                Engine.Frames(1);
                Assert.Equal(0, cyderel.NodeHelp_op.cancall);
            }
            UserInput.Click(Find(Help));
            Engine.Frames(1);
            // The help window's button records the forum page it opens in Application.OpenedUrls.
            UserInput.Click(NodeHelpUI.Instance.but.gameObject);
            Assert.Contains("http://forum.example/forum.php?mod=forumdisplay&fid=2", Application.OpenedUrls);

            // Prompt timing: fully visible with its text after 8 frames, partly faded after 13,
            // and inactive after 21.
            Prompt.Instance.Show("提示", 1f);
            var prompt = Find(N + "Prompt");
            Engine.Frames(8);
            Assert.True(prompt.activeSelf && prompt.GetComponent<CanvasGroup>().alpha == 1 && prompt.GetComponentInChildren<Text>().text == "提示");
            Engine.Frames(5);
            Assert.InRange(prompt.GetComponent<CanvasGroup>().alpha, 0.2f, 0.95f);
            Engine.Frames(8);
            Assert.False(prompt.activeSelf);

            // SceneButton hides the editor by scaling it to zero and re-enables the scene's
            // update_viewport. The same Help button then opens HelpUI rather than node help.
            UserInput.Click(Find(N + "TopFrame/SceneButton"));
            Engine.Frames(1);
            Assert.Equal(Vector3.zero, Find("Canvas/NodesComponent").transform.localScale);
            Assert.True(Find("Canvas/Scene").GetComponent<update_viewport>().enabled);
            UserInput.Click(Find(Help));
            Engine.Frames(1);
            Assert.NotNull(HelpUI.Instance);
        }
        // A second world without the permission: the editor's entry button is disabled.
        using (var w = Editor(perm: false))
        {
            Assert.False(Find(H + "TopFrameButton").GetComponent<Button>().interactable);
            // an axis label (Detect_p) goes off within a second while its handle is scaled to zero
            Text Label(Vector3 scale)
            {
                // Each label carries a Detect_p whose p object's scale is set to the given value.
                var t = new GameObject("label").AddComponent<Text>();
                t.gameObject.AddComponent<Detect_p>().p = new GameObject("p");
                t.GetComponent<Detect_p>().p.transform.localScale = scale;
                return t;
            }
            // One handle is zero-scaled and one is at unit scale. After 21 frames, only the label
            // whose handle is zero-scaled is disabled.
            var labels = new[] { Label(Vector3.zero), Label(Vector3.one) };
            Engine.Frames(21);
            Assert.Equal((false, true), (labels[0].enabled, labels[1].enabled));
        }
    }

    [Fact]
    public void Dragging_objects_and_controls_onto_the_canvas_makes_blocks()
    {
        using (var w = Editor())
        {
            OpenEditor();
            // A drop away from the container adds no block and leaves no stray "New Game Object"
            // under the editor.
            Assert.Null(Drop(new Vector3(100, 500), "物体", "示例模型"));
            Assert.Null(Find(N + "New Game Object"));
            // An object block is titled "模型：" plus the object's name, has type Model, and stores
            // the object's name as graphObjID.
            var marker = Drop(Canvas, "物体", "识别图");
            Assert.Equal(("模型：识别图", ComponentType.Model, "识别图"), (marker.transform.Find("Text").GetComponent<Text>().text, marker.type, marker.data.graphObjID));
            // A marker starts with a single right row, 扫描, and no left node.
            Assert.Equal(new[] { "扫描" }, Rows(marker));
            Assert.Equal("扫描", marker.rightNodeList.Single().data.nodeName);
            Assert.Empty(marker.leftNodeList);
            // Removing the path entry first shows that the drop itself records the model's file
            // path.
            NeedJson.pathDic.Remove("示例模型");
            var model = Drop(Canvas + new Vector3(200, 0), "物体", "示例模型");
            Assert.Equal(@"Model\IdentifyCube\IdentifyCube.obj", NeedJson.pathDic["示例模型"]);
            Assert.Equal("模型：示例模型", model.transform.Find("Text").GetComponent<Text>().text);
            // A plain model starts with no rows and with its HintImage showing.
            Assert.Empty(model.nodeButtonList);
            Assert.True(model.transform.Find("HintImage").gameObject.activeSelf);
            // After both objects are placed, every palette entry tied to a scene object is
            // disabled and non-interactable. Each object gets at most one block.
            Assert.All(Find(N + "TopFrame/Mask/Grid").GetComponentsInChildren<NodesOnDrag>().Where(e => e.GO != null), e => Assert.False(e.enabled || e.GetComponent<Button>().interactable));
            // A control entry sits two groups deep: 控制, then 流程.
            var timer = Drop(Canvas - new Vector3(200, 0), "控制", "流程", "定时执行");
            Assert.Equal("控制：定时执行", timer.transform.Find("Text").GetComponent<Text>().text);
            Assert.Equal(new[] { "定时：1秒" }, Rows(timer));
            // The right half of the timer's row is labelled 结束.
            Assert.Equal("结束", timer.nodeButtonList[0].transform.Find("RightButton/Text").GetComponent<Text>().text);
            Assert.Equal(("定时：1秒", "结束"), (timer.leftNodeList.Single().data.nodeName, timer.rightNodeList.Single().data.nodeName));
            // The timer's left node takes nodeValue −2 only after a frame. This is the same code
            // GetControl gives 定时执行 further down.
            Engine.Frames(1);
            Assert.Equal(-2, timer.leftNodeList[0].data.nodeValue);
            int blocks = M.componentList.Count;   // a press on the entry without a drag adds nothing
            // A press and release on the entry with no move in between adds no block.
            Up(Down(Find(N + "TopFrame/Mask/Grid").GetComponentsInChildren<NodesOnDrag>().First(e => e.transform.Find("Text").GetComponent<Text>().text == "定时执行").gameObject));
            Assert.Equal(blocks, M.componentList.Count);
        }
        // In a VR project the start point is the block with object 识别图. The data.txt written
        // before opening the editor holds that block, with its right row named 扫描.
        using (var w = Editor(mr: false))   // a VR project: the start point (uuid 识别图) shows its 扫描 row as 初始摄像机
        {
            // Graph entry "c1:1:识别图::s/扫描/0/1/0/0" is block c1, type 1, object 识别图, no left nodes,
            // and right node s named 扫描 with value 0, control "1", index 0 and vector 0.
            File.WriteAllLines(Path.Combine(w.Temp, "projects", "pr", "data.txt"), Graph(new[] { "c1:1:识别图::s/扫描/0/1/0/0" }));
            OpenEditor();
            Assert.Equal(new[] { "初始摄像机" }, Rows(M.componentList.Single()));
        }
    }

    /// <summary>
    /// Root of the block and row context menu. Its buttons are named AddNode, UpNode, DownNode,
    /// CompileNode, DeleteNode, Delete, Merge and DeleteAllSel.
    /// </summary>
    const string Menu = N + "Menu/Menu_Component/";
    // Right-clicks the block or row and hovers "add": the items Menu_Add shows.
    static string[] AddMenu(GameObject target)
    {
        RightClick(target);
        UserInput.Hover(Find(Menu + "AddNode"));
        // Lists the names of the add menu's active children that carry a ValueEvent, in child
        // order.
        return M.menu_add.gameObj.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<ValueEvent>()).Select(t => t.name).ToArray();
    }
    static void AddRow(G_Component c, string item)
    {
        // The add menu is opened from the block itself, and the item is then clicked by child
        // name.
        AddMenu(c.gameObject);
        UserInput.Click(M.menu_add.gameObj.transform.Find(item).gameObject);
        Engine.Frames(1);
    }
    /// <summary>
    /// Right-clicks the row's button at the given index, then clicks the named context-menu button.
    /// </summary>
    static void RowMenu(G_Component c, int row, string button) { RightClick(c.nodeButtonList[row]); UserInput.Click(Find(Menu + button)); Engine.Frames(1); }

    [Fact]
    public void Rows_are_added_from_the_add_menu_set_in_their_dialogs_moved_edited_and_deleted()
    {
        using (var w = Editor())
        {
            OpenEditor();
            var model = Drop(Canvas, "物体", "示例模型");
            var marker = Drop(Canvas + new Vector3(300, 0), "物体", "识别图");
            // On the marker the menu opens, but its AddNode button is dimmed.
            RightClick(marker.gameObject);
            Assert.True(Find(Menu).activeSelf);
            Assert.False(Find(Menu + "AddNode").GetComponent<Button>().interactable);
            // A model's add menu offers exactly these five items, in this order, and enables
            // AddNode.
            Assert.Equal(new[] { "点击", "坐标", "旋转", "缩放", "动画" }, AddMenu(model.gameObject));
            Assert.True(Find(Menu + "AddNode").GetComponent<Button>().interactable);
            AddRow(model, "点击");
            Assert.Equal(new[] { "点击" }, Rows(model));
            // 点击 adds only a right node, with value 1. It adds no left node, and the add menu
            // closes afterwards.
            Assert.Equal(("点击", 1), (model.rightNodeList.Single().data.nodeName, model.rightNodeList[0].data.nodeValue));
            Assert.Empty(model.leftNodeList);
            Assert.False(Find(N + "Menu/Menu_Add").activeSelf);

            AddRow(model, "缩放");
            Assert.Equal(new[] { "点击", "缩放" }, Rows(model));
            // 缩放 adds a left node with value 5 and index 1 plus a right node 结束, and opens the
            // scale dialog with initial values shown as "1.00".
            Assert.Equal(("缩放", 5, 1, "结束"), (model.leftNodeList[0].data.nodeName, model.leftNodeList[0].data.nodeValue, model.leftNodeList[0].data.index, model.rightNodeList[1].data.nodeName));
            const string D = N + "Dialogs/ScaleNode/";
            Assert.True(Find(D).activeSelf);
            Assert.Equal("1.00", Find(D + "InitialXInputField").GetComponent<InputField>().text);
            // Y is given the non-numeric "x". Preview turns it into "0", so after Close the stored
            // vector is (2, 0, 3) with time 0.5 and ease OutBack.
            foreach (var (f, v) in new[] { ("ScaleText/ScaleXInputField", "2"), ("ScaleText/ScaleYInputField", "x"), ("ScaleText/ScaleZInputField", "3"), ("TimeInputField", "0.5"), ("EaseDropdown", "OutBack") })
                UserInput.Type(Find(D + f), v);
            UserInput.Click(Find(D + "PreviewButton"));
            Assert.Equal("0", Find(D + "ScaleText/ScaleYInputField").GetComponent<InputField>().text);
            UserInput.Click(Find(D + "CloseButton"));
            Engine.Frames(1);
            Assert.False(Find(D).activeSelf);
            var v3 = model.leftNodeList[0].data.vectorData;
            Assert.Equal((2.0, 0.0, 3.0, 0.5, "OutBack"), (v3.vector_x_Value, v3.vector_y_Value, v3.vector_z_Value, v3.time_Value, v3.ease_Value));

            // Moving the first row up or the last row down changes nothing. Moving row 0 down
            // swaps the two rows and sets the scale node's index to 0.
            RowMenu(model, 0, "UpNode");
            RowMenu(model, 1, "DownNode");
            Assert.Equal(new[] { "点击", "缩放" }, Rows(model));
            RowMenu(model, 0, "DownNode");
            Assert.Equal(new[] { "缩放", "点击" }, Rows(model));
            Assert.Equal(0, model.leftNodeList[0].data.index);
            // CompileNode reopens the row's own dialog with its stored values, such as X = "2".
            RowMenu(model, 0, "CompileNode");
            Assert.True(Find(D).activeSelf);
            Assert.Equal("2", Find(D + "ScaleText/ScaleXInputField").GetComponent<InputField>().text);
            UserInput.Click(Find(D + "CloseButton"));
            // Deleting the 点击 row also removes its right node.
            RowMenu(model, 1, "DeleteNode");
            Assert.Equal(new[] { "缩放" }, Rows(model));
            Assert.Empty(model.rightNodeList.Where(n => n.data.nodeName == "点击"));

            // Worked example: typed (1, 2, 3) is stored as (−1, 2, −3). A 180° turn about Y
            // negates x and z, and rounding to three places absorbs float error.
            AddRow(model, "坐标");   // typed in world axes, stored under the dialog's parent turned 180° about Y
            foreach (var (f, v) in new[] { ("X", "1"), ("Y", "2"), ("Z", "3") })
                UserInput.Type(Find(N + "Dialogs/PositionNode/PositionText/Position" + f + "InputField"), v);
            UserInput.Click(Find(N + "Dialogs/PositionNode/CloseButton"));
            v3 = model.leftNodeList.Last().data.vectorData;
            Assert.Equal((-1.0, 2.0, -3.0), (System.Math.Round(v3.vector_x_Value, 3), System.Math.Round(v3.vector_y_Value, 3), System.Math.Round(v3.vector_z_Value, 3)));
            AddRow(model, "旋转");
            UserInput.Type(Find(N + "Dialogs/RotationNode/RotationYInputField"), "90");
            UserInput.Click(Find(N + "Dialogs/RotationNode/CloseButton"));
            Assert.Equal(new[] { "缩放", "坐标", "旋转" }, Rows(model));
            Assert.Equal(90.0, model.leftNodeList.Last().data.vectorData.vector_y_Value);
            // Choosing 参考物体 shows the object dropdown, and the row then stores rotation_Type "2".
            AddRow(model, "坐标");   // the second type: relative to an object of the list
            UserInput.Type(Find(N + "Dialogs/PositionNode/PositionTypeDropdown"), "参考物体");
            Assert.True(Find(N + "Dialogs/PositionNode/PositionObjDropdown").activeSelf);
            UserInput.Click(Find(N + "Dialogs/PositionNode/CloseButton"));
            Assert.Equal("2", model.leftNodeList.Last().data.vectorData.rotation_Type);

            // a model with an Animator: hovering 动画 shows its parameters as a sub-list, 8 to a page
            var robot = View.Build(new[] { "Robot tag=Fbx layer=8", "  Animator", "    m_Parameters = " + string.Join(" | ", Enumerable.Range(1, 9).Select(i => "p" + i)),
                "Robot/uuid:robot -" }, false, "test")[0];
            // The robot is parented into the scene, and the editor is closed and reopened so the
            // palette lists it.
            ParentObj.Instance.SetParent(null, robot);
            UserInput.Click(Find(N + "TopFrame/SceneButton"));
            OpenEditor();
            var rb = Drop(Canvas + new Vector3(0, -300), "物体", "Robot");
            Assert.Contains("动画", AddMenu(rb.gameObject));
            var anim = M.menu_add.gameObj.transform.Find("动画").gameObject;
            UserInput.Hover(anim);
            Engine.Frames(1);
            // The parameter sub-list is the HandlerUpdate on the object that the 动画 item's
            // ActionEvent points to.
            var sub = anim.GetComponent<ActionEvent>().game.GetComponent<HandlerUpdate>();
            string[] Page() => sub.objList.Where(o => o.activeSelf).Select(o => o.transform.Find("Text").GetComponent<Text>().text).ToArray();
            // Nine parameters at eight per page: the first page shows p1–p8 and the second shows
            // only p9. On the second page both arrows show and the list's height is 224.
            Assert.Equal(Enumerable.Range(1, 8).Select(i => "p" + i), Page());
            UserInput.Click(sub.downButton.gameObject);
            Assert.Equal(new[] { "p9" }, Page());
            Engine.Frames(1);
            Assert.Equal((true, true, 224f), (sub.upButton.gameObject.activeSelf, sub.downButton.gameObject.activeSelf, sub.GetComponent<RectTransform>().sizeDelta.y));
            UserInput.Click(sub.upButton.gameObject);
            Assert.Equal("p1", Page()[0]);
            // Picking the second entry adds a left row p2 with a right node 结束.
            UserInput.Click(sub.objList[1]);
            Engine.Frames(1);
            Assert.Equal(new[] { "p2" }, Rows(rb));
            Assert.Equal(("p2", "结束"), (rb.leftNodeList[0].data.nodeName, rb.rightNodeList[0].data.nodeName));
        }
    }

    static void Wire(Node from, Node to)
    {
        // Press on the start node, move onto the end node with enter/exit so it sees the pointer,
        // then release.
        var d = Down(from.gameObject);
        Move(d, to.transform.position, to.gameObject);
        Up(d);
    }
    /// <summary>
    /// SingleOrDefault returns null when no block has the title and throws when two do.
    /// </summary>
    static G_Component Block(string title) { return M.componentList.SingleOrDefault(c => c.transform.Find("Text").GetComponent<Text>().text == title); }

    [Fact]
    public void Wiring_keeps_the_node_rules_and_the_graph_is_saved_with_the_scene_and_reloaded()
    {
        // The first world is created outside the using so the project folder and data.txt path can
        // be computed before it.
        var first = Editor();
        string folder = Path.Combine(first.Temp, "projects", "pr"), file = Path.Combine(folder, "data.txt");
        using (first)
        {
            OpenEditor();
            var marker = Drop(Canvas - new Vector3(300, 0), "物体", "识别图");
            var timer = Drop(Canvas, "控制", "流程", "定时执行");
            var model = Drop(Canvas + new Vector3(300, 0), "物体", "示例模型");
            AddRow(model, "缩放");
            foreach (string f in new[] { "ScaleText/ScaleXInputField", "ScaleText/ScaleYInputField", "ScaleText/ScaleZInputField" })
                UserInput.Type(Find(N + "Dialogs/ScaleNode/" + f), "2");
            UserInput.Click(Find(N + "Dialogs/ScaleNode/CloseButton"));
            Node scan = marker.rightNodeList[0], wait = timer.leftNodeList[0], done = timer.rightNodeList[0], scale = model.leftNodeList[0], end = model.rightNodeList[0];
            // Of five wiring attempts only two make lines. scan→wait is kept, and scale→done is
            // recorded as done→scale. Right to right, the repeat of scan→wait, and left to left
            // all add nothing.
            Wire(scan, wait);
            Wire(scale, done);   // pressed on the left node: the line still starts at the right one
            Wire(end, scan);     // right to right
            Wire(scan, wait);    // already wired
            Wire(wait, scale);   // left to left
            Engine.Frames(1);
            Assert.Equal(2, M.lines.childCount);
            Assert.Equal(new[] { (scan, wait), (done, scale) }, M.lineList.Select(l => (l.node_start, l.node_end)));
            // The start node's linesID holds the id of its one line.
            Assert.Equal(new[] { M.lineList[0].id }, scan.data.linesID);
            var piece = M.lineList[1].GetComponentsInChildren<ChildLine>().First();
            UserInput.Hover(piece.gameObject);
            // Hovering a line piece gives its Image the line's color_touch.
            Assert.Equal(M.lineList[1].color_touch, piece.transform.Find("Image").GetComponent<Image>().color);
            RightClick(piece.gameObject);
            // Deleting the line through Menu_Line leaves only scan→wait and empties done's line
            // list. The line is then wired again for the save.
            Press("Menu/Menu_Line/DeleteButton");
            Assert.Equal(new[] { (scan, wait) }, M.lineList.Select(l => (l.node_start, l.node_end)));
            Assert.Empty(done.lines);
            Wire(scale, done);

            // Adds one public variable with its default name Untitled.
            Press("TopFrame/PublicVariableButton");
            Press("Panels/PublicVariableManagerPanel/AddButton");
            Press("Panels/SetVariablePanel/ConfirmButton");
            UserInput.Hover(Find(N + "ComponentBackImage"));   // the view dragged by (40, 30)
            // A raw right-button drag of (40, 30) on the background pans the view. The offset is
            // saved and restored later.
            Input.Press(KeyCode.Mouse1);
            Engine.Frames(1);
            Input.mousePosition += new Vector3(40, 30);
            Engine.Frames(1);
            Input.Release(KeyCode.Mouse1);
            // Ctrl+P saves, then opens the preview. The wait needs both the file and ARPlayUI.
            UserInput.Key(KeyCode.P, KeyCode.LeftControl);   // saves, then the preview runs the graph: scan → 1 s → scale
            Assert.True(Engine.RunUntil(() => File.Exists(file) && Find("Canvas/ARPlayUI") != null, 100), Log);
            // After the preview starts, the model must not yet be at scale 2 after 10 frames but
            // must reach it within 40 more: the scan fires, the 1-second timer runs, then the
            // scale.
            cyderel.ARPlay_op.active();
            var sample = Find("ParentObj/示例模型").transform;
            Engine.Frames(10);
            Assert.NotEqual(new Vector3(2, 2, 2), sample.localScale);
            Assert.True(Engine.RunUntil(() => sample.localScale == new Vector3(2, 2, 2), 40));
            string[] saved = File.ReadAllLines(file);
            Assert.Equal(7, saved.Length);
            Assert.Equal(new[] { "[]", "40", "30", M.maxID.ToString() }, new[] { saved[2], saved[4], saved[5], saved[6] });
            Assert.Equal("Untitled", (string)Newtonsoft.Json.Linq.JArray.Parse(saved[3])[0]["name"]);
            Assert.Equal("保存成功！", Find(N + "Prompt/Text").GetComponent<Text>().text);
            var blocks = Newtonsoft.Json.Linq.JArray.Parse(saved[0]);
            // The model's graphObjID is changed to one no scene object has. On reload that block
            // and its line are dropped, leaving two blocks and one line.
            blocks.Single(b => (string)b["graphObjID"] == "示例模型")["graphObjID"] = "gone";   // its object left the scene
            File.WriteAllLines(file, new[] { blocks.ToString(Newtonsoft.Json.Formatting.None) }.Concat(saved.Skip(1)));

            Engine.Frames(2);
            // Quit leaves the preview and the editor. Ctrl+N and Cancel on BackprjUI reach the
            // Project scene, and the same folder is opened again.
            UserInput.Click(Find("Canvas/ARPlayUI/Image/QuitButton"));   // out of the preview and the editor; to the launcher, the project again
            Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 200));
            UserInput.Key(KeyCode.N, KeyCode.LeftControl);
            UserInput.Click(Find("Canvas/BackprjUI/CancelButton"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 100));
            Open(folder, true);
            {
                OpenEditor();
                // Closing and reopening with no save in between loads the file's blocks and lines
                // once, not twice.
                UserInput.Click(Find(N + "TopFrame/SceneButton"));   // out and in again with no save: the file's graph once, lines too
                OpenEditor();
                Engine.Frames(1);
                Assert.Equal(new[] { "模型：识别图", "控制：定时执行" }, M.componentList.Select(c => c.transform.Find("Text").GetComponent<Text>().text));
                marker = M.componentList[0];
                timer = M.componentList[1];
                Assert.Equal(new[] { "定时：1秒" }, Rows(timer));
                var line = M.lineList.Single();
                Assert.Equal((marker.rightNodeList[0], timer.leftNodeList[0]), (line.node_start, line.node_end));
                Assert.Equal("加载成功！", Find(N + "Prompt/Text").GetComponent<Text>().text);
                // The view offset and the public variable come back from the file, and a 加载成功！
                // prompt is shown.
                Assert.Equal((new Vector3(40, 30), "Untitled"), (ComponentContainer.Instance.transform.localPosition, M.publicVariableManagerPanel.dataList.Single().name));

                // An unparseable data.txt logs 文件读取失败： on reopening, and the two blocks already in
                // the editor stay.
                File.WriteAllText(file, "{");
                UserInput.Click(Find(N + "TopFrame/SceneButton"));
                OpenEditor();
                Assert.Contains(Debug.Lines, l => l.Contains("文件读取失败："));
                Assert.Equal(2, M.componentList.Count);

                // Deleting the marker removes its line and re-enables its palette entry, so the
                // object can be dropped again.
                RightClick(marker.gameObject);
                UserInput.Click(Find(Menu + "Delete"));
                Engine.Frames(1);
                Assert.Empty(M.lineList);
                Assert.Equal(new[] { timer }, M.componentList);
                Assert.True(Find(N + "TopFrame/Mask/Grid").GetComponentsInChildren<NodesOnDrag>(true).Single(e => e.GO != null && e.GO.name == "识别图").enabled);
            }
        }
    }

    // A rubber band from one point to another on the empty canvas.
    static void Band(Vector3 from, Vector3 to)
    {
        // The press is placed at an explicit point on the background. The select frame shows while
        // pressed and hides once released.
        var d = Down(Find(N + "ComponentBackImage"), at: from);
        Assert.True(Find(N + "SelectFrame").activeSelf);
        Move(d, to);
        Engine.Frames(1);
        Up(d);
        Assert.False(Find(N + "SelectFrame").activeSelf);
    }

    [Fact]
    public void A_rubber_band_selects_blocks_that_merge_into_a_sub_graph_and_the_view_pans_and_zooms()
    {
        using (var w = Editor())
        {
            OpenEditor();
            var a = Drop(Canvas + new Vector3(-100, 100), "物体", "识别图");
            var b = Drop(Canvas + new Vector3(100, 100), "物体", "示例模型");
            var c = Drop(Canvas + new Vector3(0, -300), "控制", "流程", "定时执行");
            // The band's corners enclose a and b but stop above c.
            Band(a.transform.position + new Vector3(-150, 60), b.transform.position + new Vector3(150, -150));
            Assert.Equal(new[] { a, b }, SelectFrame.Instance.selectGameObjectList.Select(g => g.GetComponent<G_Component>()).OrderBy(g => g.transform.position.x));
            // Selected blocks are tinted (111, 174, 255, 192)/255, while unselected ones stay
            // white.
            Assert.Equal((new Color(111f / 255f, 174f / 255f, 1f, 192f / 255f), Color.white), (a.GetComponent<Image>().color, c.GetComponent<Image>().color));

            RightClick(a.gameObject);
            // Merge makes one graph named "Graph " plus its id, lists the selected block ids,
            // reparents them into its Container, clears the selection and resets the tint.
            UserInput.Click(Find(Menu + "Merge"));
            var g = M.graphList.Single();
            Assert.Equal("Graph " + g.id, g.data.name);
            Assert.Equal(new[] { a.id, b.id }, g.data.componentList);
            Assert.True(a.graph == g && b.graph == g && a.transform.parent == g.Container.transform);
            Assert.Empty(SelectFrame.Instance.selectGameObjectList);
            Assert.Equal(Color.white, a.GetComponent<Image>().color);
            // Two clicks on the container collapse the graph: isOpen becomes 0, the icon shows and
            // the container hides.
            UserInput.Click(g.Container.gameObject);
            UserInput.Click(g.Container.gameObject);
            Assert.True(g.isOpen == 0 && g.icon.gameObject.activeSelf && !g.Container.gameObject.activeSelf);
            Vector3 before = g.transform.position;
            // Dragging the icon by 50 in x moves the graph by the same amount, and data.x follows
            // its local x.
            var drag = Down(g.icon.gameObject);
            Move(drag, Input.mousePosition + new Vector3(50, 0));
            Up(drag);
            Assert.Equal(before + new Vector3(50, 0), g.transform.position);
            Assert.Equal(g.transform.localPosition.x, g.data.x, 3);
            UserInput.Click(g.icon.gameObject);
            UserInput.Click(g.icon.gameObject);
            Assert.Equal(1, g.isOpen);

            // This band reaches c, so it selects c together with a and b inside the graph: three
            // blocks.
            Band(a.transform.position + new Vector3(-150, 60), c.transform.position + new Vector3(250, -150));
            Assert.Equal(3, SelectFrame.Instance.selectGameObjectList.Count);
            RightClick(c.gameObject);
            // Merging blocks that belong to different graphs is refused, so there is still one
            // graph.
            UserInput.Click(Find(Menu + "Merge"));   // blocks of different graphs
            Assert.Single(M.graphList);
            RightClick(c.gameObject);
            // DeleteAllSel removes every selected block, both inside and outside the graph.
            UserInput.Click(Find(Menu + "DeleteAllSel"));
            Assert.Empty(M.componentList);

            var view = ComponentContainer.Instance.transform;
            Vector3 at = view.position;
            UserInput.Hover(Find(N + "ComponentBackImage"));
            // A right drag through UserInput pans the view by exactly the mouse's movement, here
            // (100, 50).
            UserInput.Down(KeyCode.Mouse1);
            Engine.Frames(1);
            UserInput.Move(Input.mousePosition + new Vector3(100, 50));
            Engine.Frames(1);
            Assert.Equal(at + new Vector3(100, 50), view.position);
            // A left press and release in mid-drag doesn't stop the pan: a further 10 in x moves
            // the view to (110, 50).
            UserInput.Down(KeyCode.Mouse0);
            Engine.Frames(1);
            UserInput.Up(KeyCode.Mouse0);
            UserInput.Move(Input.mousePosition + new Vector3(10, 0));
            Engine.Frames(1);
            Assert.Equal(at + new Vector3(110, 50), view.position);   // a left release does not end the drag
            // After the right release, MouseManager clears its flag and later mouse moves no
            // longer pan.
            UserInput.Up(KeyCode.Mouse1);   // OnPointer takes the right release
            Assert.False(M.GetComponent<MouseManager>().isMouseRightDown);
            Input.mousePosition += new Vector3(10, 0);
            Engine.Frames(1);
            Assert.Equal(at + new Vector3(110, 50), view.position);

            // Each wheel step sets both the Components and Graphs layers to the same scale. The
            // steps −1 and +2 go past the limits yet land on 0.5 and 1.
            foreach (var (wheel, scale) in new[] { (-0.2f, 0.8f), (-1f, 0.5f), (2f, 1f) })
            {
                Input.SetAxis("Mouse ScrollWheel", wheel);
                Engine.Frames(1);
                Assert.Equal(scale, view.Find("Components").localScale.x, 3);
                Assert.Equal(scale, view.Find("Graphs").localScale.x, 3);
            }
        }
    }

    /// <summary>
    /// Prompt text while the prompt is active, or null when it is hidden.
    /// </summary>
    static string Shown => Find(N + "Prompt").activeSelf ? Find(N + "Prompt/Text").GetComponent<Text>().text : null;
    static void Press(string path) { UserInput.Click(Find(N + path)); Engine.Frames(1); }

    [Fact]
    public void Control_rows_take_their_values_and_global_variables_are_added_renamed_deleted_and_saved()
    {
        using (var w = Editor())
        {
            OpenEditor();
            var timer = Drop(Canvas, "控制", "流程", "定时执行");
            // The timer's value dialog opens at "1". Confirming 5 relabels the row "定时：5秒" and
            // stores "5" as controlValue.
            RowMenu(timer, 0, "CompileNode");
            const string E = "EditorControl/InputValuesUI/", G = "EditorControl/GlobalUI/";
            Assert.Equal("1", Find(N + E + "ValueInputField").GetComponent<InputField>().text);
            UserInput.Type(Find(N + E + "ValueInputField"), "5");
            Press(E + "ConfirmButton");
            Assert.Equal(("定时：5秒", "5"), (Rows(timer)[0], timer.leftNodeList[0].data.controlValue));

            var greater = Drop(Canvas + new Vector3(200, 0), "控制", "条件", "大于某值执行");
            // Editing a comparison row also shows the global-variable panel. Two adds create 变量
            // and 变量0.
            RowMenu(greater, 0, "CompileNode");
            Assert.True(Find(N + G).activeSelf);
            Press(G + "ButtonImage/AddButton");
            Press(G + "ButtonImage/AddButton");
            var items = Find(N + G + "Mask/ParentGrid").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            InputField Name(int i) => items[i].Find("NameInputField").GetComponent<InputField>();
            Assert.Equal(new[] { "变量", "变量0" }, items.Select((t, i) => Name(i).text));
            // Renaming the second entry to the taken name 变量 and leaving the field keeps its name
            // 变量0. Only a unique name such as hp is kept.
            UserInput.Type(Name(1).gameObject, "变量");
            UserInput.Click(Find(N + E + "ValueInputField"));
            UserInput.Type(Name(0).gameObject, "hp");   // a name no other has: kept as typed
            UserInput.Click(Find(N + E + "ValueInputField"));
            Assert.Equal(new[] { "hp", "变量0" }, items.Select((t, i) => Name(i).text));
            UserInput.Type(Find(N + E + "InputDropdown"), "变量0");
            UserInput.Type(Find(N + E + "ValueInputField"), "3");
            Press(E + "ConfirmButton");
            // controlValue joins the variable's item object name and the value with "&|u", giving
            // name&|u3 for value 3.
            Assert.Equal(("大于：3执行", items[1].name + "&|u3"), (Rows(greater)[0], greater.leftNodeList[0].data.controlValue));
            // Checking the first entry's toggle and pressing Delete leaves only 变量0 in name_Dic.
            UserInput.Type(items[0].Find("Toggle").gameObject, "true");
            Press(G + "ButtonImage/DeleteButton");
            Assert.Equal(new[] { "变量0" }, EditorControl.Instance.name_Dic.Values);
            var lesser = Drop(Canvas - new Vector3(200, 0), "控制", "条件", "小于某值执行");
            Engine.Frames(1);
            // A new 小于 block defaults to the remaining variable with value 1, and its node value
            // is −5.
            Assert.Equal((-5, items[1].name + "&|u1"), (lesser.leftNodeList[0].data.nodeValue, lesser.leftNodeList[0].data.controlValue));
            // GetControl maps each control title to its code: −2 to −11 in this order, and −1 for
            // 并行执行.
            Assert.Equal(new[] { -2, -3, -4, -5, -6, -7, -8, -9, -10, -11, -1 }, new[] { "定时执行", "循环执行", "大于某值执行", "小于某值执行", "等于某值执行",
                "顺序执行", "加计算", "减计算", "乘计算", "除计算", "并行执行" }.Select(n => timer.GetControl("控制：" + n)));

            var add = Drop(Canvas + new Vector3(0, 250), "控制", "计算", "加计算");
            RowMenu(add, 0, "CompileNode");
            const string O = "EditorControl/OptionValuesUI/";
            // The add dialog shows "+" as its operator. Worked example: variable 变量 with values 2
            // and 3 is stored as key&|u变量0&|nvalue1&|u2&|nvalue2&|u3&|n.
            Assert.Equal("+", Find(N + O + "Text2").GetComponent<Text>().text);
            UserInput.Type(Find(N + O + "OptionDropdown1"), "变量");
            UserInput.Type(Find(N + O + "Value1/Value1InputField"), "2");
            UserInput.Type(Find(N + O + "Value2/Value2InputField"), "3");
            Press(O + "ConfirmButton");
            Assert.Equal(items[1].name + "&|u变量0&|nvalue1&|u2&|nvalue2&|u3&|n", add.rightNodeList[0].data.controlValue);

            var order = Drop(Canvas + new Vector3(0, -250), "控制", "流程", "顺序执行");
            Wire(order.rightNodeList[0], timer.leftNodeList[0]);
            Wire(order.rightNodeList[0], greater.leftNodeList[0]);
            Engine.Frames(1);
            RowMenu(order, 0, "CompileNode");
            // The order dialog lists each wired target as "block title_row label", in wiring
            // order.
            var rows = Find(N + "EditorControl/OrderValuesUI/Scroll View/Viewport/Content").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            Assert.Equal(new[] { "控制：定时执行_定时：5秒", "控制：大于某值执行_大于：3执行" }, rows.Select(r => r.Find("NameText").GetComponent<Text>().text));
            UserInput.Click(rows[0].gameObject);
            // Up on the first entry changes nothing, while Up on the second swaps them. The stored
            // value then lists line ids in the new order, each followed by its label.
            Press("EditorControl/OrderValuesUI/UpButton");   // the first stays first
            UserInput.Click(rows[1].gameObject);
            Press("EditorControl/OrderValuesUI/UpButton");
            Press("EditorControl/OrderValuesUI/ConfirmButton");
            string[] lineIds = order.rightNodeList[0].lines.Select(l => l.id).ToArray();
            Assert.Equal(lineIds[1] + "&|u控制：大于某值执行_大于：3执行&|n" + lineIds[0] + "&|u控制：定时执行_定时：5秒&|n", order.rightNodeList[0].data.controlValue);

            // Saving writes Data/NoisyData.txt with a globalDate entry: the variable's key, its
            // name 变量0 and the value 0.
            UserInput.Key(KeyCode.S, KeyCode.LeftControl);
            Assert.True(Engine.RunUntil(() => cyderel.scene_to_xml_op.cancall == 0, 100));
            var noisy = Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(Path.Combine(w.Temp, "projects", "pr", "Data", "NoisyData.txt")));
            Assert.Equal(items[1].name + "&|u变量0&|u0&|n", (string)noisy.Single(e => (string)e["type"] == "globalDate")["path"]);
        }
    }

    [Fact]
    public void A_sub_graph_gets_docks_and_local_and_public_variables_is_saved_reloaded_and_dissolved()
    {
        using (var w = Editor())
        {
            OpenEditor();
            var a = Drop(Canvas, "物体", "识别图");
            // A right-click with nothing selected comes first. A band then selects a alone, and
            // merging it makes the graph.
            RightClick(a.gameObject);   // nothing chosen yet: its merge is dimmed until a later opening with a choice
            Band(a.transform.position + new Vector3(-150, 60), a.transform.position + new Vector3(150, -200));
            RightClick(a.gameObject);
            UserInput.Click(Find(Menu + "Merge"));
            var g = M.graphList.Single();
            // Menu_Graph adds one input dock and one output dock, named 输入 and 输出, both with
            // parent type Graph.
            foreach (string b in new[] { "AddInputButton", "AddOutputButton" })
            {
                RightClick(g.Container.gameObject);
                Press("Menu/Menu_Graph/" + b);
            }
            Assert.Equal(("输入", "输出"), (g.leftNodes.Single().data.nodeName, g.rightNodes.Single().data.nodeName));
            Assert.Equal(NodeParentType.Graph, g.leftNodes[0].nodeParentType);
            // Wiring a's right node to the graph's right dock makes one line.
            Wire(a.rightNodeList[0], g.rightNodes[0]);   // inside the graph: a right node goes out through the right dock
            Assert.Single(M.lineList);

            var box = g.Container.GetComponent<RectTransform>();   // resized down to its contents
            // Dragging the size grip near the container's corner shrinks it to its contents. The
            // width is at least 100, otherwise from the container's x to the block's right edge
            // plus 10 (the block's x + 59.5). The height is at least 50, otherwise the drop to the
            // block's bottom plus 10.
            var grip = Down(g.Container.transform.Find("Button_Size").gameObject);
            Move(grip, box.position + new Vector3(10, -10));
            Up(grip);
            Vector3 c = box.position, p = a.transform.position;
            Assert.Equal(new Vector2(Mathf.Max(100, p.x + 59.5f - c.x + 10), Mathf.Max(50, Mathf.Abs(p.y - a.GetComponent<RectTransform>().sizeDelta.y - c.y) + 10)), box.sizeDelta);
            Assert.Equal((double)box.sizeDelta.x, g.data.width, 3);

            // A second graph of two wired timers is deleted whole: its blocks and line go, and
            // destroyed objects compare equal to null.
            var t1 = Drop(Canvas + new Vector3(-100, -350), "控制", "流程", "定时执行");   // a second sub-graph deleted with its blocks and line
            var t2 = Drop(Canvas + new Vector3(100, -350), "控制", "流程", "定时执行");
            Wire(t1.rightNodeList[0], t2.leftNodeList[0]);
            Band(t1.transform.position + new Vector3(-150, 60), t2.transform.position + new Vector3(150, -150));
            RightClick(t1.gameObject);
            UserInput.Click(Find(Menu + "Merge"));
            Assert.Equal((2, 2), (M.graphList.Count, M.lineList.Count));
            RightClick(M.graphList[1].Container.gameObject);
            Press("Menu/Menu_Graph/DeleteButton");
            Assert.Equal((g, a, a.rightNodeList[0]), (M.graphList.Single(), M.componentList.Single(), M.lineList.Single().node_start));
            Assert.True(t1 == null && t2 == null);

            RightClick(g.Container.gameObject);
            Press("Menu/Menu_Graph/VariableButton");
            const string L = "Panels/VariableManagerPanel/", S = "Panels/SetVariablePanel/";
            // Remove and Set with no variable chosen only show prompts. Add opens the dialog with
            // the name Untitled.
            Press(L + "RemoveButton");
            Assert.Equal("请选择需要删除的变量", Shown);
            Press(L + "SetButton");
            Assert.Equal("请选择需要设置的变量", Shown);
            Press(L + "AddButton");
            Assert.Equal("Untitled", Find(N + S + "NameInputField").GetComponent<InputField>().text);
            // An empty name is refused with a prompt. speed as float 1.5 is then stored.
            UserInput.Type(Find(N + S + "NameInputField"), "");
            Press(S + "ConfirmButton");
            Assert.Equal("变量名和变量值不能为空", Shown);
            UserInput.Type(Find(N + S + "NameInputField"), "speed");
            UserInput.Type(Find(N + S + "TypeDropdown"), "float");
            UserInput.Type(Find(N + S + "ValueInputField"), "1.5");
            Press(S + "ConfirmButton");
            var v = g.data.variableList.Single();
            Assert.Equal(("speed", VariableType._float, "1.5"), (v.name, v.type, v.value));
            // Twenty more adds, each cancelled, still bring the count to 21. The next add shows
            // the limit prompt, and Remove takes the count down to 20.
            for (int i = 1; i < 21; i++) { Press(L + "AddButton"); Press(S + "CancelButton"); }
            Press(L + "AddButton");
            Assert.Equal(("变量数量已达到上限！", 21), (Shown, g.data.variableList.Count));
            Press(L + "RemoveButton");
            Assert.Equal(20, g.data.variableList.Count);
            Press(L + "CancelButton");

            // Adds the public variable score, then saves so the second editor below can load it.
            Press("TopFrame/PublicVariableButton");
            Press("Panels/PublicVariableManagerPanel/AddButton");
            UserInput.Type(Find(N + S + "NameInputField"), "score");
            Press(S + "ConfirmButton");
            Assert.Equal("score", M.publicVariableManagerPanel.dataList.Single().name);
            UserInput.Key(KeyCode.S, KeyCode.LeftControl);
            Assert.True(Engine.RunUntil(() => cyderel.scene_to_xml_op.cancall == 0, 100));

            // A second Editor on the existing folder opens it without template copying. The
            // graph's id, name, docks, 20 variables, membership, line and size must all come back.
            using (Editor(folder: Path.Combine(w.Temp, "projects", "pr")))
            {
                OpenEditor();
                var h = M.graphList.Single();
                a = M.componentList.Single();
                Assert.Equal((g.id, g.data.name, "输入", "输出", 20), (h.id, h.icon.name_text.text, h.leftNodes[0].data.nodeName, h.rightNodes[0].data.nodeName, h.data.variableList.Count));
                Assert.True(a.graph == h && a.transform.parent == h.Container.transform && h.Container.componentList.Single() == a);
                Assert.Equal((a.rightNodeList[0], h.rightNodes[0]), (M.lineList.Single().node_start, M.lineList.Single().node_end));
                Assert.Equal(box.sizeDelta, h.Container.GetComponent<RectTransform>().sizeDelta);

                RightClick(h.Container.gameObject);
                // Dissolve removes the graph and puts a back under M.components with no graph.
                Press("Menu/Menu_Graph/DissolveButton");
                Assert.Empty(M.graphList);
                Assert.True(a.graph == null && a.transform.parent == M.components);
            }
        }
    }

    // A graph as data.txt holds it: blocks "id:type:object:left nodes:right nodes" (node "id/value/control/index"), lines "from>to".
    static string[] Graph(string[] blocks, params string[] lines)
    {
        // Rows of a node list are separated by spaces, so an empty list gives "[]". Each row's '/'
        // fields are id, name, value, control, index and one vector value used for all three axes;
        // time is fixed at 0.5 with ease Linear.
        string Nodes(string list) => "[" + string.Join(",", list.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Select(n => n.Split('/')).Select(n =>
            "{\"id\":\"" + n[0] + "\",\"nodeName\":\"" + n[1] + "\",\"nodeValue\":" + n[2] + ",\"controlValue\":\"" + n[3] + "\",\"index\":" + n[4] +
            ",\"vectorData\":{\"vector_x_Value\":" + n[5] + ",\"vector_y_Value\":" + n[5] + ",\"vector_z_Value\":" + n[5] + ",\"time_Value\":0.5,\"ease_Value\":\"Linear\"}}")) + "]";
        // Seven lines in the saved file's layout. Blocks split on ':', so "c8:1:q:x/缩放/5/1/0/3:"
        // has no right nodes. Each line's id is the "from>to" text itself, split on '>' into start
        // and end ids. The last five lines are fixed values.
        return new[]
        {
            "[" + string.Join(",", blocks.Select(b => b.Split(':')).Select(b => "{\"id\":\"" + b[0] + "\",\"type\":" + b[1] + ",\"graphObjID\":\"" + b[2] +
                "\",\"leftNodeList\":" + Nodes(b[3]) + ",\"rightNodeList\":" + Nodes(b[4]) + "}")) + "]",
            "[" + string.Join(",", lines.Select(l => "{\"id\":\"" + l + "\",\"nodeStartID\":\"" + l.Split('>')[0] + "\",\"nodeEndID\":\"" + l.Split('>')[1] + "\"}")) + "]",
            "[]", "[]", "0", "0", "1000000"
        };
    }

    [Fact]
    public void The_graph_runs_its_controls_waits_compares_and_computes_on_global_variables()
    {
        using (var w = new World())
        {
            string dir = w.Temp + "/";
            var objs = new[] { "m", "k", "q", "n" }.ToDictionary(n => n, n => new GameObject(n));
            // Looks up block objects by uuid in the local dictionary. Ids not in it, such as 识别图,
            // give null.
            CommonComponent.ActionController._FindTargetObjWithUUIDDelegate = id => objs.ContainsKey(id) ? objs[id] : null;
            // scan → wait 1 s → m scales to 2; scan → v = v + 10 → if v ≥ 3 then k turns 90°; scan → if v = 4 then q scales (not taken)
            File.WriteAllLines(dir + "data.txt", Graph(new[]
            {
                "c1:1:识别图::s/扫描/0/1/0/0", "c2:9::w/定时/-2/1/0/0:w2/结束/-2/1/0/0", "c3:1:m:a/缩放/5/1/0/2:a2/结束/5/1/0/0",
                "c4:9::p/加计算/-8/1/0/0:p2/结束/-8/v&|nv&|n&|u10&|n/0/0", "c5:9::g/大于/-4/v&|u3/0/0:g2/结束/-4/1/0/0",
                "c6:1:k:r/旋转/4/1/0/90:r2/结束/4/1/0/0", "c7:9::e/等于/-6/v&|u4/0/0:e2/结束/-6/1/0/0", "c8:1:q:x/缩放/5/1/0/3:",
            }, "s>w", "w2>a", "s>p", "p2>g", "g2>r", "s>e", "e2>x"));
            Directory.CreateDirectory(dir + "Data");
            // The single global variable v, named 变量, starts at 1. InitGlobalData loads it before
            // Check fires 扫描 on 识别图.
            File.WriteAllText(dir + "Data/NoisyData.txt", "[{\"type\":\"globalDate\",\"path\":\"v&|u变量&|u1&|n\"}]");
            var ac = CommonComponent.ActionController.Instance;
            ac.InitGlobalData(dir);
            ac.Check("扫描", "识别图", dir);
            // Worked run: v = 1 + 10 = 11, which passes the comparison against 3, so k turns. The
            // equals-4 branch fails, so q keeps scale 1. m is still at 1 after 15 frames because
            // of the 1-second wait.
            Engine.Frames(15);
            Assert.Equal(Vector3.one, objs["m"].transform.localScale);
            Assert.True(Engine.RunUntil(() => objs["m"].transform.localScale == new Vector3(2, 2, 2), 200));
            Assert.True(Quaternion.Angle(objs["k"].transform.localRotation, Quaternion.identity) > 10);
            Assert.Equal(Vector3.one, objs["q"].transform.localScale);

            // scan → 3 times v = v + 1 → if v = 4 q scales to 3, if v = 5 m does; scan → in the stored order: n, then k scale to 2
            objs["m"].transform.localScale = Vector3.one;
            File.WriteAllLines(dir + "data.txt", Graph(new[]
            {
                "c1:1:识别图::s/扫描/0/1/0/0", "c2:9::l/循环/-3/3/0/0:l2/结束/-3/1/0/0", "c3:9::p/加计算/-8/1/0/0:p2/结束/-8/v&|nv&|n&|u1&|n/0/0",
                "c4:9::e/等于/-6/v&|u4/0/0:e2/结束/-6/1/0/0", "c5:1:q:x/缩放/5/1/0/3:", "c6:9::f/等于/-6/v&|u5/0/0:f2/结束/-6/1/0/0", "c7:1:m:y/缩放/5/1/0/3:",
                "c8:9::o/顺序/-7/1/0/0:o2/结束/-7/o2>u&|u乙&|no2>z&|u甲&|n/0/0", "c9:1:k:z/缩放/5/1/0/2:", "c10:1:n:u/缩放/5/1/0/2:",
            }, "s>l", "l2>p", "p2>e", "e2>x", "p2>f", "f2>y", "s>o", "o2>z", "o2>u"));
            // Reinitialising resets v to 1. The loop adds 1 three times: 2, 3, 4. v = 4 is
            // reached, so q scales to 3; 5 never is, so m stays at 1.
            ac.InitGlobalData(dir);
            ac.Check("扫描", "识别图", dir);
            // The order block's stored list puts o2>u first, so n is mid-scale after 6 frames
            // while k is still at 1. k reaches 2 afterwards.
            Engine.Frames(6);
            Assert.InRange(objs["n"].transform.localScale.x, 1.1f, 1.9f);
            Assert.Equal(Vector3.one, objs["k"].transform.localScale);
            Assert.True(Engine.RunUntil(() => objs["k"].transform.localScale == new Vector3(2, 2, 2), 40));
            Assert.Equal((new Vector3(3, 3, 3), Vector3.one), (objs["q"].transform.localScale, objs["m"].transform.localScale));
        }
    }
}
