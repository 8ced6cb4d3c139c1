/*
 * Passes pointer events from a line segment up to the Line component two levels above it. A right
 * press opens the line menu, and hovering brings the line to the front and highlights it. Hover is
 * ignored while LineManager.Instance.isLine is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChildLine : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    /// <summary>
    /// 右键菜单操作
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerId == -2)
        {
            MainManager.Instance.menu_line.Open(transform.parent.parent.GetComponent<Line>());
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (LineManager.Instance.isLine)
        {
            return;
        }
        transform.parent.parent.GetComponent<Line>().SetLineFront();
        transform.parent.parent.GetComponent<Line>().SetColorTouch();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (LineManager.Instance.isLine)
        {
            return;
        }
        transform.parent.parent.GetComponent<Line>().SetColorNormal();
    }
}
