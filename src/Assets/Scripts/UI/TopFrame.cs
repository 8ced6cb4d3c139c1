/*
 * Builds and persists the node-editor canvas: AddModel turns JSON node lists into a new component
 * placed near the mouse, and JudgeNodes then locks the palette button of any scene object that
 * already has a component. Save serializes components, lines, graphs, public variables, canvas
 * offset and the ID counter into seven text lines, and Loading reads them back by the same line
 * positions. Loading clears the canvas, waits a frame, and rebuilds graphs, components and lines.
 * It then wires parents, nodes and lines together through id dictionaries. The shared collections
 * live on MainManager.Instance and TopFrameUI.Instance, so every call depends on those singletons
 * being set.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.IO;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TopFrame : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to the instance that woke last; other scripts reach this canvas controller
    /// through it.
    /// </summary>
    public static TopFrame Instance;

    /// <summary>
    /// Prefab instantiated for both new components (AddComponent) and restored ones
    /// (RestoreComponent).
    /// </summary>
    public GameObject component_model;

    public GameObject graphPrefab;

    /// <summary>
    /// Restored components whose saved scene object was not found and which are not Control type.
    /// Loading deletes them only after lines and nodes are wired, then clears the list.
    /// </summary>
    private List<G_Component> deleteList = new List<G_Component>();

    void Awake()
    {
        Instance = this;
    }

    public void AddModel(string _strName, GameObject _obj, ComponentType type, string _leftNodeJson, string _rightNodeJson)
    {
        // Both JSON strings are converted before the component exists, so node IDs are assigned
        // first. An empty string yields null, which AddComponent treats as no nodes on that side.
        AddComponent(component_model, _strName, _obj, type, Json2NodeData(_leftNodeJson), Json2NodeData(_rightNodeJson));
    }

    List<NodeData> Json2NodeData(string json)
    {
        List<NodeData> nodeList = null;
        // Returns null rather than an empty list for an empty string; AddComponent relies on that
        // null to show the hint image and fix the size.
        if (json != string.Empty)
        {
            nodeList = JsonMapper.ToObject<List<NodeData>>(json);
            foreach (var item in nodeList)
            {
                // Each parsed node gets a new ID from MainManager, replacing any id in the JSON,
                // so each added copy of a template gets its own ids.
                item.id = MainManager.Instance.GetID();
            }
        }
        return nodeList;
    }

    public void OnPublicVariableButton()
    {
        MainManager.Instance.publicVariableManagerPanel.Open();
    }

    void AddComponent(GameObject prefab, string _strName, GameObject _obj, ComponentType type, List<NodeData> leftNodeDataList, List<NodeData> rightNodeDataList)
    {
        GameObject component = GameObject.Instantiate(prefab);
        component.GetComponent<G_Component>().type = type;
        component.transform.SetParent(MainManager.Instance.components);
        // Placed at the mouse, then offset by an integer in -50..49 on each axis (integer
        // Random.Range excludes the max), so repeated adds at one spot do not stack exactly.
        component.transform.position = Input.mousePosition;
        component.transform.position += new Vector3(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50));
        component.transform.localScale = Vector3.one;
        if (_obj != null)
        {
            // Registers the component under its scene object. destroyDic must already hold a list
            // for _obj, or the indexer throws.
            TopFrameUI.Instance.destroyDic[_obj].Add(component);
        }
        G_Component g_component = component.GetComponent<G_Component>();
        // With no nodes on either side, the hint image shows and the rect is fixed at 119 by 128.
        if (leftNodeDataList == null && rightNodeDataList == null)
        {
            component.transform.Find("HintImage").gameObject.SetActive(true);
            component.GetComponent<RectTransform>().sizeDelta = new Vector2(119, 128);
        }
        else
        {
            component.transform.Find("HintImage").gameObject.SetActive(false);
        }
        // The left side wins: the label takes the last left node's name, and falls back to the
        // last right node only when the left list is null. This interim label is fitted with width
        // 263.
        if (leftNodeDataList != null)
        {
            component.transform.Find("Text").GetComponent<Text>().text = leftNodeDataList[leftNodeDataList.Count - 1].nodeName;
            StartScript.TextSize(component.transform.Find("Text").GetComponent<Text>(), 263);
        }
        else if (rightNodeDataList != null)
        {
            component.transform.Find("Text").GetComponent<Text>().text = rightNodeDataList[rightNodeDataList.Count - 1].nodeName;
            StartScript.TextSize(component.transform.Find("Text").GetComponent<Text>(), 263);
        }

        g_component.Init(leftNodeDataList, rightNodeDataList);

        // For the listed types, the label is overwritten with a caption plus the scene object's
        // name (or _strName for Control and objText), and some types also swap the background
        // sprite. Unlisted types keep the node-name label set above.
        switch (type)
        {
            case ComponentType.Button:
                g_component.transform.Find("Text").GetComponent<Text>().text = "按钮：" + _obj.GetName();
                break;
            case ComponentType.Model:
                g_component.transform.Find("Text").GetComponent<Text>().text = "模型：" + _obj.GetName();
                g_component.GetComponent<Image>().sprite = Resources.Load("Texture/ole", typeof(Sprite)) as Sprite;
                break;
            case ComponentType.Audio:
                g_component.GetComponent<Image>().sprite = Resources.Load("Texture/zi", typeof(Sprite)) as Sprite;
                g_component.transform.Find("Text").GetComponent<Text>().text = "音频：" + _obj.GetName();
                break;
            case ComponentType.Video:
                g_component.GetComponent<Image>().sprite = Resources.Load("Texture/green", typeof(Sprite)) as Sprite;
                g_component.transform.Find("Text").GetComponent<Text>().text = "视频：" + _obj.GetName();
                break;
            case ComponentType.ImgText:
                g_component.transform.Find("Text").GetComponent<Text>().text = "图文内容：" + _obj.GetName();
                break;
            case ComponentType.Link:
                g_component.transform.Find("Text").GetComponent<Text>().text = "链接：" + _obj.GetName();
                break;
            case ComponentType.Texture:
                g_component.transform.Find("Text").GetComponent<Text>().text = "图片：" + _obj.GetName();
                break;
            case ComponentType.Light:
                g_component.GetComponent<Image>().sprite = Resources.Load("Texture/blue", typeof(Sprite)) as Sprite;
                g_component.transform.Find("Text").GetComponent<Text>().text = "灯光：" + _obj.GetName();
                break;
            case ComponentType.Particle:
                g_component.transform.Find("Text").GetComponent<Text>().text = "特效：" + _obj.GetName();
                break;
            case ComponentType.Control:
                g_component.GetComponent<Image>().sprite = Resources.Load("Texture/red", typeof(Sprite)) as Sprite;
                g_component.transform.Find("Text").GetComponent<Text>().text = "控制：" + _strName;
                break;
            case ComponentType.objText:
                g_component.transform.Find("Text").GetComponent<Text>().text = "文字：" + _strName;
                break;
        }
        // t_name copies the final label after the switch, so for a matched type it holds the
        // caption text rather than the node name.
        component.GetComponent<G_Component>().t_name = component.GetComponent<G_Component>().transform.Find("Text").GetComponent<Text>().text;
        // Re-fits the final label with 384, the same width RestoreComponent uses.
        StartScript.TextSize(g_component.transform.Find("Text").GetComponent<Text>(), 384);
        if (_obj != null)
        {
            component.GetComponent<G_Component>().data.name = _obj.GetName();
            g_component.animatorObj = _obj;
            // Stores the rest of any child name containing the uuid marker as graphObjID, and the
            // last matching child wins. RestoreComponent later searches scene objects for this id
            // to reattach the component.
            foreach (Transform child in _obj.transform)
            {
                if (child.gameObject.name.IndexOf("uuid:") >= 0)
                {
                    component.GetComponent<G_Component>().data.graphObjID = child.gameObject.name.Replace("uuid:", string.Empty);
                }
            }
        }
        else
        {
            // Without a scene object, the name comes from _strName and graphObjID is left
            // unchanged.
            component.GetComponent<G_Component>().data.name = _strName;
        }
        MainManager.Instance.componentList.Add(g_component);
        // Re-evaluated after every add, so this scene object's palette button becomes
        // non-interactable at once.
        JudgeNodes();
    }

    /// <summary>
    /// For each scene-object button in destroyButDic, scans all components. If any component has
    /// that object as animatorObj, the button and its drag script are disabled; otherwise both are
    /// re-enabled. Example: with buttons A and B and one component on A, A is disabled and B
    /// enabled.
    /// </summary>
    public void JudgeNodes()
    {
        bool hasComponent = false;
        foreach (var item in TopFrameUI.Instance.destroyButDic)
        {
            // Reset per button so a match found for an earlier key does not carry over.
            hasComponent = false;
            foreach (var com in MainManager.Instance.componentList)
            {
                // Null entries, such as destroyed components, are skipped.
                if (com != null)
                {
                    if (com.animatorObj == item.Key)
                    {
                        hasComponent = true;
                        item.Value.GetComponent<Button>().interactable = false;
                        item.Value.GetComponent<NodesOnDrag>().enabled = false;
                    }
                }

            }
            if (!hasComponent)
            {
                item.Value.GetComponent<Button>().interactable = true;
                item.Value.GetComponent<NodesOnDrag>().enabled = true;
            }
        }
    }

    public void Save()
    {
        // Outside the init play state with an empty canvas, Save only resets the play state and
        // writes nothing, leaving the existing data.txt as it was.
        if (Hitinfo.is_Play != PlayType.init)
        {
            if (MainManager._instance.componentList.Count == 0)
            {
                Hitinfo.is_Play = PlayType.init;
                return;
            }
        }
        Hitinfo.is_Play = PlayType.init;
        List<ComponentData> componentDataList = new List<ComponentData>();
        List<LineData> lineDataList = new List<LineData>();
        List<GraphData> graphDataList = new List<GraphData>();

        // Only each object's data is serialized; Loading rebuilds the visuals from it.
        foreach (var item in MainManager.Instance.componentList)
        {
            componentDataList.Add(item.data);
        }
        foreach (var item in MainManager.Instance.lineList)
        {
            lineDataList.Add(item.data);
        }
        foreach (var item in MainManager.Instance.graphList)
        {
            graphDataList.Add(item.data);
        }
        string component = JsonMapper.ToJson(componentDataList);
        string line = JsonMapper.ToJson(lineDataList);
        string graph = JsonMapper.ToJson(graphDataList);
        string publicVariable = JsonMapper.ToJson(MainManager.Instance.publicVariableManagerPanel.dataList);

        // The line order is the file format: 0 components, 1 lines, 2 graphs, 3 public variables,
        // 4 and 5 the canvas parent's x and y, 6 maxID. Loading reads these positions by index, so
        // any change here must be mirrored there. Each JSON value must stay on one line, because
        // ReadAllLines splits on line breaks.
        string contentStr = component + "\r\n" + line + "\r\n" + graph + "\r\n" + publicVariable + "\r\n" + MainManager.Instance.components.parent.localPosition.x + "\r\n" + MainManager.Instance.components.parent.localPosition.y + "\r\n" + MainManager.Instance.maxID;
        EditorControl.Instance.GlobalDate();

        // The path is concatenated directly, so btn_path needs its trailing separator for data.txt
        // to land inside that folder.
        File.WriteAllText(EditProjectUI.btn_path + "data.txt", contentStr);
        Prompt.Instance.Show("保存成功！", 2.5f);
    }

    /// <summary>
    /// Maps graph id to restored Graph. It is rebuilt on every Loading, filled by RestoreGraph,
    /// then used to place components inside their graph.
    /// </summary>
    private Dictionary<string, Graph> graphDict;

    public void Load()
    {
        // Runs as a coroutine because loading must wait a frame after ClearAll.
        StartCoroutine(Loading());
    }

    IEnumerator Loading()
    {
        string[] jsonInfo = null;
        List<ComponentData> componentDataList = null;
        List<LineData> lineDataList = null;
        List<GraphData> graphDataList = null;
        // Parsing happens before anything is cleared, so a read or JSON error logs and ends the
        // coroutine with the current canvas intact. The public variables and canvas offset are
        // parsed later, outside this try.
        try
        {
            if (File.Exists(EditProjectUI.btn_path + "data.txt"))
            {
                jsonInfo = File.ReadAllLines(EditProjectUI.btn_path + "data.txt");

                componentDataList = JsonMapper.ToObject<List<ComponentData>>(jsonInfo[0]);
                lineDataList = JsonMapper.ToObject<List<LineData>>(jsonInfo[1]);
                graphDataList = JsonMapper.ToObject<List<GraphData>>(jsonInfo[2]);

                MainManager.Instance.maxID = int.Parse(jsonInfo[6]);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("文件读取失败：" + ex.Message);
            {
                yield break;
            }
        }

        // Destroy takes effect at the end of the frame. The yield lets old objects leave the
        // hierarchy before the childCount loops below walk the lines and components roots.
        ClearAll();
        yield return 0;

        // Graphs are restored first so graphDict is filled before components look up their graph.
        // Lines only store ids here and get their endpoints later.
        graphDict = new Dictionary<string, Graph>();
        for (int i = 0; i < graphDataList.Count; i++)
        {
            RestoreGraph(graphDataList[i]);
        }
        for (int i = 0; i < componentDataList.Count; i++)
        {
            RestoreComponent(componentDataList[i]);
        }
        for (int i = 0; i < lineDataList.Count; i++)
        {
            RestoreLine(lineDataList[i]);
        }
        // Links each graph to its parent by comparing ids across all graphs, adds it to the
        // parent's child_graph list, and reparents it into the parent's Container. A graph whose
        // parent id matches no graph stays at top level.
        for (int i = 0; i < MainManager.Instance.graphList.Count; i++)
        {
            if (MainManager.Instance.graphList[i].data.parent_graph != null)
            {
                for (int j = 0; j < MainManager.Instance.graphList.Count; j++)
                {
                    if (MainManager.Instance.graphList[j].id == MainManager.Instance.graphList[i].data.parent_graph)
                    {
                        MainManager.Instance.graphList[i].parent_graph = MainManager.Instance.graphList[j];
                        MainManager.Instance.graphList[j].child_graph.Add(MainManager.Instance.graphList[i]);
                        MainManager.Instance.graphList[i].transform.SetParent(MainManager.Instance.graphList[j].Container.transform);
                    }
                }
            }
        }

        //先修改graph大小，再赋值Node
        for (int i = 0; i < MainManager.Instance.graphList.Count; i++)
        {
            Graph graph = MainManager.Instance.graphList[i];
            // Size and position come from saved data after reparenting, so x and y are local to
            // the parent graph's container when there is one.
            graph.Container.GetComponent<RectTransform>().sizeDelta = new Vector2((float)graph.data.width, (float)graph.data.height);
            graph.transform.localPosition = new Vector3((float)graph.data.x, (float)graph.data.y);
            graph.transform.localScale = Vector3.one;
        }

        //给Line配对Node，需要保存id-node的词典
        Dictionary<string, Node> nodeDict = new Dictionary<string, Node>();
        // Graph nodes are added first, so when a graph node and a component node share an id, the
        // graph node is kept. Later duplicates are skipped instead of throwing.
        for (int i = 0; i < MainManager.Instance.graphList.Count; i++)
        {
            foreach (Node node in MainManager.Instance.graphList[i].leftNodes)
            {
                if (!nodeDict.ContainsKey(node.id))
                {
                    nodeDict.Add(node.id, node);
                }
            }
            foreach (Node node in MainManager.Instance.graphList[i].rightNodes)
            {
                if (!nodeDict.ContainsKey(node.id))
                {
                    nodeDict.Add(node.id, node);
                }
            }
        }
        // Walks the components root rather than componentList. This must run before components
        // move into graph containers below, or they would no longer be its children.
        for (int i = 0; i < MainManager.Instance.components.childCount; i++)
        {
            G_Component component = MainManager.Instance.components.GetChild(i).GetComponent<G_Component>();
            for (int j = 0; j < component.leftNodeList.Count; j++)
            {
                if (!nodeDict.ContainsKey(component.leftNodeList[j].id))
                {
                    nodeDict.Add(component.leftNodeList[j].id, component.leftNodeList[j]);
                }
            }
            for (int j = 0; j < component.rightNodeList.Count; j++)
            {
                if (!nodeDict.ContainsKey(component.rightNodeList[j].id))
                {
                    nodeDict.Add(component.rightNodeList[j].id, component.rightNodeList[j]);
                }
            }
        }
        for (int i = 0; i < MainManager.Instance.lines.childCount; i++)
        {
            Line line = MainManager.Instance.lines.GetChild(i).GetComponent<Line>();
            // Each line's endpoints are looked up by saved id, and the line registers itself on
            // both nodes. An id missing from nodeDict makes the indexer throw and halts the
            // coroutine.
            line.node_start = nodeDict[line.data.nodeStartID];
            line.node_end = nodeDict[line.data.nodeEndID];
            line.node_start.lines.Add(line);
            line.node_end.lines.Add(line);
        }
        for (int i = 0; i < MainManager.Instance.componentList.Count; i++)
        {
            G_Component component = MainManager.Instance.componentList[i];
            // Components with a graphID move into that graph's container. The localPosition set
            // afterwards is then relative to the container; otherwise it is relative to the
            // components root.
            if (component.data.graphID != null)
            {
                Graph graph = graphDict[component.data.graphID];
                component.transform.SetParent(graph.Container.transform);
                component.graph = graph;
                graph.Container.componentList.Add(component);
            }
            component.transform.localPosition = new Vector3((float)component.data.x, (float)component.data.y);
        }

        //由于先添加Line再添加Graph，会一开始就出线，因此在最后设置线为不显示。
        foreach(var temp in MainManager.Instance.graphList)
        {
            // Lines were created before the graphs were wired, so the lines of closed graphs
            // (isOpen 0) are hidden only now.
            if(temp.isOpen == 0)
            {
                temp.Container.SetLineActive(false);
            }
        }
        for (int i = 0; i < MainManager.Instance.lines.childCount; i++)
        {
            Line line = MainManager.Instance.lines.GetChild(i).GetComponent<Line>();
            // A line between two closed graphs is hidden when their parents differ, or when they
            // share a parent that is itself closed. Example: two closed top-level graphs both have
            // a null parent, so the first test fails and the second requires non-null parents,
            // leaving the line visible.
            if (line.node_start.nodeParentType == NodeParentType.Graph &&
                line.node_end.nodeParentType == NodeParentType.Graph &&
                line.node_start.graph.isOpen == 0 &&
                line.node_end.graph.isOpen == 0 &&
                line.node_start.graph.parent_graph != line.node_end.graph.parent_graph)
            {
                line.gameObject.SetActive(false);
            }
            else if (line.node_start.nodeParentType == NodeParentType.Graph &&
                line.node_end.nodeParentType == NodeParentType.Graph &&
                line.node_start.graph.isOpen == 0 &&
                line.node_end.graph.isOpen == 0 &&
                line.node_start.graph.parent_graph != null &&
                line.node_end.graph.parent_graph != null &&
                line.node_start.graph.parent_graph == line.node_end.graph.parent_graph &&
                line.node_start.graph.parent_graph != null &&
                line.node_end.graph.parent_graph != null &&
                line.node_start.graph.parent_graph.isOpen == 0 &&
                line.node_end.graph.parent_graph.isOpen == 0)
            {
                line.gameObject.SetActive(false);
            }
        }


        // Public variables and the canvas offset come from file positions 3 to 5. Afterwards,
        // menus close and the selection resets.
        MainManager.Instance.publicVariableManagerPanel.dataList = JsonMapper.ToObject<List<VariableData>>(jsonInfo[3]);
        MainManager.Instance.publicVariableManagerPanel.LoadPublicVariableDataList();
        MainManager.Instance.components.parent.localPosition = new Vector3(float.Parse(jsonInfo[4]), float.Parse(jsonInfo[5]));
        MainManager.Instance.CloseAllMenu();
        SelectFrame.Instance.selectGameObjectList = new List<GameObject>();
        TopFrameUI.Instance.isBo = true;
        // Unmatched components are deleted only now, after lines have been attached to their
        // nodes.
        foreach (var item in deleteList)
        {
            item.Delete();
        }
        deleteList.Clear();
        // Refreshes the palette buttons against the restored components.
        JudgeNodes();
        Prompt.Instance.Show("加载成功！", 2.5f);
    }

    /// <summary>
    /// Rebuilds one component from saved data. It picks the sprite by type, reattaches the scene
    /// object by graphObjID, recreates the node rows, and queues the component for deletion if
    /// nothing matched and it is not Control type. Graph placement and position are set later by
    /// Loading.
    /// </summary>
    void RestoreComponent(ComponentData componentData)
    {
        GameObject component = null;
        component = GameObject.Instantiate(component_model);
        switch (componentData.type)
        {
            case ComponentType.Button:
                break;
            case ComponentType.Model:
                component.GetComponent<Image>().sprite = Resources.Load("Texture/ole", typeof(Sprite)) as Sprite;
                break;
            case ComponentType.Audio:
                component.GetComponent<Image>().sprite = Resources.Load("Texture/zi", typeof(Sprite)) as Sprite;
                break;
            case ComponentType.Video:
                component.GetComponent<Image>().sprite = Resources.Load("Texture/green", typeof(Sprite)) as Sprite;
                break;
            case ComponentType.ImgText:
                break;
            case ComponentType.Link:
                break;
            case ComponentType.Texture:
                break;
            case ComponentType.Light:
                component.GetComponent<Image>().sprite = Resources.Load("Texture/blue", typeof(Sprite)) as Sprite;
                break;
            case ComponentType.Particle:
                break;
            case ComponentType.Control:
                component.GetComponent<Image>().sprite = Resources.Load("Texture/red", typeof(Sprite)) as Sprite;
                break;
            case ComponentType.objText:
                break;
        }
        component.GetComponent<G_Component>().type = componentData.type;
        component.transform.SetParent(MainManager.Instance.components);
        component.transform.localScale = Vector3.one;
        bool isAdd = false;
        G_Component g_component = component.GetComponent<G_Component>();
        if (componentData.graphObjID != null)
        {
            // Checks every object in every typeDic list for a child whose name contains both the
            // uuid marker and the saved id. Contains allows partial matches, and a later match
            // overwrites animatorObj.
            foreach (var item in TopFrameUI.Instance.typeDic)
            {
                foreach (var obj in item.Value)
                {
                    foreach (Transform child in obj.transform)
                    {
                        if (child.name.Contains("uuid:") && child.name.Contains(componentData.graphObjID))
                        {
                            g_component.animatorObj = obj;
                            TopFrameUI.Instance.destroyDic[obj].Add(component);
                            isAdd = true;
                        }
                    }
                }
            }
        }
        else if (g_component.type == ComponentType.Control)
        {
            isAdd = true;
        }

        g_component.data = componentData;
        g_component.id = componentData.id;

        // Matched components and Control components get their label rebuilt with the Control
        // caption and saved name, whatever their type. Unmatched ones keep the prefab's label.
        if (isAdd)
        {
            component.transform.Find("Text").GetComponent<Text>().text = "控制：" + g_component.data.name;
            component.GetComponent<G_Component>().t_name = "控制：" + g_component.data.name;
            StartScript.TextSize(component.transform.Find("Text").GetComponent<Text>(), 384);
        }

        // Creates one node-button row per index, up to the larger side's count, and places each
        // saved node in the row equal to its index field. Saved ids are kept so lines can find the
        // nodes. Example: left indices 0 and 1 plus one right node at 0 give two rows, the second
        // holding only a left node.
        for (int i = 0; i < Mathf.Max(componentData.leftNodeList.Count, componentData.rightNodeList.Count); i++)
        {
            GameObject nodeTemp = MainManager.Instance.CreateNodeButton(g_component.gameObject.transform, i);
            Node node;
            foreach (var item in componentData.leftNodeList)
            {
                if (item.index == i)
                {
                    node = MainManager.Instance.CreateNode(NodeType.Left, nodeTemp, item);
                    g_component.leftNodeList.Add(node);
                    g_component.leftNodeList[g_component.leftNodeList.Count - 1].id = item.id;
                }
            }
            foreach (var item in componentData.rightNodeList)
            {
                if (item.index == i)
                {
                    node = MainManager.Instance.CreateNode(NodeType.Right, nodeTemp, item);
                    g_component.rightNodeList.Add(node);
                    g_component.rightNodeList[g_component.rightNodeList.Count - 1].id = item.id;
                }
            }
            g_component.nodeButtonList.Add(nodeTemp);
        }
        g_component.AutoSize();


        MainManager.Instance.componentList.Add(g_component);
        // Still added to componentList so Loading can wire it, then deleted at the end of Loading.
        if (!isAdd)
        {
            deleteList.Add(g_component);
        }
    }

    /// <summary>
    /// Only data and id are restored here; node_start and node_end are resolved in Loading once all
    /// nodes exist.
    /// </summary>
    void RestoreLine(LineData lineData)
    {
        GameObject lineTemp = GameObject.Instantiate(LineManager.Instance.linePrefab);
        lineTemp.transform.SetParent(MainManager.Instance.lines);
        Line line = lineTemp.GetComponent<Line>();
        line.data = lineData;
        line.id = lineData.id;
        line.SetLineRaycast(true);
        MainManager.Instance.lineList.Add(line);
    }

    /// <summary>
    /// Recreates a graph and its boundary nodes, parenting each node to the open container or to
    /// the closed icon according to the saved isOpen. It then registers the graph in graphList and
    /// graphDict; a duplicate graph id makes Dictionary.Add throw.
    /// </summary>
    void RestoreGraph(GraphData graphData)
    {
        GameObject graphObj = GameObject.Instantiate(graphPrefab);
        graphObj.transform.SetParent(MainManager.Instance.graphs);
        graphObj.transform.localScale = Vector3.one;
        Graph graph = graphObj.GetComponent<Graph>();
        graph.data = graphData;
        graph.id = graphData.id;
        graph.isOpen = graph.data.isOpen;
        graph.SetContainerOpen();
        graph.icon.name_text.text = graphData.name;


        for (int i = 0; i < graphData.leftNodeList.Count; i++)
        {
            GameObject nodeTemp = GameObject.Instantiate(MainManager.Instance.leftNodePrefab);
            Node node = nodeTemp.GetComponent<Node>();
            node.id = graphData.leftNodeList[i].id;
            node.data = graphData.leftNodeList[i];
            graph.leftNodes.Add(node);
            if (graphData.isOpen == 1)
            {
                nodeTemp.transform.SetParent(graph.Container.leftNodes);
            }
            else
            {
                nodeTemp.transform.SetParent(graph.icon.leftNodes);
            }
            node.SetNodeParentType();
        }
        for (int i = 0; i < graphData.rightNodeList.Count; i++)
        {
            GameObject nodeTemp = GameObject.Instantiate(MainManager.Instance.rightNodePrefab);
            Node node = nodeTemp.GetComponent<Node>();
            node.id = graphData.rightNodeList[i].id;
            node.data = graphData.rightNodeList[i];
            graph.rightNodes.Add(node);
            if (graphData.isOpen == 1)
            {
                nodeTemp.transform.SetParent(graph.Container.rightNodes);
            }
            else
            {
                nodeTemp.transform.SetParent(graph.icon.rightNodes);
            }
            node.transform.localScale = Vector3.one;
            node.SetNodeParentType();
        }
        graph.transform.localScale = Vector3.one;
        MainManager.Instance.graphList.Add(graph);
        graphDict.Add(graphData.id, graph);
        graph.icon.SetIconHeight();
    }

    /// <summary>
    /// Destroys every child of the lines, components and graphs roots and replaces the three lists
    /// with new empty ones. The objects disappear only at frame end, so a caller that needs an
    /// empty hierarchy must wait a frame, as Loading does.
    /// </summary>
    public void ClearAll()
    {
        for (int i = 0; i < MainManager.Instance.lines.childCount; i++)
        {
            Destroy(MainManager.Instance.lines.GetChild(i).gameObject);
        }
        for (int i = 0; i < MainManager.Instance.components.childCount; i++)
        {
            Destroy(MainManager.Instance.components.GetChild(i).gameObject);
        }
        for (int i = 0; i < MainManager.Instance.graphs.childCount; i++)
        {
            Destroy(MainManager.Instance.graphs.GetChild(i).gameObject);
        }
        MainManager.Instance.lineList = new List<Line>();
        MainManager.Instance.componentList = new List<G_Component>();
        MainManager.Instance.graphList = new List<Graph>();

    }
}
