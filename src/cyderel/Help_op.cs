/*
 * Opens and closes the full-screen "HelpUI" panel. active() loads it and stretches it over its
 * parent, then sets cancall to 1 so further calls return without loading a second copy. inactive()
 * destroys the panel and sets cancall back to 0, so the next active() loads a fresh one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class Help_op : MonoBehaviour
    {
        public Help_op() { }
        //-------进入 退出
        private volatile static Help_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static Help_op Instance//Help_op
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new Help_op();

                    }
                }
                return instance;
            }
            // Lets other code replace the stored instance.
            set { instance = value; }
        }
        #endregion
        public static void active()
        {
            if (cancall == 0)
            {
                // Set before loading so a repeated call returns at the else branch.
                cancall = 1;
                uiObj = AssetBundleManager.Instance.GetName("HelpUI");
                RectTransform Rect = uiObj.transform.GetComponent<RectTransform>();
                // Zero offsets with anchors from (0,0) to (1,1) make the panel cover its parent
                // exactly.
                Rect.offsetMin = new Vector2(0, 0);
                Rect.offsetMax = new Vector2(0, 0);
                Rect.anchorMin = new Vector2(0f, 0f);
                Rect.anchorMax = new Vector2(1, 1f);
                Rect.localScale = Vector3.one;
            }
            else
            {
                return;
            }
        }
        public static void inactive()
        {
            cancall = 0;
            Destroy(uiObj);
        }
        public static string test = string.Empty;
        public static int cancall = 0;//防止频繁触发调用函数
        static GameObject uiObj;

        public static void Click()
        {

        }
    }
}
