/*
 * Implements one draggable block on a node-graph editor canvas, with rows of left and right
 * connection nodes. Init builds the first row, registers an id and copies the position and node
 * data into the ComponentData record. Each frame, Update drags the block (or the whole selection)
 * with the mouse, refreshes its label and, for control blocks, recomputes the control code from
 * its title. DeleteNode, UPNode and DownNode edit the row list and then call RankNode to re-layout
 * the rows, the collider and every line. The line list and component list held by MainManager are
 * shared with other blocks, and Delete and DeleteNode keep them in step with each node's own line
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class G_Component : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
    public string id;
    public ComponentType type;
    public GameObject animatorObj;
    /// <summary>
    /// The record for this block. Init fills its id, type and position, OnPointerUp keeps x/y
    /// current, and DeleteNode rebuilds its node lists from the rows still present.
    /// </summary>
    public ComponentData data = new ComponentData();
    /// <summary>
    /// True between a left-button press and release on this block. Move drags only while it is set.
    /// </summary>
    private bool isDown;
    /// <summary>
    /// Gap between the block's world position and the mouse at press time. Move adds it back so the
    /// block does not jump to the cursor.
    /// </summary>
    private Vector3 offset;

    public List<Node> leftNodeList;
    public List<Node> rightNodeList;
    /// <summary>
    /// Row objects, in display order. The index of a row here is written into its nodes'
    /// data.index.
    /// </summary>
    public List<GameObject> nodeButtonList = new List<GameObject>();
    public BoxCollider2D boxCollider2D;

    /// <summary>
    /// Scratch map from line id to a "component_text" label. It is reused by ComponentNode and
    /// GetControlNode and cleared before each use.
    /// </summary>
    private Dictionary<string, string> str_Dic = new Dictionary<string, string>();
    private Dictionary<string, string> str_Dic2 = new Dictionary<string, string>();
    /// <summary>
    /// Builds the serialized order string: entries of "lineId&amp;|ulabel" each followed by
    /// "&amp;|n".
    /// </summary>
    private string str_value = string.Empty;

    /// <summary>
    /// Display name. For non-control blocks Update copies it from animatorObj. For control blocks
    /// it is the title that GetControl reads.
    /// </summary>
    public string t_name;
    /// <summary>
    /// Count of MainManager.lineList seen at the last order refresh. Update compares against it so
    /// the refresh runs only after lines are added or removed.
    /// </summary>
    private int count;
    public Graph graph;

    /// <summary>
    /// Both lists are optional. If either is given, all their left and right nodes go onto one new
    /// row, created at index nodeButtonList.Count. If both are null, no row is made and only the
    /// nodes already in the inspector lists are recorded.
    /// </summary>
    public void Init(List<NodeData> leftNodeDataList = null, List<NodeData> rightNodeDataList = null)
    {
        if (leftNodeDataList != null || rightNodeDataList != null)
        {
            var t_Go = MainManager.Instance.CreateNodeButton(transform, nodeButtonList.Count);

            if (leftNodeDataList != null)
            {
                for (int i = 0; i < leftNodeDataList.Count; i++)
                {
                    var left_Node = MainManager.Instance.CreateNode(NodeType.Left, t_Go, leftNodeDataList[i]);
                    leftNodeList.Add(left_Node);
                }
            }

            if (rightNodeDataList != null)
            {
                for (int i = 0; i < rightNodeDataList.Count; i++)
                {
                    var right_Node = MainManager.Instance.CreateNode(NodeType.Right, t_Go, rightNodeDataList[i]);
                    rightNodeList.Add(right_Node);
                }
            }

            nodeButtonList.Add(t_Go);
        }
        // The id comes from MainManager, so Init must run before anything reads id or data.id.
        id = MainManager.Instance.GetID();
        data.id = id;
        data.type = type;
        data.x = transform.localPosition.x;
        data.y = transform.localPosition.y;

        // Copies node data from leftNodeList and rightNodeList, including any already set before
        // Init, so data mirrors the live nodes.
        for (int i = 0; i < leftNodeList.Count; i++)
        {
            data.leftNodeList.Add(leftNodeList[i].data);
        }
        for (int i = 0; i < rightNodeList.Count; i++)
        {
            data.rightNodeList.Add(rightNodeList[i].data);
        }
        // Sizes the rect and collider from the node counts just recorded.
        AutoSize();
    }

    //获取编程类型
    public int GetControl(string _name)
    {
        // A local that hides the t_name field. It holds the name of the first key in
        // EditorControl's name_Dic plus the "&|u" separator, or stays empty when name_Dic has no
        // keys.
        string t_name = string.Empty;
        if (EditorControl.Instance.name_Dic.Keys.Count > 0)
        {
            t_name = new List<GameObject>(EditorControl.Instance.name_Dic.Keys)[0].name + "&|u";
        }

        // Each title is tested in turn with Contains, and the first match wins. The codes are -2
        // ControlDelay, -3 ControlLoop, -4 ControlGreater, -5 ControlLesser, -6 ControlEqual, -7
        // ControlOrder, -8 to -11 Add/Subtract/Multiply/Divide, and -1 for no match. Update stores
        // the result as the first row's left nodeValue.
        if (_name.Contains(GetTable.GetAttribute("ControlDelay")))
        {
            if (nodeButtonList[0].transform.Find("LeftButton").GetComponent<Node>().data.controlValue == "1")
            {
                nodeButtonList[0].transform.Find("LeftButton").GetComponent<Node>().data.controlValue = "1";
            }

            return -2;
        }
        else if (_name.Contains(GetTable.GetAttribute("ControlLoop")))
        {
            return -3;
        }
        else if (_name.Contains(GetTable.GetAttribute("ControlGreater")))
        {
            if (nodeButtonList[0].transform.Find("LeftButton").GetComponent<Node>().data.controlValue == "1")
            {
                if (!string.IsNullOrEmpty(t_name))
                {
                    // Splits the row label on the full-width colon and keeps the last segment with
                    // "执行" removed. The new control value is then the name_Dic prefix plus that
                    // text, but only while the value is still "1" and a prefix exists.
                    string[] name = transform.Find("NodeButton(Clone)/Text").GetComponent<Text>().text.Split('：');
                    nodeButtonList[0].transform.Find("LeftButton").GetComponent<Node>().data.controlValue = t_name + name[name.Length - 1].Replace("执行", string.Empty);
                }
            }

            return -4;
        }
        else if (_name.Contains(GetTable.GetAttribute("ControlLesser")))
        {
            if (nodeButtonList[0].transform.Find("LeftButton").GetComponent<Node>().data.controlValue == "1")
            {
                if (!string.IsNullOrEmpty(t_name))
                {
                    string[] name = transform.Find("NodeButton(Clone)/Text").GetComponent<Text>().text.Split('：');
                    nodeButtonList[0].transform.Find("LeftButton").GetComponent<Node>().data.controlValue = t_name + name[name.Length - 1].Replace("执行", string.Empty);
                }
            }

            return -5;
        }
        else if (_name.Contains(GetTable.GetAttribute("ControlEqual")))
        {
            if (nodeButtonList[0].transform.Find("LeftButton").GetComponent<Node>().data.controlValue == "1")
            {
                if (!string.IsNullOrEmpty(t_name))
                {
                    string[] name = transform.Find("NodeButton(Clone)/Text").GetComponent<Text>().text.Split('：');
                    nodeButtonList[0].transform.Find("LeftButton").GetComponent<Node>().data.controlValue = t_name + name[name.Length - 1].Replace("执行", string.Empty);
                }
            }

            return -6;
        }
        else if (_name.Contains(GetTable.GetAttribute("ControlOrder")))
        {
            return -7;
        }
        else if (_name.Contains(GetTable.GetAttribute("ControlAdd")))
        {
            return -8;
        }
        else if (_name.Contains(GetTable.GetAttribute("ControlSubtract")))
        {
            return -9;
        }
        else if (_name.Contains(GetTable.GetAttribute("ControlMultiply")))
        {
            return -10;
        }
        else if (_name.Contains(GetTable.GetAttribute("ControlDivide")))
        {
            return -11;
        }

        return -1;
    }

    /// <summary>
    /// Runs every frame. Because it calls GetControl each time, the control code and label of a
    /// control block track its t_name live.
    /// </summary>
    private void Update()
    {
        Move();
        if (type == ComponentType.Control)
        {
            // Refreshes the ordered-execution list only when the global line count has changed,
            // this block's left node carries code -7, and its right node has lines. count is
            // updated only on that path.
            if (MainManager.Instance.lineList.Count != count)
            {
                var t_LeftButton = transform.Find("NodeButton(Clone)/LeftButton").GetComponent<Node>();
                if (t_LeftButton.data.nodeValue == -7)
                {
                    var rightNode = transform.Find("NodeButton(Clone)/RightButton").GetComponent<Node>();
                    if (rightNode.lines.Count != 0)
                    {
                        count = MainManager.Instance.lineList.Count;
                        GetControlNode();
                    }
                }
            }
        }

        // Non-control blocks relabel only when they have a bound animatorObj. Control blocks
        // always relabel.
        if (animatorObj != null || type == ComponentType.Control)
        {
            switch (type)
            {
                case ComponentType.Model:
                    transform.Find("Text").GetComponent<Text>().text = "模型：" + StartScript.GetName(animatorObj);
                    break;
                case ComponentType.Button:
                    transform.Find("Text").GetComponent<Text>().text = "按钮：" + StartScript.GetName(animatorObj);
                    break;
                case ComponentType.ImgText:
                    transform.Find("Text").GetComponent<Text>().text = "图文内容：" + StartScript.GetName(animatorObj);
                    break;
                case ComponentType.Audio:
                    transform.Find("Text").GetComponent<Text>().text = "音频：" + StartScript.GetName(animatorObj);
                    break;
                case ComponentType.Link:
                    transform.Find("Text").GetComponent<Text>().text = "链接：" + StartScript.GetName(animatorObj);
                    break;
                case ComponentType.Video:
                    transform.Find("Text").GetComponent<Text>().text = "视频：" + StartScript.GetName(animatorObj);
                    break;
                case ComponentType.Texture:
                    transform.Find("Text").GetComponent<Text>().text = "图片：" + StartScript.GetName(animatorObj);
                    break;
                case ComponentType.Light:
                    transform.Find("Text").GetComponent<Text>().text = "灯光：" + StartScript.GetName(animatorObj);
                    break;
                case ComponentType.Particle:
                    transform.Find("Text").GetComponent<Text>().text = "特效：" + StartScript.GetName(animatorObj);
                    break;
                case ComponentType.objText:
                    transform.Find("Text").GetComponent<Text>().text = "文字：" + StartScript.GetName(animatorObj);
                    break;
                case ComponentType.Control:
                    transform.Find("Text").GetComponent<Text>().text = t_name;
                    // The code is rewritten each frame. Any code of -2 or lower also sets isBo on
                    // the row's Event_Component. Nothing here sets it back to false.
                    nodeButtonList[0].transform.Find("LeftButton").GetComponent<Node>().data.nodeValue = GetControl(t_name);
                    if (nodeButtonList[0].transform.Find("LeftButton").GetComponent<Node>().data.nodeValue <= -2)
                    {
                        nodeButtonList[0].GetComponent<Event_Component>().isBo = true;
                    }
                    break;
            }
            if (type != ComponentType.Control)
            {
                t_name = StartScript.GetName(animatorObj);
            }

            // Fits the label text with 384 passed as the size argument, after the name has been
            // updated.
            StartScript.TextSize(transform.Find("Text").GetComponent<Text>(), 384);
        }
    }

    /// <summary>
    /// In Unity's pointer events, pointerId -1 is the left mouse button and -2 the right.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerId == -1)
        {
            isDown = true;
            // If this block is part of the multi-selection, each selected block stores its own
            // offset. A group drag then keeps every block's spacing relative to the cursor.
            if (SelectFrame.Instance.selectGameObjectList.Contains(gameObject))
            {
                foreach (var item in SelectFrame.Instance.selectGameObjectList)
                {
                    item.GetComponent<G_Component>().offset = item.transform.position - Input.mousePosition;
                }
            }
            else
            {
                offset = transform.position - Input.mousePosition;
            }
        }
        if (eventData.pointerId == -2)
        {
            // A right click clears MainManager.eventObj and opens the component context menu for
            // this block.
            MainManager.Instance.eventObj = null;
            MainManager.Instance.menu_component.Open(this);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.pointerId == -1)
        {
            isDown = false;
            // Writes the final local positions into data. Positions change only in memory while
            // dragging and are saved here on release.
            if (SelectFrame.Instance.selectGameObjectList.Contains(gameObject))
            {
                foreach (var item in SelectFrame.Instance.selectGameObjectList)
                {
                    item.GetComponent<G_Component>().data.x = item.transform.localPosition.x;
                    item.GetComponent<G_Component>().data.y = item.transform.localPosition.y;
                }
            }
            else
            {
                data.x = transform.localPosition.x;
                data.y = transform.localPosition.y;
            }
        }
    }

    private void Move()
    {
        if (isDown)
        {
            // Selected blocks move together, each clamped on its own to its own graph.
            if (SelectFrame.Instance.selectGameObjectList.Contains(gameObject))
            {
                foreach (var item in SelectFrame.Instance.selectGameObjectList)
                {
                    item.transform.position = Input.mousePosition + item.GetComponent<G_Component>().offset;
                    LimitBoundary(item.GetComponent<G_Component>());
                }
            }
            else
            {
                transform.position = Input.mousePosition + offset;
                LimitBoundary(this);
            }
        }
    }

    /// <summary>
    /// Clamps the block's world position inside its graph's container, using the container's
    /// position as the top-left corner. Example: a container at (100,500) sized 800x600 and a block
    /// of 119x54 give left 159.5, top 500, right 840.5 and bottom 500-600+54=-46. Blocks with no
    /// graph are never clamped.
    /// </summary>
    private void LimitBoundary(G_Component component)
    {
        if (component.graph == null) return;
        Transform t_transformObj = component.transform;
        RectTransform t_rtfObj = component.GetComponent<RectTransform>();
        RectTransform graphRTF = component.graph.Container.GetComponent<RectTransform>();
        float left = graphRTF.position.x + t_rtfObj.sizeDelta.x / 2;
        if (t_transformObj.position.x < left)
        {
            t_transformObj.position = new Vector3(left, t_transformObj.position.y);
        }
        float top = graphRTF.position.y;
        if (t_transformObj.position.y > top)
        {
            t_transformObj.position = new Vector3(t_transformObj.position.x, top);
        }
        float right = graphRTF.position.x + graphRTF.sizeDelta.x - t_rtfObj.sizeDelta.x / 2;
        if (t_transformObj.position.x > right)
        {
            t_transformObj.position = new Vector3(right, t_transformObj.position.y);
        }
        float bottom = (graphRTF.position.y - graphRTF.sizeDelta.y) + t_rtfObj.sizeDelta.y;
        if (t_transformObj.position.y < bottom)
        {
            t_transformObj.position = new Vector3(t_transformObj.position.x, bottom);
        }
    }

    public void Delete()
    {
        // Collects the lines first, because the loop below removes each line from these same
        // node.lines lists and would otherwise change a list while it is being read.
        List<Line> list = new List<Line>();

        for (int i = 0; i < leftNodeList.Count; i++)
        {
            for (int j = 0; j < leftNodeList[i].lines.Count; j++)
            {
                list.Add(leftNodeList[i].lines[j]);
            }
        }

        for (int i = 0; i < rightNodeList.Count; i++)
        {
            for (int j = 0; j < rightNodeList[i].lines.Count; j++)
            {
                list.Add(rightNodeList[i].lines[j]);
            }
        }

        // Each line is removed from both end nodes' id lists and object lists and from the global
        // list, then destroyed. No node is left pointing at a destroyed line.
        foreach (var item in list)
        {
            item.node_start.data.linesID.Remove(item.id);
            item.node_end.data.linesID.Remove(item.id);
            MainManager.Instance.lineList.Remove(item);
            item.node_start.lines.Remove(item);
            item.node_end.lines.Remove(item);
            Destroy(item.gameObject);
        }
        MainManager.Instance.componentList.Remove(this);
        // Unity destroys the object at the end of the frame, so the removal from the selection
        // list right after it still finds the reference.
        Destroy(gameObject);
        SelectFrame.Instance.selectGameObjectList.Remove(gameObject);

        if (graph != null)
        {
            graph.Container.componentList.Remove(this);
            graph.data.componentList.Remove(id);
        }

        // Lets the top bar re-check the node state after the component and graph lists have
        // changed.
        TopFrame.Instance.JudgeNodes();
    }

    /// <summary>
    /// _go is one row, holding a LeftButton and a RightButton. Their lines are gathered and removed
    /// the same way as in Delete.
    /// </summary>
    public void DeleteNode(GameObject _go)
    {
        List<Line> list = new List<Line>();
        for (int i = 0; i < _go.transform.Find("LeftButton").GetComponent<Node>().lines.Count; i++)
        {
            list.Add(_go.transform.Find("LeftButton").GetComponent<Node>().lines[i]);
        }

        for (int i = 0; i < _go.transform.Find("RightButton").GetComponent<Node>().lines.Count; i++)
        {
            list.Add(_go.transform.Find("RightButton").GetComponent<Node>().lines[i]);
        }

        foreach (var item in list)
        {
            item.node_start.data.linesID.Remove(item.id);
            item.node_end.data.linesID.Remove(item.id);
            MainManager.Instance.lineList.Remove(item);
            item.node_start.lines.Remove(item);
            item.node_end.lines.Remove(item);
            Destroy(item.gameObject);
        }

        // Rather than removing single entries, data's node lists are rebuilt from the rows that
        // remain. Active buttons only are added, with index set to the new row position. Example:
        // deleting row 1 of three makes the old row 2 index 1.
        data.leftNodeList.Clear();
        data.rightNodeList.Clear();
        leftNodeList.Remove(_go.transform.Find("LeftButton").GetComponent<Node>());
        rightNodeList.Remove(_go.transform.Find("RightButton").GetComponent<Node>());
        nodeButtonList.Remove(_go);
        for (int i = 0; i < nodeButtonList.Count; i++)
        {
            //激活状态的左侧按钮的索引
            if (nodeButtonList[i].transform.Find("LeftButton").gameObject.activeSelf)
            {
                nodeButtonList[i].transform.Find("LeftButton").GetComponent<Node>().data.index = i;
                data.leftNodeList.Add(nodeButtonList[i].transform.Find("LeftButton").GetComponent<Node>().data);
            }

            //激活状态的右侧按钮的索引
            if (nodeButtonList[i].transform.Find("RightButton").gameObject.activeSelf)
            {
                nodeButtonList[i].transform.Find("RightButton").GetComponent<Node>().data.index = i;
                data.rightNodeList.Add(nodeButtonList[i].transform.Find("RightButton").GetComponent<Node>().data);
            }
        }
        // Destroyed after the rebuild, and RankNode then lays out the shorter list.
        Destroy(_go);
        RankNode();
    }

    /// <summary>
    /// Opens the editor that matches the row's left node. A block with a bound object opens
    /// position, rotation or scale editing for codes 3, 4 and 5. Without one, the control codes
    /// from GetControl choose the editor.
    /// </summary>
    public void ComponentNode(GameObject _go)
    {
        // The null check uses Unity's Node comparison, so a row without a Node component on
        // LeftButton does nothing in either branch.
        if (animatorObj != null && _go.transform.Find("LeftButton").GetComponent<Node>() != null)
        {
            if (_go.transform.Find("LeftButton").GetComponent<Node>().data.nodeValue == 3)
            {
                PositionNode.instance.Open(animatorObj, _go.transform.Find("LeftButton").gameObject);
            }
            else if (_go.transform.Find("LeftButton").GetComponent<Node>().data.nodeValue == 4)
            {
                RotationNode.instance.Open(animatorObj, _go.transform.Find("LeftButton").gameObject);
            }
            else if (_go.transform.Find("LeftButton").GetComponent<Node>().data.nodeValue == 5)
            {
                ScaleNode.instance.Open(animatorObj, _go.transform.Find("LeftButton").gameObject);
            }
        }
        else
        {
            if (_go.transform.Find("LeftButton").GetComponent<Node>() != null)
            {
                //延迟执行，循环执行，大于等于，小于等于，等于执行
                if (_go.transform.Find("LeftButton").GetComponent<Node>().data.nodeValue <= -2 && _go.transform.Find("LeftButton").GetComponent<Node>().data.nodeValue >= -6)
                {
                    // Codes -6 to -2 edit a value entered against the row's label text.
                    EditorControl.Instance.InputValuesOpen(_go.transform.Find("Text").GetComponent<Text>(), _go.transform.Find("LeftButton").gameObject);
                }
                //有执行顺序时
                else if (_go.transform.Find("LeftButton").GetComponent<Node>().data.nodeValue == -7)
                {
                    Node node = _go.transform.Find("LeftButton").GetComponent<Node>();
                    str_value = string.Empty;

                    str_Dic.Clear();
                    // Lists every line that touches this row's right node in either direction,
                    // labeled by the other end's component name and row text. The result is stored
                    // as the right node's controlValue before the order editor opens.
                    foreach (var item in MainManager.Instance.lineList)
                    {
                        if (item.node_end == _go.transform.Find("RightButton").GetComponent<Node>())
                        {
                            str_Dic.Add(item.id, item.node_start.transform.parent.parent.GetComponent<G_Component>().t_name + "_" + item.node_start.transform.parent.Find("Text").GetComponent<Text>().text);
                        }
                        else if (item.node_start == _go.transform.Find("RightButton").GetComponent<Node>())
                        {
                            str_Dic.Add(item.id, item.node_end.transform.parent.parent.GetComponent<G_Component>().t_name + "_" + item.node_end.transform.parent.Find("Text").GetComponent<Text>().text);
                        }
                    }
                    foreach (var item in str_Dic)
                    {
                        str_value += item.Key + "&|u" + item.Value + "&|n";
                    }
                    _go.transform.Find("RightButton").GetComponent<Node>().data.controlValue = str_value;

                    EditorControl.Instance.OrderValuesOpen(_go.transform.Find("RightButton").gameObject);
                }
                //+-*/
                else if (_go.transform.Find("LeftButton").GetComponent<Node>().data.nodeValue >= -11 && _go.transform.Find("LeftButton").GetComponent<Node>().data.nodeValue <= -8)
                {
                    // Codes -11 to -8 open the option editor, which is passed the code itself.
                    EditorControl.Instance.OptionValuesOpen(_go.transform.Find("RightButton").gameObject, _go.transform.Find("LeftButton").GetComponent<Node>().data.nodeValue);
                }
            }
        }
    }

    /// <summary>
    /// Swaps the row with the one above and rewrites both rows' data.index. Example: [A,B,C] with B
    /// moved up becomes [B,A,C] with indices 0,1,2. IndexOf gives -1 for an unknown row, and the
    /// first row stays put. RankNode runs in every case.
    /// </summary>
    public void UPNode(GameObject _go)
    {
        int index = nodeButtonList.IndexOf(_go);
        if (index > 0)
        {
            nodeButtonList[index] = nodeButtonList[index - 1];
            nodeButtonList[index - 1] = _go;

            nodeButtonList[index].transform.Find("LeftButton").GetComponent<Node>().data.index = index;
            nodeButtonList[index].transform.Find("RightButton").GetComponent<Node>().data.index = index;

            nodeButtonList[index - 1].transform.Find("LeftButton").GetComponent<Node>().data.index = index - 1;
            nodeButtonList[index - 1].transform.Find("RightButton").GetComponent<Node>().data.index = index - 1;
        }
        RankNode();
    }

    /// <summary>
    /// The mirror of UPNode. The last row and unknown rows (IndexOf -1) are left in place, and the
    /// layout is still refreshed.
    /// </summary>
    public void DownNode(GameObject _go)
    {
        int index = nodeButtonList.IndexOf(_go);
        if (index >= 0 && index < nodeButtonList.Count - 1)
        {
            nodeButtonList[index] = nodeButtonList[index + 1];
            nodeButtonList[index + 1] = _go;

            nodeButtonList[index].transform.Find("LeftButton").GetComponent<Node>().data.index = index;
            nodeButtonList[index].transform.Find("RightButton").GetComponent<Node>().data.index = index;

            nodeButtonList[index + 1].transform.Find("LeftButton").GetComponent<Node>().data.index = index + 1;
            nodeButtonList[index + 1].transform.Find("RightButton").GetComponent<Node>().data.index = index + 1;
        }
        RankNode();
    }

    /// <summary>
    /// Re-lays out the rows and resizes the block, then redraws every line so the endpoints follow
    /// the moved nodes.
    /// </summary>
    public void RankNode()
    {
        if (nodeButtonList != null && nodeButtonList.Count > 0)
        {
            //计算子节点位置和父容器的大小
            for (int i = 0; i < nodeButtonList.Count; i++)
            {
                // Row i sits at y = -40 - i*rowHeight. With a 29.4 height, row 2 is at -98.8.
                nodeButtonList[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -40 - i * nodeButtonList[i].GetComponent<RectTransform>().rect.size.y);
            }
            // Width is fixed at 119. Height is 54 plus (n-1) row heights plus 0.4, so three 29.4
            // rows give 113.2.
            GetComponent<RectTransform>().sizeDelta = new Vector2(119, 54 + (nodeButtonList.Count - 1) * nodeButtonList[0].GetComponent<RectTransform>().rect.size.y + 0.4f);
        }
        else
        {
            //初始化空父容器的大小
            transform.Find("HintImage").gameObject.SetActive(true);
            GetComponent<RectTransform>().sizeDelta = new Vector2(119, 120);
        }

        // The collider matches the rect size and is shifted down by half its height.
        GetComponent<BoxCollider2D>().size = GetComponent<RectTransform>().sizeDelta;
        GetComponent<BoxCollider2D>().offset = new Vector2(0, -(GetComponent<RectTransform>().sizeDelta.y / 2));

        //重新计算相关线段
        foreach (var item in MainManager.Instance.lineList)
        {
            // Every line in the editor is updated, not just this block's. Each is re-targeted to
            // its end node's current position.
            item.UpdateLine(item.node_end.transform.position);
        }

        if (graph != null)
        {
            graph.UpdateChileAllLine();
        }
    }

    /// <summary>
    /// For every control block with left code -7 (this one or any other), checks that the stored
    /// order string still covers all lines on its right node. If not, it rebuilds the string from
    /// the current lines. This instance's str_Dic serves as scratch for all of them.
    /// </summary>
    public void GetControlNode()
    {
        foreach (var item in MainManager.Instance.componentList)
        {
            if (item.type == ComponentType.Control)
            {
                if (item.transform.Find("NodeButton(Clone)/LeftButton").GetComponent<Node>().data.nodeValue == -7)
                {
                    var node = item.transform.Find("NodeButton(Clone)/LeftButton").GetComponent<Node>();
                    str_Dic.Clear();
                    //比对数据
                    try
                    {
                        // Parses "id&|ulabel&|n" entries back into str_Dic. Empty pieces are
                        // dropped by RemoveEmptyEntries.
                        string[] t_result = item.transform.Find("NodeButton(Clone)/RightButton").GetComponent<Node>().data.controlValue.Split(new string[] { "&|n" }, StringSplitOptions.RemoveEmptyEntries);
                        if (t_result != null && t_result.Length > 0)
                        {
                            foreach (var _item in t_result)
                            {
                                str_Dic.Add(_item.Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[0], _item.Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[1]);
                            }

                            foreach (var _item in MainManager.Instance.lineList)
                            {
                                // One line on the right node that is missing from the stored
                                // entries clears the map, which forces the full rebuild below.
                                if ((_item.node_end == item.transform.Find("NodeButton(Clone)/RightButton").GetComponent<Node>() || _item.node_start == item.transform.Find("NodeButton(Clone)/RightButton").GetComponent<Node>()) && !str_Dic.ContainsKey(_item.id))
                                {
                                    str_Dic.Clear();
                                    break;
                                }
                            }
                        }
                    }
                    catch { };

                    // Rebuilding replaces the whole stored order with current lines in lineList
                    // order, so any order the user set before is lost.
                    if (str_Dic == null || str_Dic.Count == 0)
                    {
                        foreach (var _item in MainManager.Instance.lineList)
                        {
                            if (_item.node_end == item.transform.Find("NodeButton(Clone)/RightButton").GetComponent<Node>())
                            {
                                str_Dic.Add(_item.id, _item.node_start.transform.parent.parent.GetComponent<G_Component>().t_name + "_" + _item.node_start.transform.parent.Find("Text").GetComponent<Text>().text);
                            }
                            else if (_item.node_start == item.transform.Find("NodeButton(Clone)/RightButton").GetComponent<Node>())
                            {
                                str_Dic.Add(_item.id, _item.node_end.transform.parent.parent.GetComponent<G_Component>().t_name + "_" + _item.node_end.transform.parent.Find("Text").GetComponent<Text>().text);
                            }
                        }
                        str_value = string.Empty;
                        foreach (var _item in str_Dic)
                        {
                            str_value += _item.Key + "&|u" + _item.Value + "&|n";
                        }
                        item.transform.Find("NodeButton(Clone)/RightButton").GetComponent<Node>().data.controlValue = str_value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sizes the block from its larger node count. Example: three rows give 54+2*29.4=112.8 in
    /// height; no nodes gives 120. The collider is matched to it through the boxCollider2D field.
    /// </summary>
    public void AutoSize()
    {
        int t_maxCount = Mathf.Max(leftNodeList.Count, rightNodeList.Count);
        if (t_maxCount == 0)
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(119, 120);
        }
        else
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(119, 54 + (t_maxCount - 1) * 29.4f);
        }
        RectTransform t_rtfObj = GetComponent<RectTransform>();
        boxCollider2D.size = t_rtfObj.sizeDelta;
        boxCollider2D.offset = new Vector2(0, -t_rtfObj.sizeDelta.y / 2);
    }
}
