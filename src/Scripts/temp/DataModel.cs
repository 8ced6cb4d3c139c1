/// <summary>
/// 绘制信息（不可修改）,用于转化为json
/// </summary>
public class DataModel
{
    /// <summary>
    /// 预制件类型
    /// </summary>
    public EditObjType type;

    #region 图片信息
    /// <summary>
    /// 图片全路径=imageURL+imageName
    /// </summary>
    public string imageUrl = string.Empty;
    /// <summary>
    /// 图片二进制（客户端专用字段）
    /// </summary>
    public byte[] imageByte;
    #endregion



    #region 视频信息
    /// <summary>
    /// 视频全路径
    /// </summary>
    public string videoUrl = string.Empty;
    #endregion


    #region 文字信息
    /// <summary>
    /// 文字
    /// </summary>
    public string text = string.Empty;
    /// <summary>
    /// 文字大小
    /// </summary>
    public double fontSize;
    /// <summary>
    /// 字体库ID
    /// </summary>
    public string fontType = string.Empty;
    /// <summary>
    /// 文本格式
    /// </summary>
    public UnityEngine.FontStyle fontStyle = UnityEngine.FontStyle.Normal;
    /// <summary>
    /// 文本对齐方式
    /// </summary>
    public UnityEngine.TextAnchor textAnchor = UnityEngine.TextAnchor.UpperLeft;
    #endregion


    #region 颜色信息
    /// <summary>
    /// red 0-255 128等价于50% 255等价于百分之100；
    /// </summary>
    public byte color_r;
    /// <summary>
    /// green 0-255
    /// </summary>
    public byte color_g;
    /// <summary>
    /// blue 0-255
    /// </summary>
    public byte color_b;
    /// <summary>
    /// alpha 0-255
    /// </summary>
    public byte color_a = 255;
    #endregion


    #region 位置信息
    /// <summary>
    /// X轴
    /// </summary>
    public double pos_x;
    /// <summary>
    /// Y轴
    /// </summary>
    public double pos_y;

    /// <summary>
    /// 宽
    /// </summary>
    public double width;
    /// <summary>
    /// 高
    /// </summary>
    public double height;

    #endregion


}
