/*
 * Replays a project's saved interaction graph during preview. Load indexes the blocks, links and
 * sub-graphs from data.txt by node id, and reads the global variables from Data/NoisyData.txt.
 * Check fires the matching right nodes, and Fire follows each link through Pass. Pass crosses
 * sub-graph docks until it reaches a block's left node. There Act tweens or animates the object
 * found through the uuid delegate, or Control waits, loops, branches, sequences or computes, and
 * the right node with the same index fires afterwards. Each call returns the longest duration of
 * its immediate work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using LitJson;
using UnityEngine;

namespace CommonComponent
{
    /// <summary>Runs the process graph saved in the project's data.txt during the preview.</summary>
    public class ActionController : MonoBehaviour
    {
        public enum ActionMap { onScan, onClickDown }

        public delegate GameObject FindTargetObjWithUUID(string uuid);
        /// <summary>
        /// Maps a uuid to a scene object. While it is null, FindObj returns null, so non-control
        /// blocks do nothing and their chains stop.
        /// </summary>
        public static FindTargetObjWithUUID _FindTargetObjWithUUIDDelegate;

        public Dictionary<ActionMap, string> m_ActionMap = new Dictionary<ActionMap, string>
        {
            { ActionMap.onScan, "扫描" },
            { ActionMap.onClickDown, "点击" }
        };

        private static ActionController instance;

        /// <summary>
        /// Check reloads only for a different path, so re-reading the same project needs
        /// InitGlobalData.
        /// </summary>
        private string m_ProjectPath;
        private List<ComponentData> m_Components = new List<ComponentData>();
        private Dictionary<string, LineData> m_Lines = new Dictionary<string, LineData>();
        /// <summary>
        /// Each link is listed under both of its end nodes, so a walk can start from either side.
        /// </summary>
        private Dictionary<string, List<LineData>> m_NodeLines = new Dictionary<string, List<LineData>>();
        private Dictionary<string, NodeData> m_Nodes = new Dictionary<string, NodeData>();
        /// <summary>
        /// Block nodes map to their block here, and dock nodes map to their sub-graph in
        /// m_NodeGraph; Pass checks the block map first.
        /// </summary>
        private Dictionary<string, ComponentData> m_NodeComponent = new Dictionary<string, ComponentData>();
        private Dictionary<string, GraphData> m_NodeGraph = new Dictionary<string, GraphData>();
        private HashSet<string> m_LeftNodes = new HashSet<string>();
        //全局变量 uuid → 值
        private Dictionary<string, string> m_Variables = new Dictionary<string, string>();
        /// <summary>
        /// Kept so InitGlobalData can kill them; finished tweens stay in the list until then.
        /// </summary>
        private List<Tween> m_Tweens = new List<Tween>();

        public static ActionController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("ActionController").AddComponent<ActionController>();
                }
                return instance;
            }
        }

        /// <summary>
        /// 停止正在执行的动作，读取交互逻辑和全局变量
        /// </summary>
        public void InitGlobalData(string projectPath)
        {
            // Killing tweens and timers first keeps their completion callbacks from firing nodes
            // against data that Load is about to replace.
            foreach (Tween tween in m_Tweens)
            {
                tween.Kill();
            }
            m_Tweens.Clear();
            TimerController.StopAllTimers();
            Load(projectPath);
        }

        /// <summary>
        /// 触发目标物体（uuid或名字）上名为eventName的事件
        /// </summary>
        public void Check(string eventName, string target, string projectPath)
        {
            if (m_ProjectPath != projectPath)
            {
                Load(projectPath);
            }
            // target may be a block's graphObjID or its name; every matching block and every
            // matching right node fires, duplicates included.
            foreach (ComponentData component in m_Components)
            {
                if (component.graphObjID == target || component.name == target)
                {
                    foreach (NodeData node in component.rightNodeList)
                    {
                        if (node.nodeName == eventName)
                        {
                            Fire(node);
                        }
                    }
                }
            }
        }

        private void Load(string projectPath)
        {
            m_ProjectPath = projectPath;
            m_Components = new List<ComponentData>();
            m_Lines.Clear();
            m_NodeLines.Clear();
            m_Nodes.Clear();
            m_NodeComponent.Clear();
            m_NodeGraph.Clear();
            m_LeftNodes.Clear();
            m_Variables.Clear();
            try
            {
                if (File.Exists(projectPath + "data.txt"))
                {
                    // data.txt holds three JSON lines: blocks, then links, then sub-graphs. With
                    // fewer lines the read throws into the catch, and what was already parsed
                    // stays loaded.
                    string[] jsonInfo = File.ReadAllLines(projectPath + "data.txt");
                    m_Components = JsonMapper.ToObject<List<ComponentData>>(jsonInfo[0]);
                    foreach (LineData line in JsonMapper.ToObject<List<LineData>>(jsonInfo[1]))
                    {
                        m_Lines[line.id] = line;
                        AddNodeLine(line.nodeStartID, line);
                        AddNodeLine(line.nodeEndID, line);
                    }
                    foreach (ComponentData component in m_Components)
                    {
                        AddNodes(component.leftNodeList, true, component, null);
                        AddNodes(component.rightNodeList, false, component, null);
                    }
                    foreach (GraphData graph in JsonMapper.ToObject<List<GraphData>>(jsonInfo[2]))
                    {
                        AddNodes(graph.leftNodeList, true, null, graph);
                        AddNodes(graph.rightNodeList, false, null, graph);
                    }
                }
                if (File.Exists(projectPath + "Data/NoisyData.txt"))
                {
                    JsonData noisyData = JsonMapper.ToObject(File.ReadAllText(projectPath + "Data/NoisyData.txt"));
                    for (int i = 0; i < noisyData.Count; i++)
                    {
                        if (noisyData[i]["type"].ToString() != "globalDate")
                        {
                            continue;
                        }
                        // Only entries typed globalDate carry variables. path splits on &|n into
                        // variables and each of those on &|u into fields: the first field is the
                        // uuid and the third is the starting value, else "0". For example
                        // "v1&|ua&|u5&|nv2&|ub" gives v1 = "5" and v2 = "0".
                        foreach (string item in noisyData[i]["path"].ToString().Split(new string[] { "&|n" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] c = item.Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries);
                            m_Variables[c[0]] = c.Length > 2 ? c[2] : "0";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("文件读取失败：" + ex.Message);
            }
        }

        private void AddNodeLine(string nodeID, LineData line)
        {
            if (!m_NodeLines.ContainsKey(nodeID))
            {
                m_NodeLines.Add(nodeID, new List<LineData>());
            }
            m_NodeLines[nodeID].Add(line);
        }

        private void AddNodes(List<NodeData> nodes, bool isLeft, ComponentData component, GraphData graph)
        {
            foreach (NodeData node in nodes)
            {
                m_Nodes[node.id] = node;
                if (isLeft)
                {
                    m_LeftNodes.Add(node.id);
                }
                if (component != null)
                {
                    m_NodeComponent[node.id] = component;
                }
                else
                {
                    m_NodeGraph[node.id] = graph;
                }
            }
        }

        private static string Other(LineData line, string nodeID)
        {
            return line.nodeStartID == nodeID ? line.nodeEndID : line.nodeStartID;
        }

        /// <summary>
        /// 节点在图内（图中的组件、子图或图自身的停靠点）
        /// </summary>
        private bool Inside(string nodeID, GraphData graph)
        {
            ComponentData component;
            GraphData nodeGraph;
            // A block node is inside only when its block sits directly in graph. A dock node is
            // inside when its graph is graph itself or a direct child of it, so nesting counts one
            // level deep.
            if (m_NodeComponent.TryGetValue(nodeID, out component))
            {
                return component.graphID == graph.id;
            }
            if (m_NodeGraph.TryGetValue(nodeID, out nodeGraph))
            {
                return nodeGraph.id == graph.id || nodeGraph.parent_graph == graph.id;
            }
            return false;
        }

        /// <summary>
        /// 沿右节点的所有连线触发，返回立即执行部分的时长
        /// </summary>
        private float Fire(NodeData node)
        {
            float duration = 0;
            List<LineData> lines;
            // A null node, as when RightNode finds no match, or a node without links gives 0.
            // Otherwise the longest walk wins, so walks of 2 and 0.5 seconds return 2.
            if (node != null && m_NodeLines.TryGetValue(node.id, out lines))
            {
                foreach (LineData line in lines.ToArray())
                {
                    duration = Mathf.Max(duration, Pass(node.id, Other(line, node.id)));
                }
            }
            return duration;
        }

        private float Pass(string fromID, string toID)
        {
            ComponentData component;
            GraphData graph;
            if (m_NodeComponent.TryGetValue(toID, out component))
            {
                // Only a block's left node runs an action; reaching a block's right node ends the
                // walk with 0.
                return m_LeftNodes.Contains(toID) ? Act(component, m_Nodes[toID]) : 0;
            }
            if (!m_NodeGraph.TryGetValue(toID, out graph))
            {
                return 0;
            }
            //停靠点：左侧从图外传入图内，右侧从图内传出图外
            bool isInput = m_LeftNodes.Contains(toID);
            // A left dock passes a signal only when it comes from outside the graph, and a right
            // dock only when it comes from inside, so nothing bounces back. For example, a link
            // from an outer block to graph G's left dock arrives with Inside false and isInput
            // true, so the walk continues.
            if (isInput == Inside(fromID, graph))
            {
                return 0;
            }
            float duration = 0;
            foreach (LineData line in m_NodeLines[toID].ToArray())
            {
                string other = Other(line, toID);
                // The dock forwards along its other links, an input dock to nodes inside the graph
                // and an output dock to nodes outside, skipping links back to fromID. A link from
                // G's left dock to an inner block's left node passes and runs that block.
                if (other != fromID && Inside(other, graph) == isInput)
                {
                    duration = Mathf.Max(duration, Pass(toID, other));
                }
            }
            return duration;
        }

        private NodeData RightNode(ComponentData component, NodeData left)
        {
            return component.rightNodeList.Find(delegate (NodeData node) { return node.index == left.index; });
        }

        private GameObject FindObj(string uuid)
        {
            return _FindTargetObjWithUUIDDelegate != null ? _FindTargetObjWithUUIDDelegate(uuid) : null;
        }

        /// <summary>
        /// 左节点对组件的物体执行动作，完成后触发同一行的右节点
        /// </summary>
        private float Act(ComponentData component, NodeData left)
        {
            // Non-control blocks act on the object found by graphObjID; a missing object ends the
            // chain without firing the right node.
            NodeData right = RightNode(component, left);
            if (component.type == ComponentType.Control)
            {
                return Control(left, right);
            }
            GameObject obj = FindObj(component.graphObjID);
            if (obj == null)
            {
                return 0;
            }
            VectorData v = left.vectorData;
            Vector3 vector = new Vector3((float)v.vector_x_Value, (float)v.vector_y_Value, (float)v.vector_z_Value);
            float time = (float)v.time_Value;
            Tween tween;
            // nodeValue picks the action: 3 moves, 4 rotates, 5 scales, and anything else sets
            // animator parameters named like the node.
            switch (left.nodeValue)
            {
                case 3:
                    // With rotation_Type "2" and a found object, the move targets that object's
                    // world position. Otherwise the vector is turned 180° about Y, so (1, 0, 2)
                    // becomes (-1, 0, -2).
                    GameObject positionObj = v.rotation_Type == "2" ? FindObj(v.rotation_uuid) : null;
                    //存储的是PositionNode中绕Y轴180°的父物体下的坐标
                    tween = obj.transform.DOMove(positionObj != null ? positionObj.transform.position : Quaternion.Euler(0, 180, 0) * vector, time);
                    break;
                case 4:
                    // LocalAxisAdd adds the Euler degrees to the current local rotation, so (0,
                    // 90, 0) turns the object 90° further about its local Y.
                    tween = obj.transform.DOLocalRotate(vector, time, RotateMode.LocalAxisAdd);
                    break;
                case 5:
                    tween = obj.transform.DOScale(vector, time);
                    break;
                default:
                    // Each matching parameter is set, as a trigger when it is one and otherwise as
                    // bool true. With no tween to wait for, the right node fires at once and its
                    // duration is returned.
                    Animator animator = obj.GetComponent<Animator>();
                    if (animator != null)
                    {
                        foreach (AnimatorControllerParameter parameter in animator.parameters)
                        {
                            if (parameter.name == left.nodeName)
                            {
                                if (parameter.type == AnimatorControllerParameterType.Trigger)
                                {
                                    animator.SetTrigger(parameter.name);
                                }
                                else
                                {
                                    animator.SetBool(parameter.name, true);
                                }
                            }
                        }
                    }
                    return Fire(right);
            }
            // The right node fires when the tween completes, and only the tween's own time is
            // returned, not the time of what follows.
            tween.SetEase(GetEase(v.ease_Value)).OnComplete(delegate () { Fire(right); });
            m_Tweens.Add(tween);
            return time;
        }

        private static Ease GetEase(string ease)
        {
            // Takes an exact, case-matching Ease member name such as "InOutQuad"; null or any
            // other text gives Ease.Linear.
            return ease != null && Enum.IsDefined(typeof(Ease), ease) ? (Ease)Enum.Parse(typeof(Ease), ease) : Ease.Linear;
        }

        /// <summary>
        /// 控制组件（G_Component.GetControl的类型）
        /// </summary>
        private float Control(NodeData left, NodeData right)
        {
            // Waits, loops and comparisons read left.controlValue; sequences and arithmetic read
            // right.controlValue.
            switch (left.nodeValue)
            {
                case -2:
                    float seconds;
                    // Unparsable seconds become 0; the right node fires when the timer ends.
                    float.TryParse(left.controlValue, out seconds);
                    TimerController.AddTimer(seconds, delegate () { Fire(right); });
                    return seconds;
                case -3:
                    int count;
                    int.TryParse(left.controlValue, out count);
                    return Repeat(right, count);
                case -4:
                case -5:
                case -6:
                    // controlValue holds the variable uuid and the number, split by &|u. A missing
                    // part or an unknown variable ends the chain.
                    string[] values = left.controlValue.Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries);
                    if (values.Length < 2 || !m_Variables.ContainsKey(values[0]))
                    {
                        return 0;
                    }
                    float variable = Value(values[0], "0");
                    float number = Value(string.Empty, values[1]);
                    // -4 fires when the variable is at least the number, -5 when it is at most, -6
                    // when they are equal. For example "v1&|u10" with v1 = 12 passes only -4.
                    if ((left.nodeValue == -4 && variable >= number) || (left.nodeValue == -5 && variable <= number) || (left.nodeValue == -6 && variable == number))
                    {
                        return Fire(right);
                    }
                    return 0;
                case -7:
                    List<string> lineIDs = new List<string>();
                    // Each &|n item of the right node's controlValue names a link id in its first
                    // &|u field. Ids with no loaded link are dropped, and the rest run in the
                    // listed order.
                    foreach (string item in right.controlValue.Split(new string[] { "&|n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string id = item.Split(new string[] { "&|u" }, StringSplitOptions.None)[0];
                        if (m_Lines.ContainsKey(id))
                        {
                            lineIDs.Add(id);
                        }
                    }
                    return Sequence(right, lineIDs, 0);
                case -8:
                case -9:
                case -10:
                case -11:
                    // Three items give the result variable and two operands; an operand reads the
                    // variable named in its first field, else the number in its last. With v1 = 2,
                    // "v1&|u5" gives 2, and "k&|u3" gives 3 if k is no variable, so -10 yields 6.
                    string[] items = right.controlValue.Split(new string[] { "&|n" }, StringSplitOptions.RemoveEmptyEntries);
                    if (items.Length >= 3)
                    {
                        string[] result = items[0].Split(new string[] { "&|u" }, StringSplitOptions.None);
                        string[] value1 = items[1].Split(new string[] { "&|u" }, StringSplitOptions.None);
                        string[] value2 = items[2].Split(new string[] { "&|u" }, StringSplitOptions.None);
                        float a = Value(value1[0], value1[value1.Length - 1]);
                        float b = Value(value2[0], value2[value2.Length - 1]);
                        // -8 adds, -9 subtracts, -10 multiplies and -11 divides. The result is
                        // written only into a variable that already exists, and the right node
                        // fires either way, even with fewer than three items.
                        float r = left.nodeValue == -8 ? a + b : left.nodeValue == -9 ? a - b : left.nodeValue == -10 ? a * b : a / b;
                        if (m_Variables.ContainsKey(result[0]))
                        {
                            m_Variables[result[0]] = r.ToString();
                        }
                    }
                    return Fire(right);
                default:
                    return Fire(right);
            }
        }

        /// <summary>
        /// 变量uuid对应变量的值，否则为输入的数字
        /// </summary>
        private float Value(string key, string text)
        {
            string value;
            // A key naming a loaded variable supplies its value, and otherwise text is used;
            // anything float.TryParse rejects counts as 0.
            if (!m_Variables.TryGetValue(key, out value))
            {
                value = text;
            }
            float f;
            float.TryParse(value, out f);
            return f;
        }

        private float Repeat(NodeData right, int count)
        {
            if (count <= 0)
            {
                return 0;
            }
            // Fires this round now and schedules the next one after this round's duration,
            // returning only the first round's duration. Count 3 with 2-second rounds fires at 0,
            // 2 and 4 seconds and returns 2.
            float duration = Fire(right);
            if (count > 1)
            {
                TimerController.AddTimer(duration, delegate () { Repeat(right, count - 1); });
            }
            return duration;
        }

        private float Sequence(NodeData right, List<string> lineIDs, int index)
        {
            if (index >= lineIDs.Count)
            {
                return 0;
            }
            // Walks the link at index out of the right node, then schedules the next link after
            // that walk's duration. Links taking 1.5 and 0 seconds start at 0 and 1.5 seconds, and
            // 1.5 is returned.
            float duration = Pass(right.id, Other(m_Lines[lineIDs[index]], right.id));
            if (index + 1 < lineIDs.Count)
            {
                TimerController.AddTimer(duration, delegate () { Sequence(right, lineIDs, index + 1); });
            }
            return duration;
        }
    }
}
