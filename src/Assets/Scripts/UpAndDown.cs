/*
 * Each frame, this moves its own transform to the screen position of AR_manyou.obj, seen through
 * whichever camera lightCamera marks as active. While the static move_state is set, vertical mouse
 * motion raises or lowers the parent of that object, kept between the ground and a ceiling of 30,
 * and NUM_text shows the height. Otherwise, while rotation_state is set, the mouse angle around
 * the AR_manyou_edit object turns both that object and AR_manyou.obj. deal_move_on and
 * deal_move_off switch the height mode, and releasing the left mouse button ends rotation.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class UpAndDown : MonoBehaviour
{
    /// <summary>
    /// Static, so other code can read or set the mode without a reference to this component; Update
    /// reads it every frame.
    /// </summary>
    public static bool move_state = false;
    float time;
    public static bool rotation_state;
    LayerMask mask;
    float time1;

    

    public void deal_move_on()
    {
        time = 0;
        move_state = true;
    }

    public void deal_move_off()
    {
		time = 0;
		move_state = false;
	}

    void Start()
    {
			
    }
		GameObject cameraObj;
    void Update ()
    {

        // Checked before the mode branches, so the frame of release no longer rotates.
        if (Input.GetMouseButtonUp(0))
        {
            rotation_state = false;
        }
          
        if (lightCamera.IsTopCamera)
        {
            cameraObj = lightCamera.tc;
        }
        else
        {
            cameraObj = lightCamera.fc;
        }
       
        Vector3 ds ;
        if (lightCamera.IsTopCamera)
        {
            // The returned point is in pixels, and it becomes this object's position below.
            ds = lightCamera.tc.GetComponent<Camera>().WorldToScreenPoint(AR_manyou.obj.transform.position);
        }
        else
        {
            ds = lightCamera.fc.GetComponent<Camera>().WorldToScreenPoint(AR_manyou.obj.transform.position);
        }
        transform.position = ds;
        if (move_state)
        {
            if (time < 10)
            {
                time += Time.deltaTime * 5;
            }
            else
            if (time > 10)
            {
                move_state = false;
            }
            float axis_y = Input.GetAxis("Mouse Y");
            // The parent's bottom is held at y = 0. Once clamped, only upward mouse motion (axis_y
            // > 0) is applied, so the object can leave the floor but not sink below it.
            if (AR_manyou.obj.transform.parent.position.y <= 0)
            {
                AR_manyou.obj.transform.parent.position = new Vector3(AR_manyou.obj.transform.parent.position.x, 0f, AR_manyou.obj.transform.parent.position.z);
                time = 0;
                if (axis_y > 0)
                {
                    AR_manyou.obj.transform.parent.position = new Vector3(AR_manyou.obj.transform.parent.position.x, AR_manyou.obj.transform.parent.position.y + axis_y, AR_manyou.obj.transform.parent.position.z);
                    time = 0;
                }
            }
            else if (AR_manyou.obj.transform.parent.position.y + AR_manyou.obj.GetComponent<Renderer>().bounds.size.y >= 30f)
            {
                // The snap uses the rendered height so that the object's top, not its pivot, sits
                // at 30. For example, a height of 4 puts the parent at y = 26, and then only
                // downward motion is applied.
                AR_manyou.obj.transform.parent.position = new Vector3(AR_manyou.obj.transform.parent.position.x, 30 - AR_manyou.obj.GetComponent<Renderer>().bounds.size.y, AR_manyou.obj.transform.parent.position.z);
                time = 0;
                if (axis_y < 0)
                {
                    AR_manyou.obj.transform.parent.position = new Vector3(AR_manyou.obj.transform.parent.position.x, AR_manyou.obj.transform.parent.position.y + axis_y, AR_manyou.obj.transform.parent.position.z);
                    time = 0;
                }
            }
            else
            {
                AR_manyou.obj.transform.parent.position = new Vector3(AR_manyou.obj.transform.parent.position.x, AR_manyou.obj.transform.parent.position.y + axis_y, AR_manyou.obj.transform.parent.position.z);
                time = 0;
            }
            transform.FindChild("NUM_text").gameObject.SetActive(true);
            string str = AR_manyou.obj.transform.parent.position.y.ToString();
            // This cuts the text to one decimal place without rounding: "12.345" has its dot at
            // index 2, so Remove(4) gives "12.3". Text with no dot is left unchanged.
            int index = str.IndexOf(".");
            if (index > -1)
            {
                if (index + 2 < str.Length)
                {
                    str = str.Remove(index + 2);
                }
                else
                {
                    if (index + 1 < str.Length)
                    {
                        str = str.Remove(index + 1);
                    }
                }
            }
            // The suffix 米 means metres.
            transform.FindChild("NUM_text").GetComponent<Text>().text = str + "米";
        }
        else if (rotation_state)
        {
            transform.FindChild("NUM_text").gameObject.SetActive(true);
            Ray ray = cameraObj.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000, mask.value))
            {
                GameObject manyouKame = AR_manyou.obj;
                if (manyouKame != null)
                {

                    Vector3 mousePos = Input.mousePosition;
                    Vector3 v1 = mousePos - GameObject.Find("AR_manyou_edit").transform.position;
                    Vector3 v2 = new Vector3(0.01f, 0, 0);

                    float angle = 0;
                    // With v2 along +x, the cross product's z equals -0.01 * v1.y. It is
                    // non-negative when the mouse is level with or below the edit object, and the
                    // angle then stays in 0–180. Above the object, the angle is mirrored into
                    // 180–360.
                    if (Vector3.Cross(v1, v2).z >= 0)
                    {
                        angle = Vector3.Angle(v1, v2);
                    }
                    else
                    {
                        angle = 360 - Vector3.Angle(v1, v2);
                    }
                    Vector3 s = GameObject.Find("AR_manyou_edit").transform.eulerAngles;
                    // With the mouse straight above, the angle is 270, giving z = 180 and an
                    // object yaw of 180. Straight below, the angle is 90, giving z = 360 and a yaw
                    // of 0.
                    s = new Vector3(s.x, s.y, 360 - (angle - 90));
                    GameObject.Find("AR_manyou_edit").transform.rotation = Quaternion.Euler(
                     s
                    );
                    GameObject manyouObj = AR_manyou.obj;
                    manyouObj.transform.rotation = Quaternion.Euler(
                            manyouObj.transform.rotation.eulerAngles.x,
                            angle - 90,
                            manyouObj.transform.rotation.eulerAngles.z);
                    time1 = 0;
                } 
            }

        }

    }
}
