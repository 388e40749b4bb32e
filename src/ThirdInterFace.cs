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
    /// Platform sign-in; the SDK's token is checked by the game server (role_login_auth), whose
    /// answer completes the SDK's LoginAuth, and the platform account then logs in to the game.
    /// </summary>
    public void Login()
    {
        SdkCommonSelf.Instance.OnLoginAuth -= OnLoginAuth;
        SdkCommonSelf.Instance.OnLoginAuth += OnLoginAuth;
        SdkCommonSelf.Instance.Login((bool bSuccess, string strAccount, string strToken) =>
        {
            if (!bSuccess)
            {
                Debug.LogWarning("ThirdInterFace login failed");
                return;
            }
            AccountInfoMgr.Instance().MemberID = strAccount;
            LoginAuthMgr.Instance.VIVOSendToken(LuaFramework.NetworkManager.Instance(), m_strChannelID, strToken);
        });
    }

    void OnLoginAuth(string strAuth)
    {
        AccountInfoMgr.Instance().LoginModel = GameDefine.LOGIN_TAG_PLATFORM;
        ServerMsgMgr.Instance().RoleLogin(string.Empty, GameDefine.LOGIN_TAG_PLATFORM, AccountInfoMgr.Instance().MemberID, string.Empty, strAuth);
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
