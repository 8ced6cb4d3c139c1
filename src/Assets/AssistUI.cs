/*
 * Finds the panel's own child buttons and zoom slider in Awake, then in Start wires them to the
 * Camera_qiehuan component on the same object. If the shared static forw has been assigned, the
 * directional and rotation buttons are also handed to it. The zoom buttons only move the slider,
 * and the slider's listener applies the zoom, so both inputs share one path. The panel starts in
 * 3D mode.
 */
using PlusService;
using UnityEngine;
using UnityEngine.UI;

public class AssistUI : MonoBehaviour
{
    /// <summary>
    /// 父对象-ASSISTUI-对象
    /// </summary>
    private static GameObject parentGO;
    /// <summary>
    /// ForwardCamera对象
    /// </summary>
    public static forwardCamera forw;

    /// <summary>
    /// 逆时针旋转按钮
    /// </summary>
    private Button anticlockwiseButton;
    /// <summary>
    /// 上按钮
    /// </summary>
    private Button upButton;
    /// <summary>
    /// 顺时针旋转按钮
    /// </summary>
    private Button clockwiseButton;
    /// <summary>
    /// 左按钮
    /// </summary>
    private Button leftButton;
    /// <summary>
    /// 下按钮
    /// </summary>
    private Button downButton;
    /// <summary>
    /// 右按钮
    /// </summary>
    private Button rightButton;
    /// <summary>
    /// 相机的放大按钮
    /// </summary>
    private Button addButton;
    /// <summary>
    /// 相机的缩小按钮
    /// </summary>
    private Button subtractButton;

    /// <summary>
    /// 变到2D
    /// </summary>
    public Button button2D;
    /// <summary>
    /// 变到3D
    /// </summary>
    public Button button3D;
    /// <summary>
    /// 相机的缩放值
    /// </summary>
    private Slider zoomSlider;

    /// <summary>
    /// 相机2D/3D切换脚本
    /// </summary>
    private Camera_qiehuan camqi;

    void Awake()
    {
        // parentGO is static, so it is shared by every AssistUI instance.
        parentGO = this.gameObject;
        // Paths are relative to this panel; if a child is missing, Find returns null and
        // GetComponent throws.
        anticlockwiseButton = parentGO.transform.Find("InputKeyGrid/AnticlockwiseButton").GetComponent<Button>();
        upButton = parentGO.transform.Find("InputKeyGrid/UpButton").GetComponent<Button>();
        clockwiseButton = parentGO.transform.Find("InputKeyGrid/ClockwiseButton").GetComponent<Button>();
        leftButton = parentGO.transform.Find("InputKeyGrid/LeftButton").GetComponent<Button>();
        downButton = parentGO.transform.Find("InputKeyGrid/DownButton").GetComponent<Button>();
        rightButton = parentGO.transform.Find("InputKeyGrid/RightButton").GetComponent<Button>();
        addButton = parentGO.transform.Find("AddGrid/AddButton").GetComponent<Button>();
        subtractButton = parentGO.transform.Find("AddGrid/SubtractButton").GetComponent<Button>();
        zoomSlider = parentGO.transform.Find("AddGrid/ZoomSlider").GetComponent<Slider>();
    }
    void Start()
    {
        GameObject canvas = GameObject.Find("Canvas");
        // These buttons sit outside this panel, under the scene object named "Canvas".
        button2D = canvas.transform.Find("Scene/BackImage2/2DButton").GetComponent<Button>();
        button3D = canvas.transform.Find("Scene/BackImage2/3DButton").GetComponent<Button>();
        camqi = parentGO.GetComponent<Camera_qiehuan>();
        // forw is set elsewhere; when it is null, these buttons are found but never passed on.
        if (forw != null)
        {
            forw.ui_right = rightButton.gameObject;
            forw.ui_left = leftButton.gameObject;
            forw.ui_up = upButton.gameObject;
            forw.ui_down = downButton.gameObject;
            forw.ui_left_rotate = anticlockwiseButton.gameObject;
            forw.ui_right_rotate = clockwiseButton.gameObject;
        }
        addButton.onClick.AddListener(OnADDButton);
        subtractButton.onClick.AddListener(OnSubtractButton);
        // Each mode button disables itself and enables the other, so only the mode not in use can
        // be clicked.
        button2D.onClick.AddListener(delegate
        {
            button2D.interactable = false;
            button3D.interactable = true;
            camqi.camera_2d();
        });
        button3D.onClick.AddListener(delegate
        {
            button2D.interactable = true;
            button3D.interactable = false;
            camqi.camera_3d();
        });
        // The new slider value passed in is not used here.
        zoomSlider.onValueChanged.AddListener(delegate (float var) { camqi.camera_slider(); });
        // Forcing 3D at start matches button3D being disabled below.
        camqi.camera_3d();
        button3D.interactable = false;
    }

    void Update()
    {
    }

    /// <summary>
    /// 放大按钮点击事件
    /// </summary>
    public void OnADDButton()
    {
        // Zooming in lowers the value, e.g. 0.5 becomes 0.45. The Slider clamps to its range, and
        // a change fires the listener above.
        zoomSlider.value -= 0.05f;
    }
    /// <summary>
    /// 缩小按钮点击事件
    /// </summary>
    public void OnSubtractButton()
    {
        // Zooming out raises the value by the same 0.05 step, e.g. 0.45 back to 0.5.
        zoomSlider.value += 0.05f;
    }


}
