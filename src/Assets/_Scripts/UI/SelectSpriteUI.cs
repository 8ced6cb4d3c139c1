/*
 * A shared picker panel fills one scrolling grid with clickable tiles for local textures, sounds,
 * videos, text-and-image content or models. It writes the chosen item back to whatever field,
 * material, image or object the caller passed in. Each Set* call stores its targets, titles the
 * panel, and keeps one tile list per title in selectDic. It rebuilds that list only when the
 * source collection's count differs from the cached count, and it always ends by bringing the
 * panel to the front and showing it. Tiles of other titles stay in the grid but hidden, and the
 * search box filters only the current list by name.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Lives on the panel root. Awake caches its child widgets and the static Instance, so other UI
/// opens the picker through one of the Set* calls.
/// </summary>
public class SelectSpritetUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until the panel object has been awakened once.
    /// </summary>
    public static SelectSpritetUI Instance;

    private GameObject parentGO;
    /// <summary>
    /// Template tile cloned for every entry; it sits inside the grid itself.
    /// </summary>
    private GameObject prefabImageObj;
    /// <summary>
    /// Single grid parent shared by every category, which is why each Set* call must hide the other
    /// categories' tiles.
    /// </summary>
    private GameObject prefabGridObj;
    private Text nameText;

    private Button closeButton;
    private Button upButton;
    private Button downButton;

    private Scrollbar scrollbar;

    private InputField findInputField;

    /// <summary>
    /// Click targets for the texture picker. They are static and reassigned on each SetTexture, and
    /// tile handlers read them at click time, so cached tiles act on the most recent caller's
    /// material, image or field.
    /// </summary>
    private static Text Pltext;
    private static Image ima;
    private static Material mat;
    private static InputField tex;
    private static GameObject matObj;

    private static InputField aviText;
    /// <summary>
    /// Written by both SetSound and SetTextAndTexture, so whichever of them ran last receives the
    /// clicked tile's text.
    /// </summary>
    private static InputField soundText;

    private static GameObject goobj;

    /// <summary>
    /// Tiles of the category now shown; the search filter walks this list only.
    /// </summary>
    private List<GameObject> selectScriptObjList = new List<GameObject>();

    /// <summary>
    /// Per-title tile cache keyed by the text put into nameText, so each picker mode keeps its own
    /// tiles between openings.
    /// </summary>
    private Dictionary<string, List<GameObject>> selectDic = new Dictionary<string, List<GameObject>>();

    private void Awake()
    {
        parentGO = gameObject;

        // Transform.Find returns null for a missing path, so a renamed child makes these lookups
        // throw.
        prefabImageObj = parentGO.transform.Find("Mask/Grid/PrefabImage").gameObject;
        prefabGridObj = parentGO.transform.Find("Mask/Grid").gameObject;
        nameText = parentGO.transform.Find("BackImage/Text").GetComponent<Text>();

        Instance = parentGO.GetComponent<SelectSpritetUI>();

        closeButton = parentGO.transform.Find("CloseButton").GetComponent<Button>();
        upButton = parentGO.transform.Find("Scrollbar/UPButton").GetComponent<Button>();
        downButton = parentGO.transform.Find("Scrollbar/DownButton").GetComponent<Button>();
        scrollbar = parentGO.transform.Find("Scrollbar").GetComponent<Scrollbar>();

        findInputField = parentGO.transform.Find("FindInputField").GetComponent<InputField>();

        parentGO.transform.localScale = Vector3.one;
        // Hiding here defers Start until the first Set* call shows the panel, so the listeners
        // below are wired on first open.
        parentGO.SetActive(false);
    }

    private void Start()
    {
        closeButton.onClick.AddListener(delegate ()
        {
            parentGO.SetActive(false);
        });

        findInputField.onValueChanged.AddListener(delegate (string str)
        {
            foreach (var item in selectScriptObjList)
            {
                // Case-insensitive substring match against each tile's GameObject name. An empty
                // box shows every tile because IndexOf of an empty string returns 0. For texture
                // tiles the name is the converted file path, so a folder name also matches.
                if (item.name.ToLower().IndexOf(findInputField.text.ToLower()) >= 0)
                {
                    item.SetActive(true);
                }
                else
                {
                    item.SetActive(false);
                }
            }
        });
    }

    private void Update()
    {

    }

    /// <summary>
    /// 本地图片
    /// </summary>
    public void SetTexture(GameObject _mat, string name, Image _ima, InputField _tex, bool isBo)
    {
        // Targets are stored before any tile is built because the click handlers below read them
        // when clicked, not when created.
        ima = _ima;
        mat = null;
        if (_mat != null)
        {
            // Only the renderer's first material is retargeted, and the object must carry a
            // MeshRenderer or this throws.
            mat = _mat.GetComponent<MeshRenderer>().materials[0];
        }
        tex = _tex;
        matObj = _mat;
        if (_tex != null)
        {
            // The input's placeholder later shows the chosen tile's name.
            Pltext = _tex.transform.Find("Placeholder").GetComponent<Text>();
        }

        // The title doubles as the selectDic key for this category.
        nameText.text = "本地图片";

        // Reuse this title's cached tiles if any; otherwise start from an empty list.
        if (selectDic.ContainsKey(nameText.text))
        {
            selectScriptObjList = selectDic[nameText.text];
        }
        else
        {
            selectScriptObjList = new List<GameObject>();
        }

        // All categories share one grid, so tiles of every other title are hidden and this title's
        // tiles shown.
        foreach (var item1 in selectDic)
        {
            if (item1.Key != nameText.text)
            {
                foreach (var item2 in item1.Value)
                {
                    item2.SetActive(false);
                }
            }
            else
            {
                foreach (var item2 in item1.Value)
                {
                    item2.SetActive(true);
                }
            }
        }

        // Rebuild when the count no longer matches the cache, or always in 识别图 mode, whose
        // filtered set differs from the plain one. Example: 5 textures including null.png build 4
        // grid tiles plus the null tile, 5 in all, so a later call with still 5 textures reuses
        // them.
        if (ProjectUI.Instance.textureDic.Count != selectScriptObjList.Count || name == "识别图")
        {
            foreach (var item1 in selectDic)
            {
                if (item1.Key == nameText.text)
                {
                    foreach (var item2 in item1.Value)
                    {
                        // Destroy takes effect at the end of the frame; the list is cleared at
                        // once so the cache holds no dead references.
                        GameObject.Destroy(item2);
                    }
                    item1.Value.Clear();
                    selectScriptObjList = new List<GameObject>();
                }
            }

            // Holds the null.png tile once found. It starts as a fresh empty GameObject and is
            // parented to the grid after the loop in either case, so it always lands last in the
            // grid and the list.
            GameObject _obj = new GameObject();
            foreach (KeyValuePair<Texture2D, string> item in ProjectUI.Instance.textureDic)
            {
                // In 识别图 mode, textures whose name contains .png are skipped; in any other mode
                // every texture gets a tile.
                if(name != "识别图" || (name == "识别图" && item.Key.name.IndexOf(".png") < 0))
                {
                    GameObject gameObj = UnityEngine.Object.Instantiate(prefabImageObj);
                    gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture = item.Key;
                    gameObj.transform.Find("Text").GetComponent<Text>().text = item.Key.name;
                    StartScript.TextSize(gameObj.transform.Find("Text").GetComponent<Text>(), 75f);
                    // The last segment after either slash kind is the bare file name, e.g. a path
                    // ending in /img/wall.jpg gives wall.jpg.
                    string[] strArr = item.Value.Split('\\', '/');
                    // Copy into the project's Texture folder only when no file of that name exists
                    // there, so a second source with the same file name keeps the first copy;
                    // File.Copy throws if the source is missing.
                    if (!System.IO.File.Exists(EditProjectUI.btn_path + @"/Texture/" + strArr[strArr.Length - 1]))
                    {
                        System.IO.File.Copy(item.Value, EditProjectUI.btn_path + @"/Texture/" + strArr[strArr.Length - 1]);
                    }
                    // The tile name is the converted source path; the search box matches it and
                    // clicks record and display it.
                    gameObj.name = StartScript.WindowsToIOS(item.Value);
                    gameObj.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        // The material branch runs only without an Image target; an Image target
                        // takes precedence below.
                        if (mat != null && ima == null)
                        {
                            if (Pltext != null)
                            {
                                Pltext.text = gameObj.name;
                            }
                            // mainTexture now references the same Texture2D stored in textureDic,
                            // so the rename below renames the shared texture and the suffix is
                            // added once: wall becomes wall_textured, and the next pick sees the
                            // suffix and leaves it.
                            mat.mainTexture = gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture;
                            if (gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture.name.IndexOf("_textured") < 0)
                            {
                                mat.mainTexture.name = gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture.name + "_textured";
                            }
                            if (tex != null)
                            {
                                if (!isBo)
                                {
                                    // The field shows the name without the suffix, e.g.
                                    // wall_textured shows wall.
                                    tex.text = mat.mainTexture.name.Replace("_textured", string.Empty);
                                }
                                else
                                {
                                    tex.text = mat.mainTexture.name.Replace("_textured", string.Empty);
                                }
                            }
                            // Path bookkeeping runs only when the AR camera singleton exists,
                            // keyed by the target object's UUID.
                            if (null != ARCameraInit.Instance)
                            {
                                NeedJson.Instance.SetPathList(StartScript.GetUUID(matObj), gameObj.name);
                            }
                        }
                        else if (ima != null)
                        {
                            if (Pltext != null)
                            {
                                Pltext.text = gameObj.name;
                            }
                            Texture2D texture2d = gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture as Texture2D;
                            // The new sprite covers the whole texture, with its pivot at the
                            // bottom-left corner.
                            ima.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero);
                            if (gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture.name.IndexOf("_textured") < 0)
                            {
                                ima.sprite.name = gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture.name + "_textured";
                            }
                            if (tex != null)
                            {
                                tex.text = ima.sprite.name.Replace("_textured", string.Empty);
                            }
                            if (null != ARCameraInit.Instance)
                            {
                                NeedJson.Instance.SetPathList(StartScript.GetUUID(ima.gameObject), gameObj.name);
                            }
                        }
                        else if (CompileUI.Instance != null)
                        {
                            // With neither target set, the texture goes to the compile screen
                            // instead, and the tile name serves as both arguments of SetPathList.
                            CompileUI.Instance.SetReplace(gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture);
                            if (null != ARCameraInit.Instance)
                            {
                                NeedJson.Instance.SetPathList(gameObj.name, gameObj.name);
                            }
                        }
                        // Closes the panel after any click, even when no branch applied.
                        parentGO.SetActive(false);
                    });
                    gameObj.transform.localScale = Vector3.one;
                    gameObj.SetActive(true);

                    // The null.png entry becomes the empty-choice tile: its thumbnail is hidden, a
                    // 74x74 icon child is added, and both its name and label become 空. It is held
                    // back in _obj so it is parented only after the loop.
                    if (item.Key.name == "null.png")
                    {
                        gameObj.transform.name = "空";

                        GameObject go = new GameObject();
                        go.AddComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Save/SaveTexture_TextureIcon");
                        go.transform.SetParent(gameObj.transform.Find("Button").transform);
                        go.transform.localScale = Vector3.one;
                        go.transform.localPosition = Vector3.zero;
                        go.name = "Image";
                        go.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(74, 74);

                        gameObj.transform.Find("Button/RawImage").gameObject.SetActive(false);
                        gameObj.transform.Find("Text").GetComponent<Text>().text = "空";

                        _obj = gameObj;
                    }
                    else
                    {
                        // Regular tiles join the grid and the list in textureDic enumeration
                        // order.
                        gameObj.transform.SetParent(prefabGridObj.transform);
                        gameObj.transform.localScale = Vector3.one;

                        selectScriptObjList.Add(gameObj);
                    }
                }
            }
            _obj.transform.SetParent(prefabGridObj.transform);
            _obj.transform.localScale = Vector3.one;
            selectScriptObjList.Add(_obj);

            // Store or replace the cache so the next opening of this title can reuse these tiles.
            if (!selectDic.ContainsKey(nameText.text))
            {
                selectDic.Add(nameText.text, selectScriptObjList);
            }
            else
            {
                selectDic[nameText.text] = selectScriptObjList;
            }
        }
        // An index past the end moves the panel to the last sibling, so it draws above the other
        // children of its parent.
        parentGO.transform.SetSiblingIndex(parentGO.transform.parent.childCount);
        parentGO.SetActive(true);
    }

    /// <summary>
    /// 本地音乐
    /// </summary>
    public void SetSound(InputField _text)
    {
        // Stored statically and read at click time, so a later SetTextAndTexture call redirects
        // these tiles' output to its own field.
        soundText = _text;

        nameText.text = "本地音乐";

        if (selectDic.ContainsKey(nameText.text))
        {
            selectScriptObjList = selectDic[nameText.text];
        }
        else
        {
            selectScriptObjList = new List<GameObject>();
        }

        foreach (var item1 in selectDic)
        {
            if (item1.Key != nameText.text)
            {
                foreach (var item2 in item1.Value)
                {
                    item2.SetActive(false);
                }
            }
            else
            {
                foreach (var item2 in item1.Value)
                {
                    item2.SetActive(true);
                }
            }
        }

        // Same count check against sourceList; each sound gets one tile, so an unchanged list
        // reuses the cache.
        if (ProjectUI.Instance.sourceList.Count != selectScriptObjList.Count)
        {
            foreach (var item1 in selectDic)
            {
                if (item1.Key == nameText.text)
                {
                    foreach (var item2 in item1.Value)
                    {
                        GameObject.Destroy(item2);
                    }
                    item1.Value.Clear();
                    selectScriptObjList = new List<GameObject>();
                }
            }

            foreach (string item in ProjectUI.Instance.sourceList)
            {
                GameObject gameObj = UnityEngine.Object.Instantiate(prefabImageObj);
                // Per-iteration copy captured by the click handler, so each tile writes its own
                // name.
                string soundName = item;
                // Every sound tile shows the same mp3 icon at native size; only the label tells
                // them apart.
                gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("Texture/Save/SaveTexture_mp3");
                gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().SetNativeSize();

                gameObj.transform.Find("Text").GetComponent<Text>().text = item;
                StartScript.TextSize(gameObj.transform.Find("Text").GetComponent<Text>(), 75f);
                gameObj.transform.SetParent(prefabGridObj.transform);
                gameObj.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    // Write the field first, then pass the value just written to SoundUI if that
                    // panel exists.
                    soundText.text = soundName;
                    parentGO.SetActive(false);
                    if (SoundUI.Instance != null)
                    {
                        SoundUI.Instance.SetAudio(soundText.text);
                    }
                });
                gameObj.SetActive(true);
                gameObj.transform.localScale = Vector3.one;

                selectScriptObjList.Add(gameObj);
            }

            if (!selectDic.ContainsKey(nameText.text))
            {
                selectDic.Add(nameText.text, selectScriptObjList);
            }
            else
            {
                selectDic[nameText.text] = selectScriptObjList;
            }
        }
        parentGO.transform.SetSiblingIndex(parentGO.transform.parent.childCount);
        parentGO.SetActive(true);
    }

    /// <summary>
    /// 本地视频
    /// </summary>
    public void SetAvi(InputField _text)
    {
        // A null field is allowed; clicks then go to VideoEditPanel instead.
        aviText = _text;

        nameText.text = "本地视频";

        if (selectDic.ContainsKey(nameText.text))
        {
            selectScriptObjList = selectDic[nameText.text];
        }
        else
        {
            selectScriptObjList = new List<GameObject>();
        }

        foreach (var item1 in selectDic)
        {
            if (item1.Key != nameText.text)
            {
                foreach (var item2 in item1.Value)
                {
                    item2.SetActive(false);
                }
            }
            else
            {
                foreach (var item2 in item1.Value)
                {
                    item2.SetActive(true);
                }
            }
        }

        // Rebuild when aviList's count differs from the cached tile count.
        if (ProjectUI.Instance.aviList.Count != selectScriptObjList.Count)
        {
            foreach (var item1 in selectDic)
            {
                if (item1.Key == nameText.text)
                {
                    foreach (var item2 in item1.Value)
                    {
                        GameObject.Destroy(item2);
                    }
                    item1.Value.Clear();
                    selectScriptObjList = new List<GameObject>();
                }
            }

            foreach (string item in ProjectUI.Instance.aviList)
            {
                GameObject gameObj = UnityEngine.Object.Instantiate(prefabImageObj);
                // The label shows only the file name, while the click delivers the converted full
                // path.
                string[] _arr = item.Split('\\', '/');
                string videoPath = StartScript.WindowsToIOS(item);
                gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("Texture/Save/SaveTexture_Avi");
                gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().SetNativeSize();
                gameObj.transform.Find("Text").GetComponent<Text>().text = _arr[_arr.Length - 1];
                StartScript.TextSize(gameObj.transform.Find("Text").GetComponent<Text>(), 75f);
                gameObj.transform.SetParent(prefabGridObj.transform);
                gameObj.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    if (aviText == null)
                    {
                        VideoEditPanel.Instance.SetUrl(videoPath);
                    }
                    else
                    {
                        aviText.text = videoPath;
                    }
                    parentGO.SetActive(false);
                });
                gameObj.SetActive(true);
                gameObj.transform.localScale = Vector3.one;

                selectScriptObjList.Add(gameObj);
            }

            if (!selectDic.ContainsKey(nameText.text))
            {
                selectDic.Add(nameText.text, selectScriptObjList);
            }
            else
            {
                selectDic[nameText.text] = selectScriptObjList;
            }
        }
        parentGO.transform.SetSiblingIndex(parentGO.transform.parent.childCount);
        parentGO.SetActive(true);
    }


    /// <summary>
    /// 图文
    /// </summary>
    public void SetTextAndTexture(InputField _text, GameObject _goobj)
    {
        // Shares soundText with SetSound; goobj names the textButDic entry a click updates, and
        // both are read at click time.
        soundText = _text;
        goobj = _goobj;

        nameText.text = "图文内容";

        if (selectDic.ContainsKey(nameText.text))
        {
            selectScriptObjList = selectDic[nameText.text];
        }
        else
        {
            selectScriptObjList = new List<GameObject>();
        }

        foreach (var item1 in selectDic)
        {
            if (item1.Key != nameText.text)
            {
                foreach (var item2 in item1.Value)
                {
                    item2.SetActive(false);
                }
            }
            else
            {
                foreach (var item2 in item1.Value)
                {
                    item2.SetActive(true);
                }
            }
        }

        // The source here is ARCompileUI's textContentDic rather than a ProjectUI collection.
        if (ARCompileUI.Instance.textContentDic.Count != selectScriptObjList.Count)
        {
            foreach (var item1 in selectDic)
            {
                if (item1.Key == nameText.text)
                {
                    foreach (var item2 in item1.Value)
                    {
                        GameObject.Destroy(item2);
                    }
                    item1.Value.Clear();
                    selectScriptObjList = new List<GameObject>();
                }
            }

            foreach (KeyValuePair<GameObject, ARCompileUI.ContentTextAttribute> item in ARCompileUI.Instance.textContentDic)
            {
                GameObject gameObj = UnityEngine.Object.Instantiate(prefabImageObj);
                // The label and the value written to the field both come from SetModifyTheName,
                // while the stored ContentName keeps the raw object name.
                string contentName = StartScript.SetModifyTheName(item.Value.ThisObj.name);
                GameObject go = item.Value.ThisObj;
                gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("Texture/Save/SaveTexture_xml");
                gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().SetNativeSize();

                gameObj.transform.Find("Text").GetComponent<Text>().text = StartScript.SetModifyTheName(item.Value.ThisObj.name);
                StartScript.TextSize(gameObj.transform.Find("Text").GetComponent<Text>(), 75f);
                gameObj.transform.SetParent(prefabGridObj.transform);
                gameObj.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    soundText.text = contentName;
                    // goobj must be a key of textButDic when clicked, or the indexer throws
                    // KeyNotFoundException.
                    ARCompileUI.Instance.textButDic[goobj].ContentObj = go;
                    ARCompileUI.Instance.textButDic[goobj].ContentName = go.name;
                    // Volume takes the alpha of the content object's Image color, so that object
                    // needs an Image component.
                    ARCompileUI.Instance.textButDic[goobj].Volume = go.GetComponent<Image>().color.a;

                    parentGO.SetActive(false);
                });
                gameObj.SetActive(true);
                gameObj.transform.localScale = Vector3.one;

                selectScriptObjList.Add(gameObj);
            }

            if (!selectDic.ContainsKey(nameText.text))
            {
                selectDic.Add(nameText.text, selectScriptObjList);
            }
            else
            {
                selectDic[nameText.text] = selectScriptObjList;
            }
        }
        parentGO.transform.SetSiblingIndex(parentGO.transform.parent.childCount);
        parentGO.SetActive(true);
    }

    /// <summary>
    /// 本地模型
    /// </summary>
    public void SetModel(GameObject _go)
    {
        // _go is captured by each tile's handler rather than stored in a field, which is why the
        // cached branch below rebinds the handlers.
        nameText.text = "本地模型";

        if (selectDic.ContainsKey(nameText.text))
        {
            selectScriptObjList = selectDic[nameText.text];
        }
        else
        {
            selectScriptObjList = new List<GameObject>();
        }

        foreach (var item1 in selectDic)
        {
            if (item1.Key != nameText.text)
            {
                foreach (var item2 in item1.Value)
                {
                    item2.SetActive(false);
                }
            }
            else
            {
                foreach (var item2 in item1.Value)
                {
                    item2.SetActive(true);
                }
            }
        }
        if (ProjectUI.Instance.modelDic.Count != selectScriptObjList.Count)
        {
            foreach (var item1 in selectDic)
            {
                if (item1.Key == nameText.text)
                {
                    foreach (var item2 in item1.Value)
                    {
                        GameObject.Destroy(item2);
                    }
                    item1.Value.Clear();
                    selectScriptObjList = new List<GameObject>();
                }
            }

            foreach (KeyValuePair<string, List<string>> item in ProjectUI.Instance.modelDic)
            {
                GameObject gameObj = UnityEngine.Object.Instantiate(prefabImageObj);
                // Each modelDic value is read by index: 0 is the model path, 1 an optional
                // thumbnail file, 3 the display name, so every list needs at least four entries.
                string displayName = item.Value[3];
                string _name = item.Key;
                string _path = item.Value[0];
                // The 4x4 placeholder stays when no thumbnail path is given; otherwise LoadImage
                // resizes it to the decoded image.
                Texture2D t2d = new Texture2D(4, 4);
                if (!string.IsNullOrEmpty(item.Value[1]))
                {
                    t2d.LoadImage(ReadPng(item.Value[1]));
                }
                gameObj.transform.Find("Button/RawImage").GetComponent<RawImage>().texture = t2d;

                gameObj.transform.Find("Text").GetComponent<Text>().text = item.Value[3];
                StartScript.TextSize(gameObj.transform.Find("Text").GetComponent<Text>(), 75f);
                gameObj.transform.SetParent(prefabGridObj.transform);
                gameObj.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    // Model tiles leave the panel open and hand the choice to SelectExchangeObj
                    // with the target's transform.
                    SelectExchangeObj.Instance.ExchangeObj(displayName, _name, _path, _go.transform);
                });
                gameObj.SetActive(true);
                gameObj.transform.localScale = Vector3.one;

                selectScriptObjList.Add(gameObj);
            }
            if (!selectDic.ContainsKey(nameText.text))
            {
                selectDic.Add(nameText.text, selectScriptObjList);
            }
            else
            {
                selectDic[nameText.text] = selectScriptObjList;
            }
        }
        else
        {
            // Cached tiles keep handlers bound to an earlier _go, so each is cleared and rebound.
            // Tile i is paired with the i-th key and value, which relies on the cache having been
            // built in the same enumeration order of modelDic.
            List<string> keyList = new List<string>(ProjectUI.Instance.modelDic.Keys);
            List<List<string>> valueList = new List<List<string>>(ProjectUI.Instance.modelDic.Values);
            for (int i = 0; i < keyList.Count; i++)
            {
                string displayName = valueList[i][3];
                string _name = keyList[i];
                string _path = valueList[i][0];
                selectScriptObjList[i].transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                selectScriptObjList[i].transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    SelectExchangeObj.Instance.ExchangeObj(displayName, _name, _path, _go.transform);
                });
            }
        }

        parentGO.transform.SetSiblingIndex(parentGO.transform.parent.childCount);
        parentGO.SetActive(true);
    }

    /// <summary>
    /// Steps the scrollbar by 0.09 per call, up when isAdd. Scrollbar.value clamps to the 0 to 1
    /// range, so 0.95 plus one step gives 1.
    /// </summary>
    public void GetScrollbar(bool isAdd)
    {
        if (isAdd)
        {
            scrollbar.value += 0.09f;
        }
        else
        {
            scrollbar.value -= 0.09f;
        }
    }

    /// <summary>
    /// Reads the whole file into memory for Texture2D.LoadImage; FileMode.Open throws if the file
    /// is missing.
    /// </summary>
    private byte[] ReadPng(string path)
    {
        System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        fs.Seek(0, System.IO.SeekOrigin.Begin);
        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, (int)fs.Length);
        fs.Close();
        fs.Dispose();
        fs = null;
        return bytes;
    }
}
