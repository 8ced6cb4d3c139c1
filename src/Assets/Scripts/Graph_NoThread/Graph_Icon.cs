/*
 * The icon is the collapsed view of a Graph. A left double-click expands it through Show, a left
 * drag moves the whole graph, and a right press opens the graph menu. SetIconHeight sizes it to
 * the larger of its two boundary-node counts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Graph_Icon : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public Graph graph;
    public Graph_Container contaier;
    public Text name_text;
    public Transform leftNodes, rightNodes;

    float time = 0.4f;
    float t_count;

    Transform graphTransform;
    bool isDown;
    Vector3 offset;

    private void Awake()
    {
        // The icon's parent transform is the one Drag moves and whose local position is saved as
        // the graph's x and y.
        graphTransform = transform.parent;
    }

    private void Update()
    {
        if (t_count > 0)
        {
            t_count -= Time.deltaTime;
            if (t_count < 0)
            {
                t_count = 0;
            }
        }

        Drag();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.pointerId == -1)
        {
            if (t_count == 0)
            {
                t_count = time;
            }
            else if (t_count > 0)
            {
                t_count = 0;
                MainManager.Instance.CloseAllMenu();

                Show();
            }
        }
    }

    /// <summary>
    /// 图标变为容器
    /// </summary>
    public void Show()
    {
        contaier.gameObject.SetActive(true);
        // The container's component lines are reactivated before the boundary nodes move back, and
        // the boundary lines are redrawn one frame later.
        contaier.SetLineActive(true);
        graph.isOpen = graph.data.isOpen = 1;
        gameObject.SetActive(false);
        graph.SetNodeTransform(contaier.leftNodes, contaier.rightNodes);
        graph.SetLineActive(true);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerId == -1)
        {
            isDown = true;
            // Keeps the grab point under the cursor while dragging.
            offset = transform.position - Input.mousePosition;
        }
        if (eventData.pointerId == -2)
        {
            MainManager.Instance.menu_graph.Open(graph);
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.pointerId == -1)
        {
            isDown = false;
            // The position is saved to the data only on release, not on every drag frame.
            graph.data.x = graphTransform.localPosition.x;
            graph.data.y = graphTransform.localPosition.y;
        }
    }

    void Drag()
    {
        if (isDown)
        {
            graphTransform.position = Input.mousePosition+ offset;
            // Boundary lines follow the icon on every frame of the drag.
            graph.UpdateLine();
        }
    }

    public void SetIconHeight()
    {
        int i = Mathf.Max(graph.leftNodes.Count, graph.rightNodes.Count);
        RectTransform rect = GetComponent<RectTransform>();
        // Example: with 3 left and 1 right nodes, i is 3 and the height is 40 + 2 × 20 = 80. With
        // no nodes the height stays 40.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 40 + (Mathf.Max(i - 1, 0)) * 20);
    }
}
