/*
 * Turns a palette item into a draggable node: pressing spawns a labelled copy of
 * TopFrame.Instance.component_model under the NodesComponent panel, dragging moves it with the
 * mouse, and releasing destroys it. Update tests each frame during a drag whether the mouse is
 * over the panel's drop area, storing the answer in isBo. On release over that area, OnPointerUp
 * builds the before and after condition JSON strings for Control and Model items and passes them
 * to TopFrame.Instance.AddModel. dragState is the shared phase flag: -3 after Awake, -1 on press,
 * 0 while dragging, 1 on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NodesOnDrag : MonoBehaviour, IDragHandler,IPointerDownHandler,IPointerUpHandler
{
    //组件类型
    public ComponentType type;

    /// <summary>
    /// True when the last drag-time check found the mouse inside the drop area; OnPointerUp reads
    /// it to decide whether a node is added.
    /// </summary>
    private bool isBo;
    //三维物体
    public GameObject GO;
    //路径
    public string path;
    /// <summary>
    /// Only the value 0, set by OnDrag, makes Update run the hit test; the other values just mark
    /// the phase.
    /// </summary>
    private float dragState;

    private Texture2D _texture;

    private GameObject prefabObj;
    private GameObject nodesPanel;
    private void Awake()
    {
        nodesPanel = GameObject.Find("NodesComponent");
        _texture = new Texture2D(100,100);

        dragState = (-1) * 3;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // A plain click never reaches OnDrag, so isBo keeps the false set on press and the release
        // adds nothing.
        if(dragState == 0)
        {
            ScreenToViewportPoint();
        }
    }
    /// <summary>
    /// Converts the mouse and two corners of the panel rect to viewport space with the camera on
    /// lightCamera.fc, then checks with strict comparisons that the mouse lies between them.
    /// </summary>
    public void ScreenToViewportPoint()
    {
        Vector3 mousePoint = lightCamera.fc.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition);
        Vector3 pos = nodesPanel.GetComponent<RectTransform>().position;
        Vector2 myRect = nodesPanel.GetComponent<RectTransform>().rect.size;

        // The left edge moves 213 units inward, so that strip of the panel does not count.
        // Example: panel at (500,300) with size 400x200 gives corners (513,200) and (700,400).
        Vector3 pos1 = new Vector3(pos.x - myRect.x / 2 + 213, pos.y - myRect.y / 2);
        Vector3 pos2 = new Vector3(pos.x + myRect.x / 2, pos.y + myRect.y / 2);

        Vector3 minPoint = lightCamera.fc.GetComponent<Camera>().ScreenToViewportPoint(pos1);

        Vector3 maxPoint = lightCamera.fc.GetComponent<Camera>().ScreenToViewportPoint(pos2);

        //比较
        if(minPoint.x<mousePoint.x && maxPoint.x > mousePoint.x && minPoint.y < mousePoint.y && maxPoint.y > mousePoint.y)
        {
            isBo = true;
        }
        else
        {
            isBo = false;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Setting 0 turns on the per-frame hit test in Update.
        dragState = 0f;
        prefabObj.transform.position = Input.mousePosition;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // isBo is cleared on every press so the result of an earlier drag cannot carry over to
        // this release.
        dragState = (-1) * 1;
        isBo = false;
        // Only one preview exists at a time: if a child named "New Game Object" is already
        // present, this press destroys it and creates nothing.
        if(null == nodesPanel.transform.Find("New Game Object"))
        {
            switch (type)
            {
                case ComponentType.Button:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    // The label is a type prefix plus this palette item's own Text, so every case
                    // uses the same prefab and differs only in the prefix.
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "按钮："+transform.Find("Text").GetComponent<Text>().text;
                    break;
                case ComponentType.Model:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "模型：" +transform.Find("Text").GetComponent<Text>().text ;
                    break;
                case ComponentType.Audio:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "音频：" + transform.Find("Text").GetComponent<Text>().text;
                    break;
                case ComponentType.Video:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "视频：" + transform.Find("Text").GetComponent<Text>().text;
                    break;
                case ComponentType.ImgText:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "图文内容：" + transform.Find("Text").GetComponent<Text>().text;
                    break;
                case ComponentType.Link:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "链接：" + transform.Find("Text").GetComponent<Text>().text;
                    break;
                case ComponentType.Texture:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "图片：" + transform.Find("Text").GetComponent<Text>().text;
                    break;
                case ComponentType.Light:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "灯光：" + transform.Find("Text").GetComponent<Text>().text;
                    break;
                case ComponentType.Particle:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "特效：" + transform.Find("Text").GetComponent<Text>().text;
                    break;
                case ComponentType.Control:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "控制：" + transform.Find("Text").GetComponent<Text>().text;
                    break;
                case ComponentType.objText:
                    prefabObj = Instantiate(TopFrame.Instance.component_model);
                    prefabObj.transform.Find("Text").GetComponent<Text>().text = "文字：" + transform.Find("Text").GetComponent<Text>().text;
                    break;
                default:
                    break;
            }
            // This name is what the check in OnPointerDown looks for on the next press.
            prefabObj.name = "New Game Object";
            prefabObj.transform.SetParent(nodesPanel.transform);
            prefabObj.GetComponent<RectTransform>().position =Input.mousePosition;
        }
        else
        {
            Destroy(nodesPanel.transform.Find("New Game Object").gameObject);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Setting 1 stops the hit test, so isBo keeps the value from the last drag frame.
        dragState = 1f;
        string m_beforeTerm = string.Empty;
        string m_afterTerm = string.Empty;

        // Only the Control case fills content; every other type reaches AddModel with an empty
        // string.
        string content = string.Empty;
        //删除画出来的对象
        Destroy(prefabObj);

        if (isBo)
        {
            m_beforeTerm = string.Empty;
            m_afterTerm = string.Empty;

            switch (type)
            {
                case ComponentType.Control:
                    //前判断节点变化
                    content = transform.Find("Text").GetComponent<Text>().text;
                    // The before-condition is a one-element JSON array holding the node label from
                    // GetControl, e.g. "循环执行" gives [{"type":1,"nodeName":"循环：1次"}]; the
                    // after-condition always names the node "结束".
                    m_beforeTerm = "[{\"type\":1,\"nodeName\":\"" + GetControl(content) + "\"}]";
                    m_afterTerm = "[{\"type\":1,\"nodeName\":\"结束\"}]";
                    break;
                case ComponentType.Model:
                    //判断识别图
                    if(GO.name == "识别图")
                    {
                        //后置条件
                        m_afterTerm = "[{\"type\":1,\"nodeName\":\"扫描\"}]";
                    }
                    else
                    {
                        if(m_beforeTerm != string.Empty)
                        {
                            m_beforeTerm = m_beforeTerm + "]";
                        }

                        if(null!=GO.GetComponent<OBJ>())
                        {
                            // Both paths pass through StartScript.WindowsToIOS before the Replace,
                            // so their separators match and the project root
                            // EditProjectUI.btn_path can be cut off, leaving a project-relative
                            // path.
                            path = StartScript.WindowsToIOS(GO.GetComponent<OBJ>().objPath).Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
                        }
                        else if(null!=GO.GetComponent<fbxObj>())
                        {
                            path = StartScript.WindowsToIOS(GO.GetComponent<fbxObj>().path).Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
                        }

                        else if(GO.name == "示例模型")
                        {
                            //示例模型
                            path = "\\Model\\IdentifyCube\\IdentifyCube.obj";
                        }

                        //json操作
                        //获取文件下的uuid
                        foreach (Transform tran in GO.transform)
                        {
                            // Only direct children are scanned; each child whose name contains
                            // "uuid:" registers that uuid with the relative path in NeedJson.
                            if (tran.name.Contains("uuid:"))
                            {
                                NeedJson.Instance.SetPathList(tran.name.Replace("uuid:", string.Empty), path);
                            }
                        }

                    }
                   
                    break;
                default:
                    break;
            }
            //根据布尔值决定
            TopFrame.Instance.AddModel(content, GO, type, m_beforeTerm, m_afterTerm);
        }
    }

    /// <summary>
    /// 根据组件名传输控制方法
    /// </summary>
    public string GetControl(string _strName)
    {
        string str = string.Empty;
        switch (_strName)
        {
            case "并行执行":
                str = "并行";
                break;
            case "顺序执行":
                str = "顺序";
                break;
            case "循环执行":
                str = "循环：1次";
                break;
            case "定时执行":
                str = "定时：1秒";
                break;
            case "全真后执行":
                str = "全真";
                break;
            case "全假后执行":
                str = "全假";
                break;
            case "都执行":
                str = "都执行";
                break;
            case "至少有一个真就执行":
                str = "至少有一个真";
                break;
            case "大于某值执行":
                str = "大于：1执行";
                break;
            case "小于某值执行":
                str = "小于：1执行";
                break;
            case "等于某值执行":
                str = "等于：1执行";
                break;
            case "加计算":
                str = "加计算";
                break;
            case "减计算":
                str = "减计算";
                break;
            case "乘计算":
                str = "乘计算";
                break;
            case "除计算":
                str = "除计算";
                break;
        }
        return str;
    }

}
