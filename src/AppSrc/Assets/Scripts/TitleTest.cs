/*
 * Shows a tooltip once the pointer has hovered over this UI element for more than one second, and
 * hides it on exit. The pointer events only set a flag. Update adds up the hover time and, past
 * the threshold, fills and places either the shared toolbar tooltip or a dedicated one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TitleTest : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	
	public bool _isActive = false;

	float time = 0;

	public GameObject titleObj;

	bool isSharedTitle =false;

	public string titleName;
	
	void Awake(){
		// With no tooltip assigned, falls back to the shared toolbar one found by scene path, and
		// its text then comes from titleName.
		if (titleObj == null) {
			titleObj = GameObject.Find ("SceneUI/ToolbarImage/TitleImage").gameObject;
			isSharedTitle = true;
		}
	}
	public void OnPointerEnter(PointerEventData data){
		_isActive = true;
	}

	public void OnPointerExit(PointerEventData data){
		// Hiding the tooltip and resetting time here makes each new hover wait the full second
		// again.
		titleObj.gameObject.SetActive (false);
		_isActive = false;
		time = 0;
	}

	void Update(){
		if (_isActive) {
			time += Time.deltaTime;
			if (time > 1) {
				if (isSharedTitle) {
					titleObj.transform.Find("Text").GetComponent<Text>().text = titleName;
					titleObj.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(titleObj.transform.Find("Text").GetComponent<Text>().preferredWidth+7, titleObj.GetComponent<Image>().rectTransform.sizeDelta.y);
					titleObj.transform.position = new Vector3(this.transform.position.x+4,this.transform.position.y-40,0);
				}
				else{
					if(this.name.Contains("Toggle1")){
						titleObj.transform.Find("Text1").gameObject.SetActive(true);
						titleObj.transform.Find("Text2").gameObject.SetActive(false);
					}else if(this.name.Contains("Toggle2")){
						titleObj.transform.Find("Text1").gameObject.SetActive(false);
						titleObj.transform.Find("Text2").gameObject.SetActive(true);
					}
				titleObj.transform.position = new Vector3(this.transform.position.x+40,this.transform.position.y-30,0);
				}
				titleObj.gameObject.SetActive(true);
			}
		}
	}
}
