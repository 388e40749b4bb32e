/// <summary>
/// Three values numbered 0 to 2; Photo is zero and therefore the default.
/// </summary>
public enum ePhotoState
{
    ePhotoState_Photo,
    ePhotoState_Examine,
    ePhotoState_NotPass,
}
