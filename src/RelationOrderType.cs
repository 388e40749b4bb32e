/// <summary>
/// Sort order for relation requests; RelationPanel always asks with RelationOrderType_Normal.
/// </summary>
public enum RelationOrderType
{
    RelationOrderType_Normal,
}
