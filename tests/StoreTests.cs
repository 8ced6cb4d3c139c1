/*
 * Exercises the launcher's template store and the editor's online store end to end, through
 * clicks, typing and frames run against a local test server. Most tests make a World, start its
 * server with store.json grown by Extra and sign in through the Login scene. They then open either
 * the store panel (Store) or the editor with its online store (Editor, then Online), and check the
 * server's recorded requests, the files written and the texts shown. Data edits store.json in
 * place, so goods added after the server starts appear in later answers. Static fields such as
 * those of EditProjectUI carry state between steps, and World.FreshStatics in SignIn resets them;
 * the last three tests call store and helper methods directly, with no sign-in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using RenderHeads.Media.AVProVideo;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using G = Global.GlobalFunction;

// The asset stores from the program's start: the launcher's templates (AssetStoreUI) and the editor's online store
// (EnvironmentObjUI), downloads, paying. The server's store.json ships one template and one item of each type with their
// files; the tests add the entries of Extra (without files) and serve their own zips and pictures.
public class StoreTests
{
    /// <summary>
    /// Paths of the launcher's panel (L), its template store (S), the store's page bar (Pages) and
    /// the payment dialog (Pay). Each is a prefix that child names are appended to, which is why
    /// the trailing slash is kept.
    /// </summary>
    const string L = "Canvas/EditProjectUI/", S = L + "AssetStoreUI/", Pages = S + "AddressUI/PageGrid/", Pay = "Canvas/PayCOnfirmUI/";
    /// <summary>
    /// E is the editor's online store, T its category grid (TypeAGrid, TypeBGrid, TagGrid,
    /// EffectGrid) and EP its page bar. Xml is the smallest project file, written into the project
    /// folders that Editor and Template make.
    /// </summary>
    const string E = "Canvas/EnvironmentObjUI/", T = E + "Mask/Grid/TypeContentGrid/", EP = E + "PageGrid/", Xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>";
    /// <summary>
    /// The five goods of category 101, in the order the store lists them: the shipped item first,
    /// then the four from Extra. Online and Goods(Persons) wait for exactly this order.
    /// </summary>
    static readonly string[] Persons = { "男孩", "女孩", "老人", "机器人", "骑士" };

    /// <summary>
    /// Every helper below resolves its path of object names on each call, so it reads the object as
    /// it is now, not one kept from an earlier frame.
    /// </summary>
    static GameObject Go(string path) { return UserInput.Resolve(path); }
    static void Click(string path) { UserInput.Click(Go(path)); }
    static void Click(Transform t, string path) { UserInput.Click(t.Find(path).gameObject); }
    static void Press(Transform card, string button = "DownLoadButton") { Click(card, button); }
    static void Type(string path, string text) { UserInput.Type(Go(path), text); }
    static string Txt(string path) { return Go(path).GetComponent<Text>().text; }
    static string Txt(Transform t, string path) { return t.Find(path).GetComponent<Text>().text; }
    /// <summary>
    /// True when a template card's download button can be clicked. Template cards name it
    /// DownlondButton, while online-store cards use DownLoadButton (see Press).
    /// </summary>
    static bool On(Transform card) { return card.Find("DownlondButton").GetComponent<Button>().interactable; }
    static bool Shows(Transform t, string path) { return t.Find(path).gameObject.activeSelf; }
    static Vector3 Scale(string path) { return Go(path).transform.localScale; }
    static string Scene() { return SceneManager.GetActiveScene().name; }
    /// <summary>
    /// The captured log lines, joined so that a failed Wait shows them in its message.
    /// </summary>
    static string Log { get { return string.Join("\n", Debug.Lines); } }
    /// <summary>
    /// Until reports whether the condition came true within the frame budget (400 by default) and
    /// lets the test go on either way. Wait turns a timeout into a failed assertion that carries
    /// the log.
    /// </summary>
    static bool Until(Func<bool> condition, int frames = 400) { return Engine.RunUntil(condition, frames); }
    static void Wait(Func<bool> condition, int frames = 400) { Assert.True(Engine.RunUntil(condition, frames), Log); }
    /// <summary>
    /// Matches by path suffix, so retries of the same call are counted too. The list keeps the
    /// order of Requests, which the tests read with Last() as the latest.
    /// </summary>
    static List<ReceivedRequest> Asked(World w, string path) { return w.Server.Requests.Where(r => r.Path.EndsWith(path)).ToList(); }
    /// <summary>
    /// Joins form values with spaces, using "-" for a missing one. For example, "101 - 1 1 ann 12"
    /// below means the category request carried no animation field.
    /// </summary>
    static string Form(ReceivedRequest r, params string[] keys) { return string.Join(" ", keys.Select(k => r.FormValue(k) ?? "-")); }
    // The shown children but the first (the template that the code copies).
    static List<Transform> Shown(string parent)
    {
        // Child 0 is skipped because it is the template that the UI copies for each card or
        // button. Only active copies count, so copies the UI has switched off drop out.
        Transform p = Go(parent).transform;
        return Enumerable.Range(1, p.childCount - 1).Select(p.GetChild).Where(c => c.gameObject.activeSelf).ToList();
    }
    // The page buttons' numbers, "…" for an ellipsis.
    static string Labels(string grid) { return string.Join(" ", Shown(grid).Select(c => c.GetComponent<Text>() != null ? "…" : Txt(c, "Text"))); }

    /// <summary>
    /// Added to store.json at server start: two more templates without files, four goods of
    /// category 101 and one of 501. 机器人 costs 12 with rebate 0.8, shown as 9.60, and rebateVip 0.5,
    /// shown to a VIP as 6.00. 骑士 costs 20 with rebate 0.9, shown as 18.00, but has isStartvip 0,
    /// so a VIP sees the full 20.00. 女孩, with priceType 2, is free to a VIP, while the priceType 3
    /// items still cost. JObject.Parse accepts the unquoted keys and single quotes.
    /// </summary>
    const string Extra = "{templates:[{categoryId:'1001',sampleName:'AR画册',fileName:'ar-album.zip',image:'{url}/store/ar-album.png',uriPath:'{url}/store/ar-album.zip',url:null},"
        + "{categoryId:'1001',sampleName:'AR贺卡',fileName:'ar-greeting.zip',image:'{url}/store/ar-greeting.png',uriPath:'{url}/store/ar-greeting.zip',url:null}],goods:["
        + "{productId:'p1012',categoryId:'101',productName:'女孩',fileName:'girl.zip',enumType:'1',animation:'1',price:10,priceType:'2',rebateActivity:null},"
        + "{productId:'p1013',categoryId:'101',productName:'老人',fileName:'elder.zip',enumType:'1',animation:'0',price:12,priceType:'3',rebateActivity:null},"
        + "{productId:'p1014',categoryId:'101',productName:'机器人',fileName:'robot.zip',enumType:'1',animation:'1',price:12,priceType:'3',rebateActivity:{isStart:1,rebate:0.8,isStartvip:1,rebateVip:0.5}},"
        + "{productId:'p1015',categoryId:'101',productName:'骑士',fileName:'knight.zip',enumType:'1',animation:'0',price:20,priceType:'3',rebateActivity:{isStart:1,rebate:0.9,isStartvip:0,rebateVip:1}},"
        + "{productId:'p5012',categoryId:'501',productName:'流水',fileName:'water.zip',enumType:'5',animation:'0',price:0,priceType:'1',rebateActivity:null}]}";
    static void StartServer(World w)
    {
        w.StartServer();
        // Appends each entry of each Extra array (templates, goods) to the store.json array of the
        // same name, keeping the shipped entries first. store.json must already hold both arrays.
        Data(w, d => { foreach (var p in JObject.Parse(Extra).Properties()) foreach (var e in p.Value) ((JArray)d[p.Name]).Add(e); });
    }
    static void Data(World w, Action<JObject> edit)
    {
        // Reads, edits and rewrites store.json in the server's data folder. Later requests see the
        // new content, which the tests that add goods after Editor rely on.
        string file = Path.Combine(w.Server.DataFolder, "store.json");
        var store = JObject.Parse(File.ReadAllText(file));
        edit(store);
        File.WriteAllText(file, store.ToString());
    }
    /// <summary>
    /// Files written under files/store in the data folder are the ones requested as /store/NAME, as
    /// the checks on "/store/ar-card.png" and on the downloaded picture's bytes show.
    /// </summary>
    static void Serve(World w, string name, byte[] bytes) { File.WriteAllBytes(Directory.CreateDirectory(Path.Combine(w.Server.DataFolder, "files", "store")).FullName + "/" + name, bytes); }
    static string Streaming(World w, params string[] path) { return Path.Combine(w.Data, "StreamingAssets", Path.Combine(path)); }
    /// <summary>
    /// A 4×4 texture encoded as PNG. Tests compare the bytes of two separate calls, so they rely on
    /// equal textures encoding to equal bytes.
    /// </summary>
    static byte[] Png() { return new Texture2D(4, 4).EncodeToPNG(); }
    // Serves NAME.zip: the folder `folder` with the files path, content, path, content...
    static void Zip(World w, string name, string folder, params string[] files)
    {
        // Builds the folder under Temp/zips/NAME/folder, zips that folder into Temp/zips/NAME.zip
        // and serves the result as NAME.zip. files alternates relative path and text, so Zip(w,
        // "p1011", "boy", "boy.obj", "x") serves p1011.zip holding boy.obj with the text x.
        string dir = Path.Combine(w.Temp, "zips", name);
        for (int i = 0; i < files.Length; i += 2)
        {
            // Creates any subfolders that a relative path names before its file is written.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, folder, files[i])));
            File.WriteAllText(Path.Combine(dir, folder, files[i]), files[i + 1]);
        }
        new zipclass(2048, 9).ZipDerctory(Path.Combine(dir, folder), dir + ".zip");
        Serve(w, name + ".zip", File.ReadAllBytes(dir + ".zip"));
    }
    // A template: the project folder NAME of a new AR project.
    static void Template(World w, string name) { Zip(w, name, name, name + ".xml", Xml, name + ".txt", "AR", "UICreate.xml", "<transforms></transforms>"); }

    // Boots and signs in as "ann" (AR projects and the online store allowed) and waits for the launcher.
    static void SignIn(World w, string role = "user", int? days = null)
    {
        // Resets static fields so that values set by an earlier test or step do not leak in. The
        // server is started only once per World.
        World.FreshStatics();
        if (w.Server == null) StartServer(w);
        // The last two arguments are the permissions this account gets; the store tests need both.
        w.AddAccount("ann", "pw", role, days, "引导界面/AR工程", "场景面板/在线素材");
        SceneManager.Load("Login");
        // Waits up to 600 frames for the login button, then one more frame before typing into the
        // fields.
        Wait(() => GameObject.Find("Canvas/Login/LoginAccount/LoginButton") != null, 600);
        Engine.Frames(1);
        Type("Canvas/Login/LoginAccount/AccountInputField", "ann");
        Type("Canvas/Login/LoginAccount/PasswordInputField", "pw");
        Click("Canvas/Login/LoginAccount/LoginButton");
        // Done when the Project scene is active and its Loading object exists and is hidden. The
        // pattern match makes a missing Loading object count as not done rather than throwing.
        Wait(() => Scene() == "Project" && Go("Canvas/Loading") is GameObject g && !g.activeSelf, 600);
    }

    // ---- the template store ----
    static List<Transform> Cards() { return Shown(S + "Scroll View/Viewport/Content"); }
    /// <summary>
    /// Single fails the test when no card, or more than one card, has that name.
    /// </summary>
    static Transform Card(string name) { return Cards().Single(c => Txt(c, "NameText") == name); }
    static string Down(Transform card) { return Txt(card, "DownlondButton/DownlondText"); }
    // Waits for a page: LoginTween shows while the cards fill.
    static void Loaded()
    {
        bool seen = false;
        // seen latches once LoginTween has been active, so the wait ends only after it has shown
        // and then hidden again. If no new loading starts after the call, the wait times out.
        Wait(() => (seen |= Go(S + "LoginTween").activeSelf) && !Go(S + "LoginTween").activeSelf);
    }
    static void Store(World w)
    {
        // Signs in, picks AR projects and opens the store, then waits for its first page.
        SignIn(w);
        Click(L + "SelectProjectUI/ARButton");
        Click(L + "EditUI/AssetStoreButton");
        Loaded();
    }
    /// <summary>
    /// Reopens the store through the new-project panel's more button, which asks for the template
    /// list again.
    /// </summary>
    static void More() { Click(L + "EditUI/NewProjectButton"); Click(L + "NewProjectUI/Image/Scroll View/Viewport/Content/MoreButton"); }
    /// <summary>
    /// Types a page number into the go-to field and clicks its button. The page test shows which
    /// inputs send no request.
    /// </summary>
    static void Goto(string page) { Type(Pages + "GoToInputField", page); Click(Pages + "GoToInputField/GoButton"); }
    // The project the launcher made: its folder holds NAME.xml and NAME.txt.
    static string Made(World w) { string n = Path.GetFileNameWithoutExtension(EditProjectUI.btn_pathorname.Replace('\\', '/')); return File.ReadAllText(Path.Combine(w.Temp, n, n + ".txt")); }

    // ---- the online store ----
    // Signed in, the editor open on a new AR project and the category tree loaded; gives the project's folder.
    static string Editor(World w, string role = "user", int? days = null)
    {
        // Sets by hand the EditProjectUI statics that the editor reads, builds a project folder
        // named demo with its type folders, demo.xml and demo.txt, and loads it through a new
        // Loading object.
        SignIn(w, role, days);
        EditProjectUI.url_ip = GetTable.GetGame("url_ip");
        EditProjectUI.url_root = GetTable.GetGame("url_root");
        EditProjectUI.filePath = Application.dataPath.Replace("/Assets", "") + "/";
        string folder = Path.Combine(w.Temp, "projects", "demo");
        foreach (string d in new[] { "Texture", "Source", "ABModel", "Model", "Particle", "Avi", "Data" }) Directory.CreateDirectory(Path.Combine(folder, d));
        File.WriteAllText(Path.Combine(folder, "demo.xml"), Xml);
        File.WriteAllText(Path.Combine(folder, "demo.txt"), "AR");
        EditProjectUI.is_ar = EditProjectUI.is_mr = true;
        EditProjectUI.type = "AR";
        EditProjectUI.btn_path = StartScript.WindowsToIOS(folder) + "\\";
        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname = EditProjectUI.btn_path + "demo.xml";
        ((GameObject)UnityEngine.Object.Instantiate(AssetBundleManager.loadingObj)).GetComponent<Loading>().SetScene(EditProjectUI.btn_path, true);
        // The wait ends once the UI scene runs and the category tree holds its five top types.
        Wait(() => Scene() == "UI" && DataBase.Instance != null && DataBase.Instance.typeStrDic.Count == 5, 600);
        return folder;
    }
    static List<Transform> Goods() { return Shown(E + "Mask/Grid/ContentMask/ContentGrid"); }
    // Waits until the cards show these names and the page's loading has ended.
    static void Goods(params string[] names)
    {
        // SequenceEqual checks order as well as names, so ("鸟鸣", "流水") would not match the reverse
        // order. Two more frames run after the match.
        Wait(() => Goods().Select(c => Txt(c, "Image/NameText")).SequenceEqual(names));
        Engine.Frames(2);
    }
    static Transform Item(string name) { return Goods().Single(c => Txt(c, "Image/NameText") == name); }
    // What a card shows: its price (and the price before the discount) and its button's label.
    static string Price(Transform c) { return Txt(c, "InfoText") + (Shows(c, "InfoText/OriginalPriceText") ? " " + Txt(c, "InfoText/OriginalPriceText") : "") + " " + Txt(c, "DownLoadButton/Text"); }
    /// <summary>
    /// Opens the online store from the inspector and waits for the first category's five goods.
    /// </summary>
    static void Online() { Click("Canvas/InspectorUI/Grid/ProjectUI/OnlineButton"); Goods(Persons); }
    static void Pick(string type, string sub = null)
    {
        // TypeAGrid holds the top types by name. A sub-category is clicked on its Text child after
        // two frames; that child carries the Button, as the sub-category test checks.
        Click(T + "TypeAGrid/" + type);
        if (sub != null) { Engine.Frames(2); Click(T + "TypeBGrid/" + sub + "/Text"); }
    }
    /// <summary>
    /// Done when the card's CompleteImage shows with its finished label.
    /// </summary>
    static void Download(string name) { Press(Item(name)); Wait(() => Shows(Item(name), "CompleteImage") && Txt(Item(name), "CompleteImage/Text") == "已下载"); }
    static void AddGoods(World w, string category, int count)
    {
        // Adds free goods of one category, with ids from q100 and two-digit names from n00. For
        // example, 90 gives q100 to q189 and n00 to n89.
        Data(w, d => { for (int i = 0; i < count; i++) ((JArray)d["goods"]).Add(JObject.Parse("{productId:'q" + (100 + i) + "',categoryId:'" + category + "',productName:'n" + i.ToString("00") + "',fileName:'n" + i + ".zip',enumType:'1',animation:'0',price:0,priceType:'1'}")); });
    }

    [Fact]
    public void Template_store_shows_a_page_with_cached_icons_opens_details_and_hides_the_cards_when_the_list_fails()
    {
        using (var w = new World(copyData: true))
        {
            StartServer(w);
            Serve(w, "ar-card.png", Png());
            Store(w);
            // The first page's request asks for 15 templates a page, page 1 and category 1001. Its
            // token query value must be one the server issued.
            var post = Asked(w, "/api/goods/sample").Single();
            Assert.Equal("15 1 1001", Form(post, "showCount", "currentPage", "categoryId"));
            Assert.True(w.Server.IsValidToken(post.QueryValue("token")));
            Assert.Equal(new[] { "AR名片 下载", "AR画册 下载", "AR贺卡 下载" }, Cards().Select(c => Txt(c, "NameText") + " " + Down(c)));
            // The icon is cached under Data/Video with a store_ prefix.
            Assert.Equal(Png(), File.ReadAllBytes(Path.Combine(w.Data, "Video", "store_ar-card.png")));
            // Three templates fit on one page, so the bar shows one page count and one button.
            Assert.Equal("共1页 1", Txt(Pages + "Text") + " " + Labels(Pages + "Grid"));
            More();   // again, by "more": the icon comes from the cache
            Loaded();
            // The icon was still requested only once: the reopened store read it from the cache.
            Assert.Single(Asked(w, "/store/ar-card.png"));
            Assert.NotNull(Card("AR名片").Find("IconImage").GetComponent<RawImage>().texture);
            Click(Card("AR名片"), "ParticularsButton");
            Click(Card("AR画册"), "ParticularsButton");
            // The two detail buttons open these two addresses in order; AR画册 has url null in
            // Extra.
            Assert.Equal(new[] { "http://portal.example/web/sample/ar-card", "http://www.sample-store.example" }, Application.OpenedUrls.Skip(Application.OpenedUrls.Count - 2));

            // Only the next sample request fails, with 500. The store logs it and shows no cards.
            w.Server.FailNext("/api/goods/sample");
            More();
            Wait(() => Debug.Lines.Contains("500 Internal Server Error"));
            Assert.Empty(Cards());
        }
    }

    [Fact]
    public void Template_pages_turn_by_number_arrows_and_goto_within_1_to_N()
    {
        using (var w = new World(copyData: true))
        {
            StartServer(w);
            Data(w, d => { for (int i = 1; i <= 130; i++) ((JArray)d["templates"]).Add(JObject.Parse("{categoryId:'1001',sampleName:'T" + i + "',fileName:'t" + i + ".zip',image:'{url}/store/t" + i + ".png',uriPath:'{url}/store/t" + i + ".zip',url:null}")); });
            Store(w);   // 133 templates: 9 pages of 15
            int asked = Asked(w, "/api/goods/sample").Count;
            // 133 templates at 15 a page make 8 full pages of 120 plus 13 on a ninth. The bar
            // shows pages 1 to 6, an ellipsis and the last page.
            Assert.Equal("共9页 1 2 3 4 5 6 … 9", Txt(Pages + "Text") + " " + Labels(Pages + "Grid"));
            // Page up on page 1, and go-to with 0, with 10 (beyond 9) and with non-numeric text,
            // must send no request.
            Click(Pages + "PageUpButton");
            foreach (string page in new[] { "0", "10", "x" }) Goto(page);
            Engine.Frames(5);
            Assert.Equal(asked, Asked(w, "/api/goods/sample").Count);
            Goto("5");
            Loaded();
            // In the middle, the bar shows the first page, an ellipsis, the pages around the
            // current one, another ellipsis and the last page.
            Assert.Equal("1 … 4 5 6 7 8 … 9", Labels(Pages + "Grid"));
            Goto("9");
            Loaded();
            Assert.Equal("1 … 4 5 6 7 8 9", Labels(Pages + "Grid"));
            // Page 9 holds items 121 to 133, which is 13 cards. The last is T130, because the
            // three shipped and Extra templates come first.
            Assert.Equal("13 T130", Cards().Count + " " + Txt(Cards().Last(), "NameText"));
            asked = Asked(w, "/api/goods/sample").Count;
            // Page down on the last page sends nothing.
            Click(Pages + "PageDownButton");
            Engine.Frames(5);
            Assert.Equal(asked, Asked(w, "/api/goods/sample").Count);
            Click(Pages + "PageUpButton");
            Loaded();
            Click(Pages + "Grid/PageButton2");   // the number on its label
            Loaded();
            // Skip(asked - 1) starts at the page 9 request; after it, page up asked for 8 and the
            // button labelled 4 asked for 4.
            Assert.Equal("9 8 4", string.Join(" ", Asked(w, "/api/goods/sample").Skip(asked - 1).Select(r => r.FormValue("currentPage"))));
            // Back on page 4, the bar returns to the first-pages layout.
            Assert.Equal("1 2 3 4 5 6 … 9", Labels(Pages + "Grid"));
        }
    }

    [Fact]
    public void Downloading_a_template_saves_and_lists_it_then_makes_a_project_from_it()
    {
        using (var w = new World(copyData: true))
        {
            StartServer(w);   // the shipped template and its picture
            Store(w);
            var card = Card("AR名片");
            Click(card, "DownlondButton");
            // While downloading, the card reads 下载中 and every card's button is disabled.
            Assert.Equal("下载中", Down(card));
            Assert.DoesNotContain(Cards(), On);
            string folder = Streaming(w, "ar-card"), list = Streaming(w, "down.txt");
            // down.txt in StreamingAssets appears once the download has finished. Each of its
            // lines holds a zip name and a flag.
            Wait(() => File.Exists(list));
            Assert.Equal("已下载", Down(card));
            // The picture is saved next to the zip under a .jpg name, with the served bytes
            // unchanged.
            Assert.Equal(File.ReadAllBytes(Path.Combine(w.Server.DataFolder, "files", "store", "ar-card.png")), File.ReadAllBytes(Path.Combine(folder, "ar-card.jpg")));
            Assert.True(File.Exists(Path.Combine(folder, "ar-card.zip")));
            Assert.Equal(new[] { "ar-card.zip True" }, File.ReadAllLines(list));
            Assert.Equal(1f, Go(S + "DownloadProgressImage/Scrollbar").GetComponent<Scrollbar>().size);
            // The launcher then makes a project from the template and opens the UI scene.
            Wait(() => Scene() == "UI");
            Assert.Equal("AR", Made(w));
            Assert.True(File.Exists(EditProjectUI.btn_path + "Data/addData.txt") && File.Exists(EditProjectUI.btn_path + "Data/ControlData.txt"));   // the process editor's lists
        }
    }

    [Fact]
    public void A_template_already_there_shows_downloaded_and_a_file_name_with_a_path_is_refused()
    {
        using (var w = new World(copyData: true))
        {
            StartServer(w);
            // templates[2] is AR贺卡 (the shipped template comes first, then the two from Extra).
            // Its file name now climbs out of the folder.
            Data(w, d => d["templates"][2]["fileName"] = "../ar-greeting.zip");
            // A zip already present in StreamingAssets/ar-album, even an empty one, marks AR画册 as
            // downloaded.
            Directory.CreateDirectory(Streaming(w, "ar-album"));
            File.WriteAllText(Streaming(w, "ar-album", "ar-album.zip"), "");
            Store(w);
            Assert.Equal("已下载", Down(Card("AR画册")));
            Assert.False(On(Card("AR画册")));
            Click(Card("AR贺卡"), "DownlondButton");
            // While AR贺卡's click is handled the other buttons are off. After the refusal they all
            // come back, and nothing was requested.
            Assert.False(On(Card("AR名片")));
            Wait(() => Debug.Lines.Contains("invalid file name: ../ar-greeting.zip"));
            Assert.Equal("下载", Down(Card("AR贺卡")));
            Assert.True(On(Card("AR贺卡")) && On(Card("AR名片")));
            Assert.Empty(Asked(w, "/store/ar-greeting.zip"));
        }
    }

    [Fact]
    public void Progress_panel_moves_to_the_address_bar_and_its_close_stops_the_download()
    {
        using (var w = new World(copyData: true))
        {
            StartServer(w);
            Template(w, "ar-card");
            Store(w);
            Click(Card("AR名片"), "DownlondButton");
            // One frame lets the progress panel open.
            Engine.Frames(1);
            Assert.True(Go(S + "DownloadProgressImage").activeSelf);
            // SizeButton shrinks the panel into an address bar entry named after the template.
            Click(S + "DownloadProgressImage/SizeButton");
            Assert.Equal("ar-card", Txt(S + "AddressUI/AddressImage/prefabObj/NameText"));
            // Closing the panel stops the download: the card reads 下载 again and every button is
            // enabled.
            Click(S + "DownloadProgressImage/CloseButton");
            Assert.Equal("下载", Down(Card("AR名片")));
            Assert.All(Cards(), c => Assert.True(On(c)));
            // After 80 frames the panel sits on the address entry at scale zero, and nothing of
            // the stopped download remains on disk.
            Engine.Frames(80);
            Assert.Equal(Go(S + "AddressUI/AddressImage/prefabObj").transform.position, Go(S + "DownloadProgressImage").transform.position);
            Assert.Equal(Vector3.zero, Scale(S + "DownloadProgressImage"));
            Assert.False(Directory.Exists(Streaming(w, "ar-card")) || File.Exists(Streaming(w, "down.txt")));
        }
    }

    [Fact]
    public void With_IfToggle_on_the_complete_dialog_waits_for_confirm_and_its_close_stores_the_toggle()
    {
        using (var w = new World(copyData: true))
        {
            StartServer(w);
            Template(w, "ar-card");
            Template(w, "ar-album");
            Global.PlayerPrefsEncrypt.SetString("IfToggle", "true");   // chosen in an earlier run
            Store(w);
            const string D = S + "DownloadCompleteImage";
            Click(Card("AR名片"), "DownlondButton");
            // The finish dialog is open at scale one, and the other cards stay disabled until it
            // closes.
            Wait(() => Scale(D) == Vector3.one);
            Assert.False(On(Card("AR画册")));
            // Typing true or false sets the toggle. Close keeps the launcher in the Project scene
            // and stores the toggle.
            Type(D + "/IfToggle", "true");
            Click(D + "/CloseButton");
            Assert.True(On(Card("AR画册")) && Until(() => Scale(D) == Vector3.zero));
            Assert.Equal("true Project", Global.PlayerPrefsEncrypt.GetString("IfToggle", "") + " " + Scene());
            Click(Card("AR画册"), "DownlondButton");
            Wait(() => Scale(D) == Vector3.one);
            // Confirm also stores the toggle, then makes the project and opens the UI scene.
            Type(D + "/IfToggle", "false");
            Click(D + "/ConfirmButton");
            Wait(() => Scene() == "UI");
            Assert.Equal("false", Global.PlayerPrefsEncrypt.GetString("IfToggle", ""));
            Assert.Equal("AR", Made(w));
        }
    }

    [Fact]
    public void The_category_tree_loads_at_the_scene_start_and_a_failed_request_is_asked_again()
    {
        using (var w = new World(copyData: true))
        {
            StartServer(w);
            w.Server.FailNext("/api/goods/lables");
            Editor(w);
            // The type requests in order of their code field; ar_node is asked twice.
            Assert.Equal("ar_node ar_node ar_model ar_particle ar_texture ar_video ar_sound", string.Join(" ", Asked(w, "/api/goods/types").Select(r => r.FormValue("code"))));
            var lables = Asked(w, "/api/goods/lables");
            // The second and third lables requests ask for the ranges 2 to 43 and 3 to 26. The log
            // records the failed one with its 500 status.
            Assert.Equal("2 43 3 26", Form(lables[1], "start", "end") + " " + Form(lables[2], "start", "end"));
            Assert.Contains(Debug.Lines, l => l.Contains("/api/goods/lables") && l.EndsWith(",500 Internal Server Error"));
            var tree = DataBase.Instance.typeStrDic;
            // The tree has five top types. 模型 has 12 sub-categories, the first being category 101
            // with two labels.
            Assert.Equal(new[] { "模型", "粒子", "贴图", "视频", "音效" }, tree.Keys);
            Assert.Equal(12, tree["模型"].Count);
            Assert.Equal("人物 101 卡通 写实", tree["模型"][0].CategoryName + " " + tree["模型"][0].CategoryId + " " + string.Join(" ", tree["模型"][0].LableList));
        }
    }

    [Fact]
    public void Online_button_opens_the_store_on_the_first_categorys_goods_with_their_prices()
    {
        using (var w = new World(copyData: true))
        {
            string project = Editor(w);
            // 骑士 counts as bought, a Model/boy folder makes 男孩 count as downloaded, and the first
            // product request will fail.
            w.Server.MarkPaid("ann", "p1015");
            Directory.CreateDirectory(Path.Combine(project, "Model", "boy"));
            w.Server.FailNext("/api/goods/product");
            Online();
            // The open store switches off the Scene's update_viewport.
            Assert.False(Go("Canvas/Scene").GetComponent<update_viewport>().enabled);
            Assert.Equal("模型 粒子 贴图 视频 音效 模型", Labels(T + "TypeAGrid") + " " + Txt(E + "Mask/Grid/LocationPathGrid/Location2/Text"));
            // Folded, ten sub-categories show next to the UnfoldButton; unfolded, all 12 show.
            Assert.Equal(10, Shown(T + "TypeBGrid").Count - 1);   // and UnfoldButton
            Click(T + "TypeBGrid/UnfoldButton");
            Assert.Equal(12, Shown(T + "TypeBGrid").Count - 1);
            // A single category request: category 101, no animation filter, type 1, page 1, user
            // ann, 12 a page.
            Assert.Equal("101 - 1 1 ann 12", Form(Asked(w, "/api/goods/category").Single(), "categoryId", "animation", "type", "currentPage", "userId", "showCount"));
            // p1011 is the shipped 男孩. Its failed product request is sent a second time.
            Assert.Equal(2, Asked(w, "/api/goods/product").Count(r => r.FormValue("productId") == "p1011"));   // failed, asked again
            // In order: free, 10, 12, 12×0.8 = 9.60 shown with the price before the discount, and
            // bought.
            Assert.Equal(new[] { "免费 下载", "￥10.00 购买", "￥12.00 购买", "￥9.60 ￥12.00 购买", "已购买 下载" }, Goods().Select(Price));
            // Only 男孩 shows as downloaded.
            Assert.Equal("已下载 True False", Txt(Item("男孩"), "CompleteImage/Text") + " " + Shows(Item("男孩"), "CompleteImage") + " " + Shows(Item("女孩"), "CompleteImage"));
        }
    }

    [Fact]
    public void VIP_gets_VIP_items_free_and_the_VIP_discount_until_the_VIP_ends()
    {
        using (var w = new World(copyData: true))
        {
            // A VIP account with 30 days left.
            Editor(w, "vip", 30);
            Online();
            // 女孩 (priceType 2) turns free, 机器人 gets rebateVip 0.5 (12×0.5 = 6.00), and 骑士, with
            // isStartvip 0, costs the full 20.00.
            Assert.Equal(new[] { "免费 下载", "免费 下载", "￥12.00 购买", "￥6.00 ￥12.00 购买", "￥20.00 购买" }, Goods().Select(Price));
            LoginAccountUI.mVipOverTime = DateTime.Now.Ticks;   // the 30 days are over
            // IsVIP turns false within two frames once mVipOverTime is reached.
            Assert.True(Until(() => !LoginAccountUI.IsVIP, 2));
            Goods(Persons);
            // The normal rebates apply again: 12×0.8 = 9.60 and 20×0.9 = 18.00.
            Assert.Equal(new[] { "免费 下载", "￥10.00 购买", "￥12.00 购买", "￥9.60 ￥12.00 购买", "￥18.00 ￥20.00 购买" }, Goods().Select(Price));
        }
    }

    [Fact]
    public void Types_sub_categories_labels_and_the_effect_filter_choose_the_goods()
    {
        using (var w = new World(copyData: true))
        {
            Editor(w);
            // Adds one model, n00, in category 102.
            AddGoods(w, "102", 1);
            Online();
            Pick("粒子");
            Goods("篝火");
            // 粒子 lists its sub-categories and asks for its first one, category 201.
            Assert.Equal("粒子 True 201", Txt(E + "Mask/Grid/LocationPathGrid/Location2/Text") + " " + Go(T + "TypeBGrid/火焰").activeSelf + " " + Asked(w, "/api/goods/category").Last().FormValue("categoryId"));
            Pick("模型", "建筑");
            Goods("n00");
            // The path shows the chosen sub-category, and the tag grid shows its labels.
            Assert.Equal("建筑 古代", Txt(E + "Mask/Grid/LocationPathGrid/Location3/Text") + " " + Labels(T + "TagGrid"));
            // The chosen sub-category's button is disabled.
            Assert.False(Go(T + "TypeBGrid/建筑/Text").GetComponent<Button>().interactable);
            Assert.True(Go(T + "TypeBGrid/人物/Text").GetComponent<Button>().interactable);   // the type's first, greyed, again on
            Pick("模型", "人物");
            Goods(Persons);
            Assert.Equal("卡通 写实", Labels(T + "TagGrid"));
            // Each case gives the toggle number, the expected animation form value, then the
            // names. Toggle 3 sends 1 and lists the animated 女孩 and 机器人, toggle 2 sends 0, and
            // toggle 1 sends none ("-") and lists all five.
            foreach (var f in new[] { "3 1 女孩 机器人", "2 0 男孩 老人 骑士", "1 - " + string.Join(" ", Persons) })
            {
                Click(T + "EffectGrid/EffectToggle" + f[0]);
                Goods(f.Substring(4).Split(' '));
                Assert.Equal(f.Substring(2, 1), Form(Asked(w, "/api/goods/category").Last(), "animation"));
            }
        }
    }

    [Fact]
    public void Goods_pages_turn_by_number_arrows_and_goto_held_to_1_to_N()
    {
        using (var w = new World(copyData: true))
        {
            Editor(w);
            // 90 goods at 12 a page make 7 full pages and 6 goods on page 8.
            AddGoods(w, "102", 90);
            Online();
            Pick("模型", "建筑");   // 8 pages of 12
            // Page(8) starts at 12×7 = 84 and takes min(12, 6) = 6 names, n84 to n89.
            string[] Page(int n) { return Enumerable.Range(12 * (n - 1), Math.Min(12, 90 - 12 * (n - 1))).Select(i => "n" + i.ToString("00")).ToArray(); }
            string Last() { return Form(Asked(w, "/api/goods/category").Last(), "categoryId", "currentPage"); }
            // Clicks a page button by its label, skipping the ellipsis entries.
            void Number(string n) { UserInput.Click(Shown(EP + "Grid").Single(c => c.GetComponent<Text>() == null && Txt(c, "Text") == n).gameObject); }
            var input = Go(EP + "GoToImage/GoToInputField").GetComponent<InputField>();
            Goods(Page(1));
            // The goods bar shows five page numbers before its ellipsis, one fewer than the
            // template bar.
            Assert.Equal("共8页，跳转至: 1 2 3 4 5 … 8", Txt(EP + "GoToImage/Text") + " " + Labels(EP + "Grid"));
            Number("8");
            Goods(Page(8));
            Assert.Equal("102 8", Last());
            Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Exception: System.ArgumentNullException"));   // one PageButton, with its category
            Assert.Equal("1 … 4 5 6 7 8", Labels(EP + "Grid"));
            Click(EP + "PageUpButton");
            Goods(Page(7));
            // The field keeps typed numbers within 1 to 8: 9 becomes 8, 0 becomes 1, and 2 stays
            // 2.
            foreach (var t in new[] { "9 8", "0 1", "2 2" })
            {
                UserInput.Type(input.gameObject, t.Split(' ')[0]);
                Assert.Equal(t.Split(' ')[1], input.text);
            }
            // GO goes to the typed page 2. Page down then gives page 3, and the field follows.
            Click(EP + "GOButton");
            Goods(Page(2));
            Click(EP + "PageDownButton");
            Goods(Page(3));
            Assert.Equal("102 3 3", Last() + " " + input.text);
        }
    }

    [Fact]
    public void Downloads_go_by_type_into_the_projects_folders_unzipped_named_and_mapped()
    {
        using (var w = new World(copyData: true))
        {
            string project = Editor(w);
            w.Server.MarkPaid("ann", "p1012");   // 女孩: bought
            Zip(w, "p1012", "girl", "girl.unity3d", "x");   // the others shipped
            Online();
            // Pressing the button replaces it with the progress bar at 0%.
            Press(Item("男孩"));
            Assert.True(Shows(Item("男孩"), "SliderBackImage") && !Shows(Item("男孩"), "DownLoadButton"));
            Assert.Equal("0%", Txt(Item("男孩"), "SliderBackImage/SliderText"));
            Download("男孩");
            // The zip is unpacked into Model/boy and then removed. Name.txt holds the product
            // name, modelDic maps boy.obj with that name at index 3, and NoisyData.txt records the
            // product id.
            Assert.Equal("男孩", File.ReadAllText(Path.Combine(project, "Model", "boy", "Name.txt")));
            Assert.False(File.Exists(Path.Combine(project, "Model", "boy.zip")));
            Assert.Equal("男孩", ProjectUI.Instance.modelDic["boy.obj"][3]);
            Assert.Contains("p1011", File.ReadAllText(Path.Combine(project, "Data", "NoisyData.txt")));
            Download("女孩");
            // 女孩 has animation 1, so it goes to ABModel instead of Model.
            Assert.Equal("女孩", File.ReadAllText(Path.Combine(project, "ABModel", "girl", "Name.txt")));
            // Each case gives the type, the item, the folder the download must create, then the
            // other items that type lists; 音效 also lists 流水 from Extra.
            foreach (var t in new[] { "粒子 篝火 Particle/fire", "贴图 星空 Texture/sky", "视频 宣传片 Avi/promo", "音效 鸟鸣 Source/bird 流水" })
            {
                var a = t.Split(' ');
                Pick(a[0]);
                // The entry with a slash is the folder, so Goods gets the item followed by the
                // other names: for 音效, that is 鸟鸣 then 流水.
                Goods(a.Skip(2).Prepend(a[1]).Where(n => !n.Contains("/")).ToArray());
                Download(a[1]);
                Assert.True(Directory.Exists(Path.Combine(project, a[2])), a[2]);
                // Among these four types, only particles get a Name.txt.
                Assert.Equal(a[0] == "粒子", File.Exists(Path.Combine(project, a[2], "Name.txt")));
            }
        }
    }

    [Fact]
    public void A_failed_download_drops_its_entry_and_a_zip_name_leaving_the_folder_is_refused()
    {
        using (var w = new World(copyData: true))
        {
            string project = Editor(w);
            // goods[0] is the shipped 男孩.
            Data(w, d => d["goods"][0]["fileName"] = "../boy.zip");
            Zip(w, "p1011", "boy", "boy.obj", "x");
            w.Server.MarkPaid("ann", "p1013");   // 老人: bought, but the server has no zip for it
            w.Server.MarkPaid("ann", "p1012");   // 女孩: bought, but what comes is no zip
            Serve(w, "p1012.zip", System.Text.Encoding.UTF8.GetBytes("not a zip"));
            Online();
            Press(Item("老人"));
            // A missing zip logs its URL, and the item's download entry is dropped.
            Wait(() => Debug.Lines.Contains("出错了！url = " + w.Server.Url + "/store/p1013.zip"));
            Assert.Null(DownLoadMaterial.Instance.GetLoadInfo("101", "p1013"));
            Press(Item("女孩"));
            Wait(() => Debug.Lines.Any(l => l.StartsWith("unzip failed:")) && DownLoadMaterial.Instance.GetLoadInfo("101", "p1012") == null);   // unzipped on a worker thread
            Press(Item("男孩"));
            // The climbing name is refused, and no boy.zip appears in Model or in the project
            // folder above it.
            Wait(() => Debug.Lines.Contains("invalid file name:../boy.zip"));
            Assert.Null(DownLoadMaterial.Instance.GetLoadInfo("101", "p1011"));
            Assert.False(File.Exists(Path.Combine(project, "boy.zip")) || File.Exists(Path.Combine(project, "Model", "boy.zip")));
        }
    }

    [Fact]
    public void Audition_plays_a_sound_item_and_stops_the_others()
    {
        using (var w = new World(copyData: true))
        {
            Editor(w);
            Zip(w, "p5011", "bird", "bird.mp3", "x");
            Zip(w, "p5012", "water", "water.mp3", "x");
            Online();
            // Models have no audition button.
            Assert.False(Shows(Item("男孩"), "AuditionButton"));
            Pick("音效");
            Goods("鸟鸣", "流水");
            MediaPlayer Player(string name) { return Item(name).Find("AuditionButton/Media").GetComponent<MediaPlayer>(); }
            // The player points at the item's zip address.
            Assert.Equal(w.Server.Url + "/store/p5011.zip", Player("鸟鸣").m_VideoPath);
            Press(Item("鸟鸣"), "AuditionButton");
            Engine.Frames(1);
            Assert.True(Player("鸟鸣").Control.IsPlaying());
            // Starting one sound stops the one already playing.
            Press(Item("流水"), "AuditionButton");
            Engine.Frames(1);
            Assert.False(Player("鸟鸣").Control.IsPlaying());
            Assert.True(Player("流水").Control.IsPlaying());
        }
    }

    [Fact]
    public void Buying_an_item_opens_its_payment_page_and_once_paid_it_downloads()
    {
        using (var w = new World(copyData: true))
        {
            string project = Editor(w);
            // The preview picture for p1014.
            Serve(w, "p1014.png", Png());
            Zip(w, "p1014", "robot", "robot.unity3d", "x");
            Online();
            Press(Item("机器人"));
            Wait(() => Scale("Canvas/PayCOnfirmUI") == Vector3.one && Go(Pay + "PreViewBgImage/PreviewImage").GetComponent<Image>().sprite != null);
            // The dialog shows the rebated price of 9.60.
            Assert.Equal("机器人 ￥9.60", Txt(Pay + "PayInfoGroup/NameText") + " " + Txt(Pay + "PayInfoGroup/MoneyText"));
            Click(Pay + "ConfirmButton");
            // Confirm opens the payment address with an order number (the account, some text and
            // the product id), the amount 9.60 and a fixed subject and body, and then shows
            // payconfirm.
            Assert.Matches("^" + Regex.Escape(GetTable.GetGame("url_ip") + "/api/alipay?WIDout_trade_no=ann@") + "[^@&]+@p1014&WIDtotal_amount=9\\.60&WIDsubject=demoshop&WIDbody=by$", Application.OpenedUrls.Last());
            Assert.Equal(Vector3.one, Scale("Canvas/payconfirm"));
            Click("Canvas/payconfirm/s/confirm");   // not paid: still for sale
            Assert.Equal(Vector3.zero, Scale("Canvas/payconfirm"));
            Goods(Persons);
            Assert.Equal("￥9.60 ￥12.00 购买", Price(Item("机器人")));
            Press(Item("机器人"));
            // Reopened and then closed, the payment dialog hides again.
            Assert.True(Until(() => Scale("Canvas/PayCOnfirmUI") == Vector3.one));
            Click(Pay + "CloseButton");
            Assert.True(Until(() => Scale("Canvas/PayCOnfirmUI") == Vector3.zero));
            w.Server.MarkPaid("ann", "p1014");
            // Once the server marks the item as paid, confirm1 reloads the goods, which now show
            // it as bought.
            Click("Canvas/payconfirm/s/confirm1");
            Goods(Persons);
            Assert.Equal("已购买 下载", Price(Item("机器人")));
            Download("机器人");
            // The item is animated, so it lands in ABModel.
            Assert.True(File.Exists(Path.Combine(project, "ABModel", "robot", "robot.unity3d")));
        }
    }

    [Fact]
    public void Buying_VIP_opens_the_payment_page_for_the_chosen_term()
    {
        using (var w = new World(copyData: true))
        {
            Editor(w);
            Online();
            const string V = "Canvas/BuyVipUI";
            Press(Item("老人"));
            // From the payment dialog of 老人, VIPPayButton opens BuyVipUI.
            Click(Pay + "VIPPayButton");
            Wait(() => Go(V)?.transform.localScale == Vector3.one);
            // Shows the prices of the three terms and a table of three rows comparing normal and
            // VIP rights.
            Assert.Equal("￥30.00 ￥80.00 ￥298.00", string.Join(" ", new[] { 1, 2, 3 }.Select(i => Txt(V + "/BuyVipPrice" + i + "/PriceText"))));
            Assert.Equal(new[] { "在线素材 部分免费 全部免费", "发布工程大小 10M 1000M", "发布工程数量 5 100" }, Shown(V + "/TableBgImage/Scroll View/Viewport/Content").Select(r => Txt(r, "NameText") + " " + Txt(r, "NormalText") + " " + Txt(r, "VipText")));
            string Sel() { return string.Concat(new[] { 1, 2, 3 }.Select(i => Go(V + "/BuyVipPrice" + i + "/SelImage").activeSelf ? i.ToString() : "")); }
            // The first term is preselected, and clicking a term moves the selection to it.
            Assert.Equal("1", Sel());
            Click(V + "/BuyVipPrice2");
            Assert.Equal("2", Sel());
            Click(V + "/ConfirmButton");
            // The VIP order number ends in vip2@2 with the second term's amount of 80. BuyVipUI
            // hides while payconfirm shows.
            Assert.Matches("^" + Regex.Escape(GetTable.GetGame("url_ip") + "/api/alipay?WIDout_trade_no=ann@") + "[^@&]+vip2@2&WIDtotal_amount=80&WIDsubject=valvavex&WIDbody=by$", Application.OpenedUrls.Last());
            Assert.Equal(Vector3.one, Scale("Canvas/payconfirm"));
            Assert.True(Until(() => Scale(V) == Vector3.zero));
            // Reopened, then closed with its close button.
            Click(Pay + "VIPPayButton");
            Engine.Frames(30);
            Click(V + "/CloseButton");
            Assert.True(Until(() => Scale(V) == Vector3.zero));
            // Turned off, it destroys its rows' Transforms, which Unity refuses: the rows stay.
            Go(V).SetActive(false);
            Go(V).SetActive(true);
            Assert.Equal(3, Shown(V + "/TableBgImage/Scroll View/Viewport/Content").Count);
            Assert.Contains("Error: Destroying the transform component is not allowed.", Debug.Lines);
        }
    }

    [Fact]
    public void The_scene_tab_hides_the_store_and_the_environment_tab_shows_it_again()
    {
        using (var w = new World(copyData: true))
        {
            Editor(w);
            Online();
            var view = Go("Canvas/Scene").GetComponent<update_viewport>();
            // While the store shows, the environment tab is disabled.
            Assert.False(Go("Canvas/Scene/EnvironmentButton").GetComponent<Button>().interactable);
            // The scene tab shrinks the store to zero and turns the viewport update back on; the
            // environment tab reverses both.
            Click("Canvas/Scene/SceneButton");
            Assert.Equal(Vector3.zero, Scale(E));
            Assert.True(view.enabled);
            Click("Canvas/Scene/EnvironmentButton");
            Assert.Equal(Vector3.one, Scale(E));
            Assert.False(view.enabled);
            Assert.Equal(new Rect(0, 0, 0, 0), lightCamera.fc.GetComponent<Camera>().rect);
        }
    }

    [Fact]
    public void An_item_is_downloaded_when_its_types_folder_holds_its_folder_or_file()
    {
        using (var w = new World())
        {
            // The project folder is Temp, so each case's path is created under it.
            EditProjectUI.btn_path = w.Temp + "/";
            // A bare card with a download button, a progress slider, and a CompleteImage with its
            // Text.
            var card = View.Build(new[] { "Card", "Card/DownLoadButton", "  Button", "Card/SliderBackImage", "Card/CompleteImage -", "Card/CompleteImage/Text", "  Text" }, false, "card")[0].transform;
            var store = new GameObject("store");
            // The object is inactive, so components added to it do not run Awake or Start. Each
            // case adds a fresh EnvironmentObjUI and calls only GetEstimateDownLoad.
            store.SetActive(false);
            // enumType, animation, what the project holds, and whether that is the item (a.zip, b.zip ...)
            foreach (string c in new[] { "1 0 Model/a/ 1", "1 1 Model/b/ 0", "1 1 ABModel/c/ 1", "2 0 Particle/d/ 1", "3 0 Texture/e.png 1", "3 0 Texture/f.jpg 1", "3 0 Texture/g/ 1",
                "4 0 Avi/h.wma 1", "4 0 Avi/i.mp4 1", "4 0 Avi/j.avi 1", "4 0 Avi/k.mov 0", "5 0 Source/l/ 1", "5 0 Source/m.mp3 1", "5 0 Source/n.wav 0" })
            {
                // A row such as "3 0 Texture/e.png 1" means type 3, no animation, a file e.png in
                // Texture, which counts as downloaded. Type 1 counts in Model without animation
                // and in ABModel with it. Texture takes png, jpg or a folder; Avi takes wma, mp4
                // or avi but not mov; Source takes a folder or mp3 but not wav.
                string[] a = c.Split(' ');
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(w.Temp, a[2])));
                // A trailing slash means a folder; otherwise an empty file is written.
                if (!a[2].EndsWith("/")) File.WriteAllText(Path.Combine(w.Temp, a[2]), "");
                // The item's zip name is the last path part without its extension: "Model/a/"
                // gives a.zip and "Texture/e.png" gives e.zip.
                string zip = Path.GetFileNameWithoutExtension(a[2].TrimEnd('/')) + ".zip";
                store.AddComponent<EnvironmentObjUI>().GetEstimateDownLoad(card.gameObject, LitJson.JsonMapper.ToObject("{\"enumType\":\"" + a[0] + "\",\"animation\":\"" + a[1] + "\",\"fileName\":\"" + zip + "\"}"));
                // The card must show exactly one of CompleteImage and DownLoadButton, and
                // CompleteImage only when the row expects it.
                Assert.True((a[3] == "1") == Shows(card, "CompleteImage") && Shows(card, "CompleteImage") != Shows(card, "DownLoadButton"), c);
            }
        }
    }

    [Fact]
    public void Template_names_must_be_plain_and_zips_stay_inside_their_folder()
    {
        // Both checks are private static methods, reached through reflection.
        var plain = typeof(AssetStoreUI).GetMethod("IsPlainFileName", BindingFlags.NonPublic | BindingFlags.Static);
        var inside = typeof(DownLoadMaterial).GetMethod("IsInsideFolder", BindingFlags.NonPublic | BindingFlags.Static);
        // Only a bare name passes. Any path part, a bare "..", "..zip" and the empty string are
        // refused.
        Assert.Equal("True False False False False False", string.Join(" ", new[] { "ar-card.zip", "../ar-card.zip", "a/ar-card.zip", "..", "..zip", "" }.Select(n => plain.Invoke(null, new object[] { n }))));
        // Paths are compared after resolving "..". p/Model/sub/../boy.zip stays inside p/Model,
        // while p/Model/../boy.zip leaves it. p/ModelX shares the prefix text but is a different
        // folder.
        Assert.Equal("True True False False", string.Join(" ", new[] { "p/Model/boy.zip", "p/Model/sub/../boy.zip", "p/Model/../boy.zip", "p/ModelX/boy.zip" }.Select(f => inside.Invoke(null, new object[] { "p/Model", f }))));
    }

    [Fact]
    public void Chinese_names_give_their_MD5_and_addresses_and_mobile_numbers_are_told_apart()
    {
        using (var w = new World())
        {
            string Md5(byte[] b) { return string.Concat(System.Security.Cryptography.MD5.Create().ComputeHash(b).Select(x => x.ToString("x2"))); }
            Assert.Equal("False True True False False", string.Join(" ", new[] { "demo-1 ①", "a中", "\u9fa5", "\u9fa6", "\u4dff" }.Select(G.IsContainChinese)));
            // Plain text comes back unchanged, while text containing Chinese becomes the lowercase
            // hex MD5 of its UTF-8 bytes.
            Assert.Equal("demo", G.GetMD5StringWithChinese("demo"));
            Assert.Equal(Md5(System.Text.Encoding.UTF8.GetBytes("我的")), G.GetMD5StringWithChinese("我的"));
            File.WriteAllBytes(Path.Combine(w.Temp, "m.png"), Png());
            // A file's hash is the same lowercase hex MD5 of its bytes.
            Assert.Equal(Md5(Png()), G.GetMD5HashFromFile(Path.Combine(w.Temp, "m.png")));
            // Only http, https and ftp addresses with a host pass. A missing scheme, an empty
            // host, file: and null all fail.
            Assert.Equal("True True True False False False False", string.Join(" ", new[] { "http://a.example/v.mp4", "https://a.example", "ftp://a.example/f", "www.a.example", "http://", "file:///a.mp4", null }.Select(RegexUtil.IsURL)));
            // Only exactly 11 digits starting with 1 pass.
            Assert.Equal("True False False False False", string.Join(" ", new[] { "13800138000", "1380013800", "23800138000", "138001380000", "1380013800a" }.Select(RegexUtil.IsMobilePhone)));
        }
    }
}
