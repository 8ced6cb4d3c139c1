/// <summary>视频物体的形状，与形状下拉框的顺序一致</summary>
public enum VideoShapeType
{
    /// <summary>
    /// Explicit values keep each shape's number fixed even if the members are reordered.
    /// </summary>
    Plane = 0,
    Sphere = 1,
    Cube = 2
}
