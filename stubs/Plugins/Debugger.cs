// Stand-in for tolua's Debugger (LuaInterface.Debugger): the game calls it without a using, so a global class prints through UnityEngine.Debug.
public static class Debugger
{
    public static void LogError(string str)
    {
        UnityEngine.Debug.LogError(str);
    }

    public static void LogWarning(string str)
    {
        UnityEngine.Debug.LogWarning(str);
    }
}

namespace LuaInterface
{
    public static class Debugger
    {
        public static void LogError(string str)
        {
            global::Debugger.LogError(str);
        }

        public static void LogWarning(string str)
        {
            global::Debugger.LogWarning(str);
        }
    }
}
