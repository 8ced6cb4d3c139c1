/*
 * active() runs the "active" method of cyderel.scene_to_xml_op through test_global.InvokeStatic
 * and then sets scene_to_xml.is_save to true, but only while cancall is 0. create() calls Create
 * on the Text3DUI component of the object named "Text3DUI". inactive() sets cancall to 0 and
 * destroys uiObj.
 */
using DG.Tweening;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class Hint_op : MonoBehaviour
    {
        public Hint_op() { }
        //-------进入 退出
        private volatile static Hint_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static Hint_op Instance//Hint_op
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new Hint_op();

                    }
                }
                return instance;
            }
        }
        #endregion
        public static void active()
        {
            if (cancall == 0)
            {
                // The target type and method are passed as strings, so renaming scene_to_xml_op or
                // its active method breaks this call without a compile error.
                test_global.InvokeStatic("cyderel.scene_to_xml_op", "active", null);
                scene_to_xml.is_save = true;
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
        static GameObject uiObj;
        public static string test = string.Empty;
        /// <summary>
        /// Starts unsignaled (false), so any thread that waits on it blocks until some code calls
        /// Set.
        /// </summary>
        public static ManualResetEvent eventManual = new ManualResetEvent(false);
        public static int cancall = 0;//防止频繁触发调用函数
        static string _xmlPath;

        public static void create()
        {
            // GameObject.Find only returns active objects, so "Text3DUI" must be active in the
            // scene when this runs.
            GameObject.Find("Text3DUI").GetComponent<Text3DUI>().Create();
        }
    }
}
