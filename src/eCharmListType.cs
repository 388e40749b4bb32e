/// <summary>
/// Three values numbered 0 to 2 in order; None is the zero default.
/// </summary>
public enum eCharmListType
{
    eCharmListType_None,
    eCharmListType_ThisWeek,
    eCharmListType_LastWeek,
}
