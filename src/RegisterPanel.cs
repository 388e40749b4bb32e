/*
 * Lets a user register an account, or bind one when SetDoBind(true) was called first. Each field
 * is checked on the client, and the matching notice-table message is written beside it. Leaving
 * the account field sends a server availability check. OnOK sends the registration with an MD5
 * hash of the password. Results arrive through AccountInfoMgr events that SetEnable subscribes on
 * show and removes on hide, and RegistResult's confirmation hands the account and password to
 * LoginPanel.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class RegisterPanel : UIPanel
{
    private static RegisterPanel m_instance;

    Text m_textAccountInfo;
    Text m_textPwdInfo;
    Text m_textPwdSureInfo;

    InputField m_ipAccount;
    InputField m_ipPwd;
    InputField m_ipPwdSure;

    bool m_bBind; // false - 不绑定  true - 绑定

    public static RegisterPanel Instance()
    {
        return m_instance;
    }

    // Use this for initialization
    void Awake()
    {
        m_instance = this;

        Button btnOK = transform.Find("ButtonOK").GetComponent<Button>();
        btnOK.onClick.AddListener(OnOK);
        Button btnCancel = transform.Find("ButtonCancel").GetComponent<Button>();
        btnCancel.onClick.AddListener(OnCancel);
        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() => SetEnable(false));

        m_ipAccount = transform.Find("InputAccount").GetComponent<InputField>();
        m_ipAccount.onEndEdit.AddListener(OnEndAccount);
        m_ipPwd = transform.Find("InputPassword").GetComponent<InputField>();
        m_ipPwd.onEndEdit.AddListener(OnEndPwd);
        m_ipPwdSure = transform.Find("InputPasswordSure").GetComponent<InputField>();
        m_ipPwdSure.onEndEdit.AddListener(OnEndPwdSure);

        m_textAccountInfo = transform.Find("AccInfo").GetComponent<Text>();
        m_textPwdInfo = transform.Find("PwdInfo").GetComponent<Text>();
        m_textPwdSureInfo = transform.Find("SureInfo").GetComponent<Text>();
    }
    void Start () {

        // 让下面红色布匹宽度和背景网页宽度一致
        float _height = 1536f; // 微端大厅制作分辨率高度
        float scrWidth = 0;
        float scrHeight = 0;
        scrWidth = Screen.width; //获取屏幕分辨率
        scrHeight = Screen.height;
        RectTransform rt = GetComponent<RectTransform>();
        var t = rt.sizeDelta;
        // The width keeps the screen's aspect ratio at a fixed height of 1536; for a 1920x1080
        // screen it becomes 1536 * 1920 / 1080, about 2730.7.
        t.x = _height * scrWidth / scrHeight;  //根据变量改变宽度
        rt.sizeDelta = t;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetDoBind(bool bBind)
    {
        m_bBind = bBind;
    }

    void OnOK()
    {
        // The checks run in order and stop at the first failing field, so only that field's hint
        // is updated.
        if (CheckAccount(m_ipAccount.text))
        {
            if (CheckPassword(m_ipPwd.text))
            {
                if (CheckSurePassword(m_ipPwdSure.text))
                {
                    // Only the hash is stored in MemberPwd and sent to the server; the plain text
                    // stays in the input field.
                    string password = LuaFramework.Util.md5(m_ipPwd.text);
                    AccountInfoMgr.Instance().MemberID = m_ipAccount.text;
                    AccountInfoMgr.Instance().MemberPwd = password;
                    ServerMsgMgr.Instance().DoRegistAccount(m_ipAccount.text, password, string.Empty);
                }              
            }
        }     
    }

    void OnCancel()
    {
        SetEnable(false);
    }

    void Refresh()
    {
        // Inputs and hints are cleared each time the panel is shown, so a previous attempt's text
        // does not carry over.
        m_ipAccount.text = "";
        m_ipPwd.text = "";
        m_ipPwdSure.text = "";

        m_textAccountInfo.text = "";
        m_textPwdInfo.text = "";
        m_textPwdSureInfo.text = "";
    }

    public override void SetEnable(bool b)
    {
        base.SetEnable(b);
        if (b)
        {
            // Handlers are attached only while the panel is shown, so results arriving after it
            // hides do not change it.
            AccountInfoMgr.Instance().m_eventRegitCheckResult += this.CheckRegistResult;
            AccountInfoMgr.Instance().m_eventRegitResult += this.RegistResult;
            Refresh();
        }
        else
        {
            AccountInfoMgr.Instance().m_eventRegitCheckResult -= this.CheckRegistResult;
            AccountInfoMgr.Instance().m_eventRegitResult -= this.RegistResult;
        }
    }

    /// <summary>
    /// Returns true when any character is not a letter, digit or underscore; char.IsLetter and
    /// char.IsNumber accept any Unicode letter or digit, not just ASCII. An empty string returns
    /// false.
    /// </summary>
    bool CheckOtherChar(string strCheck)
    {
        if (strCheck == "" || strCheck == string.Empty)
            return false;

        bool bResult = false;
        foreach (char c in strCheck)
        {
            if (!char.IsLetter(c) && !char.IsNumber(c) && c != '_')
            {
                bResult = true;
            }
        }
        return bResult;
    }

    bool CheckFirstChar(string strCheck)
    {
        if (strCheck == "" || strCheck == string.Empty)
            return false;

        return char.IsLetter(strCheck[0]);
    }
    bool CheckAccount(string strAccount)
    {        
        // Example: "a_b12" passes all three checks, "ab-c" fails the character check, and "1abc"
        // fails the first-letter check, assuming each meets the minimum length.
        if (strAccount.Length < GameDefine.MIN_ACCOUNT_LENGTH)
        {
            m_textAccountInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6001).content;
            return false;
        }
        if (CheckOtherChar(strAccount))
        {
            m_textAccountInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6002).content;
            return false;
        }
        if (!CheckFirstChar(strAccount))
        {
            m_textAccountInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6003).content;
            return false;
        }
        return true;
    }

    bool CheckPassword(string strPwd)
    {
        // Passwords use the same minimum length constant as accounts and have no character rules;
        // a passing password also gets a hint, notice 6008.
        if (strPwd.Length < GameDefine.MIN_ACCOUNT_LENGTH)
        {
            m_textPwdInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6005).content;
            return false;
        }

        m_textPwdInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6008).content;
        return true;
    }

    bool CheckSurePassword(string strPwdSure)
    {
        if (strPwdSure.Length < GameDefine.MIN_ACCOUNT_LENGTH)
        {
            m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6005).content;
            return false;
        }

        // The confirmation is compared with the password field as it reads at this moment.
        if (strPwdSure != m_ipPwd.text)
        {
            m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6006).content;
            return false;
        }

        m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6009).content;
        return true;
    }

    void OnEndAccount(string strAccount)
    {
        bool bCheck = CheckAccount(strAccount);
        if (bCheck)
        {
            // 发送服务器注册信息
            ServerMsgMgr.Instance().CheckRegisterAccount(strAccount);
        }
    }

    void OnEndPwd(string strPwd)
    {

    }

    void OnEndPwdSure(string strPwdSure)
    {

    }

    void CheckRegistResult(Int16 sResult)
    {
        // A result of 0 shows notice 6007 and any other value shows 6004.
        if (sResult == 0)
        {
            m_textAccountInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6007).content;
        }
        else
        {
            m_textAccountInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6004).content;
        }
    }

    void RegistResult(Int16 sResult)
    {
        if (sResult == 0)
        {
            if (m_bBind)
            {
                // In bind mode the guest ID is cleared and the login mode set to account before
                // the confirmation later requests a logout.
                AccountInfoMgr.Instance().GuestID = string.Empty;
                AccountInfoMgr.Instance().LoginModel = GameDefine.LOGIN_TAG_ACCOUNT;
                NoticePanel.Instance().SetNotice(Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6010).content, () =>
                {
                    // The closure reads the input fields only when the notice is confirmed, and
                    // SetEnable(false) comes after that read; the plain password, not the hash,
                    // goes to LoginPanel.
                    LoginPanel.Instance().SetAccountAndPwd(m_ipAccount.text, m_ipPwd.text);
                    SetEnable(false);
                    ServerMsgMgr.Instance().RequestLogOut();
                });
            }
            else
            {
                NoticePanel.Instance().SetNotice(Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6010).content, () =>
                {
                    LoginPanel.Instance().SetEnable(true);
                    LoginPanel.Instance().SetAccountAndPwd(m_ipAccount.text, m_ipPwd.text);
                    SetEnable(false);                   
                });
            }
        }
        else
        {
            // Any nonzero result shows notice 6014 and leaves the panel open with its fields
            // intact.
            NoticeMgr.Instance().Notice(6014);
        }
    }

    public bool IsBindMode()
    {
        return m_bBind;
    }
}
