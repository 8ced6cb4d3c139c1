using System.Collections.Generic;

//组件数据
public class ComponentData
{
    public string id;//ID码

    public string name;//名字

    public ComponentType type;//组件类型

    /// <summary>
    /// These are stored as double. Add_Component fills them from float local positions within the
    /// container.
    /// </summary>
    public double x;//x
    public double y;//y

    public string graphID;//所属节点图ID
    /// <summary>
    /// 复合结点内部的子图ID
    /// </summary>
    public string graphObjID;

    public List<NodeData> leftNodeList = new List<NodeData>();

    public List<NodeData> rightNodeList = new List<NodeData>();

}

//节点图数据
public class GraphData
{
    public string id;//ID码

    public string name;//名字

    /// <summary>
    /// These are written from the graph's local position when an icon drag ends.
    /// </summary>
    public double x;//x
    public double y;//y

    public double width;//宽
    public double height;//高

    public string parent_graph;//父图ID 如果为null 则属于主图

    public int isOpen = 1;//1 打开，0 折叠

    /// <summary>
    /// Other graphs are referenced by their id string, not held as objects.
    /// </summary>
    public List<string> child_graph = new List<string>();//子图

    public List<string> componentList = new List<string>();//图中的节点

    public List<NodeData> leftNodeList = new List<NodeData>();//左侧停靠点

    public List<NodeData> rightNodeList = new List<NodeData>();//右侧停靠点

    public List<VariableData> variableList = new List<VariableData>();//节点图上的变量列表

}

//连线数据
public class LineData
{
    public string id;//唯一ID
    public string nodeStartID;//起点ID
    public string nodeEndID;//终点ID
}

//节点数据
public class NodeData
{
    public string id;
    public NodeType type;
	public int nodeValue;
	
	public int index;  //UI排列用

    public string nodeName = "Node";//UI显示时 用这个

    /// <summary>
    /// Lines are referenced by id here, not held as objects.
    /// </summary>
    public List<string> linesID = new List<string>();//连线ID

    public VectorData vectorData = new VectorData();
	public string controlValue = "1";
}

//变量数据
public class VariableData
{
    public string id;
    public string name;
    public VariableType type;
    public object value;
}
