/*
 * Drives the running editor with simulated mouse, keyboard and UI input. Each test then checks
 * what picking and transforming leave in the scene, the gizmo, the hierarchy tree and the undo
 * stack. A test builds a World with its server and opens a new project through Open, either
 * directly or through Editor. It then inserts objects from the toolbar and picks, drags, types or
 * clicks tree rows. The helpers read live editor singletons (Hitinfo, HierarchyUI, opBack,
 * lightCamera), so Open must have run first. Every input is followed by engine frames so the
 * editor's per-frame code sees it.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Selecting and transforming objects (scene UI): picking in the view and the tree, the gizmo's handles, undo, the tree's
// rows, delete, and the two helpers that only callers add.
public class SelectTests
{
    /// <summary>
    /// Both prefixes end in '/', so a child name is appended directly. Grid leads to the toolbar
    /// buttons and H to the hierarchy panel.
    /// </summary>
    const string Grid = "Canvas/SceneUI/TitleImage/Mask/Grid/", H = "Canvas/InspectorUI/Grid/HierarchyUI/";

    // ar false: the editor as it is without EditProjectUI.is_ar, which the launcher always sets (no toolbar then).
    static string Open(World w, string user = null, bool mr = false, bool ar = true)
    {
        // Statics are reset and the program launched on every call. This lets a test call Open
        // again on the same World to reopen the editor signed out, or with another project kind.
        World.FreshStatics();
        World.Launch(user);
        EditProjectUI.url_activemq = GetTable.GetGame("url_activemq");
        // Each call makes a new project folder named "p" plus six hex digits of a new Guid, so a
        // reopened editor never shares files with the earlier project.
        string folder = Path.Combine(w.Temp, "projects", "p" + System.Guid.NewGuid().ToString("N").Substring(0, 6));
        foreach (string d in new[] { "Texture", "Source", "ABModel", "Particle", "Avi", "Data", "Model" })
            Directory.CreateDirectory(Path.Combine(folder, d));
        // The model prefabs are copied into the project's Model folder, one of the seven folders
        // just created.
        StartScript.SetCopy(Application.dataPath + "/LightPrefabs/ModelPrefabs", folder + "/Model", "AR");
        string name = Path.GetFileName(folder);
        // The project needs an XML scene file with an empty root and a text file holding "AR",
        // both named after the folder. For a folder "p1a2b3c" these are "p1a2b3c.xml" and
        // "p1a2b3c.txt".
        File.WriteAllText(Path.Combine(folder, name + ".xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>");
        File.WriteAllText(Path.Combine(folder, name + ".txt"), "AR");
        EditProjectUI.is_ar = ar;
        EditProjectUI.is_mr = mr;
        EditProjectUI.type = "AR";
        // btn_path is the converted folder path plus a trailing backslash, and btn_pathorname
        // appends "<name>.xml". That same string is handed to the XML loader on the next line.
        EditProjectUI.btn_path = StartScript.WindowsToIOS(folder) + "\\";
        EditProjectUI.btn_pathorname = EditProjectUI.btn_path + name + ".xml";
        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
        // Loading goes through an instance of the loading prefab, which is given the project path
        // and the AR flag. The test then waits on the scene change.
        var loading = (GameObject)Object.Instantiate(AssetBundleManager.loadingObj);
        loading.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
        // The wait ends when the "UI" scene is active and SceneUI exists. For an AR editor it also
        // needs SceneUI.createList to be non-empty. On failure the whole debug log is the message.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI" && SceneUI.Instance != null && (!ar || SceneUI.Instance.createList.Count > 0), 100),
            string.Join("\n", Debug.Lines));
        Engine.Frames(2);
        // The mouse is parked at (960, 500) before the test starts. Several tests set it back to
        // this point before a pick, since a drag leaves it elsewhere.
        Input.mousePosition = new Vector3(960, 500, 0);
        return folder;
    }

    // A fresh program with its server: sign-in (with these permissions) or none, then a new AR project in the editor.
    static World Editor(string user = null, params string[] permissions)
    {
        // The returned World is what the tests dispose through using, which ends the program and
        // its server.
        var w = new World(copyData: true);
        w.StartServer();
        // The account is only made when a user name is given. Its permission strings decide which
        // toolbar buttons and tree entries the signed-in editor enables.
        if (user != null) w.AddAccount(user, "pw", "user", null, permissions);
        Open(w, user);
        return w;
    }

    /// <summary>
    /// Paths are resolved through UserInput.Resolve, so every helper below addresses scene objects
    /// by slash-separated paths.
    /// </summary>
    static GameObject Find(string path) { return UserInput.Resolve(path); }
    /// <summary>
    /// One frame follows each click so the button's handlers have run before the test asserts.
    /// </summary>
    static void Click(string path) { UserInput.Click(Find(path)); Engine.Frames(1); }
    static void Click(GameObject go) { UserInput.Click(go); Engine.Frames(1); }
    /// <summary>
    /// The gizmo is found by its root name "transform", so this and Target only work while the
    /// gizmo exists.
    /// </summary>
    static GameObject Gizmo { get { return GameObject.Find("transform"); } }
    static GameObject Target { get { return Gizmo.GetComponent<PosControl>().target_obj; } }
    /// <summary>
    /// The camera of lightCamera.fc is the one Screen projects through, so screen points match what
    /// the 3D view shows.
    /// </summary>
    static Camera Fc { get { return lightCamera.fc.GetComponent<Camera>(); } }
    /// <summary>
    /// The test counts steps on opBack's stack and reads the newest one with Peek.
    /// </summary>
    static Stack Undo { get { return opBack.instance.m_stack; } }
    static HierarchyUI Tree { get { return HierarchyUI.Instance; } }
    /// <summary>
    /// Rows are searched across every folder's ButList. The bare `b &amp;&amp;` uses Unity's object
    /// truth test, so destroyed rows are skipped. The result is null when no row has the name.
    /// </summary>
    static GameObject Row(string name) { return Tree.onObjList.SelectMany(o => o.ButList).FirstOrDefault(b => b && b.name == name); }
    static GameObject Folder(string name) { return Tree.onObjList.Select(o => o.PareObj).FirstOrDefault(b => b && b.name == name); }
    /// <summary>
    /// Joins the names of the gizmo's active children. It gives "position" with only the move
    /// handles shown and "" when none are.
    /// </summary>
    static string Shown { get { return string.Join(",", Gizmo.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)); } }

    // A cube from the toolbar's Insert menu (a BOX under ParentObj, at the origin), moved to a place of its own.
    static GameObject Insert(string item = "Cube", string name = "BOX", float x = 0)
    {
        Click(Grid + "Insert_op");
        Click(Grid + "Insert_op/Image/" + item);
        Engine.Frames(1);
        // Several inserts can give children with the same name. Last takes the one furthest down
        // ParentObj's child list, which the tests treat as the newest.
        var go = Find("ParentObj").transform.Cast<Transform>().Select(t => t.gameObject).Last(g => g.name == name);
        // Only x is set, so the cube stays on the floor at y 0. For example, x -1.5 keeps it clear
        // of the gizmo on the scene's Cube at the origin.
        go.transform.position = new Vector3(x, 0, 0);
        return go;
    }

    /// <summary>
    /// WorldToScreenPoint puts the depth in z. That is zeroed so the result can be used directly as
    /// a mouse position.
    /// </summary>
    static Vector3 Screen(Vector3 world) { Vector3 p = Fc.WorldToScreenPoint(world); return new Vector3(p.x, p.y, 0); }
    static Vector3 Screen(GameObject go) { return Screen(go.transform.position); }

    // A left drag in the 3D view: the mouse goes to the first point, the button goes down, the mouse passes the others, the button goes up.
    static void Drag(params Vector3[] points)
    {
        // The first point is the press position. With one point the drag is a plain click, and
        // that is how Pick uses it.
        Input.mousePosition = points[0];
        Engine.Frames(1);
        Input.Press(KeyCode.Mouse0);
        Engine.Frames(1);
        foreach (var p in points.Skip(1)) { Input.mousePosition = p; Engine.Frames(1); }
        Input.Release(KeyCode.Mouse0);
        Engine.Frames(1);
    }
    // A left click in the 3D view at a world point (the upper left of a cube's front face: above the floor, clear of the gizmo).
    static void Pick(Vector3 world) { Drag(Screen(world)); }
    /// <summary>
    /// For a cube at (-1.5, 0, 0) the clicked world point is (-1.8, 0.3, -0.5).
    /// </summary>
    static void Pick(GameObject go) { Pick(go.transform.position + new Vector3(-0.3f, 0.3f, -0.5f)); }

    /// <summary>
    /// Compares by distance rather than per component, so d is a radius. Its default of 0.01 suits
    /// world units, and callers pass 1 for pixels.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual, float d = 0.01f) { Assert.True(Vector3.Distance(expected, actual) < d, expected + " != " + actual); }

    [Fact]
    public void Editor_start_brings_the_gizmo_and_the_inspector_once()
    {
        using (Editor())
        {
            var g = Gizmo;
            // The gizmo found by name must be the same object Hitinfo keeps. Its three controls
            // all start on the scene's object named "Cube".
            Assert.Same(g, Hitinfo.Instance.tra);
            Assert.Equal(Vector3.one * 0.5f, g.transform.localScale);
            Assert.Same(Find("ForwardCamera").GetComponent<Camera>(), g.GetComponent<rotationControl>().mainCamera);
            Assert.All(new GameObject[] { g.GetComponent<PosControl>().target_obj, g.GetComponent<rotationControl>().target_obj, g.GetComponent<scaleControl>().target_obj },
                t => Assert.Same(GameObject.Find("Cube"), t));
            var inspector = Find("Canvas/InspectorUI");
            // The inspector is checked for its place among Canvas's children and for its top-right
            // offset. Both its tree and project panels must be shown.
            Assert.Equal(3, inspector.transform.GetSiblingIndex());
            AssertNear(new Vector2(328, -68.6f), inspector.GetComponent<RectTransform>().offsetMax);
            Assert.True(Find("Canvas/InspectorUI/Grid/HierarchyUI").activeInHierarchy && Find("Canvas/InspectorUI/Grid/ProjectUI").activeInHierarchy);

            // Activating the transform and inspector tools a second time must not create a second
            // gizmo or inspector. Assert.Single checks the engine roots and Canvas's children.
            cyderel.Transform_op.active();
            cyderel.Inspector_op.active();
            Engine.Frames(1);
            Assert.Single(Engine.Roots, r => r.name == "transform");
            Assert.Single(Find("Canvas").transform.Cast<Transform>(), t => t.name == "InspectorUI");
            // Deactivating them removes both, so GameObject.Find and the path lookup return null
            // after one frame.
            cyderel.Transform_op.inactive();
            cyderel.Inspector_op.inactive();
            Engine.Frames(1);
            Assert.Null(GameObject.Find("transform"));
            Assert.Null(Find("Canvas/InspectorUI"));
        }
    }

    [Fact]
    public void A_click_in_the_view_picks_an_object_and_a_click_on_nothing_lets_it_go()
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            Pick(box);
            Assert.Same(box, Target);
            Assert.Same(box, Gizmo.GetComponent<scaleControl>().target_obj);
            Assert.Equal(Vector3.one * 0.5f, Gizmo.transform.localScale);
            Assert.Equal(box.transform.position, Gizmo.transform.position);
            Assert.Equal("position", Shown);
            // A picked object's tree row is made non-interactable. The tree's lockObj and
            // Test_Pon's gameObj also point at the pick.
            Assert.False(Row("BOX").GetComponent<Button>().interactable);
            Assert.Same(box, Tree.lockObj);
            Assert.Same(box, Test_Pon.Instance.gameObj);

            // A press on a handle keeps the pick; one beside the view is not a pick.
            Drag(Screen(Find("transform/position/pos_center")));
            Assert.Same(box, Target);
            // The press in Pick lands at the screen projection of (-10, 0, 0). The assertion
            // expects that press to leave the pick in place.
            Input.mousePosition = new Vector3(100, 500, 0);
            Pick(new Vector3(-10, 0, 0));
            Assert.Same(box, Target);

            Drag(new Vector3(900, 1000, 0));   // the sky
            Assert.Null(Target);
            // Dropping the pick hides the gizmo by scaling it to zero rather than deactivating it.
            Assert.Equal(Vector3.zero, Gizmo.transform.localScale);
            // The tag is restored before the assertion so the rest of the test sees an ordinary
            // object. The log check then shows the "Fbx" pick raised no null reference.
            box.tag = "Fbx";   // a model with no Animator to move is no pick, and no fault
            Pick(box);
            box.tag = "Obj";
            Assert.Null(Target);
            Assert.DoesNotContain(Debug.Lines, l => l.Contains("NullReferenceException"));

            // The edition without editing ("version" -1) picks nothing.
            var table = (System.Collections.Generic.Dictionary<string, string>)typeof(GetTable).GetField("gameStrDic", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            table["version"] = "-1";
            Pick(box);
            table["version"] = "0";
            Assert.Null(Target);
        }
    }

    [Fact]
    public void Keys_and_toolbar_switch_the_handles_and_the_graph_button_drops_the_pick()
    {
        using (var w = Editor("sel", "工具栏/移动", "工具栏/旋转", "工具栏/缩放", "场景面板/交互逻辑"))
        {
            var box = Insert(x: -1.5f);
            Pick(box);
            // Each tuple pairs a key with the handle set expected afterwards. E then R then W goes
            // through rotation, scale and position while the rotation control keeps the box as its
            // target.
            foreach (var k in new[] { (KeyCode.E, "rotation"), (KeyCode.R, "scale"), (KeyCode.W, "position") })
            {
                UserInput.Key(k.Item1);
                Assert.Equal(k.Item2, Shown);
                Assert.Same(box, Gizmo.GetComponent<rotationControl>().target_obj);
            }
            Click(Grid + "Scale_op");
            // The toolbar button sets Hitinfo's three flags so that exactly one is on. It also
            // enables the scale control alongside the shown handles.
            Assert.True(Hitinfo.is_scale && !Hitinfo.is_move && !Hitinfo.is_rotation);
            Assert.Equal("scale", Shown);
            Assert.True(Gizmo.GetComponent<scaleControl>().enabled);
            Click(Grid + "Rotation_op");
            Assert.Equal("rotation", Shown);
            // The no-move tool clears all three flags.
            cyderel.NoMove_op.active();
            Assert.False(Hitinfo.is_move || Hitinfo.is_rotation || Hitinfo.is_scale);
            Click(H + "TopFrameButton");   // the process editor: no pick
            Assert.Null(Tree.lockObj);
            // After the graph button, the forward camera object is active and the top camera
            // object is not.
            Assert.True(lightCamera.fc.activeSelf && !lightCamera.tc.activeSelf);

            // Signed out: the three tool buttons and the tree's graph button stay grey, the keys still switch.
            Open(w);
            Assert.All(new[] { "Move_op", "Rotation_op", "Scale_op" }, n => Assert.False(Find(Grid + n).GetComponent<Button>().interactable));
            Assert.False(Find(H + "TopFrameButton").GetComponent<Button>().interactable);
            UserInput.Key(KeyCode.E);
            Assert.True(Hitinfo.is_rotation);
        }
    }

    [Fact]
    public void Dragging_the_move_handles_moves_the_pick_above_the_floor_with_one_undo_step_per_drag()
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            Pick(box);
            UserInput.Key(KeyCode.Z, KeyCode.LeftControl);   // nothing to take back yet
            Engine.Frames(1);
            Assert.Equal(new Vector3(-1.5f, 0, 0), box.transform.position);
            // Later counts are taken relative to this baseline, because the stack may already hold
            // steps from inserting the cube.
            int undo = Undo.Count;
            Vector3 p = Screen(Find("transform/position/pos_x"));
            // The drag crosses 50 pixels in two moves but must add a single undo step. The box
            // must move more than one unit along x, from -1.5 to above -0.5, while y stays 0.
            Drag(p, p + new Vector3(25, 0, 0), p + new Vector3(50, 0, 0));
            Assert.True(box.transform.position.x > -0.5f, box.transform.position.ToString());
            Assert.Equal(0f, box.transform.position.y, 3);
            Assert.Equal(box.transform.position, Gizmo.transform.position);
            Assert.Equal(undo + 1, Undo.Count);
            // After a handle drag the flag transfromControl.is_Cameracontrol is expected to be
            // true.
            Assert.True(transfromControl.is_Cameracontrol);
            float x = box.transform.position.x;

            p = Screen(Find("transform/position/pos_y"));
            // The y handle is dragged up 20 pixels, then down 200. The box must end exactly on the
            // floor at y 0, with x unchanged to three places.
            Drag(p, p + new Vector3(0, 20, 0), p + new Vector3(0, -200, 0));
            Assert.Equal(0f, box.transform.position.y);
            Assert.Equal(x, box.transform.position.x, 3);

            // The square handle drags on its guide plane, the centre follows the mouse at its depth.
            p = Screen(Find("transform/position/xz"));
            Vector3 before = box.transform.position;
            Drag(p, p + new Vector3(-40, 30, 0));
            Assert.Equal(0f, box.transform.position.y, 3);
            Assert.True(box.transform.position.z > before.z + 0.1f && box.transform.position.x < before.x - 0.1f, box.transform.position.ToString());
            // The guide plane under Canvas must be hidden again once the button is up.
            Assert.False(Find("Canvas/xzplan").activeSelf);
            // moved is read before the centre drag, so the first Ctrl+Z must return to it. aim is
            // where the centre drag ends, and the box's screen position must land within one pixel
            // of it.
            Vector3 aim = Screen(new Vector3(-2, 1, 0)), moved = box.transform.position;
            Drag(Screen(box), aim);
            AssertNear(aim, Screen(box), 1f);
            // Four drags (x handle, y handle, square handle, centre) give four undo steps on top
            // of the baseline.
            Assert.Equal(undo + 4, Undo.Count);

            // Ctrl+Z takes the moves back one by one (to a tenth).
            UserInput.Key(KeyCode.Z, KeyCode.LeftControl);
            Engine.Frames(1);
            AssertNear(moved, box.transform.position, 0.06f);
            UserInput.Key(KeyCode.Z, KeyCode.LeftControl);
            Engine.Frames(1);
            AssertNear(before, box.transform.position, 0.06f);
        }
    }

    [Fact]
    public void Rotating_turns_the_pick_about_the_handles_axis_and_undoes()
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            Pick(box);
            UserInput.Key(KeyCode.E);
            Engine.Frames(1);
            // r is the on-screen distance from the box centre to the y rotation handle. Moving the
            // mouse to the point r straight above the centre sweeps a quarter turn, so the test
            // expects 90 degrees about y.
            Vector3 c = Screen(box), h = Screen(Find("transform/rotation/rot_y"));
            float r = (h - c).magnitude;
            Input.mousePosition = h;   // a drag let go over a panel
            Engine.Frames(1);
            Input.Press(KeyCode.Mouse0);
            Engine.Frames(1);
            Input.mousePosition = c + new Vector3(0, r, 0);
            Engine.Frames(1);
            // Hovering the inspector just before release is what makes this drag end over a panel.
            UserInput.Hover(Find("Canvas/InspectorUI"));
            Input.Release(KeyCode.Mouse0);
            Engine.Frames(1);
            Assert.Equal(90f, box.transform.eulerAngles.y, 0);
            Assert.Equal(0f, box.transform.eulerAngles.x, 0);
            Assert.Equal(box.transform.rotation, Gizmo.transform.rotation);
            // The newest undo entry is cast to opBack.ops, and its m_type names the kind of
            // change.
            Assert.Equal("rotation", ((opBack.ops)Undo.Peek()).m_type);
            UserInput.Key(KeyCode.Z, KeyCode.LeftControl);
            // No frame is run between the key and the check, so the undo must be applied within
            // UserInput.Key itself.
            Assert.Equal(Quaternion.identity, box.transform.rotation);
        }
    }

    [Fact]
    public void Scaling_grows_along_the_grab_the_centre_keeps_proportions_and_Esc_takes_it_back()
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            Pick(box);
            UserInput.Key(KeyCode.R);
            Engine.Frames(1);
            UserInput.Key(KeyCode.Escape);   // nothing recorded yet
            Assert.Equal(Vector3.one, box.transform.localScale);
            Vector3 h = Screen(Find("transform/scale/scale_x"));
            // A 120-pixel drag on the x scale handle must stretch x past 1.5 and leave y exactly
            // at 1.
            Drag(h, h + new Vector3(60, 0, 0), h + new Vector3(120, 0, 0));
            Assert.True(box.transform.localScale.x > 1.5f, box.transform.localScale.ToString());
            Assert.Equal(1f, box.transform.localScale.y);
            Assert.Equal("scale", ((opBack.ops)Undo.Peek()).m_type);

            // The scale is set directly to (1, 2, 4), so the centre handle's uniform growth can be
            // checked against these ratios.
            box.transform.localScale = new Vector3(1, 2, 4);
            h = Screen(Find("transform/scale/scale_center"));
            Drag(h, h + new Vector3(10, 10, 0));
            Vector3 s = box.transform.localScale;
            // After the centre drag, x must be 3 while y and z keep their 2 and 4 multiples,
            // giving (3, 6, 12).
            Assert.Equal(3f, s.x, 3);
            Assert.Equal(2 * s.x, s.y, 3);
            Assert.Equal(4 * s.x, s.z, 3);

            // Each Escape takes back one scale change, newest first: the centre drag back to (1,
            // 2, 4), then the x drag back to one.
            UserInput.Key(KeyCode.Escape);
            Assert.Equal(new Vector3(1, 2, 4), box.transform.localScale);
            UserInput.Key(KeyCode.Escape);
            Assert.Equal(Vector3.one, box.transform.localScale);
        }
    }

    [Fact]
    public void Drags_of_a_synchronised_object_are_posted_to_the_message_address()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            string table = Path.Combine(w.Data, "StreamingAssets", "Table", "GameTable.txt");
            // The message address in the copied GameTable.txt is rewritten to the test server's
            // /activemq path before Open, so posts can be seen in w.Server.Requests.
            File.WriteAllText(table, File.ReadAllText(table).Replace("tcp://127.0.0.1:61616", w.Server.Url + "/activemq"));
            Open(w);
            var box = Insert(x: -1.5f);
            Pick(box);
            Vector3 p = Screen(Find("transform/position/pos_x"));
            Drag(p, p + new Vector3(30, 0, 0));
            Engine.Frames(3);
            // Before the synchronise toggle is set, a drag sends nothing to that address.
            Assert.DoesNotContain(w.Server.Requests, r => r.Path.EndsWith("/activemq"));

            // Typing "true" into the attribute toggle adds a child marker named "synchro:true"
            // under the box.
            UserInput.Type(Find("Canvas/AttributeUI/Toggle"), "true");
            Assert.NotNull(box.transform.Find("synchro:true"));
            // The mouse is reset because the last drag left it over the panel toggle.
            Input.mousePosition = new Vector3(960, 500, 0);
            p = Screen(Find("transform/position/pos_x"));
            Drag(p, p + new Vector3(30, 0, 0));
            Assert.True(Engine.RunUntil(() => w.Server.Requests.Any(r => r.Path.EndsWith("/activemq")), 20));
            var post = w.Server.Requests.Last(r => r.Path.EndsWith("/activemq"));
            // The post is form-encoded with "kind", "uuid" and "position". The first
            // comma-separated part of "position" is x in invariant culture.
            Assert.Equal("Yfreemove", post.FormValue("kind"));
            Assert.Equal(StartScript.GetUUID(box), post.FormValue("uuid"));
            Assert.Equal(box.transform.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture), post.FormValue("position").Split(',')[0]);
        }
    }

    [Fact]
    public void The_transform_fields_follow_a_drag_and_write_typed_numbers_back()
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            Pick(box);
            var fx = TransformUI.Instance.transform.Find("PositionXInputField").gameObject;
            // The field shows the box's x as text.
            Assert.Equal("-1.5", fx.GetComponent<InputField>().text);
            Vector3 p = Screen(Find("transform/position/pos_x"));
            Drag(p, p + new Vector3(30, 0, 0));
            // The field shows x rounded to two places. For example, -0.4567 times 100 is -45.67,
            // which rounds to -46 and reads "-0.46".
            Assert.Equal((Mathf.Round(box.transform.position.x * 100) / 100).ToString(System.Globalization.CultureInfo.InvariantCulture), fx.GetComponent<InputField>().text);

            UserInput.Type(fx, "3");
            // "abc" is not a number. The assertion below expects the rotation to stay at identity.
            UserInput.Type(TransformUI.Instance.transform.Find("RotationZInputField").gameObject, "abc");
            UserInput.Type(TransformUI.Instance.transform.Find("ScaleYInputField").gameObject, "2");   // ended by a press in the 3D view
            UserInput.Move(Screen(new Vector3(0, 3, 0)));
            UserInput.Down(KeyCode.Mouse0);
            Engine.Frames(1);
            UserInput.Up(KeyCode.Mouse0);
            Engine.Frames(1);
            // The typed position and y scale must both be applied, and the gizmo must follow the
            // new position.
            Assert.Equal(new Vector3(3, 0, 0), box.transform.position);
            Assert.Equal(new Vector3(1, 2, 1), box.transform.localScale);
            Assert.Equal(Quaternion.identity, box.transform.rotation);
            Assert.Equal(new Vector3(3, 0, 0), Gizmo.transform.position);
        }
    }

    [Fact]
    public void The_tree_lists_objects_by_kind_and_a_row_picks_and_frames_its_object()
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            // A "name" value of "x" is written on the box, yet the assertion below expects its row
            // text to stay "BOX".
            StartScript.insert_value(box, "name", "x");
            var ball = Insert("Sphere", "qiu", 1.5f);
            // A row sits one level deeper than its folder: the row's grandparent is the folder's
            // parent.
            Assert.Same(Folder("物体").transform.parent, Row("BOX").transform.parent.parent);
            Assert.Equal("BOX", Row("BOX").transform.Find("Text").GetComponent<Text>().text);
            // Rows appear within their folder in insertion order.
            Assert.Equal(new[] { "BOX", "qiu" }, Tree.onObjList.Single(o => o.PareObj.name == "物体").ButList.Select(b => b.name));

            // The folder's Button toggles its rows: the first click hides the BOX row and the
            // second shows it again.
            Click(Folder("物体").transform.Find("Button").gameObject);
            Assert.False(Row("BOX").activeInHierarchy);
            Click(Folder("物体").transform.Find("Button").gameObject);
            Assert.True(Row("BOX").activeInHierarchy);

            Click(Row("qiu"));
            Assert.Same(ball, Target);
            // Clicking a row also moves the forward camera's target onto the object.
            Assert.Equal(ball.transform.position, lightCamera.fc.GetComponent<forwardCamera>().target.position);
            Assert.False(Row("qiu").GetComponent<Button>().interactable);

            // Rename through the row: the object and its name marker follow; the field closes when it loses focus.
            Click(Row("BOX").transform.Find("RenameButton").gameObject);
            var field = Row("BOX").transform.Find("InputField").gameObject;
            UserInput.Type(field, "Crate");
            Engine.Frames(1);
            // The click on the search field takes focus away from the rename field, which ends the
            // rename.
            Click(H + "SceneContent/FindInputField");
            Assert.Equal("Crate", box.name);
            Assert.NotNull(box.transform.Find("name:Crate"));
            Assert.False(field.activeSelf);

            // Search: any case, matching rows only, their folder opened.
            Click(Folder("物体").transform.Find("Button").gameObject);
            UserInput.Type(Find(H + "SceneContent/FindInputField"), "Q");
            Assert.True(Tree.onObjList.Single(o => o.PareObj.name == "物体").GridObj.activeSelf);
            Assert.True(Row("qiu").activeSelf);
            Assert.False(Row("BOX").activeSelf);
        }
    }

    [Fact]
    public void The_eye_hides_and_the_lock_makes_an_object_unpickable_Ctrl_L_once_per_press()
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            var eye = Row("BOX").transform.Find("ExamineButton").gameObject;
            Click(eye);
            Assert.False(box.activeSelf);
            Click(eye);
            Assert.True(box.activeSelf);

            var lockIcon = Row("BOX").transform.Find("LockButton/Image").GetComponent<Image>();
            Click(Row("BOX").transform.Find("LockButton").gameObject);
            // A locked object is on layer 12, its BoxCollider is disabled and the lock icon is
            // white. Unlocking restores layer 8, the collider and a grey icon.
            Assert.Equal((12, false, Color.white), (box.layer, box.GetComponent<BoxCollider>().enabled, lockIcon.color));
            Input.mousePosition = new Vector3(960, 500, 0);
            // The mouse is reset because the click on the lock button moved it onto the panel.
            Pick(box);
            Assert.Null(Target);
            Click(Row("BOX").transform.Find("LockButton").gameObject);
            Assert.Equal((8, true, Color.grey), (box.layer, box.GetComponent<BoxCollider>().enabled, lockIcon.color));

            Input.mousePosition = new Vector3(960, 500, 0);
            Pick(box);
            // Ctrl+L is held for three frames but toggles the lock only once, so the box ends on
            // layer 12. The next full press unlocks it.
            Input.Press(KeyCode.LeftControl);
            Input.Press(KeyCode.L);
            Engine.Frames(3);
            Input.Release(KeyCode.L);
            Input.Release(KeyCode.LeftControl);
            Engine.Frames(1);
            Assert.Equal(12, box.layer);
            UserInput.Key(KeyCode.L, KeyCode.LeftControl);
            Assert.Equal(8, box.layer);
        }
    }

    [Fact]
    public void Delete_bins_the_pick_and_keeps_the_last_eight()
    {
        using (Editor())
        {
            // Nine cubes all named "BOX" are stacked at the same place. This gives one more than
            // the delete list is expected to keep.
            var boxes = Enumerable.Range(0, 9).Select(i => Insert(x: -1.5f)).ToList();
            Click(H + "SceneContent/DeleteButton");   // nothing picked
            Assert.All(boxes, b => Assert.Same(Find("ParentObj").transform, b.transform.parent));

            Pick(boxes[0]);
            Vector3 p = Screen(Find("transform/position/pos_x"));
            Drag(p, p + new Vector3(20, 0, 0));   // an undo step for an object that will be gone
            int undo = Undo.Count;
            // The row is fetched before the delete so the test can check that the row itself is
            // hidden.
            var row = Row("BOX");
            Click(H + "SceneContent/DeleteButton");
            // A deleted object is moved under Canvas/TemporaryDeleteObj and deactivated rather
            // than destroyed. The pick, the gizmo and the tree's lockObj are all cleared.
            Assert.Same(Find("Canvas/TemporaryDeleteObj").transform, boxes[0].transform.parent);
            Assert.False(boxes[0].activeSelf || row.activeSelf);
            Assert.Null(Target);
            Assert.Equal(Vector3.zero, Gizmo.transform.localScale);
            Assert.Null(Tree.lockObj);
            foreach (var b in boxes.Skip(1))
            {
                // Each round picks a BOX through the first remaining row and deletes it with the
                // Delete key.
                Click(Tree.onObjList.SelectMany(o => o.ButList).First(r => r && r.name == "BOX"));
                UserInput.Key(KeyCode.Delete);
                Engine.Frames(1);
            }
            // After nine deletions the list holds eight. The first cube has been destroyed (Unity
            // null), while the second and ninth are still alive.
            Assert.Equal(8, Tree.deleteObjList.Count);
            Assert.False(boxes[0]);
            Assert.True(boxes[1] && boxes[8]);
            UserInput.Key(KeyCode.Z, KeyCode.LeftControl);
            // One Ctrl+Z leaves the stack one step shorter than it was right after the drag.
            Assert.Equal(undo - 1, Undo.Count);
        }
    }

    [Fact]
    public void An_AR_project_lists_its_page_under_AR_template_whose_eye_shows_it_from_the_reset_camera_and_its_model_row_picks_it()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("ar", "pw", "user", null, "场景树/AR模板");
            Open(w, "ar", mr: true);
            // The wait ends when cancall on the XML loader is back at 0.
            Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 200));
            var page = Find("Canvas/ARUI");
            // The AR template folder is tied to Canvas/ARUI as its GameObj. With its permission,
            // the folder button is interactable.
            Assert.Same(page, Tree.onObjList.Single(o => o.PareObj.name == "AR模板").GameObj);
            Assert.True(Folder("AR模板").GetComponent<Button>().interactable);
            Assert.True(Row("识别图") && Row("示例模型"));
            Click(Row("示例模型"));   // picked, its material in the materials panel
            Assert.Equal("材质:IdentifyCube (Instance)1", Find("Canvas/AttributeUI/Mask/Grid/CompileUI/CompileUI/Mask/Grid/1/Label").GetComponent<Text>().text);
            var fc = lightCamera.fc.GetComponent<forwardCamera>();
            // The camera and its target are moved away first so the eye button's reset is visible.
            lightCamera.fc.transform.position = new Vector3(9, 9, 9);
            fc.target.position = new Vector3(1, 2, 3);
            Click(Folder("AR模板").transform.Find("ExamineButton").gameObject);
            Assert.True(page.activeSelf && UIScene.Instance.arBackImage.activeSelf);
            AssertNear(new Vector3(0, 2.532f, -6.279f), lightCamera.fc.transform.position);   // 6.77 from the origin, 21.963° down
            Assert.Equal((Vector3.zero, 6.77f), (fc.target.position, fc.distance));
            Click(Folder("AR模板").transform.Find("ExamineButton").gameObject);
            // A second click on the eye hides the page and the AR background image again.
            Assert.False(page.activeSelf || UIScene.Instance.arBackImage.activeSelf);

            Open(w, "ar");   // a VR project: no such row
            Assert.Null(Folder("AR模板"));
        }
    }

    [Fact]
    public void The_weather_row_of_an_editor_without_is_ar_shows_the_weather_panel()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            // Opening with ar false gives the editor without a toolbar. No objects are inserted.
            Open(w, ar: false);
            AttributeUI.Instance.SetText(null);   // an object announced to the tree brings the row
            Engine.Frames(1);
            var row = Row("晴天");
            Assert.Same(Folder("天气").transform.parent, row.transform.parent.parent);
            // The weather row has no lock image or rename button shown.
            Assert.False(row.transform.Find("LockButton/Image").gameObject.activeSelf || row.transform.Find("RenameButton").gameObject.activeSelf);
            // The weather panel is hidden by zero scale, and clicking the row scales it to one.
            Assert.Equal(Vector3.zero, Find("Canvas/weather").transform.localScale);
            Click(row);
            Assert.Equal(Vector3.one, Find("Canvas/weather").transform.localScale);
        }
    }

    [Fact]
    public void A_click_during_the_preview_runs_the_click_actions_of_the_graph_instead_of_picking()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("ar", "pw", "user", null, "工具栏/预览");
            string folder = Open(w, "ar");   // VR: the preview keeps the objects shown (AR shows them once the marker is seen)
            // data.txt gets three lines. The first holds two graph entries on the model: one with
            // a right node n1, and one with a left node n2 carrying the value 5 and the vector (3,
            // 3, 3). The second links n1 to n2, and the third is an empty list.
            File.WriteAllLines(Path.Combine(folder, "data.txt"), new[] { "[{\"id\":\"c1\",\"type\":1,\"graphObjID\":\"示例模型\",\"rightNodeList\":[{\"id\":\"n1\",\"nodeName\":\"点击\"}]}," +
                "{\"id\":\"c2\",\"type\":1,\"graphObjID\":\"示例模型\",\"leftNodeList\":[{\"id\":\"n2\",\"nodeValue\":5,\"vectorData\":{\"vector_x_Value\":3,\"vector_y_Value\":3,\"vector_z_Value\":3}}]}]",
                "[{\"id\":\"l1\",\"nodeStartID\":\"n1\",\"nodeEndID\":\"n2\"}]", "[]" });
            Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 200));
            var model = Find("ParentObj/示例模型");
            model.transform.position = new Vector3(-1.5f, 0, 0);   // clear of the gizmo, which starts on the scene's Cube
            Click(Grid + "Hint_op");   // saves, then previews
            Assert.True(Engine.RunUntil(() => Find("Canvas/ARPlayUI") != null && Hitinfo.is_Play == PlayType.play, 100));
            // The model is looked up again by path once the preview is running.
            model = Find("ParentObj/示例模型");
            // lockObj is cleared so the final null check shows the preview click picked nothing.
            Tree.lockObj = null;
            Input.mousePosition = new Vector3(960, 500, 0);
            Pick(model);
            // The click's effect is waited for: the model's scale must become the vector (3, 3, 3)
            // from node n2.
            Assert.True(Engine.RunUntil(() => model.transform.localScale == 3 * Vector3.one, 20), model.transform.localScale.ToString());
            Assert.Null(Target);
            Assert.Null(Tree.lockObj);
        }
    }

    [Fact]
    public void After_a_reload_the_object_with_the_picked_uuid_is_picked_again()
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            Pick(box);
            // The clone is put under ParentObj, and the original is destroyed immediately. The
            // test expects ResetTarget to settle on the clone.
            var again = Object.Instantiate(box);
            again.transform.SetParent(Find("ParentObj").transform);
            Object.DestroyImmediate(box);
            Hitinfo.Instance.ResetTarget();
            Assert.Same(again, Target);
        }
    }

    [Fact]
    public void A_light_is_picked_through_its_handle_never_gets_scale_handles_and_locks_all_three()
    {
        using (Editor("sel", "工具栏/灯光"))
        {
            Click(Grid + "Light_op");
            Click(Grid + "Light_op/Image/Spot");
            Engine.Frames(2);
            // Inserting a spot light adds an object named "灯光" under ParentObj; the last such
            // child is taken.
            var light = Find("ParentObj").transform.Cast<Transform>().Last(t => t.name == "灯光").gameObject;
            // The light is moved 30 units away, so the row click must move the camera target
            // there.
            light.transform.position = new Vector3(0, 1, 30);
            Click(Row("灯光"));   // the row picks the light through its shown handle and frames it
            Assert.Same(light, Target);
            Assert.Equal(light.transform.position, lightCamera.fc.GetComponent<forwardCamera>().target.position);
            Input.mousePosition = new Vector3(960, 500, 0);
            Engine.Frames(1);
            UserInput.Key(KeyCode.Space);   // the camera back home
            // R asks for scale handles, but a light must end with none shown.
            UserInput.Key(KeyCode.R);
            Engine.Frames(1);
            // The press at (1500, 1040) falls on nothing and drops the pick, so the next pick must
            // come from the SpotLight child.
            Drag(new Vector3(1500, 1040, 0));
            Assert.Null(Target);
            Pick(light.transform.Find("SpotLight").position);
            Assert.Same(light, Target);
            // MainLightUI's private lightObj is read by reflection and must be the light's
            // LightObj child.
            Assert.Same(light.transform.Find("LightObj").gameObject, typeof(MainLightUI).GetField("lightObj", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MainLightUI.Instance));
            Assert.Equal("", Shown);
            Click(Row("灯光").transform.Find("LockButton").gameObject);
            Assert.Equal(12, light.layer);
            // Locking the light puts it on layer 12 and disables the BoxCollider on all three of
            // its light children, not only the shown one.
            Assert.All(new[] { "DirectionalLight", "PointLight", "SpotLight" }, n => Assert.False(light.transform.Find(n).GetComponent<BoxCollider>().enabled));
        }
    }

    [Fact]
    public void The_recognition_image_gets_no_handles_and_is_never_deleted()
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            Click(Row("BOX").transform.Find("RenameButton").gameObject);
            // Renaming the cube through its row makes it the recognition image.
            UserInput.Type(Row("BOX").transform.Find("InputField").gameObject, "识别图");
            Engine.Frames(1);
            Assert.Equal("Obj", Find("ParentObj/SelectedObjGroup").tag);   // SelectObjects' group, once there is one
            Pick(box);
            // The pick reaches the tree, whose lockObj is the box, but the gizmo gets no target
            // and shows no handles.
            Assert.Null(Target);
            Assert.Same(box, Tree.lockObj);
            Assert.Equal("", Shown);
            UserInput.Key(KeyCode.Delete);
            Engine.Frames(1);
            // Delete leaves the image under ParentObj and active.
            Assert.Same(Find("ParentObj").transform, box.transform.parent);
            Assert.True(box.activeSelf);
        }
    }

    [Fact]
    public void Height_handle_raises_the_walk_marker_within_the_room()   // (no caller)
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            // The box is 1.25 tall. This is the scale the height assertions below are pinned
            // against.
            box.transform.localScale = new Vector3(1, 1.25f, 1);
            // The marker is an AR_manyou under the box, using the box's mesh with its own
            // renderer.
            var marker = new GameObject("marker").AddComponent<AR_manyou>().gameObject;
            marker.transform.SetParent(box.transform, false);
            marker.AddComponent<MeshFilter>().sharedMesh = box.GetComponent<MeshFilter>().sharedMesh;
            marker.AddComponent<MeshRenderer>();
            // The handle is a RectTransform under Canvas with a hidden Text child named NUM_text,
            // which shows the height.
            var handle = new GameObject("handle", typeof(RectTransform));
            handle.transform.SetParent(Find("Canvas").transform, false);
            var label = new GameObject("NUM_text", typeof(RectTransform)).AddComponent<Text>();
            label.transform.SetParent(handle.transform, false);
            label.gameObject.SetActive(false);
            var up = handle.AddComponent<UpAndDown>();
            Engine.Frames(1);
            Input.mousePosition += new Vector3(0, 20, 0);   // not yet on: nothing moves
            Engine.Frames(1);
            Assert.Equal(0f, box.transform.position.y);

            // From deal_move_on, upward mouse movement raises the box. After 23.5 pixels the label
            // must read "2.3米".
            up.deal_move_on();
            Input.mousePosition += new Vector3(0, 23.5f, 0);
            Engine.Frames(1);
            Assert.Equal("2.3米", label.text);
            Input.mousePosition += new Vector3(0, 400, 0);
            Engine.Frames(2);
            // After 400 more pixels over two frames, the box must stand at 28.75 with the label
            // "28.7米".
            Assert.Equal(28.75f, box.transform.position.y, 3);
            Assert.Equal("28.7米", label.text);
            // After deal_move_off, mouse movement no longer changes the height.
            up.deal_move_off();
            Input.mousePosition -= new Vector3(0, 100, 0);
            Engine.Frames(1);
            Assert.Equal(28.75f, box.transform.position.y, 3);
        }
    }

    [Fact]
    public void Hint_copy_pulses_see_through_and_goes()   // (no caller)
    {
        using (Editor())
        {
            var box = Insert(x: -1.5f);
            box.AddComponent<MeshCollider>();
            var hint = Insert("Sphere", "qiu", 1.5f).AddComponent<WuPinTiShi>();
            hint.Speed = 9;
            // anxia is called twice on the same box but must leave exactly one child tagged
            // "copyTarget".
            hint.anxia(box);
            hint.anxia(box);
            Engine.Frames(1);
            var copies = box.transform.Cast<Transform>().Where(t => t.CompareTag("copyTarget")).ToList();
            var copy = Assert.Single(copies).gameObject;
            // The copy does not carry the box's MeshCollider, and its renderer shares the hint's
            // material.
            Assert.Null(copy.GetComponent<MeshCollider>());
            Assert.Same(hint.GetComponent<MeshRenderer>().material, copy.GetComponent<MeshRenderer>().sharedMaterial);
            // The hint's alpha is sampled over 30 frames. The minimum must fall between 0.05 and
            // 0.15, and a later sample must exceed 0.9.
            var alpha = Enumerable.Range(0, 30).Select(i => { Engine.Frames(1); return hint.GetComponent<MeshRenderer>().material.color.a; }).ToList();
            Assert.True(alpha.Min() < 0.15f && alpha.Min() > 0.05f && alpha.Skip(alpha.IndexOf(alpha.Min())).Max() > 0.9f, string.Join(" ", alpha));
            // qilai removes the copy within one frame, so it tests as destroyed.
            hint.qilai();
            Engine.Frames(1);
            Assert.False(copy);
        }
    }
}
