using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>Lets the panel it sits on follow the pointer while dragged.</summary>
public class DragableCard : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    private Vector3 offset;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Keeps the grab point under the pointer instead of snapping the panel's pivot to it.
        offset = transform.position - (Vector3)eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = (Vector3)eventData.position + offset;
    }
}
