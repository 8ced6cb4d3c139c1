/*
 * Fills a store card. A plain info text hides the original price. SetDiscountInfo shows price
 * times rebate and shows the original price only when isRebate is true. SetDownloadText shows "下载"
 * for type 1 and "购买" for any other value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Price and download labels of an online-store goods card.</summary>
public class ProductControl : MonoBehaviour
{
    public Text infoText;
    public Text originalPriceText;
    public Text downloadText;

    public void SetInfoText(string info)
    {
        infoText.text = info;
        originalPriceText.gameObject.SetActive(false);
    }

    public void SetDownloadText(int type)
    {
        downloadText.text = type == 1 ? "下载" : "购买";
    }

    public void SetDiscountInfo(bool isRebate, float price, float rebate)
    {
        // For example, price 100 with rebate 0.8 shows "￥80.00".
        infoText.text = "￥" + ((double)price * rebate).ToString("F2");
        originalPriceText.text = "￥" + price.ToString("F2");
        originalPriceText.gameObject.SetActive(isRebate);
    }
}
