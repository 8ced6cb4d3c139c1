/// <summary>
/// Runs the project launcher screen. From the history file config.txt under Resources/select_window
/// it builds lists of recent AR and VR projects, and it offers two ways to make a project: blank,
/// or copied from a template. It also opens existing project .xml files and passes the chosen
/// project folder to the Loading overlay, then deactivates itself. Awake looks up every UI
/// reference by hierarchy path, reads service addresses from GetTable and starts building the
/// loading overlay; Start then wires the listeners. The statics btn_path, btn_pathorname, type,
/// is_ar and is_mr carry the current choice to other classes. A project is a folder with
/// &lt;name&gt;.xml, a &lt;name&gt;.txt whose first line is its type, and asset subfolders; most
/// open and create paths also append a '*'-separated line to config.txt.
/// </summary>
public class EditProjectUI : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Service base address read from GetTable in SetUrl; go_delete builds its endpoint on it,
    /// while IExmlfile reads url_root from the table again instead of using this field.
    /// </summary>
    public static string url_root;
    public static string url_ip;
    public static string url_360vrs;
    public static string url_activemq;
    /// <summary>
    /// Set in SetUrl to url_root followed by the table's tokenUrl suffix.
    /// </summary>
    public static string tokenUrl;
    /// <summary>
    /// Token read once in SetUrl; go_delete asks Token.Instance again rather than using this value.
    /// </summary>
    public static string token;
    private UnityEngine.GameObject parentGO;
    private UnityEngine.GameObject loadingObj;
    private UnityEngine.GameObject loginBackObj;
    private UnityEngine.AsyncOperation async;
    /// <summary>
    /// Set in Awake, so if several launchers wake, only the last one is reachable through it.
    /// </summary>
    public static EditProjectUI Instance;
    /// <summary>
    /// Folder of the current project, including a trailing separator. create_file and the history
    /// Open button end it with a backslash, and create_xmlfile ends it with '/'. IExmlfile drops
    /// the last character to get the bare folder path.
    /// </summary>
    public static string btn_path;
    /// <summary>
    /// Full path of the current project's .xml; it is copied into cyderel.xml_to_scene_op.path
    /// before a project is loaded.
    /// </summary>
    public static string btn_pathorname;
    /// <summary>
    /// Default parent folder shown in the path field. SetUrl sets it to the folder above dataPath,
    /// and delay replaces it with the folder picked in the save dialog.
    /// </summary>
    public static string filePath;
    /// <summary>
    /// Project kind taken from the first line of the project's .txt. Only the exact value 'VR'
    /// writes 'True' into the third config field; any other value writes 'False'.
    /// </summary>
    public static string type;
    private UnityEngine.GameObject selectProjectObj;
    private UnityEngine.GameObject newProjectObj;
    private UnityEngine.GameObject openProjectObj;
    private UnityEngine.GameObject assetStoreObj;
    private UnityEngine.GameObject logoutObj;
    private UnityEngine.GameObject openProjectPrefabObj;
    private UnZipClass unzip;
    /// <summary>
    /// Scratch array reused for unrelated data: config.txt lines in GetConfig, then in OpenProject
    /// and OpenXml first the project .txt lines and afterwards the path segments.
    /// </summary>
    private string[] str_s;
    /// <summary>
    /// Endpoint of the current request. SetUrl fills it with an authorize address ending in
    /// 'token='; go_delete overwrites it with the delete endpoint and appends the token itself.
    /// </summary>
    private string url;
    /// <summary>
    /// 'AR' or 'VR', chosen from is_mr in IExmlfile and create_file; it is passed to
    /// StartScript.SetCopy and written into a new project's .txt.
    /// </summary>
    private string projectKind = string.Empty;
    /// <summary>
    /// Every config.txt line in file order, loaded by GetConfig. The history Close button edits it
    /// and writes it back as the whole file.
    /// </summary>
    private System.Collections.Generic.List<string> arrlist = new System.Collections.Generic.List<string>();
    private System.Collections.Generic.List<LitJson.JsonData> jsonData_List = new System.Collections.Generic.List<LitJson.JsonData>();
    /// <summary>
    /// Config lines of AR projects whose folder still exists, keyed by their index in arrlist.
    /// vr_List below holds VR lines the same way, and OnClickOpenProject shows one of the two
    /// according to is_mr.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, string> ar_List = new System.Collections.Generic.Dictionary<int, string>();
    private System.Collections.Generic.Dictionary<int, string> vr_List = new System.Collections.Generic.Dictionary<int, string>();
    /// <summary>
    /// Template cards made from down.txt, keyed by the zip name in each line's first field. The key
    /// check stops a line listed twice from producing two cards. OnClickNewProject destroys them
    /// all and clears the dictionary before rebuilding.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, UnityEngine.GameObject> newProjectDic = new System.Collections.Generic.Dictionary<string, UnityEngine.GameObject>();
    /// <summary>
    /// Cards instantiated for the open-project panel; OnClickOpenProject destroys them all before
    /// building new ones.
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.GameObject> histroy_list = new System.Collections.Generic.List<UnityEngine.GameObject>();
    /// <summary>
    /// When true, OnClickVacancy keeps the text in the name field; when false, it replaces that
    /// text with a fresh tick count. Start holds it true while it runs, and the New Project button
    /// holds it true only around its own call. The name therefore survives those calls and is
    /// regenerated by later AR/VR, template or blank-card clicks.
    /// </summary>
    public bool newprojectbutton_openproject = true;
    public EditProjectUI()
    {
        {
        }
    }

    private UnityEngine.UI.Text nameText;
    private UnityEngine.UI.Text newNameText;
    private UnityEngine.UI.Image avatarImage;
    /// <summary>
    /// Public button and field references are reassigned in Awake from the hierarchy, so anything
    /// set in the Inspector is replaced.
    /// </summary>
    public UnityEngine.UI.Button newProjectButton;
    public UnityEngine.UI.Button openProjectButton;
    public UnityEngine.UI.Button assetStoreButton;
    public UnityEngine.UI.Button communityButton;
    public UnityEngine.UI.Button profilesButton;
    public UnityEngine.UI.Button logoutButton;
    public UnityEngine.GameObject newProjectPrefabObj;
    private UnityEngine.UI.Button arButton;
    private UnityEngine.UI.Button vrButton;
    public UnityEngine.UI.Button vacancyButton;
    private UnityEngine.UI.Button moreButton;
    private UnityEngine.UI.Button exampleObj1Button;
    private UnityEngine.UI.Button exampleObj2Button;
    private UnityEngine.UI.Button exampleObj3Button;
    private UnityEngine.UI.Button newProject_FoundButton;
    private UnityEngine.UI.Button newProject_changeButton;
    private UnityEngine.UI.Button newProject_openButton;
    private UnityEngine.UI.Button newProject_backButton;
    public UnityEngine.UI.InputField newProject_PathInputField;
    public UnityEngine.UI.InputField newProject_NameInputField;
    /// <summary>
    /// Passed to Loading.SetScene. Both chooser buttons set it true, and create_file writes its
    /// negation as the third config field.
    /// </summary>
    public static bool is_ar = false;
    /// <summary>
    /// Chooses between AR (true) and VR (false) across this class: the panel title, which down.txt
    /// templates appear, which history list is shown, and projectKind. The AR button sets it true
    /// and the VR button sets it false.
    /// </summary>
    public static bool is_mr = false;
    /// <summary>
    /// Set in OnClickOpenProject when a history project has neither a .jpg nor a .png next to its
    /// .xml.
    /// </summary>
    public static bool is_Icon = false;
    /// <summary>
    /// Working directory captured when the class is first used and again before the save dialog
    /// opens; OnApplicationPause writes it back.
    /// </summary>
    public static string backup_path = System.Environment.CurrentDirectory;
    /// <summary>
    /// Looks up every reference by hierarchy path; if any of these children is renamed or moved,
    /// Find returns null and the chained .gameObject or GetComponent call throws. SetUrl runs first
    /// because the static URLs and filePath must be ready before Start fills the path field.
    /// GetConfig runs here so ar_List and vr_List exist before the first open-project click.
    /// </summary>
    private void Awake()
    {
        this.SetUrl();
        this.parentGO = this.gameObject;
        EditProjectUI.Instance = this;
        this.selectProjectObj = this.parentGO.transform.Find("SelectProjectUI").gameObject;
        this.newProjectObj = this.parentGO.transform.Find("NewProjectUI").gameObject;
        this.openProjectObj = this.parentGO.transform.Find("OpenProjectUI").gameObject;
        this.assetStoreObj = this.parentGO.transform.Find("AssetStoreUI").gameObject;
        this.unzip = new UnZipClass();
        this.newProjectButton = this.parentGO.transform.Find("EditUI/NewProjectButton").GetComponent<UnityEngine.UI.Button>();
        this.openProjectButton = this.parentGO.transform.Find("EditUI/OpenProjectButton").GetComponent<UnityEngine.UI.Button>();
        this.assetStoreButton = this.parentGO.transform.Find("EditUI/AssetStoreButton").GetComponent<UnityEngine.UI.Button>();
        this.communityButton = this.parentGO.transform.Find("EditUI/CommunityButton").GetComponent<UnityEngine.UI.Button>();
        this.profilesButton = this.parentGO.transform.Find("ProfilesButton").GetComponent<UnityEngine.UI.Button>();
        this.nameText = this.parentGO.transform.Find("ProfilesButton/NameText").GetComponent<UnityEngine.UI.Text>();
        this.avatarImage = this.parentGO.transform.Find("ProfilesButton/Image/AvatarImage").GetComponent<UnityEngine.UI.Image>();
        this.logoutObj = this.parentGO.transform.Find("ProfilesButton/LogoutImage").gameObject;
        this.logoutButton = this.parentGO.transform.Find("ProfilesButton/LogoutImage/LogoutButton").GetComponent<UnityEngine.UI.Button>();
        this.openProjectPrefabObj = this.parentGO.transform.Find("OpenProjectUI/Scroll View/Viewport/Content/prefabObj").gameObject;
        this.newNameText = this.parentGO.transform.Find("NewProjectUI/Image/Text").GetComponent<UnityEngine.UI.Text>();
        this.newProjectPrefabObj = this.parentGO.transform.Find("NewProjectUI/Image/Scroll View/Viewport/Content/PrefabObj").gameObject;
        this.moreButton = this.parentGO.transform.Find("NewProjectUI/Image/Scroll View/Viewport/Content/MoreButton").GetComponent<UnityEngine.UI.Button>();
        this.vacancyButton = this.parentGO.transform.Find("NewProjectUI/Image/Scroll View/Viewport/Content/VacancyButton").GetComponent<UnityEngine.UI.Button>();
        this.exampleObj1Button = this.parentGO.transform.Find("NewProjectUI/Image/Scroll View/Viewport/Content/ExampleObj1").GetComponent<UnityEngine.UI.Button>();
        this.exampleObj2Button = this.parentGO.transform.Find("NewProjectUI/Image/Scroll View/Viewport/Content/ExampleObj2").GetComponent<UnityEngine.UI.Button>();
        this.exampleObj3Button = this.parentGO.transform.Find("NewProjectUI/Image/Scroll View/Viewport/Content/ExampleObj3").GetComponent<UnityEngine.UI.Button>();
        this.newProject_FoundButton = this.parentGO.transform.Find("NewProjectUI/FoundButton").GetComponent<UnityEngine.UI.Button>();
        this.newProject_changeButton = this.parentGO.transform.Find("NewProjectUI/ChangeButton").GetComponent<UnityEngine.UI.Button>();
        this.newProject_openButton = this.parentGO.transform.Find("NewProjectUI/OpenButton").GetComponent<UnityEngine.UI.Button>();
        this.newProject_backButton = this.parentGO.transform.Find("NewProjectUI/BackButton").GetComponent<UnityEngine.UI.Button>();
        this.newProject_NameInputField = this.parentGO.transform.Find("NewProjectUI/NameInputField").GetComponent<UnityEngine.UI.InputField>();
        this.newProject_PathInputField = this.parentGO.transform.Find("NewProjectUI/PathInputField").GetComponent<UnityEngine.UI.InputField>();
        this.arButton = this.parentGO.transform.Find("SelectProjectUI/ARButton").GetComponent<UnityEngine.UI.Button>();
        this.vrButton = this.parentGO.transform.Find("SelectProjectUI/VRButton").GetComponent<UnityEngine.UI.Button>();
        this.vrButton.gameObject.SetActive(false);
        // The default project name is the current DateTime tick count, a long string of digits, so
        // it holds no Chinese characters and rarely matches an existing folder.
        this.newProject_NameInputField.text = System.DateTime.Now.Ticks.ToString();
        // GetLoading yields on the bundle download whenever the overlay prefab is not cached yet.
        // In that case loadingObj is still null when Awake and Start return.
        this.StartCoroutine(this.GetLoading());
        this.GetConfig();
    }

    /// <summary>
    /// Returns the first file directly inside dirPath, in Directory.GetFiles order, whose extension
    /// is exactly '.xml' and whose path does not contain 'UICreate.xml'. Subfolders are not
    /// searched, and the result is an empty string when nothing qualifies. The extension test is
    /// case-sensitive, so 'A.XML' is skipped.
    /// </summary>
    private string GetDirs(string dirPath)
    {
        string[] files = System.IO.Directory.GetFiles(dirPath);
        System.Collections.IEnumerator enumerator = files.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                string file = (string)enumerator.Current;
                if (System.IO.Path.GetExtension(file) == ".xml" && false == file.Contains("UICreate.xml"))
                {
                    return file;
                }
            }
        }
        finally
        {
            // Written-out form of the disposal that a foreach performs on its enumerator.
            System.IDisposable disposable;
            if ((disposable = enumerator as System.IDisposable) != null)
            {
                disposable.Dispose();
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Builds the shared loading overlay. The 'Loading' asset is read from
    /// StreamingAssets/loading_prefab.unity3d only while AssetBundleManager.loadingObj is null, and
    /// it is then cached there so later instances skip the load. The instance is stretched over the
    /// Canvas and kept hidden until a project is chosen. In version '-1' the first project .xml in
    /// dataPath is opened at once.
    /// </summary>
    private System.Collections.IEnumerator GetLoading()
    {
        if (AssetBundleManager.loadingObj == null)
        {
            UnityEngine.WWW www = new UnityEngine.WWW("file://" + UnityEngine.Application.streamingAssetsPath + "/loading_prefab.unity3d");
            yield return www;
            AssetBundleManager.loadingObj = www.assetBundle.LoadAsset("Loading");
        }
        UnityEngine.GameObject uiObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(AssetBundleManager.loadingObj);
        uiObj.name = "Loading";
        // The GameObject named 'Canvas' must exist and be active, because GameObject.Find only
        // returns active objects.
        uiObj.transform.parent = UnityEngine.GameObject.Find("Canvas").transform;
        uiObj.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(0, 0, 0);
        uiObj.transform.localScale = UnityEngine.Vector3.one;
        // Zeroing offsetMax and offsetMin makes the rectangle match its anchors, so with stretched
        // anchors the overlay covers the whole canvas.
        uiObj.GetComponent<UnityEngine.RectTransform>().offsetMax = UnityEngine.Vector2.zero;
        uiObj.GetComponent<UnityEngine.RectTransform>().offsetMin = UnityEngine.Vector2.zero;
        uiObj.transform.localRotation = UnityEngine.Quaternion.Euler(UnityEngine.Vector3.zero);
        yield return uiObj;
        // Waits one frame at a time until the Loading component is present, since SetScene is
        // later called on that component through loadingObj.
        while (null == uiObj.GetComponent<Loading>())
        {
            yield return 1;
        }
        uiObj.transform.localPosition = UnityEngine.Vector3.zero;
        this.loadingObj = uiObj;
        // Stays hidden until OpenProject, OpenXml, create_file or the history Open button call
        // SetScene on it.
        this.loadingObj.SetActive(false);
        // Version '-1' skips the launcher and opens the first project file next to the data
        // folder. If none exists, GetDirs returns an empty string and OpenProject throws because
        // that path is not a file.
        if ("-1" == GetTable.GetGame("version"))
        {
            EditProjectUI.is_ar = true;
            this.OpenProject(this.GetDirs(UnityEngine.Application.dataPath));
        }
    }

    /// <summary>
    /// Unity calls this on both pause and resume (b tells which); in each case the working
    /// directory saved in backup_path is restored.
    /// </summary>
    private void OnApplicationPause(bool b)
    {
        System.Environment.CurrentDirectory = EditProjectUI.backup_path;
    }

    public void SetUrl()
    {
        EditProjectUI.url_ip = GetTable.GetGame("url_ip");
        EditProjectUI.url_root = GetTable.GetGame("url_root");
        EditProjectUI.url_360vrs = GetTable.GetGame("url_360vrs");
        EditProjectUI.url_activemq = GetTable.GetGame("url_activemq");
        // Strips '/Assets' and adds '/': a dataPath of 'D:/Proj/Assets' gives 'D:/Proj/'. Replace
        // removes every occurrence of '/Assets', not only the last one.
        EditProjectUI.filePath = UnityEngine.Application.dataPath.Replace("/Assets", "") + "/";
        EditProjectUI.url_activemq = GetTable.GetGame("url_activemq");
        this.url = EditProjectUI.url_root + "/api/authorize?format=json&interfaceId=100011&timestamp=20160129134502&appId=YOUR_APP_ID&abilityId=100000&testFlag=0&version=1.0&token=";
        EditProjectUI.tokenUrl = EditProjectUI.url_root + GetTable.GetGame("tokenUrl");
        EditProjectUI.token = Token.Instance.GetToken();
    }

    /// <summary>
    /// Opens on the AR/VR chooser and wires every button and the name field, using the references
    /// Awake resolved.
    /// </summary>
    private void Start()
    {
        this.newprojectbutton_openproject = true;
        this.SelectProject();
        this.nameText.text = LoginAccountUI.nickName;
        if (LoginAccountUI.avatar != null)
        {
            this.avatarImage.gameObject.SetActive(true);
            // The sprite covers the bottom-left 100×100 pixels of the avatar texture and has a
            // bottom-left pivot, so the texture needs at least that size.
            this.avatarImage.sprite = UnityEngine.Sprite.Create(LoginAccountUI.avatar, new UnityEngine.Rect(0, 0, 100, 100), UnityEngine.Vector2.zero);
        }
        StartScript.TextSize(this.nameText, 230f);
        // Sets the flag true around OnClickNewProject so OnClickVacancy keeps the current name,
        // then sets it false so later calls regenerate the name.
        this.newProjectButton.onClick.AddListener(() =>
        {
            this.newprojectbutton_openproject = true;
            this.OnClickNewProject();
            this.newprojectbutton_openproject = false;
            return;
        }
        );
        this.openProjectButton.onClick.AddListener(this.OnClickOpenProject);
        this.assetStoreButton.onClick.AddListener(this.OnClickAssetStore);
        this.communityButton.onClick.AddListener(this.OnClickCommunity);
        // The blank-project card: an empty name makes OnClickVacancy bind the Found button to
        // create_file.
        this.vacancyButton.onClick.AddListener(() => this.OnClickVacancy(string.Empty));
        this.moreButton.onClick.AddListener(this.OnClickAssetStore);
        // Version '1' is a reduced edition. It hides the AR/VR chooser, store, community and More
        // buttons, shows the alternate logo, and opens the new-project panel at once with is_ar
        // set; is_mr keeps whatever value it had.
        if ("1" == GetTable.GetGame("version"))
        {
            this.vrButton.gameObject.SetActive(false);
            this.arButton.gameObject.SetActive(false);
            this.communityButton.gameObject.SetActive(false);
            this.assetStoreButton.gameObject.SetActive(false);
            this.communityButton.transform.parent.Find("LogoImage01").gameObject.SetActive(true);
            this.communityButton.transform.parent.Find("LogoImage").gameObject.SetActive(false);
            this.moreButton.gameObject.SetActive(false);
            EditProjectUI.is_ar = true;
            this.OnClickNewProject();
        }
        // The same permission calls are used in OpenProject, where their result decides whether a
        // new project may be recorded and loaded.
        LoginAccountUI.active_permission("引导界面", "AR工程", ((UnityEngine.Component)this.arButton).gameObject, true, false);
        LoginAccountUI.active_permission("引导界面", "VR工程", ((UnityEngine.Component)this.vrButton).gameObject, true, false);
        this.profilesButton.onClick.AddListener(() =>
        {
            // The profile button toggles the logout popup's visibility.
            if (this.logoutObj.activeSelf)
            {
                this.logoutObj.SetActive(false);
            }
            else
            {
                this.logoutObj.SetActive(true);
            }
            return;
        }
        );
        this.logoutButton.onClick.AddListener(() =>
        {
            // Starts loading the Login scene asynchronously; nothing here waits for it or tracks
            // it.
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Login");
            return;
        }
        );
        // Opens the folder dialog through SaveFile. The handler subscribes OnEvent to the static
        // SaveFile.OnEvent, and OnEvent unsubscribes itself, so each click produces a single
        // callback.
        this.newProject_changeButton.onClick.AddListener(() =>
        {
            SaveFile sfn = new SaveFile();
            // The working directory is saved before the dialog runs so that OnApplicationPause can
            // put it back.
            EditProjectUI.backup_path = System.Environment.CurrentDirectory;
            SaveFile.OnEvent += this.OnEvent;
            // Removes the project-name segment and turns '/' into '\\' before passing the folder.
            // With name '123' and path 'D:/proj/123/', the dialog receives 'D:\\proj\\'.
            sfn.GetSaveFile(this.newProject_NameInputField.text, this.newProject_PathInputField.text.Replace(this.newProject_NameInputField.text + "/", string.Empty).Replace("/", "\\"));
            return;
        }
        );
        // Imports an existing project through the native Win32 open-file dialog. On success the
        // chosen .xml goes to OpenProject, which throws if the file or its .txt is missing.
        this.newProject_openButton.onClick.AddListener(() =>
        {
            OpenFileName ofn = new OpenFileName();
            ofn.structSize = System.Runtime.InteropServices.Marshal.SizeOf(ofn);
            // Filter entries are separated by NUL characters and the list ends with a double NUL,
            // as GetOpenFileName requires.
            ofn.filter = "xml Files\0*.xml\0\0";
            // Fixed buffers the dialog writes into: 256 characters for the full path and 64 for
            // the file title. maxFile and maxFileTitle report those sizes, so a longer path cannot
            // be returned.
            ofn.file = new string(new char[256]);
            ofn.maxFile = ofn.file.Length;
            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            ofn.initialDir = UnityEngine.Application.dataPath;
            ofn.title = "选择导入工程文件";
            ofn.defExt = "xml";
            ofn.flags = 530952;
            if (WindowDll.GetOpenFileName(ofn))
            {
                UnityEngine.Debug.Log(ofn.file);
                this.OpenProject(ofn.file);
            }
            return;
        }
        );
        // Returns to the AR/VR chooser. It first rereads config.txt so the history lists reflect
        // projects created or removed since, then applies the same button state as SelectProject
        // without calling Init or adding chooser listeners.
        this.newProject_backButton.onClick.AddListener(() =>
        {
            this.GetConfig();
            this.newProjectButton.interactable = false;
            this.newProjectButton.transform.Find("Image").gameObject.SetActive(false);
            this.openProjectButton.interactable = false;
            this.openProjectButton.transform.Find("Image").gameObject.SetActive(false);
            this.assetStoreButton.interactable = false;
            this.assetStoreButton.transform.Find("Image").gameObject.SetActive(false);
            this.communityButton.interactable = false;
            this.communityButton.transform.Find("Image").gameObject.SetActive(false);
            this.profilesButton.transform.Find("Image").gameObject.SetActive(false);
            this.selectProjectObj.SetActive(true);
            this.newProjectObj.SetActive(false);
            return;
        }
        );
        // Rejects Chinese characters in the project name by replacing the text with a notice. A
        // DOTween rotation to zero, with a 1 s delay and 1 s duration, is used only for its
        // OnComplete, which about two seconds later sets the field to 'project_name'.
        this.newProject_NameInputField.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<string>((string var) =>
        {
            UnityEngine.Debug.Log("xxxxxxxxxxxxxxxxxxx");
            if (true == Global.GlobalFunction.IsContainChinese(var))
            {
                this.newProject_NameInputField.text = "不支持中文！";
                DG.Tweening.TweenSettingsExtensions.OnComplete<DG.Tweening.Tweener>(DG.Tweening.TweenSettingsExtensions.SetDelay<DG.Tweening.Tweener>(DG.Tweening.ShortcutExtensions.DORotate(this.newProject_NameInputField.transform, UnityEngine.Vector3.zero, 1f), 1f), new DG.Tweening.TweenCallback(() =>
                {
                    this.newProject_NameInputField.text = "project_name";
                    return;
                }
                ));
            }
            return;
        }
        )
        );
        // Reset after the startup calls so later OnClickVacancy calls generate a fresh name.
        this.newprojectbutton_openproject = false;
    }

    /// <summary>
    /// Opens a project from its .xml path; both the .xml and the sibling .txt (same path with
    /// '.xml' replaced by '.txt') must exist, otherwise it logs and throws. It sets the static
    /// project paths and clears NeedJson data. If the file name is not yet in config.txt, it checks
    /// permission and appends a history line. Finally it hands btn_path to the loading overlay and
    /// hides the launcher.
    /// </summary>
    private void OpenProject(string filePath)
    {
        if (false == System.IO.File.Exists(filePath) || false == System.IO.File.Exists(filePath.Replace(".xml", ".txt")))
        {
            UnityEngine.Debug.LogError("错误的工程文件!");
            throw new System.Exception("错误的工程文件!");
        }
        // btn_path is the .xml's folder plus '/', passed through StartScript.WindowsToIOS.
        EditProjectUI.btn_path = StartScript.WindowsToIOS(System.IO.Path.GetDirectoryName(filePath) + "/");
        EditProjectUI.btn_pathorname = filePath;

        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
        string filePaths = cyderel.xml_to_scene_op.path;
        NeedJson.Instance.GetDestroyData();
        // Cleared so that an array left by an earlier call cannot satisfy the check below.
        this.str_s = null;
        if (System.IO.File.Exists(filePaths.Replace(".xml", ".txt")))
        {
            this.str_s = System.IO.File.ReadAllLines(filePaths.Replace(".xml", ".txt"));
        }
        // The project .txt must have at least one line, because its first line is the type; an
        // empty .txt ends in the throw at the bottom.
        if (this.str_s.Length > 0)
        {
            string[] text = System.IO.File.ReadAllLines(UnityEngine.Application.dataPath + "/Resources/select_window/config.txt");
            bool flag = false;
            string fileName = System.IO.Path.GetFileName(filePath);
            string[] array = text;
            for (int i = 0; i < array.Length; i++)
            {
                // Looks for the bare file name as a substring of any config line, so 'a.xml' also
                // matches a line holding 'data.xml'. A match skips both recording and the
                // permission checks.
                if (array[i].IndexOf(fileName) >= 0)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                // Year, month and day are written without zero padding: the third month gives '3'
                // and the fifth day gives '5'.
                string year = System.DateTime.Now.Year.ToString();
                string month = System.DateTime.Now.Month.ToString();
                string day = System.DateTime.Now.Day.ToString();
                type = this.str_s[0];
                this.str_s = StartScript.WindowsToIOS(filePaths).Split(new char[]
                {
                    '\\'
                });
                string record = string.Empty;
                for (int j = 0; j < this.str_s.Length - 2; j++)
                {
                    record = record + this.str_s[j] + "/";
                }
                record = record + this.str_s[this.str_s.Length - 2] + "/*" + this.str_s[this.str_s.Length - 1] + "*";
                // The third field is 'True' only for VR. The matching permission check runs before
                // anything is written; if it fails, the method returns without recording or
                // loading.
                if ("VR" == EditProjectUI.type)
                {
                    record += "True*";
                    if (!LoginAccountUI.active_permission("引导界面", "VR工程", ((UnityEngine.Component)this.vrButton).gameObject, true, false))
                    {
                        return;
                    }
                }
                else
                {
                    record += "False*";
                    if (!LoginAccountUI.active_permission("引导界面", "AR工程", ((UnityEngine.Component)this.arButton).gameObject, true, false))
                    {
                        return;
                    }
                }
                record = string.Concat(new string[]
                {
                    record,
                    year,
                    "-",
                    month,
                    "-",
                    day,
                    "*",
                    EditProjectUI.type,
                    "*",
                    LoginAccountUI.nickName
                });
                UnityEngine.Debug.Log(record);
                this.wirteFile(UnityEngine.Application.dataPath + "/Resources/select_window/config.txt", record);
            }
            // loadingObj is null until GetLoading finishes, so this call must not run before then.
            this.loadingObj.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
            inputMessage.mypro_path = EditProjectUI.btn_path;
            this.gameObject.SetActive(false);
            return;
        }
        UnityEngine.Debug.LogError("错误的工程文件!");
        throw new System.Exception("错误的工程文件!");
    }

    /// <summary>
    /// Callback from SaveFile with the chosen folder (_file) and project name (_fileName). It
    /// unsubscribes itself so the next Change click, which subscribes again, gets exactly one call.
    /// The field updates are deferred to the end of the frame through delay.
    /// </summary>
    public void OnEvent(string _file, string _fileName)
    {
        EditProjectUI.btn_pathorname = _file;
        EditProjectUI.btn_path = _fileName;
        this.StartCoroutine(this.delay(_file, _fileName));
        SaveFile.OnEvent -= this.OnEvent;
    }

    /// <summary>
    /// Rewrites the name and path fields from the dialog result. It turns backslashes into '/',
    /// adds a trailing '/', then removes 'name/': _file 'D:\\proj\\demo' with name 'demo' gives
    /// 'D:/proj/demo/' and then 'D:/proj/', which becomes both the path field and filePath. Replace
    /// removes every 'demo/' in the path, not only the last one.
    /// </summary>
    private System.Collections.IEnumerator delay(string _file, string _fileName)
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        EditProjectUI.filePath = _file;
        EditProjectUI.filePath = EditProjectUI.filePath.Replace(_file + "/", string.Empty);
        this.newProject_NameInputField.text = _fileName;
        string projectPath = _file.Replace("\\", "/") + "/";
        projectPath = projectPath.Replace(_fileName + "/", string.Empty);
        this.newProject_PathInputField.GetComponent<UnityEngine.UI.InputField>().text = projectPath;
        EditProjectUI.filePath = projectPath;
        yield break;
    }

    /// <summary>
    /// Rebuilds arrlist, ar_List and vr_List from config.txt, creating an empty file if it is
    /// missing. Lines are examined from last to first, and a line counts only when its first field
    /// is an existing folder. VR lines are taken whatever their owner field; AR lines are taken
    /// only when the sixth field equals the current nickname or when there is no sixth field. Each
    /// accepted line sets LoginUI.value to its type, so afterwards LoginUI.value holds the type of
    /// the earliest accepted line in the file.
    /// </summary>
    public void GetConfig()
    {
        this.vr_List.Clear();
        this.ar_List.Clear();
        this.arrlist.Clear();
        string filePath = UnityEngine.Application.dataPath + "/Resources/select_window/config.txt";
        if (false == System.IO.File.Exists(filePath))
        {
            // File.Create returns an open stream; it is closed so the ReadAllLines below can open
            // the file.
            System.IO.FileStream fs = System.IO.File.Create(filePath);
            if (null != fs)
            {
                fs.Close();
            }
        }
        this.str_s = System.IO.File.ReadAllLines(UnityEngine.Application.dataPath + "/Resources/select_window/config.txt");
        for (int i = 0; i < this.str_s.Length; i++)
        {
            this.arrlist.Add(this.str_s[i]);
        }
        for (int i = this.arrlist.Count - 1; i >= 0; i--)
        {
            string[] array = this.arrlist[i].ToString().Split(new char[]
            {
                '*'
            });
            // Blank lines have an empty first field and fail this check. Any line that passes must
            // have at least five fields, or reading array[4] throws.
            if (System.IO.Directory.Exists(array[0]))
            {
                if ("VR" == array[4])
                {
                    LoginUI.value = array[4];
                    // Keyed by the line index in arrlist; the history Close button removes entries
                    // by this key.
                    this.vr_List.Add(i, this.arrlist[i]);
                }
                if (array.Length > 5)
                {
                    if ("AR" == array[4] && array[5] == LoginAccountUI.nickName)
                    {
                        LoginUI.value = array[4];
                        this.ar_List.Add(i, this.arrlist[i]);
                    }
                }
                else
                {
                    if ("AR" == array[4])
                    {
                        LoginUI.value = array[4];
                        this.ar_List.Add(i, this.arrlist[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shared reset for the navigation: all four main buttons become clickable again and the
    /// chooser, new-project and open-project panels are hidden. The asset store is hidden with a
    /// zero scale instead of SetActive, so its GameObject stays active.
    /// </summary>
    public void Init()
    {
        this.newProjectButton.interactable = true;
        this.openProjectButton.interactable = true;
        this.assetStoreButton.interactable = true;
        this.communityButton.interactable = true;
        this.selectProjectObj.SetActive(false);
        this.newProjectObj.SetActive(false);
        this.openProjectObj.SetActive(false);
        this.assetStoreObj.transform.localScale = UnityEngine.Vector3.zero;
    }

    /// <summary>
    /// Shows the AR/VR chooser with the four main buttons disabled and their highlight images
    /// hidden, then attaches the chooser button listeners.
    /// </summary>
    public void SelectProject()
    {
        this.Init();
        this.newProjectButton.interactable = false;
        this.newProjectButton.transform.Find("Image").gameObject.SetActive(false);
        this.openProjectButton.interactable = false;
        this.openProjectButton.transform.Find("Image").gameObject.SetActive(false);
        this.assetStoreButton.interactable = false;
        this.assetStoreButton.transform.Find("Image").gameObject.SetActive(false);
        this.communityButton.interactable = false;
        this.communityButton.transform.Find("Image").gameObject.SetActive(false);
        this.profilesButton.transform.Find("Image").gameObject.SetActive(false);
        this.selectProjectObj.SetActive(true);
        // AR sets both flags; VR clears is_mr but still sets is_ar. So is_mr, not is_ar, tells the
        // two modes apart.
        this.arButton.onClick.AddListener(() =>
        {
            EditProjectUI.is_ar = true;
            EditProjectUI.is_mr = true;
            this.OnClickNewProject();
            return;
        }
        );
        this.vrButton.onClick.AddListener(() =>
        {
            EditProjectUI.is_mr = false;
            EditProjectUI.is_ar = true;
            this.OnClickNewProject();
            return;
        }
        );
    }

    /// <summary>
    /// Builds the new-project panel for the mode in is_mr. It destroys the previous template cards
    /// and shows the navigation highlights, then resets the name, path and Found button through
    /// OnClickVacancy. Last, it fills the three fixed example cards and one card per matching
    /// down.txt line.
    /// </summary>
    public void OnClickNewProject()
    {
        foreach (System.Collections.Generic.KeyValuePair<string, UnityEngine.GameObject> keyValuePair in this.newProjectDic)
        {
            UnityEngine.Object.Destroy(keyValuePair.Value);
        }
        this.newProjectDic.Clear();
        this.newProjectButton.transform.Find("Image").gameObject.SetActive(true);
        this.openProjectButton.transform.Find("Image").gameObject.SetActive(true);
        this.assetStoreButton.transform.Find("Image").gameObject.SetActive(true);
        this.communityButton.transform.Find("Image").gameObject.SetActive(true);
        this.profilesButton.transform.Find("Image").gameObject.SetActive(true);
        this.profilesButton.enabled = false;
        this.profilesButton.enabled = true;
        this.Init();
        this.newProjectButton.interactable = false;
        this.newProjectObj.SetActive(true);
        // The title asks for an AR template when is_mr is true and a VR template otherwise.
        if (EditProjectUI.is_mr)
        {
            this.newNameText.text = "请选择AR工程模板";
        }
        else
        {
            this.newNameText.text = "请选择VR工程模板";
        }
        // The panel opens with the blank project selected, so Found creates an empty project until
        // a template card is clicked.
        this.OnClickVacancy(string.Empty);
        // Each fixed example card appears only when its folder exists in StreamingAssets. Its
        // preview is the .jpg named after the folder inside that folder, and clicking it selects
        // that folder's zip as the template.
        if (System.IO.Directory.Exists(UnityEngine.Application.streamingAssetsPath + "/AR名片图文"))
        {
            this.GetLoadImage(this.exampleObj1Button.transform.Find("ContentImage").GetComponent<UnityEngine.UI.Image>(), UnityEngine.Application.streamingAssetsPath + "/AR名片图文/AR名片图文.jpg");
            this.exampleObj1Button.transform.Find("NameText").GetComponent<UnityEngine.UI.Text>().text = "AR名片图文";
            this.exampleObj1Button.gameObject.SetActive(true);
            this.exampleObj1Button.onClick.AddListener(() =>
            {
                this.OnClickVacancy("AR名片图文");
                return;
            }
            );
        }
        else
        {
            this.exampleObj1Button.gameObject.SetActive(false);
        }
        if (System.IO.Directory.Exists(UnityEngine.Application.streamingAssetsPath + "/AR名片视频"))
        {
            this.GetLoadImage(this.exampleObj2Button.transform.Find("ContentImage").GetComponent<UnityEngine.UI.Image>(), UnityEngine.Application.streamingAssetsPath + "/AR名片视频/AR名片视频.jpg");
            this.exampleObj2Button.transform.Find("NameText").GetComponent<UnityEngine.UI.Text>().text = "AR名片视频";
            this.exampleObj2Button.gameObject.SetActive(true);
            this.exampleObj2Button.onClick.AddListener(() =>
            {
                this.OnClickVacancy("AR名片视频");
                return;
            }
            );
        }
        else
        {
            this.exampleObj2Button.gameObject.SetActive(false);
        }
        if (System.IO.Directory.Exists(UnityEngine.Application.streamingAssetsPath + "/AR名片图文2"))
        {
            this.GetLoadImage(this.exampleObj3Button.transform.Find("ContentImage").GetComponent<UnityEngine.UI.Image>(), UnityEngine.Application.streamingAssetsPath + "/AR名片图文2/AR名片图文2.jpg");
            this.exampleObj3Button.transform.Find("NameText").GetComponent<UnityEngine.UI.Text>().text = "AR名片图文2";
            this.exampleObj3Button.gameObject.SetActive(true);
            this.exampleObj3Button.onClick.AddListener(() =>
            {
                this.OnClickVacancy("AR名片图文2");
                return;
            }
            );
        }
        else
        {
            this.exampleObj3Button.gameObject.SetActive(false);
        }
        // down.txt lists templates one per line as '<name>.zip <bool>', split on single spaces;
        // the bool is compared with is_mr, so 'True' lines appear in AR mode. It is read as UTF-8
        // because template names may contain non-ASCII characters, as the built-in example names
        // do.
        string[] array = new string[0];
        if (System.IO.File.Exists(UnityEngine.Application.streamingAssetsPath + "/down.txt"))
        {
            array = System.IO.File.ReadAllLines(UnityEngine.Application.streamingAssetsPath + "/down.txt", System.Text.Encoding.UTF8);
            string[] array2 = array;
            for (int i = 0; i < array2.Length; i++)
            {
                string[] texts = array2[i].Split(new char[]
                {
                    ' '
                });
                // A line with no second field, or with a value bool.Parse rejects, throws here and
                // is skipped by the empty catch without stopping the loop.
                try
                {
                    // A card is made only when the template folder (the zip name without '.zip')
                    // exists under StreamingAssets and no card with this zip name exists yet.
                    if ((bool.Parse(texts[1]) == EditProjectUI.is_mr) && System.IO.Directory.Exists(UnityEngine.Application.streamingAssetsPath + "/" + texts[0].Replace(".zip", string.Empty)) && false == this.newProjectDic.ContainsKey(texts[0]))
                    {
                        UnityEngine.GameObject newProject = UnityEngine.Object.Instantiate(this.newProjectPrefabObj);
                        newProject.transform.SetParent(this.newProjectPrefabObj.transform.parent);
                        // The details button is hidden by zero scale; if clicked, it opens the
                        // address GetTable stores under the template name.
                        newProject.transform.Find("ParticularsButton").transform.localScale = UnityEngine.Vector3.zero;
                        newProject.transform.localScale = UnityEngine.Vector3.one;
                        string str_name = texts[0].Replace(".zip", string.Empty);
                        this.GetLoadImage(newProject.transform.Find("ContentImage").GetComponent<UnityEngine.UI.Image>(), UnityEngine.Application.streamingAssetsPath + "/" + str_name + "/" + str_name + ".jpg");
                        newProject.transform.Find("NameText").GetComponent<UnityEngine.UI.Text>().text = str_name;
                        newProject.gameObject.SetActive(true);
                        // str_name is a new local on every iteration, so each card's closures
                        // capture their own template name.
                        newProject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                        {
                            this.OnClickVacancy(str_name);
                            return;
                        }
                        );
                        newProject.transform.Find("ParticularsButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                        {
                            UnityEngine.Application.OpenURL(GetTable.GetGame(str_name));
                            return;
                        }
                        );
                        this.newProjectDic.Add(texts[0], newProject);
                    }
                }
                catch
                {
                }
            }
            // SetSiblingIndex with an index past the last child puts the More button after every
            // card.
            this.moreButton.transform.SetSiblingIndex(this.moreButton.transform.parent.transform.childCount);
        }
    }

    /// <summary>
    /// Loads an image file synchronously into a sprite. LoadImage replaces the 256×256 placeholder
    /// with the file's own dimensions, and the sprite spans the whole texture with a bottom-left
    /// pivot. A missing file makes ReadAllBytes throw.
    /// </summary>
    public void GetLoadImage(UnityEngine.UI.Image _ima, string _name)
    {
        UnityEngine.Texture2D T = new UnityEngine.Texture2D(256, 256);
        T.LoadImage(System.IO.File.ReadAllBytes(_name));
        _ima.sprite = UnityEngine.Sprite.Create(T, new UnityEngine.Rect(0, 0, T.width, T.height), UnityEngine.Vector2.zero);
    }

    /// <summary>
    /// Reports a removed project to the server. It posts userId and the hashed project name to the
    /// delete endpoint with the current token appended, then only logs the response or the error;
    /// nothing else waits on it.
    /// </summary>
    private System.Collections.IEnumerator go_delete(string ardelete, string station_id)
    {
        // Overwrites the shared url field, so after the first delete the authorize address built
        // in SetUrl is gone.
        this.url = ardelete;

        UnityEngine.Debug.Log(this.url);
        // station_id is written to dataPath/1.txt, overwriting that file on each call, and read
        // back as UTF-8 before use.
        System.IO.File.WriteAllText(UnityEngine.Application.dataPath + "/1.txt", station_id);
        station_id = System.Text.Encoding.UTF8.GetString(System.IO.File.ReadAllBytes(UnityEngine.Application.dataPath + "/1.txt"));
        UnityEngine.MonoBehaviour.print("LoginAccountUI.userId=" + LoginAccountUI.userId + "   " + station_id);

        string tokenStr;
        tokenStr = Token.Instance.GetToken();
        // Yielding the token string, like each 'yield return 1', only waits a frame.
        yield return tokenStr;

        yield return 1;
        UnityEngine.WWWForm wwwForm = new UnityEngine.WWWForm();
        wwwForm.AddField("userId", LoginAccountUI.userId);
        // proName is GetMD5StringWithChinese of the name without '.xml': 'demo.xml' is hashed as
        // 'demo'.
        wwwForm.AddField("proName", Global.GlobalFunction.GetMD5StringWithChinese(station_id.Replace(".xml", string.Empty)));

        yield return 1;
        // Passing a WWWForm makes this a POST; the token is appended directly to the end of the
        // URL.
        UnityEngine.WWW www = new UnityEngine.WWW(this.url + tokenStr, wwwForm);
        yield return www;
        if (null == www.error)
        {
            UnityEngine.Debug.Log(this.url + tokenStr);
            UnityEngine.Debug.Log(www.text);
            yield return 1;
        }
        else
        {
            UnityEngine.Debug.Log(www.error + " " + www.text + " " + this.url + tokenStr);
            yield return new UnityEngine.WaitForSeconds(1f);
        }
        yield break;
    }

    /// <summary>
    /// Shows the open-project panel and rebuilds one card per history entry of the current mode:
    /// ar_List when is_mr is true, otherwise vr_List. Each card shows the icon, file name, folder
    /// and date from its config line. Its Close button forgets the project, and its Open button
    /// loads it.
    /// </summary>
    public void OnClickOpenProject()
    {
        this.Init();
        while (0 < this.histroy_list.Count)
        {
            UnityEngine.Object.Destroy(this.histroy_list[0]);
            this.histroy_list.RemoveAt(0);
        }
        this.openProjectButton.interactable = false;
        this.openProjectObj.SetActive(true);
        // _Dic ends up referring to the live ar_List or vr_List, so the Close handlers below see
        // later changes to that list.
        System.Collections.Generic.Dictionary<int, string> _Dic = new System.Collections.Generic.Dictionary<int, string>();//临时集合
        if (EditProjectUI.is_mr)
        {
            _Dic = this.ar_List;//ar集合赋值
        }
        else
        {
            _Dic = this.vr_List;//vr集合赋值
        }
        if (1 <= this.openProjectPrefabObj.transform.parent.childCount)
        {
            foreach (System.Collections.Generic.KeyValuePair<int, string> key in _Dic)
            {
                // Fields by position: 0 is the folder, 1 the .xml file name, 3 the date. The icon
                // is looked up as folder plus file name with '.xml' swapped for '.jpg', then for
                // '.png'.
                string key_Value = key.Value;
                string[] str_split = key_Value.Split(new char[]
                {
                    '*'
                });
                UnityEngine.GameObject obj = UnityEngine.Object.Instantiate(this.openProjectPrefabObj);
                obj.transform.parent = this.openProjectPrefabObj.transform.parent;
                obj.transform.localScale = UnityEngine.Vector3.one;
                if (System.IO.File.Exists(str_split[0] + str_split[1].Replace(".xml", ".jpg")))
                {
                    this.GetLoadImage(obj.transform.Find("IconImage").GetComponent<UnityEngine.UI.Image>(), str_split[0] + str_split[1].Replace(".xml", ".jpg"));
                }
                else if (System.IO.File.Exists(str_split[0] + str_split[1].Replace(".xml", ".png")))
                {
                    this.GetLoadImage(obj.transform.Find("IconImage").GetComponent<UnityEngine.UI.Image>(), str_split[0] + str_split[1].Replace(".xml", ".png"));
                }
                else
                {
                    EditProjectUI.is_Icon = true;
                }
                obj.transform.Find("NameText").GetComponent<UnityEngine.UI.Text>().text = str_split[1];
                obj.transform.Find("PathText").GetComponent<UnityEngine.UI.Text>().text = str_split[0];
                obj.transform.Find("TimeText").GetComponent<UnityEngine.UI.Text>().text = str_split[3];
                string path_Value = str_split[0];
                obj.SetActive(true);
                this.StartCoroutine(this.GetTexture(obj.transform.Find("IconImage").GetComponent<UnityEngine.UI.Image>(), str_split[0], str_split[1]));
                // Forgets one project. It removes the first arrlist line containing the card's
                // name and the first matching entry of the live list, then rewrites config.txt
                // from arrlist. Lines with five or fewer fields gain a sixth field holding the
                // current nickname, which GetConfig later compares for AR lines. Last, the card is
                // hidden and go_delete notifies the server.
                obj.transform.FindChild("CloseButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    string _text = obj.transform.Find("NameText").GetComponent<UnityEngine.UI.Text>().text;
                    _text.Trim();
                    for (int j = 0; j < this.arrlist.Count; j++)
                    {
                        // Matching is by substring, and only the first matching line is removed.
                        if (this.arrlist[j].Contains(_text))
                        {
                            this.arrlist.RemoveAt(j);
                            UnityEngine.Debug.Log("remove proName=" + _text);
                            break;
                        }
                    }
                    foreach (System.Collections.Generic.KeyValuePair<int, string> str_Key in _Dic)
                    {
                        if (str_Key.Value.Contains(_text))
                        {
                            if (EditProjectUI.is_mr)
                            {
                                this.ar_List.Remove(str_Key.Key);
                            }
                            else
                            {
                                this.vr_List.Remove(str_Key.Key);
                            }
                            break;
                        }
                    }
                    UnityEngine.Debug.Log(key + "," + key_Value + "," + path_Value);
                    string _s = string.Empty;
                    for (int i = 0; i < this.arrlist.Count; i++)
                    {
                        string[] temT = this.arrlist[i].Split(new char[]
                        {
                            '*'
                        });
                        if (temT.Length <= 5)
                        {
                            this.arrlist[i] = this.arrlist[i] + '*' + LoginAccountUI.nickName;
                        }
                        _s += this.arrlist[i] + "\n";
                    }
                    // The whole file is rewritten from arrlist in UTF-8 with '\n' line ends. Lines
                    // GetConfig did not list, such as missing folders or other users' AR projects,
                    // are kept.
                    System.IO.File.WriteAllText(UnityEngine.Application.dataPath + "/Resources/select_window/config.txt", _s, System.Text.Encoding.UTF8);
                    obj.SetActive(false);
                    if (System.IO.File.Exists(path_Value) == true)
                    {
                        System.IO.File.Delete(path_Value);
                    }
                    this.StartCoroutine(this.go_delete(EditProjectUI.url_root + "/arvr-web" + GetTable.GetGame("ardelete"), _text));
                    return;
                }
                );
                // Reopens a history project without writing a config line. btn_path is the
                // PathText folder with trailing backslashes trimmed and one added back;
                // btn_pathorname is that plus the NameText file name. Loading starts only when the
                // project's .txt has at least one line.
                obj.transform.FindChild("OpenButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    EditProjectUI.btn_path = StartScript.WindowsToIOS(obj.transform.Find("PathText").GetComponent<UnityEngine.UI.Text>().text).TrimEnd('\\') + "\\";
                    EditProjectUI.btn_pathorname = EditProjectUI.btn_path + StartScript.WindowsToIOS(obj.transform.Find("NameText").GetComponent<UnityEngine.UI.Text>().text);

                    cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
                    string filePaths = cyderel.xml_to_scene_op.path;
                    NeedJson.Instance.GetDestroyData();
                    this.str_s = null;
                    if (System.IO.File.Exists(filePaths.Replace(".xml", ".txt")))
                    {
                        this.str_s = System.IO.File.ReadAllLines(filePaths.Replace(".xml", ".txt"));
                    }
                    if (this.str_s.Length > 0)
                    {
                        this.loadingObj.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
                        inputMessage.mypro_path = EditProjectUI.btn_path;
                        this.gameObject.SetActive(false);
                    }
                    return;
                }
                );
                // Each card is named after its .xml file name plus a fixed suffix.
                obj.name = str_split[1] + "anniu";
                this.histroy_list.Add(obj);
            }
        }
    }

    /// <summary>
    /// Looks for the .jpg next to the project file and falls back to the .png, the same order as
    /// the synchronous lookup in OnClickOpenProject.
    /// </summary>
    private System.Collections.IEnumerator GetTexture(UnityEngine.UI.Image _image, string _path, string _name)
    {
        string url = string.Empty;
        if (System.IO.File.Exists(_path + _name.Replace(".xml", ".jpg")))
        {
            url = _path + _name.Replace(".xml", ".jpg");
        }
        else if (System.IO.File.Exists(_path + _name.Replace(".xml", ".png")))
        {
            url = _path + _name.Replace(".xml", ".png");
        }
        if (string.IsNullOrEmpty(url))
        {
            UnityEngine.WWW www = new UnityEngine.WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                _image.sprite = UnityEngine.Sprite.Create(www.texture, new UnityEngine.Rect(0, 0, 100, 100), new UnityEngine.Vector2(100, 100));
            }
        }
        yield break;
    }

    /// <summary>
    /// Shows the asset store by restoring its scale and starts loading its first page. The
    /// coroutine is started on the AssetStoreUI component, so it runs under that component rather
    /// than this one.
    /// </summary>
    public void OnClickAssetStore()
    {
        this.Init();
        this.assetStoreButton.interactable = false;
        this.assetStoreObj.transform.localScale = UnityEngine.Vector3.one;
        this.assetStoreObj.GetComponent<AssetStoreUI>().StartCoroutine(this.assetStoreObj.GetComponent<AssetStoreUI>().GetInitIE(1, true));
        this.assetStoreObj.GetComponent<AssetStoreUI>().SetPage("1");
    }

    /// <summary>
    /// Opens the community address from GetTable, trimmed of whitespace, in the system browser. The
    /// button stays non-interactable until Init runs again.
    /// </summary>
    public void OnClickCommunity()
    {
        this.Init();
        this.communityButton.interactable = false;
        UnityEngine.Debug.Log(GetTable.GetGame("url_developer_community").Trim());
        UnityEngine.Application.OpenURL(GetTable.GetGame("url_developer_community").Trim());
    }

    /// <summary>
    /// Chooses what the Found button will create and refreshes the name and path fields. An empty
    /// name selects a blank project: every OnTrigger's go is cleared except the blank card's, and
    /// Found calls create_file. A template name binds Found to create_xmlfile with '.zip' removed;
    /// passing open as false also creates the project immediately.
    /// </summary>
    public void OnClickVacancy(string name = "", bool open = true)
    {
        if (!this.newprojectbutton_openproject)
        {
            this.newProject_NameInputField.text = System.DateTime.Now.Ticks.ToString();
        }
        // The path field is reset to filePath on every call, discarding any text typed into it.
        this.newProject_PathInputField.text = EditProjectUI.filePath;
        // Old Found listeners are removed so only the latest selection runs on the next click.
        this.newProject_FoundButton.onClick.RemoveAllListeners();
        if (string.IsNullOrEmpty(name))
        {
            foreach (OnTrigger onTrigger in OnTrigger.onTriggerList)
            {
                onTrigger.go = null;
            }
            this.vacancyButton.GetComponent<OnTrigger>().go = this.vacancyButton.gameObject;
            this.newProject_FoundButton.onClick.AddListener(() =>
            {
                this.create_file();
                return;
            }
            );
        }
        else
        {
            this.newProject_FoundButton.onClick.AddListener(delegate()
            {
                this.create_xmlfile(name.Replace(".zip", string.Empty));
                return;
            }
            );
            if (!open)
            {
                this.create_xmlfile(name.Replace(".zip", string.Empty));
            }
        }
    }

    /// <summary>
    /// Starts the template copy, then sets btn_path and btn_pathorname. This order works because
    /// StartCoroutine runs IExmlfile up to its first yield immediately, which covers reading the
    /// path field and unzipping, and IExmlfile reads btn_path only after that yield. Path
    /// 'D:/proj/' with name '123' gives btn_path 'D:/proj/123/' and btn_pathorname
    /// 'D:/proj/123/123.xml'.
    /// </summary>
    public void create_xmlfile(string _fileName)
    {
        this.StartCoroutine(this.IExmlfile(_fileName));
        EditProjectUI.btn_path = this.newProject_PathInputField.GetComponent<UnityEngine.UI.InputField>().text + this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text + "/";
        EditProjectUI.btn_pathorname = EditProjectUI.btn_path + this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text + ".xml";
    }

    /// <summary>
    /// Creates a project from template t. It unzips StreamingAssets/t/t.zip into the chosen folder,
    /// moves the extracted t folder to the project folder, and renames t.xml and t.txt to the
    /// project name. It then adds any missing asset folders, copies the preview image and rebinds
    /// copied material ids to the current user, and finally opens the result through OpenXml. Each
    /// 'yield return 1' only spreads this work across frames.
    /// </summary>
    public System.Collections.IEnumerator IExmlfile(string _fileName)
    {
        if (!EditProjectUI.is_mr)
        {
            this.projectKind = "VR";
        }
        else
        {
            this.projectKind = "AR";
        }
        string path = this.newProject_PathInputField.GetComponent<UnityEngine.UI.InputField>().text;
        // The zip must contain a top-level folder named after the template, because the move below
        // looks for path + template name.
        this.unzip.UnZipDirectory(UnityEngine.Application.streamingAssetsPath + "/" + _fileName + "/" + _fileName + ".zip", path, 0);
        yield return 1;
        // Project folder without its trailing separator, as the destination of
        // DirectoryInfo.MoveTo, which throws if that destination already exists.
        string _btn_path = EditProjectUI.btn_path.Substring(0, EditProjectUI.btn_path.Length - 1);
        if (System.IO.Directory.Exists(path + _fileName) == true)
        {
            System.IO.DirectoryInfo folder = new System.IO.DirectoryInfo(path + _fileName);
            folder.MoveTo(_btn_path);
        }
        yield return 1;
        if (System.IO.File.Exists(_btn_path + "/" + _fileName + ".xml") == true)
        {
            System.IO.FileInfo folder = new System.IO.FileInfo(_btn_path + "/" + _fileName + ".xml");
            folder.MoveTo(_btn_path + "/" + this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text + ".xml");
        }
        yield return 1;
        if (System.IO.File.Exists(_btn_path + "/" + _fileName + ".txt") == true)
        {
            System.IO.FileInfo folder = new System.IO.FileInfo(_btn_path + "/" + _fileName + ".txt");
            folder.MoveTo(_btn_path + "/" + this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text + ".txt");
        }
        yield return 1;
        // Folders are created only when missing, so a template that ships its own Texture, Source,
        // Model or Avi folder keeps it and gets no LightPrefabs copies.
        if (System.IO.Directory.Exists(EditProjectUI.btn_path + "Texture") == false)
        {
            System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Texture");
            yield return 1;
            StartScript.SetCopy(UnityEngine.Application.dataPath + "/LightPrefabs/ImagePrefabs", EditProjectUI.btn_path + "Texture", this.projectKind);
            yield return 1;
        }
        // The template's .jpg, or its .png when there is no .jpg, is passed to StartScript.SetByte
        // with the project's name as the target; OnClickOpenProject later looks for that file as
        // the icon.
        if (System.IO.File.Exists(UnityEngine.Application.streamingAssetsPath + "/" + _fileName + "/" + _fileName + ".jpg") == true)
        {
            StartScript.SetByte(UnityEngine.Application.streamingAssetsPath + "/" + _fileName + "/" + _fileName + ".jpg", _btn_path + "/" + this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text + ".jpg");
        }
        else if (System.IO.File.Exists(UnityEngine.Application.streamingAssetsPath + "/" + _fileName + "/" + _fileName + ".png") == true)
        {
            StartScript.SetByte(UnityEngine.Application.streamingAssetsPath + "/" + _fileName + "/" + _fileName + ".png", _btn_path + "/" + this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text + ".png");
        }
        if (System.IO.Directory.Exists(EditProjectUI.btn_path + "Source") == false)
        {
            System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Source");
            yield return 1;
            StartScript.SetCopy(UnityEngine.Application.dataPath + "/LightPrefabs/Mp4Prefabs", EditProjectUI.btn_path + "Source", this.projectKind);
            yield return 1;
        }
        if (System.IO.Directory.Exists(EditProjectUI.btn_path + "Particle") == false)
        {
            System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Particle");
            yield return 1;
        }
        if (System.IO.Directory.Exists(EditProjectUI.btn_path + "ABModel") == false)
        {
            System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "ABModel");
            yield return 1;
        }

        if (System.IO.Directory.Exists(EditProjectUI.btn_path + "Model") == false)
        {
            System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Model");
            yield return 1;
            StartScript.SetCopy(UnityEngine.Application.dataPath + "/LightPrefabs/ModelPrefabs", EditProjectUI.btn_path + "Model", this.projectKind);
            yield return 1;
        }
        if (System.IO.Directory.Exists(EditProjectUI.btn_path + "Avi") == false)
        {
            System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Avi");
            yield return 1;
            StartScript.SetCopy(UnityEngine.Application.dataPath + "/LightPrefabs/AVIPrefabs", EditProjectUI.btn_path + "Avi", this.projectKind);
            yield return 1;
        }
        if (System.IO.Directory.Exists(EditProjectUI.btn_path + "Data") == false)
        {
            System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Data");
            yield return 1;
        }
        System.Collections.Generic.List<string> tem_userId = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> tem_shopId = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> tem_new_shopId = new System.Collections.Generic.List<string>();

        //读取目录中的东西替换为当前的用户
        if (System.IO.Directory.Exists(EditProjectUI.btn_path + "Data") == true)
        {
            // Every non-.meta file under Data whose name contains 'ContentImage' is read as
            // 'userId=<a>&shopId=<b>'. Only files containing '&' contribute old ids. Each matching
            // file is rewritten with the real user id and a new GUID as shopId.
            System.IO.DirectoryInfo direction = new System.IO.DirectoryInfo(EditProjectUI.btn_path + "Data");
            System.IO.FileInfo[] files = direction.GetFiles("*", System.IO.SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].Name.EndsWith(".meta"))
                {
                    continue;
                }
                if (files[i].Name.Contains("ContentImage"))
                {
                    string ss = files[i].FullName.Replace("\\", "/");
                    UnityEngine.MonoBehaviour.print(ss);
                    string[] sp = System.IO.File.ReadAllText(ss).Split('&');
                    if (sp.Length > 1)
                    {
                        tem_userId.Add(sp[0].Replace("userId=", ""));
                        tem_shopId.Add(sp[1].Replace("shopId=", ""));

                    }
                    string newShopId = System.Guid.NewGuid().ToString();
                    tem_new_shopId.Add(newShopId);
                    System.IO.File.WriteAllText(files[i].FullName.Replace("\\", "/"), "userId=" + LoginAccountUI.GetRealUserId() + "&shopId=" + newShopId);
                }
            }

            string realuserid = LoginAccountUI.GetRealUserId();
            // UICreate.xml must exist in the project folder, or ReadAllText throws and the
            // coroutine stops before OpenXml runs.
            string tem = System.IO.File.ReadAllText(btn_path + "UICreate.xml");
            for (int i = 0; i < tem_userId.Count; i++)
            {
                // For each recorded pair, a GET to material/copy passes the old and new ids, and
                // its result is only logged. The old ids are replaced in UICreate.xml whatever the
                // outcome, as plain text, so every occurrence anywhere in the file changes.
                UnityEngine.WWW www = new UnityEngine.WWW(GetTable.GetGame("url_root") + "/arvr-web/f/material/copy?userId=" + tem_userId[i] + "&shopId=" + tem_shopId[i] + "&new_userid=" + LoginAccountUI.GetRealUserId() + "&new_shopid=" + tem_new_shopId[i]);
                yield return www;
                if (www.error == null)
                {
                    UnityEngine.Debug.Log("dfdfdf" + www.text);
                }
                else
                {
                    UnityEngine.Debug.Log("dfdfdf" + www.error);
                }
                tem = tem.Replace(tem_userId[i], realuserid);
                tem = tem.Replace(tem_shopId[i], tem_new_shopId[i]);
            }
            System.IO.File.WriteAllText(btn_path + "UICreate.xml", tem);
        }

        yield return 1;
        // OpenXml appends the config line and hands the project to the loading overlay.
        this.OpenXml(false);
        yield break;
    }

    /// <summary>
    /// Creates a blank project at path field + name field, but only when that folder does not exist
    /// yet; otherwise it does nothing. The project gets an .xml with an empty root element, a .txt
    /// holding its kind, the standard asset folders and seed data files, plus a config.txt line,
    /// and it is then loaded.
    /// </summary>
    public void create_file()
    {
        string year = System.DateTime.Now.Year.ToString();
        string month = System.DateTime.Now.Month.ToString();
        string day = System.DateTime.Now.Day.ToString();
        // The path field must end with a separator because the name is appended directly:
        // 'D:/proj/' and '123' give 'D:/proj/123'.
        string projectDir = this.newProject_PathInputField.GetComponent<UnityEngine.UI.InputField>().text.ToString() + this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text.ToString();
        if (!System.IO.Directory.Exists(projectDir))
        {
            if (!EditProjectUI.is_mr)
            {
                this.projectKind = "VR";
            }
            else
            {
                this.projectKind = "AR";
            }
            System.IO.Directory.CreateDirectory(StartScript.WindowsToIOS(projectDir));
            // CreateFile leaves both files empty; the wirteFile calls below then append the real
            // content.
            this.CreateFile(StartScript.WindowsToIOS(projectDir + "/"), StartScript.WindowsToIOS(this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text) + ".xml", string.Empty);
            this.CreateFile(StartScript.WindowsToIOS(projectDir + "/"), StartScript.WindowsToIOS(this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text) + ".txt", string.Empty);
            // Appends the history line folder*name.xml*<!is_ar>*Y-M-D*kind*nickname.
            this.wirteFile(UnityEngine.Application.dataPath + "/Resources/select_window/config.txt", StartScript.WindowsToIOS(projectDir) + "*" + StartScript.WindowsToIOS(this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text) + ".xml*" + !EditProjectUI.is_ar + "*" + year + "-" + month + "-" + day + "*" + this.projectKind + "*" + LoginAccountUI.nickName);
            string xmlContent = "<?xml version=\"1.0\" encoding=\"utf-8\"?><root></root>";
            string path = StartScript.WindowsToIOS(projectDir) + "\\" + StartScript.WindowsToIOS(this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text) + ".xml";
            string path2 = StartScript.WindowsToIOS(projectDir) + "\\" + StartScript.WindowsToIOS(this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text) + ".txt";
            EditProjectUI.type = this.projectKind;
            this.wirteFile(path, xmlContent);
            // Writes the kind as the .txt's first line. OpenProject and OpenXml read that line as
            // the type, and the history Open button needs the file to be non-empty.
            this.wirteFile(path2, this.projectKind);
            EditProjectUI.btn_path = StartScript.WindowsToIOS(projectDir.Replace(".xml", "/")) + "\\";
            EditProjectUI.btn_pathorname = EditProjectUI.btn_path + StartScript.WindowsToIOS(this.newProject_NameInputField.GetComponent<UnityEngine.UI.InputField>().text) + ".xml";

            cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;

            if (!System.IO.Directory.Exists(EditProjectUI.btn_path + "Texture"))
            {
                System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Texture");
                StartScript.SetCopy(UnityEngine.Application.dataPath + "/LightPrefabs/ImagePrefabs", EditProjectUI.btn_path + "Texture", this.projectKind);
            }
            if (!System.IO.Directory.Exists(EditProjectUI.btn_path + "Source"))
            {
                System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Source");
                StartScript.SetCopy(UnityEngine.Application.dataPath + "/LightPrefabs/Mp4Prefabs", EditProjectUI.btn_path + "Source", this.projectKind);
            }

            if (!System.IO.Directory.Exists(EditProjectUI.btn_path + "ABModel"))
            {
                System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "ABModel");
            }

            if (!System.IO.Directory.Exists(EditProjectUI.btn_path + "Model"))
            {
                System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Model");
                StartScript.SetCopy(UnityEngine.Application.dataPath + "/LightPrefabs/ModelPrefabs", EditProjectUI.btn_path + "Model", this.projectKind);
            }
            if (!System.IO.Directory.Exists(EditProjectUI.btn_path + "Particle"))
            {
                System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Particle");
            }
            if (!System.IO.Directory.Exists(EditProjectUI.btn_path + "Avi"))
            {
                System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Avi");
                StartScript.SetCopy(UnityEngine.Application.dataPath + "/LightPrefabs/AVIPrefabs", EditProjectUI.btn_path + "Avi", this.projectKind);
            }
            if (!System.IO.Directory.Exists(EditProjectUI.btn_path + "Data"))
            {
                System.IO.Directory.CreateDirectory(EditProjectUI.btn_path + "Data");
                // addData.txt and ControlData.txt are copied into Data, while data.txt is copied
                // into the project folder itself.
                System.IO.File.Copy(UnityEngine.Application.dataPath + "/Resources/select_window/addData.txt", EditProjectUI.btn_path + "/Data/addData.txt");
                System.IO.File.Copy(UnityEngine.Application.dataPath + "/Resources/select_window/ControlData.txt", EditProjectUI.btn_path + "/Data/ControlData.txt");
                System.IO.File.Copy(UnityEngine.Application.dataPath + "/Resources/select_window/data.txt", EditProjectUI.btn_path + "/data.txt");
            }
            // Loading starts at once; unlike IExmlfile there are no frame yields, so the whole
            // creation runs inside the click.
            this.loadingObj.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
            inputMessage.mypro_path = EditProjectUI.btn_path;
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Records and loads the project named by btn_pathorname. It reads the .txt for the type and
    /// appends a config line built as in OpenProject, but without that method's duplicate check and
    /// permission gate, then starts loading. Any exception is caught and only logged; a missing
    /// .txt leaves str_s null and ends here too, so the launcher stays visible.
    /// </summary>
    public void OpenXml(bool isBo)
    {
        cyderel.xml_to_scene_op.path = EditProjectUI.btn_pathorname;
        string filePath = cyderel.xml_to_scene_op.path;
        this.str_s = null;
        try
        {
            if (System.IO.File.Exists(filePath.Replace(".xml", ".txt")))
            {
                this.str_s = System.IO.File.ReadAllLines(filePath.Replace(".xml", ".txt"));
            }
            if (this.str_s.Length > 0)
            {
                string year = System.DateTime.Now.Year.ToString();
                string month = System.DateTime.Now.Month.ToString();
                string day = System.DateTime.Now.Day.ToString();
                EditProjectUI.type = this.str_s[0];
                this.str_s = StartScript.WindowsToIOS(filePath).Split(new char[]
                {
                    '\\'
                });
                string record = string.Empty;
                for (int i = 0; i < this.str_s.Length - 2; i++)
                {
                    record = record + this.str_s[i] + "/";
                }
                record = record + this.str_s[this.str_s.Length - 2] + "/*" + this.str_s[this.str_s.Length - 1] + "*";
                if ("VR" == EditProjectUI.type)
                {
                    record += "True*";
                }
                else
                {
                    record += "False*";
                }
                this.wirteFile(UnityEngine.Application.dataPath + "/Resources/select_window/config.txt", string.Concat(new string[]
                {
                    record,
                    year,
                    "-",
                    month,
                    "-",
                    day,
                    "*",
                    EditProjectUI.type,
                    "*",
                    LoginAccountUI.nickName
                }));
                this.loadingObj.GetComponent<Loading>().SetScene(EditProjectUI.btn_path, EditProjectUI.is_ar);
                inputMessage.mypro_path = EditProjectUI.btn_path;
                this.gameObject.SetActive(false);
            }
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.Log("出錯了！");
            UnityEngine.Debug.Log(ex);
        }
    }

    /// <summary>
    /// Appends info plus a newline, creating the file when it does not exist. The using block
    /// closes the writer, so the next append or read can open the file.
    /// </summary>
    private void wirteFile(string path, string info)
    {
        System.IO.FileInfo fi = new System.IO.FileInfo(path);
        using (System.IO.StreamWriter sw = fi.AppendText())
        {
            sw.WriteLine(info);
        }
    }

    /// <summary>
    /// Creates path + name as an empty file, truncating one that exists. path must already end with
    /// a separator.
    /// </summary>
    private void CreateFile(string path, string name, string info)
    {
        System.IO.FileInfo fi = new System.IO.FileInfo(path + name);
        System.IO.StreamWriter sw = fi.CreateText();
        sw.Close();
        sw.Dispose();
    }

    private class ProjectData
    {
        public ProjectData()
        {
            {
            }
        }
    }
}
