/*
 * A confirmation dialog for deleting a file or folder. Init stores the path and type, shows the
 * dialog with the name in the prompt, and wires the confirm and cancel buttons. Confirm only
 * raises a flag. Update then does the deletion, asks ProjectUI to reload its image or model list
 * according to the type, and hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteHintUI : MonoBehaviour 
{
    public static DeleteHintUI Instance;

    /// <summary>
    /// Set by the confirm button and cleared by Update once the deletion has run.
    /// </summary>
    public bool isInit;

    private string _path;
    private string _type;

    //GameObject
    private GameObject parentGO;

    //Text
    private Text hintText;

    //Button
    private Button closeButton;
    private Button confirmButton;
    private Button cancelButton;

    void Awake()            //创建时调用一次
    {
        //物体
        parentGO = gameObject;
        Instance = parentGO.GetComponent<DeleteHintUI>();

        //取所有的组件
        hintText = parentGO.transform.Find("HintText").GetComponent<Text>();
        closeButton = parentGO.transform.Find("CloseButton").GetComponent<Button>();
        confirmButton = parentGO.transform.Find("ConfirmButton").GetComponent<Button>();
        cancelButton = parentGO.transform.Find("CancelButton").GetComponent<Button>();

        isInit = false;

        parentGO.transform.localScale = new Vector3(1, 1, 1);
        // Hidden at start, so the dialog stays off until Init shows it.
        parentGO.SetActive(false);
    }

    void Start()            //创建时调用一次
    {
        //按钮
        closeButton.onClick.AddListener(() =>
        {
            parentGO.SetActive(false);
        });
    }

    void Update()           // 每帧调用一次
    {
        if (isInit)
        {
            // Any path that is not an existing file is treated as a directory and deleted with all
            // its contents.
            if (System.IO.File.Exists(_path)) System.IO.File.Delete(_path); else System.IO.Directory.Delete(_path, true);

            if (_type == "图片")
            {
                ProjectUI.Instance.GetTexture();
            }
            if (_type == "模型")
            {
                ProjectUI.Instance.GetModel();
            }

            isInit = false;

            parentGO.SetActive(false);
        }
    }

    public void Init(string path,string name,string type)
    {
        _path = path;
        _type = type;

        parentGO.SetActive(true);
        parentGO.transform.localScale = Vector3.one;

        //设置在最上层
        parentGO.transform.SetSiblingIndex(parentGO.transform.parent.childCount);

        hintText.text = "是否确认删除“" + name + "”？";

        confirmButton.onClick.AddListener(() =>
        {
            isInit = true;
        });

        cancelButton.onClick.AddListener(() =>
        {
            parentGO.SetActive(false);
        });
    }
}
