using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;
using System.Text.RegularExpressions;

public class SoundUI : MonoBehaviour
{
    /// <summary>
    /// Points at the SoundUI on this GameObject once Awake has run, so other scripts reach the
    /// panel through it.
    /// </summary>
    public static SoundUI Instance;
    public InputField nameInputField;//音频的地址
    private GameObject parentGO;//自身
    private Slider volumeSlider;//音量组件
    private Button playButton, pauseButton, stopButton;//按钮组件
    private Button selectButton;// 选择按钮
    private Text volumeText;//音量大小
    private GameObject sourceObj;//要显示属性的物体
    private GameObject createObj;//克隆体
    private GameObject createdObj;//克隆体2

    /// <summary>
    /// Shared by every instance and never reset, so clone names keep counting up (1, 2, 3…) across
    /// all Create calls.
    /// </summary>
    private static int sum = 1;
    private void Awake()
    {
        parentGO = gameObject;
        playButton = parentGO.transform.Find("PlayButton").GetComponent<Button>();
        pauseButton = parentGO.transform.Find("PauseButton").GetComponent<Button>();
        stopButton = parentGO.transform.Find("StopButton").GetComponent<Button>();
        selectButton= parentGO.transform.Find("SelectButton").GetComponent<Button>();
        Instance = parentGO.GetComponent<SoundUI>();
        nameInputField = parentGO.transform.Find("NameInputField").GetComponent<InputField>();
        volumeSlider = parentGO.transform.Find("VolumeSlider").GetComponent<Slider>();
        volumeText = parentGO.transform.Find("VolumeText").GetComponent<Text>();
        // Template that Create clones; the lookup path must exist in the scene when Awake runs.
        createObj = GameObject.Find("ParentObjcopy/sounds.mp3").gameObject;
        stopButton.gameObject.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
        // Setting the field's text, including from SetOBJ, reloads the audio, resets the buttons
        // to the play state and stores the path with a "Source/" prefix under the object's UUID.
        nameInputField.onValueChanged.AddListener((var) =>
        {
            //选中状态检查
            playButton.interactable = true;
            pauseButton.interactable = false;
            playButton.transform.localScale = new Vector3(1, 1, 1);
            pauseButton.transform.localScale = new Vector3(0, 0, 0);
            sourceObj.GetComponent<MusicPlayer>().load(StringToUTF8(nameInputField.text));
            sourceObj.GetComponent<MusicPlayer>().is_onplay = false;
            NeedJson.Instance.SetPathList(StartScript.GetUUID(sourceObj), "Source/" + nameInputField.text);
        });
        //设置播放按钮的事件
        playButton.onClick.AddListener(() =>
        {
            playButton.interactable = false;
            pauseButton.interactable = true;
            stopButton.interactable = true;
            // Buttons are hidden by scaling to zero rather than deactivating, so they stay active
            // while swapped in place.
            playButton.transform.localScale = new Vector3(0, 0, 0);
            pauseButton.transform.localScale = new Vector3(1, 1, 1);
            sourceObj.GetComponent<MusicPlayer>().is_onplay = true;
            if (sourceObj.GetComponent<MusicPlayer>().is_onplay)
            {
                sourceObj.GetComponent<MusicPlayer>().play();
                volumeSlider.value = sourceObj.GetComponent<MusicPlayer>().GetVolume();
                // The volume is shown as a truncated percentage: 0.756 becomes (int)75.6 = 75,
                // giving "75%".
                volumeText.text = (((int)(sourceObj.GetComponent<MusicPlayer>().GetVolume() * 100)).ToString()) + "%";
            }
        });
        //暂停
        pauseButton.onClick.AddListener(() =>
        {
            //选中状态检查
            playButton.interactable = true;
            pauseButton.interactable = false;
            // Stop is disabled while paused, so stop is only available after play.
            stopButton.interactable = false;
            playButton.transform.localScale = new Vector3(1, 1, 1);
            pauseButton.transform.localScale = new Vector3(0, 0, 0);
            sourceObj.GetComponent<MusicPlayer>().pause();
            sourceObj.GetComponent<MusicPlayer>().is_onplay = false;
        });
        //停止
        stopButton.onClick.AddListener(() =>
        {
            //选中状态检查
            playButton.interactable = true;
            // Unlike pause, stop leaves the button scales alone and only changes interactability.
            pauseButton.interactable = true;
            stopButton.interactable = false;
            sourceObj.GetComponent<MusicPlayer>().stop();
            sourceObj.GetComponent<MusicPlayer>().is_onplay = false;
        });
        //音量滑块
        volumeSlider.onValueChanged.AddListener((var) =>
        {
            sourceObj.GetComponent<MusicPlayer>().SetVolume(volumeSlider.value);
            volumeText.text = (((int)(volumeSlider.value * 100)).ToString()) + "%";
        });

        //打开选择窗口
        selectButton.onClick.AddListener(() =>
        {
            // Hands the path field to the selection window, which can then write the chosen file
            // back into it.
            SelectSpritetUI.Instance.SetSound(nameInputField);
        });

    }

    /// <summary>
    /// Loads a path the same way the path field's listener does, but leaves the buttons and the
    /// field text unchanged.
    /// </summary>
    public void SetAudio(string url)
    {
        Debug.Log(url);
        sourceObj.GetComponent<MusicPlayer>().load(StringToUTF8(url));
        sourceObj.GetComponent<MusicPlayer>().is_onplay = false;
        NeedJson.Instance.SetPathList(StartScript.GetUUID(sourceObj), "Source/" + url);
    }

