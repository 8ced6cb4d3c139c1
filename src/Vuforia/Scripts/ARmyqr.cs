/*
 * show asks the server at EditProjectUI.url_root for a 400×400 QR code of the URL-encoded address
 * and loads the image into QRImage with a coroutine. The close button plays the panel's DOTween
 * animation backwards.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Panel ar2UI: shows the QR code of a published AR project.</summary>
public class ARmyqr : MonoBehaviour
{
    private Image qrImage;
    private Button closeButton;

    private void Awake()
    {
        qrImage = transform.Find("QRImage").GetComponent<Image>();
        closeButton = transform.Find("CloseButton").GetComponent<Button>();
    }

    void Start()
    {
        closeButton.onClick.AddListener(delegate ()
        {
            GetComponent<DOTweenAnimation>().DOPlayBackwards();
        });
    }

    public void show(string url)
    {
        // Stopping the earlier load by name first means only the newest request sets the image; a
        // coroutine started by name can be stopped by that name.
        StopCoroutine("LoadScanImg");
        StartCoroutine("LoadScanImg", EditProjectUI.url_root + "/arvr-web/qrcode?width=400&height=400&url=" + StartScript.ToUrlEncode(url));
    }

    //二维码图片
    IEnumerator LoadScanImg(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            qrImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            // On failure the previous image stays and the error is only logged.
            Debug.LogError("LoadScanImg:" + www.url + "," + www.error);
        }
        www.Dispose();
    }
}
