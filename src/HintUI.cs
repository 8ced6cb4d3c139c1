/*
 * Drives a hint panel: finds its named child buttons and text, hides the panel on cancel, fills
 * the text from the "ARPlayHint" table entry, and lets callers attach confirm actions.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintUI : MonoBehaviour
{
    private GameObject parentGO;
    private Text text;
    private Button confirmButton;
    private Button cancelButton;
    void Awake()
    {
        parentGO = this.gameObject;
        // Children are found by exact name; a missing one fails here with a null reference.
        confirmButton = parentGO.transform.Find("ConfirmButton").GetComponent<Button>();
        cancelButton = parentGO.transform.Find("CancelButton").GetComponent<Button>();

        text = parentGO.transform.Find("Text").GetComponent<Text>();
    }


    void Start()
    {
        //初始化按钮的事件
        cancelButton.onClick.AddListener(delegate () { parentGO.SetActive(false); });
        //初始化文本提示
        text.text = GetTable.GetAttribute("ARPlayHint");
    }
    void Update()
    {

    }

    //给确定按钮添加事件
    public void OnClickConfirm(UnityEngine.Events.UnityAction call)
    {
        // Each call adds another listener without removing earlier ones, so all of them run on
        // every click.
        confirmButton.onClick.AddListener(call);
    }
}
