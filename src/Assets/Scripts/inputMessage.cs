/// <summary>The opened project's folder.</summary>
public class inputMessage
{
    public static string mypro_path;
}
