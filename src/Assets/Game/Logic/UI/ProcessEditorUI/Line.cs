/*
 * Draws a right-angled connector from a start node to either an end node or the mouse pointer,
 * using one of two groups of RectTransforms: three segments (line3) or five segments (line5).
 * Update checks the position of each node's grandparent transform every frame. It redraws only
 * when one of them has moved, or on every frame while no end node is set, so a line being dragged
 * follows the pointer. UpdateLine picks the shape from how the two nodes relate and which sides
 * they face. Each line also holds its own colour and raycast state, and Delete removes it from
 * both nodes and from MainManager before destroying it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Line : MonoBehaviour
{
    /// <summary>
    /// Taken from MainManager in Awake and copied into data.id; Delete uses it to remove the line's
    /// entry from each node's linesID list.
    /// </summary>
    public string id;
    /// <summary>
    /// A null node_start makes Update delete the line. A null node_end means the line is still
    /// being dragged and its free end follows the pointer.
    /// </summary>
    public Node node_start, node_end;
    /// <summary>
    /// Alternative segment groups. Each drawing method activates one group and hides the other.
    /// </summary>
    public GameObject line3, line5;
    /// <summary>
    /// Three-segment pieces: horizontal halves at the start and end, joined by a vertical middle
    /// piece.
    /// </summary>
    public RectTransform left, middle, right;
    /// <summary>
    /// Five-segment pieces, in path order: h_left leaves the start, v_left runs to h_middle,
    /// h_middle bridges across, v_right runs to the end side, and h_right reaches the end.
    /// </summary>
    public RectTransform h_left, v_left, h_right, v_right, h_middle;
    /// <summary>
    /// Found by hierarchy path in Awake. Its localScale.x shifts the horizontal placement of
    /// h_middle in the component routes.
    /// </summary>
    public GameObject components;
    /// <summary>
    /// The last seen local positions of the nodes' grandparents, used to detect movement between
    /// frames.
    /// </summary>
    private Vector3 v3_start, v3_end;
    /// <summary>
    /// Thickness in units of every segment; the graph routes also use it in the h_middle offset.
    /// </summary>
    private float lineSize = 5f;
    private bool isChange;

    /// <summary>
    /// Inspector colours that SetColorNormal, SetColorTouch and SetColorConnect pass to
    /// SetLineColor.
    /// </summary>
    public Color color_normal;
    public Color color_touch;
    public Color color_connect;

    /// <summary>
    /// Holds the line id from creation. Node.OnPointerUp fills in the start and end node ids once a
    /// connection completes.
    /// </summary>
    public LineData data = new LineData();

    void Awake()
    {
        // Instantiate runs Awake straight away, so the id and the normal colour are in place
        // before LineManager.StartLine assigns node_start.
        id = MainManager.Instance.GetID();
        data.id = id;
        SetColorNormal();
        components = GameObject.Find("NodesComponent/ComponentBackImage/ComponentContainer/Components").gameObject;
    }

    void Update()
    {
        // Reset every frame so that only this frame's movement triggers a redraw.
        isChange = false;
        if (node_start != null)
        {
            // Compares the grandparent's local position, the transform that carries the node,
            // against the cached value.
            if (v3_start != node_start.transform.parent.parent.localPosition)
            {
                isChange = true;
                v3_start = node_start.transform.parent.parent.localPosition;
            }
        }
        else
        {
            // Unity's overloaded == treats a destroyed node as null, so a line whose start node
            // has been removed cleans itself up here.
            Delete();
            return;
        }
        if (node_end != null)
        {
            if (v3_end != node_end.transform.parent.parent.localPosition)
            {
                isChange = true;
                v3_end = node_end.transform.parent.parent.localPosition;
            }
        }
        else
        {
            // With no end node the line always counts as changed, so it redraws toward the pointer
            // on every frame of the drag.
            isChange = true;
        }
        if (!isChange)
            return;

        if (node_end == null)
        {
            // While TopFrameUI.Instance.isBo is set, the flag is cleared and this frame's redraw
            // is skipped, so it holds back exactly one frame.
            if (TopFrameUI.Instance.isBo)
            {
                TopFrameUI.Instance.isBo = false;
                return;
            }

            // While dragging from a left button, every left button on every component in
            // MainManager is tinted grey and every right button yellow-green. Dragging from a
            // right button does the reverse. This repaint repeats on every frame of the drag.
            if (node_start.name.Contains("LeftButton"))
            {
                foreach (var item in MainManager.Instance.componentList)
                {
                    foreach (var node in item.leftNodeList)
                    {
                        node.gameObject.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                    }
                }
                foreach (var item in MainManager.Instance.componentList)
                {
                    foreach (var node in item.rightNodeList)
                    {
                        node.gameObject.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 1f, 0);
                    }
                }
            }
            else if (node_start.name.Contains("RightButton"))
            {
                foreach (var item in MainManager.Instance.componentList)
                {
                    foreach (var node in item.rightNodeList)
                    {
                        node.gameObject.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                    }
                }
                foreach (var item in MainManager.Instance.componentList)
                {
                    foreach (var node in item.leftNodeList)
                    {
                        node.gameObject.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 1f, 0);
                    }
                }

            }
            UpdateLine(Input.mousePosition);
        }
        else
        {
            // The end node's position is passed in, but change detection above tracks its
            // grandparent's local position.
            UpdateLine(node_end.transform.position);
        }
    }

    /// <summary>
    /// Called from Update, from LineManager.StartLine and from Node.OnPointerEnter. A five-segment
    /// loop is drawn when both nodes share a grandparent, or sit on the same graph. Otherwise the
    /// route depends on which buttons are joined and their x order.
    /// </summary>
    public void UpdateLine(Vector3 endPos)
    {
        if (node_start != null && node_end != null && node_start.transform.parent.parent == node_end.transform.parent.parent)
        {
            // Both nodes on the same grandparent: the loop is placed around that shared transform
            // in component mode.
            Line5(endPos, node_start.transform.parent.parent, true);
        }
        else if (node_start != null && node_end != null && node_start.nodeParentType == NodeParentType.Graph && node_end.nodeParentType == NodeParentType.Graph && node_start.graph == node_end.graph)
        {
            // Both nodes on the same graph: the loop is placed around node_start's
            // great-grandparent in graph mode.
            Line5(endPos, node_start.transform.parent.parent.parent, false);
        }
        else if (node_start != null && node_end != null)
        {

            // Start is a LeftButton: only a RightButton end gets drawn here. If the end node's
            // LeftButton sits at or left of the start, the simple route is used. For example, 100
            // <= 300 gives three segments, while 400 > 300 gives the crossing route around the
            // start's grandparent.
            if (node_start.name == "LeftButton")
            {
                Vector3 s_rightPos = node_start.transform.parent.FindChild("RightButton").transform.position;
                Vector3 s_Pos = node_start.transform.position;
                if (node_end.name == "RightButton")
                {
                    Vector3 e_leftPos = node_end.transform.parent.FindChild("LeftButton").transform.position;
                    Vector3 s_left = node_end.transform.position;

                    //终点节点在左边
                    if (e_leftPos.x <= s_Pos.x)
                    {
                        line3_sub(endPos);
                    }
                    else//在右边
                    {
                        crossLine5(endPos, node_start.transform.parent.parent, true);
                    }
                }
            }
            else if (node_start.name == "RightButton")
            {
                // Start is a RightButton: only a LeftButton end gets drawn here. If the start is
                // at or left of the end, three segments are used; for example, 200 <= 400.
                // Otherwise the crossing route is placed around the end's grandparent.
                Vector3 s_leftPos = node_start.transform.parent.FindChild("LeftButton").transform.position;
                Vector3 s_Pos = node_start.transform.position;
                if (node_end.name == "LeftButton")
                {
                    Vector3 e_Pos = node_end.transform.position;
                    Vector3 e_rightPos = node_end.transform.parent.FindChild("RightButton").transform.position;

                    if (s_Pos.x <= e_Pos.x)
                    {
                        line3_sub(endPos);
                    }
                    else
                    {
                        crossLine5(endPos, node_end.transform.parent.parent, true);
                    }
                }
            }

        }
        else
        {
            // No end node yet, so the three-segment shape runs to the pointer.
            line3_sub(endPos);
        }
    }
    /// <summary>
    /// Three-segment route. Both horizontals get width |x|/2, and their scale turns to -1 on x when
    /// the end lies left of the start. The middle piece sits at the average of the left and right
    /// positions with height |y|. Example: start (100,50) and end (300,250) give halves 100 wide
    /// and a middle piece 200 tall at (200,150).
    /// </summary>
    void line3_sub(Vector3 endPos)
    {
        line3.SetActive(true);
        line5.SetActive(false);
        float x = endPos.x - node_start.transform.position.x;
        float y = Mathf.Abs(endPos.y - node_start.transform.position.y);

        if (x >= 0)
        {
            left.localScale = right.localScale = Vector3.one;
        }
        else
        {
            left.localScale = right.localScale = new Vector3(-1, 1, 1);
        }
        left.position = node_start.transform.position;
        right.position = endPos;

        left.sizeDelta = right.sizeDelta = new Vector2(Mathf.Abs(x / 2), lineSize);

        middle.position = (left.transform.position + right.transform.position) / 2;
        middle.sizeDelta = new Vector2(lineSize, y);
    }
    /// <summary>
    /// Five-segment loop. x is reduced to its sign, ±1. line_val is the start's parent |local y|/2
    /// + 10, and middle_bottomOffsetPos_x is the same for the end; a parent at y=-40 gives 30.
    /// These set the lengths of h_left and h_right and where the verticals stand.
    /// </summary>
    void Line5(Vector3 endPos, Transform parentTransform, bool isComponent)
    {
        line3.SetActive(false);
        line5.SetActive(true);

        float x = endPos.x - node_start.transform.position.x;
        float line_val;
        float middle_topOffsetPos_x, middle_bottomOffsetPos_x;
        if (x >= 0)
        {
            x = 1;
            h_left.localScale = h_right.localScale = Vector3.one;
        }
        else
        {
            x = -1;
            h_left.localScale = h_right.localScale = new Vector3(-1, 1, 1);
        }

        line_val = Mathf.Abs(node_start.transform.parent.localPosition.y) / 2 + 10;
        middle_bottomOffsetPos_x = Mathf.Abs(node_end.transform.parent.localPosition.y) / 2 + 10;
        if (node_start.name.Contains("LeftButton"))
        {
            // Only for a LeftButton start, the inner images of the two verticals are turned -90
            // and +90 degrees around z.
            v_left.transform.Find("Image/Image").transform.localEulerAngles = new Vector3(0, 0, -90);
            v_right.transform.Find("Image/Image").transform.localEulerAngles = new Vector3(0, 0, 90);
        }

        Vector2 size = parentTransform.GetComponent<RectTransform>().sizeDelta;
        if (isComponent)
        {
            // Component mode raises h_middle by line_val + middle_bottomOffsetPos_x - 50 and
            // shifts it left by half the parent's width plus the near offset, minus 5 and 50*(1.1
            // - component scale). Example: width 200, line_val 30, scale 1.1 gives -(100+30-5-0) =
            // -125.
            float offsetPos_y = line_val + middle_bottomOffsetPos_x - 50;
            if (x == 1)
            {
                h_middle.transform.position = parentTransform.position + new Vector3(-(size.x / 2 + line_val - 5 - 50 * (1.1f - components.transform.localScale.x)), offsetPos_y);
            }
            else if (x == -1)
            {
                h_middle.transform.position = parentTransform.position + new Vector3(-(size.x / 2 + middle_bottomOffsetPos_x - 5 - 50 * (1.1f - components.transform.localScale.x)), offsetPos_y);
            }
        }
        else
        {
            // Graph mode raises h_middle by the two offsets minus 10 and shifts it left by that
            // side's offset - 15 + lineSize.
            float offsetPos_y = line_val + middle_bottomOffsetPos_x - 10;
            if (x == 1)
            {
                h_middle.transform.position = parentTransform.position + new Vector3(-(line_val - 15 + lineSize), offsetPos_y);
            }
            else if (x == -1)
            {
                h_middle.transform.position = parentTransform.position + new Vector3(-(middle_bottomOffsetPos_x - 15 + lineSize), offsetPos_y);
            }

        }

        h_left.transform.position = node_start.transform.position;
        h_right.transform.position = endPos;

        h_left.sizeDelta = new Vector2(line_val, lineSize);
        h_right.sizeDelta = new Vector2(middle_bottomOffsetPos_x, lineSize);

        // Verticals stand line_val behind the start and middle_bottomOffsetPos_x beyond the end,
        // in the direction given by x.
        v_left.transform.position = node_start.transform.position - new Vector3(line_val * x, 0, 0);
        v_right.transform.position = endPos + new Vector3(middle_bottomOffsetPos_x * x, 0, 0);

        // Vertical heights are the signed gap from each endpoint up to h_middle. h_middle's width
        // is the local x distance between the two verticals.
        v_left.sizeDelta = new Vector2(lineSize, h_middle.transform.position.y - node_start.transform.position.y);
        v_right.sizeDelta = new Vector2(lineSize, h_middle.transform.position.y - endPos.y);
        h_middle.sizeDelta = new Vector2(Mathf.Abs(v_left.transform.localPosition.x - v_right.transform.localPosition.x), lineSize);
    }


    /// <summary>
    /// Same layout as Line5, but after placement each vertical is checked against h_middle. When
    /// h_middle lies below an endpoint, that vertical moves down by the gap, its inner image turns
    /// the other way, and heights use absolute gaps.
    /// </summary>
    void crossLine5(Vector3 endPos, Transform parentTransform, bool isComponent)
    {
        line3.SetActive(false);
        line5.SetActive(true);

        float x = endPos.x - node_start.transform.position.x;
        float line_val;
        float middle_topOffsetPos_x, middle_bottomOffsetPos_x;
        if (x >= 0)
        {
            x = 1;
            h_left.localScale = h_right.localScale = Vector3.one;
        }
        else
        {
            x = -1;
            h_left.localScale = h_right.localScale = new Vector3(-1, 1, 1);
        }

        line_val = Mathf.Abs(node_start.transform.parent.localPosition.y) / 2 + 10;
        middle_bottomOffsetPos_x = Mathf.Abs(node_end.transform.parent.localPosition.y) / 2 + 10;
        if (node_start.name.Contains("LeftButton"))
        {
            v_left.transform.Find("Image/Image").transform.localEulerAngles = new Vector3(0, 0, -90);
            v_right.transform.Find("Image/Image").transform.localEulerAngles = new Vector3(0, 0, 90);
        }

        Vector2 size = parentTransform.GetComponent<RectTransform>().sizeDelta;
        if (isComponent)
        {
            float offsetPos_y = line_val + middle_bottomOffsetPos_x - 50;
            if (x == 1)
            {
                h_middle.transform.position = parentTransform.position + new Vector3(-(size.x / 2 + line_val - 5 - 50 * (1.1f - components.transform.localScale.x)), offsetPos_y);
            }
            else if (x == -1)
            {
                h_middle.transform.position = parentTransform.position + new Vector3(-(size.x / 2 + middle_bottomOffsetPos_x - 5 - 50 * (1.1f - components.transform.localScale.x)), offsetPos_y);
            }
        }
        else
        {
            float offsetPos_y = line_val + middle_bottomOffsetPos_x - 10;
            if (x == 1)
            {
                h_middle.transform.position = parentTransform.position + new Vector3(-(line_val - 15 + lineSize), offsetPos_y);
            }
            else if (x == -1)
            {
                h_middle.transform.position = parentTransform.position + new Vector3(-(middle_bottomOffsetPos_x - 15 + lineSize), offsetPos_y);
            }

        }

        h_left.transform.position = node_start.transform.position;
        h_right.transform.position = endPos;

        h_left.sizeDelta = new Vector2(line_val, lineSize);
        h_right.sizeDelta = new Vector2(middle_bottomOffsetPos_x, lineSize);

        v_left.transform.position = node_start.transform.position - new Vector3(line_val * x, 0, 0);
        v_right.transform.position = endPos + new Vector3(middle_bottomOffsetPos_x * x, 0, 0);

        if (h_middle.transform.position.y - endPos.y < 0)
        {
            // Example: h_middle at y=100 and the end at y=160 give -60, so v_right drops by 60 and
            // becomes 60 tall. z is also set to 0 here.
            v_right.position = new Vector3(v_right.position.x, v_right.position.y - Mathf.Abs(h_middle.transform.position.y - endPos.y), 0);
            v_right.transform.Find("Image/Image").transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        else
            v_right.transform.Find("Image/Image").transform.localEulerAngles = new Vector3(0, 0, -90);

        // The same test for the start side, with the rotations mirrored relative to v_right.
        if (h_middle.transform.position.y - node_start.transform.position.y < 0)
        {
            v_left.position = new Vector3(v_left.position.x, v_left.position.y - Mathf.Abs(h_middle.transform.position.y - node_start.transform.position.y), 0);
            v_left.transform.Find("Image/Image").transform.localEulerAngles = new Vector3(0, 0, -90);
        }
        else
            v_left.transform.Find("Image/Image").transform.localEulerAngles = new Vector3(0, 0, 90);

        v_left.sizeDelta = new Vector2(lineSize, Mathf.Abs(h_middle.transform.position.y - node_start.transform.position.y));
        v_right.sizeDelta = new Vector2(lineSize, Mathf.Abs(h_middle.transform.position.y - endPos.y));
        h_middle.sizeDelta = new Vector2(Mathf.Abs(v_left.transform.localPosition.x - v_right.transform.localPosition.x), lineSize);
    }

    /// <summary>
    /// 修改连线颜色
    /// </summary>
    /// <param name="color"></param>
    void SetLineColor(Color color)
    {
        // The outer pieces left, right, v_left and v_right have both their Image and their nested
        // Image/Image coloured; middle, h_left, h_middle and h_right have only their Image child
        // coloured.
        left.transform.Find("Image").GetComponent<Image>().color = color;
        left.transform.Find("Image/Image").GetComponent<Image>().color = color;
        middle.transform.Find("Image").GetComponent<Image>().color = color;
        right.transform.Find("Image").GetComponent<Image>().color = color;
        right.transform.Find("Image/Image").GetComponent<Image>().color = color;

        h_left.transform.Find("Image").GetComponent<Image>().color = color;
        v_left.transform.Find("Image").GetComponent<Image>().color = color;
        v_left.transform.Find("Image/Image").GetComponent<Image>().color = color;
        h_middle.transform.Find("Image").GetComponent<Image>().color = color;
        h_right.transform.Find("Image").GetComponent<Image>().color = color;
        v_right.transform.Find("Image").GetComponent<Image>().color = color;
        v_right.transform.Find("Image/Image").GetComponent<Image>().color = color;
    }
    /// <summary>
    /// 设置为普通颜色
    /// </summary>
    public void SetColorNormal()
    {
        SetLineColor(color_normal);
    }
    /// <summary>
    /// 设置为触碰颜色
    /// </summary>
    public void SetColorTouch()
    {
        SetLineColor(color_touch);
    }
    /// <summary>
    /// 设置为链接颜色
    /// </summary>
    public void SetColorConnect()
    {
        SetLineColor(color_connect);
    }

    /// <summary>
    /// 设置线条射线接收
    /// </summary>
    public void SetLineRaycast(bool isTrue)
    {
        // Switches hit detection on the segments' own Image components, not their children.
        // Node.OnPointerUp turns it on once a connection completes.
        left.GetComponent<Image>().raycastTarget = isTrue;
        middle.GetComponent<Image>().raycastTarget = isTrue;
        right.GetComponent<Image>().raycastTarget = isTrue;

        h_left.GetComponent<Image>().raycastTarget = isTrue;
        v_left.GetComponent<Image>().raycastTarget = isTrue;
        h_right.GetComponent<Image>().raycastTarget = isTrue;
        v_right.GetComponent<Image>().raycastTarget = isTrue;
        h_middle.GetComponent<Image>().raycastTarget = isTrue;
    }

    /// <summary>
    /// 线条顶部在最表层
    /// </summary>
    public void SetLineFront()
    {
        // Re-parenting under lineContainer makes the line the last sibling, so it draws above the
        // other lines.
        transform.SetParent(null);
        transform.SetParent(LineManager.Instance.lineContainer);
    }

    public void Delete()
    {
        // Null checks let a line be deleted whether or not either node is still set. The line also
        // leaves MainManager.lineList before its object is destroyed.
        if (node_start != null)
        {
            node_start.lines.Remove(this);
            node_start.data.linesID.Remove(id);
        }
        if (node_end != null)
        {
            node_end.lines.Remove(this);
            node_end.data.linesID.Remove(id);
        }
        MainManager.Instance.lineList.Remove(this);
        Destroy(gameObject);
    }
}
