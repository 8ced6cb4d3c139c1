/*
 * Holds three unrelated helpers. Detect_p disables its Text once its target p has been scaled to
 * zero. HandlerUpdate shows objList in pages of eight with up and down buttons, resizes its layout
 * to fit the visible buttons, and destroys itself once childObj is gone and the pointer is not
 * over it. VectorData is a plain data holder used by NodeData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Detect_p : MonoBehaviour
{

    public GameObject p;
    float time;
    void Start()
    {

    }

    void Update()
    {
        // The check runs about once a second rather than on every frame.
        if (time < 1)
        {
            time += Time.deltaTime;
        }
        else
        {
            time = 0;
            // The Text is only ever disabled here, never enabled again.
            if (p.transform.localScale == Vector3.zero)
                GetComponent<Text>().enabled = false;
        }
    }
}

public class HandlerUpdate : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public bool is_event;//是否事件函数

    public GameObject childObj;//挂载的对象

    /// <summary>
    /// Paged eight at a time. sum is the index of the page currently shown.
    /// </summary>
    public List<GameObject> objList = new List<GameObject>();

    public int listCount;//物体长度
    public int sum;


    public Button downButton;//点击按钮
    public Button upButton;//点击按钮

    private float sumTime;

    GameObject posObj;

    public bool is_direction;

    void Awake()
    {

    }

    /// <summary>
    /// 初始化信息
    /// </summary>
    public void Init()
    {
        // Init must run before Start, because Start adds listeners to these buttons. Both buttons
        // start hidden.
        downButton = transform.Find("DownButton").GetComponent<Button>();
        upButton = transform.Find("UpButton").GetComponent<Button>();

        downButton.gameObject.SetActive(false);

        upButton.gameObject.SetActive(false);

    }

    void Start()
    {
        downButton.onClick.AddListener(() => {


            // A page is turned only if a next page exists. Example with 20 objects: at sum 0, 16 ≤
            // 20 gives listCount 16, so items 0–7 are hidden, 8–15 are shown and sum becomes 1. At
            // sum 1, 24 > 20 gives listCount 20, so 8–15 are hidden and 16–19 shown. A further
            // press fails the check because 24 is not below 20.
            if ((sum + 1) * 8 < objList.Count)
            {
                if ((sum + 2) * 8 < objList.Count || (sum + 2) * 8 == objList.Count)
                {
                    listCount = (sum + 2) * 8;

                }
                else
                {

                    listCount = objList.Count;
                    print("go here");
                }
                for (int i = sum * 8; i < (sum + 1) * 8; i++)
                {
                    objList[i].SetActive(false);
                }

                for (int i = (sum + 1) * 8; i < listCount; i++)
                {
                    objList[i].SetActive(true);
                }

                sum++;

                upButton.gameObject.SetActive(true);
            }

        });

        upButton.onClick.AddListener(() => {
            // sum * 8 > 7 holds exactly when sum ≥ 1. Example with 20 objects at sum 2: 24 > 20
            // gives listCount 20, so items 16–19 are hidden, 8–15 are shown and sum becomes 1.
            if (sum * 8 > 7)
            {
                if ((sum + 1) * 8 > objList.Count)
                {
                    listCount = objList.Count;
                }
                else
                {
                    listCount = (sum + 1) * 8;
                }
                for (int i = (sum) * 8; i < listCount; i++)
                {
                    objList[i].SetActive(false);
                }

                for (int i = (sum - 1) * 8; i < sum * 8; i++)
                {
                    objList[i].SetActive(true);
                }

                sum--;

                downButton.gameObject.SetActive(true);
            }
        });
    }

    void Update()
    {

        foreach (GameObject item in objList)
        {

            if (item.activeSelf)
            {
                posObj = item;
            }
        }

        // The height is 200 plus 12 for each visible button, and the padding is on the side of
        // that button. With both buttons visible it is 224.
        if (upButton.gameObject.activeSelf && (!downButton.gameObject.activeSelf))
        {
            GetComponent<VerticalLayoutGroup>().padding.top = 12;
            GetComponent<VerticalLayoutGroup>().padding.bottom = 0;
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, 200 + 12);
        }
        else if (!upButton.gameObject.activeSelf && downButton.gameObject.activeSelf)
        {
            GetComponent<VerticalLayoutGroup>().padding.top = 0;
            GetComponent<VerticalLayoutGroup>().padding.bottom = 12;
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, 200 + 12);
        }
        else if (upButton.gameObject.activeSelf && downButton.gameObject.activeSelf)
        {
            GetComponent<VerticalLayoutGroup>().padding.top = 12;
            GetComponent<VerticalLayoutGroup>().padding.bottom = 12;
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, 224);
        }
        else
        {
            GetComponent<VerticalLayoutGroup>().padding.top = 0;
            GetComponent<VerticalLayoutGroup>().padding.bottom = 0;
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, 200);
        }


        // sumTime accumulates only while childObj is missing. Example: at 1.02 s, 1.02 % 3 is
        // above 1, so the object is destroyed unless the pointer is over it. If the pointer stays
        // until 3.5 s, the remainder 0.5 delays destruction until the remainder passes 1 again.
        if (childObj == null)
        {
            sumTime += Time.deltaTime;
            if (!is_event && sumTime % 3 > 1)
            {
                Destroy(gameObject);
            }

        }

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // is_event is true while the pointer is over this object, which blocks the
        // self-destruction in Update.
        is_event = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        is_event = false;
    }
}

public class VectorData
{
    public double vector_x_Value;
    public double vector_y_Value;
    public double vector_z_Value;

    public double time_Value;
    public string ease_Value;
	public string rotation_uuid;
    public string rotation_Type = "1";
}
