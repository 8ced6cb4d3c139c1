/*
 * Keeps a static reference to the inspector panel, prepares an empty texture dictionary and lists,
 * and shows its hierarchy and project child panels when it starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlusService;

public class InspectorUI : MonoBehaviour
{
    public static InspectorUI Instance;

    public Dictionary<string, List<Texture2D>> textureDic;

    private GameObject parentGO;

    private GameObject hierarchyContentObj;
    private GameObject projectContentObj;
    private enum EnvironmentTypeEnum { ShaFa,ChaJi,ZhuoZi,YiZi,ChuangLei,GuiLei,DianQi,WeYu,MenChuang,JiaZi,ZhuangShi,JianShenQiCai,BuYi,JingZi,Hua,QiCai,DengJu};
    private List<GameObject> sceneObjList;
    private List<GameObject> parObjList;
    private List<GameObject> environmentObjList;

    private List<Texture2D> textList;
    private Texture2D m_Tex;
    private const string environmentIP = null;


    private void Awake()
    {
        parentGO = this.gameObject;
        // Both child panels must exist at these paths, or Awake throws.
        hierarchyContentObj = parentGO.transform.Find("Grid/HierarchyUI").gameObject;
        projectContentObj = parentGO.transform.Find("Grid/ProjectUI").gameObject;
        textList = new List<Texture2D>();
        textureDic = new Dictionary<string, List<Texture2D>>();
        parObjList = new List<GameObject>();
        // GetComponent on its own object returns this component when it is the only InspectorUI
        // there.
        Instance = parentGO.GetComponent<InspectorUI>();
    }

    // Use this for initialization
    void Start()
    {
        hierarchyContentObj.SetActive(true);
        projectContentObj.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
