/*
 * Drives the editor through simulated input in xUnit tests. Each test builds a World with a server
 * and an account holding the permissions it needs, signs in, and opens or creates a project
 * folder. It then clicks, types and presses through the AR page designer, its panels, the preview
 * and the publish flow. Assertions cover scene objects, UICreate.xml on disk and the requests the
 * server received. The static helpers share Folder, which Open sets, so Xml, Node, Entry and Save
 * always read the project opened last; waits use Engine.RunUntil with a frame budget and pass the
 * captured log as the failure message.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Media = RenderHeads.Media.AVProVideo.MediaPlayer;

// The AR page designer (ARUI, its panels, UICreate.xml, the marker), the AR preview and AR publishing (scene UI).
public class ARTests
{
    /// <summary>
    /// Path prefixes used throughout: Bar is the toolbar grid, H the hierarchy panel, P the
    /// attribute panel grid, Page the page panel inside it, AR the page designer, Eye the camera
    /// button on the template's tree row, and T the content page's panel. Tex is a picture path
    /// relative to the project, Tree is the permission the template row needs, and Root is the
    /// empty scene document written into new projects.
    /// </summary>
    const string Bar = "Canvas/SceneUI/TitleImage/Mask/Grid/", H = "Canvas/InspectorUI/Grid/HierarchyUI/", P = "Canvas/AttributeUI/Mask/Grid/",
        Page = P + "ARCompileUI/ARCompileUI", AR = "Canvas/ARUI/", Eye = H + "SceneContent/Mask/ParentGrid/AR模板/ExamineButton",
        T = P + "TextAndTextureUI/TextAndTextureUI/", Tex = @"Texture\光环4.jpg", Tree = "场景树/AR模板", Root = "<?xml version=\"1.0\"?><root></root>";
    /// <summary>
    /// Folder of the most recently opened project, assigned in Open. Because it is static, a reopen
    /// inside a test points every file helper at that project's folder.
    /// </summary>
    static string Folder;
    /// <summary>
    /// Debug lines joined by newlines and passed as the message of waits and asserts, so a timeout
    /// reports what the program logged before it stalled.
    /// </summary>
    static string Log => string.Join("\n", Debug.Lines);
    /// <summary>
    /// Every helper that takes a path resolves it here, so a slash-joined path built by PathOf can
    /// be used wherever a literal path can.
    /// </summary>
    static GameObject Find(string path) => UserInput.Resolve(path);
    static T Get<T>(string path) where T : Component => Find(path).GetComponent<T>();
    /// <summary>
    /// Uses activeInHierarchy, so a panel counts as off when any ancestor is inactive; tests that
    /// only care about the object's own flag read activeSelf instead.
    /// </summary>
    static bool On(string path) => Find(path).activeInHierarchy;
    /// <summary>
    /// Advances one frame after the click so listeners and their follow-up work have run before the
    /// next assertion.
    /// </summary>
    static void Click(string path) { UserInput.Click(Find(path)); Engine.Frames(1); }
    static void Type(string path, string text) { UserInput.Type(Find(path), text); Engine.Frames(1); }
    // A press of the mouse on a page element: the input module selects it while ARHitinfo sees the button go down.
    static void Press(GameObject go) { Input.Press(KeyCode.Mouse0); UserInput.Click(go); Engine.Frames(1); Input.Release(KeyCode.Mouse0); Engine.Frames(1); }
    static void Press(string path) => Press(Find(path));
    /// <summary>
    /// Values are stored as child objects named "field:value". The first child whose name starts
    /// with the field and a colon supplies the rest of its name. For example, a child named
    /// "uuid:abc" makes Marker(go, "uuid") return "abc". With no such child, FirstOrDefault gives
    /// null and the ?. passes that null through.
    /// </summary>
    static string Marker(GameObject go, string field) => go.transform.Cast<Transform>().Select(t => t.name).FirstOrDefault(n => n.StartsWith(field + ":"))?.Substring(field.Length + 1);
    /// <summary>
    /// One value per requested field, in the order asked, with null where a field is absent, so a
    /// single Assert.Equal against an array checks several markers at once.
    /// </summary>
    static string[] Markers(GameObject go, params string[] fields) => fields.Select(f => Marker(go, f)).ToArray();
    /// <summary>
    /// Read from disk on every access, so it reflects the last write to UICreate.xml and not the
    /// editor's in-memory data; this is why Save must finish before entries are checked.
    /// </summary>
    static string Xml => File.ReadAllText(Path.Combine(Folder, "UICreate.xml"));
    /// <summary>
    /// First descendant element with the name; First throws when the file has none, which fails the
    /// test.
    /// </summary>
    static XElement Node(string name) => XDocument.Parse(Xml).Descendants(name).First();
    /// <summary>
    /// Returns the only obj element whose type attribute matches, or null when none does.
    /// SingleOrDefault throws on two matches, so each type checked here must appear at most once.
    /// Every obj element is expected to carry a type attribute.
    /// </summary>
    static XElement Entry(string type) => XDocument.Parse(Xml).Descendants("obj").SingleOrDefault(o => o.Attribute("type").Value == type);
    /// <summary>
    /// Text of each named child element in order; a missing child makes Element return null and the
    /// access throws.
    /// </summary>
    static string[] Values(XElement e, params string[] names) => names.Select(n => e.Element(n).Value).ToArray();
    /// <summary>
    /// Builds the full path from the root by recursion. A button under Canvas/ARUI/Grid, for
    /// example, yields "Canvas/ARUI/Grid/LinkButton1", a form that Find and Click accept.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    /// <summary>
    /// Searches the row buttons of every object listed in the hierarchy for the first one that
    /// still exists and has the given name, then clicks it through its full path. The `b
    /// &amp;&amp;` check relies on Unity's object truth test to skip destroyed buttons.
    /// </summary>
    static void ClickRow(string name) => Click(PathOf(HierarchyUI.Instance.onObjList.SelectMany(o => o.ButList).First(b => b && b.name == name).transform));
    static ARCompileUI Designer => ARCompileUI.Instance;
    /// <summary>
    /// Last child in sibling order, which the tests take to be the element added most recently to
    /// the page.
    /// </summary>
    static GameObject Newest(TextContainer page) => page.container.Cast<Transform>().Last().gameObject;
    /// <summary>
    /// Writes the text "media" into a file under the folder, creating any missing directories
    /// first; used as the file callback of Editor so that a picker has something to list.
    /// </summary>
    static void Put(string folder, string file) { Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file))); File.WriteAllText(Path.Combine(folder, file), "media"); }

    // Boot (the program's statics afresh, as in a new run) and sign in as ann: the launcher comes up.
    static void SignIn()
    {
        // Statics are reset before launching so that state from an earlier Open in the same test
        // does not carry into this run.
        World.FreshStatics();
        World.Launch("ann");
        // Waits up to 600 frames for the Loading object to exist and be inactive; the type pattern
        // keeps the condition false while Find returns no object.
        Assert.True(Engine.RunUntil(() => Find("Canvas/Loading") is GameObject g && !g.activeSelf, 600), Log);
    }

    // ann (with these permissions) in a new project "demo" (AR: mr), with files of the test's own put in first.
    static World Editor(System.Action<string> files, bool mr, params string[] permissions)
    {
        // Each test gets its own World with a copy of the data, and the using in the tests
        // disposes it at the end.
        var w = new World(copyData: true);
        w.StartServer();
        // Creates the test account with exactly the permissions passed in; features that check a
        // permission stay unavailable without it.
        w.AddAccount("ann", "pw", "user", null, permissions);
        // The project folder is created first and its full path handed to the callback, so any
        // files it writes exist before Open loads the project.
        files?.Invoke(Directory.CreateDirectory(Path.Combine(w.Temp, "demo")).FullName);
        Open(w, mr);
        return w;
    }
    /// <summary>
    /// Shorthand for an AR project without extra files.
    /// </summary>
    static World Editor(params string[] permissions) => Editor(null, true, permissions);

    // Opens the project as the launcher does; a new one, in the launcher's default folder (the data folder's parent), gets the template's folders and files.
    static void Open(World w, bool mr = true, string name = "demo")
    {
        // Signing in happens before the project fields are set, matching the launcher's order, and
        // it resets statics that Open then assigns.
        SignIn();
        // filePath and name are concatenated with no separator, so filePath is expected to end in
        // one.
        Folder = EditProjectUI.filePath + name;
        // The project's own xml decides whether the project exists. A reopen finds it and skips
        // creation, which is how the reopen tests keep their saved data.
        if (!File.Exists(Path.Combine(Folder, name + ".xml")))
        {
            foreach (string d in new[] { "Texture", "Source", "ABModel", "Model", "Particle", "Avi", "Data" }) Directory.CreateDirectory(Path.Combine(Folder, d));
            // Copies the Model prefabs into Model and the Image prefabs into Texture, passing "AR"
            // as SetCopy's third argument.
            foreach (var (from, to) in new[] { ("Model", "Model"), ("Image", "Texture") }) StartScript.SetCopy(Application.dataPath + "/LightPrefabs/" + from + "Prefabs", Folder + "/" + to, "AR");
            File.WriteAllText(Path.Combine(Folder, name + ".xml"), Root);
            // The .txt records the mode, "AR" when mr is true and "VR" otherwise.
            File.WriteAllText(Path.Combine(Folder, name + ".txt"), mr ? "AR" : "VR");
        }
        // is_ar stays true in both modes; only is_mr and type follow mr.
        EditProjectUI.is_ar = true;
        EditProjectUI.is_mr = mr;
        EditProjectUI.type = mr ? "AR" : "VR";
        EditProjectUI.btn_path = StartScript.WindowsToIOS(Folder) + "\\";
        // The editor's current file and the scene loader's path get the same value, so a save and
        // the next load both use the project's scene xml.
        EditProjectUI.btn_pathorname = cyderel.xml_to_scene_op.path = EditProjectUI.btn_path + name + ".xml";
        ((GameObject)Object.Instantiate(AssetBundleManager.loadingObj)).GetComponent<Loading>().SetScene(EditProjectUI.btn_path, true);
        // Loaded is the only wait after the load starts, so every caller of Open returns with the
        // scene ready.
        Loaded();
    }

    // The editor is up and the project's scene loaded: the marker (AR) or start point (VR) is in, the loader done.
    static void Loaded()
    {
        // Waits up to 100 frames for the UI scene to be active and SceneUI's createList to be
        // non-empty. While SceneUI.Instance is null, the ?. comparison is false.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI" && SceneUI.Instance?.createList.Count > 0, 100), Log);
        // Accepts either object, so the same wait serves AR projects, which get the marker, and VR
        // projects, which get the start point.
        Assert.True(Engine.RunUntil(() => (Find("ParentObj/识别图") ?? Find("ParentObj/初始点")) != null, 200), Log);
        // The scene loader's cancall returning to 0 is taken as the end of loading.
        Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 100), Log);
        // Puts the mouse at a fixed screen point so that code reading the mouse position sees a
        // defined value.
        Input.mousePosition = new Vector3(960, 500, 0);
    }

    // Ctrl+S, until the save is over.
    static void Save()
    {
        // Save waits on UICreate.xml only, plus the scene writer's counter.
        string file = Path.Combine(Folder, "UICreate.xml");
        // The file is backdated by an hour, so the wait below can only succeed once the save
        // rewrites it and its time moves within the last minute. Without this, a file written just
        // before Ctrl+S would pass at once.
        File.SetLastWriteTime(file, System.DateTime.Now.AddHours(-1));
        UserInput.Key(KeyCode.S, KeyCode.LeftControl);
        // Needs both a fresh write time and the scene-to-xml operation back at cancall 0, within
        // 100 frames.
        Assert.True(Engine.RunUntil(() => File.GetLastWriteTime(file) > System.DateTime.Now.AddMinutes(-1) && cyderel.scene_to_xml_op.cancall == 0, 100), Log);
    }

    // Shows the page (its tree row's camera button) and opens its panel, as a press on its background does.
    static void PagePanel() { Click(Eye); Press(AR + "BackImage"); }
    // Adds a button of a kind (its toggle on, the others off), or a content page, from the page panel.
    static GameObject AddButton(string kind)
    {
        // The press on the background opens the page panel first, so the toggles and the add
        // button below are reachable.
        Press(AR + "BackImage");
        // Types "True" for the requested kind and "False" for the other three, because
        // bool.ToString is used; with "Content" none would be on.
        foreach (string k in new[] { "Link", "Video", "Text", "Music" }) Type(Page + "/" + k + "Toggle", (k == kind).ToString());
        Click(Page + "/AddButtonButton");
        // The new button is taken as the last entry of the designer's attributeObjList.
        return Designer.attributeObjList.Last();
    }
    static GameObject AddContent()
    {
        Press(AR + "BackImage");
        Click(Page + "/AddTextAndTextureButton");
        // Content pages are direct children of ARUI named from "ContentImage"; the last one is
        // taken as the page just added.
        return Find("Canvas/ARUI").transform.Cast<Transform>().Last(t => t.name.StartsWith("ContentImage")).gameObject;
    }
    // Clicks the file picker's tile for the file `name` (null: the only one).
    static void Choose(string name = null) =>
        Click(PathOf(Find("Canvas/SelectSpritetUI/Mask/Grid").transform.Cast<Transform>().Single(t => t.gameObject.activeSelf && (name == null || t.name.EndsWith(name))).Find("Button")));

    /// <summary>
    /// Creates a project through the launcher's new-project dialog instead of Open, and checks the
    /// state of the page before it is shown.
    /// </summary>
    [Fact]
    public void The_launcher_opens_an_AR_project_with_its_page_hidden()
    {
        using var w = new World(copyData: true);
        w.StartServer();
        w.AddAccount("ann", "pw", "user", null, "引导界面/AR工程");
        SignIn();
        const string L = "Canvas/EditProjectUI/", NP = L + "NewProjectUI/";
        // These four steps use UserInput without the frame step, so they run in one go; Loaded
        // then waits for the editor.
        UserInput.Click(Find(L + "SelectProjectUI/ARButton"));
        UserInput.Click(Find(NP + "Image/Scroll View/Viewport/Content/VacancyButton"));
        UserInput.Type(Find(NP + "NameInputField"), "p1");
        UserInput.Click(Find(NP + "FoundButton"));
        Loaded();
        var page = Find("Canvas/ARUI");
        // The page exists but is hidden, keeps unit scale, and carries ARHitinfo.
        Assert.True(!page.activeSelf && page.transform.localScale == Vector3.one && page.GetComponent<ARHitinfo>() != null);
        Assert.Equal(new[] { "true", "ARUI", "false" }, Markers(page, "needsave", "name", "synchro"));
        // A 36-character id made of lowercase hex digits and dashes.
        Assert.Matches("^[0-9a-f-]{36}$", Marker(page, "uuid"));
        Assert.False(Get<Button>(Eye).interactable);   // without 场景树/AR模板
        // Activating the AR operation again after loading must not add a second ARUI under Canvas.
        cyderel.AR_op.active();
        Engine.Frames(1);
        Assert.Single(Find("Canvas").transform.Cast<Transform>(), t => t.name == "ARUI");
    }

    /// <summary>
    /// Checks the marker's model, scale and 16-pixel texture, the identify section of UICreate.xml,
    /// and both reopen paths.
    /// </summary>
    [Fact]
    public void Marker_and_sample_model_are_placed_saved_and_read_back()
    {
        using var w = Editor();
        var marker = Find("ParentObj/识别图");
        Assert.Equal(new[] { "Plane.obj", "识别图" }, Markers(marker, "model", "uuid"));
        Assert.Equal((0.2f * Vector3.one, 16), (marker.transform.localScale, marker.GetComponent<MeshRenderer>().materials[0].mainTexture.width));
        Assert.True(marker.GetComponent<IdentifyScript>() != null && Find("ParentObj/示例模型").transform.localScale == Vector3.one);   // unset (-0.01): as is
        // For each node, the type attribute is read first, then the x attribute, then the
        // element's text. Cameramode therefore gives its type "0", IdentifyObj_Scale gives its x
        // "1", and the path and name nodes give their text.
        Assert.Equal(new[] { "0", Tex, "光环4.jpg", @"Model\IdentifyCube\IdentifyCube.obj", "示例模型", "示例模型", "1" },
            new[] { "Cameramode", "IdentifyTexture_path", "IdentifyTexture_name", "IdentifyObj_path", "IdentifyObj_name", "IdentifyObj_uuid", "IdentifyObj_Scale" }
            .Select(n => (Node(n).Attribute("type") ?? Node(n).Attribute("x"))?.Value ?? Node(n).Value));

        // Saved and reopened: the marker comes back from the scene, its picture from UICreate.xml.
        UserInput.Key(KeyCode.S, KeyCode.LeftControl);
        // Waits until the scene file mentions the marker, meaning the scene writer has run, and
        // until the writer is idle.
        Assert.True(Engine.RunUntil(() => File.ReadAllText(EditProjectUI.btn_pathorname).Contains("识别图") && cyderel.scene_to_xml_op.cancall == 0, 100));
        // A reopen finds demo.xml and goes straight to loading; the marker must appear once, not
        // twice.
        Open(w);
        Assert.Single(Find("ParentObj").transform.Cast<Transform>(), t => t.name == "识别图");
        // The texture arrives some frames after the object, so the check polls for up to 20
        // frames; ?. keeps a missing texture false.
        Assert.True(Engine.RunUntil(() => Find("ParentObj/识别图").GetComponent<MeshRenderer>().materials[0].mainTexture?.width == 16, 20));
        Assert.EndsWith(@"demo\" + Tex, ARUI.Instance.identifyStr);

        // An empty scene with a saved sample model's scale: the model gets it.
        File.WriteAllText(EditProjectUI.btn_pathorname, Root);
        // A string replace changes only the opening tag of IdentifyObj_Scale from 1 to 2 on each
        // axis; the reopen then loads that scale into the empty scene.
        File.WriteAllText(Path.Combine(Folder, "UICreate.xml"), Xml.Replace("<IdentifyObj_Scale x=\"1\" y=\"1\" z=\"1\"", "<IdentifyObj_Scale x=\"2\" y=\"2\" z=\"2\""));
        Open(w);
        Assert.Equal(2 * Vector3.one, Find("ParentObj/示例模型").transform.localScale);
    }

    /// <summary>
    /// A VR-mode project: the start point replaces the marker, the page is scaled to zero, and
    /// UICreateXml's add, delete and reload paths are checked directly.
    /// </summary>
    [Fact]
    public void VR_gets_the_start_point_and_a_bare_UICreate()
    {
        // No files and no permissions, with mr false.
        using var w = Editor(null, false);
        var start = Find("ParentObj/初始点");
        Assert.Equal(new[] { "sxj01.obj", "识别图" }, Markers(start, "model", "uuid"));
        // Checked as a world position, not a local one.
        Assert.Equal(new Vector3(0, 1.2f, 0), start.transform.position);
        Assert.True(Find("ParentObj/示例模型") != null && Find("Canvas/ARUI").transform.localScale == Vector3.zero);

        // UICreate.xml stays the new project's skeleton: the identify section unset, one empty entry.
        Assert.Equal(("1", "", "-0.01f", ""), (Node("Cameramode").Attribute("type").Value, Node("IdentifyTexture_path").Value, Node("IdentifyObj_Pos").Attribute("x").Value, Node("obj").Attribute("Name").Value));
        // A fresh UICreateXml instance, separate from the editor's, drives the add, delete and
        // reload calls.
        var x = UICreateXml.CreateInstance();
        x.showXml();
        Assert.Equal((1, Vector3.zero, 0), (x._identifyData.Cameramode, x._identifyData.IdentifyObj_Pos, x.typeXmlDataList.Count));   // "-0.01f" does not parse
        x.UpdateXml("n1", new UICreateXml.xmlData { Name = "n1", Type = "link" }, false);   // fills the empty entry
        x.UpdateXml("n2", new UICreateXml.xmlData { Name = "n2", Type = "audio" }, false);
        // The file now holds the two entries in the order they were added.
        Assert.Equal(new[] { "n1", "n2" }, XDocument.Parse(Xml).Descendants("obj").Select(o => o.Attribute("Name").Value));
        x.deleteXml("n1");
        // The list is cleared before showXml, so afterwards it holds only what the file contains
        // after the delete.
        x.typeXmlDataList.Clear();
        x.showXml();
        Assert.Equal(("n2", "audio"), (x.typeXmlDataList.Single().Name, x.typeXmlDataList.Single().Type));
    }

    /// <summary>
    /// Shows the page from the template's tree row, then presses each fixed button and finally an
    /// empty area.
    /// </summary>
    [Fact]
    public void The_template_row_shows_the_page_whose_presses_open_panels()
    {
        // Tree is the permission that makes the template row's camera button usable.
        using var w = Editor(Tree);
        Click(Eye);
        Assert.True(Find("Canvas/ARUI").activeSelf && UIScene.Instance.arBackImage.activeSelf);
        Press(AR + "BackImage");
        var gizmo = GameObject.Find("transform");
        // The page panel opens while the transform gizmo is scaled to zero and has no target, so
        // the page is not moved as a 3D object.
        Assert.True(On(Page) && gizmo.transform.localScale == Vector3.zero && gizmo.GetComponent<PosControl>().target_obj == null);
        Assert.False(Get<Button>(H + "SceneContent/Mask/ParentGrid/AR模板").interactable);
        // The selection frame moves to the pressed element, here the background.
        Assert.Equal(Find(AR + "BackImage").transform.position, Find(AR + "GridlinesImage").transform.position);
        foreach (var b in new[] { "ReturnButton", "RestorationButton", "PhotographButton", "CameraButton" })
        {
            // A press on a fixed button closes the page panel and opens the button editor. The
            // type dropdown shows the button's own name, and the frame follows the button.
            Press(AR + b);
            var type = Get<Dropdown>(P + "ButtonEditorUI/ButtonEditorUI/TypeDropdown");
            Assert.Equal((false, b, Find(AR + b).transform.position), (On(Page), type.options[type.value].text, Find(AR + "GridlinesImage").transform.position));
        }
        Press("Canvas/Scene/ARBackImage");   // nothing selectable there: the frame leaves the screen
        Assert.Equal(new Vector3(1000, 1000, 0), Find(AR + "GridlinesImage").transform.localPosition);
        // A second click on the eye hides the page and the scene's background image again.
        Click(Eye);
        Assert.False(Find("Canvas/ARUI").activeSelf || UIScene.Instance.arBackImage.activeSelf);
    }

    /// <summary>
    /// Page panel test covering the four button kinds, the button cap, content pages with their web
    /// prompt, and the background settings.
    /// </summary>
    [Fact]
    public void The_page_panel_adds_buttons_and_pages_and_sets_the_background()
    {
        using var w = Editor(Tree);
        AttributeUI.Instance.SetARContainer(null);   // a page panel without a background: its slider does nothing
        Engine.Frames(1);
        Type(Page + "/VolumeSlider", "0.4");
        Assert.Equal("100%", Get<Text>(Page + "/VolumeText").text);

        PagePanel();
        // Each kind, its expected tree name and the panel that must open when the button is added.
        foreach (var (kind, name, panel) in new[] { ("Link", "链接1", "LinkUI"), ("Video", "视频1", "AnimatorUI"), ("Text", "文字1", "TextUI"), ("Music", "音频1", "AudioUI") })
        {
            var b = AddButton(kind);
            // Names follow kind plus a counter starting at 1; the marker holds the name shown in
            // the tree.
            Assert.Equal((kind + "Button1", name, true, true), (b.name, Marker(b, "name"), b.activeSelf, On(P + panel + "/" + panel)));
            Assert.Matches("^[0-9a-f-]{36}$", Marker(b, "uuid"));
            // Clicking the tree row by that name also checks that the row exists.
            ClickRow(name);
        }
        // The loop adds ten links to the four buttons already there, 14 in all, with link names up
        // to LinkButton11.
        for (int i = 4; i < 14; i++) AddButton("Link");
        // A 15th request adds nothing: the grid stays at 14 and the last element is still
        // LinkButton11.
        Assert.Equal(("LinkButton11", 14), (AddButton("Link").name, Find(AR + "Grid").transform.childCount));   // 14: no more

        var content = AddContent();
        Assert.Equal(("ContentImage1.txt", "内容1", true), (content.name, Marker(content, "name"), On(T + "InsertionButton")));
        Assert.Same(content.GetComponent<TextContainer>(), TextEditManager.Instance.opTextContainer);
        // Adding a content page sends exactly one editApp request, whose shopId is the page's
        // uuid.
        Assert.Equal(Marker(content, "uuid"), w.Server.Requests.Single(r => r.Path.EndsWith("/f/material/editApp")).QueryValue("shopId"));

        // The box asks whether to edit the content on the web: confirm opens it there; a box without callback stays.
        var box = Find("Canvas/com_messagebox").transform;
        // 25 frames let the box's show animation reach full scale.
        Engine.Frames(25);
        Assert.Equal(("是否要编辑图文", Vector3.one), (Get<Text>("Canvas/com_messagebox/Text").text, box.localScale));
        Click("Canvas/com_messagebox/confirm");
        Assert.Contains("/arvr-web/f/material/demo?userId=ann&shopId=" + Marker(content, "uuid"), Application.OpenedUrls.Last());
        Engine.Frames(25);
        Assert.Equal(Vector3.zero, box.localScale);
        com_messagebox.instance.callback = null;
        com_messagebox.instance.show("?", null);
        Engine.Frames(25);
        Click("Canvas/com_messagebox/cancel");
        Engine.Frames(25);
        Assert.Equal(Vector3.one, box.localScale);

        // The background's transparency, and which fixed buttons show.
        Press(AR + "BackImage");
        Type(Page + "/VolumeSlider", "0.5");
        // The slider value becomes the background's alpha, and the label shows it as a percentage:
        // 0.5 gives "50%".
        Assert.Equal((0.5f, "50%"), (Get<Image>(AR + "BackImage").color.a, Get<Text>(Page + "/VolumeText").text));
        Type(Page + "/PhotographToggle", "false");
        Type(Page + "/ReturnToggle", "false");
        // The two toggles turned off hide their buttons, while Camera and Restoration stay shown.
        Assert.Equal(new[] { false, true, false, true }, new[] { "Photograph", "Camera", "Return", "Restoration" }.Select(b => Find(AR + b + "Button").activeSelf));
    }

    /// <summary>
    /// Builds a page with a link, a video, a text button bound to a content page and panel
    /// settings, then checks that the save, reopen, delete and a missing page entry each behave as
    /// expected.
    /// </summary>
    [Fact]
    public void The_page_is_saved_rebuilt_and_deleted_elements_dropped()
    {
        using var w = Editor(Tree);
        PagePanel();
        // Camera off and the background at 0.5 both end up in the page's saved entry.
        Type(Page + "/CameraToggle", "false");
        Type(Page + "/VolumeSlider", "0.5");
        var link = AddButton("Link");
        Type(P + "LinkUI/LinkUI/LinkInputField", "http://example.com/a");
        AddButton("Video");
        var text = AddButton("Text");
        AddContent();
        // The content page's own slider; after the reopen its image alpha is 0.5.
        Type(T + "VolumeSlider", "0.5");
        Press(text);
        // AddContentButton opens the picker, and Choose takes its only tile, binding the text
        // button to the content page.
        Click(P + "TextUI/TextUI/AddContentButton");
        Choose();
        Save();
        var page = Entry("AR");
        var toggles = page.Element("Toggle");
        // The photograph toggle, still on, is saved as its texture path; the camera toggle, turned
        // off, leaves no attribute at all.
        Assert.Equal(("ARCompileUI", "Resources/Texture/AR/photographTexture.png", null), (page.Attribute("Name").Value, toggles.Attribute("photographToggle").Value, toggles.Attribute("cameraToggle")));
        Assert.Equal(new[] { "0.5", "" }, Values(page, "volumeValue", "buttonPath"));   // no picture: no path
        Assert.Equal(new[] { "链接1", "http://example.com/a", Marker(link, "uuid") }, Values(Entry("link"), "ButtonName", "Path", "UUID"));
        // The video button keeps its name; the text button's Path and the content entry's own Path
        // both hold the content page's object name.
        Assert.Equal(new[] { "视频1", "ContentImage1.txt", "内容1", "ContentImage1.txt" },
            Values(Entry("video"), "ButtonName").Concat(Values(Entry("text"), "Path")).Concat(Values(Entry("Contenttext"), "ButtonName", "Path")));

        // Reopened: the elements come back with their names, ids, order and paths; the text button finds its page.
        Open(w);
        // The saved camera setting is applied when the page is rebuilt, before the page is shown.
        Assert.False(Find(AR + "CameraButton").activeSelf);
        PagePanel();
        Engine.Frames(1);
        // The rebuilt grid has the buttons in their saved order with their original names.
        Assert.Equal(new[] { "LinkButton1", "VideoButton1", "TextButton1" }, Find(AR + "Grid").transform.Cast<Transform>().Select(t => t.name));
        link = Find(AR + "Grid/LinkButton1");
        Assert.Equal((Entry("link").Element("UUID").Value, "http://example.com/a", 0.5f), (Marker(link, "uuid"), Designer.linkButDic[link].Path, Get<Slider>(Page + "/VolumeSlider").value));
        var content = Find(AR + "ContentImage1.txt");
        Assert.Equal(0.5f, content.GetComponent<Image>().color.a);
        var textButton = Designer.textButDic[Find(AR + "Grid/TextButton1")];
        // The text button is linked again to the rebuilt content page object itself.
        Assert.Same(content, textButton.ContentObj);

        // Deleted from the tree: out of the page's lists, its panel closed, the page's text button unlinked; gone at the next save.
        ClickRow("内容1");
        Click(H + "SceneContent/DeleteButton");
        // Deleting the content page removes it from the designer's list and clears the text
        // button's ContentName.
        Assert.True(!Designer.attributeObjList.Contains(content) && textButton.ContentName == "");
        ClickRow("链接1");
        Assert.True(On(P + "LinkUI/LinkUI"));
        Click(H + "SceneContent/DeleteButton");
        // Deleting the selected link also closes its open panel.
        Assert.False(On(P + "LinkUI/LinkUI"));
        Save();
        // The next save drops the deleted link and content entries but keeps the video.
        Assert.True(Entry("link") == null && Entry("Contenttext") == null && Entry("video") != null);

        // Without the page's own entry, nothing is rebuilt.
        var doc = XDocument.Parse(Xml);
        // Removes only the page's own "AR" entry; the button entries stay in the file.
        doc.Descendants("obj").Single(o => o.Attribute("type").Value == "AR").Remove();
        doc.Save(Path.Combine(Folder, "UICreate.xml"));
        Open(w);
        PagePanel();
        Engine.Frames(1);
        // Without that entry the reopen rebuilds no buttons at all.
        Assert.Equal(0, Find(AR + "Grid").transform.childCount);
    }

    /// <summary>
    /// Video button test: play and stop, volume, save, reopen with the file found, and delete.
    /// </summary>
    [Fact]
    public void The_video_panel_plays_sets_volume_and_deletes()
    {
        // The project gets an Avi/clip.mp4, so the picker has one file to offer.
        using var w = Editor(f => Put(f, "Avi/clip.mp4"), true, Tree);
        const string A = P + "AnimatorUI/AnimatorUI/";
        Click(Eye);
        var video = AddButton("Video");
        var player = video.transform.Find("AnimatorObj");
        var media = player.GetComponent<Media>();
        Click(A + "PlayButton");   // no video yet: nothing
        Assert.False(player.gameObject.activeSelf);
        Click(A + "AddVideoPathButton");
        // The picker's title confirms it opened in video mode.
        Assert.Equal("本地视频", Get<Text>("Canvas/SelectSpritetUI/BackImage/Text").text);
        Choose();
        Assert.EndsWith("clip.mp4", Designer.videoButDic[video].Path);
        Click(A + "PlayButton");
        // Playing shows the player object at the background's position.
        Assert.True(player.gameObject.activeSelf && media.Control.IsPlaying() && player.position == Find(AR + "BackImage").transform.position);
        Click(A + "StopPlayButton");
        Assert.False(player.gameObject.activeSelf || media.Control.IsPlaying());
        Type(A + "VolumeSlider", "0.3");
        // 0.3 on the slider gives "30%" on the label and 0.3 as the button's stored volume.
        Assert.Equal(("30%", 0.3f), (Get<Text>(A + "VolumeText").text, Designer.videoButDic[video].Volume));
        Save();
        Assert.Equal(new[] { "0.3", "视频1" }, Values(Entry("video"), "volumeValue", "ButtonName"));
        Assert.EndsWith("clip.mp4", Entry("video").Element("Path").Value);
        Open(w);   // reopened: the video's file is found in the project
        PagePanel();
        video = Find(AR + "Grid/VideoButton1");
        // After the reopen the player reports is_result, meaning the saved path led to the file.
        Assert.True(video.transform.Find("AnimatorObj").GetComponent<Media>().is_result, Log);
        Click(A + "DeleteButton");
        // The delete acts at once: the entry is gone from the file even before a save, the panel
        // is closed, and the button is destroyed, which Unity's == null detects.
        Assert.True(Entry("video") == null && !On(A.TrimEnd('/')) && Designer.attributeObjList.Count == 0 && video == null);
        Save();
        Assert.Null(Entry("video"));
    }

    /// <summary>
    /// The text typed into a content page element is saved with the project and comes back after
    /// the reopen.
    /// </summary>
    [Fact]
    public void A_content_pages_text_comes_back_on_reopening()
    {
        using var w = Editor(Tree);
        Click(Eye);
        var page = AddContent().GetComponent<TextContainer>();
        Click(T + "InsertionTextButton");
        // Types into the element's Text child through its full path, as a user would.
        Type(PathOf(Newest(page).transform.Find("Text")), "你好");
        Save();
        Open(w);
        PagePanel();
        page = Find(AR + "ContentImage1.txt").GetComponent<TextContainer>();
        Assert.Equal("你好", Newest(page).transform.Find("Text").GetComponent<Text>().text);
    }

    // A drag of a page element: pressed where it is, the mouse moves for a frame, then lets go.
    static void DragTo(GameObject go, Vector3 to)
    {
        // The same event data is used for the pointer down and the pointer up, so the element sees
        // one press.
        var data = new PointerEventData(EventSystem.current);
        Input.mousePosition = go.transform.position;
        Input.Press(KeyCode.Mouse0);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        Engine.Frames(1);
        // The mouse moves while the button is held, for one frame; the element follows from there.
        Input.mousePosition = to;
        Engine.Frames(1);
        // Releasing in the same frame order as a real click ends the drag before the button goes
        // up.
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        Input.Release(KeyCode.Mouse0);
        Engine.Frames(1);
    }

    /// <summary>
    /// Content page elements: insertion, selection, page switching, dragging with snapping, the
    /// saved data model, corner resizing and locking.
    /// </summary>
    [Fact]
    public void Content_pages_take_elements_that_drag_snap_and_resize()
    {
        using var w = Editor(Tree);
        Click(Eye);
        var page = AddContent().GetComponent<TextContainer>();
        Click(T + "InsertionTextButton");
        var text = Newest(page);
        // A new text element uses font size 14, shows its mask as selected, and opens the text
        // panel.
        Assert.Equal(("EditObj_Text(Clone)", 14, true, true), (text.name, text.transform.Find("Text").GetComponent<Text>().fontSize, text.GetComponent<EditObj>().mask.activeSelf, On(P + "ARTextUI/ARTextUI")));
        ClickRow("内容1");   // the page's panel again
        Click(T + "InsertionButton");   // no picture chosen: no path kept
        // Adding the image moves the selection, hiding the text element's mask.
        Assert.Equal(("EditObj_Image(Clone)", false), (Newest(page).name, text.GetComponent<EditObj>().mask.activeSelf));
        // No path key starting with "DataModel" is added while no picture has been chosen.
        Assert.DoesNotContain(NeedJson.pathDic.Keys, k => k.StartsWith("DataModel"));
        Press(Newest(page));
        Assert.True(On(P + "ARTextureUI/ARTextureUI"));
        Press(text);
        Assert.True(On(P + "ARTextUI/ARTextUI"));

        // A page of its own (TextEditManager.AddContainer, shown at full size): a press on a page selects it.
        TextEditManager.Instance.AddContainer();
        // AddContainer makes the new page the one being edited.
        var shown = TextEditManager.Instance.opTextContainer;
        Assert.True(page.mask.activeSelf && !shown.mask.activeSelf);
        UserInput.Click(page.container.gameObject);
        // Clicking the first page selects it and masks the new page; the next click switches back
        // before AddText.
        Assert.True(!page.mask.activeSelf && shown.mask.activeSelf);
        UserInput.Click(shown.container.gameObject);
        TextEditManager.Instance.AddText();
        var element = Newest(shown);
        var m = element.GetComponent<EditObj>().dataModel;
        DragTo(element, element.transform.position + new Vector3(33, -604, 0));
        // The drag moves the element to (30, -600) in local coordinates.
        Assert.Equal(new Vector3(30, -600, 0), element.transform.localPosition);   // snapped to 10 px
        var want = new[] { 0.1, -600 / 540.0, 100 / 300.0, 30 / 540.0 };
        // The model keeps the position and size as fractions. x and width are divided by 300, y
        // and height by 540: 30/300 = 0.1, -600/540, 100/300 and 30/540. Each value is compared to
        // 4 decimal places.
        Assert.All(new[] { m.pos_x, m.pos_y, m.width, m.height }.Select((v, i) => v - want[i]), d => Assert.Equal(0, d, 4));
        // The page's height grows to 630, which equals the element's depth of 600 plus its height
        // of 30.
        Assert.Equal(630f, shown.container.GetComponent<RectTransform>().sizeDelta.y, 2);   // the page grows
        foreach (var (corner, size) in new[] { ("UpLeftButton", new Vector2(20, 20)), ("DownRightButton", new Vector2(100, 30)) })
        {
            // A press on a corner button resets the size: UpLeft gives 20×20 and DownRight gives
            // 100×30.
            Press(element.transform.Find("Mask/" + corner).gameObject);
            Assert.Equal(size, element.GetComponent<RectTransform>().sizeDelta);
        }
        // A locked element ignores drags, so its position stays at (30, -600).
        element.GetComponent<EditObj>().isLock = true;
        DragTo(element, element.transform.position + new Vector3(55, 55, 0));
        Assert.Equal(new Vector3(30, -600, 0), element.transform.localPosition);
    }

    /// <summary>
    /// Calls TextEditManager's edit, style, colour, image, save and load methods directly.
    /// </summary>
    [Fact]
    public void The_edit_manager_edits_saves_and_loads_a_page()   // (no caller)
    {
        using var w = Editor(Tree);
        Click(Eye);
        AddContent();
        var m = TextEditManager.Instance;
        m.AddContainer();
        var page = m.opTextContainer;
        m.SelectFontSize();   // nothing selected: nothing
        m.AddImage();
        var image = Newest(page);
        UserInput.Click(image);
        m.SelectFontSize();   // not a text: nothing
        m.Delete();
        Engine.Frames(1);
        // Delete destroys the selected image and removes its data model; one frame lets the
        // destruction take effect.
        Assert.True(image == null && page.dataModelList.Count == 0);
        m.AddText();
        var text = Newest(page);
        UserInput.Click(text);
        UserInput.Type(text.transform.Find("Text").gameObject, "你好");
        m.dropdown_FontSize.value = 2;
        m.SelectFontSize();
        m.dropdown_FontType.value = 1;
        m.SelectFontType();
        m.SetAnchorCenter();
        var t = text.transform.Find("Text").GetComponent<Text>();
        // Dropdown value 2 gives size 24, font type 1 gives Bold, and SetAnchorCenter gives
        // UpperCenter.
        Assert.Equal((24, FontStyle.Bold, TextAnchor.UpperCenter), (t.fontSize, t.fontStyle, t.alignment));
        m.colorWindow = ColorWindow.Instance;   // a reference between two bundles' prefabs, which no view can hold
        m.OpenColorWindow();
        // The colour window opens bound to the selected text element.
        Assert.True(ColorWindow.Instance.gameObject.activeSelf && ColorWindow.Instance.text == t);
        m.SetImage("file://" + EditProjectUI.btn_path + Tex);
        Engine.Frames(1);
        Assert.Equal(16, text.GetComponent<Image>().sprite.texture.width);

        // The page file: Data/<page>, the elements as a JSON list; loaded back into the page.
        m.Save(page.name);
        // The page file is a JSON array under Data, named after the page; the first entry is the
        // text element.
        var e = Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(Path.Combine(Folder, "Data", page.name)))[0];
        // Enums are stored as integers: Bold is 1 and UpperCenter is 1. imageUrl keeps the path
        // relative to the project.
        Assert.Equal((0, "你好", 24.0, 1, 1, Tex), ((int)e["type"], (string)e["text"], (double)e["fontSize"], (int)e["fontStyle"], (int)e["textAnchor"], (string)e["imageUrl"]));
        m.Load(page.name);
        Engine.Frames(2);
        var loaded = Newest(page).transform.Find("Text").GetComponent<Text>();
        // The loaded element's name has no "(Clone)" suffix, and the page holds exactly one
        // element.
        Assert.Equal(("EditObj_Text", "你好", 24, FontStyle.Bold, 1), (Newest(page).name, loaded.text, loaded.fontSize, loaded.fontStyle, page.goList.Count));
        m.Load("none");
        // A missing page file logs the read failure and leaves the page empty.
        Assert.True(Debug.Lines.Any(l => l.Contains("读取失败：")) && page.goList.Count == 0);
    }

    // The project's process graph (data.txt): when the marker is scanned, the sample model scales to 2.
    static readonly string[] ScanGraph =
    {
        "[{\"id\":\"c1\",\"type\":1,\"graphObjID\":\"识别图\",\"rightNodeList\":[{\"id\":\"n1\",\"nodeName\":\"扫描\"}]},{\"id\":\"c2\",\"type\":1," +
        "\"graphObjID\":\"示例模型\",\"leftNodeList\":[{\"id\":\"n2\",\"nodeValue\":5,\"vectorData\":{\"vector_x_Value\":2,\"vector_y_Value\":2,\"vector_z_Value\":2}}]}]",
        "[{\"id\":\"l1\",\"nodeStartID\":\"n1\",\"nodeEndID\":\"n2\"}]", "[]"
    };

    /// <summary>
    /// Preview test: every button kind, the scan action from data.txt, and return to the editor.
    /// </summary>
    [Fact]
    public void The_preview_runs_the_buttons_and_scan_actions_then_leaves()
    {
        // The files callback writes the video, the song and the process graph before the project
        // opens; the second permission gives access to the preview.
        using var w = Editor(f => { Put(f, "Avi/clip.mp4"); Put(f, "Source/song.mp3"); File.WriteAllLines(Path.Combine(f, "data.txt"), ScanGraph); }, true, Tree, "工具栏/预览");
        Click(Eye);
        AddButton("Link");
        Type(P + "LinkUI/LinkUI/LinkInputField", "http://example.com/a");
        AddButton("Video");
        Type(P + "AnimatorUI/AnimatorUI/VideoInputField", @"Avi\clip.mp4");
        // A second video button with no file, used below to check that it does nothing.
        AddButton("Video");
        var text = AddButton("Text");
        AddButton("Music");
        Type(P + "AudioUI/AudioUI/VideoInputField", "song.mp3");
        AddContent();
        Press(text);
        Click(P + "TextUI/TextUI/AddContentButton");
        Choose();

        Click(Bar + "Hint_op");   // saves, then previews
        // Waits up to 100 frames for the preview UI; activating ARPlay_op again must not make a
        // second one.
        Assert.True(Engine.RunUntil(() => Find("Canvas/ARPlayUI") != null, 100), Log);
        cyderel.ARPlay_op.active();
        Engine.Frames(2);
        var canvas = Find("Canvas").transform.Cast<Transform>();
        Assert.Single(canvas, t => t.name == "ARPlayUI");
        // Every other child of Canvas is scaled to zero during the preview.
        Assert.All(canvas.Where(t => t.name != "ARPlayUI"), t => Assert.Equal(Vector3.zero, t.localScale));
        const string C = "Canvas/ARPlayUI/BackImage/Content", G = C + "/Grid/";
        // Copies of the buttons, in the designer's order, each with Unity's "(Clone)" suffix.
        Assert.Equal(new[] { "LinkButton1", "VideoButton1", "VideoButton2", "TextButton1", "MusicButton1" }.Select(n => n + "(Clone)"), Find(C + "/Grid").transform.Cast<Transform>().Select(t => t.name));
        // The play state is set, the first camera object is active and the second inactive, and
        // isBo is false.
        Assert.True(Hitinfo.is_Play == PlayType.play && lightCamera.fc.activeSelf && !lightCamera.tc.activeSelf && !ARHitinfo.Instance.isBo);
        Assert.Equal(2 * Vector3.one, Find("ParentObj/示例模型").transform.localScale);   // the scan's action

        // The copied buttons sit in the preview's BackImage, which ARPlayUI.Awake hides and nothing shows again:
        // their clicks go through their own listeners.
        System.Action<string> tap = b => { Get<Button>(b).onClick.Invoke(); Engine.Frames(1); };
        tap(G + "LinkButton1(Clone)");
        Assert.Equal("http://example.com/a", Application.OpenedUrls.Last());
        var media = Find(C + "/MediaPlayer");
        tap(G + "VideoButton2(Clone)");   // no video: nothing
        Assert.False(media.activeSelf);
        tap(G + "VideoButton1(Clone)");
        // Playing rotates the content to 90 degrees about z; the check allows a 0.1 degree
        // tolerance.
        Assert.True(media.activeSelf && media.GetComponent<Media>().Control.IsPlaying() && Mathf.Abs(Find(C).transform.localEulerAngles.z - 90) < 0.1f, Log);
        tap(C + "/MediaPlayer");
        // Tapping the player hides it and turns the content back to 0 degrees.
        Assert.False(media.activeSelf || Mathf.Abs(Find(C).transform.localEulerAngles.z) > 0.1f);
        tap(G + "TextButton1(Clone)");
        var content = Find(C + "/ContentImage1.txt(Clone)");
        Assert.True(content.activeSelf);
        // Tapping the content page's mask image closes it.
        tap(C + "/ContentImage1.txt(Clone)/MaskImage");
        Assert.False(content.activeSelf);
        var song = Get<Media>(G + "MusicButton1(Clone)").Control;
        tap(G + "MusicButton1(Clone)");
        Assert.True(song.IsPlaying());
        // The music button toggles: the first tap plays, the second stops.
        tap(G + "MusicButton1(Clone)");
        Assert.False(song.IsPlaying());
        Press(AR + "BackImage");   // the page designer takes no press now
        Assert.False(Find(P + "ARCompileUI").activeSelf);

        Click("Canvas/ARPlayUI/Image/QuitButton");
        Engine.Frames(2);
        // Quitting removes the preview UI, brings the inspector back to full scale and resets the
        // play state.
        Assert.True(Find("Canvas/ARPlayUI") == null && Find("Canvas/InspectorUI").transform.localScale == Vector3.one && Hitinfo.is_Play == PlayType.init);
        Assert.True(ARHitinfo.Instance.isBo && Get<update_viewport>("Canvas/Scene").enabled);
        // The xml_to_scene counter at 1 shows a new load was started.
        Assert.Equal((0, 1), (cyderel.ARPlay_op.cancall, cyderel.xml_to_scene_op.cancall));   // the scene loads again
    }

    /// <summary>
    /// Dialog is the publish dialog; Bar2 is the progress panel that ar_post sits on.
    /// </summary>
    const string Dialog = "Canvas/ARExportUI/", Bar2 = "Canvas/ProgressBarUI_ar";
    /// <summary>
    /// Publishing permission plus the two limits, a count of 3 and a size of 50.
    /// </summary>
    static readonly string[] Publisher = { "工具栏/发布", "AR发布数量限制/3", "AR工程大小限制/50" };
    /// <summary>
    /// The current step label on the progress panel.
    /// </summary>
    static string Step => Get<Text>(Bar2 + "/ProgressBarUI_ar2/Text (1)").text;
    /// <summary>
    /// The error text while the error panel is shown, otherwise null, so asserts can compare the
    /// error with null directly.
    /// </summary>
    static string Error => Find(Bar2 + "/ErrorImage").activeSelf ? Get<Text>(Bar2 + "/ErrorImage/Text").text : null;
    /// <summary>
    /// The most recent request whose path ends with the given suffix, or null when there is none.
    /// </summary>
    static Server.ReceivedRequest Last(World w, string path) => w.Server.Requests.LastOrDefault(r => r.Path.EndsWith(path));
    /// <summary>
    /// userId and proName, taken from the form when present and from the query otherwise, so both
    /// POST and GET requests compare the same way.
    /// </summary>
    static (string, string) Project(Server.ReceivedRequest r) => (r.FormValue("userId") ?? r.QueryValue("userId"), r.FormValue("proName") ?? r.QueryValue("proName"));
    // Publish from the dialog: it saves, then ar_post works until the upload (or an error).
    static void Publish()
    {
        Click(Bar + "ARExport_op");
        Engine.Frames(10);
        Click(Dialog + "Release");
        // Waits up to 400 frames for the progress panel to reach either an error or the data
        // processing step.
        Assert.True(Engine.RunUntil(() => Find(Bar2) != null && (Error != null || Step == "正在处理数据"), 400), Log);
    }

    /// <summary>
    /// Publish dialog test: camera mode toggles, both ways of closing it, and Ctrl+B bringing it
    /// back to the front.
    /// </summary>
    [Fact]
    public void The_publish_dialog_sets_the_mode_and_comes_to_the_front()
    {
        using var w = Editor("工具栏/发布");
        Click(Bar + "ARExport_op");
        Engine.Frames(10);
        var dialog = Find("Canvas/ARExportUI").transform;
        System.Func<string, bool> on = n => Get<Toggle>(Dialog + n).isOn;
        // With Cameramode 0, Toggle2 is on and Toggle1 off.
        Assert.True(dialog.localScale == Vector3.one && on("Toggle2") && !on("Toggle1"));   // Cameramode 0
        Type(Dialog + "Toggle1", "true");
        // The two toggles exclude each other and write Cameramode straight into ARCameraInit's
        // identify data: Toggle1 sets 1, Toggle2 sets 0.
        Assert.True(!on("Toggle2") && ARCameraInit.Instance._identifyData.Cameramode == 1);
        Type(Dialog + "Toggle2", "true");
        Assert.True(!on("Toggle1") && ARCameraInit.Instance._identifyData.Cameramode == 0);
        foreach (string close in new[] { "CloseButton", "cancel" })
        {
            Click(Dialog + close);
            Engine.Frames(10);
            Assert.Equal(Vector3.zero, dialog.localScale);
            // SceneUI is moved to the end first, so the check below shows that Ctrl+B moves the
            // dialog back in front.
            Find("Canvas/SceneUI").transform.SetAsLastSibling();
            UserInput.Key(KeyCode.B, KeyCode.LeftControl);
            Engine.Frames(10);
            // Reopened at full scale and moved to the last sibling index.
            Assert.Equal((Vector3.one, dialog.parent.childCount - 1), (dialog.localScale, dialog.GetSiblingIndex()));
        }
        Assert.Single(Find("Canvas").transform.Cast<Transform>(), t => t.name == "ARExportUI");
    }

    /// <summary>
    /// Publishing test covering the requests in order, the uploaded marker and zip, the poll, the
    /// QR code and cleanup.
    /// </summary>
    [Fact]
    public void Publishing_uploads_then_shows_the_QR_code()
    {
        using var w = Editor(Publisher);
        Publish();
        Assert.Null(Error);
        // The marker copy is a jpg in Texture named by the upload's image uuid.
        string id = ARCameraInit.Instance.imageNameUUID, marker = Path.Combine(Folder, "Texture", id + ".jpg");
        // proName is the MD5 that GetMD5StringWithChinese returns for the project name.
        var me = (LoginAccountUI.userId, Global.GlobalFunction.GetMD5StringWithChinese("demo"));
        // The earlier publish of this project is deleted before the new upload.
        Assert.Equal(me, Project(Last(w, "/arvr-web/api/ardelete")));
        Assert.Equal("1", Last(w, "/api/album").QueryValue("type"));
        var upload = Last(w, "/arvr-web/api/arpublish");
        Assert.Equal(me, Project(upload));
        // The uploaded image bytes are exactly those of the marker copy.
        Assert.Equal(File.ReadAllBytes(marker), upload.Files["imageData"]);
        // The content zip contains the project's scene xml under the project folder name.
        using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(new MemoryStream(upload.Files["contentData"]))) Assert.NotNull(zip.GetEntry("demo/demo.xml"));
        Assert.Contains("qrcode", upload.FormValue("qrImage"));
        // The progress slider stops at 0.45 until the callback runs.
        Assert.Equal(0.45f, Get<Slider>(Bar2 + "/ProgressBarUI_ar2/BackSlider").value);

        // The image-target generator (esh_genTxtData.dll, native Windows) is absent: its callback's next step, the poll.
        Get<ar_post>(Bar2).go_id2();
        // The poll leads to the QR UI, and the progress panel is removed.
        Assert.True(Engine.RunUntil(() => Find("Canvas/ar2UI") != null && Find(Bar2) == null, 200), Log);
        var poll = Last(w, "/arvr-web/api/arget2d");
        Assert.Equal(me, Project(poll));
        // The QR image arrives some frames later and is 400 pixels wide.
        Assert.True(Engine.RunUntil(() => Get<Image>("Canvas/ar2UI/QRImage").sprite?.texture.width == 400, 20));
        // The QR code request carries, as its url, the same query string the poll used.
        Assert.Equal(poll.RawUrl.Split('?')[1], Last(w, "/arvr-web/qrcode").QueryValue("url").Split('?')[1]);
        // Both the marker copy and the zip are deleted afterwards.
        Assert.False(File.Exists(marker) || File.Exists(Path.Combine(Folder, id + ".zip")));
        Engine.Frames(10);
        Assert.Equal(Vector3.one, Find("Canvas/ar2UI").transform.localScale);
        Click("Canvas/ar2UI/CloseButton");
        Engine.Frames(10);
        Assert.Equal(Vector3.zero, Find("Canvas/ar2UI").transform.localScale);
    }

    /// <summary>
    /// One limit at a time is set to zero; the publish stops with the matching message and sends no
    /// upload.
    /// </summary>
    [Theory]
    [InlineData("AR发布数量限制/0", "AR工程大小限制/50", "AR发布工程数量达到上限0个")]
    [InlineData("AR发布数量限制/3", "AR工程大小限制/0", "AR发布工程大小达到上限0.00M")]
    public void Publishing_stops_at_the_limits(string count, string size, string error)
    {
        // Only the publish permission and the limits, so all other settings stay at their
        // defaults.
        using var w = Editor("工具栏/发布", count, size);
        Publish();
        Assert.Equal((error, null), (Error, Last(w, "/api/arpublish")));
    }

    /// <summary>
    /// Publishing test for a failed request and its retry, polling until the limit, a failed poll,
    /// and a marker already used elsewhere.
    /// </summary>
    [Fact]
    public void Publishing_retries_refuses_a_used_marker_and_cleans_up()
    {
        using var w = Editor(Publisher);
        // Only the next album request fails, so the retry goes through.
        w.Server.FailNext("/api/album");
        Publish();
        Assert.Equal("请求数据异常，要不你重试一下呗！", Error);
        Click(Bar2 + "/ErrorImage/RetryButton");
        Assert.True(Engine.RunUntil(() => Step == "正在处理数据", 300), Log);
        Assert.True(Error == null && Last(w, "/api/arpublish") != null);

        // Still processing after 60 polls 3 s apart: the error panel. A failed poll gives up.
        w.Server.Map("GET", "/api/arget2d", r => Server.Reply.Json(Newtonsoft.Json.Linq.JObject.Parse("{\"success\":true,\"data\":[{\"isdone\":\"0\"}]}")));
        Get<ar_post>(Bar2).go_id2();
        Assert.True(Engine.RunUntil(() => Error != null, 5000), Log);
        // Between 60 and 61 poll requests before the error appears; the budget of 5000 frames
        // covers the waits between polls.
        Assert.InRange(w.Server.Requests.Count(r => r.Path.EndsWith("/api/arget2d")), 60, 61);
        // A server error on the poll ends polling with the step text instead of the error panel,
        // and the progress panel closes within 40 frames.
        w.Server.Map("GET", "/api/arget2d", r => Server.Reply.Text(500, "down"));
        Get<ar_post>(Bar2).go_id2();
        Assert.True(Engine.RunUntil(() => Step == "获取失败请重试！", 100), Log);
        Assert.True(Engine.RunUntil(() => Find(Bar2) == null, 40));

        // Another project with the same marker picture: refused; Close deletes the marker's copy.
        Open(w, true, "other");
        Publish();
        Assert.Equal("识别图已经被其他工程使用，请替换识别图或者改变其他工程的识别图！", Error);
        string marker = Path.Combine(Folder, "Texture", ARCameraInit.Instance.imageNameUUID + ".jpg");
        Assert.True(File.Exists(marker));
        Click(Bar2 + "/ErrorImage/ColseButton");
        // Closing the error panel deletes the marker copy and removes the progress panel.
        Assert.True(!File.Exists(marker) && Find(Bar2) == null);
    }

    /// <summary>
    /// Help window, the scene panel's tabs, and the toolbar tooltip.
    /// </summary>
    [Fact]
    public void AR_help_scene_tabs_and_tooltips()
    {
        // Without the template permission; the help opens with the first AR project.
        using var w = Editor();
        // The first AR project opens the help, which closes with either button and links the forum.
        Assert.NotNull(Find("Canvas/ARHelpUI"));
        Click("Canvas/ARHelpUI/CloseButton1");
        Assert.Null(Find("Canvas/ARHelpUI"));
        Click("Canvas/SceneUI/ToolbarImage/Mask2/Grid/ARHelp_op");
        // Clicking the help button twice still leaves only one help window.
        Click("Canvas/SceneUI/ToolbarImage/Mask2/Grid/ARHelp_op");
        Assert.Single(Find("Canvas").transform.Cast<Transform>(), t => t.name == "ARHelpUI");
        Click("Canvas/ARHelpUI/but");
        Assert.Equal("http://forum.example/forum.php?mod=forumdisplay&fid=2", Application.OpenedUrls.Last());
        Click("Canvas/ARHelpUI/CloseButton2");
        Assert.Null(Find("Canvas/ARHelpUI"));

        // Scene-panel tabs: the scene list; the environment tab once its panel opens; the pressed tab disabled.
        const string S = "Canvas/Scene/";
        // A tab counts as pressed when its button is not interactable.
        System.Func<string, bool> tab = n => Get<Button>(S + n + "Button").interactable;
        // At first the scene tab is pressed and the environment and video warehouse tabs are
        // hidden.
        Assert.False(tab("Scene") || Find(S + "EnvironmentButton").activeSelf || Find(S + "VideoWarehouseButton").activeSelf);
        cyderel.Environment_op.active();
        Engine.Frames(1);
        // Opening the environment panel shows its tab as pressed and hides BackImage2.
        Assert.True(Find(S + "EnvironmentButton").activeSelf && !tab("Environment") && tab("Scene") && !Find(S + "BackImage2").activeSelf);
        Click(S + "SceneButton");
        // Switching to the scene tab shows BackImage2 and scales the environment panel to zero.
        Assert.True(Find(S + "BackImage2").activeSelf && tab("Environment") && !tab("Scene") && Find("Canvas/EnvironmentObjUI").transform.localScale == Vector3.zero);
        Click(S + "EnvironmentButton");
        // Switching back to environment hides BackImage2 again.
        Assert.False(Find(S + "BackImage2").activeSelf || tab("Environment"));

        // A toolbar button's title shows under it after a second of hovering, as wide as its text and 7 more; gone on leaving.
        var tip = Find("Canvas/SceneUI/ToolbarImage/TitleImage");
        var tool = Find(Bar + "Insert_op");
        UserInput.Hover(tool);
        Engine.Frames(25);
        var label = tip.transform.Find("Text").GetComponent<Text>();
        // The tip shows the tool's title, and its width is the text's preferred width plus 7.
        Assert.Equal((true, "插入", label.preferredWidth + 7), (tip.activeSelf, label.text, tip.GetComponent<RectTransform>().sizeDelta.x));
        // The tip sits 4 to the right of the tool and 40 below it.
        Assert.Equal(tool.transform.position + new Vector3(4, -40, 0), tip.transform.position);
        UserInput.Exit(tool);
        Assert.False(tip.activeSelf);
    }

    [Fact]
    public void Colour_field_and_a_window_of_the_tests_own()   // (no caller: Palette, ViewUI)
    {
        using var w = Editor();
        // View.Build builds objects from lines of text. An unindented line is an object path, two
        // spaces start a component, and four spaces set a field; "@Path:Type" refers to a
        // component of another built object. Here it makes an 8×8 palette field with a marker
        // child, a black preview and four channel fields.
        var field = View.Build(("Field\n  Image\n    sprite = palette\n  RectTransform\n    sizeDelta = 8,8\n  Palette\n    image_palette = @Field:Image\n" +
            "    image_preview = @Preview:Image\n    image_input = @Field/Marker:Image\n    input_R = @R:InputField\n    input_G = @G:InputField\n" +
            "    input_B = @B:InputField\n    input_A = @A:InputField\nField/Marker\n  Image\nPreview\n  Image\n    color = 0,0,0,1\n" +
            "R\n  InputField\nG\n  InputField\nB\n  InputField\nA\n  InputField").Split('\n'), false, "test")[0];
        var marker = field.transform.Find("Marker");
        var data = new PointerEventData(EventSystem.current);
        // The pointer goes down on the field, and the frames below sample wherever the mouse is.
        ExecuteEvents.Execute(field, data, ExecuteEvents.pointerDownHandler);
        // (20, 20) lies outside the 8×8 field, so the preview stays black.
        Input.mousePosition = new Vector3(20, 20, 0);   // outside: nothing
        Engine.Frames(1);
        Assert.Equal(Color.black, Get<Image>("Preview").color);
        Input.mousePosition = new Vector3(3, 4, 0);
        Engine.Frames(1);
        // At (3, 4) the palette pixel is read and written to the preview and to all four channel
        // fields.
        Assert.Equal(Color.white, Get<Image>("Preview").color);   // the blank palette's pixel
        Assert.Equal(new[] { "255", "255", "255", "255" }, new[] { "R", "G", "B", "A" }.Select(n => Get<InputField>(n).text));
        // Saturation becomes 0 and brightness 1, and the marker moves to the mouse.
        Assert.Equal((0f, 1f, new Vector3(3, 4, 0)), (ColorWindow.Instance.slider_s.value, ColorWindow.Instance.slider_b.value, marker.position));
        ExecuteEvents.Execute(field, data, ExecuteEvents.pointerUpHandler);
        // After the pointer up, the marker stays a child of the field.
        Assert.Same(field.transform, marker.parent);
        field.GetComponent<Palette>().update_image_input(new Color(0, 1, 0));   // where Resources/1color lists that colour
        Assert.Equal(new Vector3(128, 0, 0), marker.position);

        // A window with ViewUI and only the close and minimize buttons; one frame lets it set up.
        var window = View.Build("Window\n  RectTransform\n  ViewUI\nWindow/ViewTitleImage/CloseButton\n  Button\nWindow/ViewTitleImage/MinimizeButton\n  Button".Split('\n'), false, "test")[0];
        Engine.Frames(1);
        Click("Window/ViewTitleImage/MinimizeButton");
        // Minimize leaves the window active; close deactivates it.
        Assert.True(window.activeSelf);
        Click("Window/ViewTitleImage/CloseButton");
        Assert.False(window.activeSelf);
    }
}
