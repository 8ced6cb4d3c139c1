/*
 * Opens the help popup ARHelpUI from the asset bundle, stretched to fill its parent at unit scale,
 * and closes it by destroying it. cancall works as an open flag: active does nothing while it is
 * 1, and inactive sets it back to 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 帮助弹窗打开方法
/// </summary>
namespace cyderel
{
    public class ARHelp_op : MonoBehaviour
    {

        private static volatile ARHelp_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;
        private static GameObject uiObj;

        public static string test = string.Empty;

        /// <summary>
        /// The getter resets cancall inside the lock, only when the first instance is created; the
        /// setter replaces the stored instance without taking the lock.
        /// </summary>
        public static ARHelp_op Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockHelper)
                    {
                        cancall = 0;
                        if (instance == null)
                        {
                            instance = new ARHelp_op();
                        }
                    }
                }
                return instance;
            }
            set { instance = value; }
        }
        public static void active()
        {
            if (cancall == 0)
            {
                cancall = 1;
                uiObj = AssetBundleManager.Instance.GetName("ARHelpUI");
                //自适应画布
                RectTransform rect = uiObj.transform.GetComponent<RectTransform>();
                rect.offsetMin = new Vector2(0, 0);
                rect.offsetMax = new Vector2(0, 0);
                rect.anchorMin = new Vector2(0, 0f);
                rect.anchorMax = new Vector2(1f, 1f);
                // Unit scale with no animation, so the popup is visible as soon as it loads.
                rect.localScale = Vector3.one;
            }
            else
                return;
        }

        public static void inactive()
        {
            cancall = 0;
            Destroy(uiObj);
        }

        public static void Click()
        {

        }
    }

}
