/*
 * Switches the scene into a playback view and back. Init shrinks every other Canvas child to zero
 * scale and records its scale, switches to the forward camera, and adjusts the models under
 * "ParentObj". It also clones the ARCompileUI attribute objects into a grid of buttons and hidden
 * content panels. Clicks on those clones look up ARCompileUI's dictionaries and the local
 * contentDic at click time, so they depend on state built during Init. Release restores the
 * recorded scales, re-enables the camera helpers, and resets the flags Init changed. Awake must
 * have run before either, because it finds every object both use.
 */
using System;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public class ARPlayUI : MonoBehaviour
{
    public static ARPlayUI Instance;
    public GameObject forwardObj;
    public GameObject mainObj;
    public GameObject uiContentObj;

    private GameObject parentGO;
    private Dictionary<GameObject, Vector3> initObjDic;
    private Dictionary<string, GameObject> contentDic;
    private GameObject canvasObj;
    private GameObject cameraObj;
    private GameObject sceneObj;
    private GameObject gridObj;
    private GameObject assistObj;
    private GameObject contentObj;
    private MediaPlayer mediaPlayer;
    private Image backImage;
    private Button quitButton;

    private void Awake()
    {
        // Static handle to the most recently awakened instance, used by other components to reach
        // this UI.
        Instance = GetComponent<ARPlayUI>();

        parentGO = gameObject;
        initObjDic = new Dictionary<GameObject, Vector3>();
        contentDic = new Dictionary<string, GameObject>();

        // "Canvas" and the child paths below are required; the lookups throw if they are absent.
        // Only "Camera" is optional, so it is null-checked and later guarded before every use.
        canvasObj = GameObject.Find("Canvas").gameObject;
        if (null != GameObject.Find("Camera"))
        {
            cameraObj = GameObject.Find("Camera").gameObject;
        }
        sceneObj = canvasObj.transform.Find("Scene").gameObject;
        quitButton = parentGO.transform.Find("Image/QuitButton").GetComponent<Button>();
        contentObj = parentGO.transform.Find("BackImage/Content").gameObject;
        assistObj = canvasObj.transform.Find("AssistUI").gameObject;
        mediaPlayer = parentGO.transform.Find("BackImage/Content/MediaPlayer").GetComponent<MediaPlayer>();
        gridObj = parentGO.transform.Find("BackImage/Content/Grid").gameObject;
        backImage = parentGO.transform.Find("BackImage").GetComponent<Image>();
        // The back panel starts hidden.
        backImage.gameObject.SetActive(false);

        // Replaces whatever the inspector assigned with the camera objects held by lightCamera.
        this.forwardObj = lightCamera.fc;
        this.mainObj = lightCamera.tc;
    }

    void Start()
    {
        quitButton.onClick.AddListener(() =>
        {
            Release();
        });

        // Clicking the video surface stops playback, hides the player and undoes the 90° Z
        // rotation that the VideoButton handler applies to the content.
        mediaPlayer.GetComponent<Button>().onClick.AddListener(() =>
        {
            mediaPlayer.Stop();
            mediaPlayer.gameObject.SetActive(false);
            contentObj.transform.localEulerAngles = Vector3.zero;
        });
    }

    void Update()
    {
        // Resets the size offset every frame, so the back panel's rect always equals its anchor
        // area. The Vector3 is implicitly converted to Vector2.
        backImage.rectTransform.sizeDelta = Vector3.zero;
    }

    public void Init()
    {
        // Cleared first so that a repeated Init does not throw on duplicate keys when entries are
        // re-added below.
        initObjDic.Clear();
        contentDic.Clear();

        if (GetTable.GetGame("version") == "-1")
        {
            lightCamera.Instance.vrcamera.SetActive(true);
            lightCamera.Instance.xyzcamera.SetActive(false);
            lightCamera.Instance.uicamera.SetActive(false);
            lightCamera.Instance.main_fc.SetActive(false);
        }

        // Both flags are set back to their opposite values in Release.
        ARHitinfo.Instance.isBo = false;
        forwardObj.GetComponent<forwardCamera>().isARPlay = true;
        // Hides the other Canvas children by scaling them to zero rather than deactivating them.
        // Their original scale, for example (1,1,1), is stored so that Release can put it back.
        foreach (Transform item in canvasObj.transform)
        {
            if (this.parentGO != item.gameObject)
            {
                initObjDic.Add(item.gameObject, item.localScale);
                item.localScale = Vector3.zero;
            }
        }

        // If no ARCompileUI exists, the grid stays empty and contentDic has no entries.
        if (null != ARCompileUI.Instance)
        {
            foreach (GameObject item in ARCompileUI.Instance.attributeObjList)
            {
                if (item.name.IndexOf("ContentImage") >= 0)
                {
                    // ContentImage objects are registered in contentDic in this same pass. Text
                    // buttons only look them up when clicked, so their order in the list does not
                    // matter.
                    SetInstantiate(item, false);
                }
                else
                {
                    SetInstantiate(item);
                }
            }
        }

        forwardObj.SetActive(true);
        mainObj.SetActive(false);
        if (cameraObj != null)
        {
            cameraObj.SetActive(false);
        }

        forwardObj.transform.Find("Camera_transform").GetComponent<samecamera>().enabled = false;
        // The viewport rect is normalized (x, y, width, height), so both cameras draw from the
        // bottom edge up to 97% of the screen height, leaving the top 3% uncovered.
        forwardObj.GetComponent<Camera>().rect = new Rect(0f, 0f, 1, 0.97f);
        forwardObj.transform.Find("Camera_transform").GetComponent<Camera>().rect = new Rect(0f, 0f, 1, 0.97f);
        sceneObj.GetComponent<update_viewport>().enabled = false;
        
        // The three branches differ only in whether the ParentObj children are activated: the "-1"
        // version and non-MR projects activate them, MR deactivates them. Every branch then
        // applies the same per-child adjustments.
        if (GetTable.GetGame("version") == "-1")
        {
            GameObject tmpParentObj = GameObject.Find("ParentObj");
            if(tmpParentObj != null)
            {
                foreach(Transform item in tmpParentObj.transform)
                {
                    item.gameObject.SetActive(true);
                }
            }
            GameObject tmpGO = tmpParentObj;

            // Here the null check sits in the loop condition because tmpParentObj may be null. The
            // other branches check it before looping.
            for (int i = 0; tmpGO != null && i < tmpGO.transform.childCount; i++)
            {
                // Children whose "model" field is PanelLightObj.obj or sxj01.obj are shrunk to
                // zero. A sounds.mp3 child keeps its object but loses its visible mesh. A particle
                // child hides its "particle(Clone)" mesh.
                if (xml_to_scene.get_field_value(tmpGO.transform.GetChild(i).gameObject, "model") == "PanelLightObj.obj")
                {
                    tmpGO.transform.GetChild(i).localScale = Vector3.zero;
                }

                if (xml_to_scene.get_field_value(tmpGO.transform.GetChild(i).gameObject, "model") == "sounds.mp3")
                {
                    tmpGO.transform.GetChild(i).GetComponent<MeshRenderer>().enabled = false;
                }

                if (tmpGO.transform.GetChild(i).GetComponent<ParticleSystem>() != null)
                {
                    tmpGO.transform.GetChild(i).Find("particle(Clone)").GetComponent<MeshRenderer>().enabled = false;
                }

                if (xml_to_scene.get_field_value(tmpGO.transform.GetChild(i).gameObject, "model") == "sxj01.obj")
                {
                    tmpGO.transform.GetChild(i).localScale = Vector3.zero;
                }
            }
        }
        else
        {
            if(EditProjectUI.is_mr)
            {
                GameObject tmpParentObj = GameObject.Find("ParentObj");
                if (tmpParentObj != null)
                {
                    foreach (Transform item in tmpParentObj.transform)
                    {
                        item.gameObject.SetActive(false);
                    }
                    GameObject tmpGO = tmpParentObj;

                    for (int i = 0; i < tmpGO.transform.childCount; i++)
                    {
                        if (xml_to_scene.get_field_value(tmpGO.transform.GetChild(i).gameObject, "model") == "PanelLightObj.obj")
                        {
                            tmpGO.transform.GetChild(i).localScale = Vector3.zero;
                        }

                        if (xml_to_scene.get_field_value(tmpGO.transform.GetChild(i).gameObject, "model") == "sounds.mp3")
                        {
                            tmpGO.transform.GetChild(i).GetComponent<MeshRenderer>().enabled = false;
                        }

                        if (tmpGO.transform.GetChild(i).GetComponent<ParticleSystem>() != null)
                        {
                            tmpGO.transform.GetChild(i).Find("particle(Clone)").GetComponent<MeshRenderer>().enabled = false;
                        }

                        if (xml_to_scene.get_field_value(tmpGO.transform.GetChild(i).gameObject, "model") == "sxj01.obj")
                        {
                            tmpGO.transform.GetChild(i).localScale = Vector3.zero;
                        }
                    }
                }
            }
            else
            {
                GameObject tmpParentObj = GameObject.Find("ParentObj");
                if (tmpParentObj != null)
                {
                    foreach (Transform item in tmpParentObj.transform)
                    {
                        item.gameObject.SetActive(true);
                    }
                    GameObject tmpGO = tmpParentObj;

                    for (int i = 0; i < tmpGO.transform.childCount; i++)
                    {
                        if (xml_to_scene.get_field_value(tmpGO.transform.GetChild(i).gameObject, "model") == "PanelLightObj.obj")
                        {
                            tmpGO.transform.GetChild(i).localScale = Vector3.zero;
                        }

                        if (xml_to_scene.get_field_value(tmpGO.transform.GetChild(i).gameObject, "model") == "sounds.mp3")
                        {
                            tmpGO.transform.GetChild(i).GetComponent<MeshRenderer>().enabled = false;
                        }

                        if (tmpGO.transform.GetChild(i).GetComponent<ParticleSystem>() != null)
                        {
                            tmpGO.transform.GetChild(i).Find("particle(Clone)").GetComponent<MeshRenderer>().enabled = false;
                        }

                        if (xml_to_scene.get_field_value(tmpGO.transform.GetChild(i).gameObject, "model") == "sxj01.obj")
                        {
                            tmpGO.transform.GetChild(i).localScale = Vector3.zero;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses the clone's behaviour by the first substring found in the source name, tested in
    /// this order: LinkButton, VideoButton, TextButton, MusicButton, ContentImage. A name
    /// containing none of these is ignored. Every listener keys ARCompileUI's dictionaries by the
    /// source object _go, not by the clone, so a missing entry only fails when the button is
    /// clicked.
    /// </summary>
    public void SetInstantiate(GameObject _go, bool isButton = true)
    {
        if (_go.name.IndexOf("LinkButton") >= 0)
        {
            GameObject tmpGO = Instantiate(_go);
            tmpGO.transform.SetParent(gridObj.transform);
            tmpGO.SetActive(true);
            tmpGO.GetComponent<Button>().onClick.AddListener(() =>
            {
                Application.OpenURL(ARCompileUI.Instance.linkButDic[_go].Path);
            });
        }
        else if (_go.name.IndexOf("VideoButton") >= 0)
        {
            GameObject tmpGO = Instantiate(_go);
            tmpGO.transform.SetParent(gridObj.transform);
            tmpGO.SetActive(true);
            tmpGO.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (!string.IsNullOrEmpty(ARCompileUI.Instance.videoButDic[_go].Path))
                {
                    // Removes any btn_path already inside the stored path before prefixing it, so
                    // the prefix is never doubled. For example, with btn_path "P/", both "P/v.mp4"
                    // and "v.mp4" become "P/v.mp4". The file is opened relative to the persistent
                    // data folder with autoplay on.
                    mediaPlayer.m_VideoPath = EditProjectUI.btn_path + ARCompileUI.Instance.videoButDic[_go].Path.Replace(EditProjectUI.btn_path, string.Empty);
                    mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToPeristentDataFolder, EditProjectUI.btn_path + ARCompileUI.Instance.videoButDic[_go].Path.Replace(EditProjectUI.btn_path, string.Empty), true);
                    mediaPlayer.gameObject.SetActive(true);
                    mediaPlayer.Play();
                    // Rotates the content 90° about Z while a video plays; the MediaPlayer click
                    // handler set up in Start resets it.
                    contentObj.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                }
            });
        }
        else if (_go.name.IndexOf("TextButton") >= 0)
        {
            GameObject tmpGO = Instantiate(_go);
            tmpGO.transform.SetParent(gridObj.transform);
            tmpGO.SetActive(true);
            tmpGO.GetComponent<Button>().onClick.AddListener(() =>
            {
                // ContentName must equal the name of a ContentImage source object, because
                // contentDic is keyed by that name.
                contentDic[ARCompileUI.Instance.textButDic[_go].ContentName].SetActive(true);
            });
        }
        else if (_go.name.IndexOf("MusicButton") >= 0)
        {
            GameObject tmpGO = Instantiate(_go);
            tmpGO.transform.SetParent(gridObj.transform);
            tmpGO.SetActive(true);
            // Music paths use btn_path + "Source\\" + Path. The file is opened without autoplay
            // when the clone is created.
            tmpGO.GetComponent<MediaPlayer>().m_VideoPath = EditProjectUI.btn_path + "Source\\" + ARCompileUI.Instance.musicButDic[_go].Path;
            tmpGO.GetComponent<MediaPlayer>().OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToPeristentDataFolder, EditProjectUI.btn_path + "Source\\" + ARCompileUI.Instance.musicButDic[_go].Path, false);
            tmpGO.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Acts as a toggle: stop if the player is currently playing, otherwise play,
                // including when no playback control exists yet.
                if (tmpGO.GetComponent<MediaPlayer>().Control != null && tmpGO.GetComponent<MediaPlayer>().Control.IsPlaying())
                {
                    tmpGO.GetComponent<MediaPlayer>().Stop();
                }
                else
                {
                    tmpGO.GetComponent<MediaPlayer>().Play();
                }
            });
        }
        else if (_go.name.IndexOf("ContentImage") >= 0)
        {
            var contentImage = Instantiate(_go);
            // The panel sits beside the grid under Content, centred at unit scale, and stays
            // hidden until its TextButton is clicked.
            contentImage.transform.SetParent(gridObj.transform.parent.transform);
            contentImage.transform.localPosition = Vector3.zero;
            contentImage.transform.localScale = Vector3.one;
            // A Button added to MaskImage lets a click anywhere on the mask close the panel again.
            contentImage.transform.Find("MaskImage").gameObject.AddComponent<Button>().onClick.AddListener(() =>
            {
                contentImage.SetActive(false);
            });

            // Strips the editing components and the "Mask" child from copied EditObj items so the
            // panel is view-only. Destroy takes effect at the end of the frame.
            foreach (Transform item in contentImage.transform.Find("MaskImage/Content").transform)
            {
                if(item.name.IndexOf("EditObj") >= 0)
                {
                    GameObject.Destroy(item.GetComponent<EditObj>());
                    GameObject.Destroy(item.GetComponent<Button>());
                    GameObject.Destroy(item.transform.Find("Mask").gameObject);
                }
            }

            contentImage.SetActive(false);
            // Keyed by the source name, so two sources with the same name in one Init throw on
            // Add.
            contentDic.Add(_go.name, contentImage);
        }
    }

    /// <summary>
    /// Reverses Init: restores scales, re-enables the camera helpers, flips the flags back, and
    /// notifies CompileUI.
    /// </summary>
    public void Release()
    {
        foreach (var item in initObjDic)
        {
            // An object destroyed since Init throws when its transform is accessed; the exception
            // is swallowed so the remaining objects are still restored.
            try { 
                item.Key.transform.localScale = item.Value;
            }
            catch { }
        }

        forwardObj.transform.Find("Camera_transform").GetComponent<samecamera>().enabled = true;
        sceneObj.GetComponent<update_viewport>().enabled = true;
        assistObj.GetComponent<Camera_qiehuan>().camera_3d();
        if (cameraObj != null)
        {
            cameraObj.SetActive(true);
        }
        
        forwardObj.GetComponent<forwardCamera>().isARPlay = false;
        ARHitinfo.Instance.isBo = true;
        test_global._a("cyderel.ARPlay_op", "inactive", null);
        test_global._a("cyderel.Graphical_op", "inactive", null);

        if (CompileUI.Instance != null)
        {
            CompileUI.Instance.Relest();
        }

        // DrawLine is detached from its parent and parked far from the scene at (1000,1000,1000).
        // Both lookups throw if no object named DrawLine exists.
        GameObject.Find("DrawLine").transform.parent = null;
        GameObject.Find("DrawLine").transform.position = new Vector3(1000, 1000, 1000);
    }
}
