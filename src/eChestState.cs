/// <summary>
/// Four values 0 to 3; None is zero, so unset fields read None.
/// </summary>
public enum eChestState
{
    eChestState_None,
    eChestState_Chest,
    eChestState_Opening,
    eChestState_Opened,
}
