/*
 * Loads the "Text3DUI" panel once per active/inactive cycle and pins it to the middle of its
 * parent's right edge. create then calls Create on the Text3DUI component of the scene object
 * found by that name. inactive destroys the panel and clears cancall, and destroying any Text_op
 * component clears the flag too.
 */
using UnityEngine;


using UnityEngine.UI;


namespace cyderel
{
    public class Text_op : MonoBehaviour
    {
        private static volatile Text_op instance = null; //声明一个实例  
        private static object lockHelper = new object(); //声明一块（锁、小黑屋、厕所）  

        public static int cancall = 0;
        public static string test = string.Empty;
        public static Text_op Instance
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
                            instance = new Text_op();
                        }
                    }
                }
                return instance;
            }
        }


        private static GameObject go;
        private static GameObject go1;

        private static string _xmlPath;

        public static void active()
        {
            // Only the first call after a reset loads the panel; while cancall is 1, active does
            // nothing.
            if(cancall == 0){
                Debug.Log(1);
                cancall = 1;
                go = AssetBundleManager.Instance.GetName("Text3DUI");

                go.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);


                RectTransform rect3 = go.transform.GetComponent<RectTransform>();
                rect3.offsetMax = new Vector2(0, 0);
                // With offsetMax at (0,0) and offsetMin at (-248,-141), the panel is 248 wide and
                // 141 tall. Setting the anchors afterwards keeps that size.
                rect3.offsetMin = new Vector2(-248, -141);
                rect3.anchorMax = new Vector2(1, 0.5f);
                // Both anchors sit at (1, 0.5), the middle of the parent's right edge. The
                // following anchoredPosition then moves the pivot 218.1 units up from that point.
                rect3.anchorMin = new Vector2(1, 0.5f);
                rect3.anchoredPosition = new Vector2(0, 218.1f);
                
            }
        }

        /// <summary>
        /// Unity calls this when a Text_op component is destroyed, and it resets the static flag
        /// shared with active.
        /// </summary>
        private void OnDestroy()
        {
            cancall = 0;
        }

        public static void inactive()
        {
            cancall = 0;
            GameObject.Destroy(go);

        }



        /// <summary>
        /// Needs an active GameObject named exactly "Text3DUI" that carries a Text3DUI component;
        /// otherwise Find returns null and GetComponent throws.
        /// </summary>
        public static void create()
        {
            GameObject.Find("Text3DUI").GetComponent<Text3DUI>().Create();
        }
    }
}
