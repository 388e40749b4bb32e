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

// Only the namespace is used: the files that import it call the global Debugger above.
namespace LuaInterface
{
}
