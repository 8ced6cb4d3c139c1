/*
 * Awake wires both close buttons to call inactive on cyderel.Help_op through test_global._a, and
 * wires but to open the forum page in the browser. but must be assigned and both close buttons
 * must exist as children, or Awake throws.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>编辑器的帮助面板（cyderel.Help_op 打开）：同 ARHelpUI，关闭走 Help_op</summary>
public class HelpUI : MonoBehaviour
{
    public static HelpUI Instance;
    public Button but;

    private void Awake()
    {
        Instance = GetComponent<HelpUI>();
        foreach (string close in new[] { "CloseButton1", "CloseButton2" })
        {
            transform.Find(close).GetComponent<Button>().onClick.AddListener(delegate ()
            {
                test_global._a("cyderel.Help_op", "inactive", null);
            });
        }
        but.onClick.AddListener(delegate ()
        {
            Application.OpenURL("http://forum.example/forum.php?mod=forumdisplay&fid=2");
        });
    }
}