    // Update is called once per frame
    void Update()
    {
    }
    //在目录创建一个音频预制体
    public GameObject Create()
    {
        GameObject go = Instantiate(createObj);
        // With an attribute value of "Sound", the first clone is named "Sound1" and the next
        // "Sound2".
        go.name = GetTable.GetAttribute("sounds") + sum++;
        createdObj = go;
        go.GetComponent<MusicPlayer>().path = string.Empty;
        if (go.GetComponent<MusicPlayer>().is_onplay)
        {
            go.GetComponent<MusicPlayer>().play();
        }

        // Empty child objects whose names carry key:value metadata (model, save flag, a fresh GUID
        // as uuid, sync flag) that GetUUID and the save code can read back.
        GameObject sourceT = new GameObject("model:sounds.mp3");
        sourceT.transform.SetParent(go.transform);

        GameObject sourceN = new GameObject("needsave:true");
        sourceN.transform.SetParent(go.transform);

        GameObject sourceU = new GameObject("uuid:" + Guid.NewGuid().ToString());
        sourceU.transform.SetParent(go.transform);

        GameObject sourceS = new GameObject("synchro:false");
        sourceS.transform.SetParent(go.transform);

        go.SetActive(true);
        go.GetComponent<MeshRenderer>().enabled = true;
        go.GetComponent<BoxCollider>().enabled = true;
        ParentObj.Instance.SetParent(null, go);
        // Position and scale are set after reparenting, so they are relative to the new parent.
        go.transform.localPosition = Vector3.one;
        go.transform.localScale = Vector3.one;

        // Binds the panel to the new clone; its path was cleared, so the field shows empty.
        SetOBJ(go);

        return go;
    }

    public void SetOBJ(GameObject go)
    {
        parentGO.SetActive(true);
        // sourceObj must be assigned before the text is set on the next line, because a text
        // change runs the field listener, which uses sourceObj.
        sourceObj = go;
        nameInputField.text = sourceObj.GetComponent<MusicPlayer>().path;
        // Status -1 and 1 show the play button and 0 shows pause; any other value leaves the
        // buttons as they were.
        if (sourceObj.GetComponent<MusicPlayer>().play_status == -1)
        {
            playButton.interactable = true;
            pauseButton.interactable = false;
            playButton.transform.localScale = new Vector3(1, 1, 1);
            pauseButton.transform.localScale = new Vector3(0, 0, 0);
        }
        if (sourceObj.GetComponent<MusicPlayer>().play_status == 0)
        {
            playButton.interactable = false;
            pauseButton.interactable = true;
            playButton.transform.localScale = new Vector3(0, 0, 0);
            pauseButton.transform.localScale = new Vector3(1, 1, 1);
        }
        if (sourceObj.GetComponent<MusicPlayer>().play_status == 1)
        {
            playButton.interactable = true;
            pauseButton.interactable = false;
            playButton.transform.localScale = new Vector3(1, 1, 1);
            pauseButton.transform.localScale = new Vector3(0, 0, 0);
        }
        volumeSlider.value = sourceObj.GetComponent<MusicPlayer>().GetVolume();
        volumeText.text = (((int)(sourceObj.GetComponent<MusicPlayer>().GetVolume() * 100)).ToString()) + "%";
    }

    #region 格式的转换
    //string转UTF8格式的字符串
    public string StringToUTF8(string s)
    {
        // Round-trips through UTF-8, so well-formed text comes back equal; unpaired surrogates
        // come back as U+FFFD.
        byte[] bytes = Encoding.UTF8.GetBytes(s);
        return Encoding.UTF8.GetString(bytes);
    }

    #region 将汉字转化为Unicode格式的字符串
    /// <summary> 
    ///将字符串中的每个字符转化为Unicode格式的字符串 
    /// </summary> 
    /// <param name="s">原始字符串 string</param> 
    /// <returns>Unicode字符串 string</returns> 
    public static string StringToUnicode(string s)
    {
        char[] ss = s.ToCharArray();
        byte[] ab;
        StringBuilder strB = new StringBuilder();
        for (int i = 0; i < ss.Length; i++)
        {
            ab = Encoding.Unicode.GetBytes(ss[i].ToString());
            strB.Append(String.Format("\\u{0:X2}{1:X2}", ab[1], ab[0]));
        }
        return strB.ToString();
    }
    #endregion
    #region unity中Unicode格式的字符串转换成中文 
    public static string UnicodeToGB(string text)
    {
        // \w also matches letters that are not hex digits and '_', and Convert.ToInt32 then throws
        // FormatException.
        MatchCollection mc = Regex.Matches(text, @"\\u([\w]{4})");
        if (mc != null && mc.Count > 0)
        {
            foreach (Match ma in mc)
            {
                string v = ma.Value;
                string word = v.Substring(2);
                byte[] codes = new byte[2];
                int code = Convert.ToInt32(word.Substring(0, 2), 16);
                int code2 = Convert.ToInt32(word.Substring(2), 16);
                codes[0] = (byte)code2;
                codes[1] = (byte)code;
                // Replace swaps every copy of the same escape at once, so later matches with the
                // same value find nothing left to replace.
                text = text.Replace(v, Encoding.Unicode.GetString(codes));
            }
        }
        return text;
    }
    #endregion

    #endregion
}
