// Stands in for the game's servers: HTTP (web requests, resource files, photos) and the room socket on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LuaFramework;
using msg_class;

namespace GameServer
{
    using Task = System.Threading.Tasks.Task;
    using Timer = System.Threading.Timer;

    /// <summary>One request being answered: the web answer collects frames, a room request sends on its socket.</summary>
    public class Ctx
    {
        public Session S;
        public Conn C;
        public List<byte[]> Out;

        public void Reply(S2C m)
        {
            if (Out != null) Out.Add(Server.Frame(m));
            else if (C != null) C.Send(m);
        }
    }

    /// <summary>A room socket: one client's NetManager link.</summary>
    public class Conn
    {
        public TcpClient Client;
        public Session S;
        public RoomPlayer P;

        public void Send(S2C m)
        {
            byte[] f = Server.Frame(m);
            try { lock (this) Client.GetStream().Write(f, 0, f.Length); } catch (Exception) { }
        }
    }

    public partial class Server
    {
        public int HttpPort { get; private set; }
        public int TcpPort { get; private set; }
        /// <summary>The folder holding data/ (the config tables).</summary>
        public string DataDir;
        public int MaxOnline = 1000000;
        /// <summary>Seconds a match lasts.</summary>
        public uint RoomTime = 180;
        public string Version = "1.0.0";
        /// <summary>The server list sent at login: each name is a gate to this room port.</summary>
        public string[] ServerNames = { "127.0.0.1", "localhost" };
        /// <summary>Seconds of the (UTC) day during which the fire-hall activities are open.</summary>
        public uint ActivityFrom = 0, ActivityTo = 86400;

        private readonly object m_lock = new object();
        private TcpListener m_httpListener, m_tcpListener;
        private Timer m_timer;
        private volatile bool m_running;
        private byte[] m_config;
        private byte[] m_manifest, m_emptyBundle;
        private SortedSet<string> m_art;
        private readonly Dictionary<string, byte[]> m_photos = new Dictionary<string, byte[]>();
        private readonly Dictionary<ushort, Action<Ctx, C2S>> m_handlers = new Dictionary<ushort, Action<Ctx, C2S>>();
        private static Dictionary<ushort, Type> s_c2s;

        public void Start(int httpPort, int tcpPort)
        {
            if (string.IsNullOrEmpty(DataDir)) DataDir = FindDataRoot();
            m_config = ZipTables();
            // The art is missing: the manifest lists one bundle per art name the client loads, each an empty zip, so its assets are blank placeholders.
            m_art = ArtBundles();
            m_manifest = Zip(new Dictionary<string, byte[]> { { "AssetBundleManifest", Encoding.UTF8.GetBytes(string.Join("\n", m_art)) } });
            m_emptyBundle = Zip(new Dictionary<string, byte[]>());
            LoadTables();
            RegisterHandlers();
            m_httpListener = new TcpListener(IPAddress.Loopback, httpPort);
            m_httpListener.Start();
            HttpPort = ((IPEndPoint)m_httpListener.LocalEndpoint).Port;
            m_tcpListener = new TcpListener(IPAddress.Loopback, tcpPort);
            m_tcpListener.Start();
            TcpPort = ((IPEndPoint)m_tcpListener.LocalEndpoint).Port;
            m_running = true;
            Task.Run(() => AcceptLoop(m_httpListener, ServeHttp));
            Task.Run(() => AcceptLoop(m_tcpListener, ServeRoom));
            m_timer = new Timer(_ => { lock (m_lock) Tick(); }, null, 200, 200);
        }

        public void Stop()
        {
            m_running = false;
            if (m_timer != null) m_timer.Dispose();
            try { m_httpListener.Stop(); } catch (Exception) { }
            try { m_tcpListener.Stop(); } catch (Exception) { }
            lock (m_clients) foreach (TcpClient c in m_clients) c.Close();
            lock (m_lock)
            {
                foreach (Room r in m_rooms.ToList())
                    foreach (RoomPlayer p in r.Players.Values)
                        if (p.C != null) p.C.Client.Close();
            }
        }

        private static string FindDataRoot()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "data", "defaultdata.txt"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }

        private string DataFile(string name) { return Path.Combine(DataDir, "data", name); }

        private byte[] ZipTables()
        {
            var files = new Dictionary<string, byte[]>();
            foreach (string f in Directory.GetFiles(Path.Combine(DataDir, "data"), "*.txt"))
                files[Path.GetFileName(f)] = File.ReadAllBytes(f);
            return Zip(files);
        }

