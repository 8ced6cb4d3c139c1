/*
 * Drives a sample store panel: it requests one page of up to 15 entries from a server, shows them
 * on a pool of 15 reused cards, caches their icons under the data path's Video folder, and
 * downloads a chosen zip into its own StreamingAssets folder. Awake finds the UI by path, Start
 * builds the card pool and handlers, and the GetInitIE coroutine fills a page; only a load with
 * _isBo true builds and wires the page buttons. A card's download button starts GetDownlond, and
 * the shared card-state dictionary and url/button maps let GetZiping keep other idle buttons
 * disabled while one download runs.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using Global;


public class AssetStoreUI : MonoBehaviour
{
    private GameObject parentGO;

    public static AssetStoreUI Instance;
    /// <summary>
    /// Maps each pooled card to its download state; filled once in Start with the 15 clones, and
    /// SetDownlondType keeps it in step with the button visuals so GetZiping can scan it.
    /// </summary>
    Dictionary<GameObject, DownlondType> assetStorePrefabObjDic;

    GameObject assetStorePrefabObj;
    GameObject addressObj, addressPrefabObj;
    GameObject pageButtonObj, pageGrid;

    GameObject loginTween;

    GameObject downloadProgressImage;
    GameObject downloadCompleteImage;
    /// <summary>
    /// Maps a download url to the button that started it; kept across page loads, with entries
    /// removed only when a download is cancelled or its name is rejected, so the in-progress look
    /// can be restored when the same card shows that url again.
    /// </summary>
    Dictionary<string, GameObject> downTypeDic;
    /// <summary>
    /// Maps each card's download button to the url it shows on the current page; cleared at every
    /// successful page load, and checked at completion so a reused button is not marked done for
    /// another item.
    /// </summary>
    Dictionary<GameObject, string> _downTypeDic;
    /// <summary>
    /// Card states: none is idle and clickable, ziping means its download is running, completed
    /// means the zip already exists under StreamingAssets.
    /// </summary>
    private enum DownlondType
    {
        none = 0,
        ziping,
        completed,
    }

    int totalPage;
    /// <summary>
    /// Holds the number of the page last loaded; page up and down step from it and stay within
    /// 1..totalPage.
    /// </summary>
    int categoryInt;
    string token;
    public List<GameObject> assetStorePrefabObjList;
    public List<GameObject> totalPageObjList = new List<GameObject>();

    Text totalPageText;
    Image addressImage_Scrollbar;
    Button pageUpButton, pageDownButton;
    Button goButton;
    public Button downloadProgress_SizeButton;
    public Button downloadProgress_CloseButton;
    public Button downloadComplete_CloseButton;
    public Button downloadComplete_ConfirmButton;
    public Toggle downloadComplete_IfToggle;
    public Scrollbar downloadComplete_Scrollbar;

    InputField addressUI_GotoInputField;
    /// <summary>
    /// Folder name of the latest download (file name with .zip removed); shown in the address entry
    /// and passed on at confirmation.
    /// </summary>
    string downLoadName;

    #region 获取控件赋值

    /// <summary>
    /// Resolves every control by fixed child path; if a child is renamed or moved, Find returns
    /// null and the following .gameObject or GetComponent call throws here.
    /// </summary>
    void Awake()
    {

        parentGO = gameObject;
        downTypeDic = new Dictionary<string, GameObject>();
        _downTypeDic = new Dictionary<GameObject, string>();

        // The template card; Start clones it, and the page loop fills the clones, not this object.
        assetStorePrefabObj = parentGO.transform.Find("Scroll View/Viewport/Content/Button").gameObject;

        addressObj = parentGO.transform.Find("AddressUI/AddressImage").gameObject;
        addressPrefabObj = parentGO.transform.Find("AddressUI/AddressImage/prefabObj").gameObject;

        pageButtonObj = parentGO.transform.Find("AddressUI/PageGrid/Grid/PageButtonObj").gameObject;
        pageGrid = parentGO.transform.Find("AddressUI/PageGrid/Grid").gameObject;

        totalPageText = parentGO.transform.Find("AddressUI/PageGrid/Text").GetComponent<Text>();

        pageUpButton = parentGO.transform.Find("AddressUI/PageGrid/PageUpButton").GetComponent<Button>();
        pageDownButton = parentGO.transform.Find("AddressUI/PageGrid/PageDownButton").GetComponent<Button>();
        goButton = parentGO.transform.Find("AddressUI/PageGrid/GoToInputField/GoButton").GetComponent<Button>();
        addressImage_Scrollbar = parentGO.transform.Find("AddressUI/AddressImage/prefabObj/Image").GetComponent<Image>();
        addressUI_GotoInputField = parentGO.transform.Find("AddressUI/PageGrid/GoToInputField").GetComponent<InputField>();

        downloadProgressImage = parentGO.transform.Find("DownloadProgressImage").gameObject;
        downloadCompleteImage = parentGO.transform.Find("DownloadCompleteImage").gameObject;
        downloadProgress_SizeButton = parentGO.transform.Find("DownloadProgressImage/SizeButton").GetComponent<Button>();
        downloadProgress_CloseButton = parentGO.transform.Find("DownloadProgressImage/CloseButton").GetComponent<Button>();

        // This scrollbar sits inside the progress panel; GetDownlond sets it to half the download
        // progress.
        downloadComplete_Scrollbar = parentGO.transform.Find("DownloadProgressImage/Scrollbar").GetComponent<Scrollbar>();

        downloadComplete_ConfirmButton = parentGO.transform.Find("DownloadCompleteImage/ConfirmButton").GetComponent<Button>();
        downloadComplete_IfToggle = parentGO.transform.Find("DownloadCompleteImage/IfToggle").GetComponent<Toggle>();
        downloadComplete_CloseButton = parentGO.transform.Find("DownloadCompleteImage/CloseButton").GetComponent<Button>();
        loginTween = parentGO.transform.Find("LoginTween").gameObject;
    }
    #endregion

    #region Start
    void Start()
    {
        assetStorePrefabObjDic = new Dictionary<GameObject, DownlondType>();
        assetStorePrefabObjList = new List<GameObject>();

        // Builds a fixed pool of 15 cards, matching the showCount sent with every page request;
        // each starts idle and stays hidden until a page load activates it.
        for (int i = 0; i < 15; i++)
        {
            GameObject obj = Instantiate(assetStorePrefabObj);
            obj.transform.SetParent(assetStorePrefabObj.transform.parent.transform);
            obj.transform.localScale = Vector3.one;
            assetStorePrefabObjDic.Add(obj, DownlondType.none);
        }

        downloadProgress_CloseButton.onClick.AddListener(() =>
        {
            // Stopping by name only reaches coroutines started by name, which is why
            // OnClickDownlond starts GetDownlond with a string.
            StopCoroutine("GetDownlond");
            // Resets the first running card to idle and drops its url from downTypeDic; breaking
            // right after Remove keeps the enumerator from advancing over a changed dictionary,
            // which would throw.
            foreach (KeyValuePair<GameObject, DownlondType> key in assetStorePrefabObjDic)
            {
                if (key.Value == DownlondType.ziping)
                {
                    GameObject butObj = key.Key.transform.Find("DownlondButton").gameObject;
                    SetDownlondType(butObj, DownlondType.none);
                    foreach (KeyValuePair<string, GameObject> k in downTypeDic)
                    {
                        if (butObj == k.Value)
                        {
                            downTypeDic.Remove(k.Key);
                            break;
                        }
                    }
                    break;
                }
            }
            // Re-enables the download button on every card, whatever its state, then hides the
            // progress panel by reversing its tween.
            foreach (KeyValuePair<GameObject, DownlondType> key in assetStorePrefabObjDic)
            {
                key.Key.transform.Find("DownlondButton").GetComponent<Button>().interactable = true;

            }
            downloadProgressImage.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        });


        downloadComplete_CloseButton.onClick.AddListener(() =>
        {
            // Persists the toggle so GetDownlond later knows whether to show this panel and wait
            // for confirmation.
            if (downloadComplete_IfToggle.isOn)
            {
                PlayerPrefsEncrypt.SetString("IfToggle", "true");
            }
            else
            {
                PlayerPrefsEncrypt.SetString("IfToggle", "false");
            }
            downloadCompleteImage.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            // Refreshes the idle buttons once the panel closes.
            GetZiping();
        });

        pageUpButton.onClick.AddListener(() =>
        {
            // The bounds check keeps paging within 1..totalPage; totalPage is 0 until a load with
            // _isBo true, so paging down does nothing before that.
            if (categoryInt > 1)
            {
                StartCoroutine(GetInitIE(categoryInt - 1));
            }
        });
        pageDownButton.onClick.AddListener(() =>
        {
            if (categoryInt < totalPage)
            {
                StartCoroutine(GetInitIE(categoryInt + 1));
            }
        });
        goButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            int i = 0;
            // A non-numeric entry leaves i at 0, which the range check rejects; with totalPage 10,
            // "3" loads page 3 and "12" is ignored.
            int.TryParse(addressUI_GotoInputField.text, out i);
            if (i > 0 && i <= totalPage)
            {
                StartCoroutine(GetInitIE(i));
            }
        });
        downloadProgress_SizeButton.onClick.AddListener(() =>
        {
            // Moves the progress panel toward the address entry item; see GetSize.
            GetSize(downloadProgressImage.transform, addressPrefabObj.transform.position, true);
        });
    }
    #endregion

    #region 资产商店界面信息

    void Update()
    {

    }

    /// <summary>
    /// Allows one download at a time: if any card is downloading, every idle card's button is
    /// disabled, otherwise idle buttons are enabled again; completed cards are left as they are.
    /// </summary>
    public void GetZiping()
    {
        bool downloading = false;
        foreach (KeyValuePair<GameObject, DownlondType> key in assetStorePrefabObjDic)
        {
            if (key.Value == DownlondType.ziping)
            {
                downloading = true;
                break;
            }
        }
        if (downloading)
        {
            foreach (KeyValuePair<GameObject, DownlondType> key in assetStorePrefabObjDic)
            {
                if (key.Value == DownlondType.none)
                {
                    key.Key.transform.Find("DownlondButton").GetComponent<Button>().interactable = false;
                }
            }
        }
        else
        {
            foreach (KeyValuePair<GameObject, DownlondType> key in assetStorePrefabObjDic)
            {
                if (key.Value == DownlondType.none)
                {
                    key.Key.transform.Find("DownlondButton").GetComponent<Button>().interactable = true;
                }
            }
        }

    }
    /// <summary>
    /// Ignores its argument and marks the first page button as current by disabling it and enabling
    /// the rest.
    /// </summary>
    public void SetPage(string value)
    {
        for (int i = 0; i < totalPageObjList.Count; i++)
        {

            if (i == 0)
            {
                totalPageObjList[i].GetComponent<Button>().interactable = false;
            }
            else
            {
                totalPageObjList[i].GetComponent<Button>().interactable = true;
            }
        }
    }
    #region 初始化页面
    /// <summary>
    /// Loads page value and fills the cards; with _isBo true it also rebuilds the page buttons from
    /// the reported totalPage. Icons are fetched one at a time, each yield resuming after its
    /// request finishes.
    /// </summary>
    public IEnumerator GetInitIE(int value, bool _isBo = false)
    {
        // Icon cache folder, created before any icon is written into it.
        if (!Directory.Exists(Application.dataPath + "/Video"))
        {
            Directory.CreateDirectory(Application.dataPath + "/Video");
        }
        // GetToken returns the token directly; yielding the assigned string only makes the
        // coroutine resume on a later frame.
        yield return token = Token.Instance.GetToken();
        WWWForm form = new WWWForm();
        form.AddField("showCount", 15);
        form.AddField("currentPage", value);
        // EditProjectUI.is_mr selects which of two fixed category ids is requested.
        form.AddField("categoryId", EditProjectUI.is_mr ? "1001" : "1002");
        Debug.Log(GetTable.GetGame("url_root") + GetTable.GetGame("url_goods_sample"));
        // The token is appended to the request url, while the form fields are sent as the POST
        // body.
        WWW www = new WWW(GetTable.GetGame("url_root") + GetTable.GetGame("url_goods_sample") + token, form);
        yield return www;
        // Cards are hidden before the result is checked, so a failed request leaves the page
        // empty.
        foreach (KeyValuePair<GameObject, DownlondType> key in assetStorePrefabObjDic)
        {
            key.Key.SetActive(false);
        }
        if (string.IsNullOrEmpty(www.error))
        {
            JsonData redJson = JsonMapper.ToObject(www.text);
            Debug.Log(www.text);
            Debug.Log("\t\t\t\t\txxx" + redJson["page"]["currentPage"].ToString());
            //第一次进入页面
            if (_isBo)
            {
                #region 页数名字替换
                foreach (GameObject pageObj in totalPageObjList)
                {
                    pageObj.SetActive(false);
                }
                totalPage = int.Parse(redJson["page"]["totalPage"].ToString());
                // The first min(totalPage, 6) page buttons get labels 1..n; above six pages the
                // last button gets totalPage and the ellipsis text moves beside it. For example,
                // totalPage 20 shows 1..6, an ellipsis and 20.
                for (int j = 0; j < (int.Parse(redJson["page"]["totalPage"].ToString()) >= 6 ? 6 : int.Parse(redJson["page"]["totalPage"].ToString())); j++)
                {
                    totalPageObjList[j].transform.Find("Text").GetComponent<Text>().text = (j + 1).ToString();
                    totalPageObjList[j].SetActive(true);
                }
                //totalPage超过6页，添加省略号和总页数
                if (int.Parse(redJson["page"]["totalPage"].ToString()) > 6)
                {
                    pageGrid.transform.Find("Text").gameObject.SetActive(true);
                    pageGrid.transform.Find("Text").SetSiblingIndex(pageGrid.transform.childCount - 2);
                    totalPageObjList[totalPageObjList.Count - 1].transform.Find("Text").GetComponent<Text>().text = redJson["page"]["totalPage"].ToString();
                    totalPageObjList[totalPageObjList.Count - 1].SetActive(true);
                }
                // Wires each page button to load the page its label names; this only happens on
                // this branch.
                OnClickTotalPageObj();
                totalPageObjList[0].GetComponent<Button>().interactable = false;
                totalPageText.text = "共" + (totalPage) + "页";
                #endregion
            }
            else
            {
                // Later loads disable the button whose current label equals the requested page;
                // SetCurrentPage relabels the buttons afterwards.
                foreach (GameObject obj in totalPageObjList)
                {
                    if (obj.transform.Find("Text").GetComponent<Text>().text == value.ToString())
                    {
                        obj.GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        obj.GetComponent<Button>().interactable = true;
                    }
                }
            }
            // Rebuilt from the pool's keys; the response must hold at most 15 entries, or indexing
            // past the pool throws.
            assetStorePrefabObjList = new List<GameObject>(assetStorePrefabObjDic.Keys);
            for (int i = 0; i < redJson["data"].Count; i++)
            {
                ////有几个范本显示几个
                assetStorePrefabObjList[i].SetActive(true);
            }
            // Switched on before the icon loop and off after it, so it stays visible while icons
            // load.
            loginTween.SetActive(true);
            // Cleared so only this page's buttons map to urls.
            _downTypeDic.Clear();

            #region 具体信息
            for (int i = 0; i < redJson["data"].Count; i++)
            {
                // Cache file name: the configured sampleimage prefix is removed and path
                // separators become underscores, so prefix + "a/b.png" is cached as Video/a_b.png.
                string imageName = redJson["data"][i]["image"].ToString().Replace(GetTable.GetGame("sampleimage"), string.Empty).Replace("/", "_").Replace("\\", "_");
                WWW imageWWW;
                // A missing cache file is downloaded and written on success; a failed fetch leaves
                // the card without an icon and caches nothing.
                if (!File.Exists(Application.dataPath + "/Video/" + imageName))
                {
                    imageWWW = new WWW(redJson["data"][i]["image"].ToString());
                    yield return imageWWW;
                    if (imageWWW.error != null)
                    {
                        assetStorePrefabObjList[i].transform.Find("IconImage").GetComponent<RawImage>().texture = null;
                    }
                    if (imageWWW.error == null)
                    {
                        assetStorePrefabObjList[i].transform.Find("IconImage").GetComponent<RawImage>().texture = imageWWW.texture;
                        File.WriteAllBytes(Application.dataPath + "/Video/" + imageName, imageWWW.bytes);
                    }
                }
                else
                {
                    imageWWW = new WWW("file://" + Application.dataPath + "/Video/" + imageName);
                    yield return imageWWW;
                    if (imageWWW.error != null)
                    {
                        assetStorePrefabObjList[i].transform.Find("IconImage").GetComponent<RawImage>().texture = null;
                    }
                    if (imageWWW.error == null)
                    {
                        assetStorePrefabObjList[i].transform.Find("IconImage").GetComponent<RawImage>().texture = imageWWW.texture;
                    }
                }
                categoryInt = value;
                assetStorePrefabObjList[i].SetActive(true);
                assetStorePrefabObjList[i].transform.Find("NameText").GetComponent<Text>().text = redJson["data"][i]["sampleName"].ToString();
                string url = redJson["data"][i]["uriPath"].ToString();
                // A null url entry falls back to a fixed address for the details button.
                string url2 = redJson["data"][i]["url"] != null ? redJson["data"][i]["url"].ToString() : "http://www.sample-store.example";
                string name = redJson["data"][i]["fileName"].ToString();
                // The icon bytes, cached or downloaded, are carried into the download so they can
                // be saved beside the zip.
                byte[] _bytes = imageWWW.bytes;
                GameObject butObj = assetStorePrefabObjList[i].transform.Find("DownlondButton").gameObject;

                // Cards are reused across pages, so the button's url is overwritten rather than
                // added twice.
                if (!_downTypeDic.ContainsKey(butObj))
                {
                    _downTypeDic.Add(butObj, url);
                }
                else
                {
                    _downTypeDic[butObj] = url;
                }
                // The state is picked in order: a zip already on disk wins, then a download this
                // same button started for this same url, otherwise the card is idle. Only the idle
                // case rewires the click.
                if (GetDownlondType(name))
                {
                    SetDownlondType(butObj, DownlondType.completed);
                }
                else if (downTypeDic.ContainsKey(url) && downTypeDic[url] == butObj)
                {
                    SetDownlondType(butObj, DownlondType.ziping);
                }
                else
                {
                    SetDownlondType(butObj, DownlondType.none);
                    OnClickDownlond(butObj, url, name, _bytes);
                }
                AddOpenWebEvent(butObj, url2);
            }
            loginTween.SetActive(false);
            #endregion


            #region 当前是第几页
            // Set again after the loop so a page with no entries still records its number.
            categoryInt = value;
            // Passes true, so in the middle range SetCurrentPage puts the current page in the
            // second slot.
            SetCurrentPage(value, totalPage, true);
            GetZiping();
            #endregion
        }
               else
        {
            Debug.Log(www.error);
        }

    }

    public void AddOpenWebEvent(GameObject obj, string url)
    {
        // The details button is the download button's sibling; listeners are replaced because
        // cards are reused across pages.
        obj.transform.parent.transform.Find("ParticularsButton").GetComponent<Button>().onClick.RemoveAllListeners();
        obj.transform.parent.transform.Find("ParticularsButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            OpenURL(url);
        });
    }
    public void OpenURL(string url)
    {
        Debug.Log(url);
        // Every ".zip" is stripped from the address before it is opened.
        Application.OpenURL(url.Replace(".zip", string.Empty));
    }
    public void OnClickDownlond(GameObject butObj, string url, string name, byte[] _bytes)
    {
        // Replacing the listeners stops a reused button from keeping a handler for a previous
        // page's item.
        butObj.GetComponent<Button>().onClick.RemoveAllListeners();
        butObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            butObj.GetComponent<Button>().interactable = false;
            if (!downTypeDic.ContainsKey(url))
            {
                // Records which button started this url, so page loads and completion can find it.
                downTypeDic.Add(url, butObj);
            }
            SetDownlondType(butObj, DownlondType.ziping);
            stTemplateDownloadInfo info;
            info.url = url;
            info.name = name;
            info.bytes = _bytes;
            // Started by name so the progress panel's close button can stop it with
            // StopCoroutine(string).
            StartCoroutine("GetDownlond", info);
            downLoadName = name.Replace(".zip", string.Empty);
            // Locks every other idle button while this download runs.
            GetZiping();
        });
    }

    /// <summary>
    /// Sets a button's look and text for a state and records that state against its parent card,
    /// the key used in assetStorePrefabObjDic.
    /// </summary>
    private void SetDownlondType(GameObject butObj, DownlondType _type)
    {
        switch (_type)
        {
            case DownlondType.completed:
                butObj.GetComponent<Button>().interactable = false;
                butObj.transform.Find("DownlondImage").GetComponent<Image>().color = Color.gray;
                butObj.transform.Find("DownlondText").GetComponent<Text>().color = Color.gray;
                butObj.transform.Find("DownlondText").GetComponent<Text>().text = "已下载";
                assetStorePrefabObjDic[butObj.transform.parent.gameObject] = DownlondType.completed;
                break;
            case DownlondType.ziping:
                butObj.GetComponent<Button>().interactable = false;
                butObj.transform.Find("DownlondImage").GetComponent<Image>().color = Color.gray;
                butObj.transform.Find("DownlondText").GetComponent<Text>().color = Color.gray;
                butObj.transform.Find("DownlondText").GetComponent<Text>().text = "下载中";
                assetStorePrefabObjDic[butObj.transform.parent.gameObject] = DownlondType.ziping;
                break;
            case DownlondType.none:
                butObj.GetComponent<Button>().interactable = true;
                butObj.transform.Find("DownlondImage").GetComponent<Image>().color = Color.white;
                butObj.transform.Find("DownlondText").GetComponent<Text>().color = Color.white;
                butObj.transform.Find("DownlondText").GetComponent<Text>().text = "下载";
                assetStorePrefabObjDic[butObj.transform.parent.gameObject] = DownlondType.none;
                break;
        }
    }

    /// <summary>
    /// A zip counts as downloaded only when both StreamingAssets/&lt;name without .zip&gt;/ and the
    /// zip inside it exist; "kit.zip" needs StreamingAssets/kit/kit.zip.
    /// </summary>
    private bool GetDownlondType(string name)
    {
        if (!Directory.Exists(Application.streamingAssetsPath + "/" + name.Replace(".zip", string.Empty)))
        {
            return false;
        }
        if (!File.Exists(Application.streamingAssetsPath + "/" + name.Replace(".zip", string.Empty) + "/" + name))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Accepts only a bare file name: not empty, not "." or "..", no directory part, no invalid
    /// characters, and a folder form that is not "." or ".."; "..zip" becomes "." and is refused.
    /// This keeps the folder and files built from it one level under StreamingAssets.
    /// </summary>
    private static bool IsPlainFileName(string name)
    {
        if (string.IsNullOrEmpty(name) || name == "." || name == "..")
        {
            return false;
        }
        if (Path.GetFileName(name) != name || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        {
            return false;
        }
        // Replace removes every ".zip", matching how GetDownlond builds the folder name.
        string folder = name.Replace(".zip", string.Empty);
        return folder != "." && folder != "..";
    }

    /// <summary>
    /// Bundles url, file name and icon bytes into the single argument that StartCoroutine(string,
    /// object) accepts.
    /// </summary>
    private struct stTemplateDownloadInfo
    {
        public string url;
        public string name;
        public byte[] bytes;
    }

    /// <summary>
    /// Downloads one zip with progress, writes it with its icon into
    /// StreamingAssets/&lt;folder&gt;/, logs it in down.txt, then either shows the completion panel
    /// or confirms at once.
    /// </summary>
    IEnumerator GetDownlond(stTemplateDownloadInfo info)
    {
        // Waits one frame before checking the name.
        yield return null;
        string name = info.name;
        // A rejected name resets the tracked button to idle and releases the other buttons without
        // making any request.
        if (!IsPlainFileName(name))
        {
            Debug.Log("invalid file name: " + name);
            GameObject butObj;
            if (downTypeDic.TryGetValue(info.url, out butObj))
            {
                downTypeDic.Remove(info.url);
                SetDownlondType(butObj, DownlondType.none);
            }
            GetZiping();
            yield break;
        }
        WWW www = new WWW(info.url);
        downloadProgressImage.transform.localPosition = Vector3.zero;
        downloadProgressImage.SetActive(true);
        downloadProgressImage.GetComponent<DOTweenAnimation>().DOPlayForward();

        while (!www.isDone)
        {
            // The scrollbar gets half the progress and the fill image all of it: progress 0.6
            // gives size 0.3 and fill 0.6.
            downloadComplete_Scrollbar.size = www.progress * 100f * 0.005f;
            addressImage_Scrollbar.fillAmount = www.progress * 100f * 0.01f;
            yield return null;
        }
        if (string.IsNullOrEmpty(www.error))
        {
            yield return www;
            // Files are written only when the folder is new; if it already exists, nothing is
            // overwritten and the bar jumps to full.
            if (!Directory.Exists(Application.streamingAssetsPath + "/" + name.Replace(".zip", string.Empty)))
            {
                downLoadName = name.Replace(".zip", string.Empty);
                Directory.CreateDirectory(Application.streamingAssetsPath + "/" + name.Replace(".zip", string.Empty));
                // The icon bytes are saved under the same name with .zip turned into .jpg, so
                // kit.jpg sits next to kit.zip.
                File.WriteAllBytes(Application.streamingAssetsPath + "/" + name.Replace(".zip", string.Empty) + "/" + name.Replace(".zip", ".jpg"), info.bytes);
                File.WriteAllBytes(Application.streamingAssetsPath + "/" + name.Replace(".zip", string.Empty) + "/" + name, www.bytes);
                // WriteAllBytes is synchronous, so this wait normally ends at once; it only nudges
                // the bar while the file is missing.
                while (!File.Exists(Application.streamingAssetsPath + "/" + name.Replace(".zip", string.Empty) + "/" + name))
                {
                    downloadComplete_Scrollbar.size += .001f;
                    yield return new WaitForSeconds(.01f);
                }
            }
            downloadComplete_Scrollbar.size = 1f;
            yield return new WaitForSeconds(1f);
            downloadProgressImage.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            yield return new WaitForSeconds(1);
            // Hides the template card and the address panel before showing the completion panel.
            assetStorePrefabObj.SetActive(false);
            addressObj.SetActive(false);
            downloadCompleteImage.SetActive(true);
            //向txt文件中写入换行
            if (File.Exists(Application.streamingAssetsPath + "/down.txt"))
            {
                // Appends "name is_mr", such as "kit.zip True", as one line; a missing file is
                // first created empty in UTF-8.
                wirteFile(Application.streamingAssetsPath + "/down.txt", name + " " + EditProjectUI.is_mr);
            }
            else
            {
                File.WriteAllText(Application.streamingAssetsPath + "/down.txt", string.Empty, System.Text.Encoding.UTF8);
                wirteFile(Application.streamingAssetsPath + "/down.txt", name + " " + EditProjectUI.is_mr);
            }
            // Marks the card done only if the button that started this url still shows it on the
            // current page; otherwise the card now holds another item and is left alone.
            if (downTypeDic.ContainsKey(info.url) && _downTypeDic.ContainsKey(downTypeDic[info.url]) && _downTypeDic[downTypeDic[info.url]] == info.url)
            {
                SetDownlondType(downTypeDic[info.url], DownlondType.completed);
            }

            #region 是否勾选上，勾选上显示确认界面
            // When the saved toggle is "true", the completion panel plays in and waits for
            // Confirm; otherwise confirmation runs at once.
            if (PlayerPrefsEncrypt.HasKey("IfToggle") && PlayerPrefsEncrypt.GetString("IfToggle", string.Empty) == "true")
            {
                downloadCompleteImage.GetComponent<DOTweenAnimation>().DOPlayForward();
                downloadComplete_ConfirmButton.onClick.RemoveAllListeners();
                downloadComplete_ConfirmButton.onClick.AddListener(() =>
                {
                    OnDownLoadConfirm();
                });
            }
            else
            {
                OnDownLoadConfirm();
            }
            #endregion
        }
                else
        {
            // On a failed request the error is only logged; the panel and card state stay as they
            // were.
            Debug.Log(www.error);
        }
    }
    #endregion

    #region 修改分页UI
    /// <summary>
    /// Relabels the page buttons around the current page and shows the left ellipsis (Text1) and
    /// right ellipsis (Text) as needed. With six or fewer pages no branch matches, so both ellipses
    /// stay hidden and the labels are untouched.
    /// </summary>
    public void SetCurrentPage(int _currentPage, int _maxCurrentPage, bool _isBo)
    {
        pageGrid.transform.Find("Text").gameObject.SetActive(false);
        pageGrid.transform.Find("Text1").gameObject.SetActive(false);
        addressUI_GotoInputField.text = _currentPage.ToString();

        // Middle range, 5 <= page <= max-4: with _isBo true and seven buttons, page 8 of 20 labels
        // buttons 1..5 as 7..11, and Text shows while button 1's label is below max-4.
        if ((_currentPage >= 5) && (_currentPage <= (_maxCurrentPage - 4)))
        {
            if (!_isBo)
            {
                for (int j = 1; j < totalPageObjList.Count - 1; j++)
                {
                    if (_currentPage + j - 1 <= _maxCurrentPage)
                    {
                        totalPageObjList[j].transform.Find("Text").GetComponent<Text>().text = (_currentPage + j - 1).ToString();

                    }
                }
            }
            else
            {
                for (int j = 1; j < totalPageObjList.Count - 1; j++)
                {
                    if (_currentPage + j - 2 <= _maxCurrentPage)
                    {
                        totalPageObjList[j].transform.Find("Text").GetComponent<Text>().text = (_currentPage + j - 2).ToString();

                    }
                }
            }
            pageGrid.transform.Find("Text1").gameObject.SetActive(true);
            pageGrid.transform.Find("Text1").SetSiblingIndex(2);
            if (int.Parse(totalPageObjList[1].transform.Find("Text").GetComponent<Text>().text) < (_maxCurrentPage - 4))
            {
                pageGrid.transform.Find("Text").gameObject.SetActive(true);
            }
            else
            {
                pageGrid.transform.Find("Text").gameObject.SetActive(false);
            }
            pageGrid.transform.Find("Text").SetSiblingIndex(pageGrid.transform.childCount - 2);
        }
        else if ((_currentPage < 5) && (_maxCurrentPage > 6))
        {
            // Near the start, page below 5 with more than six pages: all but the last button get
            // 1..Count-1 and only the right ellipsis shows.
            if (_currentPage >= 1)
            {
                for (int j = 0; j < totalPageObjList.Count - 1; j++)
                {
                    totalPageObjList[j].transform.Find("Text").GetComponent<Text>().text = (j + 1).ToString();
                }
            }
            pageGrid.transform.Find("Text").gameObject.SetActive(true);
            pageGrid.transform.Find("Text1").gameObject.SetActive(false);
            pageGrid.transform.Find("Text").SetSiblingIndex(pageGrid.transform.childCount - 2);
        }
        else if ((_currentPage > (_maxCurrentPage - 5)) && (_maxCurrentPage > 6))
        {
            // Near the end: button Count-1-j gets max-j, so with seven buttons and max 20, buttons
            // 1..5 read 15..19; only the left ellipsis shows.
            if (_currentPage <= _maxCurrentPage)
            {
                for (int j = totalPageObjList.Count - 2; j >= 1; j--)
                {
                    totalPageObjList[totalPageObjList.Count - 1 - j].transform.Find("Text").GetComponent<Text>().text = (_maxCurrentPage - j).ToString();
                }
            }
            pageGrid.transform.Find("Text1").gameObject.SetActive(true);
            pageGrid.transform.Find("Text").gameObject.SetActive(false);
            pageGrid.transform.Find("Text1").SetSiblingIndex(2);
        }
        addressUI_GotoInputField.text = _currentPage.ToString();

    }
    #endregion

    /// <summary>
    /// Each handler reads its button's label at click time, so relabeling by SetCurrentPage changes
    /// the page it loads without rewiring.
    /// </summary>
    void OnClickTotalPageObj()
    {
        foreach (GameObject obj in totalPageObjList)
        {
            Button but = obj.GetComponent<Button>();
            Text valueText = obj.transform.Find("Text").GetComponent<Text>();
            but.onClick.RemoveAllListeners();
            but.onClick.AddListener(() =>
            {
                int value = int.Parse(valueText.text);
                foreach (GameObject _obj in totalPageObjList)
                {
                    _obj.GetComponent<Button>().interactable = true;
                }
                Debug.Log(value);
                StartCoroutine(GetInitIE(value));
                but.interactable = false;
            });
        }
    }
    /// <summary>
    /// Saves the toggle as the close button does, then hands the downloaded folder name to
    /// EditProjectUI.Instance.OnClickVacancy and closes the panel.
    /// </summary>
    void OnDownLoadConfirm()
    {
        if (downloadComplete_IfToggle.isOn)
        {
            PlayerPrefsEncrypt.SetString("IfToggle", "true");
        }
        else
        {
            PlayerPrefsEncrypt.SetString("IfToggle", "false");
        }
        EditProjectUI.Instance.OnClickVacancy(downLoadName, false);
        downloadCompleteImage.GetComponent<DOTweenAnimation>().DOPlayBackwards();
    }
    #region 获取Address的值
    /// <summary>
    /// Moves a panel to vect and reverses its DOTween animation; with _isbo, which is the value
    /// passed from Start, it also shows the address entry labelled with the last download's folder
    /// name.
    /// </summary>
    void GetSize(Transform tran, Vector3 vect, bool _isbo)
    {
        if (_isbo)
        {
            // A 0.8 s move after a 0.2 s delay.
            tran.DOMove(vect, 0.8f).SetDelay(0.2f);
            tran.DOPlayForward();
            addressObj.SetActive(true);
            addressPrefabObj.transform.Find("NameText").GetComponent<Text>().text = downLoadName;
            StartScript.TextSize(addressPrefabObj.transform.Find("NameText").GetComponent<Text>(), 394);
            addressPrefabObj.SetActive(true);
            tran.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        }
        else
        {
            tran.DOMove(vect, 1f).PlayForward();
            tran.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        }
    }
    #endregion

    #region 写入文件
    /// <summary>
    /// Appends one line; FileInfo.AppendText creates the file when it is missing and writes UTF-8.
    /// </summary>
    void wirteFile(string path, string info)
    {
        StreamWriter sw;
        FileInfo t = new FileInfo(path);
        sw = t.AppendText();
        sw.WriteLine(info);
        sw.Close();
        sw.Dispose();
    }
    #endregion


    #endregion
}
