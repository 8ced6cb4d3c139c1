/*
 * Shows the finished publish by writing the folder that the export_vr on this object stored into
 * vr2UI's url text, then plays vr2UI's tween forward.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>发布完成后显示 vr2UI 与发布的地址</summary>
public class export_vr2 : MonoBehaviour
{
    public void run(GameObject go)
    {
        GameObject vr2UI = GameObject.Find("vr2UI");
        vr2UI.transform.Find("url").GetComponent<Text>().text = GetComponent<export_vr>().path;
        vr2UI.GetComponent<DOTweenAnimation>().DOPlayForward();
    }
}
