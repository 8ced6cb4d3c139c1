/*
 * Each test builds a program with Editor, which starts a server, optionally signs in, writes a
 * project folder through Write and opens it through Loading until the UI scene has filled
 * SceneUI's creation list. The tests then drive the scene through UserInput clicks and typing, and
 * let Engine advance frames so that scale animations and removed objects settle before asserting.
 * Helpers find panel objects by hierarchy path under P and W. Proj and the EditProjectUI statics
 * are shared state that Editor sets for each test, so every test calls Editor before any helper
 * that reads them.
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

// Import and the project's assets panel (scene UI): the panel's groups of files, search, press and delete, the import
// wizard with its open dialog answered on the display, and the refresh that other panels call.
public class ImportTests
{
    /// <summary>
    /// These are hierarchy prefixes: P is the assets panel inside the inspector and W is the import
    /// wizard. Each ends with a slash, so a child's name is appended directly.
    /// </summary>
    const string P = "Canvas/InspectorUI/Grid/ProjectUI/", W = "Canvas/ImportUI/";
    /// <summary>
    /// Permission entries take the form "name/number", and the tests read the number as megabytes,
    /// so 100 becomes 104857600 bytes and 0.5 becomes 524288 in the browse test.
    /// </summary>
    static readonly string[] Sizes = { "单次模型导入大小/100", "单次图片导入大小/0.5", "单次音频导入大小/4", "单次视频导入大小/300" };
    static string Proj;   // the open project's folder

    // A fresh program with its server, signed in with these permissions (or not at all), then a project holding these
    // files (see Write) opened in the editor as the launcher opens one.
    static World Editor(string user, string[] permissions, params string[] files)
    {
        var w = new World(copyData: true);
        w.StartServer();
        // A null user skips the account, so Launch runs without a sign-in and the permissions are
        // dropped; Editor(null, null, ...) relies on this.
        if (user != null) w.AddAccount(user, "pw", "user", null, permissions);
        World.Launch(user);
        // The project lives in projects/p under the World's temporary folder, so Proj is set again
        // for each World before any file is written into it.
        Proj = Path.Combine(w.Temp, "projects", "p");
        // Every kind folder is created up front, even one that gets no file, so the panel can read
        // each of them; the refresh test later deletes Avi and Source to cover a missing one.
        foreach (string d in new[] { "Texture", "Source", "ABModel", "Model", "Particle", "Avi", "Data" }) Directory.CreateDirectory(Path.Combine(Proj, d));
        foreach (string f in files) Write(Proj, f);
        // An xml with an empty root and a p.txt holding "AR" make a minimal project. The statics
        // below are set before loading, and the same xml path is handed to the scene reader.
        File.WriteAllText(Path.Combine(Proj, "p.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>");
        File.WriteAllText(Path.Combine(Proj, "p.txt"), "AR");
        EditProjectUI.is_ar = true;
        EditProjectUI.is_mr = false;
        EditProjectUI.type = "AR";
        // btn_path is the converted project folder with a trailing backslash so names can be
        // appended to it; a picture tile's objIP later starts with this string.
        EditProjectUI.btn_path = StartScript.WindowsToIOS(Proj) + "\\";
        EditProjectUI.btn_pathorname = EditProjectUI.btn_path + "p.xml";
        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
        // Loading is created from the bundle manager's prefab and opens the project as AR. The
        // wait ends when the UI scene is active and SceneUI's list is non-empty; on timeout the
        // log lines become the failure message.
        var loading = (GameObject)UnityEngine.Object.Instantiate(AssetBundleManager.loadingObj);
        loading.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI" && SceneUI.Instance != null && SceneUI.Instance.createList.Count > 0, 100),
            string.Join("\n", Debug.Lines));
        // Two more frames let the panels in that scene fill their groups before any test looks at
        // them.
        Engine.Frames(2);
        return w;
    }

    // "dir/name=text" writes a text file ('|' a new line), "dir/name:N" a file of N bytes, "dir/name" a small picture.
    static string Write(string folder, string spec)
    {
        // rel is the text before the first '=' or ':'. For the mtl spec in the copy test, the '='
        // comes before the ':' of C:\maps, so rel is "in/m.mtl" and the whole Windows path stays
        // in the text.
        string rel = spec.Split('=', ':')[0], path = Path.Combine(folder, rel);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // A spec holding '=' is always written as text, even when that text contains ':', because
        // this check runs before the size branch.
        if (spec.Contains("=")) File.WriteAllText(path, spec.Substring(rel.Length + 1).Replace("|", "\n"));
        else if (spec.Contains(":")) using (var s = File.Create(path)) s.SetLength(long.Parse(spec.Substring(rel.Length + 1)));
        else File.Copy(Path.Combine(Application.dataPath, "LightPrefabs", "Mp4Prefabs", "mp4.png"), path);
        // Returns the full path so a test can hand it to the open dialog.
        return path;
    }

    static GameObject Find(string path) { return UserInput.Resolve(path); }
    static void Click(string path) { UserInput.Click(Find(path)); Engine.Frames(1); }
    static void Click(GameObject go) { UserInput.Click(go); Engine.Frames(1); }
    static Transform Group(string title) { return Find(P + "LocalImage/Mask/ParentGrid/" + title).transform; }
    /// <summary>
    /// A group's tiles are its direct children that carry AssetsOnDrag; other children of the group
    /// are not counted.
    /// </summary>
    static GameObject[] TilesOf(string title) { return Group(title).Cast<Transform>().Where(t => t.GetComponent<AssetsOnDrag>()).Select(t => t.gameObject).ToArray(); }
    /// <summary>
    /// Tiles lists every tile, shown or not, as file names sorted ordinally, so capitals come
    /// first: "Car,Chair,box.obj".
    /// </summary>
    static string Tiles(string title) { return string.Join(",", TilesOf(title).Select(g => Path.GetFileName(g.name)).OrderBy(n => n, StringComparer.Ordinal)); }
    /// <summary>
    /// Single searches all five groups, so a name found twice or not at all throws; the names in
    /// each test's project must be unique across groups.
    /// </summary>
    static GameObject Tile(string name) { return new[] { "图片", "音频", "模型", "视频", "特效" }.SelectMany(TilesOf).Single(g => Path.GetFileName(g.name) == name); }
    static AssetsOnDrag Drag(string name) { return Tile(name).GetComponent<AssetsOnDrag>(); }
    /// <summary>
    /// Unlike Tiles, Shown takes only active tiles and keeps the object name as it is; a folded
    /// group yields an empty string.
    /// </summary>
    static string Shown(string title) { return string.Join(",", TilesOf(title).Where(g => g.activeSelf).Select(g => g.name).OrderBy(n => n, StringComparer.Ordinal)); }
    /// <summary>
    /// Clicking the title child toggles the group, so a second call folds it again.
    /// </summary>
    static void Unfold(string title) { Click(Group(title).Find(title).gameObject); }
    static float Scale(string path) { return Find(path).transform.localScale.x; }
    static Button Button(string path) { return Find(path).GetComponent<Button>(); }

    // The wizard anew from the Import button, at step 2 for a kind (its toggle; the model is the default).
    static void Step2(string toggle)
    {
        Click(P + "LocalImage/ImportButton");
        // Eight frames let the wizard's opening scale finish before its toggles are clicked.
        Engine.Frames(8);
        // ModelToggle is already on when the wizard opens, so only the other kinds need a click.
        if (toggle != "ModelToggle") Click(W + "UI1/" + toggle);
        Click(W + "UI1/NextButton");
    }

    [Fact]
    public void Editor_start_hides_the_delete_question_and_fills_the_panel_by_kind_folded()
    {
        // Some files here get no tile: null.png, notes.txt, x.wav, x.mkv and the Point, Texture
        // and Spot_light model folders. Name.txt files give folder tiles their names, and
        // NoisyData.txt supplies a productId.
        using (Editor(null, null, "Texture/a.png", "Texture/sub/b.jpg", "Texture/null.png", "Texture/notes.txt=x",
            "Model/chair/chair.obj=o", "Model/chair/chair.png", "Model/chair/Name.txt=Chair|second", "Model/chair/map/wood.png",
            "Model/box/box.obj=o", "Model/Point/Point.obj=o", "Model/Texture/1x1mian.obj=o", "Model/Spot_light/s.obj=o",
            "ABModel/car/car_prefab.unity3d=x", "ABModel/car/car.jpg", "ABModel/car/Name.txt=Car",
            "Source/s.mp3=x", "Source/x.wav=x", "Source/more/t.mp3=x", "Avi/v.mp4=x", "Avi/w.avi=x", "Avi/x.mkv=x",
            "Particle/fire/fire_particle.unity3d=x", "Particle/fire/fire.png", "Particle/fire/Name.txt=Fire",
            "Data/NoisyData.txt=[{\"type\":\"car\",\"path\":\"P123\"}]"))
        {
            // The "delete?" question waits hidden over the whole canvas; a second start of it is ignored, inactive() ends it.
            var hint = Find("Canvas/DeleteHintUI");
            var rect = hint.GetComponent<RectTransform>();
            Assert.False(hint.activeSelf);
            Assert.True(rect.anchorMin == Vector2.zero && rect.anchorMax == Vector2.one && rect.offsetMin == Vector2.zero && rect.offsetMax == Vector2.zero);
            test_global._a("cyderel.DeleteHint_op", "active");
            Assert.Single(Find("Canvas").transform.Cast<Transform>(), t => t.name == "DeleteHintUI");

            // Pictures are also gathered from subfolders and from model folders (b.jpg, chair.png,
            // wood.png), while null.png and the txt file are left out.
            Assert.Equal("a.png,b.jpg,chair.png,wood.png", Tiles("图片"));
            Assert.Equal("s.mp3,t.mp3", Tiles("音频"));
            // A folder tile takes the first line of its Name.txt (Chair, not second). box has no
            // Name.txt and shows its obj name, and the Point, Texture and Spot_light folders give
            // no tile.
            Assert.Equal("Car,Chair,box.obj", Tiles("模型"));
            Assert.Equal("v.mp4,w.avi", Tiles("视频"));
            Assert.Equal("Fire", Tiles("特效"));
            // Every group starts folded, so no tile is active.
            Assert.Equal("", Shown("图片") + Shown("模型") + Shown("音频") + Shown("视频") + Shown("特效"));

            var a = Drag("a.png");
            // A picture tile targets the 1x1mian.obj model in Model/Texture, addressed through
            // btn_path, and carries its own file as the texture.
            Assert.Equal(new[] { "1x1mian.obj", EditProjectUI.btn_path + "Model/Texture/1x1mian.obj", Path.Combine(Proj, "Texture", "a.png") }, new[] { a.objName, a.objIP, a.objTexture });
            Assert.NotNull(a.texture);
            var chair = Drag("Chair");
            Assert.Equal(new[] { "chair.obj", Path.Combine(Proj, "Model", "chair", "chair.obj"), Path.Combine(Proj, "Model", "chair", "chair.png") }, new[] { chair.objName, chair.objIP, chair.objTexture });
            // A model folder without a picture gets an empty texture path.
            Assert.Equal("", Drag("box.obj").objTexture);
            var car = Drag("Car");
            // The car's P123 comes from the NoisyData.txt entry whose type is car; the particle,
            // with no such entry, gets eight zeros.
            Assert.Equal(new[] { "car_prefab.unity3d", Path.Combine(Proj, "ABModel", "car", "car.jpg"), "P123" }, new[] { car.objName, car.objTexture, car.productId });
            // Sounds and videos use fixed object names and the bundled icons under
            // Application.dataPath, whatever the file is called; an mp4 gets the avi prefab's
            // icon.
            Assert.Equal(new[] { "sounds.mp3", Application.dataPath + "/LightPrefabs/Mp4Prefabs/mp4.png" }, new[] { Drag("s.mp3").objName, Drag("s.mp3").objTexture });
            Assert.Equal(new[] { "VideoObject.avi", Application.dataPath + "/LightPrefabs/AVIPrefabs/avi.png" }, new[] { Drag("v.mp4").objName, Drag("v.mp4").objTexture });
            var fire = Drag("Fire");
            Assert.Equal(new[] { "fire_particle.unity3d", Path.Combine(Proj, "Particle", "fire", "fire.png"), "00000000" }, new[] { fire.objName, fire.objTexture, fire.productId });

            // A title unfolds its group (arrow down) and folds it again.
            var arrow = Group("模型").Find("模型/Button/Image");
            // A folded arrow sits at 90 degrees about z and an unfolded one at 0, compared to one
            // decimal place.
            Assert.Equal(90, arrow.localEulerAngles.z, 1);
            Unfold("模型");
            Assert.Equal("Car,Chair,box.obj", Shown("模型"));
            Assert.Equal(0, arrow.localEulerAngles.z, 1);
            Unfold("模型");
            Assert.Equal("", Shown("模型"));
            Assert.Equal(90, arrow.localEulerAngles.z, 1);

            // Search: only the tiles whose name holds the text, in any case.
            UserInput.Type(Find(P + "LocalImage/FindInputField"), "CH");
            // "CH" matches chair.png and Chair regardless of case, and the matches are shown even
            // though the model group was folded again above.
            Assert.Equal("chair.png,Chair", Shown("图片") + "," + Shown("模型"));
            Assert.Equal("", Shown("音频") + Shown("特效"));
            UserInput.Type(Find(P + "LocalImage/FindInputField"), "");
            // Clearing the search shows every tile, even in groups that were never unfolded.
            Assert.Equal("s.mp3,t.mp3", Shown("音频"));

            test_global._a("cyderel.DeleteHint_op", "inactive");
            Engine.Frames(1);
            // Once the question ends, DeleteHintUI is gone from the canvas a frame later.
            Assert.Null(Find("Canvas/DeleteHintUI"));
        }
    }

    [Fact]
    public void A_pressed_picture_or_model_is_deleted_after_the_question_and_other_kinds_are_not()
    {
        using (Editor(null, null, "Texture/a.png", "Texture/b.png", "Model/chair/chair.obj=o", "Model/chair/Name.txt=Chair", "Source/s.mp3=x", "Avi/v.mp4=x"))
        {
            var hint = Find("Canvas/DeleteHintUI");
            foreach (string g in new[] { "图片", "模型", "音频", "视频" }) Unfold(g);
            // Delete with no tile pressed asks nothing.
            Click(P + "LocalImage/DeleteButton");
            Assert.False(hint.activeSelf);

            // A press greys the tile and ungreys the one before.
            Click(Tile("a.png"));
            Assert.False(Tile("a.png").GetComponent<Button>().interactable);
            Click(Tile("b.png"));
            Assert.True(Tile("a.png").GetComponent<Button>().interactable);
            Assert.False(Tile("b.png").GetComponent<Button>().interactable);

            Click(P + "LocalImage/DeleteButton");
            Assert.True(hint.activeSelf);
            Assert.Equal(Vector3.one, hint.transform.localScale);
            // The question quotes the pressed tile's name inside the corner quotes.
            Assert.Equal("是否确认删除“b.png”？", hint.transform.Find("HintText").GetComponent<Text>().text);
            Click("Canvas/DeleteHintUI/CancelButton");
            Assert.False(hint.activeSelf);
            Click(Tile("b.png"));
            Click(P + "LocalImage/DeleteButton");
            Click("Canvas/DeleteHintUI/ConfirmButton");
            Engine.Frames(1);
            Assert.False(hint.activeSelf);
            // Confirm removes the file from Texture, and the picture group is rebuilt without its
            // tile.
            Assert.False(File.Exists(Path.Combine(Proj, "Texture", "b.png")));
            Assert.Equal("a.png", Tiles("图片"));

            Click(Tile("Chair"));
            Click(P + "LocalImage/DeleteButton");
            // A folder tile is asked about by its Name.txt name, and a confirm removes the whole
            // Model/chair folder rather than a single file.
            Assert.Equal("是否确认删除“Chair”？", hint.transform.Find("HintText").GetComponent<Text>().text);
            // The close button declines like Cancel and leaves the folder in place.
            Click("Canvas/DeleteHintUI/CloseButton");
            Assert.False(hint.activeSelf);
            Assert.True(Directory.Exists(Path.Combine(Proj, "Model", "chair")));
            Click(Tile("Chair"));
            Click(P + "LocalImage/DeleteButton");
            Click("Canvas/DeleteHintUI/ConfirmButton");
            Engine.Frames(1);
            Assert.False(Directory.Exists(Path.Combine(Proj, "Model", "chair")));
            Assert.Equal("", Tiles("模型"));

            // A sound or a video is not deleted: the press is dropped and no question comes.
            foreach (string name in new[] { "s.mp3", "v.mp4" })
            {
                Click(Tile(name));
                Click(P + "LocalImage/DeleteButton");
                Assert.False(hint.activeSelf);
            }
            Assert.True(File.Exists(Path.Combine(Proj, "Source", "s.mp3")) && File.Exists(Path.Combine(Proj, "Avi", "v.mp4")));
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void The_online_button_needs_its_permission_and_the_videos_button_stays_hidden(bool online)
    {
        // Only the named permission enables OnlineButton; an empty list leaves it disabled while
        // the videos button stays hidden either way.
        using (Editor("u", online ? new[] { "场景面板/在线素材" } : new string[0]))
        {
            Assert.False(Find(P + "VideosButton").activeSelf);
            Assert.Equal(online, Button(P + "OnlineButton").interactable);
            Click(P + "OnlineButton");
            // cancall is 1 after the click only when the button was enabled, and stays 0
            // otherwise.
            Assert.Equal(online ? 1 : 0, cyderel.Environment_op.cancall);
        }
    }

    [Fact]
    public void Import_opens_the_wizard_anew_and_its_close_button_scales_it_away()
    {
        using (Editor("u", Sizes))
        {
            Click(P + "LocalImage/ImportButton");
            var first = Find("Canvas/ImportUI");
            var rect = first.GetComponent<RectTransform>();
            Assert.True(rect.anchorMin == Vector2.zero && rect.anchorMax == Vector2.one && rect.offsetMin == Vector2.zero && rect.offsetMax == Vector2.zero);
            // Right after the click the wizard is still scaling in; eight frames bring it to 1.
            Assert.InRange(first.transform.localScale.x, 0.01f, 0.99f);
            Engine.Frames(8);
            Assert.Equal(1, Scale("Canvas/ImportUI"));
            // The wizard opens on step 1 alone, with the model kind chosen.
            Assert.True(Find(W + "UI1").activeSelf && !Find(W + "UI2").activeSelf && !Find(W + "UI3").activeSelf && !Find(W + "UI4").activeSelf);
            Assert.True(Find(W + "UI1/ModelToggle").GetComponent<Toggle>().isOn);

            // Browse puts the wizard's handler on the dialog's event (a Cancel leaves it there); a second Import ends the
            // wizard and its handler, and opens a fresh one.
            Click(W + "UI1/NextButton");
            World.Answer(null, () => Click(W + "UI2/BrowseButton"));
            // OpenEvent is a private static field on OpenFile, so reflection reads it; non-null
            // means the wizard's handler is still attached.
            Assert.NotNull(typeof(OpenFile).GetField("OpenEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            Click(P + "LocalImage/ImportButton");
            // Unity's overloaded == reports a destroyed object as null, so this shows the first
            // wizard was destroyed, not merely hidden.
            Assert.True(first == null);
            Assert.Single(Find("Canvas").transform.Cast<Transform>(), t => t.name == "ImportUI");
            Assert.Null(typeof(OpenFile).GetField("OpenEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            Engine.Frames(8);
            Click(W + "BackImage/CloseButton");
            Engine.Frames(8);
            // Close scales the wizard down to 0 over the frames; the object stays in the canvas.
            Assert.Equal(0, Scale("Canvas/ImportUI"));
        }
    }

    [Fact]
    public void Step_one_takes_one_kind_and_step_two_shows_its_limit_from_the_account()
    {
        using (Editor("u", Sizes))
        {
            Click(P + "LocalImage/ImportButton");
            var toggles = new[] { "ModelToggle", "TextureToggle", "SourceToggle", "VideoToggle" };
            // The loop clicks the toggles from the second one round to the model; after each click
            // exactly one toggle is on, since Single throws on zero or several.
            foreach (string t in toggles.Skip(1).Concat(toggles.Take(1)))
            {
                Click(W + "UI1/" + t);
                Assert.Equal(t, toggles.Single(x => Find(W + "UI1/" + x).GetComponent<Toggle>().isOn));
            }
            // The limits show the Sizes numbers with one decimal: 0.5 stays 0.5 and 100 becomes
            // 100.0.
            var limits = new[] { "限于obj格式!最大100.0M", "限于jpg,png格式!最大0.5M", "限于mp3格式!最大4.0M", "限于mp4,avi,wma格式!最大300.0M" };
            for (int i = 0; i < 4; i++)
            {
                // Each pass opens the wizard afresh from Import, so it restarts at step 1 with the
                // model chosen.
                Step2(toggles[i]);
                Assert.True(Find(W + "UI2").activeSelf && !Find(W + "UI1").activeSelf);
                Assert.Equal(limits[i], Find(W + "UI2/Text1").GetComponent<Text>().text);
                // Next stays disabled until a file has been chosen.
                Assert.False(Button(W + "UI2/NextButton").interactable);
            }
            Click(W + "UI2/Text1/Button1");
            // The help link opens a fixed page, read back as the last opened URL.
            Assert.Equal("http://bbs.example/thread-1509-1-1.html", Application.OpenedUrls.Last());
        }
    }

    // Limits: the account's entries in MB, else 150 MB, 500 KB, 5 MB, 500 MB.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Browse_offers_the_kind_and_a_file_over_the_limit_is_refused(bool entries)
    {
        // Without entries no one signs in, so the Sizes permissions are never added and the
        // default limits apply.
        using (var w = Editor(entries ? "u" : null, Sizes))
        {
            // Limits are in bytes. With entries, megabytes are times 1048576 (0.5 gives 524288);
            // by default 150 and 500 MB also use 1048576, but 500 KB is 500×1024 = 512000 and 5 MB
            // is 5000×1024 = 5120000.
            var kinds = new[] { ("ModelToggle", ".obj", entries ? 104857600 : 157286400, "模型", "obj (*.obj)"),
                ("TextureToggle", ".png", entries ? 524288 : 512000, "图片", "png, jpg (*.png;*.jpg)"),
                ("SourceToggle", ".mp3", entries ? 4194304 : 5120000, "音频", "mp3 (*.mp3)"),
                ("VideoToggle", ".mp4", entries ? 314572800 : 524288000, "视频地址", "mp4, avi, wma (*.mp4;*.avi;*.wma)") };
            foreach (var (toggle, ext, limit, title, filter) in kinds)
                foreach (long size in new[] { limit, limit + 1 })   // each in a fresh wizard
                {
                    // Files are named after their size, so each lands on its own path under in/.
                    string file = Write(w.Temp, "in/" + size + ext + ":" + size);
                    Step2(toggle);
                    // Answer returns what the dialog was asked to show, its title and filter; the
                    // video filter also offers wma.
                    Assert.Equal(new[] { title, filter }, World.Answer(file, () => Click(W + "UI2/BrowseButton")));
                    Assert.Equal(file, Find(W + "UI2/PathInputField/Text").GetComponent<Text>().text);
                    // Next is enabled only for the file at the limit.
                    Assert.Equal(size == limit, Button(W + "UI2/NextButton").interactable);
                    if (size == limit || !entries) continue;   // without the entries the error text fails to parse them (left as is)
                    Engine.Frames(8);
                    // After the refusal the error panel scales in and repeats the step's limit
                    // text; its close button scales it back to 0.
                    Assert.Equal(1, Scale(W + "UI2/ErrorImage"));
                    Assert.Equal(Find(W + "UI2/Text1").GetComponent<Text>().text, Find(W + "UI2/ErrorImage/ErrorText").GetComponent<Text>().text);
                    Click(W + "UI2/ErrorImage/CloseButton");
                    Engine.Frames(8);
                    Assert.Equal(0, Scale(W + "UI2/ErrorImage"));
                }
        }
    }

    [Fact]
    public void Step_three_copies_each_kind_into_its_folder_refreshes_the_panel_and_closes()
    {
        using (var w = Editor("u", Sizes))
        {
            string obj = Write(w.Temp, "in/m.obj=o");
            // The mtl names tex.png by a Windows path that does not exist. The test still expects
            // tex.png, which lies beside the obj, in map, while other.png, named nowhere, must not
            // be copied.
            Write(w.Temp, "in/m.mtl=newmtl a|\tmap_Kd C:\\maps\\tex.png|");
            Write(w.Temp, "in/tex.png");
            Write(w.Temp, "in/other.png");
            // A model goes into a folder named after its obj (Model/m), and the other kinds go
            // straight into their kind folder.
            var kinds = new[] { ("ModelToggle", obj, "模型", "Model/m/m.obj"), ("TextureToggle", Write(w.Temp, "in/pic.png"), "图片", "Texture/pic.png"),
                ("SourceToggle", Write(w.Temp, "in/s.mp3=x"), "音频", "Source/s.mp3"), ("VideoToggle", Write(w.Temp, "in/v.mp4=x"), "视频", "Avi/v.mp4") };
            foreach (var (toggle, file, group, target) in kinds)
            {
                Step2(toggle);
                World.Answer(file, () => Click(W + "UI2/BrowseButton"));
                Click(W + "UI2/NextButton");
                // The copy is finished by the end of the frame after the Next click.
                Assert.True(File.Exists(Path.Combine(Proj, target)), target);
                // The progress slider reaches 1 and step 3 is already hidden.
                Assert.Equal(1, Find(W + "UI3/Slider").GetComponent<Slider>().value);
                Assert.False(Find(W + "UI3").activeSelf);
                // The kind's group is refreshed to include the new file.
                Assert.Contains(Path.GetFileName(target), Tiles(group).Split(','));
                // The success text shows within 25 frames; the wizard is still near full size 30
                // frames later and has scaled to 0 after 20 more.
                Assert.True(Engine.RunUntil(() => Find(W + "SucceedText").activeSelf, 25));
                Engine.Frames(30);
                Assert.True(Scale("Canvas/ImportUI") > 0.9f);
                Engine.Frames(20);
                Assert.Equal(0, Scale("Canvas/ImportUI"));
            }
            Assert.Equal("o", File.ReadAllText(Path.Combine(Proj, "Model", "m", "m.obj")));
            Assert.True(File.Exists(Path.Combine(Proj, "Model", "m", "m.mtl")) && File.Exists(Path.Combine(Proj, "Model", "m", "map", "tex.png")));
            Assert.False(File.Exists(Path.Combine(Proj, "Model", "m", "map", "other.png")));
        }
    }

    [Fact]
    public void Refresh_rebuilds_one_group_in_place_and_a_missing_folder_leaves_it_empty()
    {
        using (Editor(null, null, "Texture/a.png", "Source/s.mp3=x", "Avi/v.mp4=x", "Model/m/m.obj=o", "Particle/f/f_particle.unity3d=x"))
        {
            foreach (string f in new[] { "Texture/n.png", "Source/n.mp3=x", "Avi/n.avi=x", "Model/n/n.obj=o", "Particle/n/n_particle.unity3d=x" }) Write(Proj, f);
            // OnSubEvent takes one key per group, "jpg" for pictures and "particle" for effects,
            // and rebuilds that group from its folder.
            foreach (string kind in new[] { "jpg", "mp3", "avi", "obj", "particle" }) Panel.OnSubEvent(kind, true);
            Engine.Frames(1);
            Assert.Equal("a.png,n.png|n.mp3,s.mp3|n.avi,v.mp4|m.obj,n.obj|f_particle.unity3d,n_particle.unity3d",
                string.Join("|", new[] { "图片", "音频", "视频", "模型", "特效" }.Select(Tiles)));
            // textureDic is keyed by texture objects named after their files, sourceList holds
            // file names, and modelDic is keyed by obj names.
            Assert.Equal("a.png,n.png", string.Join(",", Panel.textureDic.Keys.Select(t => t.name).OrderBy(n => n)));
            Assert.Equal(new[] { "n.mp3", "s.mp3" }, Panel.sourceList.OrderBy(n => n));
            Assert.Equal(new[] { "m.obj", "n.obj" }, Panel.modelDic.Keys.OrderBy(n => n));
            Assert.Equal(2, Panel.aviList.Count);

            Directory.Delete(Path.Combine(Proj, "Avi"), true);
            Directory.Delete(Path.Combine(Proj, "Source"), true);
            // With Avi and Source deleted, both GetAvi and an mp3 refresh with false leave their
            // groups empty instead of failing.
            Panel.GetAvi();
            Panel.OnSubEvent("mp3", false);
            Engine.Frames(1);
            Assert.Equal("", Tiles("视频") + Tiles("音频"));
            Assert.Empty(Panel.aviList);
            // ParentGrid still has five active children after the two groups were emptied.
            Assert.Equal(5, Find(P + "LocalImage/Mask/ParentGrid").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        }
    }

    /// <summary>
    /// Panel reads ProjectUI.Instance on each use, so it follows the panel of the current test's
    /// scene.
    /// </summary>
    static ProjectUI Panel { get { return ProjectUI.Instance; } }
}
