/*
 * Opens the attribute panel AttributeUI at most once, pinned to the right edge of its parent, and
 * closes it by destroying it, with cancall as the open flag. Unlike most of these classes,
 * Instance does not reset cancall.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 属性面板打开方法
/// </summary>
namespace cyderel
{
    public class Attribute_op : MonoBehaviour
    {

        private static volatile Attribute_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;
        private static GameObject uiObj;

        public static string test = string.Empty;
        
        public static Attribute_op Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new Attribute_op();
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
                //AB包载入
                uiObj = AssetBundleManager.Instance.GetName("AttributeUI");
                uiObj.transform.localScale = Vector3.one;
                // Places the panel at child index 6 of its parent, which sets where it falls in
                // the drawing order.
                uiObj.transform.SetSiblingIndex(6);
                //自适应画布
                RectTransform rect = uiObj.transform.GetComponent<RectTransform>();
                rect.localScale = Vector3.one;
                // Both anchors have x = 1, so the panel is pinned to the parent's right edge. Its
                // width is 1.95 - (-270.95) = 272.9 units; its top is 68.6 units below the
                // parent's top and its bottom extends 1.8 units below the parent's bottom.
                rect.offsetMax = new Vector2(1.95f, -68.59998f);
                rect.offsetMin = new Vector2(-270.95f, -1.799988f);
                rect.anchorMax = new Vector2(1f, 1f);
                rect.anchorMin = new Vector2(1f, 0f);
            }
            else
            {
                return;
            }
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void inactive()
        {
            // Clearing the flag lets the next active load a new panel.
            cancall = 0;
            Destroy(uiObj);
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void Click()
        {

        }
    }

}
