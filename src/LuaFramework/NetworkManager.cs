using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using ICSharpCode.SharpZipLib.Zip.Compression;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Web requests (msgid <= GameDefine.MAX_HTTPMSGID) go out here as one frame per HTTP POST; the
    /// answer holds zero or more frames. Every received frame, from here or from NetManager's socket,
    /// is queued by AddMsg (any thread) and dispatched on the main thread by Update (NetManager.Update).
    /// </summary>
    public class NetworkManager
    {
        /// <summary>The web server's address; the host's settings may replace it.</summary>
        public static string WebUrl = "http://web.example/";

        private static NetworkManager m_instance = new NetworkManager();
        private static HttpClient m_http = new HttpClient();
        private Queue<KeyValuePair<ushort, byte[]>> m_queue = new Queue<KeyValuePair<ushort, byte[]>>();
        private SocketBuffer m_socketBuff = new SocketBuffer();
        private System.Threading.Tasks.Task m_lastPost = System.Threading.Tasks.Task.CompletedTask;

        public static NetworkManager Instance()
        {
            return m_instance;
        }

        /// <summary>A fresh start: answers still on their way to the earlier instance are never dispatched.</summary>
        public static void Reset()
        {
            m_instance = new NetworkManager();
        }

        public void AddMsg(ushort msgId, byte[] data)
        {
            lock (m_queue) { m_queue.Enqueue(new KeyValuePair<ushort, byte[]>(msgId, data)); }
        }

        public void Update()
        {
            while (true)
            {
                KeyValuePair<ushort, byte[]> msg;
                lock (m_queue)
                {
                    if (m_queue.Count == 0) return;
                    msg = m_queue.Dequeue();
                }
                try { NetManager.Instance().DispatchMsgId(msg.Key, msg.Value); }
                catch (Exception ex) { Debug.LogError("dispatch " + msg.Key + ": " + ex); }
            }
        }

        /// <summary>md5 of the session key (AccountInfoMgr, else the config's ProtoManager key) and the msgid.</summary>
        public string GetHttpAuth(ushort msgid)
        {
            string key = AccountInfoMgr.Instance() != null ? AccountInfoMgr.Instance().HttpAuthKey : null;
            if (string.IsNullOrEmpty(key)) key = Singleton<ProtoManager>.instance.HttpAuthKey;
            return Util.md5(key + msgid);
        }

        public void Send(ushort msgid, byte[] body)
        {
            byte[] frame = m_socketBuff.EncodePacketHead(SocketBuffer.Payload(msgid, body));
            string url = Engine.MapUrl(WebUrl);
            ByteArrayContent content = new ByteArrayContent(frame);
            // One request at a time, so the answers are queued in the order the requests were sent.
            m_lastPost = m_lastPost.ContinueWith(t =>
            {
                try
                {
                    ReadFrames(m_http.PostAsync(url, content).Result.Content.ReadAsByteArrayAsync().Result);
                }
                catch (Exception ex)
                {
                    Debug.LogError("web request " + msgid + " failed: " + ex.Message);
                }
            });
        }

        private void ReadFrames(byte[] data)
        {
            int pos = 0;
            while (pos + 4 <= data.Length)
            {
                int len = (data[pos] << 8) | data[pos + 1];
                if (len < 2 || pos + 2 + len > data.Length) break;
                byte compress = data[pos + 2];
                byte[] payload = new byte[len - 2];
                Array.Copy(data, pos + 4, payload, 0, payload.Length);
                pos += 2 + len;
                if (compress != 0) payload = Inflate(payload);
                if (payload.Length < 2) continue;
                AddMsg((ushort)((payload[0] << 8) | payload[1]), payload);
            }
        }

        private static byte[] Inflate(byte[] data)
        {
            Inflater inflater = new Inflater();
            inflater.SetInput(data);
            MemoryStream ms = new MemoryStream();
            byte[] buf = new byte[4096];
            while (!inflater.IsFinished)
            {
                int n = inflater.Inflate(buf);
                if (n == 0 && (inflater.IsNeedingInput || inflater.IsNeedingDictionary)) break;
                ms.Write(buf, 0, n);
            }
            return ms.ToArray();
        }
    }
}
