/// <summary>
/// Two members numbered from zero: eItemType_None is 0 and eItemType_Count is 1.
/// </summary>
public enum ItemType
{
    eItemType_None,
    eItemType_Count,
}
