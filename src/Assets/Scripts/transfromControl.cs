/*
 * Hides transfrom_obj at start and each frame updates static flags shared across instances:
 * releasing the left mouse button sets is_Cameracontrol, and a right click while is_obj is set
 * clears it and hides transfrom_obj.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class transfromControl : MonoBehaviour
{
    public Camera mainCamera;
    public GameObject transfrom_obj;
    public GameObject target_obj;
    RaycastHit hit;
    Ray ray;
    LayerMask layer_shebei;
    public static bool is_Cameracontrol;
    public static bool is_obj = false;
    void Start()
    {
        transfrom_obj.SetActive(false);
        // Bit mask with only the "wujian" layer bit set, e.g. layer 8 gives 256.
        layer_shebei = (1 << LayerMask.NameToLayer("wujian"));
    }
    void Update()
    {
        if(Input.GetMouseButtonUp(0))
        {
            is_Cameracontrol = true;
        }
        if (is_obj)
        {
            if (Input.GetMouseButtonDown(1))
            {
                is_obj = false;
                transfrom_obj.SetActive(false);
            }
        }
    }
}
