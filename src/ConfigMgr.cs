/*
 * Lazily created singleton that reads the whole config.unity3d file under Util.DataPath into
 * memory on Init. It hands out those bytes until Reset clears them.
 */
using System.IO;
using LuaInterface;
using LuaFramework;

public class ConfigMgr
{
    byte[] m_Member;
    private string dataTabelBundlePath = string.Empty;
    static ConfigMgr m_instance;
    public static ConfigMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new ConfigMgr();
            m_instance.Awake();
        }
        return m_instance;
    }

    private void Awake()
    {
        dataTabelBundlePath = Util.DataPath + "config.unity3d";
        m_instance = this;
    }

    public void Init()
    {
        dataTabelBundlePath = Util.DataPath + "config.unity3d";
        m_Member = File.ReadAllBytes(dataTabelBundlePath);
    }
    public byte[] GetConfigMember()
    {
        // Null before Init and after Reset.
        return m_Member;
    }
    public void Reset()
    {
        m_Member = null;
    }
}
