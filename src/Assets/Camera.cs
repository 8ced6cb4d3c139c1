/*
 * MCamera keeps the light objects under this GameObject turned the same way as whichever of two
 * scene cameras is active. Start makes a hidden plane to supply a mesh. It also takes the top and
 * forward cameras from the lightCamera component on the object named "Directional light", which
 * must already exist. Update looks up child objects by name each frame until they are found. Once
 * all four are present, it gives the three light children the plane mesh and requests the light UI
 * a single time. After that, each frame copies the active camera's rotation onto each active light
 * child.
 */
using UnityEngine;

public class MCamera : MonoBehaviour
{
    /// <summary>
    /// 检测到的摄像机
    /// </summary>
    public Camera m_Camera;
    /// <summary>
    /// 检测到的摄像机
    /// </summary>
    public Camera f_Camera;

    public GameObject DirectionalLight;
    public GameObject PointLight;
    public GameObject SpotLight;


    public GameObject Directional;
    public GameObject Spot;
    public GameObject Point;


    /// <summary>
    /// 保留向上向量
    /// </summary>
    Vector3 Normal = new Vector3(0, 1, 0);
    /// <summary>
    /// Set in Start from Normal and applied after the camera rotation in Update.
    /// </summary>
    private Quaternion direction;
    /// <summary>
    /// Stays -1 until the one-time mesh and UI setup in Update has run, then becomes 1.
    /// </summary>
    private int once = -1;
    public GameObject LightObj;
    public GameObject go;
    void Start()
    {
        // Hidden plane used only as the source of the mesh given to the light objects.
        go = GameObject.CreatePrimitive(PrimitiveType.Plane);
        go.SetActive(false);
        // FromToRotation from (0,1,0) to Normal, which is also (0,1,0), gives the identity, so the
        // lights take the camera rotation unchanged.
        direction = Quaternion.FromToRotation(new Vector3(0, 1, 0), Normal);
        m_Camera = GameObject.Find("Directional light").GetComponent<lightCamera>().top_camera.GetComponent<Camera>();
        f_Camera = GameObject.Find("Directional light").GetComponent<lightCamera>().forward_camera.GetComponent<Camera>();
    }
    void Update()
    {
    
        if (Directional == null)
        {
            // The three children are assigned only together, so Spot and Point are set whenever
            // Directional is; until all three exist, the lookup repeats every frame.
            if (transform.Find("Directional") != null && transform.Find("Spot") != null && transform.Find("Point") != null)
            {
                Directional = transform.Find("Directional").gameObject;
                Spot = transform.Find("Spot").gameObject;
                Point = transform.Find("Point").gameObject;
            }

        }
        else
        {
            // These local angles are reapplied every frame once the children are found, so any
            // rotation set on them elsewhere is overwritten.
            Directional.transform.localEulerAngles = new Vector3(0, -90, 0);
            Spot.transform.localEulerAngles = new Vector3(0, -90, 0);
            Point.transform.localEulerAngles = Vector3.zero;
        }
        // Each lookup stays null and is retried next frame until a child of that name appears.
        if (DirectionalLight == null)
        {
            DirectionalLight = transform.Find("DirectionalLight") != null ? transform.Find("DirectionalLight").gameObject : null;
        }
        if (PointLight == null)
        {
            PointLight = transform.Find("PointLight") != null ? transform.Find("PointLight").gameObject : null;
        }
        if (SpotLight == null)
        {
            SpotLight = transform.Find("SpotLight") != null ? transform.Find("SpotLight").gameObject : null;
        }
        if (LightObj == null)
        {
            LightObj = transform.Find("LightObj") != null ? transform.Find("LightObj").gameObject : null;
        }

        // Runs once, on the first frame when all four children exist.
        if (SpotLight && PointLight && DirectionalLight && LightObj && once == -1)
        {
            once = 1;

            // A MeshFilter is added only where none exists, so an object that already has one
            // keeps its own mesh.
            if (!DirectionalLight.GetComponent<MeshFilter>())
            {
                var tempComponent = DirectionalLight.AddComponent<MeshFilter>();
                tempComponent.mesh = go.GetComponent<MeshFilter>().mesh;
            }
            if (!PointLight.GetComponent<MeshFilter>())
            {
                var tempComponent = PointLight.AddComponent<MeshFilter>();
                tempComponent.mesh = go.GetComponent<MeshFilter>().mesh;
            }
            if (!SpotLight.GetComponent<MeshFilter>())
            {
                var tempComponent = SpotLight.AddComponent<MeshFilter>();
                tempComponent.mesh = go.GetComponent<MeshFilter>().mesh;
            }

            //灯光贴图和选中效果
            GameObject objt = GameObject.Find("Canvas").transform.FindChild("AttributeUI/Mask/Grid").gameObject;
            // The light UI is requested only if the grid has no child named MainLightUI yet.
            if (null == objt.transform.Find("MainLightUI"))
            {
                GameObject Ui = AssetBundleManager.Instance.GetName("MainLightUI");
                MainLightUI.Instance.SetOBJ(gameObject);
            }
        }

        // When both cameras are active, the forward camera block runs second, and its rotation is
        // what remains.
        if (m_Camera.gameObject.activeSelf)
        {
            if (DirectionalLight && DirectionalLight.activeSelf)
            {
                DirectionalLight.transform.rotation = m_Camera.transform.rotation * direction;
            }
            if (PointLight && PointLight.activeSelf)
            {
                PointLight.transform.rotation = m_Camera.transform.rotation * direction;
            }
            if (SpotLight && SpotLight.activeSelf)
            {
                SpotLight.transform.rotation = m_Camera.transform.rotation * direction;
            }

        }
        if (f_Camera.gameObject.activeSelf)
        {
            if (DirectionalLight && DirectionalLight.activeSelf)
            {
                DirectionalLight.transform.rotation = f_Camera.transform.rotation * direction;
            }
            if (PointLight && PointLight.activeSelf)
            {
                PointLight.transform.rotation = f_Camera.transform.rotation * direction;
            }
            if (SpotLight && SpotLight.activeSelf)
            {
                SpotLight.transform.rotation = f_Camera.transform.rotation * direction;
            }

        }
    }
    void OnGUI()
    {
    }
}
