/*
 * Set keeps the panel and makes this object the panel's obj.
 */
using UnityEngine;

/// <summary>物体上的“缩放”模块：记住它的面板</summary>
public class AddSca : MonoBehaviour
{
    public ui_zoom Zoo;

    public void Set(ui_zoom panel)
    {
        Zoo = panel;
        Zoo.obj = gameObject;
    }
}
