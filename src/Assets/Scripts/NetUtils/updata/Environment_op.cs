/*
 * Shows the environment settings panel and calls UIScene.Instance.Init for it. Unlike the other
 * classes here, active has no cancall guard: it sets cancall to 1, reuses go while it still
 * exists, and reapplies the layout and Init on every call. inactive and OnDestroy reset cancall;
 * inactive also destroys go, after which Unity treats it as null, so the next active loads a new
 * copy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 环境参数对应操作方法调用
/// </summary>
namespace cyderel
{
    public class Environment_op : MonoBehaviour
    {

        private static volatile Environment_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;

        public static string test = string.Empty;

        /// <summary>
        /// Cached panel object, kept between calls to active until inactive destroys it.
        /// </summary>
        static GameObject go;
        static GameObject go1;
        static string _xmlPath;

        public static Environment_op Instance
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
                            instance = new Environment_op();
                        }
                    }
                }
                return instance;
            }
        }
        public static void active()
        {
            cancall = 1;
            // Unity's null check is also true for a destroyed object, so the panel is reloaded
            // only when it was never loaded or has been destroyed.
            if (go == null)
                go = AssetBundleManager.Instance.GetName("EnvironmentObjUI");
            go.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            //自适应画布
            RectTransform rect = go.transform.GetComponent<RectTransform>();
            rect.anchorMax = new Vector2(1f, 1f);
            rect.anchorMin = new Vector2(0, 0);
            // The offsets applied after the anchor change decide the final rectangle. The panel is
            // inset 329.7 units from the left, 267 from the right and 68.6 from the top; example:
            // in a 1920-unit-wide parent it is 1920 - 329.7 - 267 = 1323.3 units wide.
            rect.offsetMax = new Vector2(-267, -68.59999f);
            rect.offsetMin = new Vector2(329.7f, 0.4000092f);
            rect.localScale = Vector3.one;
            //界面加入环境参数功能
            UIScene.Instance.Init();
        }

        /// <summary>
        /// cancall also resets when a component of this type is destroyed, not only through
        /// inactive.
        /// </summary>
        void OnDestroy()
        {
            cancall = 0;
        }

        public static void inactive()
        {
            cancall = 0;
            Destroy(go);
        }

        public static void create()
        {

        }
    }

}
