/*
 * Sets up the scene canvas for either AR or VR mode, chosen by EditProjectUI.is_ar. Awake first
 * handles the "-1" version case, makes sure DownLoadMaterial is on the Canvas object, enables that
 * mode's camera init component and then calls Init. Init resets the cancall counters, passes a
 * fixed set of op names to test_global._a, and wires the Scene child's viewport to the inspector
 * and attribute panels. Init reads InspectorUI.Instance and AttributeUI.Instance, so both must
 * already be set when Awake runs. Start then hands that mode's ui1 and ui3 entries from CreateXml
 * to SceneUI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SceenUIl : MonoBehaviour
{
    public static SceenUIl Instance = null;

    public GameObject dibanObj;
    public Material[] material1;
    public Material[] material2;
    public Material[] material3;
    private GameObject parentGO;//父亲对象
    private GameObject inspectorUIObj;
    public forwardCamera forw;


    void Awake()
    {
        parentGO = gameObject;

        // With version "-1", this canvas, the main camera and its four named child cameras are
        // switched off. The VR camera is turned on and the xyz and ui cameras are turned off.
        if (GetTable.GetGame("version") == "-1")
        {
            base.gameObject.transform.GetComponent<Canvas>().enabled = false;
            lightCamera.Instance.main_fc.GetComponent<Camera>().enabled = false;
            lightCamera.Instance.main_fc.transform.Find("Camera_sounds").GetComponent<Camera>().enabled = false;
            lightCamera.Instance.main_fc.transform.Find("Camera_transform").GetComponent<Camera>().enabled = false;
            lightCamera.Instance.main_fc.transform.Find("Camera_rps").GetComponent<Camera>().enabled = false;
            lightCamera.Instance.main_fc.transform.Find("Camera_node").GetComponent<Camera>().enabled = false;
            lightCamera.Instance.vrcamera.SetActive(true);
            lightCamera.Instance.xyzcamera.SetActive(false);
            lightCamera.Instance.uicamera.SetActive(false);

        }

        // The component is added only when it is missing, so running this more than once still
        // leaves at most one on the Canvas object.
        if (null == GameObject.Find("Canvas").GetComponent<DownLoadMaterial>())
        {
            GameObject.Find("Canvas").AddComponent<DownLoadMaterial>();
        }

        // The two checks are complementary, so exactly one of ARCameraInit or CameraInit is
        // enabled.
        if (EditProjectUI.is_ar)
        {
            parentGO.GetComponent<ARCameraInit>().enabled = true;
        }



        if (!EditProjectUI.is_ar)
        {
            parentGO.GetComponent<CameraInit>().enabled = true;
        }



        Instance = base.GetComponent<SceenUIl>();
        Init();
    }
    void Start()
    {
        if (EditProjectUI.is_ar)
        {
            GetARContent();
        }
        if (!EditProjectUI.is_ar)
        {
            GetVRContent();
        }
    }

    void Update()
    {

    }

    public void Init()
    {
        // Every listed op's cancall is reset to 0 before any op name is passed to test_global._a
        // below.
        cyderel.Transform_op.cancall = 0;
        cyderel.Assist_op.cancall = 0;
        cyderel.Scene_op.cancall = 0;
        cyderel.Attribute_op.cancall = 0;
        cyderel.DeleteHint_op.cancall = 0;
        cyderel.QuitHint_op.cancall = 0;
        cyderel.Inspector_op.cancall = 0;
        cyderel.SelectSpritet_op.cancall = 0;
        cyderel.Help_op.cancall = 0;
        cyderel.ARHelp_op.cancall = 0;
        cyderel.AR_op.cancall = 0;
        cyderel.xml_to_scene_op.cancall = 0;

        test_global._a("cyderel.Transform_op", "active");
        test_global._a("cyderel.Assist_op", "active");
        test_global._a("cyderel.Scene_op", "active");
        test_global._a("cyderel.Attribute_op", "active");
        test_global._a("cyderel.DeleteHint_op", "active");
        test_global._a("cyderel.QuitHint_op", "active");
        test_global._a("cyderel.Inspector_op", "active");
        test_global._a("cyderel.SelectSpritet_op", "active");

        dibanObj.SetActive(true);

        // The help op is passed only on the first run in each mode. For example, a first VR launch
        // has no "Help" key, so the key is stored as 1 and Help_op is activated. Later launches
        // find the key and skip this step.
        if (!EditProjectUI.is_ar && !Global.PlayerPrefsEncrypt.HasKey("Help"))
        {
            Global.PlayerPrefsEncrypt.SetInt("Help", 1);
            test_global._a("cyderel.Help_op", "active");
        }

        if (EditProjectUI.is_ar && !Global.PlayerPrefsEncrypt.HasKey("ARHelp"))
        {
            Global.PlayerPrefsEncrypt.SetInt("ARHelp", 1);
            test_global._a("cyderel.ARHelp_op", "active");
        }

        GameObject.Find("ParentObj").GetComponent<Hitinfo>().enabled = true;
        if (EditProjectUI.is_ar)
        {
            test_global._a("cyderel.ColorWindow_op", "active");
            test_global._a("cyderel.AR_op", "active");
        }
       
        test_global._a("cyderel.xml_to_scene_op", "active");
        // Both viewport references are assigned before the Scene object is activated.
        transform.Find("Scene").GetComponent<update_viewport>().left = InspectorUI.Instance.gameObject;
        transform.Find("Scene").GetComponent<update_viewport>().right3 = AttributeUI.Instance.gameObject;
        transform.Find("Scene").gameObject.SetActive(true);
        AssistUI.forw = forw;
    }
    public void GetARContent()
    {
        gameObject.SetActive(true);
        // Only the "ui1" and "ui3" keys are used. Any other entries in the dictionary are skipped.
        foreach (var item in CreateXml.typeARDict)
        {
            if (item.Key == "ui1")
            {
                SceneUI.Instance.GetParen1(item.Value);
            }
            if (item.Key == "ui3")
            {
                SceneUI.Instance.GetParen3(item.Value);
            }
        }
    }
    public void GetVRContent()
    {
        gameObject.SetActive(true);
        foreach (var item in CreateXml.typeVRDict)
        {
            if (item.Key == "ui1")
            {
                SceneUI.Instance.GetParen1(item.Value);
            }
            if (item.Key == "ui3")
            {
                SceneUI.Instance.GetParen3(item.Value);
            }
        }
    }

    /// <summary>
    /// The argument turns the forwardCamera component on forw on or off.
    /// </summary>
    public void GetInputField(bool isBo)
    {
        forw.GetComponent<forwardCamera>().enabled = isBo;
    }


}
