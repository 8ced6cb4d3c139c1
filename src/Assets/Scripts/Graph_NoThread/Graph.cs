/*
 * A Graph is a collapsible group in a node editor that switches between an expanded container and
 * a compact icon. Its boundary nodes (leftNodes, rightNodes) are reparented to whichever of the
 * two views is showing, and lines attached to them are redrawn to their end nodes. Graphs form a
 * tree through parent_graph and child_graph, which is mirrored as id lists in GraphData and
 * registered in MainManager.Instance.graphList. A graph can be deleted with all its contents, or
 * dissolved so that its components and subgraphs move up to the parent graph or to the top level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Graph : MonoBehaviour
{
    public string id;
    public Graph_Icon icon;
    public Graph_Container Container;

    public Graph parent_graph;
    /// <summary>
    /// 1 means the container is shown; any other value means the icon is shown.
    /// Graph_Container.Hide and Graph_Icon.Show keep data.isOpen equal to this field.
    /// </summary>
    public int isOpen = 1;
    public List<Graph> child_graph = new List<Graph>();
    public GraphData data = new GraphData();
    /// <summary>
    /// Boundary nodes of this graph. They belong to neither view and are moved between the icon's
    /// and the container's node anchors.
    /// </summary>
    public List<Node> leftNodes = new List<Node>(), rightNodes = new List<Node>();

    //设置容器开关
    public void SetContainerOpen()
    {
        if (isOpen == 1)
        {
            icon.gameObject.SetActive(false);
            Container.gameObject.SetActive(true);
        }
        else
        {
            icon.gameObject.SetActive(true);
            Container.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 更新子图所有连线
    /// </summary>
    public void UpdateChileAllLine()
    {
        // Redraws the lines on every component node inside the container, then recurses into open
        // child graphs only. A collapsed child is skipped along with all of its descendants. This
        // graph's own boundary-node lines are not redrawn here; UpdateAllLine covers those.
        foreach (G_Component item in Container.componentList)
        {
            foreach (var node in item.leftNodeList)
            {
                foreach (var item2 in node.lines)
                {
                    // The end node's current world position is passed in, so the line is redrawn
                    // to wherever that node sits now.
                    item2.UpdateLine(item2.node_end.transform.position);
                }
            }
            foreach (var node in item.rightNodeList)
            {
                foreach (var item2 in node.lines)
                {
                    item2.UpdateLine(item2.node_end.transform.position);
                }
            }
        }

        foreach (var item in child_graph)
        {
            if (item.isOpen == 1)
            {
                item.UpdateChileAllLine();
            }
        }
    }

    /// <summary>
    /// 设置节点父物体
    /// </summary>
    public void SetNodeTransform(Transform leftTrans, Transform rightTrans, bool isUpdate = true)
    {
        foreach (var item in leftNodes)
        {
            item.transform.SetParent(leftTrans);
        }
        foreach (var item in rightNodes)
        {
            item.transform.SetParent(rightTrans);
        }
        // Graph_Container.Hide passes false and then calls SetLineActive itself, which redraws the
        // lines immediately.
        if (isUpdate)
        {
            StartCoroutine(CUpdateLine());
        }
    }

    public IEnumerator CUpdateLine()
    {
        // Resumes on the next frame, so the lines are drawn from the node positions as they stand
        // after the reparenting frame.
        yield return 0;
        UpdateLine();
    }

    /// <summary>
    /// 更新连线终点
    /// </summary>
    public void UpdateLine()
    {
        // Covers only this graph's boundary-node lines, not component lines or child graphs.
        foreach (var item in leftNodes)
        {
            foreach (var item2 in item.lines)
            {
                item2.UpdateLine(item2.node_end.transform.position);
            }
        }
        foreach (var item in rightNodes)
        {
            foreach (var item2 in item.lines)
            {
                item2.UpdateLine(item2.node_end.transform.position);
            }
        }
    }

    public void SetLineActive(bool isActive)
    {
        // The first two loops collect lines on this graph's boundary nodes where either end
        // belongs to a graph whose parent is this graph. The later loops add lines between
        // boundary nodes of two child graphs of this graph. A line can be collected more than
        // once, and each copy repeats the same SetActive call and redraw.
        List<Line> lineList = new List<Line>();
        foreach (var item in leftNodes)
        {
            foreach (var item2 in item.lines)
            {
                if ((item2.node_start.graph != null && item2.node_start.graph.parent_graph == this)
                    || (item2.node_end.graph != null && item2.node_end.graph.parent_graph == this))
                {
                    lineList.Add(item2);
                }
            }
        }
        foreach (var item in rightNodes)
        {
            foreach (var item2 in item.lines)
            {
                if ((item2.node_start.graph != null && item2.node_start.graph.parent_graph == this)
                    || (item2.node_end.graph != null && item2.node_end.graph.parent_graph == this))
                {
                    lineList.Add(item2);
                }
            }
        }

        foreach (var item in child_graph)
        {
            foreach (var node in item.leftNodes)
            {
                foreach (var item2 in node.lines)
                {
                    // Both ends must have NodeParentType.Graph before their graph's parent is
                    // compared. Lines that run to component nodes are left out of this pass.
                    if (item2.node_start.nodeParentType == NodeParentType.Graph && item2.node_end.nodeParentType == NodeParentType.Graph)
                    {
                        if (item2.node_start.graph.parent_graph == this && item2.node_end.graph.parent_graph == this)
                        {
                            lineList.Add(item2);
                        }
                    }
                }
            }
            foreach (var node in item.rightNodes)
            {
                foreach (var item2 in node.lines)
                {
                    if (item2.node_start.nodeParentType == NodeParentType.Graph && item2.node_end.nodeParentType == NodeParentType.Graph)
                    {
                        if (item2.node_start.graph.parent_graph == this && item2.node_end.graph.parent_graph == this)
                        {
                            lineList.Add(item2);
                        }
                    }
                }
            }
        }

        foreach (var item in lineList)
        {
            item.gameObject.SetActive(isActive);
            item.UpdateLine(item.node_end.transform.position);
        }
    }

    /// <summary>
    /// Unlike UpdateChileAllLine, this redraws only boundary-node lines, recursing through this
    /// graph and its open descendants.
    /// </summary>
    public void UpdateAllLine()
    {
        UpdateLine();
        foreach (var item in child_graph)
        {
            if (item.isOpen == 1)
            {
                item.UpdateAllLine();
            }
        }
    }

    /// <summary>
    /// 删除全部，包括节点，连线以及子图
    /// </summary>
    public void DeleteAll()
    {
        //先删除图中节点
        while (Container.componentList.Count > 0)
        {
            // The loop ends only if each Delete removes the component at index 0 from
            // componentList.
            Container.componentList[0].Delete();
        }
        foreach (var item in leftNodes)
        {
            while (item.lines.Count > 0)
            {
                item.lines[0].Delete();
            }
        }
        foreach (var item in rightNodes)
        {
            while (item.lines.Count > 0)
            {
                item.lines[0].Delete();
            }
        }

        // Unregisters from both the object list and the id list of the parent, so saved data and
        // live objects stay in step.
        MainManager.Instance.graphList.Remove(this);
        if (parent_graph != null)
        {
            parent_graph.child_graph.Remove(this);
            parent_graph.data.child_graph.Remove(id);
        }
        // Unity carries out Destroy after the current frame's update, so child_graph can still be
        // walked below.
        Destroy(gameObject);
        //然后删除子图
        while (child_graph.Count > 0)
        {
            // Each child's DeleteAll removes it from this.child_graph through
            // parent_graph.child_graph.Remove, which is what lets the while loop advance.
            child_graph[0].DeleteAll();
        }
    }

    /// <summary>
    /// 删除子图，但是保留其中物体
    /// </summary>
    public void DeleteButKeepContents()
    {
        // A collapsed graph is expanded first through Show. This reactivates the container and its
        // lines, and moves the boundary nodes back, before the contents are handed over.
        if (isOpen == 0)
        {
            icon.Show();
        }

        //先把子图图中节点全提到父图里
        foreach (var component in Container.componentList)
        {
            // With no parent graph, components go under MainManager.Instance.components and their
            // graphID becomes null, which marks them as top-level.
            if (parent_graph != null)
            {
                component.transform.SetParent(parent_graph.Container.transform);
                parent_graph.Container.componentList.Add(component);
                parent_graph.data.componentList.Add(component.id);
                component.graph = parent_graph;
                component.data.graphID = parent_graph.id;
            }
            else
            {
                component.transform.SetParent(MainManager.Instance.components);
                component.graph = null;
                component.data.graphID = null;
            }
            // SetParent keeps the world position, so the local coordinates are re-read relative to
            // the new parent.
            component.data.x = component.transform.localPosition.x;
            component.data.y = component.transform.localPosition.y;
            foreach (var node in component.leftNodeList)
            {
                // Set to null when there is no parent graph.
                node.graph = parent_graph;
            }
            foreach (var node in component.rightNodeList)
            {
                node.graph = parent_graph;
            }
        }

        //再把子图内子图节点全提到父图里
        foreach (var child_Graph in child_graph)
        {
            // Subgraphs are rehomed the same way. At the top level they only go under
            // MainManager.Instance.graphs with a null parent id, and no parent list is updated.
            if (parent_graph != null)
            {
                child_Graph.transform.SetParent(parent_graph.Container.transform);
                parent_graph.child_graph.Add(child_Graph);
                parent_graph.data.child_graph.Add(child_Graph.id);
                child_Graph.parent_graph = parent_graph;
                child_Graph.data.parent_graph = parent_graph.id;
            }
            else
            {
                child_Graph.transform.SetParent(MainManager.Instance.graphs);
                child_Graph.parent_graph = null;
                child_Graph.data.parent_graph = null;
            }
            child_Graph.data.x = child_Graph.transform.localPosition.x;
            child_Graph.data.y = child_Graph.transform.localPosition.y;
        }

        //删除节点子图图中连线
        foreach (var item in leftNodes)
        {
            // Boundary nodes disappear with this graph, so their lines are deleted. Each loop
            // relies on Delete removing lines[0].
            while (item.lines.Count > 0)
            {
                item.lines[0].Delete();
            }
        }
        foreach (var item in rightNodes)
        {
            while (item.lines.Count > 0)
            {
                item.lines[0].Delete();
            }
        }

        // Unregisters this graph exactly as DeleteAll does, but the components and subgraphs have
        // already moved out and are not deleted.
        MainManager.Instance.graphList.Remove(this);
        if (parent_graph != null)
        {
            parent_graph.child_graph.Remove(this);
            parent_graph.data.child_graph.Remove(id);
        }
        Destroy(gameObject);
    }
}
