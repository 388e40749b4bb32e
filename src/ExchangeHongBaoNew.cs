/// <summary>
/// Holds one exchange entry: id, role name, amount and time.
/// </summary>
public class ExchangeHongBaoNew
{
    public uint id;
    public string roleName;
    public ushort exchangermb;
    public uint exchangetime;
}
