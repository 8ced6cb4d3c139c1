using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using DG.Tweening;
using System.IO;
using System;
using UnityEngine.EventSystems;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
/// <summary>
/// 工程打开新建
/// </summary>
public class all_project : MonoBehaviour
{

    private bool is_vr;

    public GameObject copy_but;
    public static all_project Instance;

    public static string url_root;
    public static string url_ip;
    public static string url_360vrs;
    public static string url_activemq;
    public static string tokenUrl;
    public static string filePath;
    public static string token;

    public GameObject Select_project_window_project;               //项目总界面

    public GameObject Select_project_window_NewProject;             //新建界面
    public GameObject Select_project_window_project_path;           //工程路径
    public GameObject Select_project_window_project_name;           //工程名称
    public GameObject Select_project_window_LoginAccount;           //登陆账号界面

    public GameObject window_vr;
    public GameObject window_ar;
    public GameObject ProjectBack;

    public Image sceneNameImage1;
    public Image sceneNameImage2;

    public static string btn_path { get { return EditProjectUI.btn_path; } set { EditProjectUI.btn_path = value; } }
    public static string btn_pathorname { get { return EditProjectUI.btn_pathorname; } set { EditProjectUI.btn_pathorname = value; } }
    public static string nickName { get { return LoginAccountUI.nickName; } set { LoginAccountUI.nickName = value; } }
    public static string userId { get { return LoginAccountUI.userId; } set { LoginAccountUI.userId = value; } }
    private ArrayList arrlist = new ArrayList();

    private string[] s;
    public static string type;
    // 新的登录
    private int template_int;
    private Text templateText;
    private InputField accountInputField;
    private InputField passwordInputField;
    private Button loginButton, cancelButton;
    private Button newARButton, newVRButton, projectARButton, projectVRButton, foundButton, templateButton0, templateButton1, templateButton2;
    private Toggle remembToggle;
    private bool is_ar = true;
    private bool is_rememb;

    private List<GameObject> ARObjList;
    private List<GameObject> VRObjList;

    private string format;
    private string appId;
    private string secret;
    private float expireIn;
    private UnZipClass unzip;
    private string url;
    private InputField inputField1;
    private InputField inputField2;


