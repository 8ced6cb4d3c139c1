using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Forms = System.Windows.Forms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine for one test: its own persistentDataPath, and the data folder (src/Assets) or a copy of it.
public sealed class World : IDisposable
{
    public static readonly string Root = FindRoot();

    // Mono's file dialogs start in the desktop folder, which a machine without a desktop lacks: one of the tests' own,
    // which no other run fills or empties while a dialog reads it.
    static World() { Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "desktop-" + Guid.NewGuid().ToString("N"))).FullName); }
    public readonly string Data;
    public readonly string Temp;

    public World(bool copyData = false)
    {
        Temp = Path.Combine(Path.GetTempPath(), "world-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Temp);
        Data = Path.Combine(Root, "src", "Assets");
        if (copyData)
        {
            string copy = Path.Combine(Temp, "Assets");
            Copy(Data, copy);
            Data = copy;
        }
        Application.dataPath = Data;
        Application.persistentDataPath = Path.Combine(Temp, "persistent");
        Directory.CreateDirectory(Application.persistentDataPath);
        Engine.Reset();
        FreshStatics();
        // The log is emptied so that a failed sign-in reports only this world's lines.
        Debug.Lines.Clear();
    }

    // The program's statics as in a new run of it: each static field of Assembly-CSharp back to its default, then its
    // class's initialisers run again. (A handler that an earlier test's panel left on a static event, such as
    // scene_to_xml.dones, would otherwise act in a later test's world.)
    public static void FreshStatics()
    {
        // Open generic types are skipped, since their static fields cannot be read or written.
        foreach (Type t in typeof(SceenUIl).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            // Const fields have no storage to reset, and readonly ones are left as they are.
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral && !f.IsInitOnly))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // This is null for a type without initialisers.
            t.TypeInitializer?.Invoke(null, null);
        }
    }

    public Server.ProductServer Server;

    // Starts the server stand-in on a free port with a copy of its data, and points the copied tables at it.
    public Server.ProductServer StartServer()
    {
        string data = Path.Combine(Temp, "server");
        Copy(Path.Combine(Root, "stubs", "Server", "data"), data);
        Server = new Server.ProductServer(0, data);
        Server.Start();
        string table = Path.Combine(Data, "StreamingAssets", "Table", "GameTable.txt");
        // This rewrites the table under Data in place. When Data is a copy, only this world's copy
        // changes.
        File.WriteAllText(table, File.ReadAllText(table).Replace("http://127.0.0.1:8765", Server.Url));
        return Server;
    }

    // Adds an account to the server's data: permissions as "parent/name" pairs.
    public void AddAccount(string user, string password, string roleCode = "user", int? days = null, params string[] permissions)
    {
        string file = Path.Combine(Server.DataFolder, "accounts.json");
        var list = Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(file));
        var perms = new Newtonsoft.Json.Linq.JArray();
        foreach (string p in permissions)
            perms.Add(new Newtonsoft.Json.Linq.JObject { ["perent_name"] = p.Split('/')[0], ["name"] = p.Split('/')[1] });
        list.Add(new Newtonsoft.Json.Linq.JObject
        {
            ["username"] = user, ["password"] = password, ["nickName"] = user, ["phone"] = null, ["eMail"] = null,
            ["roleCode"] = roleCode, ["days"] = days, ["permission"] = perms
        });
        File.WriteAllText(file, list.ToString());
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Server != null) Server.Stop();
        // A file still held open leaves the folder behind rather than failing the test.
        try { Directory.Delete(Temp, true); } catch (IOException) { }
    }

    // Boots the program (scene Login, its bundles loaded) and, given a user, signs in: the launcher comes up. The launcher's
    // address and token fields are then set, as the launcher sets them before it opens a project (its default folder kept
    // where the launcher came up).
    public static void Launch(string user, string password = "pw")
    {
        SceneManager.Load("Login");
        Assert.True(Engine.RunUntil(() => AssetBundleManager.Instance != null && AssetBundleManager.Instance.isBo, 600));
        Engine.Frames(1);   // the sign-in form starts (edition "-1": the launcher opens without it)
        if (GetTable.GetGame("version") == "-1") Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 20));
        if (user != null)
        {
            // The sign-in form needs a token before it can be used.
            Assert.True(Engine.RunUntil(() => Token.Instance.GetToken() != null, 200));
            UserInput.Type(UserInput.Resolve("Canvas/Login/LoginAccount/AccountInputField"), user);
            UserInput.Type(UserInput.Resolve("Canvas/Login/LoginAccount/PasswordInputField"), password);
            UserInput.Click(UserInput.Resolve("Canvas/Login/LoginAccount/LoginButton"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 600), string.Join("\n", Debug.Lines));
        }
        EditProjectUI.url_ip = GetTable.GetGame("url_ip");
        EditProjectUI.url_root = GetTable.GetGame("url_root");
        // ??= keeps a folder already set. For example, a dataPath of "/r/src/Assets" gives
        // "/r/src/".
        EditProjectUI.filePath ??= Application.dataPath.Replace("/Assets", "") + "/";
        EditProjectUI.token = Token.Instance.GetToken();
    }

    // Answers the file dialog that the action shows, as a user does: types `file` and presses Open or Save (Cancel when
    // null), again each second while it stays. A message the dialog raises over itself is closed; all is closed after
    // 15 s. Gives the dialog's title and the file types it offers.
    public static string[] Answer(string file, Action action)
    {
        string[] seen = null;
        int ticks = 0, up = 0;
        var timer = new Forms.Timer { Interval = 100 };
        timer.Tick += (o, e) =>
        {
            var forms = Forms.Application.OpenForms.Cast<Forms.Form>().Where(f => f.Visible).ToList();
            var dialog = forms.FirstOrDefault(f => f.AcceptButton != null && Types(f) != null);
            // Ticks are 100 ms apart, so 150 ticks give the 15 s after which every visible form is
            // closed.
            bool over = ++ticks > 150;
            foreach (var f in forms.Where(f => over || dialog != null && f != dialog)) f.Close();
            // The dialog is acted on at the first tick it is seen and then at every tenth tick it
            // stays, so once a second: up 1, 11, 21. Up counts only ticks with a dialog.
            if (dialog == null || ++up % 10 != 1) return;
            var types = Types(dialog);
            seen = new[] { dialog.Text, string.Join("|", types.Items.Cast<object>()) };
            // The file name box is the plain ComboBox that is not the file type list. The exact
            // type test leaves out subclasses.
            if (file != null) Controls(dialog).OfType<Forms.ComboBox>().First(b => b.GetType() == typeof(Forms.ComboBox) && b != types).Text = file;
            // BeginInvoke defers the click until this tick handler has returned.
            dialog.BeginInvoke(new Action((file == null ? dialog.CancelButton : dialog.AcceptButton).PerformClick));
        };
        timer.Start();
        // The timer goes even when the action throws, so no tick reaches a later test.
        try { action(); } finally { timer.Dispose(); }
        return seen;
    }
    static Forms.ComboBox Types(Forms.Form f) =>
        Controls(f).OfType<Forms.ComboBox>().FirstOrDefault(c => c.GetType() == typeof(Forms.ComboBox) && c.DropDownStyle == Forms.ComboBoxStyle.DropDownList);
    static System.Collections.Generic.IEnumerable<Forms.Control> Controls(Forms.Control c)
    {
        // Depth first, with each control before its children.
        foreach (Forms.Control x in c.Controls) { yield return x; foreach (var y in Controls(x)) yield return y; }
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        // File.Copy does not overwrite, so the target must be new, as every fresh Temp is.
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }

    static string FindRoot()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
