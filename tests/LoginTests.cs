/*
 * Tests of the sign-in scene and of the static helpers it relies on. Each test runs inside a World
 * that is disposed at the end of its using block; most copy the program's data, and many start a
 * local server whose request log the assertions read. Boot must run before SignIn. Boot loads the
 * Login scene and steps frames until the sign-in button exists, and SignIn fills both fields and
 * clicks that button. SetTable edits one row of the copied game table before boot, which is how
 * the edition value is switched. The later tests call permission lookup, encrypted preferences,
 * dispatch by name and the trigger helpers directly, with no scene loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// Path prefix of the sign-in form; every form lookup appends a child name to it, so moving the
    /// form under another parent breaks all of these lookups at once.
    /// </summary>
    const string Form = "Canvas/Login/LoginAccount/";

    // Starts the program at scene 0 and waits for the sign-in form.
    static void Boot()
    {
        SceneManager.Load("Login");
        // RunUntil is given a limit of 600. If the form never appears, the assertion message is
        // the whole captured debug log joined by newlines, so a failed boot shows what the program
        // printed.
        Assert.True(Engine.RunUntil(() => GameObject.Find(Form + "LoginButton") != null, 600), string.Join("\n", Debug.Lines));
        // One extra frame runs after the button first appears, before any simulated input reaches
        // the form.
        Engine.Frames(1);
    }

    static void SignIn(string user, string password)
    {
        // Both fields are filled before the click, so the sign-in handler sees the typed account
        // and password when the button fires.
        UserInput.Type(UserInput.Resolve(Form + "AccountInputField"), user);
        UserInput.Type(UserInput.Resolve(Form + "PasswordInputField"), password);
        UserInput.Click(UserInput.Resolve(Form + "LoginButton"));
    }

    static string Hint() { return UserInput.Resolve("Canvas/Login/HintUI/ContentText").GetComponent<Text>().text; }
    /// <summary>
    /// GameObject.Find returns only active objects, so a hint dialog that has been deactivated
    /// reads as not shown.
    /// </summary>
    static bool HintShown() { return GameObject.Find("Canvas/Login/HintUI") != null; }

    static void SetTable(World w, string key, string value)
    {
        string file = Path.Combine(w.Data, "StreamingAssets", "Table", "GameTable.txt");
        // Rows are matched by the key followed by three spaces. For example, key version with
        // value -1 turns the row version   1 into version   -1. Every matching row is changed,
        // other rows pass through unchanged, and a missing key leaves the content as it was.
        var lines = File.ReadAllLines(file).Select(l => l.StartsWith(key + "   ") ? key + "   " + value : l);
        // The file is rewritten with \n between rows and a trailing newline, whatever line endings
        // it had before.
        File.WriteAllText(file, string.Join("\n", lines) + "\n");
    }

    [Fact]
    public void Boot_reads_tables_loads_bundles_behind_loading_then_shows_the_form()
    {
        using (var w = new World(copyData: true))
        {
            // Collects each distinct text the loading label shows while the engine steps, so the
            // progress can be checked after the form has appeared.
            var seen = new HashSet<string>();
            SceneManager.Load("Login");
            Assert.True(Engine.RunUntil(() =>
            {
                var t = GameObject.Find("Canvas/Loading/Text");
                if (t != null) seen.Add(t.GetComponent<Text>().text);
                return GameObject.Find(Form + "LoginButton") != null;
            }, 600));
            // At least one text ending in % other than 0% is required, which shows that the
            // progress moved past its start before the form came up.
            Assert.Contains(seen, s => s.EndsWith("%") && s != "0%");
            // Once the form is up, the loading canvas must be gone or inactive, because Find sees
            // only active objects.
            Assert.Null(GameObject.Find("Canvas/Loading"));
            // The bundle dictionary is checked under the lower-case key backprjui; the later
            // prefab test asks for the same bundle by its mixed-case name.
            Assert.True(AssetBundleManager.Instance.assetBundleObjDic.ContainsKey("backprjui"));
            // The viplist row of the game table must already be parsed by the time the form shows.
            Assert.Equal("/api/viplist", GetTable.GetGame("viplist"));
        }
        using (var w = new World(copyData: true))
        {
            // With one table file removed, the boot logs the read error, and the form still has to
            // appear because Boot asserts on it.
            File.Delete(Path.Combine(w.Data, "StreamingAssets", "Table", "AttributeTable.txt"));
            Boot();
            Assert.Contains("Error: 读取错误！", Debug.Lines);
        }
    }

    [Fact]
    public void Sign_in_asks_token_vip_list_and_authorize_then_opens_the_launcher()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            // The added account carries a role, a 30-day validity and one permission path. The
            // assertions below check that each of these ends up in LoginAccountUI's statics.
            w.AddAccount("ann", "pw", "vip", 30, "引导界面/AR工程");
            Boot();
            SignIn("ann", "pw");
            Engine.Frames(1);
            // One frame after the click, and before any reply arrives, the button caption already
            // reads as entering.
            Assert.Equal("正在进入..", UserInput.Resolve(Form + "LoginButton/Text").GetComponent<Text>().text);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 600));
            var paths = w.Server.Requests.Select(r => r.Method + " " + r.Path).ToList();
            Assert.Contains("GET /anon/token", paths);
            // Order matters here: the VIP list must be requested before the authorize post.
            Assert.True(paths.IndexOf("GET /api/viplist") < paths.IndexOf("POST /api/authorize"));
            var auth = w.Server.Requests.Single(r => r.Path == "/api/authorize");
            // The authorize post is a form that carries the client kind and the typed user name.
            Assert.Equal("Unity", auth.FormValue("client"));
            Assert.Equal("ann", auth.FormValue("username"));
            Assert.Equal("ann", LoginAccountUI.nickName);
            Assert.Equal("ann", LoginAccountUI.GetRealUserId());
            Assert.True(LoginAccountUI.IsVIP);
            // mVipOverTime holds ticks. For a 30-day account it must fall between 29 and 31 days
            // from now, which leaves slack for the time the test itself takes.
            Assert.InRange(new DateTime(LoginAccountUI.mVipOverTime), DateTime.Now.AddDays(29), DateTime.Now.AddDays(31));
            Assert.Equal("vip", LoginAccountUI.VIPData.roleName);
            Assert.NotNull(LoginAccountUI.avatar);
        }
    }

    [Fact]
    public void Empty_fields_show_the_hint_and_send_nothing()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Boot();
            SignIn("", "");
            Engine.Frames(5);
            // Empty fields are refused before any request: the hint shows its message, and the
            // server log holds no authorize call.
            Assert.Equal("账号/密码不能为空!对不起，请您输入用户名和密码", Hint());
            Assert.DoesNotContain(w.Server.Requests, r => r.Path == "/api/authorize");
            // Confirming the hint closes it, so HintShown turns false.
            UserInput.Click(UserInput.Resolve("Canvas/Login/HintUI/ConfirmButton"));
            Assert.False(HintShown());
        }
    }

    /// <summary>
    /// Each row gives the password typed, the refusal code written into the server's account file
    /// (null means a plain wrong password) and the expected hint. Code 12345 has no text of its own
    /// and expects the same generic failure text that the missing-token case shows.
    /// </summary>
    [Theory]
    [InlineData("wrong", null, "对不起，您输入用户名/密码错误！")]
    [InlineData("pw", "10003", "用户名为空/对不起，您输入用户名和密码！")]
    [InlineData("pw", "10004", "密码为空！")]
    [InlineData("pw", "10006", "对不起，您账号被冻结,请联系管理员！")]
    [InlineData("pw", "10010", " 对不起，您输入验证码错误！")]
    [InlineData("pw", "10013", "重复登录5次错误,请等待30分钟...")]
    [InlineData("pw", "99999", "业务繁忙！")]
    [InlineData("pw", "12345", "登录失败！请重新尝试登录")]
    public void Refusals_show_the_text_of_their_code_and_free_the_button_after_3_s(string password, string refuse, string text)
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.AddAccount("bob", "pw");
            if (refuse != null)
            {
                string file = Path.Combine(w.Server.DataFolder, "accounts.json");
                var list = JArray.Parse(File.ReadAllText(file));
                // The code goes on the last account in the file, which is the one added just
                // above.
                list.Last["refuse"] = refuse;
                File.WriteAllText(file, list.ToString());
            }
            Boot();
            SignIn("bob", password);
            Assert.True(Engine.RunUntil(HintShown, 200));
            Assert.Equal(text, Hint());
            var button = UserInput.Resolve(Form + "LoginButton").GetComponent<Button>();
            // The button stays locked while the refusal hint is shown.
            Assert.False(button.interactable);
            // The engine advances by FrameStep seconds per frame, so this runs just over 3 s. With
            // a step of 0.02 s, for example, that is (int)(3.1 / 0.02) = 155 frames, after which
            // the button must be usable again with its normal caption.
            Engine.Frames((int)(3.1f / Engine.FrameStep));
            Assert.True(button.interactable);
            Assert.Equal("登录", button.transform.Find("Text").GetComponent<Text>().text);
            // A refusal never leaves the Login scene.
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void No_answer_and_no_token_have_their_own_texts()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            // Only the authorize route fails, with status 500, so the token and VIP-list requests
            // still succeed and the hint is the no-answer text.
            w.Server.Map("POST", "/api/authorize", r => Server.Reply.Text(500, "down"));
            Boot();
            SignIn("demo", "demo123");
            Assert.True(Engine.RunUntil(HintShown, 200));
            Assert.Equal("访问不到服务器，请检测您当前的网络！", Hint());
        }
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            // This time the token request fails, from the very first boot onward.
            w.Server.Map("GET", "/anon/token", r => Server.Reply.Text(500, "down"));
            Boot();
            // The count is read after Boot, so it covers however many attempts ran while the form
            // was loading.
            int tries = w.Server.Requests.Count(r => r.Path == "/anon/token");
            Assert.True(tries >= 3 && tries % 3 == 0, tries + " tries");   // each attempt: the first try and two retries
            SignIn("demo", "demo123");
            Assert.True(Engine.RunUntil(HintShown, 200));
            // Without a token, the sign-in ends on the generic failure text rather than the
            // no-answer text.
            Assert.Equal("登录失败！请重新尝试登录", Hint());
        }
    }

    [Fact]
    public void Remember_me_keeps_the_account_encrypted_and_off_forgets_it()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            Boot();
            UserInput.Click(UserInput.Resolve(Form + "RemembToggle"));
            SignIn("demo", "demo123");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 600));
            // The raw preferences file is read to prove that the password is not stored there as
            // plain text.
            string prefs = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.txt"));
            Assert.DoesNotContain("demo123", prefs);

            // Engine.Reset ends the running program, but the preferences file stays, so the next
            // Boot has to refill both fields and the remember toggle from it.
            Engine.Reset();
            Boot();
            Assert.Equal("demo", UserInput.Resolve(Form + "AccountInputField").GetComponent<InputField>().text);
            Assert.Equal("demo123", UserInput.Resolve(Form + "PasswordInputField").GetComponent<InputField>().text);
            Assert.True(UserInput.Resolve(Form + "RemembToggle").GetComponent<Toggle>().isOn);
            // Switching the toggle off before signing in again makes that sign-in remove both
            // stored keys.
            UserInput.Click(UserInput.Resolve(Form + "RemembToggle"));
            UserInput.Click(UserInput.Resolve(Form + "LoginButton"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 600));
            Assert.False(Global.PlayerPrefsEncrypt.HasKey("username"));
            Assert.False(Global.PlayerPrefsEncrypt.HasKey("password"));
        }
    }

    [Fact]
    public void Form_keys_links_and_the_wechat_page()
    {
        using (var w = new World(copyData: true))
        {
            Boot();
            // Tab moves the focus between the fields; Enter in the password field signs in.
            UserInput.Click(UserInput.Resolve(Form + "AccountInputField"));
            UserInput.Key(KeyCode.Tab);
            Assert.True(UserInput.Resolve(Form + "PasswordInputField").GetComponent<InputField>().isFocused);
            // A second Tab returns focus to the account field, so focus cycles between the two
            // fields only.
            UserInput.Key(KeyCode.Tab);
            Assert.True(UserInput.Resolve(Form + "AccountInputField").GetComponent<InputField>().isFocused);

            UserInput.Click(UserInput.Resolve(Form + "ForgetButton"));
            UserInput.Click(UserInput.Resolve(Form + "CancelButton"));
            // Only the last two opened addresses are compared, so anything opened earlier does not
            // matter. The cancel address is read from the game table rather than written into the
            // test.
            Assert.Equal(new[] { "http://portal.example/web/forgetPwd", GetTable.GetGame("url_cancel") }, Application.OpenedUrls.Skip(Application.OpenedUrls.Count - 2));

            UserInput.Click(UserInput.Resolve(Form + "WeChatButton"));
            // The QR page replaces the form. No server is started in this test, and the page's
            // code image stays empty.
            Assert.True(Engine.RunUntil(() => GameObject.Find(Form + "LoginButton") == null, 400));
            Assert.NotNull(GameObject.Find("Canvas/Login/LoginWeChat/BackButton"));
            Assert.Null(UserInput.Resolve("Canvas/Login/LoginWeChat/CodeRawImage").GetComponent<RawImage>().texture);
            UserInput.Click(UserInput.Resolve("Canvas/Login/LoginWeChat/BackButton"));
            Assert.True(Engine.RunUntil(() => GameObject.Find("Canvas/Login/LoginWeChat") == null, 400));
            Assert.NotNull(GameObject.Find(Form + "LoginButton"));
        }
    }

    /// <summary>
    /// Edition 1 hides the cancel button and edition 0 shows it. Edition -1 is covered by the next
    /// test.
    /// </summary>
    [Theory]
    [InlineData("1", false)]
    [InlineData("0", true)]
    public void Edition_shows_or_hides_the_cancel_button(string version, bool cancel)
    {
        using (var w = new World(copyData: true))
        {
            SetTable(w, "version", version);
            Boot();
            Assert.Equal(cancel, GameObject.Find(Form + "CancelButton") != null);
        }
    }

    [Fact]
    public void Edition_minus_one_skips_the_sign_in()
    {
        using (var w = new World(copyData: true))
        {
            SetTable(w, "version", "-1");
            SceneManager.Load("Login");
            // With edition -1 the Login scene moves on to Project without ever showing the form;
            // the limit here is 800.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 800));
        }
    }

    [Fact]
    public void Token_is_null_once_expired_and_renewed_within_10_s()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            w.Server.TokenExpireIn = 24;   // valid for four seconds: the client treats the last 20 s as expired
            Boot();
            // GetToken returns the current token while it is inside its validity window.
            string first = Token.Instance.GetToken();
            Assert.NotNull(first);
            // The real thread sleeps, because the expiry follows wall-clock time and not stepped
            // frames.
            System.Threading.Thread.Sleep(4100);
            Assert.Null(Token.Instance.GetToken());
            // Longer expiry from here on, so the renewed token stays valid. The 10.5 s of frames
            // cover the 10 s renewal named in the test.
            w.Server.TokenExpireIn = 7200;
            Engine.Frames((int)(10.5f / Engine.FrameStep));
            Assert.NotNull(Token.Instance.GetToken());
            // The renewed token has to differ from the first one.
            Assert.NotEqual(first, Token.Instance.GetToken());
        }
    }

    [Fact]
    public void Permission_queries_and_the_real_user_id()
    {
        // A World without copied data or a server, because these helpers are called directly.
        using (new World())
        {
            LoginAccountUI.permission = JsonMapper.ToObject(
                "[{\"perent_name\":\"引导界面\",\"name\":\"AR工程\"},{\"perent_name\":\"工具栏\",\"name\":\"新建工程\"},{\"days\":30}]");
            var go = new GameObject("b");
            var button = go.AddComponent<Button>();
            // active_permission reports whether the parent/name pair is listed and sets the
            // Button's interactable to match. The VR pair is absent, so both the result and
            // interactable are false.
            Assert.True(LoginAccountUI.active_permission("引导界面", "AR工程", go, true));
            Assert.True(button.interactable);
            Assert.False(LoginAccountUI.active_permission("引导界面", "VR工程", go, true, false));
            Assert.False(button.interactable);
            Assert.Equal("新建工程", LoginAccountUI.get_permission("工具栏"));
            // A parent with no row yields the days value of the list, here 30, as a string.
            Assert.Equal("30", LoginAccountUI.get_permission("场景面板"));
            LoginAccountUI.userId = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("0123456789user-42abcdefg"));
            // Decoding gives 0123456789user-42abcdefg, and the expected user-42 is that text
            // without its first ten and last seven characters.
            Assert.Equal("user-42", LoginAccountUI.GetRealUserId());
            // permission is static, so it is cleared here to keep it out of the other tests.
            LoginAccountUI.permission = null;
        }
    }

    [Fact]
    public void Prefabs_by_name_outlive_the_login_scene()
    {
        using (var w = new World(copyData: true))
        {
            SetTable(w, "version", "-1");
            SceneManager.Load("Login");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 800));
            // GetName needs an object named Canvas to place its result under, and the Login
            // scene's canvas is already gone.
            new GameObject("Canvas", typeof(RectTransform));
            GameObject panel = AssetBundleManager.Instance.GetName("BackprjUI");
            Assert.Equal("Canvas", panel.transform.parent.name);
            Assert.Equal("BackprjUI", panel.name);
            Assert.NotNull(panel.transform.Find("ConfirmButton").GetComponent<Button>());
            // GetObjName returns the loaded prefab, which has no parent, while GetName's result
            // sits under Canvas.
            Assert.Null(AssetBundleManager.Instance.GetObjName("BackprjUI").transform.parent);
        }
    }

    [Fact]
    public void Dispatch_by_class_and_method_name()
    {
        using (new World())
        {
            // cancall is a static counter, set directly. _a calls a static method found by class
            // name and method name: active sets the counter to 1 and inactive sets it to 0.
            cyderel.Tool_op.cancall = 0;
            test_global._a("cyderel.Tool_op", "active");
            Assert.Equal(1, cyderel.Tool_op.cancall);
            // _reset assigns a static field found by name.
            test_global._reset("cyderel.Tool_op", "cancall", 0);
            Assert.Equal(0, cyderel.Tool_op.cancall);
            // InvokeStatic with null arguments does the same as _a without arguments.
            test_global.InvokeStatic("cyderel.Tool_op", "active", null);
            Assert.Equal(1, cyderel.Tool_op.cancall);
            test_global._a("cyderel.Tool_op", "inactive", new object[0]);
            Assert.Equal(0, cyderel.Tool_op.cancall);
        }
    }

    [Fact]
    public void PlayerPrefsEncrypt_round_trips_and_gives_defaults()
    {
        using (new World())
        {
            Global.PlayerPrefsEncrypt.SetString("password", "secret-1");
            Global.PlayerPrefsEncrypt.SetInt("is_rememb", 0);
            // A null value is stored and read back as an empty string, not as the default.
            Global.PlayerPrefsEncrypt.SetString("nothing", null);
            Assert.Equal("secret-1", Global.PlayerPrefsEncrypt.GetString("password", "x"));
            Assert.Equal(0, Global.PlayerPrefsEncrypt.GetInt("is_rememb", 5));
            Assert.Equal("", Global.PlayerPrefsEncrypt.GetString("nothing", "x"));
            Assert.Equal(7, Global.PlayerPrefsEncrypt.GetInt("absent", 7));
            // A plain PlayerPrefs entry under the same name does not change what the encrypted
            // store returns for that key.
            PlayerPrefs.SetString("password", "not encrypted");
            Assert.Equal("secret-1", Global.PlayerPrefsEncrypt.GetString("password", "x"));
            Global.PlayerPrefsEncrypt.DeleteKey("password");
            Assert.False(Global.PlayerPrefsEncrypt.HasKey("password"));
            // After the delete, the file on disk must not contain the plain value anywhere.
            Assert.DoesNotContain("secret", File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.txt")));
        }
    }

    [Fact]
    public void OnTrigger_hover_exit_and_single_selection()
    {
        using (new World())
        {
            // Two buttons with an OnTrigger each. A's trigger is given an off sprite, an on sprite
            // and A's own Text; B gets neither.
            var roots = View.Build(new[] {
                "A", "  Button", "  OnTrigger", "    spr1 = off", "    spr2 = on", "    text = @A/Text:Text",
                "A/Text", "  Text", "A/BackImage", "  Image", "A/BackImage/BackImage1", "  Image",
                "B", "  Button", "  OnTrigger", "B/BackImage", "  Image", "B/BackImage/BackImage1", "  Image" }, false, "test");
            GameObject a = roots[0], b = roots[1];
            Engine.Frames(1);
            var image = a.transform.Find("BackImage").GetComponent<Image>();
            UserInput.Hover(a);
            // Hovering swaps in the on sprite, shows BackImage1 and tints the text to the colour
            // (116, 159, 218) out of 255.
            Assert.Equal("on", image.sprite.name);
            Assert.True(image.transform.Find("BackImage1").gameObject.activeSelf);
            Assert.Equal(new Color(116f / 255, 159f / 255, 218f / 255), a.transform.Find("Text").GetComponent<Text>().color);
            UserInput.Exit(a);
            Assert.Equal("off", image.sprite.name);
            Assert.False(image.transform.Find("BackImage1").gameObject.activeSelf);
            // After a click the mark stays on through an exit. Clicking B then moves the mark, so
            // only one of the two buttons is marked at a time.
            UserInput.Click(a);
            UserInput.Exit(a);
            Engine.Frames(1);
            Assert.True(image.transform.Find("BackImage1").gameObject.activeSelf);
            UserInput.Click(b);
            Engine.Frames(1);
            Assert.False(image.transform.Find("BackImage1").gameObject.activeSelf);
            Assert.True(b.transform.Find("BackImage/BackImage1").gameObject.activeSelf);
        }
    }

    [Fact]
    public void set_event_replaces_the_entries_with_one()
    {
        using (new World())
        {
            var go = new GameObject("x", typeof(RectTransform));
            int first = 0, second = 0;
            // set_event replaces the existing entries instead of adding to them: after two calls
            // the trigger holds a single entry, and only the second callback runs.
            myeventTrigger.set_event(go, EventTriggerType.PointerClick, e => first++);
            myeventTrigger.set_event(go, EventTriggerType.PointerClick, e => second++);
            Assert.Single(go.GetComponent<EventTrigger>().triggers);
            UserInput.Click(go);
            Assert.Equal(0, first);
            Assert.Equal(1, second);
        }
    }
}
