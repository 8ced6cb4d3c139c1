/*
 * Opens the given address with the platform's default handler through Application.OpenURL.
 */
using UnityEngine;

/// <summary>
/// 打开发布后的网址
/// </summary>
public class go_open : MonoBehaviour
{
    public void go_opens(string url)
    {
        Application.OpenURL(url);
    }
}
