/*
 * Makes one placed text or image item inside the current container movable and resizable with the
 * mouse, and keeps its DataModel in container-relative units. Pointer-down selects the item,
 * brings it and its model to the end of their lists and picks either a corner resize or a drag;
 * Update then applies the drag or the corner-button resize each frame. Pointer-up snaps position
 * and size to a 10-unit grid and stores them as fractions of the container size. All placement
 * data goes through TextEditManager.Instance.opTextContainer, so that container must be set while
 * an item is being edited.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Collections.Generic;
using System;

/// <summary>
/// The item being edited; the container stores its DataModel in dataModelList.
/// </summary>
public class EditObj : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public DataModel dataModel = new DataModel();

    /// <summary>
    /// While true, pointer events still select the item but never start a drag or resize, and no
    /// snapping is done on release.
    /// </summary>
    public bool isLock = false;

    public bool isDown = false;

    public bool isScale = false;

    /// <summary>
    /// Lower bound applied to sizeDelta after each corner-button resize.
    /// </summary>
    public Vector2 minSize;

    /// <summary>
    /// Copies of the normalized width and height taken at the last pointer-up.
    /// </summary>
    public double Thiswidth = 0;
    public double Thisheight = 0;

    /// <summary>
    /// Screen-space offset from the pointer to the item's position, kept for the whole drag so the
    /// item does not jump to the pointer.
    /// </summary>
    private Vector3 dragOffset;

    public InputField inputField;

    public GameObject mask;

    private RawImage cursorRawImage;

    private Vector2 vec;

    static Dictionary<string, int> ox;

    void Start()
    {
        // Looked up by path once; it is hidden by setting its scale to zero when a drag runs or a
        // press ends.
        cursorRawImage = GameObject.Find("Canvas/CursorRawImage").GetComponent<RawImage>();
    }

    // Update is called once per frame
    void Update()
    {
        ControlObjScaleAndDrag();

        // An item with a mask but no input field is treated as an image, and its model URL is
        // rebuilt from the sprite name, e.g. "cat_textured" becomes "Texture\cat".
        if (mask != null && inputField == null)
        {
            dataModel.imageUrl = GetComponent<Image>().sprite.name.Replace("_textured", string.Empty);
            if (!dataModel.imageUrl.Contains("Texture\\"))
            {
                dataModel.imageUrl = "Texture\\" + dataModel.imageUrl;
            }
        }

        // Size is stored as a fraction of the container size, e.g. 300 / 1000 = 0.3, and refreshed
        // every frame so live resizes reach the model.
        dataModel.width = GetComponent<RectTransform>().sizeDelta.x / TextEditManager.Instance.opTextContainer.containerSize.x;
        dataModel.height = GetComponent<RectTransform>().sizeDelta.y / TextEditManager.Instance.opTextContainer.containerSize.y;
    }



    public void InputText()
    {
        dataModel.text = inputField.text;
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        // The scroll view is turned off so the drag does not also scroll the container;
        // OnPointerUp turns it back on.
        TextEditManager.Instance.opTextContainer.scrollRect.enabled = false;
        TextEditManager.Instance.opTextContainer.SelectObj(this);
        TextEditManager.Instance.opTextContainer.operationObj = this.gameObject;
        // Parenting to the grandparent and then back to the container re-adds the item as the last
        // child, so it draws above its siblings.
        this.gameObject.transform.SetParent(this.transform.parent.parent);
        this.gameObject.transform.SetParent(TextEditManager.Instance.opTextContainer.container);

        DataModel temp = dataModel;
        // The model is moved to the end of the list as well, so list order follows draw order.
        TextEditManager.Instance.opTextContainer.dataModelList.Remove(temp);
        TextEditManager.Instance.opTextContainer.dataModelList.Add(temp);

        if (!isLock)
        {
            // A press within 20 pixels of the right and bottom edges counts as a resize grab, e.g.
            // position (100, 500) and size (200, 100) need x > 280 and y < 420; any other press
            // starts a drag.
            if (Input.mousePosition.x > this.transform.position.x + this.transform.GetComponent<RectTransform>().sizeDelta.x - 20f && Input.mousePosition.y < this.transform.position.y - this.transform.GetComponent<RectTransform>().sizeDelta.y + 20f)
            {
                isScale = true;
            }
            else
            {
                dragOffset = transform.position - Input.mousePosition;
                isDown = true;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        TextEditManager.Instance.opTextContainer.scrollRect.enabled = true;
        if (!isLock)
        {
            isDown = false;
            isScale = false;

            // Snaps to multiples of rate, e.g. x 127.4 gives RoundToInt(12.74) = 13, so 130.
            int rate = 10;

            int positionX = (Mathf.RoundToInt(this.transform.localPosition.x / rate)) * rate;
            int positionY = (Mathf.RoundToInt(this.transform.localPosition.y / rate)) * rate;
            int width = (Mathf.RoundToInt(this.GetComponent<RectTransform>().sizeDelta.x / rate)) * rate;
            int height = (Mathf.RoundToInt(this.GetComponent<RectTransform>().sizeDelta.y / rate)) * rate;

            this.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            this.transform.localPosition = new Vector3(positionX, positionY);

            // Positions are saved as fractions of the container, e.g. 130 / 1000 = 0.13, after the
            // snapping above.
            dataModel.pos_x = this.transform.localPosition.x / TextEditManager.Instance.opTextContainer.containerSize.x;
            dataModel.pos_y = this.transform.localPosition.y / TextEditManager.Instance.opTextContainer.containerSize.y;
            dataModel.width = this.GetComponent<RectTransform>().sizeDelta.x / TextEditManager.Instance.opTextContainer.containerSize.x;
            dataModel.height = this.GetComponent<RectTransform>().sizeDelta.y / TextEditManager.Instance.opTextContainer.containerSize.y;
            Thiswidth = dataModel.width;
            Thisheight = dataModel.height;

            // The container is resized after each edit so it can take the new bounds of the item.
            TextEditManager.Instance.opTextContainer.SetContainerHeight();
        }
    }





    private void ControlObjScaleAndDrag()
    {
        // Corner resizing runs only while mask is active.
        if (mask.activeSelf)
        {
            RectTransform rect = this.transform.GetComponent<RectTransform>();
            if (Input.GetMouseButton(0) && EventSystem.current.IsPointerOverGameObject())
            {
                if (EventSystem.current.currentSelectedGameObject != null)
                {
                    isScale = true;

                    // The selected button names the corner; each case takes the size on each axis
                    // as the distance between the pointer and the item position, e.g.
                    // DownRightButton with position (100, 500) and pointer (250, 420) gives (150,
                    // 80).
                    switch (EventSystem.current.currentSelectedGameObject.name)
                    {
                        case "UpLeftButton":
                            rect.sizeDelta = new Vector2(transform.position.x - Input.mousePosition.x, Input.mousePosition.y - transform.position.y);
                            break;
                        case "UpRightButton":
                            rect.sizeDelta = new Vector2(Input.mousePosition.x - transform.position.x, Input.mousePosition.y - transform.position.y);
                            break;
                        case "DownLeftButton":
                            rect.sizeDelta = new Vector2(transform.position.x - Input.mousePosition.x, transform.position.y - Input.mousePosition.y);
                            break;
                        case "DownRightButton":
                            rect.sizeDelta = new Vector2(Input.mousePosition.x - transform.position.x, transform.position.y - Input.mousePosition.y);
                            break;
                    }
                    // Each axis is clamped on its own, so a drag past the opposite side ends at
                    // minSize, not at a negative size.
                    if (rect.sizeDelta.x < minSize.x)
                    {
                        rect.sizeDelta = new Vector2(minSize.x, rect.sizeDelta.y);
                    }
                    if (rect.sizeDelta.y < minSize.y)
                    {
                        rect.sizeDelta = new Vector2(rect.sizeDelta.x, minSize.y);
                    }
                }
                else
                {
                    isScale = false;
                }
            }
            else
            {
                isScale = false;
            }

            // When the mouse is released without a resize, the system cursor comes back and the
            // cursor image is hidden.
            if (Input.GetMouseButtonUp(0) && isScale == false)
            {
                Cursor.visible = true;
                cursorRawImage.transform.localScale = Vector3.zero;
            }
        }

        if (isDown)
        {
            Cursor.visible = true;
            cursorRawImage.transform.localScale = Vector3.zero;

            // The pivot is set to the top-left before moving, so the position plus dragOffset
            // places the item's top-left corner.
            transform.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
            transform.position = Input.mousePosition + dragOffset;
            isScale = false;
        }
    }
}
