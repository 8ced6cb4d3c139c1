/*
 * Drives the login screen: an account/password panel, a WeChat QR panel and a hint popup, with the
 * result of a login kept in static fields for other code. Awake subscribes init to GetTable.doTwo,
 * init looks up every control, and Start wires their listeners, so init has to run before Start. A
 * login passes from GetAccountIE (token, then VIP list) to SendLoginMsg (credentials, avatar,
 * permissions, nickname, VIP expiry). On success the Loading overlay loads the Project scene. The
 * static permission helpers read the permission array kept from the last successful login.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System;
using LitJson;
using System.Text;
using UnityEngine.SceneManagement;

public class LoginAccountUI : MonoBehaviour
{
    #region 静态参数
    /// <summary>
    /// These statics are filled by SendLoginMsg after a successful login and can be read from
    /// anywhere as the current user.
    /// </summary>
    public static string nickName;
    public static string userId;
    public static Texture2D avatar;
    #endregion

    private GameObject parentGO;
    public static LoginAccountUI Instance;
    /// <summary>
    /// 登录账号相关的参数
    /// </summary>
    public GameObject loginAccountObj;
    private GameObject loginWeChatObj;
    private GameObject hintObj;
    private GameObject projectsBackObj;
    bool is_rememb = false;
    int sum;
    string url;
    bool is_OpenUrl;

    Text contentText;
    Button loginButton;
    Button cancelButton;
    Button weChatButton;
    Button backButton;
    Button confirmButton;
    Button ForgetButton;
    Toggle remembToggle;

    string token = string.Empty;
    RawImage codeRawImage;

    InputField accountInputField;
    InputField passwordInputField;

    CanvasGroup accountCanvasGroup;
    CanvasGroup weChatCanvasGroup;

    //用来进行场景进度
    private AsyncOperation async;

    #region VIP相关
    /// <summary>
    /// vip权限
    /// </summary>
    public static JsonData permission;
    /// <summary>
    /// Reset to false on each successful login and set true only when roleCode equals "vip".
    /// </summary>
    public static bool IsVIP;
    #region 事件声明
    static UnityEngine.Events.UnityAction mq;
    static UnityEngine.Events.UnityAction mr;
    #endregion
    #region VIP概念的声明
    /// <summary>
    /// Replaced by the first entry of the VIP list reply in GetAccountIE; keeps its previous values
    /// if that request fails.
    /// </summary>
    public static stVipData VIPData = new stVipData();
    /// <summary>
    /// VIP剩余时间多少天
    /// </summary>
    public static long mVipOverTime = 0;  //tick后的时间要大于这个时间，那么就说明还有vip，否则就没有了。
    #endregion
    #endregion

    void Awake()
    {
        avatar = null;
        // Only the first instance is kept, and parentGO is taken from Instance, so a second copy
        // would work on the first one's object.
        if (Instance == null)
            Instance = this.GetComponent<LoginAccountUI>();
        parentGO = Instance.gameObject;
        // Removing before adding keeps init subscribed only once, even if Awake runs again.
        GetTable.doTwo -= init;
        GetTable.doTwo += init;
        
    }
    void init(string done)
    {
        loginAccountObj = parentGO.transform.Find("LoginAccount").gameObject;
        loginWeChatObj = parentGO.transform.Find("LoginWeChat").gameObject;
        //忘记密码
        ForgetButton = parentGO.transform.Find("LoginAccount/ForgetButton").gameObject.GetComponent<Button>();
        ForgetButton.onClick.AddListener(() =>
        {
            Application.OpenURL("http://portal.example/web/forgetPwd");
        });
        hintObj = parentGO.transform.Find("HintUI").gameObject;
        accountCanvasGroup = loginAccountObj.GetComponent<CanvasGroup>();
        weChatCanvasGroup = loginWeChatObj.GetComponent<CanvasGroup>();

        loginButton = loginAccountObj.transform.Find("LoginButton").GetComponent<Button>();
        cancelButton = loginAccountObj.transform.Find("CancelButton").GetComponent<Button>();
        // Version "1" hides the cancel button and "0" shows it. Other values leave the panel as
        // authored, and "-1" is handled at the end of Start.
        if (GetTable.GetGame("version") == "1")
        {
            loginAccountObj.transform.Find("Image").gameObject.SetActive(true);
            loginAccountObj.transform.Find("Image01").gameObject.SetActive(false);
            loginAccountObj.transform.Find("CancelButton").gameObject.SetActive(false);
        }
        else if (GetTable.GetGame("version") == "0")
        {
            loginAccountObj.transform.Find("Image").gameObject.SetActive(true);
            loginAccountObj.transform.Find("Image01").gameObject.SetActive(false);
            loginAccountObj.transform.Find("CancelButton").gameObject.SetActive(true);
        }
        weChatButton = loginAccountObj.transform.Find("WeChatButton").GetComponent<Button>();
        remembToggle = loginAccountObj.transform.Find("RemembToggle").GetComponent<Toggle>();

        accountInputField = loginAccountObj.transform.Find("AccountInputField").GetComponent<InputField>();
        passwordInputField = loginAccountObj.transform.Find("PasswordInputField").GetComponent<InputField>();

        backButton = loginWeChatObj.transform.Find("BackButton").GetComponent<Button>();
        InitGlobalToken();
        codeRawImage = loginWeChatObj.transform.Find("CodeRawImage").GetComponent<RawImage>();
        codeRawImage.texture = null;

        contentText = hintObj.transform.Find("ContentText").GetComponent<Text>();
        confirmButton = hintObj.transform.Find("ConfirmButton").GetComponent<Button>();
    }
    /// <summary>
    ///  初始化元Auth
    /// </summary>
    void InitGlobalToken()
    {
        // The token holder is created on each init and kept across scene loads; GetAccountIE asks
        // Token.Instance for the token.
        GameObject globalTokenObject = new GameObject("GlobalTokenObject");
        if(globalTokenObject != null)
        {
            globalTokenObject.AddComponent<Token>();
            DontDestroyOnLoad(globalTokenObject);
        }
    }

    static System.Collections.Generic.Dictionary<string, int> mt;
    /// <summary>
    /// Sets the button to defaultflag first, then to v only when an entry matches both parent
    /// (under the key spelled "perent_name") and name, and returns whether a match was found. With
    /// no permissions loaded, the button keeps defaultflag and the result is false. When go is
    /// given, it must have a Button.
    /// </summary>
    public static bool active_permission(string parent, string name, GameObject go, bool v, bool defaultflag = false)
    {
        if (go != null)
            go.GetComponent<Button>().interactable = defaultflag;
        if (permission != null && permission.Count > 0)
            for (int i = 0; i < permission.Count; i++)
            {
                if (permission[i].Keys.Contains("perent_name") && permission[i]["perent_name"].ToString() == parent && permission[i]["name"].ToString() == name)
                {
                    if (go != null)
                        go.GetComponent<Button>().interactable = v;
                    return true;
                }
            }
        return false;
    }
    /// <summary>
    /// Returns the first hit in array order: the "name" of an entry whose "perent_name" equals
    /// parent, or the "days" value of an entry that has no "perent_name". Returns an empty string
    /// when nothing matches or no permissions are loaded.
    /// </summary>
    public static string get_permission(string parent)
    {

        if (permission != null && permission.Count > 0)
            for (int i = 0; i < permission.Count; i++)
            {

                if (permission[i].Keys.Contains("perent_name"))
                {
                    if (permission[i]["perent_name"].ToString() == parent)

                    {

                        return permission[i]["name"].ToString();
                    }
                }
                else
                {
                    if (permission[i].Keys.Contains("days"))
                    {
                        return permission[i]["days"].ToString();
                    }
                }
            }
        return string.Empty;
    }
    /// <summary>
    /// 动画过渡效果
    /// </summary>
    IEnumerator TweenIE(bool is_Bo)
    {
        // is_Bo true switches from the account panel to the WeChat panel and clears the QR
        // texture; false switches back.
        if (is_Bo)
            codeRawImage.texture = null;

        loginAccountObj.SetActive(true);
        loginWeChatObj.SetActive(true);
        // The panel being shown goes on top with sibling index 1.
        loginAccountObj.transform.SetSiblingIndex(is_Bo ? 0 : 1);
        loginWeChatObj.transform.SetSiblingIndex(!is_Bo ? 0 : 1);

        if (is_Bo)
        {
            loginAccountObj.GetComponent<DOTweenAnimation>().DOPlayForward();
            loginWeChatObj.GetComponent<DOTweenAnimation>().DOPlayForward();
        }
        else
        {
            loginAccountObj.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            loginWeChatObj.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        }
        yield return new WaitForSeconds(0.4f);

        CanvasGroup canvasGroup = is_Bo ? accountCanvasGroup : weChatCanvasGroup;

        // Steps of 0.01 take the outgoing alpha from 1 to 0.1 in about 90 iterations, each waiting
        // at least a frame, while the incoming alpha rises by the same amount. Only after that is
        // the outgoing panel deactivated.
        while (canvasGroup.alpha > 0.1f)
        {
            accountCanvasGroup.alpha += is_Bo ? -0.01f : 0.01f;
            weChatCanvasGroup.alpha += !is_Bo ? -0.01f : 0.01f;
            yield return new WaitForSeconds(0.001f);
        }

        loginAccountObj.SetActive(!is_Bo);
        loginWeChatObj.SetActive(is_Bo);
    }
    /// <summary>
    /// 初始化登陆界面
    /// </summary>
    void Start()
    {
        // Start uses the controls found in init, so doTwo must have fired before this runs.
        cancelButton.onClick.AddListener(() =>
        {
            Application.OpenURL(GetTable.GetGame("url_cancel"));
        });

        weChatButton.onClick.AddListener(() =>
        {

            StartCoroutine(TweenIE(true));
        });

        backButton.onClick.AddListener(() =>
        {
            StartCoroutine(TweenIE(false));
        });

        if (Global.PlayerPrefsEncrypt.HasKey("is_rememb"))
        {
            // The flag is stored inverted: 0 means remember and 1 means don't. Ticking the box
            // stores 0, which reads back as true on the next launch. With no saved key the box
            // starts unticked.
            is_rememb = Global.PlayerPrefsEncrypt.GetInt("is_rememb", 0) == 0 ? true : false;
        }
        remembToggle.isOn = is_rememb;
        remembToggle.onValueChanged.AddListener((var) =>
        {
            Global.PlayerPrefsEncrypt.SetInt("is_rememb", var ? 0 : 1);
            is_rememb = var;
        });

        passwordInputField.onEndEdit.AddListener((var) =>
        {
            // Pressing Return logs in directly; unlike the button, this path neither checks for
            // empty fields nor disables the button.
            if (Input.GetKeyDown(KeyCode.Return) == true)
                StartCoroutine(GetAccountIE(accountInputField.text, passwordInputField.text));
        });

        loginButton.onClick.AddListener(() =>
        {
            if (accountInputField.text == string.Empty || passwordInputField.text == string.Empty)
            {
                contentText.text = "账号/密码不能为空!对不起，请您输入用户名和密码";
                hintObj.SetActive(true);
            }
            else
            {
                // Stays disabled until SendLoginMsg finishes, or is re-enabled at once when no
                // token is obtained.
                loginButton.interactable = false;
                StartCoroutine(GetAccountIE(accountInputField.text, passwordInputField.text));
            }
        });

        confirmButton.onClick.AddListener(() =>
        {
            hintObj.SetActive(false);
        });

        //显示上次保存的
        if (Global.PlayerPrefsEncrypt.HasKey("username") && Global.PlayerPrefsEncrypt.HasKey("password"))
        {
            // Both keys are needed to refill the fields; if only the username exists, the fields
            // keep their current text.
            accountInputField.text = Global.PlayerPrefsEncrypt.GetString("username", string.Empty);
            passwordInputField.text = Global.PlayerPrefsEncrypt.GetString("password", string.Empty);
        }
        else if (!Global.PlayerPrefsEncrypt.HasKey("username"))
        {
            accountInputField.text = string.Empty;
            passwordInputField.text = string.Empty;
        }

        // Version "-1" skips the form and goes straight to the Project scene.
        if (GetTable.GetGame("version") == "-1")
        {
            GameObject.Find("Canvas").transform.Find("Loading").gameObject.GetComponent<Loading>().SetLoadProjectScene();
        }
    }
    void Update()
    {
        // 按下改键，切换输入框
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Tab swaps focus only when one of the two fields has it.
            if (accountInputField.isFocused)
                passwordInputField.Select();
            else if (passwordInputField.isFocused)
                accountInputField.Select();
        }
    }

    /// <summary>
    /// 用户名密码登录，已接入统一鉴权系统
    /// </summary>
    /// <param name="_username">_username.</param>
    /// <param name="_password">_password.</param>
    public IEnumerator GetAccountIE(string _username, string _password)
    {
        //获取GlobalToken
        yield return token = Token.Instance.GetToken();
        loginButton.transform.Find("Text").GetComponent<Text>().text = "正在进入..";
        // The token assigned above was yielded as a plain value, which only waits one frame. An
        // empty token ends the attempt with the failure hint and a re-enabled button.
        if (string.IsNullOrEmpty(token) == false)
        {
            //获取VIP信息
            string vipListUrl = GetTable.GetGame("url_ip") + GetTable.GetGame("viplist");
            WWW vipListWWW = new WWW(vipListUrl);
            yield return vipListWWW;
            Debug.Log(vipListWWW.url);
            // A failed VIP request is only logged, and login still proceeds with the previous
            // VIPData.
            if (vipListWWW.error == null)
            {
                Debug.Log(vipListWWW.text);

                JsonData json = JsonMapper.ToObject(vipListWWW.text);

                if (json.Keys.Contains("code") && json["code"].ToString() == "00000")
                {
                    // Only the first element of data is kept.
                    VIPData = JsonMapper.ToObject<stVipData>(json["data"][0].ToJson());
                }
            }
            else
            {
                Debug.Log(vipListWWW.url + "," + vipListWWW.error);
            }
            //获取认证信息
            StartCoroutine(SendLoginMsg(token, _username, _password));
        }
        else
        {
            loginButton.transform.Find("Text").GetComponent<Text>().text = "登录";
            loginButton.interactable = true;
            contentText.text = "登录失败！请重新尝试登录";
            hintObj.SetActive(true);
        }
    }
    /// <summary>
    /// 发送登录请求
    /// </summary>
    /// <returns>The login message.</returns>
    /// <param name="token">Ase token.</param>
    IEnumerator SendLoginMsg(string token, string _username, string _password)
    {
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("username", _username);
        wwwform.AddField("password", _password);
        wwwform.AddField("client", "Unity");
        
        // The token is appended to this query string, while the form carries the credentials and
        // the fixed client field.
        string url = GetTable.GetGame("url_ip") + "/api/authorize?format=json&interfaceId=100011&timestamp=20160129134502&appId=100000&abilityId=100000&testFlag=0&version=1.0&token=";
        WWW www3 = new WWW(url + token, wwwform);
        yield return www3;
        Debug.Log(www3.text);
        // On a network error json stays an empty object, so the checks below fall through to the
        // error branch.
        JsonData json = new JsonData();
        if (string.IsNullOrEmpty(www3.error))
            json = JsonMapper.ToObject(www3.text);

        if (json.Keys.Contains("code") && json["code"].ToString() == "00000" && json["data"] != null
            && json["data"]["avatar"] != null && json["data"]["avatar"].ToString().Contains("http://"))
        {
            WWW avatarWWW = new WWW(json["data"]["avatar"].ToString());
            yield return avatarWWW;
            avatar = avatarWWW.texture;
        }
        try
        {
            if (string.IsNullOrEmpty(www3.error))
            {
                if (json.Keys.Contains("code") && json["code"].ToString() == "00000" && (bool)json["success"] == true)
                {
                    // When remember is on, the credentials are saved from the input fields, not
                    // from the arguments; otherwise they are erased.
                    if (is_rememb == false)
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
                    //vip权限控制
                    if (jsonData.Keys.Contains("permission"))
                    {
                        permission = jsonData["permission"];
                    }

                    // The display name falls back from nickName to phone to eMail to a fixed guest
                    // label, taking the first non-empty one.
                    if (jsonData["nickName"] != null && jsonData["nickName"].ToString() != string.Empty)
                        nickName = jsonData["nickName"].ToString();
                    else if (jsonData["phone"] != null && jsonData["phone"].ToString() != string.Empty)
                        nickName = jsonData["phone"].ToString();
                    else if (jsonData["eMail"] != null && jsonData["eMail"].ToString() != string.Empty)
                        nickName = jsonData["eMail"].ToString();
                    else
                        nickName = "游客";

                    IsVIP = false;
                    if (jsonData.Keys.Contains("roleCode"))
                    {
                        string rolecode = jsonData["roleCode"].ToString();
                        IsVIP = rolecode.Equals("vip");
                        if (IsVIP)
                        {
                            DateTime dt = System.DateTime.Now;
                            // Expiry is now plus the day count from get_permission("days"), in
                            // ticks; 30 days adds 30 × 864,000,000,000 ticks. A missing value
                            // yields an empty string, which long.Parse rejects, so the attempt
                            // lands in the catch below.
                            mVipOverTime = dt.AddDays(long.Parse(get_permission("days"))).Ticks;
                        }
                    }

                    // userId is kept in its encoded form; GetRealUserId extracts the plain ID from
                    // it.
                    userId = jsonData["userId"].ToString();
                    Debug.Log("userid=" + userId);

                    loginAccountObj.SetActive(false);
                    loginWeChatObj.SetActive(false);
                    hintObj.SetActive(false);
                    GameObject.Find("Canvas").transform.Find("Loading").gameObject.GetComponent<Loading>().SetLoadProjectScene();
                }
                else
                {
                    // Known error codes map to specific messages, and any other code gets the
                    // generic failure text.
                    switch (json["code"].ToString())
                    {
                        case "10001":
                            contentText.text = "对不起，您输入用户名/密码错误！";
                            break;
                        case "10003":
                            contentText.text = "用户名为空/对不起，您输入用户名和密码！";
                            break;
                        case "10004":
                            contentText.text = "密码为空！";
                            break;
                        case "10006":
                            contentText.text = "对不起，您账号被冻结,请联系管理员！";
                            break;
                        case "10010":
                            contentText.text = " 对不起，您输入验证码错误！";
                            break;
                        case "10013":
                            contentText.text = "重复登录5次错误,请等待30分钟...";
                            break;
                        case "99999":
                            contentText.text = "业务繁忙！";
                            break;
                        default:
                            contentText.text = "登录失败！请重新尝试登录";
                            break;
                    }
                    Debug.Log("SendLoginMsg failed...error code=  " + json["code"].ToString());
                    hintObj.SetActive(true);
                }
            }
            else
            {
                Debug.Log("SendLoginMsg failed...url =  " + url + ",error = " + www3.error);
                contentText.text = "访问不到服务器，请检测您当前的网络！";
                hintObj.SetActive(true);
            }
        }
        catch (Exception e)
        {
            Debug.Log("SendLoginMsg catch ....");
            contentText.text = "错误原因：" + e;
            hintObj.SetActive(true);
        }

        // The button is re-enabled three seconds after every outcome, including success.
        yield return new WaitForSeconds(3f);
        loginButton.interactable = true;
        loginButton.transform.Find("Text").GetComponent<Text>().text = "登录";

    }

    /// <summary>
    /// WeChat QR login: fetches a page, then a QR image shown in codeRawImage, then polls for a
    /// scan code and a callback. sum is a shared counter: 50000 ends the polling as a failure and
    /// 50002 as a success.
    /// </summary>
    IEnumerator GetWeixing()
    {
        sum = 0;
        string[] str_s = new string[] { };
        string[] str_id = new string[] { };
        string src = string.Empty;

        WWW www = new WWW("http://portal.example/web/wechat/login2");
        yield return www;
        Debug.Log(www.error);


        WWW www1 = new WWW("https://open.weixin.qq.com/" + src);
        yield return www1;//得到二维码
        if (www1.error != null)
        {
            yield break;
        }
        codeRawImage.texture = www1.texture;
        string wx_code = string.Empty;

        while (sum < 50000)
        {
            // The uuid comes from the last element of str_s, and the loop exits at once when str_s
            // is empty.
            if (str_s.Length == 0)
                break;
            WWW www2 = new WWW("https://long.open.weixin.qq.com/connect/l/qrconnect?uuid=" + str_s[str_s.Length - 1]);//这个是用来得到code的
            yield return www2;
            if (www2.error != null)
            {
                yield break;
            }
            if (www2.text.Contains("405"))
            {
                // Takes the text between the first apostrophe and the first "';" as the code.
                wx_code = www2.text.Substring(www2.text.IndexOf("'") + 1, www2.text.IndexOf("';") - www2.text.IndexOf("'") - 1);
                Debug.Log(wx_code);
                sum = 50000;
            }
            else
            {
                sum++;
            }
        }
        sum = 0;
        sum = 0;
        WWW www3;
        JsonData json;
        do
        {


            www3 = new WWW("http://portal.example/web/wechat/callback/" + str_id[str_id.Length - 1] + "?code=" + wx_code + "&state=" + str_id[str_id.Length - 1]);
            yield return www3;
            if (www3.error != null)
            {
                yield break;
            }
            Debug.Log(www3.text);
            Debug.Log(www3.url);
            try
            {
                json = JsonMapper.ToObject(www3.text);
            }
            catch
            {
                json = new JsonData();
            }
            // A reply that isn't JSON becomes an empty object and counts as a failed attempt.
            if (((IDictionary)json).Contains("success") && bool.Parse(json["success"].ToString()))
            {

                sum = 50002;

            }
            else
            {
                sum++;
                WWW www4 = new WWW("http://portal.example/web/wechat/waitVerify/" + str_id[str_id.Length - 1]);
                yield return www4;
                if (www4.error != null)
                {
                    yield break;
                }
                Debug.Log(www4.text);
                json = JsonMapper.ToObject(www4.text);
                // A code containing "2" opens the login page in a browser, at most once per
                // component through is_OpenUrl. A code containing "1" restarts the whole WeChat
                // flow.
                if (json["code"].ToString().Contains("2"))
                {
                    if (!is_OpenUrl)
                    {
                        Application.OpenURL("http://portal.example/web/wechat/login");
                        is_OpenUrl = true;
                    }
                    int sum1 = 0;
                    while (sum1 < 50000)
                    {
                        if (json["code"].ToString().Contains("1"))
                        {
                            StartCoroutine(GetWeixing());
                            sum1 = 50000;
                            yield return null;
                        }
                        sum1++;
                    }
                }
            }
        }
        while (sum < 50000);
        // sum equals 50000 only when the attempts ran out; success leaves it at 50002.
        if (sum == 50000)
        {
            Debug.Log("登录失败！");
        }
        else
        {
            WWW www4 = new WWW("http://portal.example/web/wechat/waitVerify/" + str_id[str_id.Length - 1]);
            yield return www4;
            if (www4.error != null)
            {
                yield break;
            }
            Debug.Log(www4.text);
            Debug.Log(www4.url);
        }

    }


    //截取ID
    public static string GetRealUserId()
    {
        string id = DecodeBase64(Encoding.UTF8, LoginAccountUI.userId);
        // Drops the first 10 and last 7 characters of the decoded ID, so a 30-character string
        // yields characters 10 to 22.
        string realId = id.Substring(10, id.Length - 7 - 10);
        return realId;
    }

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="encode"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    private static string DecodeBase64(Encoding encode, string result)
    {
        string decode = string.Empty;
        // Invalid Base64 throws here, outside the try; the fallback to the raw input covers only a
        // failing GetString.
        byte[] bytes = Convert.FromBase64String(result);
        try
        {
            decode = encode.GetString(bytes);
        }
        catch
        {
            decode = result;
        }
        return decode;
    }
}
