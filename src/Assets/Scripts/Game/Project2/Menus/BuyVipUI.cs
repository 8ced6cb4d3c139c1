/*
 * Drives the VIP purchase panel: three price buttons pick a plan, and confirm opens a payment page
 * in the browser. Awake caches the child objects, fills the price texts from
 * LoginAccountUI.VIPData and builds the permission comparison rows by cloning a template row.
 * OnEnable resets the panel to the first plan, and OnDisable deletes the child rows of Content.
 * The chosen plan is stored only as which SelImage is active, and the confirm handler reads that
 * back.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuyVipUI : MonoBehaviour {

    private GameObject m_pSelImgObj1 = null;
    private GameObject m_pSelImgObj2 = null;
    private GameObject m_pSelImgObj3 = null;
    private GameObject m_pTipImage1 = null;
    private GameObject m_pTipImage2 = null;
    private GameObject m_pTipImage3 = null;

    private GameObject m_pContent = null;
    private GameObject m_pScrollItem = null;
    /// <summary>
    /// One row of the comparison table: the feature name, its value for normal users and its value
    /// for VIP users.
    /// </summary>
    private struct stPermissionCompare
    {
        public string name;
        public string normal;
        public string vip;

        public stPermissionCompare(string name, string normal, string vip)
        {
            this.name = name;
            this.normal = normal;
            this.vip = vip;
        }
    }

    /// <summary>
    /// Filled by InitScrollItems, which is called only from Awake; each call appends three entries.
    /// </summary>
    private List<stPermissionCompare> m_PermissionList = new List<stPermissionCompare>();


	// Use this for initialization
    private void Awake()
    {
        GameObject pCloseButton = transform.Find("CloseButton").gameObject;
        pCloseButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Closes the panel by playing its DOTween animation in reverse.
            gameObject.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        });

        GameObject pConfirmButton = transform.Find("ConfirmButton").gameObject;
        pConfirmButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The defaults match plan 1, so if no SelImage is active the month price is charged
            // with monthNum 1; with the second image active, monthNum becomes 2 and priceNum the
            // quarter price.
            byte monthNum = 1;
            double priceNum = LoginAccountUI.VIPData.month;
            if (this.m_pSelImgObj1.activeSelf)
            {
                monthNum = 1;
                priceNum = LoginAccountUI.VIPData.month;
            }
            else if (m_pSelImgObj2.activeSelf)
            {
                monthNum = 2;
                priceNum = LoginAccountUI.VIPData.quarter;
            }
            else if (m_pSelImgObj3.activeSelf)
            {
                monthNum = 3;
                priceNum = LoginAccountUI.VIPData.year;
            }


            // The trade number joins the real user id, the local long time string, "vip" plus
            // monthNum and the role id, with @ separators; the amount is the chosen price, and the
            // query goes after the server address and the path from GetTable.GetGame.
            string ali = "WIDout_trade_no=" + LoginAccountUI.GetRealUserId() + "@" + System.DateTime.Now.ToLocalTime().ToLongTimeString() + "vip" + monthNum + "@" + LoginAccountUI.VIPData.roleId
                + "&WIDtotal_amount=" + priceNum + "&WIDsubject=valvavex&WIDbody=by";

            Debug.Log(EditProjectUI.url_ip + GetTable.GetGame("alipay") + "?" + ali);
            Application.OpenURL(EditProjectUI.url_ip + GetTable.GetGame("alipay") + "?" + ali);
            //提示支付
            var payconfirm = GameObject.Find("payconfirm").gameObject;
            payconfirm.transform.localScale = Vector3.one;
            payconfirm.transform.SetAsLastSibling();
            this.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        });

        this.m_pSelImgObj1 = transform.Find("BuyVipPrice1/SelImage").gameObject;
        this.m_pSelImgObj2 = transform.Find("BuyVipPrice2/SelImage").gameObject;
        this.m_pSelImgObj3 = transform.Find("BuyVipPrice3/SelImage").gameObject;

        this.m_pTipImage1 = transform.Find("BuyVipPrice1/TipImage").gameObject;
        this.m_pTipImage2 = transform.Find("BuyVipPrice2/TipImage").gameObject;
        this.m_pTipImage3 = transform.Find("BuyVipPrice3/TipImage").gameObject;

        Text price1 = transform.Find("BuyVipPrice1/PriceText").GetComponent<Text>();
        // F2 gives two decimals, so a month price of 30 reads ￥30.00.
        price1.text = string.Format("￥{0:F2}", LoginAccountUI.VIPData.month);
        Text price2 = transform.Find("BuyVipPrice2/PriceText").GetComponent<Text>();
        price2.text = string.Format("￥{0:F2}", LoginAccountUI.VIPData.quarter);
        Text sprice = transform.Find("BuyVipPrice3/PriceText").GetComponent<Text>();
        sprice.text = string.Format("￥{0:F2}", LoginAccountUI.VIPData.year);

        this.m_pContent = transform.Find("TableBgImage/Scroll View/Viewport/Content").gameObject;
        // PermissionGrid is the template row, and the clones are placed beside it under Content.
        this.m_pScrollItem = m_pContent.transform.Find("PermissionGrid").gameObject;

        GameObject pPrice1 = transform.Find("BuyVipPrice1").gameObject;
        pPrice1.GetComponent<Button>().onClick.AddListener(() =>
        {
            SetSelImagesEnable(true, false, false);
        });
        GameObject pPrice2 = transform.Find("BuyVipPrice2").gameObject;
        pPrice2.GetComponent<Button>().onClick.AddListener(() =>
        {
            SetSelImagesEnable(false, true, false);
        });
        GameObject pPrice3 = transform.Find("BuyVipPrice3").gameObject;
        pPrice3.GetComponent<Button>().onClick.AddListener(() =>
        {
            SetSelImagesEnable(false,false,true);
        });

        this.InitScrollItems();
    }

    void OnEnable()
    {
        // Each time the panel opens, only the third tip shows and the first plan is preselected.
        this.SetTipImagesEnable(false, false, true);
        this.SetSelImagesEnable(true, false, false);
    }

    void OnDisable()
    {
        this.ClearScrollItems();
    }

    private void InitScrollItems()
    {
        this.m_PermissionList.Add(new stPermissionCompare("在线素材", "部分免费", "全部免费"));
        this.m_PermissionList.Add(new stPermissionCompare("发布工程大小", "10M", "1000M"));
        this.m_PermissionList.Add(new stPermissionCompare("发布工程数量", "5", "100"));
        
        if (this.m_pScrollItem != null)
        {
            for (int i = 0; i < this.m_PermissionList.Count; ++i)
            {
                // Each entry clones the template, fills its three texts and activates the clone,
                // so the template itself can stay inactive.
                GameObject pIndexItem = UnityEngine.Object.Instantiate(this.m_pScrollItem);

                Text pName = pIndexItem.transform.Find("NameText").GetComponent<Text>();
                pName.text = this.m_PermissionList[i].name;
                Text pNormal = pIndexItem.transform.Find("NormalText").GetComponent<Text>();
                pNormal.text = this.m_PermissionList[i].normal;
                Text pVip = pIndexItem.transform.Find("VipText").GetComponent<Text>();
                pVip.text = this.m_PermissionList[i].vip;

                pIndexItem.transform.SetParent(this.m_pScrollItem.transform.parent);
                pIndexItem.SetActive(true);
            }
        }
    }
    
    private void ClearScrollItems()
    {
        if (this.m_pContent == null)
            return;

        // Walks from the last child down to index 1 and leaves the first child of Content in
        // place.
        for (int i = this.m_pContent.transform.childCount - 1; i >= 1; --i)
        {
            Transform child = this.m_pContent.transform.GetChild(i);
            if (child != null)
                UnityEngine.Object.DestroyImmediate(child);
        }
    }

    /// <summary>
    /// The confirm handler decides the plan from these active states, and every caller passes
    /// exactly one true.
    /// </summary>
    private void SetSelImagesEnable(bool bShow1,bool bShow2,bool bShow3)
    {
        if (this.m_pSelImgObj1 != null)
            this.m_pSelImgObj1.SetActive(bShow1);
        if (this.m_pSelImgObj2 != null)
            this.m_pSelImgObj2.SetActive(bShow2);
        if (this.m_pSelImgObj3 != null)
            this.m_pSelImgObj3.SetActive(bShow3);
    }

    /// <summary>
    /// Tip images do not depend on the selection; OnEnable is the only caller and shows just the
    /// third.
    /// </summary>
    private void SetTipImagesEnable(bool bShow1,bool bShow2,bool bShow3)
    {
        if (this.m_pTipImage1 != null)
            this.m_pTipImage1.SetActive(bShow1);
        if (this.m_pTipImage2 != null)
            this.m_pTipImage2.SetActive(bShow2);
        if (this.m_pTipImage3 != null)
            this.m_pTipImage3.SetActive(bShow3);
    }
}