    private void Awake()
    {
        Instance = GetComponent<all_project>();
        accountInputField = Select_project_window_LoginAccount.transform.Find("AccountInputField").GetComponent<InputField>();
        passwordInputField = Select_project_window_LoginAccount.transform.Find("PasswordInputField").GetComponent<InputField>();
        newARButton = Select_project_window_NewProject.transform.Find("ARButton").GetComponent<Button>();
        newVRButton = Select_project_window_NewProject.transform.Find("VRButton").GetComponent<Button>();
        newVRButton.gameObject.SetActive(false);
        projectARButton = Select_project_window_project.transform.Find("ARButton").GetComponent<Button>();
        projectVRButton = Select_project_window_project.transform.Find("VRButton").GetComponent<Button>();
        projectVRButton.gameObject.SetActive(false);
        loginButton = Select_project_window_LoginAccount.transform.Find("LoginButton").GetComponent<Button>();
        foundButton = Select_project_window_NewProject.transform.Find("Select_project_window_found").GetComponent<Button>();
        templateButton0 = Select_project_window_NewProject.transform.Find("TemplateButton0").GetComponent<Button>();
        templateButton1 = Select_project_window_NewProject.transform.Find("TemplateButton1").GetComponent<Button>();
        templateButton2 = Select_project_window_NewProject.transform.Find("TemplateButton2").GetComponent<Button>();
        templateText = Select_project_window_NewProject.transform.Find("TemplateText").GetComponent<Text>();
        unzip = new UnZipClass();
        cancelButton = Select_project_window_LoginAccount.transform.Find("CancelButton").GetComponent<Button>();
        ARObjList = new List<GameObject>();
        VRObjList = new List<GameObject>();
        remembToggle = Select_project_window_LoginAccount.transform.Find("RemembToggle").GetComponent<Toggle>();
    }
    void Start()
    {
        string configFilePath = Application.dataPath + "/Resources/select_window/config.txt";
        if (!File.Exists(configFilePath))
        {
            FileStream fs = File.Create(configFilePath);
            if (fs != null)
            {
                fs.Close();
            }
        }
        s = File.ReadAllLines(Application.dataPath + "/Resources/select_window/config.txt");

        for (int i = 0; i < s.Length; i++)
        {
            arrlist.Add(s[i]);
        }

        for (int i = arrlist.Count - 1; i >= 0; i--)
        {
            string[] s1 = arrlist[i].ToString().Split('*');

            if (!Directory.Exists(s1[0]))
                continue;
            GameObject copy_but1 = Instantiate(copy_but);
            copy_but1.transform.parent = copy_but.transform.parent;
            copy_but1.transform.localScale = Vector3.one;
            copy_but1.transform.FindChild("Select_project_window_Btn_name").GetComponent<Text>().text = s1[1];
            copy_but1.transform.FindChild("Select_project_window_Btn_path").GetComponent<Text>().text = s1[0];
            copy_but1.transform.FindChild("Select_project_window_Btn_Time").GetComponent<Text>().text = s1[3];
            copy_but1.SetActive(true);
            copy_but1.name = s1[1] + "anniu";
            copy_but1.transform.localPosition = new Vector3(0, 0, -10f);
            if (s1.Length > 5)
            {
                if (s1[4] == "VR" && s1[5] == LoginAccountUI.nickName)
                {
                    VRObjList.Add(copy_but1);
                }
                if (s1[4] == "AR" && s1[5] == LoginAccountUI.nickName)
                {
                    ARObjList.Add(copy_but1);
                }
            }
            else
            {
                if (s1[4] == "VR")
                {
                    VRObjList.Add(copy_but1);
                }
                if (s1[4] == "AR")
                {
                    ARObjList.Add(copy_but1);
                }
            }
        }

        sceneNameImage1.gameObject.SetActive(true);
        sceneNameImage2.gameObject.SetActive(false);

        foundButton.onClick.AddListener(() =>
        {
            if (is_ar)
            {
                // 如果是ar情况

                //通过不同模板新建工程
                if (template_int == 1)
                {
                    create_xmlfile("AR名片图文");
                }
                else if (template_int == 2)
                {
                    create_xmlfile("AR名片视频");
                }
                else
                {
                    create_file();
                }
            }
            else // 如果是vr情况
            {
                create_file();
            }

            SaveFile.OnEvent -= OnEvent;
        });

        if (Global.PlayerPrefsEncrypt.HasKey("is_rememb"))
        {
            is_rememb = Global.PlayerPrefsEncrypt.GetInt("is_rememb", 0) == 0 ? true : false;
        }
        remembToggle.isOn = is_rememb;
        remembToggle.onValueChanged.AddListener((bool var) =>
        {
            Global.PlayerPrefsEncrypt.SetInt("is_rememb", var ? 0 : 1);
            is_rememb = var;

        });

        templateButton0.onClick.AddListener(() =>
         {
             template_int = 0;
             templateButton0.interactable = false;
             templateButton1.interactable = true;
             templateButton2.interactable = true;
         });
        templateButton1.onClick.AddListener(() =>
          {
              template_int = 1;
              templateButton1.interactable = false;
              templateButton0.interactable = true;
              templateButton2.interactable = true;

          });
        templateButton2.onClick.AddListener(() =>
        {
            template_int = 2;
            templateButton2.interactable = false;
            templateButton0.interactable = true;
            templateButton1.interactable = true;
        });

        LoginAccount();
        Select_project_window_project.SetActive(false);
        passwordInputField.onEndEdit.AddListener((string var) =>
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                StartCoroutine(GetAccountIE(accountInputField.text, passwordInputField.text, ProjectBack.transform.Find("Select_project_window_enter").GetComponent<Button>(),
                                                    ProjectBack.transform.Find("Select_project_window_enter/Text").GetComponent<Text>(),
                                                    Select_project_window_LoginAccount.transform.Find("Image").GetComponent<Image>()));
            }

        });

        //新建AR工程的按击事件
        newARButton.onClick.AddListener(() =>
        {
            ar();
        });
        //新建VR工程的按击事件
        newVRButton.onClick.AddListener(() =>
        {
            vr();
        });
        SetProjectType(true);
        projectARButton.onClick.AddListener(() =>
        {
            SetProjectType(true);
        });
        projectVRButton.onClick.AddListener(() =>
        {
            SetProjectType(false);
        });
    }
    /// <summary>
    /// 设置选择ARVR
    /// </summary>
    /// <param name="isAR">if set to <c>true</c> [is ar].</param>
    private void SetProjectType(bool isAR)
    {
        projectARButton.interactable = !isAR;
        projectVRButton.interactable = isAR;
        is_ar = isAR;
        foreach (var go in ARObjList)
        {
            go.SetActive(isAR);
        }
        foreach (var go in VRObjList)
        {
            go.SetActive(!isAR);
        }
    }

    /// <summary>
    /// 设置url网址
    /// </summary>
    public void SetUrl()
    {
        url_ip = GetTable.GetGame("url_ip");
        url_root = GetTable.GetGame("url_root");
        url_360vrs = GetTable.GetGame("url_360vrs");
        url_activemq = GetTable.GetGame("url_activemq");

        filePath = Application.dataPath.Replace("/Assets", "") + "/";

        url_activemq = GetTable.GetGame("url_activemq");

        url = url_root + "/api/authorize?format=json&interfaceId=100011&timestamp=20160129134502&appId=100000&abilityId=100000&testFlag=0&version=1.0&token=";

        tokenUrl = url_root + GetTable.GetGame("tokenUrl");

        // 读取上次登录的账号密码

        if (Global.PlayerPrefsEncrypt.HasKey("username") && Global.PlayerPrefsEncrypt.HasKey("password"))
        {
            accountInputField.text = Global.PlayerPrefsEncrypt.GetString("username", string.Empty);
            passwordInputField.text = Global.PlayerPrefsEncrypt.GetString("password", string.Empty);
        }
        else if (!Global.PlayerPrefsEncrypt.HasKey("username"))
        {
            accountInputField.text = string.Empty;
            passwordInputField.text = string.Empty;
        }
    }
    /// <summary>
    /// 按击项目事件
    /// </summary>
    public void but_anxia()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            /*项目选择按钮*/
            btn_path = EventSystem.current.currentSelectedGameObject.transform.FindChild("Select_project_window_Btn_path").
                       GetComponent<Text>().text.Replace("\\", "/") + "/";
            btn_pathorname = btn_path +
                             EventSystem.current.currentSelectedGameObject.transform.FindChild("Select_project_window_Btn_name").
                       GetComponent<Text>().text.Replace("\\", "/");
            cyderel.xml_to_scene_op.path = btn_pathorname;
            string path = cyderel.xml_to_scene_op.path;
            NeedJson.Instance.GetDestroyData();
            s = null;
            if (File.Exists(path.Replace(".xml", ".txt")))
            {
                s = File.ReadAllLines(path.Replace(".xml", ".txt"));
            }
            if (s != null && s.Length > 0)
            {
                all_project.type = s[0];
                LoginUI.loginUI.SetScene(type, btn_path, true);
                inputMessage.mypro_path = btn_path;
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 新建VR工程
    /// </summary>
    public void vr()
    {
        is_vr = true;
        newARButton.interactable = true;
        newVRButton.interactable = false;

        templateText.gameObject.SetActive(false);
        templateButton0.gameObject.SetActive(false);
        templateButton1.gameObject.SetActive(false);
        templateButton2.gameObject.SetActive(false);
    }

    /// <summary>
    /// 新建AR工程
    /// </summary>
    public void ar()
    {
        is_vr = false;
        newARButton.interactable = false;
        newVRButton.interactable = true;

        templateText.gameObject.SetActive(false);
        templateButton0.gameObject.SetActive(false);
        templateButton1.gameObject.SetActive(false);
        templateButton2.gameObject.SetActive(false);
    }

    //依据工程名设置路径
    public void shishi()
    {
        Select_project_window_project_path.GetComponent<InputField>().text =
                  filePath + Select_project_window_project_name.GetComponent<InputField>().text + "/";
    }

    /// <summary>
    /// 隐藏错误提示
    /// </summary>
    public void xiaoshi()
    {
        Select_project_window_NewProject.transform.FindChild("error").gameObject.SetActive(false);
    }
    /// <summary>
    /// 创建工程
    /// </summary>
    public void create_project()
    {
        Select_project_window_project.SetActive(false);
        Select_project_window_LoginAccount.SetActive(false);
        SetColor(1);
        if (is_ar)
        {
            ar();
        }
        else
        {
            vr();
        }
        sceneNameImage1.gameObject.SetActive(true);
        sceneNameImage2.gameObject.SetActive(false);



        inputField1 = Select_project_window_project_path.GetComponent<InputField>();
        inputField2 = Select_project_window_project_name.GetComponent<InputField>();
        Select_project_window_NewProject.SetActive(true);
        Select_project_window_NewProject.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            SaveFile open1 = new SaveFile();

            SaveFile.OnEvent += OnEvent;
            open1.GetSaveFile(Select_project_window_project_name.GetComponent<InputField>().text);
        });

        Select_project_window_project_name.GetComponent<InputField>().text = (System.DateTime.Now.Ticks).ToString();
        Select_project_window_project_path.GetComponent<InputField>().text =
         filePath + Select_project_window_project_name.GetComponent<InputField>().text + "/";
    }
    //处理保存文件InputFile路径事件
    public void OnEvent(string _file, string _fileName)
    {
        btn_pathorname = _file;
        btn_path = _fileName;
        Select_project_window_project_name.GetComponent<InputField>().text = _fileName;
        Select_project_window_project_path.GetComponent<InputField>().text = _file + "\\";
    }
    /// <summary>
    /// 打开登陆账号页面
    /// </summary>
    public void LoginAccount()
    {
        SetColor(3);
        Select_project_window_NewProject.SetActive(false);
        Select_project_window_project.SetActive(false);
        sceneNameImage1.gameObject.SetActive(false);
        sceneNameImage2.gameObject.SetActive(true);

        ProjectBack.transform.Find("Select_project_window_New").gameObject.SetActive(false);
        ProjectBack.transform.Find("Select_project_window_Open").gameObject.SetActive(false);
        ProjectBack.transform.Find("Select_project_window_enter").gameObject.SetActive(false);

        Select_project_window_LoginAccount.transform.Find("Image").gameObject.SetActive(false);
        Select_project_window_LoginAccount.SetActive(true);

        inputField1 = accountInputField;
        inputField2 = passwordInputField;

        loginButton.onClick.AddListener(() =>
         {
             if (accountInputField.text == string.Empty || passwordInputField.text == string.Empty)
             {
                 Select_project_window_LoginAccount.transform.Find("Image").GetComponent<Image>().gameObject.SetActive(true);
                 Select_project_window_LoginAccount.transform.Find("Image/Text").GetComponent<Text>().text =
                                                                         "账号/密码不能为空!对不起，请您输入用户名和密码";
                 return;
             }
             StartCoroutine(GetAccountIE(accountInputField.text, passwordInputField.text, ProjectBack.transform.Find("Select_project_window_enter").GetComponent<Button>(),
                                             ProjectBack.transform.Find("Select_project_window_enter/Text").GetComponent<Text>(),
                                             Select_project_window_LoginAccount.transform.Find("Image").GetComponent<Image>()));
         });

        cancelButton.onClick.AddListener(() =>
        {
            Application.OpenURL(GetTable.GetGame("url_cancel"));
        });
    }

    public IEnumerator GetAccountIE(string _username, string _password, Button _ima, Text _tex, Image _error)
    {
        yield return token = Token.Instance.GetToken();
        if (!String.IsNullOrEmpty(token))
        {
            StartCoroutine(SendLoginMsg(token, _username, _password, _ima, _tex, _error));
        }
        else
        {
            _error.transform.Find("Text").GetComponent<Text>().text = "登录失败！请重新尝试登录";
        }
    }

    private IEnumerator SendLoginMsg(string token, string _username, string _password, Button _ima, Text _tex, Image _error)
    {
#if !UNITY_IOS && !UNITY_ANDROID
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("username", _username);
        wwwform.AddField("password", _password);
        wwwform.AddField("client", "Unity");
        Debug.Log(url);
        WWW www = new WWW(url + token, wwwform);
        yield return www;

        
        try
        {
            if (String.IsNullOrEmpty(www.error))
            {
                JsonData json = JsonMapper.ToObject(www.text);

                if (json.Keys.Contains("code") && json["code"].ToString() == "00000" && (bool)json["success"])
                {
                    if (!is_rememb)
                    {
                        Global.PlayerPrefsEncrypt.DeleteKey("username");
                        Global.PlayerPrefsEncrypt.DeleteKey("password");
                    }
                    else
                    {
                        Global.PlayerPrefsEncrypt.SetString("username", accountInputField.text);
                        Global.PlayerPrefsEncrypt.SetString("password", passwordInputField.text);
                    }
                    JsonData jsonData = json["data"];

                    _ima.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/已登录-1");
                    if (jsonData["nickName"] != null)
                    {
                        nickName = jsonData["nickName"].ToString();
                    }
                    else if (jsonData["phone"] != null)
                    {
                        nickName = jsonData["phone"].ToString();
                    }
                    else if (jsonData["eMail"] != null)
                    {
                        nickName = jsonData["eMail"].ToString();
                    }
                    else
                    {
                        nickName = "游客";
                    }
                    userId = jsonData["userId"].ToString();
                    _tex.text = nickName;
                    _ima.interactable = false;
                    //缩放标题size
                    StartScript.TextSize(_tex, 30);
                    if (_ima.name == "Select_project_window_enter")
                    {

                        if (s.Length == 0)
                        {
                            ProjectBack.transform.Find("Select_project_window_New").gameObject.SetActive(true);
                            ProjectBack.transform.Find("Select_project_window_Open").gameObject.SetActive(true);
                            ProjectBack.transform.Find("Select_project_window_enter").gameObject.SetActive(true);
                            ProjectBack.transform.Find("Select_project_window_New").GetComponent<Button>().enabled = true;
                            ProjectBack.transform.Find("Select_project_window_Open").GetComponent<Button>().enabled = true;

                            Global.PlayerPrefsEncrypt.DeleteKey("Help");
                            Global.PlayerPrefsEncrypt.DeleteKey("ARHelp");

                            create_project();
                        }
                        else
                        {
                            ProjectBack.transform.Find("Select_project_window_New").gameObject.SetActive(true);
                            ProjectBack.transform.Find("Select_project_window_Open").gameObject.SetActive(true);
                            ProjectBack.transform.Find("Select_project_window_enter").gameObject.SetActive(true);
                            ProjectBack.transform.Find("Select_project_window_New").GetComponent<Button>().enabled = true;
                            ProjectBack.transform.Find("Select_project_window_Open").GetComponent<Button>().enabled = true;
                            create_quxiao();

                        }
                        test_global._a("cyderel.Login_op", "active");
                    }
                }
                else
                {
                    switch (json["response"]["message"]["code"].ToString())
                    {
                        case "10001":
                            _error.transform.Find("Text").GetComponent<Text>().text = "对不起，您输入用户名/密码错误！";
                            break;
                        case "10003":
                            _error.transform.Find("Text").GetComponent<Text>().text = "用户名为空/对不起，您输入用户名和密码！";
                            break;
                        case "10004":
                            _error.transform.Find("Text").GetComponent<Text>().text = "密码为空！";
                            break;
                        case "10006":
                            _error.transform.Find("Text").GetComponent<Text>().text = "对不起，您账号被冻结,请联系管理员！";
                            break;
                        case "10010":
                            _error.transform.Find("Text").GetComponent<Text>().text = " 对不起，您输入验证码错误！";
                            break;
                        case "10013":
                            _error.transform.Find("Text").GetComponent<Text>().text = "重复登录5次错误,请等待30分钟...";
                            break;
                        case "99999":
                            _error.transform.Find("Text").GetComponent<Text>().text = "业务繁忙！";
                            break;
                        default:
                            _error.transform.Find("Text").GetComponent<Text>().text = "登录失败！请重新尝试登录";
                            break;
                    }

                    Debug.Log("SendLoginMsg failed...error code=  " + json["response"]["message"]["code"]);
                    File.Delete(filePath + "account.txt");
                    Global.PlayerPrefsEncrypt.SetString("password", null);

                    _error.gameObject.SetActive(true);
                }
            }
            else
            {
                Debug.Log("SendLoginMsg failed...error =  " + www.error);
                _error.transform.Find("Text").GetComponent<Text>().text = "访问不到服务器，请检测您当前的网络！";
                _error.gameObject.SetActive(true);
            }
        }
        catch
        {
            Debug.Log("SendLoginMsg catch ....");
            _error.transform.Find("Text").GetComponent<Text>().text = "登录失败！请重新尝试登录";
            _error.gameObject.SetActive(true);
            File.Delete(filePath + "account.txt");
        }
#endif
    }

    /// <summary>
    /// 打开工程
    /// </summary>
    public void create_quxiao()
    {
        Select_project_window_NewProject.SetActive(false);
        Select_project_window_LoginAccount.SetActive(false);
        sceneNameImage1.gameObject.SetActive(true);
        sceneNameImage2.gameObject.SetActive(false);
        SetColor(0);
        Select_project_window_project.SetActive(true);
    }

    private void SetColor(int _Value)
    {
        ProjectBack.transform.Find("Select_project_window_New/Text").GetComponent<Text>().color = new Color(0.9f, 0.9f, 0.9f);
        ProjectBack.transform.Find("Select_project_window_New/Image").GetComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f);
        ProjectBack.transform.Find("Select_project_window_Open/Text").GetComponent<Text>().color = new Color(0.9f, 0.9f, 0.9f);
        ProjectBack.transform.Find("Select_project_window_Open/Image").GetComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f);
        ProjectBack.transform.Find("Select_project_window_enter/Text").GetComponent<Text>().color = new Color(0.9f, 0.9f, 0.9f);
        ProjectBack.transform.Find("Select_project_window_enter/Image").GetComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f);

        switch (_Value)
        {
            case 1:
                ProjectBack.transform.Find("Select_project_window_New/Text").GetComponent<Text>().color = new Color(0.9f, 0.9f, 0.9f, 0.5f);
                ProjectBack.transform.Find("Select_project_window_New/Image").GetComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f, 0.5f);
                break;
            case 2:
                ProjectBack.transform.Find("Select_project_window_Open/Text").GetComponent<Text>().color = new Color(0.9f, 0.9f, 0.9f, 0.5f);
                ProjectBack.transform.Find("Select_project_window_Open/Image").GetComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f, 0.5f);
                break;
            case 3:
                ProjectBack.transform.Find("Select_project_window_enter/Text").GetComponent<Text>().color = new Color(0.9f, 0.9f, 0.9f, 0.5f);
                ProjectBack.transform.Find("Select_project_window_enter/Image").GetComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f, 0.5f);
                break;
        }
    }
    public void create_xmlfile(string _fileName)
    {
        OpenFile.OpenEvent -= OpenEvent;
        StartCoroutine(IExmlfile(_fileName));
        btn_path = Select_project_window_project_path.GetComponent<InputField>().text;
        btn_pathorname = btn_path + Select_project_window_project_name.GetComponent<InputField>().text + ".xml";
    }
    public IEnumerator IExmlfile(string _fileName)
    {
        string path = Select_project_window_project_path.GetComponent<InputField>().text.Replace(Select_project_window_project_name.GetComponent<InputField>().text + "/", string.Empty);
        unzip.UnZipDirectory(Application.streamingAssetsPath + "/" + _fileName + ".zip", path, 0);
        yield return 1;
        string _btn_path = btn_path.Substring(0, btn_path.Length - 1);
        if (Directory.Exists(path + _fileName))
        {
            DirectoryInfo folder = new DirectoryInfo(path + _fileName);
            folder.MoveTo(_btn_path);
        }
        yield return 1;
        if (File.Exists(_btn_path + "/" + _fileName + ".xml"))
        {
            FileInfo file = new FileInfo(_btn_path + "/" + _fileName + ".xml");
            file.MoveTo(_btn_path + "/" + Select_project_window_project_name.GetComponent<InputField>().text + ".xml");
        }
        yield return 1;
        if (File.Exists(_btn_path + "/" + _fileName + ".txt"))
        {
            FileInfo file = new FileInfo(_btn_path + "/" + _fileName + ".txt");
            file.MoveTo(_btn_path + "/" + Select_project_window_project_name.GetComponent<InputField>().text + ".txt");
        }
        yield return 1;
        if (!Directory.Exists(btn_path + "Texture"))
        {
            Directory.CreateDirectory(btn_path + "Texture");
            yield return 1;
        }
        StartScript.SetCopy(Application.dataPath + "/LightPrefabs/ImagePrefabs", btn_path + "Texture", "AR");
        yield return 1;
        if (!Directory.Exists(btn_path + "Source"))
        {
            Directory.CreateDirectory(btn_path + "Source");
            yield return 1;
        }
        StartScript.SetCopy(Application.dataPath + "/LightPrefabs/Mp4Prefabs", btn_path + "Source", "AR");
        yield return 1;
        if (!Directory.Exists(btn_path + "Particle"))
        {
            Directory.CreateDirectory(btn_path + "Particle");
            yield return 1;
        }
        if (!Directory.Exists(btn_path + "ABModel"))
        {
            Directory.CreateDirectory(btn_path + "ABModel");
            yield return 1;
        }
        if (!Directory.Exists(btn_path + "Model"))
        {
            Directory.CreateDirectory(btn_path + "Model");
            yield return 1;
        }
        StartScript.SetCopy(Application.dataPath + "/LightPrefabs/ModelPrefabs", btn_path + "Model", "AR");
        yield return 1;
        if (!Directory.Exists(btn_path + "Avi"))
        {
            Directory.CreateDirectory(btn_path + "Avi");
            yield return 1;
        }
        StartScript.SetCopy(Application.dataPath + "/LightPrefabs/AVIPrefabs", btn_path + "Avi", "AR");
        yield return 1;
        if (!Directory.Exists(btn_path + "Data"))
        {
            Directory.CreateDirectory(btn_path + "Data");
            yield return 1;

        }


        yield return 1;
        OpenXml(false);
    }

    /// <summary>
    /// 新建工程
    /// </summary>
    public void create_file()
    {
        OpenFile.OpenEvent -= OpenEvent;

        string year = System.DateTime.Now.Year.ToString();
        string month = System.DateTime.Now.Month.ToString();
        string day = System.DateTime.Now.Day.ToString();
        if (!Directory.Exists(Select_project_window_project_path.GetComponent<InputField>().text.ToString()))
        {
            string _type = string.Empty;
            if (is_vr)
            {
                _type = "VR";
            }
            else
            {
                _type = "AR";
            }

            Directory.CreateDirectory(StartScript.WindowsToIOS(Select_project_window_project_path.GetComponent<InputField>().text));
            Select_project_window_NewProject.SetActive(false);

            CreateFile(StartScript.WindowsToIOS(Select_project_window_project_path.GetComponent<InputField>().text),
                       StartScript.WindowsToIOS(Select_project_window_project_name.GetComponent<InputField>().text) + ".xml", "");


            CreateFile(StartScript.WindowsToIOS(Select_project_window_project_path.GetComponent<InputField>().text),
                       StartScript.WindowsToIOS(Select_project_window_project_name.GetComponent<InputField>().text) + ".txt", "");

            wirteFile(Application.dataPath
                      + "/Resources/select_window/config.txt", StartScript.WindowsToIOS(Select_project_window_project_path.GetComponent<InputField>().text) + "*"
                      + StartScript.WindowsToIOS(Select_project_window_project_name.GetComponent<InputField>().text) + ".xml" + "*"
                      + is_vr.ToString() + "*"
                      + year + "-" + month + "-" + day + "*" + _type + "*" + LoginAccountUI.nickName);

            //写入xml头格式
            string xml_name = "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>";
            string xml_file_name = StartScript.WindowsToIOS(Select_project_window_project_path.GetComponent<InputField>().text) + StartScript.WindowsToIOS(Select_project_window_project_name.GetComponent<InputField>().text) + ".xml";
            string txt_file_name = StartScript.WindowsToIOS(Select_project_window_project_path.GetComponent<InputField>().text) + StartScript.WindowsToIOS(Select_project_window_project_name.GetComponent<InputField>().text) + ".txt";
            all_project.type = _type;
            wirteFile(xml_file_name, xml_name);
            wirteFile(txt_file_name, _type);
            btn_path = StartScript.WindowsToIOS(Select_project_window_project_path.GetComponent<InputField>().text.Replace(".xml", "/"));
            btn_pathorname = btn_path + StartScript.WindowsToIOS(Select_project_window_project_name.GetComponent<InputField>().text) + ".xml";
            cyderel.xml_to_scene_op.path = btn_pathorname;
            if (!Directory.Exists(btn_path + "Texture"))
            {
                Directory.CreateDirectory(btn_path + "Texture");
                StartScript.SetCopy(Application.dataPath + "/LightPrefabs/ImagePrefabs", btn_path + "Texture", _type);
            }
            if (!Directory.Exists(btn_path + "Source"))
            {
                Directory.CreateDirectory(btn_path + "Source");
                StartScript.SetCopy(Application.dataPath + "/LightPrefabs/Mp4Prefabs", btn_path + "Source", _type);
            }
            if (!Directory.Exists(btn_path + "ABModel"))
            {
                Directory.CreateDirectory(btn_path + "ABModel");
            }
            if (!Directory.Exists(btn_path + "Model"))
            {
                Directory.CreateDirectory(btn_path + "Model");
                StartScript.SetCopy(Application.dataPath + "/LightPrefabs/ModelPrefabs", btn_path + "Model", _type);
            }
            if (!Directory.Exists(btn_path + "Particle"))
            {
                Directory.CreateDirectory(btn_path + "Particle");
            }
            if (!Directory.Exists(btn_path + "Avi"))
            {
                Directory.CreateDirectory(btn_path + "Avi");
                StartScript.SetCopy(Application.dataPath + "/LightPrefabs/AVIPrefabs", btn_path + "Avi", _type);
            }
            if (!Directory.Exists(btn_path + "Data"))
            {
                Directory.CreateDirectory(btn_path + "Data");
                File.Copy(Application.dataPath + "/Resources/select_window/addData.txt", btn_path + "/Data/addData.txt");
                File.Copy(Application.dataPath + "/Resources/select_window/ControlData.txt", btn_path + "/Data/ControlData.txt");
                File.Copy(Application.dataPath + "/Resources/select_window/data.txt", btn_path + "/data.txt");
            }
            LoginUI.loginUI.SetScene(type, btn_path, true);
            inputMessage.mypro_path = btn_path;
            this.gameObject.SetActive(false);
        }
        else
        {
            Select_project_window_NewProject.transform.FindChild("error").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 打开文件
    /// </summary>
    public void open_path()
    {
        SetColor(2);
        OpenFile open = new OpenFile();
        OpenFile.OpenEvent += OpenEvent;
        open.GetOpenFile(open.xmlFilter, "XML");
    }

    public void OpenEvent(string _file, string _fileName)
    {
        Select_project_window_project_path.GetComponent<InputField>().text = _file;
        btn_pathorname = _file;
        btn_path = _file.Replace(_fileName, "");
        Debug.Log("Selected file with full path: {0}" + btn_pathorname + "      " + btn_path);
        OpenXml(true);
        OpenFile.OpenEvent -= OpenEvent;
    }

    public void OpenXml(bool isBo)
    {
        cyderel.xml_to_scene_op.path = btn_pathorname;
        string path = cyderel.xml_to_scene_op.path;
        s = null;
        try
        {
            if (File.Exists(path.Replace(".xml", ".txt")))
            {
                s = File.ReadAllLines(path.Replace(".xml", ".txt"));
            }

            if (s != null && s.Length > 0)
            {
                //获取当前日期
                string year = System.DateTime.Now.Year.ToString();
                string month = System.DateTime.Now.Month.ToString();
                string day = System.DateTime.Now.Day.ToString();

                all_project.type = s[0];
                s = StartScript.WindowsToIOS(path).Split('\\');
                string x = string.Empty;
                for (int i = 0; i < s.Length - 2; i++)
                {
                    x += s[i] + "/";
                }
                x += s[s.Length - 2] + "/*" + s[s.Length - 1] + "*";
                if (type == "VR")
                {
                    x += "True" + "*";
                }
                else
                {
                    x += "False" + "*";
                }
                Debug.Log(x + year + "-" + month + "-" + day + "*" + type);
                wirteFile(Application.dataPath + "/Resources/select_window/config.txt", x + year + "-" + month + "-" + day + "*" + type + "*" + LoginAccountUI.nickName);
                LoginUI.loginUI.SetScene(type, btn_path, isBo);

                inputMessage.mypro_path = btn_path;
                this.gameObject.SetActive(false);
            }
        }
        catch (Exception)
        { }
    }

    private void CreateFile(string path, string name, string info)
    {
        StreamWriter sw;

        FileInfo t = new FileInfo(path + name);
        sw = t.CreateText();
        // 关闭流 
        sw.Close();
        // 销毁流 
        sw.Dispose();
    }

    private void wirteFile(string path, string info)
    {
        StreamWriter sw;

        FileInfo t = new FileInfo(path);
        sw = t.AppendText();
        // 以行的形式写入信息 
        sw.WriteLine(info);
        // 关闭流 
        sw.Close();
        // 销毁流 
        sw.Dispose();
    }
    /// <summary>
    /// 使用Tab切换输入框
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (inputField1.isFocused)
            {
                inputField2.Select();
            }
            else if (inputField2.isFocused)
            {
                inputField1.Select();
            }
        }
    }
}
