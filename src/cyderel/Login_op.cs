/*
 * Shows the LoginUI object that already sits under "Canvas", rather than loading it from a bundle.
 * active() resets its progress to 0, sets TagText from GetTable.GetAttribute("SceneLogin"), and
 * resets its position and scale. If cancall is already 1, active() calls inactive() to clear the
 * flag and then runs itself again, so every call redoes this setup. inactive() only clears the
 * flag and leaves the UI visible.
 */
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class Login_op : MonoBehaviour
    {
        public Login_op() { }
        //-------进入 退出
        private volatile static Login_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static Login_op Instance//Login_op
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new Login_op();

                    }
                }
                return instance;
            }
        }
        #endregion
        public static void active()
        {
            if (cancall == 0)
            {
                cancall = 1;
                // Transform.Find also finds inactive children, so LoginUI can start switched off
                // and is enabled on the next line.
                uiObj = GameObject.Find("Canvas").transform.Find("LoginUI").gameObject;
                uiObj.SetActive(true);
                uiObj.GetComponent<LoginUI>().SetProgress(0.0f);
                uiObj.transform.Find("TagText").GetComponent<Text>().text = GetTable.GetAttribute("SceneLogin");
                uiObj.transform.localEulerAngles = Vector3.one;
                uiObj.transform.localPosition = Vector3.zero;
                uiObj.transform.localScale = Vector3.one;
            }
            else
            {
                // inactive() sets cancall to 0, so the recursive active() takes the setup branch
                // and does not recurse again.
                inactive();
                active();
            }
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
