// Stand-in for UnityEngine.JsonUtility: public fields to and from JSON.
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Also writes public properties, unlike Unity's JsonUtility.
        /// </summary>
        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), s_options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_options);
    }
}
