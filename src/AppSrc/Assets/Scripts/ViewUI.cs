/*
 * Handles a window's title bar: Awake finds the close and minimize buttons under ViewTitleImage,
 * and Start wires close to deactivate this whole GameObject while minimize has an empty handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using UnityEngine.EventSystems;

public class ViewUI : MonoBehaviour {

	private GameObject parentGO;

	private Button closeButton;

	private Button minimizeButton;

	void Awake()
	{
		parentGO = this.gameObject;
		closeButton = parentGO.transform.Find("ViewTitleImage/CloseButton").GetComponent<Button>();
		minimizeButton = parentGO.transform.Find("ViewTitleImage/MinimizeButton").GetComponent<Button>();
	}

	// Use this for initialization
	void Start () {
		closeButton.onClick.AddListener(() => {
			// Start runs once, so the listener stays attached if the window is shown again.
			parentGO.SetActive(false);
		});
		minimizeButton.onClick.AddListener(() => {
		});
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
