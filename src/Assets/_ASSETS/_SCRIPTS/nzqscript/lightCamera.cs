/*
 * Handles the scene's global keyboard shortcuts and exposes its camera objects through static
 * fields. Awake copies the top and forward cameras set in the inspector into the statics tc and
 * fc, records this object and the object named "Camera", and adds an opBack component. Update
 * reads the keyboard every frame. F4 switches between fullscreen and a windowed size, while E/W/R
 * and Ctrl+S/P/N/B each disable the matching button in SceneUI.Instance.butList and call the
 * matching cyderel operation's active(). Space resets whichever camera IsTopCamera selects, which
 * relies on Awake having already filled tc and fc.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Windows.Forms;


public class lightCamera : MonoBehaviour
{
    public GameObject top_camera;
    public GameObject forward_camera;
    /// <summary>
    /// Static handle to the GameObject that carries this component, set in Awake.
    /// </summary>
    public static GameObject dengguang;

    /// <summary>
    /// tc and fc are static copies of top_camera and forward_camera, made once in Awake, so later
    /// changes to those inspector fields do not reach them.
    /// </summary>
    public static GameObject tc;
    public static GameObject fc;
    public GameObject main_fc;
    public GameObject uicamera;
    public GameObject vrcamera;
    public GameObject xyzcamera;
    /// <summary>
    /// Filled in Awake by a scene-wide search for an active object named "Camera", and stays null
    /// if there is none.
    /// </summary>
    public static GameObject FPSc;
    public static GameObject oc;
    public static GameObject tl;

    /// <summary>
    /// Chooses what Space resets: true moves tc, false restores fc's full pose.
    /// </summary>
    public static bool IsTopCamera;
    public static bool CameraRun;

    public static Vector3 ca_vec;
    public static Vector3 ca_endvec;
    public static float ca_size;
    public static float ca_endsize;
    public static float t;

    public static bool look_face;

    /// <summary>
    /// Tracks the F4 toggle: true after switching to fullscreen, so the next press goes windowed.
    /// As a static bool it starts false, so the first F4 press goes fullscreen.
    /// </summary>
    public static bool is_windows;

    public static lightCamera Instance = null;
    /// <summary>
    /// Runs before this object's first Update, so tc and fc are set before Update reads them.
    /// </summary>
    void Awake()
    {
        this.gameObject.AddComponent<opBack>();
        Instance = this.GetComponent<lightCamera>();
        tc = top_camera;
        fc = forward_camera;
        dengguang = this.gameObject;
        FPSc = GameObject.Find("Camera");
    }
    void Start()
    {

    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F4))
        {
            bool isWide = false;//设置为宽屏还是窗口模式
            if (is_windows)
            {
                // Width-to-height ratio of the window: the height is 80% of the chosen screen side
                // and the width is that height times 1.92.
                float ss = 1.92f / 1;//横竖屏比值
                // Bounds.Height and Bounds.Width are ints, so these ratios use integer division.
                // For a 1920x1080 screen, Height/Width is 0 and Width/Height is 1, so the else
                // branch runs and asks for a 1080*1.92*0.8 = 1658 by 1080*0.8 = 864 window.
                if ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width > 2))
                {
                    // In this branch both window sides come from the screen width instead of the
                    // height.
                    UnityEngine.Screen.SetResolution((int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width * ss * 0.8f), (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width*0.8f), isWide);
                }
                else if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height > 2)
                {
                    UnityEngine.Screen.SetResolution((int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height * ss * 0.8f), (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height*0.8f), isWide);
                }
                else
                {
                    UnityEngine.Screen.SetResolution((int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height * ss * 0.8f), (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height*0.8f), isWide);
                }
                is_windows = false;
            }
            else
            {
                // Goes fullscreen at the monitor's current desktop resolution.
                UnityEngine.Screen.SetResolution(UnityEngine.Screen.currentResolution.width, UnityEngine.Screen.currentResolution.height, true);
                is_windows = true;
            }
           
            
        }

        // The EventSystem check stops these single-key shortcuts while the pointer is over UI; the
        // Ctrl shortcuts below have no such check.
        if (!EventSystem.current.IsPointerOverGameObject() && Input.GetKeyDown(KeyCode.E))  //识别旋转操作
        {
            // Disables only the buttons named after the chosen operation and re-enables every
            // other button. The same pattern repeats for each shortcut below.
            foreach (GameObject bt in SceneUI.Instance.butList)
            {
                if (bt.name != "Rotation_op")
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = true;
                else
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            cyderel.Rotation_op.active();

        }
        if (!EventSystem.current.IsPointerOverGameObject() && Input.GetKeyDown(KeyCode.W))
        {
            foreach (GameObject bt in SceneUI.Instance.butList)
            {
                if (bt.name != "Move_op")
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = true;
                else
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            cyderel.Move_op.active();

        }

        if (!EventSystem.current.IsPointerOverGameObject() && Input.GetKeyDown(KeyCode.R))
        {
            foreach (GameObject bt in SceneUI.Instance.butList)
            {
                if (bt.name != "Scale_op")
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = true;
                else
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            cyderel.Scale_op.active();

        }
        // Only Left Control is tested, so Right Control does not trigger these shortcuts.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.S))
        {
            foreach (GameObject bt in SceneUI.Instance.butList)
            {
                if (bt.name != "scene_to_xml_op")
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = true;
                else
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            cyderel.scene_to_xml_op.active();

        }
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.P))
        {
            foreach (GameObject bt in SceneUI.Instance.butList)
            {
                if (bt.name != "Hint_op")
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = true;
                else
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            cyderel.Hint_op.active();

        }
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.N))
        {
            foreach (GameObject bt in SceneUI.Instance.butList)
            {
                if (bt.name != "backprj_op")
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = true;
                else
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            cyderel.backprj_op.active();

        }
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.B))
        {
            foreach (GameObject bt in SceneUI.Instance.butList)
            {
                if (bt.name != "ARExport_op")
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = true;
                else
                    bt.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            cyderel.ARExport_op.active();

        }

        if (!EventSystem.current.IsPointerOverGameObject() && Input.GetKeyDown(KeyCode.Space))
        {
            if (IsTopCamera == true)
            {
                // The top camera only gets its position reset, to 20 units above the origin; its
                // rotation is left unchanged.
                tc.transform.position = new Vector3(0, 20, 0);
            }
            else
            {
                // Restores the forward camera to a fixed pose. Position, tilt, the target at the
                // origin and distance 6.77 are all assigned before chushihua() runs, so that call
                // sees the reset values.
                fc.transform.GetComponent<forwardCamera>().pattern = true;
                fc.transform.position = new Vector3(5.488988E-07f, 2.532033f, 6.278671f);
                fc.transform.rotation = Quaternion.Euler(21.963f, 0f, 0f);
                fc.transform.GetComponent<forwardCamera>().target.position = Vector3.zero;
                fc.transform.GetComponent<forwardCamera>().target.localRotation = Quaternion.Euler(0, 0, 0);
                fc.transform.GetComponent<forwardCamera>().distance = 6.77f;
                fc.transform.GetComponent<forwardCamera>().chushihua();
            }
        }


    }

    public static void yidong()
    {

    }
}
