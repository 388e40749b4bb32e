/// <summary>
/// Relation list kinds; the attention list goes under Follow and the fans list under Focused.
/// </summary>
public enum RelationType
{
    RelationType_Follow,
    RelationType_Focused,
    RelationType_Enemy,
    RelationType_Search,
}
