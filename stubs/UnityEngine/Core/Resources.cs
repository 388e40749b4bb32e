// Stand-in for UnityEngine.Resources: text files under <dataPath>/Resources, blank placeholders for the missing prefabs and art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv" };

        internal static void Reset() { s_loaded.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object obj;
            if (s_loaded.TryGetValue(key, out obj) && obj != null) return obj;
            obj = null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in s_textExtensions)
                {
                    string file = Path.Combine(Application.dataPath, "Resources", path + ext);
                    if (File.Exists(file)) { obj = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file)); break; }
                }
            }
            // A missing asset comes back as a blank placeholder here, where Unity's Resources.Load
            // returns null.
            if (obj == null) obj = Placeholder(path, type);
            if (obj != null) s_loaded[key] = obj;
            return obj;
        }

        // A blank asset named after the last part of the path: a placeholder prefab, or a blank object of the asked type.
        internal static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(path.Replace('\\', '/').TrimEnd('/'));
            if (type == typeof(Object) || type == typeof(GameObject))
                return GameObject.CreatePlaceholderAsset(name);
            if (typeof(Component).IsAssignableFrom(type))
                return GameObject.CreatePlaceholderAsset(name).GetComponent(type);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var obj = (Object)Activator.CreateInstance(type, true);
            obj.name = name;
            return obj;
        }

        /// <summary>
        /// Releases nothing in this stub, unlike Unity, and the cache keeps every loaded asset.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
