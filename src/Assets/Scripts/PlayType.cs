/// <summary>Preview state: editing, preview running, preview ended or graph saved.</summary>
public enum PlayType
{
    /// <summary>
    /// Members take the values 0, 1 and 2 in declaration order.
    /// </summary>
    stop,
    play,
    init
}
