/*
 * Loads the "ProgressBarUI_ar" panel once per active/inactive cycle, stretched to fill its parent
 * but scaled to zero, so it starts invisible. inactive destroys it and clears cancall.
 */
using UnityEngine;

namespace cyderel
{
    public class ar_post_op : MonoBehaviour
    {
        private static volatile ar_post_op instance = null; //声明一个实例  
        private static object lockHelper = new object(); //声明一块（锁、小黑屋、厕所）  

        public static int cancall = 0;
        public static string test = string.Empty;
        public static ar_post_op Instance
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
                            instance = new ar_post_op();
                        }
                    }
                }
                return instance;
            }
        }
         private static GameObject uiObj;

         public static void active()
         {
             // Guarded by cancall so a second active cannot load a second panel.
             if (cancall == 0)
             {
                 cancall = 1;
                 uiObj = AssetBundleManager.Instance.GetName("ProgressBarUI_ar");
                 // Zero offsets with anchors from (0,0) to (1,1) make the panel cover its parent
                 // exactly.
                 RectTransform rect3 = uiObj.transform.GetComponent<RectTransform>();
                 rect3.offsetMax = new Vector2(0, 0);
                 rect3.offsetMin = new Vector2(0, 0);
                 rect3.anchorMax = new Vector2(1, 1);
                 rect3.anchorMin = new Vector2(0, 0);



                 // Zero scale keeps the panel invisible after loading; nothing in this class
                 // scales it back up.
                 uiObj.transform.localScale = Vector3.zero;
             }
         }
        /// <summary>
        /// Clears the flag and destroys the panel, so the next active loads a new one.
        /// </summary>
        public static void inactive()
        {
            cancall = 0;
            GameObject.Destroy(uiObj);
        }

        public static void Click()
        {



        }
        
    }
}
