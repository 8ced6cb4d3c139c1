/*
 * Downloads zip archives with BestHTTP, unpacks them on a thread-pool thread into a folder per
 * kind under EditProjectUI.btn_path, and signals ProjectUI on the main thread once each is ready.
 * Load registers a LoadInfo keyed by category and product id and tags the request
 * "categoryId|productId", which the progress and completion callbacks split to find that entry
 * again. OnLoadCompleted passes the bytes to UnZipMethod, which writes, extracts and deletes the
 * zip and then marks the entry completed. Update polls for completed entries, calls the ProjectUI
 * loader matching the kind, and removes each entry a second later. m_loadList is shared with the
 * worker thread; adds and removes lock m_Locker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using BestHTTP;
using System.Threading;
using PlusService;

public class DownLoadMaterial : MonoBehaviour
{
    public static DownLoadMaterial Instance;
    /// <summary>
    /// 锁
    /// </summary>
    protected object m_Locker = new object();
    /// <summary>
    /// 加载列表数据
    /// </summary>
    private List<LoadInfo> m_loadList = new List<LoadInfo>();
    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        // The worker thread only sets a status, so the Unity-side calls happen here; bGetModel
        // keeps an entry from being handled twice during the one-second wait before its removal.
        for (int i = 0; i < m_loadList.Count; i++)
        {
            if (m_loadList[i].eStatus == eZipStatus.completed && !m_loadList[i].bGetModel)
            {
                // szEnumType picks the ProjectUI loader; an entry with any other code is still
                // marked and removed without a loader call.
                if(m_loadList[i].szEnumType == "1")
                {
                    ProjectUI.Instance.GetModel();
                }
                else if(m_loadList[i].szEnumType == "2")
                {
                    ProjectUI.Instance.GetParticle();
                }
                else if (m_loadList[i].szEnumType == "3")
                {
                    ProjectUI.Instance.GetTexture();
                }
                else if(m_loadList[i].szEnumType == "4")
                {
                    ProjectUI.Instance.GetAvi();
                }
                else if(m_loadList[i].szEnumType == "5")
                {
                    ProjectUI.Instance.GetSource();
                }
                m_loadList[i].bGetModel = true;
                StartCoroutine(CleanUnusedata(m_loadList[i].szCategoryId , m_loadList[i].szProductId));
                ARVRMemeory.ClearMemory();
            }
        }
    }

    IEnumerator CleanUnusedata(string categoryId , string productId)
    {
        // The entry stays in the list, already flagged by bGetModel, for one second before
        // removal.
        yield return new WaitForSeconds(1.0f);

        RemoveLoadInfo(categoryId, productId);
    }
    #region 外部使用
    /// <summary>
    /// model_path is the download URL, and file_name is used as both zip name and file name; a
    /// repeat call for the same ids sends another request but adds no second entry.
    /// </summary>
    public void Load(string model_path, string file_name, string productName, string categoryId, string productId, string _enumType , string _animation ) //拿到对象资源，以及对象的类型和名称等
    {
        HTTPRequest request = new HTTPRequest( new Uri( model_path ), OnLoadCompleted );
        request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
        request.Timeout = TimeSpan.FromSeconds(3600);
        request.OnProgress = OnLoadProgress;
        request.IsCookiesEnabled = false;
        // The tag is the only link back to the LoadInfo in the callbacks, so its format must match
        // GetIdByTag.
        request.Tag = GetRequestTag(categoryId, productId);
        AddLoadInfo(categoryId, productId,file_name, productName, file_name, _animation , _enumType);
        request.Send();
    }

    #endregion

    #region 处理http返回

    private void OnLoadProgress(HTTPRequest request, int loaded, int length)
    {
        string tag = request.Tag as string;
        string[] ids = GetIdByTag(tag);

        LoadInfo loadInfo = GetLoadInfo(ids[0], ids[1]);
        if (loadInfo == null)
        {
            return;
        }

        if (loadInfo.bLoadCompleted)
        {
            return;
        }
        // The fraction is a float ratio: 512 of 2048 bytes gives 0.25.
        loadInfo.fProgress = loaded * 1.0f / length;
    }

    private void OnLoadCompleted( HTTPRequest request, HTTPResponse response )
    {
        string tag = request.Tag as string;
        string[] ids = GetIdByTag(tag);

        // A failed or missing response drops the entry, so Update never reports it.
        if ( response == null ||
            !response.IsSuccess )
        {
            Debug.Log( "出错了！url = " + request.Uri.AbsoluteUri );
            RemoveLoadInfo(ids[0], ids[1]);
            return;
        }
        LoadInfo loadInfo = GetLoadInfo(ids[0], ids[1]);
   
        // Guards against queuing the same download for extraction twice.
        if (loadInfo.bLoadCompleted)
        {
            return;
        }
        loadInfo.bLoadCompleted = true;
        loadInfo.eStatus = eZipStatus.ziping;
        ThreadPool.QueueUserWorkItem(new WaitCallback(UnZipMethod), new UnZipArgs(loadInfo, response.Data));
    }

    /// <summary>
    /// 进行解压操作
    /// </summary>
    /// <param name="data"></param>
    private void UnZipMethod(object data)
    {
        UnZipArgs args = data as UnZipArgs;
        string filePath = String.Empty;
        string fileDir = String.Empty;
        // Kind "1" goes to Model/ when szAnimation is "0" and to ABModel/ when it is "1"; the
        // other kinds each have their own folder.
        if (args.loadInfo.szEnumType == "1")
        {
            if (args.loadInfo.szAnimation == "0")
            {
                fileDir = EditProjectUI.btn_path + "Model/";
                filePath = EditProjectUI.btn_path + "Model/" + args.loadInfo.szZipName;
            }
            else if (args.loadInfo.szAnimation == "1")
            {
                fileDir = EditProjectUI.btn_path + "ABModel/";
                filePath = EditProjectUI.btn_path + "ABModel/" + args.loadInfo.szZipName;
            }
        }
        else if (args.loadInfo.szEnumType == "2")
        {
            fileDir = EditProjectUI.btn_path + "Particle/";
            filePath = EditProjectUI.btn_path + "Particle/" + args.loadInfo.szZipName;
        }
        else if (args.loadInfo.szEnumType == "3")
        {
            fileDir = EditProjectUI.btn_path + "Texture/";
            filePath = EditProjectUI.btn_path + "Texture/" + args.loadInfo.szZipName;
        }
        else if(args.loadInfo.szEnumType == "4")
        {
            fileDir =  EditProjectUI.btn_path + "Avi/";
            filePath = fileDir + args.loadInfo.szZipName;
        }
        else if (args.loadInfo.szEnumType == "5")
        {
            fileDir =  EditProjectUI.btn_path + "Source/";
            filePath = fileDir + args.loadInfo.szZipName;
        }


        // A zip name that resolves outside fileDir is dropped: with fileDir ".../Model/", the name
        // "../a.zip" resolves to ".../a.zip", which does not start with the folder.
        if (!IsInsideFolder(fileDir, filePath))
        {
            Debug.Log("invalid file name:" + args.loadInfo.szZipName);
            RemoveLoadInfo(args.loadInfo.szCategoryId, args.loadInfo.szProductId);
            return;
        }

        try
        {
            File.WriteAllBytes(filePath, args.bytes);

            Debug.Log("name = " + args.loadInfo.szFileName.ToLower().Replace(".zip", string.Empty));
            Debug.Log("ID = " + args.loadInfo.szProductId);
            // Registers the lowercased name, stripped of ".zip", with NeedJson before extraction.
            NeedJson.Instance.SetNoisyPathList(args.loadInfo.szFileName.ToLower().Replace(".zip", string.Empty), args.loadInfo.szProductId, true);

            UnZipClass unZip = new UnZipClass();
            unZip.UnZipDirectory(filePath, fileDir, 1);
            File.Delete(filePath);
        }
        catch (Exception e)
        {
            Debug.Log("unzip failed:" + args.loadInfo.szZipName + " " + e.Message);
            RemoveLoadInfo(args.loadInfo.szCategoryId, args.loadInfo.szProductId);
            return;
        }

        if (args.loadInfo.szEnumType == "1"|| args.loadInfo.szEnumType == "2")
        {
            // For kinds "1" and "2", once the zip is deleted, the product name is written to
            // Name.txt in the folder named after the zip without ".zip".
            if (!File.Exists(fileDir + args.loadInfo.szZipName))
            {
                string targetDir = fileDir + args.loadInfo.szZipName.Replace(".zip", string.Empty);
                if (Directory.Exists(targetDir))
                {
                    File.WriteAllText(targetDir + "/Name.txt", args.loadInfo.szProductName);
                }
                else
                {
                    Debug.Log("can not find directory:" + targetDir);
                }
            }
        }

        // Set last, so Update only sees an entry after its files are in place.
        args.loadInfo.eStatus = eZipStatus.completed;//使用EventManager分发Event的时候报错 还是在update里面改了
    }
    #endregion

    /// <summary>
    /// A separator is appended to the root so that a folder "Model" does not also match a sibling
    /// "ModelX"; the comparison is ordinal.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Returns categoryId at index 0 and productId at index 1.
    /// </summary>
    private string[] GetIdByTag(string tag)
    {
        return tag.Split('|');
    }

    private string GetRequestTag(string categoryId, string productId)
    {
        return categoryId + "|" + productId;
    }

    private bool IsExistLoadInfo(string categoryId, string productId)
    {
        bool bretvalue = false;
        for(int i = 0; i < m_loadList.Count; i++)
        {
            LoadInfo temp = m_loadList[i];
            if(temp.szCategoryId == categoryId && 
                temp.szProductId == productId)
            {
                bretvalue = true;
                break;
            }
        }
        return bretvalue;
    }

    /// <summary>
    /// Linear search returning the first entry that matches both ids, or null if none does; it
    /// reads the list without taking m_Locker.
    /// </summary>
    public LoadInfo GetLoadInfo(string categoryId, string productId)
    {
        LoadInfo retvalue = null;
        for (int i = 0; i < m_loadList.Count; i++)
        {
            LoadInfo temp = m_loadList[i];
            if (temp.szCategoryId == categoryId &&
                temp.szProductId == productId)
            {
                retvalue = temp;
                break;
            }
        }
        return retvalue;
    }
    /// <summary>
    /// Skips ids already present; note the LoadInfo constructor's order is categoryId, fileName,
    /// productId, zipName.
    /// </summary>
    private void AddLoadInfo(string categoryId, string productId, string zipName, string productName, string fileName, string _animation, string _enumType)
    {
        if (IsExistLoadInfo(categoryId, productId))
        {
            return;
        }
        lock (m_Locker)
        {
            m_loadList.Add(new LoadInfo(categoryId, fileName, productId, zipName, productName, _animation,_enumType));
        }
    }

    /// <summary>
    /// Removes only the first matching entry; the search is repeated inside the lock before
    /// RemoveAt.
    /// </summary>
    public void RemoveLoadInfo(string categoryId, string productId)
    {
        if (!IsExistLoadInfo(categoryId, productId))
        {
            return;
        }

        lock (m_Locker)
        {
            int index = -1;
            for (int i = 0; i < m_loadList.Count; i++)
            {
                LoadInfo temp = m_loadList[i];
                if (temp.szCategoryId == categoryId &&
                    temp.szProductId == productId)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0 && index <= m_loadList.Count - 1)
            {
                m_loadList.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Moves from none to ziping in OnLoadCompleted and to completed in UnZipMethod.
    /// </summary>
    public enum eZipStatus
    {
        none, ziping, completed
    };

    public class LoadInfo
    {
        public string szProductId;
        public string szCategoryId;
        public string szFileName; // 名字
        public eZipStatus eStatus; // 加载状态
        public bool bLoadCompleted; //是否已下载完成
        public float fProgress; //下载进度
        public string szZipName;
        public string szProductName;
        public string szAnimation;
        public string szEnumType;
        public bool bGetModel;

        public LoadInfo(string categoryId , string fileName,string productId,string zipName,string productName,string _animation,string _enumType)
        {
            szCategoryId = categoryId;
            szProductId = productId;
            szZipName = zipName;
            szFileName = fileName;
            szProductName = productName;

            szAnimation = _animation;
            szEnumType = _enumType;

            fProgress = 0;
            eStatus = eZipStatus.none;
            bLoadCompleted = false;
            bGetModel = false;
       }
    }

    /// <summary>
    /// Bundles the entry and the downloaded bytes, since a WaitCallback takes a single object.
    /// </summary>
    private class UnZipArgs
    {
        public LoadInfo loadInfo;
        public byte[] bytes;
        public UnZipArgs(LoadInfo info, byte[] fileBytes)
        {
            loadInfo = info;
            bytes = fileBytes;
        }
    }
}
