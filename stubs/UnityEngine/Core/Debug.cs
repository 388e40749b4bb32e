// Stand-in for UnityEngine.Debug and LogType: messages to the console with their level (see Engine.LogMessage, Engine.Quiet).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Each call hands its text, or "Null" for null, to Engine.Log with its level.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(LogType.Log, Text(message)); }
        public static void LogWarning(object message) { Engine.Log(LogType.Warning, Text(message)); }
        public static void LogError(object message) { Engine.Log(LogType.Error, Text(message)); }
        public static void LogException(Exception exception) { Engine.Log(LogType.Exception, exception == null ? "Null" : exception.ToString()); }

        static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
