/*
 * Holds one resource file's download state and counts it as finished once it is downloaded, not
 * needed, or has failed more than ten times.
 */
using UnityEngine;

public class ResDownState
{
    public bool m_bNeedDown = false;
    public bool m_bHasDownEnd = false;
    public int m_nErrorCount = 0;
    public string m_strMD5 = string.Empty;
    public string m_strFile = string.Empty;
    public ulong m_nFileLength = 0;

    public ResDownState()
    {
    }

    public bool IsOk()
    {
        return m_bHasDownEnd || !m_bNeedDown || m_nErrorCount > 10;
    }
}
