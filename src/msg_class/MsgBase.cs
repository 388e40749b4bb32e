using System.Collections.Generic;
using LuaFramework;

namespace msg_class
{
    /// <summary>
    /// Base of every c2s Data. msgid is a property, so it stays off the wire (the transport writes it
    /// before the body); the body is auth followed by the Data's own fields.
    /// </summary>
    public class C2S
    {
        public ushort msgid { get; set; }
        public string auth = string.Empty;

        public C2S(ushort id) { msgid = id; }

        public byte[] ToBytes()
        {
            ByteBuffer buf = new ByteBuffer();
            buf.WriteFields(this);
            return buf.ToBytes();
        }
    }

    /// <summary>
    /// Base of every s2c: one shared instance per id (MessageManager's table). Parse overwrites its
    /// fields from a body, Fire hands the instance to every listener, which casts it to its s2c type.
    /// </summary>
    public class S2C : IProtocol
    {
        private List<ProtocolDelegate> m_listeners = new List<ProtocolDelegate>();

        public void AddReciveListener(ProtocolDelegate listener)
        {
            if (listener != null && !m_listeners.Contains(listener)) m_listeners.Add(listener);
        }

        public void RemoveReciveListener(ProtocolDelegate listener)
        {
            m_listeners.Remove(listener);
        }

        public void Parse(ByteBuffer body)
        {
            body.ReadFields(this);
        }

        public void Fire()
        {
            foreach (ProtocolDelegate d in m_listeners.ToArray()) d(this);
        }

        public byte[] ToBytes()
        {
            ByteBuffer buf = new ByteBuffer();
            buf.WriteFields(this);
            return buf.ToBytes();
        }
    }
}
