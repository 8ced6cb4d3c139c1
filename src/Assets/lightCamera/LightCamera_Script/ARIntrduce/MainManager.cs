/*
 * Acts as the scene-wide singleton that holds the render camera, the four menus, the variable
 * panels, the component, line and graph lists, and the node prefabs. Awake registers the instance
 * and takes the camera from lightCamera.fc. Update repaints node images while no line is being
 * drawn. GetID hands out increasing IDs as strings. CreateNodeButton adds a row to a component
 * panel and resizes the panel. CreateNode then binds NodeData to that row's left or right Node.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and read through Instance, for example by Menu_Add.AddInputNode.
    /// </summary>
    public static MainManager _instance;

    /// <summary>
    /// 主渲染摄像机
    /// </summary>
    public Camera _camera;

    public GameObject eventObj;

    public Menu_Line menu_line;

    public Menu_Component menu_component;
    
    public Menu_Graph menu_graph;

    public Menu_Add menu_add;

    public VariableManagerPanel variableManagerPanel;
    public PublicVariableManagerPanel publicVariableManagerPanel;
    public SetVariablePanel setVariablePanel;

    /// <summary>
    /// 组件所有节点
    /// </summary>
    public List<G_Component> componentList = new List<G_Component>();

    public List<Line> lineList = new List<Line>();

    public List<Graph> graphList = new List<Graph>();
    /// <summary>
    /// 组件父类
    /// </summary>
    public Transform components;

    /// <summary>
    /// 线父类
    /// </summary>
    public Transform lines;

    /// <summary>
    /// 图父类
    /// </summary>
    public Transform graphs;

    /// <summary>
    /// ID最大值
    /// </summary>
    public int maxID = 1000000;

    public GameObject NodePrefab;

    public GameObject leftNodePrefab;

    public GameObject rightNodePrefab;

    public static MainManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        _camera = lightCamera.fc.GetComponent<Camera>();

    }

    void Update()
    {
        // While LineManager.Instance.isLine is false, every left and right node image of every
        // component is set back to white each frame, so any other colour only lasts while a line
        // is being drawn.
        if (!LineManager.Instance.isLine)
        {
            for (int i = 0; i < MainManager.Instance.componentList.Count; i++)
            {
                for (int j = 0; j < MainManager.Instance.componentList[i].leftNodeList.Count; j++)
                {
                    MainManager.Instance.componentList[i].leftNodeList[j].gameObject.transform.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1);
                }

                for (int j = 0; j < MainManager.Instance.componentList[i].rightNodeList.Count; j++)
                {
                    MainManager.Instance.componentList[i].rightNodeList[j].gameObject.transform.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1);
                }
            }
        }

    }

    /// <summary>
    /// 关闭所有菜单
    /// </summary>
    public void CloseAllMenu()
    {
        menu_line.Close();
        // Menu_Add.Close also closes Menu_Component, so that menu is closed twice here.
        menu_component.Close();
        menu_graph.Close();
        menu_add.Close();
    }

    /// <summary>
    /// Pre-increments before converting, so with the starting value 1000000 the first call returns
    /// "1000001" and the next "1000002".
    /// </summary>
    public string GetID()
    {
        return (maxID += 1).ToString();
    }

    #region 创建节点按钮
    //创建节点按钮  _count：有多少个节点
    public GameObject CreateNodeButton(Transform parent, int _count)
    {
        //实例化节点NodePrefab（父类Component）
        GameObject nodeObj = GameObject.Instantiate(NodePrefab);

        nodeObj.transform.SetParent(parent);

        // The panel height grows with the row count. For example, with a prefab 30 high and _count
        // 2, the panel becomes 119 by 54 + 2 * 30.4 = 114.8, and the new row is placed at y = -38
        // - 60 = -98.
        parent.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(119, 54 + _count * (NodePrefab.GetComponent<RectTransform>().rect.size.y + 0.4f));
		nodeObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -38 - _count * NodePrefab.GetComponent<RectTransform>().rect.size.y);
		
        nodeObj.transform.localScale = Vector3.one;

        // The collider copies the new size, and its offset moves its centre down by half the
        // height (for example -57.4 for 114.8), so it follows the panel as it grows downward.
        parent.GetComponent<BoxCollider2D>().size = parent.GetComponent<RectTransform>().sizeDelta;

        parent.GetComponent<BoxCollider2D>().offset = new Vector2(0, -parent.GetComponent<RectTransform>().sizeDelta.y / 2);
		// The parent must have a child named HintImage; it is hidden as soon as a row is added.
		parent.gameObject.transform.Find("HintImage").gameObject.SetActive(false);
        return nodeObj;
    }
    /// <summary>
    /// 创建逻辑结点的按钮
    /// </summary>
    public Node CreateNode(NodeType type, GameObject _nodeObj, NodeData data = null)
    {
        Node node = null;

        var nodeText = _nodeObj.transform.Find("Text").GetComponent<Text>();

        // The label is only filled when it is still empty. On this path data is dereferenced, so
        // callers must pass data whenever the text is blank.
        if (string.IsNullOrEmpty(nodeText.text))
        {
            if (EditProjectUI.is_mr)
            {
                nodeText.text = data.nodeName;
            }
            else
            {
                // Outside MR mode, a node named "扫描" is shown as "初始摄像机"; every other name is
                // shown unchanged.
                if (data.nodeName == "扫描")
                {
                    nodeText.text = "初始摄像机";

                }
                else
                {
                    nodeText.text = data.nodeName;

                }
                
            }

        }

        //左节点
        if (type == NodeType.Left)
        {
            node = _nodeObj.transform.Find("LeftButton").GetComponent<Node>();
            // When data is null, the Node is returned without an id or data and its button is left
            // in its current active state.
            if (data != null)
            {
                node.id = data.id;
                node.data = data;
                _nodeObj.transform.Find("LeftButton").gameObject.SetActive(true);
            }
        }
        else //右
        {
            node = _nodeObj.transform.Find("RightButton").GetComponent<Node>();
            if (data != null)
            {
                node.id = data.id;
                node.data = data;

                _nodeObj.transform.Find("RightButton").gameObject.SetActive(true);
            }
        }

        return node;
    }
    #endregion
}
