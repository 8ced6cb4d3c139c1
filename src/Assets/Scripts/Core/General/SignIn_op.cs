/*
 * active runs Select_project_window_Bg_op.active and then all_project.Instance.SetUrl, and sets
 * cancall to 1. A repeated call goes through inactive and runs them again, so every call performs
 * both steps.
 */
using UnityEngine;

namespace cyderel
{
    /// <summary>Opens the in-editor sign-in window (all_project) with its addresses and the remembered account.</summary>
    public class SignIn_op : MonoBehaviour
    {
        private static volatile SignIn_op instance = null;
        private static object lockHelper = new object();

        public static int cancall = 0;
        public static SignIn_op Instance
        {
            get
            {
                // The first access to Instance also resets cancall to 0. The lock and the second
                // null check ensure that racing threads create only one instance.
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new SignIn_op();
                        }
                    }
                }
                return instance;
            }
        }

        public static void active()
        {
            if (cancall == 0)
            {
                cancall = 1;
                Select_project_window_Bg_op.active();
                all_project.Instance.SetUrl();
            }
            else
            {
                inactive();
                active();
            }
        }

        public static void inactive()
        {
            cancall = 0;
        }
    }
}
