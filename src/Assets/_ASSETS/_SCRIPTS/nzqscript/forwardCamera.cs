/*
 * Orbits the camera around target. x and y hold yaw and pitch, distance holds the radius, and
 * Apply places the camera at target plus the rotated backward offset. Each Update outside AR play
 * lets arrow keys or held on-screen buttons pan the target and the rotate buttons turn the yaw.
 * While dianji is true, a left drag that began off the UI orbits the camera and the wheel zooms.
 * Apply runs only when something changed, which includes target being moved by other code, so the
 * camera follows it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 前视相机：围绕目标旋转、缩放、平移
/// </summary>
public class forwardCamera : MonoBehaviour
{
    public Transform target;
    /// <summary>
    /// Orbit radius in world units; wheel zoom never takes it below minDistance.
    /// </summary>
    public float distance = 6.77f;
    /// <summary>
    /// When false, Update returns at once, and the camera stays wherever other code puts it.
    /// </summary>
    public bool pattern = true;
    public bool isARPlay;

    //拖动物体时不旋转相机
    public static bool fc_test;
    //拖动资源时忽略鼠标
    public static bool dianji = true;

    //辅助键盘按钮
    public GameObject ui_right;
    public GameObject ui_left;
    public GameObject ui_up;
    public GameObject ui_down;
    public GameObject ui_left_rotate;
    public GameObject ui_right_rotate;

    private const float xSpeed = 5f;
    private const float ySpeed = 2.4f;
    private const float moveSpeed = 3f;
    private const float turnSpeed = 60f;
    private const float zoomSpeed = 5f;
    private const float minDistance = 0.5f;

    /// <summary>
    /// x is yaw (the Y angle) and y is pitch (the X angle), both in degrees; neither is clamped.
    /// </summary>
    private float x;
    private float y;
    private bool isDrag;
    private float lastDistance;
    private Vector3 lastTarget;
    /// <summary>
    /// Records which button each slot's EventTrigger entries belong to, and whether that button is
    /// pressed. Slots 0-5 are right, left, up, down, rotate left and rotate right.
    /// </summary>
    private GameObject[] hooked = new GameObject[6];
    private bool[] held = new bool[6];

    void Start()
    {
        // Starts the orbit from the angles set in the scene, so the first Apply keeps the camera's
        // facing.
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        lastDistance = distance;
        if (target != null)
            lastTarget = target.position;
    }

    void Update()
    {
        if (target == null || !pattern)
            return;
        bool changed = false;

        if (!isARPlay)
        {
            // After its first call per button, Hook returns at once, so calling it every frame
            // also catches a button that is assigned or replaced later.
            Hook(0, ui_right);
            Hook(1, ui_left);
            Hook(2, ui_up);
            Hook(3, ui_down);
            Hook(4, ui_left_rotate);
            Hook(5, ui_right_rotate);

            float h = 0, v = 0, turn = 0;
            if (Held(0, ui_right) || Input.GetKey(KeyCode.RightArrow)) h += 1;
            if (Held(1, ui_left) || Input.GetKey(KeyCode.LeftArrow)) h -= 1;
            if (Held(2, ui_up) || Input.GetKey(KeyCode.UpArrow)) v += 1;
            if (Held(3, ui_down) || Input.GetKey(KeyCode.DownArrow)) v -= 1;
            if (Held(4, ui_left_rotate)) turn += 1;
            if (Held(5, ui_right_rotate)) turn -= 1;
            if (h != 0 || v != 0)
            {
                // Pans along the camera's right and up axes at 3 units per second; holding right
                // for 0.5 s moves the target 1.5 units, and Apply moves the camera with it.
                Vector3 move = (transform.right * h + transform.up * v) * moveSpeed * Time.deltaTime;
                target.position += move;
                changed = true;
            }
            if (turn != 0)
            {
                // The rotate buttons turn yaw by 60 degrees per second.
                x += turn * turnSpeed * Time.deltaTime;
                changed = true;
            }
        }

        if (dianji)
        {
            // Read once per frame and used both when the button is pressed and for the wheel.
            bool overUI = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
            // A drag starts only when the press lands off the UI, and it ends as soon as the
            // button is released.
            if (Input.GetMouseButtonDown(0))
                isDrag = !overUI;
            if (!Input.GetMouseButton(0))
                isDrag = false;
            // fc_test pauses orbiting without ending the drag, so orbiting resumes once it is
            // cleared while the button is still held.
            if (isDrag && !fc_test)
            {
                float mx = Input.GetAxis("Mouse X");
                float my = Input.GetAxis("Mouse Y");
                if (mx != 0 || my != 0)
                {
                    // Each axis unit turns yaw by 5 degrees and pitch by 2.4 degrees.
                    x += mx * xSpeed;
                    y -= my * ySpeed;
                    changed = true;
                }
            }
            float wheel = Input.GetAxis("Mouse ScrollWheel");
            if (wheel != 0 && !overUI)
            {
                // For example, distance 6.77 with a wheel value of 0.1 becomes 6.27; the result is
                // never below 0.5.
                distance = Mathf.Max(minDistance, distance - wheel * zoomSpeed);
            }
        }

        // Comparing against the last applied distance and target also picks up changes made by
        // other code between frames.
        if (changed || distance != lastDistance || target.position != lastTarget)
            Apply();
    }

    /// <summary>
    /// 以当前朝向为环绕角度，重新放置相机
    /// </summary>
    public void chushihua()
    {
        // Takes the angles from the current rotation, so after other code turns the camera,
        // orbiting resumes from there.
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        Apply();
    }

    /// <summary>
    /// 定位到物体
    /// </summary>
    public void Location(Vector3 pos, Vector3 size)
    {
        target.position = pos;
        // The radius becomes the length of the size vector; for example, size (3,4,0) gives 5.
        distance = size.magnitude;
        Apply();
    }

    private void Apply()
    {
        // Roll is always 0, and the camera sits distance units along its own backward axis from
        // the target, facing it.
        Quaternion rotation = Quaternion.Euler(y, x, 0);
        transform.rotation = rotation;
        transform.position = target.position + rotation * new Vector3(0, 0, -distance);
        lastDistance = distance;
        lastTarget = target.position;
    }

    //按钮按住时为真
    private bool Held(int i, GameObject ui)
    {
        // A button that is inactive, or no longer the one hooked in its slot, counts as released
        // even if its held flag is still true.
        return ui != null && ui.activeInHierarchy && hooked[i] == ui && held[i];
    }

    private void Hook(int i, GameObject ui)
    {
        // Entries are added once per button object; a new object in a slot gets fresh entries and
        // starts released.
        if (ui == null || hooked[i] == ui)
            return;
        hooked[i] = ui;
        held[i] = false;
        EventTrigger trigger = ui.GetComponent<EventTrigger>();
        if (trigger == null)
            trigger = ui.AddComponent<EventTrigger>();
        AddEntry(trigger, EventTriggerType.PointerDown, i, ui, true);
        AddEntry(trigger, EventTriggerType.PointerUp, i, ui, false);
        // Leaving the button also releases it, so sliding the pointer off does not keep the camera
        // moving.
        AddEntry(trigger, EventTriggerType.PointerExit, i, ui, false);
    }

    private void AddEntry(EventTrigger trigger, EventTriggerType type, int i, GameObject ui, bool value)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(delegate (BaseEventData data)
        {
            // Entries on a button that has been replaced in its slot change nothing.
            if (hooked[i] == ui)
                held[i] = value;
        });
        trigger.triggers.Add(entry);
    }
}
