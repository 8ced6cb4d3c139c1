/*
 * A connection point that drives line drawing through pointer events. Pressing it starts a line
 * through LineManager. Entering another node applies the connection rules and, if they pass, makes
 * that node the line's end. Leaving any node during a drag clears the end. On release, the
 * unfinished line is destroyed, or a completed line is recorded on both nodes and in MainManager.
 * Start runs SetNodeParentType, which reads the hierarchy to decide whether the node belongs to a
 * component or a graph and which graph it uses. All shared drag state lives in
 * LineManager.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class Node : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public string id;
    public NodeType nodeType;
    public NodeParentType nodeParentType;
    public Graph graph;
    public Text nameText;
    /// <summary>
    /// Lines touching this node at either end. OnPointerEnter checks it for duplicates, and
    /// Line.Delete removes entries from it.
    /// </summary>
    public List<Line> lines = new List<Line>();
    public NodeData data = new NodeData();
    public VectorData vectorData = new VectorData();

    /// <summary>
    /// Start does not call this, so id and data stay unset until something else calls InitNode.
    /// </summary>
    public void InitNode() {
        id = MainManager.Instance.GetID();
        data.id = id;
        data.type = nodeType;
    }

    void Start()
    {
        // The parent type and graph must be set here before any drag reads them in OnPointerEnter.
        SetNodeParentType(); 
        nameText.text = data.nodeName;
    }

	//鼠标按下时做的事情
    public void OnPointerDown(PointerEventData eventData)
    {
        LineManager.Instance.StartLine(this);
    }
    
	//鼠标弹起时做的事情
    public void OnPointerUp(PointerEventData eventData)
    {
        // Unity delivers pointer-up to the node that was pressed. With no end set, nothing has
        // been recorded anywhere yet, so destroying the object is enough.
        if (LineManager.Instance.line.node_end == null)//如果没有完成连线则删除游戏对象
        {
            Destroy(LineManager.Instance.lineGo);
        }
        else
        {
            LineManager.Instance.line.node_start.lines.Add(LineManager.Instance.line);
            LineManager.Instance.line.node_end.lines.Add(LineManager.Instance.line);

            // A LeftButton-to-RightButton pair is swapped so the RightButton becomes the start.
            // The stored ids are written after the swap, so they follow it.
            if (LineManager.Instance.line.node_start.name.Contains("LeftButton") && LineManager.Instance.line.node_end.name.Contains("RightButton"))
            {
                Node a = LineManager.Instance.line.node_start;
                LineManager.Instance.line.node_start = LineManager.Instance.line.node_end;
                LineManager.Instance.line.node_end = a;

            }

            LineManager.Instance.line.data.nodeStartID =  LineManager.Instance.line.node_start.id;
            LineManager.Instance.line.data.nodeEndID = LineManager.Instance.line.node_end.id;
            LineManager.Instance.line.node_start.data.linesID.Add(LineManager.Instance.line.id);
            LineManager.Instance.line.node_end.data.linesID.Add(LineManager.Instance.line.id);
            LineManager.Instance.line.SetLineRaycast(true);
            MainManager.Instance.lineList.Add(LineManager.Instance.line);
        }

        LineManager.Instance.isLine = false;
        // Runs in both branches, resetting the connect colour and ending the drag state.
        LineManager.Instance.line.SetColorNormal();


    }
	#region 鼠标与点的交互
    //鼠标进入点时做的事情
    public void OnPointerEnter(PointerEventData eventData)
    {
        //节点连线控制
        if (!LineManager.Instance.isLine)
            return;

        //两个点已经有线，就返回
        for (int i = 0; i < lines.Count; i++)
        {
            // Rejects a second line between the same two nodes, in either direction.
            if (lines[i].node_start == LineManager.Instance.line.node_start && lines[i].node_end == this)
            {
                return;
            }
            if (lines[i].node_end == LineManager.Instance.line.node_start && lines[i].node_start == this)
            {
                return;
            }
        }

        //父物体是组件	
        if (LineManager.Instance.line.node_start.nodeParentType == NodeParentType.Graph && nodeParentType == NodeParentType.Component)
        {
            //两个节点不是同一个Graph或父物体
            if (graph != LineManager.Instance.line.node_start.graph && graph != LineManager.Instance.line.node_start.graph.parent_graph)
            {
                // Start on a graph and this node on a component: reject unless the component's
                // graph is the start's graph or that graph's parent_graph.
                return;
            }
            if (graph == LineManager.Instance.line.node_start.graph)
            {
                //同属一个Graph且类型不同
                if (nodeType != LineManager.Instance.line.node_start.nodeType)
                {
                    // Same graph: node types must match.
                    return;
                }
            }
            if (graph == LineManager.Instance.line.node_start.graph.parent_graph)
            {
                //同属一个父物体且类型相同  
                if (nodeType == LineManager.Instance.line.node_start.nodeType)
                {
                    // Parent graph: node types must differ.
                    return;
                }
            }
        }

        //父物体是Graph
        if (LineManager.Instance.line.node_start.nodeParentType == NodeParentType.Component)
        {
            //两个节点不能连接当前父物体
            if (nodeParentType == NodeParentType.Graph)
            {
                // Start on a component and this node on a graph: allowed only if this graph's
                // parent_graph is the start's graph, with differing types, or the graphs are the
                // same, with matching types. Any other relation is rejected.
                bool isOk = false;
                if (graph.parent_graph == LineManager.Instance.line.node_start.graph)
                {
                    isOk = true;
                    if (LineManager.Instance.line.node_start.nodeType == nodeType)
                        return;
                }
                if (graph == LineManager.Instance.line.node_start.graph)
                {
                    isOk = true;
                    if (LineManager.Instance.line.node_start.nodeType != nodeType)
                        return;
                }
                if (isOk == false)
                    return;
            }
        }

        //父物体是Graph，并且有孩子Graph
        if (LineManager.Instance.line.node_start.nodeParentType == NodeParentType.Graph && nodeParentType == NodeParentType.Graph)
        {
            //都有Graph
            bool isOk = false;
            // Both on graphs: parent-child relations in either direction need matching types.
            // Sibling graphs sharing a parent_graph, or the same graph, need differing types. A
            // pair matching several relations must pass every check, and a pair matching none is
            // rejected.
            if (LineManager.Instance.line.node_start.graph.parent_graph == graph)
            {
                isOk = true;
                if (LineManager.Instance.line.node_start.nodeType != nodeType)
                    return;
            }
            if (LineManager.Instance.line.node_start.graph == graph.parent_graph)
            {
                isOk = true;
                if (LineManager.Instance.line.node_start.nodeType != nodeType)
                    return;
            }
            //孙类和孙类，如果 叔侄关系 ，则不能链接
            if (LineManager.Instance.line.node_start.graph.parent_graph == graph.parent_graph)
            {
                isOk = true;
                if (LineManager.Instance.line.node_start.nodeType == nodeType)
                    return;
            }
            //孙类和孙类，如果 兄弟关系 ，则不能链接
            if (LineManager.Instance.line.node_start.graph == graph)
            {
                isOk = true;
                if (LineManager.Instance.line.node_start.nodeType == nodeType)
                    return;
            }

            if (isOk == false)
                return;
        }

        //父物体是组件，并且有孙类Graph
        if (LineManager.Instance.line.node_start.nodeParentType == NodeParentType.Component && nodeParentType == NodeParentType.Component)
        {
            //  两个类型相同，就不能连线
            if (LineManager.Instance.line.node_start.nodeType == nodeType)
            {
                // Both on components: types must differ, and the G_Component two levels up must
                // point to the same graph on both sides.
                return;
            }

            //不是同一个组件，就不能连线
            if (LineManager.Instance.line.node_start.transform.parent.parent.GetComponent<G_Component>().graph != transform.parent.parent.GetComponent<G_Component>().graph)
            {
                return;
            }
        }
        // Every rule passed, so this node becomes the line's end and the line redraws to it in the
        // connect colour.
        LineManager.Instance.line.node_end = this;
        LineManager.Instance.line.SetColorConnect();
        LineManager.Instance.line.UpdateLine(this.transform.position);
    }

	/// <summary>
	/// 鼠标退出时做的事情
	/// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (LineManager.Instance.isLine)
        {
            // Clears the end on leaving any node during a drag, even one that was never accepted
            // as the end.
            LineManager.Instance.line.node_end = null;
            LineManager.Instance.line.SetColorNormal();
        }
    }
#endregion
    /// <summary>
    /// A G_Component on the parent marks a component node. Otherwise a Graph three levels up marks
    /// a graph node. If neither is found, nodeParentType and graph keep their previous values.
    /// </summary>
    public void SetNodeParentType()
    {
        //主要是针对Component
        if (transform.parent.GetComponent<G_Component>() != null)
        {
            nodeParentType = NodeParentType.Component;
            graph = transform.parent.GetComponent<G_Component>().graph;
            return;
        }
        //主要是对InteriorGraph和Component
        if (transform.parent.parent.parent.GetComponent<Graph>() != null)
        {
            nodeParentType = NodeParentType.Graph;
            graph = transform.parent.parent.parent.GetComponent<Graph>();
            return;
        }
    }
}
