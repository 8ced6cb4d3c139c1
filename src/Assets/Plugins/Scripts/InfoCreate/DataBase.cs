/*
 * Loads a category tree of goods labels from a web service and keeps it in typeStrDic, keyed by
 * category name, for UI code to read. Start builds the endpoint URLs from EditProjectUI.url_ip and
 * GetTable entries, then SetToken waits for an auth token and starts SetVersiont. SetVersiont asks
 * SetGoodsTypes for the range and id of the AR or VR root node and posts that range to the labels
 * endpoint. For each returned child of the root, SetGoodsLable repeats the lookup for that child's
 * code and collects its children's label names. SetGoodsTypes writes the shared startInt, endInt
 * and parentId, so each lookup must finish before its values are read.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class DataBase : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null until this component has woken; if several instances exist,
    /// the last to wake wins.
    /// </summary>
    public static DataBase Instance;

    /// <summary>
    /// Category name to the label groups found under it, filled by SetVersiont; a repeated name
    /// replaces the earlier list.
    /// </summary>
    public Dictionary<string, List<LableContent>> typeStrDic;
    /// <summary>
    /// Scratch list filled by SetGoodsLable; SetVersiont stores the reference in typeStrDic and
    /// then a new list replaces this field, so each dictionary entry keeps its own list.
    /// </summary>
    List<LableContent> strList = new List<LableContent>();
    

    public Dictionary<string, List<DataContent>> parentDict = new Dictionary<string, List<DataContent>>();
    List<DataContent> dataList = new List<DataContent>();

    private string dataUrl = string.Empty;
    private string downUrl = string.Empty;
    private string goodUrl = string.Empty;
    /// <summary>
    /// Static copy of the server address, set in Start before the endpoint URLs are built from it.
    /// </summary>
    public static string url;

    public float loadPro;

    /// <summary>
    /// Range bounds from the most recent SetGoodsTypes reply, shared by every lookup; a failed
    /// lookup resets both to 0.
    /// </summary>
    private static int startInt;
    private static int endInt;
    /// <summary>
    /// Category id from the most recent SetGoodsTypes reply; the nested lookups in SetGoodsLable
    /// overwrite it.
    /// </summary>
    private int parentId;

    /// <summary>
    /// Appended to the end of every request URL; SetToken polls until it is non-empty.
    /// </summary>
    public string token;
    
    private string strInit;

    private Texture2D texture;

    private DataContent dataTest;

 

    void Awake()
    {
        Instance = GetComponent<DataBase>();
        typeStrDic = new Dictionary<string, List<LableContent>>();
    }

    // Use this for initialization
    void Start()
    {
        // dataUrl serves both the root and the child label queries, while downUrl serves the node
        // range lookup.
        url =EditProjectUI.url_ip;
        dataUrl = url + GetTable.GetGame("url_goods_lables");
        downUrl = url + GetTable.GetGame("url_goods_types");
        goodUrl = EditProjectUI.url_ip + GetTable.GetGame("url_goods_category");
        StartCoroutine( SetToken());
    }

    // Update is called once per frame
    void Update()
    {
    }

    public delegate void DataEventHandler(string name);
    public static event DataEventHandler DataObjEvent;
    /// <summary>
    /// Passes name to every DataObjEvent subscriber; with no subscriber it only logs.
    /// </summary>
    public void OnNumChanged(string name)
    {

        if (DataObjEvent != null)
        {
            DataObjEvent(name);
        }
        else
        {
            Debug.Log("没有");
        }
    }

    /// <summary>
    /// Waits one frame, then polls Token.Instance until it returns a non-empty token, and only then
    /// starts loading.
    /// </summary>
    IEnumerator SetToken()
    {
        yield return 1;
        while (string.IsNullOrEmpty(token))
            token = Token.Instance.GetToken();
        StartCoroutine( SetVersiont());

    }

    /// <summary>
    /// Chooses the root node by EditProjectUI.is_ar, fetches the records in that node's range, and
    /// stores the label groups of every direct child under the child's categoryName.
    /// </summary>
    IEnumerator SetVersiont()
    {
        strInit = "";
        if (EditProjectUI.is_ar)
        {
            yield return StartCoroutine( SetGoodsTypes("ar_node"));
        }
        else if (!EditProjectUI.is_ar)
        {
            yield return StartCoroutine( SetGoodsTypes("vr_node"));
        }

        // Copied right away because SetGoodsLable calls SetGoodsTypes again, which replaces
        // parentId.
        int _parentId = parentId;
        if (startInt == 0 && endInt == 0)
        {
            yield return 1;
        }
        WWWForm form = new WWWForm();
        // The bounds are sent one step inward: a reply with start 10 and end 20 asks for 11
        // through 19.
        form.AddField("start", startInt + 1);
        form.AddField("end", endInt - 1);
        WWW www = new WWW(dataUrl + token, form);
        while (!www.isDone) { yield return 1; }
        if (www.error == null)
        {
            strInit = www.text;
            JsonData dataJD = JsonMapper.ToObject(strInit);
            JsonData data = dataJD["data"];
            for (int i = 0; i < data.Count; i++)
            {
                // Only records whose parentId equals the root id become top-level categories.
                if (int.Parse(data[i]["parentId"].ToString()) == _parentId)
                {
                    strList = new List<LableContent>();
                    // Waits for the child's labels to finish, because they land in strList, which
                    // is stored just below.
                    yield return StartCoroutine( SetGoodsLable(data[i]["categoryCode"].ToString(), int.Parse(data[i]["categoryId"].ToString())));
                    if (!typeStrDic.ContainsKey(data[i]["categoryName"].ToString()))
                    {
                        typeStrDic.Add(data[i]["categoryName"].ToString(), strList);
                    }
                    else
                    {
                        typeStrDic[data[i]["categoryName"].ToString()] = strList;
                    }
                }
            }
            // Runs once, after all categories are stored, and only when an EnvironmentObjUI
            // exists.
            if(null != EnvironmentObjUI.Instance)
            {
                EnvironmentObjUI.Instance.Init();
            }

            yield return strInit;
        }
        else if (www.error != null)
        {
            // On a network error it logs and starts SetVersiont again, repeating the whole load
            // from the node lookup.
            Debug.Log(www.url + "," + www.error);
            StartCoroutine( SetVersiont());
        }
    }

    /// <summary>
    /// Looks up the range for _code, fetches the records in it, and adds one LableContent to
    /// strList for each record whose parentId equals _parentId.
    /// </summary>
    IEnumerator SetGoodsLable(string _code, int _parentId)
    {
        strInit = "";
        strList = new List<LableContent>();
        yield return StartCoroutine( SetGoodsTypes(_code));
        if (startInt == 0 && endInt == 0)
        {
            yield return 1;
        }
        WWWForm form = new WWWForm();
        form.AddField("start", startInt + 1);
        form.AddField("end", endInt - 1);
        WWW www = new WWW(dataUrl + token, form);
        while (!www.isDone) { yield return 1; }
        if (www.error != null)
        {
            Debug.Log(www.url + "," + www.error);
            yield break;
        }
        strInit = www.text;
        JsonData dataJD = JsonMapper.ToObject(strInit);
        // A reply that is not an object with a non-null "data" ends the coroutine with strList
        // empty, so the caller stores an empty list for that category.
        if (!dataJD.IsObject || !((IDictionary)dataJD).Contains("data") || dataJD["data"] == null) yield break;
        JsonData data = dataJD["data"];
        for (int i = 0; i < data.Count; i++)
        {
            if (int.Parse(data[i]["parentId"].ToString()) == _parentId)
            {
                LableContent lablec = new LableContent();
                JsonData lableData = data[i]["lables"];
                lablec.CategoryName = data[i]["categoryName"].ToString();
                List<string> lableStrList = new List<string>();
                lablec.CategoryId = data[i]["categoryId"].ToString();
                // Each entry in the record's "lables" array contributes its labelName string, in
                // reply order.
                for (int j = 0; j < lableData.Count; j++)
                {
                    lableStrList.Add(lableData[j]["labelName"].ToString());
                }
                lablec.LableList = lableStrList;
                strList.Add(lablec);
            }
        }
        yield return strInit;
    }

    /// <summary>
    /// Posts _code and reads data.start, data.end and data.categoryId into the shared fields; on a
    /// network error the bounds become 0 and parentId keeps its old value.
    /// </summary>
    IEnumerator SetGoodsTypes(string _code)
    {
        WWWForm form = new WWWForm();
        form.AddField("code", _code);
        WWW www = new WWW(downUrl + token, form);
        while (!www.isDone) { yield return 1; }
        if (www.error == null)
        {
            strInit = www.text;
            JsonData dataJD = JsonMapper.ToObject(strInit);
            JsonData data = dataJD["data"];
            startInt = int.Parse(data["start"].ToString());
            endInt = int.Parse(data["end"].ToString());
            parentId = int.Parse(data["categoryId"].ToString());
            yield return null;
        }
        else
        {
            startInt = 0;
            endInt = 0;
        }
    }

    public void GetData(string nowName)
    {

    }

    /// <summary>
    /// Reads the whole file at _path into a byte array sized from the stream length; FileMode.Open
    /// makes a missing file throw.
    /// </summary>
    private byte[] SetByte(string _path)
    {
        byte[] bt = null;
        using (FileStream fs = new FileStream(_path, FileMode.Open))
        {
            string str = "";
            string fileName = "";
            foreach (char s in fs.Name)
            {
                if (s.ToString() != @"\")//这个就是反斜杠 : '\'
                {
                    str += s;
                }
                else
                {
                    fileName = str;
                    str = null;
                }
            }
            bt = new byte[fs.Length];
            fs.Read(bt, 0, bt.Length);
            fs.Close();
            return bt;
        }
    }

    //*****************************************

    public class LableContent
    {
        private string categoryName;//标签类型
        private string categoryId;//标签类型ID
        /// <summary>
        /// Starts empty; SetGoodsLable replaces it with the collected label names.
        /// </summary>
        private List<string> lableList = new List<string>();


        public LableContent()
        {

        }

        public List<string> LableList {
            get { return lableList; }
            set { lableList = value; }
        }
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

        public string CategoryId {
            get { return categoryId; }
            set { categoryId = value; }
        }
    }

    public static string UnicodeToGB(string text)
    {
        string t = text;
        // \w also matches letters beyond hex digits, and Convert.ToInt32 with base 16 throws on
        // those.
        MatchCollection mc = Regex.Matches(t, @"\\u([\w]{4})");
        if (mc != null && mc.Count > 0)
        {
            foreach (Match m2 in mc)
            {
                string v = m2.Value;
                string word = v.Substring(2);
                byte[] codes = new byte[2];
                int code = System.Convert.ToInt32(word.Substring(0, 2), 16);
                int code2 = System.Convert.ToInt32(word.Substring(2), 16);
                // The low byte goes first because Encoding.Unicode is little-endian UTF-16.
                codes[0] = (byte)code2;
                codes[1] = (byte)code;
                t = t.Replace(v, System.Text.Encoding.Unicode.GetString(codes));
            }
        }
        else
        {

        }
        return t;
    }
    //*****************************************
}

/// <summary>
/// Holds an item's id, name, image, paths and class names; the constructor does not set Image_path
/// or Texture, which are only set through their properties.
/// </summary>
public class DataContent
{
    private int id;
    private string name;
    private string image;
    private string image_path;
    private Texture2D texture;
    private string model_path;
    private string texture_path;
    private string file_name;
    private string now_class;
    private string parent_class;
    private string style_class;

    public DataContent()
    {

    }

    public DataContent(int _id,
        string _name, string _image,
        string _model_path, string _texture_path, string _file_name,
        string _now_class, string _parent_class, string _style_class)
    {
        id = _id;
        name = _name;
        image = _image;
        model_path = _model_path;
        texture_path = _texture_path;
        file_name = _file_name;
        now_class = _now_class;
        parent_class = _parent_class;
        style_class = _style_class;
    }
    

    public int Id
    { get { return id; } set { id = value; } }

    public string Name
    { get { return name; } set { name = value; } }

    public string Image {
        get { return image; }
        set { image = value; }
    }

    public string Image_path
    {
        get { return image_path; }
        set { image_path = value; }
    }

    public Texture2D Texture {
        get { return texture; }
        set { texture = value; }
    }

    public string Model_path {
        get { return model_path; }
        set { model_path = value; }
    }

    public string Texture_path {
        get { return texture_path; }
        set { texture_path = value; }
    }

    public string File_name
    {
        get { return file_name; }
        set { file_name = value; }
    }

    public string Now_class {
        get { return now_class; }
        set { now_class = value; }
    }

    public string Parent_class {
        get { return parent_class; }
        set { parent_class = value; }
    }

    public string Style_class {
        get { return style_class; }
        set { style_class = value; }
    }

    /// <summary>
    /// Logs each field except image_path and texture.
    /// </summary>
    public void GetData()
    {
        Debug.Log("ID = " + id);
        Debug.Log("Name = " + name);
        Debug.Log("Image = " + image);
        Debug.Log("Model_path = " + model_path);
        Debug.Log("Texture_path = " + texture_path);
        Debug.Log("File_name = " + file_name);
        Debug.Log("Now_class = " + now_class);
        Debug.Log("Parent_class = " + parent_class);
        Debug.Log("Style_class = " + style_class);
    }
}
