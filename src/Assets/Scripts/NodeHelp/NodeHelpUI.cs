/*
 * Runs the node help dialog: two close buttons both call OnClose, and the but button opens the
 * help page in the system browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class NodeHelpUI : MonoBehaviour
{
    public static NodeHelpUI Instance;

    //两个关闭键
    private GameObject parentGO;
    private Button closeButton1;
    private Button closeButton2;

    //帮助链接
    public Button but;

    public bool isBo;
    private string url;
    private void Awake()
    {
        parentGO = gameObject;
        // Static Instance is set in Awake, so other scripts can reach it once this object has
        // woken.
        Instance = GetComponent<NodeHelpUI>();

        //两个关闭键
        closeButton1 = parentGO.transform.Find("CloseButton1").GetComponent<Button>();
        closeButton2 = parentGO.transform.Find("CloseButton2").GetComponent<Button>();
        url = "http://forum.example/forum.php?mod=forumdisplay&fid=2";
    }

    // Use this for initialization
    void Start()
    {
        //两个关闭键
        closeButton1.onClick.AddListener(() =>
        {
            OnClose();
        });

        closeButton2.onClick.AddListener(() =>
        {
            OnClose();
        });
        //添加地址
        but.onClick.AddListener(() =>
        {
            //打开网页
            Application.OpenURL(url);
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    //按下关闭键
    private void OnClose()
    {
        // Closing goes through test_global._a with this key and "inactive" instead of disabling
        // the object directly.
        test_global._a("cyderel.NodeHelp_op", "inactive", null);
    }
}
