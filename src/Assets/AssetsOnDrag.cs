/*
 * Turns a dragged UI asset icon into a scene object dropped on terrain. Pressing the pointer
 * creates a temporary Image icon under the Canvas. Dragging moves the icon and casts a ray from
 * the shared static mainCamera, recording the last point hit on a collider tagged "Terrain".
 * Releasing the pointer checks that it is inside the active camera's viewport before placing
 * anything. Placement branches on objIP: asset-bundle models and particles load in coroutines, and
 * everything else goes through SetLightType. Loaded templates are cached as children of
 * "ParentObjcopy" under objName, and each placed copy gets metadata through
 * StartScript.insert_value and, when an ARCameraInit instance exists, a path registered with
 * NeedJson.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using System;
using System.IO;
using System.Collections.Generic;

public class AssetsOnDrag : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Layer index 8, given to placed objects and to the templates cached under ParentObjcopy.
    /// </summary>
    public enum EnumObjLayer
    {
        transform = 8
    }
    /// <summary>
    /// Only raycast hits on colliders with this tag update the drop point.
    /// </summary>
    private const string tagString = "Terrain";
    /// <summary>
    /// 平铺贴图
    /// </summary>
    public Texture texture;
	/// <summary>
	/// 预置物
	/// </summary>
	private GameObject transformObj;
	/// <summary>
	/// prefab的名字
	/// </summary>
	public string objName ;

	/// <summary>
	/// Ip路径或者资源名称
	/// </summary>
	public string objIP;

    /// <summary>
    /// 预制物升值系统Icon
    /// </summary>
    public string objTexture;
	/// <summary>
	/// 当前场景下所有一把的物体添加到List中
	/// </summary>
	List<GameObject> lightObjList;


	/// <summary>
	/// 设置拖拽的相机
	/// </summary>
	public static Camera mainCamera;

	/// <summary>
	/// 拖拽预制物的对象
	/// </summary>
	private GameObject prefabObj;

    /// <summary>
    /// 射线
    /// </summary>
    private Ray ray;

    /// <summary>
    /// 射线碰撞对象信息
    /// </summary>
    private RaycastHit hitInfo;

    /// <summary>
    /// 拖动到当前鼠标的位置
    /// </summary>
    private Vector3 mouseMove;

    /// <summary>
    /// 场景中的物体
    /// </summary>
    private GameObject gameObj;

	/// <summary>
	/// 预置物升值系统Icon
	/// </summary>
	Texture2D _texture;


	/// <summary>
	/// Parent for the drag icon, looked up once in Awake.
	/// </summary>
	GameObject canvasObj;

    /// <summary>
    /// Copied to fbxObj on each placed model or particle, and passed to NeedJson.SetPathList
    /// together with the new uuid.
    /// </summary>
    public string productId = "00000000";

	// Use this for initialization
    void Awake()
    {
		// Placeholder size; LoadImage in OnPointerDown replaces it with the loaded PNG's size.
		_texture = new Texture2D(4,4);
		// Both lookups run once, so Awake expects objects named "Canvas" and "transform" to exist
		// in the scene.
		canvasObj=GameObject.Find("Canvas").gameObject;
		transformObj = GameObject.Find("transform").gameObject;
		// Value meaning no terrain point has been recorded; OnPointerUp places only when at least
		// one component differs from -1.1.
		mouseMove = new Vector3(-1.1f, -1.1f, -1.1f);
    }

    /// <summary>
    /// Registers this object's name together with objName through NeedJson.SetName.
    /// </summary>
    void Start ()
    {

        //设置路径
        NeedJson.Instance.SetName(name, objName);
    }
    /// <summary>
    /// Repeats the SetName registration whenever the name comparison differs, keeping the NeedJson
    /// entry in step with the current name.
    /// </summary>
    void Update()
    {
        //重命名后再次设置路径名字
        if(transform.name!=name)
        {
            this.name = this.transform.name;
            NeedJson.Instance.SetName(name, objName);
        }

    }
	/// <summary>
	/// 拖拽事件待重写部分
	/// 
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnDrag(PointerEventData eventData)
    {
        // prefabObj exists only between pointer down and pointer up, and it follows the pointer's
        // screen position.
        if (prefabObj != null)
        {
            prefabObj.transform.position = Input.mousePosition;
        }

        if (mainCamera != null)
        {
            ray = mainCamera.ScreenPointToRay(Input.mousePosition);

            // Physics.Raycast reports only the nearest collider, and non-Terrain hits are ignored,
            // so mouseMove keeps the last terrain point touched during the drag rather than the
            // point under the pointer at release.
            if (Physics.Raycast(ray, out hitInfo))
            {
                gameObj = hitInfo.collider.gameObject;
                if (gameObj.tag == tagString)
                {
                    mouseMove = hitInfo.point;
                }
            }
        }
    }

	/// <summary>
	/// 开始拖拽调用的事件
	/// 
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnPointerDown(PointerEventData eventData)
    {

        // A parameterless new GameObject() is named "New Game Object", so this finds an icon still
        // under the Canvas and stops a second one being created while it exists.
        if (null == GameObject.Find("Canvas/New Game Object"))
        {
            // No icon, and therefore no placement, when the drag camera is unset or its GameObject
            // is inactive.
            if (mainCamera != null && mainCamera.gameObject.activeSelf)
            {
                prefabObj = new GameObject();
                prefabObj.AddComponent<Image>();
                //升值系统，没有Icon时不显示任何东西
                if (objTexture != string.Empty)
                {
                    //load   步骤1
                    _texture.LoadImage( ReadPng(objTexture));
                    // The sprite covers the whole loaded image, with its pivot at the bottom-left
                    // corner.
                    prefabObj.GetComponent<Image>().sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                }
                prefabObj.transform.SetParent(canvasObj.transform);
                prefabObj.transform.position = Input.mousePosition;
                // Enlarged while dragging; OnPointerUp resets it to 1 before deciding what to do.
                prefabObj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                // Cleared here and set back to true on each path out of OnPointerUp that runs
                // after an icon exists.
                forwardCamera.dianji = false;

                // Hands this icon's GameObject to ProjectUI.SetDeleteObj.
                ProjectUI.Instance.SetDeleteObj(this.gameObject);
            }
        }

    }

	/// <summary>
	/// 读取本地图片
	/// </summary>
	/// <returns>The png.</returns>
	/// <param name="path">Path.</param>
	byte[] ReadPng(string path) 
    {
		// Reads the whole file into one array; FileMode.Open throws if the path does not exist.
		FileStream fileStream = new FileStream (path, FileMode.Open, FileAccess.Read);
		fileStream.Seek (0, SeekOrigin.Begin);
		byte[] bytes = new byte[fileStream.Length];
		fileStream.Read (bytes, 0, (int)fileStream.Length);
		fileStream.Close ();
		fileStream.Dispose ();
		fileStream = null;
		return bytes;
	}
	/// <summary>
	/// 拖拽结束调用的事件
	/// 
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnPointerUp(PointerEventData eventData)
    {
        if (prefabObj != null)
        {
            prefabObj.transform.localScale = new Vector3(1, 1, 1);
            // Placement is attempted only if OnDrag recorded a terrain hit.
            if (mouseMove.x != -1.1f || mouseMove.y != -1.1f || mouseMove.z != -1.1f)
            {
                // ScreenToViewportPoint maps the active camera's rect to 0..1. For example, a
                // pointer at x 1000 over a camera rect 800 pixels wide starting at x 0 gives 1.25,
                // so the drop is cancelled and the icon destroyed.
                if (lightCamera.IsTopCamera)
                {
                    Vector3 postion = lightCamera.tc.transform.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition);
                    Debug.Log(postion);
                    if (postion.x < 0 || postion.x >= 1 || postion.y < 0 || postion.y >= 1)
                    {
                        Destroy(prefabObj);
                        forwardCamera.dianji = true;
                        return;
                    }
                }
                else
                {
                    Vector3 postion = lightCamera.fc.transform.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition);
                    if (postion.x < 0 || postion.x >= 1 || postion.y < 0 || postion.y >= 1)
                    {
                        Destroy(prefabObj);
                        forwardCamera.dianji = true;
                        return;
                    }
                }
                // objIP chooses the loader. Paths containing "ABModel" are model bundles, paths
                // containing "Particle" are particle bundles, and anything else goes through
                // SetLightType. The checks run in this order, so a path containing both words is
                // treated as a model.
                if (objIP.Contains( "ABModel"))
                {
                     StartCoroutine(IESetObj(mouseMove));
                }
                else if(objIP.Contains("Particle"))
                {
                    StartCoroutine(IESetParticleObj(mouseMove));
                }
                else
                {

                    // Lifted 0.1 above the terrain hit.
                    Vector3 temp = new Vector3(mouseMove.x, mouseMove.y + 0.1f, mouseMove.z);
                    GameObject obj = SetLightType(temp).transform.gameObject;
                    // Reset here so the next drag needs a fresh terrain hit.
                    mouseMove = new Vector3(-1.1f, -1.1f, -1.1f);
                    if (texture!=null)
                    obj.GetComponent<MeshRenderer>().materials[0].mainTexture = texture;
                }
            }
            // The icon is destroyed whether or not anything was placed.
            Destroy(prefabObj);
        }
        forwardCamera.dianji = true;
    }

    /// <summary>
    /// Places a particle effect at the drop point's x and z, with y fixed at 0.5, reusing the
    /// template cached under ParentObjcopy when one exists.
    /// </summary>
    IEnumerator IESetParticleObj(Vector3 ve3)
    {
        GameObject go = null;
        GameObject go1 = null;

        bool isBo = false;
        // Cache lookup by objName; a found template skips loading and skips SetMesh.
        if (GameObject.Find("ParentObjcopy").transform.FindChild(objName))
        {
            go1 = GameObject.Find("ParentObjcopy").transform.FindChild(objName).gameObject;
            isBo = false;
        }
        else
        {
            WWW www = new WWW("file://" + objIP);
            yield return www;

            if (www.error == null)
            {
                // Each successfully loaded bundle is added to xml_to_scene.all_assetbu only once.
                if (!xml_to_scene.all_assetbu.Contains(www.assetBundle))
                {
                    xml_to_scene.all_assetbu.Add(www.assetBundle);
                }
            }
            // The asset name is objName with its suffix removed; for example,
            // "fire_particle.unity3d" loads the asset "fire".
            if (objName.Contains("_particle.unity3d"))
            {
                go1 = Instantiate(www.assetBundle.LoadAsset(objName.Replace("_particle.unity3d",string.Empty))) as GameObject;
            }
            else if (objName.Contains("_prefab.unity3d"))
            {
                go1 = Instantiate(www.assetBundle.LoadAsset(objName.Replace("_prefab.unity3d", string.Empty))) as GameObject;
            }
            go1.name = objName;
            go1.tag = "particle";
            go1.layer = (int)EnumObjLayer.transform;
            isBo = true;
            // Passing false keeps the template's local position, rotation and scale when it is
            // parented.
            go1.transform.SetParent(GameObject.Find("ParentObjcopy").transform, false);
            {
                // Adds a child from Resources "particle/particle" under the template, flattened to
                // 0.01 on z.
                GameObject goObj = Instantiate(Resources.Load<GameObject>("particle/particle"));
                goObj.transform.parent = go1.transform;
                goObj.transform.localPosition = Vector3.zero;
                goObj.transform.localScale = new Vector3(1, 1, 0.01f);
            }
            // The template stays inactive; only its clones are shown.
            go1.SetActive(false);
        }
        // The clone is named after this icon, and fbxObj receives objIP as its path if the
        // template had no fbxObj.
        go = Instantiate(go1);
        go.name = name;

        if (go.GetComponent<fbxObj>() == null)
        {
            go.AddComponent<fbxObj>().path = objIP;
        }
        go.GetComponent<fbxObj>().productId = productId;
        go.SetActive(true);
        string uuidStr = System.Guid.NewGuid().ToString();
        
        // A fresh uuid is generated for each placement, so two drops of the same asset get
        // distinct ids.
        StartScript.insert_value(go, "needsave", "true");
        StartScript.insert_value(go, "model", objName);
        StartScript.insert_value(go, "uuid", uuidStr);
        StartScript.insert_value(go, "synchro", "false");
        StartScript.insert_value(go, "name", name);
        
        ParentObj.Instance.SetParent(null, go);
        // Position, rotation and scale are set after ParentObj.SetParent, so they apply under
        // whatever parent it chose.
        go.transform.position = new Vector3(ve3.x, 0.5f, ve3.z);
        go.transform.localRotation = Quaternion.Euler(Vector3.zero);
        go.transform.localScale = Vector3.one;

        //add setpath
        if (null != ARCameraInit.Instance && !string.IsNullOrEmpty(uuidStr))
        {
            NeedJson.Instance.SetPathList(uuidStr, productId);
        }

        // SetMesh runs only for a template loaded during this call.
        if (isBo)
            StartScript.SetMesh(go, go.transform);


        // Polls once per second, stopping as soon as the clone is tagged "particle" or has a
        // BoxCollider.
        while (go.transform.tag!= "particle"&& go.GetComponent<BoxCollider>() == null)
        {
            yield return new WaitForSeconds(1);
        }
       
        yield return null;
    }
    /// <summary>
    /// Same flow as IESetParticleObj, but for model bundles; the template is tagged "Fbx" and is
    /// hidden by zero scale instead of being deactivated.
    /// </summary>
    IEnumerator IESetObj(Vector3 ve3)
    {      
        bool isBo = false;

        GameObject go1;        
        if (GameObject.Find("ParentObjcopy").transform.FindChild(objName))
        {
            go1 = GameObject.Find("ParentObjcopy").transform.FindChild(objName).gameObject;
            isBo = false;
        }
        else
        {
            WWW www = new WWW("file://" + objIP);
            yield return www;
            Debug.Log(www.error);
            if (!xml_to_scene.all_assetbu.Contains(www.assetBundle))
            {
                xml_to_scene.all_assetbu.Add(www.assetBundle);
            }
            // Only the "_prefab.unity3d" suffix is stripped here.
            go1 = Instantiate(www.assetBundle.LoadAsset(objName.Replace("_prefab.unity3d", string.Empty))) as GameObject;
            go1.name = objName;
            go1.tag = "Fbx";
            go1.layer = (int)EnumObjLayer.transform;
            isBo = true;
            go1.transform.SetParent(GameObject.Find("ParentObjcopy").transform, false);
            go1.transform.localScale = Vector3.zero;
            www.Dispose();
        }       
        GameObject go= Instantiate(go1);
        go.name = name;

        if (go.GetComponent<fbxObj>() == null)
        {
            go.AddComponent<fbxObj>().path = objIP;
        }
        go.GetComponent<fbxObj>().productId=productId;

        string uuidStr = System.Guid.NewGuid().ToString();
       
        StartScript.insert_value(go, "needsave", "true");
        StartScript.insert_value(go, "model", objName);
        StartScript.insert_value(go, "uuid", uuidStr);
        StartScript.insert_value(go, "synchro", "false");
        StartScript.insert_value(go, "name", name);
        ParentObj.Instance.SetParent(null, go);
        go.transform.position = new Vector3(ve3.x, 0.5f, ve3.z);
        go.transform.localRotation = Quaternion.Euler(Vector3.zero);
        go.transform.localScale = Vector3.one;

        //add setpath
        if (null != ARCameraInit.Instance && !string.IsNullOrEmpty(uuidStr))
        {
            NeedJson.Instance.SetPathList(uuidStr, productId);
        }

        if (isBo)
            StartScript.SetMesh(go, go.transform);



        // Waits, checking once per second, until the clone has a BoxCollider.
        while (go.GetComponent<BoxCollider>() == null)
        {
            yield return new WaitForSeconds(1);
        }
        // For a freshly loaded template, copies the clone's collider size and center onto it, so
        // later clones made from the cache start with a collider.
        if (isBo)
        {
            go1.AddComponent<BoxCollider>();
            go1.GetComponent<BoxCollider>().size =go.GetComponent<BoxCollider>().size;
            go1.GetComponent<BoxCollider>().center = go.GetComponent<BoxCollider>().center;
        }
        yield return null;      

    }

    /// <summary>
    /// 设置光照类型
    /// </summary>
    public GameObject SetLightType(Vector3 now_postion)
    {
        // When no template named objName is cached, this builds a new object that OBJ loads.
        // Otherwise it clones the template, rebuilds its collider and adds its metadata before
        // returning.
        lightObjList = new List<GameObject>();
		GameObject gameObj=null;
        if (GameObject.Find("ParentObjcopy").transform.FindChild(objName))
        {
            gameObj = GameObject.Find("ParentObjcopy").transform.FindChild(objName).gameObject;
        }
        if (gameObj == null)
        {
            gameObj = new GameObject();
            gameObj.name = name;
            if (texture == null)
            {
                // Texture takes priority over the extension. IndexOf must be at least 1, so the
                // extension has to follow at least one character; for example, "song.mp3" gives 4
                // and is tagged mp3.
                if (objName.IndexOf(".mp3") >= 1)
                {
                    gameObj.tag = "mp3";
                    gameObj.GetComponent<MusicPlayer>().load(name);
                }
                else if(objName.IndexOf(".avi")>=1)
                {
                    gameObj.tag = "avi";
                    gameObj.GetComponent<VideoModel>().Load(EditProjectUI.btn_path + "Avi/" + name);
                }
                else
                    gameObj.tag = "Obj";
            }
            else
            {
                gameObj.tag = "Texture";
            }
            gameObj.layer = (int)EnumObjLayer.transform;
            ParentObj.Instance.SetParent(null, gameObj);
            gameObj.transform.rotation = Quaternion.Euler(Vector3.zero);
            // Positioning and path registration happen in the go_create callback, so they run when
            // OBJ calls back rather than before this method returns.
            gameObj.AddComponent<OBJ>().objPath = objIP;
            gameObj.GetComponent<OBJ>().tem_position = now_postion;
            gameObj.GetComponent<OBJ>().go_create(() =>
            {
                gameObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                gameObj.transform.position = now_postion;
                //add setpath
                if (null != ARCameraInit.Instance)
                {
                    if (gameObj.tag == "avi")
                    {
                        NeedJson.Instance.SetPathList(StartScript.GetUUID(gameObj), "Avi/" + name);
                    }
                    else if (gameObj.tag == "mp3")
                    {
                        NeedJson.Instance.SetPathList(StartScript.GetUUID(gameObj), "Source/" + gameObj.GetComponent<MusicPlayer>().path);
                    }
                    else if (gameObj.tag == "Texture")
                    {
                        NeedJson.Instance.SetPathList(StartScript.GetUUID(gameObj), objTexture);
                    }

                    else
                    {
                        NeedJson.Instance.SetPathList(StartScript.GetUUID(gameObj), objIP);
                    }
                }
            });
            StartScript.insert_value(gameObj, "name", name);
        }
        else
        {
            GameObject go = Instantiate(gameObj);
            go.name = name;
            if (texture == null)
            {
                if (objName.IndexOf(".mp3") >= 1)
                {
                    go.tag = "mp3";
                    go.GetComponent<MusicPlayer>().load(name);
                }
                else if (objName.IndexOf(".avi") >= 1)
                {
                    go.tag = "avi";
                    go.GetComponent<VideoModel>().Load(EditProjectUI.btn_path+"Avi/"+name);
                }
                else
                    go.tag = "Obj";
            }
            else
            {
                // The clone takes the texture's name, and then the texture gets "_textured"
                // appended once; for example, "wood" becomes "wood_textured" and stays that way on
                // later drops.
                go.tag = "Texture";
                go.name = texture.name;
                if (!texture.name.Contains("_textured"))
                    texture.name = texture.name + "_textured";
            }
            //插入需要显示的粒子

            loop_obj(go, true);

            // Colliders and mesh renderers were just re-enabled through loop_obj, so the renderer
            // bounds below include every part.
            Transform trans = go.transform;
            go.transform.position = now_postion;
            #region 计算包围盒大小
            // The transform is saved, then moved to the origin at unit scale so the bounds are
            // measured there, and restored afterwards. Rotation is saved but not reset, so bounds
            // are measured at the current rotation.
            Vector3 Position = trans.position;
            Quaternion Rotation = trans.rotation;
            Vector3 Scale = trans.localScale;
            trans.position = Vector3.zero;
            trans.localScale = Vector3.one;
            // Existing colliders are removed with DestroyImmediate so that only the new
            // BoxCollider remains.
            Collider[] collider = trans.GetComponentsInChildren<Collider>();
            foreach (var temp in collider)
            {
                DestroyImmediate(temp);
            }

            // The bounds start at an averaged renderer center and grow to enclose every renderer.
            // For example, two children with bounds centers at (0,0,0) and (2,0,0) give (1,0,0)
            // and a box spanning both.
            Vector3 center = Vector3.zero;
            Renderer[] children = trans.GetComponentsInChildren<Renderer>();
            if (children.Length > 0)
            {
                foreach (Renderer child in children)
                {
                    center += child.bounds.center;
                }

                if (trans.childCount != 0)
                {
                    center /= trans.childCount;
                }
                else
                {
                    center = Vector3.zero;
                }

                var bounds = new Bounds(center, Vector3.zero);
                foreach (Renderer child in children)
                {
                    bounds.Encapsulate(child.bounds);
                }

                BoxCollider boxCollider = trans.gameObject.AddComponent<BoxCollider>();
                // The object sits at the origin at this point, so subtracting its position leaves
                // the world bounds center as the local collider center.
                boxCollider.center = bounds.center - go.transform.position;//这里-go.transform.position也许可以把原地原点产生偏离
                boxCollider.size = bounds.size;
            }
            else 
            {
                // When no renderer is found among the object and its children, a BoxCollider with
                // default size is added.
                BoxCollider collider_obj = trans.gameObject.AddComponent<BoxCollider>();
                if (trans.gameObject.GetComponent<Renderer>() != null)
                {
                    collider_obj.center = trans.gameObject.GetComponent<Renderer>().bounds.center;
                    collider_obj.size = trans.gameObject.GetComponent<Renderer>().bounds.size;
                }
            }
            #endregion

            trans.position = Position;
            trans.rotation = Rotation;
            trans.localScale = Scale;

            string uuidStr = Guid.NewGuid().ToString();
            StartScript.insert_value(go, "needsave", "true");
            StartScript.insert_value(go, "model", objName);
            StartScript.insert_value(go, "uuid", uuidStr);
            StartScript.insert_value(go, "synchro", "false");

			// Uses the first child whose name contains "name:" as the name tag, or else adds an
			// inactive one named "name:" plus this name; in either case it moves to the end of the
			// child list.
			bool hasNameTag = false;
			foreach (Transform tran in go.transform)
			{
				if (tran.name.Contains ("name:")) 
				{
					hasNameTag = true;
					tran.transform.SetSiblingIndex(go.transform.childCount);
					break;
				}
			}
			if (hasNameTag == false) 
			{
				GameObject nameTag = new GameObject();
				nameTag.name = "name:" + name;
				nameTag.transform.SetParent (go.transform);
				nameTag.transform.SetSiblingIndex(go.transform.childCount);

				nameTag.SetActive (false);
			}
            go.layer = (int)EnumObjLayer.transform;
            ParentObj.Instance.SetParent(null, go);


            //add setpath
            if (null != ARCameraInit.Instance)
            {
                // A video placed while the ParentObj child in the Find path exists takes that
                // child's scale and sits 0.01 above the local origin. The mp3 and Texture branches
                // look up the uuid through StartScript.GetUUID, while the other branches use
                // uuidStr directly.
                if (go.tag == "avi" && null != GameObject.Find("ParentObj/识别图"))
                {
                    go.transform.localScale = GameObject.Find("ParentObj/识别图").transform.localScale;
                    go.transform.localPosition = new Vector3(0, 0.01f, 0);
                    NeedJson.Instance.SetPathList(uuidStr, "Avi/" + name);
                }
                else if (go.tag == "mp3")
                {
                    NeedJson.Instance.SetPathList(StartScript.GetUUID(go), "Source/" + go.GetComponent<MusicPlayer>().path);
                }
                else if (go.tag == "Texture")
                {
                    NeedJson.Instance.SetPathList(StartScript.GetUUID(go), objTexture);
                }
                else
                {
                    NeedJson.Instance.SetPathList(uuidStr, objIP);
                }
            }

            return go;
        }
        // Reached only for newly built objects.
        gameObj.transform.localScale = new Vector3(1, 1, 1);
        return gameObj;
      
    }

    /// <summary>
    /// 开启关闭ModelParent物体下的Mesh
    /// </summary>
    /// <param name="ob"></param>
    /// <param name="value"></param>
    public void loop_obj(GameObject ob, bool value)
    {

        // Recursively sets enabled on the mesh, box and capsule colliders and the mesh renderers
        // of the object and all its descendants; other collider and renderer types are left
        // unchanged.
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
