/*
 * Drives the launcher and the editor end to end through the engine stub. Each test builds a World
 * with scratch data and temp folders and a fake server, then boots from the Login scene. It finds
 * UI objects by hierarchy path, clicks and types into them, and checks the active scene, files on
 * disk, config.txt and the requests the server received. SignIn resets statics and signs in, Start
 * goes on to the AR new-project page, Recent seeds config.txt, and EditorUnsigned boots straight
 * into the editor for the sign-in window tests. The last three tests call StartScript, CreateXml
 * and the zip classes directly, with no UI.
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

public class LauncherTests
{
    /// <summary>
    /// Hierarchy paths are built by concatenation, so Content expands to
    /// "Canvas/EditProjectUI/NewProjectUI/Image/Scroll View/Viewport/Content/". Every path the
    /// helpers take is a full path from the scene root.
    /// </summary>
    const string L = "Canvas/EditProjectUI/", NP = L + "NewProjectUI/", Content = NP + "Image/Scroll View/Viewport/Content/";
    /// <summary>
    /// Entries is the open-project list. AR is passed to the server as a permission string, and it
    /// is what makes the AR button usable.
    /// </summary>
    const string Entries = L + "OpenProjectUI/Scroll View/Viewport/Content/", AR = "引导界面/AR工程";
    /// <summary>
    /// Minimal project file. Tests compare a project's .xml against it to tell whether the editor
    /// saved over it.
    /// </summary>
    const string Xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>";

    // A file dialog given no folder opens the desktop folder, which an account on a bare X display may lack.

    static GameObject Go(string path) { return UserInput.Resolve(path); }
    /// <summary>
    /// The helpers below resolve the path again on every call, so they always see the object that
    /// exists in the current frame.
    /// </summary>
    static void Click(string path) { UserInput.Click(Go(path)); }
    static void Type(string path, string text) { UserInput.Type(Go(path), text); }
    static string Txt(string path) { return Go(path).GetComponent<Text>().text; }
    static string Field(string path) { return Go(path).GetComponent<InputField>().text; }
    static bool On(string path) { return Go(path).GetComponent<Button>().interactable; }
    static bool Shown(string path) { return Go(path).activeInHierarchy; }
    /// <summary>
    /// Passed as the failure message of the wait assertions, so a timeout shows what the program
    /// logged.
    /// </summary>
    static string Log { get { return string.Join("\n", Debug.Lines); } }
    /// <summary>
    /// Recent-project list. Each line holds '*'-separated fields: folder, file name, a flag, date,
    /// project type and user. The user field can be absent.
    /// </summary>
    static string Config(World w) { return Path.Combine(w.Data, "Resources", "select_window", "config.txt"); }
    /// <summary>
    /// Month and day are not zero-padded, the same way the project's config lines are expected to
    /// carry the date.
    /// </summary>
    static string Today { get { var d = DateTime.Now; return d.Year + "-" + d.Month + "-" + d.Day; } }
    /// <summary>
    /// Returns false if the named scene is not active within the frame budget, which defaults to
    /// 100 frames.
    /// </summary>
    static bool Scene(string name, int frames = 100) { return Engine.RunUntil(() => SceneManager.GetActiveScene().name == name, frames); }

    // The program's statics start afresh with a fresh engine (its singletons keep the first project's path).
    static void Fresh()
    {
        World.FreshStatics();
    }

    // From the program's start: boot, sign in as `user` (nickname alike) and wait for the launcher.
    static void SignIn(World w, string user, params string[] permissions)
    {
        // Resets statics before anything else, so a previous test's user or project path cannot
        // leak into this boot.
        Fresh();
        w.StartServer();
        // The account is created after the server starts and before Login loads. The params list
        // becomes the account's permissions.
        w.AddAccount(user, "pw", "user", null, permissions);
        SceneManager.Load("Login");
        // Loading Login can take many frames, hence the 600-frame budget.
        Assert.True(Engine.RunUntil(() => GameObject.Find("Canvas/Login/LoginAccount/LoginButton") != null, 600), Log);
        // One extra frame passes after the button appears and before typing begins.
        Engine.Frames(1);
        Type("Canvas/Login/LoginAccount/AccountInputField", user);
        Type("Canvas/Login/LoginAccount/PasswordInputField", "pw");
        Click("Canvas/Login/LoginAccount/LoginButton");
        // Signed in means two things: the Project scene is active and its Loading object is
        // inactive. The pattern match also covers Go returning null.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project" && Go("Canvas/Loading") is GameObject g && !g.activeSelf, 600), Log);
    }

    // Signed in with the AR permission, on the AR new-project page.
    static void Start(World w)
    {
        SignIn(w, "ann", AR);
        Click(L + "SelectProjectUI/ARButton");
    }

    // The launcher hid itself behind Loading, which loads the editor.
    static void Opens()
    {
        // Both checks run straight after the click, before the editor scene has finished loading.
        Assert.False(Shown("Canvas/EditProjectUI"));
        Assert.True(Shown("Canvas/Loading"));
        Assert.True(Scene("UI"), Log);
    }

    static void SetTable(World w, string key, string value)
    {
        // Table lines are key, three spaces, value. With key "version" and value "1", the line
        // starting "version   " becomes "version   1". Other lines are left alone, and a key with
        // no such line changes nothing.
        string file = Path.Combine(w.Data, "StreamingAssets", "Table", "GameTable.txt");
        File.WriteAllLines(file, File.ReadAllLines(file).Select(l => l.StartsWith(key + "   ") ? key + "   " + value : l));
    }

    // A project folder <dir>/<name>/ with <name>.xml and <name>.txt (null: none); gives the .xml.
    static string Project(string dir, string name, string txt = "AR")
    {
        // txt = null writes no .txt, and txt = "" writes an empty one. The launcher refuses both
        // as project files.
        string folder = Path.Combine(dir, name);
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, name + ".xml"), Xml);
        if (txt != null) File.WriteAllText(Path.Combine(folder, name + ".txt"), txt);
        return Path.Combine(folder, name + ".xml");
    }


    static string NewName(World w, string name)
    {
        // The returned folder assumes the path field still holds its default, w.Temp.
        Type(NP + "NameInputField", name);
        return Path.Combine(w.Temp, name);
    }

    [Fact]
    public void Arrive_shows_the_user_and_AR_opens_the_template_page()
    {
        // copyData copies the program's data folder into the scratch area, so tests can edit
        // tables, templates and config.txt freely.
        using (var w = new World(copyData: true))
        {
            string sa = Path.Combine(w.Data, "StreamingAssets");
            // An extra template folder holding only a jpg. down.txt marks Extra.zip and Other.zip
            // True and Vr.zip False, yet only Extra must appear in the template list.
            Directory.CreateDirectory(Path.Combine(sa, "Extra"));
            File.Copy(Path.Combine(sa, "AR名片图文", "AR名片图文.jpg"), Path.Combine(sa, "Extra", "Extra.jpg"));
            File.WriteAllText(Path.Combine(sa, "down.txt"), "Extra.zip True\nOther.zip True\nVr.zip False\n");
            // A long nickname checks that the name bar truncates with "..." and keeps its
            // preferred width between 200 and 230.
            SignIn(w, "a-rather-long-nickname-for-the-bar", AR);
            Text name = Go(L + "ProfilesButton/NameText").GetComponent<Text>();
            Assert.Matches("^a-rather-long.*[^.]\\.\\.\\.$", name.text);
            Assert.InRange(name.preferredWidth, 200, 230);
            Assert.NotNull(Go(L + "ProfilesButton/Image/AvatarImage").GetComponent<Image>().sprite);
            // The account has only the AR permission, so VR stays hidden. All four EditUI buttons
            // stay disabled until a project type is picked.
            Assert.False(Shown(L + "SelectProjectUI/VRButton"));
            Assert.DoesNotContain(new[] { "NewProjectButton", "OpenProjectButton", "AssetStoreButton", "CommunityButton" }, b => On(L + "EditUI/" + b));

            // Choosing AR switches to the template page and enables Open.
            Click(L + "SelectProjectUI/ARButton");
            Assert.Equal("请选择AR工程模板", Txt(NP + "Image/Text"));
            Assert.False(Shown(L + "SelectProjectUI"));
            Assert.True(On(L + "EditUI/OpenProjectButton") && Shown(L + "ProfilesButton/Image/AvatarImage"));
            // Only the first built-in example slot is used. Further templates come from down.txt
            // and are added as clones placed before MoreButton.
            Assert.Equal("AR名片图文", Txt(Content + "ExampleObj1/NameText"));
            Assert.False(Shown(Content + "ExampleObj2") || Shown(Content + "ExampleObj3"));
            Transform list = Go(Content + "MoreButton").transform.parent;
            Assert.Equal(new[] { "Extra" }, list.Cast<Transform>().Where(t => t.name == "PrefabObj(Clone)" && t.gameObject.activeSelf).Select(t => t.Find("NameText").GetComponent<Text>().text));
            Assert.Equal("MoreButton", list.GetChild(list.childCount - 1).name);
            UserInput.Hover(Go(Content + "VacancyButton"));   // OnTrigger
            Assert.Equal("vacancy_hover", Go(Content + "VacancyButton/BackImage").GetComponent<Image>().sprite.name);
        }
    }

    [Fact]
    public void Blank_project_is_made_listed_and_opened()
    {
        using (var w = new World(copyData: true))
        {
            Start(w);
            Click(Content + "VacancyButton");
            // Vacancy means a blank project. The path field ends in '/', so a name typed later is
            // appended as a subfolder.
            Assert.Equal(w.Temp + "/", Field(NP + "PathInputField"));   // the default folder: the data folder's parent
            // An existing folder with the same name must stop creation. Nothing is written into
            // it, and config.txt stays empty.
            Directory.CreateDirectory(NewName(w, "taken"));
            Click(NP + "FoundButton");
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(w.Temp, "taken")));
            Assert.Equal("", File.ReadAllText(Config(w)));

            string p = NewName(w, "p1");
            Click(NP + "FoundButton");
            // Both files are trimmed and joined, so one comparison checks the .xml content and the
            // "AR" type together.
            Assert.Equal(Xml + "AR", File.ReadAllText(Path.Combine(p, "p1.xml")).Trim() + File.ReadAllText(Path.Combine(p, "p1.txt")).Trim());
            Assert.All(new[] { "Texture", "Source", "Model", "Avi", "ABModel", "Particle", "Data" }, d => Assert.True(Directory.Exists(Path.Combine(p, d)), d));
            Assert.Equal(File.ReadAllText(Path.Combine(w.Data, "Resources", "select_window", "addData.txt")), File.ReadAllText(Path.Combine(p, "Data", "addData.txt")));
            Assert.True(File.Exists(Path.Combine(p, "Data", "ControlData.txt")) && File.Exists(Path.Combine(p, "data.txt")));
            // Exactly one config line. Split on '*', fields 1–5 are file name, flag, date, type
            // and user.
            string[] line = File.ReadAllLines(Config(w)).Single().Split('*');
            Assert.Equal(new[] { "p1.xml", "False", Today, "AR", "ann" }, line.Skip(1));
            // The folder field may use backslashes. Both sides are normalised before comparing.
            Assert.Equal(Path.GetFullPath(p), Path.GetFullPath(line[0].Replace('\\', '/')));
            Opens();
        }
    }

    [Fact]
    public void Template_project_is_unzipped_renamed_given_new_ids_and_opened()
    {
        using (var w = new World(copyData: true))
        {
            // The second permission is needed later for the process editor's node list.
            SignIn(w, "ann", AR, "场景面板/交互逻辑");
            Click(L + "SelectProjectUI/ARButton");
            Click(Content + "ExampleObj1");
            string p = NewName(w, "t1");
            Click(NP + "FoundButton");
            Assert.True(Scene("UI"), Log);
            Assert.Equal("AR", File.ReadAllText(Path.Combine(p, "t1.txt")).Trim());
            Assert.True(File.Exists(Path.Combine(p, "t1.xml")) && File.Exists(Path.Combine(p, "t1.jpg")));
            // The template's ContentImage1.txt must hold "userId=<user>&shopId=" plus a fresh
            // 36-character lowercase GUID. Stripping the prefix leaves just that id.
            string shop = File.ReadAllText(Path.Combine(p, "Data", "ContentImage1.txt")).Replace("userId=ann&shopId=", "");
            Assert.Matches("^[0-9a-f-]{36}$", shop);
            // UICreate.xml carries the same id, with & escaped as &amp; because it is XML.
            Assert.Contains("userId=ann&amp;shopId=" + shop, File.ReadAllText(Path.Combine(p, "UICreate.xml")));
            // The server must get exactly one copy request. It pairs the template's own user and
            // shop ids with the new user and the new shop id.
            var copy = w.Server.Requests.Single(r => r.Path == "/arvr-web/f/material/copy");
            Assert.Equal(new[] { "9001", "5b0c2f7e-1d2a-4c3b-9e4f-000000000001", "ann", shop },
                new[] { "userId", "shopId", "new_userid", "new_shopid" }.Select(copy.QueryValue));
            Assert.EndsWith("/t1/*t1.xml*False*" + Today + "*AR*ann", File.ReadAllText(Config(w)).Trim());

            // The process editor gets its control list from the template's files.
            Assert.True(Engine.RunUntil(() => cyderel.xml_to_scene_op.cancall == 0, 200), Log);
            // Only once xml_to_scene_op reports cancall as 0 is the frame list opened. A node name
            // that comes from the template is then expected.
            Click("Canvas/InspectorUI/Grid/HierarchyUI/TopFrameButton");
            Engine.Frames(3);
            Assert.Contains("定时执行", Go("Canvas/NodesComponent/TopFrame/Mask/Grid").GetComponentsInChildren<Text>(true).Select(t => t.text));
            // A missing template file would surface here as a logged FileNotFoundException.
            Assert.DoesNotContain(Debug.Lines, l => l.Contains("FileNotFoundException"));
        }
    }

    // A template without its .txt gives no project type: the launcher stays, as the Open button leaves it for such a file.
    [Fact]
    public void Template_without_its_txt_leaves_the_launcher_shown()
    {
        using (var w = new World(copyData: true))
        {
            // The template zip is edited in place through SharpZipLib's update mode, before Start,
            // so the launcher unzips the altered archive.
            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(Path.Combine(w.Data, "StreamingAssets", "AR名片图文", "AR名片图文.zip")))
            {
                zip.BeginUpdate();
                zip.Delete("AR名片图文/AR名片图文.txt");
                zip.CommitUpdate();
            }
            Start(w);
            Click(Content + "ExampleObj1");
            NewName(w, "t1");
            Click(NP + "FoundButton");
            // Failure is detected only through the logged message. The new-project page must still
            // be shown afterwards.
            Assert.True(Engine.RunUntil(() => Debug.Lines.Contains("出錯了！"), 200), Log);
            Assert.True(Shown(L + "NewProjectUI"));
        }
    }

    [Fact]
    public void Change_button_takes_name_and_folder_from_the_save_dialog_and_Chinese_is_refused()
    {
        using (var w = new World(copyData: true))
        {
            Start(w);
            // World.Answer supplies the dialog's result for the duration of the click. The last
            // path component becomes the name, and its parent plus '/' becomes the path.
            World.Answer(Path.Combine(w.Temp, "chosen"), () => Click(NP + "ChangeButton"));
            Engine.Frames(2);
            Assert.Equal(new[] { "chosen", w.Temp + "/" }, new[] { Field(NP + "NameInputField"), Field(NP + "PathInputField") });

            // A Chinese name is replaced at once by the refusal text.
            Type(NP + "NameInputField", "工程");
            Assert.Equal("不支持中文！", Field(NP + "NameInputField"));
            // Frame counts are seconds divided by the engine's frame step. The text must still be
            // shown after 1.5 s and must be reset to "project_name" by 2.1 s.
            Engine.Frames((int)(1.5f / Engine.FrameStep));
            Assert.Equal("不支持中文！", Field(NP + "NameInputField"));
            Engine.Frames((int)(0.6f / Engine.FrameStep));
            Assert.Equal("project_name", Field(NP + "NameInputField"));
        }
    }

    [Fact]
    public void Open_button_opens_a_file_with_its_txt_and_lists_it()
    {
        using (var w = new World(copyData: true))
        {
            Start(w);
            // One project without a .txt and one with an empty .txt. Each must leave the
            // new-project page open and log the same error, so two errors in all.
            foreach (string bad in new[] { Project(w.Temp, "none", null), Project(w.Temp, "empty", "") })
            {
                World.Answer(bad, () => Click(NP + "OpenButton"));
                Assert.True(Shown(L + "NewProjectUI"), bad);
            }
            Assert.Equal(2, Debug.Lines.Count(l => l == "Error: 错误的工程文件!"));
            string xml = Project(w.Temp, "ext");
            World.Answer(xml, () => Click(NP + "OpenButton"));
            // A valid file opened from outside is appended to config.txt with today's date and the
            // current user.
            Assert.EndsWith("/ext/*ext.xml*False*" + Today + "*AR*ann", File.ReadAllText(Config(w)).Trim().Replace('\\', '/'));
            Assert.Equal(xml, EditProjectUI.btn_pathorname);
            Opens();
        }
    }

    // config.txt: the user's lines, one without a user (its .txt empty), another user's, VR, a folder that is gone.
    static void Recent(World w)
    {
        // Each project gets "AR" as its .txt except "old", whose .txt is empty. "gone" has no
        // folder at all.
        foreach (string n in new[] { "mine", "我的", "bobs", "vr" }) Project(w.Temp, n);
        Project(w.Temp, "old", "");
        // Only "mine" gets a jpg, so only its list entry has an icon.
        File.Copy(Path.Combine(w.Data, "StreamingAssets", "AR名片图文", "AR名片图文.jpg"), Path.Combine(w.Temp, "mine", "mine.jpg"));
        File.WriteAllLines(Config(w), new[] { "mine 2024-1-2*AR*ann", "我的 2024-1-3*AR*ann", "bobs 2024-1-4*AR*bob", "old 2023-5-6*AR", "vr 2024-1-5*VR*ann", "gone 2024-1-6*AR*ann" }
            .Select(l => l.Split(' ')).Select(l => w.Temp + "/" + l[0] + "/*" + l[0] + ".xml*False*" + l[1]));
        Start(w);
        Click(L + "EditUI/OpenProjectButton");
    }

    static string[] Listed()
    {
        return Go(Entries + "prefabObj").transform.parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    [Fact]
    public void Open_project_lists_the_users_AR_projects_and_an_entry_opens_one()
    {
        using (var w = new World(copyData: true))
        {
            Recent(w);
            // Of the six lines, three are listed, in reverse file order. The other user's line,
            // the VR line and the missing folder are left out. "old", with no user field, is kept.
            Assert.Equal(new[] { "old.xmlanniu", "我的.xmlanniu", "mine.xmlanniu" }, Listed());
            Assert.Equal(new[] { "mine.xml", w.Temp + "/mine/", "2024-1-2" }, new[] { "NameText", "PathText", "TimeText" }.Select(t => Txt(Entries + "mine.xmlanniu/" + t)));
            Assert.Equal(new[] { true, false }, new[] { "mine", "old" }.Select(n => Go(Entries + n + ".xmlanniu/IconImage").GetComponent<Image>().sprite != null));
            // "old" has an empty .txt, so clicking it opens nothing and the list stays.
            Click(Entries + "old.xmlanniu/OpenButton");
            Assert.True(Shown(L + "OpenProjectUI"));
            Click(Entries + "mine.xmlanniu/OpenButton");
            // btn_path is the project folder with a trailing '/', possibly with backslashes, so it
            // is normalised first.
            Assert.Equal(Path.Combine(w.Temp, "mine") + "/", Path.GetFullPath(EditProjectUI.btn_path.Replace('\\', '/')));
            Opens();
            Assert.Equal("AR工程: mine", Txt("Canvas/SceneUI/TitleImage/Text/text"));
        }
    }

    [Fact]
    public void Closing_an_entry_drops_its_line_and_asks_the_server_to_delete()
    {
        using (var w = new World(copyData: true))
        {
            Recent(w);
            Click(Entries + "我的.xmlanniu/CloseButton");
            Assert.Equal(new[] { "old.xmlanniu", "mine.xmlanniu" }, Listed());
            string[] lines = File.ReadAllLines(Config(w));
            // Five lines remain, in order: mine, bobs, old, vr, gone.
            Assert.True(lines.Length == 5 && !lines.Any(l => l.Contains("我的")));
            // After the rewrite, the userless "old" line ends with the current user's name.
            Assert.EndsWith("/old/*old.xml*False*2023-5-6*AR*ann", lines[2]);
            // The delete request is sent asynchronously, so the test waits for it first.
            Assert.True(Engine.RunUntil(() => w.Server.Requests.Any(r => r.Path == "/arvr-web/api/ardelete"), 100));
            var post = w.Server.Requests.Single(r => r.Path == "/arvr-web/api/ardelete");
            Assert.True(post.Method == "POST" && w.Server.IsValidToken(post.QueryValue("token")) && post.FormValue("userId") == LoginAccountUI.userId);
            // proName is the lowercase hex MD5 of the project name's UTF-8 bytes.
            var md5 = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes("我的"));
            Assert.Equal(string.Concat(md5.Select(b => b.ToString("x2"))), post.FormValue("proName"));
        }
    }

    [Fact]
    public void Store_and_more_show_the_store_at_page_1_community_opens_its_page_and_a_download_makes_a_project()
    {
        using (var w = new World(copyData: true))
        {
            Start(w);
            // Two routes to the store. The store is visible when its scale is one and hidden when
            // its scale is zero.
            foreach (string button in new[] { L + "EditUI/AssetStoreButton", Content + "MoreButton" })
            {
                // Requests are cleared per route, so Single finds just that route's page request.
                w.Server.ClearRequests();
                // For More, the test first goes back to the new-project page, because the store is
                // still open from the first route.
                if (button.EndsWith("MoreButton")) Click(L + "EditUI/NewProjectButton");
                Click(button);
                Assert.Equal(Vector3.one, Go(L + "AssetStoreUI").transform.localScale);
                Assert.True(Engine.RunUntil(() => w.Server.Requests.Any(r => r.Path == "/api/goods/sample"), 100));
                Assert.Equal("1", w.Server.Requests.Single(r => r.Path == "/api/goods/sample").FormValue("currentPage"));
            }
            Click(L + "EditUI/CommunityButton");
            // Community opens the url_developer_community URL from the game table and closes the
            // store.
            Assert.Equal(GetTable.GetGame("url_developer_community"), Application.OpenedUrls.Last());
            Assert.Equal(Vector3.zero, Go(L + "AssetStoreUI").transform.localScale);
            EditProjectUI.Instance.OnClickVacancy("AR名片图文", false);   // as AssetStoreUI does after a download
            // The name field holds the generated project name, which is also the folder and file
            // name.
            string name = Field(NP + "NameInputField");
            Assert.True(Scene("UI"), Log);
            Assert.True(File.Exists(Path.Combine(w.Temp, name, name + ".xml")));
        }
    }

    [Fact]
    public void Profiles_toggles_the_logout_button_which_loads_login()
    {
        using (var w = new World(copyData: true))
        {
            SignIn(w, "ann");
            Click(L + "ProfilesButton");
            Assert.True(Shown(L + "ProfilesButton/LogoutImage"));
            Click(L + "ProfilesButton");
            Assert.False(Shown(L + "ProfilesButton/LogoutImage"));
            Click(L + "ProfilesButton");
            Click(L + "ProfilesButton/LogoutImage/LogoutButton");
            Assert.True(Scene("Login"));
        }
    }

    [Fact]
    public void Back_rereads_config_and_returns_to_the_first_page()
    {
        using (var w = new World(copyData: true))
        {
            Start(w);
            File.WriteAllText(Config(w), Path.GetDirectoryName(Project(w.Temp, "later")) + "/*later.xml*False*2024-2-2*AR*ann\n");
            Click(NP + "BackButton");
            Assert.True(Shown(L + "SelectProjectUI") && !Shown(L + "NewProjectUI"));
            Assert.False(On(L + "EditUI/OpenProjectButton"));
            Click(L + "SelectProjectUI/ARButton");
            Click(L + "EditUI/OpenProjectButton");
            Assert.Equal(new[] { "later.xmlanniu" }, Listed());
        }
    }

    // Edition "1": the new-project page at once, no AR button, so no permission: a file not in config.txt stays shut.
    [Fact]
    public void Editions_1_and_minus_1_and_opening_unlisted_files_only_with_the_permission()
    {
        using (var w = new World(copyData: true))
        {
            // The edition comes from the game table's version line, so it must be set before
            // sign-in.
            SetTable(w, "version", "1");
            string listed = Project(w.Temp, "listed");
            File.WriteAllText(Config(w), Path.GetDirectoryName(listed) + "/*listed.xml*False*2020-1-1*AR*ann\n");
            SignIn(w, "ann");
            Assert.True(Shown(L + "NewProjectUI") && Shown(L + "EditUI/LogoImage01"));
            // Substring makes the Content path relative to L, to match the other entries in this
            // list.
            Assert.DoesNotContain(new[] { "SelectProjectUI/ARButton", "SelectProjectUI/VRButton", "EditUI/AssetStoreButton", "EditUI/CommunityButton", "EditUI/LogoImage", Content.Substring(L.Length) + "MoreButton" },
                hidden => Go(L + hidden).activeSelf);
            // A file absent from config.txt must not open, and config.txt must keep its single
            // line.
            World.Answer(Project(w.Temp, "new"), () => Click(NP + "OpenButton"));
            Assert.True(Shown(L + "NewProjectUI"));
            Assert.Single(File.ReadAllLines(Config(w)));
            World.Answer(listed, () => Click(NP + "OpenButton"));
            Opens();
        }
        // A second World: the version is set to -1 and demo.xml is left unlisted.
        using (var w = new World(copyData: true))
        {
            EditorUnsigned(w, listed: false);   // the permission check stops it
            Assert.Equal("Project", SceneManager.GetActiveScene().name);
            // The path is recorded even though the editor does not open.
            Assert.Equal(Path.Combine(w.Data, "demo.xml"), EditProjectUI.btn_pathorname);
        }
    }

    [Fact]
    public void Leaving_the_editor_asks_first_close_hides_cancel_goes_back_unsaved_confirm_saves()
    {
        using (var w = new World(copyData: true))
        {
            // The second permission is used by the editor's leave-project controls.
            SignIn(w, "ann", AR, "工具栏/新建工程");
            foreach (string name in new[] { "p", "q" })
            {
                Click(L + "SelectProjectUI/ARButton");
                NewName(w, name);
                Click(NP + "FoundButton");
                Assert.True(Scene("UI"), Log);
                Engine.Frames(2);
                if (name == "p")
                {
                    // Only on the first pass, "p", the title-bar button opens BackprjUI and Close
                    // hides it again.
                    Click("Canvas/SceneUI/TitleImage/Mask/Grid/backprj_op");
                    Assert.Equal(Vector3.one, Go("Canvas/BackprjUI").transform.localScale);
                    Click("Canvas/BackprjUI/CloseButton");
                    Assert.Equal(Vector3.zero, Go("Canvas/BackprjUI").transform.localScale);
                }
                // Ctrl+N opens the same prompt. Cancel returns to the launcher without saving, and
                // Confirm saves first.
                UserInput.Key(KeyCode.N, KeyCode.LeftControl);
                Assert.Equal(Vector3.one, Go("Canvas/BackprjUI").transform.localScale);
                Click("Canvas/BackprjUI/" + (name == "p" ? "CancelButton" : "ConfirmButton"));
                Assert.True(Scene("Project", 100), Log);
                Engine.Frames(2);
                Assert.True(Shown(L + "SelectProjectUI"));
                // Only the unsaved "p" still holds the bare Xml.
                Assert.Equal(name == "p", Xml == File.ReadAllText(Path.Combine(w.Temp, name, name + ".xml")).Trim());
            }
        }
    }

    /// <summary>
    /// Paths inside the editor's sign-in window. Entry is the list item for demo.xml.
    /// </summary>
    const string W = "Canvas/Select_project_window_Bg/", Account = W + "Select_project_window_LoginAccount/", Tabs = W + "ProjectBack/";
    const string New = W + "Select_project_window_NewProject/", Entry = W + "Select_project_window_project/Scroll View/Viewport/Content/demo.xmlanniu";

    // Edition "-1": nobody signs in; the data folder's project, listed in config.txt, opens at once in the editor.
    static void EditorUnsigned(World w, bool listed = true)
    {
        // Same preparation as SignIn, but with version -1 and without waiting on the launcher.
        Fresh();
        w.StartServer();
        w.AddAccount("ann", "pw");
        SetTable(w, "version", "-1");
        File.WriteAllText(Path.Combine(w.Data, "demo.xml"), Xml);
        File.WriteAllText(Path.Combine(w.Data, "demo.txt"), "AR");
        // The config line gives w.Data with no trailing '/' and no user field.
        if (listed) File.WriteAllText(Config(w), w.Data + "*demo.xml*False*2020-1-1*AR\n");   // the folder as create_file writes it
        SceneManager.Load("Login");
        // The editor must load exactly when demo.xml is listed. Otherwise the 600-frame wait fails
        // and the Project scene remains.
        Assert.Equal(listed, Scene("UI", 600));
        Engine.Frames(2);
    }

    // The title bar's 登录 opens the window (SignIn_op) on its sign-in page; signed in, only a call by name does.
    static void Window()
    {
        // nickName is null until somebody signs in.
        if (LoginAccountUI.nickName == null) Click("Canvas/SceneUI/TitleImage/LogoutButton");
        else test_global._a("cyderel.SignIn_op", "active");
        Engine.Frames(1);
    }

    static void WindowSignIn()
    {
        // A successful sign-in shows the user name on the enter tab.
        Window();
        Type(Account + "AccountInputField", "ann");
        Type(Account + "PasswordInputField", "pw");
        Click(Account + "LoginButton");
        Assert.True(Engine.RunUntil(() => Txt(Tabs + "Select_project_window_enter/Text") == "ann", 100), Log);
    }

    // Waits for the editor scene to load anew.
    static void Reloads()
    {
        // The old Canvas is captured first. Once the scene reloads it is destroyed, and Unity's
        // null comparison then turns true.
        GameObject canvas = GameObject.Find("Canvas");
        Assert.True(Engine.RunUntil(() => !canvas, 100), Log);
        Assert.Equal("UI", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Sign_in_window_signs_in_with_the_remembered_account_and_lists_the_projects()
    {
        using (var w = new World(copyData: true))
        {
            // Remembered credentials are stored encrypted and must prefill the window's fields.
            Global.PlayerPrefsEncrypt.SetString("username", "ann");
            Global.PlayerPrefsEncrypt.SetString("password", "pw");
            EditorUnsigned(w);
            Window();
            Assert.Equal("ann pw", Field(Account + "AccountInputField") + " " + Field(Account + "PasswordInputField"));
            Assert.False(Shown(Tabs + "Select_project_window_New"));
            // An empty password shows the error image with its message and sends no request.
            Type(Account + "PasswordInputField", "");
            Click(Account + "LoginButton");
            Assert.True(Shown(Account + "Image"));
            Assert.Equal("账号/密码不能为空!对不起，请您输入用户名和密码", Txt(Account + "Image/Text"));

            Type(Account + "PasswordInputField", "pw");
            Click(Account + "LoginButton");
            Assert.True(Engine.RunUntil(() => Txt(Tabs + "Select_project_window_enter/Text") == "ann", 100), Log);
            // The authorize call must carry a token the fake server issued.
            Assert.True(w.Server.IsValidToken(w.Server.Requests.Single(r => r.Path == "/api/authorize").QueryValue("token")));
            Assert.Equal("ann ann", LoginAccountUI.nickName + " " + LoginAccountUI.GetRealUserId());
            // Once signed in, the enter tab is disabled. The login overlay shows at scale one with
            // its title and 0%.
            Assert.False(On(Tabs + "Select_project_window_enter"));
            Assert.Equal(Vector3.one, Go("Canvas/LoginUI").transform.localScale);
            Assert.Equal(new[] { "登录", "0%" }, new[] { Txt("Canvas/LoginUI/TagText"), Txt("Canvas/LoginUI/Text") });
            // The project list is shown and the new-project page is hidden.
            Assert.True(Shown(Entry) && !Shown(New));

            Click(Entry);
            Assert.Equal(Path.Combine(w.Data, "demo.xml"), Path.GetFullPath(EditProjectUI.btn_pathorname));
            Reloads();
        }
    }

    [Fact]
    public void Sign_in_window_makes_a_blank_project_and_opens_a_chosen_file()
    {
        using (var w = new World(copyData: true))
        {
            EditorUnsigned(w);
            WindowSignIn();
            Click(Tabs + "Select_project_window_New");
            Directory.CreateDirectory(Path.Combine(w.Temp, "taken"));
            Type(New + "NameInputField", "taken");
            // The path field follows the name, so "taken" shows as "<Temp>/taken/". That folder
            // already exists, so creating it shows the error panel, and clicking the panel hides
            // it.
            Assert.Equal(w.Temp + "/taken/", Field(New + "PathInputField"));
            Click(New + "Select_project_window_found");
            Assert.True(Shown(New + "error"));
            Click(New + "error");
            Assert.False(Shown(New + "error"));

            // Unlike the launcher, this window sets the path field to the chosen folder itself,
            // ending in a backslash.
            World.Answer(Path.Combine(w.Temp, "win"), () => Click(New + "Button"));
            Assert.Equal(new[] { "win", Path.Combine(w.Temp, "win") + "\\" }, new[] { Field(New + "NameInputField"), Field(New + "PathInputField") });
            Click(New + "Select_project_window_found");
            string xml = Path.Combine(w.Temp, "win", "win.xml");
            Assert.True(File.Exists(xml) && Directory.Exists(Path.Combine(w.Temp, "win", "Data")));
            Assert.Equal("AR", File.ReadAllText(Path.Combine(w.Temp, "win", "win.txt")).Trim());
            // The config line keeps that backslash folder.
            Assert.EndsWith("win\\*win.xml*False*" + Today + "*AR*ann", File.ReadAllLines(Config(w)).Last());
            Reloads();

            WindowSignIn();
            // Opening the created file records a second line for the same project.
            World.Answer(xml, () => Click(Tabs + "Select_project_window_Open"));
            Assert.Equal(xml, EditProjectUI.btn_pathorname);
            Assert.EndsWith("/win/*win.xml*False*" + Today + "*AR*ann", File.ReadAllLines(Config(w)).Last().Replace('\\', '/'));
            Reloads();
        }
    }

    [Fact]
    public void CreateXml_reads_the_menu_table_or_makes_it_from_the_scripts_copy()
    {
        using (var w = new World(copyData: true))
        {
            Fresh();
            // With the table present, its ar section fills typeARDict and typeDict.
            // typeARDict["ui1"] must hold the new-project item.
            CreateXml.CreateInstance().GetCreateXml("p", "ar");
            Assert.Contains(CreateXml.typeARDict["ui1"], i => i.Iconpath == "backprj_op" && i.Icontitle == "新建工程" && i.Lid == "1");
            Assert.Equal(new[] { "Help_op", "NewCube_op" }, new[] { CreateXml.typeARDict["ui3"][0].Iconpath, CreateXml.typeDict["0"][0].TIconpath });

            Fresh();
            string table = Path.Combine(w.Data, "StreamingAssets", "Table", "Create.config");
            // With the table deleted, the scripts copy under Scripts/xml is read instead.
            File.Delete(table);
            Directory.CreateDirectory(Path.Combine(w.Data, "Scripts", "xml"));
            File.WriteAllText(Path.Combine(w.Data, "Scripts", "xml", "Create.config"), "<Root><ar><ui1><item><lid>1</lid><Iconpath>backprj_op</Iconpath></item></ui1>" +
                "<ui4><item><TIid>Cube</TIid><Iid>0</Iid></item></ui4></ar><vr><ui1><item><lid>5</lid><Iconpath>vr_op</Iconpath></item></ui1></vr></Root>");
            // Both the ar and the vr sections load from the scripts copy.
            CreateXml.CreateInstance().GetCreateXml("p", "vr");
            Assert.Equal(new[] { "backprj_op", "vr_op" }, new[] { CreateXml.typeARDict["ui1"].Single().Iconpath, CreateXml.typeVRDict["ui1"].Single().Iconpath });
            var saved = new System.Xml.XmlDocument();
            saved.Load(table);
            // The rewritten table has a single vr root child, holding "backprj_op" under ui1 and
            // "Cube" under ui4.
            Assert.Equal("vr", saved.DocumentElement.ChildNodes.Cast<System.Xml.XmlNode>().Single().Name);
            Assert.Equal("backprj_op Cube", saved.SelectSingleNode("Root/vr/ui1/item/Iconpath").InnerText + " " + saved.SelectSingleNode("Root/vr/ui4/item/TIid").InnerText);
        }
    }

    static string[] Files(string dir)
    {
        // Paths are relative to dir and sorted ordinally, so the order does not depend on culture.
        return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => f.Substring(dir.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
    }

    static void Write(string dir, params string[] files)
    {
        // Each file's content is its own relative path, so a test can tell which copy survived an
        // overwrite.
        foreach (string f in files) { Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f))); File.WriteAllText(Path.Combine(dir, f), f); }
    }

    [Fact]
    public void StartScript_copies_marks_fits_collects_and_captures()
    {
        using (var w = new World())
        {
            string src = Path.Combine(w.Temp, "src");
            // The source mixes .meta, README, the Zshinei and IdentifyCube folders, and nested
            // files.
            Write(src, "a.png", "a.png.meta", "README", "Zshinei/z.png", "IdentifyCube/i.obj", "sub/deep/d.png");
            foreach (string type in new[] { "AR", "VR" })
            {
                Directory.CreateDirectory(Path.Combine(w.Temp, type));
                StartScript.SetCopy(src, Path.Combine(w.Temp, type), type);
                // Neither result includes .meta or README. AR keeps IdentifyCube but not Zshinei,
                // and VR the reverse. Nested folders are kept.
                Assert.Equal(new[] { type == "AR" ? "IdentifyCube/i.obj" : "Zshinei/z.png", "a.png", "sub/deep/d.png" }, Files(Path.Combine(w.Temp, type)));
            }

            var go = new GameObject("BOX");
            Assert.Equal("BOX", StartScript.GetName(go));
            go.name = "BOX (1)";
            // GetName drops the " (1)" suffix. insert_value returns "true" when it adds, "update"
            // when it replaces, and "false" for a null object. After the update, GetUUID reads 43
            // from an inactive child named "uuid:43".
            Assert.Equal(new[] { "", "BOX", "true", "update", "false", "43" }, new[] { StartScript.GetUUID(go), StartScript.GetName(go),
                StartScript.insert_value(go, "uuid", "42"), StartScript.insert_value(go, "uuid", "43"), StartScript.insert_value(null, "uuid", "1"), StartScript.GetUUID(go) });
            Assert.False(go.transform.Find("uuid:43").gameObject.activeSelf);

            var text = new GameObject("t").AddComponent<Text>();
            text.text = new string('x', 40);
            // With 40 characters in 100 units, the text is cut to eight characters plus "...".
            StartScript.TextSize(text, 100);
            Assert.Equal("xxxxxxxx...", text.text);

            string model = Path.Combine(w.Temp, "model"), dest = Path.Combine(w.Temp, "dest");
            Write(model, "wood.png", "stone.png", "map/m.png", "map/Materials.png");
            // The .mtl names textures by Windows paths. Only their file names match the files in
            // model.
            File.WriteAllText(Path.Combine(model, "m.mtl"), "newmtl a\r\n    map_Kd C:\\max\\wood.png\r\nmap_Ka C:\\max\\stone.png\r\n");
            // GetRest returns 1. dest/m ends with the .mtl, map/m.png and both referenced textures
            // under map. Materials.png is not copied.
            Assert.Equal(1, StartScript.GetRest(dest, model, "m"));
            Assert.Equal(new[] { "m.mtl", "map/m.png", "map/stone.png", "map/wood.png" }, Files(Path.Combine(dest, "m")));

            // Slashes turn into backslashes, except in the http URL.
            Assert.Equal(new[] { "\\a\\b", "http://h\\p" }, new[] { StartScript.WindowsToIOS("/a/b"), StartScript.WindowsToIOS("http://h/p") });

            var skin = new GameObject("skin");
            skin.transform.parent = go.transform;
            skin.transform.localPosition = new Vector3(0, 1, 0);
            skin.AddComponent<SkinnedMeshRenderer>().sharedMesh = GameObject.CreatePrimitive(PrimitiveType.Cube).GetComponent<MeshFilter>().sharedMesh;
            // The collider is fitted to the skinned child's cube mesh: size one, with the child's
            // offset of (0,1,0) as its centre.
            StartScript.SetMesh(go, go.transform);
            Assert.Equal(new[] { Vector3.one, new Vector3(0, 1, 0) }, new[] { go.GetComponent<BoxCollider>().size, go.GetComponent<BoxCollider>().center });

            var cam = new GameObject("cam").AddComponent<Camera>();
            // The captured PNG must load and be as wide as the camera's pixel width.
            StartScript.CaptureCamera(cam, Path.Combine(w.Temp, "shot.png"));
            var png = new Texture2D(2, 2);
            Assert.True(png.LoadImage(File.ReadAllBytes(Path.Combine(w.Temp, "shot.png"))) && png.width == cam.pixelWidth);
        }
    }

    [Fact]
    public void Zip_then_unzip_gives_the_folder_back_under_its_own_name()
    {
        using (var w = new World())
        {
            // A Chinese folder name checks that entry names survive zip and unzip.
            string src = Path.Combine(w.Temp, "AR名片模板"), zip = Path.Combine(w.Temp, "t.zip"), to = Path.Combine(w.Temp, "out");
            Write(src, "a.txt", "Data/ContentImage1.txt");
            Directory.CreateDirectory(Path.Combine(src, "Model"));
            new zipclass(2048, 9).ZipDerctory(src, zip);
            // A stale a.txt already exists in the target folder.
            Write(to, "AR名片模板/a.txt");
            File.WriteAllText(Path.Combine(to, "AR名片模板", "a.txt"), "old");
            // Unzipping puts the entries under the source folder's own name and overwrites the
            // stale a.txt. The empty Model folder is restored too.
            new UnZipClass().UnZipDirectory(zip, to, 1);
            Assert.Equal(new[] { "AR名片模板/Data/ContentImage1.txt", "AR名片模板/a.txt" }, Files(to));
            Assert.Equal("a.txt", File.ReadAllText(Path.Combine(to, "AR名片模板", "a.txt")));
            Assert.True(Directory.Exists(Path.Combine(to, "AR名片模板", "Model")));
        }
    }
}
