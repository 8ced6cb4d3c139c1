/*
 * Panel for an image element: Awake keeps the singleton and finds its button and name field by
 * child name, and SetOBJ shows the panel and sets the element being edited.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>AR 图文内容里图片元素的属性</summary>
public class ARTextureUI : MonoBehaviour
{
    public static ARTextureUI Instance;
    private GameObject parentGO;
    private Button textureButton;//选择图片
    private InputField textureInputField;//图片名称
    private GameObject imageObj;//要修改属性的图片元素

    private void Awake()
    {
        parentGO = gameObject;
        Instance = GetComponent<ARTextureUI>();
        textureButton = parentGO.transform.Find("TextureButton").GetComponent<Button>();
        textureInputField = parentGO.transform.Find("TextureInputField").GetComponent<InputField>();
    }

    private void Start()
    {
        // imageObj is read when the button is clicked, so SetOBJ must have run before the first
        // click.
        textureButton.onClick.AddListener(delegate () {
            SelectSpritetUI.Instance.SetTexture(null, string.Empty, imageObj.GetComponent<Image>(), textureInputField, true);
        });
    }

    public void SetOBJ(GameObject _image)
    {
        parentGO.SetActive(true);
        imageObj = _image;
        TextEditManager.Instance.opTextContainer.operationObj = imageObj;
    }
}
