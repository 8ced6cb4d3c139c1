/*
 * Shows a panel whose confirm button resets scene_to_xml_op.cancall and passes that type name with
 * "active" to test_global._a. Its cancel button hides the panel and loads scene 1, and its close
 * button only hides it. Awake subscribes call_back to scene_to_xml.dones, so that event also loads
 * scene 1.
 */
using cyderel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BackprjUI : MonoBehaviour
{
    private BackprjUI Instance;
	// Use this for initialization
    void Awake()
    {
        scene_to_xml.dones += call_back;
        Instance = GetComponent<BackprjUI>();

        transform.FindChild("ConfirmButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            scene_to_xml_op.cancall = 0;
            test_global._a("cyderel.scene_to_xml_op", "active", null);
        });

        transform.FindChild("CancelButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.localScale = new Vector3(0,0,0);
            call_back("");
        });

        transform.FindChild("CloseButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.localScale = new Vector3(0, 0, 0);
        });


    }

    public void call_back(string msg)
    {
        SceneManager.LoadScene(1);
        // Unsubscribing here stops the static event from calling this handler again after the
        // scene change.
        scene_to_xml.dones -= call_back;
    }
}
