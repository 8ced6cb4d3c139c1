/*
 * Awake stores this panel as Instance; SetOBJ shows the panel and makes the given text element the
 * operationObj of TextEditManager's opTextContainer.
 */
using UnityEngine;

/// <summary>AR 图文内容里文字元素的属性</summary>
public class ARTextUI : MonoBehaviour
{
    public static ARTextUI Instance;
    private GameObject parentGO;
    private GameObject textObj;//要修改属性的文字元素

    private void Awake()
    {
        parentGO = gameObject;
        Instance = GetComponent<ARTextUI>();
    }

    public void SetOBJ(GameObject _text)
    {
        parentGO.SetActive(true);
        textObj = _text;
        TextEditManager.Instance.opTextContainer.operationObj = textObj;
    }
}
