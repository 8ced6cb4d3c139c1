/// <summary>Kind of an element of a content page (saved as a number).</summary>
public enum EditObjType
{
    Text,
    Image
}
