/*
 * Publishes the VR project: run stores the chosen folder in path, creates it, and passes it with
 * EditProjectUI.btn_path to StartScript.SetCopy under the name "VR".
 */
using System.IO;
using UnityEngine;

/// <summary>发布 VR 工程：把当前工程复制到所选的目录</summary>
public class export_vr : MonoBehaviour
{
    public string path;

    public void run(string _path)
    {
        path = _path;
        Directory.CreateDirectory(path);
        StartScript.SetCopy(EditProjectUI.btn_path, path, "VR");
    }
}
