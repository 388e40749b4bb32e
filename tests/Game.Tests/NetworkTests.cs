/*
 * Tests the client's network layer against a loopback TcpListener and an HttpListener in the same
 * process. Each test gets fresh Engine state in its own temp folder, a GameObject holding Timer,
 * NetManager and MessageManager, and a listener on a free port. RunUntil steps engine frames until
 * a condition holds, and listeners registered with MessageManager run during those frames. TCP
 * frames are a two-byte big-endian length, a flag byte (0 plain, 1 zlib), a second byte, then the
 * payload, which starts with the two-byte message id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LuaFramework;
using msg_class;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The frame and the two transports, through NetManager, NetworkManager and MessageManager.</summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temp folder for Engine's files; Dispose deletes it.
        /// </summary>
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "net-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Port 0 lets the system pick a free port, which LocalEndpoint reports once the listener
        /// has started.
        /// </summary>
        readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);

        public NetworkTests()
        {
            Engine.Init(m_dir);
            GameObject go = new GameObject("net");
            go.AddComponent<Timer>();
            go.AddComponent<NetManager>();
            go.AddComponent<MessageManager>();
            m_listener.Start();
        }

        public void Dispose()
        {
            m_listener.Stop();
            Engine.Init(m_dir);
            // A folder that cannot be deleted is left in place instead of failing the test.
            try { Directory.Delete(m_dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Steps the engine 1/30 s of game time per loop, with a short sleep so socket threads can
        /// deliver, and fails after 10 s of real time.
        /// </summary>
        static void RunUntil(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                Engine.Frame(1f / 30);
                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// Asks NetManager to connect and steps frames until the callback has reported success and
        /// the accept has finished; returns the server's end of the connection.
        /// </summary>
        Socket Connect()
        {
            bool connected = false;
            NetManager.Instance().RemoteControl(NetManager.RemoteControlCommand.RemoteControlCommand_ConnectServer,
                new NetManager.RCConnectServer { ip = "127.0.0.1", port = ((IPEndPoint)m_listener.LocalEndpoint).Port, Callback = ok => connected = ok });
            var accept = m_listener.AcceptSocketAsync();
            RunUntil(() => connected && accept.IsCompleted);
            return accept.Result;
        }

        static byte[] ReadExact(Socket s, int n)
        {
            byte[] b = new byte[n];
            // Receive may return fewer bytes than asked, so it loops until n bytes are in.
            for (int got = 0; got < n; ) got += s.Receive(b, got, n - got, SocketFlags.None);
            return b;
        }

        [Fact]
        public void ARoomRequestLeavesAsOneFrame()
        {
            Socket server = Connect();
            var data = new heart_beat_c2s.Data { time = 1234 };
            NetManager.Instance().WriteMessageToErlang(SocketBuffer.Payload(heart_beat_c2s.MSGID, data.ToBytes()));

            byte[] head = ReadExact(server, 2);
            // The length covers everything after the two-byte header.
            byte[] rest = ReadExact(server, (head[0] << 8) | head[1]);
            Assert.Equal(0, rest[0]);
            // The message id sits big-endian at offset 2, after the flag byte and the second byte.
            Assert.Equal(heart_beat_c2s.MSGID, (ushort)((rest[2] << 8) | rest[3]));
            var got = new heart_beat_c2s.Data();
            new ByteBuffer(rest, 4).ReadFields(got);
            Assert.Equal(1234u, got.time);
            Thread.Sleep(50);
            // No second frame arrives within 50 ms.
            Assert.Equal(0, server.Available);
        }

        [Fact]
        public void PlainAndZlibFramesSplitAcrossReadsReachTheListenerOnTheMainThread()
        {
            Socket server = Connect();
            var seen = new System.Collections.Generic.List<string>();
            // Records the test thread so the listener can check it runs on the frame loop and not
            // on a socket thread.
            int mainThread = Thread.CurrentThread.ManagedThreadId;
            MessageManager.Instance().RegisterListener(notice_s2c.MSGID, p =>
            {
                Assert.Equal(mainThread, Thread.CurrentThread.ManagedThreadId);
                seen.Add(((notice_s2c)p).notice + ((notice_s2c)p).repeat);
            });

            // EncodePacketHead wraps the payload in the plain frame header.
            byte[] plain = new SocketBuffer().EncodePacketHead(SocketBuffer.Payload(notice_s2c.MSGID, new notice_s2c { notice = "plain", repeat = 1 }.ToBytes()));
            MemoryStream zipped = new MemoryStream();
            using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
            {
                byte[] payload = SocketBuffer.Payload(notice_s2c.MSGID, new notice_s2c { notice = "zipped", repeat = 2 }.ToBytes());
                z.Write(payload, 0, payload.Length);
            }
            byte[] zbody = zipped.ToArray();
            byte[] zframe = new byte[4 + zbody.Length];
            // The header is built by hand: the length is the compressed body plus 2 for the flag
            // bytes, high byte first; flag 1 marks zlib, and the fourth byte stays 0.
            zframe[0] = (byte)((zbody.Length + 2) >> 8); zframe[1] = (byte)(zbody.Length + 2); zframe[2] = 1;
            Array.Copy(zbody, 0, zframe, 4, zbody.Length);

            byte[] all = new byte[plain.Length + zframe.Length];
            plain.CopyTo(all, 0);
            zframe.CopyTo(all, plain.Length);
            // Three reads: inside the first header, inside the first body, and the rest.
            foreach (var (from, to) in new[] { (0, 1), (1, plain.Length + 3), (plain.Length + 3, all.Length) })
            {
                server.Send(all, from, to - from, SocketFlags.None);
                // The pause between sends makes the pieces likely to arrive as separate reads.
                Thread.Sleep(30);
            }
            RunUntil(() => seen.Count == 2);
            Assert.Equal(new[] { "plain1", "zipped2" }, seen);
        }

        [Fact]
        public void AZlibFrameThatInflatesPastTheUnzipBufferArrivesWhole()
        {
            Socket server = Connect();
            List<string> got = null;
            MessageManager.Instance().RegisterListener(init_picture_s2c.MSGID, p => got = ((init_picture_s2c)p).pictures);

            var pictures = new List<string>();
            // Each name is 53 characters (8 + 5 digits + 40), so 4000 of them push the payload
            // past the 128 KiB checked below.
            for (int i = 0; i < 4000; i++) pictures.Add("picture_" + i.ToString("D5") + new string('x', 40));
            MemoryStream zipped = new MemoryStream();
            using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
            {
                byte[] payload = SocketBuffer.Payload(init_picture_s2c.MSGID, new init_picture_s2c { pictures = pictures }.ToBytes());
                Assert.True(payload.Length > 128 * 1024);
                z.Write(payload, 0, payload.Length);
            }
            byte[] zbody = zipped.ToArray();
            byte[] zframe = new byte[4 + zbody.Length];
            zframe[0] = (byte)((zbody.Length + 2) >> 8); zframe[1] = (byte)(zbody.Length + 2); zframe[2] = 1;
            Array.Copy(zbody, 0, zframe, 4, zbody.Length);
            server.Send(zframe);

            RunUntil(() => got != null);
            Assert.Equal(pictures, got);
        }

        [Fact]
        public void AWebRequestCarriesItsAuthAndItsAnswerIsDispatched()
        {
            // Reuses the TCP listener's free port for HTTP, so the TCP listener is stopped first.
            string url = "http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port + "/";
            m_listener.Stop();
            using (var http = new HttpListener())
            {
                http.Prefixes.Add(url);
                http.Start();
                // WebUrl is static, so the old value is restored in finally for the tests that
                // follow.
                string oldUrl = NetworkManager.WebUrl;
                NetworkManager.WebUrl = url;
                try
                {
                    string notice = null;
                    MessageManager.Instance().RegisterListener(notice_s2c.MSGID, p => notice = ((notice_s2c)p).notice);
                    var req = new http_heart_beat_c2s.Data();
                    // The auth is the md5 of the HTTP auth key followed by the message id, as
                    // checked below.
                    req.auth = NetworkManager.Instance().GetHttpAuth(http_heart_beat_c2s.MSGID);
                    NetworkManager.Instance().Send(http_heart_beat_c2s.MSGID, req.ToBytes());

                    HttpListenerContext ctx = http.GetContext();
                    byte[] body = new BinaryReader(ctx.Request.InputStream).ReadBytes((int)ctx.Request.ContentLength64);
                    var got = new http_heart_beat_c2s.Data();
                    // The request body is framed like a TCP frame, so fields start at 6: two
                    // length bytes, the flag, the second byte and two id bytes.
                    new ByteBuffer(body, 6).ReadFields(got);
                    Assert.Equal(Util.md5(Singleton<ProtoManager>.instance.HttpAuthKey + http_heart_beat_c2s.MSGID), got.auth);

                    // The answer uses the same plain frame, and MessageManager hands it to the
                    // notice listener.
                    byte[] answer = new SocketBuffer().EncodePacketHead(SocketBuffer.Payload(notice_s2c.MSGID, new notice_s2c { notice = "hello" }.ToBytes()));
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                    ctx.Response.Close();
                    RunUntil(() => notice != null);
                    Assert.Equal("hello", notice);
                }
                finally { NetworkManager.WebUrl = oldUrl; }
            }
        }
    }
}
