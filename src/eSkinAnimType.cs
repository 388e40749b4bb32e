/// <summary>
/// Five values numbered 0 to 4 in order; Normal is the zero default.
/// </summary>
public enum eSkinAnimType
{
    eSkinAnimType_Normal,
    eSkinAnimType_Happy,
    eSkinAnimType_Nervous,
    eSkinAnimType_WipeMouth,
    eSkinAnimType_BeEaten,
}
