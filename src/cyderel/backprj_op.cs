/*
 * Shows and hides the "BackprjUI" panel, loading it only once and reusing it afterwards. active
 * loads the panel if go is empty, then gives it unit scale, puts it at (35, -35, 0) and moves it
 * to the end of its sibling list. inactive hides it by zeroing its scale. Unlike the other *_op
 * classes, reuse is decided by go being null, not by cancall.
 */
using UnityEngine;


using UnityEngine.UI;


namespace cyderel
{
    public class backprj_op : MonoBehaviour
    {
        private static volatile backprj_op instance = null; //声明一个实例  
        private static object lockHelper = new object(); //声明一块（锁、小黑屋、厕所）  

        public static int cancall = 0;
        public static string test = string.Empty;
        public static backprj_op Instance
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    //分开判断可以提高效率，避免每次都进入该区域（类似厕所）排队  
                    lock (lockHelper) //厕所门口排队  
                    {
                        if (instance == null) //双保险（开门看下，确认里面没人，或者说加塞）  
                        {
                            instance = new backprj_op();
                        }
                    }
                }
                return instance;
            }
        }

        private void sdf()
        {

        }


        private static GameObject go;
        private static GameObject go1;
        private static string _xmlPath;

        public static void active()
        {
            // Unity's overloaded == also treats a destroyed object as null, so a panel destroyed
            // elsewhere is reloaded here.
            if (go == null)
            {
                go = AssetBundleManager.Instance.GetName("BackprjUI");
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(35, -35, 0f);
            }
            else
            {
                // A reused panel gets the same scale and position as a fresh one, undoing the zero
                // scale set by inactive.
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(35, -35, 0f);
            }
            // Last sibling is drawn last in a UI hierarchy, so the panel appears above its
            // siblings.
            go.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Called by Unity when a backprj_op component is destroyed; it only resets the shared
        /// flag.
        /// </summary>
        private void OnDestroy()
        {
            cancall = 0;
        }

        /// <summary>
        /// The panel is kept rather than destroyed, so the next active reuses it.
        /// </summary>
        public static void inactive()
        {
            cancall = 0;
            if (go != null)
            {
                go.transform.localScale = new Vector3(0, 0, 0);
            }

        }



        public static void create()
        {
        }
    }
}
