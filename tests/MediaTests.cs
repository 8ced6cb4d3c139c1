/*
 * Editor builds a project folder holding two sounds and one clip, adds sound and video items to
 * the toolbar config, and then drives the launcher's loading object into the UI scene. Passing the
 * same World back reopens that project and waits until its saved XML has been read again. Tool,
 * Sound and Video place an object and return the newest one of its kind under ParentObj; Choose
 * clicks an entry of the file picker, and Save presses Ctrl+S and waits for the writer to finish.
 * Folder is static and set only by a fresh Editor, so a reopen depends on the earlier call. The
 * tests that build widgets with View.Build open no project at all.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Video and sound (scene UI): the toolbar's sound and video objects and their sections of the attribute panel, placed
// videos for callers, the AR page's music buttons, the video player panel and the mp3 scaffold.
public class MediaTests
{
    /// <summary>
    /// Bar is the toolbar grid and Grid the attribute panel grid. S, V and P are the sound section,
    /// the video section and its play panel, and each ends in a slash so that a child name can be
    /// appended.
    /// </summary>
    const string Bar = "Canvas/SceneUI/TitleImage/Mask/Grid/", Grid = "Canvas/AttributeUI/Mask/Grid/";
    const string S = Grid + "SoundUI/SoundUI/", V = Grid + "VideoEditPanel/VideoEditPanel/", P = V + "PlayPanel/";
    /// <summary>
    /// Project folder of the latest fresh Editor. It is static, so each fresh Editor overwrites it,
    /// and Clip, Xml and every reopen read it.
    /// </summary>
    static string Folder;

    static string Log { get { return string.Join("\n", Debug.Lines); } }
    static GameObject Find(string path) { return UserInput.Resolve(path); }
    static T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }
    static void Click(string path) { UserInput.Click(Find(path)); Engine.Frames(1); }
    static void Type(string path, string text) { UserInput.Type(Find(path), text); Engine.Frames(1); }
    static string Field(string path) { return Get<InputField>(path).text; }
    static bool On(string path) { return Get<Toggle>(path).isOn; }
    static string Marker(GameObject go, string field)
    {
        // Returns the text after field: in the name of the first child that starts with it. For
        // example, a child named uuid:abc gives abc for the field uuid. If no child matches, the
        // result is null.
        return go.transform.Cast<Transform>().Select(t => t.name).FirstOrDefault(n => n.StartsWith(field + ":"))?.Substring(field.Length + 1);
    }
    /// <summary>
    /// Full path of the clip with forward slashes; the tests normalise the player's paths in the
    /// same way before comparing.
    /// </summary>
    static string Clip { get { return Folder.Replace('\\', '/') + "/Avi/clip.mp4"; } }

    // Boot, then open the project "demo" (AR: mr) as the launcher does; a new one holds Source/a.mp3, Source/sub/b.mp3
    // and Avi/clip.mp4. The launcher sets is_ar for AR and VR alike; isAr false leaves it unset.
    static World Editor(World w = null, bool mr = false, bool isAr = true, string user = null)
    {
        // When a World is passed in, the folder, its files and the config edit from the first call
        // are kept, and only the statics and the scene are set up again.
        bool reopen = w != null;
        if (!reopen)
        {
            w = new World(copyData: true);
            w.StartServer();
            Folder = Path.Combine(w.Temp, "projects", "demo");
            foreach (string d in new[] { "Texture", "Source/sub", "ABModel", "Particle", "Avi", "Data", "Model" })
                Directory.CreateDirectory(Path.Combine(Folder, d));
            foreach (string f in new[] { "Source/a.mp3", "Source/sub/b.mp3", "Avi/clip.mp4" }) File.WriteAllText(Path.Combine(Folder, f), "data");
            StartScript.SetCopy(Application.dataPath + "/LightPrefabs/ImagePrefabs", Folder + "/Texture", "AR");
            File.WriteAllText(Path.Combine(Folder, "demo.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>");
            // demo.txt records AR for mr and VR otherwise; is_ar is set separately below.
            File.WriteAllText(Path.Combine(Folder, "demo.txt"), mr ? "AR" : "VR");
            // The config is read once so that the two items are inserted only when Sound_op is not
            // present yet; they go in front of the existing item with lid 9.
            string config = Path.Combine(w.Data, "StreamingAssets", "Table", "Create.config"), items = File.ReadAllText(config);
            if (!items.Contains("Sound_op"))   // the toolbar's items "add a sound", "add a video"
                File.WriteAllText(config, items.Replace("<item><lid>9</lid>",
                    "<item><lid>13</lid><Iconname>Sound</Iconname><Icontitle>声音</Icontitle><Iconpath>Sound_op</Iconpath><Icontype>插入</Icontype></item>" +
                    "<item><lid>14</lid><Iconname>Video</Iconname><Icontitle>视频</Icontitle><Iconpath>video_op</Iconpath><Icontype>插入</Icontype></item><item><lid>9</lid>"));
        }
        World.FreshStatics();
        if (user != null && !reopen) w.AddAccount(user, "pw", "user", null, "场景树/AR模板");   // signed in with the permission to show the AR page
        World.Launch(user);
        // These statics are set before the Loading object is told to open the project. btn_path
        // ends in a backslash so that the XML name can be appended, and the XML reader is given
        // the same path.
        EditProjectUI.is_ar = isAr;
        EditProjectUI.is_mr = mr;
        EditProjectUI.type = mr ? "AR" : "VR";
        EditProjectUI.btn_path = StartScript.WindowsToIOS(Folder) + "\\";
        EditProjectUI.btn_pathorname = EditProjectUI.btn_path + "demo.xml";
        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
        // The loading template is instantiated from the bundle manager and handed the folder and
        // is_ar, as the launcher would do.
        var loading = (GameObject)UnityEngine.Object.Instantiate(AssetBundleManager.loadingObj);
        loading.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
        // This waits only until the UI scene and both panel singletons exist, with a limit of 100.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI" && AttributeUI.Instance != null && SceneUI.Instance != null, 100), Log);
        // A reopened or mixed-reality project also rebuilds content from XML, so the test waits
        // until the reader's cancall counter is back at 0.
        if (reopen || mr) Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 600), Log);
        Engine.Frames(3);
        Input.mousePosition = new Vector3(960, 500, 0);
        return w;
    }

    static void Save()
    {
        UserInput.Key(KeyCode.S, KeyCode.LeftControl);
        // The save is complete once the Scene_to_xml overlay is gone and the writer's cancall
        // counter is 0 again.
        Assert.True(Engine.RunUntil(() => Find("Canvas/Scene_to_xml") == null && cyderel.scene_to_xml_op.cancall == 0, 400), Log);
    }
    // The toolbar's item; without is_ar (no toolbar) the command it calls.
    static void Tool(string op)
    {
        // Without the toolbar, the command class is found by name: op Sound_op becomes
        // cyderel.Sound_op, and its active method is called.
        if (EditProjectUI.is_ar) Click(Bar + op); else test_global._a("cyderel." + op, "active");
        Engine.Frames(1);
    }
    static GameObject Sound() { Tool("Sound_op"); return Last<MusicPlayer>().gameObject; }
    static GameObject Video() { Tool("video_op"); return Last<VideoModel>().gameObject; }
    /// <summary>
    /// Newest object carrying T under ParentObj, relying on Last in the order
    /// GetComponentsInChildren returns.
    /// </summary>
    static T Last<T>() where T : Component { return Find("ParentObj").GetComponentsInChildren<T>().Last(); }
    // Clicks the entry of the file list that shows `label` (null: the only one; a video's label is cut short).
    static void Choose(string title, string label)
    {
        Assert.Equal(title, Get<Text>("Canvas/SelectSpritetUI/BackImage/Text").text);
        // Only active entries are considered. Single throws on none or on several matches, so a
        // null label requires exactly one active entry.
        var item = Find("Canvas/SelectSpritetUI/Mask/Grid").transform.Cast<Transform>().Single(t => t.gameObject.activeSelf && (label == null || t.Find("Text").GetComponent<Text>().text == label));
        UserInput.Click(item.Find("Button").gameObject);
        Engine.Frames(1);
    }
    static VideoModel M(GameObject go) { return go.GetComponent<VideoModel>(); }
    /// <summary>
    /// Visibility is read from scale: the button's own name is returned when it is at scale one,
    /// and null otherwise.
    /// </summary>
    static string Shown(string button) { return Find(S + button).transform.localScale == Vector3.one ? button : null; }

    [Fact]
    public void Sound_op_places_a_sound_and_opens_its_section()
    {
        using (Editor())
        {
            GameObject go = Sound();
            Assert.Equal("声音1", go.name);
            // Apart from the random uuid marker, a placed sound carries exactly these marker
            // children, in this order.
            Assert.Equal(new[] { "model:sounds.mp3", "needsave:true", "synchro:false" }, go.transform.Cast<Transform>().Select(t => t.name).Where(n => !n.StartsWith("uuid:")));
            Assert.True(Guid.TryParse(Marker(go, "uuid"), out _));
            Assert.True(go.activeSelf && go.GetComponent<MeshRenderer>().enabled && go.GetComponent<BoxCollider>().enabled);
            Assert.Equal((Vector3.one, "ParentObj"), (go.transform.localPosition, go.transform.parent.name));
            // A fresh section shows an empty name, Play but not Pause, and 100% volume.
            Assert.Equal(("", "PlayButton", null, "100%"), (Field(S + "NameInputField"), Shown("PlayButton"), Shown("PauseButton"), Get<Text>(S + "VolumeText").text));
            Assert.False(Find(S + "StopButton").activeSelf);
            // Names count up, so the second placed sound ends in 2.
            Assert.Equal("声音2", Sound().name);
        }
    }

    [Fact]
    public void Picking_or_typing_a_sound_loads_it_from_Source_and_its_sub_folders()
    {
        using (Editor())
        {
            GameObject go = Sound();
            var player = go.GetComponent<MusicPlayer>();
            Click(S + "SelectButton");
            // The picker lists the mp3 files of Source and of its sub folder by bare name. Sorting
            // keeps the check independent of the listing order.
            Assert.Equal(new[] { "a.mp3", "b.mp3" }, Find("Canvas/SelectSpritetUI/Mask/Grid").GetComponentsInChildren<Text>().Select(t => t.text).OrderBy(x => x));
            Choose("本地音乐", "b.mp3");
            // Picking fills the name field and the player path, loads a clip named after the file
            // without its extension, and does not start playback.
            Assert.Equal(("b.mp3", "b.mp3", "b", false), (Field(S + "NameInputField"), player.path, go.GetComponent<AudioSource>().clip.name, player.is_onplay));
            // pathDic maps the sound's uuid to its path relative to the project, written with a
            // backslash.
            Assert.Equal("Source\\b.mp3", NeedJson.pathDic[Marker(go, "uuid")]);

            Type(S + "NameInputField", "a.mp3");
            // Typing a file name loads it the same way picking does, and pathDic follows.
            Assert.Equal(("a.mp3", "a", "Source\\a.mp3"), (player.path, go.GetComponent<AudioSource>().clip.name, NeedJson.pathDic[Marker(go, "uuid")]));
            Type(S + "NameInputField", "gone.mp3");   // no such file: logged, the clip stays
            Assert.Equal(("gone.mp3", "a"), (player.path, go.GetComponent<AudioSource>().clip.name));
        }
    }

    [Fact]
    public void Play_pause_and_volume_and_selecting_again_shows_the_fitting_button()
    {
        using (Editor())
        {
            GameObject first = Sound();
            var source = first.GetComponent<AudioSource>();
            Type(S + "NameInputField", "a.mp3");
            Click(S + "PlayButton");
            Assert.True(source.isPlaying && first.GetComponent<MusicPlayer>().is_onplay);
            // play_status is 0 while playing, and Pause takes Play's place.
            Assert.Equal((0, null, "PauseButton"), (first.GetComponent<MusicPlayer>().play_status, Shown("PlayButton"), Shown("PauseButton")));
            // Typing 0.25 into the slider sets both the source volume and the percentage text.
            Type(S + "VolumeSlider", "0.25");
            Assert.Equal((0.25f, "25%"), (source.volume, Get<Text>(S + "VolumeText").text));

            // Placing another sound resets the section to its defaults.
            Sound();
            Assert.Equal(("PlayButton", "100%"), (Shown("PlayButton"), Get<Text>(S + "VolumeText").text));
            Type(S + "NameInputField", "a.mp3");   // the same file: picking the first again leaves the field as it is
            // Selecting the first sound again rebuilds the section from its own state: it is still
            // playing, so Pause shows, and the volume reads 25%.
            AttributeUI.Instance.SetSound(first);
            Engine.Frames(1);
            Assert.Equal((null, "PauseButton", "25%"), (Shown("PlayButton"), Shown("PauseButton"), Get<Text>(S + "VolumeText").text));
            Assert.True(source.isPlaying);
            Click(S + "PauseButton");
            Assert.False(source.isPlaying || first.GetComponent<MusicPlayer>().is_onplay);
            // play_status becomes 1 after a pause.
            Assert.Equal((1, "PlayButton", null), (first.GetComponent<MusicPlayer>().play_status, Shown("PlayButton"), Shown("PauseButton")));
        }
    }

    [Fact]
    public void video_op_places_a_video_with_one_VideoManager()
    {
        using (Editor())
        {
            GameObject go = Video();
            var model = go.GetComponent<VideoModel>();
            Assert.Equal("视频1", go.name);
            // A video's children, in this order, are the MediaPlayer object and the model, save,
            // uuid and sync markers; the uuid equals model.id.
            Assert.Equal(new[] { "MediaPlayer", "model:VideoObject.avi", "needsave:true", "uuid:" + model.id, "synchro:false" }, go.transform.Cast<Transform>().Select(t => t.name));
            Assert.True(go.transform.Find("MediaPlayer").gameObject.activeSelf && go.GetComponent<MeshRenderer>().enabled && go.GetComponent<MeshCollider>().enabled);
            Assert.Equal((Vector3.one, "ParentObj"), (go.transform.localPosition, go.transform.parent.name));
            // Defaults: an empty path, the Auto trigger and Stop on, and the object-id field
            // locked.
            Assert.Equal(("", true, true, false), (Field(V + "PathInputField"), On(V + "Trigger/Toggle_Auto"), On(P + "Toggle_Stop"), Get<InputField>(V + "Trigger/ObjectIDInputField").interactable));
            Assert.False(Find(V + "ShapeDropdown").activeSelf || Find(V + "Toggle_Loop").activeSelf);   // AR: no shape, no loop
            Assert.Equal("视频2", Video().name);
            // However many videos are placed, there is a single VideoManager root.
            Assert.Single(Engine.Roots, r => r.name == "VideoManager");
        }
    }

    [Fact]
    public void Picking_a_video_opens_it_from_Avi_without_playing()
    {
        using (Editor())
        {
            GameObject go = Video();
            var player = go.GetComponentInChildren<MediaPlayer>();
            Click(V + "AddVideoButton");
            Choose("本地视频", null);
            // The field and the player hold the full path into Avi, while the location is set
            // relative to streaming assets. Slashes are normalised before comparing.
            Assert.Equal((Clip, MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, Clip), (Field(V + "PathInputField").Replace('\\', '/'), player.m_VideoLocation, player.m_VideoPath.Replace('\\', '/')));
            Assert.True(player.is_result && On(P + "Toggle_Stop"));
            Engine.Frames(3);
            // Three frames after opening, the video still does not play.
            Assert.False(player.Control.IsPlaying());
            // pathDic keeps the clip's path relative to the project.
            Assert.Equal("Avi\\clip.mp4", NeedJson.pathDic[M(go).id]);
        }
    }

    [Fact]
    public void A_typed_address_is_kept_only_when_it_is_a_URL()
    {
        using (var w = Editor())
        {
            // The test server answers this path with a one-byte video.
            w.Server.Map("GET", "/media/v.mp4", r => Server.Reply.Bytes(new byte[] { 1 }, "video/mp4"));
            GameObject go = Video();
            var player = go.GetComponentInChildren<MediaPlayer>();
            string url = w.Server.Url + "/media/v.mp4";
            Type(V + "PathInputField", url);
            UserInput.Key(KeyCode.Return);
            // A URL is stored on the model and opened as an absolute path or URL.
            Assert.Equal((url, url, MediaPlayer.FileLocation.AbsolutePathOrURL), (M(go).url, player.m_VideoPath, player.m_VideoLocation));
            Assert.Equal(StartScript.WindowsToIOS(url), NeedJson.pathDic[M(go).id]);
            // After opening, the player ends up paused, not playing.
            Assert.True(Engine.RunUntil(() => player.Control.IsPaused(), 100));

            Type(V + "PathInputField", "clip.mp4");   // not an address: back to the previous one
            UserInput.Key(KeyCode.Return);
            Assert.Equal((url, url, url), (Field(V + "PathInputField"), M(go).url, player.m_VideoPath));
            // The rejected entry leaves pathDic holding the URL as well.
            Assert.Equal(StartScript.WindowsToIOS(url), NeedJson.pathDic[M(go).id]);
        }
    }

    [Fact]
    public void Play_pause_and_stop_toggles_drive_the_player_on_the_mesh()
    {
        // With is_ar off there is no toolbar, so Tool calls the command directly, and the shape
        // and loop controls are shown.
        using (Editor(isAr: false))
        {
            GameObject go = Video();
            var player = go.GetComponentInChildren<MediaPlayer>();
            var mesh = player.GetComponent<ApplyToMesh>();
            Click(V + "AddVideoButton");
            Choose("本地视频", null);
            UserInput.Type(Find(V + "Toggle_Loop"), "true");
            Click(P + "Toggle_Play");
            // Playing applies the player's output to the object's own MeshRenderer and honours the
            // loop toggle.
            Assert.True(mesh._mesh == go.GetComponent<MeshRenderer>() && M(go).isOpen && player.m_Loop && player.Control.IsPlaying());
            // While the video plays, every editing control of the section is locked.
            Assert.All(new[] { V + "PathInputField", V + "ShapeDropdown", V + "Toggle_Loop", V + "Trigger/Toggle_Auto", V + "Trigger/Toggle_ToObject", V + "Trigger/ObjectIDInputField" },
                p => Assert.False(Get<Selectable>(p).interactable));
            Engine.Frames(10);
            Assert.True(player.Control.GetCurrentTimeMs() > 0);
            // The play panel's slider sets the player volume, here 0.4.
            Type(P + "Slider", "0.4");
            Assert.Equal(0.4f, player.m_Volume);

            Click(P + "Toggle_Pause");
            // Pause sets isPause on the model and turns the Play toggle off.
            Assert.True(M(go).isPause && player.Control.IsPaused() && !On(P + "Toggle_Play"));
            Click(P + "Toggle_Play");
            Assert.True(player.Control.IsPlaying());
            Click(P + "Toggle_Stop");
            // Stop unlocks editing, but the object-id field stays locked because the trigger is
            // still Auto.
            Assert.True(Get<InputField>(V + "PathInputField").interactable && Get<Toggle>(V + "Toggle_Loop").interactable);
            Assert.False(Get<InputField>(V + "Trigger/ObjectIDInputField").interactable || player.Control.IsPlaying());
            // The mesh target is still set right after the stop, and is released only within the
            // following ten frames, together with isOpen.
            Assert.NotNull(mesh._mesh);
            Engine.Frames(10);
            Assert.True(mesh._mesh == null && !M(go).isOpen);

            // An address pasted with its quotes: opening it as a path throws, and stop goes on.
            Type(V + "PathInputField", "http://\"v.example/a.mp4\"");
            UserInput.Key(KeyCode.Return);
            Click(P + "Toggle_Play");
            // After the failed open, the toggles fall back: Stop is on, Play is off and the path
            // field can be edited again.
            Assert.True(On(P + "Toggle_Stop") && !On(P + "Toggle_Play") && Get<InputField>(V + "PathInputField").interactable);
        }
    }

    [Fact]
    public void Shape_dropdown_takes_the_VideoManagers_mesh_and_swaps_a_box_collider()
    {
        using (Editor(isAr: false))
        {
            GameObject go = Video();
            Assert.True(Find(V + "ShapeDropdown").activeSelf && Find(V + "Toggle_Loop").activeSelf);
            // Template meshes indexed by shape value: plane 0, sphere 1, cube 2.
            var shapes = new[] { VideoManager.Instance.planeObject, VideoManager.Instance.sphereObject, VideoManager.Instance.cubeObject };
            go.AddComponent<BoxCollider>();   // an object of an older scene, boxed
            // Going 2, 1, 0 makes every step a real change. Each step gives the object the
            // template's shared render mesh and collider mesh, and no BoxCollider remains.
            foreach (int i in new[] { 2, 1, 0 })
            {
                Type(V + "ShapeDropdown", i.ToString());
                Assert.Equal((VideoShapeType)i, M(go).shape);
                Assert.Same(shapes[i].GetComponent<MeshFilter>().sharedMesh, go.GetComponent<MeshFilter>().sharedMesh);
                Assert.Same(shapes[i].GetComponent<MeshCollider>().sharedMesh, go.GetComponent<MeshCollider>().sharedMesh);
                Assert.Null(go.GetComponent<BoxCollider>());
            }
        }
    }

    [Fact]
    public void Trigger_and_loop_are_kept_on_the_model_and_the_sound_and_video_come_back_after_a_save()
    {
        using (var w = Editor(isAr: false))
        {
            Sound();
            Click(S + "SelectButton");
            Choose("本地音乐", "b.mp3");
            Type(S + "VolumeSlider", "0.5");
            GameObject go = Video();
            Click(V + "AddVideoButton");
            Choose("本地视频", null);
            // The option text Sphere is typed, and the check after selecting the video again reads
            // it back as index 1.
            Type(V + "ShapeDropdown", "Sphere");
            Click(V + "Toggle_Loop");
            Click(V + "Trigger/Toggle_ToObject");
            Assert.True(Get<InputField>(V + "Trigger/ObjectIDInputField").interactable);
            Type(V + "Trigger/ObjectIDInputField", "box-1");
            Assert.Equal((true, VideoTriggerType.ToObject, "box-1"), (M(go).isLoop, M(go).trigger, M(go).relationObjectID));
            Click(V + "Trigger/Toggle_Auto");
            Assert.Equal(VideoTriggerType.Auto, M(go).trigger);
            Assert.False(Get<InputField>(V + "Trigger/ObjectIDInputField").interactable);
            // ToObject is picked again so that it is the trigger that gets saved.
            Click(V + "Trigger/Toggle_ToObject");

            // Selecting a fresh video shows the defaults, so the values checked next have to come
            // from go's own model.
            AttributeUI.Instance.SetVideo(Video());   // another video, then this one picked again
            Assert.False(On(V + "Toggle_Loop"));
            AttributeUI.Instance.SetVideo(go);
            Engine.Frames(1);
            Assert.True(On(V + "Toggle_Loop") && On(V + "Trigger/Toggle_ToObject"));
            Assert.Equal(("box-1", 1), (Field(V + "Trigger/ObjectIDInputField"), Get<Dropdown>(V + "ShapeDropdown").value));

            Save();
            string id = M(go).id;
            // Reopening the same World reads the project back from the saved XML.
            Editor(w, isAr: false);
            var back = Find("ParentObj").GetComponentsInChildren<VideoModel>().Single(v => v.id == id);
            Assert.Equal((VideoShapeType.Sphere, true, VideoTriggerType.ToObject, "box-1"), (back.shape, back.isLoop, back.trigger, back.relationObjectID));
            Assert.Equal(Clip, back.mediaPlayer.m_VideoPath.Replace('\\', '/'));
            // The restored video carries the sphere's collider mesh.
            Assert.Same(VideoManager.Instance.sphereObject.GetComponent<MeshCollider>().sharedMesh, back.GetComponent<MeshCollider>().sharedMesh);
            var music = Last<AudioSource>();
            // The sound also comes back with its file, its clip and its volume of 0.5.
            Assert.Equal(("b.mp3", "b", 0.5f), (music.GetComponent<MusicPlayer>().path, music.clip.name, music.volume));
        }
    }

    [Fact]
    public void A_placed_video_plays_stops_and_is_switched_off_by_its_callers()   // (Video_Play, StopPlay, Video_Stop: no caller)
    {
        using (Editor())
        {
            var model = Video().GetComponent<VideoModel>();
            var player = model.mediaPlayer;
            // Load is given a bare file name and resolves it inside the project's Avi folder; auto
            // start stays off.
            model.Load("clip.mp4");
            Assert.Equal(Clip, player.m_VideoPath.Replace('\\', '/'));
            Assert.False(player.m_AutoStart);
            model.Video_Play();
            Assert.True(player.Control.IsPlaying());
            // Video_Play applies the output to the object's MeshRenderer.
            Assert.Equal(model.GetComponent<MeshRenderer>(), model.applyToMesh_Target._mesh);
            model.StopPlay();
            Assert.False(player.Control.IsPlaying());
            model.StopPlay();   // not playing: nothing
            model.Video_Stop();
            // Video_Stop clears the mesh target and the video path and deactivates the player
            // object.
            Assert.True(model.applyToMesh_Target._mesh == null && player.m_VideoPath == null && !player.gameObject.activeSelf);

            // A copy of the template with a box collider: on Start the box makes way for a mesh collider.
            var copy = UnityEngine.Object.Instantiate(Find("ParentObjcopy/VideoObject.avi"));
            copy.AddComponent<BoxCollider>();
            Engine.Frames(1);
            Assert.True(copy.GetComponent<BoxCollider>() == null && copy.GetComponent<MeshCollider>() != null);
        }
    }

    /// <summary>
    /// Widget spec for View.Build: each path line is followed by indented lines that name its
    /// components.
    /// </summary>
    static readonly string[] PlayerPanel =
    {
        "VideoPlayUI", "  RectTransform", "  VideoPlayUI", "VideoPlayUI/AVPro Video/MediaPlayer", "  RenderHeads.Media.AVProVideo.MediaPlayer",
        "VideoPlayUI/PlayButton", "  Image", "  Button", "VideoPlayUI/StopButton", "  Image", "  Button", "VideoPlayUI/CloseButton", "  Image", "  Button",
        "VideoPlayUI/Slider", "  Slider", "VideoPlayUI/TimeText", "  Text",
    };

    [Fact]
    public void Video_player_panel_opens_at_a_still_and_plays_seeks_stops_and_closes()   // (no code opens it)
    {
        using (var w = new World())
        {
            string file = Path.Combine(w.Temp, "film.mp4");
            File.WriteAllText(file, "data");
            var ui = View.Build(PlayerPanel, false, "test")[0].GetComponent<VideoPlayUI>();
            ui.SetAbsolutePathOrURL(file);
            Func<string, GameObject> c = n => ui.transform.Find(n).gameObject;
            var mp = c("AVPro Video/MediaPlayer").GetComponent<MediaPlayer>();
            Engine.Frames(3);
            // Opening by absolute path shows a still: the player is paused at 1 ms and holds a
            // first-frame texture.
            Assert.Equal((file, MediaPlayer.FileLocation.AbsolutePathOrURL, 1f), (mp.m_VideoPath, mp.m_VideoLocation, mp.Control.GetCurrentTimeMs()));
            Assert.True(mp.Control.IsPaused() && ui.mFirstFrameTexture != null);
            UserInput.Click(c("PlayButton"));
            Engine.Frames(60);
            Assert.True(mp.Control.IsPlaying());
            // The time text reads elapsed / total as mm:ss, and 60 frames in it must show 1 to 3
            // seconds of the 10-second clip.
            Assert.Matches("^00:0[1-3] / 00:10$", c("TimeText").GetComponent<Text>().text);

            var slider = c("Slider");
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            // Pressing the slider pauses playback. Releasing it at 0.5 seeks to half of the 10,000
            // ms, which is 5000 ms, and resumes playing.
            ExecuteEvents.Execute(slider, data, ExecuteEvents.pointerDownHandler);
            Assert.True(mp.Control.IsPaused());
            slider.GetComponent<Slider>().value = 0.5f;
            ExecuteEvents.Execute(slider, data, ExecuteEvents.pointerUpHandler);
            Assert.True(mp.Control.IsPlaying());
            Assert.Equal(5000f, mp.Control.GetCurrentTimeMs());
            // The play button toggles: pressed while playing, it pauses.
            UserInput.Click(c("PlayButton"));
            Assert.True(mp.Control.IsPaused());
            UserInput.Click(c("PlayButton"));
            UserInput.Click(c("StopButton"));
            Assert.False(mp.Control.IsPlaying());
            UserInput.Click(c("CloseButton"));
            Assert.False(ui.gameObject.activeSelf);
        }
    }

    [Fact]
    public void Mp3_scaffold_opens_its_address_and_plays_pauses_and_stops()   // (no caller)
    {
        using (var w = new World())
        {
            var mp = View.Build(new[] { "Player", "  RenderHeads.Media.AVProVideo.MediaPlayer" }, false, "test")[0].GetComponent<MediaPlayer>();
            var test = new GameObject("Test_mp3").AddComponent<Test_mp3>();
            test.go = mp;
            Engine.Frames(1);
            // On its first frame the scaffold points the player at its fixed address.
            Assert.StartsWith("http://media.example/audio/product/mp3/1502071631749_264568.mp3?", mp.m_VideoPath);
            string file = Path.Combine(w.Temp, "song.mp3");   // the address answers here with this file
            File.WriteAllText(file, "data");
            // The local file is opened in its place, and play, pause and stop are then driven on
            // it.
            mp.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, file, false);
            test.onPlay();
            Assert.True(mp.gameObject.activeSelf && mp.Control.IsPlaying());
            test.onPause();
            Assert.True(mp.Control.IsPaused());
            test.onStop();
            // Stop also deactivates the player object.
            Assert.False(mp.gameObject.activeSelf || mp.Control.IsPlaying());
        }
    }

    // The AR page's music buttons: shown from the scene tree's AR row; a press on the page's background opens the page
    // panel, which adds a music button.
    const string A = Grid + "AudioUI/AudioUI/", Page = Grid + "ARCompileUI/ARCompileUI/";
    /// <summary>
    /// Mouse0 stays down during the click and the next frame, and is released before one more frame
    /// runs.
    /// </summary>
    static void Press(GameObject go) { Input.Press(KeyCode.Mouse0); UserInput.Click(go); Engine.Frames(1); Input.Release(KeyCode.Mouse0); Engine.Frames(1); }
    static GameObject MusicButton()
    {
        // The AR page is opened from the scene tree's row only when it is not already shown.
        if (!Find("Canvas/ARUI").activeSelf) Click("Canvas/InspectorUI/Grid/HierarchyUI/SceneContent/Mask/ParentGrid/AR模板/ExamineButton");
        Press(Find("Canvas/ARUI/BackImage"));
        // The panel is switched from link to music before adding, so the new button is a music
        // button.
        Type(Page + "LinkToggle", "false");
        Type(Page + "MusicToggle", "true");
        Click(Page + "AddButtonButton");
        // The new button is taken as the last child of the page grid.
        return Find("Canvas/ARUI/Grid").transform.Cast<Transform>().Last().gameObject;
    }
    /// <summary>
    /// musicButDic maps each button object to its music attributes.
    /// </summary>
    static ARCompileUI.MusicAttribute Entry(GameObject button) { return ARCompileUI.Instance.musicButDic[button]; }
    static string Volume { get { return Get<Text>(A + "VolumeText").text; } }
    /// <summary>
    /// UICreate.xml in the project folder, read fresh on each access.
    /// </summary>
    static string Xml { get { return File.ReadAllText(Path.Combine(Folder, "UICreate.xml")); } }

    [Fact]
    public void A_music_button_takes_a_file_plays_it_and_keeps_its_volume_only_with_a_file()
    {
        using (Editor(mr: true, user: "ann"))
        {
            GameObject button = MusicButton();
            var source = button.GetComponent<AudioSource>();
            var dropdown = Get<Dropdown>(A + "ActionDropdown");
            // A new button's defaults: the music action, no file, a running number 1 in its name
            // and volume 1.
            Assert.Equal(("音乐", "", "音频1", 1f), (dropdown.options[dropdown.value].text, Field(A + "VideoInputField"), Field(A + "ButtonTextureInputField"), Get<Slider>(A + "VolumeSlider").value));
            Type(A + "VolumeSlider", "0.3");   // no file yet: shown, neither kept nor applied
            Assert.Equal(("30%", 1f, 1f), (Volume, Entry(button).Volume, source.volume));

            Click(A + "AddVideoPathButton");
            Choose("本地音乐", "a.mp3");
            Assert.Equal(("a.mp3", "a.mp3", "a"), (Field(A + "VideoInputField"), Entry(button).Path, source.clip.name));
            // Here pathDic holds the bare file name under the entry's uuid.
            Assert.Equal("a.mp3", NeedJson.pathDic[Entry(button).Uuid]);
            Type(A + "VolumeSlider", "0.4");
            Assert.Equal(("40%", 0.4f, 0.4f), (Volume, Entry(button).Volume, source.volume));
            Click(A + "PlayButton");
            Assert.True(source.isPlaying && button.GetComponent<MusicPlayer>().is_onplay && Get<Button>(A + "StopPlayButton").interactable);
            // While playing, Play is locked and Stop is enabled.
            Assert.False(Get<Button>(A + "PlayButton").interactable);
            Click(A + "StopPlayButton");
            Assert.False(source.isPlaying || button.GetComponent<MusicPlayer>().is_onplay);

            MusicButton();   // a second button, then the first pressed again
            Assert.Equal(("", "100%", "音频2"), (Field(A + "VideoInputField"), Volume, Field(A + "ButtonTextureInputField")));
            Press(button);
            // Pressing the first button again refills the section from that button's entry.
            Assert.Equal(("a.mp3", 0.4f, "音频1"), (Field(A + "VideoInputField"), Get<Slider>(A + "VolumeSlider").value, Field(A + "ButtonTextureInputField")));
        }
    }

    [Fact]
    public void A_music_buttons_name_waits_for_a_picture_and_Delete_takes_it_off_the_page_and_UICreate()
    {
        using (Editor(mr: true, user: "ann"))
        {
            GameObject button = MusicButton();
            Type(A + "ButtonTextureInputField", "封面");   // the placeholder still reads "Enter text...": not kept
            Assert.Equal(("音频1", null), (Entry(button).BackName, Entry(button).BackPath));
            Type(A + "VideoInputField", "a.mp3");
            // Type names the entry's element in UICreate.xml, so it is read before the delete.
            string type = Entry(button).Type;
            Save();
            Assert.Contains(type, Xml);
            Click(A + "DeleteButton");
            Assert.False(ARCompileUI.Instance.musicButDic.ContainsKey(button) || ARCompileUI.Instance.attributeObjList.Contains(button));
            // Delete destroys the button, hides the audio section and rewrites UICreate.xml
            // without waiting for a save.
            Assert.True(button == null && !Find(Grid + "AudioUI").activeSelf);
            Assert.DoesNotContain(type, Xml);
            Save();   // the next save runs through
            Assert.DoesNotContain(type, Xml);
        }
    }

    [Fact]
    public void A_music_buttons_picture_comes_from_the_picker_and_is_kept_by_its_project_path()
    {
        using (Editor(mr: true, user: "ann"))
        {
            GameObject button = MusicButton();
            Click(A + "AddButtonTexturePathButton");
            // Tiles are matched by label, and ?. skips tiles that have no Text child.
            var tile = Find("Canvas/SelectSpritetUI/Mask/Grid").transform.Cast<Transform>().Single(t => t.Find("Text")?.GetComponent<Text>().text == "光环4.jpg");
            UserInput.Click(tile.Find("Button").gameObject);   // (a list without null.png ends in a bare object)
            Sprite sprite = button.GetComponent<Image>().sprite;
            // The sprite is built from a 16-pixel-wide texture and named after the file with
            // _textured appended.
            Assert.Equal(("光环4.jpg_textured", 16, "光环4.jpg"), (sprite.name, sprite.texture.width, Field(A + "ButtonTextureInputField")));
            // BackPath is relative to the project, with a backslash.
            Assert.Equal(("光环4.jpg", "Texture\\光环4.jpg"), (Entry(button).BackName, Entry(button).BackPath));
            Assert.False(Find("Canvas/SelectSpritetUI").activeSelf);
        }
    }

    [Fact]
    public void A_music_button_is_written_to_UICreate_on_save_and_read_back_on_opening()
    {
        using (var w = Editor(mr: true, user: "ann"))
        {
            GameObject button = MusicButton();
            Click(A + "AddVideoPathButton");
            Choose("本地音乐", "b.mp3");
            Type(A + "VolumeSlider", "0.4");
            Save();
            var e = Entry(button);
            // The saved element is found by its Name attribute, which equals the entry's Type.
            var obj = XDocument.Parse(Xml).Root.Elements("obj").Single(o => (string)o.Attribute("Name") == e.Type);
            Assert.Equal(new[] { "audio", e.Uuid, "b.mp3", "0.4", "音频1" }, new[] { (string)obj.Attribute("type"), obj.Element("UUID").Value,
                obj.Element("Path").Value, obj.Element("volumeValue").Value, obj.Element("ButtonName").Value });
            // pathDic additionally maps Audio plus Type to the relative source path.
            Assert.Equal("Source\\b.mp3", NeedJson.pathDic["Audio" + e.Type]);

            Editor(w, mr: true, user: "ann");
            MusicButton();   // the page panel's first showing reads UICreate.xml back
            // After a reopen only the restored button is in the dictionary, so First is that
            // button.
            var back = ARCompileUI.Instance.musicButDic.First();
            Assert.Equal((e.Type, e.Uuid, "b.mp3", 0.4f, "音频1"), (back.Value.Type, back.Value.Uuid, back.Value.Path, back.Value.Volume, back.Value.BackName));
            Assert.Equal("b", back.Key.GetComponent<AudioSource>().clip.name);
            Assert.DoesNotContain(Debug.Lines, l => l.Contains("Access to the path"));   // no picture: none loaded

            // A button gone from the page: the next SetData takes its entry out.
            UnityEngine.Object.Destroy(back.Key);
            Engine.Frames(1);
            // A destroyed button compares equal to null in Unity, and SetData then removes its
            // entry from UICreate.xml.
            AudioUI.Instance.SetData(back.Key, back.Value);
            Assert.DoesNotContain(e.Type, Xml);
        }
    }
}
