/// <summary>
/// Ways a photo is shown: PhotoViewMode_Head, PhotoViewMode_Samll and PhotoViewMode_Big.
/// </summary>
public enum PhotoViewMode
{
    PhotoViewMode_Head,
    PhotoViewMode_Samll,
    PhotoViewMode_Big,
}
