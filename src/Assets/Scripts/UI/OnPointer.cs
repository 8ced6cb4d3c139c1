/*
 * Tracks whether a right-button press began over this UI element, and on right-button release
 * clears the isMouseRightDown flag on the MouseManager attached to the scene object named Manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PlusService;

public class OnPointer : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{

	MouseManager mouseManager;

    public bool isBo;

    // Use this for initialization
    void Start()
    {
		// Looked up once at start; a Manager object with MouseManager must exist before the first
		// right release here.
		mouseManager = GameObject.Find ("Manager").GetComponent<MouseManager> ();
    }

    // Update is called once per frame
    void Update()
    {
      
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isBo)
        {
        }
    }

	public void OnPointerDown(PointerEventData eventData){
        // Left presses leave isBo unchanged.
        if (Input.GetMouseButtonDown(1))
        {
            isBo = true;
		}
	}
	public void OnPointerUp(PointerEventData eventData)
	{
        if (Input.GetMouseButtonUp(1))
        {
            isBo = false;
            mouseManager.isMouseRightDown = false;
        }
    }

}
