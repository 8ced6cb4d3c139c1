/*
 * Runs the editor panel for an AR page. Awake caches the child controls by name, and Start wires
 * their listeners. Start then loads the saved "AR" record and rebuilds every saved link, video,
 * text, audio and text-and-texture element through the matching SetAdd method. The shared
 * dictionaries and attributeObjList hold the live elements, and deleteAttributeObjList holds
 * removed ones. SetData writes the page record, passes each live element to its own panel, and
 * deletes the records of removed ones. SetButtonObj must run before the background slider or the
 * overlay toggles are used, since their listeners touch the objects it supplies.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑界面作用：编辑界面创建的时候初始化进入编辑前所有需要的数据，
/// </summary>
public class ARCompileUI : MonoBehaviour
{
    #region 变量
    /// <summary>
    /// Assigned in Awake, so other scripts can reach the panel only after this object has woken.
    /// </summary>
    public static ARCompileUI Instance;
    /// <summary>
    /// Written into the saved record by SetData; nothing in this class assigns it.
    /// </summary>
    public string uuid;
    /// <summary>
    /// 当前页面本身的数据
    /// </summary>
    public UICreateXml.xmlData uiXmlData;
    /// <summary>
    /// Supplied by SetButtonObj and shown or hidden by the photograph toggle.
    /// </summary>
    public GameObject photographObj;
    /// <summary>
    /// Loop counter kept as a field so Start can read it after the loop: it equals the list count
    /// only when no "AR" record was found.
    /// </summary>
    int i = 0;

    //所有需要保存到uiXmlData的属性
    public List<GameObject> attributeObjList = new List<GameObject>();
    /// <summary>
    /// Elements removed through Delete. Their entries stay in the per-kind dictionaries, except
    /// content images, so SetData can still read each one's Type when it deletes the saved record.
    /// </summary>
    public List<GameObject> deleteAttributeObjList = new List<GameObject>();
    /// <summary>
    /// 超链接
    /// </summary>
    public Dictionary<GameObject, LinkAttribute> linkButDic = new Dictionary<GameObject, LinkAttribute>();
    /// <summary>
    /// 视频
    /// </summary>
    public Dictionary<GameObject, VideoAttribute> videoButDic = new Dictionary<GameObject, VideoAttribute>();
    /// <summary>
    /// 文字
    /// </summary>
    public Dictionary<GameObject, TextAttribute> textButDic = new Dictionary<GameObject, TextAttribute>();
    /// <summary>
    /// 音乐
    /// </summary>
    public Dictionary<GameObject, MusicAttribute> musicButDic = new Dictionary<GameObject, MusicAttribute>();
    /// <summary>
    /// 文字和贴图页面
    /// </summary>
    public Dictionary<GameObject, ContentTextAttribute> textContentDic = new Dictionary<GameObject, ContentTextAttribute>();
    /// <summary>
    /// Holds content images moved out of textContentDic by Delete, so SetData can still find their
    /// Type after removal.
    /// </summary>
    public Dictionary<GameObject, ContentTextAttribute> deleteTextContentDic = new Dictionary<GameObject, ContentTextAttribute>();


    //页面相关空间
    private GameObject parentGO;//整个页面parent
    /// <summary>
    /// Background image whose alpha the slider drives and whose sprite fills the path field; set in
    /// SetButtonObj.
    /// </summary>
    private GameObject backObj;//Back作用载体的背景
    private GameObject cameraObj;
    private GameObject returnObj;
    private GameObject restorationObj;
    private GameObject createObj;//点击创建的按钮
    /// <summary>
    /// Shows the slider value as a percentage.
    /// </summary>
    private Text volumeText;//背景透明度需求匹配的数字
    private Button addButtonButton;//点击添加按钮
    private Button addBackPathButton;//选择背景图片按钮
    private Button addTextAndTextureButton;
    private Toggle photographToggle;
    private Toggle cameraToggle;
    private Toggle returnToggle;
    private Toggle restorationToggle;
    private Toggle linkToggle;
    private Toggle videoToggle;
    private Toggle textToggle;
    private Toggle musicToggle;
    private Slider backAlphaSlider;//背景透明度调节滑动块
    /// <summary>
    /// Its change listener is empty, so picking an entry has no effect in this class.
    /// </summary>
    private Dropdown screenDropdown;//选择图片的清晰度下拉菜单
    private InputField backPathInputField;//图片Back路径查看窗口
    #endregion

    #region 继承，Awake，Start，Update

    /// <summary>
    /// Looks up each control by exact child name under this object; renaming a child in the
    /// hierarchy makes its lookup fail.
    /// </summary>
    void Awake()
    {
        parentGO = gameObject;
        // Takes the ARCompileUI on this same object, which is this component, as the shared
        // instance.
        Instance = GetComponent<ARCompileUI>();
        volumeText = parentGO.transform.Find("VolumeText").GetComponent<Text>();
        screenDropdown = parentGO.transform.Find("ScreenDropdown").GetComponent<Dropdown>();
        backPathInputField = parentGO.transform.Find("BackPathInputField").GetComponent<InputField>();
        addButtonButton = parentGO.transform.Find("AddButtonButton").GetComponent<Button>();
        addBackPathButton = parentGO.transform.Find("AddBackPathButton").GetComponent<Button>();
        addTextAndTextureButton = parentGO.transform.Find("AddTextAndTextureButton").GetComponent<Button>();
        backAlphaSlider = parentGO.transform.Find("VolumeSlider").GetComponent<Slider>();
        photographToggle = parentGO.transform.Find("PhotographToggle").GetComponent<Toggle>();
        cameraToggle = parentGO.transform.Find("CameraToggle").GetComponent<Toggle>();
        returnToggle = parentGO.transform.Find("ReturnToggle").GetComponent<Toggle>();
        restorationToggle = parentGO.transform.Find("RestorationToggle").GetComponent<Toggle>();
        linkToggle = parentGO.transform.Find("LinkToggle").GetComponent<Toggle>();
        videoToggle = parentGO.transform.Find("VideoToggle").GetComponent<Toggle>();
        textToggle = parentGO.transform.Find("TextToggle").GetComponent<Toggle>();
        musicToggle = parentGO.transform.Find("MusicToggle").GetComponent<Toggle>();
    }

    void Start()
    {
        // The listener does nothing.
        screenDropdown.onValueChanged.AddListener(delegate (int var)
        {
        });
        // Builds one element of the kind whose toggle is on, checked in the order link, video,
        // text, music. It does nothing once the grid holds 14 children or when no kind toggle is
        // on.
        addButtonButton.onClick.AddListener(delegate ()
        {
            //这里添加按钮的最大值为14
            if (ARUI.Instance.gridObj.transform.childCount < 14)
            {
                if (linkToggle.isOn)
                {
                    SetAddLinkButton(null);
                }
                else if (videoToggle.isOn)
                {
                    SetAddVideoButton(null);
                }
                else if (textToggle.isOn)
                {
                    SetAddTextButton(null);
                }
                else if (musicToggle.isOn)
                {
                    SetAddMusicButton(null);
                }
            }

        });
        // Passes the background image and the path field to the sprite picker, so the chosen
        // picture lands on the background.
        addBackPathButton.onClick.AddListener(delegate ()
        {
            SelectSpritetUI.Instance.SetTexture(null, string.Empty, backObj.GetComponent<Image>(), backPathInputField, true);
        });
        addTextAndTextureButton.onClick.AddListener(delegate ()
        {
            SetAddContentButton(null);
        });
        //背景设置
        backAlphaSlider.value = 1f;
        // Added after the slider is set to 1, so that first assignment does not run this listener.
        // Later changes, including the one GetData makes, keep the colour but replace its alpha;
        // for example 0.456 gives alpha 0.456 and the label "46%".
        backAlphaSlider.onValueChanged.AddListener(delegate (float var)
        {
            if (backObj != null)
            {
                backObj.GetComponent<Image>().color = new Color(backObj.GetComponent<Image>().color.r, backObj.GetComponent<Image>().color.g, backObj.GetComponent<Image>().color.b, var);
                volumeText.text = (var * 100).ToString("#0") + "%";
            }
        });
        // These four toggles show or hide the overlay objects given to SetButtonObj; they mirror
        // isOn rather than the passed value.
        photographToggle.onValueChanged.AddListener(delegate (bool var)
        {
            photographObj.SetActive(photographToggle.isOn);
        });
        cameraToggle.onValueChanged.AddListener(delegate (bool var)
        {
            cameraObj.SetActive(cameraToggle.isOn);
        });
        returnToggle.onValueChanged.AddListener(delegate (bool var)
        {
            returnObj.SetActive(returnToggle.isOn);
        });
        restorationToggle.onValueChanged.AddListener(delegate (bool var)
        {
            restorationObj.SetActive(restorationToggle.isOn);
        });



        // Finds the first record of type "AR", takes it as this page's data and rebuilds its
        // elements. The break keeps i below the count.
        for (i = 0; i < UICreateXml.CreateInstance().typeXmlDataList.Count; i++)
        {
            if (UICreateXml.CreateInstance().typeXmlDataList[i].Type == "AR")
            {
                uiXmlData = UICreateXml.CreateInstance().typeXmlDataList[i].XmlDa;
                GetData();
                break;
            }
        }
        // No "AR" record was found, so the page starts with empty data.
        if (i == UICreateXml.CreateInstance().typeXmlDataList.Count)
        {
            uiXmlData = new UICreateXml.xmlData();
        }

        //绑定文字元素对应的文字替换对象
        foreach (var item in textButDic)
        {
            // Links each text button to the content image whose GameObject name equals its stored
            // ContentName, for example "ContentImage1.txt". If several names match, the last one
            // found wins, and an unmatched name leaves ContentObj unset.
            if (item.Value.ContentName != null && item.Value.ContentName != string.Empty)
            {
                foreach (var content in textContentDic)
                {
                    if (item.Value.ContentName == content.Key.name)
                    {
                        item.Value.ContentObj = content.Key;
                    }
                }
            }
        }
    }

    void Update()
    {
    }


    /// <summary>
    /// Marks an element as removed: it leaves the live list, joins the delete list and clears the
    /// matching attribute panel. The kind is chosen by name prefix, so names must start with one of
    /// the five prefixes.
    /// </summary>
    public void Delete(GameObject go)
    {
        deleteAttributeObjList.Add(go);
        attributeObjList.Remove(go);
        if (go.name.IndexOf("LinkButton") == 0)
        {
            AttributeUI.Instance.SetARButtonLink(null);
        }
        else if (go.name.IndexOf("VideoButton") == 0)
        {
            AttributeUI.Instance.SetARButtonAnimator(null);
        }
        else if (go.name.IndexOf("TextButton") == 0)
        {
            AttributeUI.Instance.SetARButtonText(null);
        }
        else if (go.name.IndexOf("MusicButton") == 0)
        {
            AttributeUI.Instance.SetARButtonAudio(null);
        }
        else if (go.name.IndexOf("ContentImage") == 0)
        {
            // The object must still be in textContentDic here; a second Delete of the same content
            // image would fail on this lookup.
            deleteTextContentDic.Add(go, textContentDic[go]);
            textContentDic.Remove(go);
            // Unlinks every live text button that pointed at the removed content image by clearing
            // both its name and its object reference.
            foreach (var item in attributeObjList)
            {
                if (item.name.IndexOf("TextButton") == 0)
                {
                    if (textButDic[item].ContentObj != null && textButDic[item].ContentObj.name == go.name)
                    {
                        textButDic[item].ContentName = string.Empty;
                        textButDic[item].ContentObj = null;
                    }
                }
            }
            AttributeUI.Instance.SetARContainer(null);
        }
    }
    #region 添加

    /// <summary>
    /// 添加按钮
    /// </summary>
    public GameObject SetAddLinkButton(string _uuid, string name = null)
    {
        // The suffix comes from the dictionary count plus one. Entries are not removed on delete,
        // so with two links made before, even if one was deleted, the new one is "LinkButton3".
        GameObject thisObj = Instantiate(ARUI.Instance.linkButton.gameObject);
        thisObj.transform.localScale = Vector3.one;
        thisObj.name = "LinkButton" + (linkButDic.Count + 1);
        LinkAttribute attribute = new LinkAttribute();
        attribute.ThisObj = thisObj;
        // Type is the element's record key, the name followed by the instance ID, for example
        // "LinkButton3" and ID -5120 give "LinkButton3-5120". GetData replaces it with the saved
        // record name.
        attribute.Type = thisObj.name + thisObj.GetInstanceID();
        // A null uuid means a new element: it gets a new GUID and a default display name from the
        // lookup table plus the same index. A loaded element keeps its saved uuid and the name
        // passed in.
        if (_uuid == null)
        {
            attribute.Uuid = Guid.NewGuid().ToString();
            name = GetTable.GetAttribute("LinkName") + (linkButDic.Count + 1);
        }
        else
        {
            attribute.Uuid = _uuid;
        }
        attribute.BackName = name;
        // Stores the uuid and name on the object itself under the keys "uuid" and "name".
        StartScript.insert_value(thisObj, "uuid", attribute.Uuid);
        StartScript.insert_value(thisObj, "name", name);
        thisObj.transform.SetParent(ARUI.Instance.gridObj.transform);

        // Adds the element to both the dictionary and the live list, so SetData will save it.
        if (linkButDic.ContainsKey(thisObj))
        {
            linkButDic[thisObj] = attribute;
        }
        else
        {
            linkButDic.Add(thisObj, attribute);
            attributeObjList.Add(thisObj);
        }
        thisObj.SetActive(true);
        // Opens the new element in the attribute panel and passes it to the hierarchy view.
        AttributeUI.Instance.SetARButtonLink(thisObj);
        HierarchyUI.Instance.ParentObj_ParentObjEvent(thisObj);
        return thisObj;
    }

    /// <summary>
    /// Passes every live element to the hierarchy view again, in list order.
    /// </summary>
    public void GetLink()
    {
        foreach (var item in attributeObjList)
        {
            HierarchyUI.Instance.ParentObj_ParentObjEvent(item);
        }
    }
    /// <summary>
    /// 添加按钮
    /// </summary>
    public GameObject SetAddVideoButton(string _uuid, string name = null)
    {
        GameObject thisObj = Instantiate(ARUI.Instance.videoButton.gameObject);
        thisObj.transform.localScale = Vector3.one;
        // Follows the same naming and uuid rules as SetAddLinkButton, and starts the volume at
        // full.
        thisObj.name = "VideoButton" + (videoButDic.Count + 1);
        VideoAttribute attribute = new VideoAttribute();
        attribute.ThisObj = thisObj;
        attribute.Type = thisObj.name + thisObj.GetInstanceID();
        if (_uuid == null)
        {
            attribute.Uuid = Guid.NewGuid().ToString();
            name = GetTable.GetAttribute("VideoName") + (videoButDic.Count + 1);
        }
        else
        {
            attribute.Uuid = _uuid;
        }
        attribute.BackName = name;
        StartScript.insert_value(thisObj, "uuid", attribute.Uuid);
        StartScript.insert_value(thisObj, "name", name);
        attribute.Volume = 1f;
        thisObj.transform.SetParent(ARUI.Instance.gridObj.transform);
        if (videoButDic.ContainsKey(thisObj))
        {
            videoButDic[thisObj] = attribute;
        }
        else
        {
            videoButDic.Add(thisObj, attribute);
            attributeObjList.Add(thisObj);
        }
        thisObj.SetActive(true);
        AttributeUI.Instance.SetARButtonAnimator(thisObj);
        HierarchyUI.Instance.ParentObj_ParentObjEvent(thisObj);
        return thisObj;
    }
    /// <summary>
    /// 添加按钮
    /// </summary>
    public GameObject SetAddTextButton(string _uuid, string name = null)
    {
        GameObject thisObj = Instantiate(ARUI.Instance.textButton.gameObject);
        thisObj.transform.localScale = Vector3.one;
        // Follows the same naming and uuid rules as SetAddLinkButton. ContentName stays empty
        // until GetData or Start links a content image.
        thisObj.name = "TextButton" + (textButDic.Count + 1);
        TextAttribute attribute = new TextAttribute();
        attribute.ThisObj = thisObj;
        attribute.Type = thisObj.name + thisObj.GetInstanceID();
        if (_uuid == null)
        {
            attribute.Uuid = Guid.NewGuid().ToString();
            name = GetTable.GetAttribute("TextName") + (textButDic.Count + 1);
        }
        else
        {
            attribute.Uuid = _uuid;
        }
        attribute.BackName = name;
        StartScript.insert_value(thisObj, "uuid", attribute.Uuid);
        StartScript.insert_value(thisObj, "name", name);
        thisObj.transform.SetParent(ARUI.Instance.gridObj.transform);
        thisObj.SetActive(true);
        if (textButDic.ContainsKey(thisObj))
        {
            textButDic[thisObj] = attribute;
        }
        else
        {
            textButDic.Add(thisObj, attribute);
            attributeObjList.Add(thisObj);
        }
        thisObj.SetActive(true);
        AttributeUI.Instance.SetARButtonText(thisObj);
        HierarchyUI.Instance.ParentObj_ParentObjEvent(thisObj);
        return thisObj;
    }

    /// <summary>
    /// Creates a text-and-texture container. It first hides the mask of every EditObj under each
    /// existing container's "MaskImage/Content", which clears their selection marks, then places
    /// the new one on the template's parent at the template's position.
    /// </summary>
    public GameObject SetAddContentButton(string _uuid, string name = null)
    {
        foreach (var item in textContentDic)
        {
            foreach (Transform child in (item.Key.transform.Find("MaskImage/Content").transform))
            {
                if (null != child.gameObject.GetComponent<EditObj>())
                    child.gameObject.GetComponent<EditObj>().mask.SetActive(false);
            }
        }
        GameObject thisObj = Instantiate(ARUI.Instance.contentImage.gameObject);
        // Starts at zero scale; nothing in this method enlarges it.
        thisObj.transform.localScale = Vector3.zero;
        // The ".txt" suffix is part of the GameObject name, and text buttons match on that full
        // name, for example "ContentImage2.txt".
        thisObj.name = "ContentImage" + (textContentDic.Count + 1) + ".txt";
        thisObj.transform.SetParent(ARUI.Instance.contentImage.transform.parent.transform);
        thisObj.transform.localPosition = ARUI.Instance.contentImage.transform.localPosition;
        // The container is selected in the text editor before it is activated.
        TextEditManager.Instance.SelectContainer(thisObj.GetComponent<TextContainer>());
        thisObj.SetActive(true);
        ContentTextAttribute attribute = new ContentTextAttribute();
        attribute.ThisObj = thisObj;
        attribute.Type = thisObj.name + thisObj.GetInstanceID();
        // Overwritten below by the table name or the passed name; only the later value remains.
        attribute.BackName = thisObj.name;
        attribute.Volume = 1f;
        if (_uuid == null)
        {
            attribute.Uuid = Guid.NewGuid().ToString();
            name = GetTable.GetAttribute("ContentName") + (textContentDic.Count + 1);
        }
        else
        {
            attribute.Uuid = _uuid;
        }
        attribute.BackName = name;
        StartScript.insert_value(thisObj, "uuid", attribute.Uuid);
        StartScript.insert_value(thisObj, "name", name);
        if (textContentDic.ContainsKey(thisObj))
        {
            textContentDic[thisObj] = attribute;
        }
        else
        {
            textContentDic.Add(thisObj, attribute);
            attributeObjList.Add(thisObj);
        }
        // Registers the container with the text editor's lists as well, so it is managed there
        // alongside this class's own records.
        TextEditManager.Instance.containerList.Add(thisObj.GetComponent<TextContainer>());
        TextEditManager.Instance.containerGoList.Add(thisObj);
        AttributeUI.Instance.SetARTextAndTexture(thisObj);
        HierarchyUI.Instance.ParentObj_ParentObjEvent(thisObj);
        return thisObj;
    }
    /// <summary>
    /// 添加按钮
    /// </summary>
    public GameObject SetAddMusicButton(string _uuid, string name = null)
    {
        GameObject thisObj = Instantiate(ARUI.Instance.musicButton.gameObject);
        thisObj.transform.localScale = Vector3.one;
        // Follows the same naming and uuid rules as SetAddLinkButton, and starts the volume at
        // full.
        thisObj.name = "MusicButton" + (musicButDic.Count + 1);
        MusicAttribute attribute = new MusicAttribute();
        attribute.ThisObj = thisObj;
        attribute.Type = thisObj.name + thisObj.GetInstanceID();
        attribute.Volume = 1f;
        if (_uuid == null)
        {
            attribute.Uuid = Guid.NewGuid().ToString();
            name = GetTable.GetAttribute("AudioName") + (musicButDic.Count + 1);
        }
        else
        {
            attribute.Uuid = _uuid;
        }
        attribute.BackName = name;
        StartScript.insert_value(thisObj, "uuid", attribute.Uuid);
        StartScript.insert_value(thisObj, "name", name);
        thisObj.transform.SetParent(ARUI.Instance.gridObj.transform);
        if (musicButDic.ContainsKey(thisObj))
        {
            musicButDic[thisObj] = attribute;
        }
        else
        {
            musicButDic.Add(thisObj, attribute);
            attributeObjList.Add(thisObj);
        }
        thisObj.SetActive(true);
        AttributeUI.Instance.SetARButtonAudio(thisObj);
        HierarchyUI.Instance.ParentObj_ParentObjEvent(thisObj);
        return thisObj;
    }
    #endregion

    #endregion
    /// <summary>
    /// 数据设置
    /// </summary>
    public void SetData()
    {
        //设置数据
        if (backPathInputField.transform.Find("Placeholder").GetComponent<Text>().text != "Enter text...")
        {
            // The placeholder holds the chosen picture's full path. The project folder (converted
            // by WindowsToIOS) and then "_textured" are removed, so a placeholder of that folder
            // plus "img/a_textured.png" is stored as "img/a.png". The path is skipped while the
            // placeholder still shows the default "Enter text...".
            uiXmlData.ButtonPath = (backPathInputField.transform.Find("Placeholder").GetComponent<Text>().text).Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
            uiXmlData.ButtonPath = uiXmlData.ButtonPath.Replace("_textured", string.Empty);
        }
        uiXmlData.Name = parentGO.name;
        uiXmlData.Uuid = uuid;
        if (photographToggle.isOn)
        {
            // Each enabled overlay stores its texture path from ARCameraInit; a disabled one
            // stores an empty string.
            uiXmlData.PhotographToggle = ARCameraInit.Instance.photographTexturePath;
        }
        else
        {
            uiXmlData.PhotographToggle = string.Empty;
        }
        if (cameraToggle.isOn)
        {
            uiXmlData.CameraToggle = ARCameraInit.Instance.cameraTexturePath;
        }
        else
        {
            uiXmlData.CameraToggle = string.Empty;
        }
        if (restorationToggle.isOn)
        {
            uiXmlData.RestorationToggle = ARCameraInit.Instance.restorationTexturePath;
        }
        else
        {
            uiXmlData.RestorationToggle = string.Empty;
        }
        uiXmlData.Position = gameObject.transform.localPosition;
        uiXmlData.Scale = gameObject.transform.localScale;
        // Uses the sibling index of the parent rather than of this object.
        uiXmlData.SiblingIndex = gameObject.transform.parent.transform.GetSiblingIndex();
        uiXmlData.Size = gameObject.GetComponent<Image>().rectTransform.sizeDelta;
        uiXmlData.Type = "AR";
        uiXmlData.VolumeValue = backAlphaSlider.value;
        // The page record is written under the parent's name before its elements, which each panel
        // saves by prefix.
        UICreateXml.CreateInstance().UpdateXml(parentGO.name, uiXmlData, false);
        foreach (var item in attributeObjList)
        {
            if (item.name.IndexOf("LinkButton") == 0)
            {
                LinkUI.Instance.SetData(item, linkButDic[item]);
            }
            else if (item.name.IndexOf("VideoButton") == 0)
            {
                AnimatorUI.Instance.SetData(item, videoButDic[item]);
            }
            else if (item.name.IndexOf("TextButton") == 0)
            {
                TextUI.Instance.SetData(item, textButDic[item]);
            }
            else if (item.name.IndexOf("MusicButton") == 0)
            {
                AudioUI.Instance.SetData(item, musicButDic[item]);
            }
            else if (item.name.IndexOf("ContentImage") == 0)
            {
                // Content images are saved only when their panel exists; otherwise they are
                // skipped without error.
                if (TextAndTextureUI.Instance != null)
                    TextAndTextureUI.Instance.SetData(item, textContentDic[item]);
            }
        }
        // Removes the saved record of each deleted element, looked up by its Type key. For kinds
        // other than content images, the entry is still present because Delete leaves their
        // dictionaries unchanged.
        foreach (var item in deleteAttributeObjList)
        {
            if (item.name.IndexOf("LinkButton") == 0)
            {
                UICreateXml.CreateInstance().deleteXml(linkButDic[item].Type);
            }
            else if (item.name.IndexOf("VideoButton") == 0)
            {
                UICreateXml.CreateInstance().deleteXml(videoButDic[item].Type);
            }
            else if (item.name.IndexOf("TextButton") == 0)
            {
                UICreateXml.CreateInstance().deleteXml(textButDic[item].Type);
            }
            else if (item.name.IndexOf("MusicButton") == 0)
            {
                UICreateXml.CreateInstance().deleteXml(musicButDic[item].Type);
            }
            else if (item.name.IndexOf("ContentImage") == 0)
            {
                // A content image absent from deleteTextContentDic prints a message instead of
                // stopping the rest of the save.
                try
                {
                    UICreateXml.CreateInstance().deleteXml(deleteTextContentDic[item].Type);
                }
                catch
                {
                    print("Content文件为空！");
                }
            }
        }
    }
    /// <summary>
    /// 拿到数据
    /// </summary>
    public void GetData()
    {
        // Builds a file URL from the project folder with '/' turned into '\' followed by the
        // identify texture path.
        ARUI.Instance.identifyStr = "file://" + EditProjectUI.btn_path.Replace("/", "\\") + UICreateXml.CreateInstance()._identifyData.IdentifyTexture_path;
        // Restores the background alpha; this runs the slider listener if the value changes and
        // backObj is set.
        backAlphaSlider.value = uiXmlData.VolumeValue;
        // Rebuilds one element for each saved record whose type is "link", "video", "text",
        // "Contenttext" or "audio"; other types, such as "AR", are skipped. Each element keeps its
        // saved uuid, name and sibling order.
        foreach (var item in UICreateXml.CreateInstance().typeXmlDataList)
        {
            if (item.Type == "link")
            {
                GameObject g = SetAddLinkButton(item.XmlDa.Uuid, item.XmlDa.ButtonName);
                g.transform.SetSiblingIndex(item.XmlDa.SiblingIndex);
                linkButDic[g].BackName = item.XmlDa.ButtonName;
                linkButDic[g].BackPath = item.XmlDa.ButtonPath;
                linkButDic[g].Path = item.XmlDa.Path;
                // Takes the saved record name as the key, so a later delete removes that same
                // record.
                linkButDic[g].Type = item.XmlDa.Name;
                // The panel is opened again now that the restored fields are in place, and then it
                // loads the record.
                AttributeUI.Instance.SetARButtonLink(g);
                LinkUI.Instance.GetData(item.XmlDa);
            }
            else if (item.Type == "video")
            {
                GameObject g = SetAddVideoButton(item.XmlDa.Uuid, item.XmlDa.ButtonName);
                g.transform.SetSiblingIndex(item.XmlDa.SiblingIndex);
                videoButDic[g].BackName = item.XmlDa.ButtonName;
                videoButDic[g].BackPath = item.XmlDa.ButtonPath;
                videoButDic[g].Volume = item.XmlDa.VolumeValue;
                videoButDic[g].Path = item.XmlDa.Path;
                videoButDic[g].Type = item.XmlDa.Name;
                AttributeUI.Instance.SetARButtonAnimator(g);
                AnimatorUI.Instance.GetData(item.XmlDa);
            }
            else if (item.Type == "text")
            {
                GameObject g = SetAddTextButton(item.XmlDa.Uuid, item.XmlDa.ButtonName);
                g.transform.SetSiblingIndex(item.XmlDa.SiblingIndex);
                textButDic[g].BackName = item.XmlDa.ButtonName;
                textButDic[g].BackPath = item.XmlDa.ButtonPath;
                textButDic[g].Volume = item.XmlDa.VolumeValue;
                textButDic[g].Type = item.XmlDa.Name;
                // For text records, Path holds the name of the linked content image. Start
                // resolves it to the object once all elements exist.
                if (item.XmlDa.Path != string.Empty && item.XmlDa.Path != null)
                {
                    textButDic[g].ContentName = item.XmlDa.Path;
                }
                AttributeUI.Instance.SetARButtonText(g);
                TextUI.Instance.GetData(item.XmlDa);
            }
            else if (item.Type == "Contenttext")
            {
                GameObject g = SetAddContentButton(item.XmlDa.Uuid, item.XmlDa.ButtonName);
                g.transform.SetSiblingIndex(item.XmlDa.SiblingIndex);
                textContentDic[g].BackName = item.XmlDa.ButtonName;
                textContentDic[g].Volume = item.XmlDa.VolumeValue;
                textContentDic[g].Type = item.XmlDa.Name;
                // The saved value is used as the container's alpha over white.
                textContentDic[g].ThisObj.GetComponent<Image>().color = new Color(1f, 1f, 1f, item.XmlDa.VolumeValue);
                TextAndTextureUI.Instance.GetData(item.XmlDa);
            }
            else if (item.Type == "audio")
            {
                GameObject g = SetAddMusicButton(item.XmlDa.Uuid, item.XmlDa.ButtonName);
                g.transform.SetSiblingIndex(item.XmlDa.SiblingIndex);
                musicButDic[g].BackName = item.XmlDa.ButtonName;
                musicButDic[g].BackPath = item.XmlDa.ButtonPath;
                musicButDic[g].Volume = item.XmlDa.VolumeValue;
                musicButDic[g].Path = item.XmlDa.Path;
                musicButDic[g].Type = item.XmlDa.Name;
                AttributeUI.Instance.SetARButtonAudio(g);
                AudioUI.Instance.GetData(item.XmlDa);
            }

        }
    }

    public void Init()
    {
    }

    /// <summary>
    /// Stores the background and the four overlay objects. The path field shows the background
    /// sprite's name, or the identify texture name when there is no sprite or its name is empty.
    /// Each toggle is then matched to its object's own active state.
    /// </summary>
    public void SetButtonObj(GameObject _backObj, GameObject _photographObj, GameObject _cameraObj, GameObject _returnObj,
        GameObject _restorationObj)
    {
        backObj = _backObj;
        if (null != _backObj.GetComponent<Image>().sprite)
        {
            if (_backObj.GetComponent<Image>().sprite.name != string.Empty)
            {
                backPathInputField.text = _backObj.GetComponent<Image>().sprite.name;
            }
            else
            {
                backPathInputField.text = ARCameraInit.Instance._identifyData.IdentifyTexture_name;
            }
        }
        else
        {
            backPathInputField.text = ARCameraInit.Instance._identifyData.IdentifyTexture_name;
        }
        photographObj = _photographObj;
        cameraObj = _cameraObj;
        returnObj = _returnObj;
        restorationObj = _restorationObj;
        photographToggle.isOn = photographObj.activeSelf;
        cameraToggle.isOn = cameraObj.activeSelf;
        returnToggle.isOn = returnObj.activeSelf;
        restorationToggle.isOn = restorationObj.activeSelf;
    }

    /// <summary>
    /// Only hides the panel; the element lists and dictionaries are kept.
    /// </summary>
    public void Relest()
    {
        parentGO.SetActive(false);
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    public void SetOBJ(GameObject obj)
    {
        parentGO.SetActive(true);
    }
    /// <summary>
    /// 创建界面
    /// </summary>
    public GameObject Create()
    {
        SetOBJ(gameObject);
        return gameObject;
    }

    #region 类相关
    /// <summary>
    /// Holds one link element: its object, uuid, record key (Type), display name (BackName), button
    /// image path and target path.
    /// </summary>
    public class LinkAttribute
    {
        private string path;
        private string uuid;
        private GameObject thisObj;
        private string type;
        private string backPath;
        private string backName;

        public string Path
        {
            get { return path; }
            set { path = value; }
        }



        public string Uuid
        {
            get { return uuid; }
            set { uuid = value; }
        }



        public GameObject ThisObj
        {
            get { return thisObj; }
            set { thisObj = value; }
        }



        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public string BackPath
        {
            get
            {
                return backPath;
            }

            set
            {
                backPath = value;
            }
        }

        public string BackName
        {
            get
            {
                return backName;
            }

            set
            {
                backName = value;
            }
        }
    }

    /// <summary>
    /// Holds one video element: the same fields as a link plus a volume that starts at 1.
    /// </summary>
    public class VideoAttribute
    {
        private string path;
        private string uuid;
        private GameObject thisObj;
        private string type;
        private float volume;
        private string backPath;
        private string backName;

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public string Uuid
        {
            get { return uuid; }
            set { uuid = value; }
        }

        public GameObject ThisObj
        {
            get { return thisObj; }
            set { thisObj = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public float Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        public string BackPath
        {
            get
            {
                return backPath;
            }

            set
            {
                backPath = value;
            }
        }

        public string BackName
        {
            get
            {
                return backName;
            }

            set
            {
                backName = value;
            }
        }
    }

    /// <summary>
    /// Holds one text element. ContentName, the name of a content image, is what gets saved;
    /// ContentObj is the resolved object, and Delete clears both.
    /// </summary>
    public class TextAttribute
    {
        private GameObject thisObj;
        private string uuid;
        private string type;
        private float volume;
        private string backName;
        private string backPath;
        private string contentName;
        private GameObject contentObj;

        public GameObject ThisObj
        {
            get { return thisObj; }
            set { thisObj = value; }
        }

        public string Uuid
        {
            get { return uuid; }
            set { uuid = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public float Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        public string BackName
        {
            get
            {
                return backName;
            }

            set
            {
                backName = value;
            }
        }

        public string BackPath
        {
            get
            {
                return backPath;
            }

            set
            {
                backPath = value;
            }
        }

        public string ContentName
        {
            get
            {
                return contentName;
            }

            set
            {
                contentName = value;
            }
        }

        public GameObject ContentObj
        {
            get
            {
                return contentObj;
            }

            set
            {
                contentObj = value;
            }
        }
    }

    /// <summary>
    /// Holds one text-and-texture container. Its Volume is saved and later used as the container
    /// image's alpha.
    /// </summary>
    public class ContentTextAttribute
    {
        private GameObject thisObj;
        private string uuid;
        private string type;
        private float volume;
        private string backName;

        public GameObject ThisObj
        {
            get { return thisObj; }
            set { thisObj = value; }
        }

        public string Uuid
        {
            get { return uuid; }
            set { uuid = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public float Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        public string BackName
        {
            get
            {
                return backName;
            }

            set
            {
                backName = value;
            }
        }
    }

    /// <summary>
    /// Holds one audio element: its object, uuid, record key, display name, image path, sound path
    /// and a volume that starts at 1.
    /// </summary>
    public class MusicAttribute
    {
        private string path;
        private string uuid;
        private GameObject thisObj;
        private string type;
        private float volume;
        private string backPath;
        private string backName;

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public string Uuid
        {
            get { return uuid; }
            set { uuid = value; }
        }

        public GameObject ThisObj
        {
            get { return thisObj; }
            set { thisObj = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public float Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        public string BackPath
        {
            get
            {
                return backPath;
            }

            set
            {
                backPath = value;
            }
        }

        public string BackName
        {
            get
            {
                return backName;
            }

            set
            {
                backName = value;
            }
        }
    }
    #endregion
}
