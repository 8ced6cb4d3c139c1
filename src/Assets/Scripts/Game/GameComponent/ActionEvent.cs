/*
 * Builds cascading menus from AddData trees that open when the pointer enters an item, and turns a
 * clicked leaf entry into a node button on a G_Component. OnPointerEnter builds the submenu once
 * through GetData. GetData clones menu_H and fills it with clones of button, and each clone gets
 * its own ActionEvent, so hovering a branch entry repeats this one level down. Leaf buttons call
 * AddInputNode on the ActionEvent that built their menu. AddInputNode adds left and/or right nodes
 * to component and then closes every menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ActionEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public GameObject menu_H;
	public GameObject button;
	/// <summary>
	/// Target for new nodes; leaf buttons run AddInputNode on this instance, so it must be set
	/// before a leaf is clicked, and Close resets it to null.
	/// </summary>
	public G_Component component;
	/// <summary>
	/// Sub-entries for this item; when null or empty, hovering the item opens no submenu.
	/// </summary>
	public List<AddData> addData;

	public bool is_event;
	/// <summary>
	/// Submenu built by GetData; while it is non-null, OnPointerEnter does not build it again.
	/// </summary>
	public GameObject game;
	public GameObject parentObj;
	public GameObject PosObj;
	public Vector2 PosMax;

	void Start () {
		
	}

	/// <summary>
	/// Clones menu_H as a sibling of the template and adds one button per entry.
	/// </summary>
	public void GetData(List<AddData> _addData){
		game = Instantiate (menu_H);
		game.transform.SetParent (menu_H.transform.parent);
		game.AddComponent<HandlerUpdate> ();
		game.GetComponent<HandlerUpdate> ().Init ();

		if (this.transform.parent.GetComponent<HandlerUpdate> () != null) {
			// The submenu inherits the parent menu's is_direction, which OnPointerEnter uses to
			// place it.
			game.GetComponent<HandlerUpdate> ().is_direction = this.transform.parent.GetComponent<HandlerUpdate> ().is_direction;
		}

		if (_addData != null) {
			foreach (AddData addData in _addData) {
				GameObject gameBut = Instantiate (button);
				gameBut.transform.SetParent (game.transform);
				gameBut.transform.Find ("Text").GetComponent<Text> ().text = addData.name;
				gameBut.AddComponent<ActionEvent> ();
				gameBut.GetComponent<ActionEvent> ().menu_H = menu_H;
				gameBut.GetComponent<ActionEvent> ().button = button;

				// An entry with sub-entries becomes a branch that opens its own menu on hover. Any
				// other entry becomes a leaf that carries a ValueEvent and a click handler.
				if (addData.addDataList != null && addData.addDataList.Count >0) {
					gameBut.GetComponent<ActionEvent> ().addData = addData.addDataList;
				} else {
					gameBut.AddComponent<ValueEvent> ();
					gameBut.GetComponent<ValueEvent> ().name = addData.name;
					gameBut.GetComponent<ValueEvent> ().value = addData.value;
					// The closure calls AddInputNode on this ActionEvent, not on the new button's
					// ActionEvent, so this instance's component receives the node.
					gameBut.GetComponent<Button> ().onClick.AddListener (delegate() { 
						AddInputNode(gameBut);
					});
				}

				game.GetComponent<HandlerUpdate> ().objList.Add (gameBut);



				// Only the first eight buttons are activated here; later ones keep the prefab's
				// active state.
				if (game.GetComponent<HandlerUpdate> ().objList.Count < 9) {
					gameBut.SetActive (true);
				}

				// Leaf entries whose value is 7 are hidden, even if they were activated above.
				if (gameBut.GetComponent<ValueEvent> () != null && gameBut.GetComponent<ValueEvent> ().value == 7 && (gameBut.GetComponent<ActionEvent> ().addData == null || gameBut.GetComponent<ActionEvent> ().addData.Count == 0)) {
					gameBut.SetActive (false);
				}
				
			}

		}

		// With nine or more entries the submenu shows its down button.
		if (game.GetComponent<HandlerUpdate> () != null && game.GetComponent<HandlerUpdate> ().objList.Count >= 9) {
			game.GetComponent<HandlerUpdate> ().downButton.gameObject.SetActive (true);
		}

		if (this.transform.parent.GetComponent<HandlerUpdate> () != null) {
			// The opening menu records the new submenu as its child.
			this.transform.parent.GetComponent<HandlerUpdate> ().childObj = game;
		}
			
		game.SetActive (true);


	}

	public void AddInputNode(GameObject _go){


		ValueEvent v = _go.GetComponent<ValueEvent> ();
		// With two node buttons already present, the new one gets index 2, its nodes get
		// data.index 2, and the list then holds 3.
		GameObject nodeButton = MainManager.Instance.CreateNodeButton (component.transform, component.nodeButtonList.Count);
		GameObject leftButton = nodeButton.transform.Find ("LeftButton").gameObject;
		GameObject rightButton = nodeButton.transform.Find ("RightButton").gameObject;

		if (v.Left) {
			leftButton.SetActive(true);
			leftButton.GetComponent<Node> ().SetNodeParentType ();
			leftButton.GetComponent<Node> ().data.nodeName = v.name;
			leftButton.GetComponent<Node> ().data.nodeValue = v.value;
			leftButton.GetComponent<Node> ().data.index = component.nodeButtonList.Count;


		}

		if (v.Right) {
			rightButton.SetActive(true);
			rightButton.GetComponent<Node> ().SetNodeParentType ();
			// When both sides are used, the right node gets a fixed label and the left node gets
			// the entry's name.
			if (v.Left) {
				rightButton.GetComponent<Node> ().data.nodeName = "结束";
				rightButton.GetComponent<Node> ().data.index = component.nodeButtonList.Count;
			} else {
				rightButton.GetComponent<Node> ().data.nodeName = v.name;
				rightButton.GetComponent<Node> ().data.index = component.nodeButtonList.Count;
			}
			rightButton.GetComponent<Node> ().data.nodeValue = v.value;
		}

		component.nodeButtonList.Add (nodeButton);

		nodeButton.transform.Find ("Text").GetComponent<Text> ().text = v.name;

		// Each node's data is filled in and registered in both the scene lists and component.data
		// before InitNode runs.
		if (v.Left) {
			component.leftNodeList.Add (leftButton.GetComponent<Node>());
			component.data.leftNodeList.Add (leftButton.GetComponent<Node> ().data);

			leftButton.GetComponent<Node> ().InitNode ();
		}

		if (v.Right) {
			component.rightNodeList.Add (rightButton.GetComponent<Node>());
			component.data.rightNodeList.Add (rightButton.GetComponent<Node> ().data);

			rightButton.GetComponent<Node> ().InitNode ();
		}
			
		// Picking a leaf closes the submenu and every other menu.
		Close ();
		//点击选项直接关闭菜单和所有菜单项目
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void OnPointerEnter(PointerEventData eventData){
		//手持单击添加组件
		if (transform.parent.parent.name == "Menu") {
			if (transform.parent.parent.Find ("Menu_Add").gameObject.GetComponent<Menu_Add> ().gameObj == null) {
				transform.parent.parent.Find ("Menu_Add").gameObject.GetComponent<Menu_Add> ().GetReadJson ();
			}

			//打开菜单添加组件
			transform.parent.parent.Find ("Menu_Add").gameObject.GetComponent<Menu_Add> ().Open (transform.parent.GetComponent<Menu_Component > ().component, gameObject);
			if (transform.parent.parent.Find ("Menu_Add").gameObject.GetComponent<Menu_Add> ().handheld != null) {
				transform.parent.parent.Find ("Menu_Add").gameObject.GetComponent<Menu_Add> ().handheld.is_event = true;
			}
		}

		is_event = true;

		// Example: if parentGO is at x=500 and 1000 wide, and the menu is 200 wide, then PosMax.x
		// is 500+500-300=700.
		if (game == null && addData != null && addData.Count > 0) {
			GetData (addData);


			PosObj = TopFrameUI.Instance.parentGO;
			PosMax = new Vector2 (PosObj.transform.position.x + PosObj.GetComponent<RectTransform > ().rect.size.x / 2 - 1.5f*game.GetComponent<RectTransform > ().rect.size.x,
				PosObj.transform.position.y - PosObj.GetComponent<RectTransform > ().rect.size.y / 2 + GetComponent<RectTransform > ().rect.size.y/*游戏菜单按钮高度*/);

			// If is_direction is set, the submenu goes left by this button's width. Otherwise, a
			// parent at x=650 (≤700) gets the menu to its right at 850, and a parent at x=750 gets
			// it to its left.
			if (game.GetComponent<HandlerUpdate > () != null && game.GetComponent<HandlerUpdate > ().is_direction) {
				game.transform.position = new Vector2(transform.parent.transform.position.x - GetComponent<RectTransform > ().rect.size.x,
					transform.parent.transform.position.y);
			} else if (transform.parent.transform.position.x <= PosMax.x) {
				game.transform.position = new Vector3(transform.parent.transform.position.x + game.GetComponent<RectTransform > ().rect.size.x,
					transform.parent.transform.position.y);
			} else if (transform.parent.transform.position.x > PosMax.x) {
				game.transform.position = new Vector2 (transform.parent.transform.position.x - GetComponent<RectTransform > ().rect.size.x,
					transform.parent.transform.position.y);
			}
		}
		// The submenu's is_event is set on every entry, including entries after the first;
		// OnPointerExit clears it.
		if (game != null && game.GetComponent<HandlerUpdate > () != null) {
			game.GetComponent<HandlerUpdate > ().is_event = true;
		}
	}

	public void OnPointerExit(PointerEventData eventData){
		is_event = false;

		if (game != null && game.GetComponent<HandlerUpdate > () != null) {
			game.GetComponent<HandlerUpdate > ().is_event = false;
		}

		if (transform.parent.parent.name == "Menu") {
			if (transform.parent.parent.Find ("Menu_Add").gameObject.GetComponent<Menu_Add> ().handheld != null) {
				transform.parent.parent.Find ("Menu_Add").gameObject.GetComponent<Menu_Add> ().handheld.is_event = false;
			}
		}
	
	}

	public void Close(){
		// The component is dropped before the menus are torn down, so this item holds no target
		// afterward.
		component = null; 
		Destroy (game);
		MainManager.Instance.CloseAllMenu ();
	}
}
