/// <summary>
/// 広告データクラス
/// </summary>
public class Advertisement
{
    /// <summary>
    /// Public fields stay zero, or null for name, until a caller assigns them.
    /// </summary>
    public int id;
    public string name;
    public int requisite;
    public int period;
    public int payment;
    public int point;
}
