/*
 * Moves a selected UI element flush to one edge of its parent and records its new position as
 * container-relative fractions. SetOBJ must run first: it shows the panel and stores the target
 * and that target's parent. Until then, the button listeners added in Start do nothing because the
 * target is null. Each listener sets anchoredPosition on one axis and keeps the other axis. It
 * then writes localPosition divided by TextEditManager's container size into the target's EditObj
 * data model.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake from this object's own LayoutUI component, so the last instance to wake is
    /// the one that is kept.
    /// </summary>
    public static LayoutUI Instance;
    private RectTransform rect;
    private RectTransform thisRect;
    private Vector2 vec1;
    private Vector2 vec2;
    private GameObject parentGO;
    private GameObject gameObj;
    private GameObject parentObj;
    private Button upButton;
    private Button downButton;
    private Button leftButton;
    private Button rightButton;

    private void Awake()
    {
        // The button lookups below expect children named UpButton, DownButton, LeftButton and
        // RightButton directly under this object.
        parentGO = gameObject;
        Instance = GetComponent<LayoutUI>();
        upButton = parentGO.transform.Find("UpButton").GetComponent<Button>();
        downButton = parentGO.transform.Find("DownButton").GetComponent<Button>();
        leftButton = parentGO.transform.Find("LeftButton").GetComponent<Button>();
        rightButton = parentGO.transform.Find("RightButton").GetComponent<Button>();
    }

    private void Start()
    {
        upButton.onClick.AddListener(delegate {
            if (null != gameObj)
            {
                // Up places the target 5 units below the parent's top by fixing y at -5.
                gameObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(gameObj.GetComponent<RectTransform>().anchoredPosition.x, -5);
                // The stored position is a fraction of the container. For example, a
                // localPosition.x of 60 in a 300-wide container gives 0.2.
                gameObj.GetComponent<EditObj>().dataModel.pos_x = gameObj.transform.localPosition.x / TextEditManager.Instance.opTextContainer.containerSize.x;
                gameObj.GetComponent<EditObj>().dataModel.pos_y = gameObj.transform.localPosition.y / TextEditManager.Instance.opTextContainer.containerSize.y;
            }
        });

        downButton.onClick.AddListener(delegate {
            if (null != gameObj)
            {
                // Down uses the parent's height from parentObj. A parent 400 high and a target 50
                // high give y = -400 + 5 + 50 = -345.
                gameObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(gameObj.GetComponent<RectTransform>().anchoredPosition.x, -parentObj.GetComponent<RectTransform>().sizeDelta.y + 5 + gameObj.GetComponent<RectTransform>().sizeDelta.y);
                gameObj.GetComponent<EditObj>().dataModel.pos_x = gameObj.transform.localPosition.x / TextEditManager.Instance.opTextContainer.containerSize.x;
                gameObj.GetComponent<EditObj>().dataModel.pos_y = gameObj.transform.localPosition.y / TextEditManager.Instance.opTextContainer.containerSize.y;
            }
        });

        leftButton.onClick.AddListener(delegate {
            if (null != gameObj)
            {
                // Left puts x at -120 minus a hundredth of the target's width. A width of 200
                // gives -122.
                gameObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(-120f - gameObj.GetComponent<RectTransform>().sizeDelta.x / 100f, gameObj.GetComponent<RectTransform>().anchoredPosition.y);
                gameObj.GetComponent<EditObj>().dataModel.pos_x = gameObj.transform.localPosition.x / TextEditManager.Instance.opTextContainer.containerSize.x;
                gameObj.GetComponent<EditObj>().dataModel.pos_y = gameObj.transform.localPosition.y / TextEditManager.Instance.opTextContainer.containerSize.y;
            }
        });

        rightButton.onClick.AddListener(delegate {
            if (null != gameObj)
            {
                // Right subtracts the full width as well as a hundredth of it. A width of 200
                // gives 120 - 2 - 200 = -82.
                gameObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(120f - gameObj.GetComponent<RectTransform>().sizeDelta.x / 100f - gameObj.GetComponent<RectTransform>().sizeDelta.x, gameObj.GetComponent<RectTransform>().anchoredPosition.y);
                gameObj.GetComponent<EditObj>().dataModel.pos_x = gameObj.transform.localPosition.x / TextEditManager.Instance.opTextContainer.containerSize.x;
                gameObj.GetComponent<EditObj>().dataModel.pos_y = gameObj.transform.localPosition.y / TextEditManager.Instance.opTextContainer.containerSize.y;
            }
        });
    }

    private void Update()
    {
        
    }

    public void SetOBJ(GameObject _gameObj)
    {
        parentGO.SetActive(true);
        gameObj = _gameObj;
        // The target must have a parent transform. The down button reads this parent's height.
        parentObj = gameObj.transform.parent.gameObject;
    }
}
