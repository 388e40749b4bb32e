/// <summary>
/// The player who invites to a team, as the invite notice shows it.
/// </summary>
public class InviterInfo
{
    public ulong uPlayerID;
    public string strAccountName = string.Empty;
    public ushort uHeadIcon;
    public ushort uSex;
    public ushort uGrade;
    public ushort uStar;
}
