/*
 * Edits a 3D text object's TextMesh through a singleton panel. Awake finds the child controls by
 * path, along with the template object that Create clones. Start connects the content, size and
 * color controls so they write into the object chosen by SetOBJ, and Update copies the style
 * dropdown onto it every frame. Create clones the template, tags the clone with attributes through
 * StartScript.insert_value, parents it, and passes it to SetOBJ, which opens the panel on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Text3DUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so when several instances exist this refers to whichever woke last.
    /// </summary>
    public static Text3DUI Instance;
    private GameObject parentGO;
    private InputField contentInputField;
    private InputField sizeInputField;
    private Dropdown fontStyleDropdown;
    private Button colorButton;//颜色选择
    private Button colseButton; //关闭按钮
    private Image colorAImage;
    private GameObject createObj;           //克隆体
    /// <summary>
    /// Null until SetOBJ or Create runs; the content, size and style handlers check it, so edits
    /// made before then change nothing.
    /// </summary>
    private GameObject textObj;//要修改属性的物体

    /// <summary>
    /// Shared by every instance and post-incremented in Create, so the first clone gets suffix 1
    /// and the next gets 2.
    /// </summary>
    private static int sum = 1;
    private int sizeint;

    private void Awake()
    {
        parentGO = gameObject;
        Instance = GetComponent<Text3DUI>();
        colseButton = parentGO.transform.Find("ColseButton").GetComponent<Button>();
        contentInputField = parentGO.transform.Find("ContentInputField").GetComponent<InputField>();
        fontStyleDropdown = parentGO.transform.Find("FontStyleDropdown").GetComponent<Dropdown>();
        sizeInputField = parentGO.transform.Find("SizeInputField").GetComponent<InputField>();
        colorButton = parentGO.transform.Find("ColorButton").GetComponent<Button>();
        createObj = GameObject.Find("ParentObjcopy/3dtext.txt").gameObject;
        colorAImage = parentGO.transform.Find("ColorButton/Image").GetComponent<Image>();
        Relest();
    }
    // Use this for initialization
    void Start()
    {
        //关闭按钮
        colseButton.onClick.AddListener(() =>
        {
            parentGO.SetActive(false);
        });
        //内容输入
        contentInputField.onValueChanged.AddListener((var) =>
        {
            if (textObj != null)
            {
                textObj.GetComponent<TextMesh>().text = contentInputField.text;
            }
        });
        sizeInputField.onValueChanged.AddListener((var) =>
        {
            if (textObj != null)
            {
                // Setting the text here fires onValueChanged again, so the handler re-enters with
                // "1" and applies font size 1.
                if (sizeInputField.text == string.Empty)
                {
                    sizeInputField.text = "1";
                }
                // Non-numeric text leaves the font size as it was.
                if (int.TryParse(sizeInputField.text, out sizeint))
                {
                    textObj.GetComponent<TextMesh>().fontSize = sizeint;
                }
            }
        });
        colorButton.onClick.AddListener(() =>
        {
            test_global._a("cyderel.ColorWindow_op", "active", null);
            ColorWindow.Instance.SetColor(colorButton.GetComponent<Image>(), colorAImage, textObj, "text", null);
        });

    }

    // Update is called once per frame
    void Update()
    {
        //字符样式  
        if (textObj != null)
        {
            // GetHashCode of an int is the int itself, so dropdown index 0 maps to Normal, 1 to
            // Bold, 2 to Italic and 3 to BoldAndItalic. Because this runs every frame, it
            // overrides any other change to the target's style.
            textObj.GetComponent<TextMesh>().fontStyle = (FontStyle)(fontStyleDropdown.value.GetHashCode());
        }
    }

    public void Relest()
    {

    }
    //设置要更改的属性
    public void SetOBJ(GameObject _text)
    {
        parentGO.SetActive(true);
        // textObj is assigned before the fields are filled, so the change handlers those
        // assignments fire write to the new target rather than the previous one.
        textObj = _text;
        contentInputField.text = textObj.GetComponent<TextMesh>().text;
        // Enum-to-index mapping, the inverse of the one in Update.
        fontStyleDropdown.value = textObj.GetComponent<TextMesh>().fontStyle.GetHashCode();
        sizeInputField.text = textObj.GetComponent<TextMesh>().fontSize.ToString();
        colorButton.GetComponent<Image>().color = textObj.GetComponent<TextMesh>().color;
    }
    //在目录创建一个3dText预制体
    public GameObject Create()
    {
        GameObject go = Instantiate(createObj);
        go.name = GetTable.GetAttribute("3dtext") + (sum++);
        StartScript.insert_value(go, "model", "3dtext.txt");
        StartScript.insert_value(go, "needsave", "true");
        StartScript.insert_value(go, "name", go.name);
        StartScript.insert_value(go, "uuid", System.Guid.NewGuid().ToString());
        StartScript.insert_value(go, "synchro", "false");
        go.SetActive(true);
        go.GetComponent<MeshRenderer>().enabled = true;
        go.GetComponent<BoxCollider>().enabled = true;
        // Position and scale are set after parenting, so they are relative to the new parent.
        ParentObj.Instance.SetParent(null, go);
        go.transform.localPosition = Vector3.one;
        go.transform.localScale = Vector3.one;
        SetOBJ(go);
        // Registers the clone's uuid, read back through StartScript.GetUUID, together with its
        // generated name.
        NeedJson.Instance.SetPathList(StartScript.GetUUID(go), go.name);
        return go;
    }
}
