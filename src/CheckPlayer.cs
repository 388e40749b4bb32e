/*
 * Pairs a ball id and type with a remaining time that defaults to 1.
 */
using LuaFramework;
using msg_class;

public class CheckPlayer
{
    public ushort BallID;
    public eBallType BallType;
    public float fLeftTime = 1f;

    public CheckPlayer() { }
    public CheckPlayer(eBallType type, ushort id, float time)
    {
        BallType = type;
        BallID = id;
        fLeftTime = time;
    }
}
