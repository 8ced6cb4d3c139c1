/// <summary>视频的触发方式</summary>
public enum VideoTriggerType
{
    /// <summary>
    /// Explicit values keep each trigger's number fixed even if the members are reordered.
    /// </summary>
    Auto = 0,
    ToObject = 1
}
