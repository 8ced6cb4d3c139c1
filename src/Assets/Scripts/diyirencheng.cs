/*
 * Rotates this object from mouse drags: LateUpdate turns left-button drags into target yaw x and
 * pitch y, and Update then eases the applied angles x1 and y1 toward them through Camerarotate
 * until both are within 0.01.
 */
using UnityEngine;

public class diyirencheng : MonoBehaviour
{

    private float x = 0.0f;
    private float y = 0.0f;
    private float x1 = 0.0f;
    private float y1 = 0.0f;
    private float xSpeed = 250.0f;
    private float ySpeed = 120.0f;
    private float yMinLimit = -50f;
    private float yMaxLimit = 80f;

    private float t = 0.0f;

    private Quaternion rotation;


    private bool once;
    private float speed;

    /// <summary>
    /// When false, LateUpdate ignores the mouse, but any easing already under way still finishes.
    /// </summary>
    public static bool mousekongzhi = true;

    void Start()
    {

    }
    /// <summary>
    /// Sets fixed target angles and applies one easing step; it does not set once, so easing stops
    /// after that step.
    /// </summary>
    public void chushihua()
    {
        x = 179.4898f;
        y = 1.462989f;

        Camerarotate();
    }

    void Update()
    {
        if (once == true)
        {
            if (Mathf.Abs(x1 - x) < 0.01f && Mathf.Abs(y1 - y) < 0.01f)
            {
                once = false;
            }
            Camerarotate();

        }
    }
    /// <param name="angle">-360到360的角度值</param>
    /// <param name="min">min最小值</param>
    /// <param name="max">max最大值</param>
    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
    void Camerarotate()
    {

        // While dragging, t restarts every frame, so at speed 3 and 60 fps each step covers about
        // 5% of the remaining gap.
        t += Time.deltaTime * speed;


        x1 = Mathf.Lerp(x1, x, t);
        y1 = Mathf.Lerp(y1, y, t);
        y1 = ClampAngle(y1, yMinLimit, yMaxLimit);
        rotation = Quaternion.Euler(y1, x1, 0);

        this.transform.rotation = rotation;
    }
    void LateUpdate()
    {
        if (mousekongzhi == true)
        {
            if (Input.GetMouseButton(0))
            {

                speed = 3f;
                t = 0;

                x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
                once = true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                speed = 0.03f;

            }
        }
    }

}
