/*
 * Draws the AR page's selection frame. Awake makes the last instance the static Instance, and
 * SetObj sizes the frame 1.5 units larger than the target's rect, centres it on the target and
 * moves it last among its siblings.
 */
using UnityEngine;

/// <summary>
/// AR页面选中框
/// </summary>
public class GridlinesImage : MonoBehaviour
{
    public static GridlinesImage Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 框住目标，null则移出画面
    /// </summary>
    public void SetObj(GameObject target)
    {
        RectTransform rect = GetComponent<RectTransform>();
        if (target == null)
        {
            // Hiding parks the frame at local (1000, 1000) instead of disabling it, and a target
            // without a RectTransform leaves the frame where it is.
            rect.localPosition = new Vector3(1000f, 1000f, 0f);
            return;
        }
        RectTransform targetRect = target.GetComponent<RectTransform>();
        if (targetRect == null)
            return;
        rect.sizeDelta = new Vector2(targetRect.rect.size.x + 1.5f, targetRect.rect.size.y + 1.5f);
        rect.position = target.transform.position;
        rect.SetAsLastSibling();
    }
}
