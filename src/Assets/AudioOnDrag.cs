/*
 * Drags an audio button out of a UI panel and drops a copy at a point on a collider tagged
 * "Light". Pointer down clones the button as a small icon. Dragging moves the icon and casts a ray
 * from the shared static mainCamera. Pointer up keeps the copy at the last hit point if the
 * pointer is inside the active camera's viewport, and otherwise destroys the copy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AudioOnDrag : MonoBehaviour,IDragHandler,IPointerDownHandler,IPointerUpHandler
{
    /// <summary>
    /// 预制物
    /// </summary>
    private GameObject prefabObj;

    /// <summary>
    /// 设置拖拽的相机
    /// </summary>
	public static Camera mainCamera;

    /// <summary>
    /// 射线
    /// </summary>
    private Ray ray;
    /// <summary>
    /// 射线碰撞对象信息
    /// </summary>
    private RaycastHit hitInfo;

    /// <summary>
    /// 场景中的物体
    /// </summary>
    private GameObject gameObj;

    public enum EnumObjLayer
    {
        transform = 8
    }
    private const string tagString = "Light";
    /// <summary>
    /// 拖动到当前鼠标的位置
    /// </summary>
    private Vector3 mouseMove;

    void Awake()
    {
        // Until pointer down makes a clone, prefabObj points at this button itself, so OnDrag
        // moves the button and OnPointerUp never destroys it.
        prefabObj = this.gameObject;
        // Value meaning no "Light" hit has been recorded yet.
        mouseMove = new Vector3(-1.1f, -1.1f, -1.1f);
    }

    // Use this for initialization
    void Start ()
    {
        

    }

    /// <summary>
    /// 拖拽事件待重写部分
    /// 
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnDrag(PointerEventData eventData)
    {
        if (prefabObj != null)
        {
            prefabObj.GetComponent<RectTransform>().pivot.Set(0,0);
            prefabObj.transform.position = Input.mousePosition;
        }

        if (mainCamera != null)
        {
            ray = mainCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hitInfo))
            {
                gameObj = hitInfo.collider.gameObject;
                // Only hits tagged "Light" update the drop point.
                if (gameObj.tag == tagString)
                {
                    mouseMove = hitInfo.point;
                }
            }
        }
    }

    /// <summary>
    /// 开始拖拽调用的事件
    /// 
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (mainCamera != null && mainCamera.gameObject.activeSelf)
        {
            prefabObj = Instantiate(this.gameObject);
            // Strips the drag script from the clone. Destroy takes effect at the end of the frame,
            // so the component is also disabled until then.
            Destroy(prefabObj.GetComponent<AudioOnDrag>());
            prefabObj.GetComponent<AudioOnDrag>().enabled = false;
            // The clone is parented to the button's grandparent at the button's local position,
            // sized 36x37 and scaled to 0.7.
            prefabObj.transform.SetParent(this.gameObject.transform.parent.parent);
            prefabObj.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(36, 37);
            prefabObj.transform.localPosition = this.transform.localPosition;
            prefabObj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
    }
    
    /// <summary>
    /// 拖拽结束调用的事件
    /// 
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (prefabObj != null)
        {
            prefabObj.transform.localScale = new Vector3(1,1,1);
            // The pointer must have hit a "Light" collider and be inside the active camera's
            // viewport; otherwise the clone is destroyed.
            if (mouseMove.x != -1.1f || mouseMove.y != -1.1f || mouseMove.z != -1.1f)
            {
                if (lightCamera.IsTopCamera)
                {
                    Vector3 postion = lightCamera.tc.transform.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition);
                    Debug.Log(postion);
                    if (postion.x < 0 || postion.x >= 1 || postion.y < 0 || postion.y >= 1)
                    {
                        Destroy(prefabObj);
                        return;
                    }
                }
                else
                {
                    Vector3 postion = lightCamera.fc.transform.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition);
                    if (postion.x < 0 || postion.x >= 1 || postion.y < 0 || postion.y >= 1)
                    {
                        Destroy(prefabObj);
                        return;
                    }
                }
                // The hit coordinates become the clone's local position, raised 6.5 on y.
                prefabObj.transform.localPosition = new Vector3(mouseMove.x, mouseMove.y+6.5f, mouseMove.z);
               prefabObj.GetComponent<Button>().onClick.AddListener(delegate () { });
                // Reset so the next drag needs a new hit.
                mouseMove = new Vector3(-1.1f, -1.1f, -1.1f);
            }
            else if (prefabObj != this.gameObject)
            {
                Destroy(prefabObj);
            }
        }
    }
}
