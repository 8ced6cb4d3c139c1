/*
 * Builds the asset browser panel: it scans category folders under EditProjectUI.btn_path for
 * images, audio, video, effects and models, and shows each category as a collapsible title with
 * one draggable button per file. Each Get* loader refills its own collection from disk and then
 * calls GetPrefab with a category number. GetPrefab reuses or creates that category's title and
 * container through SetContainerObj and fills them with entries built by set. The per-category
 * TitleData records in titleList are shared by the search filter, the delete button and
 * SetDeleteObj. OnSubEvent lets other code rebuild a single category after its files change.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using System;
using System.Net.Sockets;
using System.Security.Cryptography;

/// <summary>
/// Awake must run before Start, because Start wires listeners onto the buttons and input field that
/// Awake looks up by child path.
/// </summary>
public class ProjectUI : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake before any loader runs, so code reached during loading can already use it.
    /// </summary>
    public static ProjectUI Instance;

    //返回的全名
    private string textureFileName;
    private string sourceFileName;
    private string modelFileName;
    private string  abModelFileName;
    private string aviFileName;
    //文件的验证
    private string ofName;
    //文件结尾的名字
    private string strExtension;

    /// <summary>
    /// The template objects below are looked up once in Awake and then cloned with Instantiate; the
    /// templates themselves are never placed into a category.
    /// </summary>
    private GameObject parentGO;

    //预制件
    private GameObject prefabObj;
    private GameObject containerObj;
    private GameObject titleObj;
    private GameObject parentGrid;

    /// <summary>
    /// Entry chosen through SetDeleteObj; the delete button reads it and clears it again on every
    /// path where it finds a match.
    /// </summary>
    private GameObject deleteObj;

    /// <summary>
    /// Target parent for new entries, because set attaches each clone here; GetPrefab assigns it
    /// before calling set, so set must not be called before a category is selected.
    /// </summary>
    private GameObject container;
    private GameObject title;

    /// <summary>
    /// Rename field opened by an entry's rename button; Update hides it and clears this reference
    /// once it loses focus.
    /// </summary>
    private InputField renameInputField;

    private InputField findInputField;

    private ScrollRect scroll;
    /// <summary>
    /// Becomes true once the rename field has had focus, so that a field which has not yet gained
    /// focus is not closed at once.
    /// </summary>
    private bool _isFocused;
    /// <summary>
    /// Maps each loaded texture to the full path of its file; because every key is a new Texture2D
    /// object, the same image found twice is stored twice.
    /// </summary>
    public Dictionary<Texture2D, string> textureDic = new Dictionary<Texture2D, string>();
    /// <summary>
    /// Holds only file names, not paths, so the audio entries carry names only.
    /// </summary>
    public List<string> sourceList = new List<string>();
    public List<string> aviList = new List<string>();
    /// <summary>
    /// Each value has four items in a fixed order: bundle path, thumbnail path (empty when none is
    /// found), containing folder, display name; GetPrefab reads them by index.
    /// </summary>
    public Dictionary<string, List<string>> particleDic = new Dictionary<string, List<string>>();
    /// <summary>
    /// Uses the same four-item layout as particleDic; keys are file names passed through
    /// StartScript.WindowsToIOS.
    /// </summary>
    public Dictionary<string, List<string>> modelDic = new Dictionary<string, List<string>>();

    private enum ProjectTypeEnum
    {
        Materials, //0
        Models,  //1
        Prefabs,  //2
        Scripts,  //3
    }

    /// <summary>
    /// One record per category built by GetPrefab; the search filter, the delete button and
    /// SetDeleteObj all walk through it.
    /// </summary>
    private List<TitleData> titleList = new List<TitleData>();
    private List<GameObject> objList = new List<GameObject>();

    private Button importButton;
    private Button deleteButton;
    private Button localButton;
    private Button onlineVideoButton;
    private Button onlineButton;
    /// <summary>
    /// Ties one category's title button to its container and to the entry objects inside it, each
    /// mapped to the path string that is handed on when the entry is deleted.
    /// </summary>
    public class TitleData
    {
        private GameObject _titleObj;
        private GameObject _containerObj;
        private Dictionary<GameObject, string> _titleObjList;
        private string deleteIP;

        public GameObject TitleObj
        {
            get { return _titleObj; }
            set { _titleObj = value; }
        }

        public GameObject ContainerObj
        {
            get { return _containerObj; }
            set { _containerObj = value; }
        }

        /// <summary>
        /// Key is the entry object in the grid; the value is a file path for images and video, a
        /// file name for audio, and the asset folder for models and effects.
        /// </summary>
        public Dictionary<GameObject, string> TitleObjList
        {
            get { return _titleObjList; }
            set { _titleObjList = value; }
        }

        public string DeleteIP
        {
            get { return deleteIP; }
            set { deleteIP = value; }
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Runs before the loaders because set asks NeedJson for product ids while the entries are
        // being built.
        NeedJson.Instance.GetNoisyJson();
        parentGO = this.gameObject;
        // The child paths must match the panel hierarchy exactly; Find returns null for a wrong
        // path, and the GetComponent call that follows then throws.
        importButton = parentGO.transform.Find("LocalImage/ImportButton").GetComponent<Button>();
        deleteButton = parentGO.transform.Find("LocalImage/DeleteButton").GetComponent<Button>();
        localButton = parentGO.transform.Find("LocalButton").GetComponent<Button>();
        onlineButton = parentGO.transform.Find("OnlineButton").GetComponent<Button>();
        onlineVideoButton = parentGO.transform.Find("VideosButton").GetComponent<Button>();
        prefabObj = parentGO.transform.Find("LocalImage/Mask/ParentGrid/Container/PrefabButton").gameObject;
        containerObj = parentGO.transform.Find("LocalImage/Mask/ParentGrid/Container").gameObject;
        titleObj = parentGO.transform.Find("LocalImage/Mask/ParentGrid/Container/TitleButton").gameObject;
        parentGrid = parentGO.transform.Find("LocalImage/Mask/ParentGrid").gameObject;

        findInputField = parentGO.transform.Find("LocalImage/FindInputField").GetComponent<InputField>();
        scroll= parentGO.transform.Find("LocalImage/Mask/Image").GetComponent<ScrollRect>();
        Instance = this.GetComponent<ProjectUI>();
        // The order of these calls decides the order of the categories in the grid, since each new
        // container is added as the last child of parentGrid.
        GetModel();
        GetTexture();
        GetSource();
        GetAvi();
        GetParticle();
        // Loading leaves every category expanded; this pass turns each arrow 90 degrees and hides
        // all entries, so the panel opens collapsed.
        foreach (var titleData in titleList)
        {
            titleData.TitleObj.transform.Find("Button/Image").transform.localEulerAngles=new Vector3(0,0,90);
            foreach (var entry in titleData.TitleObjList)
            {
                entry.Key.SetActive(false);
            }
        }
        parentGrid.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(-6.473984F, 0);
    }

    /// <summary>
    /// Maps a file type tag to the loader for its category: "obj" reloads models, "jpg" images,
    /// "mp3" audio, "avi" video, "particle" effects; an unknown tag reloads nothing.
    /// </summary>
    public void OnSubEvent(string ofName, bool isBo)
    {
        if (ofName == "obj")
        {
            GetModel();
        }
        if (ofName == "jpg")
        {
            GetTexture();
        }
        if (ofName == "mp3")
        {
            GetSource();
        }
        if (ofName == "avi")
        {
            GetAvi();
        }
        if (ofName == "particle")
        {
            GetParticle();
        }
        // With isBo true the loader runs a second time through one recursive call with isBo false,
        // so the recursion goes only one level deep.
        if (isBo)
        {
            OnSubEvent(ofName, false);
        }
    }

    // Use this for initialization
    void Start()
    {
        importButton.onClick.AddListener(delegate
       {
           test_global._a("cyderel.Import_op", "active", null);
       });

        // Finds which category holds the selected entry; only the "图片" and "模型" categories open
        // the delete prompt, with the entry's stored path and its name, while a match elsewhere
        // only clears the selection.
        deleteButton.onClick.AddListener(delegate
        {
            if (deleteObj != null)
            {
                foreach (var titleData in titleList)
                {
                    foreach (var entry in titleData.TitleObjList)
                    {
                        if (deleteObj == entry.Key)
                        {
                            if (titleData.ContainerObj.name == "图片")
                            {
                                deleteObj = null;
                                DeleteHintUI.Instance.Init(entry.Value, entry.Key.name, "图片");
                                return;
                            }
                            else if (titleData.ContainerObj.name == "模型")
                            {
                                deleteObj = null;
                                DeleteHintUI.Instance.Init(entry.Value, entry.Key.name, "模型");
                                return;
                            }
                            else
                            { deleteObj = null;}
                            
                        }
                    }
                }
            }
        });

        // Shows entries whose object name contains the search text, ignoring case; an empty search
        // text matches every name, because IndexOf of an empty string returns 0.
        findInputField.onValueChanged.AddListener(delegate(string var) {
            foreach (var item in titleList)
            {
                foreach (var i in item.TitleObjList)
                {
                    if (i.Key.name.ToLower().IndexOf(findInputField.text.ToLower())>=0)
                    {
                        i.Key.SetActive(true);
                    }
                    else
                    {
                        i.Key.SetActive(false);
                    }
                }
            }
        });

        // The button is disabled first and then handed to LoginAccountUI.active_permission
        // together with the permission names.
        onlineButton.interactable = false;
        LoginAccountUI.active_permission("场景面板","在线素材",onlineButton.gameObject,true,false);
        onlineButton.onClick.AddListener(delegate
        {
            test_global._a("cyderel.Environment_op", "active", null);
        });

        // The video button is optional in the hierarchy; when present it only logs on click and is
        // hidden at once.
        if (onlineVideoButton != null)
        {
            onlineVideoButton.onClick.AddListener(delegate {
                Debug.Log("online video clicked...");
            });
            onlineVideoButton.gameObject.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Called every frame, so the scroll view's sensitivity is reapplied on each frame.
        StartScript.SetScrollSensitivity(scroll);

        // Closing is done in two phases: the first frame with focus sets the flag, and the first
        // later frame without focus hides the field and forgets it.
        if (renameInputField!=null)
        {
            if (renameInputField.isFocused)
            {
                _isFocused = true;
            }
            if (_isFocused && !renameInputField.isFocused)
            {
                renameInputField.gameObject.SetActive(false);
                renameInputField = null;
                _isFocused = false;
            }
        }

    }
    /// <summary>
    /// 取出图片型号
    /// </summary>
    public void GetTexture()
    {
        // Images are gathered from three places: each direct subfolder of Texture, the Texture
        // folder itself, and the whole Model tree searched recursively.
        textureDic.Clear();
        if (Directory.Exists(EditProjectUI.btn_path + "/Texture"))
        {
            DirectoryInfo root = new DirectoryInfo(EditProjectUI.btn_path + "/Texture");
            DirectoryInfo[] dirinfo = root.GetDirectories();
            if (dirinfo.Length > 0)
            {
                foreach (DirectoryInfo dir in dirinfo)
                {
                    FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                    for (int i = 0; i < fileinfo.Length; i++)
                    {
                        if (fileinfo[i].Extension.ToLower() == ".png" || fileinfo[i].Extension.ToLower() == ".jpg")// 用尾部识别.gif .jpg .doc .Xml 等等你想要的文件类型
                        {
                            strExtension = fileinfo[i].Extension;
                            // A 1x1 texture is only a placeholder; LoadImage replaces its size and
                            // pixels with those of the decoded PNG or JPG.
                            Texture2D texture = new Texture2D(1, 1);
                            texture.LoadImage(ReadPng(fileinfo[i].FullName));
                            texture.name = fileinfo[i].Name;
                            textureDic.Add(texture, fileinfo[i].FullName);
                        }
                    }
                }
            }

            // Files lying directly in Texture are handled after those in its subfolders; deeper
            // subfolders are not searched here.
            FileSystemInfo[] fileinfo1 = root.GetFileSystemInfos();

            for (int i = 0; i < fileinfo1.Length; i++)
            {
                if (fileinfo1[i].Extension.ToLower() == ".png" || fileinfo1[i].Extension.ToLower() == ".jpg")// 用尾部识别.gif .jpg .doc .Xml 等等你想要的文件类型
                {
                    strExtension = fileinfo1[i].Extension;
                    Texture2D texture = new Texture2D(1, 1);
                    texture.LoadImage(ReadPng(fileinfo1[i].FullName));
                    texture.name = fileinfo1[i].Name;
                    textureDic.Add(texture, fileinfo1[i].FullName);
                }
            }
        }
        // Images kept next to models are also listed in the image category, found at any depth
        // under Model.
        if (Directory.Exists(EditProjectUI.btn_path + "/Model"))
        {
            //递归子文件夹
            getDirectory(EditProjectUI.btn_path + "/Model", 1);
        }
        // Category 1 builds the image entries from textureDic.
        GetPrefab(1);
}

    #region 方法

    /// <summary>
	/// 递归获取所有的纹理的文件名
	/// </summary>
	/// <param name="path"></param>
	public void getFileName(string path, int indent)
    {
        
        // Only files directly inside path are checked here; getDirectory supplies the recursion
        // into subfolders.
        DirectoryInfo root = new DirectoryInfo(path);
        FileInfo[] fileindent = root.GetFiles();
        for (int i2 = 0; i2 < fileindent.Length; i2++)
        {
            if (fileindent[i2].Extension.ToLower() == ".png" || fileindent[i2].Extension.ToLower() == ".jpg")// 用尾部识别.gif .jpg .doc .Xml 等等你想要的文件类型
            {

                strExtension = fileindent[i2].Extension;
                Texture2D texture = new Texture2D(1, 1);
                texture.LoadImage(ReadPng(fileindent[i2].FullName));
                texture.name = fileindent[i2].Name;
                textureDic.Add(texture, fileindent[i2].FullName);
            }
        }

    }
    /// <summary>
	/// 递归获取所有的图片的路径
	/// </summary>
	/// <param name="path"></param>
	/// <param name="indent"></param>
	public void getDirectory(string path, int indent)
    {

        // Depth first: the files of the current folder are added before each subfolder is visited.
        getFileName(path, indent);
        DirectoryInfo root = new DirectoryInfo(path);
        DirectoryInfo[] dierinfo = root.GetDirectories();
        foreach (DirectoryInfo a in dierinfo)
        {
            //递归调用
            getDirectory(a.FullName,indent + 2);
        }
    }
    /// <summary>
    /// Reads the whole file into memory in one call, sized from the stream length.
    /// </summary>
    private byte[] ReadPng(string path)
    {
        FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
        fileStream.Seek(0, SeekOrigin.Begin);
        byte[] bytes = new byte[fileStream.Length];
        fileStream.Read(bytes, 0, (int)fileStream.Length);
        fileStream.Close();
        fileStream.Dispose();
        fileStream = null;
        return bytes;
    }
    #endregion
    /// <summary>
    /// 取出源型号
    /// </summary>
    public void GetSource()
    {
        // Audio is gathered from the Source folder and its direct subfolders, matching only .mp3
        // regardless of case.
        sourceList.Clear();
        if (Directory.Exists(EditProjectUI.btn_path + "/Source"))
        {
            DirectoryInfo root = new DirectoryInfo(EditProjectUI.btn_path + "/Source");
            DirectoryInfo[] dirinfo = root.GetDirectories();
            if (dirinfo.Length > 0)
            {
                foreach (DirectoryInfo dir in dirinfo)
                {
                    FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                    for (int i = 0; i < fileinfo.Length; i++)
                    {
                        if (fileinfo[i].Extension.ToLower() == ".mp3")// 用尾部识别.gif .jpg .doc .Xml 等等你想要的文件类型
                        {
                            strExtension = fileinfo[i].Extension;
                            // Only the name is kept, so two files with the same name in different
                            // folders give two entries that look the same.
                            sourceList.Add(fileinfo[i].Name);

                        }
                    }
                }
            }

            // Files lying directly in Source come after those in its subfolders.
            FileSystemInfo[] fileinfo1 = root.GetFileSystemInfos();

            for (int i = 0; i < fileinfo1.Length; i++)
            {
                if (fileinfo1[i].Extension.ToLower() == ".mp3")// 用尾部识别.gif .jpg .doc .Xml 等等你想要的文件类型
                {
                    strExtension = fileinfo1[i].Extension;
                    sourceList.Add(fileinfo1[i].Name);

                }
            }
        }

        // Category 2 builds the audio entries from sourceList.
        GetPrefab(2);
    }
    /// <summary>
    /// 视频
    /// </summary>
    public void GetAvi()
    {
        // Video is gathered from the Avi folder and its direct subfolders, accepting .wma, .mp4
        // and .avi.
        aviList.Clear();
        if (Directory.Exists(EditProjectUI.btn_path + "/Avi"))
        {
            DirectoryInfo root = new DirectoryInfo(EditProjectUI.btn_path + "/Avi");
            DirectoryInfo[] dirinfo = root.GetDirectories();
            if (dirinfo.Length > 0)
            {
                foreach (DirectoryInfo dir in dirinfo)
                {
                    FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                    for (int i = 0; i < fileinfo.Length; i++)
                    {
                        if (fileinfo[i].Extension.ToLower() == ".wma" || fileinfo[i].Extension.ToLower() == ".mp4" || fileinfo[i].Extension.ToLower() == ".avi")// 用尾部识别.gif .jpg .doc .Xml 等等你想要的文件类型
                        {
                            strExtension = fileinfo[i].Extension;
                            // The full path is stored; GetPrefab later cuts it down to the file
                            // name for display.
                            aviList.Add(fileinfo[i].FullName);
                            
                        }
                    }
                }
            }

            FileSystemInfo[] fileinfo1 = root.GetFileSystemInfos();

            for (int i = 0; i < fileinfo1.Length; i++)
            {
                if (fileinfo1[i].Extension.ToLower() == ".wma" || fileinfo1[i].Extension.ToLower() == ".mp4" || fileinfo1[i].Extension.ToLower() == ".avi")// 用尾部识别.gif .jpg .doc .Xml 等等你想要的文件类型
                {
                    strExtension = fileinfo1[i].Extension;
                    aviList.Add(fileinfo1[i].FullName);

                }
            }
        }

        // Category 5 builds the video entries from aviList.
        GetPrefab(5);
    }
    /// <summary>
    /// 特效
    /// </summary>
    public void GetParticle()
    {
        // Effects are bundle files one level below Particle; files lying directly in Particle are
        // not read.
        particleDic.Clear();
        // Holds the suffix that is swapped for an image extension to find a thumbnail; it is set
        // only when a suffix matches and is not reset between files, so it carries over from an
        // earlier file.
        string _strName = string.Empty;
        if (Directory.Exists(EditProjectUI.btn_path + "/Particle"))
        {
            DirectoryInfo root = new DirectoryInfo(EditProjectUI.btn_path + "/Particle");
            DirectoryInfo[] dirinfo = root.GetDirectories();
            List<string> list;
            foreach (DirectoryInfo dir in dirinfo)
            {
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                for (int i = 0; i < fileinfo.Length; i++)
                {
                    // Contains rather than equality on the extension, so any extension that
                    // includes ".unity3d" is accepted.
                    if (fileinfo[i].Extension.ToLower().Contains(".unity3d"))
                    {
                        // Example: ".../Fire/fire_particle.unity3d" selects "_particle.unity3d",
                        // so the thumbnail is looked for at ".../Fire/fire.png" and then
                        // ".../Fire/fire.jpg".
                        if (fileinfo[i].FullName.ToLower().Contains("_particle.unity3d"))
                        {
                            _strName = "_particle.unity3d";
                        }
                        else if(fileinfo[i].FullName.ToLower().Contains("_prefab.unity3d"))
                        {
                            _strName = "_prefab.unity3d";
                        }
                        
                        // The first file of a given name wins; later files of the same name in
                        // other folders are skipped.
                        if (!particleDic.ContainsKey(fileinfo[i].Name))
                        {
                            list = new List<string>();
                            list.Add(fileinfo[i].FullName);
                            // A PNG is preferred over a JPG, and an empty string keeps the list at
                            // four items when neither exists.
                            if (_strName != string.Empty&&File.Exists(fileinfo[i].FullName.Replace(_strName, ".png")))
                            {
                                list.Add(fileinfo[i].FullName.Replace(_strName, ".png"));
                            }
                            else if(_strName != string.Empty && File.Exists(fileinfo[i].FullName.Replace(_strName, ".jpg")))
                            {
                                list.Add(fileinfo[i].FullName.Replace(_strName, ".jpg"));
                            }
                            else
                            {
                                list.Add(string.Empty);
                            }
                            list.Add(dir.FullName);
                            // When present, Name.txt must hold at least one line; its first line
                            // becomes the display name, otherwise the file name is used.
                            if (File.Exists(StartScript.WindowsToIOS(dir.FullName) + "/Name.txt"))
                            {
                                string[] s = File.ReadAllLines(StartScript.WindowsToIOS(dir.FullName) + "/Name.txt");
                                list.Add(s[0]);
                            }
                            else
                            {
                                list.Add(StartScript.WindowsToIOS(fileinfo[i].Name));
                            }
                            // The key passes through StartScript.WindowsToIOS, while the duplicate
                            // check above tests the raw file name.
                            particleDic.Add(StartScript.WindowsToIOS(fileinfo[i].Name), list);
                        }
                    }
                }
            }
        }

        // Category 6 builds the effect entries from particleDic.
        GetPrefab(6);
    }
    /// <summary>
    /// 取出模型型号
    /// </summary>
    public void GetModel()
    {
        // Models come from two folders: .obj files one level below Model, then asset bundles one
        // level below ABModel.
        modelDic.Clear();
        if (Directory.Exists(EditProjectUI.btn_path + "/Model"))
        {
            DirectoryInfo root = new DirectoryInfo(EditProjectUI.btn_path + "/Model");
            DirectoryInfo[] dirinfo = root.GetDirectories();
            List<string> list;
            foreach (DirectoryInfo dir in dirinfo)
            {
                // Folders with these names are not read as models.
                if (dir.Name !="Directional" && dir.Name != "Directional__light" && dir.Name != "Point" && dir.Name != "Point__light" && dir.Name != "Spot" && dir.Name != "Spot_light" && dir.Name != "Texture")
                {
                    FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();                    
                    for (int i = 0; i < fileinfo.Length; i++)
                    {
                        
                        if (fileinfo[i].Extension.ToLower() == ".obj")// 用尾部识别.gif .jpg .doc .Xml 等等你想要的文件类型
                        {

                            strExtension = fileinfo[i].Extension;
                            // The first .obj of a given file name wins across all model folders.
                            if (!modelDic.ContainsKey(fileinfo[i].Name))
                            {
                                list = new List<string>();
                                list.Add(fileinfo[i].FullName);
                                // The thumbnail is found by swapping the extension as written,
                                // e.g. ".../Chair/chair.obj" becomes ".../Chair/chair.png"; every
                                // occurrence of that text in the path is replaced, not only the
                                // last one.
                                if (File.Exists(fileinfo[i].FullName.Replace(strExtension, ".png")))
                                {
                                    list.Add(fileinfo[i].FullName.Replace(strExtension, ".png"));
                                }
                                else if (File.Exists(fileinfo[i].FullName.Replace(strExtension, ".jpg")))
                                {
                                    list.Add(fileinfo[i].FullName.Replace(strExtension, ".jpg"));
                                }
                                else
                                {
                                    list.Add(string.Empty);
                                }
                                list.Add(dir.FullName);
                                if (File.Exists(StartScript.WindowsToIOS(dir.FullName) + "/Name.txt"))
                                {
                                    string[] s = File.ReadAllLines(StartScript.WindowsToIOS(dir.FullName) + "/Name.txt");
                                    list.Add(s[0]);
                                }
                                else
                                {
                                    list.Add(StartScript.WindowsToIOS(fileinfo[i].Name));
                                }
                                modelDic.Add(StartScript.WindowsToIOS(fileinfo[i].Name), list);
                            }
                        }
                    }
                }
            }
         }
        #region  ABModel模型
        // Bundles are added only under names not already taken, so an .obj found under Model keeps
        // the key before a bundle of the same name.
        if (Directory.Exists(EditProjectUI.btn_path + "/ABModel"))
        {
            DirectoryInfo root = new DirectoryInfo(EditProjectUI.btn_path + "/ABModel");
            DirectoryInfo[] dirinfo = root.GetDirectories();
            List<string> list;
            foreach (DirectoryInfo dir in dirinfo)
            {
                
                {
                    FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                    for (int i = 0; i < fileinfo.Length; i++)
                    {

                        // Only an exact ".unity3d" extension, in any case, is accepted here.
                        if (fileinfo[i].Extension.ToLower() == ".unity3d"&&!modelDic.ContainsKey(fileinfo[i].Name))// 用尾部识别.gif .jpg .doc .Xml 等等你想要的文件类型
                        {
                            list = new List<string>();
                            list.Add(fileinfo[i].FullName);
                            // Example: ".../Tree/tree_prefab.unity3d" is looked up as
                            // ".../Tree/tree.png", then ".../Tree/tree.jpg".
                            if (File.Exists(fileinfo[i].FullName.Replace("_prefab.unity3d",".png")))
                            {
                                list.Add(fileinfo[i].FullName.Replace("_prefab.unity3d", ".png"));
                            }
                            else if (File.Exists(fileinfo[i].FullName.Replace("_prefab.unity3d", ".jpg")))
                            {
                                list.Add(fileinfo[i].FullName.Replace("_prefab.unity3d", ".jpg"));
                            }
                            else
                            {
                                list.Add(string.Empty);
                            }
                            list.Add(dir.FullName);
                            if (File.Exists(StartScript.WindowsToIOS(dir.FullName) + "/Name.txt"))
                            {
                                string[] s = File.ReadAllLines(StartScript.WindowsToIOS(dir.FullName) + "/Name.txt");
                                list.Add(s[0]);
                            }
                            else
                            {
                                list.Add(StartScript.WindowsToIOS(fileinfo[i].Name));
                            }
                            modelDic.Add(StartScript.WindowsToIOS(fileinfo[i].Name), list);
                        }
                    
                    }
                }
            }
        }
        #endregion


        // Category 3 builds the model entries from modelDic.
        GetPrefab(3);
    }

    public static object Deserialize(byte[] data)
    {
        var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        var ms = new System.IO.MemoryStream(data);
        data = null;
        return bf.Deserialize(ms);
    }

    /// <summary>
    /// 取出原型
    /// </summary>
    /// <param name="_xueze"></param>
    private void GetPrefab(int _xueze)
    {
        // Selects the category by number (1 images, 2 audio, 3 models, 5 video, 6 effects),
        // fetches or creates its title and container, expands it, and rebuilds its entries.
        TitleData titleData = new TitleData();
        if (_xueze == 1)
        {
            titleData = SetContainerObj("图片");
            // Arrow at zero degrees means expanded; Awake later turns it to 90 degrees for the
            // collapsed start.
            titleData.TitleObj.transform.Find("Button/Image").transform.localEulerAngles = Vector3.zero;
            // Must be set before the set calls below, since set parents each new entry to this
            // field.
            container = titleData.ContainerObj;
            container.SetActive(true);
            Dictionary<GameObject, string> _dic = new Dictionary<GameObject, string>();
            foreach (var item in textureDic)
            {
                // Images named "null.png" are not listed.
                if (item.Key.name != "null.png")
                {
                    _dic.Add(set(item.Key.name, "1x1mian.obj",
                        EditProjectUI.btn_path + "Model/Texture/1x1mian.obj", item.Value,
                        item.Key),
                        item.Value
                    );
                }
            }
            titleData.TitleObjList = _dic;
        }
        if (_xueze == 2)
        {
            titleData = SetContainerObj("音频");
            titleData.TitleObj.transform.Find("Button/Image").transform.localEulerAngles = Vector3.zero;
            container = titleData.ContainerObj;
            container.SetActive(true);
            Dictionary<GameObject, string> _dic = new Dictionary<GameObject, string>();
            foreach (var item in sourceList)
            {
                // Every audio entry shares the same fixed object name, object path and icon path;
                // only the display name differs.
                _dic.Add(set(item, "sounds.mp3",
                   EditProjectUI.btn_path + "Model/Texture/sounds.mp3.obj",
                   UnityEngine.Application.dataPath + "/LightPrefabs/Mp4Prefabs/mp4.png", null),
                   item
                );
            }
            titleData.TitleObjList = _dic;
        }
        if (_xueze == 3)
        {
            titleData = SetContainerObj("模型");
            titleData.TitleObj.transform.Find("Button/Image").transform.localEulerAngles = Vector3.zero;
            container = titleData.ContainerObj;
            container.SetActive(true);

            Dictionary<GameObject, string> _dic = new Dictionary<GameObject, string>();
            foreach (var item in modelDic)
            {
                // Uses the four-item layout: display name from index 3, file key as object name,
                // asset path from index 0, thumbnail from index 1; the folder at index 2 is the
                // value passed on to the delete prompt.
                _dic.Add(set(item.Value[3], item.Key,
                    item.Value[0], item.Value[1], null),
                    item.Value[2]
                );
            }
            titleData.TitleObjList = _dic;
        }
        if (_xueze == 5)
        {
            titleData = SetContainerObj("视频");
            titleData.TitleObj.transform.Find("Button/Image").transform.localEulerAngles = Vector3.zero;
            container = titleData.ContainerObj;
            container.SetActive(true);
            Dictionary<GameObject, string> _dic = new Dictionary<GameObject, string>();
            foreach (var item in aviList)
            {
                // Splitting on both separators takes the file name from Windows or Unix paths,
                // e.g. "C:\v\clip.mp4" gives "clip.mp4".
                string[] s = item.Split('\\', '/');
                _dic.Add(set(s[s.Length-1], "VideoObject.avi",
                   EditProjectUI.btn_path + "Model/Texture/VideoObject.avi.obj",
                   UnityEngine.Application.dataPath + "/LightPrefabs/AVIPrefabs/avi.png", null),
                   item
                );
            }
            titleData.TitleObjList = _dic;
        }
        if (_xueze == 6)
        {
            titleData = SetContainerObj("特效");
            titleData.TitleObj.transform.Find("Button/Image").transform.localEulerAngles = Vector3.zero;
            container = titleData.ContainerObj;
            container.SetActive(true);
            Dictionary<GameObject, string> _dic = new Dictionary<GameObject, string>();
            foreach (var item in particleDic)
            {
                _dic.Add(set(item.Value[3], item.Key,
                    item.Value[0], item.Value[1], null),
                    item.Value[2]
                );
            }
            titleData.TitleObjList = _dic;
        }
        // Captured in a local so the click listener keeps a reference to this category's title.
        GameObject titleObj1 = titleData.TitleObj;
        // Removing old listeners first stops a reused title from gaining one more toggle handler
        // on every reload.
        titleData.TitleObj.GetComponent<Button>().onClick.RemoveAllListeners();
        // Each click flips every entry's visibility on its own; the arrow follows the state of the
        // last entry flipped, and an empty category leaves the arrow as it was.
        titleData.TitleObj.GetComponent<Button>().onClick.AddListener(delegate {
            foreach (var item in titleData.TitleObjList)
            {
                item.Key.SetActive(!item.Key.activeSelf);
                if (item.Key.activeSelf)
                {
                    titleObj1.transform.Find("Button/Image").transform.localEulerAngles = Vector3.zero;
                }
                else
                {
                    titleObj1.transform.Find("Button/Image").transform.localEulerAngles = new Vector3(0, 0, 90);
                }
            }
        });
        // Added even when SetContainerObj returned a record that is already in titleList.
        titleList.Add(titleData);
    }

    /// <summary>
    /// 生成原型
    /// </summary>
    /// <param name="name"></param>
    /// <param name="objName"></param>
    /// <param name="objIP"></param>
    /// <param name="objTexture"></param>
    /// <param name="texture"></param>
    private GameObject set( string name, string objName, string objIP, string objTexture, Texture texture)
    {
        // Clones the entry template and, when objName is given, adds an AssetsOnDrag component
        // that carries the name, object name, asset path, product id, thumbnail and texture.
        GameObject demoGo = Instantiate(prefabObj);
        GameObject renameInputFieldObj=null;
        demoGo.name = name;
        if (objName!=null)
        {
            demoGo.AddComponent<AssetsOnDrag>();
            demoGo.GetComponent<AssetsOnDrag>().name = name;
            demoGo.GetComponent<AssetsOnDrag>().objName = objName;
            demoGo.GetComponent<AssetsOnDrag>().objIP = objIP;
            // The product id is looked up with the bundle suffix removed first, then the effect
            // suffix, then the raw name; e.g. "rock_prefab.unity3d" is looked up as "rock". The
            // call with true is used as an existence check before indexing the result.
            if (NeedJson.Instance.GetNoisyPathList(objName.Replace("_prefab.unity3d", string.Empty), true))
            {
                demoGo.GetComponent<AssetsOnDrag>().productId = NeedJson.Instance.GetNoisyPathList(objName.Replace("_prefab.unity3d", string.Empty))[0];
            }
            else if (NeedJson.Instance.GetNoisyPathList(objName.Replace("_particle.unity3d", string.Empty), true))
            {
                demoGo.GetComponent<AssetsOnDrag>().productId = NeedJson.Instance.GetNoisyPathList(objName.Replace("_particle.unity3d", string.Empty))[0];
            }
            else if (NeedJson.Instance.GetNoisyPathList(objName, true))
            {
                demoGo.GetComponent<AssetsOnDrag>().productId = NeedJson.Instance.GetNoisyPathList(objName)[0];
            }
            demoGo.GetComponent<AssetsOnDrag>().objTexture = objTexture;

            if (texture != null)
                demoGo.GetComponent<AssetsOnDrag>().texture = texture;
        }
        // The rename field starts filled with the entry name and hidden until the rename button is
        // pressed.
        renameInputFieldObj = demoGo.transform.Find("InputField").gameObject;
        renameInputFieldObj.GetComponent<InputField>().text = demoGo.name;
        renameInputFieldObj.gameObject.SetActive(false);
        // Opening the field also records it in renameInputField, which Update watches to close it
        // after focus leaves.
        demoGo.transform.Find("RenameButton").GetComponent<Button>().onClick.AddListener(delegate
        {
            renameInputFieldObj.gameObject.SetActive(true);
            renameInputFieldObj.GetComponent<InputField>().Select();
            renameInputField = renameInputFieldObj.GetComponent<InputField>();
        });
        demoGo.SetActive(true);
        // Parents to the current container field, which is the category GetPrefab is filling.
        demoGo.transform.SetParent(container.transform);
        demoGo.transform.localScale = Vector3.one;
        return demoGo;
    }

    /// <summary>
    /// Marks go as the entry to delete; every entry button is enabled again and only the chosen one
    /// is disabled, so exactly one entry appears selected.
    /// </summary>
    public void SetDeleteObj(GameObject go)
    {
        deleteObj = go;
        foreach (var titleData in titleList)
        {
            foreach (var entry in titleData.TitleObjList)
            {
                
                entry.Key.GetComponent<Button>().interactable = true;
                
            }
        }
        // go must be a non-null object with a Button component.
        deleteObj.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Finds a category by container name and reuses it, or builds a new title and container from
    /// the templates.
    /// </summary>
    public TitleData SetContainerObj(string _name)
    {
        GameObject container = null;
        // On reuse, the old entry objects are destroyed and the map is emptied, so a reload never
        // leaves stale buttons in the grid.
        foreach (var item in titleList)
        {
            if (item.ContainerObj.name == _name)
            {
                foreach (var item1 in item.TitleObjList)
                {
                    // Destroy takes effect at the end of the frame, so the old objects are still
                    // alive while the new ones are being built.
                    Destroy(item1.Key);
                }
                item.TitleObjList.Clear();
                return item;
            }
        }

        // A new record's TitleObjList stays null until GetPrefab assigns the rebuilt map.
        TitleData _titleData = new TitleData();
        GameObject _titleObj = Instantiate<GameObject>(titleObj); 
        container = Instantiate<GameObject>(containerObj);
        _titleObj.transform.Find("Text").GetComponent<Text>().text = _name;
        container.name = _name;
        _titleObj.name = _name;
        _titleObj.SetActive(true);

        _titleObj.SetActive(true);    
        // The title sits inside its container, and the container becomes the last child of the
        // grid.
        _titleObj.transform.parent = container.transform;
        container.transform.parent = parentGrid.transform;
        container.transform.localScale = Vector3.one;
        _titleData.ContainerObj = container;
        _titleData.TitleObj = _titleObj;
        return _titleData;
    }
}
