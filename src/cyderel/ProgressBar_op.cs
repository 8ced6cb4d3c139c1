/*
 * Shows the "ProgressBarUI_file" overlay stretched over its parent and moved to the end of
 * Canvas's children so it draws over its siblings, then plays its BackImage tween backwards. A
 * repeated active() moves the existing overlay to the end of its parent's children again and
 * reactivates it. inactive() plays the tween forward and destroys the overlay. cancall is reset by
 * inactive(), by OnDestroy() and by the first Instance access.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class ProgressBar_op : MonoBehaviour
    {
        public ProgressBar_op() { }
        //-------进入 退出
        private volatile static ProgressBar_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static ProgressBar_op Instance//ProgressBar_op
        {
            get
            {
                if (instance == null)
                {
                    lock (lockHelper)
                    {
                        // Unlike the sibling classes, cancall is reset here inside the lock.
                        cancall = 0;
                        if (instance == null)
                            instance = new ProgressBar_op();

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
                go = AssetBundleManager.Instance.GetName("ProgressBarUI_file");
                // An index equal to the child count places the overlay last among Canvas's
                // children, which draws it over the others.
                go.transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount);
                RectTransform Rect = go.transform.GetComponent<RectTransform>();
                Rect.anchorMin = new Vector2(0f, 0f);
                Rect.anchorMax = new Vector2(1, 1f);
                Rect.offsetMax = new Vector2(0f, 0f);
                Rect.offsetMin = new Vector2(0f, 0f);
                go.transform.Find("BackImage").GetComponent<DOTweenAnimation>().DOPlayBackwards();
            }
            else
            {
                // go must still exist here, since this branch reuses the overlay without checking
                // for null.
                go.transform.SetSiblingIndex(go.transform.parent.childCount);
                go.SetActive(true);
                return;
            }
        }
        /// <summary>
        /// Unity calls this when a ProgressBar_op component is destroyed, clearing the shared flag
        /// so the next active() reloads the overlay.
        /// </summary>
        void OnDestroy()
        {
            cancall = 0;
        }
        public static void inactive()
        {
            cancall = 0;
            // The tween starts, then Destroy removes go at the end of the frame.
            go.transform.Find("BackImage").GetComponent<DOTweenAnimation>().DOPlayForward();
            Destroy(go);
        }
        public static string test = string.Empty;
        public static int cancall = 0;//防止频繁触发调用函数
        static string _xmlPath;
        static GameObject go;
    }
}
