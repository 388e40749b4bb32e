// Stand-in for UnityEngine.Application, Screen, RuntimePlatform and NetworkReachability: paths under the host's data folder (Engine.Init).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        internal static string s_persistentDataPath = "persistent", s_dataPath = "data", s_temporaryCachePath = "cache";

        public static string persistentDataPath => s_persistentDataPath;
        public static string dataPath => s_dataPath;
        public static string temporaryCachePath => s_temporaryCachePath;

        // The host runs as a desktop player on the loopback network.
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        // No browser here: the request is logged.
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static void Quit() { Engine.ApplicationQuit(); }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }
}
