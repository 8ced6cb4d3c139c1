/*
 * Edits the URL and button texture of a link button and writes them to XML. SetOBJ selects a
 * button and loads its URL and texture name from ARCompileUI.linkButDic. While that button is
 * selected, the input-field listeners write edits back to the same dictionary entry. SetData turns
 * a LinkAttribute into an xmlData record and updates it through UICreateXml, or deletes the record
 * when the attribute has no object. GetData fills the fields from a loaded record.
 */
using UnityEngine;
using UnityEngine.UI;

public class LinkUI : MonoBehaviour
{
    public static LinkUI Instance;
    public UICreateXml.xmlData uiXmlData;
    public GameObject textureObj;
    private GameObject parentGO;
    private ARCompileUI.LinkAttribute linkAttribute;


    #region 按钮
    private Button addButtonTexturePathButton;//按钮贴图按钮
    #endregion

    #region 按钮文本
    private Button openButton;
    #endregion

    #region 下拉列表
    private Dropdown typeDropdown;
    #endregion

    #region 输入框
    private InputField linkInputField;
    private InputField buttonTextureInputField;

    #endregion

    private void Awake()
    {
        parentGO = gameObject;
        Instance = GetComponent<LinkUI>();
        openButton = parentGO.transform.Find("OpenButton").GetComponent<Button>();
        addButtonTexturePathButton = parentGO.transform.Find("AddButtonTexturePathButton").GetComponent<Button>();
        typeDropdown = parentGO.transform.Find("ActionDropdown").GetComponent<Dropdown>();
        linkInputField = parentGO.transform.Find("LinkInputField").GetComponent<InputField>();
        buttonTextureInputField = parentGO.transform.Find("ButtonTextureInputField").GetComponent<InputField>();
    }

    private void Start()
    {
        addButtonTexturePathButton.onClick.AddListener(delegate () {
            SelectSpritetUI.Instance.SetTexture(null, string.Empty, textureObj.GetComponent<Image>(), buttonTextureInputField, true);
        });

        openButton.onClick.AddListener(delegate () {
            Application.OpenURL(linkInputField.text);
        });

        buttonTextureInputField.onValueChanged.AddListener(delegate (string var) {
            // The placeholder text acts as a marker. "Enter text..." means no texture path has
            // been chosen, so BackName and BackPath are left unchanged.
            if((textureObj != null) && (ARCompileUI.Instance.linkButDic.ContainsKey(textureObj)) && (buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text != "Enter text..."))
            {
                ARCompileUI.Instance.linkButDic[textureObj].BackName = var;
                // BackPath is the full path shown in the placeholder with the
                // StartScript.WindowsToIOS form of EditProjectUI.btn_path removed.
                ARCompileUI.Instance.linkButDic[textureObj].BackPath = buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text.Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
            }
        });

        linkInputField.onValueChanged.AddListener(delegate (string var) {
            if ((textureObj != null) && (ARCompileUI.Instance.linkButDic.ContainsKey(textureObj)))
            {
                ARCompileUI.Instance.linkButDic[textureObj].Path = var;
            }
        });
    }

    private void Update()
    {
        
    }

    public void SetData(GameObject go, ARCompileUI.LinkAttribute key)
    {
        // A missing ThisObj removes the XML record stored under key.Type instead of updating it.
        if (key.ThisObj == null)
        {
            UICreateXml.CreateInstance().deleteXml(key.Type);
            return;
        }
        else
        {
            // A new record is built on each call, so no values from an earlier save carry over.
            uiXmlData = new UICreateXml.xmlData();
            uiXmlData.PhotographToggle = string.Empty;
            uiXmlData.CameraToggle = string.Empty;
            uiXmlData.RestorationToggle = string.Empty;
            // ButtonPath is set only when BackPath is non-empty. Otherwise it keeps xmlData's
            // default.
            if (key.BackPath != string.Empty && key.BackPath != null)
            {
                uiXmlData.ButtonPath = key.BackPath;
            }
            uiXmlData.Uuid = key.Uuid;
            uiXmlData.ChildCount = key.ThisObj.transform.childCount;
            uiXmlData.Name = key.Type;
            uiXmlData.ButtonName = StartScript.GetName(go);
            uiXmlData.Path = key.Path;
            // ThisObj must have a parent. Its Size is read from an Image component on it.
            uiXmlData.Parent = key.ThisObj.transform.parent.name;
            uiXmlData.PlayType = true;
            uiXmlData.Position = key.ThisObj.transform.localPosition;
            uiXmlData.Scale = key.ThisObj.transform.localScale;
            uiXmlData.SiblingIndex = key.ThisObj.transform.GetSiblingIndex();
            uiXmlData.Size = key.ThisObj.GetComponent<Image>().rectTransform.sizeDelta;
            uiXmlData.Type = "link";
            UICreateXml.CreateInstance().UpdateXml(key.Type, uiXmlData, false);
        }
    }

    public void GetData(UICreateXml.xmlData _uiXmlData)
    {
        uiXmlData = _uiXmlData;
        linkInputField.text = uiXmlData.Path;
        buttonTextureInputField.text = uiXmlData.ButtonName;
        textureObj.gameObject.SetActive(true);
        if (uiXmlData.ButtonPath != string.Empty && uiXmlData.ButtonPath != null)
        {
            buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text = uiXmlData.ButtonPath;
            ARUI.Instance.SetImgae(textureObj.GetComponent<Image>(), uiXmlData.ButtonPath);
        }
    }

    public void SetOBJ(GameObject _textureObj)
    {
        // Resets the action dropdown to its first option whenever a new button is selected.
        typeDropdown.value = 0;
        textureObj = _textureObj;
        // The placeholder is reset to the marker before the texture text is assigned. This stops
        // the texture listener from overwriting BackName and BackPath while values load.
        buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text = "Enter text...";
        // _textureObj must already have an entry in linkButDic, because this lookup indexes it
        // directly.
        if (ARCompileUI.Instance.linkButDic[_textureObj].BackName != null)
        {
            buttonTextureInputField.text = ARCompileUI.Instance.linkButDic[_textureObj].BackName;
        }
        else
        {
            buttonTextureInputField.text = string.Empty;
        }

        if (ARCompileUI.Instance.linkButDic[_textureObj].Path != null)
        {
            linkInputField.text = ARCompileUI.Instance.linkButDic[_textureObj].Path;
        }
        else
        {
            linkInputField.text = string.Empty;
        }
    }
}
