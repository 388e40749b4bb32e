// Stand-in for UnityEngine.WWW and WWWForm: HTTP GET/POST (hosts rewritten by Engine.MapUrl) and file:// reads, run off the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly StringBuilder m_body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_body.Length > 0) m_body.Append('&');
            m_body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        internal byte[] data => Encoding.UTF8.GetBytes(m_body.ToString());
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_http = new HttpClient(new SocketsHttpHandler { UseProxy = false, MaxConnectionsPerServer = 8, PooledConnectionIdleTimeout = TimeSpan.FromSeconds(5) }) { Timeout = TimeSpan.FromSeconds(30) };

        readonly string m_url;
        volatile bool m_done;
        byte[] m_bytes;
        string m_error;
        Texture2D m_texture;
        AssetBundle m_assetBundle;
        bool m_bundleMade;

        public WWW(string url) : this(url, null, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, "application/x-www-form-urlencoded", null) { }

        public WWW(string url, byte[] postData) : this(url, postData, "application/octet-stream", null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, "application/octet-stream", headers) { }

        WWW(string url, byte[] postData, string contentType, Dictionary<string, string> headers)
        {
            m_url = url;
            string target = Engine.MapUrl(url);
            Task.Run(() => Fetch(target, postData, contentType, headers));
        }

        async Task Fetch(string url, byte[] postData, string contentType, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) throw new ArgumentException("Invalid URL: " + url);
                if (uri.IsFile)
                {
                    // "file:///" + an absolute path gives four slashes, which Unity reads as that path, not a network share.
                    m_bytes = File.ReadAllBytes(uri.IsUnc && Path.DirectorySeparatorChar == '/' ? "/" + uri.Host + Uri.UnescapeDataString(uri.AbsolutePath) : uri.LocalPath);
                    return;
                }
                using (var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
                {
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    if (headers != null)
                        foreach (var kv in headers)
                            if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
                            {
                                req.Content.Headers.Remove(kv.Key);
                                req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                            }
                    using (HttpResponseMessage resp = await s_http.SendAsync(req).ConfigureAwait(false))
                    {
                        m_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_error = e is TaskCanceledException ? "Request timeout" : e.Message;
                if (m_bytes == null) m_bytes = new byte[0];
            }
            finally
            {
                if (m_bytes == null) m_bytes = new byte[0];
                m_done = true;
            }
        }

        // Downloads the bundle; nothing is cached between runs here, so the version hash does not matter.
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) => new WWW(url);

        public override bool keepWaiting => !m_done;

        public bool isDone => m_done;

        public string error => m_done ? m_error : null;

        public byte[] bytes
        {
            get
            {
                if (!m_done) throw new InvalidOperationException("WWW is not ready downloading yet");
                return m_bytes;
            }
        }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        public Texture2D texture
        {
            get
            {
                if (m_texture != null) return m_texture;
                var tex = new Texture2D();
                tex.name = Path.GetFileNameWithoutExtension(new Uri(m_url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(m_url).AbsolutePath : m_url);
                tex.LoadImage(bytes);
                return m_texture = tex;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_bundleMade && m_done)
                {
                    m_bundleMade = true;
                    if (m_error == null && m_bytes.Length > 0) m_assetBundle = AssetBundle.LoadFromMemory(m_bytes);
                }
                return m_assetBundle;
            }
        }

        /// <summary>
        /// Only drops the results, so a running request goes on, unlike Unity's Dispose, which
        /// aborts it.
        /// </summary>
        public void Dispose() { m_bytes = null; m_texture = null; }
    }
}
