/// <summary>Side of a connection point (saved as a number).</summary>
public enum NodeType
{
    Left,
    Right
}
