/*
 * Binds one text button of the AR page editor to this panel and keeps that button's data in step
 * with the fields. SetOBJ sets textureObj and fills the fields from that object's entry in
 * ARCompileUI.Instance.textButDic, and the texture-field listener writes typed names and chosen
 * paths back into the same entry. Picking a button texture or a content item is handed to
 * SelectSpritetUI together with this panel's fields. SetData turns a TextAttribute into a
 * UICreateXml.xmlData record and saves it, and GetData fills the panel back from such a record.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>AR 页面文字按钮的属性：按钮图片与它打开的图文内容</summary>
public class TextUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it stays null until this panel has woken; if several panels exist, the last
    /// one to wake is kept.
    /// </summary>
    public static TextUI Instance;
    /// <summary>
    /// The last record built by SetData or handed in through GetData.
    /// </summary>
    public UICreateXml.xmlData uiXmlData;
    /// <summary>
    /// The scene button being edited, which is also the key into textButDic; SetOBJ sets it, and
    /// the button listeners below rely on it being set.
    /// </summary>
    public GameObject textureObj;
    private GameObject parentGO;

    private Button addButtonTexturePathButton;//按钮贴图按钮
    private Button addContentButton;//选择图文内容
    private Dropdown typeDropdown;
    private InputField buttonTextureInputField;
    private InputField contentInputField;

    private void Awake()
    {
        parentGO = gameObject;
        Instance = GetComponent<TextUI>();
        // Each child is found by its exact name under this object. Transform.Find returns null for
        // a missing name, so a renamed child makes these lines throw.
        addButtonTexturePathButton = parentGO.transform.Find("AddButtonTexturePathButton").GetComponent<Button>();
        addContentButton = parentGO.transform.Find("AddContentButton").GetComponent<Button>();
        typeDropdown = parentGO.transform.Find("ActionDropdown").GetComponent<Dropdown>();
        buttonTextureInputField = parentGO.transform.Find("ButtonTextureInputField").GetComponent<InputField>();
        contentInputField = parentGO.transform.Find("ContentInputField").GetComponent<InputField>();
    }

    private void Start()
    {
        addButtonTexturePathButton.onClick.AddListener(delegate () {
            SelectSpritetUI.Instance.SetTexture(null, string.Empty, textureObj.GetComponent<Image>(), buttonTextureInputField, true);
        });

        addContentButton.onClick.AddListener(delegate () {
            SelectSpritetUI.Instance.SetTextAndTexture(contentInputField, textureObj);
        });

        // The placeholder text doubles as the chosen texture path, and "Enter text..." marks that
        // no path is chosen. SetOBJ sets that marker before it fills the text, so its own
        // assignment is not written back.
        buttonTextureInputField.onValueChanged.AddListener(delegate (string var) {
            if ((textureObj != null) && (ARCompileUI.Instance.textButDic.ContainsKey(textureObj)) && (buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text != "Enter text..."))
            {
                ARCompileUI.Instance.textButDic[textureObj].BackName = var;
                // BackPath keeps the placeholder path with the text from
                // StartScript.WindowsToIOS(EditProjectUI.btn_path) removed. Replace removes every
                // occurrence of that text, not only a leading one.
                ARCompileUI.Instance.textButDic[textureObj].BackPath = buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text.Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
            }
        });
    }

    public void SetData(GameObject go, ARCompileUI.TextAttribute key)
    {
        // With no scene object, the record keyed by key.Type is deleted instead of written.
        if (key.ThisObj == null)
        {
            UICreateXml.CreateInstance().deleteXml(key.Type);
            return;
        }
        uiXmlData = new UICreateXml.xmlData();
        uiXmlData.PhotographToggle = string.Empty;
        uiXmlData.CameraToggle = string.Empty;
        uiXmlData.RestorationToggle = string.Empty;
        // ButtonPath is set only when a background path exists; otherwise it keeps whatever value
        // a new xmlData starts with.
        if (key.BackPath != string.Empty && key.BackPath != null)
        {
            uiXmlData.ButtonPath = key.BackPath;
        }
        uiXmlData.Uuid = key.Uuid;
        uiXmlData.ChildCount = key.ThisObj.transform.childCount;
        // Name holds key.Type, the same key that UpdateXml and deleteXml receive to find the
        // record.
        uiXmlData.Name = key.Type;
        uiXmlData.ButtonName = StartScript.GetName(go);
        uiXmlData.Path = key.ContentName;
        uiXmlData.Parent = key.ThisObj.transform.parent.name;
        uiXmlData.PlayType = true;
        uiXmlData.Position = key.ThisObj.transform.localPosition;
        uiXmlData.Scale = key.ThisObj.transform.localScale;
        uiXmlData.SiblingIndex = key.ThisObj.transform.GetSiblingIndex();
        uiXmlData.Size = key.ThisObj.GetComponent<Image>().rectTransform.sizeDelta;
        uiXmlData.Type = "text";
        uiXmlData.VolumeValue = key.Volume;
        UICreateXml.CreateInstance().UpdateXml(key.Type, uiXmlData, false);
    }

    public void GetData(UICreateXml.xmlData _uiXmlData)
    {
        uiXmlData = _uiXmlData;
        buttonTextureInputField.text = uiXmlData.ButtonName;
        // textureObj must already be set; the object is shown before its saved image is applied.
        textureObj.gameObject.SetActive(true);
        if (uiXmlData.ButtonPath != string.Empty && uiXmlData.ButtonPath != null)
        {
            // The placeholder keeps the full path, which the texture-field listener later shortens
            // and stores.
            buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text = uiXmlData.ButtonPath;
            ARUI.Instance.SetImgae(textureObj.GetComponent<Image>(), uiXmlData.ButtonPath);
        }
        if (uiXmlData.Path != string.Empty && uiXmlData.Path != null)
        {
            // The saved content path is shown through StartScript.SetModifyTheName rather than as
            // it is stored.
            contentInputField.text = StartScript.SetModifyTheName(uiXmlData.Path);
        }
    }

    public void SetOBJ(GameObject _textureObj)
    {
        // Selects the action dropdown's entry at index 2 each time a button is bound.
        typeDropdown.value = 2;
        textureObj = _textureObj;
        // Resetting the placeholder before the text assignments below keeps onValueChanged from
        // writing them back into textButDic.
        buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text = "Enter text...";
        // _textureObj must already be a key in textButDic.
        if (ARCompileUI.Instance.textButDic[_textureObj].BackName != null)
        {
            buttonTextureInputField.text = ARCompileUI.Instance.textButDic[_textureObj].BackName;
        }
        else
        {
            buttonTextureInputField.text = string.Empty;
        }

        // A null or empty ContentName clears the field, so the previous button's content is not
        // left showing.
        if (!string.IsNullOrEmpty(ARCompileUI.Instance.textButDic[_textureObj].ContentName))
        {
            contentInputField.text = StartScript.SetModifyTheName(ARCompileUI.Instance.textButDic[_textureObj].ContentName);
        }
        else
        {
            contentInputField.text = string.Empty;
        }
    }
}
