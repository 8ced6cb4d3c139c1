/*
 * Posts an object's world position, local rotation and local scale, along with the kind and its
 * uuid, as form fields to the address in EditProjectUI.url_activemq. Nothing is sent when the
 * object is null, the address is empty, or the object has no direct child named synchro:true.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 把同步物体（synchro:true）的实时变换发往消息服务
/// </summary>
public static class go_connect
{
    public static void SendMsg(GameObject obj, string kind)
    {
        string url = EditProjectUI.url_activemq;
        if (obj == null || string.IsNullOrEmpty(url) || !IsSynchro(obj))
            return;
        WWWForm form = new WWWForm();
        form.AddField("kind", kind);
        form.AddField("uuid", StartScript.GetUUID(obj));
        form.AddField("position", ToText(obj.transform.position));
        form.AddField("rotation", ToText(obj.transform.localEulerAngles));
        form.AddField("scale", ToText(obj.transform.localScale));
        //不等待结果，失败时什么也不做
        new WWW(url, form);
    }

    private static bool IsSynchro(GameObject obj)
    {
        // Only direct children are checked, so a synchro:true marker nested deeper does not count.
        foreach (Transform item in obj.transform)
        {
            if (item.name == "synchro:true")
                return true;
        }
        return false;
    }

    private static string ToText(Vector3 v)
    {
        // Invariant culture keeps the decimal point a dot in every locale, so (1.5, 0, -2) becomes
        // "1.5,0,-2".
        return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", v.x, v.y, v.z);
    }
}
