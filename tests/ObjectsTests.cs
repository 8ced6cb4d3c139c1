/*
 * Drives scene-object creation in the editor end to end and checks the results. Each UI test
 * builds a World, starts its server and calls Open to boot a fresh VR or AR project. It then feeds
 * clicks, typed values, key chords, pointer events and frame steps through UserInput, Input,
 * ExecuteEvents and Engine. Results are read from the children of ParentObj, from their
 * "field:value" marker children, from the hidden templates under ParentObjcopy, from
 * NeedJson.pathDic and from the HierarchyUI rows. The helpers share the engine's statics
 * (Input.mousePosition, EventSystem.current, each singleton's Instance), so Open must run first
 * and Engine.Frames must follow an action before its effect is asserted. The last few tests skip
 * Open and build single components by hand.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Making scene objects (scene UI): the insert and light sub-menus, 3D text, the light panel, drag from the assets panel.
public class ObjectsTests
{
    /// <summary>
    /// Prefix of the scene toolbar grid that holds Insert_op, Light_op and TEXT_bianji_op; it ends
    /// in a slash because child names are appended directly.
    /// </summary>
    const string Grid = "Canvas/SceneUI/TitleImage/Mask/Grid/";

    // Boot, sign in, open a new VR (AR: mr) project as the launcher does (statics, folders, template models by StartScript.SetCopy).
    static string Open(World w, string user = null, bool models = true, bool mr = false)
    {
        // Resetting statics first matters because one test calls Open twice, and the second
        // project must not inherit singletons or lists from the first.
        World.FreshStatics();
        // Until their parts' views have them: SceenUIl's light icon materials (LightOnDrag.cs:132-134) and the fold
        // button of AttributeUI's section template (AttributeUI.cs:653-657).
        Patch(w, "Scenes/UI/06-shell", "    forw = @ForwardCamera\n", "    material1 = DirectionalIcon\n    material2 = PointIcon\n    material3 = SpotIcon\n");
        Patch(w, "StreamingAssets/editor_prefab.unity3d", "AttributeUI/Mask/Grid/Container -\n  RectTransform\n",
            "AttributeUI/Mask/Grid/Container/Button\n  Button\nAttributeUI/Mask/Grid/Container/Button/Text\n  Text\nAttributeUI/Mask/Grid/Container/Button/Image\n  Image\n");
        // Tests that need a toolbar permission pass a user made with AddAccount; the others pass
        // none.
        World.Launch(user);
        // A random six-hex-digit name such as "p" plus the first six characters of a GUID gives
        // each Open its own folder under the World's temp directory.
        string name = "p" + System.Guid.NewGuid().ToString("N").Substring(0, 6), folder = Path.Combine(w.Temp, name);
        // Model is created only when models is true; the second Open in the insert test depends on
        // its absence, so that Cube places nothing.
        foreach (string d in new[] { "Texture", "Source", "ABModel", "Particle", "Avi", "Data" }.Concat(models ? new[] { "Model" } : new string[0]))
            Directory.CreateDirectory(Path.Combine(folder, d));
        // Fills Model from the ModelPrefabs templates; later tests read BOX, qiu, zhuzi, plane and
        // Model/qiu/qiu.obj from there.
        if (models) StartScript.SetCopy(Application.dataPath + "/LightPrefabs/ModelPrefabs", folder + "/Model", "AR");
        // An empty scene document for the loader; the save test later deletes it and waits for
        // Ctrl+S to write it again.
        File.WriteAllText(Path.Combine(folder, name + ".xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>");
        File.WriteAllText(Path.Combine(folder, name + ".txt"), mr ? "AR" : "VR");
        // is_ar is set for both kinds; is_mr and type are what separate a VR project from an mr
        // one.
        EditProjectUI.is_ar = true;
        EditProjectUI.is_mr = mr;
        EditProjectUI.type = mr ? "AR" : "VR";
        // The converted folder always gets a trailing backslash; the media test builds a video URL
        // from this value by replacing backslashes with slashes.
        EditProjectUI.btn_path = StartScript.WindowsToIOS(folder) + "\\";
        // One chained assignment, so the editor and the xml-to-scene op read the same document
        // path.
        EditProjectUI.btn_pathorname = cyderel.xml_to_scene_op.path = EditProjectUI.btn_path + name + ".xml";
        ((GameObject)Object.Instantiate(AssetBundleManager.loadingObj)).GetComponent<Loading>().SetScene(EditProjectUI.btn_path, true);
        // Loading ends when the UI scene is active and SceneUI has entries in createList; on
        // timeout the message lists every logged exception and error.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI" && SceneUI.Instance != null && SceneUI.Instance.createList.Count > 0, 100), Errors());
        Engine.Frames(2);
        // A neutral screen point, so the first press or drag does not start from wherever the
        // previous step left the mouse.
        Input.mousePosition = new Vector3(960, 500, 0);
        return folder;
    }

    /// <summary>
    /// Adds lines to a data file after the anchor text after, unless the file already has them.
    /// </summary>
    static void Patch(World w, string file, string after, string lines)
    {
        string path = Path.Combine(w.Data, file), text = File.ReadAllText(path);
        // The presence key is lines up to its first " =", or up to its first newline when there is
        // none. For the light icons this gives "    material1"; for the bundle it gives
        // "AttributeUI/Mask/Grid/Container/Button".
        if (!text.Contains(lines.Substring(0, lines.IndexOf(" =") > 0 ? lines.IndexOf(" =") : lines.IndexOf('\n')))) File.WriteAllText(path, text.Replace(after, after + lines));
    }

    static GameObject Find(string path) { return UserInput.Resolve(path); }
    static void Click(string path) { Click(Find(path)); }
    /// <summary>
    /// One frame after each click lets the handlers' SetActive calls and object creation take
    /// effect before the caller asserts.
    /// </summary>
    static void Click(GameObject go) { UserInput.Click(go); Engine.Frames(1); }
    /// <summary>
    /// Only direct children of ParentObj are searched, and the last match is returned, so repeated
    /// inserts yield the newest object. The result is null when nothing matches, which the insert
    /// and drag tests rely on.
    /// </summary>
    static GameObject Placed(string name) { return Find("ParentObj").transform.Cast<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name); }
    /// <summary>
    /// Counts direct children only; nested objects with the same name are not counted.
    /// </summary>
    static int Count(string parent, string name) { return Find(parent).transform.Cast<Transform>().Count(t => t.name == name); }
    /// <summary>
    /// Placed objects carry child transforms named "field:value". For a child "model:BOX.obj",
    /// Marker(go, "model") returns "BOX.obj". The result is null when no child starts with field
    /// plus a colon.
    /// </summary>
    static string Marker(GameObject go, string field)
    {
        return go.transform.Cast<Transform>().Select(t => t.name).FirstOrDefault(n => n.StartsWith(field + ":"))?.Substring(field.Length + 1);
    }
    /// <summary>
    /// string.Join writes a missing marker (null) as an empty entry, so "BOX.obj,true," would show
    /// an absent third field.
    /// </summary>
    static string Markers(GameObject go, params string[] fields) { return string.Join(",", fields.Select(f => Marker(go, f))); }
    /// <summary>
    /// Used as assertion messages, so a failing wait shows the logged exceptions and errors.
    /// </summary>
    static string Errors() { return string.Join("\n", Debug.Lines.Where(l => l.StartsWith("Exception") || l.StartsWith("Error"))); }
    /// <summary>
    /// Alpha is ignored and the three channel differences are summed. For example, (1, 0.01, 1)
    /// against (1, 0, 1) is 0.01, which passes the 0.03 bound.
    /// </summary>
    static void Near(Color c, float r, float g, float b) { Assert.True(Mathf.Abs(c.r - r) + Mathf.Abs(c.g - g) + Mathf.Abs(c.b - b) < 0.03f, c.ToString()); }

    [Fact]
    public void Insert_menu_makes_cube_sphere_cylinder_and_plane_from_the_project_models()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            var menu = Find(Grid + "Insert_op/Image");
            // Each tuple is a menu item, the model name it must place and the expected height:
            // Plane lands at y 0.1, and the others land at the origin.
            foreach (var (item, model, y) in new[] { ("Cube", "BOX", 0f), ("Sphere", "qiu", 0f), ("Cylinder", "zhuzi", 0f), ("Plane", "plane", 0.1f) })
            {
                Click(Grid + "Insert_op");
                Click(Grid + "Insert_op/Image/" + item);
                // Picking an item closes the drop-down immediately.
                Assert.False(menu.activeSelf);
                Engine.Frames(1);
                GameObject go = Placed(model);
                // Every inserted model is tagged "Obj" on layer 8.
                Assert.Equal(("Obj", 8, new Vector3(0, y, 0)), (go.tag, go.layer, go.transform.position));
                // The model marker is the template name plus ".obj", needsave is true and synchro
                // is false.
                Assert.Equal(model + ".obj,true,false", Markers(go, "model", "needsave", "synchro"));
                Assert.NotEmpty(go.GetComponent<MeshFilter>().sharedMesh.triangles);
            }
            // A box mesh: 36 triangle indices divided by 3 gives 12 triangles, two per face.
            Assert.Equal(12, Placed("BOX").GetComponent<MeshFilter>().sharedMesh.triangles.Length / 3);
            // The hierarchy group for these objects lists one button per insert, in insertion
            // order.
            Assert.Equal(new[] { "BOX", "qiu", "zhuzi", "plane" }, HierarchyUI.Instance.onObjList.Single(o => o.PareObj.name == "物体").ButList.Select(b => b.name));

            // With no Model folder, Cube places nothing, but the menu still closes.
            Open(w, models: false);
            Click(Grid + "Insert_op");
            Click(Grid + "Insert_op/Image/Cube");
            Assert.Null(Placed("BOX"));
            Assert.False(Find(Grid + "Insert_op/Image").activeSelf);
        }
    }

    [Fact]
    public void Text_from_the_insert_menu_or_the_toolbar_copies_the_3D_text_template_and_its_panel_edits_it()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("tx", "pw", "user", null, "工具栏/文字");
            Open(w, "tx");
            Click(Grid + "Insert_op");
            Click(Grid + "Insert_op/Image/Text");
            // The first text object is named with suffix 1; the counter continues across the
            // insert menu and the toolbar.
            GameObject text = Placed("3D文字1");
            // This checks the local position (1,1,1), not the world position, unlike the models
            // above.
            Assert.Equal(("txt", 8, Vector3.one), (text.tag, text.layer, text.transform.localPosition));
            // Only the uuid's length, 36, is checked; the other markers are compared literally.
            Assert.Equal("3dtext.txt,true,3D文字1,false,36", Markers(text, "model", "needsave", "name", "synchro") + "," + Marker(text, "uuid").Length);
            Assert.True(text.GetComponent<MeshRenderer>().enabled && text.GetComponent<BoxCollider>().enabled);
            var mesh = text.GetComponent<TextMesh>();
            const string P = "Canvas/Text3DUI/";
            // The separate Text3DUI panel opens with the default content "3D Text".
            Assert.Equal("3D Text", Find(P + "ContentInputField").GetComponent<InputField>().text);
            UserInput.Type(Find(P + "ContentInputField"), "你好");
            UserInput.Type(Find(P + "SizeInputField"), "36");
            UserInput.Type(Find(P + "FontStyleDropdown"), "Bold");
            Engine.Frames(1);
            Assert.Equal(("你好", 36, FontStyle.Bold), (mesh.text, mesh.fontSize, mesh.fontStyle));
            // A non-numeric size is ignored, and the mesh keeps 36.
            UserInput.Type(Find(P + "SizeInputField"), "big");
            Assert.Equal(36, mesh.fontSize);
            // An empty size is replaced by "1", and the font size follows it.
            UserInput.Type(Find(P + "SizeInputField"), "");
            Assert.Equal(("1", 1), (Find(P + "SizeInputField").GetComponent<InputField>().text, mesh.fontSize));
            Click(P + "ColorButton");
            // Starting from white, zeroing green gives magenta (1,0,1); ten frames give the colour
            // window time to apply it.
            UserInput.Type(Find("Canvas/ColorWindow/InputG"), "0");
            Engine.Frames(10);
            Near(mesh.color, 1, 0, 1);
            Click(Grid + "Insert_op");
            Click(Grid + "Insert_op/Image/Text");
            // A second insert reuses the single Text3DUI panel and resets its field to the default
            // instead of opening another panel.
            Assert.Equal((1, "3D Text"), (Count("Canvas", "Text3DUI"), Find(P + "ContentInputField").GetComponent<InputField>().text));
            // "ColseButton" is the panel's actual child name; clicking it hides the panel.
            Click(P + "ColseButton");
            Assert.False(Find("Canvas/Text3DUI").activeSelf);

            // The toolbar path makes the third text (suffix 3) and binds the copy of Text3DUI
            // embedded in AttributeUI instead of the Canvas panel.
            Click(Grid + "TEXT_bianji_op");
            text = Placed("3D文字3");
            Assert.True(text != null, Errors());
            Assert.Equal(Vector3.one, text.transform.localPosition);
            var panel = Find("Canvas/AttributeUI/Mask/Grid/Text3DUI/Text3DUI");
            Assert.True(panel.activeInHierarchy);
            UserInput.Type(panel.transform.Find("ContentInputField").gameObject, "工具栏");
            // The edit reaches only the object the panel is bound to; the second text keeps its
            // default.
            Assert.Equal(("工具栏", "3D Text"), (text.GetComponent<TextMesh>().text, Placed("3D文字2").GetComponent<TextMesh>().text));
        }
    }

    /// <summary>
    /// Every light group is named "灯光" whatever its type, so the newest one is taken. Two frames
    /// are stepped before the lookup.
    /// </summary>
    static GameObject AddLight(string type)
    {
        Click(Grid + "Light_op");
        Click(Grid + "Light_op/Image/" + type);
        Engine.Frames(2);
        return Placed("灯光");
    }

    [Fact]
    public void Light_menu_copies_the_light_group_with_a_light_of_each_type()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("li", "pw", "user", null, "工具栏/灯光");
            Open(w, "li");
            foreach (var (item, type) in new[] { ("Directional", LightType.Directional), ("Point", LightType.Point), ("Spot", LightType.Spot) })
            {
                GameObject light = AddLight(item);
                Assert.False(Find(Grid + "Light_op/Image").activeSelf, Errors());
                // Each light group is tagged "Light", sits at (0,3,0) and has its MCamera enabled.
                Assert.Equal(("Light", 8, new Vector3(0, 3, 0), true), (light.tag, light.layer, light.transform.position, light.GetComponent<MCamera>().enabled));
                Assert.Equal(type, light.transform.Find("LightObj").GetComponent<Light>().type);
                // Only the icon child that matches the chosen type is active.
                foreach (string icon in new[] { "Directional", "Point", "Spot" })
                    Assert.Equal(icon == item, light.transform.Find(icon + "Light").gameObject.activeSelf);
                // The root and each child without a colon in its name carry a name marker equal to
                // their own name (the root's is "灯光") and synchro false.
                foreach (Transform part in light.transform.Cast<Transform>().Where(t => !t.name.Contains(":")).Concat(new[] { light.transform }))
                    Assert.Equal((part == light.transform ? "灯光" : part.name) + ",false", Markers(part.gameObject, "name", "synchro"));
                Assert.True(Find("Canvas/AttributeUI/Mask/Grid/MainLightUI").activeSelf);
            }
            // Three lights still leave one template per part in ParentObjcopy, each with all
            // renderers disabled.
            foreach (string model in new[] { "PanelLightObj", "Directional", "Point", "Spot", "LightObj" })
            {
                Assert.Equal(1, Count("ParentObjcopy", model + ".obj"));
                Assert.All(Find("ParentObjcopy/" + model + ".obj").GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
            }
            Assert.Equal(3, Count("ParentObj", "灯光"));
        }
    }

    [Fact]
    public void Light_panel_binds_the_clicked_light_and_sets_its_intensity_and_colour()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("lp", "pw", "user", null, "工具栏/灯光");
            Open(w, "lp");
            Light first = AddLight("Point").transform.Find("LightObj").GetComponent<Light>();
            GameObject second = AddLight("Spot");
            Light light = second.transform.Find("LightObj").GetComponent<Light>();
            // The spot light is moved away from the point light and two frames are stepped, so the
            // press on its icon can hit only that light.
            second.transform.position = new Vector3(1, 1, 0);
            Engine.Frames(2);
            // The press lands on the SpotLight icon's screen point as seen by lightCamera.fc; this
            // binds MainLightUI to the second light.
            Input.mousePosition = lightCamera.fc.GetComponent<Camera>().WorldToScreenPoint(second.transform.Find("SpotLight").position);
            Input.Press(KeyCode.Mouse0);
            Engine.Frames(1);
            Input.Release(KeyCode.Mouse0);
            Engine.Frames(1);
            var panel = MainLightUI.Instance.transform;
            UserInput.Type(panel.Find("IntensitySlider").gameObject, "2.5");
            // The slider changes only the bound light; the first keeps intensity 1.
            Assert.Equal((1f, 2.5f), (first.intensity, light.intensity));
            UserInput.Click(panel.Find("ColorButton").gameObject);
            Engine.Frames(1);
            // Zeroing blue turns white into yellow (1,1,0) on the bound light only.
            UserInput.Type(Find("Canvas/ColorWindow/InputB"), "0");
            Engine.Frames(10);
            Near(light.color, 1, 1, 0);
            Assert.Equal(Color.white, first.color);
            // With the flag false, slider input is ignored; the flag is restored so later input
            // applies again.
            MainLightUI.isInput_result = false;   // a gizmo drag (PosControl, rotationControl) is under way
            UserInput.Type(panel.Find("IntensitySlider").gameObject, "4");
            Assert.Equal(2.5f, light.intensity);
            MainLightUI.isInput_result = true;

            // The first light's row in the scene tree binds the panel to it.
            var rows = HierarchyUI.Instance.onObjList.Single(o => o.PareObj.name == "灯光");
            // ButList and ButObjList are parallel lists, so the index of the first light's group
            // object selects its button.
            Click(rows.ButList[rows.ButObjList.IndexOf(first.transform.parent.gameObject)]);
            UserInput.Type(panel.Find("IntensitySlider").gameObject, "0.5");
            Assert.Equal((0.5f, 2.5f), (first.intensity, light.intensity));
        }
    }

    // The assets panel's tile of a file put into the project: the panel's refresh of that kind (as after an import),
    // its group unfolded, the tile by its name.
    static GameObject Tile(string kind, string group, string name)
    {
        // The group's child named like the group acts as its fold button and is clicked only when
        // the tile is hidden. Single throws if no tile or more than one tile matches. Tile names
        // are compared by their last path segment.
        ProjectUI.Instance.OnSubEvent(kind, true);
        Engine.Frames(1);
        Transform g = Find("Canvas/InspectorUI/Grid/ProjectUI/LocalImage/Mask/ParentGrid/" + group).transform;
        GameObject tile = g.Cast<Transform>().Single(t => t.GetComponent<AssetsOnDrag>() && Path.GetFileName(t.name) == name).gameObject;
        if (!tile.activeSelf) Click("Canvas/InspectorUI/Grid/ProjectUI/LocalImage/Mask/ParentGrid/" + group + "/" + group);
        Engine.Frames(1);
        return tile;
    }

    // Presses a tile, moves over a world (or screen) point, lets go there or elsewhere.
    static void DragTile(GameObject tile, Vector3 world, Vector3? release = null, bool screen = false, bool twice = false)
    {
        // One PointerEventData is reused for press, drag and release, so all three handlers see
        // the same pointer.
        var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        Input.mousePosition = tile.transform.position;
        ExecuteEvents.Execute(tile, data, ExecuteEvents.pointerDownHandler);
        // A second press without a release checks that a double press still leaves exactly one
        // drag ghost.
        if (twice) ExecuteEvents.Execute(tile, data, ExecuteEvents.pointerDownHandler);
        // A world point is converted through lightCamera.fc, while a screen point is used as given
        // and must become the ghost's position.
        Input.mousePosition = screen ? world : lightCamera.fc.GetComponent<Camera>().WorldToScreenPoint(world);
        ExecuteEvents.Execute(tile, data, ExecuteEvents.dragHandler);
        if (screen) Assert.Equal(world, Find("Canvas/New Game Object").transform.position);
        Assert.Equal(1, Count("Canvas", "New Game Object"));
        // Moving the mouse to release before letting go, for example to (5,5,0), drops outside the
        // 3D view, where nothing is placed.
        if (release.HasValue) Input.mousePosition = release.Value;
        ExecuteEvents.Execute(tile, data, ExecuteEvents.pointerUpHandler);
        Engine.Frames(3);
        // After release and three frames, the ghost is always gone and forwardCamera.dianji is
        // true, whether or not anything was placed.
        Assert.Equal(0, Count("Canvas", "New Game Object"));
        Assert.True(forwardCamera.dianji);
    }

    // A left press in the 3D view on an object's place: what Hitinfo picks there.
    static GameObject Press(GameObject go)
    {
        Input.mousePosition = lightCamera.fc.GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
        Input.Press(KeyCode.Mouse0);
        Engine.Frames(1);
        Input.Release(KeyCode.Mouse0);
        Engine.Frames(1);
        // The pick is read from the PosControl gizmo on Hitinfo's tra: the object the press
        // selected.
        return Hitinfo.Instance.tra.GetComponent<PosControl>().target_obj;
    }

    [Fact]
    public void Dragging_a_model_onto_the_floor_builds_or_copies_it_at_the_drop_point()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            string folder = Open(w);
            // Name.txt sets the display name that both the tile and the placed object use.
            File.WriteAllText(folder + "/Model/BOX/Name.txt", "方块");
            GameObject box = Tile("obj", "模型", "方块");
            var names = Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(folder + "/Data/nameData.txt"));
            // Refreshing the assets panel records the display name to folder name pair in
            // Data/nameData.txt.
            Assert.Contains(names, n => (string)n["cnName"] == "方块" && (string)n["objName"] == "BOX");

            DragTile(box, new Vector3(960, 1040, 0), screen: true, twice: true);   // never over the floor; pressed twice
            DragTile(box, new Vector3(1, 0, 2), new Vector3(5, 5, 0));          // let go outside the 3D view
            // Neither the off-floor drag nor the outside release placed anything.
            Assert.Null(Placed("方块"));
            DragTile(box, new Vector3(1, 0, 2));
            GameObject made = Placed("方块");
            Assert.Equal(("Obj", 8, folder + "/Model/BOX/BOX.obj"), (made.tag, made.layer, made.GetComponent<OBJ>().objPath));
            // A drop at floor height y 0 is placed at y 0.1, within 0.05.
            Assert.InRange(Vector3.Distance(made.transform.position, new Vector3(1, 0.1f, 2)), 0, 0.05f);
            Assert.Equal("BOX.obj,方块", Markers(made, "model", "name"));
            // pathDic maps the object's uuid marker to its path relative to the project, with
            // backslash separators.
            Assert.Equal("Model\\BOX\\BOX.obj", NeedJson.pathDic[Marker(made, "uuid")]);
            Assert.Contains(made, HierarchyUI.Instance.onObjList.SelectMany(o => o.ButObjList));

            // A model whose template the scene loader left in ParentObjcopy: a copy, shown, boxed.
            var template = new GameObject("qiu.obj").AddComponent<OBJ>();
            template.transform.SetParent(Find("ParentObjcopy").transform);
            template.objPath = folder + "/Model/qiu/qiu.obj";
            template.go_load(null);
            File.WriteAllText(folder + "/Model/qiu/Name.txt", "球");
            DragTile(Tile("obj", "模型", "球"), new Vector3(-1, 0, 1));
            GameObject ball = Placed("球");
            Assert.Equal(("Obj", 8, true, Vector3.one), (ball.tag, ball.layer, ball.GetComponent<MeshRenderer>().enabled, ball.GetComponent<BoxCollider>().size));
            Assert.Equal("qiu.obj,true,false,球", Markers(ball, "model", "needsave", "synchro", "name"));
            // The x coordinate is compared to one decimal place only.
            Assert.Equal(-1f, ball.transform.position.x, 1);
            Assert.Equal("Model\\qiu\\qiu.obj", NeedJson.pathDic[Marker(ball, "uuid")]);
        }
    }

    [Fact]
    public void An_inserted_cube_and_a_dragged_in_model_are_back_after_a_preview_picked_and_saved_again()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            string folder = Open(w);
            // The test waits for the loader to finish the initial scene before anything is
            // inserted.
            Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 200));
            Click(Grid + "Insert_op");
            Click(Grid + "Insert_op/Image/Cube");
            File.WriteAllText(folder + "/Model/qiu/Name.txt", "球");
            DragTile(Tile("obj", "模型", "球"), new Vector3(-2, 0, 1));
            File.Copy(Application.dataPath + "/LightPrefabs/Mp4Prefabs/mp4.png", folder + "/Avi/v.mp4");
            DragTile(Tile("avi", "视频", "v.mp4"), new Vector3(2, 0, 1));
            // Ctrl+P opens the ARPlayUI preview; quitting it reloads the scene, and the next wait
            // lasts until that load is done.
            UserInput.Key(KeyCode.P, KeyCode.LeftControl);
            Assert.True(Engine.RunUntil(() => Find("Canvas/ARPlayUI") != null, 100), Errors());
            Engine.Frames(2);
            Click("Canvas/ARPlayUI/Image/QuitButton");
            Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 200), Errors());
            GameObject ball = Placed("球");
            // On failure, the names of all of ParentObj's children are listed.
            Assert.True(Placed("BOX") && ball, string.Join(",", Find("ParentObj").transform.Cast<Transform>().Select(t => t.name)));
            Assert.Same(ball, Press(ball));
            Assert.Same(Placed("v.mp4"), Press(Placed("v.mp4")));   // the load gives it VideoManager's plane again
            // The saved document is deleted so that the wait detects the file Ctrl+S writes.
            string xml = EditProjectUI.btn_pathorname;
            File.Delete(xml);
            UserInput.Key(KeyCode.S, KeyCode.LeftControl);
            Assert.True(Engine.RunUntil(() => File.Exists(xml), 100));
            // Only the two model nodes are compared, in document order: the cube before the ball.
            Assert.Equal(new[] { "BOX.obj", "qiu.obj" }, System.Xml.Linq.XDocument.Load(xml).Root.Elements("node").Select(n => (string)n.Attribute("model")).Where(m => m == "BOX.obj" || m == "qiu.obj"));
        }
    }

    [Fact]
    public void Dragging_a_picture_a_sound_or_a_video_copies_its_template()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            // An mr project; btn keeps the project path, with its trailing backslash, for building
            // the video URL.
            string folder = Open(w, mr: true), btn = EditProjectUI.btn_path, icons = Application.dataPath + "/LightPrefabs/";
            foreach (string f in new[] { "Texture/pic.png", "Source/a.mp3", "Avi/v.mp4" }) File.Copy(icons + "Mp4Prefabs/mp4.png", folder + "/" + f);
            Assert.True(Engine.RunUntil(() => GameObject.Find("ParentObj/识别图") != null, 200));   // the AR marker, scale 0.2

            GameObject tile = Tile("jpg", "图片", "pic.png");
            Texture tex = tile.GetComponent<AssetsOnDrag>().texture;
            DragTile(tile, new Vector3(2, 0, 2));
            GameObject picture = Placed("pic.png");
            Assert.NotNull(picture);
            // The picture is tagged "Texture", and its tile's texture is named after the file plus
            // "_textured".
            Assert.Equal(("Texture", 8, "pic.png_textured"), (picture.tag, picture.layer, tex.name));
            // The placed picture shows the very Texture instance the tile holds.
            Assert.Same(tex, picture.GetComponent<MeshRenderer>().sharedMaterial.mainTexture);
            Assert.Equal("Texture\\pic.png", NeedJson.pathDic[Marker(picture, "uuid")]);
            Assert.Same(picture, Press(picture));

            DragTile(Tile("mp3", "音频", "a.mp3"), new Vector3(3, 0, 1));
            GameObject sound = Placed("a.mp3");
            // A sound's model marker is always "sounds.mp3", while MusicPlayer keeps the file
            // name.
            Assert.Equal(("mp3", "a.mp3", "sounds.mp3"), (sound.tag, sound.GetComponent<MusicPlayer>().path, Marker(sound, "model")));
            Assert.Equal("Source\\a.mp3", NeedJson.pathDic[Marker(sound, "uuid")]);
            Assert.Same(sound, Press(sound));

            DragTile(Tile("avi", "视频", "v.mp4"), new Vector3(-2, 0, 2));
            GameObject video = Placed("v.mp4");
            // The video URL is the project path plus Avi/v.mp4, with every backslash turned into a
            // slash.
            Assert.Equal(("avi", (btn + "Avi/v.mp4").Replace('\\', '/')), (video.tag, video.GetComponent<VideoModel>().url));
            Assert.Equal((new Vector3(0.2f, 0.2f, 0.2f), new Vector3(0, 0.01f, 0)), (video.transform.localScale, video.transform.localPosition));
            Assert.Equal("Avi\\v.mp4", NeedJson.pathDic[Marker(video, "uuid")]);
        }
    }

    [Fact]
    public void Dragging_a_store_model_or_effect_loads_its_bundle_into_a_template_once()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            string folder = Open(w), car = folder + "/ABModel/car/car_prefab.unity3d", fire = folder + "/Particle/fire/fire_particle.unity3d";
            Directory.CreateDirectory(folder + "/ABModel/car");
            // The bundle files are written in the text layout that Patch also uses: an object path
            // line followed by indented component and property lines.
            File.WriteAllText(car, "car\n  Animator\ncar/body\n  SkinnedMeshRenderer\n    sharedMesh = carMesh\n");
            Directory.CreateDirectory(folder + "/Particle/fire");
            File.WriteAllText(fire, "fire\n  ParticleSystem\n");
            Transform copies = Find("ParentObjcopy").transform;

            File.WriteAllText(folder + "/ABModel/car/Name.txt", "小车");
            NeedJson.Instance.SetNoisyPathList("car", "P-7");   // the store's product id, as its download records it
            GameObject tile = Tile("obj", "模型", "小车");
            DragTile(tile, new Vector3(2, 0, 1));
            Assert.True(Engine.RunUntil(() => Placed("小车") != null, 20), Errors());
            GameObject made = Placed("小车");
            Transform template = copies.Find("car_prefab.unity3d");
            // The loaded template is tagged "Fbx" and kept at scale zero, while the placed copy
            // gets scale one and y 0.5.
            Assert.Equal(("Fbx", 8, Vector3.zero), (template.tag, template.gameObject.layer, template.localScale));
            // The product id set above is stored on the copy and in pathDic in place of a path.
            Assert.Equal((car, "P-7", "P-7"), (made.GetComponent<fbxObj>().path, made.GetComponent<fbxObj>().productId, NeedJson.pathDic[Marker(made, "uuid")]));
            Assert.Equal("car_prefab.unity3d,true,false,小车", Markers(made, "model", "needsave", "synchro", "name"));
            Assert.Equal((0.5f, Vector3.one), (made.transform.position.y, made.transform.localScale));
            Engine.Frames(2);
            // Two frames later, the copy's collider size matches the template's.
            Assert.Equal(made.GetComponent<BoxCollider>().size, template.GetComponent<BoxCollider>().size);
            DragTile(tile, new Vector3(-2, 0, 1));
            // A second drag reuses the same template: one template and two cars.
            Assert.Equal((1, 2), (Count("ParentObjcopy", "car_prefab.unity3d"), Count("ParentObj", "小车")));

            File.WriteAllText(folder + "/Particle/fire/Name.txt", "火焰");
            DragTile(Tile("particle", "特效", "火焰"), new Vector3(3, 0, 3));
            Assert.True(Engine.RunUntil(() => Placed("火焰") != null, 20), Errors());
            GameObject effect = Placed("火焰");
            template = copies.Find("fire_particle.unity3d");
            // The particle template stays inactive, and the placed effect is active; both hold the
            // bundle's "particle(Clone)".
            Assert.Equal(("particle", false, true), (template.tag, template.gameObject.activeSelf, effect.activeSelf));
            Assert.True(template.Find("particle(Clone)") && effect.transform.Find("particle(Clone)"));
            Assert.Equal((fire, 0.5f, "fire_particle.unity3d"), (effect.GetComponent<fbxObj>().path, effect.transform.position.y, Marker(effect, "model")));
            Assert.Same(effect, Press(effect));   // through its marker
        }
    }

    [Fact]
    public void Replacing_a_model_puts_the_new_one_in_the_old_ones_place()   // (no caller: SelectSpriteUI.SetModel)
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            string folder = Open(w);
            Click(Grid + "Insert_op");
            Click(Grid + "Insert_op/Image/Cube");
            Engine.Frames(1);
            GameObject old = Placed("BOX");
            old.transform.position = new Vector3(2, 0, 3);
            int index = old.transform.GetSiblingIndex();
            GameObject picker = Find("Canvas/SelectSpritetUI");
            // The component is added if absent and the picker activated before ExchangeObj is
            // reached through its Instance.
            if (picker.GetComponent<SelectExchangeObj>() == null) picker.AddComponent<SelectExchangeObj>();
            picker.SetActive(true);
            SelectExchangeObj.Instance.ExchangeObj("球", "qiu.obj", folder + "/Model/qiu/qiu.obj", old.transform);
            Engine.Frames(3);
            GameObject ball = Placed("球");
            // The replacement takes the old object's position and sibling index; the old object is
            // removed and the picker closes.
            Assert.Equal((new Vector3(2, 0, 3), index, "Obj", 8, "qiu.obj"), (ball.transform.position, ball.transform.GetSiblingIndex(), ball.tag, ball.layer, Marker(ball, "model")));
            Assert.True(Placed("BOX") == null, Errors());
            Assert.False(picker.activeSelf);
        }
    }

    [Fact]
    public void Commands_without_a_caller_load_an_obj_model_and_the_hidden_light_panel_once_active()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            string file = Open(w) + "/Model/qiu/qiu.obj";
            Transform root = Find("ParentObj").transform;
            int before = root.childCount;
            // create before active() places nothing, and after it a .txt path is ignored, so the
            // child count is unchanged by those calls.
            cyderel.create_obj_op.create(file, null);
            cyderel.create_obj_op.active();
            cyderel.create_obj_op.create(file.Replace(".obj", ".txt"), null);
            Assert.Equal(before, root.childCount);
            // The backslash path adds the one new root child, and its objPath comes back in slash
            // form, equal to file.
            cyderel.create_obj_op.create(file.Replace("/", "\\"), null);
            var parent = new GameObject("group");
            // With a parent, the model goes under that object instead of ParentObj.
            cyderel.create_obj_op.create(file, parent);
            Transform made = root.GetChild(before);
            Assert.Equal((before + 1, file, 8), (root.childCount, made.GetComponent<OBJ>().objPath, made.GetComponent<MeshFilter>().sharedMesh.triangles.Length / 3));
            Assert.Equal("qiu.obj", Marker(parent.transform.GetChild(0).gameObject, "model"));
            cyderel.create_obj_op.inactive();

            // A second active() does not make a second MainLightUI; the panel is created hidden
            // and anchored at the right middle (1, 0.5).
            cyderel.MainLight_op.active();
            cyderel.MainLight_op.active();
            Assert.Equal(1, Count("Canvas", "MainLightUI"));
            var rect = Find("Canvas/MainLightUI").GetComponent<RectTransform>();
            Assert.Equal((false, new Vector2(1, 0.5f), new Vector2(1, 0.5f), new Vector2(1, 0.5f)), (rect.gameObject.activeSelf, rect.anchorMin, rect.anchorMax, rect.pivot));
            cyderel.MainLight_op.inactive();
            // inactive() removes the panel one frame later, and active() then makes it again.
            Engine.Frames(1);
            Assert.Equal(0, Count("Canvas", "MainLightUI"));
            cyderel.MainLight_op.active();
            Assert.Equal(1, Count("Canvas", "MainLightUI"));
        }
    }

    [Fact]
    public void Audio_icon_drag_leaves_a_copy_over_a_light_and_drops_it_outside_the_view()   // (no caller)
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Open(w);
            // A cube tagged "Light" serves as the drop target for the icon.
            var lamp = GameObject.CreatePrimitive(PrimitiveType.Cube);
            lamp.tag = "Light";
            lamp.transform.position = new Vector3(0, 0.5f, 0);
            Transform panel = Find("Canvas/SceneUI").transform;
            var icon = new GameObject("icon", typeof(RectTransform), typeof(Image), typeof(Button));
            icon.transform.SetParent(new GameObject("list", typeof(RectTransform)).transform);
            icon.transform.parent.SetParent(panel);
            icon.AddComponent<AudioOnDrag>();
            Engine.Frames(1);
            int n = panel.childCount;
            foreach (bool inside in new[] { true, false })
            {
                var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
                // Pressing the icon adds a copy at child index n of SceneUI, named "icon(Clone)"
                // and with its AudioOnDrag disabled.
                ExecuteEvents.Execute(icon, data, ExecuteEvents.pointerDownHandler);
                Transform copy = panel.GetChild(n);
                Assert.Equal(("icon(Clone)", false), (copy.name, copy.GetComponent<AudioOnDrag>().enabled));
                Input.mousePosition = lightCamera.fc.GetComponent<Camera>().WorldToScreenPoint(lamp.transform.position);
                ExecuteEvents.Execute(icon, data, ExecuteEvents.dragHandler);
                if (!inside) Input.mousePosition = new Vector3(5, 5, 0);
                ExecuteEvents.Execute(icon, data, ExecuteEvents.pointerUpHandler);
                Engine.Frames(1);
                // Released over the light, the copy stays, at a local y between 6.5 and 7.5;
                // released outside, it is removed. n moves past a kept copy, so the next press's
                // copy is read from the right index.
                Assert.Equal(inside ? n + 1 : n, panel.childCount);
                if (inside) Assert.InRange(panel.GetChild(n++).localPosition.y, 6.5f, 7.5f);
            }
        }
    }

    [Fact]
    public void OBJ_builds_the_model_with_collider_and_markers_and_moves_it_the_next_frame()
    {
        using (var w = new World(copyData: true))
        {
            // A box of quads (one by negative indices) in two groups, with a colour and a picture from its .mtl.
            string dir = w.Temp + "/", file = dir + "m.obj";
            File.WriteAllText(dir + "m.mtl", "newmtl red\nKd 1 0 0\nmap_Kd m.png\n");
            File.Copy(w.Data + "/LightPrefabs/Mp4Prefabs/mp4.png", dir + "m.png");
            File.WriteAllText(file, "mtllib m.mtl\nv 0 0 0\nv 0 0 1\nv 0 1 0\nv 0 1 1\nv 2 0 0\nv 2 0 1\nv 2 1 0\nv 2 1 1\nvt 0 0\no front\nusemtl red\n" +
                "f 1/1 2/1 4/1 3/1\nf 5 7 8 6\nf -8 -4 -3 -7\no back\nf 3 4 8 7\nf 1 3 7 5\nf 2 6 8 4\n");
            // Must exist before building, because a built model leaves its template there.
            new GameObject("ParentObjcopy");   // the scene's, where a model built once leaves its template
            var obj = new GameObject("m").AddComponent<OBJ>();
            obj.objPath = file;
            int done = 0;
            // The callback and tem_position take effect only on the next frame, so done is 0 and
            // the position is zero until then.
            obj.go_create(() => done++);
            obj.tem_position = new Vector3(3, 0.1f, 4);
            Mesh mesh = obj.GetComponent<MeshFilter>().sharedMesh;
            var box = obj.GetComponent<BoxCollider>();
            var mat = obj.GetComponent<MeshRenderer>().sharedMaterial;
            // X is mirrored: vertices at x 0 to 2 span -2 to 0, giving a centre of -1 and a width
            // of 2; the collider matches the mesh bounds.
            Assert.Equal((12, new Vector3(-1, 0.5f, 0.5f), new Vector3(-1, 0.5f, 0.5f), new Vector3(2, 1, 1)), (mesh.triangles.Length / 3, mesh.bounds.center, box.center, box.size));
            Assert.Equal((true, Color.red, "m"), (obj.GetComponent<MeshRenderer>().enabled, mat.color, mat.mainTexture.name));
            Assert.Equal("m.obj,true,false,36", Markers(obj.gameObject, "model", "needsave", "synchro") + "," + Marker(obj.gameObject, "uuid").Length);
            Assert.Equal((0, Vector3.zero), (done, obj.transform.position));
            Engine.Frames(1);
            Assert.Equal((1, new Vector3(3, 0.1f, 4)), (done, obj.transform.position));

            // With usemultobj, each "o" group becomes a child; front has three quads (6
            // triangles), and back keeps the red material set before it.
            var multi = new GameObject("t").AddComponent<OBJ>();
            multi.objPath = file;
            multi.usemultobj = true;
            GameObject loaded = null;
            multi.go_load(g => loaded = g);
            Assert.Equal(new[] { "front", "back" }, multi.transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal((multi.gameObject, 6, Color.red, false), (loaded, multi.transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh.triangles.Length / 3,
                multi.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterial.color, multi.GetComponent<BoxCollider>().enabled));
            // A loaded (not created) model keeps every renderer and the root collider disabled.
            Assert.All(multi.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));

            var missing = new GameObject("x").AddComponent<OBJ>();
            missing.objPath = file + ".gone";
            missing.go_create(() => done++);
            missing.go_load(g => done++);
            Engine.Frames(2);
            // A missing file runs neither callback, leaving done at 1; it adds no MeshFilter and
            // logs an error that names the file.
            Assert.Equal((1, null), (done, missing.GetComponent<MeshFilter>()));
            Assert.Contains(Debug.Lines, l => l.StartsWith("Error: ") && l.Contains("m.obj.gone"));
        }
    }

    [Fact]
    public void ParentObj_keeps_the_world_place_lists_each_child_once_and_tells_the_hierarchy()
    {
        using (var w = new World())
        {
            var root = new GameObject("ParentObj");
            root.transform.position = new Vector3(1, 0, 0);
            root.AddComponent<ParentObj>();
            GameObject group = new GameObject("group"), a = new GameObject("a"), gone = new GameObject("gone");
            a.transform.position = new Vector3(2, 3, 4);
            var told = new List<GameObject>();
            System.Action<GameObject> tell = told.Add;
            ParentObj.ParentObjEvent += tell;
            try
            {
                // The event fires for each SetParent, even for an object destroyed right after, so
                // told records gone, a and a.
                ParentObj.Instance.SetParent(null, gone);
                Object.DestroyImmediate(gone);
                ParentObj.Instance.SetParent(null, a);
                // A null parent means ParentObj, and the world position (2,3,4) is kept despite
                // the root's offset.
                Assert.Equal((root.transform, new Vector3(2, 3, 4)), (a.transform.parent, a.transform.position));
                ParentObj.Instance.SetParent(group, a);
                Assert.Same(group.transform, a.transform.parent);
                Assert.Equal(new[] { gone, a, a }, told);
                // A reparented object is listed once, objList records its latest parent, and
                // destroyed entries are dropped from both lists.
                Assert.Single(ParentObj.parentObjList, g => g == a);
                Assert.Same(group, Assert.Single(ParentObj.objList, d => d.GetObj() == a).parent);
                Assert.DoesNotContain(ParentObj.parentObjList, g => g == null);
                Assert.DoesNotContain(ParentObj.objList, d => d.child == null);
            }
            finally { ParentObj.ParentObjEvent -= tell; }
        }
    }

    [Fact]
    public void HighLight_and_ChangeShader_mark_materials_and_put_them_back()
    {
        using (var w = new World())
        {
            GameObject a = GameObject.CreatePrimitive(PrimitiveType.Cube), b = GameObject.CreatePrimitive(PrimitiveType.Cube);
            Material ma = a.GetComponent<Renderer>().material, mb = b.GetComponent<Renderer>().material;
            ARVRDeveloper.HighLight.Add(a);
            // A repeat Add on the same object keeps a single HighLight component.
            ARVRDeveloper.HighLight.Add(a);
            ARVRDeveloper.HighLight.Add(b);
            Assert.Single(a.GetComponents<ARVRDeveloper.HighLight>());
            Assert.True(ma.IsKeywordEnabled("_EMISSION") && ma.GetColor("_EmissionColor") != Color.black);
            // Removeall(a) clears b's highlight and resets its emission to black; Removeall(null)
            // then clears a's as well.
            ARVRDeveloper.HighLight.Removeall(a);
            Assert.Equal((null, false, Color.black), (b.GetComponent<ARVRDeveloper.HighLight>(), mb.IsKeywordEnabled("_EMISSION"), mb.GetColor("_EmissionColor")));
            ARVRDeveloper.HighLight.Removeall(null);
            Assert.Equal((null, false), (a.GetComponent<ARVRDeveloper.HighLight>(), ma.IsKeywordEnabled("_EMISSION")));

            var change = a.AddComponent<ChangeShader>();
            change.rimShader = Shader.Find("Custom/Rim");
            // Select swaps in the rim shader, and DisSelect goes back to Standard.
            change.Select();
            Assert.Equal("Custom/Rim", a.GetComponent<Renderer>().material.shader.name);
            change.DisSelect();
            Assert.Equal("Standard", a.GetComponent<Renderer>().material.shader.name);
            change.Select();
            // Destroying the component while selected also restores the Standard shader.
            Object.DestroyImmediate(change);
            Assert.Equal("Standard", a.GetComponent<Renderer>().material.shader.name);
        }
    }

    [Fact]
    public void Gridlines_frame_the_target_and_publishing_opens_its_address()
    {
        using (var w = new World())
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
            var frame = new GameObject("GridlinesImage", typeof(RectTransform)).AddComponent<GridlinesImage>();
            var target = new GameObject("t", typeof(RectTransform));
            frame.transform.SetParent(canvas);
            target.transform.SetParent(canvas);
            target.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 40);
            target.transform.position = new Vector3(300, 200, 0);
            GridlinesImage.Instance.SetObj(target);
            var rect = frame.GetComponent<RectTransform>();
            // The frame is the target's size plus 1.5 on each side, it sits on the target and it
            // moves to sibling index 1, just after the target.
            Assert.Equal((new Vector2(101.5f, 41.5f), new Vector3(300, 200, 0), 1), (rect.sizeDelta, rect.position, frame.transform.GetSiblingIndex()));
            GridlinesImage.Instance.SetObj(null);
            // Clearing the target parks the frame off screen at local (1000,1000).
            Assert.Equal(new Vector3(1000, 1000, 0), rect.localPosition);

            // go_opens hands the given address on; it must be the last entry in
            // Application.OpenedUrls.
            new GameObject("ParentObj").AddComponent<go_open>().go_opens("http://ar.example/p/1");
            Assert.Equal("http://ar.example/p/1", Application.OpenedUrls.Last());
        }
    }
}
