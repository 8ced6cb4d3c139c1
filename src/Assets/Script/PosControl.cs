/*
 * Runs a move gizmo for target_obj. Each frame it sizes the handle set to the active camera from
 * lightCamera and, on mouse-down, picks a handle with a raycast against the "rps" layer. While the
 * button is held it moves the object along one axis, across one plane or freely under the cursor.
 * A second raycast against the "go_xyz" layer gives the point that plane drags follow. Mouse-up
 * resets colours, flags and helper planes and hands the start position to opBack once per drag,
 * and while the button is up GetQuadrant turns the plane handles toward the camera.
 */
using UnityEngine;

public class PosControl : MonoBehaviour
{
    public Camera mainCamera;           //获取投射光线的主摄像机
    public GameObject pos;              //全部坐标
    public float l;                     //缩放参数
    public GameObject target_obj;       //你选中的物体

    /// <summary>
    /// Handles found under "position/" in Start; the three *plan objects come from
    /// AssetBundleManager instead and are shown only while a plane handle is dragged.
    /// </summary>
    GameObject pos_x, pos_center, pos_y, pos_z, yz, xz, xy, yzplan, xzplan, xyplan; //位置坐标轴的分量
    private RaycastHit hit, hitxyz;                             //存储射线碰撞信息
    private Ray ray, ray2;                                      //发射射线
    /// <summary>
    /// Each mask has a single bit set, so a raycast with it hits only that one layer.
    /// </summary>
    LayerMask layer_transform, go_xyz;                                //获取图层
    /// <summary>
    /// Only one flag is set per click, because each test matches a different collider name; all are
    /// cleared together on mouse-up.
    /// </summary>
    private bool is_pos_x, is_pos_y, is_pos_z, is_yz, is_xz, is_xy, is_pos_center;                //判断选中坐标轴
    /// <summary>
    /// World point under the cursor on the previous drag frame, at the object's screen depth; axis
    /// drags compare against it to get the direction of mouse motion.
    /// </summary>
    private Vector3 oldMousePos = Vector3.zero;                 //鼠标上一帧位置
    /// <summary>
    /// Update overwrites this every frame: 0.02 under the top camera, 0.07 under the front camera.
    /// </summary>
    private float speed = 0.07f;                                //鼠标移动速度
    /// <summary>
    /// Unit vector from the gizmo origin to the picked handle, fixed at mouse-down; axis drags move
    /// only along it.
    /// </summary>
    private Vector3 dir;                                        //射线碰撞器的方向
    private Vector3 dir1;                                       //鼠标移动方向
    /// <summary>
    /// A zero vector means no offset has been captured yet for this plane drag.
    /// </summary>
    private Vector3 delta = new Vector3(0, 0, 0);               //鼠标按下时，鼠标与物体原点间的位差
    private float distance;                                     //摄像机和物体原点的距离
    private float dot;                                          //射线碰撞器方向和鼠标方向的点乘
    private float mouseY, mouseX;                               //鼠标分量
    private Vector3 mouseXY;                                    //鼠标位置向量
    private transfromControl tc;                                //transfromControl脚本
    /// <summary>
    /// Set on the first frame a drag actually moves the object, so first_pos holds the position
    /// from before the drag and mouse-up reports it once.
    /// </summary>
    private bool first_bool = false;
    Vector3 first_pos;

    /// <summary>
    /// Object offset from the front camera on the ground plane, filled by GetQuadrant.
    /// </summary>
    float X, Z;
    void Start()
    {
        // NameToLayer returns the layer index, and shifting 1 by it builds the mask for
        // Physics.Raycast.
        layer_transform = 1 << LayerMask.NameToLayer("rps");
        go_xyz = 1 << LayerMask.NameToLayer("go_xyz");
        pos_x = transform.Find("position/pos_x").gameObject;
        pos_y = transform.Find("position/pos_y").gameObject;
        pos_z = transform.Find("position/pos_z").gameObject;
        yz = transform.Find("position/yz").gameObject;
        xz = transform.Find("position/xz").gameObject;
        xy = transform.Find("position/xy").gameObject;
        yzplan = AssetBundleManager.Instance.GetName("yzplan"); //yz平面
        xzplan = AssetBundleManager.Instance.GetName("xzplan"); //xz平面
        xyplan = AssetBundleManager.Instance.GetName("xyplan"); //xy平面
        pos_center = transform.Find("position/pos_center").gameObject;
        tc = mainCamera.GetComponent<transfromControl>();
    }

