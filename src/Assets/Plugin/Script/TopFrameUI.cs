/*
 * Builds a collapsible button tree under Mask/Grid from template buttons. Awake loads the control
 * list from ControlData.txt, and Start then builds the fixed "控制" branch from it. Init is called
 * later to sync one branch per HierarchyUI parent with its current children. It adds a drag button
 * for each new child, renames existing ones and removes buttons whose child is gone. typeDic,
 * destroyDic and destroyButDic carry this mapping between Init calls. Each drag button gets a
 * NodesOnDrag holding its target object and a ComponentType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using HighlightingSystem;
using UnityEngine.EventSystems;

public class TopFrameUI : MonoBehaviour
{
    //场景按钮
    public Button sceneButton;
    /// <summary>
    /// Set to this component's own GameObject in Awake; all template lookups are relative to it.
    /// </summary>
    public GameObject parentGO;
    //节点集合
    public Dictionary<string, List<GameObject>> typeDic = new Dictionary<string, List<GameObject>>();
    //层级数据
    public Dictionary<GameObject, List<GameObject>> destroyDic = new Dictionary<GameObject, List<GameObject>>();
    /// <summary>
    /// Maps each scene object to the child button created for it, so the button can be renamed or
    /// destroyed later.
    /// </summary>
    public Dictionary<GameObject, GameObject> destroyButDic = new Dictionary<GameObject, GameObject>();
    /// <summary>
    /// Scratch list for entries to drop from a typeDic list, filled and cleared within one Init
    /// pass.
    /// </summary>
    private List<GameObject> destroyObjList = new List<GameObject>();
    //显示UGUI节点的列表
    private GameObject grid;
    /// <summary>
    /// Inactive templates found under Mask/Grid: prefabBut for headers, sonBut for leaf items,
    /// Group as the container that holds one branch's children.
    /// </summary>
    private Button prefabBut;
    private Button sonBut;
    private GameObject Group;
    private ComponentType type;

    private List<Data> dataList = new List<Data>();
    public bool isBo = false;

    /// <summary>
    /// Last instance to run Awake; other scripts reach this panel through it.
    /// </summary>
    public static TopFrameUI Instance;

    public Menu_Component menu_Component;

    private void Awake()
    {
        Instance = this;
        parentGO = this.gameObject;
        // These paths must exist under this object, or Find returns null and Awake throws.
        grid = parentGO.transform.Find("Mask/Grid").gameObject;
        prefabBut = parentGO.transform.Find("Mask/Grid/prefabBut").GetComponent<Button>();
        sonBut = parentGO.transform.Find("Mask/Grid/sonBut").GetComponent<Button>();
        Group = parentGO.transform.Find("Mask/Grid/Group").gameObject;

        // Clicking the scene button turns viewport updating back on, switches AssistUI to the 3D
        // camera and re-enables ARPlay_op if that object exists.
        sceneButton.onClick.AddListener(()=>
        {
            test_global._a("cyderel.Graphical_op", "inactive");

            GameObject.Find("Scene").GetComponent<update_viewport>().enabled = true;

            GameObject.Find("AssistUI").GetComponent<Camera_qiehuan>().camera_3d();

            if (null != GameObject.Find("ARPlay_op"))
            {
                GameObject.Find("ARPlay_op").GetComponent<Button>().interactable = true;
            }
            
        });


        isBo = false;
        // Without the file, dataList stays empty and SetControl builds only the "控制" header and
        // its empty group.
        if (File.Exists(EditProjectUI.btn_path + "Data/ControlData.txt"))
        {
            string json = File.ReadAllText(EditProjectUI.btn_path + "Data/ControlData.txt", Encoding.UTF8);

            dataList = JsonMapper.ToObject<List<Data>>(json);
        }
        Hitinfo.is_Play = PlayType.stop;
    }

    void Start()
    {
        SetControl();
    }

    void Update()
    {
        
    }


    /// <summary>
    /// Creates the "控制" header with its group, then one sub-header and group for each Data that has
    /// a strS list, and one sonBut leaf per string. Leaves get a NodesOnDrag with no target object
    /// and type Control.
    /// </summary>
    public void SetControl()
    {
        GameObject Obj = GameObject.Instantiate(prefabBut.gameObject);
        Obj.transform.Find("Text").GetComponent<Text>().text = "控制";
        Obj.transform.SetParent(grid.transform);
        GameObject Obj2 = GameObject.Instantiate(Group);
        Obj2.transform.SetParent(grid.transform);
        Obj.transform.Find("Image2").gameObject.SetActive(true);
        Obj.transform.Find("Image1").gameObject.SetActive(false);
        Obj.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The group's new visibility is read before the icons flip, so Image2 showing means
            // the branch is about to open.
            Obj2.SetActive(Obj.transform.Find("Image2").gameObject.activeSelf);
            Obj.transform.Find("Image1").gameObject.SetActive(!Obj.transform.Find("Image1").gameObject.activeSelf);
            Obj.transform.Find("Image2").gameObject.SetActive(!Obj.transform.Find("Image2").gameObject.activeSelf);
            // Recomputes the outer group's height after the toggle so the layout grows or shrinks
            // to fit.
            StartCoroutine(posIE(Obj2));
        });
        Obj.SetActive(true);

        foreach (Data data in dataList)
        {
            // Entries with a null strS are skipped entirely and get no button.
            if (data.strS != null)
            {
                GameObject Obj_ = GameObject.Instantiate(prefabBut.gameObject);
                Obj_.transform.Find("Text").GetComponent<Text>().text = data.name;
                // Shifts text and both icons 7 units right to indent the second level; leaves
                // below use the sub-header's text x plus 12.
                Obj_.transform.Find("Text").gameObject.transform.localPosition = new Vector3(Obj_.transform.Find("Text").gameObject.transform.localPosition.x + 7, Obj_.transform.Find("Text").gameObject.transform.localPosition.y);
                Obj_.transform.Find("Image1").gameObject.transform.localPosition = new Vector3(Obj_.transform.Find("Image1").gameObject.transform.localPosition.x + 7, Obj_.transform.Find("Image1").gameObject.transform.localPosition.y);
                Obj_.transform.Find("Image2").gameObject.transform.localPosition = new Vector3(Obj_.transform.Find("Image2").gameObject.transform.localPosition.x + 7, Obj_.transform.Find("Image2").gameObject.transform.localPosition.y);
                Obj_.transform.SetParent(Obj2.transform);
                GameObject Obj_2 = GameObject.Instantiate(Group);
                Obj_2.transform.SetParent(Obj2.transform);
                Obj_.transform.Find("Image2").gameObject.SetActive(true);
                Obj_.transform.Find("Image1").gameObject.SetActive(false);
                Obj_.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Obj_2.SetActive(Obj_.transform.Find("Image2").gameObject.activeSelf);
                    Obj_.transform.Find("Image1").gameObject.SetActive(!Obj_.transform.Find("Image1").gameObject.activeSelf);
                    Obj_.transform.Find("Image2").gameObject.SetActive(!Obj_.transform.Find("Image2").gameObject.activeSelf);
                    // Resizes the outer Obj2 rather than Obj_2, because opening a sub-branch
                    // changes how tall the whole "控制" branch must be.
                    StartCoroutine(posIE(Obj2));
                });
                Obj_.SetActive(true);
                foreach (string strO in data.strS)
                {
                    GameObject Obj_3 = GameObject.Instantiate(sonBut.gameObject);
                    Obj_3.transform.Find("Text").GetComponent<Text>().text = strO;
                    Obj_3.transform.Find("Text").gameObject.transform.localPosition = new Vector3(Obj_.transform.Find("Text").gameObject.transform.localPosition.x + 12, Obj_.transform.Find("Text").gameObject.transform.localPosition.y);
                    Obj_3.transform.SetParent(Obj_2.transform);
                    Obj_3.AddComponent<NodesOnDrag>();
                    Obj_3.GetComponent<NodesOnDrag>().GO = null;
                    Obj_3.GetComponent<NodesOnDrag>().type = ComponentType.Control;
                    Obj_3.SetActive(true);
                }
                // Sub-group height is one leaf height per string, e.g. a 30-unit sonBut and 4
                // strings give 120.
                Obj_2.GetComponent<LayoutElement>().minHeight = sonBut.GetComponent<RectTransform>().rect.size.y * data.strS.Count;
            }
        }
    }

    //控制UI展开与缩放位置计算
    public IEnumerator posIE(GameObject obj2)
    {
        Vector3 maxPos = new Vector3();
        float minHeight = 0;
        foreach (Transform gameObj in obj2.transform)
        {
            if (gameObj.gameObject.activeSelf)
            {
                maxPos = gameObj.GetComponent<RectTransform>().anchoredPosition;
                minHeight = gameObj.GetComponent<LayoutElement>().minHeight;
                yield return 1;
            }
        }

        obj2.GetComponent<LayoutElement>().minHeight = -maxPos.y + (minHeight / 2);
    }


    /// <summary>
    /// Loads project data only when data.txt exists and playback is stopped, then forces the
    /// stopped state before rebuilding the tree.
    /// </summary>
    public void Init()
    {
        if (File.Exists(EditProjectUI.btn_path + "data.txt") && Hitinfo.is_Play == PlayType.stop)
        {
            TopFrame.Instance.Load();

        }
        Hitinfo.is_Play = PlayType.stop;

        File.WriteAllText(Application.dataPath + "/ControlData.txt", JsonMapper.ToJson(dataList));

        //遍历控制UI的列表节点
        foreach (HierarchyUI.OnObj onObj in HierarchyUI.Instance.onObjList)
        {

            // The "天气" parent never gets a branch.
            if (onObj.PareObj.name != "天气")
            {
                //类型父节点
                if (typeDic.ContainsKey(onObj.PareObj.name) == false)
                {
                    GameObject Obj = GameObject.Instantiate(prefabBut.gameObject);
                    Obj.transform.Find("Text").GetComponent<Text>().text = onObj.PareObj.name;
                    Obj.transform.SetParent(grid.transform);
                    GameObject Obj2 = GameObject.Instantiate(Group);
                    Obj2.transform.SetParent(grid.transform);
                    Obj.transform.Find("Image2").gameObject.SetActive(true);
                    Obj.transform.Find("Image1").gameObject.SetActive(false);
                    Obj.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Obj.transform.Find("Image1").gameObject.SetActive(!Obj.transform.Find("Image1").gameObject.activeSelf);
                        Obj.transform.Find("Image2").gameObject.SetActive(!Obj.transform.Find("Image2").gameObject.activeSelf);
                        Obj2.SetActive(Obj.transform.Find("Image1").gameObject.activeSelf);
                    });
                    Obj.SetActive(true);
                    Obj.GetComponent<Button>().enabled = false;
                    typeDic.Add(onObj.PareObj.name, new List<GameObject> { Obj, Obj2 });
                }

                List<GameObject> objList = typeDic[onObj.PareObj.name];
                //当节点被隐藏或被删除则执行
                foreach (GameObject obj in objList)
                {
                    //通过比较节点Obj与父物体下所有子物体的判断是否被隐藏或删除，能确保节点对应子物体，若子物体
                    //被销毁，则当前Obj为NULL,即可确定该节点应被删除
                    if ((onObj.ButObjList.Contains(obj) == false) && destroyDic.ContainsKey(obj))
                    {
                        foreach (GameObject gameO in destroyDic[obj])
                        {
                            if (gameO != null)
                            {
                                menu_Component.component = gameO.GetComponent<G_Component>();
                                menu_Component.DeleteComponent();
                            }
                        }
                        destroyDic.Remove(obj);
                        // destroyButDic and destroyDic are filled together at creation, so the
                        // button lookup holds for every key that passes the check above.
                        GameObject.Destroy(destroyButDic[obj]);
                        destroyButDic.Remove(obj);
                        destroyObjList.Add(obj);
                    }
                }
                //移除被删除的节点
                foreach (GameObject gameO in destroyObjList)
                {
                    objList.Remove(gameO);
                }
                destroyObjList.Clear();

                //有节点产生则执行
                foreach (GameObject obj in onObj.ButObjList)
                {
                    // Any child present re-enables the header button that was disabled at
                    // creation.
                    objList[0].GetComponent<Button>().enabled = true;
                    if (objList.Contains(obj) == false)
                    {
                        //子节点（产生的节点）
                        GameObject Obj = GameObject.Instantiate(sonBut.gameObject);
                        Obj.transform.SetParent(objList[1].transform);
                        Obj.transform.Find("Text").GetComponent<Text>().text = StartScript.GetName(obj);
                        destroyDic.Add(obj, new List<GameObject>());

                        Obj.GetComponent<Button>().interactable = true;
                        // The parent object's name selects the ComponentType for the drag button;
                        // under "AR模板" the child's own name picks Link, ImgText or Button. An
                        // unlisted name keeps whatever type the previous child set.
                        switch (onObj.PareObj.name)
                        {
                            case "图片": type = ComponentType.Texture; break;
                            case "物体": type = ComponentType.Model; break;
                            case "字体": type = ComponentType.objText; break;
                            case "视频": type = ComponentType.Video; break;
                            case "音频": type = ComponentType.Audio; break;
                            case "灯光": type = ComponentType.Light; break;
                            case "特效": type = ComponentType.Particle; break;
                            case "AR模板":
                                if (obj.name.Contains("LinkButton"))
                                {
                                    type = ComponentType.Link;
                                }
                                else if (obj.name.Contains("ContentImage"))
                                {
                                    type = ComponentType.ImgText;
                                }
                                else
                                {
                                    type = ComponentType.Button;
                                }
                                break;

                            default: break;
                        }
                        Obj.AddComponent<NodesOnDrag>();
                        Obj.GetComponent<NodesOnDrag>().GO = obj;
                        Obj.GetComponent<NodesOnDrag>().type = type;

                        Obj.SetActive(true);

                        destroyButDic.Add(obj, Obj);
                        objList.Add(obj);
                    }
                    //若该节点已装载则更新
                    else
                    {
                        if (destroyButDic.ContainsKey(obj))
                            destroyButDic[obj].transform.Find("Text").GetComponent<Text>().text = StartScript.GetName(obj);
                    }
                }

                // Count minus the header and group gives the child rows, e.g. 5 entries is 3 rows,
                // or 90 for a 30-unit sonBut.
                objList[1].GetComponent<LayoutElement>().minHeight = sonBut.GetComponent<RectTransform>().rect.size.y * (objList.Count - 2);
                typeDic[onObj.PareObj.name] = objList;
            }
        }

        // An index past the end is clamped to the last sibling, which UGUI draws above its earlier
        // siblings.
        transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount);
        RotationNode.instance.Init();
    }

}
