/*
 * Drives the editor end to end through simulated clicks, keys and engine frames, then checks what
 * lands on disk or in the scene. SignIn boots to the login scene and optionally signs in. Open
 * then writes a project folder, sets the launcher's static fields and starts Loading.SetScene;
 * Loaded waits for the XML loader to finish. The Node, Box, Model and Marker helpers build the
 * saved XML by hand, so the same strings can be fed in and compared against what a save writes
 * back. Every test works inside a World's temp folder and must call SignIn or Open before touching
 * the UI; after a save is triggered, Saves waits for it to end.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Xunit;
using Zip = ICSharpCode.SharpZipLib.Zip;

// Saving the scene to the project XML and loading it back (scene UI), the VR publish, NeedJson's lists, Test_Pon.
public class SaveTests
{
    /// <summary>
    /// Joined log lines, passed as the failure message of the RunUntil asserts so a timed-out wait
    /// shows what the program logged.
    /// </summary>
    static string Log { get { return string.Join("\n", Debug.Lines); } }
    /// <summary>
    /// Resolves a hierarchy path through UserInput; tests compare the result with null to check
    /// that a panel is gone.
    /// </summary>
    static GameObject Go(string path) { return UserInput.Resolve(path); }
    static void Click(string path) { Click(Go(path)); }
    /// <summary>
    /// One frame after the click so the handlers' effects are visible to the next assert.
    /// </summary>
    static void Click(GameObject go) { UserInput.Click(go); Engine.Frames(1); }
    /// <summary>
    /// The key is sent with LeftControl held, so Key(KeyCode.S) is Ctrl+S; one frame follows, as
    /// with Click.
    /// </summary>
    static void Key(KeyCode key) { UserInput.Key(key, KeyCode.LeftControl); Engine.Frames(1); }
    /// <summary>
    /// Prefix of the toolbar buttons; a button name such as "scene_to_xml_op" is appended to it.
    /// </summary>
    const string Bar = "Canvas/SceneUI/TitleImage/Mask/Grid/";
    static string Read(string folder, string file) { return File.ReadAllText(Path.Combine(folder, file)); }
    /// <summary>
    /// The transform of the object named ParentObj, under which the loaded objects sit; fails if no
    /// such object exists.
    /// </summary>
    static Transform Scene { get { return GameObject.Find("ParentObj").transform; } }
    /// <summary>
    /// Formats with the invariant culture so the decimal separator is always a dot, whatever the
    /// machine's locale; e.g. V(1, 2, 3) gives "(1.00000, 2.00000, 3.00000)", the form a save is
    /// checked against.
    /// </summary>
    static string V(float x, float y, float z) { return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5})", x, y, z); }
    static readonly string Z = V(0, 0, 0);

    // A saved <node>: an object (tag Obj, layer 8) at `pos` with its uuid marker; `more`: further attributes, `inner`: child nodes.
    static string Node(string name, string pos, string more = "", string inner = "", string tag = "Obj", string uuid = null)
    {
        // Any "{T}" in `more` becomes the transform attributes of Tr(pos); without it no transform
        // is written. The uuid marker uses `uuid` when given, so Box("twin", ..., "a") carries the
        // marker "uuid:a".
        return "<node name=\"" + name + "\" tag=\"" + tag + "\" layer=\"8\" enabled=\"True\"" + more.Replace("{T}", Tr(pos)) + ">"
            + Marker("uuid:" + (uuid ?? name)) + inner + "</node>";
    }
    static string Tr(string pos, string rot = null)
    {
        // Component 0 is the Transform; the rotation defaults to V(0, 30, 0), which is why a
        // loaded node is expected with a Y angle of 30.
        return " class0=\"UnityEngine.Transform\" localPosition0=\"" + pos + "\" localRotation0=\"" + (rot ?? V(0, 30, 0)) + "\" localScale0=\"" + V(1, 1, 1) + "\"";
    }
    // A unit box collider at `pos`, turned by nothing.
    static string Box(string name, string pos, string uuid = null)
    {
        // Passes Tr(pos, Z) directly instead of "{T}", so the box has zero rotation; component 1
        // is a collider with size 1.
        return Node(name, pos, Tr(pos, Z) + " class1=\"UnityEngine.BoxCollider\" enabled1=\"True\" center1=\"(0.000000, 0.000000, 0.000000)\""
            + " contactOffset1=\"0.010000\" isTrigger1=\"False\" size1=\"(1.000000, 1.000000, 1.000000)\"", uuid: uuid);
    }
    static string Marker(string name)
    {
        // A disabled, untagged child on layer 0 whose name holds a "key:value" pair such as
        // "uuid:box" or "model:IdentifyCube.obj".
        return "<node name=\"" + name + "\" tag=\"Untagged\" layer=\"0\" enabled=\"False\"" + Tr(Z) + " />";
    }

    // A new run of the program: the statics it starts with.
    static void Fresh()
    {
        // The editor keeps state in static fields such as EditProjectUI's and the cyderel ops',
        // and these persist between tests in one process.
        World.FreshStatics();
    }

    // Boot, and sign in as `user` (null: nobody) with the permission `allowed`.
    static void SignIn(World w, string user, string allowed = null)
    {
        Fresh();
        // The server is started once per World, so a second Open in the same test reuses it.
        if (w.Server == null) w.StartServer();
        SceneManager.Load("Login");
        // Bounded wait until the asset bundle manager exists and has set isBo.
        Assert.True(Engine.RunUntil(() => AssetBundleManager.Instance != null && AssetBundleManager.Instance.isBo, 600));
        Engine.Frames(1);
        // With a game-table version of "-1" the boot moves on to the Project scene by itself, so
        // this wait comes before the early return for no user.
        if (GetTable.GetGame("version") == "-1") Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 20));
        if (user == null) return;
        // The account's password is "pw" and its role "user"; `allowed` is the permission string,
        // e.g. "工具栏/保存".
        w.AddAccount(user, "pw", "user", null, allowed);
        // The credentials are typed only once a token exists.
        Assert.True(Engine.RunUntil(() => Token.Instance.GetToken() != null, 200));
        UserInput.Type(Go("Canvas/Login/LoginAccount/AccountInputField"), user);
        UserInput.Type(Go("Canvas/Login/LoginAccount/PasswordInputField"), "pw");
        Click("Canvas/Login/LoginAccount/LoginButton");
        // Sign-in counts as done once the Project scene is active and the loading overlay is
        // hidden.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project" && !Go("Canvas/Loading").activeSelf, 600), Log);
    }

    // Boot (and sign in), then open the project <dir>/demo.xml holding `nodes` as the launcher does (its statics, the
    // folder, Loading.SetScene); `wait`: until the scene is loaded.
    static string Open(World w, string nodes, bool mr = false, string dir = "demo", bool wait = true, string user = null, string allowed = null)
    {
        SignIn(w, user, allowed);
        // These statics are what the launcher sets before opening a project: server address and
        // root from the game table, the data path without "/Assets" plus a slash, and the token.
        EditProjectUI.url_ip = GetTable.GetGame("url_ip");
        EditProjectUI.url_root = GetTable.GetGame("url_root");
        EditProjectUI.filePath = Application.dataPath.Replace("/Assets", "") + "/";
        EditProjectUI.token = Token.Instance.GetToken();
        string folder = Path.Combine(w.Temp, dir);
        // The project file wraps the given nodes in a single <root>.
        Put(folder, "demo.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><root>" + nodes + "</root>");
        // demo.txt holds the project type, "AR" or "VR".
        Put(folder, "demo.txt", mr ? "AR" : "VR");
        // Empty asset subfolders, as a real project has.
        foreach (string d in new[] { "Texture", "Source", "ABModel", "Model", "Particle", "Avi", "Data" }) Directory.CreateDirectory(Path.Combine(folder, d));
        // is_ar is set for both kinds; only is_mr and type tell AR from VR here.
        EditProjectUI.is_ar = true;
        EditProjectUI.is_mr = mr;
        EditProjectUI.type = mr ? "AR" : "VR";
        // btn_path is the folder converted by WindowsToIOS with a trailing backslash,
        // btn_pathorname adds demo.xml, and the XML loader reads that same path.
        EditProjectUI.btn_path = StartScript.WindowsToIOS(folder) + "\\";
        EditProjectUI.btn_pathorname = EditProjectUI.btn_path + "demo.xml";
        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
        ((GameObject)Object.Instantiate(AssetBundleManager.loadingObj)).GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
        // The UI scene and a non-empty createList are enough here; the XML may still be loading.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI" && SceneUI.Instance != null && SceneUI.Instance.createList.Count > 0, 100), Log);
        // With wait false the caller gets the folder mid-load, to inspect the progress bar or read
        // state before the load ends.
        return wait ? Loaded(folder) : folder;
    }
    static string Loaded(string folder)
    {
        // The loader's cancall falls back to 0 when it has finished.
        Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 600), Log);
        // Puts the pointer at the fixed screen point (960, 500) before the test acts.
        Input.mousePosition = new Vector3(960, 500, 0);
        return folder;
    }

    static void Put(string folder, string path, object content)
    {
        string file = Path.Combine(folder, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // Strings are written as text and byte arrays as bytes; any other type fails the cast.
        // Parent folders are created, e.g. for "Model/box/box.obj".
        if (content is string s) File.WriteAllText(file, s); else File.WriteAllBytes(file, (byte[])content);
    }

    // Waits for a save to run to its end (the panel gone).
    static void Saves()
    {
        // A save is over only when both the Scene_to_xml panel is gone and scene_to_xml_op.cancall
        // is 0.
        Assert.True(Engine.RunUntil(() => Go("Canvas/Scene_to_xml") == null && cyderel.scene_to_xml_op.cancall == 0, 400), Log);
    }

    [Fact]
    public void Save_writes_every_object_behind_the_progress_panel()
    {
        using (var w = new World(copyData: true))
        {
            // A child part with no tag, layer 0 and a "name:" marker; the save is expected to turn
            // that marker into its namedes attribute.
            string part = "<node name=\"part\" tag=\"Untagged\" layer=\"0\" enabled=\"True\"" + Tr(Z) + ">" + Marker("name:零件") + "</node>";
            // The collider has a non-default center and size so the saved values can be told from
            // defaults.
            string box = Node("box", V(1, 2, 3), "{T} class1=\"UnityEngine.BoxCollider\" enabled1=\"True\" center1=\"(0.000000, 0.500000, 0.000000)\" contactOffset1=\"0.010000\" isTrigger1=\"False\" size1=\"(2.000000, 1.000000, 1.000000)\"", part);
            // A model node: the model and namedes attributes plus model, name and uuid markers.
            string model = "<node name=\"示例模型\" tag=\"Obj\" layer=\"8\" enabled=\"True\" model=\"IdentifyCube.obj\" namedes=\"示例模型\"" + Tr(V(0, 0, 2)) + ">"
                + Marker("model:IdentifyCube.obj") + Marker("name:示例模型") + Marker("uuid:m1") + "</node>";
            string folder = Open(w, box + model + "<modellist name=\"IdentifyCube.obj\" />", user: "sam", allowed: "工具栏/保存");
            // Removing the file means any demo.xml found afterwards was written by this save.
            File.Delete(Path.Combine(folder, "demo.xml"));

            Click(Bar + "scene_to_xml_op");
            var slider = Go("Canvas/Scene_to_xml/BackSlider").GetComponent<Slider>();
            var text = Go("Canvas/Scene_to_xml/Text (1)").GetComponent<Text>();
            // The progress text is already set by the click that started the save.
            Assert.Equal("正在保存...", text.text);
            // A second click during the save must not open a second panel.
            Click(Bar + "scene_to_xml_op");
            Assert.Single(Go("Canvas").transform.Cast<Transform>(), t => t.name == "Scene_to_xml");
            Assert.True(Engine.RunUntil(() => text.text == "保存完成", 200));
            // The slider is at 1 to three digits once the text reports completion.
            Assert.Equal(1f, slider.value, 3);
            Saves();

            XElement root = XDocument.Load(Path.Combine(folder, "demo.xml")).Root;
            // Order kept: the box, then the model, then the model list.
            Assert.Equal(new[] { "node", "node", "modellist" }, root.Elements().Select(e => e.Name.LocalName));
            XElement b = root.Elements("node").First(), m = root.Elements("node").Last();
            Assert.Equal(new[] { "box", "Obj", "8", "True" }, new[] { "name", "tag", "layer", "enabled" }.Select(a => (string)b.Attribute(a)));
            Assert.Equal("UnityEngine.Transform", (string)b.Attribute("class0"));
            Assert.Equal(V(1, 2, 3), (string)b.Attribute("localPosition0"));
            Assert.Equal(V(0, 30, 0), (string)b.Attribute("localRotation0"));
            Assert.Equal("UnityEngine.BoxCollider", (string)b.Attribute("class1"));
            Assert.Equal("(2.000000, 1.000000, 1.000000)", (string)b.Attribute("size1"));
            // The box keeps its own uuid marker and its child part; the part's name marker is
            // inside the part, not a direct child of the box.
            Assert.Equal(new[] { "uuid:box", "part" }, b.Elements("node").Select(e => (string)e.Attribute("name")));
            Assert.Equal("零件", (string)b.Elements("node").Last().Attribute("namedes"));
            Assert.Equal(new[] { "示例模型", "IdentifyCube.obj", "示例模型" }, new[] { "name", "model", "namedes" }.Select(a => (string)m.Attribute(a)));
            Assert.Equal("IdentifyCube.obj", (string)root.Element("modellist").Attribute("name"));

            // An object named DrawLine under ParentObj must be left out of the file.
            new GameObject("DrawLine").transform.parent = Scene;
            // Ctrl+S starts the same save as the toolbar button.
            Key(KeyCode.S);
            Assert.NotNull(Go("Canvas/Scene_to_xml"));
            Saves();
            Assert.DoesNotContain("DrawLine", Read(folder, "demo.xml"));
        }
    }

    static readonly string One = Node("box", Z, "{T}");

    [Fact]
    public void Save_keeps_the_weather_of_a_VR_project_and_a_picture_of_a_project_without_one()
    {
        using (var w = new World(copyData: true))
        {
            string folder = Open(w, One);
            // Requests the project picture, written as demo.jpg.
            EditProjectUI.is_Icon = true;
            Key(KeyCode.S);
            Saves();
            // A VR project gets Data/WeatherData.txt whose name is 晴天.
            Assert.Equal("晴天", (string)JObject.Parse(Read(folder, "Data/WeatherData.txt"))["name"]);
            var picture = new Texture2D(2, 2);
            // LoadImage decodes the JPEG; a width over 100 shows an actual picture was written.
            Assert.True(picture.LoadImage(File.ReadAllBytes(Path.Combine(folder, "demo.jpg"))) && picture.width > 100);
        }
    }

    [Fact]
    public void After_the_save_the_editor_quits_or_goes_back_to_the_launcher_or_previews()
    {
        using (var w = new World(copyData: true))
        {
            string folder = Open(w, One);
            // Deleted so its reappearance marks the save triggered by closing.
            File.Delete(Path.Combine(folder, "demo.xml"));
            Click("Canvas/SceneUI/TitleImage/CloseButton");
            // Confirming the quit saves first: the panel shows, then the file appears.
            Click("Canvas/QuitHintUI/ConfirmButton");
            Assert.NotNull(Go("Canvas/Scene_to_xml"));
            Assert.True(Engine.RunUntil(() => File.Exists(Path.Combine(folder, "demo.xml")), 100));
            float saved = Time.time;
            Assert.True(Engine.RunUntil(() => Engine.Quit, 100));
            // The quit follows between 1.3 and 1.5 seconds after the file is written.
            Assert.InRange(Time.time - saved, 1.3f, 1.5f);
            Assert.True(SceneUI.isbool);

            // A second project folder in the same World; SignIn runs Fresh again.
            Open(w, One, dir: "b");
            Key(KeyCode.N);
            // Ctrl+N then confirm saves and returns to the Project scene.
            Click("Canvas/BackprjUI/ConfirmButton");
            Assert.NotNull(Go("Canvas/Scene_to_xml"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 200), Log);

            Open(w, One, dir: "c");
            // Ctrl+P saves and then starts the preview, which sets ARPlay_op.cancall to 1.
            Key(KeyCode.P);
            Assert.NotNull(Go("Canvas/Scene_to_xml"));
            Assert.True(Engine.RunUntil(() => cyderel.ARPlay_op.cancall == 1, 200), Log);
        }
    }


    [Fact]
    public void Publish_copies_a_VR_project_to_the_chosen_folder_and_shows_its_address()
    {
        using (var w = new World(copyData: true))
        {
            string folder = Open(w, One);
            Click(Bar + "export_vr_op");
            Transform ui = Go("Canvas/exportUI").transform;
            // The export panel starts below the screen, between -1080 and -500, and reaches zero
            // after 10 frames.
            Assert.InRange(ui.localPosition.y, -1080f, -500f);
            Engine.Frames(10);
            Assert.Equal(Vector3.zero, ui.localPosition);
            // The VR export button cannot be pressed in this panel.
            Assert.False(Go("Canvas/exportUI/export_VR").GetComponent<Button>().interactable);

            string to = Path.Combine(w.Temp, "vr1");
            // World.Answer supplies `to` as the folder chosen during the Release click.
            World.Answer(to, () => Click("Canvas/exportUI/Release"));
            // The project file, its type file and asset folders are copied to the chosen folder.
            Assert.True(File.Exists(Path.Combine(to, "demo.xml")) && File.Exists(Path.Combine(to, "demo.txt")) && Directory.Exists(Path.Combine(to, "Texture")));
            Assert.Equal(to, Application.OpenedUrls.Last());
            Assert.Equal(to, Go("Canvas/vr2UI/url").GetComponent<Text>().text);
            Engine.Frames(10);
            // After publishing, the export panel slides back to -1080 and vr2UI takes its place at
            // zero.
            Assert.Equal(-1080f, ui.localPosition.y);
            Transform vr2 = Go("Canvas/vr2UI").transform;
            Assert.Equal(Vector3.zero, vr2.localPosition);

            Application.OpenedUrls.Clear();
            // The button in vr2UI opens the address again and copies it to the clipboard, then the
            // panel slides away.
            Click("Canvas/vr2UI/Image/btn");
            Assert.Equal(new[] { to }, Application.OpenedUrls);
            Assert.Equal(to, GUIUtility.systemCopyBuffer);
            Engine.Frames(10);
            Assert.Equal(-1080f, vr2.localPosition.y);

            Click(Bar + "export_vr_op");
            // A second export click destroys both old panels (Unity's destroyed objects compare
            // equal to null) and creates one new panel of each.
            Assert.True(ui == null && vr2 == null);
            Assert.Equal(new[] { "exportUI", "vr2UI" }, Go("Canvas").transform.Cast<Transform>().Select(t => t.name).Where(n => n == "exportUI" || n == "vr2UI"));
        }
    }

    static string Model(string name, string model, string pos, string more = "", string tag = "Obj")
    {
        // Unlike Node, `more` is appended after the transform with no "{T}" step; namedes repeats
        // the name, and the markers carry the model file, the name and a uuid equal to the name.
        return "<node name=\"" + name + "\" tag=\"" + tag + "\" layer=\"8\" enabled=\"True\" model=\"" + model + "\" namedes=\"" + name + "\"" + Tr(pos) + more + ">"
            + Marker("model:" + model) + Marker("name:" + name) + Marker("uuid:" + name) + "</node>";
    }

    [Fact]
    public void Opening_the_editor_rebuilds_the_scene_with_its_pictures_and_models()
    {
        using (var w = new World(copyData: true))
        {
            string folder = Path.Combine(w.Temp, "demo");
            // A 3 by 2 picture; notes.txt beside it is not a picture, and only one entry is
            // expected in xml_to_scene.dirss.
            Put(folder, "Texture/a.png", new Texture2D(3, 2).EncodeToPNG());
            Put(folder, "Texture/notes.txt", "x");
            // A single-triangle OBJ model.
            Put(folder, "Model/box/box.obj", "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            // Bundle files written as text naming the prefab and its components.
            Put(folder, "ABModel/crate/crate_prefab.unity3d", "crate\n  MeshFilter\n  MeshRenderer\n");
            Put(folder, "Particle/fire/fire_particle.unity3d", "fire\n  ParticleSystem\n");
            // "&|n" separates product ids, so "p77&|n" yields "p77" as the first id, the value
            // expected on the crate's fbxObj.
            Put(folder, "Data/NoisyData.txt", "[{\"type\":\"crate\",\"path\":\"p77&|n\"}]");
            // _MainTex "a.png_textured" names Texture/a.png, and the loaded texture keeps that
            // name; the color is (1, 0.5, 1, 1).
            string pic = Node("pic", V(0, 1, 0), "{T} class1=\"UnityEngine.MeshRenderer\" enabled1=\"True\" lenght1=\"1\" _EmissionColor_1_0=\"RGBA(0.000, 0.000, 0.000, 1.000)\" _Metallic_1_0=\"0\""
                + " _Glossiness_1_0=\"0.5\" _MainTex_1_0=\"a.png_textured\" _Color_1_0=\"RGBA(1.000, 0.500, 1.000, 1.000)\" _BumpMap_1_0=\"false\"", tag: "Texture");
            // The color "RGBA(red)" cannot be parsed, which is logged as "str_to_rgb 出错！", while
            // the other values still apply; type1 0 is LightType.Spot.
            string lamp = Node("lamp", V(0, 3, 0), "{T} class1=\"UnityEngine.Light\" intensity1=\"1.5\" type1=\"0\" enabled1=\"True\" bounceIntensity1=\"1\" shadows1=\"0\""
                + " shadowStrength1=\"1\" color1=\"RGBA(red)\" range1=\"10\" spotAngle1=\"30\"", tag: "Light");
            string nodes = pic + lamp + Model("boxy", "box.obj", V(2, 0, 0)) + Model("crate", "crate_prefab.unity3d", V(4, 0, 0), tag: "Fbx")
                + Model("fire", "fire_particle.unity3d", V(6, 0, 0), tag: "particle")
                + "<modellist name=\"box.obj\" /><modellist name=\"crate_prefab.unity3d\" /><modellist name=\"fire_particle.unity3d\" />";
            // Not waiting, so the progress bar can be seen before and after the load.
            Open(w, nodes, wait: false);
            Transform bar = Go("Canvas/ProgressBarUI_xml_loader").transform;
            var text = bar.Find("ProgressBarUI_xml_loader/Text (1)").GetComponent<Text>();
            Assert.Equal("正在处理", text.text);
            Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 600), Log);
            Assert.Equal("完成创建", text.text);
            Assert.Equal(1f, bar.Find("ProgressBarUI_xml_loader/BackSlider").GetComponent<Slider>().value);
            // Once complete, the bar is shrunk to zero scale instead of being removed.
            Assert.Equal(Vector3.zero, bar.localScale);

            // The children appear in file order, and each name equals the uuid read back from its
            // marker; a mismatch yields "" and fails.
            Assert.Equal(new[] { "pic", "lamp", "boxy", "crate", "fire" }, Scene.Cast<Transform>().Select(t => t.name == StartScript.GetUUID(t.gameObject) ? t.name : ""));
            Assert.Equal(new Vector3(2, 0, 0), Scene.Find("boxy").position);
            // The 30 degrees come from Tr's default rotation.
            Assert.Equal(30f, Scene.Find("pic").localEulerAngles.y, 3);
            Material m = Scene.Find("pic").GetComponent<MeshRenderer>().material;
            Assert.Equal(3, m.mainTexture.width);
            Assert.Equal("a.png_textured", m.mainTexture.name);
            Assert.Equal(new Color(1, 0.5f, 1, 1), m.color);
            Assert.Single(xml_to_scene.dirss);
            // pathDic maps the texture key to its project-relative path.
            Assert.Equal("Texture\\a.png", NeedJson.pathDic["Texture\\a.png"]);
            Light light = Scene.Find("lamp").GetComponent<Light>();
            Assert.Contains("str_to_rgb 出错！", Debug.Lines);
            Assert.Equal(new object[] { LightType.Spot, 1.5f, 10f, 30f }, new object[] { light.type, light.intensity, light.range, light.spotAngle });

            // ParentObjcopy holds one template per modellist entry, named after the file; the
            // particle template is inactive, and the fire node gets its own particle clone.
            Transform copies = GameObject.Find("ParentObjcopy").transform;
            Assert.NotNull(copies.Find("box.obj").GetComponent<OBJ>());
            Assert.Equal("p77", copies.Find("crate_prefab.unity3d").GetComponent<fbxObj>().productId);
            Assert.False(copies.Find("fire_particle.unity3d").gameObject.activeSelf);
            Assert.NotNull(Scene.Find("fire/particle(Clone)"));
        }
    }

    [Fact]
    public void Selecting_an_object_shows_its_distances_along_its_axes()
    {
        using (var w = new World(copyData: true))
        {
            // twin carries a's uuid and near overlaps a; b lies on the +X side, 3 units away.
            Open(w, Box("a", V(0, 1, 0)) + Box("b", V(3, 1, 0)) + Box("twin", V(0, 1, 3), "a")
                + Box("near", V(0, 1, -0.55f)));
            Transform a = Scene.Find("a");
            // Selects a; the distance display needs a few frames to follow.
            Hitinfo.Instance.GetTransform(a.gameObject, true);
            Engine.Frames(6);
            Test_Pon pon = Test_Pon.Instance;
            Assert.Equal(a, pon.transform.parent);
            Assert.True(pon.textPlusY.enabled);
            // Only one label is shown, reading 2.50; b's near face is 3 - 0.5 = 2.5 from a's
            // center.
            Assert.Equal("2.50<color=#00FF01FF>米</color>", pon.textPlusY.text);
            // The label sits at the screen point halfway along, (1.25, 1, 0).
            Assert.Equal(lightCamera.fc.GetComponent<Camera>().WorldToScreenPoint(new Vector3(1.25f, 1, 0)), pon.textPlusY.transform.position);
            // The matching line has length 5, twice the 2.5, and its thin sides are 0.01.
            Assert.Equal(new Vector3(0.01f, 5f, 0.01f), pon.transform.Find("CubeY").localScale);
            Assert.All(new[] { pon.textPlusX, pon.textMinusX, pon.textMinusY, pon.textPlusZ, pon.textMinusZ }, t => Assert.False(t.enabled));
            Assert.All(new[] { "CubeX", "Cube_X", "Cube_Y", "CubeZ", "Cube_Z" }, c => Assert.Equal(0f, pon.transform.Find(c).localScale.y));

            // Passing null hides the display: zero scale and the label off.
            pon.GetObj(null);
            Engine.Frames(1);
            Assert.Equal(Vector3.zero, pon.transform.localScale);
            Assert.False(pon.textPlusY.enabled);
        }
    }

    [Fact]
    public void NeedJson_keeps_asset_paths_relative_to_the_project_in_arData()
    {
        using (var w = new World(copyData: true))
        {
            string folder = Open(w, One);
            NeedJson n = NeedJson.Instance;
            // Cleared so only the paths set below count.
            NeedJson.pathDic.Clear();
            // The project folder prefix is stripped, leaving "Texture\\a.png".
            n.SetPathList("pic", EditProjectUI.btn_path + "Texture\\a.png");
            // A leading slash is dropped and slashes become backslashes, giving "Source\\s.mp3".
            n.SetPathList("song", "/Source/s.mp3");
            // An empty key or an empty path is not kept.
            n.SetPathList("", "Texture\\x.png");
            n.SetPathList("gone", "");
            // The bundle and video paths set here are absent from the expected arData.
            n.SetPathList("crate", "ABModel\\crate\\crate_prefab.unity3d");
            n.SetPathList("clip", "Avi\\v.mp4");
            n.GetPathList("clip");
            // An OBJ component on a scene object adds its model path under the object's name, with
            // its letter case kept.
            Scene.Find("box").gameObject.AddComponent<OBJ>().objPath = EditProjectUI.btn_path + "Model/BOX/BOX.obj";
            // SetJson writes Data/arData.txt; GetJson reads it back into pathDic, giving the same
            // map.
            n.SetJson();
            var expected = new Dictionary<string, string> { { "pic", "Texture\\a.png" }, { "song", "Source\\s.mp3" }, { "box", "Model\\BOX\\BOX.obj" } };
            Assert.Equal(expected, JArray.Parse(Read(folder, "Data/arData.txt")).ToDictionary(j => (string)j["type"], j => (string)j["path"]));
            NeedJson.pathDic.Clear();
            n.GetJson();
            Assert.Equal(expected, NeedJson.pathDic);
        }
    }

    [Fact]
    public void NeedJson_keeps_display_names_product_ids_and_files_to_delete_in_Data()
    {
        using (var w = new World(copyData: true))
        {
            string folder = Open(w, One);
            NeedJson n = NeedJson.Instance;
            // GetName looks the name up by the file name without its extension.
            n.SetName("箱", "crate.obj");
            n.SetName("木箱", "crate.obj");   // a new name for the same file is written too
            // "&|n" splits the value into the ids "p1" and "p2".
            n.SetNoisyPathList("crate", "p1&|np2");
            // Stored with false, "draft" is not found after reloading.
            n.SetNoisyPathList("draft", "p3", false);
            Assert.Equal(new[] { "p1", "p2" }, n.GetNoisyPathList("crate"));
            Assert.Empty(n.GetNoisyPathList("none"));
            // The overload taking true returns whether the key exists rather than the list.
            Assert.False(n.GetNoisyPathList("none", true));
            string old = Path.Combine(folder, "Texture", "old.png"), later = Path.Combine(folder, "Texture", "later.png");
            File.WriteAllText(old, "x");
            // Records the file, and an archive path, for later deletion.
            n.AddDestroy(old, Path.Combine(folder, "old.zip"));

            // A new component has no in-memory state, so the values below come from the files in
            // Data.
            n = new GameObject("again").AddComponent<NeedJson>();
            Assert.Equal("木箱", n.GetName("crate"));
            Assert.Equal("", n.GetName("none"));
            n.GetNoisyJson();
            Assert.Equal(new[] { "p1", "p2" }, n.GetNoisyPathList("crate"));
            Assert.False(n.GetNoisyPathList("draft", true));
            // GetDestroyData deletes the recorded files and empties the list.
            n.GetDestroyData();
            Assert.False(File.Exists(old));
            // Afterwards the list holds only the newly added path.
            n.AddDestroy(later, "");
            Assert.Equal(new[] { later }, JArray.Parse(Read(folder, "Data/DestroyData.txt")).Select(j => (string)j["texturepath"]));
        }
    }

    // The template folder is a Windows path ("D:\\ppp\\AR名片模板") that no folder here answers to: the archive holds its top entry.
    [Fact]
    public void Source_button_zips_the_business_card_template_folder()
    {
        using (var w = new World(copyData: true))
        {
            // A frame passes before the click so the component can set up its button.
            var source = new GameObject("source").AddComponent<Source>();
            source.but1 = new GameObject("but1").AddComponent<Button>();
            Engine.Frames(1);
            UserInput.Click(source.but1.gameObject);
            using (var zip = new Zip.ZipFile(Application.dataPath + "/AR名片模板.zip"))
                Assert.Equal(new[] { "AR名片模板/" }, zip.Cast<Zip.ZipEntry>().Select(e => e.Name));
        }
    }

    [Fact]
    public void Ending_a_preview_clears_the_scene_and_builds_it_again()
    {
        using (var w = new World(copyData: true))
        {
            Open(w, Box("a", V(0, 1, 0)) + Model("示例模型", "IdentifyCube.obj", V(2, 0, 0)) + "<modellist name=\"IdentifyCube.obj\" />");
            GameObject before = Scene.Find("a").gameObject;
            // The hierarchy's row count, to compare after the rebuild.
            int rows = HierarchyUI.Instance.onObjList.Count;
            Key(KeyCode.P);
            Assert.True(Engine.RunUntil(() => cyderel.ARPlay_op.cancall == 1, 200), Log);
            // An object by this name, made during the preview, must be removed when it ends.
            new GameObject("rotateCenter");
            bool fired = false;
            CommonComponent.TimerController.AddTimer(1, () => fired = true);   // a wait of the running graph
            // Ending the preview empties the hierarchy at once and rebuilds the scene through the
            // XML loader.
            cyderel.ARPlay_op.inactive();
            Assert.Empty(HierarchyUI.Instance.onObjList);
            Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 600), Log);
            // The pending timer was cleared, so it never fired.
            Assert.False(fired);
            Assert.Null(GameObject.Find("rotateCenter"));
            // The old object was destroyed; the rebuilt one is a new object.
            Assert.True(before == null);
            Assert.Equal(new[] { "a", "示例模型" }, Scene.Cast<Transform>().Select(t => t.name));
            Assert.Equal(new Vector3(2, 0, 0), Scene.Find("示例模型").position);
            // One template for the model, not a second copy.
            Assert.Single(GameObject.Find("ParentObjcopy").transform.Cast<Transform>(), t => t.name == "IdentifyCube.obj");
            Assert.Equal(rows, HierarchyUI.Instance.onObjList.Count);
        }
    }

    [Fact]
    public void The_VR_edition_makes_objects_usable_and_stands_the_camera_over_the_start_point()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            string table = Path.Combine(w.Data, "StreamingAssets", "Table", "GameTable.txt");
            // Version -1 makes the boot go on to the Project scene by itself, as SignIn waits for.
            File.WriteAllText(table, File.ReadAllText(table).Replace("version   0", "version   -1"));
            string ui = Path.Combine(w.Data, "Scenes", "UI");
            File.Move(Path.Combine(ui, "06-shell"), Path.Combine(ui, "00-shell"));   // as ShellTests: lightCamera wakes before SceenUIl
            string folder = Path.Combine(w.Temp, "demo");
            // A graph for object a: its left node carries the vector (2, 2, 2) and its right node
            // "点击", linked from r1 to l1; using and releasing a should set its scale to (2, 2, 2).
            Put(folder, "data.txt", "[{\"id\":\"A\",\"name\":\"a\",\"type\":1,\"graphObjID\":\"a\",\"leftNodeList\":[{\"id\":\"l1\",\"nodeValue\":5,\"index\":0,"
                + "\"vectorData\":{\"vector_x_Value\":2,\"vector_y_Value\":2,\"vector_z_Value\":2,\"time_Value\":0}}],\"rightNodeList\":[{\"id\":\"r1\",\"nodeName\":\"点击\",\"index\":0}]}]\n"
                + "[{\"id\":\"L\",\"nodeStartID\":\"r1\",\"nodeEndID\":\"l1\"}]\n[]\n");
            float floor = 0;
            Open(w, Box("初始点", V(2, 0, 3)) + Box("a", V(0, 1, 0)), wait: false);
            // The floor height is read before loading ends, to compare with the height afterwards.
            floor = GameObject.Find("diban").transform.position.y;
            Loaded(folder);
            Transform a = Scene.Find("a");
            // Objects become kinematic without gravity and usable.
            Assert.True(a.GetComponent<Rigidbody>().isKinematic && !a.GetComponent<Rigidbody>().useGravity);
            Assert.True(a.GetComponent<vrcontrol>().isUsable);
            Camera vr = lightCamera.Instance.vrcamera.GetComponent<Camera>();
            Assert.True(vr.gameObject.activeSelf);
            // The camera stands over 初始点, at x 2 and z 3.
            Assert.Equal(new Vector2(2, 3), new Vector2(vr.transform.position.x, vr.transform.position.z));
            // After loading, the floor sits 0.2 higher and its terrain is disabled.
            Assert.Equal(floor + 0.2f, GameObject.Find("diban").transform.position.y, 4);
            Assert.False(GameObject.Find("diban").GetComponent<Terrain>().enabled);

            a.GetComponent<vrcontrol>().StartUsing(null);
            a.GetComponent<vrcontrol>().StopUsing(null);
            // Two frames for the graph to apply the scale.
            Engine.Frames(2);
            Assert.Equal(new Vector3(2, 2, 2), a.localScale);
        }
    }

    // The objects of the scene: name, transform, and a sound's file or a video's settings (not the selection's own group,
    // which SelectObjects makes again as soon as the marker is back).
    static string[] Snapshot()
    {
        // Absent components give null, which string.Join writes as empty; a sound object's line
        // ends "s.mp3 " with a trailing space from the empty video part.
        return Scene.Cast<Transform>().Where(t => t.name != "SelectedObjGroup").Select(t => string.Join(" ", t.name, t.position.ToString("F3"), t.eulerAngles.ToString("F1"), t.localScale.ToString("F3"),
            t.GetComponent<MusicPlayer>()?.path, t.GetComponent<VideoModel>() is VideoModel v ? v.url + " " + v.shape + " " + v.trigger + " " + v.isLoop : "")).ToArray();
    }

    // A project from the AR template, a sound, a video and a 3D text added, the sample model moved, saved, and opened again from the
    // launcher's list: the same objects come back.
    [Fact]
    public void A_saved_project_opens_again_with_the_same_objects()
    {
        using (var w = new World(copyData: true))
        {
            const string L = "Canvas/EditProjectUI/", NP = L + "NewProjectUI/", Grid = "Canvas/AttributeUI/Mask/Grid/";
            // Signs in with permission to create AR projects.
            SignIn(w, "ann", "引导界面/AR工程");
            Click(L + "SelectProjectUI/ARButton");
            // Creates "t1" from the first example template.
            Click(NP + "Image/Scroll View/Viewport/Content/ExampleObj1");
            UserInput.Type(Go(NP + "NameInputField"), "t1");
            Click(NP + "FoundButton");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI", 100), Log);
            // The new project's folder is named after the project.
            string folder = Loaded(Path.Combine(w.Temp, "t1"));
            // The sound file must exist before its name is typed into the panel.
            Put(folder, "Source/s.mp3", "data");
            // test_global._a activates an op by its name, here the sound tool.
            test_global._a("cyderel.Sound_op", "active");
            Engine.Frames(1);
            UserInput.Type(Go(Grid + "SoundUI/SoundUI/NameInputField"), "s.mp3");
            test_global._a("cyderel.video_op", "active");
            Engine.Frames(1);
            UserInput.Type(Go(Grid + "VideoEditPanel/VideoEditPanel/PathInputField"), "http://v.example/a.mp4");
            // The trigger toggle is set by typing "true".
            UserInput.Type(Go(Grid + "VideoEditPanel/VideoEditPanel/Trigger/Toggle_ToObject"), "true");
            test_global._a("cyderel.TEXT_bianji_op", "active");
            Engine.Frames(1);
            VideoModel video = Scene.GetComponentsInChildren<VideoModel>().Single();
            video.shape = VideoShapeType.Sphere;   // (an AR project's panel hides the shape and the loop)
            video.isLoop = true;
            Scene.Find("示例模型").position = new Vector3(1, 0, 2);
            string[] before = Snapshot();
            Assert.Equal(new[] { "识别图", "示例模型" }, before.Take(2).Select(x => x.Split(' ')[0]));   // the template's empty scene got the marker
            Assert.Contains(before, x => x.EndsWith(" s.mp3 "));
            Assert.Contains(before, x => x.EndsWith(" http://v.example/a.mp4 Sphere ToObject True"));
            Assert.Contains(before, x => x.StartsWith("3D文字"));
            Key(KeyCode.S);
            Saves();
            // The save writes the asset paths to arData, and they include Texture.
            Assert.Contains("Texture", Read(folder, "Data/arData.txt"));

            Key(KeyCode.N);
            // Even with cancel, the editor returns to the Project scene.
            Click("Canvas/BackprjUI/CancelButton");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 100), Log);
            Engine.Frames(2);
            Click(L + "SelectProjectUI/ARButton");
            Click(L + "EditUI/OpenProjectButton");
            // Reopens the project from the list row named "t1.xmlanniu".
            Click(L + "OpenProjectUI/Scroll View/Viewport/Content/t1.xmlanniu/OpenButton");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI", 100), Log);
            Loaded(folder);
            // Name, transform, sound and video settings all match the values before saving.
            Assert.Equal(before, Snapshot());
        }
    }
}
