/*
 * Replaces a scene object with a new one built from a model file, picking one of three loaders by
 * what the path contains: an asset bundle model, a particle bundle, or a model read by the OBJ
 * component. The first two loaders, and the OBJ loader when it finds one, reuse a template kept as
 * a child of "ParentObjcopy" under the file name; the bundle loaders load and store a template
 * there when none exists, while the OBJ loader builds a fresh object instead. The new object is
 * then tagged through StartScript.insert_value, re-parented through ParentObj and placed at the
 * old object's pose and sibling index. Its uuid is registered with NeedJson when an ARCameraInit
 * instance exists, the old and new objects go to StartScript.GetDelect, AttributeUI shows the new
 * object, and this component's own GameObject is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectExchangeObj : MonoBehaviour
{
    /// <summary>
    /// The GameObject this component sits on; each loader deactivates it as its last step.
    /// </summary>
    private GameObject parentGO;

    /// <summary>
    /// Set in Awake to the most recently awoken component, so other scripts can call ExchangeObj
    /// without a reference.
    /// </summary>
    public static SelectExchangeObj Instance;

    //初始化
    public void Awake()
    {
        parentGO = this.gameObject;
        Instance = this;
    }
    /// <summary>
    /// 初始化模型名称
    /// </summary>
    public void ExchangeObj(string _name,string objName, string objpath, Transform tran)
    {
        // "ABModel" is tested first, so a path containing both "ABModel" and "Particle" goes to
        // the bundle loader. For objName "chair_prefab.unity3d" the lookup key is "chair", and the
        // first entry of the returned list becomes the productId, so that list needs at least one
        // entry.
        if (objpath.Contains("ABModel"))
        {
            string objNameAb = objName.Replace("_prefab.unity3d", string.Empty);
            StartCoroutine(IESetObj(_name, objName, objpath, NeedJson.Instance.GetNoisyPathList(objNameAb)[0], tran));//发送的productid为包名
        }
        else if (objpath.Contains("Particle"))
        {
            // The particle branch looks up the product id by the full file name, suffix included.
            StartCoroutine(IESetParticleObj(_name, objName, objpath, NeedJson.Instance.GetNoisyPathList(objName)[0], tran));
        }
        else
        {
            // Any other path goes to the OBJ loader, which gets no product id.
            StartCoroutine(SetLightType(_name, objName, objpath, tran));
        }
    }

    /// <summary>
    /// 设置粒子
    /// </summary>
    /// <returns></returns>
    IEnumerator IESetParticleObj(string _name, string objName, string objpath, string productId, Transform tran)
    {
        GameObject gameObj = null;
        GameObject gameObj2 = null;
        // Becomes true only when the template was just loaded from the bundle, which decides
        // whether SetMesh is called on the clone.
        bool isBo = false;
        if (GameObject.Find("ParentObjcopy").transform.FindChild(objName))
        {
            gameObj2 = GameObject.Find("ParentObjcopy").transform.FindChild(objName).gameObject;
            isBo = false;
        }
        else
        {
            // The bundle is read from the local file system, and the coroutine resumes once the
            // load is done.
            WWW Bundle = new WWW("file://" + objpath);
            yield return Bundle;
            // The asset inside the bundle is named as the file minus its suffix; for example,
            // "fire_particle.unity3d" loads the asset "fire".
            if (objName.Contains("_particle.unity3d"))
            {
                gameObj2 = GameObject.Instantiate(Bundle.assetBundle.LoadAsset(objName.Replace("_particle.unity3d", string.Empty))) as GameObject;
            }
            else if (objName.Contains("_prefab.unity3d"))
            {
                gameObj2 = GameObject.Instantiate(Bundle.assetBundle.LoadAsset(objName.Replace("_prefab.unity3d", string.Empty))) as GameObject;
            }
            // The template keeps the file name so a later call finds it under ParentObjcopy and
            // skips the load.
            gameObj2.name = objName;
            gameObj2.tag = "particle";
            gameObj2.layer = 8;
            isBo = true;
            gameObj2.transform.SetParent(GameObject.Find("ParentObjcopy").transform, false);
            // A shared particle prefab from Resources is attached at the template's origin with
            // its z scale set to 0.01.
            GameObject goObj = Instantiate(Resources.Load<GameObject>("particle/particle"));
            Resources.UnloadUnusedAssets();
            goObj.transform.parent = gameObj2.transform;
            goObj.transform.localPosition = Vector3.zero;//物体的位置
            goObj.transform.localScale = new Vector3(1, 1, 0.01f);
            // The template stays inactive and serves only as a source for clones; each clone is
            // activated below.
            gameObj2.SetActive(false);
        }

        gameObj = GameObject.Instantiate(gameObj2);
        // Particle clones are named after the file, whereas FBX clones take the display name.
        gameObj.name = objName;
        // A cloned template may already carry fbxObj, in which case its path is kept and only
        // productId is overwritten.
        if (gameObj.GetComponent<fbxObj>() == null)
        {
            fbxObj objFbx = gameObj.AddComponent<fbxObj>();
            objFbx.path = objpath;//将要发送的路径
        }

        gameObj.GetComponent<fbxObj>().productId = productId;
        gameObj.SetActive(true);
        // Each clone gets a fresh uuid, even when it comes from a cached template.
        string uuidStr = System.Guid.NewGuid().ToString();
        StartScript.insert_value(gameObj, "needsave", "true");
        StartScript.insert_value(gameObj, "model", objName);
        StartScript.insert_value(gameObj, "uuid", uuidStr);
        StartScript.insert_value(gameObj, "synchro", "false");
        StartScript.insert_value(gameObj, "name", _name);
        // The object is re-parented first because the local position, rotation and scale copied
        // next are only meaningful relative to the new parent.
        ParentObj.Instance.SetParent(null, gameObj);
        gameObj.transform.localPosition = tran.transform.localPosition;
        gameObj.transform.localRotation = tran.transform.localRotation;
        gameObj.transform.localScale = tran.transform.localScale;
        gameObj.transform.SetSiblingIndex(tran.transform.GetSiblingIndex());
        if (null != ARCameraInit.Instance)
        {
            if (!string.IsNullOrEmpty(uuidStr))
                NeedJson.Instance.SetPathList(uuidStr, productId);       //把产品id（客户端产品的唯一标识码）和路径当做值  物体的唯一标识未key  
        }

        if (isBo)
        {
            StartScript.SetMesh(gameObj, gameObj.transform);
        }
        // Polls once a second until the clone has a BoxCollider; for a fresh load SetMesh is
        // called just before this loop.
        while (gameObj.GetComponent<BoxCollider>() == null)
        {
            yield return new WaitForSeconds(1f);
        }

        StartScript.GetDelect(tran.gameObject, gameObj);
        //显示参数设置
        AttributeUI.Instance.SetParticleUI(gameObj);
        parentGO.SetActive(false);
    }

    /// <summary>
    /// 设置fbx模型
    /// </summary>
    /// <param name="productId"></param>
    /// <returns></returns>
    IEnumerator IESetObj(string _name, string objName, string objpath, string productId, Transform tran)
    {
        bool isBo = false;
        GameObject gameObj2;
        if (GameObject.Find("ParentObjcopy").transform.FindChild(objName))
        {
            gameObj2 = GameObject.Find("ParentObjcopy").transform.FindChild(objName).gameObject;
            isBo = false;
        }
        else
        {
            WWW Bundle = new WWW("file://" + objpath);
            yield return Bundle;
            gameObj2 = GameObject.Instantiate(Bundle.assetBundle.LoadAsset(objName.Replace("_prefab.unity3d", string.Empty))) as GameObject;
            gameObj2.name = objName;
            gameObj2.tag = "Fbx";
            gameObj2.layer = 8;
            isBo = true;
            gameObj2.transform.SetParent(GameObject.Find("ParentObjcopy").transform, false);
            // A zero scale hides the template while it stays active.
            gameObj2.transform.localScale = Vector3.zero;
        }

        GameObject gameObj = GameObject.Instantiate(gameObj2);
        gameObj.name = _name;
        if (gameObj.GetComponent<fbxObj>() == null)
        {
            fbxObj objFbx = gameObj.AddComponent<fbxObj>();
            objFbx.path = objpath;//将要发送的路径
        }

        gameObj.GetComponent<fbxObj>().productId = productId;
        string uuidStr = System.Guid.NewGuid().ToString();
        StartScript.insert_value(gameObj, "needsave", "true");
        StartScript.insert_value(gameObj, "model", objName);
        StartScript.insert_value(gameObj, "uuid", uuidStr);
        StartScript.insert_value(gameObj, "synchro", "false");
        StartScript.insert_value(gameObj, "name", _name);
        ParentObj.Instance.SetParent(null, gameObj);

        gameObj.transform.localPosition = tran.transform.localPosition;
        gameObj.transform.localRotation = tran.transform.localRotation;
        gameObj.transform.localScale = tran.transform.localScale;
        gameObj.transform.SetSiblingIndex(tran.transform.GetSiblingIndex());
        if (null != ARCameraInit.Instance)
        {
            if (!string.IsNullOrEmpty(uuidStr))
                NeedJson.Instance.SetPathList(uuidStr, productId);       //把产品id（客户端产品的唯一标识码）和路径当做值  物体的唯一标识未key  
        }

        if (isBo)
        {
            StartScript.SetMesh(gameObj, gameObj.transform);
        }
        while (gameObj.GetComponent<BoxCollider>() == null)
        {
            yield return new WaitForSeconds(1f);
        }

        // After a fresh load, the clone's collider size and center are copied onto the template.
        // Later clones taken from the cache then start with a BoxCollider, so the wait loop above
        // ends at once and SetMesh is not needed.
        if (isBo)
        {
            gameObj2.AddComponent<BoxCollider>();
            gameObj2.GetComponent<BoxCollider>().size = gameObj.GetComponent<BoxCollider>().size;
            gameObj2.GetComponent<BoxCollider>().center = gameObj.GetComponent<BoxCollider>().center;
        }

        StartScript.GetDelect(tran.gameObject, gameObj);
        //显示参数设置
        AttributeUI.Instance.SetFbxUI(gameObj);
        parentGO.SetActive(false);
    }

    /// <summary>
    /// 获取obj模型
    /// </summary>
    /// <param name="_name"></param>
    /// <returns></returns>
    IEnumerator SetLightType(string _name, string objName, string objpath, Transform tran)
    {
        GameObject gameObj = null;
        GameObject gameObj2 = null;
        // When a template exists, the coroutine waits one frame and takes the clone path below;
        // otherwise it builds a new object.
        if (GameObject.Find("ParentObjcopy").transform.FindChild(objName))
        {
            gameObj = GameObject.Find("ParentObjcopy").transform.FindChild(objName).gameObject;

            yield return 1;
        }

        if (gameObj == null)
        {
            // An empty object is created and placed first; the OBJ component fills it with the
            // model from objpath.
            gameObj = new GameObject();
            gameObj.name = _name;
            gameObj.tag = "Obj";
            gameObj.layer = 8;
            ParentObj.Instance.SetParent(null, gameObj);
            gameObj.transform.SetSiblingIndex(tran.transform.GetSiblingIndex());
            gameObj.transform.rotation = Quaternion.Euler(Vector3.zero);

            OBJ objUp = gameObj.AddComponent<OBJ>();
            objUp.objPath = objpath;
            objUp.tem_position = tran.position;
            // This callback finishes the setup after go_create, resetting the rotation and moving
            // the object to the old object's world position.
            objUp.go_create(() =>
            {
                gameObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                gameObj.transform.position = tran.position;
                if (null != ARCameraInit.Instance)
                {
                    // No uuid is made in this branch, so the registered key is read back from the
                    // object through StartScript.GetUUID.
                    NeedJson.Instance.SetPathList(StartScript.GetUUID(gameObj), objpath);       //把产品id（客户端产品的唯一标识码）和路径当做值  物体的唯一标识未key  
                }
                gameObj.name = _name;
                // Only the first child whose name contains "name:" is renamed; with _name "Lamp"
                // it becomes "name:Lamp".
                foreach (Transform tran2 in gameObj.transform)
                {
                    if (tran2.name.Contains("name:"))
                    {
                        tran2.name = "name:" + _name;
                        break;
                    }
                }

                StartScript.GetDelect(tran.gameObject, gameObj);
                AttributeUI.Instance.SetObject(gameObj);
                parentGO.SetActive(false);
            });

            StartScript.insert_value(gameObj, "name", _name);
            yield return 1;
        }
        else
        {
            // The template is cloned, and every collider and mesh renderer in the clone's
            // hierarchy is switched on.
            gameObj2 = GameObject.Instantiate(gameObj);

            gameObj2.name = _name;
            gameObj2.tag = "Obj";

            loop_obj(gameObj2, true);
            Transform model = gameObj2.transform;

            // The clone takes the old object's world position. That pose is saved, and position
            // and scale are reset to zero and one so the renderer bounds are measured in a neutral
            // frame. The rotation is saved but not reset.
            gameObj2.transform.position = tran.position;

            Vector3 postion = model.position;
            Quaternion rotation = model.rotation;
            Vector3 scale = model.localScale;
            model.position = Vector3.zero;
            model.localScale = Vector3.one;

            if (model != null)
            {
                // Every existing collider in the hierarchy is removed, one per frame, before a
                // single box is fitted.
                Collider[] colliders = model.GetComponentsInChildren<Collider>();//子
                foreach (Collider child in colliders)
                {
                    GameObject.DestroyImmediate(child);
                    yield return 1;
                }
                Vector3 center = Vector3.zero;
                Renderer[] renders = model.GetComponentsInChildren<Renderer>();
                if (renders.Length > 0)
                {
                    foreach (Renderer child in renders)
                    {
                        // The seed center is the sum of the renderer bounds centers divided by the
                        // number of direct children; two children with centers (0,0,0) and (2,0,0)
                        // give (1,0,0).
                        center += child.bounds.center;
                    }
                    if (model.transform.childCount != 0)
                    {
                        center /= model.transform.childCount;
                    }
                    else
                    {
                        center = Vector3.zero;
                    }
                    // The box starts as a point at that seed center and grows to enclose every
                    // renderer's bounds, so the seed point is always inside it.
                    Bounds bounds = new Bounds(center, Vector3.zero);
                    foreach (Renderer child in renders)
                    {
                        bounds.Encapsulate(child.bounds);
                    }
                    BoxCollider boxCollider = model.gameObject.AddComponent<BoxCollider>();
                    // The model sits at the origin at this point, so subtracting its position
                    // leaves the bounds center unchanged.
                    boxCollider.center = bounds.center - model.position;
                    boxCollider.size = bounds.size;

                }
                else 
                {
                    BoxCollider boxCollider = model.gameObject.AddComponent<BoxCollider>();
                    boxCollider.center = model.gameObject.GetComponent<Renderer>().bounds.center;
                    boxCollider.size = model.gameObject.GetComponent<Renderer>().bounds.size;
                }
                // The saved pose is restored once the collider fits the neutral-frame bounds.
                model.position = postion;
                model.rotation = rotation;
                model.localScale = scale;
            }
            string uuidStr = System.Guid.NewGuid().ToString();
            // Unlike the fresh-object branch, this branch does not insert a "name" value.
            StartScript.insert_value(gameObj2, "needsave", "true");
            StartScript.insert_value(gameObj2, "model", objName);
            StartScript.insert_value(gameObj2, "uuid", uuidStr);
            StartScript.insert_value(gameObj2, "synchro", "false");
            bool isBo = false;
            // The existing "name:" child, if any, is moved to the end of the child list; otherwise
            // a new inactive "name:" child with the display name is added in the last position.
            foreach (Transform tran2 in gameObj2.transform)
            {
                if (tran2.name.Contains("name:"))
                {
                    isBo = true;
                    tran2.transform.SetSiblingIndex(gameObj2.transform.childCount);
                    break;
                }
            }
            if (!isBo)
            {
                GameObject goW = new GameObject();
                Debug.Log(_name);
                goW.name = "name:" + _name;
                goW.transform.SetParent(gameObj2.transform);
                goW.transform.SetSiblingIndex(gameObj2.transform.childCount);
                goW.SetActive(false);
            }
            gameObj2.layer = 8;
            ParentObj.Instance.SetParent(null, gameObj2);
            gameObj2.transform.SetSiblingIndex(tran.transform.GetSiblingIndex());

            StartScript.GetDelect(tran.gameObject, gameObj2);
            //显示参数设置
            AttributeUI.Instance.SetObject(gameObj2);

            if (null != ARCameraInit.Instance)
            {
                NeedJson.Instance.SetPathList(uuidStr, objpath);       //把产品id（客户端产品的唯一标识码）和路径当做值  物体的唯一标识未key  
            }
            parentGO.SetActive(false);
        }
        yield return 1;
    }



    /// <summary>
    /// Recursively sets the enabled state of mesh, box and capsule colliders and of the mesh
    /// renderer on the object and on every descendant, depth first; other collider and renderer
    /// types are left unchanged.
    /// </summary>
    public void loop_obj(GameObject ob, bool value)
    {
        if (ob.transform.GetComponent<MeshCollider>())
        {
            ob.transform.GetComponent<MeshCollider>().enabled = value;
        }
        if (ob.transform.GetComponent<BoxCollider>())
        {
            ob.transform.GetComponent<BoxCollider>().enabled = value;
        }
        if (ob.transform.GetComponent<CapsuleCollider>())
        {
            ob.transform.GetComponent<CapsuleCollider>().enabled = value;
        }
        if (ob.transform.GetComponent<MeshRenderer>())
        {
            ob.transform.GetComponent<MeshRenderer>().enabled = value;
        }

        for (int i = 0; i < ob.transform.childCount; i++)
        {
            loop_obj(ob.transform.GetChild(i).gameObject, value);
        }
    }
}
