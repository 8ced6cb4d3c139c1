/*
 * Loads the delete confirmation popup DeleteHintUI once, stretched to fill its parent but at zero
 * scale, so it is present but not visible until something gives it a nonzero scale. inactive
 * clears cancall and destroys the popup.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 删除提示弹窗打开方法
/// </summary>
namespace cyderel
{
    public class DeleteHint_op : MonoBehaviour
    {

        private static volatile DeleteHint_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;

        private static GameObject uiObj;

        public static string test = string.Empty;

        public static DeleteHint_op Instance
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
                            instance = new DeleteHint_op();
                        }
                    }
                }
                return instance;
            }
            set { instance = value; }
        }
        /// <summary>
        /// While cancall is 1, a repeat call returns without loading a second popup.
        /// </summary>
        public static void active()
        {
            if (cancall == 0)
            {
                cancall = 1;
                uiObj = AssetBundleManager.Instance.GetName("DeleteHintUI");
                //自适应画布
                RectTransform rect = uiObj.transform.GetComponent<RectTransform>();
                rect.offsetMin = new Vector2(0, 0);
                rect.offsetMax = new Vector2(0, 0);
                rect.anchorMin = new Vector2(0, 0f);
                rect.anchorMax = new Vector2(1f, 1f);
                // Unlike the help popup, this one starts at zero scale, so loading alone does not
                // make it visible.
                rect.localScale = Vector3.zero;
            }
            else
                return;
        }

        /// <summary>
        /// Clears the flag and destroys the popup, so the next active loads a new one.
        /// </summary>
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
