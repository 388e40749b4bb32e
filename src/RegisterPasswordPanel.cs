/*
 * Second step of phone registration or password reset: collects a new password twice, checks its
 * length and that both entries match, then sends its MD5 hash with a stored SMS code to the
 * server. RegisterPhonePanel passes in the SMS code, bind flag and operation type through the
 * public setters before the user presses OK. SetEnable subscribes OnResult to the account
 * manager's registration result event when the panel is shown and unsubscribes it when hidden. On
 * success, OnResult either opens the login panel with the new credentials or, in bind mode,
 * switches the account to account login and logs out.
 */
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

public class RegisterPasswordPanel : UIPanel
{
    /// <summary>
    /// Returns the instance stored in Awake; it is null until this panel's Awake has run.
    /// </summary>
    public static RegisterPasswordPanel Instance()
    {
        return m_instance;
    }
    
    void Awake()
    {
        m_instance = this;
        
        // Child names are fixed: if a child is missing, Find returns null and the GetComponent
        // call on it throws.
        Button btnOK = transform.Find("ButtonOK").GetComponent<Button>();
        btnOK.onClick.AddListener(OnOK);
        
        Button btnCancel = transform.Find("ButtonCancel").GetComponent<Button>();
        btnCancel.onClick.AddListener(OnCancel);
        
        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() => { SetEnable(false); });
        
        m_ipPwd = transform.Find("InputPassword").GetComponent<InputField>();
        m_ipPwd.onEndEdit.AddListener(OnEndPwd);
        
        m_ipPwdSure = transform.Find("InputPasswordSure").GetComponent<InputField>();
        m_ipPwdSure.onEndEdit.AddListener(OnEndPwdSure);
        
        m_textOldInfo = transform.Find("OldInfo").GetComponent<Text>();
        m_textPwdInfo = transform.Find("PwdInfo").GetComponent<Text>();
        
