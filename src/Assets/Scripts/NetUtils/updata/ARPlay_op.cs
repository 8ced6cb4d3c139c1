/*
 * Starts and stops scene preview. active notes which play button is present, loads the ARPlayUI
 * overlay and tags it with needsave, uuid, synchro and name values. It then sets the play state,
 * initializes ActionController with the project path, routes UUID lookups to SetUUIDObj, hides the
 * edit gizmo and fires the onScan actions for the target image. inactive undoes this: it
 * re-enables the top frame button, restores the play button's sprite and colour, sets the play
 * state back to init, unloads and reloads the scene, restores links and deletes the overlay.
 * arplay and uiObj are static state set by active, so inactive needs a prior active.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CommonComponent;

/// <summary>
/// 预览打开方法
/// </summary>
namespace cyderel
{
    public class ARPlay_op : MonoBehaviour
    {

        private static volatile ARPlay_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;
        private static GameObject uiObj;

        public static string test = string.Empty;

        public static ARPlay_op Instance
        {
            get
            {
                //提示弹窗时，通过点击cancall为0保证界面只打开一个
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new ARPlay_op();
                        }
                    }
                }
                return instance;
            }
        }
        #region 预览使用到的变量
        /// <summary>
        /// 虚拟摄像机,预览时相机姿态需保持一致
        /// </summary>
        static GameObject UUIDObj;
        /// <summary>
        /// 预览播放按钮
        /// </summary>
        private static GameObject arplay;
        /// <summary>
        /// 预览操作按钮
        /// </summary>
        private static string arplayName;
        #endregion
        //对应操作设置为static 可以用类名直接.调用
        public static void active()
        {
            if (cancall == 0)
            { 
                //判断目前按钮名称是否为播放按钮
                if (GameObject.Find("Hint_op") != null)
                {
                    arplay = GameObject.Find("Hint_op").gameObject;
                    arplayName = "Hint_op";
                }
                else
                {
                    if (GameObject.Find("ARPlay_op") != null)
                    {
                        arplay = GameObject.Find("ARPlay_op").gameObject;
                        arplayName = "ARPlay_op";
                    }
                }
                cancall = 1;
                //AB包载入
                uiObj = AssetBundleManager.Instance.GetName("ARPlayUI");
                //自适应画布
                uiObj.transform.localScale = Vector3.one;
                uiObj.transform.localPosition = Vector3.zero;
                RectTransform rect = uiObj.transform.GetComponent<RectTransform>();
                rect.anchorMin = new Vector2(0, 0);
                rect.anchorMax = new Vector2(1f, 1f);
                rect.offsetMax = new Vector2(0, 0);
                rect.offsetMin = new Vector2(0, 0);
                //动画打开
                StartScript.insert_value(uiObj, "needsave", "true");
                // Each opening gets a new GUID, so every overlay carries a distinct uuid value.
                StartScript.insert_value(uiObj, "uuid", Guid.NewGuid().ToString());
                StartScript.insert_value(uiObj, "synchro", "false");
                StartScript.insert_value(uiObj, "name", uiObj.name);
                uiObj.GetComponent<ARPlayUI>().Init();
                HierarchyUI.Instance.topFrameButton.enabled = false;
                Hitinfo.is_Play = PlayType.play;
                //初始化基础信息
                ActionController.Instance.InitGlobalData(EditProjectUI.btn_path);
                //执行预览命令
                ActionController._FindTargetObjWithUUIDDelegate = null;
                ActionController._FindTargetObjWithUUIDDelegate += SetUUIDObj;
                //隐藏编辑状态下操作按钮
                if(Hitinfo.Instance != null)
                {
                    // The edit gizmo is shrunk to zero and its move, scale and rotation targets
                    // are cleared, so editing handles cannot act on objects during preview.
                    Hitinfo.Instance.tra.transform.localScale = Vector3.zero;
                    Hitinfo.Instance.tra.GetComponent<scaleControl>().target_obj = null;
                    Hitinfo.Instance.tra.GetComponent<PosControl>().target_obj = null;
                    Hitinfo.Instance.tra.GetComponent<rotationControl>().target_obj = null;
                }
                //判断预览时将场景中自身或模型自身的交互动作执行，就地锚点需执行
                ActionController.Instance.Check(ActionController.Instance.m_ActionMap[ActionController.ActionMap.onScan], "识别图", EditProjectUI.btn_path);
            }
                
        }
        /// <summary>
        /// 预览执行交互事件时有按钮等物体的交互事件
        /// </summary>
        /// <param name="uuid">预览点击识别图找到的子物体的uuid</param>
        /// <returns></returns>
        public static GameObject SetUUIDObj(string uuid)
        {
            UUIDObj = GameObject.Find("ParentObj").gameObject;
            foreach (Transform obj in UUIDObj.transform)
            {
                foreach (Transform child in obj.transform)
                {
                    if (child.name.Contains("uuid:") && child.name.Contains(uuid))//成员对象
                    {
                        return obj.gameObject;
                    }
                }

            }
            return null;
        }
        //对应操作设置为static 可以用类名直接.调用
        public static void inactive()
        {
            cancall = 0;
            string temptrigger = string.Empty;
            // The value depends only on the Hitinfo flags, not on go, so each pass gives the same
            // result, chosen in the order move, rotation, scale.
            foreach (GameObject go in SceneUI.Instance.createList)
            {
                if (Hitinfo.is_move == true)
                {
                    temptrigger = "Move_op";
                }
                else if (Hitinfo.is_rotation == true)
                {
                    temptrigger = "Rotation_op";
                }
                else if (Hitinfo.is_scale == true)
                {
                    temptrigger = "Scale_op";
                }
            }
            HierarchyUI.Instance.topFrameButton.enabled = true;
            arplay.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Prefabs/Play");
            arplay.GetComponent<Image>().color = Color.white;
            Hitinfo.is_Play = PlayType.init;//停止预览
            // The preview scene is unloaded before xml_to_scene_op reloads the saved scene file,
            // so changes made during preview are dropped.
            xml_to_scene.unload();//清空构件
            test_global._a("cyderel.xml_to_scene_op", "active", null);//重新加载正式运行下的场景文件
            //退出预览时连线列表恢复构件连线为正式运行前的准备
            if (ARCompileUI.Instance)
            {
                ARCompileUI.Instance.GetLink();
            }
            StartScript.GetDelect(uiObj, null);
        }

        /// <summary>
        /// Whenever a component of this type is destroyed, cancall goes back to 0 so active can run
        /// again.
        /// </summary>
        void OnDestroy()
        {
            cancall = 0;
        }

        //对应操作设置为静态 用类名直接.调用，不用挂载脚本
        public static void Click()
        {

        }
    }

}
