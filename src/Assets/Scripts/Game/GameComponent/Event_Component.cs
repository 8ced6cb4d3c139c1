/*
 * Handles mouse presses on a component. A left press sets a private pressed flag until release. A
 * right press stores this object in MainManager and opens the component menu for the parent's
 * G_Component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Event_Component : MonoBehaviour, IPointerDownHandler, IPointerUpHandler{

	private bool isDown;
	public bool isBo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnPointerDown(PointerEventData eventData){
		if (eventData.pointerId == -1) {
			isDown = true;
		}
		//右键
		if (eventData.pointerId == -2) {
			MainManager.Instance.eventObj = gameObject;
			MainManager.Instance.menu_component.Open (transform.parent.GetComponent<G_Component>());
		}
	}

	public void OnPointerUp(PointerEventData eventData){
		if (eventData.pointerId == -1) {
			isDown = false;
		}
	}
}
