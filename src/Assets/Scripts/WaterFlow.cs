/*
 * Scrolls the renderer's main texture offset by elapsed time times per-axis speed, so the texture
 * appears to flow.
 */
using UnityEngine;

public class WaterFlow : MonoBehaviour
{
    public float m_SpeedU;
    public float m_SpeedV = -10f;
    void Update()
    {
        float u = Time.time * m_SpeedU;
        float v = Time.time * m_SpeedV;
        if (GetComponent<Renderer>())
        {
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(u, v);
        }
    }
}
