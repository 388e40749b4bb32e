using UnityEngine;

/// <summary>
/// Runs the client's states: Loading (version check and resources), FastLogin (saved login or the
/// login panel), Hall and Game. Each change shows the panels its state implies and hides the rest.
/// </summary>
public class GameStateMgr : MonoBehaviour
{
    private static GameStateMgr m_instance;
    public static GameStateMgr Instance()
    {
        return m_instance;
    }

    // Set when a room was left by a drop, so ReLinkPanel rejoins it after the next connect.
    public static bool NeedReLink = false;

    private eGameState m_eCurrentGameState = eGameState.eGameState_Loading;
    public eGameState CurrentGameState
    {
        get { return m_eCurrentGameState; }
    }

    void Awake()
    {
        m_instance = this;
    }

    public void ChangeGameState(eGameState eState)
    {
        eGameState eOld = m_eCurrentGameState;
        m_eCurrentGameState = eState;
        Debug.Log("ChangeGameState " + eOld + " -> " + eState);

        // Timers of the scope being left end with it.
        if (eOld == eGameState.eGameState_Game && eState != eGameState.eGameState_Game)
        {
            Timer.Instance().RemoveTimers(eTimerType.eTimerType_InRoom);
        }
        if (eOld == eGameState.eGameState_Hall && eState != eGameState.eGameState_Hall)
        {
            Timer.Instance().RemoveTimers(eTimerType.eTimerType_InHall);
        }

        switch (eState)
        {
            case eGameState.eGameState_Loading:
                ShowLoading(true);
                ShowLogin(false);
                ShowHall(false);
                ShowGameLoading(false);
                ShowGame(false);
                ResDownMgr.Instance().CheckVersion();
                break;
            case eGameState.eGameState_FastLogin:
                ShowLoading(false);
                ShowHall(false);
                ShowGameLoading(false);
                ShowGame(false);
                ShowLogin(true);
                FastLogin();
                break;
            case eGameState.eGameState_Hall:
                ShowLoading(false);
                ShowLogin(false);
                ShowGameLoading(false);
                ShowGame(false);
                ShowHall(true);
                // Left a room by a drop: offer to go back in.
                if (NeedReLink)
                {
                    ReLinkPanel.Instance().SetEnable(true);
                }
                FocusMgr.Instance().CheckStart();
                FirstGuide();
                break;
            case eGameState.eGameState_Game:
                ShowLoading(false);
                ShowLogin(false);
                ShowHall(false);
                ShowGameLoading(false);
                ShowGame(true);
                break;
        }
    }

    /// <summary>
    /// Called by ResDownMgr when the resources are up to date: loads the config tables and the art
    /// manifest, then the server notice moves on to FastLogin.
    /// </summary>
    public void OnResReady()
    {
        ConfigMgr.Instance().Init();
        Singleton<ProtoManager>.instance.Init();
        BulletinMgr.Instance().ResetRes();
        BulletinMgr.Instance().Init();
        // Once the manifest is loaded the art loaders start (the pellets' before any match; the notices
        // load theirs anew: a restart passes here again); login waits for all of the hall's badge art,
        // queued behind FocusMgr's loads, which may finish in any order.
        ResLoadMgr.Instance().m_eventInitOk = () =>
        {
            FocusMgr.Instance().InitRes();
            ElementMgr.Instance().InitRes();
            NoticeMgr.Instance().ResetRes();
            NoticeMgr.Instance().InitRes();
            string[] hallArt = { "focusnotice", "hotfuncnotice", "tips", "limitbuynotice", "discountnotice", "hotselect1", "hotselect2", "hotselect3", "showeffect" };
            int nLeft = hallArt.Length;
            foreach (string strName in hallArt)
            {
                ResLoadMgr.Instance().LoadRes(strName, BundleResType.BundleResType_Prefab, (BundleRes br) =>
                {
                    if (--nLeft == 0)
                    {
                        ShowServerNotice();
                    }
                });
            }
        };
        ResLoadMgr.Instance().Init();
    }

