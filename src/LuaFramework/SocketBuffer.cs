using System;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Frame: u16 BE length of what follows, u8 compress type (0 plain), u8 tag, payload
    /// (u16 BE msgid + body).
    /// </summary>
    public class SocketBuffer
    {
        /// <summary>msgid + body, the payload of one frame (what WriteMessageToErlang takes).</summary>
        public static byte[] Payload(ushort msgid, byte[] body)
        {
            byte[] p = new byte[2 + body.Length];
            p[0] = (byte)(msgid >> 8);
            p[1] = (byte)msgid;
            Array.Copy(body, 0, p, 2, body.Length);
            return p;
        }

        /// <summary>The complete plain frame around a payload.</summary>
        public byte[] EncodePacketHead(byte[] message)
        {
            int len = message.Length + 2;
            byte[] frame = new byte[2 + len];
            frame[0] = (byte)(len >> 8);
            frame[1] = (byte)len;
            Array.Copy(message, 0, frame, 4, message.Length);
            return frame;
        }

        /// <summary>data starts with the 2-byte msgid; bytes after the body are ignored.</summary>
        public void Dispatch_Msg(ushort msgid, byte[] data)
        {
            IProtocol p = null;
            if (MessageManager.Instance() != null) MessageManager.Instance().GetMsg(msgid, out p);
            if (p == null)
            {
                Debug.LogWarning("no handler for msg " + msgid);
                return;
            }
            try
            {
                p.Parse(new ByteBuffer(data, 2));
            }
            catch (Exception ex)
            {
                Debug.LogError("bad body of msg " + msgid + ": " + ex.Message);
                return;
            }
            p.Fire();
        }
    }
}
