/*
 * active gets the yijianUI object from AssetBundleManager, stretches it over its parent and brings
 * it to the front, and does nothing while cancall is 1. inactive destroys the object and allows
 * the next active.
 */
using UnityEngine;

namespace cyderel
{
    /// <summary>
    /// 意见反馈界面的打开与关闭
    /// </summary>
    public class yijian_op : MonoBehaviour
    {
        public static int cancall = 0;
        private static GameObject uiObj;

        public static void active()
        {
            if (cancall == 0)
            {
                cancall = 1;
                uiObj = AssetBundleManager.Instance.GetName("yijianUI");
                //自适应画布
                RectTransform rect = uiObj.transform.GetComponent<RectTransform>();
                rect.localScale = Vector3.one;
                // Anchors at 0 and 1 with zero offsets make the panel exactly fill its parent, and
                // SetAsLastSibling draws it above its siblings.
                rect.anchorMin = new Vector2(0, 0);
                rect.anchorMax = new Vector2(1f, 1f);
                rect.offsetMin = new Vector2(0, 0);
                rect.offsetMax = new Vector2(0, 0);
                uiObj.transform.SetAsLastSibling();
            }
        }

        public static void inactive()
        {
            cancall = 0;
            Destroy(uiObj);
        }

        public static void create()
        {
            active();
        }
    }
}