        // Prefabs the client loads by literal name; the elements, money icons and the custom head icon come from the code's own values.
        private static readonly string[] s_artPrefabs = { "focusnotice", "hotfuncnotice", "tips", "limitbuynotice", "discountnotice",
            "hotselect1", "hotselect2", "hotselect3", "showeffect", "default_01", "zhizhen", "skinneedling", "blast_claw", "testscene", "spore", "surprise" };
        // The art columns of the tables: file, column, the suffix ResLoadMgr gives the bundle name for the type it is loaded as.
        private static readonly (string file, int col, string suffix)[] s_artColumns = {
            ("audio.txt", 1, ".audio"), ("boxrule.txt", 2, ".png"), ("bulletin.txt", 1, ".png"), ("charge.txt", 5, ".png"),
            ("clienteffect.txt", 1, ".prefab"), ("clothes.txt", 3, ".prefab"), ("gift.txt", 2, ".png"), ("grade.txt", 4, ".png"),
            ("headicon.txt", 1, ".png"), ("item.txt", 2, ".png"), ("skill.txt", 6, ".png"), ("skill.txt", 7, ".png"),
            ("skin.txt", 4, ".png"), ("skin.txt", 7, ".prefab") };

        private SortedSet<string> ArtBundles()
        {
            var art = new SortedSet<string>(StringComparer.Ordinal);
            foreach (string s in s_artPrefabs) art.Add(s + ".prefab");
            for (int i = 0; i < ElementMgr.m_elementTypeCount; i++) art.Add("element" + i + ".prefab");
            foreach (string s in GameDefine.MoneyIcon) art.Add(s + ".png");
            art.Add("touxiang_custom.png");
            foreach (var a in s_artColumns)
                foreach (string[] row in Table(DataFile(a.file)))
                {
                    string name = row.Length > a.col ? row[a.col].Trim() : "";
                    // An audio bundle is the file name with its extension swapped for ".audio".
                    if (name.Length > 0) art.Add(a.suffix == ".audio" ? Path.ChangeExtension(name, a.suffix) : name + a.suffix);
                }
            return art;
        }

