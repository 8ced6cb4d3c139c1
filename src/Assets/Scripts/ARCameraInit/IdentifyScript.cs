using UnityEngine;

/// <summary>
/// 识别图标记
/// </summary>
public class IdentifyScript : MonoBehaviour
{
}
