/*
 * Each frame, this drives mouse control of a node view: a left press on a selected object whose
 * name contains "NodesComponent" starts a selection rectangle, a right-drag begun inside the
 * TopFrameUI parent panel moves the ComponentContainer, and the scroll wheel zooms its
 * "Components" and "Graphs" children. Update runs the four handlers in a fixed order.
 * isMouseLeftDown and isMouseRightDown stay set across frames until the matching button is
 * released. The click that opens the selection frame also closes all menus, because MouseMenu
 * tests the same condition.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseManager : MonoBehaviour
{
    //选择框
    public RectTransform selectFrame;
    //鼠标左键
    bool isMouseLeftDown;
    //鼠标右键
    public bool isMouseRightDown;
    //鼠标开始左键点击的位置
    Vector3 startLeftPos;
    //X轴上的差值
    float offsetX;
    //Y轴上的差值
    float offsetY;
    //视图的坐标差值
    Vector3 offsetView;
    //鼠标滚轮
    float scrollWheel;
    // 右键面板对象
    GameObject RightPosObj;
    //右边面板右上角位置
    Vector2 RightPosMax;
    //右边面板左下角位置      
    Vector2 RightPosMin;

    /// <summary>
    /// Gates only the wheel zoom; when false, ScaleView does not read the scroll axis.
    /// </summary>
    public bool isThis = true;

    void Update()
    {
        SelectFrameControl();
        MoveView();
        ScaleView();
        MouseMenu();
    }

    /// <summary>
    /// 框选操作
    /// </summary>
    void SelectFrameControl()
    {
        //获取鼠标左键下插对象，选中面板，同时框选UI没打开
        if (Input.GetMouseButtonDown(0) && null != EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.name.Contains("NodesComponent"))
        {
            // Stays true until a left release anywhere, so the frame keeps following the cursor on
            // later frames.
            isMouseLeftDown = true;
            selectFrame.GetComponent<SelectFrame>().Open();
            startLeftPos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            isMouseLeftDown = false;
            selectFrame.GetComponent<SelectFrame>().Close();
        }

        if (isMouseLeftDown)
        {
            //计算差值
            offsetX = Input.mousePosition.x - startLeftPos.x;
            offsetY = Input.mousePosition.y - startLeftPos.y;
            //判断框选的方向，来确定矩形框的大小
            if (offsetX < 0)
            {
                // sizeDelta is set from absolute offsets, so the sign of each offset picks which
                // way the frame is mirrored from the start point. Example: start (100,100) and
                // cursor (60,150) give offsetX -40 and offsetY 50, so the scale is (-1,-1) and the
                // size is (40,50).
                selectFrame.localScale = new Vector3(-1, selectFrame.localScale.y, 1);
            }
            else
            {
                selectFrame.localScale = new Vector3(1, selectFrame.localScale.y, 1);
            }
            if (offsetY > 0)
            {
                selectFrame.localScale = new Vector3(selectFrame.localScale.x, -1, 1);
            }
            else
            {
                selectFrame.localScale = new Vector3(selectFrame.localScale.x, 1, 1);
            }
            //设置矩形框的大小
            selectFrame.sizeDelta = new Vector2(Mathf.Abs(offsetX), Mathf.Abs(offsetY));
        }
    }

    /// <summary>
    /// 视图移动
    /// </summary>
    void MoveView()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            if (TopFrameUI.Instance == null)
                return;
            //获取面板父类
            RightPosObj = TopFrameUI.Instance.parentGO;
            //面板坐标中心左下角
            RightPosMin = new Vector2(RightPosObj.transform.position.x - RightPosObj.GetComponent<RectTransform>().rect.size.x / 2, RightPosObj.transform.position.y - RightPosObj.GetComponent<RectTransform>().rect.size.y / 2);
            //面板坐标中心右上角
            RightPosMax = new Vector2(RightPosObj.transform.position.x + RightPosObj.GetComponent<RectTransform>().rect.size.x / 2, RightPosObj.transform.position.y + RightPosObj.GetComponent<RectTransform>().rect.size.y / 2);

            //判断鼠标是否在UI面板上 
            if (Input.mousePosition.x > RightPosMin.x && Input.mousePosition.x < RightPosMax.x && Input.mousePosition.y > RightPosMin.y && Input.mousePosition.y < RightPosMax.y)
            {
                //点击的时候调用一次
                if (Input.GetMouseButtonDown(1))
                {
                    isMouseRightDown = true;
                    // Stores the container's offset from the cursor, so dragging keeps the grab
                    // point fixed under the mouse.
                    offsetView = ComponentContainer.Instance.transform.position - Input.mousePosition;
                }
            }
        }

        // Release is checked outside the panel test, so a drag ends even when the cursor has left
        // the panel.
        if (Input.GetMouseButtonUp(1))
        {
            isMouseRightDown = false;
        }

        //这是判断是否在视图界面上，使界面可以拉动，
        if (isMouseRightDown)
        {
            ComponentContainer.Instance.transform.position = Input.mousePosition + offsetView;
        }
    }

    /// <summary>
    /// 滚轮缩放
    /// </summary>
    void ScaleView()
    {

        if(isThis)
        {
			scrollWheel = Input.GetAxis("Mouse ScrollWheel");

			if (scrollWheel != 0)
			{
				GameObject objOne = ComponentContainer.Instance.transform.Find("Components").gameObject;
				GameObject objTwo = ComponentContainer.Instance.transform.Find("Graphs").gameObject;
				// Both scales change by the same wheel delta. The clamp is judged only on objOne's
				// x. For example, 0.6 plus -0.2 gives 0.4, which is reset to 0.5 for both.
				objOne.transform.localScale += Vector3.one * scrollWheel;
				objTwo.transform.localScale += Vector3.one * scrollWheel;
				if (objOne.transform.localScale.x < 0.5f)
				{
					objOne.transform.localScale = Vector3.one * 0.5f;
					objTwo.transform.localScale = Vector3.one * 0.5f;
				}
				else if (objOne.transform.localScale.x > 1f)
				{
					objOne.transform.localScale = Vector3.one * 1f;
					objTwo.transform.localScale = Vector3.one * 1f;
				}
				//设置线的结束位置
				foreach (Transform a in ComponentContainer.Instance.transform.Find("Lines").transform)
				{
					// Each line is redrawn to its end node's new position after the zoom has moved
					// the nodes.
					a.GetComponent<Line>().UpdateLine(a.GetComponent<Line>().node_end.transform.position);
				}
			}
        }
    }

    /// <summary>
    /// 鼠标菜单事件
    /// </summary>
    void MouseMenu()
    {
        //关闭面板菜单
        if (Input.GetMouseButtonDown(0) && null != EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.name.Contains("NodesComponent"))
        {
            // Uses the same condition as SelectFrameControl.
            MainManager.Instance.CloseAllMenu();
        }


    }

}
