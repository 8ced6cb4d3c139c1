/*
 * Collects a contact number and feedback text from the feedback panel and posts them to a server.
 * baocun checks the number, stores the pair in the static fk list and starts GetWWWIE. GetWWWIE
 * reads a cached token response from account.txt, or fetches one from tokenUrl and caches it. If
 * the cached token has expired, judged by the file's last write time plus expireIn, the coroutine
 * deletes the file and starts again; otherwise it posts the form to url plus the token and shows
 * success or error text in the hint panel. Start wires the close and hint buttons, and Update
 * moves focus between the two inputs on Tab.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using LitJson;

public class yijian : MonoBehaviour {
    public GameObject yj;//意见界面
    public GameObject yj_lianxi;//联系输入框
    public GameObject yj_neirong;//反馈内容输入框
    /// <summary>
    /// Both addresses are built in field initializers, so EditProjectUI.url_root and the GetTable
    /// lookups are read when the component is constructed, before Awake runs.
    /// </summary>
    private string url = EditProjectUI.url_root + GetTable.GetGame("yijianUrl");
    private string tokenUrl = EditProjectUI.url_root + GetTable.GetGame("yijianTokenUrl");
    private Button closeButton;
    private Image hintImage;
    private Button butButton;
    private InputField lianxi_InputField;

    /// <summary>
    /// Static, so every instance shares it; the shown code only adds entries, one per call to
    /// baocun that passes the phone check, and the S key in Update logs them all.
    /// </summary>
    public static List<fankui> fk = new List<fankui>();
    public class fankui
    {
        public string tel;
        public string neirong;
        public fankui(string t, string n)
        {
            this.tel = t;
            this.neirong = n;
        }
    }
    private void Awake()
    {
        closeButton = transform.Find("yijian/CloseButton").GetComponent<Button>();
        hintImage = transform.Find("HintImage").GetComponent<Image>();
        lianxi_InputField = transform.Find("yijian/lianxi_InputField").GetComponent<InputField>();
        // The confirm button is found under HintImage, so hintImage must be assigned on the line
        // above first.
        butButton = hintImage.transform.Find("Button").GetComponent<Button>();
    }
    // Use this for initialization
    void Start () {
        // With no logged-in nickname, the sign-in panel is opened by passing a class name and a
        // method name to test_global._a.
        if (LoginAccountUI.nickName == null)
        {
            test_global._a("cyderel.SignIn_op", "active", null);
        }
        closeButton.onClick.AddListener(() =>
        {
            quxiao();
        });
        // If the success text is showing, the whole feedback object is hidden; otherwise only the
        // hint is hidden, so the user can correct the input and try again.
        butButton.onClick.AddListener(() =>
        {
            if (hintImage.transform.Find("TriumphText").gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                hintImage.gameObject.SetActive(false);
            }
        });
    }

    public void show()//显示
    {
        yj_lianxi.GetComponent<InputField>().text = string.Empty;
        yj_neirong.GetComponent<InputField>().text = string.Empty;
        yj.SetActive(true);
    }

    public void baocun()//确认发送
    {
        // The phone check reads lianxi_InputField; on failure the hint shows ErrorText and nothing
        // is stored or sent.
        if (!RegexUtil.IsMobilePhone(lianxi_InputField.text)) {
            hintImage.gameObject.SetActive(true);
            hintImage.transform.Find("TriumphText").gameObject.SetActive(false);
            hintImage.transform.Find("ErrorText").gameObject.SetActive(true);
        } else {
            // The record is added before the request starts, so it stays in fk even when the post
            // later fails.
            fk.Add(new fankui(yj_lianxi.GetComponent<InputField>().text, yj_neirong.GetComponent<InputField>().text));
            StartCoroutine(GetWWWIE());
        }
    }

    public void quxiao()//取消
    {
        test_global._a("cyderel.yijian_op", "inactive", null);
    }
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.A))
        {
            cyderel.yijian_op.create();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            for (int i = 0; i < fk.Count; i++)
            {
                Debug.Log("电话：" + fk[i].tel);
                Debug.Log("内容：" + fk[i].neirong);
            }
        }
        // Tab switches focus between the two fields; if neither field has focus, nothing happens.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (yj_lianxi.GetComponent<InputField>().isFocused)
            {
                yj_neirong.GetComponent<InputField>().Select();
            }
            else if (yj_neirong.GetComponent<InputField>().isFocused)
            {
                yj_lianxi.GetComponent<InputField>().Select();
            }
        }
    }

    private IEnumerator GetWWWIE()
    {
        string name = string.Empty;
        DateTime time = System.DateTime.Now;
        // A cached response is reused without a network call; only when the file is missing is a
        // new token requested.
        if (File.Exists(EditProjectUI.filePath + "account.txt"))
        {
            name = File.ReadAllText(EditProjectUI.filePath + "account.txt");
        }
        else
        {
            WWW www2 = new WWW(tokenUrl);
            yield return www2;
            Debug.Log(www2.text);
            // A reply is accepted only when there is no error and the body contains "response";
            // only then is it written to account.txt, so the cache holds only replies that passed
            // this check.
            if (www2.error == null && www2.text.IndexOf("response") >= 0)
            {
                name = www2.text;
                File.WriteAllText(EditProjectUI.filePath + "account.txt", www2.text, System.Text.Encoding.UTF8);
            }
            else
            {
                Debug.Log("访问网页失败！请重试");
                yield break;
            }
        }
        // The JSON must contain response.content.expireIn and response.content.token; a missing
        // key makes the indexing throw and ends the coroutine.
        JsonData jd = JsonMapper.ToObject(name);
        JsonData jsd = jd["response"];
        JsonData jsda = jsd["content"];
        JsonData jsonda = jsd["message"];
        // expireIn is a number of seconds. Example: file written at 10:00:00 with expireIn 7200 is
        // valid until 12:00:00; a send at 11:59 posts at once, while one at 12:01 refreshes the
        // token first.
        float expireIn = float.Parse(jsda["expireIn"].ToString());
        // The file's last write time stands for when the token was issued; right after a fresh
        // fetch it is about now, so a new token passes unless expireIn is negative.
        var datime = File.GetLastWriteTime(EditProjectUI.filePath + "account.txt").AddSeconds(expireIn);
        if (System.DateTime.Compare(datime, time) >= 0)
        {
            WWWForm frm = new WWWForm();
            frm.AddField("contacts", yj_lianxi.GetComponent<InputField>().text);
            frm.AddField("content", yj_neirong.GetComponent<InputField>().text);
            frm.AddField("type", "1");
            frm.AddField("userId", LoginAccountUI.userId);
            // The token is appended straight onto the feedback address.
            WWW www = new WWW(url + jsda["token"], frm);
            yield return www;
            jd = JsonMapper.ToObject(www.text);
            jsd = jd["response"];
            jsda = jsd["message"];
            // Success is read from response.message.success; bool.Parse accepts only "true" or
            // "false", ignoring case, and throws on anything else.
            if (bool.Parse(jsda["success"].ToString()))
            {
                // quxiao asks yijian_op to go inactive, and the panel is also hidden here before
                // the success text is shown.
                quxiao();
                yj.gameObject.SetActive(false);
                hintImage.gameObject.SetActive(true);
                hintImage.transform.Find("TriumphText").gameObject.SetActive(true);
                hintImage.transform.Find("ErrorText").gameObject.SetActive(false);
            }
            else
            {
                yj.gameObject.SetActive(true);
                hintImage.gameObject.SetActive(true);
                hintImage.transform.Find("TriumphText").gameObject.SetActive(false);
                hintImage.transform.Find("ErrorText").gameObject.SetActive(true);
                Debug.Log(jsda["message"].ToString());
            }
        }
        else
        {
            // Deleting the cache forces the restarted coroutine into the fetch branch; the restart
            // runs as a separate coroutine, and this one ends.
            File.Delete(EditProjectUI.filePath + "account.txt");
            Debug.Log("重新写入");
            StartCoroutine(GetWWWIE());
        }
    }
}
