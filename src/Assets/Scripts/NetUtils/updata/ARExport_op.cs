/*
 * Opens the AR export panel from the asset bundle through static calls that need no attached
 * script. On the first active, while cancall is 0, it loads ARExportUI, stretches it over its
 * parent, starts it at zero scale, moves it to the last sibling slot under its parent and plays
 * its DOTween animation forward. While cancall is 1, active brings the open panel to the front
 * again, or reloads it if the object has been destroyed. inactive clears cancall and destroys the
 * panel, so the next active loads a fresh copy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// AR包导出打开方法
/// </summary>
namespace cyderel
{
    public class ARExport_op : MonoBehaviour
    {

        private static volatile ARExport_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;
        
        private static GameObject uiObj;

        public static string test = string.Empty;

        /// <summary>
        /// Lazily creates a single instance under a double-checked lock, and resets cancall to 0
        /// only when that first instance is created.
        /// </summary>
        public static ARExport_op Instance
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
                            instance = new ARExport_op();
                        }
                    }
                }
                return instance;
            }
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void active()
        {
            if (cancall == 0)
            {
                cancall = 1;
                //AB包载入
                uiObj = AssetBundleManager.Instance.GetName("ARExportUI");
                //自适应画布
                RectTransform rect = uiObj.transform.GetComponent<RectTransform>();
                // Zero offsets with anchors from (0,0) to (1,1) make the panel exactly cover its
                // parent.
                rect.offsetMax = new Vector2(0, 0);
                rect.offsetMin = new Vector2(0, 0);
                rect.anchorMax = new Vector2(1f, 1f);
                rect.anchorMin = new Vector2(0, 0f);
                // The panel starts collapsed at zero scale before its DOTween animation is played
                // forward.
                uiObj.transform.localScale = Vector3.zero;
                // The child count of the object named Canvas is passed as the index, which is at
                // or past the last slot, so the panel is moved to the end of its siblings and
                // drawn above them.
                uiObj.transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount);
                //动画打开
                uiObj.GetComponent<DOTweenAnimation>().DOPlayForward();
                
            }else
            {
                // uiObj can be null while cancall is still 1, for example after the panel was
                // destroyed without inactive; in that case it is rebuilt exactly as in the first
                // branch.
                if(uiObj != null)
                {
                    //已打开界面则置顶
                    //防止点击按钮后原界面遮挡操作界面
                    uiObj.transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount);
                    uiObj.GetComponent<DOTweenAnimation>().DOPlayForward();
                }else
                {
                    uiObj = AssetBundleManager.Instance.GetName("ARExportUI");
                    //自适应画布
                    RectTransform rect = uiObj.transform.GetComponent<RectTransform>();
                    rect.offsetMax = new Vector2(0, 0);
                    rect.offsetMin = new Vector2(0, 0);
                    rect.anchorMax = new Vector2(1f, 1f);
                    rect.anchorMin = new Vector2(0, 0f);
                    uiObj.transform.localScale = Vector3.zero;
                    uiObj.transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount);
                    //动画打开
                    uiObj.GetComponent<DOTweenAnimation>().DOPlayForward();
                }
            }
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void inactive()
        {
            // The flag is cleared before destroying, so the next active takes the load branch.
            cancall = 0;
            Destroy(uiObj);
        }

        //对应操作设置为static 可以用类名直接.调用
        public static void Click()
        {

        }
    }

}
