/// <summary>
/// Disconnect reasons; the relink reason has the explicit value 8.
/// </summary>
public enum DisConnect_Reason
{
    DisConnect_Reason_ReLink = 8,
}
