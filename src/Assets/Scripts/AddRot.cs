/*
 * Set stores the panel and points the panel's obj back here.
 */
using UnityEngine;

/// <summary>物体上的“旋转”模块：记住它的面板</summary>
public class AddRot : MonoBehaviour
{
    public ui_rotate Rot;

    public void Set(ui_rotate panel)
    {
        Rot = panel;
        Rot.obj = gameObject;
    }
}
