/*
 * Loads "MainLightUI", places it at the right edge of its parent with a fixed size, and leaves it
 * inactive. cancall stops further loads until inactive() destroys the panel and sets the flag back
 * to 0.
 */
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class MainLight_op : MonoBehaviour
    {
        public MainLight_op() { }
        //-------进入 退出
        private volatile static MainLight_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static MainLight_op Instance//MainLight_op
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new MainLight_op();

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
                uiObj = AssetBundleManager.Instance.GetName("MainLightUI");
                RectTransform Rect = uiObj.GetComponent<RectTransform>();
                // Both anchors and the pivot sit at the middle of the right edge, so the panel
                // keeps a fixed size instead of stretching.
                Rect.anchorMax = new Vector2(1f, 0.5f);
                Rect.anchorMin = new Vector2(1f, 0.5f);
                Rect.pivot = new Vector2(1f, 0.5f);
                // With offsetMin at (0,0), offsetMax of (247,332) gives a size of 247 by 332.
                Rect.offsetMax = new Vector2(247f, 332f);
                Rect.offsetMin = new Vector2(0f, 0f);
                Rect.localScale = Vector3.one;
                // Setting anchoredPosition after the offsets moves the pivot to 109.19 units above
                // the right-edge midpoint without changing that size.
                Rect.anchoredPosition = new Vector2(0f, 109.19f);
                // The panel is built and laid out but left inactive.
                uiObj.SetActive(false);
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
