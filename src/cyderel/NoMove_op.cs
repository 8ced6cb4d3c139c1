/*
 * Turns off all three edit modes. active() sets Hitinfo.is_move, is_rotation and is_scale to false
 * and clears forwardCamera.fc_test. It then sets cancall to 1, so later calls return without doing
 * anything until inactive() resets the flag.
 */
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class NoMove_op : MonoBehaviour
    {
        public NoMove_op() { }
        //-------进入 退出
        private volatile static NoMove_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static NoMove_op Instance//NoMove_op
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new NoMove_op();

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
                // Once set, this blocks repeated active() calls until inactive() runs.
                cancall = 1;
                forwardCamera.fc_test = false;
                Hitinfo.is_move = false;
                Hitinfo.is_rotation = false;
                Hitinfo.is_scale = false;
            }
            else
            {
                return;
            }
        }
        public static void inactive()
        {
            cancall = 0;
        }
        public static string test = string.Empty;
        public static int cancall = 0;//防止频繁触发调用函数
        static GameObject uiObj;

        public static void Click()
        {

        }
    }
}
