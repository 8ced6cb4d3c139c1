/*
 * Drives one product item's download UI. GetDownLoad records the item's image, progress bar and
 * put-in button, then starts a load through DownLoadMaterial when a file name is set. Update polls
 * DownLoadMaterial every frame for the entry keyed by m_szCategoryId and m_szProductId and moves
 * the item through downloading, unzipping and finished. The progress and finish code share imaObj,
 * fillObj and putinObj, so GetDownLoad has to run before those references are used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DownLoad : MonoBehaviour {

    /// <summary>
    /// Together with m_szCategoryId, the key that Update and SetDownLoad use for this item's entry
    /// in DownLoadMaterial.
    /// </summary>
    public string m_szProductId;
    public string m_szCategoryId;

    string downUrl = "";

	private string animation;
	private string enumType;

    public string file_name;
    public string model_path;
    public string productId;
    public string state;
    public string priceType;
    public string price;
    public string productName;

    public bool isStart;
    public bool isStartVip;
    public double rebate;
    public double rebateVip;
    public string ch_name;

    private GameObject imaObj;
    private GameObject fillObj;

    private GameObject putinObj;

    private DownObj downObj;


	List<DownObj> downList = new List<DownObj>();

	void Awake()
	{
		downUrl = DataBase.url;
	}

	void Start () {
	}
	
	void Update () {

        if (null != DownLoadMaterial.Instance)
        {
            DownLoadMaterial.LoadInfo info = DownLoadMaterial.Instance.GetLoadInfo(m_szCategoryId, m_szProductId);
            if(null != info)
            {
                // Checked in order: an unzipped model finishes the item; a load still running
                // updates the bar; otherwise the download is done but unzipping is not, so the bar
                // and button are hidden and the label shows the unzipping text.
                if (info.bGetModel && info.eStatus == DownLoadMaterial.eZipStatus.completed)
                {
                    DownLoadMaterial.Instance.RemoveLoadInfo(info.szCategoryId, info.szProductId);
                    UnZipCompleted();
                }
                else if (!info.bLoadCompleted)
                {
                    OnLoadProgress(info.fProgress);
                }
                else
                {
                    transform.Find("CompleteImage/Text").GetComponent<Text>().text = "解压中";
                    if (null != fillObj)
                    {
                        fillObj.SetActive(false);
                    }
                    transform.Find("CompleteImage").gameObject.SetActive(true);

                    if(null != putinObj)
                    {
                        putinObj.GetComponent<Button>().enabled = false;
                        putinObj.SetActive(false);
                    }
                }
            }
        }
	}

	public void GetDownLoad(GameObject ima,GameObject fill,GameObject putin,string _enumType,string _animation)
	{
        // Because imaObj is cleared just before the check below, the branch runs on every call, so
        // each call replaces the tracked image, bar and button and requests a new load.
        imaObj = null;

		downObj = new DownObj ();
		downObj.ImaObj = ima;
		downObj.PutinObj = putin;
		downObj.NameObj = file_name;
		downObj.EnumType = _enumType;
		downObj.Animation = _animation;

		downList.Add (downObj);

		if (imaObj == null) 
		{
			imaObj = ima;
			fillObj = fill;
			animation = _animation;
			enumType = _enumType;
			putinObj = putin;

			// No load starts for a null or empty file_name, though the request is still added to
			// downList.
			if (file_name != string.Empty && file_name != null) {
				SetDownLoad (model_path);
			}

		}
	}

    void SetDownLoad(string model_path)
    {
        // The bar is reset to 0 and "0%" before the load is requested. enumType and animation come
        // from the fields GetDownLoad has just set.
        fillObj.transform.Find("SliderImage").GetComponent<Image>().fillAmount = 0;
        fillObj.transform.Find("SliderText").GetComponent<Text>().text = "0%";

        DownLoadMaterial.Instance.Load(model_path, file_name, ch_name, m_szCategoryId, m_szProductId, enumType, animation);
    }

    private void OnLoadProgress(float progress)
    {
        transform.Find("CompleteImage").gameObject.SetActive(true);

        if(null != putinObj)
        {
            putinObj.GetComponent<Button>().enabled = false;
            putinObj.SetActive(false);
        }

        float fTmpProc = 0;
        if(null != fillObj)
        {
            fTmpProc = fillObj.transform.Find("SliderImage").GetComponent<Image>().fillAmount;
            // The bar only moves forward, because a progress below the current fill is ignored. It
            // stops once UnZipCompleted clears imaObj. Example: progress 0.457 gives fillAmount
            // 0.457 and "45%", since the cast to int truncates.
            if (null != imaObj && fTmpProc <= progress)
            {
                fillObj.transform.Find("SliderImage").GetComponent<Image>().fillAmount = progress;
                fillObj.transform.Find("SliderText").GetComponent<Text>().text = (int)(fillObj.transform.Find("SliderImage").GetComponent<Image>().fillAmount * 100) + "%";
            }
        }  
    }

	private void UnZipCompleted()
	{
        transform.Find("CompleteImage/Text").GetComponent<Text>().text = "已下载";

        if (null != fillObj)
        {
            fillObj.SetActive(false);
        }

        if (imaObj)
        {
            // Marks the CompleteImage beside the image as done and hides the put-in button. imaObj
            // is then cleared, so later progress calls leave the bar alone.
            imaObj.transform.parent.transform.Find("CompleteImage").gameObject.SetActive(true);

            putinObj.GetComponent<Button>().enabled = false;
            putinObj.SetActive(false);

            imaObj = null;
        }
        
        // The canvas child with this name is destroyed only if it exists.
        if (null != GameObject.Find("Canvas/New Game Object"))
        {
            Destroy(GameObject.Find("Canvas/New Game Object").gameObject);
        }
    }

    /// <summary>
    /// Holds one request's image, button, file name, type and animation. GetDownLoad fills it and
    /// adds it to downList.
    /// </summary>
    public class DownObj
	{
        private string name;

        //资源路径
        private string model_path;
        private string iosModel_path;
        private string andrModel_path;

		private string animation;

		private string enumType;

        private GameObject imaObj;

		private GameObject putinObj;

		public string EnumType
		{
			set{ this.enumType = value; }
			get{ return enumType; }
		}

        public string IosModel_path
        {
            set { this.iosModel_path = value; }
            get { return iosModel_path; }
        }

        public string AndrModel_path
        {
            set { this.andrModel_path = value; }
            get { return andrModel_path; }
        }

        public string Model_path
		{
			set{ this.model_path = value; }
			get{ return model_path; }
		}

		public string Animation
		{
			set{ this.animation = value; }
			get{ return animation; }
		}

		public string NameObj
		{
			set{ this.name = value; }
			get{ return name; }
		}

		public GameObject ImaObj
		{
			set{ this.imaObj = value; }
			get{ return imaObj; }
		}

		public GameObject PutinObj
		{
			set{ this.putinObj = value; }
			get{ return putinObj; }
		}
	}

}
