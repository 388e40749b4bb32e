/*
 * First step of phone registration: checks a phone number, requests an SMS code with a 60-count
 * resend countdown, and sends the number with the entered code to the server. The server's reply
 * arrives through the account manager's registration-check event, which is subscribed while the
 * panel is shown. On result 0 the panel opens RegisterPasswordPanel, hands it the code, bind flag
 * and operation type, and hides itself; other results write a notice into a label. The entered
 * number is also saved as the account manager's MemberID, which the password panel later sends.
 */
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

public class RegisterPhonePanel : UIPanel
{
    /// <summary>
    /// Returns the instance stored in Awake; it is null until this panel's Awake has run.
    /// </summary>
    public static RegisterPhonePanel Instance()
    {
        return m_instance;
    }
    
    void Awake()
    {
        m_instance = this;
        
        Button btnOK = transform.Find("ButtonOK").GetComponent<Button>();
        btnOK.onClick.AddListener(OnOK);
        
        Button btnCancel = transform.Find("ButtonCancel").GetComponent<Button>();
        btnCancel.onClick.AddListener(OnCancel);
        
        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(()=>{SetEnable(false);});
        
        Button btnSendMessage = transform.Find("ButtonSendMessage").GetComponent<Button>();
        btnSendMessage.onClick.AddListener(OnSendMessage);
        // Saves the button label's original text so the countdown can append "(n)" to it and later
        // restore it.
        m_ButontextLeftTime = btnSendMessage.transform.Find("Text").GetComponent<Text>();
        m_SaveNormalString = m_ButontextLeftTime.text;
        
        m_ipAccount = transform.Find("InputAccount").GetComponent<InputField>();
        m_ipAccount.onEndEdit.AddListener(OnEndAccount);
        
        m_ipPwdSure = transform.Find("InputPasswordSure").GetComponent<InputField>();
        m_ipPwdSure.onEndEdit.AddListener(OnEndPwdSure);
        
        m_textAccountInfo = transform.Find("AccInfo").GetComponent<Text>();
        
        m_textPwdSureInfo = transform.Find("SureInfo").GetComponent<Text>();
    }
    
    void OnEnable()
    {
    }
    
