/*
 * Awake stores this GameObject in the static obj; the last to wake wins.
 */
using UnityEngine;

/// <summary>漫游物体：UpAndDown 的手柄改变它的高度与朝向</summary>
public class AR_manyou : MonoBehaviour
{
    public static GameObject obj;

    void Awake()
    {
        obj = gameObject;
    }
}
