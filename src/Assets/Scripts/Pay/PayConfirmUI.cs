/*
 * Runs the payment confirmation panel. SetBuyItemInfo fills in the product name, the price after
 * discount and a QR image downloaded by LoadScanImg. The confirm button sends the order as a query
 * string to the payment page in the browser, shows the payconfirm object and hides this panel with
 * its tween. OnEnable clears all fields each time the panel is enabled, so SetBuyItemInfo has to
 * be called after enabling.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PayConfirmUI : MonoBehaviour
{
    //U支付二维码图标
    private Image m_PreviewImage;

    //U支付的商品名
    private Text m_PayNameText;
    //U支付的商品价格
    private Text m_PayMoneyText;

    //商品Id
    private string m_ProductId;
    //U支付的商品价格
    private float m_Money;

    private GameObject m_pBuyVipObj;

    private void Awake()
    {
        //关闭UI
        GameObject m_pCloseBtnObj = this.transform.Find("CloseButton").gameObject;
        m_pCloseBtnObj.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            GetComponent<DOTweenAnimation>().DOPlayBackwards();
        });
        //二维码图片
        this.m_PreviewImage = transform.Find("PreViewBgImage/PreviewImage").GetComponent<Image>();
        //确认支付按钮
        GameObject m_pConfirmPayBtnObj = transform.Find("ConfirmButton").gameObject;
        m_pConfirmPayBtnObj.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            // The order number joins the user id, the local time and the product id with "@". The
            // amount comes from the displayed text with '￥' trimmed, e.g. "￥24.00" gives "24.00".
            string parameter = string.Format("WIDout_trade_no={0}&WIDtotal_amount={1}&WIDsubject={2}&WIDbody={3}", LoginAccountUI.GetRealUserId()+"@"+ System.DateTime.Now.ToLocalTime().ToLongTimeString()+"@"+m_ProductId, m_PayMoneyText.text.Trim('￥'), "demoshop", "by");
            Debug.Log(EditProjectUI.url_ip + GetTable.GetGame("alipay")  + "?" + parameter);
            Application.OpenURL(EditProjectUI.url_ip + GetTable.GetGame("alipay") + "?" + parameter);

            //显示所有UI
            GameObject _all = GameObject.Find("payconfirm").gameObject;
            _all.transform.localScale = Vector3.one;
            // Moving it to last sibling draws it above the other UI under the same parent.
            _all.transform.SetAsLastSibling();

            GetComponent<DOTweenAnimation>().DOPlayBackwards();
        });

        //购买VIP
        GameObject m_pVIPBtnObj = this.transform.Find("VIPPayButton").gameObject;
        m_pVIPBtnObj.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            // The VIP panel is built once from the asset bundle and reused, starting at zero scale
            // so that the forward tween can show it.
            if (m_pBuyVipObj == null)
            {
                m_pBuyVipObj = AssetBundleManager.Instance.GetName("BuyVipUI");
                m_pBuyVipObj.transform.localScale = Vector3.zero;
                m_pBuyVipObj.transform.localPosition = Vector3.zero;
            }
            if(m_pBuyVipObj!=null)
            {
                m_pBuyVipObj.GetComponent<DOTweenAnimation>().DOPlayForward();
            }

        });

        //显示金额
        this.m_PayNameText = transform.Find("PayInfoGroup/NameText").GetComponent<Text>();
        this.m_PayMoneyText = transform.Find("PayInfoGroup/MoneyText").GetComponent<Text>();
    }

    private void OnEnable()
    {
        m_ProductId = string.Empty;
        this.m_PayMoneyText.text = string.Empty;
        this.m_PayNameText.text = string.Empty;
        this.m_Money = 0f;
        m_PreviewImage.sprite = null;
    }

    private void OnDisable()
    {
        // Stopping by name works because LoadScanImg is started by name in SetBuyItemInfo; Unity's
        // string overload only stops coroutines started that way.
        StopCoroutine("LoadScanImg");
    }

    /// <summary>
    /// 传参数
    /// </summary>
    /// <param name="imgUrl"></param>
    /// <param name="productId"></param>
    /// <param name="name"></param>
    /// <param name="money"></param>
    /// <param name="discount"></param>
    public void SetBuyItemInfo(string imgUrl, string productId, string name, float money, float discount = 1.0f)
    {
        StartCoroutine("LoadScanImg", imgUrl);

        this.m_ProductId = productId;
        this.m_PayNameText.text = name;
        // Shown price is money times discount, e.g. 30 with 0.8 gives 24 and the text "￥24.00".
        this.m_Money = money * discount;

        this.m_PayMoneyText.text= string.Format("￥{0:F2}", this.m_Money);
    }
    //二维码图片
    IEnumerator LoadScanImg(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // The sprite uses the whole downloaded texture with a centred pivot; on error only a
            // log is written and the image stays empty.
            m_PreviewImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            Debug.LogError("LoadScanImg:" + www.url + "," + www.error);
        }
        www.Dispose();
    }
}
