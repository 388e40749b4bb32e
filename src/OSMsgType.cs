/// <summary>
/// Kinds of message passed to an OsCallBack: debug, query, purchase results, network state and face
/// textures.
/// </summary>
public enum OSMsgType
{
    OSMsgType_Debug,
    OSMsgType_Idaf,
    OSMsgType_Query,
    OSMsgType_BuyResultComplete,
    OSMsgType_BuyResultFailed,
    OSMsgType_BuyResultRestored,
    OSMsgType_BuyResultPurchasing,
    OSMsgType_NetStateChanged,
    OSMsgType_LoadFaceTexture,
}
