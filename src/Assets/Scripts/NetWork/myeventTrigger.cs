/*
 * Attaches a single callback for one event type to an object's EventTrigger, adding that component
 * when it is absent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class myeventTrigger : MonoBehaviour {
    public static void set_event(GameObject obj,EventTriggerType t,UnityAction<BaseEventData> sf)
    {
        
        if(obj.GetComponent<EventTrigger>() == null)
        {
            obj.AddComponent<EventTrigger>();
        }

    EventTrigger eventTrigger = obj.GetComponent<EventTrigger>();

        EventTrigger.Entry eventTriggerEntry = new EventTrigger.Entry();
        eventTriggerEntry.callback.AddListener(sf);
        eventTriggerEntry.eventID = t;
        
        {
            // Existing entries are cleared, so calling this twice leaves only the last callback
            // and event type.
            eventTrigger.triggers.Clear();  //ar就不需要多于的对象了。
            eventTrigger.triggers.Add(eventTriggerEntry);
        }
    }
}
