// Stand-in for Unity's asset types: Texture, Texture2D, RenderTexture, Sprite, Material, TextAsset, TextureFormat, WrapMode (blank art named after its asset).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5 }

    public enum WrapMode { Once = 1, Loop = 2 }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public int width => m_width;
        public int height => m_height;
    }

    public class Texture2D : Texture
    {
        byte[] m_image;

        internal Texture2D() : this(8, 8) { }

        internal Texture2D(int width, int height) { m_width = width; m_height = height; }

        /// <summary>
        /// The format and mipmap arguments are ignored here; Unity uses them to lay out the
        /// texture's pixel data.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        // Takes the size from a PNG or JPEG file; the pixels are not decoded.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            m_width = w;
            m_height = h;
            m_image = (byte[])data.Clone();
            return true;
        }

        /// <summary>
        /// Unity encodes the current pixels; here a PNG the texture was loaded from comes back
        /// unchanged, and anything else comes back as a transparent image of the texture's size, so
        /// a new 64x32 texture gives a blank 64x32 PNG.
        /// </summary>
        public byte[] EncodeToPNG() => IsPng(m_image) ? (byte[])m_image.Clone() : BlankPng(m_width, m_height);

        // There is no JPEG encoder here: a JPEG the texture was loaded from is returned as it was, else the PNG encoding.
        public byte[] EncodeToJPG() => m_image != null && !IsPng(m_image) ? (byte[])m_image.Clone() : EncodeToPNG();

        static bool IsPng(byte[] d) => d != null && d.Length > 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G';

        static int BE(byte[] d, int i, int n)
        {
            int v = 0;
            for (int k = 0; k < n; k++) v = (v << 8) | d[i + k];
            return v;
        }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (IsPng(d)) { w = BE(d, 16, 4); h = BE(d, 20, 4); return w > 0 && h > 0; }
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) { i++; continue; }
                byte m = d[i + 1];
                if (m == 0xFF || m == 0x01 || (m >= 0xD0 && m <= 0xD9)) { i += 2; continue; }
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = BE(d, i + 5, 2);
                    w = BE(d, i + 7, 2);
                    return w > 0 && h > 0;
                }
                i += 2 + BE(d, i + 2, 2);
            }
            return false;
        }

        // A fully transparent RGBA image of the texture's size.
        static byte[] BlankPng(int w, int h)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Put(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            Put(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        internal bool m_released;

        /// <summary>
        /// The depth argument is ignored and Release only sets a flag; Unity frees the texture's
        /// GPU memory on Release.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; }

        public void Release() { m_released = true; }
    }

    public class Sprite : Object
    {
        internal Texture2D m_texture;
        internal Rect m_rect;
        internal Vector2 m_pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { m_texture = texture, m_rect = rect, m_pivot = pivot, name = texture.name };
        }
    }

    public class Material : Object
    {
        // A blank material has what the default shader has: a white _Color.
        readonly Dictionary<string, object> m_props = new Dictionary<string, object> { { "_Color", Color.white } };

        public Color color
        {
            get { object v; return m_props.TryGetValue("_Color", out v) ? (Color)v : Color.white; }
            set { m_props["_Color"] = value; }
        }

        public bool HasProperty(string name) => m_props.ContainsKey(name);
        public void SetColor(string name, Color c) { m_props[name] = c; }
        public void SetFloat(string name, float v) { m_props[name] = v; }

        internal Material CloneInstance()
        {
            var m = new Material { name = name + " (Instance)" };
            foreach (var kv in m_props) m.m_props[kv.Key] = kv.Value;
            return m;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_bytes = bytes;
        }

        public byte[] bytes => (byte[])m_bytes.Clone();

        public string text
        {
            get
            {
                int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
            }
        }

        public override string ToString() => text;
    }
}
