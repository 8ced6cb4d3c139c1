/*
 * Drives a drag-to-scale gizmo for target_obj. Start finds the four handles under the "scale"
 * child. Each Update resizes the gizmo to suit the active camera. A left press on a handle in the
 * "rps" layer sets one mode flag and snapshots state. While the button is held,
 * target_obj.localScale changes along one axis or in proportion on all three. Release resets
 * colours and flags, pushes the pre-drag scale to opBack once, and records the action through
 * action_backup. Press, hold and release share oldMousePos, dir, first_bool and first_scale across
 * frames, so they must run in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class scaleControl : MonoBehaviour
{
    public Camera mainCamera;
    public GameObject scale;
    public GameObject target_obj;
    GameObject scale_x;
    GameObject scale_y;
    GameObject scale_z;
    GameObject scale_center;
    RaycastHit hit;
    Ray ray;
    /// <summary>
    /// Bit mask for the "rps" layer; only colliders on that layer are hit by the handle raycast.
    /// </summary>
    LayerMask layer_transform;
    bool is_scale_x;
    bool is_scale_y;
    bool is_scale_z;
    bool is_scale_center;
    Vector3 oldMousePos;
    /// <summary>
    /// Screen position of target_obj with depth set to zero, so drag directions are compared in the
    /// screen plane only.
    /// </summary>
    Vector3 scale_screenPos;
    /// <summary>
    /// Unit screen direction from the object's centre to the press point, set when a single-axis
    /// handle is grabbed.
    /// </summary>
    Vector3 dir;
    Vector3 dir1;
    float dot;
    float distance;
    float mouseDis;
    float scale_xx;
    float scale_yy;
    float scale_zz;
    float mouse_X;
    float mouse_Y;
    float value1;
    float value2;
    public float l = 5;
    /// <summary>
    /// Becomes true on the first held frame of a drag that changes scale, so first_scale keeps the
    /// value from before the drag.
    /// </summary>
    bool first_bool = false;
    Vector3 first_scale;
    void Start()
    {
        layer_transform = (1 << LayerMask.NameToLayer("rps"));
        // Each path must exist under this object; if one is missing, .gameObject throws and the
        // other handles are never assigned.
        scale_center = transform.Find("scale/scale_center").gameObject;
        scale_x = transform.Find("scale/scale_x").gameObject;
        scale_y = transform.Find("scale/scale_y").gameObject;
        scale_z = transform.Find("scale/scale_z").gameObject;
        action_backup.go_init();
    }

    void Update()
    {
        // Pointer over UI skips the frame, except for the release that ends an active drag, so
        // flags and colours are still reset when the button is let go over UI.
        if (EventSystem.current.IsPointerOverGameObject() && !(Input.GetMouseButtonUp(0) && (is_scale_x || is_scale_y || is_scale_z || is_scale_center)))
            return;
        // Escape calls action_backup.rollback_action and then moves the gizmo back onto the
        // target's position and rotation.
        if(Input.GetKeyDown(KeyCode.Escape)&&target_obj!=null)
        {
            action_backup.rollback_action();
            transform.position = target_obj.transform.position;
            transform.rotation = target_obj.transform.rotation;
        }
        // The top camera scales the gizmo by orthographicSize and the other camera by distance, so
        // the handles stay a similar size on screen as the view zooms.
        if (lightCamera.IsTopCamera)
        {
            mainCamera = lightCamera.tc.GetComponent<Camera>();
            distance = Vector3.Distance(mainCamera.transform.position, scale_center.transform.position);
            scale.transform.localScale = new Vector3(1, 1, 1) * mainCamera.orthographicSize * 10;
        }
        else
        {
            mainCamera = lightCamera.fc.GetComponent<Camera>();
            distance = Vector3.Distance(mainCamera.transform.position, scale_center.transform.position);
            scale.transform.localScale = new Vector3(1, 1, 1) * distance * 5;
        }
        // The gizmo keeps resizing without a target, but no picking or scaling happens.
        if (target_obj == null)
            return;
        ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, float.MaxValue, layer_transform))
        {
            if (Input.GetMouseButtonDown(0) && target_obj != null)
            {
                // Terrain-tagged hits start no drag.
                if(hit.collider.tag!="Terrain")
                {
                    // Snapshot taken at press; on release it is handed to action_backup.add_action
                    // as one undo step.
                    action_backup.tem_op = action_backup.begin(target_obj);
                    forwardCamera.fc_test = true;
                    oldMousePos = Input.mousePosition;
                    scale_screenPos = mainCamera.WorldToScreenPoint(target_obj.transform.position);
                    // Subtracting z from itself zeroes the depth, leaving only the x and y screen
                    // offset.
                    scale_screenPos = new Vector3(scale_screenPos.x, scale_screenPos.y, scale_screenPos.z - scale_screenPos.z);
                    if (hit.collider.name == "scale_x")
                    {
                        is_scale_x = true;
                        transfromControl.is_Cameracontrol = false;
                        scale_x.GetComponent<Renderer>().material.color = Color.yellow;
                        scale_xx = target_obj.transform.localScale.x;
                        // Pointing outward from the centre makes dragging away from the object
                        // grow the axis and dragging toward it shrink it.
                        dir = (oldMousePos - scale_screenPos).normalized;
                    }
                    if (hit.collider.name == "scale_y")
                    {
                        is_scale_y = true;
                        transfromControl.is_Cameracontrol = false;
                        scale_y.GetComponent<Renderer>().material.color = Color.yellow;
                        scale_yy = target_obj.transform.localScale.y;
                        dir = (oldMousePos - scale_screenPos).normalized;
                    }
                    if (hit.collider.name == "scale_z")
                    {
                        is_scale_z = true;
                        transfromControl.is_Cameracontrol = false;
                        scale_z.GetComponent<Renderer>().material.color = Color.yellow;
                        scale_zz = target_obj.transform.localScale.z;
                        dir = (oldMousePos - scale_screenPos).normalized;
                    }
                    if (hit.collider.name == "scale_center")
                    {
                        is_scale_center = true;
                        transfromControl.is_Cameracontrol = false;
                        scale_center.GetComponent<Renderer>().material.color = Color.yellow;
                        scale_xx = target_obj.transform.localScale.x;
                        scale_yy = target_obj.transform.localScale.y;
                        scale_zz = target_obj.transform.localScale.z;
                        // Absolute ratios of y and z to x, used so a centre drag keeps the
                        // object's proportions, e.g. scale (2,4,1) gives value1 = 2 and value2 =
                        // 0.5.
                        value1 = target_obj.transform.localScale.y / target_obj.transform.localScale.x;
                        value2 = target_obj.transform.localScale.z / target_obj.transform.localScale.x;
                        if (value1 < 0)
                            value1 = -value1;
                        if (value2 < 0)
                            value2 = -value2;
                    }
                    // Only a press that grabbed a handle changes the selection's parent;
                    // ResetParent undoes it on release.
                    if ((is_scale_x || is_scale_y || is_scale_z || is_scale_center) && Test_Pon.Instance != null)
                        if (Test_Pon.Instance.mSelectObjects != null)
                            Test_Pon.Instance.mSelectObjects.ChangeParent();
                }
               
            }
        }
        // Release ends every mode, records history and restores the default handle colours (red,
        // green, blue, gray).
        if(Input.GetMouseButtonUp(0)&&target_obj!=null)
        {
            if (TransformUI.Instance != null)
                if (Test_Pon.Instance.mSelectObjects != null)
                    Test_Pon.Instance.mSelectObjects.ResetParent();
            forwardCamera.fc_test = false;
            scale_x.GetComponent<Renderer>().material.color = Color.red;
            scale_y.GetComponent<Renderer>().material.color = Color.green;
            scale_z.GetComponent<Renderer>().material.color = Color.blue;
            scale_center.GetComponent<Renderer>().material.color = Color.gray;
            is_scale_x = false;
            is_scale_y = false;
            is_scale_z = false;
            is_scale_center = false;
            // first_scale is pushed as a string only if the drag changed scale, and only once per
            // drag.
            if (first_bool)
            {
                first_bool = false;
                opBack.instance.push(target_obj, "scale", first_scale.ToString());
            }
            action_backup.add_action(target_obj, action_backup.tem_op);
        
        }
        // On the press frame oldMousePos equals the mouse position, so mouseDis is 0 and scale
        // does not change until the mouse moves.
        if (Input.GetMouseButton(0) && target_obj != null)
        {
            dir1 = (Input.mousePosition - oldMousePos).normalized;
            // dot is near +1 when moving along dir and near -1 when moving against it, giving the
            // sign of the change.
            dot = Vector3.Dot(dir, dir1);
            mouseDis = Vector3.Distance(Input.mousePosition, oldMousePos);
            if (is_scale_x)
            {
                // A zero starting scale on this axis matches neither branch, so that axis cannot
                // be dragged.
                if (scale_xx > 0)
                {
                    if(!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    // The target is current + dot*mouseDis pixels, and Lerp moves only deltaTime
                    // of the way there. For a 10-pixel outward move at deltaTime 0.016, x grows by
                    // about 0.16.
                    target_obj.transform.localScale = Vector3.Lerp(target_obj.transform.localScale, new Vector3(dot * mouseDis, 0, 0) + target_obj.transform.localScale, Time.deltaTime);
                }
                // For a mirrored, negative axis the change is subtracted, so an outward drag still
                // grows the size and the sign is kept.
                if (scale_xx < 0)
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    target_obj.transform.localScale = Vector3.Lerp(target_obj.transform.localScale, target_obj.transform.localScale - new Vector3(dot * mouseDis, 0, 0), Time.deltaTime);
                }
            }
            if (is_scale_y)
            {
                if (scale_yy > 0)
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    target_obj.transform.localScale = Vector3.Lerp(target_obj.transform.localScale, new Vector3(0, dot * mouseDis, 0) + target_obj.transform.localScale, Time.deltaTime);
                }
                if (scale_yy < 0)
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    target_obj.transform.localScale = Vector3.Lerp(target_obj.transform.localScale, target_obj.transform.localScale - new Vector3(0, dot * mouseDis, 0), Time.deltaTime);
                }
            }
            if (is_scale_z)
            {
                if (scale_zz > 0)
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    target_obj.transform.localScale = Vector3.Lerp(target_obj.transform.localScale, new Vector3(0, 0, dot * mouseDis) + target_obj.transform.localScale, Time.deltaTime);
                }
                if (scale_zz < 0)
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    target_obj.transform.localScale = Vector3.Lerp(target_obj.transform.localScale, target_obj.transform.localScale - new Vector3(0, 0, dot * mouseDis), Time.deltaTime);
                }
            }
            if (is_scale_center)
            {
                // Per-frame mouse axis deltas; X and Y are both added, so moving right or up grows
                // the object and left or down shrinks it.
                mouse_X = Input.GetAxis("Mouse X");
                mouse_Y = Input.GetAxis("Mouse Y");
                // Sign is taken from the scale at press time; here, unlike the axis handles, zero
                // falls into the else branch.
                if (scale_xx > 0)
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    // x changes by the raw delta, while y and z change by the delta times value1
                    // and value2. With (2,4,1) and a delta of 0.1, x, y and z grow by 0.1, 0.2 and
                    // 0.05.
                    target_obj.transform.localScale += new Vector3(mouse_X, 0, 0);
                    target_obj.transform.localScale += new Vector3(mouse_Y, 0, 0);
                }
                else
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    target_obj.transform.localScale -= new Vector3(mouse_X, 0, 0);
                    target_obj.transform.localScale -= new Vector3(mouse_Y, 0, 0);
                }
                if (scale_yy > 0)
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    target_obj.transform.localScale += new Vector3(0, mouse_X*value1, 0);
                    target_obj.transform.localScale += new Vector3(0, mouse_Y*value1, 0);
                }
                else
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    target_obj.transform.localScale -= new Vector3(0, mouse_X * value1, 0);
                    target_obj.transform.localScale -= new Vector3(0, mouse_Y * value1, 0);
                }
                if (scale_zz > 0)
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    target_obj.transform.localScale += new Vector3(0, 0, mouse_X * value2);
                    target_obj.transform.localScale += new Vector3(0, 0, mouse_Y * value2);
                }
                else
                {
                    if (!first_bool)
                    {
                        first_bool = true;
                        first_scale = target_obj.transform.localScale;
                    }
                    target_obj.transform.localScale -= new Vector3(0, 0, mouse_X * value2);
                    target_obj.transform.localScale -= new Vector3(0, 0, mouse_Y * value2);
                }
            }
            // Runs on every held frame, even when no handle is active, to send the target and
            // refresh the transform panel.
            go_connect.SendMsg(target_obj, "Yfreescale");
            if (TransformUI.Instance != null)
                TransformUI.Instance.SetOBJ(target_obj, target_obj.name, false);
            // Resetting the reference makes the next frame measure only that frame's movement, not
            // the whole drag.
            oldMousePos = Input.mousePosition;
        }
    }
    /// <summary>
    /// Unity starts this coroutine when this object's collider is clicked; it waits one fixed step
    /// at a time until the left button is released.
    /// </summary>
    IEnumerator OnMouseDown()
    {
        while (Input.GetMouseButton(0))
        {
            yield return new WaitForFixedUpdate();
        }
    }
}
