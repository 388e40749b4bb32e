using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace LuaFramework
{
    public class Util
    {
        /// <summary>The folder holding the config bundle and the downloaded resources, ending in '/'.</summary>
        public static string DataPath
        {
            get { return Application.persistentDataPath + "/"; }
        }

        /// <summary>The URL base WWW loads the downloaded bundles from.</summary>
        public static string GetRelativePath()
        {
            return "file://" + DataPath;
        }

        /// <summary>Lowercase hex md5 of the UTF-8 bytes.</summary>
        public static string md5(string source)
        {
            using (MD5 md = MD5.Create())
            {
                byte[] hash = md.ComputeHash(Encoding.UTF8.GetBytes(source ?? string.Empty));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
