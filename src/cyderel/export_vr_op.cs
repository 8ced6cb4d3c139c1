/*
 * Drives an export panel pair ("exportUI" and "vr2UI") and the save-then-export sequence behind
 * it. active builds both panels, wires their buttons and plays the export panel's tween forward;
 * calling it while already open destroys both and rebuilds them. Release runs vr, which opens a
 * save dialog through SaveFile. The static OnEvent handler then runs export_vr and export_vr2 on
 * the export panel, detaches itself and opens the chosen path. vr_copy takes the text of vr2UI's
 * "url" child, passes it to go_open and copies it to the clipboard.
 */
using UnityEngine;
using UnityEngine.Events;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

using UnityEngine.UI;
using DG.Tweening;




using System.Drawing;









namespace cyderel
{
    public class export_vr_op : MonoBehaviour
    {
        private static volatile export_vr_op instance = null; //声明一个实例  
        private static object lockHelper = new object(); //声明一块（锁、小黑屋、厕所）  

        public static int cancall = 0;
        public static string test = string.Empty;
        public static export_vr_op Instance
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
                            instance = new export_vr_op();
                        }
                    }
                }
                return instance;
            }
        }

        private static GameObject uiObj;
        private static GameObject uiObj2;

        private static UnityAction abo;
        public static void active()
        {
            bool isStart = true;
            if (cancall == 0)
            {
                cancall = 1;
                // Placed at the parent's local origin.
                uiObj = AssetBundleManager.Instance.GetName("exportUI");
                uiObj.transform.localPosition = new Vector3(0, 0, 0);
                #region 第二个uiObj
                uiObj2 = AssetBundleManager.Instance.GetName("vr2UI");


                // Anchors from (0,0) to (1,1) with zero offsets and a zero sizeDelta stretch the
                // second panel over its whole parent.
                RectTransform rect3 = uiObj2.transform.GetComponent<RectTransform>();
                rect3.offsetMax = new Vector2(0, 0);
                rect3.offsetMin = new Vector2(0, 0);
                rect3.anchorMin = new Vector2(0, 0);
                rect3.anchorMax = new Vector2(1, 1);
                rect3.sizeDelta = new Vector2(0, 0);
                #endregion
                //export_VR
                uiObj.transform.FindChild("export_VR").GetComponent<Button>().interactable = false;
                // The button is made non-interactable just before this, so its listener only runs
                // if other code re-enables it. It shows "export_VRCon" and hides "export_VR2Con".
                uiObj.transform.FindChild("export_VR").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        uiObj.transform.FindChild("export_VRCon").gameObject.SetActive(true);
                        uiObj.transform.FindChild("export_VR2Con").gameObject.SetActive(false);
                        isStart = true;
                    });
                // Release starts the save flow and plays the panel's tween backwards in the same
                // click.
                uiObj.transform.FindChild("Release").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        vr(uiObj.transform.FindChild("Release").gameObject);
                        uiObj.GetComponent<DOTweenAnimation>().DOPlayBackwards();
                    });
                #region 第二个uiObj事件
                // The click handler comes from EventTriggerListener on the "btn" child of vr2UI's
                // "Image" and receives that GameObject.
                EventTriggerListener.Get(uiObj2.transform.FindChild("Image").FindChild("btn").gameObject).onClick += vr_copy;
                #endregion

                // The tween is restarted and then played forward, so each build animates in from
                // its start.
                uiObj.GetComponent<DOTweenAnimation>().DORestart(false);
                uiObj.GetComponent<DOTweenAnimation>().DOPlayForward();

            }
            else
            {
                // Both panels are destroyed and cancall is cleared, so the recursive active takes
                // the first branch and rebuilds. The recursion is one level deep.
                if (null != uiObj)
                {
                    GameObject.Destroy(uiObj);
                }
                if (null != uiObj2)
                {
                    GameObject.Destroy(uiObj2);
                }


                cancall = 0;
                active();
            }
        }

        public static void vr_copy(GameObject go)
        {
            // The panel's tween is played backwards first, then the "url" text is handed to
            // go_open on ParentObj.
            uiObj2.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            GameObject.Find("ParentObj").transform.GetComponent<go_open>().go_opens(uiObj2.transform.FindChild("url").GetComponent<Text>().text);


            // The TextEditor is a clipboard helper: SelectAll then Copy puts the same "url" text
            // on the system clipboard.
            TextEditor te = new TextEditor()
            {
                content = new GUIContent(uiObj2.transform.FindChild("url").GetComponent<Text>().text)
            };
            te.SelectAll(); te.Copy();
        }

        public static void vr(GameObject go)
        {
            SaveFile sf = new SaveFile();
            // OnEvent is a static event, so the handler stays attached until OnEvent removes it.
            // GetSaveFile gets an empty string.
            SaveFile.OnEvent += OnEvent;
            sf.GetSaveFile(string.Empty);
        }

        /// <summary>
        /// _file is the chosen save path; _fileName is not used here.
        /// </summary>
        public static void OnEvent(string _file, string _fileName)
        {
            string fd = string.Empty;
            fd = _file;
            // export_vr.run gets the path first, and export_vr2.run then runs through vr2 with a
            // null argument.
            uiObj.GetComponent<export_vr>().run(fd);
            vr2(null);
            // Removing the handler after it runs keeps it from staying attached and firing again
            // on a later save.
            SaveFile.OnEvent -= OnEvent;


            // The path is then opened through Application.OpenURL.
            Application.OpenURL(fd);

        }

        /// <summary>
        /// The GameObject argument is not used.
        /// </summary>
        public static void vr2(GameObject go)
        {
            uiObj.GetComponent<export_vr2>().run(null);
        }


        public static void ar(GameObject go)
        {
        }



        /// <summary>
        /// Only uiObj is destroyed here; cancall is cleared so the next active takes the build
        /// branch.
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
