/// <summary>
/// Activity record with time window, model type and active flag.
/// </summary>
public class FireActivety
{
    public ushort uID;
    public uint uStartTime;
    public uint uEndTime;   
    //类型 0红包在线时间， 1成就活动
    public ushort uModel;
    public bool bActive;
}
