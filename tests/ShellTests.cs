/*
 * Runs the editor shell end to end inside a simulated engine. Each fact builds a fresh World with
 * copied data and a local server, then opens a project through Open the same way the launcher
 * does. It then drives the scene UI with UserInput clicks, keys and typing, and with raw Input
 * presses and axes, stepping Engine frames between actions. Assertions read UI objects back by
 * path, along with static flags on editor classes and the requests the local server recorded.
 * Accounts and data-file edits are set up before Open so the loading scene sees them, and a second
 * Open in the same World stands for a new run of the program.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The editor shell (scene UI): opened as the launcher opens a project, then driven by clicks and keys.
public class ShellTests
{
    // Boot (Login), optionally sign in, then what the launcher does to open a new project: its statics
    // (EditProjectUI.SetUrl, create_file), the project folder, and Loading.SetScene.
    static void Open(World w, string user = null, bool mr = true, string name = "demo")
    {
        World.FreshStatics();   // a new run of the program: nobody signed in yet
        // With a null user the program boots without signing in. With a name it signs that account
        // in, so the World must already hold it through AddAccount.
        World.Launch(user);
        // The project folder sits under the World's temp directory. The project name is also the
        // file stem of the scene xml and the kind txt.
        string folder = Path.Combine(w.Temp, "projects", name);
        // These are the asset subfolders a new project gets on disk.
        foreach (string d in new[] { "Texture", "Source", "ABModel", "Model", "Particle", "Avi", "Data" })
            Directory.CreateDirectory(Path.Combine(folder, d));
        // The root element is empty, so the scene opens with no saved objects and later saves
        // rewrite this file.
        File.WriteAllText(Path.Combine(folder, name + ".xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>");
        // The txt records the project kind: AR when mr is set, VR otherwise.
        File.WriteAllText(Path.Combine(folder, name + ".txt"), mr ? "AR" : "VR");
        // is_ar stays true for both kinds. Only is_mr and type follow the mr argument.
        EditProjectUI.is_ar = true;
        EditProjectUI.is_mr = mr;
        EditProjectUI.type = mr ? "AR" : "VR";
        // btn_path is the folder passed through StartScript.WindowsToIOS plus a trailing
        // backslash. The scene path appends name.xml to it and is handed to xml_to_scene_op so
        // that exact file is loaded.
        EditProjectUI.btn_path = StartScript.WindowsToIOS(folder) + "\\";
        EditProjectUI.btn_pathorname = EditProjectUI.btn_path + name + ".xml";
        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
        // A Loading object carries the scene switch, as it does in the launcher. SetScene takes
        // the folder path and the AR flag.
        var loading = (GameObject)Object.Instantiate(AssetBundleManager.loadingObj);
        loading.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
        // Waits up to 100 frames for the UI scene, its SceneUI instance and at least one toolbar
        // entry in createList. On timeout the engine's debug log becomes the failure message.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI" && SceneUI.Instance != null && SceneUI.Instance.createList.Count > 0, 100),
            string.Join("\n", Debug.Lines));
        // Two extra frames pass before the pointer is placed and input begins.
        Engine.Frames(2);
        // The pointer starts over the 3D view, because several shortcuts ignore keys while it is
        // over a panel.
        MouseToView();
    }

    // The pointer leaves the panels for the 3D view.
    static void MouseToView() { Input.mousePosition = new Vector3(960, 500, 0); }

    /// <summary>
    /// These are path prefixes. Bar is the title toolbar grid, Bar3 is the second toolbar grid
    /// holding help and feedback, Yj is the feedback panel, and Title is the title bar.
    /// </summary>
    const string Bar = "Canvas/SceneUI/TitleImage/Mask/Grid/", Bar3 = "Canvas/SceneUI/ToolbarImage/Mask2/Grid/", Yj = "Canvas/yijianUI/", Title = "Canvas/SceneUI/TitleImage/";
    /// <summary>
    /// Several facts assert Null on this result, so they rely on it returning null for objects that
    /// are gone.
    /// </summary>
    static GameObject Find(string path) { return UserInput.Resolve(path); }
    static Button Tool(string name) { return Find(Bar + name).GetComponent<Button>(); }

    static Button Button(string path) { return Find(path).GetComponent<Button>(); }
    /// <summary>
    /// One frame after the click lets handlers run and any panel they create appear before the next
    /// assert.
    /// </summary>
    static void Click(string path) { UserInput.Click(Find(path)); Engine.Frames(1); }
    /// <summary>
    /// This is the transform of the 3D view camera, read for its position and angles.
    /// </summary>
    static Transform Fc { get { return lightCamera.fc.transform; } }

    // Holds the pointer down on a UI object for some frames (as the input module sends it), then lets go.
    static void Hold(GameObject go, int frames)
    {
        // Hover comes first so the press is routed to this object. Exit at the end keeps it from
        // staying hovered for the next input.
        UserInput.Hover(go);
        UserInput.Down(KeyCode.Mouse0);
        // The frame count sets how long a continuous button acts. For example, 10 frames on
        // RightButton moves the view 1.5 units.
        Engine.Frames(frames);
        UserInput.Up(KeyCode.Mouse0);
        UserInput.Exit(go);
    }

    /// <summary>
    /// A fresh open creates every listed panel. The quit dialog exists but is hidden by zero scale
    /// rather than deactivated.
    /// </summary>
    [Fact]
    public void Opening_a_project_loads_the_panels_and_the_AR_help_on_the_first_start_only()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            foreach (string panel in new[] { "AssistUI", "SceneUI", "AttributeUI", "DeleteHintUI", "QuitHintUI", "InspectorUI", "SelectSpritetUI", "ColorWindow", "ARUI", "ARHelpUI" })
                Assert.NotNull(Find("Canvas/" + panel));
            Assert.Equal(Vector3.zero, Find("Canvas/QuitHintUI").transform.localScale);
            Assert.NotNull(GameObject.Find("transform"));
            Assert.True(Find("diban").activeSelf && Find("Canvas/Scene").activeSelf);
            Assert.True(Find("ParentObj").GetComponent<Hitinfo>().enabled);
            // xml_to_scene_op ran once, for loading the project file.
            Assert.Equal(1, cyderel.xml_to_scene_op.cancall);

            // The second open stands for a later start. The AR help no longer appears even though
            // Open resets the statics first.
            Open(w);
            Assert.NotNull(Find("Canvas/SceneUI"));
            Assert.Null(Find("Canvas/ARHelpUI"));
        }
    }

    /// <summary>
    /// The title shows the project kind and name, clicking it opens the folder, and the sign-in
    /// button reflects who is signed in.
    /// </summary>
    [Fact]
    public void Title_bar_names_the_project_opens_its_folder_and_signs_in()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            // This pins the exact AR title text. The VR form at the later assert has no colon, and
            // both strings are pinned as written.
            Assert.Equal("AR工程: demo", Find(Title + "Text/text").GetComponent<Text>().text);
            Click(Title + "Text");
            Assert.Equal(EditProjectUI.btn_path, Application.OpenedUrls.Last());
            // With nobody signed in the button shows the sign-in label. Clicking it runs SignIn_op
            // once.
            Assert.Equal("登录", Find(Title + "LogoutButton/Text").GetComponent<Text>().text);
            Click(Title + "LogoutButton");
            Assert.Equal(1, cyderel.SignIn_op.cancall);

            w.AddAccount("ann", "pw");
            Open(w, "ann", mr: false);
            Assert.Equal("VR工程 demo", Find(Title + "Text/text").GetComponent<Text>().text);
            Assert.Equal("ann", Find(Title + "LogoutButton/Text").GetComponent<Text>().text);
            // Once signed in, the button shows the account name and cannot be clicked.
            Assert.False(Button(Title + "LogoutButton").interactable);
        }
    }

    /// <summary>
    /// The announcement is fetched from the server, fades in, links out when clicked, hides after
    /// its time, and is fetched again on failure.
    /// </summary>
    [Fact]
    public void Announcements_fade_in_open_their_link_and_are_fetched_again()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            var text = Find("Canvas/SceneUI/ToolbarImage/Mask/Announcement/AnnouncementText");
            // The fetched text may take up to 20 frames to become active.
            Assert.True(Engine.RunUntil(() => text.activeSelf, 20));
            Assert.Equal("欢迎使用 AR/VR 编辑器", text.GetComponent<Text>().text);
            // The fetch is a POST with its interface id in the query string.
            var call = w.Server.Requests.First(r => r.Path.EndsWith("/api/announcement"));
            Assert.Equal("POST", call.Method);
            Assert.Equal("130000", call.QueryValue("interfaceId"));
            // By 25 frames later the alpha reaches full, so the fade-in completes within that
            // span.
            Engine.Frames(25);
            Assert.Equal(1f, text.GetComponent<Text>().color.a, 2);
            Click("Canvas/SceneUI/ToolbarImage/Mask/Announcement/AnnouncementText");
            Assert.Equal("http://portal.example/web/notice", Application.OpenedUrls.Last());
            // The text is still showing 100 frames later, and it must hide within the next 1200.
            Engine.Frames(100);
            Assert.True(text.activeSelf);   // shown for its minute
            Assert.True(Engine.RunUntil(() => !text.activeSelf, 1200));

            // The server fails: nothing is shown, and it is asked again a second later.
            w.Server.Map("POST", "/api/announcement", r => Server.Reply.Text(500, "down"));
            // Counts the requests made so far. After 90 frames with every reply a 500, at least
            // two more must have been made, and no text appears.
            int asked = w.Server.Requests.Count(r => r.Path.EndsWith("/api/announcement"));
            Engine.Frames(90);
            Assert.True(w.Server.Requests.Count(r => r.Path.EndsWith("/api/announcement")) >= asked + 2);
            Assert.False(text.activeSelf);
        }
    }

    /// <summary>
    /// PartingImage(Clone) entries are the group separators. Only active children are listed, so
    /// hidden toolbar entries are left out.
    /// </summary>
    [Fact]
    public void Toolbar_builds_a_button_per_item_with_tooltips_and_sub_menus()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            Transform grid = Find(Bar + "Hint_op").transform.parent;
            var names = grid.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
            Assert.Equal(new[] { "backprj_op", "scene_to_xml_op", "ARExport_op", "PartingImage(Clone)", "Move_op", "Rotation_op", "Scale_op",
                "PartingImage(Clone)", "Light_op", "Insert_op", "TEXT_bianji_op", "Sound_op", "video_op", "Texture_op", "PartingImage(Clone)", "Hint_op" }, names);

            var tip = Find("Canvas/SceneUI/ToolbarImage/TitleImage/Text").GetComponent<Text>();
            UserInput.Hover(Find(Bar + "Insert_op"));
            // The tooltip has a delay: it is still empty after 15 frames of hover and shows the
            // item title by frame 25.
            Engine.Frames(15);
            Assert.Equal("", tip.text);
            Engine.Frames(10);
            Assert.Equal("插入", tip.text);
            Assert.True(tip.gameObject.activeInHierarchy);

            var menu = Find(Bar + "Insert_op/Image");
            // Clicking Insert_op toggles its Image sub menu, which lists five active entries. A
            // second click closes the menu.
            Click(Bar + "Insert_op");
            Assert.True(menu.activeSelf);
            Assert.Equal(new[] { "Cube", "Sphere", "Cylinder", "Plane", "Text" },
                menu.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray());
            Click(Bar + "Insert_op");
            Assert.False(menu.activeSelf);
        }
    }

    /// <summary>
    /// Toolbar buttons the account has no right for, and buttons whose item has no command, are
    /// disabled.
    /// </summary>
    [Fact]
    public void Toolbar_buttons_behind_permission_and_without_a_command_stay_disabled()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            string config = Path.Combine(w.Data, "StreamingAssets", "Table", "Create.config");
            // An item with an empty Iconpath is inserted before the closing ui1 tag, so the
            // toolbar builds an entry that has no command.
            File.WriteAllText(config, File.ReadAllText(config).Replace("</ui1>",
                "<item><lid>12</lid><Iconname>Blank</Iconname><Icontitle>空</Icontitle><Iconpath></Iconpath><Icontype>预览</Icontype></item></ui1>"));
            // This account holds only the light and preview rights.
            w.AddAccount("bob", "pw", "user", null, "工具栏/灯光", "工具栏/预览");
            Open(w, "bob");
            string[] gated = { "backprj_op", "scene_to_xml_op", "ARExport_op", "Move_op", "Rotation_op", "Scale_op", "TEXT_bianji_op" };
            // Buttons whose right is missing are disabled. Light_op, Hint_op and Insert_op stay
            // enabled for this account.
            Assert.All(gated, n => Assert.False(Tool(n).interactable));
            Assert.True(Tool("Light_op").interactable && Tool("Hint_op").interactable && Tool("Insert_op").interactable);
            Transform grid = Find(Bar + "Hint_op").transform.parent;
            // The inserted item is the last grid child and is built with an empty name. It stays
            // disabled even though its type is the preview right the account holds.
            Transform blank = grid.GetChild(grid.childCount - 1);
            Assert.Equal("", blank.name);
            Assert.False(blank.GetComponent<Button>().interactable);

            // Opened without signing in, even Light_op and Hint_op are disabled.
            Open(w);
            Assert.All(gated.Concat(new[] { "Light_op", "Hint_op" }), n => Assert.False(Tool(n).interactable));
        }
    }

    /// <summary>
    /// The current tool is marked by its disabled button, the matching gizmo is shown, and VR
    /// projects get a different publish button.
    /// </summary>
    [Fact]
    public void One_tool_button_is_active_at_a_time_and_VR_publishes_with_export_vr()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("cy", "pw", "user", null, "工具栏/移动", "工具栏/旋转", "工具栏/缩放");
            Open(w, "cy");
            // Move is the tool selected on open.
            Assert.True(Hitinfo.is_move);
            Click(Bar + "Rotation_op");
            // After switching, the selected tool's button is the disabled one and the others stay
            // clickable. Only the rotation gizmo remains under transform.
            Assert.False(Tool("Rotation_op").interactable);
            Assert.True(Tool("Move_op").interactable && Tool("Scale_op").interactable);
            Assert.True(Hitinfo.is_rotation && !Hitinfo.is_move);
            Assert.True(GameObject.Find("transform/rotation") != null && GameObject.Find("transform/position") == null);

            // A VR project builds export_vr_op in place of ARExport_op.
            Open(w, mr: false);
            Assert.NotNull(Find(Bar + "export_vr_op"));
            Assert.Null(Find(Bar + "ARExport_op"));
        }
    }

    [Fact]
    public void Keys_W_E_R_pick_the_tool_but_not_over_a_panel()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            // Each key must leave exactly one non-interactable button in butList: the tool it
            // picked. The order E, R, W ends back on move.
            foreach (var k in new[] { (KeyCode.E, "Rotation_op"), (KeyCode.R, "Scale_op"), (KeyCode.W, "Move_op") })
            {
                UserInput.Key(k.Item1);
                Assert.Equal(new[] { k.Item2 }, SceneUI.Instance.butList.Where(b => !b.GetComponent<Button>().interactable).Select(b => b.name));
            }
            Assert.True(Hitinfo.is_move);
            // With the pointer over the zoom slider, E is ignored. Move stays selected and the
            // rotation button stays clickable.
            UserInput.Hover(Find("Canvas/AssistUI/AddGrid/ZoomSlider"));
            UserInput.Key(KeyCode.E);
            Assert.True(Hitinfo.is_move && !Hitinfo.is_rotation);
            Assert.True(Tool("Rotation_op").interactable);
        }
    }

    [Fact]
    public void Ctrl_N_opens_the_way_back_to_the_launcher_and_Ctrl_B_publishing()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            UserInput.Key(KeyCode.N, KeyCode.LeftControl);
            Engine.Frames(1);
            // Ctrl+N shows BackprjUI by setting its scale to one, while every toolbar button stays
            // clickable.
            Assert.Equal(Vector3.one, Find("Canvas/BackprjUI").transform.localScale);
            Assert.All(SceneUI.Instance.butList, b => Assert.True(b.GetComponent<Button>().interactable));
            // ARExportUI does not exist until Ctrl+B creates it.
            Assert.Null(Find("Canvas/ARExportUI"));
            UserInput.Key(KeyCode.B, KeyCode.LeftControl);
            Assert.NotNull(Find("Canvas/ARExportUI"));
        }
    }

    [Fact]
    public void F4_goes_full_screen_then_to_a_window_and_back_to_the_desktops_size()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            // With is_windows cleared, F4 cycles through three screen states.
            lightCamera.is_windows = false;
            // The finally block restores windowed 1920 by 1080 even if an assert fails, so later
            // facts start from the same screen.
            try
            {
                UserInput.Key(KeyCode.F4);
                // The first press goes full screen at 1920 wide.
                Assert.True(Screen.fullScreen);
                Assert.Equal(1920, Screen.width);
                UserInput.Key(KeyCode.F4);
                // The second press opens a window sized from the primary display's height: 0.8 of
                // it high and 1.92 times that wide. A 1080-pixel display gives 864 by 1658 after
                // truncation.
                int h = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                Assert.False(Screen.fullScreen);
                Assert.Equal((int)(h * 0.8f), Screen.height);
                Assert.Equal((int)(h * 1.92f * 0.8f), Screen.width);
                // The third press returns to 1920 by 1080 full screen.
                UserInput.Key(KeyCode.F4);
                Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
            }
            finally { Screen.SetResolution(1920, 1080, false); }
        }
    }

    [Fact]
    public void Space_puts_the_camera_back_but_not_over_a_panel()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            var fc = lightCamera.fc.GetComponent<forwardCamera>();
            // Ten frames of RightArrow pan the camera target more than one unit along x.
            Input.Press(KeyCode.RightArrow);
            Engine.Frames(10);
            Input.Release(KeyCode.RightArrow);
            Assert.True(fc.target.position.x > 1f);
            UserInput.Hover(Find("Canvas/AssistUI/AddGrid/ZoomSlider"));
            // Over the slider, Space leaves the target where it is.
            UserInput.Key(KeyCode.Space);
            Assert.True(fc.target.position.x > 1f);
            UserInput.Exit(Find("Canvas/AssistUI/AddGrid/ZoomSlider"));
            MouseToView();
            UserInput.Key(KeyCode.Space);
            // The reset puts the target at the origin with distance 6.77 and the camera at y 2.532
            // and z -6.279. These give sqrt(2.532² + 6.279²) ≈ 6.77, so the camera sits exactly at
            // the reset distance.
            Assert.Equal(Vector3.zero, fc.target.position);
            Assert.Equal(6.77f, fc.distance);
            Assert.Equal(2.532f, Fc.position.y, 2);
            Assert.Equal(-6.279f, Fc.position.z, 2);

            Click("Canvas/Scene/BackImage2/2DButton");
            // In 2D, Space recentres the top camera on x and z but keeps its height, so (4, 20, 4)
            // becomes (0, 20, 0).
            lightCamera.tc.transform.position = new Vector3(4, 20, 4);
            MouseToView();
            UserInput.Key(KeyCode.Space);
            Assert.Equal(new Vector3(0, 20, 0), lightCamera.tc.transform.position);
        }
    }

    /// <summary>
    /// The button for the current view is the disabled one. The 2D and 3D buttons swap which camera
    /// object is active and flip IsTopCamera.
    /// </summary>
    [Fact]
    public void The_2D_and_3D_buttons_switch_cameras()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            Assert.True(lightCamera.fc.activeSelf && !lightCamera.tc.activeSelf && !lightCamera.IsTopCamera);
            Assert.False(Button("Canvas/Scene/BackImage2/3DButton").interactable);
            Click("Canvas/Scene/BackImage2/2DButton");
            Assert.True(lightCamera.tc.activeSelf && !lightCamera.fc.activeSelf && lightCamera.IsTopCamera);
            Assert.False(Button("Canvas/Scene/BackImage2/2DButton").interactable);
            Assert.True(Button("Canvas/Scene/BackImage2/3DButton").interactable);
            Click("Canvas/Scene/BackImage2/3DButton");
            Assert.True(lightCamera.fc.activeSelf && !lightCamera.tc.activeSelf && !lightCamera.IsTopCamera);
            Assert.True(Button("Canvas/Scene/BackImage2/2DButton").interactable);
        }
    }

    [Fact]
    public void Zoom_slider_and_plus_minus_set_the_active_cameras_zoom_within_range()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            var slider = Find("Canvas/AssistUI/AddGrid/ZoomSlider").GetComponent<Slider>();
            var fc = lightCamera.fc.GetComponent<forwardCamera>();
            // A slider value of 0.5 gives a distance of 15.5, and the camera is actually placed
            // that far from its target.
            UserInput.Type(slider.gameObject, "0.5");
            Engine.Frames(1);
            Assert.Equal(15.5f, fc.distance, 3);
            Assert.Equal(15.5f, Vector3.Distance(Fc.position, fc.target.position), 2);
            // AddButton lowers the slider by 0.05 and SubtractButton raises it back by the same
            // step.
            Click("Canvas/AssistUI/AddGrid/AddButton");
            Assert.Equal(0.45f, slider.value, 3);
            Click("Canvas/AssistUI/AddGrid/SubtractButton");
            Assert.Equal(0.5f, slider.value, 3);

            Click("Canvas/Scene/BackImage2/2DButton");
            // At 0 in 2D, AddButton cannot go lower. The slider stays at 0 and the top camera's
            // orthographic size is 1.
            UserInput.Type(slider.gameObject, "0");
            Click("Canvas/AssistUI/AddGrid/AddButton");
            Assert.Equal(0f, slider.value);
            Assert.Equal(1f, lightCamera.tc.GetComponent<Camera>().orthographicSize);
        }
    }

    [Fact]
    public void Forward_camera_moves_turns_orbits_and_zooms()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            var fc = lightCamera.fc.GetComponent<forwardCamera>();
            // Holding RightButton for 10 frames moves target and camera together by 1.5 along x.
            // Holding AnticlockwiseButton for 10 frames turns the yaw to 30 degrees.
            Hold(Find("Canvas/AssistUI/InputKeyGrid/RightButton"), 10);
            Assert.Equal(1.5f, fc.target.position.x, 2);
            Assert.Equal(1.5f, Fc.position.x, 2);
            Hold(Find("Canvas/AssistUI/InputKeyGrid/AnticlockwiseButton"), 10);
            Assert.Equal(30f, Fc.eulerAngles.y, 1);
            // Four frames of UpArrow raise the target above 0.5.
            Input.Press(KeyCode.UpArrow);
            Engine.Frames(4);
            Input.Release(KeyCode.UpArrow);
            Assert.True(fc.target.position.y > 0.5f);

            float yaw = Fc.eulerAngles.y;
            MouseToView();
            // One frame of Mouse X 2 during a left drag orbits the camera by 10 degrees.
            Drag(2f);
            Assert.Equal(yaw + 10f, Fc.eulerAngles.y, 1);
            // A scroll of 0.2 leaves the distance at 5.77, and the camera is placed that far from
            // the target.
            Input.SetAxis("Mouse ScrollWheel", 0.2f);
            Engine.Frames(1);
            Assert.Equal(5.77f, fc.distance, 3);
            Assert.Equal(5.77f, Vector3.Distance(Fc.position, fc.target.position), 2);

            // No orbit while the gizmo or an asset is being dragged.
            forwardCamera.fc_test = true;
            Drag(2f);
            Assert.Equal(yaw + 10f, Fc.eulerAngles.y, 1);
            forwardCamera.fc_test = false;
            // With fc_test cleared but dianji false, neither the drag nor the scroll changes the
            // camera.
            forwardCamera.dianji = false;
            Drag(2f);
            Input.SetAxis("Mouse ScrollWheel", 0.2f);
            Engine.Frames(1);
            Assert.Equal(yaw + 10f, Fc.eulerAngles.y, 1);
            Assert.Equal(5.77f, fc.distance, 3);
        }
    }

    // A left drag in the 3D view: button down, the mouse moves sideways for a frame, button up.
    static void Drag(float mouseX)
    {
        Input.Press(KeyCode.Mouse0);
        Input.SetAxis("Mouse X", mouseX);
        Engine.Frames(1);
        Input.Release(KeyCode.Mouse0);
        Engine.Frames(1);
    }

    [Fact]
    public void The_3D_view_fits_between_the_side_panels()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            // The left panel is 328 pixels wide and the right panel is 1.95 + 270.95 = 272.9
            // pixels, on a 1920-wide screen.
            float left = 328f, right = 1.95f + 270.95f;
            // Expected x is 328/1920 ≈ 0.1708 and width is 1 - 600.9/1920 ≈ 0.6870. A height of
            // 0.97 leaves a strip at the top.
            var expected = new[] { left / 1920f, 0, 1 - (left + right) / 1920f, 0.97f };
            AssertRect(expected, lightCamera.fc.GetComponent<Camera>().rect);
            AssertRect(expected, lightCamera.tc.GetComponent<Camera>().rect);
            // The gizmo camera under ForwardCamera gets the same rect as both view cameras.
            AssertRect(expected, Find("ForwardCamera/Camera_transform").GetComponent<Camera>().rect);
            // With InspectorUI hidden, the view starts at x 0 and widens to 1 - 272.9/1920 ≈
            // 0.8579.
            Find("Canvas/InspectorUI").SetActive(false);
            Engine.Frames(1);
            AssertRect(new[] { 0, 0, 1 - right / 1920f, 0.97f }, lightCamera.fc.GetComponent<Camera>().rect);
        }
    }

    static void AssertRect(float[] xywh, Rect r)
    {
        // Compares x, y, width and height pairwise to four decimal places.
        Assert.All(new[] { r.x, r.y, r.width, r.height }.Zip(xywh, (a, b) => a - b), d => Assert.Equal(0, d, 4));
    }

    [Fact]
    public void Help_opens_from_the_toolbar_closes_with_either_button_and_links_the_forum()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            // Each of the two close buttons removes HelpUI entirely, and the toolbar can open it
            // again afterwards.
            foreach (string close in new[] { "CloseButton1", "CloseButton2" })
            {
                Click(Bar3 + "Help_op");
                Assert.NotNull(Find("Canvas/HelpUI"));
                Click("Canvas/HelpUI/" + close);
                Engine.Frames(1);
                Assert.Null(Find("Canvas/HelpUI"));
            }
            Click(Bar3 + "Help_op");
            // The button named but opens the forum link.
            Click("Canvas/HelpUI/but");
            Assert.Equal("http://forum.example/forum.php?mod=forumdisplay&fid=2", Application.OpenedUrls.Last());
        }
    }

    [Fact]
    public void Feedback_takes_a_token_and_sends_the_form()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("fay", "pw");
            Open(w, "fay");
            // A signed-in account opens the feedback panel, fills it in and sends it. The panel
            // closes once the send succeeds.
            Click(Bar3 + "yijian_op");
            UserInput.Type(Find(Yj + "yijian/lianxi_InputField"), "13800138000");
            UserInput.Type(Find(Yj + "yijian/neirong_InputField"), "很好用");
            Click(Yj + "yijian/SendButton");
            Assert.True(Engine.RunUntil(() => Find("Canvas/yijianUI") == null, 20));
            var post = w.Server.Requests.Single(r => r.Path.EndsWith("/api/feedback"));
            // The POST carries a token the server issued in its query, plus the form fields
            // contacts, content, type "1" and the signed-in userId.
            Assert.True(w.Server.IsValidToken(post.QueryValue("token")));
            Assert.Equal("13800138000", post.FormValue("contacts"));
            Assert.Equal("很好用", post.FormValue("content"));
            Assert.Equal("1", post.FormValue("type"));
            Assert.Equal(LoginAccountUI.userId, post.FormValue("userId"));
            // account.txt is written under the project files path. It is the file whose stored
            // token is replaced below.
            Assert.True(File.Exists(EditProjectUI.filePath + "account.txt"));
        }
    }

    [Fact]
    public void Feedback_refuses_a_bad_phone_drops_an_expired_token_and_asks_to_sign_in()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("fay", "pw");
            Open(w, "fay");
            Click(Bar3 + "yijian_op");
            // A five-digit contact is refused: the error text shows and the success text does not.
            UserInput.Type(Find(Yj + "yijian/lianxi_InputField"), "12345");
            Click(Yj + "yijian/SendButton");
            Assert.True(Find(Yj + "HintImage/ErrorText").activeInHierarchy);
            Assert.False(Find(Yj + "HintImage/TriumphText").activeSelf);

            string account = EditProjectUI.filePath + "account.txt";
            // Replaces account.txt with a token that has expireIn 60 and backdates the file by an
            // hour, so the stored token is past its lifetime.
            File.WriteAllText(account, "{\"response\":{\"message\":{\"code\":\"00000\"},\"content\":{\"token\":\"old\",\"expireIn\":60}}}");
            File.SetLastWriteTime(account, System.DateTime.Now.AddHours(-1));
            // This button dismisses the error hint so the form can be filled again.
            Click(Yj + "HintImage/Button");
            UserInput.Type(Find(Yj + "yijian/lianxi_InputField"), "13800138000");
            Click(Yj + "yijian/SendButton");
            Assert.True(Engine.RunUntil(() => Find("Canvas/yijianUI") == null, 20));   // sent with a new token
            Assert.True(w.Server.IsValidToken(w.Server.Requests.Single(r => r.Path.EndsWith("/api/feedback")).QueryValue("token")));

            // With nobody signed in, the feedback button starts sign-in instead of opening the
            // form.
            Open(w);
            Click(Bar3 + "yijian_op");
            Assert.Equal(1, cyderel.SignIn_op.cancall);
        }
    }

    // The project's scene file, dated back so that a save shows.
    static string SceneFile(World w)
    {
        // Backdating by an hour lets Saved tell a fresh write apart from the copy Open made.
        string xml = Path.Combine(w.Temp, "projects", "demo", "demo.xml");
        File.SetLastWriteTime(xml, System.DateTime.Now.AddHours(-1));
        return xml;
    }
    /// <summary>
    /// Counts as saved if written within the last minute, which only a new write can satisfy after
    /// SceneFile.
    /// </summary>
    static bool Saved(string xml) { return File.GetLastWriteTime(xml) > System.DateTime.Now.AddMinutes(-1); }

    [Fact]
    public void Ctrl_S_saves_and_Ctrl_P_saves_then_previews_without_the_permissions()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            string xml = SceneFile(w);
            // Opened unsigned, the save and move buttons are disabled, yet Ctrl+S still saves.
            Assert.False(Tool("scene_to_xml_op").interactable || Tool("Move_op").interactable);
            UserInput.Key(KeyCode.S, KeyCode.LeftControl);
            Assert.True(Engine.RunUntil(() => Saved(xml), 40));
            // After the save every toolbar button is clickable, and scene_to_xml_op's cancall
            // returns to 0 with no preview opened.
            Assert.All(SceneUI.Instance.butList, b => Assert.True(b.GetComponent<Button>().interactable));
            Assert.True(Engine.RunUntil(() => cyderel.scene_to_xml_op.cancall == 0, 60));
            Assert.Null(Find("Canvas/ARPlayUI"));

            xml = SceneFile(w);
            // Ctrl+P saves first, then opens ARPlayUI.
            UserInput.Key(KeyCode.P, KeyCode.LeftControl);
            Assert.True(Engine.RunUntil(() => Saved(xml), 40));
            Assert.True(Engine.RunUntil(() => Find("Canvas/ARPlayUI") != null, 60));
        }
    }

    [Fact]
    public void Closing_asks_to_save_then_saves_and_quits_or_quits_without_saving()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("quinn", "pw");
            Open(w, "quinn");
            var dialog = Find("Canvas/QuitHintUI").transform;
            // The close button shows QuitHintUI by setting its scale to one instead of quitting.
            // The dialog's own close button hides it again.
            Click(Title + "CloseButton");
            Assert.False(Engine.Quit);
            Assert.Equal(Vector3.one, dialog.localScale);
            Click("Canvas/QuitHintUI/CloseButton");
            Assert.Equal(Vector3.zero, dialog.localScale);

            string xml = SceneFile(w);
            Click(Title + "CloseButton");
            // Confirm saves and then quits on a later frame, not immediately. The authorize
            // request without a username carries the userId.
            Click("Canvas/QuitHintUI/ConfirmButton");
            Assert.False(Engine.Quit);
            Assert.True(Engine.RunUntil(() => Engine.Quit, 100));
            Assert.True(Saved(xml));
            Assert.Equal(LoginAccountUI.userId, w.Server.Requests.Single(r => r.Path.EndsWith("/api/authorize") && r.FormValue("username") == null).FormValue("userId"));

            // Resetting Quit stands for starting the program again.
            Engine.Quit = false;   // started again
            Open(w, "quinn");
            xml = SceneFile(w);
            Click(Title + "CloseButton");
            // Cancel quits without saving. There are now two authorize requests with this userId,
            // one for each close.
            Click("Canvas/QuitHintUI/CancelButton");
            Assert.True(Engine.RunUntil(() => Engine.Quit, 20));
            Assert.False(Saved(xml));
            Assert.Equal(2, w.Server.Requests.Count(r => r.Path.EndsWith("/api/authorize") && r.FormValue("userId") == LoginAccountUI.userId));
        }
        // With the GameTable version changed from 0 to -1, the close button quits within the same
        // click and shows no dialog.
        using (var w = new World(copyData: true))   // the edition without saving ("-1") quits at once
        {
            w.StartServer();
            string table = Path.Combine(w.Data, "StreamingAssets", "Table", "GameTable.txt");
            File.WriteAllText(table, File.ReadAllText(table).Replace("version   0", "version   -1"));
            Open(w);
            Click(Title + "CloseButton");
            Assert.True(Engine.Quit);
        }
    }


    [Fact]
    public void A_placed_light_turns_its_icon_to_the_active_camera_and_keeps_its_gizmos_fixed()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("lux", "pw", "user", null, "工具栏/灯光");
            Open(w, "lux");
            Click(Bar + "Light_op");
            // Choosing Point from the Light_op menu places a child named 灯光 under ParentObj. The
            // last such child is the new light.
            Click(Bar + "Light_op/Image/Point");
            Engine.Frames(2);
            Transform light = Find("ParentObj").transform.Cast<Transform>().Last(t => t.name == "灯光"), icon = light.Find("PointLight");
            // The PointLight icon has the forward camera's rotation to within 0.01 degree. After
            // switching to 2D it takes the top camera's rotation.
            Assert.True(Quaternion.Angle(Fc.rotation, icon.rotation) < 0.01f);
            // The Spot gizmo keeps a local yaw of 270 and the Point gizmo keeps zero, whichever
            // way the icon faces.
            Assert.Equal(270f, light.Find("Spot").localEulerAngles.y, 2);
            Assert.Equal(Vector3.zero, light.Find("Point").localEulerAngles);
            Click("Canvas/Scene/BackImage2/2DButton");
            Assert.True(Quaternion.Angle(lightCamera.tc.transform.rotation, icon.rotation) < 0.01f);
        }
    }

    [Fact]
    public void Progress_overlay_shows_steps_and_goes()   // (no caller)
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            // active adds ProgressBarUI_file as the last child of Canvas, so it draws above the
            // other panels.
            cyderel.ProgressBar_op.active();
            var bar = Find("Canvas/ProgressBarUI_file");
            var slider = Find("Canvas/ProgressBarUI_file/BackImage/BackSlider").GetComponent<Slider>();
            Assert.Equal(bar.transform.parent.childCount - 1, bar.transform.GetSiblingIndex());
            // SetSlider(30) shows 0.1 after three frames. A later, lower SetSlider(5) leaves it at
            // 0.1.
            ProgressBarUI_fileUI.Instance.SetSlider(30);
            Engine.Frames(3);
            Assert.Equal(0.1f, slider.value, 3);
            ProgressBarUI_fileUI.Instance.SetSlider(5);
            Engine.Frames(3);
            Assert.Equal(0.1f, slider.value, 3);

            // With SceneUI moved to the end, a second active call adds no second overlay and
            // brings the existing one back to last.
            Find("Canvas/SceneUI").transform.SetAsLastSibling();
            cyderel.ProgressBar_op.active();
            Assert.Single(Find("Canvas").transform.Cast<Transform>(), t => t.name == "ProgressBarUI_file");
            Assert.Equal(bar.transform.parent.childCount - 1, bar.transform.GetSiblingIndex());
            // inactive removes the overlay after one frame.
            cyderel.ProgressBar_op.inactive();
            Engine.Frames(1);
            Assert.Null(Find("Canvas/ProgressBarUI_file"));
        }
    }

    [Fact]
    public void Confirm_dialog_shows_the_preview_hint_and_takes_an_action()   // (no caller)
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            // GetName("HintUI") creates the dialog, which shows the AR preview text one frame
            // later.
            var hint = AssetBundleManager.Instance.GetName("HintUI");
            Engine.Frames(1);
            Assert.Equal("AR预览", Find("Canvas/HintUI/Text").GetComponent<Text>().text);
            bool confirmed = false;
            // OnClickConfirm registers the action that ConfirmButton runs. CancelButton then
            // deactivates the dialog.
            hint.GetComponent<HintUI>().OnClickConfirm(() => confirmed = true);
            Click("Canvas/HintUI/ConfirmButton");
            Assert.True(confirmed);
            Click("Canvas/HintUI/CancelButton");
            Assert.False(hint.activeSelf);
        }
    }

    [Fact]
    public void Mouse_look_input_switch_and_second_assist_panel()   // (no caller)
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            // A diyirencheng component on a new object turns to a yaw of 10 degrees after a
            // one-frame drag of Mouse X 2, with 30 frames allowed to settle.
            var look = new GameObject("look").AddComponent<diyirencheng>();
            Engine.Frames(1);
            Input.Press(KeyCode.Mouse0);
            Input.SetAxis("Mouse X", 2f);
            Engine.Frames(1);
            Input.Release(KeyCode.Mouse0);
            Engine.Frames(30);
            Assert.Equal(10f, look.transform.eulerAngles.y, 0);

            // GetInputField(false) disables the forwardCamera component on the 3D camera.
            SceenUIl.Instance.GetInputField(false);
            Assert.False(lightCamera.fc.GetComponent<forwardCamera>().enabled);
            // Assets_op.active adds a second AssistUI, and Canvas's first child is an AssistUI.
            cyderel.Assets_op.active();
            Assert.Equal(2, Find("Canvas").transform.Cast<Transform>().Count(t => t.name == "AssistUI"));
            Assert.Equal("AssistUI", Find("Canvas").transform.GetChild(0).name);
        }
    }
}
