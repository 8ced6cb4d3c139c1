/*
 * Drives a panel that edits one content image and its text. Awake finds the child controls by
 * fixed names, and Start wires their listeners. SetOBJ must run before the opacity slider or
 * GetData do anything, since both use contentObj. Inserting an image reads a path from the path
 * field's placeholder, makes it relative, registers it with NeedJson and hands off to
 * TextEditManager.AddImage. SetData and GetData move state between the XML records,
 * TextEditManager's save and load, and NeedJson's path list, all keyed by the content object's
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

public class TextAndTextureUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several instances exist the last one to wake wins.
    /// </summary>
    public static TextAndTextureUI Instance;
    private ColorWindow colorWindow;
    private GameObject parentGO;
    /// <summary>
    /// Target whose Image alpha the slider drives; it stays null until SetOBJ is called.
    /// </summary>
    private GameObject contentObj;//当前操作的content对象

    private GameObject backObj;
    private GameObject photographObj;
    private GameObject cameraObj;
    private GameObject returnObj;
    private GameObject restorationObj;
    private GameObject createObj;//克隆体

    private Text volumeText;
    public Image ima;
    public string url;
    private Button addBackPathButton;
    private Button insertionButton;
    private Button insertionTextButton;//插入文本
    private Button colorButton;//编辑文字的颜色
    private Button boldButton;
    private Button deleteButton;
    private Button italicButton;
    private Button underlineButton;
    private Slider volumeSlider;
    private Dropdown fontDropdown;//文字的字体选择
    private Dropdown fontSizeDropdown;//文字的字号大小
    private InputField backPathInputField;
    public InputField contentInputField;
    private UICreateXml.xmlData uiXmlData;

    private void Awake()
    {

        parentGO = gameObject;
        // GetComponent of its own type returns the first TextAndTextureUI on this object, normally
        // this one.
        Instance = GetComponent<TextAndTextureUI>();
        // Transform.Find matches exact child names, so a renamed or missing child returns null and
        // the GetComponent call throws NullReferenceException.
        volumeText = parentGO.transform.Find("VolumeText").GetComponent<Text>();
        addBackPathButton = parentGO.transform.Find("AddBackPathButton").GetComponent<Button>();
        insertionButton = parentGO.transform.Find("InsertionButton").GetComponent<Button>();
        insertionTextButton = parentGO.transform.Find("InsertionTextButton").GetComponent<Button>();
        colorButton = parentGO.transform.Find("ColorButton").GetComponent<Button>();
        boldButton = parentGO.transform.Find("BoldButton").GetComponent<Button>();
        italicButton = parentGO.transform.Find("ItalicButton").GetComponent<Button>();
        underlineButton = parentGO.transform.Find("UnderlineButton").GetComponent<Button>();
        deleteButton = parentGO.transform.Find("DeleteButton").GetComponent<Button>();
        fontDropdown = parentGO.transform.Find("FontDropdown").GetComponent<Dropdown>();
        fontSizeDropdown = parentGO.transform.Find("FontSizeDropdown").GetComponent<Dropdown>();
        volumeSlider = parentGO.transform.Find("VolumeSlider").GetComponent<Slider>();
        backPathInputField = parentGO.transform.Find("BackPathInputField").GetComponent<InputField>();
        contentInputField = parentGO.transform.Find("ContentInputField").GetComponent<InputField>();
        ima = parentGO.transform.Find("Image").GetComponent<Image>();
        ima.enabled = false;

        // ColorWindow is optional and colorWindow stays null without it, but an object named
        // Canvas must exist or this line throws.
        if (null != GameObject.Find("Canvas").transform.Find("ColorWindow"))
        {
            colorWindow = GameObject.Find("Canvas").transform.Find("ColorWindow").GetComponent<ColorWindow>();
        }

    }
    // Use this for initialization
    void Start()
    {
        //选择字体
        fontDropdown.onValueChanged.AddListener((var) =>
        {

        });
        //输入文本的内容
        contentInputField.onValueChanged.AddListener((var) =>
        {
            // Copies each edit into the field's child Text component.
            contentInputField.transform.Find("Text").GetComponent<Text>().text = var;
        });
        //改变字体大小
        fontSizeDropdown.onValueChanged.AddListener((var) =>
        {
            // The option label is parsed as the size, e.g. the label "24" sets fontSize 24; a
            // non-numeric label throws FormatException.
            contentInputField.transform.Find("Text").GetComponent<Text>().fontSize = int.Parse(fontSizeDropdown.options[var].text);
        }
        );
        // 设置内容的背景路径
        addBackPathButton.onClick.AddListener(() =>
        {
            SelectSpritetUI.Instance.SetTexture(null, string.Empty, ima, backPathInputField, true);
        });
        //改变透明度
        volumeSlider.onValueChanged.AddListener((var) =>
        {
            // Slider moves are ignored until SetOBJ has chosen a target.
            if (contentObj != null)
            {
                // Keeps the current RGB and replaces only the alpha.
                contentObj.GetComponent<Image>().color = new Color(
               contentObj.GetComponent<Image>().color.r,
               contentObj.GetComponent<Image>().color.g,
               contentObj.GetComponent<Image>().color.b,
               volumeSlider.value);
                // For example, 0.456 becomes 45.6, which the "#0" format rounds to "46%".
                volumeText.text = (volumeSlider.value * 100).ToString("#0") + "%";
                // Writes the new alpha into every textContentDic entry whose ThisObj is the
                // current target.
                foreach (KeyValuePair<GameObject, ARCompileUI.ContentTextAttribute> kv in ARCompileUI.Instance.textContentDic)
                {
                    if (kv.Value.ThisObj == contentObj)
                    {
                        kv.Value.Volume = contentObj.GetComponent<Image>().color.a;
                    }
                }
            }
        });
        //插入图片
        insertionButton.onClick.AddListener(() =>
        {

            // The chosen path is read from the placeholder rather than the typed text, and the
            // default placeholder means nothing was chosen.
            if (backPathInputField.transform.Find("Placeholder").GetComponent<Text>().text != "Enter text...")
            {
                // Removes the project path (after StartScript.WindowsToIOS conversion) so the
                // stored url is relative, and registers it with the same string as both arguments.
                url = backPathInputField.transform.Find("Placeholder").GetComponent<Text>().text.Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
                NeedJson.Instance.SetPathList(url, url);
            }
            else
            {
                // Resets url so a path from an earlier insert is not kept.
                url = null;
            }

            TextEditManager.Instance.AddImage();

        });
        insertionTextButton.onClick.AddListener(() =>
        {
            TextEditManager.Instance.AddText();
        });

    }

    public void SetInsertionText()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    #region 数据保存
    //设置数据
    public void SetData(GameObject go, ARCompileUI.ContentTextAttribute key)
    {
        // A null ThisObj takes the delete branch: it removes the XML record named by key.Type and
        // the data file named after go.
        if (key.ThisObj == null)
        {
            UICreateXml.CreateInstance().deleteXml(key.Type);
            File.Delete(EditProjectUI.btn_path + "/Data/" + go.name);
            return;
        }
        // A fresh record is built on each save, with the three toggle fields left empty.
        uiXmlData = new UICreateXml.xmlData();
        uiXmlData.PhotographToggle = string.Empty;
        uiXmlData.CameraToggle = string.Empty;
        uiXmlData.RestorationToggle = string.Empty;
        uiXmlData.ButtonName = StartScript.GetName(go);
        uiXmlData.Path = key.ThisObj.name;
        uiXmlData.Name = key.Type;
        uiXmlData.Uuid = key.Uuid;
        uiXmlData.Position = key.ThisObj.transform.localPosition;
        uiXmlData.Scale = key.ThisObj.transform.localScale;
        uiXmlData.SiblingIndex = key.ThisObj.transform.GetSiblingIndex();
        uiXmlData.Size = key.ThisObj.GetComponent<Image>().rectTransform.sizeDelta;
        uiXmlData.Type = "Contenttext";
        uiXmlData.VolumeValue = key.Volume;
        // The record is stored under this panel's object name.
        UICreateXml.CreateInstance().UpdateXml(parentGO.name, uiXmlData, false);
        // The text content is saved under the target's name and registered at "/Data/" plus that
        // name, matching the path that GetData loads.
        TextEditManager.Instance.Save(key.ThisObj.name);
        NeedJson.Instance.SetPathList(key.ThisObj.name, "/Data/" + key.ThisObj.name);
    }

    //一开始加载数据
    public void GetData(UICreateXml.xmlData _uiXmlData)
    {
        uiXmlData = _uiXmlData;
        // Needs contentObj from SetOBJ first; it resets the colour to white with the stored alpha.
        contentObj.GetComponent<Image>().color = new Color(1, 1, 1, uiXmlData.VolumeValue);
        NeedJson.Instance.SetPathList(uiXmlData.Path, "/Data/" + uiXmlData.Path);
        TextEditManager.Instance.Load(uiXmlData.Path);
    }
    #endregion

    #region 数据初始化
    public void Init()
    {

    }
    #endregion

    //设置按钮的各个属性
    public void SetButtonObj(GameObject _backObj, GameObject _photographObj, GameObject _cameraObj, GameObject _returnObj, GameObject _restorationObj)
    {

        backObj = _backObj;
        // Shows the back object's sprite name, or an empty field when it has no sprite.
        if (_backObj.GetComponent<Image>().sprite != null)
        {
            backPathInputField.text = _backObj.GetComponent<Image>().sprite.name;
        }
        else
        {
            backPathInputField.text = string.Empty;
        }
        photographObj = _photographObj;
        cameraObj = _cameraObj;
        returnObj = _returnObj;
        restorationObj = _restorationObj;
    }


    public void Relest()
    {
    }
    //设置要更改的属性
    public void SetOBJ(GameObject _textureObj)
    {
        contentObj = _textureObj;
        // Setting Slider.value raises onValueChanged when the value changes, which also refreshes
        // volumeText and textContentDic.
        volumeSlider.value = contentObj.GetComponent<Image>().color.a;
    }
}
