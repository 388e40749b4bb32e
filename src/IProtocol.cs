/// <summary>
/// One server message handler (every msg_class *_s2c): listeners, then parse a body and fire.
/// </summary>
public interface IProtocol
{
    void AddReciveListener(ProtocolDelegate listener);
    void RemoveReciveListener(ProtocolDelegate listener);
    void Parse(LuaFramework.ByteBuffer body);
    void Fire();
}
