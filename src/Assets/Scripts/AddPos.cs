/*
 * Set links this object and the given panel in both directions.
 */
using UnityEngine;

/// <summary>物体上的“移动”模块：记住它的面板</summary>
public class AddPos : MonoBehaviour
{
    public Test_ Pos;

    public void Set(Test_ panel)
    {
        Pos = panel;
        Pos.obj = gameObject;
    }
}
