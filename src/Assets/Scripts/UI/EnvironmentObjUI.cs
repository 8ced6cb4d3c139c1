/*
 * Drives a paged shop panel of downloadable goods. It builds type, category and tag buttons from
 * DataBase.Instance.typeStrDic, posts the chosen category, page and effect filter to the
 * goods-category URL, and fills a pooled grid of product cells. SetTypeButton creates the type
 * buttons and the pools, and SetTypeButtonIE fills the category row and selects its first entry.
 * GetGoodsCategory resets the filters and starts SetGoodsCategory, which rebuilds or relabels six
 * page buttons through SetCurrentPage and then runs SetImageWWW for each product in turn.
 * SetImageWWW fetches product details, wires price, preview and download handlers, and caches the
 * thumbnail under Application.dataPath/Video.
 */
using DG.Tweening;
using LitJson;
using RenderHeads.Media.AVProVideo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class EnvironmentObjUI : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to this object's own EnvironmentObjUI component.
	/// </summary>
	public static EnvironmentObjUI Instance;

	private List<string> typeStr;

	private int fileInt;

	/// <summary>
	/// Effect filter sent with each goods request: -1 leaves the field out of the form, while 0 and
	/// 1 are sent as is. The three effect toggles map to -1, 0 and 1 in that order.
	/// </summary>
	private int animation;

	/// <summary>
	/// Lets SetGoodsCategory skip page relabelling on the first page-1 load after a category or
	/// effect change, and relabel on every later load.
	/// </summary>
	private bool isRefresh;

	/// <summary>
	/// Category buttons of the type now shown, in display order; the unfold handler shows either
	/// all of them or only the first 10. Static, so it is cleared in Awake.
	/// </summary>
	private static List<GameObject> goList = new List<GameObject>();

	/// <summary>
	/// Category list of the type now shown; its Count sets the height of the category background
	/// when unfolded.
	/// </summary>
	private static List<DataBase.LableContent> _strList = new List<DataBase.LableContent>();

	private string name;

	private string strInit;

	/// <summary>
	/// Map from type name to its category list, taken from DataBase.Instance; Init rebuilds the
	/// buttons when the reference changes.
	/// </summary>
	private Dictionary<string, List<DataBase.LableContent>> typeStrDic;

	/// <summary>
	/// Each generated type button mapped to the category buttons it last showed; SetTypeButton adds
	/// keys with null values, and SetTypeButtonIE fills them in.
	/// </summary>
	private Dictionary<GameObject, List<GameObject>> typeObjDic;

	private Dictionary<string, List<GameObject>> contentDic;

	/// <summary>
	/// Full request URLs: url_ip plus a path read from the game table; the DataBase token is
	/// appended to them at each request.
	/// </summary>
	private string goodUrl = string.Empty;

	private string productUrl = string.Empty;

	/// <summary>
	/// Pool of hidden category buttons, sized to the largest category list of any type, and reused
	/// for every type.
	/// </summary>
	private List<GameObject> gameObjList = new List<GameObject>();

	/// <summary>
	/// Pool of hidden tag buttons, sized to the largest label list of any category, and handed to
	/// each category's ButtonValue.
	/// </summary>
	private List<GameObject> tagObjList = new List<GameObject>();

	/// <summary>
	/// Pool of product cells; it only grows, to the showCount returned by the server.
	/// </summary>
	private List<GameObject> goodsObjList = new List<GameObject>();

	/// <summary>
	/// The six page buttons created by SetGoodsCategory and relabelled by SetCurrentPage; the last
	/// one holds the total page count when there are more than six pages.
	/// </summary>
	private List<GameObject> totalPageObjList = new List<GameObject>();

	private GameObject parentGO;

	private GameObject videoObj;

	private GameObject typeAGrid;

	private GameObject typeBGrid;

	private GameObject tagBGrid;

	private GameObject effectGrid;

	private GameObject couGridObj;

	private GameObject locationPathGrid;

	private GameObject contentGrid;

	private GameObject pageGrid;

	private GameObject typeAParentObj;

	private GameObject typeBParentObj;

	private GameObject tagBParentObj;

	private GameObject effectObj1;

	private GameObject effectObj2;

	private GameObject effectObj3;

	private GameObject location1Obj;

	private GameObject location2Obj;

	private GameObject location3Obj;

	private GameObject separatorObj;

	private GameObject contentMask;

	private GameObject contentParentObj;

	private GameObject pageParentObj;

	/// <summary>
	/// Scroll position of the content grid, saved by Release and restored by Init.
	/// </summary>
	private Vector3 vecPosition;

	private Text gotoText;

	private Image typeBBackImage;

	private Button unfoldButton;

	private Button pageUpButton;

	private Button pageDownButton;

	private Button goButton;

	public InputField gotoInputField;

	private Scrollbar scrollbar;

	private ScrollRect scroll;

	/// <summary>
	/// Busy flag for page up and page down: 1 while a page load started by them is running, set
	/// back to -1 when SetGoodsCategory finishes.
	/// </summary>
	private int op = -1;

	private GameObject payconfirm;

	/// <summary>
	/// Pay confirmation panel loaded from AssetBundleManager the first time it is needed, then
	/// reused.
	/// </summary>
	private GameObject m_PayConfirmObj;

	public string categoryId;

	/// <summary>
	/// Page currently requested (1-based); SetGoodsCategory overwrites it with its currentPage
	/// argument.
	/// </summary>
	public int categoryInt = 1;

	public int now_page;

	/// <summary>
	/// Total page count from the last goods response; it bounds page down and the jump input.
	/// </summary>
	public int maxCategoryInt;

	private void Awake()
	{
		// The static lists outlive any single instance, so they are emptied on each Awake.
		goList.Clear();
		_strList.Clear();
		this.parentGO = base.gameObject;
		EnvironmentObjUI.Instance = this.parentGO.GetComponent<EnvironmentObjUI>();
		this.payconfirm = GameObject.Find("payconfirm").gameObject;
		this.typeAGrid = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/TypeAGrid").gameObject;
		this.typeBGrid = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/TypeBGrid").gameObject;
		this.tagBGrid = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/TagGrid").gameObject;
		this.effectGrid = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/EffectGrid").gameObject;
		this.locationPathGrid = this.parentGO.transform.Find("Mask/Grid/LocationPathGrid").gameObject;
		this.contentGrid = this.parentGO.transform.Find("Mask/Grid/ContentMask/ContentGrid").gameObject;
		this.contentMask = this.parentGO.transform.Find("Mask/Grid/ContentMask").gameObject;
		this.pageGrid = this.parentGO.transform.Find("PageGrid/Grid").gameObject;
		this.couGridObj = this.parentGO.transform.Find("Mask/Grid").gameObject;
		this.typeAParentObj = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/TypeAGrid/TypeAButton").gameObject;
		this.typeBParentObj = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/TypeBGrid/TypeBButton").gameObject;
		this.tagBParentObj = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/TagGrid/TagButton").gameObject;
		this.effectObj1 = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/EffectGrid/EffectToggle1").gameObject;
		this.effectObj2 = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/EffectGrid/EffectToggle2").gameObject;
		this.effectObj3 = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/EffectGrid/EffectToggle3").gameObject;
		this.location1Obj = this.parentGO.transform.Find("Mask/Grid/LocationPathGrid/Location1").gameObject;
		this.location2Obj = this.parentGO.transform.Find("Mask/Grid/LocationPathGrid/Location2").gameObject;
		this.location3Obj = this.parentGO.transform.Find("Mask/Grid/LocationPathGrid/Location3").gameObject;
		this.separatorObj = this.parentGO.transform.Find("Mask/Grid/LocationPathGrid/SeparatorObj").gameObject;
		this.contentParentObj = this.parentGO.transform.Find("Mask/Grid/ContentMask/ContentGrid/ContentParent").gameObject;
		this.pageParentObj = this.parentGO.transform.Find("PageGrid/Grid/PageButton").gameObject;
		this.gotoText = this.parentGO.transform.Find("PageGrid/GoToImage/Text").GetComponent<Text>();
		this.typeBBackImage = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/TypeBBackImage").GetComponent<Image>();
		this.unfoldButton = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/TypeBGrid/UnfoldButton").GetComponent<Button>();
		this.pageUpButton = this.parentGO.transform.Find("PageGrid/PageUpButton").GetComponent<Button>();
		this.pageDownButton = this.parentGO.transform.Find("PageGrid/PageDownButton").GetComponent<Button>();
		this.goButton = this.parentGO.transform.Find("PageGrid/GOButton").GetComponent<Button>();
		this.vecPosition = Vector3.zero;
		this.gotoInputField = this.parentGO.transform.Find("PageGrid/GoToImage/GoToInputField").GetComponent<InputField>();
		this.scrollbar = this.parentGO.transform.Find("Scrollbar").GetComponent<Scrollbar>();
		this.scroll = this.parentGO.transform.Find("Mask/ContentImage").GetComponent<ScrollRect>();
		// Every DataObjEvent raised by DataBase stores its string in the name field through
		// ButtonEvent.
		DataBase.DataObjEvent += new DataBase.DataEventHandler(this.ButtonEvent);
		this.goodUrl = EditProjectUI.url_ip + GetTable.GetGame("url_goods_category");
		this.productUrl = EditProjectUI.url_ip + GetTable.GetGame("url_goods_product");
		this.typeObjDic = new Dictionary<GameObject, List<GameObject>>();
		this.contentDic = new Dictionary<string, List<GameObject>>();
		// While the panel is open, the scene's update_viewport is off and the lightCamera.fc
		// camera has a zero-size rect; Release turns update_viewport back on.
		GameObject.Find("Scene").GetComponent<update_viewport>().enabled = false;
		lightCamera.fc.GetComponent<Camera>().rect = new Rect(0f, 0f, 0f, 0f);
		// Both confirm buttons on the payconfirm panel reload the current page of the current
		// category with fresh page buttons, then hide the panel by scaling it to zero.
		this.payconfirm.transform.Find("s/confirm1").GetComponent<Button>().onClick.AddListener(delegate
		{
			base.StartCoroutine(this.SetGoodsCategory(this.categoryId, this.categoryInt, false, true));
			this.payconfirm.transform.localScale = Vector3.zero;
		});
		this.payconfirm.transform.Find("s/confirm").GetComponent<Button>().onClick.AddListener(delegate
		{
			base.StartCoroutine(this.SetGoodsCategory(this.categoryId, this.categoryInt, false, true));
			this.payconfirm.transform.localScale = Vector3.zero;
		});
	}

	private void Start()
	{
		this.typeObjDic.Clear();
		this.SetStart();
	}

	/// <summary>
	/// Takes the type map from DataBase, builds the type buttons when it has entries, and rewires
	/// every page, jump, unfold and effect control. RemoveAllListeners comes before each
	/// AddListener, so calling this again from Init does not stack handlers.
	/// </summary>
	public void SetStart()
	{
		this.typeStrDic = DataBase.Instance.typeStrDic;
		if (this.typeStrDic.Count > 0)
		{
			this.SetTypeButton();
		}
		this.typeStr = new List<string>();
		// typeStr takes the parentDict keys in dictionary order.
		foreach (KeyValuePair<string, List<DataContent>> item in DataBase.Instance.parentDict)
		{
			this.typeStr.Add(item.Key);
		}
		this.unfoldButton.onClick.RemoveAllListeners();
		// Unfold toggles between showing only the first 10 category buttons and showing all of
		// them; with 10 or fewer it does nothing. UnfoldImage active means the row is folded.
		this.unfoldButton.onClick.AddListener(delegate
		{
			if (goList.Count > 10)
			{
				for (int j = 0; j < goList.Count; j++)
				{
					if (this.unfoldButton.transform.Find("UnfoldImage").gameObject.activeSelf)
					{
						goList[j].SetActive(true);
						this.typeBBackImage.rectTransform.anchoredPosition = new Vector2(0, -26.8f);
						this.typeBBackImage.rectTransform.offsetMax = new Vector2(-48.3f, -26.8f);
						// Height grows by 22 per started group of 10 using integer division, so 23
						// categories give 22 * (2 + 1) = 66.
						this.typeBBackImage.rectTransform.sizeDelta = new Vector2(this.typeBBackImage.rectTransform.sizeDelta.x, 22f * (_strList.Count / 10 + 1));
					}
					else if (this.unfoldButton.transform.Find("PackUPImage").gameObject.activeSelf)
					{
						goList[j].SetActive((j < 10) ? true : false);
						this.typeBBackImage.rectTransform.anchoredPosition = new Vector2(0, -26.8f);
						this.typeBBackImage.rectTransform.offsetMax = new Vector2(-48.3f, -26.8f);
						this.typeBBackImage.rectTransform.sizeDelta = new Vector2(this.typeBBackImage.rectTransform.sizeDelta.x, 22f);
					}
				}
				// Both icons are flipped after the loop, so the state read inside the loop stays
				// the same for every button.
				this.unfoldButton.transform.Find("UnfoldImage").gameObject.SetActive(!this.unfoldButton.transform.Find("UnfoldImage").gameObject.activeSelf);
				this.unfoldButton.transform.Find("PackUPImage").gameObject.SetActive(!this.unfoldButton.transform.Find("PackUPImage").gameObject.activeSelf);
			}
		});
		this.pageUpButton.onClick.RemoveAllListeners();
		this.pageUpButton.onClick.AddListener(delegate
		{
			// Moves back one page only from page 2 or higher, and only when no earlier page-up or
			// page-down load is still marked as busy.
			if (this.categoryInt > 1 && this.op == -1)
			{
				this.op = 1;
				base.StopAllCoroutines();
				base.StartCoroutine(this.SetGoodsCategory(this.categoryId, this.categoryInt - 1, true, false));
			}
		});
		this.pageDownButton.onClick.RemoveAllListeners();
		this.pageDownButton.onClick.AddListener(delegate
		{
			if (this.categoryInt < this.maxCategoryInt && this.op == -1)
			{
				this.op = 1;
				base.StopAllCoroutines();
				base.StartCoroutine(this.SetGoodsCategory(this.categoryId, this.categoryInt + 1, true, false));
			}
		});
		this.goButton.onClick.RemoveAllListeners();
		// Jumps to the page typed in the input field; the onValueChanged clamp set in
		// GetGoodsCategory keeps a typed number within 1..maxCategoryInt.
		this.goButton.onClick.AddListener(delegate
		{
			base.StopAllCoroutines();
			base.StartCoroutine(this.SetGoodsCategory(this.categoryId, int.Parse(this.gotoInputField.text), true, false));
		});
		this.effectObj1.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
		this.effectObj1.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool var)
		{
			// Each toggle acts only when it is switched on. It sets the effect filter, clears
			// isRefresh and reloads the page shown in the input field, keeping the existing page
			// buttons (isBo true).
			if (var)
			{
				this.animation = -1;
				this.isRefresh = false;
				base.StopAllCoroutines();
				base.StartCoroutine(this.SetGoodsCategory(this.categoryId, int.Parse(this.gotoInputField.text), true, false));
			}
		});
		this.effectObj2.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
		this.effectObj2.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool var)
		{
			if (var)
			{
				this.animation = 0;
				this.isRefresh = false;
				base.StopAllCoroutines();
				base.StartCoroutine(this.SetGoodsCategory(this.categoryId, int.Parse(this.gotoInputField.text), true, false));
			}
		});
		this.effectObj3.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
		this.effectObj3.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool var)
		{
			if (var)
			{
				this.animation = 1;
				this.isRefresh = false;
				base.StopAllCoroutines();
				base.StartCoroutine(this.SetGoodsCategory(this.categoryId, int.Parse(this.gotoInputField.text), true, false));
			}
		});
	}

	private void Update()
	{
		StartScript.SetScrollSensitivity(this.scroll);
		// The VIP expiry is compared in DateTime ticks, and 0 means no expiry is set. When it
		// passes, VIP is cleared and the current page is reloaded, so prices and free labels are
		// worked out again as a non-VIP user.
		if (LoginAccountUI.IsVIP && LoginAccountUI.mVipOverTime != 0L && DateTime.Now.Ticks > LoginAccountUI.mVipOverTime)
		{
			LoginAccountUI.IsVIP = false;
			base.StartCoroutine(this.SetGoodsCategory(this.categoryId, this.categoryInt, false, true));
		}
	}

	/// <summary>
	/// Hides the panel by scale, not by deactivating it, so its coroutines and state survive. The
	/// scroll position is saved for Init.
	/// </summary>
	public void Release()
	{
		this.vecPosition = this.couGridObj.GetComponent<RectTransform>().anchoredPosition;
		GameObject.Find("Scene").GetComponent<update_viewport>().enabled = true;
		this.parentGO.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// Reopens the panel. An inactive panel stays scaled to zero and nothing else changes.
	/// </summary>
	public void Init()
	{
		this.SetStart();
		GameObject.Find("Scene").GetComponent<update_viewport>().enabled = false;
		lightCamera.fc.GetComponent<Camera>().rect = new Rect(0f, 0f, 0f, 0f);
		if (!this.parentGO.activeSelf)
		{
			this.parentGO.transform.localScale = Vector3.zero;
			return;
		}
		// A different type map from DataBase destroys every generated type, category and tag
		// button before rebuilding; without this, SetTypeButton would add to the old pools.
		if (this.typeStrDic != DataBase.Instance.typeStrDic)
		{
			this.typeStrDic = DataBase.Instance.typeStrDic;
			if (this.typeStrDic.Count > 0)
			{
				foreach (KeyValuePair<GameObject, List<GameObject>> item in this.typeObjDic)
				{
					foreach (GameObject item2 in item.Value)
					{
						UnityEngine.Object.Destroy(item2);
					}
					UnityEngine.Object.Destroy(item.Key);
				}
				this.typeObjDic.Clear();
				foreach (GameObject item3 in this.gameObjList)
				{
					UnityEngine.Object.Destroy(item3);
				}
				this.gameObjList.Clear();
				foreach (GameObject item4 in this.tagObjList)
				{
					UnityEngine.Object.Destroy(item4);
				}
				this.tagObjList.Clear();
				this.SetTypeButton();
			}
		}
		// Restores the background height for the folded state (UnfoldImage active) or the unfolded
		// state, using the same sizes as the unfold handler.
		if (this.unfoldButton.transform.Find("UnfoldImage").gameObject.activeSelf)
		{
			this.typeBBackImage.rectTransform.anchoredPosition = new Vector2(0, -26.8f);
			this.typeBBackImage.rectTransform.offsetMax = new Vector2(-48.3f, -26.8f);
			this.typeBBackImage.rectTransform.sizeDelta = new Vector2(this.typeBBackImage.rectTransform.sizeDelta.x, 22f);
		}
		else if (this.unfoldButton.transform.Find("PackUPImage").gameObject.activeSelf)
		{
			this.typeBBackImage.rectTransform.anchoredPosition = new Vector2(0, -26.8f);
			this.typeBBackImage.rectTransform.offsetMax = new Vector2(-48.3f, -26.8f);
			this.typeBBackImage.rectTransform.sizeDelta = new Vector2(this.typeBBackImage.rectTransform.sizeDelta.x, 22f * (_strList.Count / 10 + 1));
		}
		this.parentGO.transform.localScale = Vector3.one;
		this.couGridObj.GetComponent<RectTransform>().anchoredPosition = this.vecPosition;
		this.couGridObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
	}

	public void SetContent()
	{
		this.parentGO.SetActive(true);
	}

	/// <summary>
	/// Creates one button per type name that has no button yet, then pools enough hidden category
	/// and tag buttons for the largest type and label lists. Finally it opens the first type
	/// created.
	/// </summary>
	public void SetTypeButton()
	{
		int maxCategoryCount = 0;
		int maxLabelCount = 0;
		GameObject go = new GameObject();
		foreach (KeyValuePair<string, List<DataBase.LableContent>> kvp in this.typeStrDic)
		{
			bool flag = false;
			foreach (KeyValuePair<GameObject, List<GameObject>> item in this.typeObjDic)
			{
				// A type name that already has a button ends the whole method here, so no pools
				// are added and no type is opened.
				if (item.Key.name == kvp.Key)
				{
					flag = true;
					return;
				}
			}
			if (!flag)
			{
				this.typeAParentObj = this.parentGO.transform.Find("Mask/Grid/TypeContentGrid/TypeAGrid/TypeAButton").gameObject;
				GameObject goObj = UnityEngine.Object.Instantiate(this.typeAParentObj);
				goObj.name = kvp.Key;
				goObj.transform.Find("Text").GetComponent<Text>().text = kvp.Key;
				goObj.SetActive(true);
				goObj.transform.SetParent(this.typeAGrid.transform);
				goObj.transform.localScale = Vector3.one;
				goObj.GetComponent<Button>().onClick.AddListener(delegate
				{
					base.StartCoroutine(this.SetTypeButtonIE(goObj, this.typeStrDic[goObj.name]));
				});
				// The first button created while typeObjDic is still empty becomes the type opened
				// at the end.
				if (this.typeObjDic.Count == 0)
				{
					go = goObj;
				}
				// Tracks the longest category list and the longest label list across all types, so
				// a single pool fits any type; for lists of 3 and 7 categories it gives 7.
				maxCategoryCount = ((maxCategoryCount > kvp.Value.Count) ? maxCategoryCount : kvp.Value.Count);
				foreach (DataBase.LableContent item2 in kvp.Value)
				{
					maxLabelCount = ((maxLabelCount > item2.LableList.Count) ? maxLabelCount : item2.LableList.Count);
				}
				this.typeObjDic.Add(goObj, null);
			}
		}
		for (int i = 0; i < maxCategoryCount; i++)
		{
			GameObject goObj2 = UnityEngine.Object.Instantiate(this.typeBParentObj);
			goObj2.transform.SetParent(this.typeBGrid.transform);
			goObj2.transform.Find("Text").gameObject.AddComponent<ButtonValue>().Location3Obj = this.location3Obj;
			goObj2.transform.localScale = Vector3.one;
			goObj2.SetActive(false);
			this.gameObjList.Add(goObj2);
		}
		for (int j = 0; j < maxLabelCount; j++)
		{
			GameObject goObj3 = UnityEngine.Object.Instantiate(this.tagBParentObj);
			goObj3.transform.SetParent(this.tagBGrid.transform);
			goObj3.transform.localScale = Vector3.one;
			goObj3.SetActive(false);
			this.tagObjList.Add(goObj3);
		}
		base.StartCoroutine(this.SetTypeButtonIE(go, this.typeStrDic[go.name]));
	}

	/// <summary>
	/// Shows the categories of one type: the chosen type button is disabled so it reads as
	/// selected, and every pooled category button is reset. The buttons are filled one per frame,
	/// and then the first category's goods are loaded.
	/// </summary>
	private IEnumerator SetTypeButtonIE(GameObject go, List<DataBase.LableContent> strList)
	{
		EnvironmentObjUI._strList = strList;
		this.location2Obj.transform.Find("Text").GetComponent<Text>().text = go.name;
		// The path label is sized to 0.23 of the text's preferred size, so a preferred width of
		// 400 gives a minWidth of 92.
		this.location2Obj.GetComponent<LayoutElement>().minWidth = this.location2Obj.transform.Find("Text").GetComponent<Text>().preferredWidth * 0.23f;
		this.location2Obj.GetComponent<LayoutElement>().minHeight = this.location2Obj.transform.Find("Text").GetComponent<Text>().preferredHeight * 0.23f;
		using (Dictionary<GameObject, List<GameObject>>.KeyCollection.Enumerator enumerator = this.typeObjDic.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.GetComponent<Button>().enabled = true;
			}
		}
		go.GetComponent<Button>().enabled = false;
		this.typeBBackImage.gameObject.SetActive(false);
		this.unfoldButton.gameObject.SetActive(false);
		foreach (GameObject golist in this.gameObjList)
		{
			golist.SetActive(false);
			golist.transform.Find("Text").GetComponent<Button>().interactable = true;
		}
		this.typeBBackImage.rectTransform.anchoredPosition = new Vector2(0, -26.8f);
		this.typeBBackImage.rectTransform.offsetMax = new Vector2(-48.3f, -26.8f);
		this.typeBBackImage.rectTransform.sizeDelta = new Vector2(this.typeBBackImage.rectTransform.sizeDelta.x, 22f);
		this.unfoldButton.transform.Find("UnfoldImage").gameObject.SetActive(true);
		this.unfoldButton.transform.Find("PackUPImage").gameObject.SetActive(false);
		// A fresh list is made here rather than cleared, because the previous list is still stored
		// in typeObjDic and in ButtonValue.ContainerList of the earlier buttons.
		goList = new List<GameObject>();
		int i = 0;
		while (i < strList.Count)
		{
			// The background and the unfold button only appear once there is at least one
			// category.
			this.typeBBackImage.gameObject.SetActive(true);
			this.unfoldButton.gameObject.SetActive(true);
			this.gameObjList[i].name = strList[i].CategoryName;
			this.gameObjList[i].transform.Find("Text").GetComponent<Text>().text = strList[i].CategoryName;
			StartScript.TextSize(this.gameObjList[i].transform.Find("Text").GetComponent<Text>(), 197f);
			this.gameObjList[i].transform.Find("Text").GetComponent<ButtonValue>().Value = strList[i].CategoryName;
			this.gameObjList[i].transform.Find("Text").GetComponent<ButtonValue>().CategoryId = strList[i].CategoryId;
			// Each category button's ButtonValue gets the shared goList, the tag pool and its own
			// labels.
			this.gameObjList[i].transform.Find("Text").GetComponent<ButtonValue>().ContainerList = goList;
			this.gameObjList[i].transform.Find("Text").GetComponent<ButtonValue>().LabelObjList = this.tagObjList;
			this.gameObjList[i].transform.Find("Text").GetComponent<ButtonValue>().LabelStrList = strList[i].LableList;
			// Only the first 10 categories start visible, which matches the folded state set
			// above.
			this.gameObjList[i].SetActive((i < 10) ? true : false);
			goList.Add(this.gameObjList[i]);
			yield return null;
			i = i + 1;
		}
		// With an empty category list goList[0] throws, and the catch hides all product cells and
		// the third path label instead of loading goods.
		try
		{
			this.location3Obj.SetActive(true);
			goList[0].transform.Find("Text").GetComponent<Button>().interactable = false;
			this.GetGoodsCategory(strList[0].CategoryId);
		}
		catch
		{
			foreach (GameObject goodsObj in this.goodsObjList)
			{
				goodsObj.SetActive(false);
			}
			this.location3Obj.SetActive(false);
		}
		this.typeObjDic[go] = EnvironmentObjUI.goList;
		yield return null;
	}

	public void ButtonEvent(string _name)
	{
		this.name = _name;
	}

	/// <summary>
	/// Starts a fresh page-1 load for a category. It rewires the jump-input clamp, picks the effect
	/// filter from whichever toggle is on, and stops any running loads first.
	/// </summary>
	public void GetGoodsCategory(string _categoryId)
	{
		this.isRefresh = false;
		this.gotoInputField.onValueChanged.RemoveAllListeners();
		this.gotoInputField.onValueChanged.AddListener(delegate
		{
			try
			{
				// Clamping writes to the text and fires this handler again; the second pass then
				// finds the value in range. Empty or non-numeric text makes int.Parse throw, which
				// only logs.
				if (int.Parse(this.gotoInputField.text) > this.maxCategoryInt)
				{
					this.gotoInputField.text = this.maxCategoryInt.ToString();
				}
				// With 0 total pages no lower clamp is applied, so 0 can stay in the field.
				if (int.Parse(this.gotoInputField.text) < 1 && this.maxCategoryInt != 0)
				{
					this.gotoInputField.text = "1";
				}
			}
			catch
			{
				Debug.Log("maxCategoryInt = " + this.maxCategoryInt);
			}
		});
		base.StopAllCoroutines();
		this.categoryId = _categoryId;
		if (this.effectObj1.GetComponent<Toggle>().isOn)
		{
			this.animation = -1;
		}
		else if (this.effectObj2.GetComponent<Toggle>().isOn)
		{
			this.animation = 0;
		}
		else if (this.effectObj3.GetComponent<Toggle>().isOn)
		{
			this.animation = 1;
		}
		base.StartCoroutine(this.SetGoodsCategory(_categoryId, 1, false, true));
	}

	/// <summary>
	/// Loads one page of goods. isBo false destroys and recreates the six page buttons and resets
	/// the jump field to 1, while true only hides them for relabelling. istotal true writes the
	/// page numbers 1..6 and the total-page label.
	/// </summary>
	private IEnumerator SetGoodsCategory(string _categoryId, int currentPage, bool isBo, bool istotal)
	{
		this.now_page = currentPage;
		// All cells are hidden up front, so a page with fewer items leaves the rest hidden.
		foreach (GameObject go in this.goodsObjList)
		{
			go.SetActive(false);
		}
		WWWForm wwwform = new WWWForm();
		this.categoryInt = currentPage;
		wwwform.AddField("categoryId", _categoryId);
		if (this.animation != -1)
		{
			wwwform.AddField("animation", this.animation);
		}
		// type is "1" when EditProjectUI.is_mr is set and "2" otherwise; showCount comes from the
		// game table.
		wwwform.AddField("type", (!EditProjectUI.is_mr) ? "2" : "1");
		wwwform.AddField("currentPage", currentPage);
		wwwform.AddField("userId", LoginAccountUI.GetRealUserId());
		wwwform.AddField("showCount", int.Parse(GetTable.GetGame("showCount")));
		WWW www = new WWW(this.goodUrl + DataBase.Instance.token, wwwform);
		yield return www;
		if (www.error == null)
		{
			Debug.Log(www.text);
			// The response text passes through StartScript.SetSortJson before LitJson parses it;
			// its "data" array holds the products and "page" holds showCount and totalPage.
			this.strInit = StartScript.SetSortJson(www.text);
			JsonData jsonData = JsonMapper.ToObject(this.strInit);
			JsonData dataJD = jsonData["data"];
			JsonData pageJD = jsonData["page"];
			// The cell pool grows to the server's showCount and never shrinks. Each new cell gets
			// a DownLoad component.
			if (this.goodsObjList.Count != int.Parse(pageJD["showCount"].ToString()))
			{
				for (int j = this.goodsObjList.Count; j < int.Parse(pageJD["showCount"].ToString()); j++)
				{
					GameObject goObj = UnityEngine.Object.Instantiate(this.contentParentObj);
					goObj.transform.SetParent(this.contentGrid.transform);
					goObj.transform.localScale = Vector3.one;
					goObj.AddComponent<DownLoad>();
					goObj.SetActive(false);
					this.goodsObjList.Add(goObj);
				}
			}
			this.gotoText.text = "共" + pageJD["totalPage"].ToString() + "页，跳转至:";
			this.maxCategoryInt = int.Parse(pageJD["totalPage"].ToString());
			// Widens the jump label with its text: at a preferred width of 341 it is 128.8, and
			// every 18.89 extra units add 4.7 (378.78 gives 138.2).
			this.gotoText.transform.parent.GetComponent<LayoutElement>().minWidth = 128.8f + 4.7f * ((this.gotoText.preferredWidth - 341f) / 18.89f);
			if (!isBo)
			{
				for (int k = 0; k < this.totalPageObjList.Count; k++)
				{
					UnityEngine.Object.Destroy(this.totalPageObjList[k]);
				}
				this.totalPageObjList.Clear();
				// Six page buttons always exist; each gets its page number, the category, the jump
				// field, the shared button list and the total count through its PageButton.
				for (int i = 0; i < 6; i++)
				{
					GameObject goObj2 = UnityEngine.Object.Instantiate(this.pageParentObj);
					goObj2.transform.SetParent(this.pageGrid.transform);
					goObj2.transform.localScale = Vector3.one;
					goObj2.transform.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
					goObj2.AddComponent<PageButton>().currentPage = i + 1;
					goObj2.GetComponent<PageButton>().categoryId = _categoryId;
					goObj2.GetComponent<PageButton>().gotoInputField = this.gotoInputField;
					goObj2.GetComponent<PageButton>().totalPageObjList = this.totalPageObjList;
					goObj2.GetComponent<PageButton>().totalPage = this.maxCategoryInt;
					goObj2.SetActive(false);
					this.totalPageObjList.Add(goObj2);
				}
				// Page 1 starts as the selected, non-clickable button.
				this.totalPageObjList[0].GetComponent<Button>().interactable = false;
				this.gotoInputField.text = "1";
			}
			else
			{
				foreach (GameObject p in this.totalPageObjList)
				{
					p.SetActive(false);
				}
			}
			int num = 0;
			// Shows min(totalPage, 6) buttons, so 3 pages show buttons 1 to 3, and 20 pages show
			// all six; the button matching the requested page is marked current.
			while (num < ((int.Parse(pageJD["totalPage"].ToString()) >= 6) ? 6 : int.Parse(pageJD["totalPage"].ToString())))
			{
				if (istotal)
				{
					this.totalPageObjList[num].transform.Find("Text").GetComponent<Text>().text = (num + 1).ToString();
				}
				this.totalPageObjList[num].SetActive(true);
				if (this.categoryInt == num + 1)
				{
					this.totalPageObjList[num].GetComponent<PageButton>().SetCurrentPage(num + 1, true);
				}
				num++;
			}
			// With more than six pages, the ellipsis goes just before the last button, which is
			// relabelled to the total. For 20 pages this gives 1 2 3 4 5 … 20.
			if (int.Parse(pageJD["totalPage"].ToString()) > 6 && istotal)
			{
				this.pageGrid.transform.Find("Text").gameObject.SetActive(true);
				this.pageGrid.transform.Find("Text").SetSiblingIndex(this.pageGrid.transform.childCount - 2);
				this.totalPageObjList[this.totalPageObjList.Count - 1].transform.Find("Text").GetComponent<Text>().text = pageJD["totalPage"].ToString();
				this.totalPageObjList[this.totalPageObjList.Count - 1].SetActive(true);
			}
			// The first page-1 load after a reset keeps the plain numbering; any later load
			// relabels the buttons around the requested page, unless there are no pages.
			if (currentPage == 1 && !this.isRefresh)
			{
				this.isRefresh = true;
			}
			else if (int.Parse(pageJD["totalPage"].ToString()) != 0)
			{
				this.SetCurrentPage(_categoryId, currentPage, int.Parse(pageJD["totalPage"].ToString()), false);
			}
			if (dataJD.Count > 0)
			{
				this.videoObj = null;
				// Every cell used by this page is cleared and shown first, then filled one at a
				// time. Each SetImageWWW is awaited, so cells fill in response order.
				for (int i = 0; i < dataJD.Count; i++)
				{
					this.goodsObjList[i].transform.Find("Button").GetComponent<Image>().sprite = null;
					this.goodsObjList[i].transform.Find("Image/NameText").GetComponent<Text>().text = string.Empty;
					this.goodsObjList[i].transform.Find("AuditionButton/Media").GetComponent<MediaPlayer>().Stop();
					this.goodsObjList[i].transform.Find("AuditionButton/Media").gameObject.SetActive(false);
					this.goodsObjList[i].transform.Find("AuditionButton").GetComponent<Button>().interactable = true;
					this.goodsObjList[i].SetActive(true);
				}
				for (int i = 0; i < dataJD.Count; i++)
				{
					yield return base.StartCoroutine(this.SetImageWWW(dataJD[i]["image"].ToString(), i, dataJD[i]["productName"].ToString(), dataJD[i]["productId"].ToString(), _categoryId, dataJD[i]["state"].ToString()));
				}
			}
		}
		else
		{
			Debug.Log(www.error);
		}
		this.op = -1;
	}

	/// <summary>
	/// Relabels the middle page buttons around the current page and toggles the two ellipses, Text
	/// before the last button and Text1 near the front. Page 0 does nothing. With _isBo true it
	/// also reloads that page itself.
	/// </summary>
	public void SetCurrentPage(string _categoryId, int _currentPage, int _maxCurrentPage, bool _isBo)
	{
		if (_currentPage == 0)
		{
			return;
		}
		this.pageGrid.transform.Find("Text").gameObject.SetActive(false);
		this.pageGrid.transform.Find("Text1").gameObject.SetActive(false);
		this.gotoInputField.text = _currentPage.ToString();
		// Middle window, where the first and last buttons keep page 1 and the total. With _isBo
		// false, indices 1 to 4 read cur to cur+3, so for 20 pages and page 8 that is 1 8 9 10 11
		// 20. With _isBo true they read cur-1 to cur+2.
		if (_currentPage >= 5 && _currentPage <= _maxCurrentPage - 4)
		{
			if (!_isBo)
			{
				for (int i = 1; i < this.totalPageObjList.Count - 1; i++)
				{
					if (_currentPage + i - 1 <= _maxCurrentPage)
					{
						this.totalPageObjList[i].transform.Find("Text").GetComponent<Text>().text = (_currentPage + i - 1).ToString();
						this.totalPageObjList[i].GetComponent<PageButton>().SetCurrentPage(_currentPage, true);
					}
				}
			}
			else
			{
				for (int j = 1; j < this.totalPageObjList.Count - 1; j++)
				{
					if (_currentPage + j - 2 <= _maxCurrentPage)
					{
						this.totalPageObjList[j].transform.Find("Text").GetComponent<Text>().text = (_currentPage + j - 2).ToString();
						this.totalPageObjList[j].GetComponent<PageButton>().SetCurrentPage(_currentPage, true);
					}
				}
			}
			this.pageGrid.transform.Find("Text1").gameObject.SetActive(true);
			this.pageGrid.transform.Find("Text1").SetSiblingIndex(2);
			// The right ellipsis shows only while the second button's number is still below total
			// - 4; for page 8 of 20, 8 < 16 shows it.
			if (int.Parse(this.totalPageObjList[1].transform.Find("Text").GetComponent<Text>().text) < _maxCurrentPage - 4)
			{
				this.pageGrid.transform.Find("Text").gameObject.SetActive(true);
			}
			else
			{
				this.pageGrid.transform.Find("Text").gameObject.SetActive(false);
			}
			this.pageGrid.transform.Find("Text").SetSiblingIndex(this.pageGrid.transform.childCount - 2);
		}
		else if (_currentPage < 5 && _maxCurrentPage > 6)
		{
			if (_currentPage >= 1)
			{
				for (int k = 0; k < this.totalPageObjList.Count - 1; k++)
				{
					this.totalPageObjList[k].transform.Find("Text").GetComponent<Text>().text = (k + 1).ToString();
					this.totalPageObjList[k].GetComponent<PageButton>().SetCurrentPage(_currentPage, true);
				}
			}
			this.pageGrid.transform.Find("Text").gameObject.SetActive(true);
			this.pageGrid.transform.Find("Text1").gameObject.SetActive(false);
			this.pageGrid.transform.Find("Text").SetSiblingIndex(this.pageGrid.transform.childCount - 2);
		}
		else if (_currentPage > _maxCurrentPage - 5 && _maxCurrentPage > 6)
		{
			if (_currentPage <= _maxCurrentPage)
			{
				for (int l = this.totalPageObjList.Count - 2; l >= 1; l--)
				{
					this.totalPageObjList[this.totalPageObjList.Count - 1 - l].transform.Find("Text").GetComponent<Text>().text = (_maxCurrentPage - l).ToString();
					this.totalPageObjList[this.totalPageObjList.Count - 1 - l].GetComponent<PageButton>().SetCurrentPage(_currentPage, true);
				}
			}
			this.pageGrid.transform.Find("Text1").gameObject.SetActive(true);
			this.pageGrid.transform.Find("Text").gameObject.SetActive(false);
			this.pageGrid.transform.Find("Text1").SetSiblingIndex(2);
		}
		if (_isBo)
		{
			base.StopAllCoroutines();
			base.StartCoroutine(this.SetGoodsCategory(_categoryId, _currentPage, true, false));
		}
	}

	/// <summary>
	/// Fills one product cell: it fetches the product details, stores them on the cell's DownLoad,
	/// and sets the download state, preview, price label and download handler. Then it loads the
	/// thumbnail from the local cache or the given URL.
	/// </summary>
	private IEnumerator SetImageWWW(string url, int sum, string productName, string productId, string categoryId, string status)
	{
		MediaPlayer mediaPlayer = this.goodsObjList[sum].transform.Find("AuditionButton/Media").GetComponent<MediaPlayer>();
		yield return null;
		if (!Directory.Exists(Application.dataPath + "/Video"))
		{
			Directory.CreateDirectory(Application.dataPath + "/Video");
		}
		string imageName = url.Replace("http://", string.Empty).Replace("/", "_");
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("productId", productId);
		wwwform.AddField("userId", LoginAccountUI.userId);
		WWW www = new WWW(this.productUrl + DataBase.Instance.token, wwwform);
		yield return www;
		// On a failed details request a new copy of this coroutine starts with the same arguments,
		// and this copy ends without touching the cell.
		if (www.error != null)
		{
			Debug.Log(www.error);
			base.StartCoroutine(this.SetImageWWW(url, sum, productName, productId, categoryId, status));
			yield return null;
		}
		else if (www.error == null)
		{
			this.strInit = www.text;
			JsonData jsonData = JsonMapper.ToObject(this.strInit);
			JsonData dataJD = jsonData["data"];
			this.goodsObjList[sum].GetComponent<DownLoad>().model_path = dataJD["uriPath"].ToString();
			this.goodsObjList[sum].GetComponent<DownLoad>().ch_name = dataJD["productName"].ToString();
			this.goodsObjList[sum].GetComponent<DownLoad>().productId = dataJD["productId"].ToString();
			this.goodsObjList[sum].GetComponent<DownLoad>().price = dataJD["price"].ToString();
			this.goodsObjList[sum].GetComponent<DownLoad>().priceType = dataJD["priceType"].ToString();
			this.goodsObjList[sum].GetComponent<DownLoad>().state = dataJD["state"].ToString();
			JsonData rebateData = dataJD["rebateActivity"];
			// rebateActivity may be absent. In that case isStart and isStartVip stay false, and no
			// rebate value is parsed.
			JsonData sData = rebateData?["isStart"];
			this.goodsObjList[sum].GetComponent<DownLoad>().isStart = (((object)sData != null) ? (int.Parse(sData.ToString()) > 0) : false);
			if (this.goodsObjList[sum].GetComponent<DownLoad>().isStart)
			{
				this.goodsObjList[sum].GetComponent<DownLoad>().rebate = double.Parse(rebateData["rebate"].ToString());
			}
			JsonData sData2 = rebateData?["isStartvip"];
			this.goodsObjList[sum].GetComponent<DownLoad>().isStartVip = (((object)sData2 != null) ? (int.Parse(sData2.ToString()) > 0) : false);
			if (this.goodsObjList[sum].GetComponent<DownLoad>().isStartVip)
			{
				this.goodsObjList[sum].GetComponent<DownLoad>().rebateVip = double.Parse(rebateData["rebateVip"].ToString());
			}
			// With a fileName, the cell records its ids and asks GetEstimateDownLoad whether the
			// item already exists locally, which sets the download or downloaded state.
			if (dataJD["fileName"] != null)
			{
				this.goodsObjList[sum].GetComponent<DownLoad>().file_name = dataJD["fileName"].ToString();
				this.goodsObjList[sum].GetComponent<DownLoad>().m_szProductId = productId;
				this.goodsObjList[sum].GetComponent<DownLoad>().m_szCategoryId = categoryId;
				this.GetEstimateDownLoad(this.goodsObjList[sum], dataJD);
				yield return 1;
			}
			// An enumType containing "5" gets a preview: the media player opens the uriPath
			// without autoplay, and the audition button stops every other cell's player and then
			// rewinds and plays this one if it is not already playing.
			if (dataJD["enumType"].ToString().Contains("5"))
			{
				mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, dataJD["uriPath"].ToString(), false);
				mediaPlayer.gameObject.SetActive(true);
				this.goodsObjList[sum].transform.Find("AuditionButton").gameObject.SetActive(true);
				this.goodsObjList[sum].transform.Find("AuditionButton").GetComponent<Button>().onClick.RemoveAllListeners();
				this.goodsObjList[sum].transform.Find("AuditionButton").GetComponent<Button>().onClick.AddListener(delegate
				{
					this.videoObj = null;
					foreach (GameObject item in this.goodsObjList)
					{
						if (item != this.goodsObjList[sum])
						{
							item.transform.Find("AuditionButton/Media").GetComponent<MediaPlayer>().Stop();
						}
					}
					try
					{
						if (!mediaPlayer.Control.IsPlaying())
						{
							mediaPlayer.Control.Rewind();
							mediaPlayer.Play();
							this.videoObj = this.goodsObjList[sum].transform.Find("AuditionButton/Media").gameObject;
						}
					}
					catch
					{
						Debug.Log("没有MediaPlayer");
					}
				});
			}
			else
			{
				this.goodsObjList[sum].transform.Find("AuditionButton").gameObject.SetActive(false);
			}
			// Price label rule: price type "1", or "2" for a VIP user, is free with download mode
			// 1. Otherwise a non-"0" state from the category list counts as bought. Anything else
			// shows a price with download mode 2.
			if (this.goodsObjList[sum].GetComponent<DownLoad>().priceType == "1" || (this.goodsObjList[sum].GetComponent<DownLoad>().priceType == "2" && LoginAccountUI.IsVIP))
			{
				this.goodsObjList[sum].GetComponent<ProductControl>().SetInfoText("免费");
				this.goodsObjList[sum].GetComponent<ProductControl>().SetDownloadText(1);
			}
			else if (status != "0")
			{
				this.goodsObjList[sum].GetComponent<ProductControl>().SetInfoText("已购买");
				this.goodsObjList[sum].GetComponent<ProductControl>().SetDownloadText(1);
			}
			else
			{
				bool bRebate = false;
				// The rebate applies only when it matches the user's VIP status: the VIP rebate
				// for VIP users and the normal one for others. With no rebate the multiplier stays
				// 1.0, so a price of "12.5" shows as ￥12.50.
				double rebateValue = 1.0;
				float tmpValue = float.Parse(this.goodsObjList[sum].GetComponent<DownLoad>().price);
				if (LoginAccountUI.IsVIP && this.goodsObjList[sum].GetComponent<DownLoad>().isStartVip)
				{
					bRebate = true;
					rebateValue = this.goodsObjList[sum].GetComponent<DownLoad>().rebateVip;
				}
				else if (!LoginAccountUI.IsVIP && this.goodsObjList[sum].GetComponent<DownLoad>().isStart)
				{
					bRebate = true;
					rebateValue = this.goodsObjList[sum].GetComponent<DownLoad>().rebate;
				}
				if (!bRebate)
				{
					string tmpPrice = $"￥{rebateValue * (double)tmpValue:F2}";
					this.goodsObjList[sum].GetComponent<ProductControl>().SetInfoText(tmpPrice);
				}
				else
				{
					this.goodsObjList[sum].GetComponent<ProductControl>().SetDiscountInfo(bRebate, tmpValue, (float)rebateValue);
				}
				this.goodsObjList[sum].GetComponent<ProductControl>().SetDownloadText(2);
			}
			this.goodsObjList[sum].transform.Find("DownLoadButton").GetComponent<Button>().onClick.RemoveAllListeners();
			this.goodsObjList[sum].transform.Find("DownLoadButton").GetComponent<Button>().onClick.AddListener(delegate
			{
				// Free or bought items start the download right away: the button hides, the
				// progress slider shows, and DownLoad.GetDownLoad gets the enumType and animation
				// from the details.
				if (this.goodsObjList[sum].GetComponent<DownLoad>().priceType == "1" || (this.goodsObjList[sum].GetComponent<DownLoad>().priceType == "2" && LoginAccountUI.IsVIP))
				{
					this.goodsObjList[sum].transform.Find("DownLoadButton").gameObject.SetActive(false);
					this.goodsObjList[sum].transform.Find("DownLoadButton").GetComponent<Button>().enabled = false;
					this.goodsObjList[sum].transform.Find("CompleteImage").gameObject.SetActive(false);
					this.goodsObjList[sum].transform.Find("SliderBackImage").gameObject.SetActive(true);
					this.goodsObjList[sum].GetComponent<DownLoad>().GetDownLoad(this.goodsObjList[sum].transform.Find("CompleteImage").gameObject, this.goodsObjList[sum].transform.Find("SliderBackImage").gameObject, this.goodsObjList[sum].transform.Find("DownLoadButton").gameObject, dataJD["enumType"].ToString(), dataJD["animation"].ToString());
				}
				else if (status != "0")
				{
					this.goodsObjList[sum].transform.Find("DownLoadButton").gameObject.SetActive(false);
					this.goodsObjList[sum].transform.Find("DownLoadButton").GetComponent<Button>().enabled = false;
					this.goodsObjList[sum].transform.Find("CompleteImage").gameObject.SetActive(false);
					this.goodsObjList[sum].transform.Find("SliderBackImage").gameObject.SetActive(true);
					this.goodsObjList[sum].GetComponent<DownLoad>().GetDownLoad(this.goodsObjList[sum].transform.Find("CompleteImage").gameObject, this.goodsObjList[sum].transform.Find("SliderBackImage").gameObject, this.goodsObjList[sum].transform.Find("DownLoadButton").gameObject, dataJD["enumType"].ToString(), dataJD["animation"].ToString());
				}
				else
				{
					// The pay panel object is fetched from AssetBundleManager only once and starts
					// at zero scale and origin. It is shown through its DOTweenAnimation.
					if (this.m_PayConfirmObj == null)
					{
						this.m_PayConfirmObj = AssetBundleManager.Instance.GetName("PayCOnfirmUI");
						this.m_PayConfirmObj.transform.localScale = Vector3.zero;
						this.m_PayConfirmObj.transform.localPosition = Vector3.zero;
					}
					PayConfirmUI payComponent = this.m_PayConfirmObj.GetComponent<PayConfirmUI>();
					string productName2 = this.goodsObjList[sum].GetComponent<DownLoad>().productId;
					float price = float.Parse(this.goodsObjList[sum].GetComponent<DownLoad>().price);
					double tmpRebate = 1.0;
					if (LoginAccountUI.IsVIP && this.goodsObjList[sum].GetComponent<DownLoad>().isStartVip)
					{
						tmpRebate = this.goodsObjList[sum].GetComponent<DownLoad>().rebateVip;
					}
					else if (!LoginAccountUI.IsVIP && this.goodsObjList[sum].GetComponent<DownLoad>().isStart)
					{
						tmpRebate = this.goodsObjList[sum].GetComponent<DownLoad>().rebate;
					}
					// The second argument passed to the pay panel is the product id, and the third
					// is the display name. The rebate is chosen by the same VIP rule as the label.
					payComponent.SetBuyItemInfo(url, productName2, productName, price, (float)tmpRebate);
					this.m_PayConfirmObj.GetComponent<DOTweenAnimation>().DOPlayForward();
				}
			});
			// Without a cached file the thumbnail is fetched from the URL, retried once on error,
			// and written to the cache only when it succeeds.
			if (!File.Exists(Application.dataPath + "/Video/" + imageName))
			{
				WWW imageWWW = new WWW(url);
				yield return imageWWW;
				if (imageWWW.error != null)
				{
					imageWWW = new WWW(url);
					yield return imageWWW;
				}
				this.goodsObjList[sum].transform.Find("Image/NameText").GetComponent<Text>().text = productName;
				if (imageWWW.error == null)
				{
					// The sprite pivot is Vector2.one, the top-right corner of the texture.
					this.goodsObjList[sum].transform.Find("Button").GetComponent<Image>().sprite = Sprite.Create(imageWWW.texture, new Rect(0f, 0f, imageWWW.texture.width, imageWWW.texture.height), Vector2.one);
					File.WriteAllBytes(Application.dataPath + "/Video/" + imageName, imageWWW.bytes);
				}
			}
			else
			{
				WWW imageWWW = new WWW("file://" + Application.dataPath + "/Video/" + imageName);
				yield return imageWWW;
				if (imageWWW.error != null)
				{
					imageWWW = new WWW(url);
					yield return imageWWW;
				}
				if (imageWWW.error == null)
				{
					this.goodsObjList[sum].transform.Find("Button").GetComponent<Image>().sprite = Sprite.Create(imageWWW.texture, new Rect(0f, 0f, imageWWW.texture.width, imageWWW.texture.height), Vector2.one);
				}
				this.goodsObjList[sum].transform.Find("Image/NameText").GetComponent<Text>().text = productName;
			}
		}
	}

	/// <summary>
	/// Decides whether a product is already on disk under EditProjectUI.btn_path, from its enumType
	/// and its fileName without ".zip". Found items get the downloaded state; everything else gets
	/// an active download button.
	/// </summary>
	public void GetEstimateDownLoad(GameObject _obj, JsonData dataJD)
	{
		bool flag = false;
		// enumType "1" looks in Model/ for animation "0" and in ABModel/ for animation "1"; any
		// other animation value counts as not downloaded.
		if (dataJD["enumType"].ToString() == "1")
		{
			if (dataJD["animation"].ToString() == "0" && Directory.Exists(EditProjectUI.btn_path + "Model/" + dataJD["fileName"].ToString().Replace(".zip", string.Empty)))
			{
				flag = true;
			}
			else if (dataJD["animation"].ToString() == "1" && Directory.Exists(EditProjectUI.btn_path + "ABModel/" + dataJD["fileName"].ToString().Replace(".zip", string.Empty)))
			{
				flag = true;
			}
		}
		else if (dataJD["enumType"].ToString() == "2")
		{
			if (Directory.Exists(EditProjectUI.btn_path + "Particle/" + dataJD["fileName"].ToString().Replace(".zip", string.Empty)))
			{
				flag = true;
			}
		}
		else if (dataJD["enumType"].ToString() == "3")
		{
			// enumType "3" accepts a folder, a .png or a .jpg. For fileName tree.zip it checks
			// Texture/tree, Texture/tree.png and Texture/tree.jpg in that order.
			if (Directory.Exists(EditProjectUI.btn_path + "Texture/" + dataJD["fileName"].ToString().Replace(".zip", string.Empty)))
			{
				flag = true;
			}
			else if (File.Exists(EditProjectUI.btn_path + "Texture/" + dataJD["fileName"].ToString().Replace(".zip", ".png")))
			{
				flag = true;
			}
			else if (File.Exists(EditProjectUI.btn_path + "Texture/" + dataJD["fileName"].ToString().Replace(".zip", ".jpg")))
			{
				flag = true;
			}
		}
		else if (dataJD["enumType"].ToString() == "4")
		{
			// enumType "4" accepts an Avi/ folder or a .wma, .mp4 or .avi file of the same base
			// name.
			if (Directory.Exists(EditProjectUI.btn_path + "Avi/" + dataJD["fileName"].ToString().Replace(".zip", string.Empty)))
			{
				flag = true;
			}
			else if (File.Exists(EditProjectUI.btn_path + "Avi/" + dataJD["fileName"].ToString().Replace(".zip", ".wma")))
			{
				flag = true;
			}
			else if (File.Exists(EditProjectUI.btn_path + "Avi/" + dataJD["fileName"].ToString().Replace(".zip", ".mp4")))
			{
				flag = true;
			}
			else if (File.Exists(EditProjectUI.btn_path + "Avi/" + dataJD["fileName"].ToString().Replace(".zip", ".avi")))
			{
				flag = true;
			}
		}
		else if (dataJD["enumType"].ToString() == "5")
		{
			if (Directory.Exists(EditProjectUI.btn_path + "Source/" + dataJD["fileName"].ToString().Replace(".zip", string.Empty)))
			{
				flag = true;
			}
			else if (File.Exists(EditProjectUI.btn_path + "Source/" + dataJD["fileName"].ToString().Replace(".zip", ".mp3")))
			{
				flag = true;
			}
		}
		if (flag)
		{
			// Downloaded: the button is hidden and disabled, the progress slider is hidden, and
			// the complete image is shown with its downloaded label.
			_obj.transform.Find("DownLoadButton").gameObject.SetActive(false);
			_obj.transform.Find("DownLoadButton").GetComponent<Button>().enabled = false;
			_obj.transform.Find("SliderBackImage").gameObject.SetActive(false);
			_obj.transform.Find("CompleteImage").gameObject.SetActive(true);
			_obj.transform.Find("CompleteImage/Text").GetComponent<Text>().text = "已下载";
		}
		else
		{
			_obj.transform.Find("DownLoadButton").gameObject.SetActive(true);
			_obj.transform.Find("DownLoadButton").GetComponent<Button>().enabled = true;
			_obj.transform.Find("SliderBackImage").gameObject.SetActive(false);
			_obj.transform.Find("CompleteImage").gameObject.SetActive(false);
		}
	}
}
