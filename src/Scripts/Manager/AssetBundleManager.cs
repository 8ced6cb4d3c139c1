/*
 * Loads every asset bundle listed in StreamingAssets at startup and builds a name-to-prefab table
 * that other code instantiates from. Awake starts GetTable, which shows a loading screen, sorts
 * the bundle list into asset and prefab bundles, then loads all asset bundles before all prefab
 * bundles through GetAssetBundleIE, updating the progress bar. When loading ends, it hides the
 * loading screen, enables the login UI and sets isBo. Bundles live in a static dictionary that
 * outlives this component, which is why Awake unloads and clears it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour
{
    GameObject uiObj;
    GameObject uiObj2;
    /// <summary>
    /// Static, so the loading prefab is read from its bundle only once, even when the manager is
    /// created again.
    /// </summary>
    public static UnityEngine.Object loadingObj;
    public bool isBo;

    public static AssetBundleManager Instance;

    public Dictionary<string, UnityEngine.Object> assetBundleObjDic = new Dictionary<string, UnityEngine.Object>();

    private List<string> prefabNameList = new List<string>();
    private List<string> assetNameList = new List<string>();
    public static Dictionary<string, AssetBundle> assetBundleDic = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Unload(false) releases each bundle but keeps objects already loaded from it. Only the first
    /// instance starts loading and sets Instance.
    /// </summary>
    private void Awake()
    {
        foreach (AssetBundle bundle in assetBundleDic.Values)
        {
            if (bundle != null)
            {
                Debug.Log(bundle.name);
                bundle.Unload(false);
            }
        }
        assetBundleDic.Clear();
        assetBundleObjDic.Clear();
        if (Instance == null)
        {
            StartCoroutine(GetTable());
            Instance = GetComponent<AssetBundleManager>();

        }
    }

    public GameObject GetName(string name)
    {
        uiObj = instantiate(name, GameObject.Find("Canvas").gameObject);
        return uiObj;
    }

    IEnumerator delay_unload(AssetBundle ab)
    {
        yield return new WaitForSeconds(2);
        ab.Unload(false);
    }

    public GameObject GetObjName(string name)
    {
        uiObj = instantiate(name);
        // For these three names, the bundle keyed by the lowercased name is unloaded two seconds
        // after the clone is made.
        if (name == "ParentObjcopy" || name == "Transform" || name == "Camera")
        {
            string temp = name.ToLower();
            if (assetBundleDic.ContainsKey(temp))
            {
                StartCoroutine(delay_unload(assetBundleDic[temp]));
            }
        }

        return uiObj;
    }

    public GameObject instantiate(string name, GameObject parentObj = null)
    {
        // Lookup lowercases the requested name, while the clone keeps the caller's casing. A name
        // with no entry throws KeyNotFoundException.
        GameObject obj = Instantiate(assetBundleObjDic[name.ToLower()]) as GameObject;
        obj.name = name;
        if (parentObj != null)
        {
            obj.transform.parent = parentObj.transform;
        }
        return obj;
    }
    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator GetTable()
    {
        if (loadingObj == null)
        {
            string uri = "file://" + Application.streamingAssetsPath + "/loading_prefab.unity3d";
            WWW www3 = new WWW(uri);
            yield return www3;
            loadingObj = www3.assetBundle.LoadAsset("Loading");
            www3.assetBundle.Unload(false);
            www3.Dispose();
        }
        // The loading UI is parented here and its offsets are zeroed so it stretches to fill its
        // parent.
        uiObj = Instantiate(loadingObj) as GameObject;
        uiObj.name = "Loading";
        uiObj.transform.parent = transform;
        uiObj.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        uiObj.transform.localScale = Vector3.one;
        uiObj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        uiObj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        uiObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        yield return uiObj;
        // Waits frame by frame until the Loading component is present, since every progress update
        // below calls it.
        while (uiObj.GetComponent<Loading>() == null)
        {
            yield return 1;
        }
        uiObj.transform.localPosition = Vector3.zero;
        string[] files = File.ReadAllLines(Application.streamingAssetsPath + "/files.txt");
        for (int i = 0; i < files.Length; i++)
        {
            string[] str = files[i].Split('|');
            // Each line is "name|…". Only .unity3d entries other than the loading bundle are
            // sorted: names containing "_prefab" win over "_asset", and entries matching neither
            // are skipped.
            if (str != null && str[0].Contains(".unity3d") && !str[0].Contains("loading_prefab.unity3d"))
            {
                if (str[0].Contains("_prefab"))
                {
                    prefabNameList.Add(str[0]);
                }
                else if (str[0].Contains("_asset"))
                {
                    assetNameList.Add(str[0]);
                }
                yield return 1;
            }
            // Progress is i divided by the line count, so with 10 lines the last step reports 0.9
            // rather than 1.
            uiObj.GetComponent<Loading>().SetProgress(((i * 1f) / files.Length));
            yield return 1;
        }
        //获取所有资源包
        for (int i = 0; i < assetNameList.Count; i++)
        {
            yield return StartCoroutine(GetAssetBundleIE(assetNameList[i]));
            yield return 1;
            uiObj.GetComponent<Loading>().SetProgress(((i * 1f) / assetNameList.Count));
        }
        //获取所有预制体
        for (int i = 0; i < prefabNameList.Count; i++)
        {
            yield return StartCoroutine(GetAssetBundleIE(prefabNameList[i]));
            yield return 1;
            uiObj.GetComponent<Loading>().SetProgress(((i * 1f) / prefabNameList.Count));
        }
        yield return new WaitForSeconds(0.5f);
        yield return 1;
        uiObj.SetActive(false);
        LoginAccountUI.Instance.enabled = true;
        LoginAccountUI.Instance.loginAccountObj.SetActive(true);
        isBo = true;
    }

    /// <summary>
    /// Only the first bundle loaded under a given file name is kept in the dictionary. For prefab
    /// bundles, each asset is loaded and stored under its last path segment with ".prefab" removed,
    /// and a later asset with the same key replaces an earlier one.
    /// </summary>
    IEnumerator GetAssetBundleIE(string name)
    {
        string uri = "file://" + Application.streamingAssetsPath + "/" + name;
        WWW www = new WWW(uri);
        while (!www.isDone)
        {
            uiObj.GetComponent<Loading>().SetProgress(www.progress);
            yield return 1;
        }
        if (!assetBundleDic.ContainsKey(name))
        {
            assetBundleDic.Add(name, www.assetBundle);
        }

        if (name.Contains("_prefab"))
        {
            for (int i = 0; i < assetBundleDic[name].GetAllAssetNames().Length; i++)
            {
                string[] assetName = assetBundleDic[name].GetAllAssetNames()[i].Split('/');
                if (assetBundleObjDic.ContainsKey(assetName[assetName.Length - 1].Replace(".prefab", string.Empty)))
                {
                    assetBundleObjDic[assetName[assetName.Length - 1].Replace(".prefab", string.Empty)] = assetBundleDic[name].LoadAsset(assetName[assetName.Length - 1]);
                }
                else {
                    assetBundleObjDic.Add(assetName[assetName.Length - 1].Replace(".prefab", string.Empty), assetBundleDic[name].LoadAsset(assetName[assetName.Length - 1]));
                }
                uiObj.GetComponent<Loading>().SetProgress((i * 1f) / assetBundleDic[name].GetAllAssetNames().Length);
                yield return 1;
            }
        }

        // Only the request is disposed; the bundle stays loaded in assetBundleDic.
        www.Dispose();
        yield return 1;
    }
}
