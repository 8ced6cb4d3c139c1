/*
 * Switches the scene into the node-graph view and back. active() activates lightCamera.fc,
 * deactivates lightCamera.tc and calls UIScene.Instance.GetScene(). It then points the ARHelp_op
 * and Help_op toolbar buttons at NodeHelp_op and shows the "NodesComponent" panel, with
 * MouseManager.isThis set to true. inactive() hides that panel by zero scale, points the buttons
 * back at ARHelp_op and Help_op, and sets isThis to false. The static cancall flag and the cached
 * Obj are shared between the two methods, so the panel can be reused instead of loaded again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class Graphical_op : MonoBehaviour
    {
        public Graphical_op() { }
        //-------进入 退出
        private volatile static Graphical_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        /// <summary>
        /// Lazily creates the single instance with a check, a lock and a second check, so only one
        /// thread builds it.
        /// </summary>
        public static Graphical_op Instance//Graphical_op
        {
            get
            {
                if (instance == null)
                {
                    // Resetting cancall here means that, while no instance exists yet, the next
                    // active() takes the branch that loads a fresh panel.
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new Graphical_op();

                    }
                }
                return instance;
            }
        }
        #endregion
        public static void active()
        {
            lightCamera.fc.SetActive(true);
            lightCamera.tc.SetActive(false);
            UIScene.Instance.GetScene();

            // Each button is rebound only if its path exists; RemoveAllListeners runs first so
            // repeated calls leave one handler instead of stacking them.
            if (null != GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/ARHelp_op"))
            {
                GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/ARHelp_op").GetComponent<Button>().onClick.RemoveAllListeners();
                GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/ARHelp_op").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    test_global.InvokeStatic("cyderel.NodeHelp_op", "active", null);
                });
            }
            if (null != GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/Help_op"))
            {
                GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/Help_op").GetComponent<Button>().onClick.RemoveAllListeners();
                GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/Help_op").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    test_global.InvokeStatic("cyderel.NodeHelp_op", "active", null);
                });
            }
            // cancall is 0 until inactive() runs, so this branch loads "NodesComponent" from the
            // asset bundle each time it is taken.
            if (cancall == 0)
            {
                Obj = AssetBundleManager.Instance.GetName("NodesComponent");
                // offsetMax (0,-68) keeps the top edge 68 units below the parent's top, and
                // offsetMin (0,-1) puts the bottom edge 1 unit below the parent's bottom; the z of
                // each Vector3 is dropped when it converts to Vector2.
                Obj.GetComponent<RectTransform>().offsetMax = new Vector3(0f, -68f, 0f);
                Obj.GetComponent<RectTransform>().offsetMin = new Vector3(0f, -1f, 0f);
                Obj.transform.Find("Manager").GetComponent<MouseManager>().isThis = true;
                Obj.transform.localScale = Vector3.one;
                Obj.transform.Find("TopFrame").GetComponent<TopFrameUI>().Init();
            }
            else
            {
                // After the panel has been hidden once, this branch closes NodeHelp_op and reuses
                // the cached panel.
                test_global.InvokeStatic("cyderel.NodeHelp_op", "inactive", null);
                // The panel is reloaded only if the cached object has been destroyed.
                if (Obj == null)
                {
                    Obj = AssetBundleManager.Instance.GetName("NodesComponent");
                    Obj.GetComponent<RectTransform>().offsetMax = new Vector3(0f, -68f, 0f);
                    Obj.GetComponent<RectTransform>().offsetMin = new Vector3(0f, -1f, 0f);
                    Obj.transform.Find("Manager").GetComponent<MouseManager>().isThis = true;
                    Obj.transform.localScale = Vector3.one;
                }
                // Restores the scale that inactive() set to zero.
                Obj.transform.localScale = Vector3.one;
                Obj.transform.Find("Manager").GetComponent<MouseManager>().isThis = true;
                Obj.transform.Find("TopFrame").GetComponent<TopFrameUI>().Init();
            }
        }
        /// <summary>
        /// Hides the panel by scale rather than destroying it, so Obj stays cached for the next
        /// active().
        /// </summary>
        public static void inactive()
        {
            cancall = 1;
            if (Obj != null)
                Obj.transform.localScale = Vector3.zero;
            if (null != GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/ARHelp_op"))
            {
                GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/ARHelp_op").GetComponent<Button>().onClick.RemoveAllListeners();
                GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/ARHelp_op").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    test_global.InvokeStatic("cyderel.ARHelp_op", "active", null);
                });
            }
            if (null != GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/Help_op"))
            {
                GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/Help_op").GetComponent<Button>().onClick.RemoveAllListeners();
                GameObject.Find("SceneUI/ToolbarImage/Mask2/Grid/Help_op").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    test_global.InvokeStatic("cyderel.Help_op", "active", null);
                });
            }
            if (Obj != null)
                Obj.transform.Find("Manager").GetComponent<MouseManager>().isThis = false;
        }
        public static string test = string.Empty;
        /// <summary>
        /// In this class, 1 means inactive() has run and the next active() should reuse Obj.
        /// </summary>
        public static int cancall = 0;//防止频繁触发调用函数
        private static GameObject Obj;

        public static void Click()
        {

        }
    }
}
