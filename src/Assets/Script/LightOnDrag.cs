/*
 * Spawns a light object in the scene when the user presses a light-type button. A pointer press
 * passes the pressed object's name to SetLightType. On first use, SetLightType loads the light
 * marker models under ParentObjcopy. It then clones the hidden PanelLightObj template, tags the
 * root and each named part with metadata children built by insert_value, and adds a Light of the
 * chosen type to the LightObj child. OnPointerDown then places the clone, enables its MCamera,
 * hands it to AttributeUI and hides the button's parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 拖拽创建灯光
/// </summary>
public class LightOnDrag : MonoBehaviour,IPointerDownHandler
{
    //模型所在图层标识
    public enum EnumObjLayer
    {
        /// <summary>
        /// Used as the layer index, 8, that SetLightType gives each spawned light.
        /// </summary>
        transform = 8,
    }

    /// <summary>
    /// Tag set on each spawned root; Unity throws on the assignment if this tag is not defined in
    /// the project.
    /// </summary>
    private const string tagString = "Light";
    public static Camera mainCamera;
    /// <summary>
    /// Template that SetLightType clones; Awake overwrites any Inspector value with the object
    /// found under Canvas.
    /// </summary>
    public GameObject panelLightObj;

    private GameObject transformObj;

    List<GameObject> lightObjList;

    /// <summary>
    /// Member names are compared as strings with the pressed object's name, so a button must be
    /// named exactly Directional, Point or Spot to get a Light.
    /// </summary>
    enum EnumLightName
    {
        Directional,//方向光
        Point,//点光
        Spot//聚光灯
    }

    private GameObject canvasObj;
    private GameObject prefabObj;
    private GameObject prefabLightObj;
    private GameObject lightObj;
    private Ray ray;
    private RaycastHit hitInfo;
    private Vector3 mouseMove;
    private GameObject gameObj;

    private void Awake()
    {
        canvasObj = GameObject.Find("Canvas").gameObject;
        // transform.Find also returns inactive children, so this lookup works whether or not the
        // template is active; GameObject.Find above returns null for a missing or inactive Canvas,
        // and the .gameObject access then throws.
        panelLightObj = canvasObj.transform.Find("PanelLightObj").gameObject;
        transformObj = GameObject.Find("transform").gameObject;
        mouseMove = new Vector3(-1.1f, -1.1f, -1.1f);
    }

    private void Start()
    {
        // Start runs after Awake, so the template is hidden here; clones made from it start
        // inactive, which is why SetLightType activates them.
        panelLightObj.SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        SetLightType(this.name);
        // Set after SetLightType because that call re-parents the clone through ParentObj, so this
        // y offset of 3 is relative to the new parent.
        prefabLightObj.transform.localPosition = new Vector3(0, 3, 0);
        prefabLightObj.GetComponent<MCamera>().enabled = true;

        AttributeUI.Instance.SetLight(prefabLightObj);
        // Deactivating the parent also hides this button, closing the menu after one pick.
        this.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Records a field as an inactive child named field:value; for example (go, synchro, false)
    /// gives a child synchro:false. A match needs both parts equal, so the same field with a new
    /// value adds a second child. On a match the name is rewritten unchanged and "update" is
    /// returned; otherwise "true" is returned.
    /// </summary>
    public static string insert_value(GameObject go, string field, string value)
    {
        string tag;
        GameObject gameObject;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            tag = go.transform.GetChild(i).gameObject.name;
            if (tag == field + ":" + value)
            {
                go.transform.GetChild(i).transform.name = field + ":" + value;
                return "update";
            }
        }
        gameObject = new GameObject();
        gameObject.name = field + ":" + value;
        gameObject.transform.parent = go.transform;
        gameObject.SetActive(false);
        return "true";
    }

    /// <summary>
    /// 创建灯光资源
    /// </summary>
    /// <param name="name">灯光类型名称</param>
    public void SetLightType(string name)
    {
        lightObjList = new List<GameObject>();
        // Only PanelLightObj.obj is checked, so the five model loads run once while that object
        // exists; if ParentObjcopy is missing, Find returns null and the SetParent calls throw.
        if (GameObject.Find("ParentObjcopy/PanelLightObj.obj") == null)
        {
            GameObject modelPanelLight = new GameObject();
            modelPanelLight.AddComponent<OBJ>().objPath = EditProjectUI.btn_path + "Model/PanelLightObj/PanelLightObj.obj";
            modelPanelLight.transform.SetParent(GameObject.Find("ParentObjcopy").transform);
            modelPanelLight.name = "PanelLightObj.obj";
            modelPanelLight.GetComponent<OBJ>().usemultobj = true;
            modelPanelLight.GetComponent<OBJ>().go_load(null);

            GameObject modelDirectional = new GameObject();
            modelDirectional.AddComponent<OBJ>().objPath = EditProjectUI.btn_path + "Model/Directional/Directional.obj";
            modelDirectional.transform.SetParent(GameObject.Find("ParentObjcopy").transform);
            modelDirectional.name = "Directional.obj";
            modelDirectional.GetComponent<OBJ>().usemultobj = true;
            modelDirectional.GetComponent<OBJ>().go_load(null);

            GameObject modelPoint = new GameObject();
            modelPoint.AddComponent<OBJ>().objPath = EditProjectUI.btn_path + "Model/Point/Point.obj";
            modelPoint.transform.SetParent(GameObject.Find("ParentObjcopy").transform);
            modelPoint.name = "Point.obj";
            modelPoint.GetComponent<OBJ>().usemultobj = true;
            modelPoint.GetComponent<OBJ>().go_load(null);

            GameObject modelSpot = new GameObject();
            modelSpot.AddComponent<OBJ>().objPath = EditProjectUI.btn_path + "Model/Spot/Spot.obj";
            modelSpot.transform.SetParent(GameObject.Find("ParentObjcopy").transform);
            modelSpot.name = "Spot.obj";
            modelSpot.GetComponent<OBJ>().usemultobj = true;
            modelSpot.GetComponent<OBJ>().go_load(null);

            GameObject modelLightObj = new GameObject();
            modelLightObj.AddComponent<OBJ>().objPath = EditProjectUI.btn_path + "Model/LightObj/LightObj.obj";
            modelLightObj.transform.SetParent(GameObject.Find("ParentObjcopy").transform);
            modelLightObj.name = "LightObj.obj";
            modelLightObj.GetComponent<OBJ>().usemultobj = true;
            modelLightObj.GetComponent<OBJ>().go_load(null);
        }

        prefabLightObj = Instantiate(panelLightObj);
        prefabLightObj.SetActive(true);
        prefabLightObj.transform.Find("DirectionalLight").GetComponent<MeshRenderer>().materials = SceenUIl.Instance.material1;
        prefabLightObj.transform.Find("PointLight").GetComponent<MeshRenderer>().materials = SceenUIl.Instance.material2;
        prefabLightObj.transform.Find("SpotLight").GetComponent<MeshRenderer>().materials = SceenUIl.Instance.material3;

        prefabLightObj.layer = (int)EnumObjLayer.transform;
        prefabLightObj.tag = tagString;

        // Each uuid is a fresh Guid, so insert_value never finds a match and always adds the
        // child; the root and seven named parts each get uuid, synchro and name entries.
        insert_value(prefabLightObj, "uuid", Guid.NewGuid().ToString());
        insert_value(prefabLightObj, "synchro", "false");
        insert_value(prefabLightObj, "name", "灯光");

        insert_value(prefabLightObj.transform.Find("Directional").gameObject, "uuid", Guid.NewGuid().ToString());
        insert_value(prefabLightObj.transform.Find("Directional").gameObject, "synchro", "false");
        insert_value(prefabLightObj.transform.Find("Directional").gameObject, "name", "Directional");

        insert_value(prefabLightObj.transform.Find("Point").gameObject, "uuid", Guid.NewGuid().ToString());
        insert_value(prefabLightObj.transform.Find("Point").gameObject, "synchro", "false");
        insert_value(prefabLightObj.transform.Find("Point").gameObject, "name", "Point");

        insert_value(prefabLightObj.transform.Find("Spot").gameObject, "uuid", Guid.NewGuid().ToString());
        insert_value(prefabLightObj.transform.Find("Spot").gameObject, "synchro", "false");
        insert_value(prefabLightObj.transform.Find("Spot").gameObject, "name", "Spot");

        insert_value(prefabLightObj.transform.Find("LightObj").gameObject, "uuid", Guid.NewGuid().ToString());
        insert_value(prefabLightObj.transform.Find("LightObj").gameObject, "synchro", "false");
        insert_value(prefabLightObj.transform.Find("LightObj").gameObject, "name", "LightObj");

        insert_value(prefabLightObj.transform.Find("DirectionalLight").gameObject, "uuid", Guid.NewGuid().ToString());
        insert_value(prefabLightObj.transform.Find("DirectionalLight").gameObject, "synchro", "false");
        insert_value(prefabLightObj.transform.Find("DirectionalLight").gameObject, "name", "DirectionalLight");

        insert_value(prefabLightObj.transform.Find("PointLight").gameObject, "uuid", Guid.NewGuid().ToString());
        insert_value(prefabLightObj.transform.Find("PointLight").gameObject, "synchro", "false");
        insert_value(prefabLightObj.transform.Find("PointLight").gameObject, "name", "PointLight");

        insert_value(prefabLightObj.transform.Find("SpotLight").gameObject, "uuid", Guid.NewGuid().ToString());
        insert_value(prefabLightObj.transform.Find("SpotLight").gameObject, "synchro", "false");
        insert_value(prefabLightObj.transform.Find("SpotLight").gameObject, "name", "SpotLight");

        lightObj = prefabLightObj.transform.Find("LightObj").gameObject;
        prefabLightObj.transform.localScale = Vector3.one;
        prefabLightObj.name = GetTable.GetAttribute("PanelLightObj");
        ParentObj.Instance.SetParent(null, prefabLightObj);

        // The three checks are independent but the names differ, so at most one branch runs; any
        // other name leaves LightObj without a Light and activates no indicator.
        if (Enum.GetName(typeof(EnumLightName), EnumLightName.Directional) == name)
        {
            lightObj.AddComponent<Light>().type = LightType.Directional;
            prefabLightObj.transform.Find("DirectionalLight").gameObject.SetActive(true);
        }
        if (Enum.GetName(typeof(EnumLightName), EnumLightName.Point) == name)
        {
            lightObj.AddComponent<Light>().type = LightType.Point;
            prefabLightObj.transform.Find("PointLight").gameObject.SetActive(true);
        }
        if (Enum.GetName(typeof(EnumLightName), EnumLightName.Spot) == name)
        {
            lightObj.AddComponent<Light>().type = LightType.Spot;
            prefabLightObj.transform.Find("SpotLight").gameObject.SetActive(true);
        }
    }
}
