/*
 * Edits the move-tween data of one node through a preview panel. Open clones the edited object
 * twice under a shared "NodeParentObj" that is turned 180° about Y. It fills the inputs either
 * from the node's VectorData or with defaults. The target comes either from typed world
 * coordinates or from a cloned reference object picked from TopFrameUI.Instance.typeDic. Preview
 * tweens the second clone away from the first clone's position, and Close converts the typed
 * coordinates into nodeObj's local space, writes them to the node and destroys nodeObj. Open must
 * run before any listener fires, because the listeners use nodeObj and vectorData.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System;

public class PositionNode : MonoBehaviour
{
    /// <summary>
    /// Set to this component in Awake, so the last Awake call (including the one inside Open)
    /// decides which panel it refers to.
    /// </summary>
    public static PositionNode instance;
    /// <summary>
    /// The node whose data.vectorData receives the result in Close; it is assigned in Open.
    /// </summary>
    private static GameObject dataObj;//保存节点的数据物体 
    /// <summary>
    /// Loaded from Resources and pushed to the RawImage every frame in Update.
    /// </summary>
    private RenderTexture render;

    private GameObject go;
    /// <summary>
    /// Clone that stays at the start position; Preview resets obj2 to its local position before
    /// each tween.
    /// </summary>
    private GameObject obj1;
    /// <summary>
    /// Clone that Preview animates.
    /// </summary>
    private GameObject obj2;
    /// <summary>
    /// Target coordinates as typed, in world space; the input-field listeners and Close rebuild it
    /// from the X/Y/Z texts.
    /// </summary>
    private Vector3 rotationV3_world;
    /// <summary>
    /// The same target in nodeObj's local space; Preview tweens obj2 to it when no reference object
    /// is active.
    /// </summary>
    private Vector3 rotationV3_local;
    /// <summary>
    /// Tween duration in seconds, taken from timeInputField and stored into vectorData.time_Value.
    /// </summary>
    private  float time_Value;

    private GameObject parentGO;
    private GameObject positionObj;
    private GameObject positionTextObj;

    private Button previewButton;//播放动画
    private Button closeButton;//关闭面板

    private RawImage raw;

    private InputField initialXInputField;//原坐标X
    private InputField initialYInputField;//原坐标Y
    private InputField initialZInputField;//原坐标Z

    private InputField positionXInputField;//目标坐标X
    private InputField positionYInputField;//目标坐标Y
    private InputField positionZInputField;//目标坐标Z

    private InputField timeInputField;

    private Dropdown easeDropdown;
    private Dropdown positionTypeDropdown;
    private Dropdown positionObjDropdown;

    /// <summary>
    /// Kept in the same order as objList, so dropdown option i names objList[i].
    /// </summary>
    List<string> strList = new List<string>();
    /// <summary>
    /// Either the node's own VectorData or a new one; Open reads it, and Close writes it back to
    /// the node.
    /// </summary>
    private VectorData vectorData;

    private List<GameObject> objList;//存储当前界面中所有的物体

    private MouseManager mouse;
    private GameObject nodeObj;//父物体 上面挂的有特殊相机 和平级的物体相对固定 避免直接控制ThisRotationObj的时候方向不准确

    /// <summary>
    /// Set while Open assigns positionTypeDropdown.value, so its listener skips the reset or clone
    /// work during loading.
    /// </summary>
    private bool close_positionObjDropdown;

    /// <summary>
    /// Order matches easeDropdown's indices: Preview converts the index to a member name here and
    /// parses that name as DG.Tweening.Ease, so every name must also exist in Ease.
    /// </summary>
    public enum type
    {
        Linear,
        OutBack,
        InQuad,
        InOutQuad,
        InOutCubic
    }

    /// <summary>
    /// Finds every UI child by path and hides the panel. Open calls this again, which refreshes
    /// these references and replaces objList with an empty list.
    /// </summary>
    void Awake()
    {
        instance = GetComponent<PositionNode>();
        this.gameObject.AddComponent<DragableCard>();
        parentGO = this.gameObject;

        previewButton = parentGO.transform.Find("PreviewButton").GetComponent<Button>();
        closeButton = parentGO.transform.Find("CloseButton").GetComponent<Button>();
        initialXInputField = parentGO.transform.Find("InitialXInputField").GetComponent<InputField>();
        initialYInputField = parentGO.transform.Find("InitialYInputField").GetComponent<InputField>();
        initialZInputField = parentGO.transform.Find("InitialZInputField").GetComponent<InputField>();

        positionTextObj = parentGO.transform.Find("PositionText").gameObject;
        positionXInputField = parentGO.transform.Find("PositionText/PositionXInputField").GetComponent<InputField>();
        positionYInputField = parentGO.transform.Find("PositionText/PositionYInputField").GetComponent<InputField>();
        positionZInputField = parentGO.transform.Find("PositionText/PositionZInputField").GetComponent<InputField>();

        raw = parentGO.transform.Find("RawImage").GetComponent<RawImage>();
        timeInputField= parentGO.transform.Find("TimeInputField").GetComponent<InputField>();
        easeDropdown = parentGO.transform.Find("EaseDropdown").GetComponent<Dropdown>();
        positionTypeDropdown= parentGO.transform.Find("PositionTypeDropdown").GetComponent<Dropdown>();
        positionObjDropdown = parentGO.transform.Find("PositionObjDropdown").GetComponent<Dropdown>();

        render = Resources.Load<RenderTexture>("NodeCamera");

        rotationV3_world = new Vector3();
        rotationV3_local = new Vector3();
        time_Value = 0;
        objList = new List<GameObject>();
        // The MouseManager sits under a "Manager" child two levels above this panel.
        mouse = parentGO.transform.parent.parent.Find("Manager").GetComponent<MouseManager>();
        parentGO.SetActive(false);
    }

    /// <summary>
    /// Registers the UI listeners once. They all assume Open has already set nodeObj and
    /// vectorData.
    /// </summary>
    private void Start()
    {
        positionXInputField.onEndEdit.AddListener((string var) => {
            float out_float;
            if (float.TryParse(var, out out_float))
            {//输入框只能输入数字
                rotationV3_world = new Vector3(out_float,rotationV3_world.y,rotationV3_world.z);

                // Vector3 converts to Vector4 with w = 0, so only rotation and scale apply and
                // translation does not. With the 180° Y turn and scale 1, world (1,2,3) becomes
                // local (-1,2,-3).
                rotationV3_local =nodeObj.transform.worldToLocalMatrix * rotationV3_world;
            }
            else
            {
                positionXInputField.text = "0";//如果为空则初始值等于零，状态栏显示空字符串
            }
        });

        positionYInputField.onEndEdit.AddListener((string var) => {
            float out_float;
            if (float.TryParse(var, out out_float))//输入框只能输入数字
            {
                rotationV3_world = new Vector3(rotationV3_world.x, out_float, rotationV3_world.z);
                rotationV3_local = nodeObj.transform.worldToLocalMatrix * rotationV3_world;
            }
            else
            {
                positionYInputField.text = "0";//如果为空则初始值等于零，状态栏显示空字符串
            }
        });

        positionZInputField.onEndEdit.AddListener((string var) => {
            float out_float;
            if (float.TryParse(var, out out_float))//输入框只能输入数字
            {
                rotationV3_world = new Vector3(rotationV3_world.x, rotationV3_world.y, out_float);
                rotationV3_local = nodeObj.transform.worldToLocalMatrix * rotationV3_world;
            }
            else
            {
                positionZInputField.text = "0";//如果为空则初始值等于零，状态栏显示空字符串
            }
        });

        // Accepts any parsed float, including zero or negative values; the value only reaches
        // vectorData when Close runs.
        timeInputField.onEndEdit.AddListener((string var) => {
            float out_float;
            if (float.TryParse(var, out out_float))//输入框只能输入数字
            {
                time_Value = out_float;
            }
            else
            {
                timeInputField.text = "0";//如果为空则初始值等于零，状态栏显示空字符串
            }
        });


        // Stores the caption text rather than the index; Open restores the selection by matching
        // this text against the option texts.
        easeDropdown.onValueChanged.AddListener((int var) => {
            vectorData.ease_Value = easeDropdown.captionText.text;
        });

        // Both clones are children of nodeObj, so their local positions are in the same space as
        // rotationV3_local.
        previewButton.onClick.AddListener(() =>
        {
            obj2.transform.localPosition = obj1.transform.localPosition;
            if (null != positionObj && positionObj.activeSelf)
            {
                // A visible reference object overrides the typed target with its own local
                // position under nodeObj.
                rotationV3_local = positionObj.transform.localPosition;

                // Example: easeDropdown.value 1 gives the name "OutBack" from type, which parses
                // to Ease.OutBack. An index with no member in type gives a null name, and
                // Enum.Parse throws.
                obj2.transform.DOLocalMove(rotationV3_local, time_Value).SetEase((Ease)(int)Enum.Parse(typeof(Ease), Enum.GetName(typeof(type), easeDropdown.value)));//默认值： DOTween.defaultEase=Ease.OutQuad; 和DOTween.defaultEaseType=Ease.Linear;
            }
            else
            {
                Debug.Log("11=" + rotationV3_local);
                obj2.transform.DOLocalMove(rotationV3_local, time_Value).SetEase((Ease)(int)Enum.Parse(typeof(Ease), Enum.GetName(typeof(type), easeDropdown.value)));//默认值： DOTween.defaultEase=Ease.OutQuad; 和DOTween.defaultEaseType=Ease.Linear;
            }


        });


        // Option 0 means typed coordinates and stores rotation_Type "1"; option 1 means a
        // reference object, and Init stores "2". Open maps the stored type back with rotation_Type
        // - 1.
        positionTypeDropdown.onValueChanged.AddListener((int var) => {
            try
            {
                if (!close_positionObjDropdown)
                {
                   
                    if (var == 0)
                    {
                        // Setting the texts to "0" below does not raise onEndEdit, so
                        // rotationV3_world keeps its old value until the user edits a field or
                        // Close reparses them.
                        rotationV3_local = nodeObj.transform.localPosition;
                        positionObjDropdown.gameObject.SetActive(false);
                        // The catch below swallows any exception here, such as positionObj still
                        // being null. When that happens, the rest of this branch is skipped
                        // without a message.
                        positionObj.SetActive(false);
                        vectorData.rotation_Type = "1";
                        positionXInputField.text = "0";
                        positionYInputField.text = "0";
                        positionZInputField.text = "0";
                        positionXInputField.interactable = true;
                        positionYInputField.interactable = true;
                        positionZInputField.interactable = true;


                    }
                    else if (var == 1)
                    {
                        Init();
                        if (positionObj == null)
                        {
                            OnValueChanged(0);
                        }
                        positionObj.SetActive(true);

                        // The fields show the reference object's world position and are locked, so
                        // Close stores that position converted to local space.
                        rotationV3_local = go.transform.localPosition;
                        positionXInputField.text = positionObj.transform.position.x.ToString();
                        positionYInputField.text = positionObj.transform.position.y.ToString();
                        positionZInputField.text = positionObj.transform.position.z.ToString();
                        positionXInputField.interactable = false;
                        positionYInputField.interactable = false;
                        positionZInputField.interactable = false;

                    }
                }


            }
            catch
            {

            }
        });


        positionObjDropdown.onValueChanged.AddListener((int var) => {
            OnValueChanged(var);
        });

        closeButton.onClick.AddListener(Close);
    }

    //检测下拉框改变
    public void OnValueChanged(int var)
    {
        Destroy(positionObj);
        positionObj = Instantiate(objList[var]);
        positionObj.layer = 16;
        if (positionObj.GetComponent<fbxObj>() != null)//如果子物体组件fbxObj不等于空
        {
            // Disables the copy's fbxObj component so that its behaviour does not act on the
            // preview clone.
            positionObj.GetComponent<fbxObj>().enabled = false;
        }
        positionObj.tag = "nodeCamera";
        positionObj.transform.SetParent(nodeObj.transform);
        // These are local values copied from the source's own parent, and they are applied under
        // nodeObj.
        positionObj.transform.localPosition = objList[var].transform.localPosition;
        positionObj.transform.localEulerAngles = objList[var].transform.localEulerAngles;

        positionObj.SetActive(true);
        foreach (Transform child in positionObj.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = 16;
        }
        // Only direct children are checked. A child named "uuid:abc" stores "abc", and if several
        // children match, the last one wins.
        foreach (Transform child in positionObj.transform)
        {
            if (child.name.Contains("uuid:"))
            {
                vectorData.rotation_uuid = child.name.Replace("uuid:", string.Empty);//替换字符串没有前者 用后者替代
            }

        }
        positionXInputField.text = positionObj.transform.position.x.ToString();
        positionYInputField.text = positionObj.transform.position.y.ToString();
        positionZInputField.text = positionObj.transform.position.z.ToString();
        positionXInputField.interactable = false;
        positionYInputField.interactable = false;
        positionZInputField.interactable = false;
        
    }

    /// <summary>
    /// Rebuilds the reference-object list, switches the type to reference mode and clones entry 0,
    /// so typeDic must yield at least one object.
    /// </summary>
    public void Init()
    {
        positionObjDropdown.ClearOptions();
        if (objList != null)
        {
            objList.Clear();
        }

        if (strList != null)
        {
            strList.Clear();
        }

        foreach (KeyValuePair<string, List<GameObject>> dic in TopFrameUI.Instance.typeDic)
        {
            // The first two entries of each typeDic list are skipped.
            for (int i = 2; i < dic.Value.Count; i++)
            {
                GameObject childObj = dic.Value[i];
              
                if (childObj.name == "识别图" || childObj.name.Contains("LinkButton") || childObj.name.Contains("VideoButton") || childObj.name.Contains("ContentImage") || childObj.name.Contains("TextButton") || childObj.name.Contains("MusicButton"))
                {
                    continue;
                }
                objList.Add(childObj);
                    
            }
        }
      
        // Applies the same name filter as above, so strList stays index-aligned with objList.
        foreach (GameObject obj in objList)
        {
            if (obj.name == "识别图" || obj.name.Contains("LinkButton") || obj.name.Contains("VideoButton") || obj.name.Contains("ContentImage") || obj.name.Contains("TextButton") || obj.name.Contains("MusicButton"))
            {
                continue;
            }
            strList.Add(obj.name);
        }
        positionObjDropdown.AddOptions(strList);
        positionObjDropdown.gameObject.SetActive(true);


        //方向的类型为特殊相机直接控制gameObject
        vectorData.rotation_Type = "2";
        // Assigning value 0 while it is already 0 raises no onValueChanged, so OnValueChanged(0)
        // is called directly.
        positionObjDropdown.value = 0;
        OnValueChanged(0);
    }

    void Update()
    {
        raw.texture = render;
    }

    /// <summary>
    /// float.Parse throws on non-numeric text. The onEndEdit listeners replace such text with "0"
    /// after each edit.
    /// </summary>
    public void Close()
    {
        mouse.isThis = true;

        rotationV3_world = new Vector3(float.Parse(positionXInputField.text), float.Parse(positionYInputField.text), float.Parse(positionZInputField.text));
        rotationV3_local = nodeObj.transform.worldToLocalMatrix * rotationV3_world;
        vectorData.vector_x_Value = rotationV3_local.x;
        vectorData.vector_y_Value = rotationV3_local.y;
        vectorData.vector_z_Value = rotationV3_local.z;
        vectorData.time_Value = time_Value;
        dataObj.GetComponent<Node>().data.vectorData = vectorData;

        // Destroying nodeObj also removes obj1, obj2 and positionObj, which are parented to it.
        Destroy(nodeObj);
        this.gameObject.SetActive(false);
        MainManager.Instance.GetComponent<MouseManager>().enabled = true;
    }

    /// <summary>
    /// Shows the panel for _go and stores results on _dataObj. It builds the reference list,
    /// creates the preview clones and loads the saved data. It then writes the derived values back
    /// into vectorData and sets the preview camera's center to nodeObj.
    /// </summary>
    public void Open(GameObject _go,GameObject _dataObj)
    {
        MainManager.Instance.GetComponent<MouseManager>().enabled = false;
        // Re-running Awake re-finds the UI and hides the panel until the last line shows it again.
        Awake();

        #region Init()


        // Same list building as Init, but without choosing a reference object or changing
        // rotation_Type.
        positionObjDropdown.ClearOptions();
        if (objList != null)
        {
            objList.Clear();
        }

        if (strList != null)
        {
            strList.Clear();
        }

        foreach (KeyValuePair<string, List<GameObject>> dic in TopFrameUI.Instance.typeDic)
        {
            for (int i = 2; i < dic.Value.Count; i++)
            {
                GameObject childObj = dic.Value[i];

                if (childObj.name == "识别图" || childObj.name.Contains("LinkButton") || childObj.name.Contains("VideoButton") || childObj.name.Contains("ContentImage") || childObj.name.Contains("TextButton") || childObj.name.Contains("MusicButton"))
                {
                    continue;
                }
                objList.Add(dic.Value[i]);

            }
        }

        foreach (GameObject obj in objList)
        {
            if (obj.name == "识别图" || obj.name.Contains("LinkButton") || obj.name.Contains("VideoButton") || obj.name.Contains("ContentImage") || obj.name.Contains("TextButton") || obj.name.Contains("MusicButton"))
            {
                continue;
            }
            strList.Add(obj.name);
        }
        positionObjDropdown.AddOptions(strList);

        #endregion


        #region 加载输入框

        go = _go;
        dataObj = _dataObj;
        mouse.isThis = false;
        // Reuses an existing NodeParentObj so that only one preview parent exists; a new one
        // starts at the origin with tag "nodeCamera" and layer 16.
        if (null == GameObject.Find("NodeParentObj"))
        {
            nodeObj = new GameObject();
            nodeObj.name = "NodeParentObj";
            nodeObj.transform.position = Vector3.zero;
            nodeObj.tag = "nodeCamera";
            nodeObj.layer = 16;
        }
        else
        {
            nodeObj = GameObject.Find("NodeParentObj").gameObject;
        }
        // Every local/world conversion in this class goes through this 180° turn.
        nodeObj.transform.localRotation = Quaternion.Euler(0, 180, 0);

        obj1 = Instantiate(go);
        obj2 = Instantiate(go);


        obj1.layer = obj2.layer = 16;
        foreach (Transform child in obj1.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = 16;
        }

        foreach (Transform child in obj2.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = 16;
        }

        obj2.tag = obj1.tag = "nodeCamera";
        obj1.transform.SetParent(nodeObj.transform);
        obj2.transform.SetParent(nodeObj.transform);
        obj2.transform.localPosition = obj1.transform.localPosition = go.transform.localPosition;
        obj2.transform.localEulerAngles = obj1.transform.localEulerAngles = go.transform.localEulerAngles;
        obj2.transform.localScale = obj1.transform.localScale = go.transform.localScale;

        // "#0.0000" always shows four decimals: 1.5 becomes "1.5000" and 0.25 becomes "0.2500".
        initialXInputField.text= go.transform.position.x.ToString("#0.0000");
        initialYInputField.text = go.transform.position.y.ToString("#0.0000");
        initialZInputField.text = go.transform.position.z.ToString("#0.0000");

        obj1.SetActive(true);
        obj2.SetActive(true);
        #endregion
        #region 2.加载数据

        // A node without saved data starts at zero with zero duration, ease option 0 and type
        // option 0.
        if (dataObj.GetComponent<Node>().data.vectorData == null)
        {
            rotationV3_world = Vector3.zero;
            rotationV3_local = Vector3.zero;
            time_Value = 0;
            vectorData = new VectorData();
            easeDropdown.value = 0;
            positionTypeDropdown.value = 0;
        }
        else
        {
            vectorData = dataObj.GetComponent<Node>().data.vectorData;
            // The inverse of the listeners' conversion, again with w = 0: stored local (-1,2,-3)
            // gives world (1,2,3) under the 180° turn.
            rotationV3_world = nodeObj.transform.localToWorldMatrix * new Vector3(float.Parse(vectorData.vector_x_Value.ToString()), float.Parse(vectorData.vector_y_Value.ToString()), float.Parse(vectorData.vector_z_Value.ToString()));
            rotationV3_local = new Vector3(float.Parse(vectorData.vector_x_Value.ToString()), float.Parse(vectorData.vector_y_Value.ToString()), float.Parse(vectorData.vector_z_Value.ToString()));
            Debug.Log("rotationV3_world="+ rotationV3_world+" rotationV3_local="+ rotationV3_local);
            time_Value = float.Parse(vectorData.time_Value.ToString());
            #region 1.加载easeDropdown

            if (!string.IsNullOrEmpty(vectorData.ease_Value))
            {
                // There is no break, so the last option whose text contains the stored ease is
                // selected.
                for (int i = 0; i < easeDropdown.options.Count; i++)
                {
                    if (easeDropdown.options[i].text.Contains(vectorData.ease_Value))
                    {
                        easeDropdown.value = i;
                    }
                }
            }
            else
            {
                easeDropdown.value = 0;
            }
            #endregion

            #region 2.加载positionTypeDropdown
            int rotation_Type_int;

            if (int.TryParse(vectorData.rotation_Type, out rotation_Type_int))
            {
                // Stays true until the end of Open, so the type listener ignores the value set
                // here.
                close_positionObjDropdown = true;
                positionTypeDropdown.value = rotation_Type_int - 1;

                if (2 != rotation_Type_int)//不选择选择位置参考物体
                {
                    positionObjDropdown.gameObject.SetActive(false);
                    positionXInputField.interactable = true;
                    positionYInputField.interactable = true;
                    positionZInputField.interactable = true;
                }
                else
                {
                    positionObjDropdown.gameObject.SetActive(true);
                }
            }
            else
            {
                positionTypeDropdown.value = 0;
            }
            #endregion
            #region 3.加载positionObjDropdown

            Debug.Log(" objList.Count="+ objList.Count);
            // Selects and clones each object with a direct child whose name contains the stored
            // uuid. The comparison is case-sensitive, and the last match stays selected.
            for (int i = 0; i < objList.Count; i++)
            {
            
                if (objList[i] != null)
                {
                    foreach (Transform child in objList[i].transform)
                    {
                        Debug.Log(child.name);
                        Debug.Log(vectorData.rotation_uuid);//大小写有区别（区分大小写）^.^
                        if (vectorData.rotation_uuid != null && child && child.name.Contains(vectorData.rotation_uuid))
                        {
                            positionObjDropdown.value = i;
                            OnValueChanged(i);
                        }
                    }
                }
            }
            #endregion
        }

        #endregion

        #region 3.赋值
        // Runs after the reference selection, so the fields end up showing the stored vector in
        // world space rather than the clone's position.
        positionXInputField.text = rotationV3_world.x.ToString();
        positionYInputField.text = rotationV3_world.y.ToString();
        positionZInputField.text = rotationV3_world.z.ToString();

        timeInputField.text = time_Value.ToString();
        vectorData.vector_x_Value = rotationV3_local.x;
        vectorData.vector_y_Value = rotationV3_local.y;
        vectorData.vector_z_Value = rotationV3_local.z;
        vectorData.time_Value = time_Value;
        // Overwrites the stored ease with the caption of whichever option the search above
        // selected.
        vectorData.ease_Value = easeDropdown.captionText.text;

        close_positionObjDropdown = false;
        #endregion

        #region  关闭特殊相机的所有物体显示（除基础物体）；修改中心物体为当前nodeObj（改变baseRenderTexture物体显示）

        // Turns on the node preview camera, and hands nodeObj to TestCube on the RawImage as the
        // center of the preview.
        GameObject.Find("ForwardCamera").transform.Find("Camera_node").gameObject.SetActive(true);
        transform.Find("RawImage").GetComponent<TestCube>().center= nodeObj;//一开始center在camera的testcube脚本中被赋值
        #endregion
        //打开窗体
        this.gameObject.SetActive(true);
    }
}
