/// <summary>Type of a variable, in the order of the type dropdown.</summary>
public enum VariableType
{
    /// <summary>
    /// Order must match the type dropdown, because each value's position selects its option.
    /// </summary>
    _int,
    _float,
    _string
}
