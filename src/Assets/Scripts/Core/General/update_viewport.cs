/*
 * Every frame, fits the viewport of both lightCamera cameras between the left and right3 panels,
 * leaving the top 3% of the screen clear.
 */
using UnityEngine;

/// <summary>
/// 3D视口夹在左右面板之间
/// </summary>
public class update_viewport : MonoBehaviour
{
    public GameObject left;
    public GameObject right3;

    void Update()
    {
        float leftWidth = Width(left);
        float rightWidth = Width(right3);
        // With a 1920-wide screen and panels 300 and 420 wide, x is 0.15625 and the width is
        // 0.625.
        Rect rect = new Rect(leftWidth / Screen.width, 0f, 1f - (leftWidth + rightWidth) / Screen.width, 0.97f);
        lightCamera.fc.GetComponent<Camera>().rect = rect;
        lightCamera.tc.GetComponent<Camera>().rect = rect;
    }

    private float Width(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
            return 0f;
        return go.GetComponent<RectTransform>().rect.width;
    }
}
