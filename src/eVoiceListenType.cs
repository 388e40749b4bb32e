/// <summary>
/// Three values numbered 0 to 2 in order; Close is zero and the default.
/// </summary>
public enum eVoiceListenType
{
    eVoiceListenType_Close,
    eVoiceListenType_Wifi,
    eVoiceListenType_Open,
}
