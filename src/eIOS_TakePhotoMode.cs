/// <summary>
/// Two values: Normal is 0 and therefore the default, Head is 1.
/// </summary>
public enum eIOS_TakePhotoMode
{
    eIOS_TakePhotoMode_Normal,
    eIOS_TakePhotoMode_Head,
}
