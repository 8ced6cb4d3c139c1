/*
 * Drives an attribute side panel for the scene object the editor selects. Awake caches widgets by
 * fixed hierarchy paths and Start wires the buttons, so both must run before any public Set* call.
 * Most Set* methods hide every row under Mask/Grid. They then reactivate a row found by name, or
 * clone the Container template and attach a sub-panel loaded by name from AssetBundleManager, and
 * pass the object to that sub-panel's SetOBJ. Many go through SetTransform, which fills the ID
 * field, syncs the toggle with a synchro marker child, stores the object in addObj for the module
 * buttons and shows the TransformUI row.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using LitJson;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections.Generic;
using System.ComponentModel;

public class AttributeUI : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake from GetComponent on this object, so the static reference holds the panel
    /// that woke most recently.
    /// </summary>
    public static AttributeUI Instance;
    /// <summary>
    /// Set outside this code. The Addmodule click re-anchors it to the bottom centre and reads its
    /// height above that edge to decide whether the module drop-down opens upward or downward.
    /// </summary>
    public Image ima;

    /// <summary>
    /// Labels filled once from GetTable.GetAttribute during Awake; nothing in this class writes
    /// them again.
    /// </summary>
    private Text typeNameText, IDText, CopyButtonText, AddmoduleText, arrowsleftText, MoveText, RotateText, ScaleText;


    //标记
    private Toggle toggle;
    //滚动条
    private ScrollRect scroll;

    //当前对象
    private GameObject thisGameObj;

    //下拉菜单图片
    private Image arrowsleftImage;


    //button事件
    private Button downButton, copyButton, upButton, addmodule, arrowsleftButton, addMove, addRotate, addScale;

    //模块
    private RawImage rawIma;

    //输入查看
    private InputField idInputField;

    //滚动条
    private Scrollbar scrollbar;

    ////自我对象
    private GameObject parentGO;

    //复制容器对象
    private GameObject prefabObj;

    //容器对象
    private GameObject prefabMask;

    //显示对象
    private GameObject prefabGrid;

    //功能按钮所在对象
    private GameObject inputObj;

    //存储添加时的对象
    private GameObject addObj;

    public List<GameObject> materialList = new List<GameObject>();


    //设置显示文字
    void SetText()
    {
        // Each Find path must exist under this object. When one does not, Find gives null and the
        // chained GetComponent throws, so renaming a child in the panel's hierarchy breaks Awake
        // here.
        typeNameText = parentGO.transform.Find("TypeImage/Text").GetComponent<Text>();
        IDText = parentGO.transform.Find("IDText").GetComponent<Text>();
        CopyButtonText = parentGO.transform.Find("CopyButton/Text").GetComponent<Text>();
        AddmoduleText = parentGO.transform.Find("Mask/Grid/Addmodule/Button/Text").GetComponent<Text>();
        arrowsleftText = parentGO.transform.Find("Mask/Grid/Addmodule/Input/Grid/arrowsleft/Text").GetComponent<Text>();
        MoveText = parentGO.transform.Find("Mask/Grid/Addmodule/Input/Grid/arrowsleftImage/Move/Text").GetComponent<Text>();
        RotateText = parentGO.transform.Find("Mask/Grid/Addmodule/Input/Grid/arrowsleftImage/Rotate/Text").GetComponent<Text>();
        ScaleText = parentGO.transform.Find("Mask/Grid/Addmodule/Input/Grid/arrowsleftImage/Scale/Text").GetComponent<Text>();

        // Cached here rather than in Awake's own list. Update passes it to
        // StartScript.SetScrollSensitivity every frame, so this assignment must run first, which
        // Awake guarantees.
        scroll = parentGO.transform.Find("Mask/Image").GetComponent<ScrollRect>();

        // Label text comes from GetTable.GetAttribute keyed by widget name. The scale label uses
        // the key Zoom, the same key SetAddScale uses for its row title and its sub-panel asset.
        typeNameText.text = GetTable.GetAttribute("typeName");
        IDText.text = GetTable.GetAttribute("IDText");
        CopyButtonText.text = GetTable.GetAttribute("CopyButton");
        AddmoduleText.text = GetTable.GetAttribute("Addmodule");
        arrowsleftText.text = GetTable.GetAttribute("arrowsleft");
        MoveText.text = GetTable.GetAttribute("Move");
        RotateText.text = GetTable.GetAttribute("Rotate");
        ScaleText.text = GetTable.GetAttribute("Zoom");
    }

    void Awake()
    {
        //记录对象
        parentGO = gameObject;
        // Found with GetComponent on the same object, which yields this instance when it is the
        // only AttributeUI there.
        Instance = parentGO.GetComponent<AttributeUI>();
        // Container is itself a child of Grid, so the loops that hide every Grid child also hide
        // the template. Instantiate copies that inactive state, which is why each clone below is
        // explicitly set active.
        prefabObj = parentGO.transform.Find("Mask/Grid/Container").gameObject;
        prefabMask = parentGO.transform.Find("Mask").gameObject;
        prefabGrid = parentGO.transform.Find("Mask/Grid").gameObject;
        arrowsleftImage = parentGO.transform.Find("Mask/Grid/Addmodule/Input/Grid/arrowsleftImage").GetComponent<Image>();


        // Stepped by the up and down buttons in tenths of its free travel.
        scrollbar = parentGO.transform.Find("Scrollbar").GetComponent<Scrollbar>();
        downButton = parentGO.transform.Find("Scrollbar/DownButton").GetComponent<Button>();
        upButton = parentGO.transform.Find("Scrollbar/UPButton").GetComponent<Button>();
        copyButton = parentGO.transform.Find("CopyButton").GetComponent<Button>();
        addmodule = parentGO.transform.Find("Mask/Grid/Addmodule/Button").GetComponent<Button>();
        // Holds the Move, Rotate and Scale choices. Start flips its anchoring and visibility, and
        // Update closes it on clicks outside the UI.
        inputObj = parentGO.transform.Find("Mask/Grid/Addmodule/Input").gameObject;
        idInputField = parentGO.transform.Find("IDInputField").GetComponent<InputField>();
        arrowsleftButton = parentGO.transform.Find("Mask/Grid/Addmodule/Input/Grid/arrowsleft").GetComponent<Button>();
        addMove = parentGO.transform.Find("Mask/Grid/Addmodule/Input/Grid/arrowsleftImage/Move").GetComponent<Button>();
        addRotate = parentGO.transform.Find("Mask/Grid/Addmodule/Input/Grid/arrowsleftImage/Rotate").GetComponent<Button>();
        addScale = parentGO.transform.Find("Mask/Grid/Addmodule/Input/Grid/arrowsleftImage/Scale").GetComponent<Button>();

        // Runs after parentGO is set, because every path it searches starts from parentGO.
        SetText();
        // The Move/Rotate/Scale sub-list starts closed; arrowsleftButton toggles it and turns its
        // arrow to match.
        arrowsleftImage.gameObject.SetActive(false);

        parentGO.transform.localScale = Vector3.one;
        // The root Image's RectTransform is the one sized, so GetComponent<Image> must find an
        // Image on this object.
        SetRect(parentGO.GetComponent<Image>().rectTransform);
        toggle = parentGO.transform.Find("Toggle").GetComponent<Toggle>();
        // Set here, before Start adds the onValueChanged listener, so this initial value renames
        // no marker child.
        toggle.isOn = false;
    }

    /// <summary>
    /// Pins the panel to the right edge of its parent: both x anchors are 1 and y stretches from 0
    /// to 1. Width is 1.95 - (-269) = 270.95 units. Height is the parent's height plus -68.6 -
    /// (-1.8), so a 1080-unit parent gives a panel 1013.2 units tall, with its top 68.6 below the
    /// parent's top and its bottom 1.8 below the parent's bottom.
    /// </summary>
    void SetRect(RectTransform rect)
    {
        /////       offsetMax.x是右边距，offsetMax.y是上边距
        /////       offsetMin.x是左边距，offsetMin.y是下边距
        rect.offsetMax = new Vector2(1.95f, -68.59998f);
        rect.offsetMin = new Vector2(-269, -1.800003f);
        rect.anchorMax = new Vector2(1, 1);
        rect.anchorMin = new Vector2(1, 0);
    }

    void Start()
    {
        // Moves the bar up by a tenth of the travel the handle does not cover. With size 0.2 the
        // step is (1 - 0.2) * 0.1 = 0.08, so a value of 0.95 becomes 1.03, which Scrollbar clamps
        // to 1. A size of 1 makes the step zero.
        upButton.onClick.AddListener(delegate ()
        {
            if (scrollbar.value < 1)
            {
                scrollbar.value = scrollbar.value + (1 - scrollbar.size) * 0.1f;
            }
        });
        // Mirror of the up step: a value of 0.05 with size 0.2 gives -0.03, which the Scrollbar
        // clamps to 0.
        downButton.onClick.AddListener(delegate ()
        {
            if (scrollbar.value > 0)
            {
                scrollbar.value = scrollbar.value - (1 - scrollbar.size) * 0.1f;
            }
        });
        // Copies the ID field to the system clipboard; an empty field leaves the clipboard as it
        // was.
        copyButton.onClick.AddListener(delegate ()
        {
            if (idInputField.text != string.Empty)
            {
                // A throwaway TextEditor carries the text: after SelectAll, Copy writes the
                // selection to the system clipboard.
                TextEditor te = new TextEditor();
                te.text = idInputField.text;
                te.SelectAll();
                te.Copy();
            }
        });
        //点击打开addmodule按钮功能列表
        addmodule.onClick.AddListener(delegate ()
        {
            // Changing anchors keeps anchoredPosition, which would move the image. Saving
            // localPosition and writing it back keeps the image in place, and its
            // anchoredPosition.y becomes the pivot's height above the parent's bottom edge, the
            // number the test below uses.
            Vector3 vec = ima.rectTransform.localPosition;//记录模块的本地坐标位置
            ima.rectTransform.anchorMax = new Vector2(0.5f, 0);//修改锚点
            ima.rectTransform.anchorMin = new Vector2(0.5f, 0);//修改锚点
            ima.rectTransform.localPosition = vec;//切换后还原其位置




            // With the grid 400 units tall, the threshold is 400 + 35 + 239 = 674. An image higher
            // than that gets the drop-down hung from the top of its parent and growing down;
            // otherwise the drop-down sits on the parent's bottom and grows up.
            if (ima.rectTransform.anchoredPosition.y > prefabGrid.GetComponent<Image>().rectTransform.sizeDelta.y + 35 + 239) //基础数据239
            {
                //设置下拉按钮预置体大小
                inputObj.GetComponent<Image>().rectTransform.anchorMax = new Vector2(0.5f, 1);
                inputObj.GetComponent<Image>().rectTransform.anchorMin = new Vector2(0.5f, 1);
                inputObj.GetComponent<Image>().rectTransform.pivot = new Vector2(0.5f, 1);
                inputObj.GetComponent<Image>().rectTransform.anchoredPosition3D = new Vector3(-0.5f, -24.91f, 0);
                // Both branches flip visibility instead of showing, so a second click on the
                // button closes the list again.
                inputObj.SetActive(!inputObj.activeSelf);
            }
            else
            {
                //设置下拉按钮预置体大小
                inputObj.GetComponent<Image>().rectTransform.anchorMax = new Vector2(0.5f, 0);
                inputObj.GetComponent<Image>().rectTransform.anchorMin = new Vector2(0.5f, 0);
                inputObj.GetComponent<Image>().rectTransform.pivot = new Vector2(0.5f, 0);
                // Anchor and pivot at the bottom with y +24.91 place the list 24.91 units above
                // the parent's bottom edge, the mirror of the top-anchored branch's -24.91.
                inputObj.GetComponent<Image>().rectTransform.anchoredPosition3D = new Vector3(-0.5f, 24.91f, 0);
                inputObj.SetActive(!inputObj.activeSelf);
            }
        });

        arrowsleftButton.onClick.AddListener(delegate ()
        {
            // Opens or closes the sub-list, then reads the state it just set to point the
            // Datatotrigger arrow: 0 degrees when open, 90 degrees when closed.
            arrowsleftImage.gameObject.SetActive(!arrowsleftImage.gameObject.activeSelf);
            if (arrowsleftImage.gameObject.activeSelf)
            {
                arrowsleftButton.transform.Find("Datatotrigger").transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                arrowsleftButton.transform.Find("Datatotrigger").transform.localRotation = Quaternion.Euler(0, 0, 90f);
            }

        });

        // addObj is the last non-null object given to SetTransform. Before any selection it is
        // null and SetAddMove ignores it, but the drop-down closes either way.
        addMove.onClick.AddListener(delegate ()
        {
            SetAddMove(addObj);
            inputObj.SetActive(false);
        });
        addRotate.onClick.AddListener(delegate ()
        {
            SetAddRotate(addObj);
            inputObj.SetActive(false);
        });
        // Scale follows the same flow; SetAddScale builds a row named Scale whose title and
        // sub-panel come from the Zoom key.
        addScale.onClick.AddListener(delegate ()
        {
            SetAddScale(addObj);
            inputObj.SetActive(false);
        });

        //同步开关事件
        toggle.onValueChanged.AddListener(delegate (bool var)
        {
            // The sync state lives in the object's hierarchy as a child named synchro:false or
            // synchro:true, and this handler renames it. When SetTransform sets isOn to mirror
            // that child, the name looked for is already absent, so nothing is renamed. With no
            // marked object yet, the toggle does nothing.
            if (null != thisGameObj)
            {
                if (var)
                {
                    if (null != thisGameObj.transform.Find("synchro:false"))
                    {
                        thisGameObj.transform.Find("synchro:false").name = "synchro:true";
                    }
                }
                else
                {
                    if (null != thisGameObj.transform.Find("synchro:true"))
                    {
                        thisGameObj.transform.Find("synchro:true").name = "synchro:false";
                    }
                }
            }
        });

        // In AR mode the add-module button stays hidden, because Update reactivates only its
        // parent row and not the button itself.
        if (EditProjectUI.is_ar)
        {
            addmodule.gameObject.SetActive(false);
        }
    }



    void Update()
    {
        // Reapplied each frame to the ScrollRect cached in SetText.
        StartScript.SetScrollSensitivity(scroll);
        //控制按钮隐藏
        addmodule.transform.parent.gameObject.SetActive(true);
        // The Set* methods hide every Grid child, including the Addmodule row, and append new rows
        // after it. Reactivating the row and giving it an index equal to the child count, one past
        // the end, moves it back to the last place each frame, so it trails the module rows.
        addmodule.transform.parent.transform.SetSiblingIndex(prefabGrid.transform.childCount);

        // A press on no UI element closes the module drop-down. Presses on UI, including the
        // drop-down itself, leave it open.
        if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            inputObj.SetActive(false);
        }

    }



    //设置transform
    public void SetTransform(GameObject obj, string _name)
    {
        // Only an object with a synchro marker child becomes thisGameObj and sets the toggle. Any
        // other object, or null, leaves both as they were, so the toggle keeps acting on the last
        // marked object.
        if (obj && null != obj.transform.Find("synchro:false"))
        {
            thisGameObj = obj;
            toggle.isOn = false;
        }
        else if (obj && null != obj.transform.Find("synchro:true"))
        {
            thisGameObj = obj;
            toggle.isOn = true;
        }



        // Setting y to 0 scrolls the grid back to its top each time an object is shown.
        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);

        // A null object clears the panel. A null name becomes the empty string,
        // TransformUI.Instance gets SetOBJ(null, name, true), and the ID field is emptied. When no
        // TransformUI.Instance exists, the method returns before even emptying the ID field.
        // addObj keeps its previous value in both cases.
        if (obj == null)
        {
            if (_name == null)
            {
                _name = string.Empty;
            }
            if (null == TransformUI.Instance)
            {
                return;
            }
            TransformUI.Instance.SetOBJ(obj, _name, true);
            idInputField.text = string.Empty;
            return;
        }

        //设置id
        SetID(obj);
        // Remembered for the Move, Rotate and Scale buttons wired in Start, which add modules to
        // this object.
        addObj = obj;

        // Reuse path: the first direct Grid child named TransformUI is reactivated and refreshed
        // through the static TransformUI.Instance. Module rows are then shown only for the modules
        // the object carries. Rows for modules it lacks stay as the calling Set* method's hide
        // loop left them, which is hidden.
        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "TransformUI")
            {
                t.gameObject.SetActive(true);
                TransformUI.Instance.SetOBJ(obj, _name, true);

                foreach (Transform tt in prefabGrid.transform)
                {
                    if (tt.gameObject.name == "Rotate")
                    {
                        if (obj.GetComponent<AddRot>() != null)
                        {
                            tt.gameObject.SetActive(true);
                            // The lookup depends on two names: the row name Rotate given in
                            // SetAddRotate, and a child named Rotate inside it that carries
                            // ui_rotate. If the loaded sub-panel has another name, Find returns
                            // null and this line throws.
                            obj.GetComponent<AddRot>().Set(tt.transform.Find("Rotate").GetComponent<ui_rotate>());
                        }
                    }

                    if (tt.gameObject.name == "Scale")
                    {
                        if (obj.GetComponent<AddSca>() != null)
                        {
                            tt.gameObject.SetActive(true);
                            // The Scale row's panel is looked up as Zoom, the asset name
                            // SetAddScale loads it by, not as Scale.
                            obj.GetComponent<AddSca>().Set(tt.transform.Find("Zoom").GetComponent<ui_zoom>());
                        }
                    }

                    if (tt.gameObject.name == "Move")
                    {
                        if (obj.GetComponent<AddPos>() != null)
                        {
                            tt.gameObject.SetActive(true);
                            obj.GetComponent<AddPos>().Set(tt.transform.Find("Move").GetComponent<Test_>());
                        }
                    }
                }
                // Returns after the first TransformUI row, so only that row is refreshed.
                return;
            }
        }


        ///复制预置体
        GameObject obj_TransformUI = GameObject.Instantiate(prefabObj);
        // SetParent keeps world scale by default, so localScale is reset to one to undo the
        // compensation the canvas scale would otherwise cause.
        obj_TransformUI.transform.SetParent(prefabGrid.transform);
        obj_TransformUI.transform.localScale = Vector3.one;
        // This name is the key the reuse loop above matches on, so the row is built once and
        // reused afterwards.
        obj_TransformUI.name = "TransformUI";
        //设置按钮显示
        obj_TransformUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_TransformUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("TransformUI");
        //复制功能设置布局
        obj_TransformUI.SetActive(true);
        // The loaded sub-panel is added after the template's own children. The collapse handler
        // reaches it as GetChild(1), which requires the template to contribute exactly one earlier
        // child, its Button.
        GameObject obj_Grid_TransformUI = AssetBundleManager.Instance.GetObjName("TransformUI");
        obj_Grid_TransformUI.transform.SetParent(obj_TransformUI.transform);
        obj_Grid_TransformUI.transform.localScale = Vector3.one;
        // Collapse handler: the arrow image turns to 90 degrees when the sub-panel is about to
        // hide and back to 0 when it is about to show. It reads the state from before the flip on
        // the handler's last line.
        obj_TransformUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_TransformUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_TransformUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_TransformUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_TransformUI.transform.GetChild(1).gameObject.SetActive(!obj_TransformUI.transform.GetChild(1).gameObject.activeSelf);
        });

        // On a first build the new panel is addressed through its own component; the reuse path
        // above goes through TransformUI.Instance instead.
        obj_Grid_TransformUI.GetComponent<TransformUI>().SetOBJ(obj, _name, true);

        if (obj.GetComponent<AddRot>() != null)
        {
            SetAddRotate(obj);
        }

        if (obj.GetComponent<AddSca>() != null)
        {
            SetAddScale(obj);
        }

        if (obj.GetComponent<AddPos>() != null)
        {
            SetAddMove(obj);
        }
    }
    /// <summary>
    /// 设置音效隐藏其它组件
    /// </summary>
    public void SetSound(GameObject obj)
    {

        // Hides every Grid row, including the template and the Addmodule row; Update brings the
        // Addmodule row back on the next frame.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        // Reuse path: a null object is replaced by a new sound object from SoundUI.Instance.Create
        // before SetTransform, so the transform rows and the ID field describe the created object.
        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "SoundUI")
            {
                t.gameObject.SetActive(true);

                if (null == obj)
                {
                    obj = SoundUI.Instance.Create();
                }

                // The row name SoundUI, not the object's name, is what SetTransform forwards to
                // TransformUI.SetOBJ as _name.
                SetTransform(obj, t.gameObject.name);
                SoundUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_SoundUI = GameObject.Instantiate(prefabObj);
        obj_SoundUI.name = "SoundUI";
        obj_SoundUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_SoundUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("SoundUI");
        obj_SoundUI.SetActive(true);

        // Loaded before the row is parented; it stays unattached until the block below moves it
        // under the row.
        GameObject obj_Grid_SoundUI = AssetBundleManager.Instance.GetObjName("SoundUI");

        obj_SoundUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_SoundUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_SoundUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_SoundUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_SoundUI.transform.GetChild(1).gameObject.SetActive(!obj_SoundUI.transform.GetChild(1).gameObject.activeSelf);
        });

        if (null == obj)
        {
            obj = SoundUI.Instance.Create();
        }


        // SetTransform runs before this row joins the Grid. On first use, any TransformUI row it
        // builds is added first and sits above the SoundUI row.
        SetTransform(obj, obj_SoundUI.name);


        obj_SoundUI.transform.SetParent(prefabGrid.transform);
        obj_SoundUI.transform.localScale = Vector3.one;
        obj_SoundUI.SetActive(true);
        obj_Grid_SoundUI.transform.SetParent(obj_SoundUI.transform);
        obj_Grid_SoundUI.transform.localScale = Vector3.one;
        // Bound through the new panel's own component; later visits take the reuse path and go
        // through SoundUI.Instance instead.
        obj_Grid_SoundUI.GetComponent<SoundUI>().SetOBJ(obj);
    }
    /// <summary>
    /// 设置模型属性隐藏其它组件
    /// </summary>
    public void SetFbxUI(GameObject obj)
    {

        // Clears the grid before deciding what to show. For a null object, the panel is left empty
        // apart from what SetTransform(null, null) does to TransformUI and the ID field.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        if (obj == null)
        {
            SetTransform(null, null);
            return;
        }

        // An object named exactly 初始点 gets only the transform rows, never an FbxUI row.
        if (obj.name != "初始点")
        {
            foreach (Transform t in prefabGrid.transform)
            {
                if (t.gameObject.name == "FbxUI")
                {
                    t.gameObject.SetActive(true);
                    SetTransform(obj, t.gameObject.name);
                    // The reuse path uses FbxUI.Instance; the first build calls SetOBJ on the new
                    // panel's component instead.
                    FbxUI.Instance.SetOBJ(obj);
                    return;
                }
            }

            ///复制预置体
            GameObject obj_FbxUI = GameObject.Instantiate(prefabObj);
            obj_FbxUI.name = "FbxUI";
            obj_FbxUI.transform.Find("Button").gameObject.SetActive(true);
            //设置按钮显示内容
            obj_FbxUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("FbxUI");
            obj_FbxUI.SetActive(true);
            GameObject obj_Grid_FbxUI = AssetBundleManager.Instance.GetObjName("FbxUI");

            obj_FbxUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                if (obj_FbxUI.transform.GetChild(1).gameObject.activeSelf)
                {
                    obj_FbxUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
                }
                else
                {
                    obj_FbxUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }

                obj_FbxUI.transform.GetChild(1).gameObject.SetActive(!obj_FbxUI.transform.GetChild(1).gameObject.activeSelf);
            });

            // Called before the FbxUI row is parented, so a TransformUI row created here lands
            // above it in the grid.
            SetTransform(obj, obj_FbxUI.name);

            obj_FbxUI.transform.SetParent(prefabGrid.transform);
            obj_Grid_FbxUI.transform.SetParent(obj_FbxUI.transform);
            obj_FbxUI.transform.localScale = Vector3.one;
            obj_Grid_FbxUI.transform.localScale = Vector3.one;
            obj_Grid_FbxUI.GetComponent<FbxUI>().SetOBJ(obj);
        }
        else
        {
            // For the 初始点 object, its own name rather than a row name goes to SetTransform as
            // _name.
            SetTransform(obj, obj.name);
        }
    }

    /// <summary>
    /// 设置模型属性隐藏其它组件
    /// </summary>
    public void SetParticleUI(GameObject obj)
    {

        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        if (obj == null)
        {
            SetTransform(null, null);
            return;
        }

        // Particle objects get no row of their own. Both branches call SetTransform with the
        // object's own name, so only the TransformUI row and any module rows appear.
        if (obj != null && obj.name != "初始点")
        {
            SetTransform(obj, obj.name);
        }
        else
        {
            SetTransform(obj, obj.name);
        }


    }


    /// <summary>
    /// 设置模型属性隐藏其它组件
    /// </summary>
    public void SetObject(GameObject obj)
    {

        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        if (obj == null)
        {
            SetTransform(null, null);
            return;
        }

        // Same rule as SetFbxUI: an object named 初始点 shows only the transform rows. Any other
        // object also gets a CompileUI row, reused by name or built once.
        if (obj.name != "初始点")
        {
            foreach (Transform t in prefabGrid.transform)
            {
                if (t.gameObject.name == "CompileUI")
                {
                    t.gameObject.SetActive(true);
                    SetTransform(obj, t.gameObject.name);
                    CompileUI.Instance.SetOBJ(obj);
                    return;
                }
            }

            ///复制预置体
            GameObject obj_CompileUI = GameObject.Instantiate(prefabObj);
            obj_CompileUI.name = "CompileUI";
            obj_CompileUI.transform.Find("Button").gameObject.SetActive(true);
            //设置按钮显示内容
            obj_CompileUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("CompileUI");
            obj_CompileUI.SetActive(true);

            GameObject obj_Grid_CompileUI = AssetBundleManager.Instance.GetObjName("CompileUI");

            obj_CompileUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                if (obj_CompileUI.transform.GetChild(1).gameObject.activeSelf)
                {
                    obj_CompileUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
                }
                else
                {
                    obj_CompileUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }

                obj_CompileUI.transform.GetChild(1).gameObject.SetActive(!obj_CompileUI.transform.GetChild(1).gameObject.activeSelf);
            });

            SetTransform(obj, obj_CompileUI.name);

            obj_CompileUI.transform.SetParent(prefabGrid.transform);
            obj_Grid_CompileUI.transform.SetParent(obj_CompileUI.transform);
            obj_CompileUI.transform.localScale = Vector3.one;
            obj_Grid_CompileUI.transform.localScale = Vector3.one;
            obj_Grid_CompileUI.GetComponent<CompileUI>().SetOBJ(obj);
        }
        else
        {
            SetTransform(obj, obj.name);
        }

    }


    /// <summary>
    /// 设置文字隐藏其它组件
    /// </summary>
    public void SetText(GameObject obj)
    {

        // Overload of the parameterless SetText that fills the labels; this one shows the Text3DUI
        // row.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "Text3DUI")
            {
                t.gameObject.SetActive(true);

                if (obj == null)
                {
                    // A null object asks Text3DUI.Instance to create a text object, which then
                    // flows through SetTransform and SetOBJ like a selected one.
                    obj = Text3DUI.Instance.Create();
                }

                SetTransform(obj, t.gameObject.name);
                Text3DUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_Text3DUI = GameObject.Instantiate(prefabObj);
        obj_Text3DUI.name = "Text3DUI";
        obj_Text3DUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_Text3DUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("Text3DUI");
        obj_Text3DUI.SetActive(true);
        GameObject obj_Grid_Text3DUI = AssetBundleManager.Instance.GetObjName("Text3DUI");
        obj_Text3DUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_Text3DUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_Text3DUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_Text3DUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_Text3DUI.transform.GetChild(1).gameObject.SetActive(!obj_Text3DUI.transform.GetChild(1).gameObject.activeSelf);
        });

        // The build path repeats the null check because the reuse loop was skipped. The object is
        // created before SetTransform, so the ID field can show its uuid.
        if (obj == null)
        {
            obj = Text3DUI.Instance.Create();
        }


        SetTransform(obj, obj_Text3DUI.name);

        obj_Text3DUI.transform.SetParent(prefabGrid.transform);
        obj_Text3DUI.transform.localScale = Vector3.one;
        obj_Grid_Text3DUI.transform.SetParent(obj_Text3DUI.transform);
        obj_Grid_Text3DUI.transform.localScale = Vector3.one;
        obj_Grid_Text3DUI.GetComponent<Text3DUI>().SetOBJ(obj);
    }

    /// <summary>
    /// 设置文字隐藏其它组件
    /// </summary>
    public void SetWeather(GameObject obj)
    {

        // Shows the same Text3DUI row as SetText(GameObject), through identical steps, so a null
        // object also creates a text object via Text3DUI.Instance.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "Text3DUI")
            {
                t.gameObject.SetActive(true);

                if (obj == null)
                {
                    obj = Text3DUI.Instance.Create();
                }

                SetTransform(obj, t.gameObject.name);
                Text3DUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_Text3DUI = GameObject.Instantiate(prefabObj);
        obj_Text3DUI.name = "Text3DUI";
        obj_Text3DUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_Text3DUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("Text3DUI");
        obj_Text3DUI.SetActive(true);
        GameObject obj_Grid_Text3DUI = AssetBundleManager.Instance.GetObjName("Text3DUI");
        obj_Text3DUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_Text3DUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_Text3DUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_Text3DUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_Text3DUI.transform.GetChild(1).gameObject.SetActive(!obj_Text3DUI.transform.GetChild(1).gameObject.activeSelf);
        });

        if (obj == null)
        {
            obj = Text3DUI.Instance.Create();
        }


        SetTransform(obj, obj_Text3DUI.name);

        obj_Text3DUI.transform.SetParent(prefabGrid.transform);
        obj_Text3DUI.transform.localScale = Vector3.one;
        obj_Grid_Text3DUI.transform.SetParent(obj_Text3DUI.transform);
        obj_Grid_Text3DUI.transform.localScale = Vector3.one;
        obj_Grid_Text3DUI.GetComponent<Text3DUI>().SetOBJ(obj);
    }

    /// <summary>
    /// 设置贴图隐藏其它组件
    /// </summary>
    public void SetTexture(GameObject obj)
    {

        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "TextureUI")
            {
                t.gameObject.SetActive(true);

                if (obj == null)
                {
                    // A null object is replaced by one from TextureUI.Instance.Create.
                    obj = TextureUI.Instance.Create();
                }

                SetTransform(obj, t.gameObject.name);
                TextureUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_TextureUI = GameObject.Instantiate(prefabObj);
        obj_TextureUI.name = "TextureUI";
        obj_TextureUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_TextureUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("TextureUI");
        obj_TextureUI.SetActive(true);
        GameObject obj_Grid_TextureUI = AssetBundleManager.Instance.GetObjName("TextureUI");
        obj_TextureUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_TextureUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_TextureUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_TextureUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_TextureUI.transform.GetChild(1).gameObject.SetActive(!obj_TextureUI.transform.GetChild(1).gameObject.activeSelf);
        });

        if (obj == null)
        {
            obj = TextureUI.Instance.Create();
        }


        // Transform rows are built or refreshed before the TextureUI row joins the grid, which
        // puts them above it on first use.
        SetTransform(obj, obj_TextureUI.name);

        obj_TextureUI.transform.SetParent(prefabGrid.transform);
        obj_TextureUI.transform.localScale = Vector3.one;
        obj_Grid_TextureUI.transform.SetParent(obj_TextureUI.transform);
        obj_Grid_TextureUI.transform.localScale = Vector3.one;
        obj_Grid_TextureUI.GetComponent<TextureUI>().SetOBJ(obj);
    }


    /// <summary>
    /// 设置灯光隐藏其它组件
    /// </summary>
    public void SetLight(GameObject obj)
    {
        // Unlike the other Set* methods that create objects, this one does not replace a null
        // object. SetTransform(null, name) clears the ID field, and MainLightUI's SetOBJ receives
        // null.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "MainLightUI")
            {
                t.gameObject.SetActive(true);


                SetTransform(obj, t.gameObject.name);

                // Under ParentObj, each child named 灯光 other than the selected object has its
                // Directional, Point and Spot children switched off. The selected light's children
                // are left as they are. With a null object nothing matches it, so every such light
                // is switched off.
                foreach (Transform tt in GameObject.Find("ParentObj").transform)
                {
                    if (tt.gameObject.name == "灯光")
                    {
                        if (tt.gameObject != obj)
                        {
                            tt.transform.Find("Directional").gameObject.SetActive(false);
                            tt.transform.Find("Point").gameObject.SetActive(false);
                            tt.transform.Find("Spot").gameObject.SetActive(false);
                        }
                    }
                }

                // Called after the light pass, so the panel is bound once the other lights are
                // already switched off.
                MainLightUI.Instance.SetOBJ(obj);
                return;
            }
        }

        // The build path runs the same pass before creating the row, so the lights end up the same
        // whether or not the row already existed.
        foreach (Transform tt in GameObject.Find("ParentObj").transform)
        {
            if (tt.gameObject.name == "灯光")
            {
                if (tt.gameObject != obj)
                {
                    tt.transform.Find("Directional").gameObject.SetActive(false);
                    tt.transform.Find("Point").gameObject.SetActive(false);
                    tt.transform.Find("Spot").gameObject.SetActive(false);
                }
            }
        }

        ///复制预置体
        GameObject obj_MainLightUI = GameObject.Instantiate(prefabObj);
        obj_MainLightUI.name = "MainLightUI";
        obj_MainLightUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_MainLightUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("MainLightUI");
        obj_MainLightUI.SetActive(true);
        ///多次生成
        GameObject obj_Grid_MainLightUI;
        // The sub-panel is loaded from AssetBundleManager unless Grid already has a direct child
        // named MainLightUI; in that case that child is moved under the new row instead.
        if (null == parentGO.transform.Find("Mask/Grid/MainLightUI"))
        {
            obj_Grid_MainLightUI = AssetBundleManager.Instance.GetObjName("MainLightUI");
        }
        else
        {
            obj_Grid_MainLightUI = parentGO.transform.Find("Mask/Grid/MainLightUI").gameObject;
        }
        // Activated explicitly because the panel may arrive inactive, whether it was loaded or
        // taken from a grid that the hide loop cleared.
        obj_Grid_MainLightUI.SetActive(true);


        obj_MainLightUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_MainLightUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_MainLightUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_MainLightUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_MainLightUI.transform.GetChild(1).gameObject.SetActive(!obj_MainLightUI.transform.GetChild(1).gameObject.activeSelf);
        });
        SetTransform(obj, obj_MainLightUI.name);

        obj_MainLightUI.transform.SetParent(prefabGrid.transform);
        obj_MainLightUI.transform.localScale = Vector3.one;
        obj_Grid_MainLightUI.transform.SetParent(obj_MainLightUI.transform);
        obj_Grid_MainLightUI.transform.localScale = Vector3.one;
        obj_Grid_MainLightUI.GetComponent<MainLightUI>().SetOBJ(obj);
    }
    /// <summary>
    /// 设置视频隐藏其它组件
    /// </summary>
    public void SetVideo(GameObject obj)
    {
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "VideoEditPanel")
            {
                t.gameObject.SetActive(true);


                if (obj == null)
                {
                    // VideoEditPanel.Instance.Create supplies the object when none is given.
                    obj = VideoEditPanel.Instance.Create();
                }

                SetTransform(obj, t.gameObject.name);
                VideoEditPanel.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_VideoEditPanel = GameObject.Instantiate(prefabObj);
        obj_VideoEditPanel.name = "VideoEditPanel";
        obj_VideoEditPanel.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_VideoEditPanel.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("VideoEditPanel");
        obj_VideoEditPanel.SetActive(true);
        GameObject obj_Grid_VideoEditPanel = AssetBundleManager.Instance.GetObjName("VideoEditPanel");
        obj_VideoEditPanel.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_VideoEditPanel.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_VideoEditPanel.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_VideoEditPanel.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_VideoEditPanel.transform.GetChild(1).gameObject.SetActive(!obj_VideoEditPanel.transform.GetChild(1).gameObject.activeSelf);
        });

        if (obj == null)
        {
            obj = VideoEditPanel.Instance.Create();
        }


        SetTransform(obj, obj_VideoEditPanel.name);

        obj_VideoEditPanel.transform.SetParent(prefabGrid.transform);
        obj_VideoEditPanel.transform.localScale = Vector3.one;
        obj_Grid_VideoEditPanel.transform.SetParent(obj_VideoEditPanel.transform);
        obj_Grid_VideoEditPanel.transform.localScale = Vector3.one;
        obj_Grid_VideoEditPanel.GetComponent<VideoEditPanel>().SetOBJ(obj);

    }


    /// <summary>
    /// 添加移动模块
    /// </summary>
    /// <param name="obj"></param>
    public void SetAddMove(GameObject obj)
    {
        // Builds a Move row only for a non-null object without AddPos. Once AddPos is added the
        // guard fails, so repeated clicks add nothing. The row is appended without hiding other
        // rows, and Update moves the Addmodule row back after it.
        if (obj != null && obj.GetComponent<AddPos>() == null)
        {
            ///复制预置体
            GameObject objMove = GameObject.Instantiate(prefabObj);
            // The row name Move is what SetTransform's reuse loop looks for when re-showing this
            // module.
            objMove.name = "Move";
            objMove.transform.Find("Button").gameObject.SetActive(true);
            //设置按钮显示内容
            objMove.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("Move");
            objMove.SetActive(true);
            // The sub-panel asset is named Move and must carry Test_, which the last lines bind.
            GameObject objGrid_Move = AssetBundleManager.Instance.GetObjName("Move");
            objMove.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                if (objMove.transform.GetChild(1).gameObject.activeSelf)
                {
                    objMove.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
                }
                else
                {
                    objMove.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }

                objMove.transform.GetChild(1).gameObject.SetActive(!objMove.transform.GetChild(1).gameObject.activeSelf);
            });

            // The row joins at the end of the grid, and the scale resets that follow undo
            // SetParent's world-scale compensation.
            objMove.transform.SetParent(prefabGrid.transform);
            objGrid_Move.transform.SetParent(objMove.transform);
            objMove.transform.localScale = Vector3.one;
            objGrid_Move.transform.localScale = Vector3.one;
            // Links both ways: the panel's obj field points at the scene object, and the new
            // AddPos component's Pos points at the panel. SetTransform later relies on AddPos
            // being present to re-show this row.
            objGrid_Move.GetComponent<Test_>().obj = obj;
            // GetComponent then returns the AddPos just added, since the guard ensured the object
            // had none before.
            obj.AddComponent(typeof(AddPos));
            obj.GetComponent<AddPos>().Pos = objGrid_Move.GetComponent<Test_>();
        }
    }

    /// <summary>
    /// 添加旋转模块
    /// </summary>
    /// <param name="obj"></param>
    public void SetAddRotate(GameObject obj)
    {
        // Same flow as SetAddMove, using AddRot and ui_rotate. The row name Rotate is what
        // SetTransform's reuse loop matches.
        if (obj != null && obj.GetComponent<AddRot>() == null)
        {
            ///复制预置体
            GameObject objRotate = GameObject.Instantiate(prefabObj);
            objRotate.name = "Rotate";
            objRotate.transform.Find("Button").gameObject.SetActive(true);
            //设置按钮显示内容
            objRotate.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("Rotate");
            objRotate.SetActive(true);
            GameObject objGrid_Rotate = AssetBundleManager.Instance.GetObjName("Rotate");
            objRotate.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                if (objRotate.transform.GetChild(1).gameObject.activeSelf)
                {
                    objRotate.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
                }
                else
                {
                    objRotate.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }

                objRotate.transform.GetChild(1).gameObject.SetActive(!objRotate.transform.GetChild(1).gameObject.activeSelf);
            });

            objRotate.transform.SetParent(prefabGrid.transform);
            objGrid_Rotate.transform.SetParent(objRotate.transform);
            objRotate.transform.localScale = Vector3.one;
            objGrid_Rotate.transform.localScale = Vector3.one;
            objGrid_Rotate.GetComponent<ui_rotate>().obj = obj;
            obj.AddComponent(typeof(AddRot));
            obj.GetComponent<AddRot>().Rot = objGrid_Rotate.GetComponent<ui_rotate>();
        }
    }

    /// <summary>
    /// 添加缩放模块
    /// </summary>
    /// <param name="obj"></param>
    public void SetAddScale(GameObject obj)
    {
        // The row is named Scale, but its title and asset use the Zoom key; SetTransform looks for
        // the row as Scale and for its panel as Zoom.
        if (obj != null && obj.GetComponent<AddSca>() == null)
        {
            ///复制预置体
            GameObject objScale = GameObject.Instantiate(prefabObj);
            objScale.name = "Scale";
            objScale.transform.Find("Button").gameObject.SetActive(true);
            //设置按钮显示内容
            objScale.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("Zoom");
            objScale.SetActive(true);
            GameObject objGrid_Scale = AssetBundleManager.Instance.GetObjName("Zoom");
            objScale.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                if (objScale.transform.GetChild(1).gameObject.activeSelf)
                {
                    objScale.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
                }
                else
                {
                    objScale.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }

                objScale.transform.GetChild(1).gameObject.SetActive(!objScale.transform.GetChild(1).gameObject.activeSelf);
            });

            objScale.transform.SetParent(prefabGrid.transform);
            objGrid_Scale.transform.SetParent(objScale.transform);
            objScale.transform.localScale = Vector3.one;
            objGrid_Scale.transform.localScale = Vector3.one;
            objGrid_Scale.GetComponent<ui_zoom>().obj = obj;
            obj.AddComponent(typeof(AddSca));
            // The AddSca component's Zoo field and the panel's obj field link the object and its
            // row.
            obj.GetComponent<AddSca>().Zoo = objGrid_Scale.GetComponent<ui_zoom>();
        }
    }


    /// <summary>
    /// 设置识图隐藏其它组件
    /// </summary>
    public void SetIdentifyTheFigure(GameObject obj)
    {
        // Does not call SetTransform: only the ID field is updated. addObj, thisGameObj and the
        // toggle keep their values from the last SetTransform call, so the Addmodule buttons still
        // target that earlier object.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "IdentifyTheFigureUI")
            {
                t.gameObject.SetActive(true);


                if (obj == null)
                {
                    // IdentifyTheFigureUI.Instance.Create supplies an object when none is given,
                    // so SetID has something to read.
                    obj = IdentifyTheFigureUI.Instance.Create();
                }

                SetID(obj);
                IdentifyTheFigureUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_IdentifyTheFigureUI = GameObject.Instantiate(prefabObj);
        obj_IdentifyTheFigureUI.name = "IdentifyTheFigureUI";
        obj_IdentifyTheFigureUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_IdentifyTheFigureUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("IdentifyUI");
        obj_IdentifyTheFigureUI.SetActive(true);
        GameObject obj_Grid_IdentifyTheFigureUI = AssetBundleManager.Instance.GetObjName("IdentifyTheFigureUI");
        obj_IdentifyTheFigureUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_IdentifyTheFigureUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_IdentifyTheFigureUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_IdentifyTheFigureUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_IdentifyTheFigureUI.transform.GetChild(1).gameObject.SetActive(!obj_IdentifyTheFigureUI.transform.GetChild(1).gameObject.activeSelf);
        });

        if (obj == null)
        {
            obj = IdentifyTheFigureUI.Instance.Create();
        }

        SetID(obj);

        obj_IdentifyTheFigureUI.transform.SetParent(prefabGrid.transform);
        obj_IdentifyTheFigureUI.transform.localScale = Vector3.one;
        obj_IdentifyTheFigureUI.SetActive(true);
        obj_Grid_IdentifyTheFigureUI.transform.SetParent(obj_IdentifyTheFigureUI.transform);
        obj_Grid_IdentifyTheFigureUI.transform.localScale = Vector3.one;
        obj_Grid_IdentifyTheFigureUI.GetComponent<IdentifyTheFigureUI>().SetOBJ(obj);

        // SetTransform is skipped here, so the grid is scrolled back to the top directly.
        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);
    }

    /// <summary>
    /// 设置AR相册
    /// </summary>
    public void SetARContainer(GameObject obj)
    {
        // Like SetIdentifyTheFigure, it updates only the ID field beside its own row; the
        // ARCompileUI row is reused by name or built once.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "ARCompileUI")
            {
                t.gameObject.SetActive(true);


                if (obj == null)
                {
                    obj = ARCompileUI.Instance.Create();
                }

                SetID(obj);
                ARCompileUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_ARCompileUI = GameObject.Instantiate(prefabObj);
        obj_ARCompileUI.name = "ARCompileUI";
        obj_ARCompileUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_ARCompileUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("ARCompileUI");
        obj_ARCompileUI.SetActive(true);
        GameObject obj_Grid_ARCompileUI = AssetBundleManager.Instance.GetObjName("ARCompileUI");
        obj_ARCompileUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_ARCompileUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_ARCompileUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_ARCompileUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_ARCompileUI.transform.GetChild(1).gameObject.SetActive(!obj_ARCompileUI.transform.GetChild(1).gameObject.activeSelf);
        });

        if (obj == null)
        {
            obj = ARCompileUI.Instance.Create();
        }

        SetID(obj);

        obj_ARCompileUI.transform.SetParent(prefabGrid.transform);
        obj_ARCompileUI.transform.localScale = Vector3.one;
        obj_ARCompileUI.SetActive(true);
        obj_Grid_ARCompileUI.transform.SetParent(obj_ARCompileUI.transform);
        obj_Grid_ARCompileUI.transform.localScale = Vector3.one;
        obj_Grid_ARCompileUI.GetComponent<ARCompileUI>().SetOBJ(obj);

        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);
    }



    /// <summary>
    /// 设置AR动作
    /// </summary>
    public void SetARButtonAnimator(GameObject obj)
    {
        // A null object leaves the grid fully hidden and the ID field unchanged; no object is
        // created.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        if (obj == null)
        {
            return;
        }


        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "AnimatorUI")
            {
                t.gameObject.SetActive(true);
                // The reuse path returns without resetting the scroll position; only the build
                // path scrolls the grid to the top.
                AnimatorUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_AnimatorUI = GameObject.Instantiate(prefabObj);
        obj_AnimatorUI.name = "AnimatorUI";
        obj_AnimatorUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_AnimatorUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("AnimatorUI");
        obj_AnimatorUI.SetActive(true);
        GameObject obj_Grid_AnimatorUI = AssetBundleManager.Instance.GetObjName("AnimatorUI");
        obj_AnimatorUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_AnimatorUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_AnimatorUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_AnimatorUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_AnimatorUI.transform.GetChild(1).gameObject.SetActive(!obj_AnimatorUI.transform.GetChild(1).gameObject.activeSelf);
        });



        obj_AnimatorUI.transform.SetParent(prefabGrid.transform);
        obj_AnimatorUI.transform.localScale = Vector3.one;
        obj_AnimatorUI.SetActive(true);
        obj_Grid_AnimatorUI.transform.SetParent(obj_AnimatorUI.transform);
        obj_Grid_AnimatorUI.transform.localScale = Vector3.one;
        obj_Grid_AnimatorUI.GetComponent<AnimatorUI>().SetOBJ(obj);

        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);
    }

    /// <summary>
    /// 设置語音
    /// </summary>
    public void SetARButtonAudio(GameObject obj)
    {
        // Same shape as SetARButtonAnimator, for the AudioUI row. Nothing is shown for null, there
        // is no ID or transform update, and the scroll reset happens only when the row is first
        // built.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        if (obj == null)
        {
            return;
        }


        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "AudioUI")
            {
                t.gameObject.SetActive(true);
                AudioUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_AudioUI = GameObject.Instantiate(prefabObj);
        obj_AudioUI.name = "AudioUI";
        obj_AudioUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_AudioUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("AudioUI");
        obj_AudioUI.SetActive(true);
        GameObject obj_Grid_AudioUI = AssetBundleManager.Instance.GetObjName("AudioUI");
        obj_AudioUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_AudioUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_AudioUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_AudioUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_AudioUI.transform.GetChild(1).gameObject.SetActive(!obj_AudioUI.transform.GetChild(1).gameObject.activeSelf);
        });

        obj_AudioUI.transform.SetParent(prefabGrid.transform);
        obj_AudioUI.transform.localScale = Vector3.one;
        obj_AudioUI.SetActive(true);
        obj_Grid_AudioUI.transform.SetParent(obj_AudioUI.transform);
        obj_Grid_AudioUI.transform.localScale = Vector3.one;
        obj_Grid_AudioUI.GetComponent<AudioUI>().SetOBJ(obj);

        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);
    }


    /// <summary>
    /// 设置AR文本
    /// </summary>
    public void SetARButtonText(GameObject obj)
    {
        // TextUI counterpart of SetARButtonAudio. The row is named TextUI and is separate from the
        // Text3DUI row that SetText(GameObject) uses.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        if (obj == null)
        {
            return;
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "TextUI")
            {
                t.gameObject.SetActive(true);
                TextUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_TextUI = GameObject.Instantiate(prefabObj);
        obj_TextUI.name = "TextUI";
        obj_TextUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_TextUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("TextUI");
        obj_TextUI.SetActive(true);
        GameObject obj_Grid_TextUI = AssetBundleManager.Instance.GetObjName("TextUI");
        obj_TextUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_TextUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_TextUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_TextUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_TextUI.transform.GetChild(1).gameObject.SetActive(!obj_TextUI.transform.GetChild(1).gameObject.activeSelf);
        });



        obj_TextUI.transform.SetParent(prefabGrid.transform);
        obj_TextUI.transform.localScale = Vector3.one;
        obj_TextUI.SetActive(true);
        obj_Grid_TextUI.transform.SetParent(obj_TextUI.transform);
        obj_Grid_TextUI.transform.localScale = Vector3.one;
        obj_Grid_TextUI.GetComponent<TextUI>().SetOBJ(obj);

        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);
    }


    /// <summary>
    /// 设置AR图文
    /// </summary>
    public void SetARTextAndTexture(GameObject obj)
    {
        // Fetches edit state from a web service before showing the TextAndTextureUI row. A request
        // error, or a response code other than 00000, logs and returns with the grid left hidden.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        if (obj == null)
        {
            return;
        }

        // Scrolled to the top up front, and again after a first build.
        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);

        //获取appConfigId
        Debug.Log(obj.name);
        // obj must be a key of ARCompileUI.Instance.textContentDic; that entry's Uuid is sent as
        // shopId.
        string appConfigId = ARCompileUI.Instance.textContentDic[obj].Uuid;
        bool isLocal = false;

        // The query joins url_root, the real user id from LoginAccountUI and the Uuid as shopId;
        // the same pair goes into the local record and the edit link below.
        string url = GetTable.GetGame("url_root") + "/arvr-web/f/material/editApp?userId=" + LoginAccountUI.GetRealUserId() + "&shopId=" + appConfigId;
        // WWW starts the request, and the empty loop spins on the calling thread until it
        // completes. The whole method, and the frame it runs in, waits for the server.
        WWW www = new WWW(url);
        while (!www.isDone) { };
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.text);
            JsonData jd = JsonMapper.ToObject(www.text);
            // Success is the code string 00000. A null data field means nothing to edit and
            // switches the later link to the demo page; non-null data leads to a local record.
            if (null != jd && jd["code"].ToString() == "00000")
            {
                JsonData data = jd["data"];
                if (data == null)
                {
                    //没有数据要编辑
                    isLocal = true;
                }
                else
                {
                    //本地保存值
                    string dataPathBtn = EditProjectUI.btn_path + "Data";
                    // The record is a file named after the object under btn_path + Data. It is
                    // written only when absent, so a second visit keeps the first content, for
                    // example userId=<id>&shopId=<Uuid> as UTF-8 bytes without a byte order mark.
                    string path = dataPathBtn + "/" + obj.name;
                    if (File.Exists(path) == false)
                    {
                        if (Directory.Exists(dataPathBtn) == false)
                        {
                            // Creates the Data folder on first use; opening the FileStream with
                            // FileMode.Create throws if the folder is missing.
                            Directory.CreateDirectory(dataPathBtn);
                        }
                        string content = "userId=" + LoginAccountUI.GetRealUserId() + "&shopId=" + appConfigId;
                        using (FileStream fs = new FileStream(path, FileMode.Create))
                        {
                            byte[] bytes = Encoding.UTF8.GetBytes(content);
                            fs.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
            else
            {
                // The failure branch returns before the dialog and the row, so the panel stays
                // empty.
                Debug.LogError("url=" + url + ",message=" + jd["message"].ToString());
                return;
            }
        }
        else
        {
            Debug.LogError("url=" + url + ",error=" + www.error);
            return;
        }

        // The edit link replaces every occurrence of down with yun in url_root, since
        // String.Replace changes all matches. isLocal switches the path from edit to demo.
        string eUrl = GetTable.GetGame("url_root").Replace("down", "yun") + "/arvr-web/f/material/edit?userId=" + LoginAccountUI.GetRealUserId() + "&shopId=" + appConfigId;
        if (isLocal)
        {
            eUrl = GetTable.GetGame("url_root").Replace("down", "yun") + "/arvr-web/f/material/demo?userId=" + LoginAccountUI.GetRealUserId() + "&shopId=" + appConfigId;
        }
        // The row below is set up regardless of the answer. Inside the callback, confirm opens
        // eUrl with Application.OpenURL and cancel does nothing.
        com_messagebox.instance.show("是否要编辑图文", delegate (string obj1)
        {
            if (obj1 == "confirm")
            {
                Application.OpenURL(eUrl);
                return;
            }

            if (obj1 == "cancel")
            {
                return;
            }
        });

        // The reuse path returns without the final scroll reset; the reset at the top of the
        // method has already run.
        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "TextAndTextureUI")
            {
                t.gameObject.SetActive(true);
                TextAndTextureUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_TextAndTextureUI = GameObject.Instantiate(prefabObj);
        obj_TextAndTextureUI.name = "TextAndTextureUI";
        obj_TextAndTextureUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_TextAndTextureUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("TextAndTextureUI");
        obj_TextAndTextureUI.SetActive(true);
        GameObject obj_Grid_TextAndTextureUI = AssetBundleManager.Instance.GetObjName("TextAndTextureUI");
        obj_TextAndTextureUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_TextAndTextureUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_TextAndTextureUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_TextAndTextureUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_TextAndTextureUI.transform.GetChild(1).gameObject.SetActive(!obj_TextAndTextureUI.transform.GetChild(1).gameObject.activeSelf);
        });

        obj_TextAndTextureUI.transform.SetParent(prefabGrid.transform);
        obj_TextAndTextureUI.transform.localScale = Vector3.one;
        obj_TextAndTextureUI.SetActive(true);
        obj_Grid_TextAndTextureUI.transform.SetParent(obj_TextAndTextureUI.transform);
        obj_Grid_TextAndTextureUI.transform.localScale = Vector3.one;
        obj_Grid_TextAndTextureUI.GetComponent<TextAndTextureUI>().SetOBJ(obj);

        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);
    }


    /// <summary>
    /// 设置AR排列方式
    /// </summary>
    public void SetARLayout(GameObject obj)
    {
        // Unlike its siblings, it does not hide the grid, so SetARText and SetARTexture show the
        // LayoutUI row alongside their own. A null object returns with nothing added.
        if (obj == null)
        {
            return;
        }



        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "LayoutUI")
            {
                t.gameObject.SetActive(true);
                LayoutUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_LayoutUI = GameObject.Instantiate(prefabObj);
        obj_LayoutUI.name = "LayoutUI";
        obj_LayoutUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_LayoutUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("LayoutUI");
        obj_LayoutUI.SetActive(true);
        GameObject obj_Grid_LayoutUI = AssetBundleManager.Instance.GetObjName("LayoutUI");
        obj_LayoutUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_LayoutUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_LayoutUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_LayoutUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_LayoutUI.transform.GetChild(1).gameObject.SetActive(!obj_LayoutUI.transform.GetChild(1).gameObject.activeSelf);
        });

        obj_LayoutUI.transform.SetParent(prefabGrid.transform);
        obj_LayoutUI.transform.localScale = Vector3.one;
        obj_LayoutUI.SetActive(true);
        obj_Grid_LayoutUI.transform.SetParent(obj_LayoutUI.transform);
        obj_Grid_LayoutUI.transform.localScale = Vector3.one;
        obj_Grid_LayoutUI.GetComponent<LayoutUI>().SetOBJ(obj);

        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);
    }



    /// <summary>
    /// 设置AR按钮链接
    /// </summary>
    public void SetARButtonLink(GameObject obj)
    {
        // LinkUI counterpart of SetARButtonAudio: the grid stays hidden for null, the row is
        // reused by name, and the scroll resets only after a first build.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        if (obj == null)
        {
            return;
        }


        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "LinkUI")
            {
                t.gameObject.SetActive(true);
                LinkUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ///复制预置体
        GameObject obj_LinkUI = GameObject.Instantiate(prefabObj);
        obj_LinkUI.name = "LinkUI";
        obj_LinkUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_LinkUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("LinkUI");
        obj_LinkUI.SetActive(true);
        GameObject obj_Grid_LinkUI = AssetBundleManager.Instance.GetObjName("LinkUI");
        obj_LinkUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_LinkUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_LinkUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_LinkUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_LinkUI.transform.GetChild(1).gameObject.SetActive(!obj_LinkUI.transform.GetChild(1).gameObject.activeSelf);
        });

        obj_LinkUI.transform.SetParent(prefabGrid.transform);
        obj_LinkUI.transform.localScale = Vector3.one;
        obj_LinkUI.SetActive(true);
        obj_Grid_LinkUI.transform.SetParent(obj_LinkUI.transform);
        obj_Grid_LinkUI.transform.localScale = Vector3.one;
        obj_Grid_LinkUI.GetComponent<LinkUI>().SetOBJ(obj);


        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);

    }


    /// <summary>
    /// 设置外壳编辑
    /// </summary>
    public void SetButtonEditor(GameObject obj, int _typeInt)
    {
        // _typeInt is passed unchanged to ButtonEditorUI's SetOBJ on both paths. Like
        // SetIdentifyTheFigure, it updates only the ID field, not the transform rows.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "ButtonEditorUI")
            {
                t.gameObject.SetActive(true);

                if (obj == null)
                {
                    // ButtonEditorUI.Instance.Create supplies an object when none is given.
                    obj = ButtonEditorUI.Instance.Create();
                }
                SetID(obj);
                ButtonEditorUI.Instance.SetOBJ(obj, _typeInt);

                return;
            }
        }

        ///复制预置体
        GameObject obj_ButtonEditorUI = GameObject.Instantiate(prefabObj);
        obj_ButtonEditorUI.name = "ButtonEditorUI";
        obj_ButtonEditorUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_ButtonEditorUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("ButtonEditorUI");
        obj_ButtonEditorUI.SetActive(true);
        GameObject obj_Grid_ButtonEditorUI = AssetBundleManager.Instance.GetObjName("ButtonEditorUI");
        obj_ButtonEditorUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_ButtonEditorUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_ButtonEditorUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_ButtonEditorUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_ButtonEditorUI.transform.GetChild(1).gameObject.SetActive(!obj_ButtonEditorUI.transform.GetChild(1).gameObject.activeSelf);
        });

        if (obj == null)
        {
            obj = ButtonEditorUI.Instance.Create();
        }
        SetID(obj);
        obj_ButtonEditorUI.transform.SetParent(prefabGrid.transform);
        obj_ButtonEditorUI.transform.localScale = Vector3.one;
        obj_ButtonEditorUI.SetActive(true);
        obj_Grid_ButtonEditorUI.transform.SetParent(obj_ButtonEditorUI.transform);
        obj_Grid_ButtonEditorUI.transform.localScale = Vector3.one;
        obj_Grid_ButtonEditorUI.GetComponent<ButtonEditorUI>().SetOBJ(obj, _typeInt);
        prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(prefabGrid.GetComponent<Image>().rectTransform.anchoredPosition.x, 0);
    }

    /// <summary>
    /// 添加AR文本面板
    /// </summary>
    public void SetARText(GameObject obj)
    {
        // Shows the LayoutUI row, then the ARTextUI row. Calling SetARLayout before building keeps
        // LayoutUI above ARTextUI in the grid on first use.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "ARTextUI")
            {
                SetARLayout(obj);
                t.gameObject.SetActive(true);
                ARTextUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ////设置排列布局

        ///复制预置体
        SetARLayout(obj);
        GameObject obj_ARTextUI = GameObject.Instantiate(prefabObj);
        obj_ARTextUI.name = "ARTextUI";
        obj_ARTextUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_ARTextUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("ARTextUI");
        obj_ARTextUI.SetActive(true);


        ///多次生成
        GameObject obj_Grid_ARTextUI;
        // Reuses a direct Grid child named ARTextUI as the sub-panel when one exists, otherwise
        // loads it; either way it is then forced active.
        if (null == parentGO.transform.Find("Mask/Grid/ARTextUI"))
        {
            obj_Grid_ARTextUI = AssetBundleManager.Instance.GetObjName("ARTextUI");
        }
        else
        {
            obj_Grid_ARTextUI = parentGO.transform.Find("Mask/Grid/ARTextUI").gameObject;
        }
        obj_Grid_ARTextUI.SetActive(true);

        obj_ARTextUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_ARTextUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_ARTextUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_ARTextUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_ARTextUI.transform.GetChild(1).gameObject.SetActive(!obj_ARTextUI.transform.GetChild(1).gameObject.activeSelf);
        });

        obj_ARTextUI.transform.SetParent(prefabGrid.transform);
        obj_ARTextUI.transform.localScale = Vector3.one;
        obj_Grid_ARTextUI.transform.SetParent(obj_ARTextUI.transform);
        obj_Grid_ARTextUI.transform.localScale = Vector3.one;
        obj_Grid_ARTextUI.GetComponent<ARTextUI>().SetOBJ(obj);

    }

    /// <summary>
    /// 添加AR贴图面板
    /// </summary>
    public void SetARTexture(GameObject obj)
    {
        // Texture counterpart of SetARText, using ARTextureUI; the shared LayoutUI row appears
        // alongside.
        foreach (Transform t in prefabGrid.transform)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in prefabGrid.transform)
        {
            if (t.gameObject.name == "ARTextureUI")
            {
                SetARLayout(obj);
                t.gameObject.SetActive(true);
                ARTextureUI.Instance.SetOBJ(obj);
                return;
            }
        }

        ////设置排列布局

        ///复制预置体
        SetARLayout(obj);
        GameObject obj_ARTextureUI = GameObject.Instantiate(prefabObj);
        obj_ARTextureUI.name = "ARTextureUI";
        obj_ARTextureUI.transform.Find("Button").gameObject.SetActive(true);
        //设置按钮显示内容
        obj_ARTextureUI.transform.Find("Button/Text").GetComponent<Text>().text = GetTable.GetAttribute("ARTextureUI");
        obj_ARTextureUI.SetActive(true);


        ///多次生成
        GameObject obj_Grid_ARTextureUI;
        if (null == parentGO.transform.Find("Mask/Grid/ARTextureUI"))
        {
            obj_Grid_ARTextureUI = AssetBundleManager.Instance.GetObjName("ARTextureUI");
        }
        else
        {
            obj_Grid_ARTextureUI = parentGO.transform.Find("Mask/Grid/ARTextureUI").gameObject;
        }
        obj_Grid_ARTextureUI.SetActive(true);

        obj_ARTextureUI.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (obj_ARTextureUI.transform.GetChild(1).gameObject.activeSelf)
            {
                obj_ARTextureUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                obj_ARTextureUI.transform.Find("Button/Image").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            obj_ARTextureUI.transform.GetChild(1).gameObject.SetActive(!obj_ARTextureUI.transform.GetChild(1).gameObject.activeSelf);
        });

        obj_ARTextureUI.transform.SetParent(prefabGrid.transform);
        obj_ARTextureUI.transform.localScale = Vector3.one;
        obj_Grid_ARTextureUI.transform.SetParent(obj_ARTextureUI.transform);
        obj_Grid_ARTextureUI.transform.localScale = Vector3.one;
        obj_Grid_ARTextureUI.GetComponent<ARTextureUI>().SetOBJ(obj);

    }

    /// <summary>
    /// 设置ID
    /// </summary>
    void SetID(GameObject obj)
    {
        // Drops the first five characters of each child name that contains uuid, so a child named
        // uuid:abc123 yields abc123. With several matches the last child wins; with none, the
        // field keeps its previous text. Every caller here replaces or rejects a null object
        // before calling.
        foreach (Transform t in obj.transform)
        {
            if (t.name.Contains("uuid"))
            {
                idInputField.text = t.name.Substring(5, t.name.Length - 5);
            }
        }
    }
}
