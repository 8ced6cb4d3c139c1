/*
 * Loads the custom colour window ColorWindow in an inactive state, so it exists but stays hidden
 * until something activates it. Calling active while a window is open destroys it and loads a
 * fresh one; inactive clears cancall and destroys the window.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace cyderel
{
    /// <summary>
    /// 自定义颜色界面打开方法
    /// </summary>
    public class ColorWindow_op : MonoBehaviour
    {

        private static volatile ColorWindow_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;

        private static GameObject uiObj;

        public static string test = string.Empty;

        public static ColorWindow_op Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new ColorWindow_op();
                        }
                    }
                }
                return instance;
            }
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void active()
        {
            if (cancall == 0)
            {
                cancall = 1;
                //AB包载入
                uiObj = AssetBundleManager.Instance.GetName("ColorWindow");
                uiObj.SetActive(false);
                //自适应画布
                uiObj.transform.localPosition = Vector3.zero - new Vector3(-450, 50, 0);
                uiObj.transform.localScale = Vector3.one;
            }
            else
            {
                // inactive sets cancall to 0, so the nested active takes the first branch and the
                // recursion stops after one level; Unity's Destroy is deferred, so the old window
                // stays until the end of the frame.
                inactive();
                active();
            }
        }
        //对应操作设置为static 可以用类名直接.调用
        public static void inactive()
        {
            cancall = 0;
            Destroy(uiObj);
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void Click()
        {

        }
    }

}
