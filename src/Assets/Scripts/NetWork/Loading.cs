/*
 * Shows a loading overlay with a percentage label and two looping icon animations, then loads a
 * scene asynchronously. SetScene and SetLoadProjectScene both show the overlay, restart the icon
 * coroutines and start a coroutine that polls an AsyncOperation every frame and writes its
 * progress to the shared label. SetScene first prepares XML data in "ar" or "vr" mode. SetProgress
 * lets other code set the label directly.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Loading : MonoBehaviour
{
    private GameObject parentGO;
    private AsyncOperation async;//用来进行场景进度
    private Text loginText;

    public Image ima1;
    public Image ima2;

    private void Awake()
    {
        parentGO = this.gameObject;
        // The overlay needs a child named "Text" with a Text component, or this lookup fails in
        // Awake.
        loginText = transform.Find("Text").GetComponent<Text>();
    }
    // Use this for initialization
    void Start ()
    {
        StartCoroutine(LoadingDGIE(ima1.gameObject));
        StartCoroutine(LoadingDGIE(ima2.gameObject));
    }
	
	// Update is called once per frame
	void Update ()
    {
    }

    public void SetProgress(float _progressFloat)
    {
        if (parentGO.activeSelf == false)
        {
            parentGO.SetActive(true);
            loginText.gameObject.SetActive(true);
        }
        // Percent is truncated, not rounded: 0.456 gives "45%".
        loginText.text = (int)(_progressFloat * 100) + "%";
    }

    public void SetScene(string _name, bool is_ar)
    {
        parentGO.SetActive(true);
        loginText.gameObject.SetActive(true);
        StopCoroutine(LoadingDGIE(ima1.gameObject));
        StopCoroutine(LoadingDGIE(ima2.gameObject));
        StartCoroutine(LoadingDGIE(ima1.gameObject));
        StartCoroutine(LoadingDGIE(ima2.gameObject));
        if (is_ar)
        {
            CreateXml.CreateInstance().GetCreateXml(_name, "ar");
            UICreateXml.CreateInstance().createXml();
        }
        if (!is_ar)
        {
           CreateXml.CreateInstance().GetCreateXml(_name, "vr");
        }
        StartCoroutine(LoadUIScene());
    }

    public void SetLoadProjectScene()
    {
        parentGO.SetActive(true);
        StopCoroutine(LoadingDGIE(ima1.gameObject));
        StopCoroutine(LoadingDGIE(ima2.gameObject));
        StartCoroutine(LoadingDGIE(ima1.gameObject));
        StartCoroutine(LoadingDGIE(ima2.gameObject));
        StartCoroutine(LoadProjectScene());
    }

    /// <summary>
    /// Each run flips scale between 0.5 and 1 and mirrors the local position across one axis. An
    /// icon starting at (10,10) goes to (10,-10), (-10,-10), (-10,10) and back, gaining 90 degrees
    /// of z rotation per step. A position with x or y exactly zero matches no branch and stays
    /// where it is.
    /// </summary>
    IEnumerator LoadingDGIE(GameObject go)
    {
        Vector3 vectPos = go.transform.localPosition;
        Vector3 vectSca = go.transform.localScale;

        if (vectSca.x > 0.9f)
            vectSca = new Vector3(0.5f, 0.5f, 0.5f);
        else
            vectSca = Vector3.one;

        //一直运动
        if (vectPos.x > 0 && vectPos.y > 0)
            vectPos = new Vector3(vectPos.x, -vectPos.y, vectPos.z);
        else if (vectPos.x > 0 && vectPos.y < 0)
            vectPos = new Vector3(-vectPos.x, vectPos.y, vectPos.z);
        else if (vectPos.x < 0 && vectPos.y < 0)
            vectPos = new Vector3(vectPos.x, -vectPos.y, vectPos.z);
        else if (vectPos.x < 0 && vectPos.y > 0)
            vectPos = new Vector3(-vectPos.x, vectPos.y, vectPos.z);

        go.transform.DOLocalMove(vectPos, 0.7f).SetEase(Ease.OutQuad);
        go.transform.DOScale(vectSca, 0.7f).SetEase(Ease.OutQuad);
        go.transform.DORotate(new Vector3 (0,0 ,90), 0.7f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad);
        // The 0.9 s wait outlasts the 0.7 s tweens, so the next run reads the finished position
        // and scale.
        yield return new WaitForSeconds(0.9f);
        StopCoroutine(LoadingDGIE(go));
        StartCoroutine(LoadingDGIE(go));
    }

    IEnumerator LoadUIScene()
    {
        async = SceneManager.LoadSceneAsync("UI");
        // yield return 1 waits one frame per poll; the label keeps the last progress shown before
        // the scene switches.
        while (!async.isDone)
        {
            loginText.text = (int)(async.progress * 100) + "%";
            yield return 1;
        }
    }

    IEnumerator LoadProjectScene()
    {
        async = SceneManager.LoadSceneAsync("Project");
        while (!async.isDone)
        {
            loginText.text = (int)(async.progress * 100) + "%";
            yield return 1;
        }
    }
 }
