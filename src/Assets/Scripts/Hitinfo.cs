/*
 * Handles object picking in the editor scene. Each frame it chooses the active camera, casts a ray
 * from the pointer, and on a click either selects the hit object or clears the selection. A
 * selection goes through GameObjInit to GetTransform, which picks one of the per-type Get methods
 * by tag. Each Get method marks the object's hierarchy row, optionally fills the attribute panel,
 * and points the shared gizmo object tra at the target. The static flags is_move, is_rotation and
 * is_scale choose which gizmo control and handle is live, and is_Play turns clicks into
 * onClickDown actions instead of edits.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using ARVRDeveloper;

/// <summary>
/// Other scripts reach this component through the static Instance. mainCamera, forwardCamera and
/// tra must be assigned, because Update and the Get methods dereference them directly.
/// </summary>
public class Hitinfo : MonoBehaviour
{
    /// <summary>
    /// When this camera's object is active, it supplies both the drag cameras and the pick rays.
    /// forwardCamera is used only when this one is inactive.
    /// </summary>
    public GameObject mainCamera;
    public GameObject forwardCamera;


    //是否移动、旋转、缩放
    public static bool is_move;
    public static bool is_scale;
    public static bool is_rotation;
    public static bool is_Init;
    /// <summary>
    /// When equal to PlayType.play, a click runs the object's onClickDown action instead of
    /// selecting it, and GetTransform returns at once.
    /// </summary>
    public static PlayType is_Play;

    /// <summary>
    /// Set true by a left click that hits the rps layer through a Camera_rps camera. While it stays
    /// true, later frames keep the Camera_rps ray for picking instead of rebuilding it from the
    /// plain camera.
    /// </summary>
    bool isBo;

    /// <summary>
    /// Assigned in Awake to this same component.
    /// </summary>
    public static Hitinfo Instance;

    /// <summary>
    /// For example, if the transform, sounds and rps layers were 8, 9 and 10, the mask would be 256
    /// | 512 | 1024 = 1792.
    /// </summary>
    private LayerMask layer_transform;//变形轴mask
    private RaycastHit hitInfo;
    private Ray ray;
    private GameObject gameObj;
    /// <summary>
    /// Last light object handed to GetLight.
    /// </summary>
    private GameObject thisObj;
    /// <summary>
    /// Parent group of the last picked light; this is the object the gizmo and the light panel work
    /// on.
    /// </summary>
    private GameObject parentObj;

    /// <summary>
    /// Gizmo root carrying scaleControl, PosControl and rotationControl, with children named
    /// position, rotation and scale. A zero local scale hides it and 0.5 shows it.
    /// </summary>
    public GameObject tra;
    public GameObject canvasObj;

    /// <summary>
    /// UUID of the last object picked by the raycast; ResetTarget uses it to find that object
    /// again.
    /// </summary>
    string mSelTargetUUID;

    //材质
    List<MeshRenderer> meshList = new List<MeshRenderer>();

    /// <summary>
    /// The flags are static and outlive any single instance, so each Awake puts them back to edit
    /// mode with no transform mode chosen.
    /// </summary>
    void Awake()
    {
        is_move = false;
        is_scale = false;
        is_rotation = false;
        is_Play = PlayType.stop;
        is_Init = false;
        Instance = GetComponent<Hitinfo>();
    }

    void Start()
    {
        // The same mask is rebuilt in Update whenever no rps hit is recorded.
        layer_transform = (1 << LayerMask.NameToLayer("transform")) | (1 << LayerMask.NameToLayer("sounds")) | (1 << LayerMask.NameToLayer("rps"));
    }

    

    // Update is called once per frame
    void Update()
    {
        // A version value of "-1" from GetTable stops all picking and gizmo following for this
        // frame.
        if (GetTable.GetGame("version") == "-1")
        {
            return;
        }

        // The three drag helpers get the active camera each frame, so a camera switch takes effect
        // on the next frame. mainCamera wins when both cameras are active.
        if (mainCamera.gameObject.activeSelf)
        {
            LightOnDrag.mainCamera = mainCamera.GetComponent<Camera>();
            AssetsOnDrag.mainCamera = mainCamera.GetComponent<Camera>();
            AudioOnDrag.mainCamera = mainCamera.GetComponent<Camera>();
        }
        else if (forwardCamera.gameObject.activeSelf)
        {
            LightOnDrag.mainCamera = forwardCamera.GetComponent<Camera>();
            AssetsOnDrag.mainCamera = forwardCamera.GetComponent<Camera>();
            AudioOnDrag.mainCamera = forwardCamera.GetComponent<Camera>();
        }

        // Both camera objects need a child named Camera_rps; if Find returns null, the
        // GetComponent call on it throws.
        if (mainCamera.gameObject.activeSelf)
        {
            ray = mainCamera.transform.Find("Camera_rps").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        }
        else
        {
            ray = forwardCamera.transform.Find("Camera_rps").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        }

        // Clicks that land on UI elements are never used for picking.
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            // List.Remove drops only the first null entry per call, clearing the shared list
            // before it is walked below.
            ParentObj.parentObjList.Remove(null);
            if (Input.GetMouseButtonDown(0))
            {
                // This cast tests the rps layer alone. A hit returns from Update, so the general
                // selection and gizmo follow below do not run for that click.
                if (Physics.Raycast(ray, out hitInfo, float.MaxValue, 1 << LayerMask.NameToLayer("rps")))
                {
                    gameObj = hitInfo.collider.gameObject;
                    if (gameObj == null)
                    {
                        isBo = false;
                    }
                    else
                    {
                        isBo = true;
                        return;
                    }
                }
            }
        }

        // With no rps hit recorded, the ray is recast from the plain camera component, so the
        // general pick uses the main view and not Camera_rps.
        if (!isBo)
        {
            layer_transform = (1 << LayerMask.NameToLayer("transform")) | (1 << LayerMask.NameToLayer("sounds")) | (1 << LayerMask.NameToLayer("rps"));
            if (mainCamera.gameObject.activeSelf)
            {
                ray = mainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            }
            else if (forwardCamera.gameObject.activeSelf)
            {
                ray = forwardCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            }
        }


        // Either a left click or the start of the first touch gets past this test, but the raycast
        // below still needs a mouse-down.
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            // If fc is set, a click outside its viewport, whose coordinates run over [0,1), ends
            // Update early. For example, a point at viewport x = 1.2 is ignored, and the gizmo
            // follow step is skipped too.
            if (lightCamera.fc != null)
            {
                Vector3 viewPos = lightCamera.fc.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition);
                if (viewPos.x < 0 || viewPos.x >= 1 || viewPos.y < 0 || viewPos.y >= 1)
                {
                    return;
                }
            }
            
            {
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    ParentObj.parentObjList.Remove(null);
                    if (Input.GetMouseButtonDown(0))
                    {
                        // A hit on the transform, sounds or rps layers records the object's UUID
                        // for ResetTarget and hands the object to GameObjInit.
                        if (Physics.Raycast(ray, out hitInfo, float.MaxValue, layer_transform))
                        {
                            gameObj = hitInfo.collider.gameObject;
                            mSelTargetUUID = StartScript.GetUUID(gameObj);
                            GameObjInit(gameObj);
                        }
                        else
                        {
                            // A miss deselects. Every panel light object loses its Directional,
                            // Point and Spot children, Test_Pon is cleared, and the gizmo is
                            // hidden and unbound.
                            foreach (GameObject go in ParentObj.parentObjList)
                            {
                                if (go.name == GetTable.GetAttribute("PanelLightObj"))
                                {
                                    MainLightUI.Instance.SetOBJ(go);
                                    go.transform.Find("Directional").gameObject.SetActive(false);
                                    go.transform.Find("Point").gameObject.SetActive(false);
                                    go.transform.Find("Spot").gameObject.SetActive(false);
                                }
                            }

                            Test_Pon.Instance.GetObj(null);
                            tra.transform.localScale = Vector3.zero;
                            tra.GetComponent<scaleControl>().target_obj = null;
                            tra.GetComponent<PosControl>().target_obj = null;
                            tra.GetComponent<rotationControl>().target_obj = null;
                        }
                    }
                }
            }

        }

        // Keeps the gizmo on its target's position and rotation every frame. Each selection path
        // in this class sets or clears all three controls' targets together.
        if (tra != null)
        {
            if (tra.GetComponent<scaleControl>().target_obj != null || tra.GetComponent<PosControl>().target_obj != null || tra.GetComponent<rotationControl>().target_obj != null)
            {
                tra.transform.position = tra.GetComponent<scaleControl>().target_obj.transform.position;
                tra.transform.rotation = tra.GetComponent<scaleControl>().target_obj.transform.rotation;
            }
        }
    }

    /// <summary>
    /// Searches only the direct children of the object named ParentObj, and the first UUID match
    /// wins. That object gets all three gizmo controls and a fresh attribute panel through
    /// GetTransform. A null or empty UUID does nothing, and a missing ParentObj makes the chained
    /// call throw.
    /// </summary>
    public void ResetTarget()
    {
        if (!string.IsNullOrEmpty(mSelTargetUUID))
        {
            print(mSelTargetUUID);
            GameObject go = GameObject.Find("ParentObj").gameObject;
            
            foreach (Transform trans in go.transform)
            {
                GameObject cur = trans.gameObject;
                if (StartScript.GetUUID(cur) == mSelTargetUUID)
                {
                    tra.GetComponent<scaleControl>().target_obj = cur;
                    tra.GetComponent<PosControl>().target_obj = cur;
                    tra.GetComponent<rotationControl>().target_obj = cur;
                    GetTransform(cur, true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// First makes every hierarchy row button clickable again, including the ARUI row, so the last
    /// selection's disabled button is released; objects on layer 11 skip this. A Terrain-tagged
    /// object then deselects. Any other object is selected in edit mode, or in play mode fires
    /// onClickDown with its UUID and EditProjectUI.btn_path.
    /// </summary>
    public void GameObjInit(GameObject gameObj)
    {
        if (gameObj.layer != 11 && HierarchyUI.Instance != null)
        {
            foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
            {
                for (int i = 0; i < mOnObj.ButList.Count; i++)
                {
                    mOnObj.ButList[i].GetComponent<Button>().interactable = true;
                }
                if (mOnObj.GameObj != null && mOnObj.GameObj.name == "ARUI")
                {
                    mOnObj.ButObj.GetComponent<Button>().interactable = true;
                }
            }
        }

        if (!gameObj.CompareTag("Terrain"))
        {
            if (is_Play != PlayType.play)
            {
                // lockObj is set here before GetTransform, and the Get method may replace it with
                // a parent object.
                HierarchyUI.Instance.lockObj = gameObj;
                GetTransform(gameObj, true);
            }
            else
            {
                CommonComponent.ActionController.Instance.Check(CommonComponent.ActionController.Instance.m_ActionMap[CommonComponent.ActionController.ActionMap.onClickDown], StartScript.GetUUID(gameObj), EditProjectUI.btn_path);
            }
        }
            
        else
        {
            // Clicking terrain removes all highlights and then clears the selection, the same way
            // as a raycast miss.
            ARVRDeveloper.HighLight.Removeall(null);
            foreach (GameObject go in ParentObj.parentObjList)
            {
                if (go.name == GetTable.GetAttribute("PanelLightObj"))
                {
                    if (MainLightUI.Instance == null)
                    {
                        GameObject ob = AssetBundleManager.Instance.GetName("MainLightUI");
                    }
                    MainLightUI.Instance.SetOBJ(go);

                    go.transform.Find("Directional").gameObject.SetActive(false);
                    go.transform.Find("Point").gameObject.SetActive(false);
                    go.transform.Find("Spot").gameObject.SetActive(false);
                }
            }

            Test_Pon.Instance.GetObj(null);
            tra.transform.localScale = Vector3.zero;
            tra.GetComponent<scaleControl>().target_obj = null;
            tra.GetComponent<PosControl>().target_obj = null;
            tra.GetComponent<rotationControl>().target_obj = null;
        }
    }

    /// <summary>
    /// In play mode nothing changes. Each GameObject has exactly one tag, so at most one Get method
    /// runs per call. The gizmo is shown at half scale before the tag dispatch.
    /// </summary>
    public void GetTransform(GameObject gameObj, bool isBool)
    {
        if (is_Play == PlayType.play)
        {
            return;
        }


        
        tra.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        if (gameObj.CompareTag("Wuti"))
        {
            GetLight(gameObj, isBool);
        }
        if (gameObj.CompareTag("Obj"))
        {
            // This named object is handled apart: GetIdentifyObj hides every handle, and the early
            // return skips the mode setup below, so the handles stay off.
            if (gameObj.name == "识别图")
            {
                GetIdentifyObj(gameObj, isBool);
                return;
            }
            // Test_Pon is enabled and fed the object only for the Obj tag.
            Test_Pon.Instance.enabled = true;
            Test_Pon.Instance.GetObj(gameObj);
            GetObj(gameObj, isBool);
        }
        if (gameObj.CompareTag("Fbx"))
        {
            GetFbx(gameObj, isBool);
        }
        if (gameObj.CompareTag("particle"))
        {
            // A click on the spawned child whose name contains "particle(Clone)" selects its
            // parent, which is the object listed in the hierarchy.
            if (gameObj.name.Contains("particle(Clone)"))
            {
                GetParticle(gameObj.transform.parent.gameObject, isBool);
            }
            else
            {
                GetParticle(gameObj, isBool);
            }
        }
        if (gameObj.CompareTag("Texture"))
        {
            GetTexture(gameObj, isBool);
        }
        if (gameObj.CompareTag("txt"))
        {
            GetText(gameObj, isBool);
        }
        if (gameObj.CompareTag("mp3"))
        {
            GetMp3(gameObj, isBool);
        }
        if (gameObj.CompareTag("weather"))
        {
            GetWeather(gameObj, isBool);
        }
        if (gameObj.CompareTag("avi"))
        {
            GetVideo(gameObj, isBool);
        }

        // Priority is move, then rotation, then scale. If no flag is set, the controls and handle
        // children keep whatever state they had.
        if (is_move)
        {
            tra.GetComponent<scaleControl>().enabled = false;
            tra.GetComponent<PosControl>().enabled = true;
            tra.GetComponent<rotationControl>().enabled = false;
            tra.transform.FindChild("position").gameObject.SetActive(true);
            tra.transform.FindChild("rotation").gameObject.SetActive(false);
            tra.transform.FindChild("scale").gameObject.SetActive(false);
        }
        else if (is_rotation)
        {
            tra.GetComponent<scaleControl>().enabled = false;
            tra.GetComponent<PosControl>().enabled = false;
            tra.GetComponent<rotationControl>().enabled = true;
            tra.transform.FindChild("position").gameObject.SetActive(false);
            tra.transform.FindChild("rotation").gameObject.SetActive(true);
            tra.transform.FindChild("scale").gameObject.SetActive(false);
        }
        else if (is_scale)
        {

            // Wuti objects, the lights, get no scale handle. Tags outside both lists, such as
            // particle, Texture, weather and avi, leave scaleControl and the scale child as they
            // were, while position and rotation are switched off.
            if (gameObj.CompareTag("Wuti"))
            {
                tra.GetComponent<scaleControl>().enabled = false;
                tra.transform.FindChild("scale").gameObject.SetActive(false);
            }
            else if (gameObj.CompareTag("Obj") || gameObj.CompareTag("mp3") || gameObj.CompareTag("txt") || gameObj.CompareTag("Fbx"))
            {
                tra.GetComponent<scaleControl>().enabled = true;
                tra.transform.FindChild("scale").gameObject.SetActive(true);
            }
            tra.GetComponent<PosControl>().enabled = false;
            tra.GetComponent<rotationControl>().enabled = false;
            tra.transform.FindChild("position").gameObject.SetActive(false);
            tra.transform.FindChild("rotation").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shares its pattern with the other Get methods. It finds the hierarchy row whose object is
    /// gameObj, opens that group's grid, and records the row's lock image and lockObj. It then
    /// disables the row button as the selected marker, fills the attribute panel only when isBool
    /// is true, and binds and moves the gizmo to the object.
    /// </summary>
    public void GetWeather(GameObject gameObj, bool isBool)
    {
        foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
        {
            for (int i = 0; i < mOnObj.ButObjList.Count; i++)
            {
                if (mOnObj.ButObjList[i] == gameObj)
                {
                    mOnObj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = mOnObj.ButList[i].transform.Find("LockButton/Image").gameObject;
                    HierarchyUI.Instance.lockObj = gameObj;
                    mOnObj.ButList[i].GetComponent<Button>().interactable = false;
                }
            }
        }

        if (isBool)
        {
            AttributeUI.Instance.SetWeather(gameObj);
        }

        tra.GetComponent<scaleControl>().target_obj = gameObj;
        tra.GetComponent<PosControl>().target_obj = gameObj;
        tra.GetComponent<rotationControl>().target_obj = gameObj;
        tra.transform.position = gameObj.transform.position;
    }

    /// <summary>
    /// Same steps as GetWeather, filling the panel through SetObject.
    /// </summary>
    public void GetObj(GameObject gameObj, bool isBool)
    {
        foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
        {
            for (int i = 0; i < mOnObj.ButObjList.Count; i++)
            {
                if (mOnObj.ButObjList[i] == gameObj)
                {
                    mOnObj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = mOnObj.ButList[i].transform.Find("LockButton/Image").gameObject;
                    HierarchyUI.Instance.lockObj = gameObj;
                    mOnObj.ButList[i].GetComponent<Button>().interactable = false;
                }
            }
        }

        if (isBool)
        {
            AttributeUI.Instance.SetObject(gameObj);
        }
        tra.GetComponent<scaleControl>().target_obj = gameObj;
        tra.GetComponent<PosControl>().target_obj = gameObj;
        tra.GetComponent<rotationControl>().target_obj = gameObj;
        tra.transform.position = gameObj.transform.position;
    }

    /// <summary>
    /// Marks the row and can fill the panel like the others, but unbinds the gizmo and hides all
    /// three handles. Test_Pon is cleared first, so this object can be edited in the panel but not
    /// dragged.
    /// </summary>
    public void GetIdentifyObj(GameObject gameObj, bool isBool)
    {
        Test_Pon.Instance.GetObj(null);
        foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
        {
            for (int i = 0; i < mOnObj.ButObjList.Count; i++)
            {
                if (mOnObj.ButObjList[i] == gameObj)
                {
                    mOnObj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = mOnObj.ButList[i].transform.Find("LockButton/Image").gameObject;
                    HierarchyUI.Instance.lockObj = gameObj;
                    mOnObj.ButList[i].GetComponent<Button>().interactable = false;
                }
            }
        }

        if (isBool)
        {
            AttributeUI.Instance.SetIdentifyTheFigure(gameObj);
        }
        
        tra.GetComponent<scaleControl>().target_obj = null;
        tra.GetComponent<PosControl>().target_obj = null;
        tra.GetComponent<rotationControl>().target_obj = null;
        tra.transform.FindChild("position").gameObject.SetActive(false);
        tra.transform.FindChild("rotation").gameObject.SetActive(false);
        tra.transform.FindChild("scale").gameObject.SetActive(false);
    }

    /// <summary>
    /// Same steps as GetWeather, filling the panel through SetTexture.
    /// </summary>
    public void GetTexture(GameObject gameObj, bool isBool)
    {
        foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
        {
            for (int i = 0; i < mOnObj.ButObjList.Count; i++)
            {
                if (mOnObj.ButObjList[i] == gameObj)
                {
                    mOnObj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = mOnObj.ButList[i].transform.Find("LockButton/Image").gameObject;
                    HierarchyUI.Instance.lockObj = gameObj;
                    mOnObj.ButList[i].GetComponent<Button>().interactable = false;
                }
            }
        }

        if (isBool)
        {
            AttributeUI.Instance.SetTexture(gameObj);
        }
        tra.GetComponent<scaleControl>().target_obj = gameObj;
        tra.GetComponent<PosControl>().target_obj = gameObj;
        tra.GetComponent<rotationControl>().target_obj = gameObj;
        tra.transform.position = gameObj.transform.position;
    }

    /// <summary>
    /// Same steps as GetWeather, filling the panel through SetText.
    /// </summary>
    public void GetText(GameObject gameObj, bool isBool)
    {
        foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
        {
            for (int i = 0; i < mOnObj.ButObjList.Count; i++)
            {
                if (mOnObj.ButObjList[i] == gameObj)
                {
                    mOnObj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = mOnObj.ButList[i].transform.Find("LockButton/Image").gameObject;
                    HierarchyUI.Instance.lockObj = gameObj;
                    mOnObj.ButList[i].GetComponent<Button>().interactable = false;
                }
            }
        }

        if (isBool)
        {
            AttributeUI.Instance.SetText(gameObj);
        }
        tra.GetComponent<scaleControl>().target_obj = gameObj;
        tra.GetComponent<PosControl>().target_obj = gameObj;
        tra.GetComponent<rotationControl>().target_obj = gameObj;
        tra.transform.position = gameObj.transform.position;
    }

    /// <summary>
    /// Same steps as GetWeather, filling the panel through SetVideo.
    /// </summary>
    public void GetVideo(GameObject gameObj, bool isBool)
    {
        foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
        {
            for (int i = 0; i < mOnObj.ButObjList.Count; i++)
            {
                if (mOnObj.ButObjList[i] == gameObj)
                {
                    mOnObj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = mOnObj.ButList[i].transform.Find("LockButton/Image").gameObject;
                    HierarchyUI.Instance.lockObj = gameObj;
                    mOnObj.ButList[i].GetComponent<Button>().interactable = false;
                }
            }
        }

        if (isBool)
        {
            AttributeUI.Instance.SetVideo(gameObj);
        }
        tra.GetComponent<scaleControl>().target_obj = gameObj;
        tra.GetComponent<PosControl>().target_obj = gameObj;
        tra.GetComponent<rotationControl>().target_obj = gameObj;
        tra.transform.position = gameObj.transform.position;
    }

    /// <summary>
    /// Same steps as GetWeather, filling the panel through SetSound.
    /// </summary>
    public void GetMp3(GameObject gameObj, bool isBool)
    {
        foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
        {
            for (int i = 0; i < mOnObj.ButObjList.Count; i++)
            {
                if (mOnObj.ButObjList[i] == gameObj)
                {
                    mOnObj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = mOnObj.ButList[i].transform.Find("LockButton/Image").gameObject;
                    HierarchyUI.Instance.lockObj = gameObj;
                    mOnObj.ButList[i].GetComponent<Button>().interactable = false;
                }
            }
        }

        if (isBool)
        {
            AttributeUI.Instance.SetSound(gameObj);
        }
        tra.GetComponent<scaleControl>().target_obj = gameObj;
        tra.GetComponent<PosControl>().target_obj = gameObj;
        tra.GetComponent<rotationControl>().target_obj = gameObj;
        tra.transform.position = gameObj.transform.position;
    }

    /// <summary>
    /// Walks up at most three ancestors for the nearest object with an Animator, starting with the
    /// clicked object itself. For example, a mesh two levels below the Animator root resolves to
    /// its grandparent. If the clicked object has no Animator, it must have a parent. If no
    /// Animator is found, result is null, the targets are cleared, and the gizmo position stays
    /// where it was.
    /// </summary>
    public void GetFbx(GameObject gameObj, bool isBool)
    {
        GameObject result;
        if (gameObj.GetComponent<Animator>() != null)
        {
            result = gameObj;
        }
        else if (gameObj.transform.parent.GetComponent<Animator>() != null)
        {
            result = gameObj.transform.parent.gameObject;
        }
        else if (gameObj.transform.parent.parent != null && gameObj.transform.parent.parent.GetComponent<Animator>() != null)
        {
            result = gameObj.transform.parent.parent.gameObject;
        }
        else if (gameObj.transform.parent.parent != null && gameObj.transform.parent.parent.parent != null && gameObj.transform.parent.parent.parent.GetComponent<Animator>() != null)
        {
            result = gameObj.transform.parent.parent.parent.gameObject;
        }
        else
        {
            result = null;
        }

        foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
        {
            for (int i = 0; i < mOnObj.ButObjList.Count; i++)
            {
                if (mOnObj.ButObjList[i] == result)
                {
                    mOnObj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = mOnObj.ButList[i].transform.Find("LockButton/Image").gameObject;
                    HierarchyUI.Instance.lockObj = result;
                    mOnObj.ButList[i].GetComponent<Button>().interactable = false;
                }
            }
        }


        


        if (isBool)
        {
            AttributeUI.Instance.SetFbxUI(result);
        }
        tra.GetComponent<scaleControl>().target_obj = result;
        tra.GetComponent<PosControl>().target_obj = result;
        tra.GetComponent<rotationControl>().target_obj = result;
        if (result != null)
            tra.transform.position = result.transform.position;
    }

    /// <summary>
    /// gameObj is already the particle root that GetTransform chose.
    /// </summary>
    public void GetParticle(GameObject gameObj, bool isBool)
    {
        foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
        {
            for (int i = 0; i < mOnObj.ButObjList.Count; i++)
            {
                if (mOnObj.ButObjList[i] == gameObj)
                {
                    mOnObj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = mOnObj.ButList[i].transform.Find("LockButton/Image").gameObject;
                    HierarchyUI.Instance.lockObj = gameObj;
                    mOnObj.ButList[i].GetComponent<Button>().interactable = false;
                }
            }
        }



        if (isBool)
        {
            AttributeUI.Instance.SetParticleUI(gameObj);
        }
        tra.GetComponent<scaleControl>().target_obj = gameObj;
        tra.GetComponent<PosControl>().target_obj = gameObj;
        tra.GetComponent<rotationControl>().target_obj = gameObj;
        tra.transform.position = gameObj.transform.position;
    }

    /// <summary>
    /// The clicked light is a child of a group object. That parent is what MainLightUI, the gizmo
    /// and the attribute panel receive, and the panel is refreshed whatever isBool says.
    /// </summary>
    public void GetLight(GameObject gameObj, bool isBool)
    {
        parentObj = gameObj.transform.parent.gameObject;
        MainLightUI.Instance.SetOBJ(parentObj);

        // The bool cast uses Unity's existence test on the found Transform, so a missing
        // Directional child is skipped and not dereferenced.
        if (gameObj.name == "DirectionalLight" && (bool)parentObj.transform.Find("Directional"))
        {
            parentObj.transform.Find("Directional").gameObject.SetActive(true);
            gameObj.SetActive(true);
        }
        if (gameObj.name == "PointLight" && (bool)parentObj.transform.Find("Point"))
        {
            parentObj.transform.Find("Point").gameObject.SetActive(true);
            gameObj.SetActive(true);
        }
        if (gameObj.name == "SpotLight" && (bool)parentObj.transform.Find("Spot"))
        {
            parentObj.transform.Find("Spot").gameObject.SetActive(true);
            gameObj.SetActive(true);
        }



        if (thisObj == null || thisObj != gameObj)
        {
            thisObj = gameObj;
        }
        if (thisObj != null && thisObj != gameObj)
        {
            if (thisObj.name == "DirectionalLight" && null != thisObj.transform.parent.transform.Find("Directional"))
            {
                thisObj.transform.parent.transform.Find("Directional").gameObject.SetActive(false);
                thisObj.SetActive(true);
            }
            if (thisObj.name == "PointLight" && null != thisObj.transform.parent.transform.Find("Point"))
            {
                thisObj.transform.parent.transform.Find("Point").gameObject.SetActive(false);
                thisObj.SetActive(true);
            }
            if (thisObj.name == "SpotLight" && null != thisObj.transform.parent.transform.Find("Spot"))
            {
                thisObj.transform.parent.transform.Find("Spot").gameObject.SetActive(false);
                thisObj.SetActive(true);
            }
        }



        foreach (HierarchyUI.OnObj mOnObj in HierarchyUI.Instance.onObjList)
        {
            for (int i = 0; i < mOnObj.ButObjList.Count; i++)
            {
                // Hierarchy rows list the light's parent group, so the match is made against the
                // parent. lockObj becomes that parent for Wuti objects, and the clicked object
                // otherwise.
                if (mOnObj.ButObjList[i] == gameObj.transform.parent.gameObject)
                {
                    mOnObj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = mOnObj.ButList[i].transform.Find("LockButton/Image").gameObject;
                    if (gameObj.CompareTag("Wuti"))
                    {
                        HierarchyUI.Instance.lockObj = gameObj.transform.parent.gameObject;
                    }
                    else
                    {
                        HierarchyUI.Instance.lockObj = gameObj;
                    }

                    mOnObj.ButList[i].GetComponent<Button>().interactable = false;
                }
            }
        }

        tra.GetComponent<scaleControl>().target_obj = parentObj;
        tra.GetComponent<PosControl>().target_obj = parentObj;
        tra.GetComponent<rotationControl>().target_obj = parentObj;
        tra.transform.position = parentObj.transform.position;

        AttributeUI.Instance.SetLight(gameObj.transform.parent.gameObject);


    }

    /// <summary>
    /// For a locked object not named 初始点 or 识别图, with a MeshCollider but no VideoModel or fbxObj,
    /// it resets the layer to Default and the tag to Untagged, then destroys the collider. Raycasts
    /// then no longer find it; the object itself stays. The gizmo is always cleared afterwards.
    /// </summary>
    public void DeleteObj()
    {
        if (HierarchyUI.Instance.lockObj != null && HierarchyUI.Instance.lockObj.name != "初始点" && HierarchyUI.Instance.lockObj.name != "识别图")
        {
            if (HierarchyUI.Instance.lockObj.GetComponent<VideoModel>() == null)
            {
                if (HierarchyUI.Instance.lockObj.GetComponent<MeshCollider>() != null)
                {
                    if (HierarchyUI.Instance.lockObj.GetComponent<fbxObj>() == null)
                    {
                        HierarchyUI.Instance.lockObj.layer = 0;
                        HierarchyUI.Instance.lockObj.tag = "Untagged";
                        // Unity destroys the component at the end of the frame, not right away.
                        Destroy(HierarchyUI.Instance.lockObj.GetComponent<MeshCollider>());
                    }

                }
            }
        }

        Test_Pon.Instance.GetObj(null);
        tra.transform.localScale = Vector3.zero;
        tra.GetComponent<scaleControl>().target_obj = null;
        tra.GetComponent<PosControl>().target_obj = null;
        tra.GetComponent<rotationControl>().target_obj = null;
    }

    /// <summary>
    /// Destroys the entries already in AttributeUI's material list and empties it. It then rebuilds
    /// meshList from gameObj's hierarchy before making the test_global._a call.
    /// </summary>
    public void GetMaterials(GameObject gameObj)
    {
        foreach (GameObject i in AttributeUI.Instance.materialList)
        {
            Destroy(i);
        }
        AttributeUI.Instance.materialList.Clear();
        meshList.Clear();
        DiGui(gameObj);
        test_global._a("cyderel.Attribute_op", "active", null);
    }

    /// <summary>
    /// Adds the node's own renderer, then for each child either recurses if it has children or adds
    /// the child's renderer. The recursive call adds the child's renderer itself, so each renderer
    /// is added once, depth first. For example, root R with child A (which has child B) and leaf
    /// child C gives R, A, B, C.
    /// </summary>
    public void DiGui(GameObject _gameObj)
    {
        if (null != _gameObj.GetComponent<MeshRenderer>())
        {
            meshList.Add(_gameObj.GetComponent<MeshRenderer>());
        }
        foreach (Transform go in _gameObj.transform)
        {
            if (go.childCount > 0)
            {
                DiGui(go.gameObject);
            }
            else if (null != go.GetComponent<MeshRenderer>())
            {
                meshList.Add(go.GetComponent<MeshRenderer>());
            }
        }
    }
}
