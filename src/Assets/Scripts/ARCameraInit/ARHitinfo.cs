/*
 * Handles clicks in the AR editor. While isBo is set, a mouse press over UI either selects the
 * EventSystem's current object or, when nothing is selected, moves the shared gridlines frame off
 * screen. Selection first hides the transform gizmo and clears its scale, position and rotation
 * targets, then updates the hierarchy buttons so the clicked entry is disabled. GetTypeObj then
 * routes by object name to the matching ARUI or AttributeUI editor and GridlinesImage marker.
 * Awake finds the transform and ARUI/GridlinesImage objects by name, so both must exist.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ARHitinfo : MonoBehaviour
{
    public static ARHitinfo Instance;
    GameObject tra;
    GameObject gridlinesImage;

    /// <summary>
    /// Set to false to pause click handling in Update.
    /// </summary>
    public bool isBo = true;

    private void Awake()
    {
        Instance = this.GetComponent<ARHitinfo>();
        tra = GameObject.Find("transform").gameObject;
        gridlinesImage = GameObject.Find("ARUI/GridlinesImage").gameObject;
    }

    void Start()
    {

    }


    private void Update()
    {
        if (isBo)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        GetButtonObj(EventSystem.current.currentSelectedGameObject, true);
                    }
                    else
                    {
                        // Moving the frame to (1000, 1000) hides it without deactivating it.
                        gridlinesImage.GetComponent<RectTransform>().transform.localPosition = new Vector3(1000f, 1000f, 0f);
                    }
                }
            }
        }
    }

    public void GetButtonObj(GameObject gameObj, bool isBool)
    {
        // Zero scale hides the gizmo; its three controls have no target until something is
        // selected again.
        tra.transform.localScale = Vector3.zero;
        tra.GetComponent<scaleControl>().target_obj = null;
        tra.GetComponent<PosControl>().target_obj = null;
        tra.GetComponent<rotationControl>().target_obj = null;
        foreach (var obj in HierarchyUI.Instance.onObjList)
        {
            obj.ButObj.GetComponent<Button>().interactable = true;
            // ButList is indexed with ButObjList's count, so ButList needs at least as many
            // entries.
            for (var i = 0; i < obj.ButObjList.Count; i++)
            {
                obj.ButList[i].GetComponent<Button>().interactable = true;
            }
            // && binds before ||, so this matches a BackImage child of the entry's object, or the
            // object itself. The loop then stops, and later entries keep their current
            // interactable state.
            if (obj.GameObj == gameObj.transform.parent.gameObject && gameObj.name == "BackImage" || obj.GameObj == gameObj)
            {
                obj.ButObj.GetComponent<Button>().interactable = false;
                break;
            }
            for (var j = 0; j < obj.ButObjList.Count; j++)
            {
                // A match on a child object shows the entry's grid and makes that child the lock
                // target, with its button disabled.
                if (obj.ButObjList[j] == gameObj)
                {

                    obj.GridObj.SetActive(true);
                    HierarchyUI.Instance.lockBut = obj.ButList[j].transform.Find("LockButton/Image").gameObject;
                    HierarchyUI.Instance.lockObj = gameObj;
                    obj.ButList[j].GetComponent<Button>().interactable = false;
                }
            }
        }
        // With false, only the hierarchy is updated and no editor is opened.
        if (isBool)
        {
            GetTypeObj(gameObj);

        }
    }

    public void SetGridlinesImage(GameObject gameObj)
    {
        if (null != gameObj.GetComponent<RectTransform>())
        {
            // Edit text and image clones show their own GridlinesImage child. Other UI objects
            // reuse the shared frame, grown by 1.5 on each axis, e.g. a 100x40 rect gives
            // 101.5x41.5.
            if (gameObj.name.IndexOf("EditObj_Text(Clone)") == 0 || gameObj.name.IndexOf("EditObj_Image(Clone)") == 0)
            {
                gameObj.transform.Find("GridlinesImage").gameObject.SetActive(true);
            }
            else
            {
                gridlinesImage.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObj.GetComponent<RectTransform>().rect.size.x + 1.5f, gameObj.GetComponent<RectTransform>().rect.size.y + 1.5f);
                gridlinesImage.transform.position = gameObj.transform.position;
            }
        }
    }

    /// <summary>
    /// 判断物体类型
    /// </summary>
    /// <param name="gameObj"></param>
    public void GetTypeObj(GameObject gameObj)
    {
        // Checked first and by substring, so any name containing ARUI or BackImage wins over the
        // prefix tests below, which need the name to start with the token.
        if (gameObj.name.IndexOf("ARUI") >= 0 || gameObj.name.IndexOf("BackImage") >= 0)
        {
            HierarchyUI.Instance.lockObj = null;
            ARUI.Instance.SetOnBack();
            GridlinesImage.Instance.SetObj(gameObj);
        }
        else if (gameObj.name.IndexOf("LinkButton") == 0)
        {
            AttributeUI.Instance.SetARButtonLink(gameObj);
            GridlinesImage.Instance.SetObj(gameObj);
        }
        else if (gameObj.name.IndexOf("VideoButton") == 0)
        {
            AttributeUI.Instance.SetARButtonAnimator(gameObj);
            GridlinesImage.Instance.SetObj(gameObj);
        }
        else if (gameObj.name.IndexOf("TextButton") == 0)
        {
            AttributeUI.Instance.SetARButtonText(gameObj);
            GridlinesImage.Instance.SetObj(gameObj);

        }
        else if (gameObj.name.IndexOf("MusicButton") == 0)
        {

            AttributeUI.Instance.SetARButtonAudio(gameObj);
            GridlinesImage.Instance.SetObj(gameObj);
        }
        else if (gameObj.name.IndexOf("ContentImage") == 0)
        {
            TextEditManager.Instance.SelectContainer(gameObj.GetComponent<TextContainer>());
            AttributeUI.Instance.SetARTextAndTexture(gameObj);
            GridlinesImage.Instance.SetObj(gameObj);
        }
        else if (gameObj.name.IndexOf("EditObj_Image") == 0)
        {
            // The edit image and edit text branches do not call GridlinesImage.SetObj.
            AttributeUI.Instance.SetARTexture(gameObj);
        }
        else if (gameObj.name.IndexOf("EditObj_Text") == 0)
        {
            AttributeUI.Instance.SetARText(gameObj);
        }
        else if (gameObj.name.IndexOf("ReturnButton") == 0)
        {
            HierarchyUI.Instance.lockObj = null;
            ARUI.Instance.SetOnReturn();
            GridlinesImage.Instance.SetObj(gameObj);
        }
        else if (gameObj.name.IndexOf("RestorationButton") == 0)
        {
            HierarchyUI.Instance.lockObj = null;
            ARUI.Instance.SetOnRestoration();
            GridlinesImage.Instance.SetObj(gameObj);
        }
        else if (gameObj.name.IndexOf("PhotographButton") == 0)
        {
            HierarchyUI.Instance.lockObj = null;
            ARUI.Instance.SetOnPhotograph();
            GridlinesImage.Instance.SetObj(gameObj);
        }
        else if (gameObj.name.IndexOf("CameraButton") == 0)
        {
            HierarchyUI.Instance.lockObj = null;
            ARUI.Instance.SetOnCamera();
            GridlinesImage.Instance.SetObj(gameObj);
        }
        else if (gameObj.transform.parent.name.IndexOf("GridlinesImage") < 0 && gameObj.name.IndexOf("DeleteButton") < 0)
        {
            // Any other click clears the selection, except on objects whose parent is named with
            // GridlinesImage or whose name contains DeleteButton, so the frame's own controls keep
            // it.
            HierarchyUI.Instance.lockObj = null;
            GridlinesImage.Instance.SetObj(null);
        }
    }
}
