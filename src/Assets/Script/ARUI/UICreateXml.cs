/*
 * Keeps an XML settings file at filepath in step with in-memory objects: a root "transforms"
 * element holds an "Identify" element for recognition settings and "obj" elements for UI items,
 * each item mirrored by an xmlData and indexed by Name in typeXmlDataList. createXml writes a
 * starter file when none exists and otherwise loads it through showXml, which fills
 * typeXmlDataList and _identifyData. UpdateXml reloads the file, copies one xmlData into the
 * matching obj or appends a new one, copies _identifyData into Identify when it is set, and saves;
 * deleteXml removes an obj by Name. Every read and write goes through a Set or Get helper that
 * matches child elements by tag name, so element order inside the file carries no meaning. The
 * single shared instance comes from CreateInstance and is dropped by DestoryXml.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using LitJson;

public class UICreateXml
{
    /// <summary>
    /// Shared instance handed out by CreateInstance; null until the first request and again after
    /// DestoryXml.
    /// </summary>
    private static UICreateXml Instance = null;
    /// <summary>
    /// Creates the instance on the first call and returns that same object on later calls, so
    /// typeXmlDataList, _identifyData and filepath are shared by every caller until DestoryXml
    /// clears it.
    /// </summary>
    public static UICreateXml CreateInstance()
    {
        if (Instance == null)
        {
            Instance = new UICreateXml();
        }
        return Instance;
    }
    /// <summary>
    /// Computed once, when the instance is constructed, from EditProjectUI.btn_path at that moment;
    /// a later change to btn_path is only picked up after DestoryXml and a fresh CreateInstance.
    /// Every load and save in this class uses this path.
    /// </summary>
    public string filepath = EditProjectUI.btn_path + "UICreate.xml";
    /// <summary>
    /// showXml and UpdateXml search this list linearly by Name and either refresh the matching
    /// entry or add a new one. deleteXml does not touch it, so entries for removed obj elements
    /// stay until the instance is dropped.
    /// </summary>
    public List<typeXmlData> typeXmlDataList = new List<typeXmlData>();

    /// <summary>
    /// Cache entry pairing an item's Name and Type with the xmlData read from or written to its obj
    /// element.
    /// </summary>
    public class typeXmlData
    {
        string type;
        xmlData xmlDa;
        string name;
        public string Type
        {
            set { type = value; }
            get { return type; }
        }
        public xmlData XmlDa
        {
            set { xmlDa = value; }
            get { return xmlDa; }
        }
        public string Name
        {
            set { name = value; }
            get { return name; }
        }
    }
    /// <summary>
    /// Last xmlData passed to UpdateXml that matched an existing obj; it is assigned only there.
    /// </summary>
    public xmlData _xmlData;
    /// <summary>
    /// Recognition settings read by showXml and written into the Identify element by UpdateXml;
    /// while it is null, UpdateXml leaves Identify unchanged. showXml replaces it with a new object
    /// on each load.
    /// </summary>
    public IdentifyData _identifyData;

    /// <summary>
    /// In-memory form of one obj element: SetInitXml and SetXml write its fields into the element
    /// and GetXml reads them back, matching child tags and attributes by name. Unset fields keep C#
    /// defaults, so a new instance writes zero vectors, "0" for the numbers and "False" for
    /// playType.
    /// </summary>
    public class xmlData
    {
        string name;
        string buttonName;
        int siblingIndex;
        string photographToggle;
        string cameraToggle;
        string restorationToggle;
        string parent;
        int childCount;
        Vector3 position;
        string uuid;
        Vector3 scale;
        Vector2 size;
        string type;
        bool playType;
        float volumeValue;
        string path;
        string buttonPath;
        public string Name
        {
            set { name = value; }
            get { return name; }
        }
        public string ButtonName
        {
            set { buttonName = value; }
            get { return buttonName; }
        }

        public int SiblingIndex
        {
            set { siblingIndex = value; }
            get { return siblingIndex; }
        }
        public string PhotographToggle
        {
            set { photographToggle = value; }
            get { return photographToggle; }
        }
        public string CameraToggle
        {
            set { cameraToggle = value; }
            get { return cameraToggle; }
        }
        public string RestorationToggle
        {
            set { restorationToggle = value; }
            get { return restorationToggle; }
        }
        public string Parent
        {
            set { parent = value; }
            get { return parent; }
        }
        public int ChildCount
        {
            set { childCount = value; }
            get { return childCount; }
        }
        public Vector3 Position
        {
            set { position = value; }
            get { return position; }
        }
        public string Uuid
        {
            set { uuid = value; }
            get { return uuid; }
        }
        public Vector3 Scale
        {
            set { scale = value; }
            get { return scale; }
        }
        public Vector2 Size
        {
            set { size = value; }
            get { return size; }
        }
        public string Type
        {
            set { type = value; }
            get { return type; }
        }
        public bool PlayType
        {
            set { playType = value; }
            get { return playType; }
        }
        public float VolumeValue
        {
            set { volumeValue = value; }
            get { return volumeValue; }
        }
        public string Path
        {
            set { path = value; }
            get { return path; }
        }
        public string ButtonPath
        {
            set { buttonPath = value; }
            get { return buttonPath; }
        }
    }

    /// <summary>
    /// In-memory form of the Identify element: SetIdentifyXml writes it into the Cameramode,
    /// IdentifyTexture and IdentifyObj children and GetIdentifyXml reads it back. The vectors are
    /// stored as x, y and z attributes, the strings as element text.
    /// </summary>
    public class IdentifyData
    {
        int cameramode;
        string identifyTexture_uuid;
        string identifyTexture_path;
        string identifyTexture_name;
        string identifyObj_uuid;
        string identifyObj_path;
        string identifyObj_name;
        Vector3 identifyObj_Pos;
        Vector3 identifyObj_Scale;
        Vector3 identifyObj_Rot;
        public int Cameramode
        {
            set { cameramode = value; }
            get { return cameramode; }
        }
        public string IdentifyTexture_uuid
        {
            set { identifyTexture_uuid = value; }
            get { return identifyTexture_uuid; }
        }
        public string IdentifyTexture_path
        {
            set { identifyTexture_path = value; }
            get { return identifyTexture_path; }
        }
        public string IdentifyTexture_name
        {
            set { identifyTexture_name = value; }
            get { return identifyTexture_name; }
        }
        public string IdentifyObj_uuid
        {
            set { identifyObj_uuid = value; }
            get { return identifyObj_uuid; }
        }
        public string IdentifyObj_path
        {
            set { identifyObj_path = value; }
            get { return identifyObj_path; }
        }
        public string IdentifyObj_name
        {
            set { identifyObj_name = value; }
            get { return identifyObj_name; }
        }
        public Vector3 IdentifyObj_Pos
        {
            set { identifyObj_Pos = value; }
            get { return identifyObj_Pos; }
        }
        public Vector3 IdentifyObj_Scale
        {
            set { identifyObj_Scale = value; }
            get { return identifyObj_Scale; }
        }
        public Vector3 IdentifyObj_Rot
        {
            set { identifyObj_Rot = value; }
            get { return identifyObj_Rot; }
        }
    }

    /// <summary>
    /// Scratch out-targets for the TryParse calls in the Get helpers; they are overwritten on every
    /// parse and hold nothing meaningful between calls.
    /// </summary>
    private int varInt;
    private float varFloat;
    private bool varBool;


    /// <summary>
    /// XML文件
    /// </summary>
    public void createXml()
    {
        // A missing file gets a starter layout; an existing one is only read, so this method never
        // overwrites a file. The new-file branch does not fill typeXmlDataList or _identifyData,
        // so _identifyData stays null until showXml runs.
        if (!File.Exists(filepath))
        {

            XmlDocument xmlDoc = new XmlDocument();

            // The root must be named transforms; every other method finds it by that name.
            XmlElement transformsNodeList = xmlDoc.CreateElement("transforms");
            transformsNodeList.AppendChild(SetIdentifyInitXml(xmlDoc));
            // Passing null makes SetInitXml build a blank obj from a default xmlData; showXml
            // skips it because its Name reads back empty, and UpdateXml with a non-null name will
            // overwrite it.
            transformsNodeList.AppendChild(SetInitXml(xmlDoc, null));
            xmlDoc.AppendChild(transformsNodeList);
            xmlDoc.Save(filepath);

        }
        else
        {
            showXml();
        }
    }

    /// <summary>
    /// 识别模式初始化
    /// </summary>
    public XmlElement SetIdentifyInitXml(XmlDocument xmlDoc)
    {
        // Builds a detached Identify element with Cameramode type "1", both uuid elements "1",
        // empty path and name texts, an empty IdentifyObj type attribute, and the same fixed
        // string on every x, y and z of Pos, Scale and Rot. The caller must append the returned
        // element; it belongs to xmlDoc but is not yet in its tree.
        XmlElement IdentifyNodeList = xmlDoc.CreateElement("Identify");

        XmlElement CameramodeList = xmlDoc.CreateElement("Cameramode");
        CameramodeList.SetAttribute("type", "1");

        //识别图配置
        XmlElement IdentifyTextureNodeList = xmlDoc.CreateElement("IdentifyTexture");
        XmlElement IdentifyTexture_uuid = xmlDoc.CreateElement("IdentifyTexture_uuid"); IdentifyTexture_uuid.InnerText = "1";
        XmlElement IdentifyTexture_path = xmlDoc.CreateElement("IdentifyTexture_path"); IdentifyTexture_path.InnerText = string.Empty;
        XmlElement IdentifyTexture_name = xmlDoc.CreateElement("IdentifyTexture_name"); IdentifyTexture_name.InnerText = string.Empty;
        //识别要素配置
        XmlElement IdentifyObjNodeList = xmlDoc.CreateElement("IdentifyObj");
        IdentifyObjNodeList.SetAttribute("type", string.Empty);
        XmlElement IdentifyObjUUID = xmlDoc.CreateElement("IdentifyObj_uuid"); IdentifyObjUUID.InnerText = "1";
        XmlElement IdentifyObj_path = xmlDoc.CreateElement("IdentifyObj_path"); IdentifyObj_path.InnerText = string.Empty;
        XmlElement IdentifyObj_name = xmlDoc.CreateElement("IdentifyObj_name"); IdentifyObj_name.InnerText = string.Empty;
        XmlElement IdentifyObj_Pos = xmlDoc.CreateElement("IdentifyObj_Pos");
        IdentifyObj_Pos.SetAttribute("x", "-0.01f");
        IdentifyObj_Pos.SetAttribute("y", "-0.01f");
        IdentifyObj_Pos.SetAttribute("z", "-0.01f");
        XmlElement IdentifyObj_Scale = xmlDoc.CreateElement("IdentifyObj_Scale");
        IdentifyObj_Scale.SetAttribute("x", "-0.01f");
        IdentifyObj_Scale.SetAttribute("y", "-0.01f");
        IdentifyObj_Scale.SetAttribute("z", "-0.01f");
        XmlElement IdentifyObj_Rot = xmlDoc.CreateElement("IdentifyObj_Rot");
        IdentifyObj_Rot.SetAttribute("x", "-0.01f");
        IdentifyObj_Rot.SetAttribute("y", "-0.01f");
        IdentifyObj_Rot.SetAttribute("z", "-0.01f");

        // Children are appended in a different order from their creation; the readers look them up
        // by tag name, so the order carries no meaning.
        IdentifyTextureNodeList.AppendChild(IdentifyTexture_path);
        IdentifyTextureNodeList.AppendChild(IdentifyTexture_name);
        IdentifyTextureNodeList.AppendChild(IdentifyTexture_uuid);
        IdentifyObjNodeList.AppendChild(IdentifyObj_path);
        IdentifyObjNodeList.AppendChild(IdentifyObj_name);
        IdentifyObjNodeList.AppendChild(IdentifyObj_Pos);
        IdentifyObjNodeList.AppendChild(IdentifyObjUUID);
        IdentifyObjNodeList.AppendChild(IdentifyObj_Scale);
        IdentifyObjNodeList.AppendChild(IdentifyObj_Rot);

        IdentifyNodeList.AppendChild(CameramodeList);
        IdentifyNodeList.AppendChild(IdentifyObjNodeList);
        IdentifyNodeList.AppendChild(IdentifyTextureNodeList);

        return IdentifyNodeList;
    }
    /// <summary>
    /// 保存识别模式相关配置
    /// </summary>
    private void SetIdentifyXml(XmlElement _xmlNodeList)
    {
        //<Cameramode type="0" />
        if (_xmlNodeList.Name.Contains("Cameramode"))
        {
            // Called by UpdateXml once per direct child of Identify: Cameramode carries its value
            // in the type attribute, while IdentifyObj and IdentifyTexture hold one element per
            // field. It requires _identifyData to be non-null, which UpdateXml checks first.
            _xmlNodeList.SetAttribute("type", _identifyData.Cameramode.ToString());
        }
        else
        {
            // Each child is matched by tag name and unknown tags are left untouched; IdentifyObj
            // and IdentifyTexture share this one switch because their child tags do not overlap.
            foreach (XmlElement xml in _xmlNodeList)
            {
                switch (xml.Name)
                {
                    case "IdentifyTexture_uuid":
                        xml.InnerText = _identifyData.IdentifyTexture_uuid;
                        break;
                    case "IdentifyTexture_path":
                        xml.InnerText = _identifyData.IdentifyTexture_path;
                        break;
                    case "IdentifyTexture_name":
                        xml.InnerText = _identifyData.IdentifyTexture_name;
                        break;
                    case "IdentifyObj_uuid":
                        xml.InnerText = _identifyData.IdentifyObj_uuid;
                        break;
                    case "IdentifyObj_path":
                        xml.InnerText = _identifyData.IdentifyObj_path;
                        break;
                    case "IdentifyObj_name":
                        xml.InnerText = _identifyData.IdentifyObj_name;
                        break;
                    case "IdentifyObj_Pos":
                        // float.ToString uses the current culture, as does float.TryParse in
                        // GetIdentifyXml, so a file reads back the same values only under a
                        // culture with the same decimal separator.
                        xml.SetAttribute("x", _identifyData.IdentifyObj_Pos.x.ToString());
                        xml.SetAttribute("y", _identifyData.IdentifyObj_Pos.y.ToString());
                        xml.SetAttribute("z", _identifyData.IdentifyObj_Pos.z.ToString());
                        break;
                    case "IdentifyObj_Scale":
                        xml.SetAttribute("x", _identifyData.IdentifyObj_Scale.x.ToString());
                        xml.SetAttribute("y", _identifyData.IdentifyObj_Scale.y.ToString());
                        xml.SetAttribute("z", _identifyData.IdentifyObj_Scale.z.ToString());
                        break;
                    case "IdentifyObj_Rot":
                        xml.SetAttribute("x", _identifyData.IdentifyObj_Rot.x.ToString());
                        xml.SetAttribute("y", _identifyData.IdentifyObj_Rot.y.ToString());
                        xml.SetAttribute("z", _identifyData.IdentifyObj_Rot.z.ToString());
                        break;
                    default:
                        break;
                }
            }
        }
    }
    /// <summary>
    /// 读取识别模式相关配置
    /// </summary>
    private void GetIdentifyXml(XmlElement _xmlNodeList)
    {

        // Counterpart of SetIdentifyXml, called by showXml once per direct child of Identify,
        // filling the _identifyData that showXml has just created.
        if (_xmlNodeList.Name.Contains("Cameramode"))
        {
            // int.Parse throws if the type attribute is missing or not an integer, whereas every
            // other number in this method is read with TryParse and skipped on failure.
            _identifyData.Cameramode = int.Parse(_xmlNodeList.GetAttribute("type"));
        }

        // Runs for every child, including Cameramode, which createXml writes without child
        // elements, so the loop does nothing for it.
        foreach (XmlElement xml in _xmlNodeList)
        {
            switch (xml.Name)
            {
                case "IdentifyTexture_path":
                    _identifyData.IdentifyTexture_path = xml.InnerText;
                    break;
                case "IdentifyTexture_uuid":
                    _identifyData.IdentifyTexture_uuid = xml.InnerText;
                    break;
                case "IdentifyTexture_name":
                    _identifyData.IdentifyTexture_name = xml.InnerText;
                    break;
                case "IdentifyObj_path":
                    _identifyData.IdentifyObj_path = xml.InnerText;
                    break;
                case "IdentifyObj_name":
                    _identifyData.IdentifyObj_name = xml.InnerText;
                    break;
                case "IdentifyObj_Pos":
                    // The components are read in order: x builds (x, 0, 0), y keeps x and replaces
                    // y, z keeps both; for x="1.5", y="2", z="3" the result is (1.5, 2, 3). A
                    // component that fails to parse skips its step, so on the fresh IdentifyData
                    // from showXml a bad y gives (x, 0, z). Scale and Rot below follow the same
                    // steps.
                    if (float.TryParse(xml.GetAttribute("x"), out varFloat))
                        _identifyData.IdentifyObj_Pos = new Vector3(varFloat, 0f, 0f);
                    if (float.TryParse(xml.GetAttribute("y"), out varFloat))
                        _identifyData.IdentifyObj_Pos = new Vector3(_identifyData.IdentifyObj_Pos.x, varFloat, 0f);
                    if (float.TryParse(xml.GetAttribute("z"), out varFloat))
                        _identifyData.IdentifyObj_Pos = new Vector3(_identifyData.IdentifyObj_Pos.x, _identifyData.IdentifyObj_Pos.y, varFloat);
                    break;
                case "IdentifyObj_Scale":
                    if (float.TryParse(xml.GetAttribute("x"), out varFloat))
                        _identifyData.IdentifyObj_Scale = new Vector3(varFloat, 0f, 0f);
                    if (float.TryParse(xml.GetAttribute("y"), out varFloat))
                        _identifyData.IdentifyObj_Scale = new Vector3(_identifyData.IdentifyObj_Scale.x, varFloat, 0f);
                    if (float.TryParse(xml.GetAttribute("z"), out varFloat))
                        _identifyData.IdentifyObj_Scale = new Vector3(_identifyData.IdentifyObj_Scale.x, _identifyData.IdentifyObj_Scale.y, varFloat);
                    break;
                case "IdentifyObj_Rot":
                    if (float.TryParse(xml.GetAttribute("x"), out varFloat))
                        _identifyData.IdentifyObj_Rot = new Vector3(varFloat, 0f, 0f);
                    if (float.TryParse(xml.GetAttribute("y"), out varFloat))
                        _identifyData.IdentifyObj_Rot = new Vector3(_identifyData.IdentifyObj_Rot.x, varFloat, 0f);
                    if (float.TryParse(xml.GetAttribute("z"), out varFloat))
                        _identifyData.IdentifyObj_Rot = new Vector3(_identifyData.IdentifyObj_Rot.x, _identifyData.IdentifyObj_Rot.y, varFloat);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    ///  UI 模型初始化
    /// </summary>
    public XmlElement SetInitXml(XmlDocument xmlDoc, xmlData _xmlData)
    {
        // A null argument is replaced by a default xmlData; createXml relies on this to write its
        // placeholder item.
        if (_xmlData == null)
        {
            _xmlData = new xmlData();
        }
        XmlElement objNodeList = xmlDoc.CreateElement("obj");//项目
        objNodeList.SetAttribute("Name", _xmlData.Name);
        objNodeList.SetAttribute("type", _xmlData.Type);
        objNodeList.SetAttribute("SiblingIndex", _xmlData.SiblingIndex.ToString());

        XmlElement parentNodeList = xmlDoc.CreateElement("parent");//父级
        parentNodeList.InnerText = _xmlData.Parent;
        // ChildCount starts as an empty attribute; only SetXml fills it with a number, and GetXml
        // leaves ChildCount at 0 when the attribute is empty because TryParse fails.
        parentNodeList.SetAttribute("ChildCount", string.Empty);

        XmlElement positionNodeList = xmlDoc.CreateElement("Position");//坐标
        XmlElement xmlNodeList1 = xmlDoc.CreateElement("position_X"); xmlNodeList1.InnerText = _xmlData.Position.x.ToString();
        XmlElement xmlNodeList2 = xmlDoc.CreateElement("position_Y"); xmlNodeList2.InnerText = _xmlData.Position.y.ToString();
        XmlElement xmlNodeList3 = xmlDoc.CreateElement("position_Z"); xmlNodeList3.InnerText = _xmlData.Position.z.ToString();

        XmlElement scaleNodeList = xmlDoc.CreateElement("Scale");//缩放
        XmlElement xmlNodeList10 = xmlDoc.CreateElement("scale_X"); xmlNodeList10.InnerText = _xmlData.Scale.x.ToString();
        XmlElement xmlNodeList11 = xmlDoc.CreateElement("scale_Y"); xmlNodeList11.InnerText = _xmlData.Scale.y.ToString();
        XmlElement xmlNodeList12 = xmlDoc.CreateElement("scale_Z"); xmlNodeList12.InnerText = _xmlData.Scale.z.ToString();

        XmlElement xmlNodeList4 = xmlDoc.CreateElement("size");//UI分辨率尺寸
        xmlNodeList4.SetAttribute("width", _xmlData.Size.x.ToString());
        xmlNodeList4.SetAttribute("height", _xmlData.Size.y.ToString());

        XmlElement xmlNodeList5 = xmlDoc.CreateElement("type");//UI类型
        xmlNodeList5.InnerText = _xmlData.Type;

        XmlElement xmlNodeList6 = xmlDoc.CreateElement("playType");//自动播放音频
        // bool.ToString writes "True" or "False", which bool.TryParse in GetXml accepts back.
        xmlNodeList6.InnerText = _xmlData.PlayType.ToString();

        XmlElement xmlNodeList7 = xmlDoc.CreateElement("volumeValue");//音量
        xmlNodeList7.InnerText = _xmlData.VolumeValue.ToString();

        XmlElement xmlNodeList8 = xmlDoc.CreateElement("Path");// 资源路径
        xmlNodeList8.InnerText = _xmlData.Path;

        XmlElement xmlNodeList9 = xmlDoc.CreateElement("ButtonName");// 按钮名称
        xmlNodeList9.InnerText = _xmlData.ButtonName;
        XmlElement xmlNodeList13 = xmlDoc.CreateElement("buttonPath");// 资源专属的按钮资源路径
        xmlNodeList13.InnerText = _xmlData.ButtonPath;

        XmlElement toggleNodeList = xmlDoc.CreateElement("Toggle");// 按钮属性
        toggleNodeList.SetAttribute("photographToggle", _xmlData.PhotographToggle);//拍照功能
        toggleNodeList.SetAttribute("cameraToggle", _xmlData.CameraToggle);//切换摄像头
        toggleNodeList.SetAttribute("restorationToggle", _xmlData.RestorationToggle);//切换为2D

        XmlElement uuidNodeList = xmlDoc.CreateElement("UUID");//UUID
        uuidNodeList.InnerText = _xmlData.Uuid;

        // The element is returned detached and callers append it under transforms. Child order
        // differs from creation order, but SetXml and GetXml match by tag, and they reach Position
        // and Scale through their default branch by the child tags inside.
        objNodeList.AppendChild(uuidNodeList);
        objNodeList.AppendChild(toggleNodeList);
        objNodeList.AppendChild(xmlNodeList13);
        objNodeList.AppendChild(xmlNodeList9);
        objNodeList.AppendChild(xmlNodeList8);
        objNodeList.AppendChild(xmlNodeList7);
        objNodeList.AppendChild(xmlNodeList6);
        objNodeList.AppendChild(xmlNodeList5);
        objNodeList.AppendChild(xmlNodeList4);

        scaleNodeList.AppendChild(xmlNodeList10);
        scaleNodeList.AppendChild(xmlNodeList11);
        scaleNodeList.AppendChild(xmlNodeList12);
        objNodeList.AppendChild(scaleNodeList);

        positionNodeList.AppendChild(xmlNodeList1);
        positionNodeList.AppendChild(xmlNodeList2);
        positionNodeList.AppendChild(xmlNodeList3);
        objNodeList.AppendChild(positionNodeList);
        objNodeList.AppendChild(parentNodeList);
        return objNodeList;
    }

    /// <summary>
    /// 保存UI参数
    /// </summary>
    private void SetXml(XmlElement _xmlNodeList, xmlData _xmlData)
    {
        // Rewrites an existing obj element in place: first the three attributes, then each known
        // child by tag name. Missing children are not created, so an obj that lacks, say, a UUID
        // element keeps lacking it.
        _xmlNodeList.SetAttribute("Name", _xmlData.Name);
        _xmlNodeList.SetAttribute("type", _xmlData.Type);
        _xmlNodeList.SetAttribute("SiblingIndex", _xmlData.SiblingIndex.ToString());
        foreach (XmlElement xml1 in _xmlNodeList)
        {
            switch (xml1.Name)
            {
                case "parent":
                    xml1.InnerText = _xmlData.Parent;
                    // Unlike SetInitXml, this writes ChildCount as a number, e.g. "3".
                    xml1.SetAttribute("ChildCount", _xmlData.ChildCount.ToString());
                    break;
                case "size":
                    xml1.SetAttribute("width", _xmlData.Size.x.ToString());
                    xml1.SetAttribute("height", _xmlData.Size.y.ToString());
                    break;
                case "type":
                    xml1.InnerText = _xmlData.Type;
                    break;
                case "playType":
                    xml1.InnerText = _xmlData.PlayType.ToString();
                    break;
                case "volumeValue":
                    xml1.InnerText = _xmlData.VolumeValue.ToString();
                    break;
                case "ButtonName":
                    xml1.InnerText = _xmlData.ButtonName;
                    break;
                case "Path":
                    xml1.InnerText = _xmlData.Path;
                    break;
                case "Toggle":
                    // An empty toggle string removes the attribute instead of writing an empty
                    // one; GetXml reads a missing attribute back as an empty string, so an empty
                    // toggle round-trips either way.
                    if (_xmlData.PhotographToggle != string.Empty)
                        xml1.SetAttribute("photographToggle", _xmlData.PhotographToggle);
                    else
                        xml1.RemoveAttribute("photographToggle");
                    if (_xmlData.CameraToggle != string.Empty)
                        xml1.SetAttribute("cameraToggle", _xmlData.CameraToggle);
                    else
                        xml1.RemoveAttribute("cameraToggle");
                    if (_xmlData.RestorationToggle != string.Empty)
                        xml1.SetAttribute("restorationToggle", _xmlData.RestorationToggle);
                    else
                        xml1.RemoveAttribute("restorationToggle");
                    break;
                case "buttonPath":
                    xml1.InnerText = _xmlData.ButtonPath;
                    break;
                case "UUID":
                    xml1.InnerText = _xmlData.Uuid;
                    break;
                // Any other child, such as Position or Scale, is scanned one level deeper; its
                // children are matched against the position_ and scale_ tags and anything else is
                // ignored.
                default:
                    foreach (XmlElement xml2 in xml1)
                    {
                        switch (xml2.Name)
                        {
                            case "position_X":
                                xml2.InnerText = _xmlData.Position.x.ToString();
                                break;
                            case "position_Y":
                                xml2.InnerText = _xmlData.Position.y.ToString();
                                break;
                            case "position_Z":
                                xml2.InnerText = _xmlData.Position.z.ToString();
                                break;
                            case "scale_X":
                                xml2.InnerText = _xmlData.Scale.x.ToString();
                                break;
                            case "scale_Y":
                                xml2.InnerText = _xmlData.Scale.y.ToString();
                                break;
                            case "scale_Z":
                                xml2.InnerText = _xmlData.Scale.z.ToString();
                                break;
                            default:
                                break;
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// 获取单个XML资源数据
    /// </summary>
    private void GetXml(XmlElement _xmlNodeList, ref xmlData _xmlData)
    {
        // Fills an existing xmlData from one obj element, the reverse of SetXml. Numbers use
        // TryParse, so a missing or malformed value leaves the field as it was; showXml passes a
        // fresh xmlData, so such fields stay at their defaults.
        _xmlData.Name = _xmlNodeList.GetAttribute("Name");
        if (int.TryParse(_xmlNodeList.GetAttribute("SiblingIndex"), out varInt))
            _xmlData.SiblingIndex = varInt;
        // The type attribute is read first and a later type child element overwrites it, so the
        // child's text wins when both exist.
        _xmlData.Type = _xmlNodeList.GetAttribute("type");
        foreach (XmlElement xml1 in _xmlNodeList)
        {
            switch (xml1.Name)
            {
                case "parent":
                    _xmlData.Parent = xml1.InnerText;
                    if (int.TryParse(xml1.GetAttribute("ChildCount"), out varInt))
                        _xmlData.ChildCount = varInt;
                    break;
                case "size":
                    // width sets (width, 0) and height then keeps x: width="800" and height="600"
                    // give (800, 600), while a bad width with a good height gives (0, 600) on a
                    // fresh xmlData.
                    if (float.TryParse(xml1.GetAttribute("width"), out varFloat))
                        _xmlData.Size = new Vector2(varFloat, 0);
                    if (float.TryParse(xml1.GetAttribute("height"), out varFloat))
                        _xmlData.Size = new Vector2(_xmlData.Size.x, varFloat);
                    break;
                case "type":
                    _xmlData.Type = xml1.InnerText;
                    break;
                case "playType":
                    if (bool.TryParse(xml1.InnerText, out varBool))
                        _xmlData.PlayType = varBool;
                    break;
                case "volumeValue":
                    if (float.TryParse(xml1.InnerText, out varFloat))
                        _xmlData.VolumeValue = varFloat;
                    break;
                case "Path":
                    _xmlData.Path = xml1.InnerText;
                    break;
                case "ButtonName":
                    _xmlData.ButtonName = xml1.InnerText;
                    break;
                case "Toggle":
                    // GetAttribute returns an empty string for a missing attribute, so a toggle
                    // removed by SetXml comes back as string.Empty.
                    if (xml1.GetAttribute("photographToggle") != null)
                        _xmlData.PhotographToggle = xml1.GetAttribute("photographToggle");
                    else
                        _xmlData.PhotographToggle = string.Empty;
                    if (xml1.GetAttribute("cameraToggle") != null)
                        _xmlData.CameraToggle = xml1.GetAttribute("cameraToggle");
                    else
                        _xmlData.CameraToggle = string.Empty;
                    if (xml1.GetAttribute("restorationToggle") != null)
                        _xmlData.RestorationToggle = xml1.GetAttribute("restorationToggle");
                    else
                        _xmlData.RestorationToggle = string.Empty;
                    break;
                case "buttonPath":
                    _xmlData.ButtonPath = xml1.InnerText;
                    break;
                case "UUID":
                    _xmlData.Uuid = xml1.InnerText;
                    break;
                default:
                    foreach (XmlElement xml2 in xml1)
                    {
                        switch (xml2.Name)
                        {
                            case "position_X":
                                // Each component is replaced on its own while the other two are
                                // kept, so the tags may appear in any order; e.g. position_Y="2"
                                // alone on a fresh xmlData gives (0, 2, 0).
                                if (float.TryParse(xml2.InnerText, out varFloat))
                                    _xmlData.Position = new Vector3(varFloat, _xmlData.Position.y, _xmlData.Position.z);
                                break;
                            case "position_Y":
                                if (float.TryParse(xml2.InnerText, out varFloat))
                                    _xmlData.Position = new Vector3(_xmlData.Position.x, varFloat, _xmlData.Position.z);
                                break;
                            case "position_Z":
                                if (float.TryParse(xml2.InnerText, out varFloat))
                                    _xmlData.Position = new Vector3(_xmlData.Position.x, _xmlData.Position.y, varFloat);
                                break;
                            case "scale_X":
                                if (float.TryParse(xml2.InnerText, out varFloat))
                                    _xmlData.Scale = new Vector3(varFloat, _xmlData.Scale.y, _xmlData.Scale.z);
                                break;
                            case "scale_Y":
                                if (float.TryParse(xml2.InnerText, out varFloat))
                                    _xmlData.Scale = new Vector3(_xmlData.Scale.x, varFloat, _xmlData.Scale.z);
                                break;
                            case "scale_Z":
                                if (float.TryParse(xml2.InnerText, out varFloat))
                                    _xmlData.Scale = new Vector3(_xmlData.Scale.x, _xmlData.Scale.y, varFloat);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void UpdateXml(string name, xmlData _xmldata, bool _isBo)
    {
        if (File.Exists(filepath))
        {
            // Loads the file, finds the obj for this item, writes _xmldata into it, refreshes
            // Identify from _identifyData, and saves. Nothing happens when the file does not
            // exist, so createXml must run first.
            bool _IsExist = false;
            bool _IsFound = false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filepath);
            // Assumes a transforms root; the whole update edits this loaded copy, and only the
            // Save calls write it back.
            XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("transforms").ChildNodes;
            XmlNode _xmlNode = xmlDoc.SelectSingleNode("transforms");
            foreach (XmlElement xmlNode in xmlNodeList)
            {
                // Reset per child so it only reflects the cache search done for the matching obj.
                _IsExist = false;
                if (xmlNode.Name == "obj" && name != null)
                {
                    // An obj matches when its Name equals the lookup name, is empty or missing, or
                    // equals the new data's Name; the first such obj in document order is used, so
                    // a blank obj placed before the item's own obj is claimed instead. With a null
                    // name no obj matches, and a new one is appended after the loop.
                    if (xmlNode.GetAttribute("Name") == name || xmlNode.GetAttribute("Name") == string.Empty || xmlNode.GetAttribute("Name") == _xmldata.Name)
                    {
                        _xmlData = _xmldata;
                        // SetXml only updates children that already exist in the element.
                        SetXml(xmlNode, _xmldata);

                        // Refreshes the cache entry with the same Name or adds one; unlike
                        // showXml, this also updates Type.
                        foreach (typeXmlData xmldata in typeXmlDataList)
                        {
                            if (xmldata.Name == _xmldata.Name)
                            {
                                xmldata.Type = _xmldata.Type;
                                xmldata.XmlDa = _xmldata;
                                _IsExist = true; break;
                            }
                        }
                        if (!_IsExist)
                        {
                            typeXmlData typeXmlData = new typeXmlData();
                            typeXmlData.Name = _xmldata.Name;
                            typeXmlData.Type = _xmldata.Type;
                            typeXmlData.XmlDa = _xmldata;
                            typeXmlDataList.Add(typeXmlData);
                        }
                        _IsFound = true;
                        // The break stops the scan, so elements after the matched obj are not
                        // visited; Identify is still refreshed because createXml writes it first
                        // and new obj elements are appended after it.
                        break;
                    }
                }
                else if (xmlNode.Name == "Identify")
                {
                    // A null _identifyData, as after createXml on a new file without showXml,
                    // leaves the Identify element as it is.
                    if (_identifyData != null)
                    {
                        foreach (XmlElement var_identifyData in xmlNode)
                        {
                            if (var_identifyData.Name == "IdentifyObj")
                            {
                                // The IdentifyObj type attribute becomes the text after the last
                                // dot of the path, e.g. "models/car.fbx" gives "fbx"; a path with
                                // no dot is used whole, since Split then returns one element.
                                string[] _paths = _identifyData.IdentifyObj_path.Split('.');
                                if (_paths.Length > 0)
                                {
                                    var_identifyData.SetAttribute("type", _paths[_paths.Length - 1]);
                                }
                            }
                            // Every direct child of Identify, including Cameramode, goes through
                            // SetIdentifyXml.
                            SetIdentifyXml(var_identifyData);
                        }
                    }
                }
            }
            // A new obj is appended only when no existing one matched; with a null _xmldata only
            // the Identify changes are saved.
            if (_xmldata != null)
            {
                if (!_IsFound)
                {
                    typeXmlData typeXmlData = new typeXmlData();
                    typeXmlData.Name = _xmldata.Name;
                    typeXmlData.Type = _xmldata.Type;
                    typeXmlData.XmlDa = _xmldata;
                    // SetInitXml builds the full element from the data, so a new item gets every
                    // tag SetInitXml writes, with ChildCount left empty.
                    _xmlNode.AppendChild(SetInitXml(xmlDoc, _xmldata));
                    xmlDoc.AppendChild(_xmlNode);
                    typeXmlDataList.Add(typeXmlData);
                    xmlDoc.Save(filepath);
                }
            }
            xmlDoc.Save(filepath);
        }
    }
    /// <summary>
    /// 删除
    /// </summary>
    public void deleteXml(string name)
    {
        if (File.Exists(filepath))
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filepath);
            // Removes the obj whose Name attribute equals name and saves; a null name or no match
            // still saves the file. If several obj elements share the name, the loop keeps the
            // last one, so only that one is removed.
            XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("transforms").ChildNodes;
            XmlNode xn = xmlDoc.SelectSingleNode("transforms");
            XmlNode node = null;
            foreach (XmlElement xmlNode in xmlNodeList)
            {
                if (xmlNode.Name == "obj" && name != null && xmlNode.GetAttribute("Name") == name)
                {
                    // Removal waits until after the loop because removing a child inside the
                    // foreach would change the live ChildNodes list being enumerated.
                    node = xmlNode;
                }
            }
            if (node != null)
            {
                xn.RemoveChild(node);
            }
            xmlDoc.Save(filepath);
        }
    }
    /// <summary>
    /// 查询
    /// </summary>
    public void showXml()
    {
        // Loads the file into the cache: each named obj becomes an xmlData in typeXmlDataList, and
        // Identify becomes a fresh _identifyData. Calling it again refreshes existing entries by
        // Name instead of adding new ones for them.
        if (File.Exists(filepath))
        {
            bool _IsExist = false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filepath);
            XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("transforms").ChildNodes;
            foreach (XmlElement xmlNode in xmlNodeList)
            {
                _IsExist = false;
                if (xmlNode.Name == "obj")
                {
                    xmlData _xmlData = new xmlData();
                    // obj elements with an empty or missing Name, such as the placeholder from
                    // createXml, are skipped.
                    if (xmlNode.GetAttribute("Name") != string.Empty)
                    {
                        GetXml(xmlNode, ref _xmlData);
                        foreach (typeXmlData xmldata in typeXmlDataList)
                        {
                            if (xmldata.Name == _xmlData.Name)
                            {
                                // An existing entry gets the newly read xmlData but keeps its
                                // earlier Type value.
                                xmldata.XmlDa = _xmlData;
                                _IsExist = true; break;
                            }
                        }
                        if (!_IsExist)
                        {
                            typeXmlData typeXmlData = new typeXmlData();
                            typeXmlData.Name = _xmlData.Name;
                            typeXmlData.Type = _xmlData.Type;
                            typeXmlData.XmlDa = _xmlData;
                            typeXmlDataList.Add(typeXmlData);
                        }
                    }
                }
                else if (xmlNode.Name == "Identify")
                {
                    // The previous recognition data is discarded and rebuilt from the file;
                    // GetIdentifyXml fills it from each direct child of Identify.
                    _identifyData = new IdentifyData();
                    if (_identifyData != null)
                    {
                        foreach (XmlElement _xml in xmlNode)
                        {
                            GetIdentifyXml(_xml);
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// 置空
    /// </summary>
    public void DestoryXml()
    {
        // Drops the shared instance, so the next CreateInstance builds a new one with an empty
        // cache, a null _identifyData and filepath recomputed from EditProjectUI.btn_path; callers
        // still holding the old instance keep using it.
        Instance = null;
    }
}
