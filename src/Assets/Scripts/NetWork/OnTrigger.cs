/*
 * Adds a hover and selection highlight to a menu button. Every instance registers in the shared
 * static onTriggerList. A click clears go on all of them and sets its own, so after a click only
 * the clicked button is marked, and Update shows BackImage1 only for that one. Pointer enter and
 * exit swap the sprite and text colour, and exit keeps the highlight on the selected button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class OnTrigger : MonoBehaviour, IPointerEnterHandler,IPointerExitHandler
{
    public Sprite spr1;
    public Sprite spr2;
    public Text text;

    Image ima;
    public static List<OnTrigger> onTriggerList = new List<OnTrigger>();
    public GameObject go;
    // Use this for initialization
    void Awake()
    {
        // Needs a BackImage child holding a BackImage1 child, plus a Button on the same object.
        ima = transform.Find("BackImage").GetComponent<Image>();
        onTriggerList.Add(this.GetComponent<OnTrigger>());
        this.GetComponent<Button>().onClick.AddListener(() =>
        {
            foreach(OnTrigger i in onTriggerList)
            {
                i.go = null;
            }
            go = this.gameObject;
        });
    }

    void Update()
    {
        if(go!=null&&this.gameObject == go)
            ima.transform.Find("BackImage1").gameObject.SetActive(true);
        else
            ima.transform.Find("BackImage1").gameObject.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ima.sprite = spr2;
        ima.transform.Find("BackImage1").gameObject.SetActive(true);
        if (text != null)
            text.color = new UnityEngine.Color(116f / 255, 159f / 255, 218f / 255);
        ima.SetNativeSize();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ima.sprite = spr1;
        if(go == null)
            ima.transform.Find("BackImage1").gameObject.SetActive(false);
        if (text != null)
            text.color = new UnityEngine.Color(224f / 255, 224f / 255, 224f / 255);
        ima.SetNativeSize();
    }
    
}