    void Update()
    {
        // When GetTable reports version "-1" the gizmo does nothing at all, not even resizing.
        if (GetTable.GetGame("version") == "-1")
        {
            return;
        }
        //摄像机资源透视相机，正交相机设置
        if (lightCamera.IsTopCamera == true)
        {
            // Smaller drag factor for the orthographic top view, where distance stays large while
            // the view stays the same.
            speed = 0.02f;
            if (lightCamera.tc == null)
            {
                return;
            }
            distance = Vector3.Distance(lightCamera.tc.transform.position, pos_center.transform.position);
            // Orthographic view: the gizmo scales with the camera's orthographicSize, e.g. size 5
            // gives a scale of 50, so its on-screen size does not depend on distance.
            pos.transform.localScale = new Vector3(1, 1, 1) * 10 * lightCamera.tc.GetComponent<Camera>().orthographicSize;
            mainCamera = lightCamera.tc.GetComponent<Camera>();
        }
        else
        {
            if (lightCamera.fc == null)
            {
                return;
            }
            speed = 0.07f;
            distance = Vector3.Distance(lightCamera.fc.transform.position, pos_center.transform.position);
            // Perspective view: the scale grows with distance, e.g. 20 units away gives 100, which
            // keeps the gizmo about the same size on screen.
            pos.transform.localScale = new Vector3(1, 1, 1) * distance * 5;
            mainCamera = lightCamera.fc.GetComponent<Camera>();
        }
        //如果已点击到UI，则返回
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() == true && !(Input.GetMouseButtonUp(0) && (is_pos_x || is_pos_y || is_pos_z || is_pos_center || is_xy || is_yz || is_xz)))
        {
            return;
        }
        //如果未选中物体，则返回
        if (target_obj == null)
        {
            return;
        }
        //位置不能转
        pos.transform.rotation = Quaternion.Euler(Vector3.zero);
        //射线判断
        ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        // Handle picking uses only the "rps" layer, so other objects under the cursor do not block
        // the gizmo.
        if (Physics.Raycast(ray, out hit, float.MaxValue, layer_transform))
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (hit.collider.tag != "Terrain")
                {
                    // These flags are raised for the whole drag and lowered again in the mouse-up
                    // block, so other scripts treat the mouse as busy until release.
                    forwardCamera.fc_test = true;
                    if (hit.collider.name == "pos_x")
                    {
                        transfromControl.is_Cameracontrol = false;
                        pos_x.GetComponent<Renderer>().material.color = Color.yellow;
                        is_pos_x = true;
                        // Direction is measured in world space from the gizmo root, so it follows
                        // the gizmo's current scale and the zero rotation set above.
                        dir = (pos_x.transform.position - pos.transform.position).normalized;
                    }
                    if (hit.collider.name == "pos_y")
                    {
                        transfromControl.is_Cameracontrol = false;
                        pos_y.GetComponent<Renderer>().material.color = Color.yellow;
                        is_pos_y = true;
                        dir = (pos_y.transform.position - pos.transform.position).normalized;
                    }
                    if (hit.collider.name == "pos_z")
                    {
                        transfromControl.is_Cameracontrol = false;
                        pos_z.GetComponent<Renderer>().material.color = Color.yellow;
                        is_pos_z = true;
                        dir = (pos_z.transform.position - pos.transform.position).normalized;
                    }
                    if (hit.collider.name == "yz")
                    {
                        transfromControl.is_Cameracontrol = false;
                        yz.GetComponent<Renderer>().material.color = new Color(0, 0, 1, 0.65f);
                        is_yz = true;
                        // The helper plane is shown at the handle and hidden again on mouse-up.
                        yzplan.SetActive(true);
                        yzplan.transform.position = yz.transform.position;
                        dir = (yz.transform.position - pos.transform.position).normalized;
                    }

                    if (hit.collider.name == "xz")
                    {
                        transfromControl.is_Cameracontrol = false;
                        xz.GetComponent<Renderer>().material.color = new Color(1, 0, 0, 0.65f);
                        is_xz = true;
                        xzplan.SetActive(true);
                        xzplan.transform.position = xz.transform.position;
                        dir = (xz.transform.position - pos.transform.position).normalized;
                    }
                    if (hit.collider.name == "xy")
                    {
                        transfromControl.is_Cameracontrol = false;
                        xy.GetComponent<Renderer>().material.color = new Color(0, 1, 0, 0.65f);
                        is_xy = true;
                        xyplan.SetActive(true);
                        xyplan.transform.position = xy.transform.position;
                        dir = (xy.transform.position - pos.transform.position).normalized;
                    }
                    if (hit.collider.name == "pos_center")
                    {
                        transfromControl.is_Cameracontrol = false;
                        pos_center.GetComponent<Renderer>().material.color = Color.yellow;
                        // The centre handle sets no dir and does not call ChangeParent below; its
                        // drag just follows the cursor.
                        is_pos_center = true;
                    }
                    // Set false on a real handle click and restored to true on mouse-up.
                    MainLightUI.isInput_result = false;
                    // ChangeParent runs for axis and plane handles only; the matching ResetParent
                    // call is in the mouse-up block.
                    if (is_pos_x || is_pos_y || is_pos_z || is_xy || is_xz || is_yz)
                    {
                        if (Test_Pon.Instance != null && Test_Pon.Instance.mSelectObjects != null)
                        { Test_Pon.Instance.mSelectObjects.ChangeParent(); }
                    }
                }
            }
        }

        #region 射线碰撞检测是否碰撞到坐标底板
        ray2 = mainCamera.ScreenPointToRay(Input.mousePosition);
        // The body is empty because the only thing needed is hitxyz, the plane point that plane
        // drags read later in this frame.
        if (Physics.Raycast(ray2, out hitxyz, float.MaxValue, go_xyz))
        {
        }
        #endregion
        #region 归位
        // Release restores the idle colours, with plane handles back to 40% alpha from the 65%
        // used while selected.
        if (Input.GetMouseButtonUp(0))
        {
            pos_x.GetComponent<Renderer>().material.color = Color.red;
            pos_y.GetComponent<Renderer>().material.color = Color.green;
            pos_z.GetComponent<Renderer>().material.color = Color.blue;
            yz.GetComponent<Renderer>().material.color = new Color(0, 0, 1, 0.4f);
            xz.GetComponent<Renderer>().material.color = new Color(1, 0, 0, 0.4f);
            xy.GetComponent<Renderer>().material.color = new Color(0, 1, 0, 0.4f);
            pos_center.GetComponent<Renderer>().material.color = Color.gray;
            is_pos_x = false;
            is_pos_y = false;
            is_pos_z = false;
            is_pos_center = false;
            is_xy = false;
            is_yz = false;
            is_xz = false;

            xzplan.SetActive(false);
            xyplan.SetActive(false);
            yzplan.SetActive(false);
            // Clearing the offset makes the next plane drag capture a fresh one.
            delta = new Vector3(0, 0, 0);
            MainLightUI.isInput_result = true;
            forwardCamera.fc_test = false;
            // An undo record is pushed only if the object really moved during this drag, with the
            // position from before the drag as a string.
            if (first_bool == true)
            {
                first_bool = false;
                opBack.instance.push(target_obj, "postion", first_pos.ToString());
            }
            if (Test_Pon.Instance != null && Test_Pon.Instance.mSelectObjects != null)
            { Test_Pon.Instance.mSelectObjects.ResetParent(); }
        }
        #endregion
        #region 鼠标拖住平移
        if (Input.GetMouseButton(0))
        {
            if (target_obj != null)
            {
                if (target_obj.tag != "Terrain")
                {
                    // The camera is picked again here because the drag math below must use the
                    // same camera the user is looking through.
                    if (lightCamera.IsTopCamera == true)
                    {
                        mainCamera = lightCamera.tc.GetComponent<Camera>();
                    }
                    else
                    {
                        mainCamera = lightCamera.fc.GetComponent<Camera>();
                    }
                    // A camera whose viewport rect is all zero shows nothing, so no drag is
                    // applied.
                    if (mainCamera.GetComponent<Camera>().rect == new Rect(0, 0, 0, 0))
                    {
                        return;
                    }
                    Vector3 tmpPos = mainCamera.WorldToScreenPoint(target_obj.transform.position);
                    // Unprojecting the cursor at the object's own screen depth gives a world point
                    // in the plane facing the camera through the object.
                    Vector3 ppos = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, tmpPos.z));
                    if (is_pos_x || is_pos_y || is_pos_z)
                    {
                        // Direction of cursor motion since the last frame; the dot with dir is in
                        // -1..1 and sets how far, and which way, the object slides along the axis.
                        dir1 = (ppos - oldMousePos).normalized;
                        dot = Vector3.Dot(dir, dir1);
                        mouseY = Input.GetAxis("Mouse Y");
                        mouseX = Input.GetAxis("Mouse X");
                        mouseXY = new Vector3(mouseX, mouseY, 0);
                        // Step length: mouse axes (3, 4) give magnitude 5, and with distance 20
                        // and speed 0.07 that is 7 units, scaled by dot along dir.
                        float w = Vector3.Magnitude(mouseXY) * distance * speed;
                        Vector3 pos = target_obj.transform.position + dir * dot * w;
                        // The object may not go below y = 0; it is set on the ground and the frame
                        // ends before the gizmo and UI are updated.
                        if (pos.y < 0)
                        {
                            target_obj.transform.position = new Vector3(pos.x, 0, pos.z);
                            return;
                        }
                        if (first_bool == false)
                        {
                            first_bool = true;
                            first_pos = target_obj.transform.position;
                        }
                        target_obj.transform.position = pos;
                        // Sent only after a valid axis move, not on the clamped return above.
                        go_connect.SendMsg(target_obj, "Yfreemove");
                    }
                    else if (is_xy || is_yz || is_xz)
                    {
                        // On the first drag frame the offset between the plane hit and the object
                        // origin is stored, so the object keeps its grip point instead of jumping
                        // to the cursor.
                        if (delta == new Vector3(0, 0, 0))
                        {
                            delta = hitxyz.point - target_obj.transform.position;
                        }
                        // The object follows the plane hit point minus the grip offset, e.g. hit
                        // (5, 0, 3) with offset (1, 0, 1) places it at (4, 0, 2).
                        Vector3 pos = hitxyz.point - delta;
                        // Below ground the object is placed at y = 0, and the gizmo, oldMousePos
                        // and TransformUI are updated here because the early return skips the
                        // shared updates below.
                        if (pos.y < 0)
                        {
                            if (first_bool == false)
                            {
                                first_bool = true;
                                first_pos = target_obj.transform.position;
                            }
                            target_obj.transform.position = new Vector3(pos.x, 0, pos.z);
                            transform.position = target_obj.transform.position;
                            oldMousePos = ppos;

                            if (TransformUI.Instance != null)
                            {
                                TransformUI.Instance.SetOBJ(target_obj, target_obj.name, false);
                            }
                            return;
                        }
                        else
                        {
                            if (first_bool == false)
                            {
                                first_bool = true;
                                first_pos = target_obj.transform.position;
                            }
                            target_obj.transform.position = pos;
                        }
                    }
                    if (is_pos_center)
                    {
                        if (first_bool == false)
                        {
                            first_bool = true;
                            first_pos = target_obj.transform.position;
                        }
                        // The centre handle places the object origin directly at the unprojected
                        // cursor point.
                        target_obj.transform.position = ppos;
                    }
                    // The gizmo root follows the object so the handles stay on it during the drag.
                    transform.position = target_obj.transform.position;
                    if (TransformUI.Instance != null)
                    {
                        TransformUI.Instance.SetOBJ(target_obj, target_obj.name, false);
                    }
                    oldMousePos = ppos;
                }
            }
        }
        #endregion
        #region 鼠标释手
        if (!Input.GetMouseButton(0))
        {
            if (target_obj != null)
            {
                // The plane handles are repositioned only while no button is held, so their layout
                // never changes in the middle of a drag.
                GetQuadrant();
            }
        }
        #endregion
    }
    /// <summary>
    /// Moves the xz, yz and xy handles to the quadrant of the gizmo that faces the front camera,
    /// judged only by the signs of the X and Z offsets; an offset of exactly 0 counts as the
    /// non-positive side.
    /// </summary>
    private void GetQuadrant()
    {
        // With the front camera active, the handles go to whichever side of each axis points back
        // toward the camera.
        if (lightCamera.fc.activeSelf == true)
        {
            X = target_obj.transform.position.x - lightCamera.fc.transform.position.x;
            Z = target_obj.transform.position.z - lightCamera.fc.transform.position.z;

            if (X <= 0)
            {
                if (Z <= 0)
                {
                    //第一象限
                    xz.transform.localPosition = new Vector3(0.0163f, 0, 0.0154f);
                    yz.transform.localPosition = new Vector3(0.0151f, 0.0151f, 0);
                    xy.transform.localPosition = new Vector3(0, 0.0151f, 0.015625f);
                }
                else if (Z > 0)
                {
                    //第四象限
                    xz.transform.localPosition = new Vector3(0.0163f, 0, -0.0154f);
                    yz.transform.localPosition = new Vector3(0.0151f, 0.0151f, 0);
                    xy.transform.localPosition = new Vector3(0, 0.0151f, -0.015625f);
                }
            }
            else if (X > 0)
            {
                if (Z <= 0)
                {
                    //第二象限
                    xz.transform.localPosition = new Vector3(-0.0163f, 0, 0.0154f);
                    yz.transform.localPosition = new Vector3(-0.0151f, 0.0151f, 0);
                    xy.transform.localPosition = new Vector3(0, 0.0151f, 0.015625f);
                }
                else if (Z > 0)
                {
                    //第三象限
                    xz.transform.localPosition = new Vector3(-0.0163f, 0, -0.0154f);
                    yz.transform.localPosition = new Vector3(-0.0151f, 0.0151f, 0);
                    xy.transform.localPosition = new Vector3(0, 0.0151f, -0.015625f);
                }
            }
        }
        else if (lightCamera.tc.activeSelf == true)
        {
            // The top camera always gets one fixed layout.
            xz.transform.localPosition = new Vector3(0.0163f, 0, -0.0154f);
            yz.transform.localPosition = new Vector3(0.0151f, 0.0151f, 0);
            xy.transform.localPosition = new Vector3(0, 0.0151f, -0.015625f);
        }
    }
}
