/*
 * Loads the colour board ColorUI at its parent's origin. Calling active while a board is open
 * replaces it with a fresh one. cancall marks the board as open; inactive resets it and destroys
 * the board.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace cyderel
{
    /// <summary>
    /// 取消颜色板的调用跳转到颜色板界面的方法
    /// </summary>
    public class Color_op : MonoBehaviour
    {

        private static volatile Color_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;

        private static GameObject uiObj;

        public static string test = string.Empty;
        
        /// <summary>
        /// The getter resets cancall to 0 only when it first creates the instance.
        /// </summary>
        public static Color_op Instance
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
                            instance = new Color_op();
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
                uiObj = AssetBundleManager.Instance.GetName("ColorUI");
                uiObj.transform.localPosition = Vector3.zero;
            }
            else
            {
                // inactive resets cancall first, so the nested active loads a new board and does
                // not recurse again.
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
