/*
 * Sets up and persists the AR recognition target. Awake adds a directional light, copies any saved
 * identify data from UICreateXml and hides the weather objects. Start resolves path from
 * EditProjectUI.btn_path, and the URLs built in Init depend on it. Init loads settings from the
 * saved data (GetIdentify) or, in MR mode, from defaults (InitValue), and may instantiate a target
 * object plus a clone of the sample cube, tagged through SetObj. SetIdentify writes texture, model
 * path and transform back into _identifyData, NeedJson and the XML. The SetTexture coroutine loads
 * the texture file onto the 识别图 object under ParentObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ARCameraInit : MonoBehaviour
{
    public GameObject createObj0;
    public GameObject createObj1;
    public GameObject createObj2;
    private GameObject parentGO;
    /// <summary>
    /// Texture produced by SetTexture; Init applies it to a newly created target object only if it
    /// has already finished loading.
    /// </summary>
    private Texture2D textObj2D;
    /// <summary>
    /// Project root after StartScript.WindowsToIOS; prefixed to build file URLs and stripped again
    /// to turn stored paths into relative ones.
    /// </summary>
    private string path;
    public string pathStr;
    public string nameStr;
    public string objPath;
    public string objUUID;
    public string textureUUID;
    public string photographTexturePath;
    public string cameraTexturePath;
    public string returnTexturePath;
    public string restorationTexturePath;
    public string imageName;
    /// <summary>
    /// New ID from each Init call; it becomes IdentifyTexture_uuid and, when it equals imageUUID,
    /// the file name of the copied texture.
    /// </summary>
    public string imageNameUUID;
    public string imageUUID;
    private string url;
    private Texture2D txt2d;
    public GameObject Obj;
    public GameObject textureObj;
    public GameObject weather;
    public GameObject weatherUI;
    public static ARCameraInit Instance;
    public UICreateXml.IdentifyData _identifyData;
    public Vector3 objPos, objRot, objScale;

    private void Awake()
    {
        parentGO = this.gameObject;
        // Static handle used by the other UI scripts; the last instance to wake replaces any
        // earlier one.
        Instance = this.GetComponent<ARCameraInit>();
        // Only non-null saved data is taken, so a null _identifyData later makes Init fall back to
        // InitValue in MR mode.
        if (UICreateXml.CreateInstance()._identifyData != null)
            _identifyData = UICreateXml.CreateInstance()._identifyData;
        photographTexturePath = "Resources/Texture/AR/photographTexture.png";
        cameraTexturePath = "Resources/Texture/AR/cameraTexture.png";
        returnTexturePath = "Resources/Texture/AR/returnTexture.png";
        restorationTexturePath = "Resources/Texture/AR/restorationTexture.png";
        GameObject lightObj = new GameObject();
        lightObj.name = "NewLight";
        Light light = lightObj.AddComponent<Light>();
        light.type = LightType.Directional;
        lightObj.transform.localEulerAngles = new Vector3(50.936f, 0f, 0f);
        lightObj.transform.localPosition = new Vector3(0f, 8f, 0f);

        // Both weather objects start hidden; these serialized references have to be assigned or
        // Awake throws here.
        weather.SetActive(false);
        weatherUI.SetActive(false);

    }

    void InitValue()
    {
        // Normalizes path again; Start has already set it from btn_path.
        path = StartScript.WindowsToIOS(path);
        pathStr = "Texture\\光环4.jpg";
        url = "file://" + StartScript.WindowsToIOS(path) + pathStr;
        nameStr = "光环4.jpg";
        objPath = EditProjectUI.btn_path + "Model/IdentifyCube/IdentifyCube.obj";
        // All three get the (-0.01, -0.01, -0.01) sentinel, which Init treats as no stored
        // transform.
        objPos = new Vector3(-0.01f, -0.01f, -0.01f);
        objRot = new Vector3(-0.01f, -0.01f, -0.01f);
        objScale = new Vector3(-0.01f, -0.01f, -0.01f);
        // Registers the default texture under the Texture key in NeedJson's path list.
        NeedJson.Instance.SetPathList("Texture", pathStr);
        // The texture is loaded only when the game table's version entry is not -1.
        if (GetTable.GetGame("version") != "-1")
            StartCoroutine(SetTexture());
    }

    void Start()
    {
        path = StartScript.WindowsToIOS(EditProjectUI.btn_path);
        Debug.Log("path = " + path);
    }

    public void Init(bool isBo)
    {
        // GUID text with a random number from 0 to 9999 appended, e.g. a GUID followed by 42;
        // regenerated on every call, so an earlier value survives only in imageUUID.
        imageNameUUID = Guid.NewGuid().ToString() + UnityEngine.Random.Range(0, 10000);
        // Saved identify data takes priority; defaults are applied only in MR mode, otherwise the
        // fields keep their previous values.
        if (_identifyData != null)
            GetIdentify();
        else if (EditProjectUI.is_mr)
            InitValue();
        // With isBo false, the settings above are refreshed but no objects are created.
        if (isBo)
        {
            // MR mode builds the target from createObj1 with a Plane.obj model; otherwise
            // createObj0 is placed at height 1.2 under ParentObj.
            if (EditProjectUI.is_mr)
            {
                GameObject go = Instantiate(createObj1);
                go.name = "识别图";
                go.layer = 8;
                go.tag = "Obj";
                // Each SetObj call adds one hidden field:value child, so these five calls leave
                // five metadata children on go.
                SetObj(go, "model", "Plane.obj");
                SetObj(go, "needsave", "true");
                SetObj(go, "uuid", "识别图");
                SetObj(go, "synchro", "false");
                SetObj(go, "name", "识别图");
                ParentObj.Instance.SetParent(null, go);
                go.transform.rotation = Quaternion.Euler(Vector3.zero);
                go.GetComponent<MeshRenderer>().enabled = true;
                if (go.GetComponent<BoxCollider>())
                {
                    go.GetComponent<BoxCollider>().enabled = true;
                }
                if (go.GetComponent<MeshCollider>())
                {
                    go.GetComponent<MeshCollider>().enabled = true;
                }
                // The texture is applied here only if SetTexture has already finished; otherwise
                // SetTexture assigns it later through the ParentObj lookup.
                if (textObj2D != null)
                {
                    go.GetComponent<MeshRenderer>().materials[0].mainTexture = textObj2D;
                    go.GetComponent<MeshRenderer>().materials[0].mainTexture.name = "光环4.jpg" + "_textured";
                }
                go.transform.position = new Vector3(0f, 0f, 0f);
                go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                go.AddComponent<IdentifyScript>();
                // SetIdentify reads textureObj and searches ParentObj for it only when this is
                // null.
                textureObj = go;
                // Clones the existing IdentifyCube.obj under ParentObjcopy; if Find returns null,
                // the .gameObject access throws.
                GameObject go2 = Instantiate(GameObject.Find("ParentObjcopy/IdentifyCube.obj").gameObject);
                go2.name = "示例模型";
                go2.layer = 8;
                go2.tag = "Obj";
                SetObj(go2, "model", "IdentifyCube.obj");
                SetObj(go2, "needsave", "true");
                SetObj(go2, "uuid", "示例模型");
                SetObj(go2, "synchro", "false");
                SetObj(go2, "name", "示例模型");
                ParentObj.Instance.SetParent(null, go2);
                go2.transform.rotation = Quaternion.Euler(Vector3.zero);
                if (go2.GetComponent<MeshRenderer>())
                {
                    go2.GetComponent<MeshRenderer>().enabled = true;
                }
                if (go2.GetComponent<BoxCollider>())
                {
                    go2.GetComponent<BoxCollider>().enabled = true;
                }
                if (go2.GetComponent<MeshCollider>())
                {
                    go2.GetComponent<MeshCollider>().enabled = true;
                }
                // A stored value equal to the -0.01 sentinel is skipped, so the clone keeps its
                // own transform for that part.
                if (objPos != new Vector3(-0.01f, -0.01f, -0.01f))
                {
                    go2.transform.localPosition = objPos;
                }
                if (objRot != new Vector3(-0.01f, -0.01f, -0.01f))
                {
                    go2.transform.localEulerAngles = objRot;
                }
                if (objScale != new Vector3(-0.01f, -0.01f, -0.01f))
                {
                    go2.transform.localScale = objScale;
                }
                go2.transform.localPosition = new Vector3(0f, 0f, 0f);
                go2.transform.localRotation = Quaternion.Euler(Vector3.zero);
                // Obj is the model that SetIdentify serializes: its local transform, name and
                // UUID.
                Obj = go2;
                // Registers the sample model path under the 示例模型 key in NeedJson.
                NeedJson.Instance.SetPathList("示例模型", "Model/IdentifyCube/IdentifyCube.obj");
                // Writes the new objects straight back into the identify data, so the XML matches
                // the scene.
                if (Instance != null && EditProjectUI.is_mr)
                {
                    Instance.SetIdentify();
                }
            }
            else
            {
                GameObject go = Instantiate(createObj0);
                go.name = "初始点";
                go.layer = 8;
                go.tag = "Obj";
                SetObj(go, "model", "sxj01.obj");
                SetObj(go, "needsave", "true");
                SetObj(go, "uuid", "识别图");
                SetObj(go, "synchro", "false");
                SetObj(go, "name", "初始点");
                // In contrast to the MR branch, this object is parented under the scene's
                // ParentObj.
                ParentObj.Instance.SetParent(GameObject.Find("ParentObj").gameObject, go);
                go.transform.position = new Vector3(0f, 1.2f, 0f);
                go.GetComponent<MeshRenderer>().enabled = true;
                if (go.GetComponent<BoxCollider>())
                {
                    go.GetComponent<BoxCollider>().enabled = true;
                }
                if (go.GetComponent<MeshCollider>())
                {
                    go.GetComponent<MeshCollider>().enabled = true;
                }
                GameObject go2 = Instantiate(GameObject.Find("ParentObjcopy/IdentifyCube.obj").gameObject);
                go2.name = "示例模型";
                go2.layer = 8;
                go2.tag = "Obj";
                SetObj(go2, "model", "IdentifyCube.obj");
                SetObj(go2, "needsave", "true");
                SetObj(go2, "uuid", "示例模型");
                SetObj(go2, "synchro", "false");
                SetObj(go2, "name", "示例模型");
                ParentObj.Instance.SetParent(null, go2);
                go2.transform.rotation = Quaternion.Euler(Vector3.zero);
                if (go2.GetComponent<MeshRenderer>())
                {
                    go2.GetComponent<MeshRenderer>().enabled = true;
                }
                if (go2.GetComponent<BoxCollider>())
                {
                    go2.GetComponent<BoxCollider>().enabled = true;
                }
                if (go2.GetComponent<MeshCollider>())
                {
                    go2.GetComponent<MeshCollider>().enabled = true;
                }
                if (objPos != new Vector3(-0.01f, -0.01f, -0.01f))
                {
                    go2.transform.localPosition = objPos;
                }
                if (objRot != new Vector3(-0.01f, -0.01f, -0.01f))
                {
                    go2.transform.localEulerAngles = objRot;
                }
                // Scale is set to one here; the stored objScale is not applied in this branch.
                go2.transform.localScale = Vector3.one;
                go2.transform.localPosition = new Vector3(0f, 0f, 0f);
                go2.transform.localRotation = Quaternion.Euler(Vector3.zero);
                Obj = go2;
                NeedJson.Instance.SetPathList("示例模型", "Model/IdentifyCube/IdentifyCube.obj");
                if (Instance != null && EditProjectUI.is_mr)
                {
                    Instance.SetIdentify();
                }
            }
        }
    }

    /// <summary>
    /// Copies the current scene state into _identifyData and persists it. Order matters: the
    /// texture block sets IdentifyObj_uuid from textureObj, and the Obj block then overwrites it
    /// with Obj's UUID when Obj exists.
    /// </summary>
    public void SetIdentify()
    {
        if (textureObj == null)
        {
            // Throws if ParentObj or its 识别图 child cannot be found.
            textureObj = GameObject.Find("ParentObj").transform.Find("识别图").gameObject;
        }
        if (UICreateXml.CreateInstance()._identifyData != null)
            _identifyData = UICreateXml.CreateInstance()._identifyData;
        else
            _identifyData = new UICreateXml.IdentifyData();
        if (textureObj != null)
        {
            pathStr = pathStr.Replace("file://" + StartScript.WindowsToIOS(path), string.Empty);
            nameStr = pathStr.Replace("Texture\\", string.Empty);
            _identifyData.IdentifyTexture_name = nameStr;
            _identifyData.IdentifyTexture_path = pathStr;
            NeedJson.Instance.SetPathList("Texture", pathStr);
            ARUI.Instance.identifyStr = "file://" + StartScript.WindowsToIOS(path) + pathStr;
            _identifyData.IdentifyObj_uuid = StartScript.GetUUID(textureObj);
        }
        if (Obj != null)
        {
            // The stored model path is made relative by removing the btn_path prefix from the
            // normalized absolute path.
            _identifyData.IdentifyObj_path = StartScript.WindowsToIOS(objPath).Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
            NeedJson.Instance.SetPathList(StartScript.GetUUID(Obj), StartScript.WindowsToIOS(objPath));
            _identifyData.IdentifyObj_Pos = Obj.transform.localPosition;
            _identifyData.IdentifyObj_Rot = Obj.transform.localEulerAngles;
            _identifyData.IdentifyObj_Scale = Obj.transform.localScale;
            _identifyData.IdentifyObj_name = StartScript.GetName(Obj);
            _identifyData.IdentifyObj_uuid = StartScript.GetUUID(Obj);
        }
        // True only after ARExportUI's release button has assigned the same new ID to both fields;
        // the texture is then copied under that ID.
        if (imageUUID == imageNameUUID)
        {
            var b = pathStr.Split('.');
            // Keeps the original extension: Texture\\a.b.png splits on dots into a, b and png,
            // which gives \\Texture\\<id>.png.
            imageName = "\\Texture\\" + imageNameUUID + "." + b[b.Length - 1];
            // Any existing file with the target name is removed before StartScript.SetByte is
            // called with the source and target paths.
            if (System.IO.File.Exists(EditProjectUI.btn_path + imageName))
            {
                System.IO.File.Delete(EditProjectUI.btn_path + imageName);
            }
            StartScript.SetByte(EditProjectUI.btn_path + pathStr, EditProjectUI.btn_path + imageName);
            NeedJson.Instance.SetPathList("Texture", imageName);
        }
        _identifyData.IdentifyTexture_uuid = imageNameUUID;
        // NeedJson is written first, then the XML, after the shared UICreateXml record has been
        // replaced by this one.
        NeedJson.Instance.SetJson();
        UICreateXml.CreateInstance()._identifyData = _identifyData;
        UICreateXml.CreateInstance().UpdateXml(null, null, false);
    }

    /// <summary>
    /// Loads the saved identify record into the working fields. Empty name or path entries keep the
    /// current values, and the transform is always taken from the record.
    /// </summary>
    public void GetIdentify()
    {

        if (_identifyData.IdentifyTexture_name != string.Empty)
        {
            nameStr = _identifyData.IdentifyTexture_name;
        }
        if (_identifyData.IdentifyTexture_path != string.Empty)
        {
            pathStr = StartScript.WindowsToIOS(_identifyData.IdentifyTexture_path);
            url = "file://" + StartScript.WindowsToIOS(path) + pathStr;
            NeedJson.Instance.SetPathList("Texture", _identifyData.IdentifyTexture_path);
        }
        // identifyStr gets url even when the path entry was empty, so it may hold an earlier value
        // or null.
        ARUI.Instance.identifyStr = url;
        if (_identifyData.IdentifyObj_path != string.Empty)
        {
            // Rebuilds an absolute model path by appending the stored value, with any btn_path
            // prefix removed, to path.
            objPath = StartScript.WindowsToIOS(path) + StartScript.WindowsToIOS(_identifyData.IdentifyObj_path).Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
        }
        objPos = _identifyData.IdentifyObj_Pos;
        objRot = _identifyData.IdentifyObj_Rot;
        objScale = _identifyData.IdentifyObj_Scale;
        // NeedJson reloads before the texture coroutine starts.
        NeedJson.Instance.GetJson();
        if (GetTable.GetGame("version") != "-1")
            StartCoroutine(SetTexture());
    }

    /// <summary>
    /// Records a key/value on an object as an inactive child named field:value; e.g. SetObj(go,
    /// "model", "Plane.obj") adds a hidden child model:Plane.obj. Duplicates are not checked.
    /// </summary>
    private void SetObj(GameObject obj, string field, string value)
    {
        GameObject att = new GameObject();
        att.name = field + ":" + value;
        att.transform.SetParent(obj.transform);
        att.SetActive(false);
    }

    /// <summary>
    /// Loads the texture at url and applies it to 识别图 under ParentObj; a null url ends the
    /// coroutine at once, and a load error is only logged.
    /// </summary>
    IEnumerator SetTexture()
    {
        Debug.Log("url=" + url);
        if (url == null)
            yield break;
        var strS = url.Replace("/", "\\").Split('\\');
        nameStr = strS[strS.Length - 1];
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            // The 4x4 size is only a starting size; LoadImageIntoTexture resizes the texture to
            // the loaded image.
            txt2d = new Texture2D(4, 4, TextureFormat.ARGB32, false);
            www.LoadImageIntoTexture(txt2d);
            textObj2D = txt2d;
            GameObject.Find("ParentObj").transform.Find("识别图").GetComponent<MeshRenderer>().materials[0].mainTexture = textObj2D;
            GameObject.Find("ParentObj").transform.Find("识别图").GetComponent<MeshRenderer>().materials[0].mainTexture.name = textObj2D.name;
            // Derives the relative path and the name from url the same way SetIdentify does.
            pathStr = url.Replace("file://" + StartScript.WindowsToIOS(path), string.Empty);
            nameStr = pathStr.Replace("Texture\\", string.Empty);
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    private void Update()
    {
    }
}
