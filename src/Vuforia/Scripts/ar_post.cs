/*
 * Publishes the current AR project to the server and drives a native generator that builds the
 * image-target data files. Start begins the chain: go_delete removes the project's earlier server
 * entry, then GetWWWIE checks the project-count limit and compares the recognition image by MD5
 * with every published project's image. If both checks pass, it zips and uploads the project and
 * calls the native GenStart with Gen_Callback. Gen_Callback only records results in m_stCallBack
 * and bCallFail; Update turns them into DoneCoroutine, which uploads the generated iset, fset and
 * fset3 files and the rewritten JSON while GetDonelist polls until the project is marked done and
 * shows the QR screen. OnEnable must succeed before any publish step, because it loads the DLL and
 * binds the native delegates; OnDisable releases them, and every failure shows the gameObj panel,
 * whose retry button restarts the chain.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using DG.Tweening;
using System.Security.Cryptography;
using LitJson;

/// <summary>
/// Start replaces ui_bar with this component's own GameObject, so the object carrying this script
/// is treated as the progress bar.
/// </summary>
public class ar_post : MonoBehaviour {
    /// <summary>
    /// Result record written by Gen_Callback and read by Update and DoneCoroutine; the constructor
    /// leaves every file path empty.
    /// </summary>
    public struct stGenCallback
    {
        /// <summary>
        /// One-shot signal that the three generated files exist and json is ready; Update clears it
        /// before acting.
        /// </summary>
        public bool flag;
        /// <summary>
        /// Generator JSON after Gen_Callback has swapped the user, project and image segments;
        /// DoneCoroutine sends it as donelist.
        /// </summary>
        public string json;
        public string isetFile;
        public string fsetFile;
        public string fset3File;
        public stGenCallback(bool flag, string json)
        {
            this.flag = flag;
            this.json = json;
            this.isetFile = string.Empty;
            this.fset3File = string.Empty;
            this.fsetFile = string.Empty;
        }
    }

    /// <summary>
    /// Kernel32 imports used to load the generator DLL at run time and resolve its exports by name;
    /// module handles are carried as long and names are passed as byte arrays, and these calls need
    /// Windows.
    /// </summary>
    public class NativeMethod
    {
        /// 动态加载Win32 API的Dll类，将dll装进内存，使用Interop调用非托管函数
        /// <summary>   
        /// 动态加载Win32 API的Dll类，将dll装进内存，使用Interop调用非托管函数   
        /// </summary>   
        /// <param name="lpLibFileName">Dll库文件名</param>   
        /// <returns>Dll句柄=0：函数调用失败；！=0：函数调用成功</returns>   
        [DllImport("Kernel32", EntryPoint = "LoadLibrary", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern long LoadLibrary(byte[] lpLibFileName);

        /// <summary>   
        /// 动态加载Win32 API的Dll类，将dll装进内存，使用Interop调用非托管函数
        /// </summary>   
        /// <param name="lpLibFileName">Dll库文件名</param>   
        /// <returns>Dll句柄=0：函数调用失败；！=0：函数调用成功</returns>   
        [DllImport("Kernel32", EntryPoint = "LoadLibraryEx", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern long LoadLibraryEx(byte[] lpLibFileName, int hFile, int dwFlags);

        /// <summary>   
        /// 动态加载Win32 API的Dll类，检索DLL库中指定的函数实例，执行指定函数   
        /// </summary>   
        /// <param name="hModulestring">Dll句柄</param>   
        /// <param name="lpProcName">函数名</param>   
        /// <returns>函数指针值=0：函数调用失败；！=0：函数调用成功</returns>   
        [DllImport("Kernel32", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr GetProcAddress(long hModulestring, byte[] lpProcName);

        /// <summary>   
        /// 动态加载Win32 API的Dll类，解除Dll库文件的内存分配，使Dll库卸出内存   
        /// </summary>   
        [DllImport("Kernel32", EntryPoint = "FreeLibrary")]
        public static extern bool FreeLibrary(long hModule);

        /// <summary>  
        /// It returns the last error code.  
        /// </summary>  
        [DllImport("Kernel32", EntryPoint = "GetLastError")]
        public static extern uint GetLastError();
    }
    /// <summary>
    /// Signatures of the DLL exports bound in OnEnable; strings cross as byte arrays encoded with
    /// Encoding.Default, reached here through ASCIIEncoding.Default.
    /// </summary>
    private delegate void InitLogDelegate(byte[] logDir);
    private delegate void GenCreateDelegate();
    private delegate void GenReleaseDelegate();
    /// <summary>
    /// Handler type passed to GenStart; the native side reports success and a JSON string through
    /// it, and OnEnable binds it to Gen_Callback.
    /// </summary>
    public delegate void CallBackHandler(bool flag, string msg);
    /// <summary>
    /// GetWWWIE passes the local image path, the server folder album/&lt;real user
    /// id&gt;/&lt;encoded station_id&gt;, the image MD5 and m_cb_func.
    /// </summary>
    private delegate void GenStartDelegate(byte[] fileName, byte[] serverDir, byte[] md5, CallBackHandler cb_func);
    /// <summary>
    /// OnEnable calls this with the log folder, and either the defaults 2, 1, 8.0 and 72.0 or four
    /// values read from gen_config.
    /// </summary>
    private delegate void SetGenConfigDelegate(byte[] szSaveDir, int nTrackingLevel, int nInitializationLevel, float fMinDPI, float fMaxDPI);
    public const string mGenDllPath = "esh_genTxtData";

    /// <summary>
    /// Win32 flag for LoadLibraryEx that makes the loader search the DLL's own folder first for the
    /// libraries it depends on.
    /// </summary>
    private const int LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008;

    /// <summary>
    /// Bound in OnEnable only after LoadLibraryEx returns a non-zero handle, so a publish needs a
    /// successful OnEnable.
    /// </summary>
    private GenCreateDelegate GenCreate = null;
    private GenReleaseDelegate GenRelease = null;
    private InitLogDelegate InitLog = null;
    private GenStartDelegate GenStart = null;
    private SetGenConfigDelegate SetGenConfig = null;

    /// <summary>
    /// Module handle from LoadLibraryEx; zero means not loaded, and OnDisable frees it only when it
    /// is non-zero.
    /// </summary>
    public long hModule;
    /// <summary>
    /// Token last read by GetWWWIE, GetDonelist or go_delete and appended to the URL held in url.
    /// </summary>
    private string tokenStr;
    private Thread my_th;

    /// <summary>
    /// 生成数据的log写目录
    /// </summary>
    private string m_logDir = string.Empty;
    /// <summary>
    /// MD5 of the recognition image, set by GetWWWIE just before GenStart; Gen_Callback looks for
    /// the generated files in this subfolder of m_logDir.
    /// </summary>
    private string m_targetMD5 = string.Empty;
    /// <summary>
    /// Holds the delegate passed to GenStart, which keeps it reachable while native code may still
    /// call it; OnDisable clears it.
    /// </summary>
    public CallBackHandler m_cb_func;
    /// <summary>
    /// Shared between Gen_Callback as writer and Update as reader; it is a struct field, so
    /// assignments to its members change this stored value directly.
    /// </summary>
    stGenCallback m_stCallBack = new stGenCallback(false, string.Empty);
    /// <summary>
    /// Raised by Gen_Callback on any failure; Update clears it and shows the error panel.
    /// </summary>
    bool bCallFail = false;
    /// <summary>
    /// Accepts the generator's result only if flag is true, the JSON has a non-empty model array,
    /// and the fset, iset and fset3 files named by its first entry all exist under
    /// m_logDir/m_targetMD5. Only then does it rewrite the JSON and raise m_stCallBack.flag; every
    /// other outcome raises bCallFail. It touches no Unity objects itself, and Update acts on both
    /// fields.
    /// </summary>
    private void Gen_Callback(bool flag, string json)
    {
        Debug.Log("flag=" + flag + ",json=" + json);
        if(flag)
        {           
            LitJson.JsonData jd_data = LitJson.JsonMapper.ToObject(json);
            LitJson.JsonData jd_model = jd_data["model"];

            if (jd_model.IsArray && jd_model.Count>0)
            {
                // Only the file name of each server path is kept and the folder is rebuilt
                // locally, e.g. fset "a/b/c/x.fset" with m_targetMD5 "h" becomes m_logDir +
                // "/h/x.fset". Entries after the first model element are ignored.
                m_stCallBack.fsetFile = m_logDir + "/" + m_targetMD5 + "/" + Path.GetFileName(jd_model[0]["fset"].ToString());
                m_stCallBack.isetFile = m_logDir + "/" + m_targetMD5 + "/" + Path.GetFileName(jd_model[0]["iset"].ToString());
                m_stCallBack.fset3File = m_logDir + "/" + m_targetMD5 + "/" + Path.GetFileName(jd_model[0]["fset3"].ToString());
                if(File.Exists(m_stCallBack.fsetFile) && File.Exists(m_stCallBack.fset3File) && File.Exists(m_stCallBack.isetFile))
                {
                    m_stCallBack.flag = flag;
                    // The fset3 path is split on '/': "album/u1/p1/x.fset3" gives szTmp[1]="u1",
                    // szTmp[2]="p1" and szTmp[3]="x.fset3". Every occurrence of "x" becomes
                    // imageUUID, then "p1" becomes the encoded station_id, then "u1" becomes the
                    // real user id. The replacements run in that order, each on the result of the
                    // one before, and the path needs at least four segments.
                    string jsonStr = jd_model[0]["fset3"].ToString();                   
                    string[] szTmp = jsonStr.Split('/');                  
                    json=json.Replace(Path.GetFileNameWithoutExtension(szTmp[3]), imageUUID);                   
                    json=json.Replace(szTmp[2], Global.GlobalFunction.GetMD5StringWithChinese(station_id));                   
                    json=json.Replace(szTmp[1], LoginAccountUI.GetRealUserId());
                   
                    m_stCallBack.json = json;
                }
                else
                {
                    Debug.Log("can not find target gen file...");
                    bCallFail = true;
                }
               
            }
            else
            {
                Debug.Log("empty data...");
                bCallFail = true;
            }
        }
        else
        {
            Debug.Log("gen data failed...");
            bCallFail = true;
        }
    }


    /// <summary>
    /// Loads the generator DLL, binds its five exports, creates the generator, starts its log in
    /// Application.dataPath/GenLog and applies the configuration. If the library does not load, it
    /// logs the Win32 error and returns, leaving every delegate null.
    /// </summary>
    void OnEnable()
    {
       // In the editor the DLL is under Plugins/x86_64; in a Windows player build it is directly
       // under Plugins in the data folder. Forward slashes are turned into backslashes before the
       // path reaches the Win32 loader.
       string dllPath = Application.dataPath + "\\Plugins\\x86_64\\esh_genTxtData.dll";
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            dllPath = Application.dataPath + "\\Plugins\\esh_genTxtData.dll";
        }
        dllPath = dllPath.Replace("/", "\\");

        hModule = NativeMethod.LoadLibraryEx(System.Text.ASCIIEncoding.Default.GetBytes(dllPath), 0, LOAD_WITH_ALTERED_SEARCH_PATH);
        if (hModule == 0)
        {
            Debug.LogError("can not load library:" + dllPath + ",err=" + NativeMethod.GetLastError());
            return;
        }
        Debug.Log("hModule:" + hModule + ",err=" + NativeMethod.GetLastError());

        // Each export is looked up by its exact name; GetProcAddress yields a zero pointer for an
        // absent export, and GetDelegateForFunctionPointer rejects a zero pointer with an
        // exception.
        IntPtr ptr = NativeMethod.GetProcAddress(hModule, System.Text.ASCIIEncoding.Default.GetBytes("InitLog"));
        InitLog = (InitLogDelegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(InitLogDelegate));

        ptr = NativeMethod.GetProcAddress(hModule, System.Text.ASCIIEncoding.Default.GetBytes("GenCreate"));
        GenCreate = (GenCreateDelegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(GenCreateDelegate));

        ptr = NativeMethod.GetProcAddress(hModule, System.Text.ASCIIEncoding.Default.GetBytes("SetGenConfig"));
        SetGenConfig = (SetGenConfigDelegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SetGenConfigDelegate));

        ptr = NativeMethod.GetProcAddress(hModule, System.Text.ASCIIEncoding.Default.GetBytes("GenRelease"));
        GenRelease = (GenReleaseDelegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(GenReleaseDelegate));
        ptr = NativeMethod.GetProcAddress(hModule, System.Text.ASCIIEncoding.Default.GetBytes("GenStart"));
        GenStart = (GenStartDelegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(GenStartDelegate));
       
        m_cb_func = new CallBackHandler(Gen_Callback);
        // Slashes are normalised to '/' here, and Gen_Callback also joins the generated file paths
        // with '/'.
        m_logDir = Application.dataPath + "/" + "GenLog";
        m_logDir = m_logDir.Replace('\\', '/');     
        
        GenCreate();
        InitLog(ASCIIEncoding.Default.GetBytes(m_logDir));
        // gen_config is read as "tracking|init|minDPI|maxDPI"; "2|1|8|72" gives the same values as
        // the defaults. An empty entry uses the defaults, an entry without exactly four fields
        // skips SetGenConfig entirely, and a non-numeric field makes Parse throw.
        string szTmp = GetTable.GetGame("gen_config");
        if (string.IsNullOrEmpty(szTmp))
        {
            SetGenConfig(ASCIIEncoding.Default.GetBytes(m_logDir), 2, 1, 8.0f, 72.0f);
        }
        else
        {
            string[] szArr = szTmp.Split('|');           
            if (szArr.Length == 4)
            {
                int nTrackingLevel = int.Parse(szArr[0]);
                int nInitLevel = int.Parse(szArr[1]);
                float fMinDPI = float.Parse(szArr[2]);
                float fMaxDPI = float.Parse(szArr[3]);
                
                SetGenConfig(ASCIIEncoding.Default.GetBytes(m_logDir), nTrackingLevel, nInitLevel, fMinDPI, fMaxDPI);
            }
        }
    }
    /// <summary>
    /// Static, so every ar_post instance shares it; OnDisable resets it before calling GenRelease,
    /// and calls GenRelease only while it is true.
    /// </summary>
    static bool _bInit=false;

    private void OnApplicationQuit()
    {
     
    }
    /// <summary>
    /// Tears down in reverse of OnEnable: stops the GetDonelist poll started by name, drops the
    /// callback delegate, releases the generator when _bInit is set, then frees the module if one
    /// was loaded.
    /// </summary>
    void OnDisable()
    {
        StopCoroutine("GetDonelist");
        m_cb_func = null;
        if (_bInit)
        {
            _bInit = false;
            GenRelease();
        }        
        if (hModule != 0)
        {
            Debug.Log("release...");
            NativeMethod.FreeLibrary(hModule);
        }
    }

    //-----------------------------------------------//

    private static UnityAction aby;
    //-----------------------------------------------//
    public Material image;
    public GameObject ui_bar;
    /// <summary>
    /// Error panel with ColseButton, RetryButton and Text children; each failure path activates it,
    /// setting mErrorText first where a message is known.
    /// </summary>
    public GameObject gameObj;
    private Button colseButton;
    private Button retryButton;
    private Text mErrorText;
    /// <summary>
    /// Project folder name derived by go(); its GetMD5StringWithChinese form, called the encoded
    /// station_id here, is the proName sent in the server calls.
    /// </summary>
    public string station_id;
    /// <summary>
    /// Caches the image names from ARCameraInit, builds the image and zip paths from
    /// EditProjectUI.btn_path, registers both with NeedJson for cleanup, starts the publish chain
    /// and then wires the panel buttons. go_id runs before the panel lookups, but its coroutine
    /// yields long before it reaches mErrorText, so the lookups complete first.
    /// </summary>
    void Start()
    {
        ui_bar = this.gameObject;
        imageUUID = ARCameraInit.Instance.imageNameUUID;
        imageName = ARCameraInit.Instance.imageName;
        identifyPath = "file://" + StartScript.WindowsToIOS(EditProjectUI.btn_path) + imageName;
        // textureName is the text after the last backslash; if identifyPath has none, it is the
        // whole string.
        textureNameList = identifyPath.Split('\\');
        textureName = textureNameList[textureNameList.Length - 1];
        // The zip is written inside btn_path itself, which is also the folder GetWWWIE zips
        // through zipDriPath.
        zipPath = EditProjectUI.btn_path + imageUUID + ".zip";
        zipDriPath = EditProjectUI.btn_path.Replace("/", @"\");
        NeedJson.Instance.AddDestroy((StartScript.WindowsToIOS(EditProjectUI.btn_path) + imageName).Replace(@"\\", @"\"), zipPath);
        go_id();
        colseButton = gameObj.transform.Find("ColseButton").GetComponent<Button>();
        retryButton = gameObj.transform.Find("RetryButton").GetComponent<Button>();
        mErrorText = gameObj.transform.Find("Text").GetComponent<Text>();
        colseButton.onClick.AddListener(delegate ()
        {
            // Close discards the files tracked by NeedJson and sends the inactive message for this
            // operation.
            NeedJson.Instance.GetDestroyData();
            test_global._a("cyderel.ar_post_op", "inactive");
        });
        retryButton.onClick.AddListener(delegate ()
        {
            // Retry resets the poll counter and stops every coroutine on this component, then
            // starts again from the delete step, so an earlier poll or upload does not run
            // alongside the new one.
            gameObj.SetActive(false);
            sum = 0;
            StopAllCoroutines();
            go_id3();
        });
    }
    //----------------------------------------------//
    public void go_id()
    {
        // Publishing begins with go_delete, which starts GetWWWIE when it finishes.
        go_id3();
    }
    public void go_id2()
    {
        // Starts a GetDonelist poll directly, without the delete and upload steps.
        StartCoroutine(GetDonelist());
    }
    public void go_id3()
    {
        StartCoroutine(go_delete());
    }
    /// <summary>
    /// Lowercase hex with two digits per byte: {0x0A, 0xFF} gives "0aff", and an empty array gives
    /// an empty string.
    /// </summary>
    private string GetbyteToString(byte[] data)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            sb.Append(data[i].ToString("x2"));
        }
        return sb.ToString();
    }
    /// <summary>
    /// Time since the Unix epoch in UTC: seconds when bflag is true, milliseconds otherwise.
    /// Convert.ToInt64 rounds the double to the nearest whole number, ties to even, so 1.6 s
    /// returns 2.
    /// </summary>
    public long GetTimeStamp(bool bflag = true)
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long ret;
        if (bflag)
        {
            ret = Convert.ToInt64(ts.TotalSeconds);
        }
        else
        {
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        }
        return ret;
    }
    //----------------------------------------------//
    string arpublishUrl = EditProjectUI.url_root + "/arvr-web"+GetTable.GetGame("arpublishUrl");
    /// <summary>
    /// These URLs are field initialisers, built from EditProjectUI.url_root and the GetTable
    /// entries when the component is created, not when a request is sent.
    /// </summary>
    string arget_Url_2d = EditProjectUI.url_root + "/arvr-web"+ GetTable.GetGame("arget_Url_2d");
    string arget_Url_resources = EditProjectUI.url_root + "/arvr-web"+GetTable.GetGame("arget_Url_2d");
    string ardelete = EditProjectUI.url_root + "/arvr-web"+GetTable.GetGame("ardelete");
    string tokenUrl = EditProjectUI.url_root + GetTable.GetGame("tokenUrl");
    /// <summary>
    /// url is shared: go_delete, GetWWWIE and GetDonelist each overwrite it, getTexture2d posts to
    /// whatever it holds, and path is the file getTexture2d writes.
    /// </summary>
    string path = string.Empty, url = string.Empty;
    /// <summary>
    /// Stays -1 until a GetDonelist poll sees isdone "1" and then becomes 1; GetWWWIE resets it,
    /// and so does a poll whose reply lacks "true".
    /// </summary>
    public int is_done = -1;
    private string imageUUID;    
    private string imageName;
    private string identifyPath;
    private string zipPath;
    private string zipDriPath;
    private string textureName;
    private string[] textureNameList;
    /// <summary>
    /// Runs once per successful generation. It starts the GetDonelist poll at once, loads the three
    /// generated files, uploads them under user/encoded station_id named after imageUUID, and on
    /// code "00000" posts the rewritten JSON as donelist with isdone 1. Success of that last
    /// request does nothing further, leaving completion to the poll; any HTTP error or other code
    /// shows the panel.
    /// </summary>
    IEnumerator DoneCoroutine(string json)
    {
        // Counter reset so the new poll gets its full 60 retries; it is started by name, the form
        // that OnDisable stops.
        sum = 0;
        StartCoroutine("GetDonelist");
        // The files are read one after another, and each yield waits for the previous load to
        // finish.
        WWW wwwfile = new WWW("file://"+m_stCallBack.isetFile);
        yield return wwwfile;
        WWW wwwfile2 = new WWW("file://" + m_stCallBack.fsetFile);
        yield return wwwfile2;
        WWW wwwfile3 = new WWW("file://" + m_stCallBack.fset3File);
        yield return wwwfile3;

        WWWForm form = new WWWForm();
        string zipUrl = EditProjectUI.url_root + "/arvr-web/api/album?interfaceId=121002&timestamp=" + GetTimeStamp(false) + "&appId=100000&abilityId=100000&testFlag=0&version=1.0&token=";
        string imgNametmp = imageName.Replace(@"\Texture\",string.Empty);
        form.AddField("dir", LoginAccountUI.GetRealUserId() + "/" + Global.GlobalFunction.GetMD5StringWithChinese(station_id));
        form.AddBinaryData("isetData", wwwfile.bytes, imageUUID + ".iset", "multipart/form-data");
        form.AddBinaryData("fsetData", wwwfile2.bytes, imageUUID + ".fset", "multipart/form-data");
        form.AddBinaryData("fset3Data", wwwfile3.bytes, imageUUID + ".fset3", "multipart/form-data");
        WWW w = new WWW(zipUrl + Token.Instance.GetToken(), form);
        yield return w;
        Debug.Log("the ww.text=" + w.text);
        if (string.IsNullOrEmpty(w.error))
        {
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(w.text);

            // Success means the string code "00000"; any other code or a null parse result takes
            // the else branch, which logs message.
            if (jd != null && jd["code"].ToString() == "00000")
            {
                string doneUrl = GetTable.GetGame("url_ip") + "/api/album?";
                doneUrl += "interfaceId=120003&timestamp=" + GetTimeStamp(false) + "&appId=100000&abilityId=100000&testFlag=0&version=1.0&token=";
                doneUrl += Token.Instance.GetToken();
                //fold name 
                string szTmpPath = "album/" + LoginAccountUI.GetRealUserId() + "/" + station_id;
                WWWForm wwwform = new WWWForm();
                wwwform.AddField("isdone", 1);
                wwwform.AddField("donelist", json);
                Debug.Log(json);
                // path is the GetMD5StringWithChinese form of "album/<user>/<station_id>/", with
                // the trailing slash, while the upload dir above uses the encoded station_id
                // alone.
                wwwform.AddField("path", Global.GlobalFunction.GetMD5StringWithChinese(szTmpPath + "/"));
                WWW doneWWW = new WWW(doneUrl, wwwform);
                yield return doneWWW;
                if (string.IsNullOrEmpty(doneWWW.error))
                {
                    Debug.Log(doneWWW.text);
                    LitJson.JsonData doneJson = LitJson.JsonMapper.ToObject(doneWWW.text);
                    if (doneJson != null && doneJson["code"].ToString() == "00000")
                    {
                    }
                    else
                    {
                        gameObj.SetActive(true);
                    }
                }
                else
                {
                   
                    Debug.Log("url=" + doneWWW.url + ",error=" + doneWWW.error);
                    gameObj.SetActive(true);
                }


            }
            else
            {
                Debug.Log("url=" + w.url + ",message=" + (jd == null ? "error json msg" : jd["message"].ToString()));
                gameObj.SetActive(true);
            }
        }
        else
        {
           
            Debug.Log("url=" + w.url + ",error=" + w.error);
            gameObj.SetActive(true);
        }

    }
    /// <summary>
    /// Bridges the native callback to Unity: the success flag is cleared before DoneCoroutine
    /// starts, so each raised flag starts exactly one upload, and the failure flag is cleared as
    /// the panel is shown.
    /// </summary>
    void Update()
    {
        if (m_stCallBack.flag)
        {
            m_stCallBack.flag = false;
            StartCoroutine("DoneCoroutine", m_stCallBack.json);
        }
        if (bCallFail)
        {
            bCallFail = false;
            gameObj.SetActive(true);
        }
    }

    //----------------------------------------------//
    IEnumerator GetWWWIE(byte[] images,byte[] zips)
    {
        // Reset because GetDonelist only acts on isdone while is_done is -1, so an earlier
        // publish's done state cannot block the next poll.
        is_done = -1;
        // Publish endpoint with the fixed timestamp token in the configured URL replaced by the
        // current millisecond time; the token is appended when the upload is sent.
        url = arpublishUrl.Replace("20160129134502",GetTimeStamp(false).ToString());
        ui_bar.transform.localScale = Vector3.one;
        ui_bar.transform.FindChild("ProgressBarUI_ar2/BackSlider").GetComponent<Slider>().value = 0;
        ui_bar.transform.FindChild("ProgressBarUI_ar2/Text (1)").GetComponent<Text>().text = "正在发布中...";
        ui_bar.GetComponent<DOTweenAnimation>().DOPlayForward();
        // A 3 s pause while the bar animation plays in; go() then recomputes station_id before any
        // request uses it.
        yield return new WaitForSeconds(3f);
        yield return 1;
        this.go();
        yield return 1;

        //判断发布工程的数量
        string proQueryUrl = GetTable.GetGame("url_ip") + "/api/album?interfaceId=120008&timestamp=" + GetTimeStamp(false) + "&appId=100000&abilityId=100000&testFlag=0&version=1.0&token=" + Token.Instance.GetToken() + "&userId=" + LoginAccountUI.userId + "&type=1";
        // Lists the user's published projects, counting a null data field as 0. Publishing
        // continues only if the publish-count permission is strictly greater: a limit of 5 with 5
        // projects stops with the limit message.
        WWW proQuerywww = new WWW(proQueryUrl);
        yield return proQuerywww;
        if (string.IsNullOrEmpty(proQuerywww.error))
        {
            print(proQuerywww.url + "," + proQuerywww.text);
            LitJson.JsonData proJsonData = LitJson.JsonMapper.ToObject(proQuerywww.text);
            if (proJsonData["code"].ToString() == "00000")
            {
                LitJson.JsonData proDataArr = proJsonData["data"];
                int projCount = 0;
                if (proDataArr != null)
                {
                    projCount = proDataArr.Count;
                }
                Debug.Log("user project count = " + projCount);
                // int.Parse throws if the permission value is absent or not a number, which ends
                // the coroutine.
                int nLimitProCount = int.Parse(LoginAccountUI.get_permission("AR发布数量限制"));
                if (nLimitProCount > projCount)
                {
                    ui_bar.transform.FindChild("ProgressBarUI_ar2/Text (1)").GetComponent<Text>().text = "正在检测识别图...";
                    ui_bar.transform.FindChild("ProgressBarUI_ar2/BackSlider").GetComponent<Slider>().value = 0.15f;

                    int queryLen = 5;
                    // queryLen is overwritten with projCount, so the loop below visits every
                    // listed project from last to first.
                    queryLen = projCount;
                    string szImgpath = identifyPath.Replace("file://", string.Empty);
                    // The local image's MD5 is later compared with the lowercase hex MD5 of each
                    // downloaded project image.
                    string fileMd5 = Global.GlobalFunction.GetMD5HashFromFile(szImgpath);
                    bool bRepeat = false;
                    //能找到一个重复的就可以退出了
                    for (int i = projCount - 1; i >= projCount - queryLen; i--)
                    {
                        // For each project: fetch its details by name, take the recognition image
                        // named in its donelist, download it and compare its MD5; the first match
                        // sets bRepeat and ends the loop.
                        Debug.Log("cur :" + i);
                        string szPojectName = proDataArr[i]["proName"].ToString();
                        string szTmpName = szPojectName;
                        if (Global.GlobalFunction.IsContainChinese(szTmpName))
                        {
                            // Names containing Chinese are URL-escaped as UTF-8 before being
                            // posted as proName.
                            szTmpName = WWW.EscapeURL(szTmpName, Encoding.UTF8);
                            Debug.Log("szTmpName = " + szTmpName);
                        }
                        string szToken = Token.Instance.GetToken();
                        string proUrl = GetTable.GetGame("url_root") + "/api/album?format=json&interfaceId=120009&timestamp=20160129134502&appId=100000&abilityId=100000&testFlag=0&version=1.0&token=" + szToken;
                        WWWForm proWwwForm = new WWWForm();
                        proWwwForm.AddField("proName", szTmpName);
                        proWwwForm.AddField("userId", LoginAccountUI.userId);
                        WWW wwwProj = new WWW(proUrl, proWwwForm);
                        yield return wwwProj;
                        if (!string.IsNullOrEmpty(wwwProj.error))
                        {
                            Debug.Log(wwwProj.error);
                        }
                        else
                        {
                            print(wwwProj.text);
                            LitJson.JsonData json = LitJson.JsonMapper.ToObject(wwwProj.text);

                            if (json.Count > 0 && json["code"].ToString() == "00000")
                            {
                                LitJson.JsonData dataJsonArr = json["data"];
                                if (dataJsonArr == null)
                                {
                                    Debug.Log("data nil ..." + wwwProj.text);
                                }
                                else
                                {
                                    // contentData names the project's zip; a project with an empty
                                    // value is skipped by continue.
                                    string zipFile = dataJsonArr["contentData"].ToString();
                                    if (string.IsNullOrEmpty(zipFile))
                                    {
                                        Debug.Log("在返回的json串里contentData字段为空");
                                        continue;
                                    }
                                    string szTmpUrl = GetTable.GetGame("url_root") + "/arvr-web/api/album?interfaceId=120007&timestamp=20160129134502&appId=100000&abilityId=100000&testFlag=0&version=1.0&token=";
                                    LitJson.JsonData Model = dataJsonArr["donelist"];
                                    if (Model != null && Model.ToString() != "null")
                                    {
                                        string szModel = Model.ToString();
                                        // donelist arrives as a string with escaped quotes;
                                        // removing every backslash lets it parse as an object,
                                        // which also removes any backslash that belongs to a
                                        // value.
                                        szModel = szModel.Replace("\\", string.Empty);
                                        LitJson.JsonData doneJson = LitJson.JsonMapper.ToObject(szModel);
                                        LitJson.JsonData modelJson = doneJson["model"];
                                        List<string> tmpList = new List<string>();
                                        if (modelJson.IsArray)
                                        {
                                            string target = string.Empty;
                                            // Picks the first model entry whose originfile base
                                            // name equals the zip's base name, or the sole entry
                                            // when there is only one; break then ends the search
                                            // with target set.
                                            for (int j = 0; j < modelJson.Count; j++)
                                            {
                                                string szJpgFile = modelJson[j]["originfile"].ToString();
                                                string tmpName = Path.GetFileNameWithoutExtension(szJpgFile);

                                                bool bRealExist = false;
                                                //大图手机不知道原始图是谁
                                                if (Path.GetFileNameWithoutExtension(zipFile) == tmpName)
                                                {
                                                    bRealExist = true;
                                                }
                                                if (modelJson.Count == 1)
                                                {
                                                    bRealExist = true;
                                                }
                                                if (bRealExist)
                                                {
                                                    bool bJpgExist = false;
                                                    //这个url里带汉字，要编码
                                                    string szJpgFileName = Path.GetFileName(szJpgFile);
                                                    for (int k = 0; k < tmpList.Count; k++)
                                                    {
                                                        if (tmpList[k] == szJpgFileName)
                                                        {
                                                            bJpgExist = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!bJpgExist)
                                                    {
                                                        string jpgStr = szJpgFile;
                                                        string[] tTmp1 = jpgStr.Split('/');
                                                        // Only a four-segment path whose third segment
                                                        // contains Chinese gets that segment escaped, e.g.
                                                        // "album/u/name/a.jpg" keeps its shape with "name"
                                                        // URL-escaped.
                                                        if (Global.GlobalFunction.IsContainChinese(tTmp1[2]) && tTmp1.Length == 4)
                                                        {
                                                            tTmp1[2] = WWW.EscapeURL(tTmp1[2], Encoding.UTF8);
                                                            jpgStr = tTmp1[0] + "/" + tTmp1[1] + "/" + tTmp1[2] + "/" + tTmp1[3];
                                                        }
                                                        tmpList.Add(szJpgFileName);
                                                        // Download URL for that image, with the token and
                                                        // the path appended.
                                                        target = szTmpUrl + szToken + "&path=" + jpgStr;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(target))
                                            {
                                                WWW jpgWWW = new WWW(target);
                                                yield return jpgWWW;
                                                if (string.IsNullOrEmpty(jpgWWW.error))
                                                {
                                                    // Same lowercase hex form as GetbyteToString. A
                                                    // match with fileMd5 means the image is already in
                                                    // use, and this break leaves the project loop
                                                    // itself.
                                                    System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
                                                    byte[] retVal = md5.ComputeHash(jpgWWW.bytes);

                                                    StringBuilder sb = new StringBuilder();
                                                    for (int k = 0; k < retVal.Length; k++)
                                                    {
                                                        sb.Append(retVal[k].ToString("x2"));
                                                    }
                                                    Debug.Log(sb.ToString() + "," + fileMd5);
                                                    if (sb.ToString() == fileMd5)
                                                    {
                                                        bRepeat = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Debug.Log("请检查工程" + szPojectName + "是否处理失败或者识别图非jpg格式!");
                                    }
                                }
                            }
                            else
                            {
                                Debug.Log(json["message"].ToString());
                            }
                        }
                       
                    }
                    print("bRepeat=" + bRepeat);
                    // On a duplicate, the message is shown and the coroutine ends; proQuerywww is
                    // disposed here because the Dispose at the end is not reached.
                    if (bRepeat)
                    {
                        mErrorText.text = "识别图已经被其他工程使用，请替换识别图或者改变其他工程的识别图！";
                        Debug.Log("识别图重复了！");
                        gameObj.SetActive(true);
                        proQuerywww.Dispose();
                        yield break;
                    }
                    WWW wwwfile2 = new WWW(identifyPath);
                    yield return wwwfile2;
                    //发布中...
                    ui_bar.transform.FindChild("ProgressBarUI_ar2/Text (1)").GetComponent<Text>().text = "正在读图...";
                    ui_bar.transform.FindChild("ProgressBarUI_ar2/BackSlider").GetComponent<Slider>().value = 0.2f;

                    yield return 1;
                    images = wwwfile2.bytes;

                    // Zips the whole btn_path folder into zipPath; the loop below waits one frame
                    // per check until the zip file exists.
                    zipclass zc = new zipclass(2048, 9);
                    ui_bar.transform.FindChild("ProgressBarUI_ar2/Text (1)").GetComponent<Text>().text = "正在压缩资源";
                    ui_bar.transform.FindChild("ProgressBarUI_ar2/BackSlider").GetComponent<Slider>().value = 0.3f;
                    yield return 1;
                    //zip file
                    zipPath = zipPath.Replace("/", @"\");
                    //收取文件夹
                    zc.ZipDerctory(zipDriPath, zipPath);
                    Debug.Log("zipPath = " + zipPath);

                    //wait zip complete
                    while (!File.Exists(zipPath))
                    {
                        yield return 1;
                    }
                    // The size is in megabytes, bytes divided by 1024², so 5,242,880 bytes is 5.0.
                    // Upload continues only if the permission value is strictly larger; otherwise
                    // the message shows the limit with two decimals.
                    float fLimitSize = float.Parse(LoginAccountUI.get_permission("AR工程大小限制"));
                    long fileBytesize = new FileInfo(zipPath).Length;
                    float fFileSize = (float)((fileBytesize * 1.0f) / Math.Pow(1024, 2));
                    if (fLimitSize > fFileSize)
                    {
                        WWW wwwfile = new WWW("file://" + zipPath);
                        yield return wwwfile;

                        Debug.Log(wwwfile.error);
                        zips = wwwfile.bytes;
                        //发布中。..
                        ui_bar.transform.FindChild("ProgressBarUI_ar2/Text (1)").GetComponent<Text>().text = "正在读取资源";
                        ui_bar.transform.FindChild("ProgressBarUI_ar2/BackSlider").GetComponent<Slider>().value = 0.4f;

                        yield return 1;
                        // The token is read fresh before the upload; yielding a string only waits
                        // one frame.
                        tokenStr = Token.Instance.GetToken();
                        yield return tokenStr;

                        WWWForm wwwForm = new WWWForm();
                        wwwForm.AddField("userId", LoginAccountUI.userId);
                        // proName is the encoded station_id, the same key go_delete removed and
                        // GetDonelist polls for.
                        wwwForm.AddField("proName", Global.GlobalFunction.GetMD5StringWithChinese(station_id));
                        wwwForm.AddField("imageName", ARCameraInit.Instance.objUUID);
                        wwwForm.AddBinaryData("imageData", images, imageName, "multipart/form-data");
                        wwwForm.AddField("contentType", "contentType");
                        wwwForm.AddField("contentName", "contentName");
                        wwwForm.AddBinaryData("contentData", zips, imageUUID + ".zip", "multipart/form-data");
                        wwwForm.AddField("sceneXml", "<xml/><xml>");
                        wwwForm.AddField("des", "des");
                        wwwForm.AddField("type", "1");
                        Debug.Log("识别图名字imageName = " + imageName);
                        Debug.Log("压缩包名字imageUUID = " + imageUUID);

                        // QR link made from the publish URL plus token, user and proName, passed
                        // through ToUrlEncode and sent as text in qrImage.
                        string userUrl = EditProjectUI.url_root + "/arvr-web/qrcode?width=400&height=400&url=" + url + tokenStr + "&userId=" + LoginAccountUI.userId + "&proName=" +Global.GlobalFunction.GetMD5StringWithChinese(station_id);
                        userUrl = StartScript.ToUrlEncode(userUrl);
                        wwwForm.AddField("qrImage", userUrl);

                        ui_bar.transform.FindChild("ProgressBarUI_ar2/Text (1)").GetComponent<Text>().text = "正在上传数据";
                        ui_bar.transform.FindChild("ProgressBarUI_ar2/BackSlider").GetComponent<Slider>().value = 0.4f;
                        yield return 1;

                        WWW www = new WWW(url + tokenStr, wwwForm);
                        yield return www;
                        // Preset message that stays on the panel for the failure branches below.
                        mErrorText.text = "找不到目的数据，要不你重试一下呗！";
                        if (www.error == null)
                        {
                            Debug.Log(www.text);
                            LitJson.JsonData ret = LitJson.JsonMapper.ToObject(www.text);
                            // Upload accepted: the image MD5 is stored for Gen_Callback, the image
                            // path is given forward slashes and native generation starts. The
                            // coroutine ends here, and the chain resumes from Update when the
                            // callback reports.
                            if (ret["code"].ToString() == "00000")
                            {
                                //发布中。..
                                ui_bar.transform.FindChild("ProgressBarUI_ar2/Text (1)").GetComponent<Text>().text = "正在处理数据";
                                ui_bar.transform.FindChild("ProgressBarUI_ar2/BackSlider").GetComponent<Slider>().value = 0.45f;

                                //image target.
                                m_targetMD5 = fileMd5;
                                // Doubled backslashes are replaced before single ones, so a
                                // doubled backslash becomes one '/' rather than two.
                                szImgpath = szImgpath.Replace(@"\\", @"/");
                                szImgpath = szImgpath.Replace(@"\", @"/");
                                GenStart(ASCIIEncoding.Default.GetBytes(szImgpath), ASCIIEncoding.Default.GetBytes("album/" + LoginAccountUI.GetRealUserId() + "/" + Global.GlobalFunction.GetMD5StringWithChinese(station_id)), ASCIIEncoding.Default.GetBytes(fileMd5), m_cb_func);

                            }
                            else
                            {
                                Debug.Log(www.text);
                                gameObj.SetActive(true);
                            }
                        }
                        else
                        {
                            gameObj.SetActive(true);
                            Debug.Log(www.error);
                        }
                    }
                    else
                    {
                        mErrorText.text = string.Format("AR发布工程大小达到上限{0:F2}M", fLimitSize);
                        gameObj.SetActive(true);
                    }

                }
                else
                {
                    mErrorText.text = string.Format("AR发布工程数量达到上限{0}个", nLimitProCount);
                    gameObj.SetActive(true);
                }
            }
            else
            {
                mErrorText.text = proJsonData["message"].ToString();
                gameObj.SetActive(true);
            }
        }
        else
        {
            mErrorText.text = "请求数据异常，要不你重试一下呗！";
            gameObj.SetActive(true);
            Debug.Log(proQuerywww.error);
        }
        // Disposed on each path that reaches the end of the coroutine.
        proQuerywww.Dispose();
    }
  

    /// <summary>
    /// Counts re-polls by GetDonelist; DoneCoroutine and the retry button reset it, and at 60 the
    /// error panel is shown.
    /// </summary>
    int sum = 0;
    /// <summary>
    /// Polls the resource endpoint for this project until its first data entry reports isdone "1".
    /// It then opens or loads the ar2UI screen with the query URL for its QR display, fills and
    /// hides the bar, and closes this operation. A reply without "true" in its text sets is_done to
    /// -1 and ends polling.
    /// </summary>
    IEnumerator GetDonelist()
    {
        url = arget_Url_resources;
        this.go();
        tokenStr = Token.Instance.GetToken();
        yield return tokenStr;
        Debug.Log("station_id=" + station_id);
        //发布中。..
        ui_bar.transform.FindChild("ProgressBarUI_ar2/Text (1)").GetComponent<Text>().text = "获取处理数据";
        ui_bar.transform.FindChild("ProgressBarUI_ar2/BackSlider").GetComponent<Slider>().value = 0.6f;

        yield return 1;
        // url_tem carries the token, user and encoded station_id; ARmyqr.show receives it as built
        // here, before the timestamp token is replaced for the request.
        string url_tem = url + tokenStr + "&userId=" + LoginAccountUI.userId + "&proName=" + Global.GlobalFunction.GetMD5StringWithChinese(station_id);
        WWW www = new WWW(url_tem.Replace("20160129134502",GetTimeStamp(false).ToString()));
        yield return www;
        if (www.error == null)
        {
            // Text test before parsing: only replies containing "true" anywhere are parsed.
            if (!www.text.Contains("true"))
            {
                is_done = -1;
            }
            else
            {
                LitJson.JsonData ret = LitJson.JsonMapper.ToObject(www.text);
                // Only the first data element is checked, and only while is_done is still -1, so a
                // later poll that arrives after success does nothing.
                if (is_done == -1 && ret["data"].IsArray && ret["data"].Count > 0 && ret["data"][0]["isdone"].ToString() == "1")
                {
                    is_done = 1;
                    //image target
                    GameObject uiObj = null;
                    // Reuses an existing ar2UI, or loads it through AssetBundleManager and
                    // stretches it to its parent's full rect. It is then moved to the last sibling
                    // index under Canvas so it draws above the other children.
                    if (GameObject.Find("ar2UI"))
                    {
                        uiObj = GameObject.Find("ar2UI").gameObject;
                    }
                    else
                    {
                        uiObj = AssetBundleManager.Instance.GetName("ar2UI");
                        RectTransform rtf = uiObj.transform.GetComponent<RectTransform>();
                        rtf.offsetMax = new Vector2(0, 0);
                        rtf.offsetMin = new Vector2(0, 0);
                        rtf.anchorMin = new Vector2(0, 0);
                        rtf.anchorMax = new Vector2(1, 1);
                        rtf.sizeDelta = new Vector2(0, 0);
                    }
                    uiObj.transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount);
                    uiObj.GetComponent<ARmyqr>().show(url_tem);
                    uiObj.GetComponent<DOTweenAnimation>().DOPlayForward();
                    //发布中。..
                    ui_bar.transform.FindChild("ProgressBarUI_ar2/Text (1)").GetComponent<Text>().text = "完成";
                    ui_bar.transform.FindChild("ProgressBarUI_ar2/BackSlider").GetComponent<Slider>().value = 1.0f;

                    // The bar is hidden by scaling it to zero; after 1 s the tracked files are
                    // discarded and the operation is made inactive.
                    ui_bar.transform.localScale = Vector3.zero;
                    uiObj.GetComponent<DOTweenAnimation>().DOPlayForward();
                    yield return new WaitForSeconds(1f);
                    NeedJson.Instance.GetDestroyData();
                    test_global._a("cyderel.ar_post_op", "inactive");
                }
                else if(sum<60)
                {
                    // Re-poll every 3 s. The new GetDonelist runs to its first yield before sum++
                    // executes, so when that poll checks sum the count already includes this
                    // increment. After 60 polls, about three minutes of waits, the panel is shown
                    // and the last poll finds sum<60 false and stops.
                    yield return new WaitForSeconds(3f);
                    StartCoroutine(GetDonelist());
                    sum++;
                    if(sum>=60)
                    {
                        gameObj.SetActive(true);
                    }
                } 

            }
        }
        else
        {
            Debug.Log(url);
           
            
                if (!File.Exists(EditProjectUI.btn_path + "error.txt"))
                {
                    File.CreateText(EditProjectUI.btn_path + "error.txt");
                }
                WWW sss = new WWW("file://" + EditProjectUI.btn_path + "error.txt");
                yield return sss;
                if (sss.error == null)
                {
                    string ss = null; ;
                    ss = sss.text + "时间 = " + DateTime.Now.Day.ToString() + "   " + www.error + " " + www.text + " " + url + tokenStr + "/n";
                    sss.Dispose();
                }
          
            yield return new WaitForSeconds(1f);
            //发布中，。。
            ui_bar.transform.FindChild("ProgressBarUI_ar2/Text (1)").GetComponent<Text>().text = "获取失败请重试！";
            ui_bar.transform.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            yield return new WaitForSeconds(1f);
            NeedJson.Instance.GetDestroyData();
            test_global._a("cyderel.ar_post_op", "inactive");
        }
    }
    /// <summary>
    /// Removes the server entry for the encoded station_id, logs the reply or error, and in both
    /// cases continues with GetWWWIE(null, null), which fills both byte arrays itself.
    /// </summary>
    IEnumerator go_delete()
    {
        // Same timestamp substitution as the publish URL; go() then refreshes station_id before
        // the form uses it.
        url = ardelete.Replace("20160129134502",GetTimeStamp(false).ToString());
        Debug.Log(url);
        go();
        yield return 1;
        tokenStr = Token.Instance.GetToken();
        yield return tokenStr;
        ui_bar.transform.localScale = Vector3.one;
        yield return 1;
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("userId", LoginAccountUI.userId);
        wwwForm.AddField("proName", Global.GlobalFunction.GetMD5StringWithChinese(station_id));
        yield return 1;
        WWW www = new WWW(url + tokenStr, wwwForm);
        yield return www;
        if (www.error == null)
        {
            Debug.Log(url);
            Debug.Log(www.text);
            yield return 1;
        }
        else
        {
            Debug.Log(www.error + " " + www.text + " " + url);
            yield return new WaitForSeconds(1f);
        }
        StartCoroutine(GetWWWIE(null, null));
    }

    #region 发布获取整套接口改变方法
    /// <summary>
    /// Takes station_id from the second-to-last '/' segment of btn_path, which expects a trailing
    /// separator: "D:/work/site1/" gives "site1", but "D:/work/site1" gives "work". The name is
    /// written to 1.txt in the data folder and read back as UTF-8, replacing that file on each
    /// call.
    /// </summary>
    public void go()//AR数据生成及路径
    {
        station_id = EditProjectUI.btn_path.Replace("\\", "/");
        string[] index_id = station_id.Split('/');
        station_id = index_id[index_id.Length - 2];
        File.WriteAllText(Application.dataPath + "/1.txt", station_id);
        byte[] bt = File.ReadAllBytes(Application.dataPath + "/1.txt");
        station_id = System.Text.UTF8Encoding.UTF8.GetString(bt);
    }
    #endregion
    void OnGUI()
    {
    }
    /// <summary>
    /// Captures the screen at end of frame, encodes it as PNG and posts it in the field post to the
    /// current url through PostData. It then destroys the texture and writes the PNG to path; the
    /// size comes from Screen one frame before the pixels are read.
    /// </summary>
    IEnumerator getTexture2d()
    {
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        yield return new WaitForEndOfFrame();
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        WWWForm form = new WWWForm();
        form.AddField("Name", "pic1");
        form.AddBinaryData("post", bytes);
        WWW www = new WWW(url, form);
        StartCoroutine(PostData(www));
        Destroy(tex);
        File.WriteAllBytes(path, bytes);
    }
    /*-------------------*/
    IEnumerator PostData(WWW www)
    {
        // Waits for the request passed in and logs its reply text.
        yield return www;
        Debug.Log(www.text);
    }
    /*-----测试数据------*/
    void Test()
    {


    }
}
