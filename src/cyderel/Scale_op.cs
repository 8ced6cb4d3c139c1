/*
 * Switches the shared gizmo object named "transform" into scale mode, mirroring Rotation_op.
 * active copies a target into scaleControl and sets only Hitinfo.is_scale. It also zeroes the
 * gizmo's local rotation, enables scaleControl and shows only the "scale" child.
 * Transform_op.active must have created and renamed the gizmo first, or the GameObject.Find calls
 * return null.
 */
using UnityEngine;

namespace cyderel
{
    public class Scale_op : MonoBehaviour
    {
        private static volatile Scale_op instance = null; //声明一个实例  
        private static object lockHelper = new object(); //声明一块（锁、小黑屋、厕所）  

        public static int cancall = 0;
        public static string test = string.Empty;
        /// <summary>
        /// The getter resets cancall to 0 when it finds no stored instance, before entering the
        /// lock.
        /// </summary>
        public static Scale_op Instance
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    //分开判断可以提高效率，避免每次都进入该区域（类似厕所）排队  
                    lock (lockHelper) //厕所门口排队  
                    {
                        if (instance == null) //双保险（开门看下，确认里面没人，或者说加塞）  
                        {
                            instance = new Scale_op();
                        }
                    }
                }
                return instance;
            }
        }

        public static void active()
        {
            // The PosControl check runs last. If both rotationControl and PosControl have a
            // target, PosControl's wins. If neither has one, scaleControl keeps whatever target it
            // held.
            if (GameObject.Find("transform").transform.GetComponent<rotationControl>().target_obj != null)
            {
                GameObject.Find("transform").transform.GetComponent<scaleControl>().target_obj =
                GameObject.Find("transform").transform.GetComponent<rotationControl>().target_obj;
            }
            if (GameObject.Find("transform").transform.GetComponent<PosControl>().target_obj != null)
            {
                GameObject.Find("transform").transform.GetComponent<scaleControl>().target_obj =
                GameObject.Find("transform").transform.GetComponent<PosControl>().target_obj;
            }
            // Leaves is_scale as the only true Hitinfo mode.
            forwardCamera.fc_test = true;
            Hitinfo.is_scale = true;
            Hitinfo.is_move = false;
            Hitinfo.is_rotation = false;

            // The rotation reset keeps the scale handles aligned to world axes rather than to a
            // rotation left over from rotate mode.
            GameObject.Find("transform").transform.localRotation = Quaternion.Euler(Vector3.zero);
            GameObject.Find("transform").transform.GetComponent<scaleControl>().enabled = true;
            GameObject.Find("transform").transform.FindChild("position").gameObject.SetActive(false);
            GameObject.Find("transform").transform.FindChild("rotation").gameObject.SetActive(false);
            GameObject.Find("transform").transform.FindChild("scale").gameObject.SetActive(true);

        }


        private static GameObject uiObj;
        /// <summary>
        /// Clears the flag only; nothing set up by active is undone.
        /// </summary>
        public static void inactive()
        {
            cancall = 0;
        }

        public static void Click()
        {



        }
    }
}
