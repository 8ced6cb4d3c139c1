/*
 * SetParent moves a child under a parent, this object by default, keeping its world placement. It
 * then records the child in two static lists and raises ParentObjEvent with it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 场景物体的根：登记放入场景的物体并通知层级面板
/// </summary>
public class ParentObj : MonoBehaviour
{
    public class ParentObj_data
    {
        public GameObject child;
        public GameObject parent;

        public ParentObj_data(GameObject child, GameObject parent)
        {
            this.child = child;
            this.parent = parent;
        }

        public GameObject GetObj()
        {
            return child;
        }
    }

    public static ParentObj Instance;
    /// <summary>
    /// These lists are static, so they outlive this component and are shared. Destroyed objects are
    /// removed on each SetParent call, not when they are destroyed.
    /// </summary>
    public static List<GameObject> parentObjList = new List<GameObject>();
    public static List<ParentObj_data> objList = new List<ParentObj_data>();
    public static event System.Action<GameObject> ParentObjEvent;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 把物体放到parent下（null为ParentObj），保持世界位置，登记并通知
    /// </summary>
    public void SetParent(GameObject parent, GameObject child)
    {
        if (parent == null)
            parent = gameObject;
        // Passing true keeps the world position, rotation and scale, so the local values change
        // instead.
        child.transform.SetParent(parent.transform, true);

        // Destroyed objects compare equal to null in Unity, so this drops them.
        parentObjList.RemoveAll(go => go == null);
        objList.RemoveAll(data => data.child == null);
        if (!parentObjList.Contains(child))
            parentObjList.Add(child);
        // Each child is listed once; calling again with another parent only updates the recorded
        // parent.
        ParentObj_data item = objList.Find(data => data.child == child);
        if (item == null)
            objList.Add(new ParentObj_data(child, parent));
        else
            item.parent = parent;

        if (ParentObjEvent != null)
            ParentObjEvent(child);
    }
}
