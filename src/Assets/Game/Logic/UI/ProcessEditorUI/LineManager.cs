/*
 * Singleton that starts a line from the prefab when a node is pressed. It keeps the live line and
 * the isLine flag for Node's pointer handlers until release.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineManager : MonoBehaviour
{
    public static LineManager Instance;
    public GameObject linePrefab;
    public GameObject lineGo;
    public Line line;
    public Transform lineContainer;
    public bool isLine;

    void Awake()
    {
        Instance = GetComponent<LineManager>();
    }

    public void StartLine(Node node)
    {
        isLine = true;
        lineGo = Instantiate(linePrefab);
        lineGo.transform.SetParent(lineContainer);
        lineGo.transform.localScale = Vector3.one;
        lineGo.transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        line = lineGo.GetComponent<Line>();
        line.node_start = node;
        // Draws once right away so the line shows before its first Update.
        line.UpdateLine(Input.mousePosition);
    }

}
