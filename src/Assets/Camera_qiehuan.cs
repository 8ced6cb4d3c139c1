/*
 * Toggles between lightCamera.tc and lightCamera.fc, records the choice in IsTopCamera, and maps
 * the zoom slider onto whichever one is active.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 2D/3D相机切换与缩放
/// </summary>
public class Camera_qiehuan : MonoBehaviour
{
    /// <summary>
    /// Slider end points: orthographic size 1 to 40 for the Camera on tc, and distance 1 to 30 for
    /// the forwardCamera on fc.
    /// </summary>
    private const float minSize = 1f;
    private const float maxSize = 40f;
    private const float minDistance = 1f;
    private const float maxDistance = 30f;

    /// <summary>
    /// 切换到顶视相机
    /// </summary>
    public void camera_2d()
    {
        lightCamera.tc.SetActive(true);
        lightCamera.fc.SetActive(false);
        lightCamera.IsTopCamera = true;
    }

    /// <summary>
    /// 切换到前视相机
    /// </summary>
    public void camera_3d()
    {
        lightCamera.fc.SetActive(true);
        lightCamera.tc.SetActive(false);
        lightCamera.IsTopCamera = false;
    }

    /// <summary>
    /// 缩放滑条：值越大看到的范围越大
    /// </summary>
    public void camera_slider()
    {
        Slider slider = transform.Find("AddGrid/ZoomSlider").GetComponent<Slider>();
        // t is the slider's position from 0 to 1, so a range of 0 to 10 at value 5 gives 0.5, size
        // 20.5 or distance 15.5.
        float t = Mathf.InverseLerp(slider.minValue, slider.maxValue, slider.value);
        if (lightCamera.IsTopCamera)
        {
            lightCamera.tc.GetComponent<Camera>().orthographicSize = Mathf.Lerp(minSize, maxSize, t);
        }
        else
        {
            lightCamera.fc.GetComponent<forwardCamera>().distance = Mathf.Lerp(minDistance, maxDistance, t);
        }
    }
}
