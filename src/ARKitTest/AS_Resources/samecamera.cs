/*
 * After every frame's Update calls, copies the parent Camera's viewport rect and field of view
 * onto this object's Camera.
 */
using UnityEngine;

/// <summary>
/// 子相机与父相机保持相同视口与视角
/// </summary>
public class samecamera : MonoBehaviour
{
    void LateUpdate()
    {
        Camera parentCamera = transform.parent.GetComponent<Camera>();
        Camera thisCamera = GetComponent<Camera>();
        thisCamera.rect = parentCamera.rect;
        thisCamera.fieldOfView = parentCamera.fieldOfView;
    }
}
