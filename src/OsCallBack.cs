/// <summary>
/// Callback receiving an OSMsgType together with two string parameters.
/// </summary>
public delegate void OsCallBack(OSMsgType eType, string strParm1, string strParm2);
