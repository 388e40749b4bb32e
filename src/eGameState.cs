/// <summary>
/// Four values numbered 0 to 3 in order; Loading is the zero default.
/// </summary>
public enum eGameState
{
    eGameState_Loading,
    eGameState_FastLogin,
    eGameState_Hall,
    eGameState_Game,
}
