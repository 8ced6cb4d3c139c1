/*
 * Runs the AR screen panel in a Unity canvas. Awake finds its child buttons and images by fixed
 * hierarchy paths. Start tags four buttons with save metadata, applies the "AR" entry from
 * UICreateXml to load custom icons or hide buttons, wires listeners and then deactivates the
 * panel. Icons load through SetImgae and the GetPath coroutine, which read a local file with WWW;
 * pendingImages records each unfinished load so OnEnable can restart it after deactivation has
 * stopped the coroutine. The SetOn methods pass specific buttons to other editor panels.
 */
using RenderHeads.Media.AVProVideo;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ARUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake from GetComponent on this GameObject.
    /// </summary>
    public static ARUI Instance;

    public string identifyStr;
    public GameObject animatorObj;
    public GameObject gridObj;
    public Image contentImage;
    public Button returnButton;
    public Button restorationButton;
    public Button photographButton;
    public Button cameraButton;
    public Button backImage;
    public Button musicButton;
    public Button textButton;
    public Button videoButton;
    public Button linkButton;

    Texture2D txt2d;

    /// <summary>
    /// Holds the path most recently requested for each Image; an entry is removed when its load
    /// ends, so any entry left over is a load that was interrupted.
    /// </summary>
    Dictionary<Image, string> pendingImages = new Dictionary<Image, string>();

    GameObject parentGO;

    UICreateXml.xmlData uiXmlData;
    UICreateXml.typeXmlData tye;
    void Awake()
    {
        parentGO = gameObject;
        Instance = this.GetComponent<ARUI>();
        // Transform.Find returns null when a path is missing, so .gameObject or GetComponent would
        // throw; these child names must match the panel's hierarchy exactly.
        animatorObj = parentGO.transform.Find("VideoButton/AnimatorObj").gameObject;
        gridObj = parentGO.transform.Find("Grid").gameObject;
        contentImage = parentGO.transform.Find("ContentImage").GetComponent<Image>();
        returnButton = parentGO.transform.Find("ReturnButton").GetComponent<Button>();
        restorationButton = parentGO.transform.Find("RestorationButton").GetComponent<Button>();
        photographButton = parentGO.transform.Find("PhotographButton").GetComponent<Button>();
        cameraButton = parentGO.transform.Find("CameraButton").GetComponent<Button>();
        backImage = parentGO.transform.Find("BackImage").GetComponent<Button>();
        musicButton = parentGO.transform.Find("MusicButton").GetComponent<Button>();
        textButton = parentGO.transform.Find("TextButton").GetComponent<Button>();
        videoButton = parentGO.transform.Find("VideoButton").GetComponent<Button>();
        linkButton = parentGO.transform.Find("LinkButton").GetComponent<Button>();
    }

    void Start()
    {
        // Passing null as the id makes Setinsert also give each button a fresh GUID as its uuid.
        Setinsert(returnButton.gameObject, null);
        Setinsert(restorationButton.gameObject, null);
        Setinsert(photographButton.gameObject, null);
        Setinsert(cameraButton.gameObject, null);

        // Each entry typed "AR" is applied in turn, so with several such entries the later ones
        // overwrite uiXmlData and the icons.
        foreach (UICreateXml.typeXmlData item in UICreateXml.CreateInstance().typeXmlDataList)
        {
            if (item.Type == "AR")
            {
                uiXmlData = item.XmlDa;

                // A null or empty path hides the button. A path containing Resources/Texture, with
                // either slash, keeps the built-in sprite and leaves the matching ARCameraInit
                // path unset.
                if (uiXmlData.PhotographToggle != string.Empty && uiXmlData.PhotographToggle != null)
                {
                    if (uiXmlData.PhotographToggle.IndexOf("Resources/Texture") < 0 && uiXmlData.PhotographToggle.IndexOf("Resources\\Texture") < 0)
                    {
                        SetImgae(photographButton.GetComponent<Image>(), uiXmlData.PhotographToggle);
                        ARCameraInit.Instance.photographTexturePath = uiXmlData.PhotographToggle;
                    }
                }
                else
                {
                    photographButton.gameObject.SetActive(false);
                }

                if (uiXmlData.RestorationToggle != string.Empty && uiXmlData.RestorationToggle != null)
                {
                    if (uiXmlData.RestorationToggle.IndexOf("Resources/Texture") < 0 && uiXmlData.RestorationToggle.IndexOf("Resources\\Texture") < 0)
                    {
                        SetImgae(restorationButton.GetComponent<Image>(), uiXmlData.RestorationToggle);
                        ARCameraInit.Instance.restorationTexturePath = uiXmlData.RestorationToggle;
                    }
                }
                else
                {
                    restorationButton.gameObject.SetActive(false);
                }

                if (uiXmlData.CameraToggle != string.Empty && uiXmlData.CameraToggle != null)
                {
                    if (uiXmlData.CameraToggle.IndexOf("Resources/Texture") < 0 && uiXmlData.CameraToggle.IndexOf("Resources\\Texture") < 0)
                    {
                        SetImgae(cameraButton.GetComponent<Image>(), uiXmlData.CameraToggle);
                        ARCameraInit.Instance.cameraTexturePath = uiXmlData.CameraToggle;
                    }
                }
                else
                {
                    cameraButton.gameObject.SetActive(false);
                }

                // The background is never hidden; with no path it just keeps its current sprite.
                if (uiXmlData.ButtonPath != string.Empty && uiXmlData.ButtonPath != null)
                {
                    SetImgae(this.backImage.GetComponent<Image>(), uiXmlData.ButtonPath);
                }
            }
        }

        textButton.onClick.AddListener(() =>
        {
            SetOnContentImage();
        });

        returnButton.onClick.AddListener(() =>
        {
        });

        restorationButton.onClick.AddListener(() =>
        {
        });

        photographButton.onClick.AddListener(() =>
        {
        });

        cameraButton.onClick.AddListener(() =>
        {
        });

        if (null != HelpUI.Instance)
        {
            // Setting the sibling index to childCount moves the panel to the last sibling, so it
            // draws above the other Canvas children; ARHelpUI is moved second and ends up above
            // HelpUI. This needs an active object named Canvas, or Find returns null.
            HelpUI.Instance.gameObject.transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount);
        }
        if (null != ARHelpUI.Instance)
        {
            ARHelpUI.Instance.gameObject.transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount);
        }

        // Deactivating here stops the icon coroutines started above; OnEnable restarts them from
        // pendingImages.
        gameObject.SetActive(false);
    }

    public void SetImgae(Image _ima, string _path)
    {
        // Registers the path with NeedJson, passing it as both arguments, before the load starts.
        NeedJson.Instance.SetPathList(_path, _path);

        // Overwriting the key means the newest request wins; an older load for the same Image
        // still finishes but no longer clears the entry.
        pendingImages[_ima] = _path;
        StartCoroutine(GetPath(_ima, _path));
    }

    IEnumerator GetPath(Image _ima, string _path)
    {
        _ima.gameObject.SetActive(true);
        string url = "file://" + StartScript.WindowsToIOS(EditProjectUI.btn_path + _path);
        Debug.Log(url);

        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            // The 4x4 size is only a placeholder; LoadImageIntoTexture resizes the texture to the
            // image's real dimensions.
            Texture2D txt2d = new Texture2D(4, 4, TextureFormat.ARGB32, false);
            www.LoadImageIntoTexture(txt2d);
            // A pivot of Vector2.zero puts the sprite's pivot at its bottom-left corner.
            _ima.sprite = Sprite.Create(txt2d, new Rect(0, 0, txt2d.width, txt2d.height), Vector2.zero);
        }
        else
        {
            Debug.Log(www.error);
        }

        // The entry is cleared only if it still holds this path, so a newer request made during
        // this load stays pending. Failed loads are cleared too and are not retried.
        if (pendingImages.ContainsKey(_ima) && pendingImages[_ima] == _path)
        {
            pendingImages.Remove(_ima);
        }

        yield return null;
    }

    public void Setinsert(GameObject go, string _idStr)
    {
        // Each object gets needsave and name. A uuid is added only when _idStr is null, and a
        // non-null _idStr is not stored.
        StartScript.insert_value(go, "needsave", "true");
        if (_idStr == null)
        {
            StartScript.insert_value(go, "uuid", System.Guid.NewGuid().ToString());
        }
        StartScript.insert_value(go, "name", go.name);
    }

    void Update()
    {

    }

    IEnumerator SetTexture(string url)
    {
        WWW www = new WWW(url);
        Debug.Log(url);
        yield return www;
        if (www.error == null)
        {
            // This writes the class field txt2d, unlike GetPath, which uses a local variable of
            // the same name.
            txt2d = new Texture2D(4, 4, TextureFormat.ARGB32, false);
            www.LoadImageIntoTexture(txt2d);
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    void OnEnable()
    {
        // arBackImage is shown while this panel is active and hidden again in OnDisable; both
        // sides allow UIScene or the image to be missing.
        if (null != UIScene.Instance && null != UIScene.Instance.arBackImage)
        {
            UIScene.Instance.arBackImage.SetActive(true);
        }
        // Looping over a copy keeps the loop independent of pendingImages, which the restarted
        // GetPath calls later change.
        foreach (KeyValuePair<Image, string> item in new List<KeyValuePair<Image, string>>(pendingImages))
        {
            StartCoroutine(GetPath(item.Key, item.Value));
        }
    }

    void OnDisable()
    {
        if (null != UIScene.Instance && null != UIScene.Instance.arBackImage)
        {
            UIScene.Instance.arBackImage.SetActive(false);
        }
    }

    public void SetOnBack()
    {
        AttributeUI.Instance.SetARContainer(this.backImage.gameObject);
        // Hands the background and all four function buttons to ARCompileUI together.
        ARCompileUI.Instance.SetButtonObj(this.backImage.gameObject, photographButton.gameObject, cameraButton.gameObject, returnButton.gameObject, restorationButton.gameObject);
    }

    public void SetOnReturn()
    {
        // SetButtonEditor receives indexes 0 to 3 for return, restoration, photograph and camera,
        // in that order.
        AttributeUI.Instance.SetButtonEditor(returnButton.gameObject, 0);
        ButtonEditorUI.Instance.SetButtonObj(returnButton.gameObject);
    }

    public void SetOnRestoration()
    {
        AttributeUI.Instance.SetButtonEditor(restorationButton.gameObject, 1);
        ButtonEditorUI.Instance.SetButtonObj(restorationButton.gameObject);
    }

    public void SetOnPhotograph()
    {
        AttributeUI.Instance.SetButtonEditor(photographButton.gameObject, 2);
        ButtonEditorUI.Instance.SetButtonObj(photographButton.gameObject);
    }

    public void SetOnCamera()
    {
        AttributeUI.Instance.SetButtonEditor(cameraButton.gameObject, 3);
        ButtonEditorUI.Instance.SetButtonObj(cameraButton.gameObject);
    }

    public void SetOnContentImage()
    {
        // Resets the scale to 1 and shows the child "Image", then activates every button of every
        // HierarchyUI.onObjList entry.
        contentImage.transform.localScale = Vector3.one;
        contentImage.transform.Find("Image").gameObject.SetActive(true);
        foreach (HierarchyUI.OnObj item in HierarchyUI.Instance.onObjList)
        {
            foreach (GameObject obj in item.ButList)
            {
                obj.SetActive(true);
            }
        }
    }

    void OnDestroy()
    {
        // Destroying the panel calls DestoryXml on the UICreateXml instance it read its
        // configuration from.
        UICreateXml.CreateInstance().DestoryXml();
    }
}
