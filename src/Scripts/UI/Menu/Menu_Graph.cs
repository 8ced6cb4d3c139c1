/*
 * Context menu for a graph. Open stores the graph and shows the menu at the mouse; each action
 * then works on that graph and calls Close, which hides the menu and clears it. The add methods
 * create an input or output node, attach it to the expanded container or the collapsed icon, and
 * register it in both the graph and its data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu_Graph : MonoBehaviour
{
    public Graph graph;

    public void Open(Graph graph)
    {
        MainManager.Instance.CloseAllMenu();
        this.graph = graph;
        gameObject.SetActive(true);
        this.transform.position = Input.mousePosition;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        graph = null;
    }

    public void AddInputNode(string nodeName)
    {
        GameObject go = GameObject.Instantiate(MainManager.Instance.leftNodePrefab);
        // When isOpen is 1, the expanded container holds the nodes; otherwise they go on the icon.
        if (graph.isOpen == 1)
        {
            go.transform.SetParent(graph.Container.leftNodes);
        }
        else
        {
            go.transform.SetParent(graph.icon.leftNodes);
        }
        // The local scale is reset because SetParent keeps world scale by default, which can leave
        // the node scaled oddly under a UI parent.
        go.transform.localScale = Vector3.one;

        go.GetComponent<Node>().SetNodeParentType();

        graph.leftNodes.Add(go.GetComponent<Node>());
        graph.data.leftNodeList.Add(go.GetComponent<Node>().data);
        go.GetComponent<Node>().data.nodeName = nodeName;
        go.GetComponent<Node>().InitNode();
        // Once the node is registered, the icon's height is recalculated for the extra row.
        graph.icon.SetIconHeight();

        Close();
    }

    public void AddOutputNode(string nodeName)
    {
        GameObject go = GameObject.Instantiate(MainManager.Instance.rightNodePrefab);
        if (graph.isOpen == 1)
        {
            go.transform.SetParent(graph.Container.rightNodes);
        }
        else
        {
            go.transform.SetParent(graph.icon.rightNodes);
        }
        go.transform.localScale = Vector3.one;

        go.GetComponent<Node>().SetNodeParentType();

        graph.rightNodes.Add(go.GetComponent<Node>());
        graph.data.rightNodeList.Add(go.GetComponent<Node>().data);
        go.GetComponent<Node>().data.nodeName = nodeName;
        go.GetComponent<Node>().InitNode();
        graph.icon.SetIconHeight();

        Close();
    }

    public void Delete()
    {
        graph.DeleteAll();
        Close();
    }

    public void DeleteButKeepContents()
    {
        graph.DeleteButKeepContents();
        Close();
    }

    public void VariableManager()
    {
        MainManager.Instance.variableManagerPanel.Open(graph);
        Close();
    }
}
