// Stand-in for UnityEngine.AssetBundle and AssetBundleManifest: a bundle is a zip archive; text entries load as TextAsset, anything else as a placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        ZipArchive m_zip;
        readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                return new AssetBundle { m_zip = new ZipArchive(new MemoryStream(binary, false), ZipArchiveMode.Read) };
            }
            catch (Exception e) when (e is InvalidDataException || e is ArgumentException)
            {
                Debug.LogError("Failed to read data for the AssetBundle: " + e.Message);
                return null;
            }
        }

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        Object LoadAsset(string name, Type type)
        {
            if (m_zip == null)
            {
                Debug.LogError("LoadAsset " + name + ": the AssetBundle has been unloaded");
                return null;
            }
            string key = type.FullName + ":" + name;
            Object obj;
            if (m_loaded.TryGetValue(key, out obj) && obj != null) return obj;
            ZipArchiveEntry entry = Find(name);
            if (type.IsAssignableFrom(typeof(AssetBundleManifest)) && string.Equals(name, "AssetBundleManifest", StringComparison.OrdinalIgnoreCase))
                obj = new AssetBundleManifest(entry == null ? "" : Encoding.UTF8.GetString(Read(entry))) { name = "AssetBundleManifest" };
            else if (entry != null && type.IsAssignableFrom(typeof(TextAsset)))
                obj = new TextAsset(Path.GetFileNameWithoutExtension(entry.Name), Read(entry));
            else
                obj = Resources.Placeholder(name, type);
            if (obj != null) m_loaded[key] = obj;
            return obj;
        }

        // The entry whose path or file name matches, with or without its extension.
        ZipArchiveEntry Find(string name)
        {
            string wanted = name.Replace('\\', '/').Trim('/');
            string file = wanted.Substring(wanted.LastIndexOf('/') + 1);
            foreach (ZipArchiveEntry e in m_zip.Entries)
            {
                if (e.FullName.EndsWith("/")) continue;
                string full = e.FullName.Replace('\\', '/');
                string noExt = Path.ChangeExtension(full, null);
                if (Eq(full, wanted) || Eq(noExt, wanted)) return e;
            }
            foreach (ZipArchiveEntry e in m_zip.Entries)
                if (e.Name.Length > 0 && (Eq(e.Name, file) || Eq(Path.GetFileNameWithoutExtension(e.Name), file))) return e;
            return null;
        }

        static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static byte[] Read(ZipArchiveEntry entry)
        {
            using (Stream s = entry.Open())
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (m_zip != null) m_zip.Dispose();
            m_zip = null;
            if (unloadAllLoadedObjects)
                foreach (Object o in m_loaded.Values) DestroyNow(o);
            m_loaded.Clear();
        }
    }

    // Read from the bundle's "AssetBundleManifest" entry: one line per bundle, "name[TAB dep1,dep2[TAB 32-hex hash]]".
    public class AssetBundleManifest : Object
    {
        readonly List<string> m_bundles = new List<string>();
        readonly Dictionary<string, string[]> m_deps = new Dictionary<string, string[]>();
        readonly Dictionary<string, Hash128> m_hashes = new Dictionary<string, Hash128>();

        internal AssetBundleManifest(string text)
        {
            foreach (string raw in text.Split('\n'))
            {
                string[] f = raw.TrimEnd('\r').Split('\t');
                string bundle = f[0].Trim();
                if (bundle.Length == 0 || bundle.StartsWith("#")) continue;
                m_bundles.Add(bundle);
                m_deps[bundle] = f.Length > 1 ? f[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                string hash = f.Length > 2 ? f[2].Trim() : "";
                // For a line without a hash, the hash is the MD5 of the bundle name, so it stays
                // fixed whatever the bundle holds, while Unity's hash follows the bundle's
                // content.
                if (hash.Length == 0)
                    using (MD5 md5 = MD5.Create()) hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(bundle))).Replace("-", "");
                m_hashes[bundle] = Hash128.Parse(hash);
            }
        }

        public string[] GetAllAssetBundles() => m_bundles.ToArray();

        public string[] GetAllDependencies(string assetBundleName)
        {
            string[] deps;
            // Only the dependencies listed on the bundle's line come back; Unity's
            // GetAllDependencies also includes indirect ones.
            return m_deps.TryGetValue(assetBundleName, out deps) ? (string[])deps.Clone() : new string[0];
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 h;
            return m_hashes.TryGetValue(assetBundleName, out h) ? h : default(Hash128);
        }
    }
}
