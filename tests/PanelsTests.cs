/*
 * xUnit facts that drive the editor's property panels in a running Unity scene and check what they
 * show and change. Each fact calls Editor, which builds a new project folder under the World's
 * Temp, sets the launcher statics and waits for the UI scene. The facts then press UI nodes by
 * path through Find, Click and Type, or hand an object to AttributeUI through Pick, and advance
 * frames so that frame-driven handlers have run before the asserts. The asserts read which Grid
 * sections are active, field texts, the "field:value" marker children of objects, and material
 * values. The static Folder holds the project of the current fact, so Editor must run before
 * Pictures or any path built on Folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Property panels (scene UI): the attribute panel, its sub-panels and modules, the colour pickers.
// A pick is what Hitinfo hands to the panel: AttributeUI.Instance.Set<kind>(object).
public class PanelsTests
{
    /// <summary>
    /// Scene paths: A is the attribute panel, Grid the column of its sections, Add the add-module
    /// section and C the material panel inside CompileUI. Helpers join these prefixes with relative
    /// names, so renaming one scene node affects every fact that uses the prefix.
    /// </summary>
    const string A = "Canvas/AttributeUI/", Grid = A + "Mask/Grid/", Add = Grid + "Addmodule/", C = Grid + "CompileUI/CompileUI/";
    /// <summary>
    /// Set by each Editor call and replaced by the next one. xUnit runs the facts of one class one
    /// after another, so a single static is enough here.
    /// </summary>
    static string Folder;

    // Boot, then open a new project (AR: mr) as the launcher does (its statics, folders and models). The launcher sets
    // is_ar for AR and VR alike; isAr false leaves it unset, the only state in which the panel offers its modules.
    static World Editor(bool mr = false, bool isAr = true, string user = null, params string[] permissions)
    {
        var w = new World(copyData: true);
        w.StartServer();
        // Only a named user gets an account, which holds the given permission strings such as
        // "工具栏/灯光" or "场景树/AR模板". With user null, Launch runs with no account.
        if (user != null)
            w.AddAccount(user, "pw", "user", null, permissions);
        World.Launch(user);
        // A random name from the first six of a GUID's 32 "N" hex digits, for example "p3f9a1c",
        // so facts never share project files.
        Folder = Path.Combine(w.Temp, "projects", "p" + Guid.NewGuid().ToString("N").Substring(0, 6));
        // The project's subfolders. Pictures writes into Texture and Model, and the weather save
        // writes into Data.
        foreach (string d in new[] { "Texture", "Source", "ABModel", "Particle", "Avi", "Data", "Model" })
            Directory.CreateDirectory(Path.Combine(Folder, d));
        StartScript.SetCopy(Application.dataPath + "/LightPrefabs/ModelPrefabs", Folder + "/Model", "AR");
        string name = Path.GetFileName(Folder);
        // The project's scene file, named after its folder, starts with an empty root. The .txt
        // beside it holds "AR" when mr is set and "VR" otherwise.
        File.WriteAllText(Path.Combine(Folder, name + ".xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>");
        File.WriteAllText(Path.Combine(Folder, name + ".txt"), mr ? "AR" : "VR");
        // The launcher statics are set before the Loading object is created, because SetScene is
        // given btn_path and is_ar, and the UI scene starts from this state.
        EditProjectUI.is_ar = isAr;
        EditProjectUI.is_mr = mr;
        EditProjectUI.type = mr ? "AR" : "VR";
        // The folder path goes through WindowsToIOS and gets a trailing backslash. btn_pathorname
        // is that path plus "<name>.xml", which xml_to_scene_op is then given as its path.
        EditProjectUI.btn_path = StartScript.WindowsToIOS(Folder) + "\\";
        EditProjectUI.btn_pathorname = EditProjectUI.btn_path + name + ".xml";
        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
        var loading = (GameObject)UnityEngine.Object.Instantiate(AssetBundleManager.loadingObj);
        loading.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
        // Waits up to 100 engine steps for the UI scene to be active and AttributeUI.Instance to
        // exist. If that never happens, the captured log becomes the failure message.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI" && AttributeUI.Instance != null, 100), string.Join("\n", Debug.Lines));
        Engine.Frames(3);
        // A fixed pointer position. Insert puts the pointer back here after each menu click.
        Input.mousePosition = new Vector3(960, 500, 0);
        return w;
    }

    static GameObject Find(string path) { return UserInput.Resolve(path); }
    static T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }
    static string Field(string path) { return Get<InputField>(path).text; }
    /// <summary>
    /// Each click is followed by one frame, so the asserts see handlers that act on the next
    /// Update.
    /// </summary>
    static void Click(string path) { UserInput.Click(Find(path)); Engine.Frames(1); }
    // Types into a field and ends the edit with Return.
    static void Type(string path, string text) { UserInput.Type(Find(path), text); UserInput.Key(KeyCode.Return); }
    /// <summary>
    /// Objects keep their data as child nodes named "field:value". This returns the text after
    /// "field:" of the first such child, or null if there is none. For example, a child "uuid:ab12"
    /// with field "uuid" gives "ab12".
    /// </summary>
    static string Marker(GameObject go, string field)
    {
        return go.transform.Cast<Transform>().Select(t => t.name).FirstOrDefault(n => n.StartsWith(field + ":"))?.Substring(field.Length + 1);
    }
    /// <summary>
    /// Names of the active direct children, in sibling order, which is the order the panel stacks
    /// its sections in.
    /// </summary>
    static string[] Shown(string path) { return Find(path).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray(); }
    /// <summary>
    /// The last child of ParentObj whose name starts with the given text, i.e. the newest object of
    /// that kind. Enumerable.Last throws if there is no match, which fails the fact.
    /// </summary>
    static GameObject Last(string name) { return Find("ParentObj").transform.Cast<Transform>().Select(t => t.gameObject).Last(g => g.name.StartsWith(name)); }
    /// <summary>
    /// The panel's ID field. The facts compare it with the pick's "uuid" marker.
    /// </summary>
    static string ID { get { return Field(A + "IDInputField"); } }
    // An object of the test's own, from view lines (a model with an Animator, a model with sub-meshes, ...).
    static GameObject Build(params string[] lines) { return View.Build(lines, false, "test")[0]; }
    /// <summary>
    /// Calls one of AttributeUI's Set methods, then lets one frame pass so the sections can switch.
    /// </summary>
    static void Pick(Action<GameObject> set, GameObject go) { set(go); Engine.Frames(1); }

    // The toolbar's insert menu: a cube "BOX" or a light "灯光" under ParentObj.
    static GameObject Insert(string menu, string item, string name)
    {
        // The first click opens the toolbar menu and the second picks the item in it.
        Click("Canvas/SceneUI/TitleImage/Mask/Grid/" + menu);
        Click("Canvas/SceneUI/TitleImage/Mask/Grid/" + menu + "/Image/" + item);
        Input.mousePosition = new Vector3(960, 500, 0);
        return Last(name);
    }
    /// <summary>
    /// With no 3D text passed in, SetText creates a new "3D文字" object; the newest one is returned.
    /// </summary>
    static GameObject Text3D() { AttributeUI.Instance.SetText(null); Engine.Frames(1); return Last("3D文字"); }

    [Fact]
    public void Editor_start_puts_the_attribute_panel_on_the_right_strip_once()
    {
        // An AR project (mr true), which does not change the labels checked below.
        using (Editor(mr: true))
        {
            var panel = Find("Canvas/AttributeUI").transform;
            string l = "Mask/Grid/Addmodule/", m = l + "Input/Grid/arrowsleftImage/";
            // The fixed Chinese captions of the panel's parts: type name, ID, copy, add module,
            // back, and the sub-list items for move, rotate and scale.
            Assert.Equal(new[] { "类型名", "编号", "复制", "添加模块", "返回", "移动", "旋转", "缩放" },
                new[] { "TypeImage/Text", "IDText", "CopyButton/Text", l + "Button/Text", l + "Input/Grid/arrowsleft/Text", m + "Move/Text", m + "Rotate/Text", m + "Scale/Text" }
                .Select(p => panel.Find(p).GetComponent<Text>().text));
            var rect = panel.GetComponent<RectTransform>();
            // Anchors from (1,0) to (1,1) pin the panel to the right edge, running the full
            // height.
            Assert.Equal((new Vector2(1, 0), new Vector2(1, 1)), (rect.anchorMin, rect.anchorMax));
            cyderel.Attribute_op.active();
            // Calling active while the panel is already open leaves a single AttributeUI under
            // Canvas.
            Assert.Single(Find("Canvas").transform.Cast<Transform>(), t => t.name == "AttributeUI");
            cyderel.Attribute_op.inactive();
            Engine.Frames(1);
            // inactive removes the panel, which is gone after one frame, so Find returns null.
            Assert.Null(Find("Canvas/AttributeUI"));
            cyderel.Attribute_op.active();
            // The panel created again by active sits at sibling index 6 under Canvas.
            Assert.Equal(6, Find("Canvas/AttributeUI").transform.GetSiblingIndex());
        }
    }

    [Fact]
    public void A_pick_shows_the_panel_of_its_kind_with_the_transform_and_ID()
    {
        // A VR project signed in as "li" with the "工具栏/灯光" permission; the light inserts further
        // down go through that toolbar menu.
        using (Editor(false, true, "li", "工具栏/灯光"))
        {
            var box = Insert("Insert_op", "Cube", "BOX");
            Pick(AttributeUI.Instance.SetObject, box);
            // A cube picked with SetObject shows transform, material (CompileUI) and add module,
            // in that order.
            Assert.Equal(new[] { "TransformUI", "CompileUI", "Addmodule" }, Shown(Grid));
            Assert.Equal(new[] { "变换", "材质" }, new[] { "TransformUI", "CompileUI" }.Select(n => Get<Text>(Grid + n + "/Button/Text").text));
            // Both the material section's inner panel and the transform's inner panel are open.
            Assert.True(Find(C).activeSelf && Find(Grid + "TransformUI/TransformUI").activeSelf);
            Assert.Equal(Marker(box, "uuid"), ID);

            var text = Text3D();                                     // no 3D text given: Text3DUI makes one
            Assert.Equal(new[] { "TransformUI", "Text3DUI", "Addmodule" }, Shown(Grid));
            Assert.Equal(Marker(text, "uuid"), ID);
            // A model tagged Fbx that has an Animator gets the animation section.
            Pick(AttributeUI.Instance.SetFbxUI, Build("Robot tag=Fbx layer=8", "  Animator", "    m_Parameters = Walk"));
            Assert.Equal(new[] { "TransformUI", "FbxUI", "Addmodule" }, Shown(Grid));
            Pick(AttributeUI.Instance.SetObject, box);
            Assert.Equal(new[] { "TransformUI", "CompileUI", "Addmodule" }, Shown(Grid));
            // Picking the box again reuses its CompileUI section and does not add a second one.
            Assert.Single(Find(Grid).transform.Cast<Transform>(), t => t.name == "CompileUI");

            // A light: its panel, and the other lights' gizmos go.
            var a = Insert("Light_op", "Point", "灯光");
            var b = Insert("Light_op", "Point", "灯光");
            string[] gizmos = { "Directional", "Point", "Spot" };
            // The second light's gizmos are switched on by hand, so the assert below shows that
            // picking the first light hides them.
            foreach (string g in gizmos) b.transform.Find(g).gameObject.SetActive(true);
            Pick(AttributeUI.Instance.SetLight, a);
            Assert.Equal(new[] { "TransformUI", "MainLightUI", "Addmodule" }, Shown(Grid));
            Assert.All(gizmos, g => Assert.False(b.transform.Find(g).gameObject.activeSelf));

            // Nothing picked: every section hidden, the transform and ID cleared.
            Pick(AttributeUI.Instance.SetObject, null);
            Assert.Equal(new[] { "Addmodule" }, Shown(Grid));
            // With no pick, both the ID field and the transform's position X field are emptied.
            Assert.Equal(("", ""), (ID, Field(Grid + "TransformUI/TransformUI/PositionXInputField")));
        }
    }

    [Fact]
    public void Copy_puts_the_ID_on_the_clipboard_sync_renames_the_marker_and_arrows_scroll()
    {
        // Defaults give a VR project with is_ar set.
        using (Editor())
        {
            var one = Text3D();
            var two = Text3D();
            Click(A + "CopyButton");
            // Copy takes the uuid of the current pick, which is two, the object created last.
            Assert.Equal(Marker(two, "uuid"), GUIUtility.systemCopyBuffer);

            Click(A + "Toggle");
            // The Toggle writes "true" into the pick's synchro marker.
            Assert.Equal("true", Marker(two, "synchro"));
            Pick(AttributeUI.Instance.SetText, one);
            // After picking one, the toggle shows one's own marker, and two keeps its own value.
            Assert.False(Get<Toggle>(A + "Toggle").isOn);
            Assert.Equal(("false", "true"), (Marker(one, "synchro"), Marker(two, "synchro")));
            Pick(AttributeUI.Instance.SetText, two);
            Assert.True(Get<Toggle>(A + "Toggle").isOn);
            Click(A + "Toggle");
            Assert.Equal("false", Marker(two, "synchro"));

            // Up/Down: a tenth of the bar's free range (size 0.5), not below 0.
            var bar = Get<Scrollbar>(A + "Scrollbar");
            Click(A + "Scrollbar/UPButton");
            Click(A + "Scrollbar/UPButton");
            // Worked step: with a bar size of 0.5 the free range is 0.5, so each press moves 0.05.
            // Two presses of Up from 0 give 0.1.
            Assert.Equal(0.1f, bar.value, 4);
            Click(A + "Scrollbar/DownButton");
            // One press of Down from 0.1 gives 0.05.
            Assert.Equal(0.05f, bar.value, 4);
            Click(A + "Scrollbar/DownButton");
            Click(A + "Scrollbar/DownButton");
            // The next Down reaches 0, and the one after it stays at 0 instead of going to -0.05.
            Assert.Equal(0f, bar.value, 4);

            // No ID: the clipboard keeps what it had.
            Pick(AttributeUI.Instance.SetObject, null);
            // The clipboard is seeded after the empty pick, so this assert shows that Copy left it
            // unchanged.
            GUIUtility.systemCopyBuffer = "kept";
            Click(A + "CopyButton");
            Assert.Equal("kept", GUIUtility.systemCopyBuffer);
        }
    }

    // Add module opens the list, the arrow its sub-list; a module is a panel bound to the pick.
    static void AddModule(string name)
    {
        // Opens the module list. The arrow is clicked only while its sub-list is hidden, so calls
        // after the first work whether or not the sub-list stayed open.
        Click(Add + "Button");
        if (!Find(Add + "Input/Grid/arrowsleftImage").activeSelf) Click(Add + "Input/Grid/arrowsleft");
        Click(Add + "Input/Grid/arrowsleftImage/" + name);
    }

    [Fact]
    public void Add_module_gives_the_pick_a_Move_or_Zoom_panel_once_and_shows_it_on_later_picks()
    {
        // A VR project with is_ar false, the state in which Add module offers Move and Scale.
        using (Editor(false, false))
        {
            var one = Text3D();
            Click(Add + "Button");
            Assert.True(Find(Add + "Input").activeSelf);
            Click(Add + "Input/Grid/arrowsleft");
            Assert.True(Find(Add + "Input/Grid/arrowsleftImage").activeSelf);
            // The arrow's Datatotrigger node turns to 0 degrees on z once the sub-list is open.
            Assert.Equal(0f, Find(Add + "Input/Grid/arrowsleft/Datatotrigger").transform.localEulerAngles.z);
            Click(Add + "Input/Grid/arrowsleftImage/Move");
            // Choosing a module closes the whole list.
            Assert.False(Find(Add + "Input").activeSelf);
            var move = Get<Test_>(Grid + "Move/Move");
            Assert.Equal(("移动", one), (Get<Text>(Grid + "Move/Button/Text").text, move.obj));
            // The pick gets an AddPos component whose Pos is this same Move panel component.
            Assert.Same(move, one.GetComponent<AddPos>().Pos);
            AddModule("Move");
            AddModule("Scale");
            // Adding Move a second time does not create another Move section.
            Assert.Single(Find(Grid).transform.Cast<Transform>(), t => t.name == "Move");
            Assert.Same(one, Get<ui_zoom>(Grid + "Scale/Zoom").obj);
            // Scale adds a Zoom panel bound to the same object and an AddSca component on it.
            Assert.NotNull(one.GetComponent<AddSca>());

            var two = Text3D();
            // A new object with no modules shows only the default sections.
            Assert.Equal(new[] { "TransformUI", "Text3DUI", "Addmodule" }, Shown(Grid));
            // move.obj is cleared so the next assert proves that picking one binds the panel to it
            // again.
            move.obj = null;
            Pick(AttributeUI.Instance.SetText, one);
            Assert.Equal(new[] { "TransformUI", "Text3DUI", "Move", "Scale", "Addmodule" }, Shown(Grid));
            Assert.Same(one, move.obj);

            // A click outside the panels closes the list.
            Click(Add + "Button");
            Assert.True(Find(Add + "Input").activeSelf);
            // A press at a point away from the panels closes the list.
            Input.mousePosition = new Vector3(900, 400, 0);
            UserInput.Key(KeyCode.Mouse0);
            Assert.False(Find(Add + "Input").activeSelf);
            // The press picked nothing, so two has no Move module.
            Assert.Null(two.GetComponent<AddPos>());
        }
    }

    // The Move panel's angles x, y, z, distance and time, each ended with Return; all emptied first, as two angles
    // lock the third.
    static void Fill(params string[] values)
    {
        // The field order matches the values: x, y and z angles, then distance, then time. Fill
        // expects exactly five values; fewer would throw.
        string[] paths = { "Offset/Input_Offset_x", "Offset/Input_Offset_y", "Offset/Input_Offset_z", "Input_distance", "Input_times" };
        foreach (string p in paths) Type(Grid + "Move/Move/" + p, "");
        // Empty values are skipped, which leaves those fields empty after the clearing pass.
        for (int i = 0; i < 5; i++) if (values[i] != "") Type(Grid + "Move/Move/" + paths[i], values[i]);
    }

    [Fact]
    public void Move_module_previews_a_move_from_distance_and_angles_pauses_and_restores()
    {
        using (Editor(false, false))
        {
            // The Move module needs a VR editor with is_ar unset, as set up by Editor(false,
            // false).
            var obj = Text3D();
            AddModule("Move");
            Engine.Frames(1);
            const string M = Grid + "Move/Move/";
            Vector3 start = obj.transform.position;
            // "一次" sets the cycle to run once.
            UserInput.Type(Find(M + "cycle/Dropdown"), "一次");
            // Checks: no distance, no time, two angles empty: nothing moves.
            foreach (var f in new[] { new[] { "", "0", "0", "", "1" }, new[] { "", "0", "0", "2", "" }, new[] { "", "", "0", "2", "1" } })
            {
                // The three cases: no distance, then no time, then x and y both empty. In each
                // case the preview leaves the object at start.
                Fill(f);
                Click(M + "PreviewButton");
                Engine.Frames(10);
                Assert.Equal(start, obj.transform.position);
            }
            Fill("", "0", "0", "2", "1");                                // x empty: along +X by cos(y)·2 over 1 s
            // With y and z filled, the empty x field is locked.
            Assert.False(Get<InputField>(M + "Offset/Input_Offset_x").interactable);
            Click(M + "PreviewButton");
            Engine.Frames(9);
            // Worked: distance 2 along +X with y 0 gives cos(0)·2 = 2 units over 1 s. After nine
            // frames the object has gone 1 unit, half the way.
            Assert.Equal(start.x + 1f, obj.transform.position.x, 3);
            Click(M + "PauseButton");
            float paused = obj.transform.position.x;
            Engine.Frames(10);
            // While paused, ten more frames leave x unchanged.
            Assert.Equal(paused, obj.transform.position.x);
            Click(M + "RestoreButton");
            // Restore puts the object back at exactly its start.
            Assert.Equal(start, obj.transform.position);

            // -X, InOutSine, looping: a quarter into the second loop the ease has gone 15% of the way.
            Click(M + "Offset/Toggle_-X");
            // -X and X exclude each other: turning on -X turns X off.
            Assert.False(Get<Toggle>(M + "Offset/Toggle_X").isOn);
            UserInput.Type(Find(M + "movemode/Dropdown"), "InOutSine");
            // "循环" makes the preview loop.
            UserInput.Type(Find(M + "cycle/Dropdown"), "循环");
            Click(M + "PreviewButton");
            Engine.Frames(24);
            // Worked: InOutSine gives (1 − cos(π·t))/2, and at t = 0.25 that is (1 − 0.7071)/2 ≈
            // 0.146. Over distance 2 toward −X, x ends about 0.293 below start, and y does not
            // move.
            Assert.Equal(start.x - 2f * (1f - Mathf.Cos(0.25f * Mathf.PI)) / 2f, obj.transform.position.x, 3);
            Assert.Equal(start.y, obj.transform.position.y, 3);
        }
    }

    [Fact]
    public void The_toolbars_picture_item_makes_a_new_picture_object_and_shows_it_in_the_picture_panel()
    {
        using (Editor())
        {
            // The picture item creates the object with no sub-menu, then makes it the pick.
            Click("Canvas/SceneUI/TitleImage/Mask/Grid/Texture_op");
            var pic = Last("图片1");
            Assert.Equal(("Texture", 8), (pic.tag, pic.layer));
            // The new picture's markers: its mesh file "1x1mian.obj", needsave "true", its name,
            // and synchro "false".
            Assert.Equal(new[] { "1x1mian.obj", "true", "图片1", "false" }, new[] { "model", "needsave", "name", "synchro" }.Select(f => Marker(pic, f)));
            Assert.True(pic.GetComponent<MeshRenderer>().enabled && pic.GetComponent<Collider>().enabled);
            Assert.Equal(Marker(pic, "uuid"), ID);
            Assert.Equal("图片", Get<Text>(Grid + "TextureUI/Button/Text").text);
            Assert.True(Find(Grid + "TextureUI/TextureUI").activeInHierarchy);
            // A new picture has no texture yet, so its texture field is empty.
            Assert.Equal("", Field(Grid + "TextureUI/TextureUI/TextureInputField"));
            // test_global._a calls the op by its name. The next picture is numbered 2 and becomes
            // the pick.
            test_global._a("cyderel.Texture_op", "active");
            Assert.Equal(Marker(Last("图片2"), "uuid"), ID);
        }
    }

    // The file picker: its shown tiles by label, and a click on the tile of a label.
    const string S = "Canvas/SelectSpritetUI/";
    /// <summary>
    /// Only active children that have a Text child count as tiles.
    /// </summary>
    static Transform[] Tiles { get { return Find(S + "Mask/Grid").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.Find("Text")).ToArray(); } }
    // (a picture's tile is named by its path, its label cut to the tile's width)
    static string[] Labels { get { return Tiles.Select(t => t.name.Contains("\\") ? t.name.Split('\\').Last() : t.Find("Text").GetComponent<Text>().text).ToArray(); } }
    /// <summary>
    /// Clicks the tile's Button. A label not in Labels gives index -1 and throws, which fails the
    /// fact.
    /// </summary>
    static void Choose(string label) { UserInput.Click(Tiles[Array.IndexOf(Labels, label)].Find("Button").gameObject); Engine.Frames(1); }
    // Pictures put into the project, then the assets panel's refresh of its pictures (as an import ends).
    static void Pictures(params string[] files)
    {
        foreach (string f in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Folder, f)));
            // Every file gets the bytes of a 4×4 PNG, whatever its extension, so a ".jpg" here
            // also holds PNG data.
            File.WriteAllBytes(Path.Combine(Folder, f), new Texture2D(4, 4).EncodeToPNG());
        }
        // Refreshes the assets panel's pictures, as happens when an import ends.
        ProjectUI.Instance.OnSubEvent("jpg", true);
    }

    [Fact]
    public void The_picture_panel_gives_its_object_one_of_the_projects_pictures()
    {
        using (Editor(mr: true))
        {
            // One picture sits in the Texture root and one in a subfolder, so the path stored
            // below keeps "sub".
            Pictures("Texture/a.png", "Texture/sub/b.jpg");
            test_global._a("cyderel.Texture_op", "active");
            var pic = Last("图片1");
            Engine.Frames(1);
            Click(Grid + "TextureUI/TextureUI/TextureButton");
            // The picker opens with its title "本地图片".
            Assert.Equal(("本地图片", true), (Get<Text>(S + "BackImage/Text").text, Find(S.TrimEnd('/')).activeSelf));
            Choose("b.jpg");
            Texture tex = pic.GetComponent<MeshRenderer>().sharedMaterial.mainTexture;
            // The texture is named after the file plus "_textured". Its width 4 comes from the 4×4
            // image, and the field shows only the file name.
            Assert.Equal(("b.jpg_textured", 4, "b.jpg"), (tex.name, tex.width, Field(Grid + "TextureUI/TextureUI/TextureInputField")));
            // NeedJson.pathDic maps the pick's uuid to the path relative to the project, using
            // backslashes.
            Assert.Equal("Texture\\sub\\b.jpg", NeedJson.pathDic[Marker(pic, "uuid")]);
            Assert.False(Find(S.TrimEnd('/')).activeSelf);
            test_global._a("cyderel.Texture_op", "active");
            // A newly created picture shows an empty field again.
            Assert.Equal("", Field(Grid + "TextureUI/TextureUI/TextureInputField"));
            Pick(AttributeUI.Instance.SetTexture, pic);
            // Picking the first picture again shows its chosen file.
            Assert.Equal("b.jpg", Field(Grid + "TextureUI/TextureUI/TextureInputField"));
        }
    }

    [Fact]
    public void The_picker_lists_pictures_with_null_last_copies_them_in_and_offers_the_marker_only_jpg()
    {
        using (Editor(mr: true))
        {
            // null.png, two Texture pictures and one picture inside a model's folder.
            Pictures("Texture/null.png", "Texture/a.png", "Texture/sub/b.jpg", "Model/chair/chair.png");
            Insert("Insert_op", "Cube", "BOX");   // behind the picker's CloseButton
            test_global._a("cyderel.Texture_op", "active");
            Engine.Frames(1);
            Click(Grid + "TextureUI/TextureUI/TextureButton");
            string[] labels = Labels;
            // Only the set of the first three labels is checked, sorted ordinally, since their
            // order is not asserted.
            Assert.Equal(new[] { "a.png", "b.jpg", "chair.png" }, labels.Take(3).OrderBy(n => n, StringComparer.Ordinal));
            // The null.png tile comes last, labelled "空", so there are four tiles in all.
            Assert.Equal(("空", 4), (labels.Last(), labels.Length));
            Assert.True(File.Exists(Path.Combine(Folder, "Texture", "chair.png")));   // a picture from elsewhere is copied in

            // Search by the file's path, in any case; Close hides the picker, and its press picks nothing behind it.
            UserInput.Type(Find(S + "FindInputField"), ".JPG");
            // ".JPG" matches b.jpg through its path, ignoring case.
            Assert.Equal(new[] { "b.jpg" }, Labels);
            UserInput.Type(Find(S + "FindInputField"), "");
            // The mouse is held down across the Close click and released afterwards, so the
            // release lands on the box behind the picker.
            Input.Press(KeyCode.Mouse0);
            Click(S + "CloseButton");
            Input.Release(KeyCode.Mouse0);
            Assert.False(Find(S.TrimEnd('/')).activeSelf);
            // The panel still shows the picture's sections, so the release picked nothing.
            Assert.Equal(new[] { "TransformUI", "TextureUI", "Addmodule" }, Shown(Grid));

            // The marker takes jpg pictures only.
            var marker = Build("识别图 tag=Obj layer=8", "  MeshRenderer", "    sharedMaterial = Marker");
            // The marker starts with a texture named "old.jpg_textured".
            marker.GetComponent<MeshRenderer>().material.mainTexture = new Texture2D(2, 2) { name = "old.jpg_textured" };
            Pick(AttributeUI.Instance.SetIdentifyTheFigure, marker);
            Click(Grid + "IdentifyTheFigureUI/IdentifyTheFigureUI/AddButton");
            // For the marker, only the jpg is offered.
            Assert.Equal(new[] { "b.jpg" }, Labels);
            Choose("b.jpg");
            Assert.Equal("b.jpg_textured", marker.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.name);
            // ARCameraInit takes the new marker picture's path and name.
            Assert.Equal(("Texture\\b.jpg", "b.jpg"), (ARCameraInit.Instance.pathStr, ARCameraInit.Instance.nameStr));
        }
    }

    [Fact]
    public void The_picker_gives_a_material_a_picture_and_puts_a_chosen_model_in_place_of_the_object()   // (SetModel: no caller)
    {
        using (Editor())
        {
            var box = Insert("Insert_op", "Cube", "BOX");
            // The box is moved so the model put in its place can be checked for the same position.
            box.transform.position = new Vector3(2, 0, 3);
            Pictures("Texture/a.png");
            Pick(AttributeUI.Instance.SetObject, box);
            var list = Find(C + "Mask/Grid").transform;
            // The first active item is the box itself, which unfolds it; material item "1" is then
            // selected.
            UserInput.Click(list.Cast<Transform>().First(t => t.gameObject.activeSelf).gameObject);   // the box's item, then its material
            UserInput.Click(list.Find("1").gameObject);
            Click(C + "MaterialButton");
            Choose("a.png");
            Texture tex = box.GetComponent<MeshRenderer>().sharedMaterials[0].mainTexture;
            // The material button's RawImage shows the same texture object that the material now
            // has.
            Assert.Equal(("a.png_textured", tex), (tex.name, Get<RawImage>(C + "MaterialButton/Image").texture));

            var picker = Find(S.TrimEnd('/'));
            if (picker.GetComponent<SelectExchangeObj>() == null) picker.AddComponent<SelectExchangeObj>();
            // SetModel opens the picker on the models of the project.
            SelectSpritetUI.Instance.SetModel(box);
            // The title changes to "本地模型".
            Assert.Equal(("本地模型", true), (Get<Text>(S + "BackImage/Text").text, picker.activeSelf));
            Assert.Contains("BOX.obj", Labels);
            Choose("qiu.obj");
            Engine.Frames(3);
            var ball = Last("qiu.obj");
            // The ball takes the box's position and the model marker "qiu.obj", and the picker
            // closes.
            Assert.Equal((new Vector3(2, 0, 3), "qiu.obj", false), (ball.transform.position, Marker(ball, "model"), picker.activeSelf));
            // The box has been destroyed, so Unity's == compares it equal to null.
            Assert.True(box == null);
        }
    }

    // The AR page (a signed-in AR project, its tree row's eye) and its panel, as a press on its background opens it.
    const string T = Grid + "TextAndTextureUI/TextAndTextureUI/";
    /// <summary>
    /// Holds the mouse down across the click, then releases it and lets one more frame pass.
    /// </summary>
    static void Press(string path) { Input.Press(KeyCode.Mouse0); Click(path); Input.Release(KeyCode.Mouse0); Engine.Frames(1); }
    static void ARPage()
    {
        // Waits up to 200 steps for the loader to place "识别图" and for cancall to reach 0.
        Assert.True(Engine.RunUntil(() => Find("ParentObj/识别图") != null && cyderel.xml_to_scene_op.cancall == 0, 200));
        // The eye button on the "AR模板" tree row, then a press on the page background to open its
        // panel.
        Click("Canvas/InspectorUI/Grid/HierarchyUI/SceneContent/Mask/ParentGrid/AR模板/ExamineButton");
        Press("Canvas/ARUI/BackImage");
    }
    static GameObject AddContent()
    {
        Click(Grid + "ARCompileUI/ARCompileUI/AddTextAndTextureButton");
        // The newest "ContentImage" child of ARUI is the content just added.
        return Find("Canvas/ARUI").transform.Cast<Transform>().Last(t => t.name.StartsWith("ContentImage")).gameObject;
    }

    [Fact]
    public void Layout_buttons_snap_a_page_element_to_its_pages_edges_and_keep_its_place()
    {
        // An AR project signed in as "ar" with the "场景树/AR模板" permission.
        using (Editor(true, true, "ar", "场景树/AR模板"))
        {
            ARPage();
            AddContent();
            Click(T + "InsertionTextButton");
            // Inserting text shows the layout section and the text section.
            Assert.Equal(new[] { "LayoutUI", "ARTextUI", "Addmodule" }, Shown(Grid));
            var page = TextEditManager.Instance.opTextContainer;
            var text = page.container.Cast<Transform>().Last().GetComponent<RectTransform>();
            var m = text.GetComponent<EditObj>().dataModel;
            Vector2 size = text.sizeDelta, box = text.parent.GetComponent<RectTransform>().sizeDelta;
            const string L = Grid + "LayoutUI/LayoutUI/";
            // Worked targets: Up keeps x and sets y to −5. Left sets x = −120 − size.x/100. Down
            // sets y = −box.y + 5 + size.y. Right sets x = 120 − size.x/100 − size.x. With size
            // (200, 50) and a 600-high parent, Left gives x −122, Down gives y −545 and Right
            // gives x −82.
            foreach (var (button, at) in new[] { ("UpButton", new Vector2(text.anchoredPosition.x, -5)), ("LeftButton", new Vector2(-120 - size.x / 100, -5)),
                ("DownButton", new Vector2(-120 - size.x / 100, -box.y + 5 + size.y)), ("RightButton", new Vector2(120 - size.x / 100 - size.x, -box.y + 5 + size.y)) })
            {
                Click(L + button);
                Assert.Equal(at, text.anchoredPosition);
                // After each move, the data model keeps the position as a fraction of the
                // container size.
                Assert.Equal((text.localPosition.x / page.containerSize.x, text.localPosition.y / page.containerSize.y), ((float)m.pos_x, (float)m.pos_y));
            }
            Pick(AttributeUI.Instance.SetARButtonLink, null);   // no button: every section hidden
            Assert.Equal(new[] { "Addmodule" }, Shown(Grid));
        }
    }

    [Fact]
    public void A_link_button_opens_its_address_and_takes_a_picture_of_the_project()
    {
        using (Editor(true, true, "ar", "场景树/AR模板"))
        {
            Pictures("Texture/a.png");
            ARPage();
            // Adds a link button to the page; the newest child of ARUI/Grid is that button.
            Click(Grid + "ARCompileUI/ARCompileUI/AddButtonButton");
            var button = Find("Canvas/ARUI/Grid").transform.Cast<Transform>().Last().gameObject;
            const string L = Grid + "LinkUI/LinkUI/";
            Type(L + "LinkInputField", "http://example.com/b");
            Click(L + "OpenButton");
            // The Open button passes the typed link on unchanged.
            Assert.Equal("http://example.com/b", Application.OpenedUrls.Last());
            Click(L + "AddButtonTexturePathButton");
            Choose("a.png");
            // ARCompileUI keeps each link button's background name and path, keyed by the button's
            // object.
            var entry = ARCompileUI.Instance.linkButDic[button];
            Assert.Equal(("a.png_textured", "a.png", "a.png", "Texture\\a.png"), (button.GetComponent<Image>().sprite.name, Field(L + "ButtonTextureInputField"), entry.BackName, entry.BackPath));
        }
    }

    [Fact]
    public void A_content_page_keeps_its_web_marker_its_transparency_and_pictures_and_an_unreachable_server_opens_no_panel()
    {
        // w gives the fact access to the server's data folder and lets it stop the server.
        using (var w = Editor(true, true, "ar", "场景树/AR模板"))
        {
            Pictures("Texture/a.png");
            ARPage();
            var content = AddContent();
            // The web keeps this content: a pick writes Data/<content> (where absent) and offers the web editor.
            File.WriteAllText(Path.Combine(w.Server.DataFolder, "materials.json"), "[{\"shopId\":\"" + Marker(content, "uuid") + "\",\"userId\":\"ar\"}]");
            Pick(AttributeUI.Instance.SetARTextAndTexture, content);
            // The pick writes a query string into Data/<content name>.
            Assert.Equal("userId=ar&shopId=" + Marker(content, "uuid"), File.ReadAllText(Path.Combine(Folder, "Data", content.name)));
            // 25 frames give the request time to finish; confirming the message box then opens the
            // web editor's edit page for this content.
            Engine.Frames(25);
            Click("Canvas/com_messagebox/confirm");
            Assert.Contains("/arvr-web/f/material/edit?userId=ar&shopId=" + Marker(content, "uuid"), Application.OpenedUrls.Last());

            Type(T + "VolumeSlider", "0.5");
            // Worked: a slider value of 0.5 gives alpha 0.5, the label "50%" and a stored Volume
            // of 0.5.
            Assert.Equal((0.5f, "50%", 0.5f), (content.GetComponent<Image>().color.a, Get<Text>(T + "VolumeText").text, ARCompileUI.Instance.textContentDic[content].Volume));
            Click(T + "AddBackPathButton");
            Choose("a.png");
            Click(T + "InsertionButton");
            var image = TextEditManager.Instance.opTextContainer.container.Cast<Transform>().Last();
            // The inserted image keeps the chosen background's path relative to the project.
            Assert.Equal("Texture\\a.png", image.GetComponent<EditObj>().dataModel.imageUrl);

            w.Server.Stop();
            // The log is cleared so the assert below sees only lines from this pick.
            Debug.Lines.Clear();
            Pick(AttributeUI.Instance.SetARTextAndTexture, content);
            Assert.Equal(new[] { "Addmodule" }, Shown(Grid));
            // With the server stopped, the panel shows no section and an editApp request ending in
            // ",error=" is logged.
            Assert.Contains(Debug.Lines, l => l.Contains("/arvr-web/f/material/editApp") && l.Contains(",error="));
        }
    }

    [Fact]
    public void Animation_panel_lists_the_Animator_parameters_and_plays_or_pauses_one()
    {
        using (Editor())
        {
            // A model whose Animator has the parameters Walk and Run.
            var ani = Build("Robot tag=Fbx layer=8", "  Animator", "    m_Parameters = Walk | Run").GetComponent<Animator>();
            AttributeUI.Instance.SetFbxUI(ani.gameObject);
            // Three frames let the rows fill in.
            Engine.Frames(3);
            var rows = Find(Grid + "FbxUI/FbxUI/Mask/Grid").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            // Rows are numbered from 1, in parameter order.
            Assert.Equal(new[] { "1 Walk", "2 Run" }, rows.Select(r => r.Find("Text").GetComponent<Text>().text + " " + r.Find("NameText").GetComponent<Text>().text));
            UserInput.Click(rows[1].Find("PauseButton").gameObject);
            // Pause sets the whole Animator's speed to 0.
            Assert.Equal(0f, ani.speed);
            UserInput.Click(rows[1].Find("PlayButton").gameObject);
            // Play sets the speed back to 1, turns the Run bool on and enters the Run state.
            Assert.Equal((1f, true, true), (ani.speed, ani.GetBool("Run"), ani.GetCurrentAnimatorStateInfo(0).IsName("Run")));
            Engine.Frames(1);
            // One frame later the Run bool is off again.
            Assert.False(ani.GetBool("Run"));
        }
    }

    [Fact]
    public void Material_panel_lists_the_meshes_folds_their_materials_and_edits_the_clicked_one()
    {
        using (Editor())
        {
            // Three renderers nested three deep: Car has two materials, Wheel has one and Bolt has
            // one.
            var car = Build("Car tag=Obj layer=8", "  MeshFilter", "  MeshRenderer", "    sharedMaterials = Body | Glass",
                "Car/Wheel", "  MeshFilter", "  MeshRenderer", "    sharedMaterials = Tyre",
                "Car/Wheel/Bolt", "  MeshFilter", "  MeshRenderer", "    sharedMaterials = Steel");
            Pick(AttributeUI.Instance.SetObject, car);
            var list = Find(C + "Mask/Grid").transform;
            var items = list.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            // The list gives the level ("父:", "子:", "子2:") followed by the shown name.
            Assert.Equal(new[] { "父:Car", "子:Wheel", "子2:Wheel" }, items.Select(i => i.Find("lev").GetComponent<Text>().text + i.Find("name").GetComponent<Text>().text));
            string[] n = { "1", "2", "3", "4" };
            Func<string, GameObject> mat = i => list.Find(i).gameObject;
            // Material items are numbered 1 to 4 across all renderers in order. The labels carry "
            // (Instance)" and the item's number.
            Assert.Equal(new[] { "材质:Body (Instance)1", "材质:Glass (Instance)2", "材质:Tyre (Instance)3", "材质:Steel (Instance)4" },
                n.Select(i => mat(i).transform.Find("Label").GetComponent<Text>().text));
            UserInput.Click(items[0].gameObject);
            // Clicking Car's item unfolds only Car's two materials.
            Assert.Equal(new[] { true, true, false, false }, n.Select(i => mat(i).activeSelf));
            UserInput.Click(mat("2"));
            Material glass = car.GetComponent<MeshRenderer>().sharedMaterials[1];
            // Selecting material 2 adds a HighLight component to the car and dims that item's
            // alpha to 0.3.
            Assert.NotNull(car.GetComponent<ARVRDeveloper.HighLight>());
            Assert.Equal(0.3f, mat("2").GetComponent<Image>().color.a, 3);
            Click(C + "ColorButton");
            // The colour window edits the same Glass material the renderer holds.
            Assert.Same(glass, ColorWindow.Instance.mat);
            Type("Canvas/ColorWindow/InputR", "0");
            Engine.Frames(3);
            Assert.Equal(0f, glass.color.r);
            UserInput.Click(items[1].gameObject);
            // Clicking Wheel folds Car's materials and unfolds only Tyre.
            Assert.Equal(new[] { false, false, true, false }, n.Select(i => mat(i).activeSelf));
            UserInput.Click(items[1].gameObject);
            // A second click on Wheel folds Tyre again.
            Assert.False(mat("3").activeSelf);

            // A press on the floor takes the highlight off: the materials keep no emission for the next save.
            Input.mousePosition = lightCamera.fc.GetComponent<Camera>().WorldToScreenPoint(new Vector3(2, 0, 3));
            // The pointer is placed over world point (2, 0, 3) as seen from the scene camera.
            Engine.Frames(1);
            Input.Press(KeyCode.Mouse0);
            Engine.Frames(1);
            Input.Release(KeyCode.Mouse0);
            Engine.Frames(1);
            Assert.Null(car.GetComponent<ARVRDeveloper.HighLight>());
            // Removing the highlight leaves Glass with a black emission colour.
            Assert.Equal(Color.black, glass.GetColor("_EmissionColor"));

            // The same object again: the list stays as it is.
            AttributeUI.Instance.SetObject(car);
            // Picking the same object again keeps the same three items.
            Assert.Equal(items, list.Cast<Transform>().Where(t => t.gameObject.activeSelf).Take(3));
        }
    }

    [Fact]
    public void Colour_picker_applies_fields_to_material_and_text_and_confirms_or_cancels()
    {
        using (Editor())
        {
            const string W = "Canvas/ColorWindow/";
            var box = Insert("Insert_op", "Cube", "BOX");
            // .material returns the renderer's own instance, and the colour window edits that
            // instance.
            Material mat = box.GetComponent<MeshRenderer>().material;
            mat.color = Color.black;
            Pick(AttributeUI.Instance.SetObject, box);
            Click(C + "ColorButton");
            // The window's fields start from the material's black, with alpha 255.
            Assert.Equal(new[] { "0", "0", "0", "255" }, new[] { "R", "G", "B", "A" }.Select(c => Field(W + "Input" + c)));
            Engine.Frames(3);
            Assert.Equal(Color.black, mat.color);
            Type(W + "InputR", "255");                                   // the S/B sliders keep off their ends: 254
            Engine.Frames(3);
            Assert.Equal(("254", new Color(254 / 255f, 0, 0, 1)), (Field(W + "InputR"), mat.color));
            // After R 255, both the S and B sliders sit at 1.
            Assert.Equal((1f, 1f), (Get<Slider>(W + "Slider_S").value, Get<Slider>(W + "Slider_B").value));
            // Empty or "-" reads as 0; alpha under 255 makes the material transparent.
            Type(W + "InputG", "");
            Type(W + "InputB", "-");
            // The G field becomes "0" after emptying it, and the B field becomes "0" after typing
            // "-".
            Assert.Equal(("0", "0"), (Field(W + "InputG"), Field(W + "InputB")));
            Type(W + "InputA", "51");
            Engine.Frames(3);
            // Worked: 51/255 = 0.2 alpha switches the Standard shader to _Mode 3 and render queue
            // 3000, its transparent settings.
            Assert.Equal((3f, 3000, 0.2f), (mat.GetFloat("_Mode"), mat.renderQueue, mat.color.a));
            Click(W + "CancelButton");
            // Cancel closes the window and gives the material its black back.
            Assert.Equal((false, Color.black), (Find("Canvas/ColorWindow").activeSelf, mat.color));

            Click(C + "ColorButton");
            Type(W + "InputB", "255");
            Click(W + "ConfirmButton");
            // Confirm keeps the change, and the blue value is capped at 254 in the same way as R.
            Assert.Equal((false, new Color(0, 0, 254 / 255f, 1)), (Find("Canvas/ColorWindow").activeSelf, mat.color));
            // Opening the window again does not create a second ColorWindow.
            Assert.Single(Find("Canvas").transform.Cast<Transform>(), t => t.name == "ColorWindow");

            var text = Text3D();
            Click(Grid + "Text3DUI/Text3DUI/ColorButton");
            Type(W + "InputG", "0");
            Engine.Frames(3);
            Color c = text.GetComponent<TextMesh>().color;
            // With G at 0, the new text's red and blue stay near 1, so it shows magenta.
            Assert.Equal((1f, 0f, 1f), (Mathf.Round(c.r * 10) / 10, c.g, Mathf.Round(c.b * 10) / 10));
        }
    }

    [Fact]
    public void Colour_board_edits_colour_alpha_and_finish_from_fields_and_writes_the_mtl()
    {
        using (Editor())
        {
            const string U = "Canvas/ColorUI/";
            var box = Insert("Insert_op", "Cube", "BOX");
            Material mat = box.GetComponent<MeshRenderer>().material;
            // A shader looked up by name. The smoothness and emission asserts below read its
            // _Glossiness and _EmissionColor.
            mat.shader = Shader.Find("Standard (Specular setup)2");
            Pick(AttributeUI.Instance.SetObject, box);
            test_global._a("cyderel.Color_op", "active");
            // SetColor takes the colour button's image, its alpha fill image, the object, the
            // "material" kind and the material to edit.
            ColorUI.Instance.SetColor(Get<Image>(C + "ColorButton"), Get<Image>(C + "ColorButton/ABack/Image"), box, "material", mat);
            Engine.Frames(1);
            // Over 255 or not a number: the last character goes; emptied: "0".
            Type(U + "R/InputField", "300");
            Type(U + "G/InputField", "5x");
            Type(U + "B/InputField", "");
            // Worked: "300" becomes "30", "5x" becomes "5" and "" becomes "0".
            Assert.Equal(new[] { "30", "5", "0" }, new[] { "R", "G", "B" }.Select(c => Field(U + c + "/InputField")));
            Assert.Equal(30 / 255f, Get<Slider>(U + "R/Slider").value, 4);
            Assert.Equal(new Color(30 / 255f, 5 / 255f, 0, 1), mat.color);
            Type(U + "A/InputField", "51");
            // Alpha 51 also sets the button's alpha fill to 0.2.
            Assert.Equal((3f, 3000, 0.2f, 0.2f), (mat.GetFloat("_Mode"), mat.renderQueue, Get<Image>(C + "ColorButton/ABack/Image").fillAmount, mat.color.a));
            Type(U + "Smoothness/InputField", "0.5");
            Type(U + "REmission/InputField", "255");
            // Smoothness goes into _Glossiness, and an emission R of 255 becomes 1.
            Assert.Equal((0.5f, 1f), (mat.GetFloat("_Glossiness"), mat.GetColor("_EmissionColor").r));

            string mtl = Path.Combine(Folder, "Model", "BOX", "BOX.mtl");
            // A small .mtl file next to the model's .obj.
            File.WriteAllLines(mtl, new[] { "newmtl box", "Kd 1.0000 1.0000 1.0000", "Tr 0.0000", "illum 2" });
            ColorUI.Instance.SetColorToMtl(Path.Combine(Folder, "Model", "BOX", "BOX.obj"));
            // Worked: Kd is 30/255 = 0.1176, 5/255 = 0.0196 and 0, and Tr = 1 − 0.2 = 0.8, each
            // with four decimals. The other lines are kept as they were.
            Assert.Equal(new[] { "newmtl box", "Kd 0.1176 0.0196 0.0000", "Tr 0.8000", "illum 2" }, File.ReadAllLines(mtl));
            Click(U + "CloseButton");
            Assert.False(Find("Canvas/ColorUI").activeSelf);
        }
    }

    [Fact]
    public void Marker_panel_shows_the_marker_picture_and_the_AR_camera_takes_its_name()
    {
        using (Editor(mr: true))
        {
            const string I = Grid + "IdentifyTheFigureUI/IdentifyTheFigureUI/";
            var marker = Build("识别图 tag=Obj layer=8", "  MeshRenderer", "    sharedMaterial = Marker");
            var tex = new Texture2D(2, 2) { name = "光环4.jpg_textured" };
            marker.GetComponent<MeshRenderer>().material.mainTexture = tex;
            // Sets the marker's uuid to "识别图", so the ID field shows that text.
            StartScript.insert_value(marker, "uuid", "识别图");
            Pick(AttributeUI.Instance.SetIdentifyTheFigure, marker);
            // A marker pick shows only its own section and add module.
            Assert.Equal(new[] { "IdentifyTheFigureUI", "Addmodule" }, Shown(Grid));
            Assert.Equal(("识别图", "识别图"), (Get<Text>(Grid + "IdentifyTheFigureUI/Button/Text").text, ID));
            // The path field shows the texture name without "_textured".
            Assert.Equal((tex, "光环4.jpg"), (Get<RawImage>(I + "IdentifyRawImage").texture, Field(I + "PathInputField")));
            // ARCameraInit takes "Texture\" plus the file name as its path.
            Assert.Equal(("Texture\\光环4.jpg", "光环4.jpg"), (ARCameraInit.Instance.pathStr, ARCameraInit.Instance.nameStr));
        }
    }

    [Fact]
    public void Weather_panel_shows_and_hides_and_a_VR_save_writes_the_weather()
    {
        using (Editor())
        {
            cyderel.Weather_op.active();
            // Weather_op shows the panel by scaling it to one and hides it by scaling it to zero.
            Assert.Equal(Vector3.one, Find("Canvas/weather").transform.localScale);
            cyderel.Weather_op.inactive();
            Assert.Equal(Vector3.zero, Find("Canvas/weather").transform.localScale);
            test_global._a("cyderel.scene_to_xml_op", "active");
            string file = Path.Combine(Folder, "Data", "WeatherData.txt");
            // Waits up to 100 steps for the save to write the weather file.
            Assert.True(Engine.RunUntil(() => File.Exists(file), 100));
            Assert.Equal("{\"name\":\"\\u6674\\u5929\"}", File.ReadAllText(file));   // 晴天, as LitJson writes it
        }
    }

    [Fact]
    public void WaterFlow_scrolls_its_texture_with_time()
    {
        // A bare World, with no project and no editor scene.
        using (new World())
        {
            var water = Build("Water", "  MeshRenderer", "    sharedMaterial = Water", "  WaterFlow", "    m_SpeedU = 0.5");
            Engine.Frames(4);
            // The offset grows with Time.time: U at the 0.5 set on m_SpeedU, V at −10 per second.
            Assert.Equal(new Vector2(Time.time * 0.5f, Time.time * -10f), water.GetComponent<Renderer>().material.mainTextureOffset);
        }
    }
}
