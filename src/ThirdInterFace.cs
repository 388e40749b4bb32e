using UnityEngine;

/// <summary>
/// Bridge to the channel's SDK: the channel id, platform sign-in and purchase reports. A self
/// package (the game's own channel) logs in with its own accounts instead.
/// </summary>
public class ThirdInterFace
{
    private static ThirdInterFace m_instance;
    public static ThirdInterFace Instance()
    {
        if (m_instance == null)
        {
            m_instance = new ThirdInterFace();
        }
        return m_instance;
    }

    bool m_bSelfPackage = true;
    string m_strChannelID = "000000";

    public bool SelfPackage
    {
        get { return m_bSelfPackage; }
        set { m_bSelfPackage = value; }
    }

    public string GetChannelID()
    {
        return m_strChannelID;
    }

    public void SetChannelID(string strChannelID)
    {
        m_strChannelID = strChannelID;
    }

    /// <summary>
    /// Platform sign-in; the platform account and token then log in to the game server.
    /// </summary>
    public void Login()
    {
        SdkCommonSelf.Instance.Login((bool bSuccess, string strAccount, string strToken) =>
        {
            if (!bSuccess)
            {
                Debug.LogWarning("ThirdInterFace login failed");
                return;
            }
            AccountInfoMgr.Instance().LoginModel = GameDefine.LOGIN_TAG_PLATFORM;
            AccountInfoMgr.Instance().MemberID = strAccount;
            ServerMsgMgr.Instance().RoleLogin(string.Empty, GameDefine.LOGIN_TAG_PLATFORM, strAccount, string.Empty, strToken);
        });
    }

    public void LoginOut()
    {
        SdkCommonSelf.Instance.Logout();
    }

    // Reports a purchase made with game currency to the channel's statistics.
    public void PurChase(string strItem, string strType, string strCount, string strPrice, string strCurrency)
    {
        Debug.Log("[ThirdInterFace] purchase " + strItem + " type " + strType + " x" + strCount + " for " + strPrice + " " + strCurrency);
    }
}
