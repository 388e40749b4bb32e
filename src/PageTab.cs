/// <summary>
/// Tabs of a profile page; AccountInfoPanel opens at PageTab_Person for one's own profile.
/// </summary>
public enum PageTab
{
    PageTab_Person,
    PageTab_Photo,
    PageTab_Charm,
    PageTab_Game,
    PageTab_Old,
    PageTab_Message,
}
