using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The process (node-graph) editor in scene UI: opened from the scene panel, blocks dragged from the palette, wired, saved.
public class ProcessTests
{
    const string H = "Canvas/InspectorUI/Grid/HierarchyUI/", N = "Canvas/NodesComponent/";

    // Signs in with 场景面板/交互逻辑, then opens a new AR project as the launcher does (its templates copied).
    static World Editor(bool perm = true)
    {
        var w = new World(copyData: true);
        w.StartServer();
        w.AddAccount("pe", "pw", "user", null, perm ? new[] { "场景面板/交互逻辑" } : new string[0]);
        LoginAccountUI.nickName = LoginAccountUI.userId = null;
        LoginAccountUI.permission = null;
        foreach (var op in typeof(SceenUIl).Assembly.GetTypes().Where(t => t.Namespace == "cyderel"))
            op.GetField("cancall")?.SetValue(null, 0);
        typeof(cyderel.Graphical_op).GetField("Obj", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(UICreateXml).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(ParentObj).GetField("ParentObjEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ParentObj.objList.Clear();
        ParentObj.parentObjList.Clear();
        SceneManager.Load("Login");
        Assert.True(Engine.RunUntil(() => AssetBundleManager.Instance != null && AssetBundleManager.Instance.isBo, 600));
        Engine.Frames(1);
        Assert.True(Engine.RunUntil(() => Token.Instance.GetToken() != null, 200));
        UserInput.Type(Find("Canvas/Login/LoginAccount/AccountInputField"), "pe");
        UserInput.Type(Find("Canvas/Login/LoginAccount/PasswordInputField"), "pw");
        UserInput.Click(Find("Canvas/Login/LoginAccount/LoginButton"));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Project", 600), string.Join("\n", Debug.Lines));
        EditProjectUI.url_ip = GetTable.GetGame("url_ip");
        EditProjectUI.url_root = GetTable.GetGame("url_root");
        EditProjectUI.filePath = Application.dataPath.Replace("/Assets", "/") + "/";
        EditProjectUI.token = Token.Instance.GetToken();
        string folder = Path.Combine(w.Temp, "projects", "pr");
        foreach (string d in new[] { "Texture", "Source", "ABModel", "Particle", "Avi", "Data", "Model" })
            Directory.CreateDirectory(Path.Combine(folder, d));
        string tpl = Application.dataPath + "/Resources/select_window/";
        File.Copy(tpl + "addData.txt", folder + "/Data/addData.txt");
        File.Copy(tpl + "ControlData.txt", folder + "/Data/ControlData.txt");
        File.WriteAllText(Path.Combine(folder, "pr.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>");
        File.WriteAllText(Path.Combine(folder, "pr.txt"), "AR");
        EditProjectUI.is_ar = true;
        EditProjectUI.is_mr = true;
        EditProjectUI.type = "AR";
        EditProjectUI.btn_path = StartScript.WindowsToIOS(folder) + "\\";
        EditProjectUI.btn_pathorname = EditProjectUI.btn_path + "pr.xml";
        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
        var loading = (GameObject)Object.Instantiate(AssetBundleManager.loadingObj);
        loading.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "UI" && SceneUI.Instance != null && SceneUI.Instance.createList.Count > 0, 100),
            string.Join("\n", Debug.Lines));
        Engine.Frames(2);
        return w;
    }

    static GameObject Find(string path) { return UserInput.Resolve(path); }

    // Opens the editor from the scene panel's TopFrameButton.
    static void OpenEditor()
    {
        UserInput.Click(Find(H + "TopFrameButton"));
        Engine.Frames(3);
        Assert.True(Find(N + "Manager") != null, string.Join("\n", Debug.Lines.Skip(Debug.Lines.Count - 30)));
    }

    static string[] Labels(Transform t) { return t.GetComponentsInChildren<Text>(true).Select(x => x.text).ToArray(); }

    [Fact]
    public void Opening_shows_the_palette_and_an_empty_canvas_and_back_returns_to_the_scene()
    {
        using (var w = Editor())
        {
            Assert.True(Find(H + "TopFrameButton").GetComponent<Button>().interactable);
            OpenEditor();
            Assert.Contains("控制", Labels(Find(N + "TopFrame/Mask/Grid").transform));
            Assert.Contains("定时执行", Labels(Find(N + "TopFrame/Mask/Grid").transform));
            Assert.Empty(MainManager.Instance.componentList);
            UserInput.Click(Find(N + "TopFrame/SceneButton"));
            Engine.Frames(1);
            Assert.Equal(Vector3.zero, Find("Canvas/NodesComponent").transform.localScale);
            Assert.True(Find("Canvas/Scene").GetComponent<update_viewport>().enabled);
        }
        using (var w = Editor(perm: false))
            Assert.False(Find(H + "TopFrameButton").GetComponent<Button>().interactable);
    }

}
