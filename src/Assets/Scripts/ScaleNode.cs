/*
 * Runs an editor panel that sets a scale animation for a node. Open clones the edited object twice
 * under a shared parent on layer 16, loads or creates the node's VectorData, and fills the inputs
 * from it. The input fields and dropdowns then update scaleV3, time_Value and vectorData, either
 * from typed values or from the scale of an object picked from TopFrameUI's typeDic through Init.
 * The preview button tweens the second clone with DOTween, and Close writes the values back to the
 * node's data and destroys the preview parent. Open must therefore run before any listener fires
 * or Close is called.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScaleNode : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to this component; if several instances exist, the last one to wake wins.
    /// </summary>
    public static ScaleNode instance;
    /// <summary>
    /// Loaded once in Awake and assigned to raw every frame by Update.
    /// </summary>
    private RenderTexture render;

    /// <summary>
    /// Object being edited, set by Open; both clones copy its local pose and scale.
    /// </summary>
    private GameObject go;
    /// <summary>
    /// obj1 is cloned at scale zero, while obj2 is the clone the preview tween animates.
    /// </summary>
    private GameObject obj1;
    private GameObject obj2;
    /// <summary>
    /// Captions for scaleObjDropdown; after Init, option i names objList[i].
    /// </summary>
    List<string> strList = new List<string>();

    /// <summary>
    /// Target scale for the preview tween, stored into vectorData by Close.
    /// </summary>
    private Vector3 scaleV3;
    private float time_Value;
    private GameObject parentGO;
    /// <summary>
    /// Object whose scale is copied when the scale type is 1; null when the type is 0.
    /// </summary>
    private GameObject scaleObj;
    /// <summary>
    /// Holds the Node whose data.vectorData is read in Open and replaced in Close.
    /// </summary>
    private GameObject dataObj;
    private GameObject scaleTextObj;

    private Button previewButton;
    private Button closeButton;

    private RawImage raw;
    private InputField initialXInputField;
    private InputField initialYInputField;
    private InputField initialZInputField;
    private InputField scaleXInputField; 
    private InputField scaleYInputField;
    private InputField scaleZInputField;
    private InputField timeInputField;
    private Dropdown easeDropdown;
    private Dropdown scaleTypeDropdown;
    private Dropdown scaleObjDropdown;

    /// <summary>
    /// When the node already has data, Open takes that same reference, so the listeners edit the
    /// node's stored data directly.
    /// </summary>
    private VectorData vectorData;
    private List<GameObject> objList;

    /// <summary>
    /// Its isThis flag is cleared in Open and set again in Close.
    /// </summary>
    private MouseManager mouse;
    /// <summary>
    /// Parent of both clones; destroying it in Close removes the clones with it.
    /// </summary>
    private GameObject nodeObj;
    void Awake()
    {
        // Panel starts hidden; Open shows it.
        instance = GetComponent<ScaleNode>();
        gameObject.AddComponent<DragableCard>();
        parentGO = gameObject;
        previewButton = parentGO.transform.Find("PreviewButton").GetComponent<Button>();
        closeButton = parentGO.transform.Find("CloseButton").GetComponent<Button>();
        initialXInputField = parentGO.transform.Find("InitialXInputField").GetComponent<InputField>();
        initialYInputField = parentGO.transform.Find("InitialYInputField").GetComponent<InputField>();
        initialZInputField = parentGO.transform.Find("InitialZInputField").GetComponent<InputField>();
        scaleTextObj = parentGO.transform.Find("ScaleText").gameObject;
        scaleXInputField = parentGO.transform.Find("ScaleText/ScaleXInputField").GetComponent<InputField>();
        scaleYInputField = parentGO.transform.Find("ScaleText/ScaleYInputField").GetComponent<InputField>();
        scaleZInputField = parentGO.transform.Find("ScaleText/ScaleZInputField").GetComponent<InputField>();
        raw = parentGO.transform.Find("RawImage").GetComponent<RawImage>();
        timeInputField = parentGO.transform.Find("TimeInputField").GetComponent<InputField>();
        easeDropdown = parentGO.transform.Find("EaseDropdown").GetComponent<Dropdown>();
        scaleTypeDropdown = parentGO.transform.Find("ScaleTypeDropdown").GetComponent<Dropdown>();
        scaleObjDropdown = parentGO.transform.Find("ScaleObjDropdown").GetComponent<Dropdown>();
        render = Resources.Load<RenderTexture>("NodeCamera");
        
        scaleV3 = new Vector3();
        time_Value = 0;
        objList = new List<GameObject>();
        // The MouseManager is found on a "Manager" sibling of this object's parent, two levels up.
        mouse = parentGO.transform.parent.parent.transform.Find("Manager").GetComponent<MouseManager>();
        parentGO.SetActive(false);
    }

    void Start()
    {
        // If the text does not parse, only the field text resets to "0" and scaleV3 keeps its
        // previous value; typing "abc" into X shows 0 while scaleV3.x is unchanged.
        scaleXInputField.onEndEdit.AddListener(@var =>
        {
            float out_float;
            if (float.TryParse(@var, out out_float))
            {
                scaleV3 = new Vector3(out_float,scaleV3.y,scaleV3.z);
            }
            else
            {
                scaleXInputField.text = "0";
            }
        });
        
        scaleYInputField.onEndEdit.AddListener(@var =>
        {
            float out_float;
            if (float.TryParse(@var, out out_float))
            {
                scaleV3 = new Vector3(scaleV3.x,out_float,scaleV3.z);
            }
            else
            {
                scaleYInputField.text = "0";
            }
        });
        
        scaleZInputField.onEndEdit.AddListener(@var =>
        {
            float out_float;
            if (float.TryParse(@var, out out_float))
            {
                scaleV3 = new Vector3(scaleV3.x,scaleV3.y,out_float);
            }
            else
            {
                scaleZInputField.text = "0";
            }
        });

        timeInputField.onEndEdit.AddListener(@var =>
        {
            float out_float;
            if (float.TryParse(@var, out out_float))
            {
                time_Value = out_float;
            }
            else
            {
                timeInputField.text = "0";
            }
        });

        easeDropdown.onValueChanged.AddListener(@var =>
        {
            // Stores the caption text rather than the index; Open later matches that text against
            // the option texts.
            vectorData.ease_Value = easeDropdown.captionText.text;
        });

        previewButton.onClick.AddListener(() =>
        {
            // Resets the clone first, so each press animates from the edited object's scale
            // instead of from the end of the last tween.
            obj2.transform.localScale = go.transform.localScale;
            if (scaleObj != null)
            {
                // The ease is found by taking the PositionNode.type name at the dropdown index and
                // parsing it as an Ease, so the dropdown order must follow PositionNode.type and
                // each name must exist in Ease. OnComplete snaps the clone back to the original
                // scale.
                obj2.transform.DOScale(scaleV3, time_Value).SetEase((Ease) Enum.Parse(typeof(Ease),Enum.GetName(typeof(PositionNode.type),easeDropdown.value))).OnComplete(() =>
                {
                    obj2.transform.localScale = go.transform.localScale;
                });
            }else
            {
                obj2.transform.DOScale(scaleV3, time_Value).SetEase((Ease) Enum.Parse(typeof(Ease),Enum.GetName(typeof(PositionNode.type),easeDropdown.value))).OnComplete(() =>
                {
                    obj2.transform.localScale = go.transform.localScale;
                });
            }
        });
        
        scaleTypeDropdown.onValueChanged.AddListener(@var =>
        {
            // With an empty objList, objList[0] throws, and the empty catch discards the error
            // after Init and the earlier steps of that branch have already run.
            try
            {
                // Index 0 means typed values with editable fields; index 1 copies an object's
                // scale and locks the fields.
                if (@var == 0)
                {
                    scaleObjDropdown.gameObject.SetActive(false);
                    scaleObj = null;
                    vectorData.rotation_Type = "1";

                    scaleXInputField.text = "0";
                    scaleYInputField.text = "0";
                    scaleZInputField.text = "0";
                    
                    scaleXInputField.interactable = true;
                    scaleYInputField.interactable = true;
                    scaleZInputField.interactable = true;
                }
                else if(@var == 1)
                {
                    // Rebuilds the list before objList[0] is read.
                    Init();
                    scaleObjDropdown.gameObject.SetActive(true);
                    vectorData.rotation_Type = "2";
                    // Unity raises onValueChanged from this setter only when the index actually
                    // changes.
                    scaleObjDropdown.value = 0;
                    scaleObj = objList[0];
                    scaleXInputField.text = scaleObj.transform.localScale.x.ToString();
                    scaleYInputField.text = scaleObj.transform.localScale.y.ToString();
                    scaleZInputField.text = scaleObj.transform.localScale.z.ToString();
                    
                    scaleXInputField.interactable = false;
                    scaleYInputField.interactable = false;
                    scaleZInputField.interactable = false;
                }
            }
            catch{}
        });
        
        scaleObjDropdown.onValueChanged.AddListener(@var =>
        {
            // Works because Init keeps objList aligned with the dropdown options.
            scaleObj = objList[@var];
            foreach (Transform a in scaleObj.transform)
            {
                // A child whose name contains "uuid:" supplies the id; a child named "uuid:abc"
                // gives "abc", and if several children match, the last one wins.
                if (a.name.Contains("uuid:"))
                {
                    vectorData.rotation_uuid = a.name.Replace("uuid:", string.Empty);
                }
            }

            // Setting text does not raise onEndEdit, so scaleV3 is not changed by these lines.
            scaleXInputField.text = scaleObj.transform.localScale.x.ToString();
            scaleYInputField.text = scaleObj.transform.localScale.y.ToString();
            scaleZInputField.text = scaleObj.transform.localScale.z.ToString();
            
            scaleXInputField.interactable = false;
            scaleYInputField.interactable = false;
            scaleZInputField.interactable = false;
        });
        
        closeButton.onClick.AddListener(Close);
    }

    /// <summary>
    /// Refills objList and strList from every list in typeDic, skipping the first two entries of
    /// each list and any object with one of the excluded names.
    /// </summary>
    public void Init()
    {
        scaleObjDropdown.ClearOptions();
        if (objList!=null)
        {
            objList.Clear();
        }

        if (strList != null)
        {
            strList.Clear();
        }
        foreach (KeyValuePair<string, List<GameObject>> dic in TopFrameUI.Instance.typeDic)
        {
            // Starts at index 2, so lists with two or fewer entries contribute nothing.
            for (int i = 2; i < dic.Value.Count; i++)
            {
                objList.Add(dic.Value[i]);
            }
        }

        // Matches are removed after the loop so objList is not changed while it is enumerated. For
        // objects [A, LinkButton1, B], both strList and objList end as [A, B], so the indexes line
        // up.
        List<GameObject> hiddenList = new List<GameObject>();
        foreach (GameObject go in objList)
        {
            if (go.name == "识别图" || go.name.Contains("LinkButton") || go.name.Contains("VideoButton") || go.name.Contains("ContentImage") || go.name.Contains("TextButton") || go.name.Contains("MusicButton"))
            {
                hiddenList.Add(go);
                continue;
            }
            strList.Add(go.name);
        }

        foreach (GameObject hidden in hiddenList)
        {
            objList.Remove(hidden);
        }
        
        scaleObjDropdown.AddOptions(strList);
    }
    
    void Update()
    {
        // Rebinds the preview texture every frame.
        raw.texture = render;
    }

    public void Close()
    {
        // Needs vectorData and dataObj from Open; without a prior Open, these lines hit null
        // references.
        mouse.isThis = true;
        vectorData.vector_x_Value = scaleV3.x;
        vectorData.vector_y_Value = scaleV3.y;
        vectorData.vector_z_Value = scaleV3.z;
        vectorData.time_Value = time_Value;
        dataObj.GetComponent<Node>().data.vectorData = vectorData;
        // Also destroys obj1 and obj2, which Open parented to nodeObj.
        Destroy(nodeObj);
        gameObject.SetActive(false);
        MainManager.Instance.GetComponent<MouseManager>().enabled = true;
    }

    public void Open(GameObject _go,GameObject _dataObj)
    {
        // Disables scene mouse handling while the panel is open; Close re-enables it.
        MainManager.Instance.GetComponent<MouseManager>().enabled = false;
        go = _go;
        dataObj = _dataObj;
        mouse.isThis = false;

        // Reuses an existing "NodeParentObj" by name, otherwise creates it at the origin with the
        // preview tag and layer.
        if (GameObject.Find("NodeParentObj") == null)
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
        // Rotated 180 degrees about Y on every open.
        nodeObj.transform.localRotation = Quaternion.Euler(0,180,0);
            
        obj1 = Instantiate(go);
        obj2 = Instantiate(go);
        // GetComponentsInChildren includes the root, so every transform in each clone moves to
        // layer 16.
        obj1.layer = obj2.layer = 16;
        foreach (Transform trans in obj1.GetComponentsInChildren<Transform>())
        {
            trans.gameObject.layer = 16;
        }

        foreach (Transform trans in obj2.GetComponentsInChildren<Transform>())
        {
            trans.gameObject.layer = 16;
        }
        obj1.tag = obj2.tag = "nodeCamera";
        obj1.transform.SetParent(nodeObj.transform);
        obj2.transform.SetParent(nodeObj.transform);
        // Local values are now relative to nodeObj, so the clones sit where go sits relative to
        // its own parent.
        obj2.transform.localPosition = obj1.transform.localPosition = go.transform.localPosition;
        obj2.transform.localEulerAngles = obj1.transform.localEulerAngles = go.transform.localEulerAngles;
        obj1.transform.localScale = Vector3.zero;
        obj2.transform.localScale = go.transform.localScale;
        obj1.SetActive(true);
        obj2.SetActive(true);  
            
        // Two decimals for display, so a scale of 1.5 shows as "1.50".
        initialXInputField.text = go.transform.localScale.x.ToString("f2");
        initialYInputField.text = go.transform.localScale.y.ToString("f2");
        initialZInputField.text = go.transform.localScale.z.ToString("f2");
        // A node without data starts at scale one, zero time and the first ease option.
        if (dataObj.GetComponent<Node>().data.vectorData == null)
        {
            scaleV3 = Vector3.one;
            time_Value = 0;
            vectorData = new VectorData();
            easeDropdown.value = 0;
        }
        else
        {
            vectorData = dataObj.GetComponent<Node>().data.vectorData;
            scaleV3 = new Vector3(float.Parse(vectorData.vector_x_Value.ToString()),
                float.Parse(vectorData.vector_y_Value.ToString()), float.Parse(vectorData.vector_z_Value.ToString()));
            time_Value = float.Parse(vectorData.time_Value.ToString());
            if (!string.IsNullOrEmpty(vectorData.ease_Value))
            {
                // There is no break, so the last option whose text contains the stored name is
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
        }
        scaleXInputField.text = scaleV3.x .ToString();
        scaleYInputField.text = scaleV3.y.ToString();
        scaleZInputField.text = scaleV3.z.ToString();
        timeInputField.text = time_Value.ToString();
        
        // Writes the current values back so that a Close without edits stores them unchanged.
        vectorData.vector_x_Value = scaleV3.x;
        vectorData.vector_y_Value = scaleV3.y;
        vectorData.vector_z_Value = scaleV3.z;
        vectorData.time_Value = time_Value;
        vectorData.ease_Value = easeDropdown.captionText.text;
        GameObject.Find("ForwardCamera").transform.Find("Camera_node").gameObject.SetActive(true);
        // Points the preview image's TestCube component at the preview parent before the panel is
        // shown.
        gameObject.transform.Find("RawImage").GetComponent<TestCube>().center = nodeObj;
        gameObject.SetActive(true);
    }
}
