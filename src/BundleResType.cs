/// <summary>
/// Kinds of bundle resource; each ResLoadMgr.LoadRes request names one.
/// </summary>
public enum BundleResType
{
    BundleResType_Prefab,
    BundleResType_Icon,
    BundleResType_Audio,
    BundleResType_Anim,
    BundleResType_ShaderVariants,
    BundleResType_Mainfest,
    BundleResType_Unknown,
}
