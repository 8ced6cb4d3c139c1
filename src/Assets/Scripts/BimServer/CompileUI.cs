/*
 * Builds a scrollable editor panel that lists the materials on a selected object and its
 * descendants, and lets the user pick one to recolor or retexture. SetOBJ clears the previous
 * listing, adds a row for the object itself and hands the hierarchy to SetTransform, which adds
 * one indented row per mesh found up to four levels deep. Each row passes its renderer's materials
 * to SetMaterial, which appends them to materList and makes one hidden toggle per material.
 * Clicking a row calls show_subitem to reveal its toggles, and clicking a toggle makes that
 * material the current one (mat, initMat). The color button and material button then act on that
 * current material, and SetReplace writes a chosen texture back into it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompileUI : MonoBehaviour
{
    /// <summary>
    /// Pairs a material with the object whose renderer holds it, so a toggle click can both select
    /// the material and highlight that object.
    /// </summary>
    private class MaterialData
    {
        public Material mat;
        public GameObject obj;
    }
    public static CompileUI Instance;
    public static Material staticMat;

    // 子物件
    private GameObject parentGO;
    private GameObject gameObj;
    private GameObject gridObj;              // 材質選單grid
    private GameObject materialButton;       // 材質按鈕
    private GameObject attributeToggle;      // 材質item
    private GameObject item;                 // 屬性設定按鈕生成物件
    private RawImage rawIma;                 // 材質設定按鈕貼圖
    private Button colorButton;              // 材質設定按鈕
    private Image colorAImage;               // 材質設定按酸透明度
    private Material mat;                    // 材質
    private Material initMat;                // 當前材質
    private Texture tex;                     // 貼圖
    private Toggle toggle;                   // 狀態同步
    public Material mSimpleMat;
    public Material mDefaultMat;
    public Shader RimLightShader;
    private SkinnedMeshRenderer mSkin;
    private Color mColor;
    private Shader mShader;
    ToggleGroup tg;

    //物件
    List<GameObject> ObjList = new List<GameObject>();
    /// <summary>
    /// All materials listed for the current object, in discovery order; it grows in step with
    /// ObjList, so a toggle's 1-based name minus one indexes its entry here.
    /// </summary>
    List<MaterialData> materList = new List<MaterialData>();
    Dictionary<int, Material> rawDic = new Dictionary<int, Material>();
    /// <summary>
    /// Maps each row item to the material toggles it shows or hides; the keys are the row clones
    /// that are destroyed on reset.
    /// </summary>
    Dictionary<GameObject, List<GameObject>> item_objlist = new Dictionary<GameObject, List<GameObject>>();
    public GameObject curren_click;
    //邊緣光的顏色
    public Color RimColor = new Color(0.2f, 0.8f, 10.6f, 1.0f);

    /// <summary>
    /// Caches the panel's children by path and resets the listing; this runs before Start, so the
    /// button handlers always find these references set.
    /// </summary>
    void Awake()
    {
        parentGO = gameObject;
        Instance = parentGO.GetComponent<CompileUI>();
        // The row and toggle templates live under Grid and are only cloned, so resetting destroys
        // the clones and never the templates.
        gridObj = parentGO.transform.Find("Mask/Grid").gameObject;
        materialButton = parentGO.transform.Find("MaterialButton").gameObject;
        attributeToggle = parentGO.transform.Find("Mask/Grid/AttributeToggle").gameObject;
        item = parentGO.transform.Find("Mask/Grid/item").gameObject;
        toggle = parentGO.transform.Find("Toggle").GetComponent<Toggle>();
        toggle.isOn = false;
        colorButton = parentGO.transform.Find("ColorButton").GetComponent<Button>();
        colorAImage = parentGO.transform.Find("ColorButton/ABack/Image").GetComponent<Image>();
        // Relest must come after parentGO is assigned because it reactivates the panel through
        // that field.
        Relest();
    }

    // Use this for initialization
    void Start()
    {
        // Opens the color window for the current object and initMat, passing both the color swatch
        // and the alpha fill image so the window can update them.
        colorButton.onClick.AddListener(() =>
       {
           test_global._a("cyderel.ColorWindow_op","active");
           ColorWindow.Instance.SetColor(colorButton.GetComponent<Image>(), colorAImage, gameObj, "material", initMat);
       });

        // Remembers which RawImage to update and fixes initMat to the current material before the
        // texture pickers open, so a texture picked later through SetReplace lands on this
        // material and its preview.
        materialButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            rawIma = materialButton.transform.Find("Image").GetComponent<RawImage>();
            initMat = mat;
            ProjectUI.Instance.GetTexture();
            SelectSpritetUI.Instance.SetTexture(null, string.Empty, null, null, false);
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Relest()
    {
        // Copies the row keys into a temporary list first, because the dictionary must not change
        // while it is being enumerated.
        List<GameObject> tlist = new List<GameObject>();
        foreach (KeyValuePair<GameObject, List<GameObject>> i in item_objlist)
        {
            tlist.Add(i.Key);
        }
        while (tlist.Count > 0)
        {
            Destroy(tlist[0]);
            tlist.RemoveAt(0);
        }
        tlist.Clear();
        item_objlist.Clear();

        parentGO.SetActive(true);

        // Material toggles are held in ObjList rather than as dictionary keys, so they are
        // destroyed in a separate pass.
        foreach (GameObject o in ObjList)
        {
            Destroy(o);
        }
        ObjList.Clear();
        // Clearing materList with ObjList keeps the two lists in step, which SetMaterial's index
        // range depends on.
        materList.Clear();
    }

    /// <summary>
    /// 關閉停用
    /// </summary>
    public void OnEnable()
    {
    }

    /// <summary>
    /// 屬性設定
    /// </summary>
    /// <param name="go"></param>
    public void SetOBJ(GameObject go)
    {
        // Selecting the same object again keeps the existing rows, toggles and selection
        // untouched.
        if (gameObj == go)
        {
            return;
        }
        List<GameObject> tlist = new List<GameObject>();
        foreach (KeyValuePair<GameObject, List<GameObject>> i in item_objlist)
        {
            tlist.Add(i.Key);
        }
        while (tlist.Count > 0)
        {
            Destroy(tlist[0]);
            tlist.RemoveAt(0);
        }
        tlist.Clear();
        item_objlist.Clear();

        gameObj = go;

        parentGO.SetActive(true);

        foreach (GameObject o in ObjList)
        {
            Destroy(o);
        }
        ObjList.Clear();

        // Reads the sync state from a marker child; if the object has neither marker, the toggle
        // keeps whatever value it had before.
        if (null != go.transform.Find("synchro:false"))
        {
            toggle.isOn = false;
        }
        else if (null != go.transform.Find("synchro:true"))
        {
            toggle.isOn = true;
        }

        // materList is cleared here as well as ObjList, so toggle numbering restarts at 1 for the
        // new object.
        materList.Clear();
        // 基礎
        if (go.GetComponent<MeshRenderer>() && go.GetComponent<MeshFilter>())
        {
            // The swatch shows the first material's color with alpha forced to 1; transparency is
            // shown separately by the fill image.
            colorButton.GetComponent<Image>().color = new Color(go.GetComponent<MeshRenderer>().materials[0].color.r,
                go.GetComponent<MeshRenderer>().materials[0].color.g, go.GetComponent<MeshRenderer>().materials[0].color.b, 1f);
            // The alpha fill is updated only for this shader; for any other shader it keeps its
            // previous value.
            if (go.GetComponent<MeshRenderer>().materials[0].shader == Shader.Find("Standard (Specular setup)2"))
            {
                colorAImage.fillAmount = go.GetComponent<MeshRenderer>().materials[0].color.a;
            }

            // The root gets a row only when it has both a MeshRenderer and a MeshFilter; otherwise
            // only its descendants are listed.
            GameObject itemgo = Instantiate(item);
            itemgo.SetActive(true);
            itemgo.name = go.name;
            itemgo.transform.Find("lev").GetComponent<Text>().resizeTextForBestFit = true;
            itemgo.transform.Find("lev").GetComponent<Text>().text = "父:";
            itemgo.transform.Find("name").GetComponent<Text>().resizeTextForBestFit = true;
            itemgo.transform.Find("name").GetComponent<Text>().text = go.name;
            itemgo.transform.SetParent(gridObj.transform);
            itemgo.GetComponent<Button>().onClick.AddListener(() =>
            {
                show_subitem(itemgo);
            });
            SetMaterial(go.GetComponent<MeshRenderer>().materials, go,itemgo);
            
            
        }
        // 子
        SetTransform(go);
        // 預設材質
        if (ObjList.Count >= 1)
        {
            // ObjList.Count >= 1 means at least one toggle was made, and each toggle comes from a
            // materList entry, so materList[0] exists; the first material becomes the default
            // selection.
            materialButton.transform.Find("Image").GetComponent<RawImage>().texture = materList[0].mat.mainTexture;
            colorButton.GetComponent<Image>().color = materList[0].mat.color;
            mat = materList[0].mat;         // 當前材質
            initMat = mat;                  // 颜色材质
        }
    }

    /// <summary>
    /// 子物件材質
    /// </summary>
    private void SetTransform(GameObject go)
    {
        // Walks up to four levels below go, and each row's depth decides both its label (子, 子2,
        // 子3, 子4) and how far its texts are shifted right.
        foreach (Transform i in go.transform)
        {
            // Children named DrawLine on layer 11 are skipped together with their whole subtree.
            if (i.name == "DrawLine" && i.gameObject.layer == 11)
				continue;

			// At this first level only a MeshRenderer is required; if the MeshFilter is missing,
			// SetMaterial adds no materials and the row gets an empty toggle list.
			if (i.GetComponent<MeshRenderer>())
            {
                GameObject itemgo = Instantiate(item);
                itemgo.SetActive(true);
                itemgo.name = go.name;
                itemgo.transform.Find("lev").GetComponent<Text>().resizeTextForBestFit = true;
                // Shifts the label 10 units per depth level (10, 20, 30, 40) to indent the row.
                itemgo.transform.Find("lev").position = new Vector3(itemgo.transform.Find("lev").position.x + 10, itemgo.transform.Find("lev").position.y, itemgo.transform.Find("lev").position.z);
                itemgo.transform.Find("lev").GetComponent<Text>().text = "子:";
                itemgo.transform.Find("name").GetComponent<Text>().resizeTextForBestFit = true;
                itemgo.transform.Find("name").position = new Vector3(itemgo.transform.Find("name").position.x + 10, itemgo.transform.Find("name").position.y, itemgo.transform.Find("name").position.z);
                itemgo.transform.Find("name").GetComponent<Text>().text = i.name;
                itemgo.transform.SetParent(gridObj.transform);
                itemgo.GetComponent<Button>().onClick.AddListener(() =>
                {
                    show_subitem(itemgo);
                });
                SetMaterial(i.GetComponent<MeshRenderer>().materials, i.gameObject,itemgo);
            }

            // The child's own row, if any, is made before its children are checked, so rows appear
            // in depth-first order.
            if (i.transform.childCount > 0)
            {
                foreach (Transform j in i)
                {
                    if (j.GetComponent<MeshRenderer>() && j.GetComponent<MeshFilter>())
                    {
                        GameObject itemgo = Instantiate(item);
                        itemgo.SetActive(true);
                        itemgo.name = go.name;
                        itemgo.transform.Find("lev").GetComponent<Text>().resizeTextForBestFit = true;
                        itemgo.transform.Find("lev").position = new Vector3(itemgo.transform.Find("lev").position.x + 20, itemgo.transform.Find("lev").position.y, itemgo.transform.Find("lev").position.z);
                        itemgo.transform.Find("lev").GetComponent<Text>().text = "子2:";
                        itemgo.transform.Find("name").GetComponent<Text>().resizeTextForBestFit = true;
                        itemgo.transform.Find("name").position = new Vector3(itemgo.transform.Find("name").position.x + 20, itemgo.transform.Find("name").position.y, itemgo.transform.Find("name").position.z);
                        itemgo.transform.Find("name").GetComponent<Text>().text = i.name;
                        itemgo.transform.SetParent(gridObj.transform);
                        itemgo.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            show_subitem(itemgo);
                        });
                        SetMaterial(j.GetComponent<MeshRenderer>().materials, j.gameObject,itemgo);
                    }
                    else
                    {
                        // A level-two node without a renderer and filter is descended into, while
                        // a node that has them gets a row and its children are not visited.
                        foreach (Transform k in j)
                        {
                            if (k.GetComponent<MeshRenderer>() && k.GetComponent<MeshFilter>())
                            {
                                GameObject itemgo = Instantiate(item);
                                itemgo.SetActive(true);
                                itemgo.name = go.name;
                                itemgo.transform.Find("lev").GetComponent<Text>().resizeTextForBestFit = true;
                                itemgo.transform.Find("lev").position = new Vector3(itemgo.transform.Find("lev").position.x + 30, itemgo.transform.Find("lev").position.y, itemgo.transform.Find("lev").position.z);
                                itemgo.transform.Find("lev").GetComponent<Text>().text = "子3:";

                                itemgo.transform.Find("name").GetComponent<Text>().resizeTextForBestFit = true;
                                itemgo.transform.Find("name").position = new Vector3(itemgo.transform.Find("name").position.x + 30, itemgo.transform.Find("name").position.y, itemgo.transform.Find("name").position.z);
                                itemgo.transform.Find("name").GetComponent<Text>().text = j.name;
                                itemgo.transform.SetParent(gridObj.transform);
                                itemgo.GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    show_subitem(itemgo);
                                });
                                SetMaterial(k.GetComponent<MeshRenderer>().materials, k.gameObject,itemgo);
                            }
                            else
                            {
                                // The fourth level is the deepest searched; meshes below it get no
                                // rows.
                                foreach (Transform l in k)
                                {
                                    if (l.GetComponent<MeshRenderer>() && l.GetComponent<MeshFilter>())
                                    {
                                        GameObject itemgo = Instantiate(item);
                                        itemgo.SetActive(true);
                                        itemgo.name = go.name;
                                        itemgo.transform.Find("lev").GetComponent<Text>().resizeTextForBestFit = true;
                                        itemgo.transform.Find("lev").position = new Vector3(itemgo.transform.Find("lev").position.x + 40, itemgo.transform.Find("lev").position.y, itemgo.transform.Find("lev").position.z);
                                        itemgo.transform.Find("lev").GetComponent<Text>().text = "子4:";
                                        itemgo.transform.Find("name").GetComponent<Text>().resizeTextForBestFit = true;
                                        itemgo.transform.Find("name").position = new Vector3(itemgo.transform.Find("name").position.x + 40, itemgo.transform.Find("name").position.y, itemgo.transform.Find("name").position.z);
                                        itemgo.transform.Find("name").GetComponent<Text>().text = k.name;
                                        itemgo.transform.SetParent(gridObj.transform);
                                        itemgo.GetComponent<Button>().onClick.AddListener(() =>
                                        {
                                            show_subitem(itemgo);
                                        });
                                        SetMaterial(l.GetComponent<MeshRenderer>().materials, l.gameObject,itemgo);
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }
    }
    /// <summary>
    /// Toggles one row open or closed, using the "clicked" tag as the open flag and rotating the
    /// "rota" arrow to show the state.
    /// </summary>
    private void show_subitem(GameObject key)
    {
        if (key == null)
        {
            return;
        }
        // Closing hides only this row's toggles and turns the arrow to 90 degrees.
        if (key.tag == "clicked")
        {
            key.tag = "Untagged";
            //隐藏该主键的所有子项
            List<GameObject> values = new List<GameObject>();
            if(item_objlist.TryGetValue(key,out values))
            {
                if(values!=null)
                {
                    for (int m = 0; m < values.Count; m++)
                    {
                        values[m].SetActive(false);
                    }
                }
            }
            key.transform.Find("rota").localEulerAngles = new Vector3(0, 0, 90f);
        }
        else
        {
            // Opening first hides the toggles of every other row, so only this row's materials
            // stay visible.
            key.tag = "clicked";
            key.transform.Find("rota").localEulerAngles = new Vector3(0, 0, 0f);
            //隐藏所有主键的子项
            foreach (KeyValuePair<GameObject, List<GameObject>> i in item_objlist)
            {
                if (i.Value != null)
                {
                    for (int j = 0; j < i.Value.Count; j++)
                    {
                        if (key != i.Key)
                        {
                            i.Value[j].SetActive(false);
                        }
                    }
                }
            }
            // TryGetValue overwrites this list; a row without an entry shows nothing.
            List<GameObject> values = new List<GameObject>();
            //显示该主键子项
            
            if (item_objlist.TryGetValue(key, out values))
            {
                if (values != null)
                {
                    for (int m = 0; m < values.Count; m++)
                    {
                        values[m].SetActive(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 生成材質控制
    /// </summary>
    /// <param name="matList"></param>
    /// <param name="obj"></param>
    private void SetMaterial(Material[] matList, GameObject obj,GameObject itemkey)
    {
        rawDic.Clear();

        foreach (Material m in matList)
        {
            MaterialData data = new MaterialData();
            data.mat = m;
            data.obj = obj;
            // Materials on a renderer without a MeshFilter are dropped before they are added, so a
            // skinned mesh adds no toggles.
            if (obj.GetComponent<MeshFilter>() == null)   // skinedMesh球體會出現材質球windows
                continue;
            materList.Add(data);
            // initMat is set to the renderer's first material for each kept entry, so after a walk
            // it holds the first material of the last listed renderer until SetOBJ overrides it.
            initMat = matList[0];
        }
        // Toggles are made only for the entries this call appended, from index ObjList.Count to
        // materList.Count - 1. Example: a root with 2 materials makes toggles "1" and "2", then a
        // child with 1 material makes toggle "3", which maps to materList[2].
        List<GameObject> itemList = new List<GameObject>();
        // 材質影象
        for (int i = ObjList.Count; i < materList.Count; i++)
        {
            int j = i;
            GameObject go = Instantiate(attributeToggle);
            itemList.Add(go);
            go.SetActive(true);
            // The 1-based name is the only link from a toggle back to its materList entry; the
            // click handler parses it to find that entry.
            go.name = (i + 1).ToString();
            go.transform.Find("Label").GetComponent<Text>().resizeTextForBestFit = true;
            go.transform.Find("Label").GetComponent<Text>().text = "材质:" + materList[i].mat.name + (i + 1);
            // New toggles start hidden and are shown only when their row is opened through
            // show_subitem.
            go.SetActive(false);
            // On click, every toggle's alpha is reset to 1 and then this one is dimmed to 0.3,
            // which marks it as the one selected.
            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                foreach (KeyValuePair<GameObject, List<GameObject>> pair in item_objlist)
                {
                    if (pair.Value != null)
                    {
                        for (int k = 0; k < pair.Value.Count; k++)
                        {
                            pair.Value[k].GetComponent<Image>().color = new Color(pair.Value[k].GetComponent<Image>().color.r,
                            pair.Value[k].GetComponent<Image>().color.g, pair.Value[k].GetComponent<Image>().color.b, 1f); 

                        }
                    }
                }
                go.GetComponent<Image>().color = new Color(go.GetComponent<Image>().color.r,
                          go.GetComponent<Image>().color.g, go.GetComponent<Image>().color.b, 0.3f);
                // Both branches highlight the owning object and make this material current,
                // updating the preview texture, the swatch and mat/initMat; the first branch also
                // calls Removeall before adding, which happens only when the object has no
                // HighLight component yet.
                if (materList[int.Parse(go.name) - 1].obj!= null)
                {
                    //判断点击的是否第一次点击的，
                    //措施 ： 判断top中是否由HighLigh组件存在，如果存在说明晓得高亮该对象
                    //      反乃第一次点击就加一个脚本
                    if (materList[int.Parse(go.name) - 1].obj.GetComponent<ARVRDeveloper.HighLight>() == null)
                    {
                        //将之前的高亮去掉
                        ARVRDeveloper.HighLight.Removeall(go);
                        ARVRDeveloper.HighLight.Add(materList[int.Parse(go.name) - 1].obj);
                        materialButton.transform.Find("Image").GetComponent<RawImage>().texture = materList[int.Parse(go.name) - 1].mat.mainTexture;
                        colorButton.GetComponent<Image>().color = materList[int.Parse(go.name) - 1].mat.color;
                        mat = materList[int.Parse(go.name) - 1].mat;
                        initMat = mat;
                    }
                    else
                    {
                        ARVRDeveloper.HighLight.Add(materList[int.Parse(go.name) - 1].obj);
                        materialButton.transform.Find("Image").GetComponent<RawImage>().texture = materList[int.Parse(go.name) - 1].mat.mainTexture;
                        colorButton.GetComponent<Image>().color = materList[int.Parse(go.name) - 1].mat.color;
                        mat = materList[int.Parse(go.name) - 1].mat;
                        initMat = mat;
                    }
                    
                }
            });
            go.transform.SetParent(gridObj.transform);
            // Adding to ObjList here keeps its count equal to materList's, which the next call's
            // loop start depends on.
            ObjList.Add(go);
        }
        //将材料列表加到关联obj上
        if (!item_objlist.ContainsKey(itemkey))
        {
            // Only the first toggle list is stored for a given row, so a row key that is already
            // present keeps its original list.
            item_objlist.Add(itemkey, itemList);
        }
    }

    /// <summary>
    /// 当前材质是第几个
    /// </summary>
    /// <param name="key"></param>
    public int GetMaterial(GameObject key)
    {
        return 1;
    }

    /// <summary>
    /// 当前材质高亮
    /// </summary>
    /// <param name="_mat"></param>
    /// <returns></returns>
    System.Collections.IEnumerator SetEmission(Material _mat)
    {
        // Pulses the red emission from 0 up toward 1 in steps of 0.1 every 0.1 seconds, then wraps
        // to 0, and loops until _mat is null.
        float flo = 0f;
        while (_mat != null)
        {
            yield return new WaitForSeconds(0.1f);
            if (flo < 1)
            {
                flo += 0.1f;
            }
        else
        {
            flo = 0;
        }
        _mat.SetColor("_EmissionColor", new Color(flo, 0.0f, 0.0f));
        }
    }

    /// <summary>
    /// 设置替换材质
    /// </summary>
    public void SetReplace(Texture _tex)
    {
        // rawIma is set only once the material button has been clicked, so until then this does
        // nothing. A texture is written to both the preview and the current material and renamed
        // with a "_textured" suffix, and a null texture clears both.
        if(_tex!= null && rawIma != null)
        {
            rawIma.texture = _tex;
            mat.mainTexture = _tex;
            mat.mainTexture.name = _tex.name + "_textured";
        }else if(rawIma!= null)
        {
            rawIma.texture = null;
            mat.mainTexture = null;

        }
    }
}
