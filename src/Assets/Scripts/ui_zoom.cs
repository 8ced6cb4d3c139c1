/*
 * Holds only the obj reference; the component has no behaviour.
 */
using UnityEngine;

/// <summary>“缩放”模块面板</summary>
public class ui_zoom : MonoBehaviour
{
    public GameObject obj;//模块所属的物体
}
