/// <summary>What a connection point sits on: a sub-graph dock or a block.</summary>
public enum NodeParentType
{
    Graph,
    Component
}
