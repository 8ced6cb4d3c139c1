/*
 * Drives a draggable panel for editing a node's rotation step and previewing it in a render
 * texture. Open clones the target object twice under a shared "NodeParentObj" root: obj1 holds the
 * start pose and obj2 is animated. It loads any saved VectorData into the fields. The input,
 * dropdown and button listeners wired in Start update the rotation, duration, ease and pivot
 * choice. OnValueChanged rebuilds the pivot clone and re-parents obj2 under a helper so it orbits
 * the pivot. Close writes the values back to the node's data and destroys the preview root with
 * all clones under it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class RotationNode : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, which Open also calls, so it points at the most recently initialised
    /// panel.
    /// </summary>
    public static RotationNode instance;
    private RenderTexture render;
    private GameObject go;
    private GameObject obj1;
    private GameObject obj2;
    /// <summary>
    /// Derived from rotationV3_world by rotation_world_to_local each time the world value changes;
    /// the world value is the one shown in the fields and saved.
    /// </summary>
    private Vector3 rotationV3_local;
    private Vector3 rotationV3_world;
    private float time_Value;
    private GameObject parentGO;
    /// <summary>
    /// Copy of the chosen pivot object; newRotationObj sits at the same local pose and parents
    /// obj2, so rotating it swings obj2 around the pivot.
    /// </summary>
    private GameObject rotationObj;
    private GameObject newRotationObj;
    private GameObject dataObj;
    private Button previewButton;
    private Button closeButton;
    private Toggle rotationXToggle;
    private Toggle rotationYToggle;
    private Toggle rotationZToggle;
    private RawImage raw;
    private InputField initialXInputField;
    private InputField initialYInputField;
    private InputField initialZInputField;
    private InputField rotationXInputField;
    private InputField rotationYInputField;
    private InputField rotationZInputField;
    private InputField timeInputField;
    private Dropdown easeDropdown;
    private Dropdown rotationTypeDropdown;
    private Dropdown rotationObjDropdown;
    private VectorData vectorData;
    private List<string> strList = new List<string>();
    /// <summary>
    /// Filled in step with strList, so dropdown option i names objList[i].
    /// </summary>
    private List<GameObject> objList;
    private MouseManager mouse;
    private GameObject nodeObj;
    /// <summary>
    /// Set while Open restores saved state, so setting rotationTypeDropdown.value there does not
    /// run the listener's re-parenting and pivot logic; cleared at the end of Open.
    /// </summary>
    private bool close_rotationObjDropdown;
    private void Awake() {
        // Resolves every child control by hierarchy path, so renaming any child breaks this
        // lookup. The three axis toggles are hidden by zero scale, not by deactivation.
        gameObject.AddComponent<DragableCard>();
        instance = GetComponent<RotationNode>();
        parentGO = gameObject;
        previewButton = parentGO.transform.Find("PreviewButton").GetComponent<Button>();
        closeButton = parentGO.transform.Find("CloseButton").GetComponent<Button>();
        rotationXToggle = parentGO.transform.Find("RotationXInputField/Toggle").GetComponent<Toggle>();
        rotationYToggle = parentGO.transform.Find("RotationYInputField/Toggle").GetComponent<Toggle>();
        rotationZToggle = parentGO.transform.Find("RotationZInputField/Toggle").GetComponent<Toggle>();
        initialXInputField = parentGO.transform.Find("InitialXInputField").GetComponent<InputField>();
        initialYInputField = parentGO.transform.Find("InitialYInputField").GetComponent<InputField>();
        initialZInputField = parentGO.transform.Find("InitialZInputField").GetComponent<InputField>();
        rotationXToggle.transform.localScale = new Vector3(0, 0, 0);
        rotationYToggle.transform.localScale = new Vector3(0, 0, 0);
        rotationZToggle.transform.localScale = new Vector3(0, 0, 0);
        rotationXInputField = parentGO.transform.Find("RotationXInputField").GetComponent<InputField>();
        rotationYInputField = parentGO.transform.Find("RotationYInputField").GetComponent<InputField>();
        rotationZInputField = parentGO.transform.Find("RotationZInputField").GetComponent<InputField>();
        raw = parentGO.transform.Find("RawImage").GetComponent<RawImage>();
        timeInputField = parentGO.transform.Find("TimeInputField").GetComponent<InputField>();
        easeDropdown = parentGO.transform.Find("EaseDropdown").GetComponent<Dropdown>();
        rotationTypeDropdown = parentGO.transform.Find("RotationTypeDropdown").GetComponent<Dropdown>();
        rotationObjDropdown = parentGO.transform.Find("RotationObjDropdown").GetComponent<Dropdown>();
        render = Resources.Load<RenderTexture>("NodeCamera");
        rotationV3_world = new Vector3();
        rotationV3_local = new Vector3();
        time_Value = 0;
        objList = new List<GameObject>();
        // The MouseManager is taken from a "Manager" child of this panel's grandparent.
        mouse = parentGO.transform.parent.parent.Find("Manager").GetComponent<MouseManager>();
        // The panel starts hidden; Open re-runs this method and shows it again at its end.
        this.parentGO.SetActive(false);
    }
    //旋转坐标转换，世界坐标——》局部坐标
    Vector3 rotation_world_to_local(Vector3 world_rotation) {
        // Builds a throwaway object under go's parent, gives it the world rotation and reads back
        // the local Euler angles. For example, if the parent is turned (0,90,0) and the world
        // rotation is (0,90,0), the result is (0,0,0). Destroy is deferred to the end of the
        // frame, but the value is already read.
        GameObject parent = new GameObject();
        parent.name = "go_temple";
        parent.transform.parent = go.transform.parent;
        parent.transform.position = go.transform.position;
        parent.transform.rotation = Quaternion.Euler(world_rotation);
        Vector3 local_rotation = parent.transform.localRotation.eulerAngles;
        UnityEngine.Object.Destroy(parent);
        return local_rotation;
    }
    /// <summary>
    /// Inverse of the method above. Detaching via transform.parent = null keeps the world rotation,
    /// so reading rotation afterwards gives the world Euler angles.
    /// </summary>
    Vector3 rotation_local_to_world(Vector3 local_rotation) {
        GameObject parent = new GameObject();
        parent.name = "go_temple";
        parent.transform.parent = go.transform.parent;
        parent.transform.position = go.transform.position;
        parent.transform.localRotation = Quaternion.Euler(local_rotation);
        parent.transform.parent = null;
        Vector3 world_rotation = parent.transform.rotation.eulerAngles;
        UnityEngine.Object.Destroy(parent);

        return world_rotation;
    }
    private void Start() {
        // Each axis field replaces one component of the world rotation and recomputes the local
        // one. On text that fails to parse, only the field is reset to "0"; the stored value keeps
        // its previous number.
        rotationXInputField.onEndEdit.AddListener((_var) => {
            float out_float;
            if (float.TryParse(_var, out out_float)) {
                rotationV3_world = new Vector3(out_float, rotationV3_world.y, rotationV3_world.z);
                rotationV3_local = rotation_world_to_local(rotationV3_world);
            }
            else {
                rotationXInputField.text = "0";
            }
        });

        rotationYInputField.onEndEdit.AddListener((_var) => {
            float out_float;
            if (float.TryParse(_var, out out_float)) {
                rotationV3_world = new Vector3(rotationV3_world.x, out_float, rotationV3_world.z);
                rotationV3_local = rotation_world_to_local(rotationV3_world);
            }
            else {
                rotationYInputField.text = "0";
            }
        });

        rotationZInputField.onEndEdit.AddListener((_var) => {
            float out_float;
            if (float.TryParse(_var, out out_float)) {
                rotationV3_world = new Vector3(rotationV3_world.x, rotationV3_world.y, out_float);
                rotationV3_local = rotation_world_to_local(rotationV3_world);
            }
            else {
                rotationZInputField.text = "0";
            }
        });

        // Duration in seconds for the preview tween and the saved step; unparsable text shows "0"
        // but leaves time_Value as it was.
        timeInputField.onEndEdit.AddListener((_var) => {
            float out_float;
            if (float.TryParse(_var, out out_float)) {
                time_Value = out_float;
            }
            else {
                timeInputField.text = "0";
            }
        });

        easeDropdown.onValueChanged.AddListener((_var) => {
            // Stores the visible option text, not the index; Open later matches saved text back to
            // an option.
            vectorData.ease_Value = easeDropdown.captionText.text;
        });
        // Both branches first reset the animated copy to the start orientation, then add
        // rotationV3_world on its local axes over time_Value seconds. For example, (0,90,0) with
        // time 2 turns it 90 degrees about local Y in 2 seconds. With an active pivot, the helper
        // newRotationObj is rotated, carrying obj2 around the pivot; otherwise obj2 itself is
        // rotated.
        previewButton.onClick.AddListener(() => {
            if (rotationObj != null && rotationObj.activeSelf) {
                newRotationObj.transform.localRotation = rotationObj.transform.localRotation;
                Vector3 _v3 = new Vector3(rotationV3_local.x - rotationObj.transform.localRotation.eulerAngles.x, rotationV3_local.y - rotationObj.transform.localRotation.eulerAngles.y, rotationV3_local.z - rotationObj.transform.localRotation.eulerAngles.z);
                Debug.Log("Vector3 =" + _v3);
                // The ease is chosen by taking the name of the PositionNode.type member whose
                // value equals the dropdown index and parsing that name as a DOTween Ease. The two
                // enums must share member names for the parse to succeed.
                newRotationObj.transform.DOLocalRotate(rotationV3_world, time_Value, RotateMode.LocalAxisAdd).SetEase((Ease)Enum.Parse(typeof(Ease), Enum.GetName(typeof(PositionNode.type), easeDropdown.value)));
            }
            else {
                obj2.transform.localEulerAngles = obj1.transform.localEulerAngles;
                obj2.transform.DOLocalRotate(rotationV3_world, time_Value, RotateMode.LocalAxisAdd).SetEase((Ease)Enum.Parse(typeof(Ease), Enum.GetName(typeof(PositionNode.type), easeDropdown.value)));
            }
        });
        // Index 0 stores rotation type "1" (rotate in place) and index 1 stores type "2" (rotate
        // around a pivot). Any exception inside is caught and discarded, so the steps after a
        // throwing line are skipped silently.
        rotationTypeDropdown.onValueChanged.AddListener((_var) => {
            try {
                if (!close_rotationObjDropdown) {
                    if (_var == 0) {
                        rotationObjDropdown.gameObject.SetActive(false);
                        rotationObj.SetActive(false);
                        obj1.SetActive(false);
                        // Returns obj2 to obj1's start pose and detaches it from the pivot helper
                        // so it rotates about itself.
                        obj2.transform.position = obj1.transform.position;
                        obj2.transform.rotation = obj1.transform.rotation;
                        vectorData.rotation_Type = "1";
                        obj2.transform.SetParent(nodeObj.transform);

                    }
                    else if (_var == 1) {
                        rotationObjDropdown.gameObject.SetActive(true);
                        this.vectorData.rotation_Type = "2";
                        // Builds a pivot from the first list entry when none exists yet, so the
                        // SetActive calls below have an object to act on.
                        if (rotationObj == null) {
                            rotationObjDropdown.value = 0;
                            OnValueChanged(0);
                        }
                        rotationObj.SetActive(true);
                        obj1.SetActive(true);
                        obj2.transform.position = obj1.transform.position;
                        obj2.transform.rotation = obj1.transform.rotation;
                        // Plays obj2's tweens backwards before moving it under the helper. The
                        // world pose is kept, because SetParent keeps world position by default.
                        obj2.transform.DOPlayBackwards();
                        obj2.transform.SetParent(newRotationObj.transform);
                        if (string.IsNullOrEmpty(vectorData.rotation_uuid)) {
                            rotationObjDropdown.value = 0;
                            OnValueChanged(0);
                        }
                    }
                }
            } catch { }
        });
        rotationObjDropdown.onValueChanged.AddListener((_var) => {
            OnValueChanged(_var);
        });
        closeButton.onClick.AddListener(Close);
    }
    /// <summary>
    /// Replaces the pivot clone and obj2 with fresh copies. The old ones are destroyed at the end
    /// of the frame, after the new ones already exist. Every clone and child is put on layer 16 and
    /// tagged "nodeCamera", and has fbxObj disabled. newRotationObj is created only when missing;
    /// Close clears it so a new one is made for the next session.
    /// </summary>
    public void OnValueChanged(int var) {
        Destroy(rotationObj);
        Destroy(obj2);
        // Throws if var is outside objList, such as when the list is empty.
        rotationObj =  UnityEngine.Object.Instantiate(objList[var]);
        rotationObj.layer = 16;
        if(rotationObj.GetComponent<fbxObj>() != null) {
            rotationObj.GetComponent<fbxObj>().enabled = false;
        }
        rotationObj.tag = "nodeCamera";
        rotationObj.transform.SetParent(nodeObj.transform);
        rotationObj.transform.localPosition = objList[var].transform.localPosition;
        rotationObj.transform.localEulerAngles = objList[var].transform.localEulerAngles;
        rotationObj.SetActive(true);
        if (newRotationObj == null) newRotationObj = new GameObject();
        foreach(Transform t in rotationObj.GetComponentsInChildren<Transform>()) {
            t.gameObject.layer = 16;
        }
        newRotationObj.transform.SetParent(nodeObj.transform);
        newRotationObj.transform.localPosition = rotationObj.transform.localPosition;
        newRotationObj.transform.localEulerAngles = rotationObj.transform.localEulerAngles;
        newRotationObj.SetActive(true);
        obj2 = UnityEngine.Object.Instantiate(go);
        obj2.layer = 16;
        if(obj2.GetComponent<fbxObj>() != null) {
            obj2.GetComponent<fbxObj>().enabled = false;
        }
        foreach (Transform t in obj2.GetComponentsInChildren<Transform>()) {
            t.gameObject.layer = 16;
        }
        obj2.tag = "nodeCamera";
        obj2.transform.SetParent(nodeObj.transform);
        obj2.transform.localPosition = go.transform.localPosition;
        obj2.transform.localEulerAngles = go.transform.localEulerAngles;
        obj2.transform.localScale = go.transform.localScale;
        // obj2 is first posed relative to nodeObj like go, then re-parented with its world pose
        // kept, so the helper's rotation pivots it around the chosen object.
        obj2.transform.SetParent(newRotationObj.transform);
        obj2.SetActive(true);
        // Only direct children of the pivot are checked; a child named "uuid:" plus an id gives
        // the saved rotation_uuid, and the last match wins.
        foreach (Transform t in rotationObj.transform) {
            if (t.name.Contains("uuid:")) {
                vectorData.rotation_uuid = t.name.Replace("uuid:", string.Empty);
            }
        }
    }
    /// <summary>
    /// Rebuilds the pivot choices from TopFrameUI's typeDic. Index 0 and 1 of each list are
    /// skipped, as are the fixed name "识别图" and names containing the listed button or image
    /// markers. Open repeats the same steps inline.
    /// </summary>
    public void Init() {
        rotationObjDropdown.ClearOptions();
        if (objList != null) objList.Clear();
        if (strList != null) strList.Clear();
        foreach (var _object in TopFrameUI.Instance.typeDic) {

            for (int i = 2; i < _object.Value.Count; i++)
            {
                GameObject obj = _object.Value[i];
                if (obj.name == "识别图" || obj.name.Contains("LinkButton") || obj.name.Contains("VideoButton") || obj.name.Contains("ContentImage") || obj.name.Contains("TextButton") || obj.name.Contains("MusicButton")) continue;
                objList.Add(_object.Value[i]);
            }
        }
        foreach (GameObject go in objList) {
            if (go.name == "识别图" || go.name.Contains("LinkButton") || go.name.Contains("VideoButton") || go.name.Contains("ContentImage") || go.name.Contains("TextButton") || go.name.Contains("MusicButton")) continue;
            strList.Add(go.name);
        }
        rotationObjDropdown.AddOptions(strList);
    }
    private void Update() {
        // Reassigned every frame so the RawImage keeps showing the preview camera's render
        // texture.
        raw.texture = render;
    }

    /// <summary>
    /// Hands the mouse back to the scene, saves the world rotation and duration into the node's
    /// data, and destroys the preview root. The clones and the helper under it go with it.
    /// </summary>
    public void Close() {
        mouse.isThis = true;
        vectorData.vector_x_Value = rotationV3_world.x;
        vectorData.vector_y_Value = rotationV3_world.y;
        vectorData.vector_z_Value = rotationV3_world.z;
        vectorData.time_Value = time_Value;
        newRotationObj = null;
        // The VectorData instance is stored by reference on the node, so edits made before Close
        // are already visible there.
        dataObj.GetComponent<Node>().data.vectorData = vectorData;
        Destroy(nodeObj);
        this.gameObject.SetActive(false);
        MainManager.Instance.GetComponent<MouseManager>().enabled = true;
    }
    

    /// <summary>
    /// Must be called with the object to animate and the object holding the Node component; it
    /// re-runs Awake so the control references are resolved even if the panel was never active.
    /// </summary>
    public void Open(GameObject _go, GameObject _dataObj) {
        Awake();
        rotationObjDropdown.ClearOptions();
        if (objList != null) objList.Clear();

        if (strList != null) strList.Clear();
        foreach (var _object in TopFrameUI.Instance.typeDic) {
            for (int i = 2; i < _object.Value.Count; i++) {
                GameObject obj = _object.Value[i];
                if (obj.name == "识别图" || obj.name.Contains("LinkButton") || obj.name.Contains("VideoButton") || obj.name.Contains("ContentImage") || obj.name.Contains("TextButton") || obj.name.Contains("MusicButton")) continue;
                objList.Add(_object.Value[i]);
            }
        }
        foreach (GameObject go in objList)
        {
            if (go.name == "识别图" || go.name.Contains("LinkButton") || go.name.Contains("VideoButton") || go.name.Contains("ContentImage") || go.name.Contains("TextButton") || go.name.Contains("MusicButton")) continue;
            strList.Add(go.name);
        }
        rotationObjDropdown.AddOptions(strList);
        go = _go;
        dataObj = _dataObj;
        mouse.isThis = false;
        // Reuses an existing preview root if one is found by name; a new one is tagged and layered
        // like the clones. It is always turned 180 degrees about Y.
        if (null == GameObject.Find("NodeParentObj")) {
            nodeObj = new GameObject();
            nodeObj.name = "NodeParentObj";
            nodeObj.transform.position = Vector3.zero;
            nodeObj.tag = "nodeCamera";
            nodeObj.layer = 16;
        }
        else {
            nodeObj = GameObject.Find("NodeParentObj").gameObject;
        }
        nodeObj.transform.localRotation = Quaternion.Euler(0, 180, 0);
        // obj1 stays still as the start pose and obj2 is the one animated. Both copy go's local
        // pose relative to nodeObj, not go's world pose.
        obj1 = UnityEngine.Object.Instantiate(go);
        obj2 = UnityEngine.Object.Instantiate(go);
        obj2.layer = 16;
        obj1.layer = 16;
        // Only checked on the source; when go has fbxObj, both clones are assumed to have it too.
        if (go.GetComponent<fbxObj>() != null) {
            fbxObj fbx = obj1.GetComponent<fbxObj>();
            fbx.enabled = obj2.GetComponent<fbxObj>().enabled = false;
        }
        foreach(Transform t in obj1.GetComponentsInChildren<Transform>()) {
            t.gameObject.layer = 16;
        }
        foreach (Transform t in obj2.GetComponentsInChildren<Transform>()) {
            t.gameObject.layer = 16;
        }

        obj1.tag = obj2.tag = "nodeCamera";
        obj1.transform.SetParent(nodeObj.transform);
        obj2.transform.SetParent(nodeObj.transform);
        obj2.transform.localPosition = obj1.transform.localPosition = go.transform.localPosition;
        obj2.transform.localEulerAngles = obj1.transform.localEulerAngles = go.transform.localEulerAngles;
        obj2.transform.localScale = obj1.transform.localScale = go.transform.localScale;
        obj1.SetActive(true);
        obj2.SetActive(true);
        // Shows go's world rotation with two decimals, for example 5.5 becomes "5.50".
        initialXInputField.text = go.transform.rotation.eulerAngles.x.ToString("#0.00");
        initialYInputField.text = go.transform.rotation.eulerAngles.y.ToString("#0.00");
        initialZInputField.text = go.transform.rotation.eulerAngles.z.ToString("#0.00");
        // With no saved data, a fresh VectorData is made and both dropdowns reset to their first
        // option.
        if (dataObj.GetComponent<Node>().data.vectorData == null) {
            rotationV3_local = Vector3.zero;
            rotationV3_world = Vector3.zero;
            time_Value = 0;
            vectorData = new VectorData();
            easeDropdown.value = 0;
            rotationTypeDropdown.value = 0;
        }
        else {
            vectorData = dataObj.GetComponent<Node>().data.vectorData;
            // The saved components are round-tripped through strings into floats.
            rotationV3_world = new Vector3(float.Parse(vectorData.vector_x_Value.ToString()), float.Parse(vectorData.vector_y_Value.ToString()), float.Parse(vectorData.vector_z_Value.ToString()));
            //转换为局部坐标
            rotationV3_local = rotation_world_to_local(rotationV3_world);
            time_Value = float.Parse(vectorData.time_Value.ToString());
            if (!string.IsNullOrEmpty(vectorData.ease_Value)) {
                // The loop does not break, so the last option whose text contains the saved ease
                // name is selected.
                for (int i = 0; i < easeDropdown.options.Count; i++) {
                    if (easeDropdown.options[i].text.Contains(vectorData.ease_Value)) {
                        easeDropdown.value = i;
                    }
                }
            }
            else {
                easeDropdown.value = 0;
            }
            // Saved type "1" or "2" maps to dropdown index 0 or 1 while the guard flag suppresses
            // the listener's side effects. A non-numeric type falls back to index 0 with the
            // listener active.
            if (int.TryParse(vectorData.rotation_Type, out int result)) {
                close_rotationObjDropdown = true;
                rotationTypeDropdown.value = result - 1;
                if(result == 2) {
                    rotationObjDropdown.gameObject.SetActive(true);
                }
                else {
                    rotationObjDropdown.gameObject.SetActive(false);
                    rotationXInputField.interactable = true;
                    rotationYInputField.interactable = true;
                    rotationZInputField.interactable = true;
                }
            }
            else {
                rotationTypeDropdown.value = 0;
            }
            // Finds the list entry that has a direct child whose name contains the saved uuid and
            // rebuilds the pivot from it. break only leaves the inner loop, so a later match in
            // the list overrides an earlier one.
            for (int i = 0; i < objList.Count; i++) {
                foreach (Transform t in objList[i].transform) {
                    if (vectorData.rotation_uuid != null && t.name.Contains(vectorData.rotation_uuid)) {
                        OnValueChanged(i);
                        rotationObjDropdown.value = i;
                        break;
                    }
                }
            }
        }
        rotationXInputField.text = rotationV3_world.x.ToString();
        rotationYInputField.text = rotationV3_world.y.ToString();
        rotationZInputField.text = rotationV3_world.z.ToString();
        timeInputField.text = time_Value.ToString();
        // Writes the shown values back so the data matches the panel even if Close follows without
        // edits.
        vectorData.vector_x_Value = rotationV3_world.x;
        vectorData.vector_y_Value = rotationV3_world.y;
        vectorData.vector_z_Value = rotationV3_world.z;
        vectorData.time_Value = time_Value;
        vectorData.ease_Value = easeDropdown.captionText.text;
        close_rotationObjDropdown = false;
        // Turns on the preview camera found by name under "ForwardCamera"; the main MouseManager
        // stays disabled until Close.
        GameObject.Find("ForwardCamera").transform.Find("Camera_node").gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        MainManager.Instance.GetComponent<MouseManager>().enabled = false;
    }
}
