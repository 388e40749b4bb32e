/// <summary>
/// Four values 0 to 3; NEW is zero, so unset fields read NEW.
/// </summary>
public enum eMailState
{
    eMailState_NEW,
    eMailState_OPEN_NOGETITEM,
    eMailState_READ_NO_DELETE,
    eMailState_DELETE,
}
