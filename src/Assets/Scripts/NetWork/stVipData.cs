/// <summary>
/// LitJson fills this plain record from the VIP list reply by matching JSON keys to these public
/// field names.
/// </summary>
public class stVipData
{
    public uint roleId;
    public double month;
    public double quarter;
    public double year;
    public string roleName;
}
