/// <summary>
/// Four values numbered 0 to 3 in order, starting with CheckFile at zero.
/// </summary>
public enum eResDownType
{
    eResDownType_CheckFile,
    eResDownType_Down,
    eResDownType_Extract,
    eResDownType_UpAPK,
}
