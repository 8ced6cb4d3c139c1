/*
 * Loads the same AssistUI panel as Assets_op, placed first among its siblings with a 92-unit inset
 * at the top. Its six direction and rotation buttons are assigned to the ui_ fields of the
 * forwardCamera component on the object named ForwardCamera. cancall prevents a second copy while
 * one is open; inactive clears it and destroys the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace cyderel
{
    /// <summary>
    /// 辅助键盘输入下层控件打开方法
    /// </summary>
    public class Assist_op : MonoBehaviour
    {

        private static volatile Assist_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;

        private static GameObject uiObj;

        public static string test = string.Empty;

        /// <summary>
        /// The getter resets cancall only when it first creates the instance; the setter replaces
        /// the instance without the lock.
        /// </summary>
        public static Assist_op Instance
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new Assist_op();
                        }
                    }
                }
                return instance;
            }
            set { instance = value; }
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void active()
        {
            if (cancall == 0)
            {
                cancall = 1;
                //AB包载入
                uiObj = AssetBundleManager.Instance.GetName("AssistUI");
                //添加于顶层组件之下
                uiObj.transform.SetSiblingIndex(0);
                //自适应画布
                RectTransform rect = uiObj.transform.GetComponent<RectTransform>();
                rect.localScale = Vector3.one;
                rect.offsetMax = new Vector2(0, -92);
                rect.offsetMin = new Vector2(0, 0);
                rect.anchorMin = new Vector2(0, 0f);
                rect.anchorMax = new Vector2(1f, 1f);
                //向摄像机加载辅助键盘控制脚本
                GameObject obj = GameObject.Find("ForwardCamera").gameObject;
                obj.GetComponent<forwardCamera>().ui_right = uiObj.transform.Find("InputKeyGrid/RightButton").gameObject;
                obj.GetComponent<forwardCamera>().ui_left = uiObj.transform.Find("InputKeyGrid/LeftButton").gameObject;
                obj.GetComponent<forwardCamera>().ui_up = uiObj.transform.Find("InputKeyGrid/UpButton").gameObject;
                obj.GetComponent<forwardCamera>().ui_down = uiObj.transform.Find("InputKeyGrid/DownButton").gameObject;
                obj.GetComponent<forwardCamera>().ui_left_rotate = uiObj.transform.Find("InputKeyGrid/AnticlockwiseButton").gameObject;
                obj.GetComponent<forwardCamera>().ui_right_rotate = uiObj.transform.Find("InputKeyGrid/ClockwiseButton").gameObject;
            }
            else
                return;
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void inactive()
        {
            // Only the panel is destroyed; the ui_ fields on forwardCamera are not cleared here.
            cancall = 0;
            Destroy(uiObj);
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void Click()
        {

        }
    }

}
