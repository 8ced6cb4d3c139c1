/*
 * The container is the expanded view of a Graph and holds its components. A left double-click,
 * meaning two clicks within time seconds, collapses it into the icon, and a right press opens the
 * graph menu. Update counts t_count down to zero to close the double-click window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Graph_Container : MonoBehaviour,IPointerClickHandler,IPointerDownHandler
{
    public Graph graph;
    public Graph_Icon graph_icon;
    public List<G_Component> componentList = new List<G_Component>();
    public Transform leftNodes, rightNodes;

    /// <summary>
    /// Set to time on the first left click and counted down to zero in Update. A second click while
    /// it is above zero counts as a double-click.
    /// </summary>
    private float t_count;
    private float time = 0.4f;

    private void Update()
    {
        if (t_count > 0)
        {
            t_count -= Time.deltaTime;
            if (t_count < 0)
            {
                t_count = 0;
            }
        }
    }

    public void Add_Component(G_Component g)
    {
        componentList.Add(g);
        g.transform.SetParent(transform);
        // Stored after reparenting, so the saved position is local to this container.
        g.data.x = g.transform.localPosition.x;
        g.data.y = g.transform.localPosition.y;
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.pointerId == -1)
        {
            // Example: a click at 0 s sets t_count to 0.4. A second click at 0.3 s finds 0.1 and
            // collapses the container. A second click at 0.5 s finds 0 instead and starts a new
            // window.
            if (t_count == 0)
            {
                t_count = time;
            }
            else if (t_count > 0)
            {
                t_count = 0;
                MainManager.Instance.CloseAllMenu();

                Hide();
                // Hide has already moved the nodes without redrawing. This call uses the default
                // isUpdate and so schedules the one-frame-delayed line redraw.
                graph.SetNodeTransform(graph_icon.leftNodes, graph_icon.rightNodes);
            }
        }
    }

    /// <summary>
    /// 显示的变为图标
    /// </summary>
    public void Hide()
    {
        // Collapses every child graph's container first, recursively, and marks each child as
        // closed, so nested contents are hidden as well.
        foreach (var item in graph.child_graph)
        {
            if (item.Container != this)
            {
                item.Container.Hide();
                item.isOpen = item.data.isOpen = 0;
            }
        }

        gameObject.SetActive(false);
        SetLineActive(false);
        graph.isOpen = graph.data.isOpen = 0;
        graph_icon.gameObject.SetActive(true);

        graph.SetNodeTransform(graph_icon.leftNodes, graph_icon.rightNodes, false);
        graph.SetLineActive(false);
    }

    /// <summary>
    /// 连线是否显示
    /// </summary>
    public void SetLineActive(bool isActive)
    {
        // Every line is redrawn even while being hidden, so its shape is current when it is next
        // shown.
        for (int i = 0; i < componentList.Count; i++)
        {
            for (int j = 0; j < componentList[i].leftNodeList.Count; j++)
            {
                for (int k = 0; k < componentList[i].leftNodeList[j].lines.Count; k++)
                {
                    Line line = componentList[i].leftNodeList[j].lines[k];
                    line.gameObject.SetActive(isActive);
                    line.UpdateLine(line.node_end.transform.position);
                }
            }
            for (int j = 0; j < componentList[i].rightNodeList.Count; j++)
            {
                for (int k = 0; k < componentList[i].rightNodeList[j].lines.Count; k++)
                {
                    Line line = componentList[i].rightNodeList[j].lines[k];
                    line.gameObject.SetActive(isActive);
                    line.UpdateLine(line.node_end.transform.position);
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // In Unity, pointerId -2 is the right mouse button.
        if (eventData.pointerId == -2)
        {
            MainManager.Instance.menu_graph.Open(graph);
        }
    }
}
