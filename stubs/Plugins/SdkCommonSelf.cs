// Stand-in for the platform sign-in SDK connector: sign-in answers for the account it is given (no real platform), LoginAuth completes it with the server's answer.
public delegate void SignInCallBack(bool bSuccess, string strAccount, string strToken);

public class SdkCommonSelf
{
    static SdkCommonSelf m_instance;
    string m_strAccount = string.Empty;
    string m_strAuth = string.Empty;
    bool m_bSignedIn;
    bool m_bAuthed;

    public static SdkCommonSelf Instance
    {
        get { return m_instance ?? (m_instance = new SdkCommonSelf()); }
    }

    /// <summary>The platform account the sign-in answers for (set by the host or a test).</summary>
    public string Account
    {
        get { return m_strAccount; }
        set { m_strAccount = value ?? string.Empty; }
    }

    public bool IsSignedIn { get { return m_bSignedIn; } }
    public bool IsAuthed { get { return m_bAuthed; } }
    public string AuthValue { get { return m_strAuth; } }

    /// <summary>Raised on the frame after LoginAuth, with the value the game server returned.</summary>
    public event System.Action<string> OnLoginAuth;

    // Answers on the next frame: (true, account, token) or (false, "", "") when no account is given.
    // The token is the account itself; the game server takes it as the platform user.
    public void Login(SignInCallBack cb)
    {
        string account = m_strAccount;
        SdkAnswerRunner.Post(() =>
        {
            m_bSignedIn = account.Length > 0;
            m_bAuthed = false;
            if (cb != null) cb(m_bSignedIn, account, account);
        });
    }

    public void LoginAuth(string strAuth)
    {
        m_strAuth = strAuth ?? string.Empty;
        m_bAuthed = m_bSignedIn;
        string auth = m_strAuth;
        SdkAnswerRunner.Post(() =>
        {
            if (OnLoginAuth != null) OnLoginAuth(auth);
        });
    }

    public void Logout()
    {
        m_bSignedIn = false;
        m_bAuthed = false;
        m_strAuth = string.Empty;
    }
}
