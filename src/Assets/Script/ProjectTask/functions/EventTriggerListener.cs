/*
 * Gives a GameObject one click callback: Get reuses the listener already on the object or adds
 * one, and each pointer click passes this object to onClick if one is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 点击事件监听
/// </summary>
public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
            listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
            onClick(gameObject);
    }
}
