// Stand-in for the native SDK bridge: no WeChat app exists on this machine.
public class SdkConectorAny
{
    public static bool isWXAppInstalled()
    {
        return false;
    }
}
