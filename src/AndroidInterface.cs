using UnityEngine;

/// <summary>
/// Calls into the Android side: the clipboard, the package version and the package installer.
/// </summary>
public static class AndroidInterface
{
    static string m_strClipboard = string.Empty;

    public static void CopyToClipboard(string strText)
    {
        m_strClipboard = strText;
    }

    // The package version is the game assembly's (major.minor.build).
    public static string GetVersionName()
    {
        return typeof(AndroidInterface).Assembly.GetName().Version.ToString(3);
    }

    // Hands the downloaded package to the system installer.
    public static void InstallAPK(string strPath)
    {
        Debug.Log("InstallAPK " + strPath);
        Application.OpenURL("file://" + strPath);
    }
}
