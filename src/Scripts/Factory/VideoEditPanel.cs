/*
 * Edits one video object in the scene through a UI panel: it creates video objects from a
 * template, binds the panel to one, and pushes the panel's fields back into that object's
 * VideoModel. SetOBJ is the entry point: it caches the object's MediaPlayer, ApplyToMesh and
 * VideoModel, and every later handler uses those references, so none of them may run before a
 * video is bound. The play, pause and stop handlers share isOpen and isPause with the model, so
 * reselecting an object restores its playback state through RestorePanelData. While a video is
 * open, the editing controls are locked and only a stop unlocks them.
 */
using System;
using System.Collections;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class VideoEditPanel : MonoBehaviour
{
    private GameObject parentGO;
    private GameObject createObj;
    private Button addVideoButton;
    private Toggle stopToggle;

    public static VideoEditPanel Instance;
    public string str;
    public GameObject videoObject;
    public VideoModel operationVideoModel;
    public MediaPlayer mediaPlayer;
    public ApplyToMesh applyToMesh_Target;

    public InputField input_path;
    public Dropdown dropDown_shape;
    public Toggle toggle_loop;
    public Toggle trigger_auto;
    public Toggle trigger_toObject;
    public VideoTriggerType triggerType;
    public InputField input_objectID;

    public Toggle toggle_play;
    public Toggle toggle_pause;
    public Toggle toggle_stop;
    public Slider slider_progress;

    public Text tex;

    public bool isOpen;
    public bool isPause;

    private static UnityEngine.Events.UnityAction uj;

    private Regex testingUrl = new Regex( @"(https?|ftp|file)://[-A-Za-z0-9+&@#/%?=~_|!:,.;]+[-A-Za-z0-9+&@#/%=~_|]");
    private static int sum = 1;

    void Awake()
    {
        Instance = GetComponent<VideoEditPanel>();
        parentGO = gameObject;

        // Template that Create clones for every new video object, resolved once by its scene path.
        createObj = GameObject.Find("ParentObjcopy/VideoObject.avi").gameObject;
        addVideoButton = parentGO.transform.Find("AddVideoButton").GetComponent<Button>();
        stopToggle = parentGO.transform.Find("PlayPanel/Toggle_Stop").GetComponent<Toggle>();
        slider_progress = parentGO.transform.Find("PlayPanel/Slider").GetComponent<Slider>();
        slider_progress.value = 1;

        // Despite its field name, this slider drives playback volume: the value is stored on the
        // MediaPlayer and also applied to the live control when one exists.
        slider_progress.onValueChanged.AddListener((arg0 => {  
            mediaPlayer.m_Volume = arg0;
            if(mediaPlayer.Control != null)
                mediaPlayer.Control.SetVolume(arg0);
        }));
    }

    void Start()
    {
        // Makes sure a VideoManager exists, because DropdownShape copies its plane, sphere and
        // cube meshes.
        if (GameObject.Find("VideoManager") == null)
        {
            GameObject obj = AssetBundleManager.Instance.GetObjName("VideoManager");
            obj.name = "VideoManager";
        }

        addVideoButton.onClick.AddListener(delegate ()
        {
            SelectSpritetUI.Instance.SetAvi(null);
        });
        input_path.onEndEdit.AddListener(delegate (string path)
        {
            // The current url is saved before loading so that a rejected path can be reverted:
            // entering a non-URL restores both the field and the model to the previous url.
            str = operationVideoModel.url;
            operationVideoModel.Load(path);
            Debug.Log(path);
            Debug.Log(StartScript.WindowsToIOS(path.ToLower()).Contains(StartScript.WindowsToIOS(EditProjectUI.btn_path.ToLower())));
            if (RegexUtil.IsURL(path))
            {
                // The path is recorded under the object's uuid only after the media player reports
                // a result.
                if (mediaPlayer.is_result)
                {
                    NeedJson.Instance.SetPathList(StartScript.GetUUID(videoObject), path);
                }
            }
            else
            {
                input_path.text = str;
                operationVideoModel.Load(str);
            }
        });
    }

    /// <summary>
    /// Applies a url chosen elsewhere, turns the stop toggle on and then stops, so any open video
    /// is closed before the new source is played.
    /// </summary>
    public void SetUrl(string _url)
    {
        input_path.text = _url;
        videoObject.GetComponent<VideoModel>().Load(_url);
        stopToggle.isOn = true;
        if (mediaPlayer.is_result)
        {
            NeedJson.Instance.SetPathList(StartScript.GetUUID(videoObject), _url);
        }
        Video_Stop();
    }

    public void SetOBJ(GameObject _video)
    {
        if (_video != null)
        {
            videoObject = _video;
            // The MediaPlayer child is activated before its components are fetched.
            videoObject.transform.Find("MediaPlayer").gameObject.SetActive(true);
            mediaPlayer = _video.transform.Find("MediaPlayer").GetComponent<MediaPlayer>();
            applyToMesh_Target = mediaPlayer.GetComponent<ApplyToMesh>();

            operationVideoModel = _video.GetComponent<VideoModel>();

            RestorePanelData(operationVideoModel);

            // In AR mode the shape and loop controls are hidden; elsewhere they are shown again.
            if (EditProjectUI.is_ar)
            {
                dropDown_shape.gameObject.SetActive(false);
                toggle_loop.gameObject.SetActive(false);
            }
            else
            {
                dropDown_shape.gameObject.SetActive(true);
                toggle_loop.gameObject.SetActive(true);
            }

            parentGO.SetActive(true);
        }
    }

    /// <summary>
    /// Builds a new video object from the template and binds the panel to it. The empty children
    /// carry key:value metadata in their names (model, needsave, uuid, synchro), and the uuid child
    /// repeats the fresh Guid set on the VideoModel.
    /// </summary>
    public GameObject Create()
    {
        GameObject go = Instantiate(createObj);
        go.GetComponent<VideoModel>().id = Guid.NewGuid().ToString();
        // sum is static and starts at 1, so the first object is named with the "video" attribute
        // text followed by 1, the next by 2, and so on across all panel instances.
        go.name = GetTable.GetAttribute("video")+(sum++);
        new GameObject { name = "model:VideoObject.avi" }.transform.SetParent(go.transform);
        new GameObject { name = "needsave:true" }.transform.SetParent(go.transform);
        new GameObject { name = "uuid:" + go.GetComponent<VideoModel>().id }.transform.SetParent(go.transform);
        new GameObject { name = "synchro:false" }.transform.SetParent(go.transform);
        go.SetActive(true);
        go.GetComponent<MeshRenderer>().enabled = true;
        go.GetComponent<MeshCollider>().enabled = true;
        ParentObj.Instance.SetParent(null, go);

        // Set after reparenting, so these are positions relative to the new parent.
        go.transform.localPosition = Vector3.one;
        go.transform.localScale = Vector3.one;
        SetOBJ(go);
        return go;
    }

    /// <summary>
    /// Only the toggle being switched on acts, so the call made when a toggle turns off cannot
    /// overwrite the trigger.
    /// </summary>
    public void Trigger_Auto()
    {
        if (trigger_auto.isOn)
        {
            triggerType = VideoTriggerType.Auto;
            operationVideoModel.trigger = VideoTriggerType.Auto;
            input_objectID.interactable = false;
        }
    }

    public void Trigger_ToObject()
    {
        if (trigger_toObject.isOn)
        {
            triggerType = VideoTriggerType.ToObject;
            operationVideoModel.trigger = VideoTriggerType.ToObject;
            input_objectID.interactable = true;
        }
    }

    public void InputObjectIDChange()
    {
        operationVideoModel.relationObjectID = input_objectID.text;
    }

    /// <summary>
    /// The first play opens the source and locks the controls; later calls, such as a resume after
    /// a pause, only call Play again.
    /// </summary>
    public void Video_Play()
    {
        if (toggle_play.isOn)
        {
            if (!isOpen)
            {
                applyToMesh_Target._mesh = videoObject.GetComponent<MeshRenderer>();

                SetControlsInteractable(false);
                isOpen = true;
                operationVideoModel.isOpen = isOpen;
                
                mediaPlayer.m_Loop = toggle_loop.isOn;
               try
                {
                    if (testingUrl.IsMatch(input_path.text))
                    {
                        mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, input_path.text, true);
                    }
                    else
                    {
                        mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, input_path.text, true);
                    }

                }
                catch (Exception e)
                {
                    Debug.LogWarning(e.Message);
                    toggle_stop.isOn = true;
                    Video_Stop();
                }
            }
            
            mediaPlayer.Play();
        }
    }

    IEnumerator GetDoTweent()
    {
        tex.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        yield return new WeakReference(2);
        tex.GetComponent<DOTweenAnimation>().DOPlayForward();
    }
    public void Video_Pause()
    {
        if (toggle_pause.isOn)
        {
            videoObject.GetComponent<VideoModel>().isPause = true;
            isPause = true;
            mediaPlayer.Pause();
        }
    }

    /// <summary>
    /// Unlocks the controls at once, but the close itself runs as a coroutine, so isOpen stays true
    /// until CloseVideo finishes.
    /// </summary>
    public void Video_Stop()
    {
        if (toggle_stop.isOn)
        {
            SetControlsInteractable(true);

            if (isOpen)
            {
                StartCoroutine(CloseVideo());
            }
        }
    }

    /// <summary>
    /// The mesh is detached and isOpen cleared only 0.1 seconds after the player is closed.
    /// </summary>
    IEnumerator CloseVideo()
    {
        mediaPlayer.CloseVideo();
        yield return new WaitForSeconds(0.1f);
        applyToMesh_Target._mesh = null;
        isOpen = false;
        operationVideoModel.isOpen = isOpen;
    }

    /// <summary>
    /// Enabling unlocks the object ID field only when the ToObject trigger is selected; disabling
    /// always locks it.
    /// </summary>
    void SetControlsInteractable(bool interactable)
    {
        input_path.interactable = interactable;
        dropDown_shape.interactable = interactable;
        toggle_loop.interactable = interactable;
        trigger_auto.interactable = interactable;
        trigger_toObject.interactable = interactable;

        if (interactable)
        {
            if (trigger_toObject.isOn)
            {
                input_objectID.interactable = interactable;
            }
        }
        else
        {
            input_objectID.interactable = interactable;
        }
    }

    public void DropdownShape()
    {
        // A BoxCollider is swapped for a MeshCollider, because each shape case below assigns the
        // mesh collider's sharedMesh.
        if (videoObject.GetComponent<BoxCollider>() != null)
        {
            Destroy(videoObject.GetComponent<BoxCollider>());
            if(videoObject.GetComponent<MeshCollider>() == null)
            {
                videoObject.AddComponent<MeshCollider>();
            }
        }
        // Index 0 is a plane, 1 a sphere and 2 a cube, each copied from VideoManager's templates;
        // any other index keeps the current mesh.
        switch (dropDown_shape.value)
        {
            case 0:
                videoObject.GetComponent<MeshFilter>().mesh = VideoManager.Instance.planeObject.GetComponent<MeshFilter>().mesh;
                videoObject.GetComponent<MeshCollider>().sharedMesh = VideoManager.Instance.planeObject.GetComponent<MeshCollider>().sharedMesh;
                operationVideoModel.shape = VideoShapeType.Plane;
                break;
            case 1:
                videoObject.GetComponent<MeshFilter>().mesh = VideoManager.Instance.sphereObject.GetComponent<MeshFilter>().mesh;
                videoObject.GetComponent<MeshCollider>().sharedMesh = VideoManager.Instance.sphereObject.GetComponent<MeshCollider>().sharedMesh;
                operationVideoModel.shape = VideoShapeType.Sphere;
                break;
            case 2:
                videoObject.GetComponent<MeshFilter>().mesh = VideoManager.Instance.cubeObject.GetComponent<MeshFilter>().mesh;
                videoObject.GetComponent<MeshCollider>().sharedMesh = VideoManager.Instance.cubeObject.GetComponent<MeshCollider>().sharedMesh;
                operationVideoModel.shape = VideoShapeType.Cube;
                break;
        }
    }

    public void Video_Loop()
    {
        if (toggle_loop.isOn)
        {
            operationVideoModel.isLoop = true;
        }
        else
        {
            operationVideoModel.isLoop = false;
        }
    }
    #region backUI

    /// <summary>
    /// Copies a model into the panel: the shape enum's integer value becomes the dropdown index,
    /// and when the video is open the controls are locked and play is shown as on.
    /// </summary>
    public void RestorePanelData(VideoModel videoModel)
    {
        input_path.text = videoModel.url;
        dropDown_shape.value = (int)(videoModel.shape);
        toggle_loop.isOn = videoModel.isLoop;

        if (videoModel.trigger == VideoTriggerType.Auto)
        {
            trigger_auto.isOn = true;
        }
        else if (videoModel.trigger == VideoTriggerType.ToObject)
        {
            trigger_toObject.isOn = true;
            input_objectID.text = videoModel.relationObjectID;
        }

        isOpen = videoModel.isOpen;
        isPause = videoModel.isPause;

        // For a closed video, stop is shown as on, and pause keeps the model's paused flag.
        if (isOpen)
        {
            SetControlsInteractable(false);
            toggle_play.isOn = true;
        }
        else
        {
            toggle_play.isOn = false;
            toggle_pause.isOn = isPause;
            toggle_stop.isOn = true;
        }
    }
    #endregion
}
