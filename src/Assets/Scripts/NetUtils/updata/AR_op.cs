/*
 * Creates the anchor-in-place object ARUI once while cancall is 0. It tags the object through
 * StartScript with needsave, a fresh GUID, synchro and its name, sets its scale by mode, places it
 * at a fixed offset and attaches ARHitinfo. inactive clears the flag and destroys the object.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 就地锚点打开方法
/// </summary>
namespace cyderel
{
    public class AR_op : MonoBehaviour
    {

        private static volatile AR_op instance = null;
        private static object lockHelper = new object();
        public static int cancall = 0;

        private static GameObject uiObj;

        public static string test = string.Empty;
        
        public static AR_op Instance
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
                            instance = new AR_op();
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
                uiObj = AssetBundleManager.Instance.GetName("ARUI");
                StartScript.insert_value(uiObj, "needsave", "true");
                StartScript.insert_value(uiObj, "uuid", Guid.NewGuid().ToString());
                StartScript.insert_value(uiObj, "synchro", "false");
                StartScript.insert_value(uiObj, "name", uiObj.name);
                // In MR mode the object is shown at unit scale; otherwise it is created at zero
                // scale, so it exists but is not visible.
                if (EditProjectUI.is_mr == true)
                    uiObj.transform.localScale = Vector3.one;
                else
                    uiObj.transform.localScale = Vector3.zero;
                //自适应画布
                uiObj.transform.localPosition = new Vector3(35, -35, 0);
                //加入Hit信息的脚本
                uiObj.AddComponent<ARHitinfo>();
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

        //对应操作设置为static 可以用类名直接.调用
        public static void Click()
        {

        }
    }

}
