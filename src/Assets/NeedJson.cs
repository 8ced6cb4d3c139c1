/*
 * Keeps string maps and lists in memory and saves them as LitJson text files in a Data folder
 * under EditProjectUI.btn_path. Awake sets the static Instance, creates the collections and loads
 * the name list. pathDic maps object UUIDs or type keys to asset paths made relative to btn_path;
 * SetJson writes it and GetJson merges it back through SetPathList. noisyPathDic holds
 * "&|n"-joined path lists per key and is saved whenever an entry is set, unless saving is turned
 * off. AddDestroy queues files for deletion, and GetDestroyData deletes them.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;
using System.IO;

public class NeedJson : MonoBehaviour
{
    /// <summary>
    /// pathDic and noisyPathDic are static but are recreated in Awake, so a second instance waking
    /// would empty them.
    /// </summary>
    public static NeedJson Instance;
    public static Dictionary<string, string> pathDic;
    public static Dictionary<string, string> noisyPathDic;
    private List<NameData> nameDataList;


    private List<Data> dataList;


    private List<Data> noisyDataList;

    private List<DestroyData> destroyDataList;




    void Awake()
    {
        Instance = this;
        pathDic = new Dictionary<string, string>();
        noisyPathDic = new Dictionary<string, string>();
        dataList = new List<Data>();
        noisyDataList = new List<Data>();
        destroyDataList = new List<DestroyData>();
        nameDataList = new List<NameData>();
        NameDataInit();
    }
    void Start()
    {
    }
    void UpData()
    {
    }

    public void SetPathList(string _type, string _path)
    {
        if (String.IsNullOrEmpty(_type) || String.IsNullOrEmpty(_path))
        {
            return;
        }
        if (!_type.Contains("file://"))
        {
            _type = StartScript.WindowsToIOS(_type).Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
        }
        if (!_path.Contains("file://"))
        {
            _path = StartScript.WindowsToIOS(_path).Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
        }
        if (_path.Length > 1)
        {
            if (_path.Substring(0, 1) == "/" || _path.Substring(0, 1) == "\\")
            {
                _path = _path.Substring(1, _path.Length - 1);
            }
        }

        if (!_path.Contains("_prefab.unity3d"))
        {
            if (pathDic.ContainsKey(_type))
            {
                pathDic[_type] = _path;
            }
            else
            {
                pathDic.Add(_type, _path);
            }
        }
    }
    /// <summary>
    /// Despite its name, this removes the entry. It normalizes the key the same way SetPathList
    /// does, so it matches keys that SetPathList stored.
    /// </summary>
    public void GetPathList(string _type)
    {
        if (!_type.Contains("file://"))
        {
            _type = StartScript.WindowsToIOS(_type).Replace(StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
        }
        if (pathDic.ContainsKey(_type))
        {
            pathDic.Remove(_type);
        }
    }
    /// <summary>
    /// First adds entries for children of ParentObj that have no entry yet, using OBJ.objPath or
    /// fbxObj.productId, and skips children with neither component. It then overwrites arData.txt
    /// with the whole of pathDic, including keys whose objects are no longer present.
    /// </summary>
    public void SetJson()
    {
        dataList.Clear();
        foreach (Transform i in GameObject.Find("ParentObj").transform)
        {
            if (!pathDic.ContainsKey(StartScript.GetUUID(i.gameObject)))
            {
                if (i.gameObject.GetComponent<OBJ>() != null)
                {
                    SetPathList(StartScript.GetUUID(i.gameObject), i.gameObject.GetComponent<OBJ>().objPath);
                }
                else if (i.gameObject.GetComponent<fbxObj>() != null)
                {
                    SetPathList(StartScript.GetUUID(i.gameObject), i.gameObject.GetComponent<fbxObj>().productId);
                }
            }
        }

        Data data;
        foreach (KeyValuePair<string, string> pair in pathDic)
        {
            data = new Data();
            data.type = pair.Key;
            data.path = pair.Value;
            dataList.Add(data);
        }
        if (!Directory.Exists(EditProjectUI.btn_path + "Data"))
            Directory.CreateDirectory(EditProjectUI.btn_path + "Data");
        File.WriteAllText(EditProjectUI.btn_path + "Data/arData.txt", JsonMapper.ToJson(dataList));
    }

    /// <summary>
    /// The file's entries pass through SetPathList, so they are normalized again. Keys already in
    /// pathDic that are not in the file are kept.
    /// </summary>
    public void GetJson()
    {
        dataList.Clear();
        if (File.Exists(EditProjectUI.btn_path + "Data/arData.txt"))
        {
            string txt = File.ReadAllText(EditProjectUI.btn_path + "Data/arData.txt", System.Text.Encoding.UTF8);
            dataList = JsonMapper.ToObject<List<Data>>(txt);
            for (int i = 0; i < dataList.Count; i++)
            {
                SetPathList(dataList[i].type, dataList[i].path);
            }
        }
    }
    /// <summary>
    /// Rewrites DestroyData.txt from the in-memory list. After GetDestroyData has emptied that
    /// list, the next call overwrites the file with only the new entry.
    /// </summary>
    public void AddDestroy(string _texturepath, string _zippath)
    {

        if (!Directory.Exists(EditProjectUI.btn_path + "Data"))
            Directory.CreateDirectory(EditProjectUI.btn_path + "Data");

        destroyDataList.Add(new DestroyData(_texturepath, _zippath));
        File.WriteAllText(EditProjectUI.btn_path + "Data/DestroyData.txt", JsonMapper.ToJson(destroyDataList));
    }

    /// <summary>
    /// Replaces the list with the file's contents, deletes each listed file that exists, and
    /// removes the entry. The file itself is not rewritten here.
    /// </summary>
    public void GetDestroyData()
    {
        if (destroyDataList != null)
        {
            destroyDataList.Clear();
        }
        else
        {
            destroyDataList = new List<DestroyData>();
        }
        if (File.Exists(EditProjectUI.btn_path + "Data/DestroyData.txt"))
        {
            string txt = File.ReadAllText(EditProjectUI.btn_path + "Data/DestroyData.txt", System.Text.Encoding.UTF8);
            destroyDataList = JsonMapper.ToObject<List<DestroyData>>(txt);
            for (int i = 0; i < destroyDataList.Count; i++)
            {
                if (File.Exists(destroyDataList[i].texturepath))
                {
                    File.Delete(destroyDataList[i].texturepath);
                    // The texture path is dropped from xml_to_scene.dirss only when the file was
                    // actually found and deleted.
                    xml_to_scene.dirss.Remove(destroyDataList[i].texturepath);
                }

                if (File.Exists(destroyDataList[i].zippath))
                {
                    File.Delete(destroyDataList[i].zippath);
                }
                // Removing at i and then decrementing keeps the loop at index 0, so every entry is
                // processed and the list ends empty.
                destroyDataList.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// The key is the text before the first dot, so "chair.fbx" and "chair.obj.bak" both become
    /// "chair". The first matching entry is updated. If none matches, i ends equal to Count and a
    /// new entry is added. The file is rewritten on each call.
    /// </summary>
    public void SetName(string name, string objName)
    {
        int i = 0;
        string _name = objName.Split('.')[0];
        for (; i < nameDataList.Count; i++)
        {
            if (nameDataList[i].objName == _name)
            {
                nameDataList[i].cnName = name;
                nameDataList[i].objName = _name;
                break;
            }
        }
        if (i == nameDataList.Count)
        {
            NameData data = new NameData();
            data.cnName = name;
            data.objName = _name;
            nameDataList.Add(data);
        }
        if (!Directory.Exists(EditProjectUI.btn_path + "Data"))
            Directory.CreateDirectory(EditProjectUI.btn_path + "Data");
        File.WriteAllText(EditProjectUI.btn_path + "Data/nameData.txt", JsonMapper.ToJson(nameDataList));
    }
    /// <summary>
    /// Compares against the stored key exactly, so callers must pass the name without its
    /// extension. Returns an empty string when there is no match.
    /// </summary>
    public string GetName(string name)
    {
        foreach (NameData i in nameDataList)
        {
            if (i.objName == name)
            {
                return i.cnName;
            }
        }
        return string.Empty;
    }
    //获取名字分组字典
    public void NameDataInit()
    {
        // Runs from Awake, so it reads btn_path as it is when this component wakes. A missing file
        // leaves the list empty.
        nameDataList.Clear();
        if (File.Exists(EditProjectUI.btn_path + "Data/nameData.txt"))
        {
            string txt = File.ReadAllText(EditProjectUI.btn_path + "Data/nameData.txt", System.Text.Encoding.UTF8);
            nameDataList = JsonMapper.ToObject<List<NameData>>(txt);
        }
    }


    //噪点云抽稀
    public void SetNoisyJson()
    {
        noisyDataList.Clear();
        Data data;
        foreach (KeyValuePair<string, string> pair in noisyPathDic)
        {
            data = new Data();
            data.type = pair.Key;
            data.path = pair.Value;
            noisyDataList.Add(data);
        }
        if (!Directory.Exists(EditProjectUI.btn_path + "Data"))
            Directory.CreateDirectory(EditProjectUI.btn_path + "Data");
        File.WriteAllText(EditProjectUI.btn_path + "Data/NoisyData.txt", JsonMapper.ToJson(noisyDataList));
    }

    public void GetNoisyJson()
    {
        // This local list hides the field, so the stored noisy list is not changed. It passes
        // save=false so that loading does not rewrite the file once per entry.
        List<Data> dataList = new List<Data>();
        if (File.Exists(EditProjectUI.btn_path + "Data/NoisyData.txt"))
        {
            string txt = File.ReadAllText(EditProjectUI.btn_path + "Data/NoisyData.txt", System.Text.Encoding.UTF8);
            dataList = JsonMapper.ToObject<List<Data>>(txt);
            for (int i = 0; i < dataList.Count; i++)
            {
                SetNoisyPathList(dataList[i].type, dataList[i].path, false);
            }
        }

    }

    /// <summary>
    /// Unlike SetPathList, the key and value are stored as given, without path normalization.
    /// </summary>
    public void SetNoisyPathList(string _type, string _value, bool save = true)
    {
        if (noisyPathDic.ContainsKey(_type))
        {
            noisyPathDic[_type] = _value;
        }
        else
        {
            noisyPathDic.Add(_type, _value);
        }
        if (save)
        {
            SetNoisyJson();
        }
    }

    /// <summary>
    /// Empty pieces are dropped, so "a&amp;|nb&amp;|n" gives ["a","b"]. An unknown key gives an
    /// empty array.
    /// </summary>
    public string[] GetNoisyPathList(string _type)
    {
        if (noisyPathDic.ContainsKey(_type))
        {
            return noisyPathDic[_type].Split(new string[] { "&|n" }, StringSplitOptions.RemoveEmptyEntries);
        }
        return new string[0];
    }
    /// <summary>
    /// _isbo is not read; the result only reports whether the key exists.
    /// </summary>
    public bool GetNoisyPathList(string _type, bool _isbo)
    {
        if (noisyPathDic.ContainsKey(_type))
        {
            return true;
        }
        return false;
    }




    /// <summary>
    /// The field names type and path become the JSON keys in arData.txt and NoisyData.txt.
    /// </summary>
    class Data
    {
        public string type = null;
        public string path = null;
    }

    class DestroyData
    {
        public DestroyData(string _texturepath, string _zippath)
        {
            texturepath = _texturepath;
            zippath = _zippath;
        }
        /// <summary>
        /// The parameterless constructor lets JsonMapper.ToObject create entries when reading
        /// DestroyData.txt.
        /// </summary>
        public DestroyData()
        {
        }

        public string texturepath = null;
        public string zippath = null;
    }
    /// <summary>
    /// cnName is the display name and objName is the extension-less key that SetName builds.
    /// </summary>
    public class NameData
    {
        public string cnName = null;
        public string objName = null;
    }
}
