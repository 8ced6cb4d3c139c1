/*
 * Runs the rotation gizmo for target_obj. Each frame it sizes the gizmo to the active camera and
 * projects the object centre and the handle points to screen space, with depth dropped. On
 * mouse-down, a raycast on the "rps" layer picks the x, y or z ring and stores the cursor
 * direction from the centre. While the button is held, the signed screen angle swept from that
 * start direction is applied as per-frame deltas about the matching world axis. The sign comes
 * from how the handles appear on screen, so the object turns with the cursor. Release resets
 * colours and flags and gives opBack the pre-drag rotation once per drag.
 */
using UnityEngine;

public class rotationControl : MonoBehaviour
{
    public Camera mainCamera;                                   //投射主摄像机
    public GameObject rotation;                                 //旋转坐标
    public GameObject target_obj;                               //你选中的物体

    private LayerMask layer_transfrom;                          //物体的图层
    private RaycastHit hit;                                     //射线碰撞信息记录
    private Ray ray;                                            //定义射线
    private Ray ray_detectobj;                                  //射线检测到物体
    private bool is_rot_x, is_rot_y, is_rot_z;                  //判断是否选中xyz轴
    private GameObject rot_x, rot_y, rot_z, rot_center;         //各个轴的参数
    private float distance;                                     //摄像机和原点的距离
    private transfromControl tc;                                //transfromControl脚本
    private Vector3 startPoint, center_Point;                   //鼠标点击位置
    /// <summary>
    /// Screen vector from the object centre to the cursor at mouse-down; all drag angles are
    /// measured from it.
    /// </summary>
    private Vector3 startDir;
    GameObject rot_x1, rot_y1;
    /// <summary>
    /// The x1 and y1 reference handles are compared with the axis handles on screen to tell which
    /// way each ring faces the viewer.
    /// </summary>
    private Vector3 rot_x1Dir;       //射线碰撞到的x轴方向
    private Vector3 rot_x1Point;
    private Vector3 rot_y1Dir;       //射线碰撞到的y轴方向
    private Vector3 rot_y1Point;
    private Vector3 rot_xDir, rot_yDir, rot_zDir;   //x,y,z轴的方向

    private Vector3 rot_xPoint, rot_yPoint, rot_zPoint;
    public float l = 10;                                        //缩放参数
    /// <summary>
    /// Angle already applied in this drag; each frame rotates only by the difference, and it is
    /// reset to 0 on release or when no object is selected.
    /// </summary>
    private float oldAngle;                                     //之前物体和中心点的夹角
    /// <summary>
    /// Set when the first rotation of a drag is applied, so first_q keeps the pre-drag rotation for
    /// the undo record.
    /// </summary>
    private bool first_bool = false;
    Quaternion first_q;
    void Start()
    {
        layer_transfrom = 1 << LayerMask.NameToLayer("rps");
        rot_x = transform.Find("rotation/rot_x").gameObject;
        rot_y = transform.Find("rotation/rot_y").gameObject;
        rot_z = transform.Find("rotation/rot_z").gameObject;
        rot_center = transform.Find("rotation/rot_center").gameObject;
        rot_x1 = transform.Find("rotation/rot_x1").gameObject;
        rot_y1 = transform.Find("rotation/rot_y1").gameObject;
    }
    bool first = false;
    void Update()
    {
        //如果已点击到UI，则返回
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() == true && !(Input.GetMouseButtonUp(0) && (is_rot_x || is_rot_y || is_rot_z)))
        {
            // Input over UI is ignored, except the mouse-up that ends an active rotation, so the
            // reset below still runs.
            return;
        }
        //摄像机资源透视相机，正交相机设置
        if (lightCamera.IsTopCamera == true)
        {
            mainCamera = lightCamera.tc.GetComponent<Camera>();
            distance = Vector3.Distance(mainCamera.transform.position, rot_center.transform.position);
            // Orthographic view scales with orthographicSize, e.g. 5 gives 50; perspective scales
            // with distance, e.g. 20 gives 100, keeping the rings a steady size on screen.
            rotation.transform.localScale = new Vector3(1, 1, 1) * mainCamera.orthographicSize * 10;
        }
        else
        {
            mainCamera = lightCamera.fc.GetComponent<Camera>();
            distance = Vector3.Distance(mainCamera.transform.position, rot_center.transform.position);
            rotation.transform.localScale = new Vector3(1, 1, 1) * distance * 5;
        }

