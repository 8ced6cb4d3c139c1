/*
 * Context menu for a graph component. Open places it at the mouse inside the central window, and
 * GetButton and SetButtonActive then enable or grey out entries based on the component,
 * MainManager's current event object and whether SelectFrame holds a selection. Each action
 * handler calls into the stored G_Component or the selection, then calls Close, which hides the
 * menu and clears the stored component. MergeComponent moves all selected components from one
 * graph into a newly created graph sized to fit them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Menu_Component : MonoBehaviour
{
    /// <summary>
    /// Set by Open and cleared by Close, so any handler that uses it must read it before calling
    /// Close.
    /// </summary>
    public G_Component component; //发起的icon

    public GameObject backObj;
    //菜单按钮
    public GameObject button_addNode;
    public GameObject button_deleteNode;
    public GameObject button_compileNode;
    public GameObject button_upNode;
    public GameObject button_downNode;
    public GameObject button_delect;
    public GameObject button_deleteAllSel;
    public GameObject button_mergeComponent;
    //赋值最大位置
    Vector2 PosMax;
    /// <summary>
    /// PosObj is the central window whose rect bounds the menu; it and PosMax are recomputed on
    /// every Open.
    /// </summary>
    GameObject PosObj;
    /// <summary>
    /// MergeComponent instantiates this prefab and expects a Graph component with icon, Container
    /// and data on it.
    /// </summary>
    public GameObject graph_Prefab;
    void Start()
    {

    }

    //打开菜单
    public void Open(G_Component component)
    {
        //设置菜单坐标
        //获取中间窗口父类
        PosObj = TopFrameUI.Instance.parentGO;
        //设置最大赋值
        PosMax = new Vector2(PosObj.transform.position.x + PosObj.GetComponent<RectTransform>().rect.size.x / 2 - this.GetComponent<RectTransform>().rect.size.x, PosObj.transform.position.y - PosObj.GetComponent<RectTransform>().rect.size.y / 2 + this.GetComponent<RectTransform>().rect.size.y);
        //如果菜单栏在窗口内
        if (Input.mousePosition.x <= PosMax.x && Input.mousePosition.y>=PosMax.y)
        {
            // PosMax is the furthest right and lowest position that keeps the menu inside the
            // window, treating the menu's position as its top-left corner. For example, a window
            // centred at x 500 with width 800 and a 200-wide menu gives PosMax.x = 500 + 400 - 200
            // = 700.
            transform.position = Input.mousePosition;
        }
        //如果菜单栏超出窗口下侧
        if(Input.mousePosition.x <= PosMax.x && Input.mousePosition.y < PosMax.y)
        {
            // The mouse is too low, so the menu keeps the mouse x but is lifted to the lowest
            // allowed y.
            transform.position =new Vector2( Input.mousePosition.x,PosMax.y);
        }
        //如果菜单栏超出窗口右侧
        if (Input.mousePosition.x > PosMax.x && Input.mousePosition.y >= PosMax.y)
        {
            // The mouse is too far right, so the menu is pulled back to the rightmost allowed x
            // and keeps the mouse y.
            transform.position = new Vector2(PosMax.x,Input.mousePosition.y);
        }
                
        // This runs before SetActive(true), so this menu ends up shown even if CloseAllMenu hides
        // it too.
        MainManager.Instance.CloseAllMenu();
        GetButton(component);
        gameObject.SetActive(true);
        this.component = component;
        // With a selection, the bulk delete and merge entries become usable and the add entry's
        // CanvasGroup is left as it was. Without one, add is shown at full strength and the bulk
        // entries are faded and stop taking clicks.
        if (SelectFrame.Instance.selectGameObjectList.Count > 0)
        {
            SetButtonActive(button_deleteAllSel.GetComponent<CanvasGroup>(), true);
            SetButtonActive(button_mergeComponent.GetComponent<CanvasGroup>(), true);
        }
        else
        {
            SetButtonActive(button_addNode.GetComponent<CanvasGroup>(), true);
            SetButtonActive(button_deleteAllSel.GetComponent<CanvasGroup>(), false);
            SetButtonActive(button_mergeComponent.GetComponent<CanvasGroup>(), false);
        }
    }

    /// <summary>
    /// Sets clickability and text colour of the add, delete, up, down and compile entries. Disabled
    /// entries get grey 123/255 and enabled ones the lighter 197/255.
    /// </summary>
    public void GetButton(G_Component component)
    {
        // Adding needs an animator object whose name lacks the marker text. The add entry also has
        // its ActionEvent switched off here, so it cannot fire at all.
        if (component.animatorObj == null || component.animatorObj.name.Contains("识别图"))
        {
            button_addNode.GetComponent<Button>().interactable = false;
            button_addNode.GetComponent<ActionEvent>().enabled = false;
            button_addNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);
        }
        else if (component.animatorObj != null && !component.animatorObj.name.Contains("识别图"))
        {
            button_addNode.GetComponent<Button>().interactable = true;
            button_addNode.GetComponent<ActionEvent>().enabled = true;
            button_addNode.transform.Find("Text").GetComponent<Text>().color = new Color(1f * 197 / 255, 1f * 197 / 255, 1f * 197 / 255);
        }

        // Node entries are disabled when there is no current event object, or when the component's
        // animator object carries the marker name.
        if (MainManager.Instance.eventObj == null || (component.animatorObj != null && component.animatorObj.name.Contains("识别图")))
        {
            button_deleteNode.GetComponent<Button>().interactable = false;
            button_deleteNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);

            button_upNode.GetComponent<Button>().interactable = false;
            button_upNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);

            button_downNode.GetComponent<Button>().interactable = false;
            button_downNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);

            button_compileNode.GetComponent<Button>().interactable = false;
            button_compileNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);
        }
        else if (MainManager.Instance.eventObj != null)
        {
            //如果目标是NodeIcon
            if (component.animatorObj != null)
            {
                // Any component with an animator object reaching this branch enables all four node
                // entries.
                button_deleteNode.GetComponent<Button>().interactable = true;
                button_deleteNode.transform.Find("Text").GetComponent<Text>().color = new Color(1f * 197 / 255, 1f * 197 / 255, 1f * 197 / 255);

                button_upNode.GetComponent<Button>().interactable = true;
                button_upNode.transform.Find("Text").GetComponent<Text>().color = new Color(1f * 197 / 255, 1f * 197 / 255, 1f * 197 / 255);

                button_downNode.GetComponent<Button>().interactable = true;
                button_downNode.transform.Find("Text").GetComponent<Text>().color = new Color(1f * 197 / 255, 1f * 197 / 255, 1f * 197 / 255);

                button_compileNode.GetComponent<Button>().interactable = true;
                button_compileNode.transform.Find("Text").GetComponent<Text>().color = new Color(1f * 197 / 255, 1f * 197 / 255, 1f * 197 / 255);
            }
            //如果目标是NodeBo
            else if (MainManager.Instance.eventObj.GetComponent<Event_Component>().isBo)
            {
                // For an event object flagged isBo, compile is the only node entry left usable.
                button_deleteNode.GetComponent<Button>().interactable = false;
                button_deleteNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);

                button_upNode.GetComponent<Button>().interactable = false;
                button_upNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);

                button_downNode.GetComponent<Button>().interactable = false;
                button_downNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);

                button_compileNode.GetComponent<Button>().interactable = true;
                button_compileNode.transform.Find("Text").GetComponent<Text>().color = new Color(1f * 197 / 255, 1f * 197 / 255, 1f * 197 / 255);
            }
            //如果在空白处
            else
            {
                // There is no animator object and the event object is not isBo, so all four node
                // entries stay disabled.
                button_deleteNode.GetComponent<Button>().interactable = false;
                button_deleteNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);

                button_upNode.GetComponent<Button>().interactable = false;
                button_upNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);

                button_downNode.GetComponent<Button>().interactable = false;
                button_downNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);

                button_compileNode.GetComponent<Button>().interactable = false;
                button_compileNode.transform.Find("Text").GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255);
            }
        }
    }

    //关闭菜单
    public void Close()
    {
        // The menu is hidden first, and then the stored component is dropped.
        gameObject.SetActive(false);
        component = null;
    }

    /// <summary>
    /// Enabled entries are fully opaque and receive clicks. Disabled ones fade to 30% alpha and let
    /// raycasts pass through, so they cannot be clicked.
    /// </summary>
    private void SetButtonActive(CanvasGroup group, bool isActive)
    {
        if (isActive)
        {
            group.alpha = 1f;
            group.blocksRaycasts = true;
        }
        else
        {
            group.alpha = 0.3f;
            group.blocksRaycasts = false;
        }
    }

    //添加组件
    public void AddComponent(GameObject go)
    {
        // The component is handed to the Menu_Add on backObj before Close clears the field.
        backObj.GetComponent<Menu_Add>().Open(component,go);
        Close();
    }

    public void DeleteComponent()
    {
        // Delete runs on the stored component while it is still set.
        component.Delete();
        Close();
    }

    //删除节点
    public void DeleteNode()
    {
        // Node actions work on MainManager's current event object; without one the menu just
        // closes.
        if(MainManager.Instance.eventObj != null)
        {
            component.DeleteNode(MainManager.Instance.eventObj);
        }
        Close();
    }

    //修改节点
    public void ComponentNode()
    {
        if (MainManager.Instance.eventObj != null)
        {
            // This uses the same guard as DeleteNode, and the edit itself is delegated to the
            // component.
            component.ComponentNode(MainManager.Instance.eventObj);
        }
        Close();
    }
    public void UPNode()
    {
        if (MainManager.Instance.eventObj != null)
        {
            // The component moves the event object's node up; DownNode below mirrors this.
            component.UPNode(MainManager.Instance.eventObj);
        }
        Close();
    }
    //下节点
    public void DownNode()
    {
        if (MainManager.Instance.eventObj != null)
        {
            component.DownNode(MainManager.Instance.eventObj);
        }
        Close();
    }

    public void DeleteSelectComponent()
    {
        // This always deletes index 0, so the loop ends only if each Delete removes its own entry
        // from the selection list.
        while (SelectFrame.Instance.selectGameObjectList.Count > 0)
        {
            SelectFrame.Instance.selectGameObjectList[0].GetComponent<G_Component>().Delete();
        }
        // The selection is then replaced with a fresh empty list.
        SelectFrame.Instance.selectGameObjectList = new List<GameObject>();
        Close();
    }

    public void MergeComponent()
    {
        // The menu closes first. From here on only the selection is used, and the early return
        // below leaves the menu closed.
        Close();

        // The first selected component's graph is the reference. A null graph means the components
        // sit at top level.
        Graph graph = SelectFrame.Instance.selectGameObjectList[0].GetComponent<G_Component>().graph;
        //检查是否在同一个图内
        foreach (GameObject target in SelectFrame.Instance.selectGameObjectList)
        {
            if (target.GetComponent<G_Component>().graph != graph)
            {
                // If the selection spans different graphs, the merge stops here with nothing
                // changed.
                return;
            }
        }

        //在同一个图内则合并组件
        List<Node> nodeList = new List<Node>();
        // Gathers every input and output node of the selected components into one list.
        for (int i = 0; i < SelectFrame.Instance.selectGameObjectList.Count; i++)
        {
            G_Component component = SelectFrame.Instance.selectGameObjectList[i].GetComponent<G_Component>();
            for (int row = 0; row < component.leftNodeList.Count; row++)
            {
                nodeList.Add(component.leftNodeList[row]);
            }
            for (int row = 0; row < component.rightNodeList.Count; row++)
            {
                nodeList.Add(component.rightNodeList[row]);
            }
        }

        // A line is cut when either of its ends lies outside the gathered nodes, since it would
        // cross the new graph's border. Lines joining two selected components are kept.
        List<Line>  deleteLines= new List<Line>();
        for (int i = 0; i < nodeList.Count; i++)
        {
            for (int j = 0; j < nodeList[i].lines.Count; j++)
            {
                if (!nodeList.Contains(nodeList[i].lines[j].node_start) 
                    || !nodeList.Contains(nodeList[i].lines[j].node_end))
                {
                    deleteLines.Add(nodeList[i].lines[j]);
                }
            }
        }
        // Lines are deleted in a second pass, so the nodes' line lists are not altered while they
        // are being scanned.
        for (int j=0;j<deleteLines.Count;j++)
        {
            deleteLines[j].Delete();
        }

        //创建新组件
        GameObject go = GameObject.Instantiate(graph_Prefab);
        Graph newGraph = go.GetComponent<Graph>();
        // The new graph is registered with MainManager before it is named and placed.
        MainManager.Instance.graphList.Add(newGraph);

        // The new graph gets a fresh id and a name built from it; for example, id 7 gives "Graph
        // 7", which is also shown on its icon.
        newGraph.id = MainManager.Instance.GetID();
        newGraph.data.id = newGraph.id;
        newGraph.data.name = "Graph " + newGraph.id;

        newGraph.icon.name_text.text = newGraph.data.name;
        //新建图添加在场景或者已有图中
        if (graph == null)
        {
            // For a top-level selection, the new graph goes under the scene's graph root.
            go.transform.SetParent(MainManager.Instance.graphs);
        }
        else
        {
            // In the nested case, the new graph becomes a child of the old one, linked both ways
            // in the objects and in their saved data. The selected components also leave the old
            // container and its id list.
            go.transform.SetParent(graph.Container.transform);
            newGraph.parent_graph = graph;
            newGraph.data.parent_graph = graph.id;
            newGraph.parent_graph.child_graph.Add(newGraph);
            newGraph.parent_graph.data.child_graph.Add(newGraph.id);

            for (int i = 0; i < SelectFrame.Instance.selectGameObjectList.Count; i++)
            {
                graph.Container.componentList.Remove(SelectFrame.Instance.selectGameObjectList[i].GetComponent<G_Component>());
                graph.data.componentList.Remove
                    (SelectFrame.Instance.selectGameObjectList[i].GetComponent<G_Component>().id);
            }
        }

        //图最大范围
        float left_x, right_x, down_y, up_y;
        // The bounds start from the first selected component. Each component is treated as
        // anchored at its top centre, spanning x ± width/2 and running from y down to y − height.
        // For example, (100, 50) with size (80, 40) gives left 60, right 140, down 10, up 50.
        RectTransform rt = SelectFrame.Instance.selectGameObjectList[0].GetComponent<RectTransform>();
        left_x = rt.anchoredPosition.x - rt.sizeDelta.x / 2;
        right_x = rt.anchoredPosition.x + rt.sizeDelta.x / 2;
        down_y = rt.anchoredPosition.y - rt.sizeDelta.y;
        up_y = rt.anchoredPosition.y;
        //计算所有选中图组件中的最大范围
        for (int i = 0; i < SelectFrame.Instance.selectGameObjectList.Count; i++)
        {
            // The loop widens the bounds; index 0 is checked again but cannot change them.
            RectTransform goRT = SelectFrame.Instance.selectGameObjectList[i].GetComponent<RectTransform>();
            if (goRT.anchoredPosition.x - goRT.sizeDelta.x / 2 < left_x)
            {
                left_x = goRT.anchoredPosition.x - goRT.sizeDelta.x / 2;
            }
            if (goRT.anchoredPosition.x + goRT.sizeDelta.x / 2 > right_x)
            {
                right_x = goRT.anchoredPosition.x + goRT.sizeDelta.x / 2;
            }
            if (goRT.anchoredPosition.y - goRT.sizeDelta.y < down_y)
            {
                down_y = goRT.anchoredPosition.y - goRT.sizeDelta.y;
            }
            if (goRT.anchoredPosition.y > up_y)
            {
                up_y = goRT.anchoredPosition.y;
            }
        }
        //设置新图坐标以及大小
        go.GetComponent<RectTransform>().anchoredPosition = new Vector3(left_x - 10, up_y + 10);
        // The graph is placed 10 units left of and above the bounds, and its container adds 10 on
        // every side. Adding a component at (200, 0) with size (60, 30) to the example gives left
        // 60, right 230, down −30, up 50, so position (50, 60) and size (190, 100).
        newGraph.Container.GetComponent<RectTransform>().sizeDelta =
            new Vector2(Mathf.Abs(right_x - left_x) + 20, Mathf.Abs(down_y - up_y) + 20);

        //将所有选中组件添加到新图中
        for (int i = 0; i < SelectFrame.Instance.selectGameObjectList.Count; i++)
        {
            G_Component component = SelectFrame.Instance.selectGameObjectList[i].GetComponent<G_Component>();

            // Each component moves into the new container, and both its object and its data now
            // point at the new graph.
            newGraph.Container.Add_Component(component);

            newGraph.data.componentList.Add(component.id);
            component.graph = newGraph;
            component.data.graphID = newGraph.id;
        }

        // Position and size are saved to data only after the components are added and the
        // container is sized.
        newGraph.data.x = go.transform.localPosition.x;
        newGraph.data.y = go.transform.localPosition.y;
        newGraph.data.width = newGraph.Container.GetComponent<RectTransform>().sizeDelta.x;
        newGraph.data.height = newGraph.Container.GetComponent<RectTransform>().sizeDelta.y;

        foreach (Node node in nodeList)
        {
            // Nodes of the merged components now report the new graph as well.
            node.graph = newGraph;
        }
        // Clearing the selection ends the merge.
        SelectFrame.Instance.CancelAllSelect();
    }
}
