/*
 * Animated confirm/cancel dialog reached through a static instance: show sets the text, stores a
 * callback and scales the panel up over one second, while either button passes its label string to
 * the callback and scales the panel back to zero. Awake starts the panel at zero scale, so it
 * stays hidden until shown.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class com_messagebox : MonoBehaviour {
    public static com_messagebox instance;
    public System.Action<string> callback;
    private Button confirm;
    private Button cancel;
	// Use this for initialization
	void Awake () {
        this.transform.localScale = new Vector3(0, 0, 0);
        instance = this.GetComponent<com_messagebox>();
        confirm = this.transform.Find("confirm").GetComponent<Button>();
        confirm.onClick.AddListener(() =>
        {
            if (callback != null)
            {
                callback("confirm");
                hide();
            }
        });
        cancel = this.transform.Find("cancel").GetComponent<Button>();
        cancel.onClick.AddListener(() =>
        {
            if (callback != null)
            {
                callback("cancel");
                hide();
            }
        });
    }
	public void show(string content,System.Action<string> callback1)
	{
        transform.SetAsLastSibling();
        // A null callback leaves the previous callback and text in place, so the dialog reopens
        // with them.
        if (callback1 != null)
        {
            callback = callback1;
            this.transform.Find("Text").GetComponent<Text>().text = content;
        }
        this.transform.DOScale(new Vector3(1, 1, 1), 1);
	}
	private void hide()
	{
        this.transform.DOScale(new Vector3(0, 0, 0), 1);
	}
	void Start () {
	
	}
    void Update()
    {
        
    }
}
