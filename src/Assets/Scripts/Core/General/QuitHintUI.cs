/*
 * Runs a quit prompt panel that is hidden by scaling it to zero rather than deactivating it, and
 * shown again by Init. Awake finds its three child buttons by name and builds the authorize URL
 * from two game table entries. Confirm and cancel both start a request that posts the user id to
 * that URL plus a token. Close only hides the panel again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class QuitHintUI : MonoBehaviour
{
    private GameObject parentGO;
    public bool isBo = false;
    public static QuitHintUI Instance;

    private Button confirmButton;
    private Button cancelButton;
    private Button closeButton;
    public string url;

    void Awake()
    {
        parentGO = gameObject;
        Instance = parentGO.GetComponent<QuitHintUI>();
        confirmButton = parentGO.transform.Find("ConfirmButton").GetComponent<Button>();
        cancelButton = parentGO.transform.Find("CancelButton").GetComponent<Button>();
        closeButton = parentGO.transform.Find("CloseButton").GetComponent<Button>();
        parentGO.transform.localScale = Vector3.zero;
        url = GetTable.GetGame("url_root")+ GetTable.GetGame("url_authorize");//请求路径
        isBo = false;
    }
    void Start()
    {
        confirmButton.onClick.AddListener(() =>
        {
            StartCoroutine(GetAuthorize(false));
            test_global._a("cyderel.scene_to_xml_op", "active");
            SceneUI.isbool = false;
            Application.Quit();
        });

        cancelButton.onClick.AddListener(() =>
        {
            //退出
            SceneUI.isbool = true;
            StartCoroutine(GetAuthorize(true));
        });

        closeButton.onClick.AddListener(() =>
        {
           SceneUI.isbool = false;
           isBo = false;
           parentGO.transform.localScale = Vector3.zero;
        });
    }

    void Update()
    {
    }

    /// <summary>
    /// The parameter shadows the field of the same name, so only the caller's argument decides
    /// whether to quit. The cancel button passes true, which quits only after the response arrives
    /// and a 0.2 second wait.
    /// </summary>
    IEnumerator GetAuthorize(bool isBo)
    {

        string tokenStr;
        yield return (tokenStr = Token.Instance.GetToken());//等待拿token
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("userId", LoginAccountUI.userId);
        WWW www = new WWW(url + tokenStr, wwwform);//请求网络数据
        yield return www;
        Debug.Log(www.text);
        yield return new WaitForSeconds(0.2f);
        if (isBo)
        {
            Application.Quit();
        }
        yield return null;
    }

    public void Init()
    {
        // Moving the panel to the last sibling index makes it draw above the other children of its
        // parent.
        parentGO.transform.SetSiblingIndex(parentGO.transform.parent.transform.childCount);
        isBo = true;
        parentGO.transform.localScale = Vector3.one;
    }
}
