/*
 * Drives the editing panel for one video button. Awake finds the panel's child widgets by name,
 * and Start wires their listeners. SetOBJ must bind a button before play, stop or path edits work,
 * because it is the only place mediaPlayer is assigned. Edits are written to that button's entry
 * in ARCompileUI.Instance.videoButDic. SetData saves an entry to XML through UICreateXml, and
 * GetData restores the panel from a loaded record. Update keeps the button's "AnimatorObj" child
 * aligned with "ARUI/BackImage".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

using RenderHeads.Media.AVProVideo;

public class AnimatorUI : MonoBehaviour
{
	public static AnimatorUI Instance;

	public UICreateXml.xmlData uiXmlData;

	private GameObject parentGO;

	private ARCompileUI.VideoAttribute videoAttribute;

	/// <summary>
	/// Button being edited; its "AnimatorObj" child holds the MediaPlayer, and the object itself is
	/// the key into videoButDic.
	/// </summary>
	public GameObject textureObj;
	/// <summary>
	/// Assigned only in SetOBJ; the play, stop and path handlers dereference it, so SetOBJ has to
	/// run first.
	/// </summary>
	private MediaPlayer mediaPlayer;
	/// <summary>
	/// Sibling index saved by Play. Stop restores it only when it is non-negative, then sets it to
	/// -2 so a second Stop leaves the order alone.
	/// </summary>
	private int weizi;

	private Text path;
	private Text volumeText;
	private Button addVideoPathButton;
	private Button addButtonTexturePathButton;
	private Button playButton;
	private Button stopButton;
	private Button muteButton;
	private Button deleteButton;
	private Slider volumeSlider;

	private Dropdown typeDropdown;
	private InputField videoPathInputField;
	private InputField buttonTextureInputField;

	private string url;
	private string str;

	void Awake()
	{
		parentGO = gameObject;
		Instance = GetComponent<AnimatorUI>();

		// Children are found by exact name; if one is renamed, Find returns null and GetComponent
		// throws here.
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

		url = EditProjectUI.btn_path + "Avi/示例视频.mp4";
	}


	// Use this for initialization
	void Start ()
	{
		addVideoPathButton.onClick.AddListener(delegate ()
		{
			SelectSpritetUI.Instance.SetAvi(videoPathInputField);
		});
		
		addButtonTexturePathButton.onClick.AddListener(delegate ()
		{
			SelectSpritetUI.Instance.SetTexture(null, string.Empty, textureObj.GetComponent<Image>(), buttonTextureInputField, true);
		});

		volumeSlider.onValueChanged.AddListener(delegate (float _var) {
			// Shows the slider as a rounded percent, e.g. 0.356 becomes "36%".
			volumeText.text = (_var * 100f).ToString("#0") + "%";
			// Volume is stored and applied only when the entry exists and already has a video
			// path, so moving the slider before a video is chosen is display-only.
			if (textureObj != null && ARCompileUI.Instance.videoButDic.ContainsKey(textureObj) && ARCompileUI.Instance.videoButDic[textureObj].Path != null)
			{
				ARCompileUI.Instance.videoButDic[textureObj].Volume = _var;
				textureObj.transform.Find("AnimatorObj").GetComponent<MediaPlayer>().Control.SetVolume(_var);
			}
		});
		
		playButton.onClick.AddListener(delegate ()
		{
			if (videoPathInputField.text != string.Empty)
			{
				weizi = textureObj.transform.GetSiblingIndex();
				// Saves the old index first, then uses ARUI's child count as the new index so the
				// button is drawn last, on top.
				textureObj.transform.SetSiblingIndex(GameObject.Find("ARUI").transform.childCount);

				textureObj.transform.Find("AnimatorObj").transform.position = GameObject.Find("ARUI/BackImage").transform.position;
				textureObj.transform.Find("AnimatorObj").gameObject.SetActive(true);
				mediaPlayer.Play();
			}
		});

		stopButton.onClick.AddListener(delegate ()
		{
			if (videoPathInputField.text != string.Empty)
			{
				textureObj.transform.Find("AnimatorObj").gameObject.SetActive(false);
				mediaPlayer.Pause();
				if (weizi >= 0)
				{
					textureObj.transform.SetSiblingIndex(weizi);
				}
				weizi = -2;
			}
		});

		deleteButton.onClick.AddListener(delegate ()
		{
			// The XML entry is deleted before the dictionary entry is removed, because its Type is
			// read from that entry. The object is destroyed last, and the attribute panel is
			// cleared.
			UICreateXml.CreateInstance().deleteXml(ARCompileUI.Instance.videoButDic[textureObj].Type);
			ARCompileUI.Instance.attributeObjList.Remove(textureObj);
			ARCompileUI.Instance.videoButDic.Remove(textureObj);
			Destroy(textureObj);
			AttributeUI.Instance.SetARButtonAnimator(null);
		});
		
		videoPathInputField.onValueChanged.AddListener(delegate (string _var) {
			// An empty value is ignored, so clearing the field keeps the stored Path and the
			// opened video.
			if (_var != string.Empty)
            {
				mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, videoPathInputField.text, true);
				if (textureObj != null && ARCompileUI.Instance.videoButDic.ContainsKey(textureObj))
				{
					ARCompileUI.Instance.videoButDic[textureObj].Path = _var;
					NeedJson.Instance.SetPathList(StartScript.GetUUID(textureObj), _var);
				}
			}
		});
		
		buttonTextureInputField.onValueChanged.AddListener(delegate (string _var) {
			// The placeholder text "Enter text..." acts as a marker. While it is showing, no
			// texture has been picked and typed names are not stored. Once a texture is picked,
			// the placeholder holds the texture's path.
			if (textureObj != null && ARCompileUI.Instance.videoButDic.ContainsKey(textureObj) && buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text != "Enter text...")
			{
				ARCompileUI.Instance.videoButDic[textureObj].BackName = _var;
				// BackPath is the placeholder path with the converted btn_path prefix removed, so
				// it is stored relative to that root.
				ARCompileUI.Instance.videoButDic[textureObj].BackPath = buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text.Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
			}
		});
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame and looks up BackImage by name each time. The position is copied only
		// when it differs.
		if (textureObj != null && null != GameObject.Find("ARUI/BackImage") && textureObj.transform.Find("AnimatorObj").transform.position != GameObject.Find("ARUI/BackImage").transform.position)
		{
			textureObj.transform.Find("AnimatorObj").transform.position = GameObject.Find("ARUI/BackImage").transform.position;
		}
	}

	public void SetData(GameObject go, ARCompileUI.VideoAttribute key)
	{
		// An attribute whose object is gone only has its XML entry deleted.
		if (key.ThisObj == null)
		{
			UICreateXml.CreateInstance().deleteXml(key.Type);
			return;
		}
		uiXmlData = new UICreateXml.xmlData();
		uiXmlData.PhotographToggle = string.Empty;
		uiXmlData.CameraToggle = string.Empty;
		uiXmlData.RestorationToggle = string.Empty;

		if (key.BackPath != string.Empty && key.BackPath != null)
		{
			uiXmlData.ButtonPath = key.BackPath;
		}
		if (key.Path != string.Empty && key.Path != null)
		{
			// The path is saved relative to the converted btn_path root and registered with
			// NeedJson under "Animator" plus the Type.
			uiXmlData.Path = key.Path.Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
			NeedJson.Instance.SetPathList("Animator" + key.Type, uiXmlData.Path);
		}
		uiXmlData.ChildCount = key.ThisObj.transform.childCount;
		uiXmlData.Name = key.Type;
		uiXmlData.ButtonName = StartScript.GetName(go);
		uiXmlData.Parent = key.ThisObj.transform.parent.name;
		uiXmlData.PlayType = true;
		uiXmlData.Uuid = key.Uuid;
		uiXmlData.Position = key.ThisObj.transform.localPosition;
		uiXmlData.Scale = key.ThisObj.transform.localScale;
		uiXmlData.SiblingIndex = key.ThisObj.transform.GetSiblingIndex();
		uiXmlData.Size = key.ThisObj.GetComponent<Image>().rectTransform.sizeDelta;
		uiXmlData.Type = "video";
		uiXmlData.VolumeValue = key.Volume;
		UICreateXml.CreateInstance().UpdateXml(key.Type, uiXmlData, false);
	}

	public void GetData(UICreateXml.xmlData _uiXmlData)
    {
		uiXmlData = _uiXmlData;
		// Assigning the text fires the texture field's listener, which stores it only if the
		// placeholder is no longer the marker.
		buttonTextureInputField.text = uiXmlData.ButtonName; 
		textureObj.gameObject.SetActive(true);

		// Assigning the value fires the slider listener, which updates the label and, when a path
		// is stored, the volume.
		volumeSlider.value = uiXmlData.VolumeValue;

		if (uiXmlData.ButtonPath != string.Empty && uiXmlData.ButtonPath != null)
		{
			buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text = uiXmlData.ButtonPath;
			ARUI.Instance.SetImgae(textureObj.GetComponent<Image>(), uiXmlData.ButtonPath);
		}
		if (uiXmlData.Path != string.Empty && uiXmlData.Path != null)
		{
			// The record holds a relative path, so the root is prepended. Assigning the text also
			// fires the path listener, which opens the file and updates the dictionary entry.
			videoPathInputField.text = StartScript.WindowsToIOS(EditProjectUI.btn_path) + uiXmlData.Path;
			mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, videoPathInputField.text, true);
			NeedJson.Instance.SetPathList("Animator" + uiXmlData.Name, uiXmlData.Path);
		}
	}

	public void SetOBJ(GameObject _textureObj)
    {
		typeDropdown.value = 1;
		textureObj = _textureObj;
		mediaPlayer = textureObj.transform.Find("AnimatorObj").gameObject.GetComponent<MediaPlayer>();
		// The marker is reset before the text is assigned, so the texture listener does not
		// overwrite this entry's BackName with its own value.
		buttonTextureInputField.transform.Find("Placeholder").GetComponent<Text>().text = "Enter text...";
		if (ARCompileUI.Instance.videoButDic[_textureObj].BackName != null)
		{
			buttonTextureInputField.text = ARCompileUI.Instance.videoButDic[_textureObj].BackName;
		}
		else
		{
			buttonTextureInputField.text = string.Empty;
		}
		if (ARCompileUI.Instance.videoButDic[_textureObj].Path != null)
		{
			// The stored path may already be absolute, containing the root in converted or
			// forward-slash form. Otherwise the converted root is prepended. Either assignment
			// fires the path listener, which opens the video.
			if (ARCompileUI.Instance.videoButDic[_textureObj].Path.IndexOf(StartScript.WindowsToIOS(EditProjectUI.btn_path)) >= 0 || ARCompileUI.Instance.videoButDic[_textureObj].Path.IndexOf(EditProjectUI.btn_path.Replace(@"\", "/")) >= 0)
            {
				videoPathInputField.text = ARCompileUI.Instance.videoButDic[_textureObj].Path;
			}
			else
			{
				videoPathInputField.text = StartScript.WindowsToIOS(EditProjectUI.btn_path) + ARCompileUI.Instance.videoButDic[_textureObj].Path;
			}
			
            if ( textureObj != null)
            {
				volumeSlider.value = ARCompileUI.Instance.videoButDic[_textureObj].Volume;
			}
		}
		else
        {
			// With no video, the volume shows full and the field is cleared. The path listener
			// ignores empty text.
			volumeSlider.value = 1;
			videoPathInputField.text = string.Empty; 
		}
	}
}
