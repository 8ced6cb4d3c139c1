/*
 * Drives the editor panel for one audio button, the object held in textureObj. Awake looks up the
 * child controls by name, and Start wires their listeners. SetOBJ binds a button and its
 * MusicPlayer, then fills the fields from that button's entry in ARCompileUI.Instance.musicButDic.
 * Later edits to the fields write back into the same entry and into NeedJson's path list. SetData
 * turns an entry into a UICreateXml record and saves it, and GetData puts a saved record back into
 * the fields. Play, stop and the volume handler all use the musicPlayer that SetOBJ sets, so
 * SetOBJ must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioUI : MonoBehaviour
{
    /// <summary>
    /// Record last built by SetData or handed in by GetData.
    /// </summary>
    public UICreateXml.xmlData uiXmlData;
    public static AudioUI Instance;
    /// <summary>
    /// Button being edited; it is also the key into musicButDic and the Image that receives the
    /// chosen texture.
    /// </summary>
    public GameObject textureObj;
    // 本UI物体
    GameObject parentGO;
    /// <summary>
    /// Taken from textureObj in SetOBJ; null until then.
    /// </summary>
    MusicPlayer musicPlayer;
    ARCompileUI.MusicAttribute musicAttribute;
    Text volumeText;
    string str;
    // Button按钮
    Button addVideoPathButton, addButtonTexturePathButton, playButton, stopButton, muteButton, deleteButton;
    // 滑动条
    Slider volumeSlider;
    // 下拉框
    Dropdown typeDropdown;
    // 文本输入框
    InputField videoPathInputField, buttonTextureInputField;
    private void Awake()
    {
        parentGO = gameObject;
        Instance = GetComponent<AudioUI>();
        // Children are found by exact name, so renaming one in the prefab makes the lookup fail
        // here.
        addVideoPathButton = parentGO.transform.Find("AddVideoPathButton").GetComponent<Button>();
        playButton = parentGO.transform.Find("PlayButton").GetComponent<Button>();
        stopButton = parentGO.transform.Find("StopPlayButton").GetComponent<Button>();
        muteButton = parentGO.transform.Find("MuteButton").GetComponent<Button>();
        addButtonTexturePathButton = parentGO.transform.Find("AddButtonTexturePathButton").GetComponent<Button>();
        deleteButton = parentGO.transform.Find("DeleteButton").GetComponent<Button>();
        volumeText = parentGO.transform.Find("VolumeText").GetComponent<Text>();
        volumeSlider = parentGO.transform.Find("VolumeSlider").GetComponent<Slider>();
        typeDropdown = parentGO.transform.Find("ActionDropdown").GetComponent<Dropdown>();
        videoPathInputField = parentGO.transform.Find("VideoInputField").GetComponent<InputField>();
        buttonTextureInputField = parentGO.transform.Find("ButtonTextureInputField").GetComponent<InputField>();
    }

    private void Start()
    {
        // 打开文件浏览器，添加音频
        addVideoPathButton.onClick.AddListener(() =>
        {
            SelectSpritetUI.Instance.SetSound(videoPathInputField);
        });
        // 打开文件浏览器，添加按钮纹理
        addButtonTexturePathButton.onClick.AddListener(() =>
        {
            SelectSpritetUI.Instance.SetTexture(null, string.Empty, textureObj.GetComponent<Image>(), buttonTextureInputField, true);
        });
        // 滑动条改变事件
        volumeSlider.onValueChanged.AddListener(var =>
        {
            // The slider runs 0 to 1 and the label shows a rounded percent, e.g. 0.456 becomes
            // 45.6, which "#0" turns into "46%".
            volumeText.text = (var * 100).ToString("#0") + "%";
            // The volume is written back only when the entry already has an audio path.
            if (textureObj != null &&ARCompileUI.Instance.musicButDic.ContainsKey(textureObj) && ARCompileUI.Instance.musicButDic[textureObj].Path != null )
            {
                ARCompileUI.Instance.musicButDic[textureObj].Volume = var;
                musicPlayer.SetVolume(volumeSlider.value);
            }
        });
        // 播放音频
        playButton.onClick.AddListener(() =>
        {
            // Stops any current playback before starting again.
            musicPlayer.stop();
            musicPlayer.is_onplay = true;
            playButton.interactable = false;
            stopButton.interactable = true;
            if (musicPlayer.is_onplay)
            {
                musicPlayer.play();
                // Moving the slider here fires its own listener, which writes this volume back
                // into the entry.
                volumeSlider.value = musicPlayer.GetVolume();// 初始化滑动条位置
            }
                
        });
        // 停止音频
        stopButton.onClick.AddListener(() =>
        {
            playButton.interactable = true;
            stopButton.interactable = false;
            musicPlayer.stop();
            musicPlayer.is_onplay = false;
        });
        // 删除选项
        deleteButton.onClick.AddListener(() =>
        {
            // deleteXml reads the entry's Type, so it has to run before the entry is removed from
            // musicButDic.
            UICreateXml.CreateInstance().deleteXml(ARCompileUI.Instance.musicButDic[textureObj].Type);
            ARCompileUI.Instance.attributeObjList.Remove(textureObj);
            ARCompileUI.Instance.musicButDic.Remove(textureObj);
            Destroy(textureObj);
            AttributeUI.Instance.SetARButtonAudio(null);
        });
        // 文本输入框改变
        videoPathInputField.onValueChanged.AddListener(var =>
        {
            // Every change to the text reloads the audio, including changes made by code in SetOBJ
            // and GetData.
            if (textureObj != null && musicPlayer!=null) {
                // 加载音频
                musicPlayer.load(var);
                if (ARCompileUI.Instance.musicButDic.ContainsKey(textureObj))
                {
                    ARCompileUI.Instance.musicButDic[textureObj].Path = var;
                    // The path is stored under the button's UUID.
                    NeedJson.Instance.SetPathList(StartScript.GetUUID(textureObj), var);
                }
            }
        });
        // 按钮纹理文本输入框
        buttonTextureInputField.onValueChanged.AddListener(var => {
            // "Enter text..." marks a reset placeholder. Only when the placeholder holds something
            // else is it read as the full texture path. BackPath is that path with the converted
            // btn_path prefix removed. For example, if WindowsToIOS(btn_path) gives "A/" and the
            // placeholder is "A/b.png", BackPath becomes "b.png".
            if (textureObj != null && ARCompileUI.Instance.musicButDic.ContainsKey(textureObj) && buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text != "Enter text...") {
                ARCompileUI.Instance.musicButDic[textureObj].BackName = var;
                ARCompileUI.Instance.musicButDic[textureObj].BackPath = buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text.Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
            }
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// A key whose ThisObj is null has its record deleted. Otherwise a full record is built from
    /// the entry and its object and saved under key.Type, with the three toggle paths left empty.
    /// </summary>
    public void SetData(GameObject go, ARCompileUI.MusicAttribute key)
    {
        if (key.ThisObj == null)
        {
            UICreateXml.CreateInstance().deleteXml(key.Type);
        }
        else
        {
            uiXmlData = new UICreateXml.xmlData();
            uiXmlData.PhotographToggle = string.Empty;
            uiXmlData.CameraToggle = string.Empty;
            uiXmlData.RestorationToggle = string.Empty;
            if (key.BackPath != string.Empty && key.BackPath != null)
            {
                // 存储按钮纹理路径
                uiXmlData.ButtonPath = key.BackPath;// 所选择的路径，将其复制到文件夹内，到时候用此名字加载
            }
            if (key.Path != string.Empty && key.Path != null)
            {
                // 存储文件路径
                uiXmlData.Path = key.Path;
                //音频路径为相对路径，加载其需要绝对路径
                NeedJson.Instance.SetPathList("Audio" + key.Type, "Source\\" + uiXmlData.Path);
            }
            uiXmlData.ChildCount = key.ThisObj.transform.childCount;
            uiXmlData.Name = key.Type;
            uiXmlData.ButtonName = StartScript.GetName(go);
            // Needs the object to have a parent.
            uiXmlData.Parent = key.ThisObj.transform.parent.name;
            uiXmlData.Uuid = key.Uuid;
            uiXmlData.PlayType = true;
            uiXmlData.Position = key.ThisObj.transform.localPosition;
            uiXmlData.Scale = key.ThisObj.transform.localScale;
            uiXmlData.SiblingIndex = key.ThisObj.transform.GetSiblingIndex();
            uiXmlData.Size = key.ThisObj.GetComponent<Image>().rectTransform.sizeDelta;
            uiXmlData.Type = "audio";
            uiXmlData.VolumeValue = key.Volume;
            // 储存
            UICreateXml.CreateInstance().UpdateXml(key.Type, uiXmlData, false);
        }
    }

    /// <summary>
    /// The order of steps matters. The slider and the current path text are applied before the
    /// saved path replaces the text. Setting videoPathInputField.text then fires its listener,
    /// which reloads the audio if a player is bound.
    /// </summary>
    public void GetData(UICreateXml.xmlData _uiXmlData)
    {
        uiXmlData = _uiXmlData;
        buttonTextureInputField.text = uiXmlData.ButtonName;
        textureObj.gameObject.SetActive(true);
        volumeSlider.value = uiXmlData.VolumeValue;
        if(videoPathInputField.text != null && videoPathInputField.text != string.Empty)
        {
            textureObj.GetComponent<MusicPlayer>().load(videoPathInputField.text);
        }
        if (uiXmlData.ButtonPath != string.Empty && uiXmlData.ButtonPath != null)
        {
            // The placeholder now holds the texture path, so later edits to the button text pass
            // the marker check in Start.
            buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text = uiXmlData.ButtonPath;
            ARUI.Instance.SetImgae(textureObj.GetComponent<Image>(), uiXmlData.ButtonPath);
        }
        if (uiXmlData.Path != string.Empty && uiXmlData.Path != null)
        {
            // Removes every "Source\\" from the saved path before showing it.
            videoPathInputField.text = (uiXmlData.Path.Replace("Source\\", string.Empty));
            //IOS 不需要唯一区分
            NeedJson.Instance.SetPathList("Audio" + uiXmlData.Name, "Source\\" + videoPathInputField.text);
        }
    }

    /// <summary>
    /// Binds a button for editing. The button must already be a key in musicButDic, or the indexer
    /// throws. Each field assignment below fires that field's listener.
    /// </summary>
    public void SetOBJ(GameObject _textureObj)
    {
        // 选择音频
        typeDropdown.value = 3;
        textureObj = _textureObj;
        musicPlayer = textureObj.GetComponent<MusicPlayer>();
        // The marker is reset before the text is set, so the texture listener skips this change.
        buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text = "Enter text...";
        if (ARCompileUI.Instance.musicButDic[_textureObj].BackName != null)
        {
            buttonTextureInputField.text = ARCompileUI.Instance.musicButDic[_textureObj].BackName;
        }
        else
        {
            buttonTextureInputField.text = string.Empty;
        }
        if (ARCompileUI.Instance.musicButDic[_textureObj].Path != null)
        {
            videoPathInputField.text = ARCompileUI.Instance.musicButDic[_textureObj].Path;
            volumeSlider.value = ARCompileUI.Instance.musicButDic[_textureObj].Volume;
        }
        else
        {
            // An entry with no path yet starts at full volume, shown as 100%.
            volumeSlider.value = 1;
            videoPathInputField.text = string.Empty;
        }
    }
}
