/*
 * Drives a three-tab bar that switches among scene, environment and video views. Each click
 * handler disables its own button, re-enables the others and shows or hides the BackImage2 panel.
 * Awake finds the child controls by path and hides the environment and video buttons, and Init
 * later reveals the environment button. Moving into the environment tab initializes
 * EnvironmentObjUI and returning to the scene tab releases it. Other scripts reach these methods
 * through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using UnityEngine.EventSystems;
using RenderHeads.Media.AVProVideo;


public class UIScene : MonoBehaviour {

	public static UIScene Instance;

	private GameObject parentGO;

	private GameObject backObj;

	private Button sceneButton;

	private Button environmentButton;

	private Button videoWarehouseButton;

	private Button privotButton;

	public GameObject arBackImage;

	void Awake()
	{
		parentGO = this.gameObject;
		// Instance is set only in Awake, so callers reading it before this object wakes get null,
		// and a second UIScene would replace it.
		Instance = parentGO.GetComponent<UIScene>();
		backObj = parentGO.transform.Find("BackImage2").gameObject;
		sceneButton = parentGO.transform.Find("SceneButton").GetComponent<Button>();
		environmentButton = parentGO.transform.Find("EnvironmentButton").GetComponent<Button>();
		environmentButton.gameObject.SetActive(false);
		videoWarehouseButton = parentGO.transform.Find("VideoWarehouseButton").GetComponent<Button>();
		videoWarehouseButton.interactable = true;
		videoWarehouseButton.gameObject.SetActive(false);
		privotButton = parentGO.transform.Find("BackImage2/2DButton").GetComponent<Button>();
		//AR界面调整
		arBackImage = parentGO.transform.Find("ARBackImage").gameObject;
	}

	// Use this for initialization
	void Start ()
	{
		if(LoginUI.value == "AR" ) {
			arBackImage.SetActive(false);
		} else {
			arBackImage.SetActive(false);
		}
		
		backObj.SetActive(true);
		// The scene tab starts selected, so its button stays disabled until another tab is chosen.
		sceneButton.interactable = false;
		sceneButton.onClick.AddListener (() => {
			GetScene ();
		});
		environmentButton.onClick.AddListener(() => {
			GetEnvironment();
		});
		videoWarehouseButton.onClick.AddListener (() => {
			Debug.Log("clicked video button...");
			VideosClicked();
		});
	}
	// Update is called once per frame
	void Update () 
	{
	}
	public void GetScene()
	{
		sceneButton.interactable = false;
		videoWarehouseButton.interactable = true;
		environmentButton.interactable = true;
		backObj.SetActive(true);
		// The null check lets this run before any EnvironmentObjUI exists; leaving the environment
		// tab releases its editor.
		if(EnvironmentObjUI.Instance != null) {
			EnvironmentObjUI.Instance.Release();
		}
	}
	public void GetEnvironment()
	{
		environmentButton.interactable = false;
		sceneButton.interactable = true;
		videoWarehouseButton.interactable = true;
		//环境编辑界面初始化.
		backObj.SetActive(false);
		if(EnvironmentObjUI.Instance != null) {
			EnvironmentObjUI.Instance.Init();
		}
	}
	/// <summary>
	/// 点击视频按钮.
	/// </summary>
	public void VideosClicked() {
		environmentButton.interactable = true;
		sceneButton.interactable = true;
		// Selecting videos neither initializes nor releases EnvironmentObjUI, unlike the other two
		// tabs.
		videoWarehouseButton.interactable = false;
		backObj.SetActive(false);
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init() {
		// This is the only place the environment button is shown; it opens with that tab selected.
		environmentButton.gameObject.SetActive(true);
		environmentButton.interactable = false;
		sceneButton.interactable = true;
		backObj.SetActive(false);
	}
}
