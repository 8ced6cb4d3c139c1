/*
 * Opens the "ImportUI" panel by stretching it over its parent and playing its DOTween animation
 * forward from zero scale. inactive() plays the animation backwards and sets cancall to 1 without
 * destroying the panel. The next active() then takes the else branch: it unsubscribes the old
 * panel from OpenFile.OpenEvent, destroys it, and calls itself again to build a new one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class Import_op : MonoBehaviour
    {
        public Import_op() { }
        //-------进入 退出
        private volatile static Import_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static Import_op Instance//Import_op
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new Import_op();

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
                uiObj = AssetBundleManager.Instance.GetName("ImportUI");
                RectTransform Rect = uiObj.transform.GetComponent<RectTransform>();
                Rect.offsetMax = new Vector2(0, 0);
                Rect.offsetMin = new Vector2(0, 0);
                Rect.anchorMax = new Vector2(1, 1f);
                Rect.anchorMin = new Vector2(0f, 0f);
                // Starting at zero scale lets the forward tween grow the panel into view.
                uiObj.transform.localScale = Vector3.zero;
                uiObj.GetComponent<DOTweenAnimation>().DOPlayForward();
            }
            else
            {
                // Resetting cancall first makes the recursive active() take the loading branch, so
                // the recursion stops after one level.
                cancall = 0;
                // The handler is removed before Destroy so OpenFile.OpenEvent no longer calls into
                // the destroyed panel's ImportUI.
                OpenFile.OpenEvent -= uiObj.GetComponent<ImportUI>().OpenEvent;
                Destroy(uiObj);
                active();
            }
        }
        public static void inactive()
        {
            cancall = 1;
            // uiObj must already be set by active(); inactive() only reverses the animation and
            // leaves the panel in the scene.
            uiObj.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        }
        public static string test = string.Empty;
        public static int cancall = 0;//防止频繁触发调用函数
        static GameObject uiObj;

        public static void Click()
        {

        }
    }
}
