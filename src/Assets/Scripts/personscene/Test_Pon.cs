/*
 * Shows how far the nearest surface lies from a selected object along each of its six local
 * directions, as stretched cube children and floating distance labels. GetObj attaches this
 * transform under the object with scale one, or hides it with scale zero, and Update keys off that
 * scale. While attached, every 0.2 s Update resets the six hit flags and labels and re-reads the
 * selection source through InitCameraParmas. SetDrawLineX, Y and Z then raycast both ways along an
 * axis, size the matching cube to the gap and place a label at the midpoint through
 * WorldToUIPoint. Instance holds the first such component awakened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Test_Pon : MonoBehaviour
{
    public Text textPlusX, textMinusX, textPlusY, textMinusY, textPlusZ, textMinusZ;
    public Canvas canvasObj;
    public Camera cameraObj;
    public float xOffset, yOffset;
    public GameObject gameObj;

    /// <summary>
    /// Set by the first instance that wakes; later instances leave it unchanged.
    /// </summary>
    public static Test_Pon Instance;
    /// <summary>
    /// Cube thickness on their x and z axes; the y axis carries the length.
    /// </summary>
    public float redio = 0.01f;
    /// <summary>
    /// One flag per direction, set when that ray found a surface farther than 0.055 in the current
    /// refresh; a flag left false makes its cube collapse to zero length.
    /// </summary>
    private bool is_plusX = false, is_minusX = false, is_plusY = false, is_minusY = false, is_plusZ = false, is_minusZ = false;
    private float pon_Value;
    private Vector3 vec;
    private Vector3 vector3;
    private RaycastHit hit;
    private GameObject gameGO;
    public SelectObjects mSelectObjects;

    /// <summary>
    /// Seconds accumulated since the last refresh; Update redraws once it reaches 0.2.
    /// </summary>
    private float time = 0f;


    /// <summary>
    /// InitCameraParmas flips this between 1 and 2 each time it picks a SelectObjects source.
    /// </summary>
    private byte cameraType; //  1: main Camera  2: UI camera 



    private void Awake()
    {

        if (Instance == null)
        {
            Instance = GetComponent<Test_Pon>();
        }
        cameraType = 1;
        InitCameraParmas();
    }

    /// <summary>
    /// From state 2, takes SelectObjects from lightCamera.tc when lightCamera.IsTopCamera is true
    /// and moves to 1. From state 1, takes it from lightCamera.Instance.uicamera when that exists
    /// and moves to 2. If the current state's condition fails, nothing changes. Awake starts from
    /// state 1, so its pick is the uicamera one.
    /// </summary>
    private void InitCameraParmas()
    {
        if (cameraType == 2 && lightCamera.IsTopCamera)
        {

            mSelectObjects = lightCamera.tc.GetComponent<SelectObjects>();
            cameraType = 1;
        }
        else if (cameraType == 1 && lightCamera.Instance != null && lightCamera.Instance.uicamera != null)
        {

            mSelectObjects = lightCamera.Instance.uicamera.GetComponent<SelectObjects>();
            cameraType = 2;
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Each distance label gets a Detect_p whose p field is this object; Update reassigns p on
        // every refresh.
        textPlusX.gameObject.AddComponent<Detect_p>().p = this.gameObject;
        textPlusY.gameObject.AddComponent<Detect_p>().p = this.gameObject;
        textPlusZ.gameObject.AddComponent<Detect_p>().p = this.gameObject;
        textMinusX.gameObject.AddComponent<Detect_p>().p = this.gameObject;
        textMinusY.gameObject.AddComponent<Detect_p>().p = this.gameObject;
        textMinusZ.gameObject.AddComponent<Detect_p>().p = this.gameObject;
    }

    // Update is called once per frame
    private void Update()
    {

        // GetObj sets scale one on attach and zero on clear, so the scale acts as the visible
        // flag.
        if (transform.localScale == Vector3.one)
        {
            // Throttle: raycasts and label updates run about every 0.2 s, not every frame.
            if (time < 0.2f)
            {
                time = time + Time.deltaTime;
                return;
            }

            textPlusX.gameObject.GetComponent<Detect_p>().p = gameObject;
            textPlusY.gameObject.GetComponent<Detect_p>().p = gameObject;
            textPlusZ.gameObject.GetComponent<Detect_p>().p = gameObject;
            textMinusX.gameObject.GetComponent<Detect_p>().p = gameObject;
            textMinusY.gameObject.GetComponent<Detect_p>().p = gameObject;
            textMinusZ.gameObject.GetComponent<Detect_p>().p = gameObject;

            InitCameraParmas();

            // Labels and flags are cleared before the rays run, so a direction with no hit this
            // refresh ends hidden with a zero-length cube.
            is_plusX = is_minusX = is_plusY = is_minusY = is_plusZ = is_minusZ = false;
            textPlusX.enabled = textMinusX.enabled = textPlusY.enabled = textMinusY.enabled = textPlusZ.enabled = textMinusZ.enabled = false;

            time = 0;
            SetDrawLineX();
            SetDrawLineY();
            SetDrawLineZ();
        }
        else
            textPlusX.enabled = textMinusX.enabled = textPlusY.enabled = textMinusY.enabled = textPlusZ.enabled = textMinusZ.enabled = false;
    }

    /// <summary>
    /// Casts 1000-unit rays up and down along gameObj's own axes, only against the "transform"
    /// layer, skipping hits whose StartScript.GetUUID matches gameObj's. Up drives CubeX and
    /// textPlusX; down drives Cube_X and textMinusX. The gap is the world-y difference, equal to
    /// the ray length only when gameObj's up points along world up. Example: origin y 1, hit y 3.5
    /// gives cube y-scale 5 and label "2.50" plus the colored unit suffix.
    /// </summary>
    private void SetDrawLineY()
    {
        vec = gameObj.transform.TransformDirection(Vector3.up);

        if (Physics.Raycast(gameObj.transform.position, vec, out hit, 1000.0F, 1 << LayerMask.NameToLayer("transform")) && StartScript.GetUUID(gameObj) != StartScript.GetUUID(hit.transform.gameObject))
        {
            // Gaps of 0.055 or less are ignored, leaving the flag false so the cube is zeroed
            // below.
            if (Mathf.Abs(hit.point.y - gameObj.transform.position.y) > 0.055f)
            {
                // Twice the gap becomes the cube's y scale; on the down side the difference is
                // negated so the value stays positive.
                pon_Value = 2 * (hit.point.y - gameObj.transform.position.y);
                gameGO = transform.Find("CubeX").gameObject;
                gameGO.transform.localScale = new Vector3(redio, pon_Value, redio);
                is_plusX = true;
                // The label goes to the screen projection of the midpoint between origin and hit.
                WorldToUIPoint(textPlusX.gameObject, (hit.point + gameObj.transform.position) / 2);
                textPlusX.enabled = true;
                textPlusX.GetComponent<Text>().text = String.Format("{0:F2}", Mathf.Abs(hit.point.y - gameObj.transform.position.y)) + "<color=#00FF01FF>米</color>";
            }
        }
        vec = gameObj.transform.TransformDirection(Vector3.down);
        if (Physics.Raycast(gameObj.transform.position, vec, out hit, 1000.0F, 1 << LayerMask.NameToLayer("transform")) && StartScript.GetUUID(gameObj) != StartScript.GetUUID(hit.transform.gameObject))
        {
            if (Mathf.Abs(hit.point.y - gameObj.transform.position.y) > 0.055f)
            {
                pon_Value = 2 * (-(hit.point.y - gameObj.transform.position.y));
                gameGO = transform.Find("Cube_X").gameObject;
                gameGO.transform.localScale = new Vector3(redio, pon_Value, redio);
                is_minusX = true;
                WorldToUIPoint(textMinusX.gameObject, (hit.point + gameObj.transform.position) / 2);

                textMinusX.enabled = true;
                textMinusX.GetComponent<Text>().text = String.Format("{0:F2}", Mathf.Abs(hit.point.y - gameObj.transform.position.y)) + "<color=#00FF01FF>米</color>";
            }
        }
        // A cube whose ray missed or was too short is flattened, so no bar from the previous
        // refresh remains.
        if (!is_plusX)
            transform.Find("CubeX").gameObject.transform.localScale = new Vector3(redio, 0, redio);
        if (!is_minusX)
            transform.Find("Cube_X").gameObject.transform.localScale = new Vector3(redio, 0, redio);
    }

    /// <summary>
    /// Same steps along gameObj's left and right, measured on world x: left drives Cube_Y and
    /// textMinusY, right drives CubeY and textPlusY. Debug.DrawLine shows each ray in red in the
    /// editor's Scene view.
    /// </summary>
    private void SetDrawLineX()
    {
        vec = gameObj.transform.TransformDirection(Vector3.left);
        if (Physics.Raycast(gameObj.transform.position, vec, out hit, 1000.0F, 1 << LayerMask.NameToLayer("transform")) && StartScript.GetUUID(gameObj) != StartScript.GetUUID(hit.transform.gameObject))
        {
            if (Mathf.Abs(hit.point.x - gameObj.transform.position.x) > 0.055f)
            {
                Debug.DrawLine(gameObj.transform.position, hit.point, Color.red);
                pon_Value = 2 * (-(hit.point.x - gameObj.transform.position.x));
                gameGO = transform.Find("Cube_Y").gameObject;
                gameGO.transform.localScale = new Vector3(redio, pon_Value, redio);
                is_minusY = true;
                WorldToUIPoint(textMinusY.gameObject, (hit.point + gameObj.transform.position) / 2);
                textMinusY.enabled = true;
                textMinusY.GetComponent<Text>().text = String.Format("{0:F2}", Mathf.Abs(hit.point.x - gameObj.transform.position.x)) + "<color=#00FF01FF>米</color>";
            }
        }
        vec = gameObj.transform.TransformDirection(Vector3.right);
        if (Physics.Raycast(gameObj.transform.position, vec, out hit, 1000.0F, 1 << LayerMask.NameToLayer("transform")) && StartScript.GetUUID(gameObj) != StartScript.GetUUID(hit.transform.gameObject))
        {
            if (Mathf.Abs(hit.point.x - gameObj.transform.position.x) > 0.055f)
            {
                Debug.DrawLine(gameObj.transform.position, hit.point, Color.red);
                pon_Value = 2 * (hit.point.x - gameObj.transform.position.x);
                gameGO = transform.Find("CubeY").gameObject;
                gameGO.transform.localScale = new Vector3(redio, pon_Value, redio);
                is_plusY = true;
                WorldToUIPoint(textPlusY.gameObject, (hit.point + gameObj.transform.position) / 2);
                textPlusY.enabled = true;
                textPlusY.GetComponent<Text>().text = String.Format("{0:F2}", Mathf.Abs(hit.point.x - gameObj.transform.position.x)) + "<color=#00FF01FF>米</color>";
            }
        }
        if (!is_plusY)
            transform.Find("CubeY").gameObject.transform.localScale = new Vector3(redio, 0, redio);
        if (!is_minusY)
            transform.Find("Cube_Y").gameObject.transform.localScale = new Vector3(redio, 0, redio);
    }

    /// <summary>
    /// Same steps along forward and back, measured on world z: forward drives CubeZ and textPlusZ,
    /// back drives Cube_Z and textMinusZ.
    /// </summary>
    private void SetDrawLineZ()
    {
        vec = gameObj.transform.TransformDirection(Vector3.forward);
        if (Physics.Raycast(gameObj.transform.position, vec, out hit, 1000.0F, 1 << LayerMask.NameToLayer("transform")) && StartScript.GetUUID(gameObj) != StartScript.GetUUID(hit.transform.gameObject))
        {
            if (Mathf.Abs(hit.point.z - gameObj.transform.position.z) > 0.055f)
            {
                Debug.DrawLine(gameObj.transform.position, hit.point, Color.red);
                pon_Value = 2 * (hit.point.z - gameObj.transform.position.z);
                gameGO = transform.Find("CubeZ").gameObject;
                gameGO.transform.localScale = new Vector3(0.2f, pon_Value, 0.2f);
                is_plusZ = true;
                WorldToUIPoint(textPlusZ.gameObject, (hit.point + gameObj.transform.position) / 2);
                textPlusZ.enabled = true;
                textPlusZ.GetComponent<Text>().text = String.Format("{0:F2}", Mathf.Abs(hit.point.z - gameObj.transform.position.z)) + "<color=#00FF01FF>米</color>";
            }
        }
        vec = gameObj.transform.TransformDirection(Vector3.back);
        if (Physics.Raycast(gameObj.transform.position, vec, out hit, 1000.0F, 1 << LayerMask.NameToLayer("transform")) && StartScript.GetUUID(gameObj) != StartScript.GetUUID(hit.transform.gameObject))
        {
            if (Mathf.Abs(hit.point.z - gameObj.transform.position.z) > 0.055f)
            {
                Debug.DrawLine(gameObj.transform.position, hit.point, Color.red);
                pon_Value = 2 * -(hit.point.z - gameObj.transform.position.z);
                gameGO = transform.Find("Cube_Z").gameObject;
                gameGO.transform.localScale = new Vector3(redio, pon_Value, redio);
                is_minusZ = true;
                WorldToUIPoint(textMinusZ.gameObject, (hit.point + gameObj.transform.position) / 2);
                textMinusZ.enabled = true;
                textMinusZ.GetComponent<Text>().text = String.Format("{0:F2}", Mathf.Abs(hit.point.z - gameObj.transform.position.z)) + "<color=#00FF01FF>米</color>";
            }
        }

        if (!is_plusZ)
            transform.Find("CubeZ").gameObject.transform.localScale = new Vector3(redio, 0, redio);
        if (!is_minusZ)
            transform.Find("Cube_Z").gameObject.transform.localScale = new Vector3(redio, 0, redio);
    }

    /// <summary>
    /// Attaching parents this transform to obj at its origin, turned 180° about local y, with scale
    /// one, so cubes and labels follow obj. Null keeps the current parent and gameObj and only sets
    /// scale zero, which makes Update hide the labels and stop refreshing.
    /// </summary>
    public void GetObj(GameObject obj)
    {
        if (obj != null)
        {
            gameObj = obj;
            transform.parent = obj.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            transform.localScale = Vector3.one;
        }
        else
        {
            transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Projects the world point with the Camera on lightCamera.fc if that object is active,
    /// otherwise with the one on lightCamera.tc. The resulting pixel coordinates go straight into
    /// the label's position; with neither active the label goes to the origin.
    /// </summary>
    public void WorldToUIPoint(GameObject label, Vector3 positionV3)
    {
        //将world坐标系中的点position,将这个点投影到屏幕空间，返回的是这个点的屏幕坐标
        Vector3 screenPos = Vector3.zero;

        if (lightCamera.fc.activeSelf)
        {
            screenPos = lightCamera.fc.GetComponent<Camera>().WorldToScreenPoint(positionV3);
        }
        else if (lightCamera.tc.activeSelf)
        {
            screenPos = lightCamera.tc.GetComponent<Camera>().WorldToScreenPoint(positionV3);
        }

        label.transform.position = screenPos;
    }
}
