/*
 * Drag-selection rectangle on the canvas. Open places a zero-sized frame at the mouse, and each
 * Update resizes the trigger collider to match the rect. Trigger enter and exit events add or
 * remove objects that carry G_Component, tinting them blue or back to white. Open and
 * CancelAllSelect both whiten the previous selection and start a new list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SelectFrame : MonoBehaviour {

    private static SelectFrame _instance;

    public BoxCollider2D _collider2D;

    public RectTransform rectTransform;

    public List<GameObject> selectGameObjectList = new List<GameObject>();

    public static SelectFrame Instance
    {
        get
        {
            if (null == _instance)
            {
				// Transform.Find reaches SelectFrame even while it is inactive, which
				// GameObject.Find would not.
				_instance = GameObject.Find ("Canvas/NodesComponent").transform.Find ("SelectFrame").GetComponent<SelectFrame>();
            }
            return _instance;
        }
    }

    // Update is called once per frame
    void Update () {
        _collider2D.size = rectTransform.sizeDelta;
        // The collider is centred half a width right and half a height down from the pivot, so it
        // covers the rect when the pivot is top-left; for example, size 100x40 gives offset
        // (50,-20).
        _collider2D.offset = new Vector2(rectTransform.sizeDelta.x / 2f, -rectTransform.sizeDelta.y / 2f);
    }

    public void Open()
    {
        rectTransform.sizeDelta = Vector2.zero;
        transform.position = Input.mousePosition;
        gameObject.SetActive(true);
        foreach (var item in selectGameObjectList)
        {
            item.GetComponent<Image>().color = Color.white;
        }
        selectGameObjectList = new List<GameObject>();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        G_Component g_Component = other.GetComponent<G_Component>();
        if (g_Component == null)
        {
            return;
        }
        selectGameObjectList.Add(other.gameObject);
        other.GetComponent<Image>().color = 
            new Color(111f / 255f, 174f / 255f, 255f / 255f, 192f / 255f);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        G_Component g_Component = other.GetComponent<G_Component>();
        if (g_Component == null)
        {
            return;
        }
        selectGameObjectList.Remove(other.gameObject);
        other.GetComponent<Image>().color =
            Color.white;
    }

    public void CancelAllSelect()
    {
        foreach (var item in selectGameObjectList)
        {
            item.GetComponent<Image>().color = Color.white;
        }
        selectGameObjectList = new List<GameObject>();
    }
}
