/// <summary>
/// Five values 0 to 4; None is zero, so unset fields read None.
/// </summary>
public enum eSkinType
{
    eSkinType_None,
    eSkinType_BaseImage,
    eSkinType_Spore,
    eSkinType_Trail,
    eSkinType_Halo,
}
