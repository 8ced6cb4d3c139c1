/*
 * Loads "InspectorUI" and docks it as a column on the left edge of its parent, then enables its
 * InspectorUI component and its ProjectUI and HierarchyUI children. cancall is set to 1 after
 * loading, so repeated active() calls return until inactive() destroys the panel and resets the
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class Inspector_op : MonoBehaviour
    {
        public Inspector_op() { }
        //-------进入 退出
        private volatile static Inspector_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static Inspector_op Instance//Inspector_op
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new Inspector_op();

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
                cancall = 1;
                uiObj = AssetBundleManager.Instance.GetName("InspectorUI");
                // Sets the panel's place among its siblings to index 3, which decides which
                // siblings draw over it.
                uiObj.transform.SetSiblingIndex(3);
                RectTransform Rect = uiObj.transform.GetComponent<RectTransform>();
                Rect.localScale = Vector3.one;
                // The x anchors are both 0 and the y anchors run from 0 to 1, so the panel is
                // pinned to the left edge at full height. offsetMax.x of 328 gives a width of 328,
                // and offsetMax.y of -68.6 keeps the top edge 68.6 units below the parent's top.
                Rect.offsetMin = new Vector2(0, 0);
                Rect.offsetMax = new Vector2(328, -68.6f);
                Rect.anchorMin = new Vector2(0f, 0f);
                Rect.anchorMax = new Vector2(0, 1f);
                // Enables the InspectorUI component and turns on the ProjectUI and HierarchyUI
                // children, since the loaded prefab is not relied on to have them on.
                uiObj.GetComponent<InspectorUI>().enabled = true;
                uiObj.transform.Find("Grid/ProjectUI").gameObject.SetActive(true);
                uiObj.transform.Find("Grid/HierarchyUI").gameObject.SetActive(true);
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
