/*
 * Puts the shared gizmo object named "transform" into move mode. active() first passes any target
 * held by rotationControl, then any held by scaleControl, to PosControl, so the scaleControl
 * target wins when both are set. It then makes is_move the only true Hitinfo flag, clears
 * forwardCamera.fc_test, and enables PosControl. Finally it shows the "position" child and hides
 * "rotation" and "scale". active() does not read cancall, so every call repeats all of this.
 */
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class Move_op : MonoBehaviour
    {
        public Move_op() { }
        //-------进入 退出
        private volatile static Move_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static Move_op Instance//Move_op
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new Move_op();

                    }
                }
                return instance;
            }
        }
        #endregion
        public static void active()
        {
            // GameObject.Find only returns active objects, and it searches again on each call, so
            // "transform" must exist and be active every time.
            if (GameObject.Find("transform").transform.GetComponent<rotationControl>().target_obj != null)
            {
                GameObject.Find("transform").transform.GetComponent<PosControl>().target_obj = GameObject.Find("transform").transform.GetComponent<rotationControl>().target_obj;
            }
            if (GameObject.Find("transform").transform.GetComponent<scaleControl>().target_obj != null)
            {
                GameObject.Find("transform").transform.GetComponent<PosControl>().target_obj = GameObject.Find("transform").transform.GetComponent<scaleControl>().target_obj;
            }
            forwardCamera.fc_test = false;
            Hitinfo.is_scale = false;
            Hitinfo.is_move = true;
            Hitinfo.is_rotation = false;
            // Resets the gizmo's local rotation so its axes line up with its parent's axes.
            GameObject.Find("transform").transform.localRotation = Quaternion.Euler(Vector3.zero);
            GameObject.Find("transform").transform.GetComponent<PosControl>().enabled = true;
            // Only one handle set is visible at a time, matching the Hitinfo flags set above.
            GameObject.Find("transform").transform.FindChild("position").gameObject.SetActive(true);
            GameObject.Find("transform").transform.FindChild("rotation").gameObject.SetActive(false);
            GameObject.Find("transform").transform.FindChild("scale").gameObject.SetActive(false);
        }
        public static void inactive()
        {
            cancall = 0;
        }
        public static string test = string.Empty;
        public static int cancall = 0;//防止频繁触发调用函数
        static GameObject uiObj;

        public static void Click()
        {

        }
    }
}
