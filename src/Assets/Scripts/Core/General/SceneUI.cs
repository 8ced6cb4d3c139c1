/*
 * Builds and runs the editor's title bar and toolbar. Awake caches child objects by hierarchy path
 * and shows the project kind and folder name in the title. Start wires the close and login buttons
 * and starts an announcement loop that restarts itself. GetParen1 and GetParen3 clone template
 * buttons from lists of CreateXml.xmlData, and GetParen1 also adds group separators, permission
 * checks and submenus through GetChild. Every created button is collected in createList, and
 * clicks pass the button's name, prefixed with "cyderel.", to test_global.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneUI : MonoBehaviour
{

    /// <summary>
    /// Awake assigns this component here, so other scripts can reach it once Awake has run.
    /// </summary>
    public static SceneUI Instance = null;
    /// <summary>
    /// While this is false and the "version" setting is not "-1", OnApplicationQuit cancels every
    /// quit attempt. Awake resets it to false.
    /// </summary>
    public static bool isbool = false;
    /// <summary>
    /// Icon names are appended to this resource prefix, e.g. "Texture/Prefabs/Line" for the group
    /// separator.
    /// </summary>
    private string imageLoad = "Texture/Prefabs/";
    /// <summary>
    /// Static and overwritten by SetAnnouncementIE for each announcement shown, so a click opens
    /// whichever link is current. It is null until the first announcement loads.
    /// </summary>
    private static string linkStr;//公告连接路径

    /// <summary>
    /// GetParen1 sets this from the Lid of the item whose Iconname is "Light". GetChild compares
    /// each submenu Iid with it to decide which entries get LightOnDrag.
    /// </summary>
    private int lightInt = 0;//修改灯光按钮的图标，labelid
    /// <summary>
    /// Stays at its default of 0 in the shown code, so submenu entries whose Iid parses to 0 (and
    /// isn't lightInt) get the insert handler.
    /// </summary>
    private int insertInt = 0;//放在场景中的按钮ID
    private string url_root;
    /// <summary>
    /// Holds the previous item's Icontype in GetParen1, so a change of type can be detected.
    /// </summary>
    private string str;
    private GameObject parentGO;
    private GameObject parentButtonObj;
    private GameObject parentImageObj;
    private GameObject childButtonObj;
    private GameObject childImageObj;
    private GameObject titleGridObj;
    private GameObject toolGridObj;
    private GameObject toolGridObj2;
    private GameObject announcement;
    private Button announcementText;
    private Button closeButton;
    public Button logoutButton;
    private Dictionary<string, GameObject> mainDic;
    private List<string> typeDic;
    private List<GameObject> objList;
    /// <summary>
    /// Every button cloned by GetParen1, GetParen3 and GetChild.
    /// </summary>
    public List<GameObject> createList;
    /// <summary>
    /// Buttons of the "操作" group. They act like a radio group: the selected one is
    /// non-interactable.
    /// </summary>
    public List<GameObject> butList;

    private Text nameText;

    /// <summary>
    /// Runs on every focus gain and loss, destroying the first HighlightingRenderer found in the
    /// scene.
    /// </summary>
    void OnApplicationFocus(bool s)
    {
        Destroy(FindObjectOfType<HighlightingSystem.HighlightingRenderer>());
    }
    void Awake()
    {
        parentGO = gameObject;
        Instance = parentGO.GetComponent<SceneUI>();
        nameText = parentGO.transform.Find("TitleImage/LogoutButton/Text").GetComponent<Text>();
        closeButton = parentGO.transform.Find("TitleImage/CloseButton").GetComponent<Button>();
        logoutButton = parentGO.transform.Find("TitleImage/LogoutButton").GetComponent<Button>();
        announcementText = parentGO.transform.Find("ToolbarImage/Mask/Announcement/AnnouncementText").GetComponent<Button>();
        titleGridObj = parentGO.transform.Find("TitleImage/Mask/Grid").gameObject;
        announcement = parentGO.transform.Find("ToolbarImage/Mask/Announcement").gameObject;
        toolGridObj = parentGO.transform.Find("ToolbarImage/Mask/Grid").gameObject;
        toolGridObj2 = parentGO.transform.Find("ToolbarImage/Mask2/Grid").gameObject;
        url_root = GetTable.GetGame("url_root");
        mainDic = new Dictionary<string, GameObject>();
        typeDic = new List<string>();
        objList = new List<GameObject>();
        butList = new List<GameObject>();
        createList = new List<GameObject>();
        isbool = false;

        string projectKind = EditProjectUI.is_mr ? "AR工程:" : "VR工程";
        // Forward slashes become backslashes so one Split handles both styles. The normalized path
        // is written back to the shared static.
        EditProjectUI.btn_path = EditProjectUI.btn_path.Replace("/", "\\");
        string[] pathParts = EditProjectUI.btn_path.Split('\\');
        // Takes the second-to-last segment, the folder holding the file: "D:\work\demo\main.xml"
        // splits into 4 parts and gives "demo". A path with no separator gives its only segment.
        string projectName = pathParts.Length >= 2 ? pathParts[pathParts.Length - 2] : pathParts[pathParts.Length - 1];
        transform.Find("TitleImage").transform.Find("Text/text").GetComponent<Text>().text = projectKind+ " " + projectName;
        // Clicking the title opens the project path with the system's default handler.
        transform.Find("TitleImage").transform.Find("Text").GetComponent<Button>().onClick.AddListener(() =>
        {
            Application.OpenURL(EditProjectUI.btn_path);//用指定的程序打开文档
        });
        //公告的连接

        announcementText.onClick.AddListener(() =>
        {
            Application.OpenURL(linkStr);//用指定的程序打开文档
        });

    }


    void Start()
    {
        closeButton.onClick.AddListener(() =>
        {
            Application.Quit();
        });

        // A logged-in user sees their nickname with the button disabled. Otherwise the button
        // shows the "登录" label and stays clickable.
        if (LoginAccountUI.nickName != null)
        {
            nameText.text = LoginAccountUI.nickName;
            logoutButton.interactable = false;
        }
        else
        {
            nameText.text = "登录";
            logoutButton.interactable = true;
        }

        logoutButton.onClick.AddListener(() =>
        {
            test_global._a("cyderel.SignIn_op", "active");
        });
        StartScript.TextSize(nameText, 142);
        // Starts the first announcement loop. Each pass starts the next one itself.
        StartCoroutine(SetAnnouncementIE());
    }

    void Update()
    {

    }

    public void OnApplicationQuit()
    {
        // Quitting only goes through when version is "-1" or isbool is already true. Otherwise the
        // quit is cancelled and the prompt coroutine starts.
        if (GetTable.GetGame("version") != "-1" && isbool == false)
        {
            StartCoroutine(GetQuitHintUI());
            Application.CancelQuit();
        }
    }

    private IEnumerator GetQuitHintUI()
    {
        // Any exception from QuitHintUI.Instance.Init is caught and logged, so the coroutine still
        // finishes.
        try
        {
            QuitHintUI.Instance.Init();
        }
        catch
        {
            Debug.Log("还没有保存呢！");
        }
        yield return null;
    }

    public void Hidemessage(GameObject obj, string _iconpath)
    {
        // Callers pass the button's own name, which is the item's Iconpath.
        test_global._a("cyderel." + _iconpath, "active");
    }

    public void GetParen1(List<CreateXml.xmlData> typeList)
    {
        // The found children serve only as templates: they are cloned per item and never moved
        // themselves.
        parentGO.SetActive(true);
        parentButtonObj = titleGridObj.transform.Find("FunctionButton").gameObject;
        parentImageObj = titleGridObj.transform.Find("PartingImage").gameObject;
        // With str empty, the first item never gets a separator in front of it.
        str = string.Empty;//重置
        foreach (CreateXml.xmlData item in typeList)
        {
            // In VR projects the AR export entry is renamed. Because the button name comes from
            // Iconpath, the "ARExport_op" permission case below then only matches in AR projects.
            if (EditProjectUI.is_mr == false && (item.Iconpath=="ARExport_op"))
            {
                item.Iconpath = "export_vr_op";
            }

            // A separator goes in wherever Icontype changes from the previous item. For types A,
            // A, B, A, separators come before the third and the fourth buttons.
            if (str != item.Icontype && str != string.Empty)
            {
                GameObject imageObj = Instantiate(parentImageObj);
                imageObj.SetActive(true);
                imageObj.GetComponent<Image>().sprite = Resources.Load(imageLoad + "Line", typeof(Sprite)) as Sprite;
                // Setting parent keeps the world transform, so localScale is reset to one
                // afterwards.
                imageObj.transform.parent = titleGridObj.transform;
                imageObj.transform.localScale = Vector3.one;
            }
            GameObject gameObj = Instantiate(parentButtonObj);
            gameObj.SetActive(true);
            gameObj.GetComponent<Image>().sprite = Resources.Load(imageLoad + item.Iconname, typeof(Sprite)) as Sprite;
            gameObj.transform.parent = titleGridObj.transform;
            gameObj.transform.localScale = Vector3.one;
            gameObj.name = item.Iconpath;
            gameObj.AddComponent<TitleTest>();
            gameObj.GetComponent<TitleTest>().titleObj = parentGO.transform.Find("ToolbarImage/TitleImage").gameObject;
            gameObj.GetComponent<TitleTest>().titleName = item.Icontitle;
            
            // The "Position" operation starts selected: its button is disabled and it is activated
            // at once with "cancall" reset to 0. Clicking any operation re-enables the whole
            // group, then disables the clicked button.
            if (item.Icontype == "操作")
            {
                if (item.Iconname == "Position")
                {
                    gameObj.GetComponent<Button>().interactable = false;
                    test_global._reset("cyderel." + gameObj.name, "cancall", 0);
                    test_global._a("cyderel." + gameObj.name, "active");
                }
                gameObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    foreach (var button in butList)
                    {
                        button.GetComponent<Button>().interactable = true;
                    }
                    test_global._reset("cyderel." + gameObj.name, "cancall", 0);
                    test_global._a("cyderel." + gameObj.name, "active");
                    gameObj.GetComponent<Button>().interactable = false;
                });
                butList.Add(gameObj);
            }
            else
            {
                // An empty Iconpath leaves the button visible but non-interactable.
                if (item.Iconpath == string.Empty)
                {
                    gameObj.GetComponent<Button>().interactable = false;
                }
                if (item.Iconname == "Light")
                {
                    // int.Parse throws on a non-numeric Lid, which stops building the remaining
                    // buttons.
                    lightInt = int.Parse(item.Lid);
                }
            }
            str = item.Icontype;
            bool hasSubmenu = false;
            // Scans typeDict for the key equal to this item's Lid and builds one submenu entry per
            // value. The click handler below reads hasSubmenu.
            foreach (var item1 in CreateXml.typeDict)
            {
                if (item1.Key == item.Lid)
                {
                    foreach (var item2 in item1.Value)
                    {
                        Instance.GetChild(item2, gameObj);
                    }
                    hasSubmenu = true;
                    break;
                }
            }

            // Only these button names go through LoginAccountUI.active_permission. Any other name
            // is left as built.
            switch (gameObj.name)
            {
                case "Light_op":
                    LoginAccountUI.active_permission("工具栏", "灯光", gameObj,true,false);
                    break;
                case "Hint_op":
                    LoginAccountUI.active_permission("工具栏", "预览", gameObj, true, false);
                    break;
                case "Move_op":
                    LoginAccountUI.active_permission("工具栏", "移动", gameObj, true, false);
                    break;
                case "Rotation_op":
                    LoginAccountUI.active_permission("工具栏", "旋转", gameObj, true, false);
                    break;
                case "Scale_op":
                    LoginAccountUI.active_permission("工具栏", "缩放", gameObj, true, false);
                    break;
                case "backprj_op":
                    LoginAccountUI.active_permission("工具栏", "新建工程", gameObj, true, false);
                    break;
                case "TEXT_bianji_op":
                    LoginAccountUI.active_permission("工具栏", "文字", gameObj, true, false);
                    break;
                case "scene_to_xml_op":
                    LoginAccountUI.active_permission("工具栏", "保存", gameObj, true, false);
                    break;
                case "ARExport_op":
                    LoginAccountUI.active_permission("工具栏", "发布", gameObj, true, false);
                    break;
                default:
                    break;
            }
            // Without a submenu a click forwards the button name. With one, it toggles the "Image"
            // panel. Operation buttons also keep the listener added above, and both run.
            gameObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (hasSubmenu == false)
                {
                    Hidemessage(gameObj, gameObj.name);
                }
                else
                {
                    gameObj.transform.Find("Image").gameObject.SetActive(!gameObj.transform.Find("Image").gameObject.activeSelf);
                }
            });
            createList.Add(gameObj);
        }
    }

    public void GetParen3(List<CreateXml.xmlData> typeList)
    {
        // Fills the second toolbar grid with no separators, submenus or permission checks. Every
        // click forwards the button name.
        parentButtonObj = toolGridObj2.transform.Find("FunctionButton").gameObject;
        foreach (CreateXml.xmlData item in typeList)
        {
            GameObject gameObj = Instantiate(parentButtonObj);
            gameObj.SetActive(true);
            gameObj.GetComponent<Image>().sprite = Resources.Load(imageLoad + item.Iconname, typeof(Sprite)) as Sprite;
            gameObj.transform.SetParent(toolGridObj2.transform);
            gameObj.transform.localScale = Vector3.one;
            gameObj.name = item.Iconpath;
            if (item.Iconpath == string.Empty)
            {
                gameObj.GetComponent<Button>().interactable = false;
            }
            gameObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                Hidemessage(gameObj, gameObj.name);
            });
            gameObj.AddComponent<TitleTest>();
            gameObj.GetComponent<TitleTest>().titleObj = parentGO.transform.Find("ToolbarImage/TitleImage").gameObject;
            gameObj.GetComponent<TitleTest>().titleName = item.Icontitle;
            createList.Add(gameObj);
        }
    }

    public void GetChild(CreateXml.xmlDataTwo xmlDataTwo, GameObject go)
    {
        // The panel is switched on while its entry is cloned and switched off at the end, so
        // submenus start hidden until the parent button toggles them.
        childImageObj = go.transform.Find("Image").gameObject;
        childImageObj.SetActive(true);
        childButtonObj = childImageObj.transform.Find("FunctionButton").gameObject;

        GameObject gameObj = Instantiate(childButtonObj);
        gameObj.SetActive(true);
        gameObj.GetComponent<Image>().sprite = Resources.Load(imageLoad + xmlDataTwo.TIconname, typeof(Sprite)) as Sprite;
        gameObj.transform.parent = childImageObj.transform;
        gameObj.transform.localScale = Vector3.one;
        // Submenu entries are named by TIid, while top-level buttons are named by Iconpath.
        gameObj.name = xmlDataTwo.TIid;
        // The light check comes first. With lightInt 5, an Iid of "5" gets LightOnDrag and no
        // click handler, even if it also matches insertInt.
        if (int.Parse(xmlDataTwo.Iid) == lightInt)
        {
            gameObj.AddComponent<LightOnDrag>();
        }
        else if (int.Parse(xmlDataTwo.Iid) == insertInt)
        {
            // The click forwards TIconpath with "active" and then "create", then hides the panel
            // holding this entry.
            gameObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                test_global._a("cyderel." + xmlDataTwo.TIconpath, "active");
                test_global._a("cyderel." + xmlDataTwo.TIconpath, "create");
                gameObj.transform.parent.gameObject.SetActive(false);
            });
        }

        gameObj.AddComponent<TitleTest>();
        gameObj.GetComponent<TitleTest>().titleObj = parentGO.transform.Find("ToolbarImage/TitleImage").gameObject;
        gameObj.GetComponent<TitleTest>().titleName = xmlDataTwo.TIcontitle;
        createList.Add(gameObj);
        childImageObj.SetActive(false);
    }

    public void SetAnnouncement()
    {
        // Each call starts another loop that runs alongside the one from Start.
        StartCoroutine(SetAnnouncementIE());
    }

    IEnumerator SetAnnouncementIE()
    {
        // Posts Title=1 to the announcement endpoint, with the session token in the query string.
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("Title", 1);
        string url = url_root + "/api/announcement?interfaceId=130000&token=" + EditProjectUI.token;
        WWW www = new WWW(url, wwwform);
        string str = string.Empty;

        // On a request error the display loop is skipped and the whole request retries after one
        // second.
        yield return www;//等待网络数据返回
        if (www.error == null)
        {
            str = www.text;
            JsonData jd = JsonMapper.ToObject(str);
            JsonData jsd = jd["data"];
            // Shows each entry of "data" in turn: it fades in from transparent, stays for minute ×
            // 60 seconds, fades out and is hidden. A "minute" of "2" keeps it up for 120 seconds.
            for (int i = 0; i < jsd.Count; i++)
            {
                announcementText.GetComponent<Text>().color = new Color(1, 1, 1, 0);
                announcementText.gameObject.SetActive(true);
                announcementText.GetComponent<Text>().text = jsd[i]["title"].ToString();
                StartScript.TextSize(announcementText.GetComponent<Text>(), 4523);
                linkStr = jsd[i]["link"].ToString();
                // Width follows the text's preferredWidth at a fixed height of 116. The
                // left-centre pivot makes long titles extend rightwards from the left edge.
                announcementText.GetComponent<RectTransform>().sizeDelta = new Vector2(announcementText.GetComponent<Text>().preferredWidth, 116);
                announcementText.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                yield return new WaitForSeconds(0.1f);
                announcementText.GetComponent<Text>().color = new Color(announcementText.GetComponent<Text>().color.r, announcementText.GetComponent<Text>().color.g, announcementText.GetComponent<Text>().color.b, 0);
                announcementText.GetComponent<Text>().DOColor(new Color(announcementText.GetComponent<Text>().color.r, announcementText.GetComponent<Text>().color.g, announcementText.GetComponent<Text>().color.b, 1), 1f);
                yield return new WaitForSeconds(1f);
                if (www.error == null)
                {
                    // Size and pivot are set again after the fade-in, before the long display
                    // wait.
                    announcementText.GetComponent<RectTransform>().sizeDelta = new Vector2(announcementText.GetComponent<Text>().preferredWidth, 116);
                    announcementText.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                    // A "minute" value that isn't an integer makes int.Parse throw, which ends
                    // this coroutine and stops the loop.
                    yield return new WaitForSeconds(int.Parse(jsd[i]["minute"].ToString())*60f);
                    announcementText.GetComponent<Text>().DOColor(new Color(announcementText.GetComponent<Text>().color.r, announcementText.GetComponent<Text>().color.g, announcementText.GetComponent<Text>().color.b, 0), 1f);
                    yield return new WaitForSeconds(1f);
                    announcementText.gameObject.SetActive(false);
                }
                else
                {
                    Debug.Log(www.error);//如果返回错误信息则在UnityInfo框体内打印log日志
                }
                yield return 1;
            }
        }
        yield return new WaitForSeconds(1);
        // Starts a fresh coroutine after a one-second pause, so announcements are fetched and
        // shown again for as long as this object runs coroutines.
        StartCoroutine(SetAnnouncementIE());

    }
}