    void Start () 
    {
        // Same resize as the password panel: width = 1536 * screen width / screen height, height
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
    
    public void SetDoBind(bool bBind)
    {
        m_bBind = bBind;
    }
    
    void OnOK()
    {
        // The field named InputPasswordSure holds the SMS code here; its text is sent and later
        // passed to the password panel.
        if(CheckAccount(m_ipAccount.text) && CheckSurePassword(m_ipPwdSure.text))
        {
            m_strSmscode = m_ipPwdSure.text;

            // Set before the request because RegisterPasswordPanel sends this MemberID with its
            // own request.
            AccountInfoMgr.Instance().MemberID = m_ipAccount.text;
            ServerMsgMgr.Instance().DoPhoneRegist(m_ipAccount.text, m_strSmscode, m_uOperType);
        }
        
    }
    
    void OnCancel()
    {
        SetEnable(false);
    }
    
    void OnSendMessage()
    {
        // Presses are ignored while m_nReTime is above 0; an invalid number sends nothing and
        // starts no countdown.
        if(m_nReTime <= 0)
        {
            if (CheckAccount(m_ipAccount.text))
            {
                // Disables the button and starts the timer that calls reflashTime, then requests
                // the code for this operation type.
                m_nReTime = 60;
                Button btnSendMessage = transform.Find("ButtonSendMessage").GetComponent<Button>();
                btnSendMessage.interactable = false;
                m_nTimerID = Timer.Instance().AddTimer(1,true, ()=>{ reflashTime(); }, eTimerType.eTimerType_Normal);
                
                ServerMsgMgr.Instance().RequestSmscode(m_ipAccount.text, m_uOperType);
            }          
        }
    }
    
    /// <summary>
    /// Each call shows the count and then decrements it. From 60 the label runs (60) down to (1);
    /// on the next call the count is 0, so the button is re-enabled, the timer removed and the
    /// original label restored, which makes 61 calls in all.
    /// </summary>
    void reflashTime()
    {
        m_ButontextLeftTime.text = m_SaveNormalString + "(" + m_nReTime + ")";
        if(m_nReTime <= 0)
        {
            Button btnSendMessage = transform.Find("ButtonSendMessage").GetComponent<Button>();
            btnSendMessage.interactable = true;
            Timer.Instance().RemoveTimer(m_nTimerID);
            
            m_ButontextLeftTime.text = m_SaveNormalString;
        }
        else
        {
            --m_nReTime;
        }
    }
    
    void Refresh()
    {
        m_ipAccount.text = string.Empty;
        m_ipPwdSure.text = string.Empty;
        
        m_textAccountInfo.text = string.Empty;
        m_textPwdSureInfo.text = string.Empty;
    }
    
    public override void SetEnable(bool b)
    {
        base.SetEnable(b);
        
        if(b == true)
        {
            AccountInfoMgr.Instance().m_eventRegitCheckResult += CheckRegistResult;
            Refresh();
        }
        else
        {
            AccountInfoMgr.Instance().m_eventRegitCheckResult -= CheckRegistResult;
        }
    }
    
    /// <summary>
    /// Returns true when any character fails char.IsNumber, and false for an all-digit string or an
    /// empty one.
    /// </summary>
    bool CheckOtherChar(string strCheck)
    {
        if(strCheck == string.Empty || strCheck == string.Empty)
        {
            return false;
        }
        bool bInvalid = false;
        
        char ch;
        foreach(char c in strCheck)
        {
            ch = c;
            if(!char.IsNumber(ch))
            {
                bInvalid = true;
            }
                       
        }
        return bInvalid;
    }
    
    /// <summary>
    /// A length below GameDefine.MIN_PHONE_LENGTH fails with notice 6001; a number long enough but
    /// with any non-digit character fails with 6002.
    /// </summary>
    bool CheckAccount(string strAccount)
    {
        if(strAccount.Length < GameDefine.MIN_PHONE_LENGTH)
        {
            m_textAccountInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6001).content;
            return false;
        }
        
        if(CheckOtherChar(strAccount) == true)
        {
            m_textAccountInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6002).content;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks only the code's length against GameDefine.MIN_ACCOUNT_LENGTH, with no comparison to
    /// another field.
    /// </summary>
    bool CheckSurePassword(string strPwdSure)
    {
        if(strPwdSure.Length < GameDefine.MIN_ACCOUNT_LENGTH)
        {
            m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6005).content;
            return false;
        }
        
        m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6009).content;
        return true;
    }
    
    void OnEndAccount(string strAccount)
    {
        
    }
    
    void OnEndPwdSure(string strPwdSure)
    {
        
    }
    
    /// <summary>
    /// 0 moves on to the password panel. -1 shows its notice under the account field, -2 and -3
    /// show theirs under the code field, and any other value shows 5003 under the account field.
    /// </summary>
    void CheckRegistResult(short sResult)
    {
        if(sResult == 0)
        {
            m_textAccountInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6007).content;
            
            // SetEnable(true) runs first, so its Refresh clears only the inputs; the setters that
            // follow store values Refresh does not touch.
            RegisterPasswordPanel.Instance().SetEnable(true);
            RegisterPasswordPanel.Instance().SetDoBind(m_bBind);
            RegisterPasswordPanel.Instance().SetSmsCode(m_strSmscode);
            RegisterPasswordPanel.Instance().SetOperType(m_uOperType);

            SetEnable(false);
        }
        else if(sResult == -1)
        {
            m_textAccountInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6004).content;
        }
        else if(sResult == -2)
        {
            m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6018).content;
        }
        else if (sResult == -3)
        {
            m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6019).content;
        }
        else
        {
            m_textAccountInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(5003).content;
        }
    }

    public void SetOperType(ushort uType)
    {
        m_uOperType = uType;
    }

    /// <summary>
    /// Reports the bind flag set through SetDoBind.
    /// </summary>
    public bool IsBindMode()
    {
        return m_bBind;
    }
    
    public Text m_textAccountInfo;
    Text m_textPwdSureInfo;
    Text m_ButontextLeftTime;
    
    InputField m_ipAccount;
    InputField m_ipPwdSure;
    
    string m_SaveNormalString;
    string m_strSmscode;

    private static RegisterPhonePanel m_instance;
    private bool m_bBind = false;
    private ushort m_uOperType;
    private int m_nTimerID;
    private int m_nReTime;
}
