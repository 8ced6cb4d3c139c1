/*
 * Builds and maintains a scene-tree panel in which scene objects are grouped under category header
 * rows, each header having a collapsible grid of entry rows. Every header and its entries are
 * tracked in onObjList as OnObj records that pair UI rows with scene objects.
 * ParentObj_ParentObjEvent, subscribed in Start, drives GetScene, which calls SetGrid, which in
 * turn calls GetParentObjects for a missing header and GetSubObjects for each new entry row.
 * Clicking a row sets lockObj and calls OnClick to aim the camera and hand the object to the
 * selection code. Ctrl+L, the Delete key and the delete button act on lockObj: delete() parks the
 * row and the object under a hidden holder, and DeleteCollect limits how many parked records are
 * kept.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static NeedJson;

/// <summary> 纵览场景的窗口 </summary>
public class HierarchyUI : MonoBehaviour
{
    #region 纵览场景的界面中的参数
    /// <summary> 场景分类图标的资源路径 </summary>
    private const string sceneIP = "Texture/Scene/";

    /// <summary> 实例化本类 </summary>
    public static HierarchyUI Instance;

    /// <summary> 窗口三角按钮 </summary>
    public Button topFrameButton;
    /// <summary> 当前选中的对象 </summary>
    public GameObject lockObj;
    /// <summary>
    /// Lock image of the entry row that was clicked last, set by the entry click handler in
    /// GetSubObjects; Update recolours it when Ctrl+L toggles lockObj, so it has to be assigned
    /// before that shortcut is used.
    /// </summary>
    public GameObject lockBut;
    #endregion

    #region 窗口中会变动的内容
    /// <summary> 删除对象列表 </summary> 
    public List<TemporaryDeleteObj> deleteObjList = new List<TemporaryDeleteObj>();
    #endregion

    #region 窗口生成相对应的对象
    /// <summary> 窗口展开后上面所有文件夹和物体 </summary>
    public List<OnObj> onObjList = new List<OnObj>();

    /// <summary>
    /// Category index that GetScene sets before each SetGrid call; SetGrid turns it into the
    /// SceneTypeEnum member name that GetSubObjects uses as the icon file under sceneIP.
    /// </summary>
    private int sceneType;
    /// <summary> 纵览场景中包含子对象的词典（主要用于存储灯光对象的，通过组件进行识别），并将该词典传到UpdateTree，传给灯光方法  （sum 在复用的时以这个作为变量名加上其词典里面对应的下标） </summary>
    public Dictionary<string, List<GameObject>> componentDic = new Dictionary<string, List<GameObject>>();

    private static int sum;

    private static Dictionary<string, int> ym;

    /// <summary>
    /// Search box; the listener added in Start filters entry rows by name on every change.
    /// </summary>
    private InputField findInputField;

    private Button sceneButton;
    /// <summary>
    /// Edge guard for Ctrl+L: it is cleared after one toggle and set again only when one of the
    /// keys is released, so holding the keys flips the lock once rather than on every frame.
    /// </summary>
    private bool isState = true;

    /// <summary>
    /// Latches once the rename field has reported focus, so Update hides the field only after focus
    /// has come and gone, not on a frame before focus arrives.
    /// </summary>
    private bool _isFocused;
    /// <summary>
    /// Enum name derived from sceneType in SetGrid and read by GetSubObjects to load the row icon;
    /// e.g. sceneType (int)SceneTypeEnum.Particle is 11, giving "Particle" and the path
    /// "Texture/Scene/Particle".
    /// </summary>
    private string _textureName;
    /// <summary>
    /// Label for the next entry row, shared state that GetScene or GetObjTransform must set before
    /// calling SetGrid, because GetSubObjects reads it rather than a parameter.
    /// </summary>
    private string _strName;
    /// <summary>
    /// Working category record reassigned at the start of every SetGrid call, then pointed at an
    /// existing record or filled by GetParentObjects.
    /// </summary>
    private OnObj onObj;
    /// <summary>
    /// Rename field opened by the last rename click; Update hides it and drops the reference once
    /// it loses focus.
    /// </summary>
    private InputField renameInputField;
    private Button newLayerButton;
    private Button deleteButton;
    /// <summary>
    /// This panel's own GameObject, the root for every Transform.Find path in Awake.
    /// </summary>
    private GameObject parentGO;
    /// <summary>
    /// Container holding every header row and grid; SetGrid parents new headers here and OnClick
    /// walks it to re-enable buttons.
    /// </summary>
    private GameObject parentGrid;
    private GameObject parDataObj;
    /// <summary>
    /// Scene object of the entry row clicked last, except 初始点, 识别图 and objects carrying VideoModel;
    /// the next entry click may strip its MeshCollider, and delete() clears it when nothing is
    /// deletable.
    /// </summary>
    private GameObject deleteObj;
    /// <summary>
    /// Scroll view whose sensitivity Update passes to StartScript.SetScrollSensitivity every frame.
    /// </summary>
    private ScrollRect scroll;

    /// <summary> 每组物体的承载容器 </summary>
    private GameObject gridObj;
    private GameObject gooObj;
    /// <summary> 列表项容器 </summary>
    private GameObject contentButtonObj;
    /// <summary> 对象列表容器 </summary>
    private GameObject contentImageObj;
    /// <summary>
    /// Holder under Canvas where delete() reparents and hides deleted rows and objects so they can
    /// be kept instead of destroyed at once.
    /// </summary>
    private GameObject temporaryDeleteObj;
    /// <summary>
    /// Last row instantiated by GetParentObjects or GetSubObjects; it is overwritten on each call,
    /// so handlers that need their own row use local copies.
    /// </summary>
    private GameObject game;
    /// <summary>
    /// Last grid instantiated by GetParentObjects; the header record keeps its own reference in
    /// GridObj.
    /// </summary>
    private GameObject grid;

    private List<GameObject> sceneObjList = new List<GameObject>();
    private List<GameObject> contentObjList = new List<GameObject>();
    private List<TemporaryDeleteObj> deleteList = new List<TemporaryDeleteObj>();

    /// <summary> 单向词典，记录纵览场景中的拖到摄像机视野范围的字典 </summary>
    private Dictionary<GameObject, GameObject> sceneDic = new Dictionary<GameObject, GameObject>();

    private Quaternion direction;
    private ParentObj.ParentObj_data parentData;
    #endregion

    #region 层级菜单的获取
    /// <summary>
    /// Resolves every child control by fixed path; Transform.Find returns null for a missing path,
    /// so a renamed child makes the following .gameObject or GetComponent call throw before the
    /// panel is usable.
    /// </summary>
    private void Awake()
    {
        parentGO = gameObject;
        //场景树界面
        Instance = parentGO.GetComponent<HierarchyUI>();
        parentGrid = parentGO.transform.Find("SceneContent/Mask/ParentGrid").gameObject;
        gridObj = parentGO.transform.Find("SceneContent/Mask/ParentGrid/Grid").gameObject;
        contentButtonObj = parentGO.transform.Find("SceneContent/Mask/ParentGrid/ContentButton").gameObject;
        contentImageObj = parentGO.transform.Find("SceneContent/Mask/ParentGrid/ContentImage").gameObject;
        newLayerButton = parentGO.transform.Find("SceneContent/NewLayerButton").GetComponent<Button>();
        deleteButton = parentGO.transform.Find("SceneContent/DeleteButton").GetComponent<Button>();
        sceneButton = parentGO.transform.Find("SceneButton").GetComponent<Button>();
        topFrameButton = parentGO.transform.Find("TopFrameButton").GetComponent<Button>();
        topFrameButton.interactable = false;
        LoginAccountUI.active_permission("场景面板", "交互逻辑", topFrameButton.gameObject, true, false);
        temporaryDeleteObj = GameObject.Find("Canvas/TemporaryDeleteObj").gameObject;
        findInputField = parentGO.transform.Find("SceneContent/FindInputField").GetComponent<InputField>();
        scroll = parentGO.transform.Find("SceneContent/Mask/Image").GetComponent<ScrollRect>();
        // The panel deactivates itself; Unity defers Start, which wires every listener and the
        // ParentObj subscription, until the object is first enabled.
        parentGO.SetActive(false);
    }
    #endregion

    #region 层级菜单的删除 & 收集删除对象

    /// <summary>
    /// Searches onObjList for lockObj, first as a category record's own GameObj and then among each
    /// record's entry objects, and parks the match under temporaryDeleteObj. Former parents and
    /// sibling indexes are stored in a TemporaryDeleteObj record, and lockObj and the attribute
    /// panel are cleared. Only the first match is handled before returning, so callers loop to
    /// delete several objects.
    /// </summary>
    public void delete()
    {
        // The start point, marker image, AR UI root and selection group are never deleted; with
        // any of them selected, or nothing selected, only deleteObj is cleared.
        if (lockObj != null && lockObj.name != "初始点" && lockObj.name != "识别图" && lockObj.name != "ARUI" && lockObj.name != "SelectedObjGroup")
        {
            for (int i = 0; i < onObjList.Count; i++)
            {
                // Category-level match: the record whose GameObj is the selection loses its header
                // and grid and is removed from onObjList.
                if (onObjList[i].GameObj != null && onObjList[i].GameObj == lockObj)
                {
                    TemporaryDeleteObj tempObj = new TemporaryDeleteObj();
                    tempObj.ThisBut = onObjList[i].ButObj;
                    tempObj.ThisObj = onObjList[i].GameObj;
                    tempObj.ButFormerGrrid = onObjList[i].PareObj;
                    // Sibling indexes are read before SetParent, because reparenting under the
                    // holder changes them.
                    tempObj.ButFormerLocation = onObjList[i].ButObj.transform.GetSiblingIndex();
                    tempObj.ObjFormerGrrid = onObjList[i].GameObj.transform.parent.gameObject;
                    tempObj.ObjFormerLocation = onObjList[i].GameObj.transform.GetSiblingIndex();
                    tempObj.ThisBut.transform.SetParent(temporaryDeleteObj.transform);
                    tempObj.ThisObj.transform.SetParent(temporaryDeleteObj.transform);
                    tempObj.ThisBut.SetActive(false);
                    tempObj.ThisObj.SetActive(false);
                    deleteObjList.Add(tempObj);
                    Destroy(onObjList[i].PareObj);
                    Destroy(onObjList[i].GridObj);
                    // RemoveAt is followed by return, so the loop index is never used again after
                    // the list shrinks.
                    onObjList.RemoveAt(i);
                    if (null != lockObj.GetComponent<TextContainer>())
                    {
                        TextEditManager.Instance.containerList.Remove(lockObj.GetComponent<TextContainer>());
                    }
                    Debug.Log(StartScript.GetUUID(tempObj.ThisObj));
                    NeedJson.Instance.GetPathList(StartScript.GetUUID(tempObj.ThisObj));
                    // List.Remove(null) drops only the first null entry of
                    // ParentObj.parentObjList.
                    ParentObj.parentObjList.Remove(null);
                    Hitinfo.Instance.DeleteObj();
                    lockObj = null;
                    DeleteCollect();
                    AttributeUI.Instance.SetObject(null);
                    return;
                }
                // Entry-level match: the selection is one of this category's scene objects.
                foreach (GameObject itemObj in onObjList[i].ButObjList)
                {
                    if (itemObj == lockObj)
                    {
                        
                        TemporaryDeleteObj tempObj = new TemporaryDeleteObj();
                        tempObj.ThisBut = itemObj;
                        // Here ThisBut receives the scene object and ThisObj the matching row; the
                        // row is found by index because ButList (rows) and ButObjList (objects)
                        // are kept parallel.
                        tempObj.ThisObj = onObjList[i].ButList[onObjList[i].ButObjList.IndexOf(itemObj)];
                        tempObj.ButFormerGrrid = itemObj.transform.parent.gameObject;
                        tempObj.ButFormerLocation = itemObj.transform.GetSiblingIndex();
                        tempObj.ObjFormerGrrid = onObjList[i].ButList[onObjList[i].ButObjList.IndexOf(itemObj)].transform.parent.gameObject;
                        tempObj.ObjFormerLocation = onObjList[i].ButList[onObjList[i].ButObjList.IndexOf(itemObj)].transform.GetSiblingIndex();
                        tempObj.ThisBut.transform.SetParent(temporaryDeleteObj.transform);
                        tempObj.ThisObj.transform.SetParent(temporaryDeleteObj.transform);
                        tempObj.ThisBut.SetActive(false);
                        tempObj.ThisObj.SetActive(false);
                        deleteObjList.Add(tempObj);
                        if (null != ARCompileUI.Instance)
                        {

                            // The AR editor is told only when its instance exists.
                            ARCompileUI.Instance.Delete(lockObj);
                        }

                        // The row is removed by index first, because removing the object from
                        // ButObjList afterwards would shift that index.
                        onObjList[i].ButList.RemoveAt(onObjList[i].ButObjList.IndexOf(lockObj));
                        onObjList[i].ButObjList.Remove(lockObj);
                        if (null != lockObj.GetComponent<TextContainer>())
                        {
                            TextEditManager.Instance.containerList.Remove(lockObj.GetComponent<TextContainer>());
                        }
                        if(MainManager.Instance != null)
                        {
                            string uuid = StartScript.GetUUID(itemObj);
                            // Deletes the first component whose graphObjID equals the object's
                            // UUID and stops there.
                            foreach (var item in MainManager.Instance.componentList)
                            {
                                if (item.data.graphObjID == uuid)
                                {
                                    item.Delete();
                                    break;
                                }
                            }
                        }
                        
                        Debug.Log(StartScript.GetUUID(itemObj));
                        NeedJson.Instance.GetPathList(StartScript.GetUUID(itemObj));
                        ParentObj.parentObjList.Remove(null);
                        Hitinfo.Instance.DeleteObj();
                        lockObj = null;
                        DeleteCollect();
                        AttributeUI.Instance.SetObject(null);
                        return;
                    }
                }
            }
        }
        else
        {
            // No deletable selection: only the last clicked object is forgotten.
            deleteObj = null;
        }
    }

    /// <summary>
    /// 层级菜单的收集回收站
    /// </summary>
    public void DeleteCollect()
    {
        // Keeps at most eight parked records: delete() adds one per call, so the ninth triggers
        // destruction of the oldest, e.g. 9 entries become 8 after index 0 is destroyed.
        if (deleteObjList.Count > 8)
        {
            Destroy(deleteObjList[0].ThisBut);
            Destroy(deleteObjList[0].ThisObj);
            deleteObjList.RemoveAt(0);
        }
        // Destroys a GameObject named "New Game Object", the default name of new GameObject(), if
        // one is active in the scene.
        Destroy(GameObject.Find("New Game Object"));
        PlusService.ARVRMemeory.ClearMemory();
    }
    #endregion

    #region 层级菜单的纵览场景 
    /// <summary>
    /// Runs on first enable, after Awake has resolved the controls it uses, and subscribes to
    /// ParentObj.ParentObjEvent, which OnDestroy removes again.
    /// </summary>
    private void Start()
    {
        //查找功能
        findInputField.onValueChanged.AddListener((var) =>
        {
            //父物体y
            List<OnObj> parList = new List<OnObj>();
            //正常情况下，输入值符合规范的时候执行下面代码，将是否显示修改为通过搜索自定义的类型他才显示，不是的时候隐藏，类型父对象也是同理（将父对象的sroll归位，能够达到查看所有内容的效果）
            foreach (OnObj obj in onObjList)
            {
                // Case-insensitive substring match on entry row names; empty text matches
                // everything because IndexOf("") is 0. E.g. "li" keeps "Light01" and hides "Cube".
                foreach (GameObject itemObj in obj.ButList)
                {
                    //将所有变量转变为小写
                    if (itemObj.name.ToLower().IndexOf(findInputField.text.ToLower()) >= 0)
                    {
                        itemObj.SetActive(true);
                        if (!parList.Contains(obj))
                        {
                            parList.Add(obj);
                        }
                    }
                    else
                    {
                        itemObj.SetActive(false);
                    }
                }
            }
            //父类文件的
            foreach (OnObj pardatum in parList)
            {
                //当文本框为空的时候，将父类布局复原
                pardatum.GridObj.SetActive(true);
                // Any category with at least one match has its grid shown and its arrow set to 0,
                // the expanded angle used by the header click handler; categories without matches
                // keep their grid state but have every row hidden.
                pardatum.PareObj.transform.Find("Button/Image").gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        });

        //删除按钮
        deleteButton.onClick.AddListener(() =>
        {
            // Deletes the current selection, then every member of the multi-selection, by
            // assigning each to lockObj and calling delete(), which clears lockObj again after a
            // success; DeleteSelectedObject runs after all of them.
            delete();
            if (Test_Pon.Instance != null && Test_Pon.Instance.mSelectObjects!=null)
            {
                for (int i = 0; i < Test_Pon.Instance.mSelectObjects.mSelectList.Count; i++)
                {
                    lockObj = Test_Pon.Instance.mSelectObjects.mSelectList[i];
                    if (lockObj != null)
                    {
                        delete();
                    }
                }
                Test_Pon.Instance.mSelectObjects.DeleteSelectedObject();
            }
        });

        //开启按钮点击事件
        topFrameButton.gameObject.SetActive(true);

        //开启纵览场景
        sceneButton.interactable = false;

        // Clears the selection, makes the test_global._a call shown, and disables the ARPlay_op
        // button when that object is active, since GameObject.Find only sees active objects.
        topFrameButton.onClick.AddListener(() =>
        {
            lockObj = null;
            test_global._a("cyderel.Graphical_op", "active", null);
            if(null != GameObject.Find("ARPlay_op"))
            {
                GameObject.Find("ARPlay_op").GetComponent<Button>().interactable = false;
            }
        });
        // Every ParentObj change event rebuilds the affected category through GetScene.
        ParentObj.ParentObjEvent += ParentObj_ParentObjEvent;
    }
    #endregion

    #region 层级菜单的刷新
    private void Update()
    {
        // Reapplied every frame, so any change to the scroll view's sensitivity is overwritten.
        StartScript.SetScrollSensitivity(scroll);
        //按下Ctrl+L键
        if (Input.GetKey(KeyCode.RightControl) && Input.GetKey(KeyCode.L) || Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.L))
        {
            // Layer 8 and layer 12 are the two lock states: 8 to 12 disables the BoxCollider and
            // turns the lock image white, 12 to 8 reverses both. Objects on other layers are left
            // alone.
            if (isState && lockObj != null)
            {
                //锁定该物体
                if (lockObj.layer == 8)
                {
                    lockObj.layer = 12;
                    if (lockObj.GetComponent<BoxCollider>())
                    {
                        lockObj.GetComponent<BoxCollider>().enabled = false;
                    }
                    lockBut.GetComponent<Image>().color = Color.white;
                }
                //解锁该物体
                else if (lockObj.layer == 12)
                {
                    lockObj.layer = 8;
                    if (lockObj.GetComponent<BoxCollider>())
                    {
                        lockObj.GetComponent<BoxCollider>().enabled = true;
                    }
                    lockBut.GetComponent<Image>().color = Color.grey;
                }
                isState = false;
            }
        }

        //抬起三个按键
        if (Input.GetKeyUp(KeyCode.RightControl) || Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.L))
        {
            // Releasing any one of the three keys re-arms the Ctrl+L toggle.
            isState = true;
        }
        // The Delete key acts on key-up with the same sequence as the delete button.
        if (Input.GetKeyUp(KeyCode.Delete))
        {
            delete();
            if (Test_Pon.Instance != null && Test_Pon.Instance.mSelectObjects != null)
            {
                for (int i = 0; i < Test_Pon.Instance.mSelectObjects.mSelectList.Count; i++)
                {
                    lockObj = Test_Pon.Instance.mSelectObjects.mSelectList[i];
                    if (lockObj != null)
                    {
                        delete();
                    }
                }
                Test_Pon.Instance.mSelectObjects.DeleteSelectedObject();
            }
        }
        //场景树自动登录时脚本报空问题
        if (renameInputField != null)
        {
            // Two-step close of the rename field: the focus is latched first, then when it is lost
            // the field is hidden and forgotten.
            if (renameInputField.isFocused)
            {
                _isFocused = true;
            }
            if (_isFocused && !renameInputField.isFocused)
            {
                renameInputField.gameObject.SetActive(false);
                renameInputField = null;
                _isFocused = false;
            }
        }
        //调整 AR模板 和 物体 两个分类的排列位置
        foreach (OnObj a in onObjList)
        {
            // Reorders two headers every frame by substring match on their names: the "AR模板"
            // header goes to sibling 5 with its grid at 6, the "物体" header to 3 with its grid at
            // 4, each grid directly under its header.
            if (a.ButObj.name.IndexOf("AR模板") >= 0)
            {
                a.ButObj.transform.SetSiblingIndex(5);
                a.GridObj.transform.SetSiblingIndex(6);
            }
            else if (a.ButObj.name.IndexOf("物体") >= 0)
            {
                a.ButObj.transform.SetSiblingIndex(3);
                a.GridObj.transform.SetSiblingIndex(4);
            }
        }
    }
    #endregion

    #region 纵览场景或新建图层调用的方法
    /// <summary>
    /// 纵览场景或新建图层调用的方法
    /// </summary>
    public void ParentObj_ParentObjEvent(GameObject changedObj)
    {
        // The header template's LayoutElement minWidth is passed as _minWidth.
        GetScene(ParentObj.objList, parentGrid, contentButtonObj.GetComponent<LayoutElement>().minWidth, changedObj);
    }
    public void OnDestroy()
    {
        // Removes the handler from the static event so it is not called on a destroyed component.
        ParentObj.ParentObjEvent -= ParentObj_ParentObjEvent;
    }
    /// <summary>
    /// Walks every ParentObj entry on layer 8 or 12 and passes it to SetGrid only when its tag
    /// matches changedObj's category. A change therefore refreshes one category, and objects that
    /// already have rows are skipped inside SetGrid. The weather row or the AR template header is
    /// then added, and componentDic and row labels are synchronised.
    /// </summary>
    public void GetScene(List<ParentObj.ParentObj_data> _dataList, GameObject _parentObj, float _minWidth, GameObject changedObj)
    {
        foreach (ParentObj.ParentObj_data dataItem in _dataList)
        {
            // Set before the category switch because GetSubObjects reads the label from this
            // field.
            _strName = dataItem.GetObj().name;
            if (dataItem.GetObj().layer == 8 || dataItem.GetObj().layer == 12)
            {
                switch (dataItem.GetObj().tag)
                {
                    case "Light":
                        // E.g. changedObj tagged "Light" lets only Light-tagged entries through;
                        // Obj-tagged entries are skipped on this call.
                        if (changedObj.CompareTag("Light"))
                        {
                            sceneType = (int)SceneTypeEnum.Light;
                            onObjList = SetGrid(onObjList, _parentObj, "灯光", dataItem.GetObj(), false);
                        }
                        break;
                    case "Obj":
                    // Obj and Fbx share the "物体" category and the Obj icon.
                    case "Fbx":
                        if (changedObj.CompareTag("Obj")|| changedObj.CompareTag("Fbx"))
                        {
                            sceneType = (int)SceneTypeEnum.Obj;
                            onObjList = SetGrid(onObjList, _parentObj, "物体", dataItem.GetObj(), false);
                        }
                        break;
                    case "particle":
                        if (changedObj.CompareTag("particle"))
                        {
                            sceneType = (int)SceneTypeEnum.Particle;
                            onObjList = SetGrid(onObjList, _parentObj, "特效", dataItem.GetObj(), false);
                        }
                        break;
                    case "Texture":
                        if (changedObj.CompareTag("Texture"))
                        {
                            sceneType = (int)SceneTypeEnum.TuPian;
                            onObjList = SetGrid(onObjList, _parentObj, "图片", dataItem.GetObj(), false);
                        }
                        break;
                    case "txt":
                        if (changedObj.CompareTag("txt"))
                        {
                            sceneType = (int)SceneTypeEnum.WenZi;
                            onObjList = SetGrid(onObjList, _parentObj, "字体", dataItem.GetObj(), false);
                        }
                        break;
                    case "avi":
                        if (changedObj.CompareTag("avi"))
                        {
                            sceneType = (int)SceneTypeEnum.Avi;
                            onObjList = SetGrid(onObjList, _parentObj, "视频", dataItem.GetObj(), false);
                        }
                        break;
                    case "mp3":
                        if (changedObj.CompareTag("mp3"))
                        {
                            sceneType = (int)SceneTypeEnum.ShengYin;
                            onObjList = SetGrid(onObjList, _parentObj, "音频", dataItem.GetObj(), false);
                        }
                        break;


                }
            }
        }
        // Outside AR the weather object is listed as "晴天" under "天气"; Transform.Find locates it
        // under Canvas even when it is inactive.
        if (!EditProjectUI.is_ar)
        {
            sceneType = (int)SceneTypeEnum.Obj;
            _strName = "晴天";
            onObjList = SetGrid(onObjList, _parentObj, "天气", GameObject.Find("Canvas").transform.Find("weather").gameObject, false);
        }
        else if (EditProjectUI.is_ar && EditProjectUI.is_mr)
        {
            sceneType = (int)SceneTypeEnum.Obj;
            // A null positionObj only ensures the "AR模板" header exists; a layer-5 changedObj then
            // gets its own row, labelled by StartScript.GetName.
            onObjList = SetGrid(onObjList, _parentObj, "AR模板", null, false);
            if (changedObj.layer == 5)
            {
                _strName = StartScript.GetName(changedObj);
                onObjList = SetGrid(onObjList, _parentObj, "AR模板", changedObj, false);
            }
        }
        //更新onObjList，将更新的内容传给自身   
        foreach (OnObj a in onObjList)
        {
            //往物体词典中（componentDic）添加内容否则componentDic为空
            if (!componentDic.ContainsKey(a.ButObj.name))
            {
                // One key per header row name, so componentDic has an entry for every category
                // before its list is replaced below.
                componentDic.Add(a.ButObj.name, new List<GameObject>());
            }
            List<GameObject> objs = new List<GameObject>();
            foreach (GameObject itemObj in a.ButList)
            {
                //对于场景里面加载的物体，由于预制体里面的名字为“新的*”，此处需要进行修改
                if (a.PareObj.name == "物体" && NeedJson.Instance.GetName(itemObj.name) != string.Empty)
                {
                    itemObj.name = NeedJson.Instance.GetName(itemObj.name);
                    itemObj.transform.Find("Text").GetComponent<Text>().text = itemObj.name;
                }
                // Reparenting UI objects keeps their world scale by default, so local scale is
                // reset to one after every refresh.
                itemObj.transform.localScale = Vector3.one;

            }
            foreach (GameObject itemObj in a.ButObjList)
            {
                objs.Add(itemObj);
            }
            //获取到灯光对象，将其放进去之前的字典中
            if (componentDic.ContainsKey(a.ButObj.name))
            {
                // Replaced with a fresh copy of the category's scene objects each time, so the
                // dictionary reflects the current list.
                componentDic[a.ButObj.name] = objs;
            }
            a.ButObj.transform.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// Enables or disables the MeshRenderer on every direct child tagged "Wuti" of each object in
    /// the "灯光" category; children without a MeshRenderer are skipped.
    /// </summary>
    public void GetBool(bool isBo)
    {
        //遍历类
        foreach (OnObj a in onObjList)
        {
            if (a.PareObj.name == "灯光")
            {
                foreach (GameObject itemObj in a.ButObjList)
                {
                    foreach (Transform d in itemObj.transform)
                    {
                        if (d.CompareTag("Wuti") && d.gameObject.GetComponent<MeshRenderer>())
                        {
                            d.gameObject.GetComponent<MeshRenderer>().enabled = isBo;
                        }

                    }
                }
            }
        }
    }
    /// <summary>
    /// 纵览场景中的生成grid列表的方法
    /// </summary>
    /// <param name="objlist">物体列表</param>
    /// <param name="_parentGrid">父类面板</param>
    /// <param name="name">物体名称</param>
    /// <param name="positionObj">原始对象</param>
    /// <param name="isBo">是否锁定</param>
    /// <returns></returns>
    private List<OnObj> SetGrid(List<OnObj> objlist, GameObject _parentGrid, string name, GameObject positionObj, bool isBo)
    {
        List<GameObject> a = new List<GameObject>();
        // SetGrid returns the list unchanged when positionObj already appears in any record's
        // ButObjList, which keeps repeated refreshes from creating duplicate rows.
        bool alreadyExists = false;//是否已经存在父类

        //定义类  
        onObj = new OnObj();

        //遍历所有物体
        foreach (OnObj obj in objlist)
        {
            //倘若 当前物体有父类对象并且不为空，subname == tag
            foreach (GameObject itemObj in obj.ButObjList)
            {//比如 tag为Light，遍历所有的灯光对象
                // No break, so if several records held the object, the last one scanned wins.
                if (itemObj == positionObj)//检测父类的父目录是否已经存在
                {//若存在，将存在的父类对象给onObj指定，将存的标记值改成true
                    onObj = obj;
                    alreadyExists = true;
                }
            }
        }

        //遍历物体层枚举，获取当前物体的循环标记，从枚举中获取对应的文件夹名字
        _textureName = Enum.GetName(typeof(SceneTypeEnum), sceneType);

        // _textureName has just been set from sceneType via Enum.GetName, so sceneType must be
        // assigned before every call.
        if (alreadyExists)
        {
            //检测父类的父目录是否已经存在，如果是，则下面的不执行，直接返回列表属性值
            return objlist;
        }
        else
        {
            foreach (OnObj obj in objlist)
            {//检测父类的父目录是否已经存在，如果是的话，直接给onObj赋值属性值，就不会走创建父类文件夹的那一部分代码了
                // Reuses an existing category by header name, so a second light is appended under
                // the same "灯光" header instead of creating another.
                if (obj.PareObj != null && obj.PareObj.name == name)
                {
                    onObj = obj;
                }
            }
        }

        //检测是否存在父类对象,目的是为了确定上一集父目录是否存在，如果不存在的话则，重新生成父目录
        if (onObj.PareObj == null && name != "初始点" && name != "识别图")
        {
            //如果是父集对象的话（文件夹）
            if (name != "AR模板")
            {
                // Creates a missing header; only the "AR模板" header receives a scene object (the
                // ARUI root, found even when inactive), all others get null.
                onObj = GetParentObjects(_parentGrid, null, name, onObj, false);
            }
            else
            {
                onObj = GetParentObjects(_parentGrid, GameObject.Find("Canvas").transform.Find("ARUI").gameObject, name, onObj, false);
            }

        }

        #region 生成子集对象

        // With no scene object only the category record is stored, replacing the same record or
        // appending it; IndexOf compares by reference because OnObj does not override Equals.
        if (positionObj != null)
        {
            objlist = GetSubObjects(objlist, _parentGrid, name, positionObj, onObj, isBo);
        }
        else
        {
            if (objlist.IndexOf(onObj) >= 0)
            {
                //调用生成物体按钮的方法，该方法用于修改下面对象的值（context等等，比如灯光会用到）
                objlist[objlist.IndexOf(onObj)] = onObj;
            }
            else
            {
                objlist.Add(onObj);
            }
        }

        #endregion

        return objlist;
    }

    /// <summary>
    /// 获取父对象的预制体并且给该预制体进行属性赋值
    /// </summary>
    /// <param name="_parentGrid">物体列表的父类</param>
    /// <param name="_positionObj"> 原始对象 </param>
    /// <param name="name">对象父类名字</param>
    /// <param name="onObj">父对象对象</param>
    /// <param name="isBo">是否锁定</param>
    private OnObj GetParentObjects(GameObject _parentGrid, GameObject _positionObj, string name, OnObj onObj, bool isBo)
    {
        //定义相关拷贝面板
        GameObject repetitionObj = null;
        //定义相关的动态对象
        GameObject repetitionGrid = null;
        // GetParentObjects builds a header row and an empty grid only when onObj has no header yet
        // and the name is neither 初始点 nor 识别图; otherwise onObj is returned untouched. The handlers
        // registered here toggle the grid, the header object's collider and its visibility.
        GameObject examineButton = null;
        //定义相关拷贝对象的锁定对象
        GameObject lockButton = null;

        // Captured by the handlers below but assigned only afterwards; the closures share the
        // variable, so at click time they see the later value.
        GameObject lockobj = null;

        //检测父类对象是否存在，如果不存在则执行创建父类的方法
        if (onObj.PareObj == null && name != "初始点" && name != "识别图")
        {
            //先实例化预制体对象父类，然后再实例化真正的对象
            game = Instantiate(contentButtonObj);
            game.SetActive(true);
            //获取锁定按钮的图片
            lockButton = game.transform.Find("LockButton/Image").gameObject;
            //设置并隐藏重命名输入框
            game.transform.Find("InputField").GetComponent<InputField>().text = name;
            game.transform.Find("InputField").gameObject.SetActive(false);
            // Header labels sit further left than entry labels, which GetSubObjects places at
            // -116.2.
            game.transform.Find("Text").transform.localPosition = new Vector3(-140.24f, 1.87f);
            //更改预制体图片位置
            game.transform.Find("TcpImage").gameObject.SetActive(false);
            // The header's name is what SetGrid, Update and the search compare against later.
            game.name = name;
            //实例化列表集列表
            grid = Instantiate(gridObj);
            grid.name = "Grid";
            game.transform.SetParent(_parentGrid.transform);
            game.transform.localScale = Vector3.one;
            grid.transform.SetParent(_parentGrid.transform);
            grid.transform.localScale = Vector3.one;
            // Header and grid are siblings in _parentGrid, header first; the grid starts hidden
            // only when isBo is true.
            grid.SetActive(!isBo);

            // Local copies captured by the handlers, so each header keeps its own row and grid
            // after the shared fields game and grid move on to newer instances.
            repetitionGrid = grid;
            repetitionObj = game;

            //实例化相机复合按钮
            examineButton = game.transform.Find("ExamineButton").gameObject;
            //更改锁定按钮的颜色
            if (repetitionGrid.activeSelf)
            {
                // Lock image colour follows grid visibility: white when shown, grey when hidden.
                lockButton.GetComponent<Image>().color = Color.white;
            }
            else
            {
                lockButton.GetComponent<Image>().color = Color.grey;
            }
            //检测AR模板文件夹是否存在，要是存在的话将摄像机复合按钮关闭，否则打开(主要针对AR情况下的AR模板文件夹)
            if (name == "AR模板")
            {
                // ARUI is activated if GameObject.Find cannot see it, stays active across the two
                // permission calls, and is deactivated again afterwards.
                if (null == GameObject.Find("ARUI"))
                {
                    GameObject.Find("Canvas").transform.Find("ARUI").gameObject.SetActive(true);
                }
                LoginAccountUI.active_permission("场景树", "AR模板", game, true, false);
                LoginAccountUI.active_permission("场景树", "AR模板", examineButton,true,false);
                examineButton.SetActive(true);
                GameObject.Find("Canvas").transform.Find("ARUI").gameObject.SetActive(false);
                // ExamineButton2 is the icon used throughout for a hidden target, ExamineButton1
                // for a shown one.
                examineButton.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Prefabs/ExamineButton2");
                GridlinesImage.Instance.SetObj(null);
            }
            else
            {
                examineButton.SetActive(false);
            }
            //检测摄像机复核按钮的点击事件
            examineButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Three states of the header's object: active with zero scale gets scale one and
                // stays active; active with any other scale is deactivated and the AR background
                // hidden; inactive is activated, the camera pose reset and the background shown.
                if (_positionObj != null)
                {
                    //打开摄像机
                    if (_positionObj.activeSelf)
                    {
                        if (_positionObj.transform.localScale == Vector3.zero)
                        {
                            _positionObj.transform.localScale = Vector3.one;
                        }
                        else
                        {
                            _positionObj.SetActive(false);
                            UIScene.Instance.arBackImage.SetActive(false);
                        }
                        examineButton.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Prefabs/ExamineButton2");
                    }
                    else if (!_positionObj.activeSelf)
                    {
                        _positionObj.SetActive(true);
                        lightCamera.fc.transform.GetComponent<forwardCamera>().pattern = true;
                        lightCamera.fc.transform.position = new Vector3(5.488988e-07f, 2.532033f, 6.278671f);
                        lightCamera.fc.transform.rotation = Quaternion.Euler(21.963f, 0, 0);
                        lightCamera.fc.transform.GetComponent<forwardCamera>().target.position = Vector3.zero;
                        lightCamera.fc.transform.GetComponent<forwardCamera>().target.localRotation = Quaternion.Euler(0,0,0);
                        lightCamera.fc.transform.GetComponent<forwardCamera>().distance = 6.77f;
                        // chushihua is called only after position, rotation, target and distance
                        // have been set.
                        lightCamera.fc.transform.GetComponent<forwardCamera>().chushihua();
                        UIScene.Instance.arBackImage.SetActive(true);
                        examineButton.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Prefabs/ExamineButton1");
                    }
                }
            });
            //打开物体列表的锁定按钮
            game.transform.Find("LockButton").gameObject.SetActive(isBo);
            // The header lock button is shown only when isBo is true, and never for "AR模板" or
            // "识别图".
            if (name == "AR模板" || name == "识别图")
            {
                game.transform.Find("LockButton").gameObject.SetActive(false);
            }

            //检测该对象列表的点击事件
            game.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                //激活该下拉列表
                if (repetitionGrid.activeSelf)
                {
                    // The arrow is chosen from the state before the toggle: a visible grid is
                    // about to collapse, so 90; a hidden one expands, so 0.
                    repetitionObj.transform.Find("Button/Image").gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
                }
                else
                {
                    repetitionObj.transform.Find("Button/Image").gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                }
                repetitionGrid.SetActive(!repetitionGrid.activeSelf);

                // Any exception while toggling the collider ends the handler quietly; e.g. an
                // object without BoxCollider makes GetComponent return null and the access throw.
                try
                {
                    //boxcollider属性只有灯光有该问题，不为其父对象的子对象会报错
                    if (_positionObj != null && _positionObj.GetComponents<BoxCollider>() != null)
                    {
                        // Opening the grid disables the object's collider and turns the lock
                        // white; collapsing re-enables it and turns it grey.
                        lockObj = lockobj;
                        //锁定列表对应的boxcollider碰撞框
                        if (repetitionGrid.activeSelf)
                        {
                            lockobj.GetComponent<BoxCollider>().enabled = false;
                            lockButton.GetComponent<Image>().color = Color.white;
                        }
                        else
                        {
                            lockobj.GetComponent<BoxCollider>().enabled = true;
                            lockButton.GetComponent<Image>().color = Color.grey;
                        }
                    }
                }
                catch
                {
                    return;
                }
            });
            //针对AR模板文件夹的特殊性，下面按钮需要打开（主要打开摄像机的锁定作用）
            if (name == "AR模板")
            {
                // The expand Button is kept active for the "AR模板" header; GetSubObjects sets it
                // active again when rows are added.
                game.transform.Find("Button").gameObject.SetActive(true);
            }
            //检测该物体对象是否存在BoxCollider属性，倘若存在则将该对象装入lockobj对象里面
            if (_positionObj != null && _positionObj.GetComponents<BoxCollider>() != null)
            {
                // GetComponents returns an array rather than null, so for a non-null _positionObj
                // this assigns lockobj.
                lockobj = _positionObj;
            }
            if (_positionObj != null && _positionObj.GetComponents<BoxCollider>() != null && name == "AR模板")
            {
                // Creating the "AR模板" header makes its ARUI root the current selection.
                lockObj = lockobj;
            }
            //关闭重命名按钮
            game.transform.Find("RenameButton").gameObject.SetActive(false);
            //检测该prefab对象的点击事件
            game.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Clicking a header that carries a scene object selects it through OnClick.
                if (_positionObj != null && _positionObj.GetComponents<BoxCollider>() != null)
                {
                    lockObj = lockobj;
                    OnClick(lockobj);
                }
            });
            //检测模板锁定按钮点击事件
            game.transform.Find("LockButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                //锁定列表对应的boxcollider碰撞框
                if (lockobj.GetComponent<BoxCollider>().enabled)
                {
                    // Unlike entry rows, the header lock toggles only the collider and leaves the
                    // layer unchanged.
                    lockobj.GetComponent<BoxCollider>().enabled = false;
                    lockButton.GetComponent<Image>().color = Color.white;
                }
                else
                {
                    lockobj.GetComponent<BoxCollider>().enabled = true;
                    lockButton.GetComponent<Image>().color = Color.grey;
                }
            });

            //物体列表切换
            if (!isBo)
            {
                // The initial arrow matches the grid state set above: 0 with the grid shown, 90
                // with it hidden.
                repetitionObj.transform.Find("Button/Image").gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else
            {
                repetitionObj.transform.Find("Button/Image").gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
            }

            //将临时的变量值赋给原始变量进行引用
            onObj.PareObj = game;
            // For a header record PareObj and ButObj are the same row, GridObj is its grid and
            // GameObj its scene object (null except for "AR模板").
            onObj.GridObj = grid;
            onObj.ButObj = game;
            onObj.GameObj = _positionObj;
        }
        // When onObj already had a header, it is returned without changes.
        return onObj;
    }

    /// <summary>
    /// 获取子对象的预制体并进行属性赋值
    /// </summary>
    /// <param name="objlist">列表组</param>
    /// <param name="_parentGrid">父面板组</param>
    /// <param name="name">对象名称</param>
    /// <param name="_positionObj">对象本身</param>
    /// <param name="onObj">父对象变量</param>
    /// <param name="isBo">是否锁定</param>
    private List<OnObj> GetSubObjects(List<OnObj> objlist, GameObject _parentGrid, string name, GameObject _positionObj, OnObj onObj, bool isBo)
    {
        // GetSubObjects instantiates an entry row from the same template as the headers, hides its
        // expand Button and shows the category icon and _strName. It wires examine, lock, rename
        // and click handlers to the scene object, appends row and object to the category's
        // parallel lists, and normally parents the row into the category's grid.
        GameObject lockButton = null;

        GameObject examineButton = null;

        //重命名对象输入栏
        GameObject renameInputFieldObj = null;

        //拷贝一份预制体对象
        game = Instantiate(contentButtonObj);

        game.SetActive(true);
        //隐藏将父对象挂载的actionall按钮
        game.transform.Find("Button").gameObject.SetActive(false);
        //给该条数据赋包装（父类文件夹）,检测条显示相应的预制体
        game.transform.Find("TcpImage").GetComponent<Image>().sprite = Resources.Load(sceneIP + _textureName, typeof(Sprite)) as Sprite;
        // SetNativeSize runs after the sprite is assigned, so the image takes that icon's pixel
        // size.
        game.transform.Find("TcpImage").GetComponent<Image>().SetNativeSize();//缩放原有图片的大小
        game.transform.Find("InputField").GetComponent<InputField>().text = _strName;
        game.transform.Find("InputField").GetComponent<InputField>().interactable = false;//设置为false，防止子对象没有成功改变父类的名字
        game.transform.Find("Text").transform.localPosition = new Vector3(-116.2f, 1.87f);//调整文本位置
        game.transform.Find("InputField").gameObject.SetActive(false);//隐藏重命名文本框
        // Entry rows are 15 narrower than their header, e.g. a header minWidth of 300 gives 285.
        game.GetComponent<LayoutElement>().minWidth = onObj.PareObj.GetComponent<LayoutElement>().minWidth - 15;//调节检测框的长度

        //将该对象的名字也包装一下
        game.name = _strName;

        lockButton = game.transform.Find("LockButton/Image").gameObject;

        examineButton = game.transform.Find("ExamineButton/Image").gameObject;


        //修改后的文本框信息
        game.transform.Find("InputField").GetComponent<InputField>().onValueChanged.AddListener((var) =>
        {
            //将物体名称存储在自身
            foreach (Transform item in _positionObj.transform)
            {
                // Each edit renames every child whose name contains "name:" to "name:" plus the
                // text, e.g. typing "Lamp" gives "name:Lamp"; the scene object itself is renamed
                // too, except in the "AR模板" category.
                if (item.name.IndexOf("name:") >= 0)
                {
                    item.gameObject.name = "name:" + var;
                }
            }
            if (name != "AR模板")
            {
                _positionObj.name = var;
            }
        });
        //还原修改名字
        foreach (Transform item in _positionObj.transform)
        {
            // At creation, those marker children are reset to the row label.
            if (item.name.IndexOf("name:") >= 0)
            {
                item.gameObject.name = "name:" + _strName;
            }
        }

        //当出现第一次加载多选物体的时候，删除该物体会少删除一个物体（修改删除物体命名的图片（相机复合按钮）
        if (!_positionObj.activeSelf)
        {
            // The examine icon starts in line with the object's current active state.
            examineButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Prefabs/ExamineButton2");
        }
        else if (_positionObj.activeSelf)
        {
            examineButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Prefabs/ExamineButton1");
        }
        //继续修饰锁定按钮,修改为初始化（为灰色）
        if (_positionObj.layer == 12)
        {
            // Lock colour and colliders start from the layer: 12 gives white with colliders off, 8
            // gives grey with colliders on; other layers keep the template defaults.
            lockButton.GetComponent<Image>().color = Color.white;
            PanelLightObjBox(_positionObj, false);
        }
        else if (_positionObj.layer == 8)
        {
            lockButton.GetComponent<Image>().color = Color.grey;
            PanelLightObjBox(_positionObj, true);
        }
        //检测相机复合按钮点击事件
        game.transform.Find("ExamineButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            //打开摄像机
            if (_positionObj.activeSelf)
            {
                // The examine button only flips activeSelf; unlike the header version it does not
                // move the camera.
                _positionObj.SetActive(false);
                examineButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Prefabs/ExamineButton2");
            }
            else if (!_positionObj.activeSelf)
            {
                _positionObj.SetActive(true);
                examineButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Prefabs/ExamineButton1");
            }
        });

        //检测锁定按钮点击事件
        game.transform.Find("LockButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            //锁定列表对应的boxcollider碰撞框
            if (_positionObj.layer == 8)
            {
                // Same 8/12 convention as Ctrl+L, but colliders go through PanelLightObjBox so
                // light panels switch their child colliders.
                _positionObj.layer = 12;
                PanelLightObjBox(_positionObj, false);
                lockButton.GetComponent<Image>().color = Color.white;
            }
            else if (_positionObj.layer == 12)
            {
                _positionObj.layer = 8;
                PanelLightObjBox(_positionObj, true);
                lockButton.GetComponent<Image>().color = Color.grey;
            }
        });

        renameInputFieldObj = game.transform.Find("InputField").gameObject;

        //检测重命名按钮点击事件
        game.transform.Find("RenameButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            //打开预制体输入框
            game.GetComponent<Button>().interactable = true;
            // Shows, enables and focuses the rename field and records it so Update can close it
            // after focus leaves.
            renameInputFieldObj.gameObject.SetActive(true);
            renameInputFieldObj.GetComponent<InputField>().interactable = true;
            renameInputFieldObj.GetComponent<InputField>().Select();
            renameInputField = renameInputFieldObj.GetComponent<InputField>();
        });
        //检测天气列表的点击事件
        if (game.name != "晴天")
        {
            // Every row except the weather row "晴天" selects its object on click.
            game.GetComponent<Button>().onClick.AddListener(() =>
            {

                //若删除物体没有物体
                if (deleteObj != null && deleteObj.GetComponent<MeshCollider>() != null && (_positionObj.GetComponent<VideoModel>() == null && ((Instance.lockObj != null ? Instance.lockObj : deleteObj).GetComponent<fbxObj>() == null)))
                {
                    // Strips the MeshCollider, layer and tag from the previously clicked object
                    // when it has a MeshCollider, the clicked object has no VideoModel and the
                    // current selection (or, without one, deleteObj) has no fbxObj, undoing the
                    // same kind of change the branch below makes.
                    deleteObj.layer = 0;
                    deleteObj.tag = "Untagged";
                    Destroy(deleteObj.GetComponent<MeshCollider>());
                }
                if (_positionObj.name != "初始点" && _positionObj.name != "识别图" && _positionObj.GetComponent<VideoModel>()==null)
                {
                    // The start point, marker image and video objects are never remembered as
                    // deleteObj.
                    deleteObj = _positionObj;
                }
                //给父类的lockObj赋值
                lockObj = _positionObj;
                lockBut = lockButton;
                if (_positionObj.layer == 0)
                {
                    // A layer-0 object is made pickable: layer 8, tag "Obj" and a new
                    // MeshCollider, which also lets it pass the check below.
                    _positionObj.layer = 8;
                    _positionObj.tag = "Obj";
                    _positionObj.AddComponent<MeshCollider>();
                }
                // Only layers 8 and 5 go on to OnClick; a locked object on layer 12 becomes
                // lockObj without camera move or selection.
                if (_positionObj.layer == 8 || _positionObj.layer == 5)
                {
                    print(_positionObj);
                    OnClick(_positionObj);
                }
            });
        }
        else
        {
            // The weather row has no lock or rename, and its click only resets the weather
            // object's scale to one.
            lockButton.SetActive(false);
            game.transform.Find("RenameButton").gameObject.SetActive(false);
            game.GetComponent<Button>().onClick.AddListener(() =>
            {
                _positionObj.transform.localScale = Vector3.one;
            });
        }
        //去掉初始点和识别图所生成文件的部分属性
        if (game.name == "初始点" || game.name == "识别图")
        {
            // Start point and marker rows sit directly at the top of _parentGrid instead of inside
            // a category grid.
            game.transform.Find("RenameButton").gameObject.SetActive(false);
            game.transform.SetParent(_parentGrid.transform);
            game.transform.SetSiblingIndex(0);
        }
        //去掉AR模板或者识别图文件夹生成文件的部分属性
        if (name == "AR模板" ||  game.name == "识别图")
        {
            // Rows under "AR模板", and the marker row, get no lock button.
            game.transform.Find("LockButton").gameObject.SetActive(false);
        }
        //让AR模板文件夹中的子类收起来
        if (name == "AR模板")
        {
            // Keeps the expand Button of the "AR模板" header active once it has rows.
            onObj.PareObj.transform.Find("Button").gameObject.SetActive(true);//展开类下面的内容
        }

        //将物体信息返回
        game.transform.localScale = new Vector3(1, 1, 1);
        // Row and object are appended together so the same index pairs them; delete() relies on
        // this.
        onObj.ButList.Add(game);
        onObj.ButObjList.Add(_positionObj);

        //检测onObj是否为空
        if (objlist.IndexOf(onObj) >= 0)
        {
            // Records are compared by reference, so an existing category record is replaced with
            // itself and a new one appended.
            objlist[objlist.IndexOf(onObj)] = onObj;
        }
        else
        {
            objlist.Add(onObj);
        }
        //将修改过的信息链接起来
        if (isBo)
        {
            // Callers passing isBo true (GetObjTransform) only force the category grid visible;
            // the row is not moved into it here.
            onObj.GridObj.SetActive(true);
        }
        //把除了初始点和识别图的所有类的子类连接起来（在最上层的AR模板文件夹除外）
        else if (game.name != "初始点" && game.name != "识别图")
        {
            // Every other row except start point and marker is moved into its category's grid.
            game.transform.SetParent(onObj.GridObj.transform);
        }
        //隐藏显示框
        if (_positionObj.layer == 5 && game.name.IndexOf("图文内容") < 0)
        {
            // Layer-5 objects whose row name lacks "图文内容" have the whole examine button hidden.
            examineButton.transform.parent.gameObject.SetActive(false);
        }

        // Returns the content container to its anchored origin after each row is added.
        _parentGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(0, 0);
        return objlist;
    }

    private void GetObjTransform(List<OnObj> objlist, GameObject _parentObj, string name, GameObject positionObj, OnObj onObj)
    {
        // Each child without a MeshRenderer, and whose name carries none of the marker prefixes,
        // gets a category named after itself through SetGrid with isBo true. A child with a
        // MeshRenderer instead sets _strName, which only affects rows created later in this loop.
        foreach (Transform child in positionObj.transform)
        {
            if (child.GetComponent<MeshRenderer>() == null)
            {
                if (child.name.IndexOf("needsave:") < 0 && child.name.IndexOf("model:") < 0 && child.name.IndexOf("uuid:") < 0 && child.name.IndexOf("synchro:") < 0 && child.name.IndexOf("name:") < 0)
                {
                    objlist = SetGrid(objlist, _parentObj, child.name, child.gameObject, true);
                }
            }
            else
            {
                _strName = child.name;
            }
        }
    }
    /// <summary>
    /// 将灯光父对象的boxcollider父属性赋值，由于该对象的boxcollider是在组件下，无法在子对象传过来的boxcollider赋值是获取到，必须用该方式
    /// </summary>
    /// <param name="positionObj">对象变量</param>
    /// <param name="isBo">动态bool值</param>
    public void PanelLightObjBox(GameObject positionObj, bool isBo)
    {
        // A light panel object toggles the BoxColliders of its DirectionalLight, PointLight and
        // SpotLight children; Transform.Find returns null for an absent child, so all three must
        // exist. Any other object toggles its own BoxCollider if present.
        if (positionObj.name == GetTable.GetAttribute("PanelLightObj"))
        {
            if (positionObj.transform.Find("DirectionalLight").GetComponent<BoxCollider>())
            {
                positionObj.transform.Find("DirectionalLight").GetComponent<BoxCollider>().enabled = isBo;
            }
            if (positionObj.transform.Find("PointLight").GetComponent<BoxCollider>())
            {
                positionObj.transform.Find("PointLight").GetComponent<BoxCollider>().enabled = isBo;
            }
            if (positionObj.transform.Find("SpotLight").GetComponent<BoxCollider>())
            {
                positionObj.transform.Find("SpotLight").GetComponent<BoxCollider>().enabled = isBo;
            }
        }
        else
        {
            if (positionObj.GetComponent<BoxCollider>())
            {
                positionObj.GetComponent<BoxCollider>().enabled = isBo;
            }
        }
    }
    #endregion

    #region 转换场景至相应的有该物体的场景，将该物体实现可编辑功能，并将其父类该该小组的选中状态为ture

    /// <summary>
    /// 生成列表按钮的点击功能
    /// </summary>
    public void OnClick(GameObject _positionObj)
    {
        #region 清除父类按钮的选中
        // Re-enables buttons before a new selection: the named top-level rows, each direct child
        // of a "Grid", and the children of any "Grid" nested one level inside.
        foreach (Transform item in parentGrid.transform)
        {
            if (item.name == "初始点" || item.name == "识别图" || item.name == "AR模板")
            {
                if (item.GetComponent<Button>() != null)
                {
                    item.GetComponent<Button>().interactable = true;
                }
            }
            if (item.name == "Grid")
            {
                foreach (Transform p in item.transform)
                {
                    if (p.name == "Grid")
                    {
                        foreach (Transform pp in p.transform)
                        {
                            if (pp.GetComponent<Button>() != null)
                            {
                                pp.GetComponent<Button>().interactable = true;
                            }
                        }
                    }
                    if (p.GetComponent<Button>() != null)
                    {
                        p.GetComponent<Button>().interactable = true;
                    }
                }
            }
        }

        #endregion

        //定位当前物体转换对应的场景界面（不包含初始点和识别图）
        if (_positionObj.name != "ARUI" && !_positionObj.name.Contains("ContentImage") && !_positionObj.name.Contains("TextButton") && !_positionObj.name.Contains("VideoButton") && !_positionObj.name.Contains("LinkButton") && !_positionObj.name.Contains("VideoButton") && !_positionObj.name.Contains("MusicButton"))
        {
            //如果为场景视角则检测场景状态，然后转换到相应状态再给其赋值
            //如果摄像机状态是默认状态的话，转换为俯视状态
            if (Hitinfo.Instance.mainCamera.activeSelf)
            {
                // The main camera is moved straight above the object at height 20 without
                // rotating, e.g. an object at (3, 0, -2) puts it at (3, 20, -2).
                Hitinfo.Instance.mainCamera.transform.position = new Vector3(_positionObj.transform.position.x, 20, _positionObj.transform.position.z);
            }
            //如果摄像机状态是正视图的话，转换为对应视图
            if (Hitinfo.Instance.forwardCamera.activeSelf)
            {
                //定位物体
                if (_positionObj.GetComponent<BoxCollider>() != null)
                {
                    // The framing extent is three times the BoxCollider size, e.g. (1, 2, 1)
                    // becomes (3, 6, 3), or three times the local scale when there is no
                    // BoxCollider.
                    Hitinfo.Instance.forwardCamera.GetComponent<forwardCamera>().Location(_positionObj.transform.position, _positionObj.GetComponent<BoxCollider>().size * 3);
                }
                else
                {
                    Hitinfo.Instance.forwardCamera.GetComponent<forwardCamera>().Location(_positionObj.transform.position, _positionObj.transform.localScale * 3);
                }
            }
        }

        // A light panel object is not selected itself; each of its active children tagged "Wuti"
        // is handed to Hitinfo instead.
        if (_positionObj.name != GetTable.GetAttribute("PanelLightObj"))
        {
            if(_positionObj.CompareTag("Untagged") && _positionObj.layer == 5)
            {
                // Untagged layer-5 objects go to the AR selection with their active state;
                // everything else goes to Hitinfo.
                ARHitinfo.Instance.GetButtonObj(_positionObj, _positionObj.activeSelf);
            }
            else
            {
                Hitinfo.Instance.GetTransform(_positionObj, true);
            }


        }
        else
        {
            foreach (Transform child in _positionObj.transform)
            {
                if (child.CompareTag("Wuti") && child.gameObject.activeSelf)
                {
                    Hitinfo.Instance.GetTransform(child.gameObject, true);
                }
            }
        }
    }
    #endregion

    #region 相关配置类
    /// <summary> 删除对象的临时收集 </summary>
    public class TemporaryDeleteObj
    {
        /// <summary>
        /// Besides the row and the object, delete() stores the former parent and sibling index of
        /// each, read before both are moved under the holder.
        /// </summary>
        private GameObject thisBut;
        private GameObject thisObj;
        private GameObject butFormerGrrid;
        private int butFormerLocation;
        private GameObject objFormerGrrid;
        private int objFormerLocation;

        public GameObject ThisObj { get => thisObj; set => thisObj = value; }
        public GameObject ThisBut { get => thisBut; set => thisBut = value; }
        public GameObject ButFormerGrrid { get => butFormerGrrid; set => butFormerGrrid = value; }
        public int ButFormerLocation { get => butFormerLocation; set => butFormerLocation = value; }
        public GameObject ObjFormerGrrid { get => objFormerGrrid; set => objFormerGrrid = value; }
        public int ObjFormerLocation { get => objFormerLocation; set => objFormerLocation = value; }
    }
    /// <summary> 类对象所要包含的属性信息 </summary>
    public class OnObj
    {
        /// <summary> 列表对象 </summary>
        private GameObject gridObj;
        /// <summary> 列表内的列表项 </summary>
        private GameObject butObj;
        /// <summary> 场景中自己本身的对象 </summary>
        private GameObject gameObj;
        /// <summary> 列表对象所在的文件夹 </summary>
        private GameObject pareObj;
        /// <summary> 存储与文件夹相同类型的对象允许的列表项button的集合</summary>
        private List<GameObject> butList = new List<GameObject>();
        /// <summary> 存储与文件夹相同类型的对象存储的对象 </summary>
        private List<GameObject> butObjList = new List<GameObject>();

        /// <summary>
        /// For category records PareObj and ButObj are the header row; ButList holds entry rows and
        /// ButObjList their scene objects at matching indexes.
        /// </summary>
        public GameObject GridObj { get => gridObj; set => gridObj = value; }
        public GameObject ButObj { get => butObj; set => butObj = value; }
        public GameObject GameObj { get => gameObj; set => gameObj = value; }
        public GameObject PareObj { get => pareObj; set => pareObj = value; }
        public List<GameObject> ButList { get => butList; set => butList = value; }
        public List<GameObject> ButObjList { get => butObjList; set => butObjList = value; }
    }

    /// <summary> 枚举包含 纵览场景的所有物体大类 </summary>
    private enum SceneTypeEnum
    {
        /// <summary>
        /// SetGrid turns the int value back into the member name to form the icon path, so
        /// inserting or renaming members changes which icon a category loads; e.g. Light is 1 and
        /// Particle 11.
        /// </summary>
        WenJian,
        Light,
        WenZi,
        TuPian,
        ShengYin,

        BeiJing,
        DongZuo,
        ManYou,
        SheXiangJi,
        Obj,
        Avi,
        Particle
    }

    #endregion
}
