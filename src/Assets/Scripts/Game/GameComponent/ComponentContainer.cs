/*
 * Keeps the last awakened instance reachable through static Instance.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ComponentContainer : MonoBehaviour{

	public static ComponentContainer Instance;

	void Awake() {
		Instance = this;
	}
}
