/// <summary>
/// Its only member, Ball, is 1, so the zero default has no name.
/// </summary>
public enum eUserState
{
    eUserState_Ball = 1,
}
