/*
 * Lets the user drag a screen rectangle with the left mouse button to pick children of the scene
 * object named "ParentObj", then highlight, regroup, delete or align them. Each frame, Update
 * makes sure a "SelectedObjGroup" child exists, refreshes the camera, runs selection, deletion and
 * alignment when their flags are on, and collects candidates from ParentObj's children.
 * SelectedObject starts a drag on mouse down and on release passes both corners to CheckSelection,
 * which adds or removes each candidate by its projected screen position, while OnPostRender draws
 * the rectangle. Adding an item attaches ChangeShader components, moves the group to the
 * selection's mean position and points the transform controls at that group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class SelectObjects : MonoBehaviour
{
    public Material rectMat;//画框的材质
    /// <summary>
    /// The outline uses this colour unchanged; the fill keeps its RGB but fixes alpha at 0.1.
    /// </summary>
    public Color RectColor = Color.green;//画框的颜色
    /// <summary>
    /// Set by a left press that starts a drag and cleared on release; OnPostRender draws only while
    /// it is true.
    /// </summary>
    private bool isDrawRectangle;//是否绘制框
    /// <summary>
    /// Screen-pixel mouse position at drag start, one corner of the rectangle.
    /// </summary>
    private Vector3 start = Vector3.zero;//框的开始坐标
    private bool  isOpenSelect;//是否打开选中
    private bool isOpenDelete;//是否打开删除
    private bool isOpenAlign;//是否打开对齐
    /// <summary>
    /// Candidates filled by Update from ParentObj's children; entries can turn null after Destroy
    /// until DeleteSelectedObject prunes them.
    /// </summary>
    List<GameObject> characters;// 场景中的物体集合
    public List<GameObject> mSelectList { get { return selectedCharacters; } }//选中的物体集合
    List<GameObject> selectedCharacters;//所有被选中的物体集合
    /// <summary>
    /// These four extremes are recomputed on each alignment key press.
    /// </summary>
    float xMinPos ;//对齐一个轴
    float xMaxPos;
    float zMinPos;//对齐一个轴的(+轴)
    float zMaxPos;//对齐z轴
    Camera mainCamera;//主相机
    /// <summary>
    /// With lightCamera.IsTopCamera true, calls alternate: at 1 the front camera is picked and the
    /// value becomes 2, and the next call picks the top camera and sets 1. With it false the value
    /// stays 2 and the front camera stays in use.
    /// </summary>
    byte cameraType;//相机类型
    int selectedNum;//场景中物体个数
    GameObject parentObj;//父物体
    Transform[] sonObj;//所有子物体
    /// <summary>
    /// Found or created lazily in Update; every selection feeds this object, not the individual
    /// items, to the controls.
    /// </summary>
    GameObject SelectedObGroup;//所有选中物体父物体
    /// <summary>
    /// Handed to each ChangeShader added by RecursionAddShader as its rimShader.
    /// </summary>
    Shader m_Shader = null;//自发光材质球
    /// <summary>
    /// Guards ChangeParent and ResetParent so each runs once per switch.
    /// </summary>
    bool m_bChange = false;//是否改变过父子关系

    void Start()
    {
        isDrawRectangle = false;
        isOpenSelect = false;
        isOpenDelete = false;
        isOpenAlign = true;
        characters=new List<GameObject>();
        selectedCharacters = new List<GameObject>();
        parentObj = GameObject.Find("ParentObj");
        // HideAndDontSave keeps the material and its shader out of the hierarchy and out of saving
        // and unused-asset unloading.
        this.rectMat.hideFlags = HideFlags.HideAndDontSave;
        this.rectMat.shader.hideFlags = HideFlags.HideAndDontSave;
        //获取自发光材质球
        m_Shader = Shader.Find("Custom/Ill_RimLight");
         // Start runs after Awake, so this replaces what Awake set and puts cameraType back to 1,
         // making the first Update call pick the front camera.
         mainCamera = lightCamera.fc.GetComponent<Camera>();
        cameraType =1;
    }
    private void Awake()
    {
        cameraType = 1;
        // Awake runs before Start, so a camera is set before any other method needs one.
        InitCameraParmas();
    }
    /// <summary>
    /// 传入main相机
    /// </summary>
    private void InitCameraParmas()
    {
        //如果相机类型是顶视相机并且开启了顶视相机
        if (cameraType == 2 && lightCamera.IsTopCamera)
        {
            mainCamera = lightCamera.tc.GetComponent<Camera>();//切换为顶视相机
            cameraType = 1;
        }
        //如果相机类型是主相机
        else if (cameraType == 1)
        {
            mainCamera = lightCamera.fc.GetComponent<Camera>();//切换为主相机
            cameraType = 2;//类型改变
        }
    }
    /// <summary>
    /// Order matters: candidates are collected after selection, so a child added this frame can
    /// only be caught by a later release.
    /// </summary>
    void Update()
    {
        if (parentObj != null)
        {
            // Until one of the two marker children exists, nothing below runs: no camera refresh,
            // selection or collection.
            if (parentObj.transform.Find("识别图") == null && parentObj.transform.Find("初始点") == null)
            {
                return;
            }
            else if (SelectedObGroup == null)
            {
                // An existing child named SelectedObjGroup is reused, so this code never adds a
                // second group.
                Transform trans = parentObj.transform.Find("SelectedObjGroup");
                if (trans == null)
                {
                    SelectedObGroup = new GameObject("SelectedObjGroup");
                    SelectedObGroup.tag = "Obj";
                    SelectedObGroup.transform.SetParent(parentObj.transform);
                }
                else SelectedObGroup = trans.gameObject;
            }
        }
        InitCameraParmas();
        //如果打开了选中
        if (isOpenSelect)
        {
            SelectedObject();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
        }
        //如果打开了删除并且所有被选中的集合不为空
        if (isOpenDelete && selectedCharacters.Count != 0)
        {
            DeleteSelectedObject();
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
        }
        //如果打开了对齐并且所有被选中的集合不为空
        if (isOpenAlign && selectedCharacters.Count != 0)
        {
            AlignSelectedObject();
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
        }
        //遍历场景中的物体并添加到组中
        foreach (Transform child in parentObj.transform)
        {
            if (child.gameObject != null)
            {
                if (!child.gameObject.name.Equals("SelectedObjGroup") && !child.gameObject.name.Equals("识别图") && !child.gameObject.name.Equals("初始点"))
                {
                    if (!characters.Contains(child.gameObject))
                    {
                        characters.Add(child.gameObject);
                        print("场景中的物体:" + characters.Count);
                    }
                }
                else continue;
            }
        }
    }
    /// <summary>
    /// 递归添加Shader
    /// </summary>
    /// <param name="obj"></param>
    private void RecursionAddShader(GameObject obj)
    {
        // An object that already has ChangeShader stops the walk, so its descendants are not
        // visited again.
        if (obj == null || obj.GetComponent<ChangeShader>() != null)
        {
            return;
        }
        // GetComponentInChildren also checks the object itself; a subtree with no active Renderer
        // gets no components.
        if (obj.GetComponentInChildren<Renderer>() == null)
        {
            return;
        }
        ChangeShader changeShader = obj.AddComponent<ChangeShader>();
        if (changeShader != null)
        {
            changeShader.rimShader = m_Shader;
        }
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            RecursionAddShader(obj.transform.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 递归删除组件
    /// </summary>
    /// <param name="obj"></param>
    private void RecursionDeleteShader(GameObject obj)
    {
        // The walk stops at the first object without ChangeShader, so children below it keep
        // theirs.
        if (obj == null || obj.GetComponent<ChangeShader>() == null)
        {
            return;
        }
        ChangeShader changeShader = obj.GetComponent<ChangeShader>();
        if (changeShader != null)
        {
            // DestroyImmediate removes the component at once, so a GetComponent check later in the
            // same frame already finds it gone.
            DestroyImmediate(changeShader);
        }
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            RecursionDeleteShader(obj.transform.GetChild(i).gameObject);
        }
    }

    //选中所有物体函数
    private void SelectedObject()
    {

        // Presses and releases over UI are ignored here, including a release that would end a
        // drag.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        //如果是PLAY模式
        if(Hitinfo.is_Play == PlayType.play)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray =  mainCamera.ScreenPointToRay(Input.mousePosition);
            // Bit mask for layer "rps": a press whose ray hits that layer within 1000 units starts
            // no rectangle.
            LayerMask layer = 1 << LayerMask.NameToLayer("rps");
            if (Physics.Raycast(ray, out hit, 1000, layer.value))
            {
                return;
            }
            isDrawRectangle = true;
            start = Input.mousePosition;//获取鼠标事件
        }

        // A release ends a drag only if a press started one.
        if (Input.GetMouseButtonUp(0) && isDrawRectangle)
        {
            isDrawRectangle = false;
            CheckSelection(start, Input.mousePosition);
        }

        // While anything is selected, the group is passed to Hitinfo every frame; the bool cast
        // uses Unity's alive check on the instance.
        if (selectedCharacters.Count > 0 && (bool)Hitinfo.Instance)
        {
            Hitinfo.Instance.GetTransform(SelectedObGroup, false);
        }
    }
    /// <summary>
    /// Unity calls OnPostRender only on a component attached to a camera, after that camera has
    /// rendered.
    /// </summary>
    void OnPostRender()
    {
        if (isDrawRectangle)
        {
            Vector3 end = Input.mousePosition;

            GL.PushMatrix();
            if (!this.rectMat)
                return;

            this.rectMat.SetPass(0);
            // The pixel matrix uses screen pixels with a bottom-left origin, the same space as
            // Input.mousePosition, so mouse coordinates are used directly.
            GL.LoadPixelMatrix();

            GL.Begin(GL.QUADS);
            GL.Color(new Color(RectColor.r, RectColor.g, RectColor.b, 0.1f));
            GL.Vertex3(start.x, start.y, 0);
            GL.Vertex3(end.x, start.y, 0);
            GL.Vertex3(end.x, end.y, 0);
            GL.Vertex3(start.x, end.y, 0);
            GL.End();

            // Each vertex pair is one segment, so these eight vertices trace the four edges.
            GL.Begin(GL.LINES);
            GL.Color(RectColor);
            GL.Vertex3(start.x, start.y, 0);
            GL.Vertex3(end.x, start.y, 0);

            GL.Vertex3(end.x, start.y, 0);
            GL.Vertex3(end.x, end.y, 0);

            GL.Vertex3(end.x, end.y, 0);
            GL.Vertex3(start.x, end.y, 0);

            GL.Vertex3(start.x, end.y, 0);
            GL.Vertex3(start.x, start.y, 0);
            GL.End();

            GL.PopMatrix();
        }

    }


    /// <summary>
    /// Corners are ordered so a drag in any direction works: start (300,100) and end (100,250) give
    /// min (100,100) and max (300,250).
    /// </summary>
    private void CheckSelection(Vector3 start, Vector3 end)
    {
        Vector3 minPos = Vector3.zero;
        Vector3 maxPos = Vector3.zero;
        if (start.x > end.x)
        {
            minPos.x = end.x;
            maxPos.x = start.x;
        }
        else
        {
            minPos.x = start.x;
            maxPos.x = end.x;
        }
        if (start.y > end.y)
        {
            minPos.y = end.y;
            maxPos.y = start.y;
        }
        else
        {
            minPos.y = start.y;
            maxPos.y = end.y;
        }

        // Every candidate is re-tested, so a new drag replaces the selection rather than extending
        // it. Only the pivot position counts, and screen z must lie between the clip planes, which
        // rejects objects behind the camera.
        foreach (GameObject obj in characters)
        {
            if (obj != null)
            {
                Vector3 screenPos = mainCamera.WorldToScreenPoint(obj.transform.position);
                if (screenPos.x < minPos.x || screenPos.x > maxPos.x || screenPos.y < minPos.y || screenPos.y > maxPos.y || screenPos.z < mainCamera.nearClipPlane || screenPos.z > mainCamera.farClipPlane)
                {
                    removeItem(obj);
                }
                else
                {
                    addItem(obj);
                }
            }
        }
    }
    
    /// <summary>
    /// 改变父子关系
    /// </summary>
    public void ChangeParent()
    {
        if (m_bChange)
        {
            return;
        }
        for (int i = 0; i < selectedCharacters.Count; i++)
        {
            // SetParent keeps world positions by default, so objects do not jump when regrouped.
            selectedCharacters[i].transform.SetParent(SelectedObGroup.transform);
        }
        m_bChange = true;
    }
    /// <summary>
    /// 改回父子关系
    /// </summary>
    public void ResetParent()
    {
        if (!m_bChange)
        {
            return;
        }
        for (int i = 0; i < selectedCharacters.Count; i++)
        {
            selectedCharacters[i].transform.SetParent(parentObj.transform);//parent设为场景中的父物体
        }
        m_bChange = false;
    }
    private void addItem(GameObject obj)
    {
        // Duplicates are ignored. RecursionAddShader runs before Selecting so that Selecting finds
        // components to call.
        if (!selectedCharacters.Contains(obj))
        {
            selectedCharacters.Add(obj);

            RecursionAddShader(obj);
            Selecting(obj);
            print("所框选的数量：" + selectedCharacters.Count);
            // Mean position: items at (0,0,0) and (2,0,4) put the group at (1,0,2). Moving the
            // group also moves anything ChangeParent has already parented to it.
            Vector3 pos = Vector3.zero;
            for (int i = 0; i < selectedCharacters.Count; i++)
            {
                pos += selectedCharacters[i].transform.position;
            }
            pos = pos / selectedCharacters.Count;
            SelectedObGroup.transform.position = pos;
            if (Test_Pon.Instance)
            {
                Test_Pon.Instance.GetObj(SelectedObGroup);
            }
            // The object named "transform" gets zero scale, and its scale, position and rotation
            // controls all target the group.
            GameObject transform_obj = GameObject.Find("transform");
            transform_obj.transform.localScale = Vector3.zero;
            transform_obj.GetComponent<scaleControl>().target_obj = SelectedObGroup;
            transform_obj.GetComponent<PosControl>().target_obj = SelectedObGroup;
            transform_obj.GetComponent<rotationControl>().target_obj = SelectedObGroup;
            if (TransformUI.Instance)
            {
                TransformUI.Instance.SetOBJ(SelectedObGroup, SelectedObGroup.name, true);
            }
        }
    }
    private void removeItem(GameObject obj)
    {
        if (selectedCharacters.Contains(obj))
        {
            selectedCharacters.Remove(obj);
            // Disselecting runs before RecursionDeleteShader, while the components still exist to
            // receive DisSelect.
            Disselecting(obj);
            RecursionDeleteShader(obj);
            print("所框选的数量：" + selectedCharacters.Count);
            //当被选中的物体集合为0时清空选中的物体
            if (selectedCharacters.Count == 0)
            {
                if (Test_Pon.Instance)
                {
                    Test_Pon.Instance.GetObj(null);
                }
                GameObject transform_obj = GameObject.Find("transform");
                transform_obj.transform.localScale = Vector3.zero;
                transform_obj.GetComponent<scaleControl>().target_obj = null;
                transform_obj.GetComponent<PosControl>().target_obj = null;
                transform_obj.GetComponent<rotationControl>().target_obj = null;
            }
        }
    }
    /// <summary>
    /// 取消选中
    /// </summary>
    /// <param name="obj"></param>
    private void Disselecting(GameObject obj)
    {
        // Recursion continues only while the subtree still holds a ChangeShader.
        if (obj.GetComponentInChildren<ChangeShader>() != null)
        {
            obj.GetComponent<ChangeShader>().DisSelect();
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                Disselecting(obj.transform.GetChild(i).gameObject);
            }
        }
    }
    /// <summary>
    /// 选中
    /// </summary>
    /// <param name="obj"></param>
    private void Selecting(GameObject obj)
    {
        if (obj.GetComponentInChildren<ChangeShader>() != null)
        {
            obj.GetComponent<ChangeShader>().Select();
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                Selecting(obj.transform.GetChild(i).gameObject);
            }
        }
    }

    //删除选中的物体
    public void DeleteSelectedObject()
    {

        // Update calls this every frame while deletion is on and the selection is non-empty.
        // Destroy defers destruction to the end of the frame, and the list entry is dropped by
        // reference.
        for (int i = 0; i < selectedCharacters.Count; i++)
        {
            if (selectedCharacters[i] != null)
            {
                Destroy(selectedCharacters[i]);
                characters.Remove(selectedCharacters[i]);
            }
        }
        // Reverse order keeps RemoveAt from shifting unvisited entries. Entries compare null once
        // Unity has destroyed their objects in earlier frames.
        for (int i = (characters.Count-1); i >= 0; i--)
        {
            if (characters[i] == null)
            {
                characters.RemoveAt(i);
            }
        }
        selectedCharacters.Clear();
        Debug.Log("场景中剩余物体：" + characters.Count);
        Test_Pon.Instance.GetObj(null);
        GameObject transform_obj = GameObject.Find("transform");
        transform_obj.transform.localScale = Vector3.zero;
        transform_obj.GetComponent<scaleControl>().target_obj = null;
        transform_obj.GetComponent<PosControl>().target_obj = null;
        transform_obj.GetComponent<rotationControl>().target_obj = null;
    }

    /// <summary>
    /// 对齐选中的物体
    /// </summary>
    private void AlignSelectedObject()
    {
        // Runs only while LeftControl is held; Update calls it only with a non-empty selection, so
        // index 0 exists.
        if (Input.GetKey(KeyCode.LeftControl))
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                // Left arrow moves every x to the smallest: x values 3, -1, 5 all become -1. Y is
                // never changed.
                List<float> getRightXMinPos = new List<float>();
                xMinPos = selectedCharacters[0].transform.position.x;
                for (int i = 0; i < selectedCharacters.Count; i++)
                {
                    getRightXMinPos.Add(selectedCharacters[i].transform.position.x);
                    if (xMinPos > getRightXMinPos[i])
                    {
                        xMinPos = getRightXMinPos[i];
                    }
                }
                for (int i = 0; i < selectedCharacters.Count; i++)
                {
                    Vector3 pos = selectedCharacters[i].transform.position; ;
                    pos.x = xMinPos;
                    selectedCharacters[i].transform.position = pos;
                }
            }
            // Right arrow moves every x to the largest; if several arrows go down in one frame,
            // they apply in the order left, right, down, up.
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                List<float> getLeftxMaxPos = new List<float>();
                xMaxPos = selectedCharacters[0].transform.position.x;
                for (int i = 0; i < selectedCharacters.Count; i++)
                {
                    getLeftxMaxPos.Add(selectedCharacters[i].transform.position.x);
                    if (xMaxPos < getLeftxMaxPos[i])
                    {
                        xMaxPos = getLeftxMaxPos[i];
                    }
                }

                for (int i = 0; i < selectedCharacters.Count; i++)
                {
                    Vector3 pos = selectedCharacters[i].transform.position;
                    pos.x = xMaxPos;
                    selectedCharacters[i].transform.position = pos;
                }
            }
            // Down arrow moves every z to the smallest z in the selection.
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                List<float> getUpZMinPos = new List<float>();
                zMinPos = selectedCharacters[0].transform.position.z;
                for (int i = 0; i < selectedCharacters.Count; i++)
                {
                    getUpZMinPos.Add(selectedCharacters[i].transform.position.z);
                    if (zMinPos > getUpZMinPos[i])
                    {
                        zMinPos = getUpZMinPos[i];
                    }
                }

                for (int i = 0; i < selectedCharacters.Count; i++)
                {
                    Vector3 pos = selectedCharacters[i].transform.position;
                    pos.z = zMinPos;
                    selectedCharacters[i].transform.position = pos;
                }

            }
            // Up arrow moves every z to the largest z in the selection.
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                List<float> getDownZMaxPos = new List<float>();
                zMaxPos = selectedCharacters[0].transform.position.z;
                for (int i = 0; i < selectedCharacters.Count; i++)
                {
                    getDownZMaxPos.Add(selectedCharacters[i].transform.position.z);
                    if (zMaxPos < getDownZMaxPos[i])
                    {
                        zMaxPos = getDownZMaxPos[i];
                    }
                }
                for (int i = 0; i < selectedCharacters.Count; i++)
                {
                    Vector3 pos = selectedCharacters[i].transform.position;
                    pos.z = zMaxPos;
                    selectedCharacters[i].transform.position = pos;
                }

            }
        }


    }
}
