/*
 * Runs the loading screen: the panel starts hidden at zero scale, and SetScene shows it and loads
 * the "UI" scene asynchronously. While the load runs, loadScene feeds its progress each frame to
 * SetProgress, which updates the fill bar, the percentage text and the colour of the
 * Container/Cube mesh. SetInit waits, one frame at a time, until that cube exists and then turns
 * on its renderer.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginUI : MonoBehaviour
{
    //创建对象
    public GameObject go;
    /// <summary>
    /// Static handle to this component, set in Awake.
    /// </summary>
    public static LoginUI loginUI;
    private GameObject parentGO;
    private GameObject canvas;

    /// <summary>
    /// Static record of the mode ("AR" or "VR") passed to the last SetScene call.
    /// </summary>
    public static string value;

    private Text loginText;
    private Image filledImage;
    private AsyncOperation async;

    private float time;

    private void Awake()
    {
        parentGO = this.gameObject;    //父物体
        loginUI = parentGO.GetComponent<LoginUI>();    //父脚本

        canvas = GameObject.Find("Canvas").gameObject;
        filledImage = parentGO.transform.Find("FilledImage/Image").GetComponent<Image>();    //条状图
        loginText = parentGO.transform.Find("Text").GetComponent<Text>();               //文本

        StartCoroutine(SetInit());
        parentGO.transform.localScale = Vector3.zero;
    }
    IEnumerator SetInit()
    {
        yield return 1;
        // Polls every frame until Container/Cube appears, because go is only assigned once the
        // cube can be found.
        while(GameObject.Find("Container/Cube") == null)
        {
            yield return 1;
        }
         go = GameObject.Find("Container/Cube").gameObject;
       go.GetComponent<MeshRenderer>().enabled = true;
    }
    void Start()
    {
    }

    void FixedUpdate()
    {
    }

    IEnumerator loadScene()
    {
        async = SceneManager.LoadSceneAsync("UI");   //设置异步加载，这个方法返回一个AsyncOpration值
        

        while (!async.isDone) //判断掉异步任务是否是在进行当中
        {
            //设置进度条当中的数值
            SetProgress(async.progress);
            yield return 1;
        }
    }

    //设置进度条当中的数值

    public void SetProgress(float _progressFloat)
    {
        filledImage.fillAmount = _progressFloat;
        // Colour bands: up to 0.3, up to 0.6 and up to 0.9 each get their own colour; above 0.9
        // the cube keeps the last colour set.
        if (filledImage.fillAmount <= 0.3f)
        {
            go.GetComponent<MeshRenderer>().materials[0].color = new Color(0.3019608f, 0.7882353f, 0.9058824f);
        }
        else if (filledImage.fillAmount <= 0.6f)
        {
            go.GetComponent<MeshRenderer>().materials[0].color = new Color(0.2862745f, 0.509804f, 0.8196079f);
        }
        else if (filledImage.fillAmount <= 0.9f)
        {
            go.GetComponent<MeshRenderer>().materials[0].color = new Color(0.1058824f, 0.6313726f, 0.8196079f);
        }
        // The percentage is truncated, not rounded: 0.456 shows "45%".
        loginText.text = ((int)(filledImage.fillAmount * 100)).ToString() + "%";
    }

    public void SetData(float _progressFloat)
    {
        SetProgress(_progressFloat);
    }

    /// <summary>
    /// The panel becomes visible before the load starts. "AR" writes the project XML with "ar" and
    /// also the UI XML; "VR" writes only the project XML with "vr".
    /// </summary>
    public void SetScene(string _value,string _name,bool isBo)
    {
        parentGO.transform.localScale = Vector3.one;

        StartCoroutine(loadScene());

        string[] str = _name.Split('/');

        value = _value;
        if(_value == "AR")
        {
            CreateXml.CreateInstance().GetCreateXml(_name, "ar");
            UICreateXml.CreateInstance().createXml();
        }
        if (_value == "VR")
        {
            CreateXml.CreateInstance().GetCreateXml(_name, "vr");
        }
    }
}
