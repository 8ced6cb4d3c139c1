/*
 * Holds only the obj reference; the component has no behaviour.
 */
using UnityEngine;

/// <summary>“旋转”模块面板</summary>
public class ui_rotate : MonoBehaviour
{
    public GameObject obj;//模块所属的物体
}