        m_textPwdSureInfo = transform.Find("SureInfo").GetComponent<Text>();
    }
    
    void Start () 
    {
        // Widens the panel to the screen's aspect ratio at a reference height of 1536: on
        // 1920x1080 the width becomes 1536 * 1920 / 1080 ≈ 2730.7, and the height is left
        // unchanged.
        float fStandHeight = 1536f;
        float fScreenWidth = 0f;
        float fScreenHeigh = 0f;
        fScreenWidth = Screen.width;
        fScreenHeigh = Screen.height;

        RectTransform ArtWordRectTransform = base.GetComponent<RectTransform>();
        Vector2 v2Size = ArtWordRectTransform.sizeDelta;
        v2Size.x = fStandHeight * fScreenWidth / fScreenHeigh;
        ArtWordRectTransform.sizeDelta = v2Size;
    }

    // Update is called once per frame
    void Update () 
    {
    
    }
    
    /// <summary>
    /// Kept as given and sent with the request in OnOK; Refresh does not clear it.
    /// </summary>
    public void SetSmsCode(string strSmsCode)
    {
        m_strSmscode = strSmsCode;
    }
    
    /// <summary>
    /// Read only in OnResult, to choose the bind path on success.
    /// </summary>
    public void SetDoBind(bool bBind)
    {
        m_bBind = bBind;
    }
    
    void OnOK()
    {
        // && short-circuits: if the first field is too short, CheckSurePassword does not run and
        // the confirm field's message keeps its previous text.
        if (CheckPassword(m_ipPwd.text) &&
            CheckSurePassword(m_ipPwdSure.text))
        {
            // Only the MD5 hash of the password goes to the server, not the typed text.
            string md5Pwd = LuaFramework.Util.md5(m_ipPwd.text);

            // Type 0 registers a new account and any other value requests a password reset; both
            // use the MemberID already stored in AccountInfoMgr.
            if(m_uOperType == 0)
            {
                ServerMsgMgr.Instance().DoRegistAccount(AccountInfoMgr.Instance().MemberID, md5Pwd, m_strSmscode);
            }
            else
            {
                ServerMsgMgr.Instance().RequestResetPwd(AccountInfoMgr.Instance().MemberID, md5Pwd, m_strSmscode);
            }
           
        }
        
    }
    
    void OnCancel()
    {
        SetEnable(false);
    }
    
    /// <summary>
    /// Clears both inputs and all three message labels each time the panel is shown.
    /// </summary>
    void Refresh()
    {
        m_ipPwd.text = string.Empty;
        m_ipPwdSure.text = string.Empty;
        
        m_textOldInfo.text = string.Empty;
        m_textPwdInfo.text = string.Empty;
        m_textPwdSureInfo.text = string.Empty;
    }
    
    public override void SetEnable(bool b)
    {
        base.SetEnable(b);
        
        // Pairing the subscription with show and the unsubscription with hide stops OnResult from
        // reacting while the panel is hidden.
        if(b == true)
        {
            AccountInfoMgr.Instance().m_eventRegitResult += OnResult;
            Refresh();      
        }
        else
        {
            AccountInfoMgr.Instance().m_eventRegitResult -= OnResult;
        }
    }
    
    bool CheckOldPwd(string strPwd)
    {
        if(strPwd.Length < GameDefine.MIN_ACCOUNT_LENGTH)
        {
            m_textOldInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6005).content;
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// A length below GameDefine.MIN_ACCOUNT_LENGTH shows notice 6005 and fails; otherwise notice
    /// 6008 is shown as the passing message. An empty string has length 0 and fails whenever the
    /// minimum is above 0.
    /// </summary>
    bool CheckPassword(string strPwd)
    {
        if(strPwd.Length < GameDefine.MIN_ACCOUNT_LENGTH)
        {
            m_textPwdInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6005).content;
            return false;
        }
        
        m_textPwdInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6008).content;
        return true;
    }
    
    /// <summary>
    /// Checks length first, then exact, case-sensitive equality with the first field; the failures
    /// write notice 6005 or 6006, and success writes 6009.
    /// </summary>
    bool CheckSurePassword(string strPwdSure)
    {
        if(strPwdSure.Length < GameDefine.MIN_ACCOUNT_LENGTH)
        {
            m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6005).content;
            return false;
        }
        
        if(strPwdSure != m_ipPwd.text)
        {
            m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6006).content;
            return false;
        }
        
        m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6009).content;
        return true;
    }
    
    void OnEndAccount(string strAccount)
    {
        
    }
    
    void OnEndPwd(string strPwd)
    {
        
    }
    
    void OnEndPwdSure(string strPwdSure)
    {
        
    }
    
    /// <summary>
    /// Result 0 is success; any other value shows notice 6014 and leaves the panel open with its
    /// inputs.
    /// </summary>
    void OnResult(short uResult)
    {
        if(uResult == 0) //success
        {
            // Bind mode clears the guest ID and sets the login model to account login at once, but
            // waits until the notice is confirmed before hiding and requesting logout.
            if(m_bBind == true)
            {
                AccountInfoMgr.Instance().GuestID = string.Empty;
                AccountInfoMgr.Instance().LoginModel = GameDefine.LOGIN_TAG_ACCOUNT;

                NoticePanel.Instance().SetNotice(Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6010).content,
                                             () =>
                                                 {
                                                    // The callback runs on confirmation, while m_ipPwd
                                                    // still holds the typed password, because hiding
                                                    // does not clear it and Refresh runs only on show.
                                                    LoginPanel.Instance().SetAccountAndPwd(AccountInfoMgr.Instance().MemberID, m_ipPwd.text);
                                                    // The logout's login panel shows the saved password: it is the one just set.
                                                    AccountInfoMgr.Instance().MemberPwd = LuaFramework.Util.md5(m_ipPwd.text);
                                                    SetEnable(false);
                                                    ServerMsgMgr.Instance().RequestLogOut();
                                                 });
            }
            else
            {
                NoticePanel.Instance().SetNotice(Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6010).content,
                                                                () =>
                                                                {
                                                                    // Non-bind path: opens the login panel filled with
                                                                    // the new credentials, then hides this panel.
                                                                    LoginPanel.Instance().SetEnable(true);
                                                                    LoginPanel.Instance().SetAccountAndPwd(AccountInfoMgr.Instance().MemberID, m_ipPwd.text);
                                                                    SetEnable(false);
                                                                });
            }
            
        }
        else
        {
            NoticeMgr.Instance().Notice(6014);
        }
    }
    
    /// <summary>
    /// 0 selects registration in OnOK; RegisterPhonePanel sets it from its own operation type.
    /// </summary>
    public void SetOperType(ushort uType)
    {
        m_uOperType = uType;
    }
    
    private static RegisterPasswordPanel m_instance;
    
    private Text m_textOldInfo;
    private Text m_textPwdInfo;
    private Text m_textPwdSureInfo;
    
    private InputField m_ipPwdOld;
    private InputField m_ipPwd;
    private InputField m_ipPwdSure;
    
    private string m_strSmscode = string.Empty;
    private bool m_bBind = false;
    private ushort m_uOperType;
}
