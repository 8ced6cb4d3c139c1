/*
 * For an empty project only, Init instantiates createObj0 as a starting point, records its
 * attributes as hidden child objects, parents it under ParentObj and switches on its renderer and
 * colliders.
 */
using UnityEngine;

/// <summary>VR 工程的初始化：空场景添加 VR 起始点“初始点”</summary>
public class CameraInit : MonoBehaviour
{
    public static CameraInit Instance;
    public GameObject createObj0;

    void Awake()
    {
        Instance = GetComponent<CameraInit>();
    }

    public void Init(bool isEmpty)
    {
        if (!isEmpty)
        {
            return;
        }
        GameObject go = Instantiate(createObj0);
        go.name = "初始点";
        go.layer = 8;
        go.tag = "Obj";
        SetObj(go, "model", "sxj01.obj");
        SetObj(go, "needsave", "true");
        SetObj(go, "uuid", "识别图");
        SetObj(go, "synchro", "false");
        SetObj(go, "name", "初始点");
        ParentObj.Instance.SetParent(GameObject.Find("ParentObj").gameObject, go);
        go.transform.position = new Vector3(0f, 1.2f, 0f);
        // The renderer and any Box or Mesh collider are switched on explicitly, whatever state
        // createObj0 left them in.
        go.GetComponent<MeshRenderer>().enabled = true;
        if (go.GetComponent<BoxCollider>())
        {
            go.GetComponent<BoxCollider>().enabled = true;
        }
        if (go.GetComponent<MeshCollider>())
        {
            go.GetComponent<MeshCollider>().enabled = true;
        }
    }

    private void SetObj(GameObject obj, string field, string value)
    {
        // Each attribute is an inactive child named field:value, so SetObj(go, "needsave", "true")
        // adds a child named needsave:true.
        GameObject att = new GameObject();
        att.name = field + ":" + value;
        att.transform.SetParent(obj.transform);
        att.SetActive(false);
    }
}
