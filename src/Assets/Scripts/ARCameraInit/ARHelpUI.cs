/*
 * Help panel whose two close buttons deactivate it through a reflected ARHelp_op call, and whose
 * but button opens the help page in the system browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class ARHelpUI : MonoBehaviour
{
    public static ARHelpUI Instance;
    private GameObject parentGO;
    private Button closeButton1;
    private Button closeButton2;
    public Button but;
    private string url;

    private void Awake()
    {
        parentGO = this.gameObject;
        Instance = this.GetComponent<ARHelpUI>();
        closeButton1 = parentGO.transform.Find("CloseButton1").GetComponent<Button>();
        closeButton2 = parentGO.transform.Find("CloseButton2").GetComponent<Button>();

        url = "http://forum.example/forum.php?mod=forumdisplay&fid=2";
    }

    void Start()
    {
        closeButton1.onClick.AddListener(delegate ()
        {
            OnClose();
        });

        closeButton2.onClick.AddListener(delegate ()
        {
            OnClose();
        });

        but.onClick.AddListener(delegate ()
        {
            Application.OpenURL(url);
        });
    }


    private void Update()
    {

    }

    /// <summary>
    /// Closing goes through test_global, which records the class name and invokes its static
    /// inactive method.
    /// </summary>
    void OnClose()
    {
        test_global._a("cyderel.ARHelp_op","inactive",null);
    }
}
