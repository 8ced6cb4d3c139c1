/*
 * Lets the user pick textures for the AR camera's fixed buttons. The dropdown index chooses which
 * of four ARCameraInit texture paths an edit writes to. SetButtonObj binds the target button and
 * fills the path field from its sprite or from ARCompileUI's saved toggle paths. The add button
 * opens the texture chooser on that button's Image, so SetButtonObj must be called before the add
 * button is clicked. SetOBJ and Create show the panel with a chosen dropdown index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ButtonEditorUI : MonoBehaviour
{
    public static ButtonEditorUI Instance;
    // 本UI物体
    GameObject parentGO;
    /// <summary>
    /// Button whose Image receives the picked texture; set in SetButtonObj.
    /// </summary>
    GameObject backObj;
    // 添加按钮
    Button addTextureButton;
    // 类型下拉列表;
    Dropdown typeDropdown;
    static Dictionary<string, int> ri;
    // 按钮图标路径的文本框
    InputField texturePathInputField;
    private void Awake()
    {
        parentGO = gameObject;
        Instance = GetComponent<ButtonEditorUI>();
        typeDropdown = parentGO.transform.Find("TypeDropdown").GetComponent<Dropdown>();
        texturePathInputField = parentGO.transform.Find("TexturePathInputField").GetComponent<InputField>();
        addTextureButton = parentGO.transform.Find("AddTextureButton").GetComponent<Button>();
    }

    private void Start()
    {
        // 打开按钮纹理文件夹
        addTextureButton.onClick.AddListener(() => { SelectSpritetUI.Instance.SetTexture(null, string.Empty, backObj.GetComponent<Image>(), texturePathInputField, true); });
        // 按钮图片路径文本框，文本改变事件
        texturePathInputField.onValueChanged.AddListener(var =>
        {
            // Runs only when the placeholder holds something other than the "Enter text..." reset
            // marker. In that case it is read as the full path, and the path is stored without the
            // converted btn_path prefix.
            if (texturePathInputField.transform.Find("Placeholder").GetComponent<Text>().text != "Enter text...")
            {
                // Index 0 is the return button, 1 restoration, 2 photograph and 3 camera. Any
                // other index changes nothing. Each case also registers its path with NeedJson
                // under a fixed key.
                switch (typeDropdown.value)
                {
                    case 0:
                        //IOS中返回按钮不要路径截取也其实没有影响
                        ARCameraInit.Instance.returnTexturePath = texturePathInputField.transform.Find("Placeholder").GetComponent<Text>().text.Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
                        NeedJson.Instance.SetPathList("ReturnButton", ARCameraInit.Instance.returnTexturePath);
                        break;
                    case 1:
                        // 重地点按钮路径
                        ARCameraInit.Instance.restorationTexturePath = texturePathInputField.transform.Find("Placeholder").GetComponent<Text>().text.Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
                        NeedJson.Instance.SetPathList("RestorationButton", ARCameraInit.Instance.restorationTexturePath);
                        break;
                    case 2:
                        ARCameraInit.Instance.photographTexturePath = texturePathInputField.transform.Find("Placeholder").GetComponent<Text>().text.Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
                        NeedJson.Instance.SetPathList("PhotographButton", ARCameraInit.Instance.photographTexturePath);
                        break;
                    case 3:
                        ARCameraInit.Instance.cameraTexturePath = texturePathInputField.transform.Find("Placeholder").GetComponent<Text>().text.Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
                        NeedJson.Instance.SetPathList("CameraButton", ARCameraInit.Instance.cameraTexturePath);
                        break;
                }
            }
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetButtonObj(GameObject _backObj)
    {

        backObj = _backObj;
        // A button without a sprite gets an empty path field.
        if (_backObj.GetComponent<Image>().sprite != null)
        {
            // The marker is reset first, so the text set below does not overwrite a stored path.
            texturePathInputField.transform.Find("Placeholder").GetComponent<Text>().text = "Enter text...";
            // A named sprite supplies the text. Otherwise the object's name picks a saved toggle
            // path, and any other name leaves the field unchanged.
            if (_backObj.GetComponent<Image>().sprite.name != string.Empty)
            {
                texturePathInputField.text = _backObj.GetComponent<Image>().sprite.name;
            }
            else
            {
                switch (_backObj.name)
                {
                    case "RestorationButton":
                        texturePathInputField.text = ARCompileUI.Instance.uiXmlData.RestorationToggle;
                        break;
                    case "PhotographButton":
                        texturePathInputField.text = ARCompileUI.Instance.uiXmlData.PhotographToggle;
                        break;
                    case "CameraButton":
                        texturePathInputField.text = ARCompileUI.Instance.uiXmlData.CameraToggle;
                        break;
                }
            }

        }
        else
        {
            texturePathInputField.text = string.Empty;
        }
    }

    public void Init()
    {
    }

    public void Relest()
    {

    }


    /// <summary>
    /// Shows the panel and selects the dropdown index that later edits write to.
    /// </summary>
    public void SetOBJ(GameObject obj,int _typeInt)
    {
        parentGO.SetActive(true);
        typeDropdown.value = _typeInt;
    }

    public GameObject Create()
    {
        // Opens on index 1, the restoration button, and returns this panel's own object.
        SetOBJ(gameObject, 1);
        return gameObject;
    }
}
