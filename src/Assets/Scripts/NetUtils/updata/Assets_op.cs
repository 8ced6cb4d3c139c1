/*
 * Loads AssistUI from the asset bundle once and makes it the first child of its parent, so the
 * later siblings draw above it. Anchors from (0,0) to (1,1) with a top offset of -92 stretch it
 * over the parent except for a 92-unit band at the top. inactive resets cancall and destroys it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 辅助键盘输入上层控件打开方法
/// </summary>
namespace cyderel{
	public class Assets_op : MonoBehaviour {

        private static volatile Assets_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;

        private static GameObject uiObj;

        public static string test = string.Empty;

        public static Assets_op Instance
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
                            instance = new Assets_op();
                        }
                    }
                }
                return instance;
            }
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void active()
        {
            // While cancall is 1 the call returns at once, so only one copy is opened.
            if(cancall == 0)
            {
                cancall = 1;
                //AB包载入
                uiObj = AssetBundleManager.Instance.GetName("AssistUI");
                uiObj.transform.SetSiblingIndex(0);
                //自适应画布
                RectTransform rect = uiObj.transform.GetComponent<RectTransform>();
                // Example: under a parent 1080 units tall, the panel spans from 0 to 988, leaving
                // the top 92 units uncovered.
                rect.offsetMax = new Vector2(0, -92);
                rect.offsetMin = new Vector2(0, 0);
                rect.anchorMin = new Vector2(0, 0f);
                rect.anchorMax = new Vector2(1f, 1f);
                rect.localScale = Vector3.one;
            }
            else
                return;
            
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void inactive()
        {
            cancall = 0;
            Destroy(uiObj);
        }

        //对应操作设置为静态 用类名直接.调用，不用挂载脚本
        public static void Click()
        {

        }
	}

}
