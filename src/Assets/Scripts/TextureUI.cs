/*
 * Edits image planes in the scene. Create clones the template object found under ParentObjcopy,
 * names, tags and registers the copy, places it under ParentObj and binds it to this panel. SetOBJ
 * shows the panel and fills the name field from the first material's texture. The button hands the
 * bound object to SelectSpritetUI so a new texture can be picked.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>属性面板的图片部分：图片物体及其贴图</summary>
public class TextureUI : MonoBehaviour
{
    public static TextureUI Instance;
    private GameObject parentGO;
    private InputField textureInputField;//贴图名称
    private Button textureButton;//选择贴图
    private GameObject createObj;//克隆体
    private GameObject textureObj;//要修改属性的物体

    /// <summary>
    /// Shared by all panels and never reset, so names keep rising through a session: the first copy
    /// gets the text GetTable gives for "TextureUI" followed by 1.
    /// </summary>
    private static int sum = 1;

    private void Awake()
    {
        parentGO = gameObject;
        Instance = GetComponent<TextureUI>();
        textureInputField = parentGO.transform.Find("TextureInputField").GetComponent<InputField>();
        textureButton = parentGO.transform.Find("TextureButton").GetComponent<Button>();
        createObj = GameObject.Find("ParentObjcopy/1x1mian.obj").gameObject;
    }

    void Start()
    {
        textureButton.onClick.AddListener(() =>
        {
            SelectSpritetUI.Instance.SetTexture(textureObj, textureObj.name, null, textureInputField, true);
        });
    }

    //设置要更改的属性
    public void SetOBJ(GameObject _texture)
    {
        parentGO.SetActive(true);
        textureObj = _texture;
        Texture tex = textureObj.GetComponent<MeshRenderer>().materials[0].mainTexture;
        // The "_textured" suffix is stripped for display, so "wall_textured" shows as "wall"; a
        // material with no texture shows an empty field.
        textureInputField.text = tex != null ? tex.name.Replace("_textured", string.Empty) : string.Empty;
    }

    //在目录创建一个图片预制体
    public GameObject Create()
    {
        GameObject go = Instantiate(createObj);
        go.name = GetTable.GetAttribute("TextureUI") + (sum++);
        go.tag = "Texture";
        go.layer = 8;
        StartScript.insert_value(go, "model", "1x1mian.obj");
        StartScript.insert_value(go, "needsave", "true");
        StartScript.insert_value(go, "name", go.name);
        StartScript.insert_value(go, "uuid", System.Guid.NewGuid().ToString());
        StartScript.insert_value(go, "synchro", "false");
        go.SetActive(true);
        go.GetComponent<MeshRenderer>().enabled = true;
        go.GetComponent<Collider>().enabled = true;
        // Parenting happens before the local position and scale are set, so those values are
        // relative to the new parent.
        ParentObj.Instance.SetParent(null, go);
        go.transform.localPosition = Vector3.one;
        go.transform.localScale = Vector3.one;
        SetOBJ(go);
        NeedJson.Instance.SetPathList(StartScript.GetUUID(go), go.name);
        return go;
    }
}
