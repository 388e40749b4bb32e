/// <summary>
/// Which people a list shows: everyone, friends only, or fans only.
/// </summary>
public enum OrganizeFreindShowMode
{
    OrganizeFreindShowMode_All,
    OrganizeFreindShowMode_Friend,
    OrganizeFreindShowMode_Fan,
}
