/*
 * Drives one video surface on a mesh. Awake finds the child MediaPlayer and its ApplyToMesh. Load
 * opens either a URL or a StreamingAssets file chosen by name. SetVideo copies a template mesh
 * from VideoManager.Instance, and Video_Play routes the player's output onto this object's
 * renderer. Video_Stop detaches the renderer, hides the player and clears its path.
 */
using System;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using Text = UnityEngine.UI.Text;
using System.Text.RegularExpressions;

public class VideoModel : MonoBehaviour
{
    public string id;
    public string url;
    public VideoShapeType shape;
    public bool isLoop;
    public VideoTriggerType trigger;
    public string relationObjectID;
    public bool isOpen;
    public bool isPause;

    public MediaPlayer mediaPlayer;
    public ApplyToMesh applyToMesh_Target;
    /// <summary>
    /// Matches strings that carry an http, https, ftp or file scheme; anything else is treated as a
    /// local file name.
    /// </summary>
    private Regex testingUrl = new Regex(@"(https?|ftp|file)://[-A-Za-z0-9+&@#/%?=~_|!:,.;]+[-A-Za-z0-9+&@#/%=~_|]");

    private void Awake()
    {
        mediaPlayer = transform.Find("MediaPlayer").GetComponent<MediaPlayer>();
        applyToMesh_Target = mediaPlayer.GetComponent<ApplyToMesh>();
    }
    void Start()
    {
        // SetVideo later reads a MeshCollider, so a BoxCollider is swapped for one here.
        if (null != GetComponent<BoxCollider>())
        {
            Destroy(GetComponent<BoxCollider>());
            gameObject.AddComponent<MeshCollider>();
        }

        if (GetComponent<MeshRenderer>().materials[0].shader.name == "Standard")
        {
            GetComponent<MeshRenderer>().materials[0].shader = Shader.Find("Standard (Specular setup)2");
        }
    }

    public void Load(string fileName)
    {
        url = fileName;
        try
        {
            // A path such as C:\clips\a.mp4 has no scheme, so it becomes C:/clips/a.mp4, splits to
            // a.mp4, and opens btn_path + "Avi/a.mp4" under StreamingAssets.
            if (testingUrl.IsMatch(url))
            {
                mediaPlayer.gameObject.SetActive(true);
                // The last argument is false, so nothing plays until Video_Play is called.
                mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, url, false);

            }

            else
            {
                mediaPlayer.gameObject.SetActive(true);
                url = url.Replace('\\', '/');
                string[] _url = url.Split('/');
                string finallystr = _url[_url.Length - 1];
                mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, EditProjectUI.btn_path + "Avi/" + finallystr, false);
            }
        }
        catch (Exception e)
        {
            // Failures are logged as warnings and not rethrown.
            Debug.LogWarning(e.Message);
            mediaPlayer.Stop();
        }
    }

    public void SetVideo()
    {
        // SetVideo needs VideoManager.Instance to be set before the switch below reads its
        // template meshes.
        GameObject obj = AssetBundleManager.Instance.GetObjName("VideoManager");
        obj.name = "VideoManager";
        switch (shape)
        {
            case VideoShapeType.Plane:
                gameObject.GetComponent<MeshFilter>().mesh = VideoManager.Instance.planeObject.GetComponent<MeshFilter>().mesh;
                gameObject.GetComponent<MeshCollider>().sharedMesh = VideoManager.Instance.planeObject.GetComponent<MeshCollider>().sharedMesh;
                break;
            case VideoShapeType.Sphere:
                gameObject.GetComponent<MeshFilter>().mesh = VideoManager.Instance.sphereObject.GetComponent<MeshFilter>().mesh;
                gameObject.GetComponent<MeshCollider>().sharedMesh = VideoManager.Instance.sphereObject.GetComponent<MeshCollider>().sharedMesh;
                break;
            case VideoShapeType.Cube:
                gameObject.GetComponent<MeshFilter>().mesh = VideoManager.Instance.cubeObject.GetComponent<MeshFilter>().mesh;
                gameObject.GetComponent<MeshCollider>().sharedMesh = VideoManager.Instance.cubeObject.GetComponent<MeshCollider>().sharedMesh;
                break;
        }
    }

    public void Video_Play()
    {
        // Points the player's output at this renderer on every play, because Video_Stop clears it.
        applyToMesh_Target._mesh = gameObject.GetComponent<MeshRenderer>();
        mediaPlayer.Play();
    }

    public void StopPlay()
    {
        // Control can be null before a video is opened, so it is checked before IsPlaying is
        // called.
        if (mediaPlayer.Control != null && mediaPlayer.Control.IsPlaying())
        {
            mediaPlayer.Stop();
        }
    }
    public void Video_Stop()
    {
        applyToMesh_Target._mesh = null;

        mediaPlayer.gameObject.SetActive(false);

        mediaPlayer.m_VideoPath = null;
        mediaPlayer.Stop();

    }
}