        private static byte[] Zip(Dictionary<string, byte[]> files)
        {
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var f in files)
                    using (Stream e = zip.CreateEntry(f.Key).Open())
                        e.Write(f.Value, 0, f.Value.Length);
            return ms.ToArray();
        }

        #region protocol
        public static ushort IdOf(Type t)
        {
            return (ushort)t.GetField("MSGID").GetRawConstantValue();
        }

        /// <summary>A plain frame: u16 BE length, compress type 0, tag 0, u16 BE msgid, body.</summary>
        public static byte[] Frame(S2C m)
        {
            return new SocketBuffer().EncodePacketHead(SocketBuffer.Payload(IdOf(m.GetType()), m.ToBytes()));
        }

        private static C2S Decode(byte[] payload)
        {
            if (s_c2s == null)
            {
                Dictionary<ushort, Type> map = new Dictionary<ushort, Type>();
                foreach (Type t in typeof(C2S).Assembly.GetTypes())
                    if (t.IsSubclassOf(typeof(C2S)) && t.DeclaringType != null && t.DeclaringType.GetField("MSGID") != null)
                        map[IdOf(t.DeclaringType)] = t;
                s_c2s = map;
            }
            ushort id = (ushort)((payload[0] << 8) | payload[1]);
            Type dt;
            if (!s_c2s.TryGetValue(id, out dt)) return null;
            C2S d = (C2S)Activator.CreateInstance(dt);
            new ByteBuffer(payload, 2).ReadFields(d);
            return d;
        }

        private void On<T>(Action<Ctx, T> h) where T : C2S
        {
            m_handlers[IdOf(typeof(T).DeclaringType)] = (c, d) => h(c, (T)d);
        }

        /// <summary>Splits frames (inflating compressed payloads) and returns the payloads.</summary>
        private static List<byte[]> Payloads(byte[] data)
        {
            List<byte[]> list = new List<byte[]>();
            int pos = 0;
            while (pos + 4 <= data.Length)
            {
                int len = (data[pos] << 8) | data[pos + 1];
                if (len < 4 || pos + 2 + len > data.Length) break;
                byte[] p = new byte[len - 2];
                Array.Copy(data, pos + 4, p, 0, p.Length);
                if (data[pos + 2] != 0) p = Inflate(p);
                list.Add(p);
                pos += 2 + len;
            }
            return list;
        }

        private static byte[] Inflate(byte[] p)
        {
            using (ZLibStream z = new ZLibStream(new MemoryStream(p), CompressionMode.Decompress))
            {
                MemoryStream ms = new MemoryStream();
                z.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private void Handle(Ctx c, byte[] payload)
        {
            if (payload.Length < 2) return;
            C2S d;
            try { d = Decode(payload); }
            catch (Exception ex) { Console.WriteLine("bad body of msg " + ((payload[0] << 8) | payload[1]) + ": " + ex.Message); return; }
            Action<Ctx, C2S> h;
            if (d == null || !m_handlers.TryGetValue(d.msgid, out h))
            {
                Console.WriteLine("unhandled msg " + ((payload[0] << 8) | payload[1]));
                return;
            }
            lock (m_lock)
            {
                if (c.Out != null && !Authorize(c, d)) return;
                try { h(c, d); }
                catch (Exception ex) { Console.WriteLine("msg " + d.msgid + " failed: " + ex); }
            }
        }
        #endregion

        #region transports
        private readonly List<TcpClient> m_clients = new List<TcpClient>();

        private async Task AcceptLoop(TcpListener l, Action<TcpClient> serve)
        {
            while (m_running)
            {
                TcpClient c;
                try { c = await l.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                lock (m_clients) m_clients.Add(c);
                Thread t = new Thread(() => { try { serve(c); } catch (Exception) { } finally { c.Close(); lock (m_clients) m_clients.Remove(c); } });
                t.IsBackground = true;
                t.Start();
            }
        }

        private static string ReadLine(Stream s)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n') if (b != '\r') sb.Append((char)b);
            return b < 0 && sb.Length == 0 ? null : sb.ToString();
        }

        private static byte[] ReadExact(Stream s, int n)
        {
            byte[] buf = new byte[n];
            int got = 0;
            while (got < n)
            {
                int k = s.Read(buf, got, n - got);
                if (k <= 0) throw new EndOfStreamException();
                got += k;
            }
            return buf;
        }

        /// <summary>A minimal HTTP/1.1 server: GET resources and photos, POST web frames, PUT photos; keep-alive.</summary>
        private void ServeHttp(TcpClient client)
        {
            Stream s = client.GetStream();
            while (m_running)
            {
                string line = ReadLine(s);
                if (string.IsNullOrEmpty(line)) return;
                string[] req = line.Split(' ');
                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string h;
                while (!string.IsNullOrEmpty(h = ReadLine(s)))
                {
                    int i = h.IndexOf(':');
                    if (i > 0) headers[h.Substring(0, i).Trim()] = h.Substring(i + 1).Trim();
                }
                byte[] body = new byte[0];
                string v;
                if (headers.TryGetValue("Content-Length", out v)) body = ReadExact(s, int.Parse(v));
                else if (headers.TryGetValue("Transfer-Encoding", out v) && v.Contains("chunked"))
                {
                    MemoryStream ms = new MemoryStream();
                    int n;
                    while ((n = Convert.ToInt32(ReadLine(s).Split(';')[0], 16)) > 0)
                    {
                        ms.Write(ReadExact(s, n), 0, n);
                        ReadLine(s);
                    }
                    while (!string.IsNullOrEmpty(ReadLine(s))) { }
                    body = ms.ToArray();
                }
                int code = 200;
                string type = "application/octet-stream";
                byte[] answer = Answer(req[0], req.Length > 1 ? req[1] : "/", body, ref code, ref type);
                string head = "HTTP/1.1 " + code + (code == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type + "\r\nContent-Length: " + answer.Length + "\r\n\r\n";
                byte[] hb = Encoding.ASCII.GetBytes(head);
                s.Write(hb, 0, hb.Length);
                if (req[0] != "HEAD") s.Write(answer, 0, answer.Length);
                s.Flush();
                if (headers.TryGetValue("Connection", out v) && v.Equals("close", StringComparison.OrdinalIgnoreCase)) return;
            }
        }

        private byte[] Answer(string method, string url, byte[] body, ref int code, ref string type)
        {
            string path = Uri.UnescapeDataString(url.Split('?')[0]).Trim('/');
            if (method == "POST" && path.Length == 0)
            {
                Ctx c = new Ctx { Out = new List<byte[]>() };
                foreach (byte[] p in Payloads(body)) Handle(c, p);
                return c.Out.SelectMany(f => f).ToArray();
            }
            string first = path.Split('/')[0];
            if (method == "POST" && path == "charge") return PayAnswer(Encoding.UTF8.GetString(body));
            if (method == "PUT" || method == "POST")
            {
                lock (m_photos) m_photos[first] = body;
                return new byte[0];
            }
            if (path == VersionFileName)
            {
                type = "text/plain; charset=utf-8";
                return Encoding.UTF8.GetBytes(VersionFile());
            }
            if (path == "config.unity3d") return m_config;
            if (path == PackageName) return new byte[1024 * 1024];
            if (path == "streamingassets") return m_manifest;
            if (m_art.Contains(path)) return m_emptyBundle;
            string name = path.StartsWith("data/") ? path.Substring(5) : path;
            if (name.EndsWith(".txt") && name.IndexOfAny(new[] { '/', '\\' }) < 0 && File.Exists(DataFile(name)))
            {
                type = "text/plain; charset=utf-8";
                return File.ReadAllBytes(DataFile(name));
            }
            lock (m_photos)
            {
                byte[] photo;
                if (m_photos.TryGetValue(first, out photo)) return photo;
            }
            code = 404;
            return new byte[0];
        }

        private void ServeRoom(TcpClient client)
        {
            Conn conn = new Conn { Client = client };
            Stream s = client.GetStream();
            try
            {
                while (m_running)
                {
                    byte[] lenb = ReadExact(s, 2);
                    int len = (lenb[0] << 8) | lenb[1];
                    byte[] rest = ReadExact(s, len);
                    byte[] frame = new byte[2 + len];
                    Array.Copy(lenb, frame, 2);
                    Array.Copy(rest, 0, frame, 2, len);
                    foreach (byte[] p in Payloads(frame)) Handle(new Ctx { C = conn, S = conn.S }, p);
                }
            }
            catch (Exception) { }
            finally
            {
                lock (m_lock) Disconnected(conn);
            }
        }
        #endregion
    }
}
