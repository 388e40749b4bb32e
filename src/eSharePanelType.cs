/// <summary>
/// Settlement is 0 and Max is 1, the number of values before it.
/// </summary>
public enum eSharePanelType
{
    eSharePanelType_Settlement,
    eSharePanelType_Max,
}