    void ShowServerNotice()
    {
        // The server notice shows once a day: LastNoticeDate keeps the day it was last shown.
        string strToday = System.DateTime.Today.ToLongDateString();
        if (ServerNoticePanel.Instance() != null && AccountInfoMgr.Instance().LastNoticeDate != strToday)
        {
            ServerNoticePanel.Instance().DoStart();
            if (ServerNoticePanel.Instance().gameObject.activeSelf)
            {
                AccountInfoMgr.Instance().LastNoticeDate = strToday;
            }
        }
        else
        {
            ChangeGameState(eGameState.eGameState_FastLogin);
        }
    }

    /// <summary>
    /// Back to the start after a disconnect: everything of the session is dropped and the loading
    /// state runs again.
    /// </summary>
    public void Restart()
    {
        NeedReLink = false;
        ServerMsgMgr.Instance().EndSession();
        TestDelayMgr.Instance().Stop();
        ServerMsgMgr.Instance().DisConnectActive(0);
        ConfigMgr.Instance().Reset();
        ChangeGameState(eGameState.eGameState_Loading);
    }

    // Logs in with the saved account when fast login is on; the login panel stays for a failure.
    void FastLogin()
    {
        if (!GameDefine.USE_FAST_LOGIN)
        {
            return;
        }
        AccountInfoMgr account = AccountInfoMgr.Instance();
        if (account.LoginModel == GameDefine.LOGIN_TAG_GUEST && account.GuestID != string.Empty)
        {
            ServerMsgMgr.Instance().RoleLogin(account.GuestID, GameDefine.LOGIN_TAG_GUEST, string.Empty, string.Empty, string.Empty);
        }
        else if (account.LoginModel == GameDefine.LOGIN_TAG_ACCOUNT && account.MemberID != string.Empty && account.MemberPwd != string.Empty)
        {
            ServerMsgMgr.Instance().RoleLogin(string.Empty, GameDefine.LOGIN_TAG_ACCOUNT, account.MemberID, account.MemberPwd, string.Empty);
        }
    }

    // The beginner guide opens by itself the first time this device reaches the hall.
    void FirstGuide()
    {
        if (PlayerPrefs.GetInt(GameDefine.KEY_FIRSTGUIDE, 0) != 0 || GuidePanel.Instance() == null)
        {
            return;
        }
        PlayerPrefs.SetInt(GameDefine.KEY_FIRSTGUIDE, 1);
        GuidePanel.Instance().SetEnable(true);
        GuidePanel.Instance().Restart();
    }

    void ShowLoading(bool b)
    {
        LoadingPanel panel = LoadingPanel.Instance();
        if (panel != null && panel.gameObject.activeSelf != b)
        {
            panel.SetEnable(b);
        }
    }

    void ShowLogin(bool b)
    {
        LoginPanel panel = LoginPanel.Instance();
        if (panel != null && panel.gameObject.activeSelf != b)
        {
            panel.SetEnable(b);
        }
    }

    void ShowHall(bool b)
    {
        HallPanel hall = HallPanel.Instance();
        if (hall != null && hall.gameObject.activeSelf != b)
        {
            hall.SetEnable(b);
        }
        MainPanel main = MainPanel.Instance();
        if (main != null && main.gameObject.activeSelf != b)
        {
            main.SetEnable(b);
        }
    }

    void ShowGameLoading(bool b)
    {
        GameLoadingPanel panel = GameLoadingPanel.Instance();
        if (panel != null && panel.gameObject.activeSelf != b)
        {
            panel.SetEnable(b);
        }
    }

    void ShowGame(bool b)
    {
        GamePanel panel = GamePanel.Instance();
        if (panel != null && panel.gameObject.activeSelf != b)
        {
            panel.SetEnable(b);
        }
    }
}
