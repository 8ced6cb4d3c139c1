/*
 * Loads a "ProgressBarUI" panel, names it "Scene_to_xml", centres it at 335 by 143 and starts its
 * scene_to_xml component by calling go() on it. First it closes an open PositionNode. While
 * cancall is 1, a repeat call only recreates the panel if it was destroyed and then reorders it
 * among its siblings, without calling go() again. inactive destroys the panel and clears the flag.
 */
using UnityEngine;


using UnityEngine.UI;


namespace cyderel
{
    public class scene_to_xml_op : MonoBehaviour
    {
        private static volatile scene_to_xml_op instance = null; //声明一个实例  
        private static object lockHelper = new object(); //声明一块（锁、小黑屋、厕所）  

        public static int cancall = 0;
        public static string test = string.Empty;
        public static scene_to_xml_op Instance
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
                            instance = new scene_to_xml_op();
                        }
                    }
                }
                return instance;
            }
        }

        public static GameObject go;
        private bool short_xml = true;

        public static void active()
        {
            // Checked before the flag, so an open PositionNode is closed on every call, including
            // repeat calls.
            if (PositionNode.instance != null && PositionNode.instance.gameObject.activeSelf)
            {
                PositionNode.instance.Close();
            }

            if (cancall == 0)
            {
                
                cancall = 1;

                go = AssetBundleManager.Instance.GetName("ProgressBarUI");
                // The rename lets the GameObject.Find("Scene_to_xml") below locate this panel. If
                // another active object already has that name, Find may return that one instead.
                go.name = "Scene_to_xml";
                RectTransform rect3 = go.transform.GetComponent<RectTransform>();
                go.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                rect3.offsetMax = new Vector2(54.1f, 21.1f);
                rect3.offsetMin = new Vector2(-54.1f, -21.1f);
                rect3.anchorMax = new Vector2(0.5f, 0.5f);
                rect3.anchorMin = new Vector2(0.5f, 0.5f);
                // The offsets first make the panel 108.2 by 42.2 (54.1 - (-54.1) and 21.1 -
                // (-21.1)). Setting sizeDelta last replaces that with 335 by 143, which is the
                // final size around the centre anchor.
                rect3.sizeDelta = new Vector2(335f, 143f);

                // go() is called on the component only in this branch, once per active/inactive
                // cycle.
                GameObject.Find("Scene_to_xml").GetComponent<scene_to_xml>().go();

                

                
            }
            else
            {
                // Unity's == treats a destroyed panel as null, so a panel destroyed elsewhere is
                // loaded again with the same name and layout.
                if(go == null)
                {
                    go = AssetBundleManager.Instance.GetName("ProgressBarUI");
                    go.name = "Scene_to_xml";
                    RectTransform rect3 = go.transform.GetComponent<RectTransform>();
                    go.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    rect3.offsetMax = new Vector2(54.1f, 21.1f);
                    rect3.offsetMin = new Vector2(-54.1f, -21.1f);
                    rect3.anchorMax = new Vector2(0.5f, 0.5f);
                    rect3.anchorMin = new Vector2(0.5f, 0.5f);
                    rect3.sizeDelta = new Vector2(335f, 143f);
                }
                // The panel's index among its own siblings is set to its parent's index among the
                // parent's siblings. If the parent is the third child (index 2), the panel moves
                // to index 2.
                go.transform.SetSiblingIndex(go.transform.parent.transform.GetSiblingIndex());
            }
        }
        /// <summary>
        /// Clears the flag and destroys the panel, so the next active loads and starts a new one.
        /// </summary>
        public static void inactive()
        {
            cancall = 0;
            GameObject.Destroy(go);
            
        }

    }
}
