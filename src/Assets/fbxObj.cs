using UnityEngine;

/// <summary>
/// 资源商店模型的文件路径与产品编号
/// </summary>
public class fbxObj : MonoBehaviour
{
    public string path;
    public string productId;
}
