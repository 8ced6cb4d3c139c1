using UnityEngine;

/// <summary>On a dialog's RawImage: the object the dialog's preview camera shows.</summary>
public class TestCube : MonoBehaviour
{
    /// <summary>
    /// Only holds a reference; this class never reads or writes it itself.
    /// </summary>
    public GameObject center;
}
