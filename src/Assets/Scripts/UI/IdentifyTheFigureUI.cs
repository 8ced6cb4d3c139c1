/*
 * Lets the user pick the image for an AR recognition target and copies its path and name into
 * ARCameraInit. Awake caches the child controls by name and the shared identify data. identifyObj
 * must be set, by SetOBJ or the Inspector, before the add button or input field fires, since both
 * read it. Each frame, non-empty field text is turned into a "Texture\" path and copied to
 * ARCameraInit.
 */
using UnityEngine;
using UnityEngine.UI;

public class IdentifyTheFigureUI : MonoBehaviour
{
    public static IdentifyTheFigureUI Instance;
    public GameObject identifyObj;
    public UICreateXml.IdentifyData _identifyData;
    private GameObject parentGO;
    private InputField pathInputField;
    private Button addButton;
    private RawImage identifyRawImage;

    private void Awake()
    {
        Instance = GetComponent<IdentifyTheFigureUI>();
        parentGO = gameObject;

        // transform.Find only searches direct children by exact name; a missing child yields null
        // and GetComponent then throws.
        pathInputField = parentGO.transform.Find("PathInputField").GetComponent<InputField>();
        addButton = parentGO.transform.Find("AddButton").GetComponent<Button>();
        identifyRawImage = parentGO.transform.Find("IdentifyRawImage").GetComponent<RawImage>();

        _identifyData = UICreateXml.CreateInstance()._identifyData;
    }

    private void Start()
    {
        addButton.onClick.AddListener(delegate {
            SelectSpritetUI.Instance.SetTexture(identifyObj, identifyObj.name, null, pathInputField, true);
        });

        pathInputField.onValueChanged.AddListener(delegate (string var) {
            identifyRawImage.texture = identifyObj.GetComponent<MeshRenderer>().materials[0].mainTexture;
            // SetInitValue writes the full path into the placeholder, so anything other than the
            // default placeholder text is treated as a real path.
            if (pathInputField.transform.Find("Placeholder").GetComponent<Text>().text != "Enter text...")
            {
                // Strips the project base path, with its slashes turned into backslashes, to leave
                // a relative path.
                ARCameraInit.Instance.pathStr = pathInputField.transform.Find("Placeholder").GetComponent<Text>().text.Replace(EditProjectUI.btn_path.Replace("/", "\\"), string.Empty);
            }
            ARCameraInit.Instance.nameStr = identifyRawImage.texture.name.Replace("_textured", string.Empty);
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (pathInputField.text != string.Empty)
        {
            // For example, "a.png" becomes pathStr "Texture\a.png" with nameStr "a.png". While the
            // text is non-empty, this overwrites whatever the change listener set.
            if (pathInputField.text.IndexOf("Texture\\") >= 0)
            {
                ARCameraInit.Instance.pathStr = pathInputField.text;
                ARCameraInit.Instance.nameStr = ARCameraInit.Instance.pathStr.Replace("Texture\\", string.Empty);
            }
            else
            {
                ARCameraInit.Instance.pathStr = "Texture\\" + pathInputField.text;
                ARCameraInit.Instance.nameStr = ARCameraInit.Instance.pathStr.Replace("Texture\\", string.Empty);
            }
        }
    }

    public void SetInitValue(GameObject obj)
    {
        identifyRawImage.texture = obj.GetComponent<MeshRenderer>().materials[0].mainTexture;
        if (identifyRawImage.texture != null)
        {
            // A texture named empty or just "_textured" falls back to the stored identify data.
            if (identifyRawImage.texture.name.Replace("_textured", string.Empty) == string.Empty)
            {
                pathInputField.text = _identifyData.IdentifyTexture_name;
                pathInputField.transform.Find("Placeholder").GetComponent<Text>().text = EditProjectUI.btn_path + _identifyData.IdentifyTexture_path;
            }
            else {
                pathInputField.text = identifyRawImage.texture.name.Replace("_textured", string.Empty);
            }
        } 
    }

    public void Relest() {
    }

    public void SetOBJ(GameObject obj)
    {
        identifyObj = obj;
        SetInitValue(obj);
    }

    public GameObject Create()
    {
        return this.gameObject;
    }
}