        //判断选中物体是否为空
        if (target_obj != null)
        {
            center_Point = mainCamera.WorldToScreenPoint(target_obj.transform.position);
        }
        else
        {
            oldAngle = 0;
            return;
        }
        // Depth is zeroed on every projected point so angles and cross products are taken in the
        // 2D screen plane only.
        center_Point.z = 0;

        rot_x1Point = mainCamera.WorldToScreenPoint(rot_x1.transform.position);
        rot_x1Point.z = 0;
        rot_x1Dir = rot_x1Point - center_Point;
        rot_y1Point = mainCamera.WorldToScreenPoint(rot_y1.transform.position);
        rot_y1Point.z = 0;
        rot_y1Dir = rot_y1Point - center_Point;

        rot_xPoint = mainCamera.WorldToScreenPoint(rot_x.transform.position);
        rot_xPoint.z = 0;
        rot_xDir = rot_xPoint - center_Point;
        rot_yPoint = mainCamera.WorldToScreenPoint(rot_y.transform.position);
        rot_yPoint.z = 0;
        rot_yDir = rot_yPoint - center_Point;
        rot_zPoint = mainCamera.WorldToScreenPoint(rot_z.transform.position);
        rot_zPoint.z = 0;
        rot_zDir = rot_zPoint - center_Point;

        ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, float.MaxValue, layer_transfrom))
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (hit.collider.tag != "Terrain")
                {
                    forwardCamera.fc_test = true;
                    startPoint = Input.mousePosition;
                    // startDir is stored on any non-Terrain hit, even one that picks no ring.
                    startDir = startPoint - center_Point;
                    if (hit.collider.name == "rot_x" || hit.collider.name == "x")
                    {
                        transfromControl.is_Cameracontrol = false;
                        is_rot_x = true;
                        rot_x.GetComponent<Renderer>().material.color = Color.yellow;
                    }
                    //判断选中Y轴
                    if (hit.collider.name == "rot_y" || hit.collider.name == "y")
                    {
                        transfromControl.is_Cameracontrol = false;
                        is_rot_y = true;
                        rot_y.GetComponent<Renderer>().material.color = Color.yellow;
                    }
                    //判断选中Z轴
                    if (hit.collider.name == "rot_z" || hit.collider.name == "z")
                    {
                        transfromControl.is_Cameracontrol = false;
                        is_rot_z = true;
                        rot_z.GetComponent<Renderer>().material.color = Color.yellow;
                    }
                    MainLightUI.isInput_result = false;

                    if (is_rot_x || is_rot_y || is_rot_z)
                    {
                        if (Test_Pon.Instance != null && Test_Pon.Instance.mSelectObjects != null)
                        { Test_Pon.Instance.mSelectObjects.ChangeParent(); }
                    }
                }
            }
        }
        #region 鼠标拖住旋转
        if (Input.GetMouseButton(0))
        {
            if (target_obj != null)
            {
                // Vector3.Angle gives 0..180, and the sign comes from the cross product's z; e.g.
                // startDir (100, 0) and current (0, 100) give 90, the cross z is -10000, so angle
                // becomes -90.
                Vector3 start = Input.mousePosition - center_Point;
                float angle = Vector3.Angle(startDir, start);
                if (Vector3.Cross(start, startDir).z <= 0)
                {
                    angle = -angle;
                }
                // oldAngle is shared by all three axes, which works because only one ring can be
                // picked per click.
                if (is_rot_x == true && oldAngle != angle)
                {
                    // The z sign of the screen cross product between the axis handle and the x1
                    // handle shows which way the ring faces the viewer, so the object turns about
                    // left or right to follow the cursor.
                    if (Vector3.Cross(rot_xDir, rot_x1Dir).z < 0)
                    {
                        if (first_bool == false)
                        {
                            first_bool = true;
                            first_q = target_obj.transform.rotation;
                        }
                        target_obj.transform.Rotate(Vector3.left, angle - oldAngle, UnityEngine.Space.World);
                    }
                    else
                    {
                        if (first_bool == false)
                        {
                            first_bool = true;
                            first_q = target_obj.transform.rotation;
                        }
                        target_obj.transform.Rotate(Vector3.right, angle - oldAngle, UnityEngine.Space.World);
                    }
                    oldAngle = angle;
                }
                if (is_rot_y == true && oldAngle != angle)
                {
                    if (Vector3.Cross(rot_yDir, rot_y1Dir).z < 0)
                    {
                        if (first_bool == false)
                        {
                            first_bool = true;
                            first_q = target_obj.transform.rotation;
                        }
                        target_obj.transform.Rotate(Vector3.up, -(angle - oldAngle), UnityEngine.Space.World);
                    }
                    else
                    {
                        if (first_bool == false)
                        {
                            first_bool = true;
                            first_q = target_obj.transform.rotation;
                        }
                        // A turn of 360 − d about down equals a turn of d about up, so this branch
                        // turns opposite to the one above.
                        target_obj.transform.Rotate(Vector3.down, 360 - (angle - oldAngle), UnityEngine.Space.World);
                    }
                    oldAngle = angle;
                }

                if (is_rot_z == true && oldAngle != angle)
                {
                    if (Vector3.Cross(rot_zDir, rot_x1Dir).z > 0)
                    {
                        if (first_bool == false)
                        {
                            first_bool = true;
                            first_q = target_obj.transform.rotation;
                        }
                        target_obj.transform.Rotate(Vector3.forward, -(angle - oldAngle), UnityEngine.Space.World);
                    }
                    else
                    {
                        if (first_bool == false)
                        {
                            first_bool = true;
                            first_q = target_obj.transform.rotation;
                        }
                        // A turn of 360 − d about back equals a turn of d about forward, the
                        // opposite sense of the branch above.
                        target_obj.transform.Rotate(Vector3.back, 360 - (angle - oldAngle), UnityEngine.Space.World);
                    }
                    oldAngle = angle;
                }
                // The gizmo copies the object's rotation so the rings stay aligned with it.
                transform.rotation = target_obj.transform.rotation;
                if (TransformUI.Instance != null)
                {
                    TransformUI.Instance.SetOBJ(target_obj, target_obj.name, false);
                }
                go_connect.SendMsg(target_obj, "Yfreerota");
            }
        }
        #endregion
        #region 鼠标释手
        if (Input.GetMouseButtonUp(0))
        {
            if (Test_Pon.Instance != null && Test_Pon.Instance.mSelectObjects != null)
            { Test_Pon.Instance.mSelectObjects.ResetParent(); }
            forwardCamera.fc_test = false;
            rot_x.GetComponent<Renderer>().material.color = Color.red;
            rot_y.GetComponent<Renderer>().material.color = Color.green;
            rot_z.GetComponent<Renderer>().material.color = Color.blue;
            is_rot_x = false;
            is_rot_y = false;
            is_rot_z = false;
            oldAngle = 0;
            // An undo record is pushed only if a rotation was applied during this drag, with the
            // pre-drag rotation as a string.
            if (first_bool == true)
            {
                first_bool = false;
                opBack.instance.push(target_obj, "rotation", first_q.ToString());

            }
            MainLightUI.isInput_result = true;
        }
        #endregion
    }
}
