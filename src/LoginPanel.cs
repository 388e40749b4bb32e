/*
 * Drives the login screen. Awake wires up the buttons and input fields. Refresh runs each time
 * SetEnable(true) shows the panel, and picks the channel layout (OtherModel) or the self-package
 * layout (SelfModel) from ThirdInterFace.SelfPackage. Guest, account and platform logins each set
 * AccountInfoMgr.LoginModel first, then hand off to ServerMsgMgr.RoleLogin or
 * ThirdInterFace.Login. Server replies come back through ErrorResult, which shows the account or
 * password error marker. The m_bSecWord flag links Refresh, the input callbacks and OnLogAccount,
 * so a stored password is resent unchanged while a typed one is hashed first.
 */
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;
using UnityEngine.SceneManagement;

public class LoginPanel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. Instance() returns null until this panel's Awake has run.
	/// </summary>
	private static LoginPanel m_instance;

	private Transform m_tfErrorAccount;
	private Transform m_tfErrorPwd;
	private InputField m_ipAccount;
	private InputField m_ipPwd;
	private Transform m_btnWeiXinTf;

	/// <summary>
	/// True while the password field shows the placeholder written by Refresh rather than text the
	/// user typed. In that state OnLogAccount skips hashing and sends the stored MemberPwd.
	/// </summary>
	private bool m_bSecWord = false;

	private Transform m_tfSelfModel;
	private Transform m_tfOtherModel;
	private Transform m_tfOtherModelFast;

	public static LoginPanel Instance()
	{ 
		return m_instance; 
	}

	private void Awake()
	{
		m_instance = this;

		m_tfSelfModel = transform.Find("SelfModel");
		m_tfOtherModel = transform.Find("OtherModel");
		m_tfOtherModelFast = transform.Find("OtherModel/QuickStart");


		// The same QuickStart child is also kept as m_tfOtherModelFast, which Refresh hides for
		// some channels.
		Button btnLoginOther = m_tfOtherModel.Find("QuickStart").GetComponent<Button>();
		btnLoginOther.onClick.AddListener(QuickStart);

		Button btnLogAccountO = m_tfOtherModel.Find("AccountLogin").GetComponent<Button>();
		btnLogAccountO.onClick.AddListener(OtherAccountLogin);

		Button btnLogin = (Button)transform.Find("SelfModel/BeginGame").GetComponent<Button>();
		btnLogin.onClick.AddListener(LoginGuest);

		Button btnRegister = (Button)transform.Find("SelfModel/ButtonRegister").GetComponent<Button>();
		btnRegister.onClick.AddListener(OnRegister);

		Button btnLogAccount = (Button)transform.Find("SelfModel/ButtonLogAccount").GetComponent<Button>();
		btnLogAccount.onClick.AddListener(OnLogAccount);

		Button btnGetBack = (Button)transform.Find("SelfModel/ButtonGetBack").GetComponent<Button>();
		btnGetBack.onClick.AddListener(OnGetBack);

		Button btnplatform = (Button)transform.Find("SelfModel/ButtonWeiXinLogin").GetComponent<Button>();
		btnplatform.onClick.AddListener(OnWeiXinLogin);

		m_btnWeiXinTf = transform.Find("SelfModel/ButtonWeiXinLogin");

		m_ipAccount = transform.Find("SelfModel/InputAccount").GetComponent<InputField>();
		// onEndEdit fires when editing finishes, so each error marker updates as soon as the user
		// leaves its field.
		m_ipAccount.onEndEdit.AddListener(CheckAccount);

		m_ipPwd = transform.Find("SelfModel/InputPassword").GetComponent<InputField>();
		m_ipPwd.onEndEdit.AddListener(CheckPassword);

		m_tfErrorAccount = transform.Find("SelfModel/AccInfo");
		// Both error markers start hidden. CheckAccount, CheckPassword and ErrorResult turn them
		// on.
		m_tfErrorAccount.gameObject.SetActive(false);

		m_tfErrorPwd = transform.Find("SelfModel/PwdInfo");
		m_tfErrorPwd.gameObject.SetActive(false);
	}

	// Use this for initialization
	private void Start()
	{
		GameDefine.UIScreenReset(transform);
    }

	// Update is called once per frame
	void Update()
	{
	}

	void LoginGuest()
	{
		// Sends the stored guest id with the guest tag, with the account, password and last
		// argument empty. LoginModel is passed right after being set to the guest tag, so this
		// does the same as QuickStart.
		string strGuestID = AccountInfoMgr.Instance().GuestID;
		AccountInfoMgr.Instance().LoginModel = GameDefine.LOGIN_TAG_GUEST;
		ServerMsgMgr.Instance().RoleLogin(strGuestID,
			AccountInfoMgr.Instance().LoginModel, string.Empty, string.Empty,string.Empty);
	}

	void OnLogAccount()
	{
		string strAccount = m_ipAccount.text;
		// An account shorter than MIN_ACCOUNT_LENGTH stops here; it only shows the account marker
		// and never reaches the server. The password length is not checked on this path.
		if (strAccount.Length < GameDefine.MIN_ACCOUNT_LENGTH)
		{
			CheckAccount(strAccount);
			return;
		}
		string strPwd = m_ipPwd.text;
		// Only typed passwords are hashed with md5 and saved to MemberPwd. If the field still
		// holds the placeholder from Refresh, the hash stored earlier is sent unchanged.
		if (m_bSecWord == false)
		{
			strPwd = Util.md5(strPwd);
			AccountInfoMgr.Instance().MemberPwd = strPwd;
		}
		AccountInfoMgr.Instance().MemberID = strAccount;

		AccountInfoMgr.Instance().LoginModel = GameDefine.LOGIN_TAG_ACCOUNT;
		// Sends an empty guest id and reads the id and password back from AccountInfoMgr, so the
		// values just stored are the ones that reach the server.
		ServerMsgMgr.Instance().RoleLogin(string.Empty,
			GameDefine.LOGIN_TAG_ACCOUNT, AccountInfoMgr.Instance().MemberID, AccountInfoMgr.Instance().MemberPwd, string.Empty);
	}

	void QuickStart()
	{
		string strGuestID = AccountInfoMgr.Instance().GuestID;
		AccountInfoMgr.Instance().LoginModel = GameDefine.LOGIN_TAG_GUEST;
		ServerMsgMgr.Instance().RoleLogin(strGuestID,
			GameDefine.LOGIN_TAG_GUEST, string.Empty, string.Empty, string.Empty);
	}

	/// <summary>
	/// Both platform buttons do the same thing: mark the login as platform and let ThirdInterFace
	/// run its own login flow.
	/// </summary>
	void OtherAccountLogin()
	{
		AccountInfoMgr.Instance().LoginModel = GameDefine.LOGIN_TAG_PLATFORM;
		ThirdInterFace.Instance().Login();
	}

	void OnWeiXinLogin()
	{
		AccountInfoMgr.Instance().LoginModel = GameDefine.LOGIN_TAG_PLATFORM;
		ThirdInterFace.Instance().Login();
	}

	void OnRegister()
	{
		// Register and get-back open the same RegisterPhonePanel with binding off. They differ
		// only in the operation type: 0 here and 1 in OnGetBack.
		RegisterPhonePanel.Instance().SetDoBind(false);
		RegisterPhonePanel.Instance().SetEnable(true);
		RegisterPhonePanel.Instance().SetOperType(0);
	}

	void OnGetBack()
	{
		RegisterPhonePanel.Instance().SetDoBind(false);
		RegisterPhonePanel.Instance().SetEnable(true);
		RegisterPhonePanel.Instance().SetOperType(1);
	}

	public void SetEnable(bool b)
	{
		this.gameObject.SetActive(b);
		// Showing the panel always re-runs Refresh, so the layout and the stored credentials are
		// current. Hiding does nothing further.
		if(b)
		{
			Refresh();
		}
	}

	public void SetAccountAndPwd(string strAccount, string strPwd)
	{
		m_ipAccount.text = strAccount;
		m_ipPwd.text = strPwd;
		// Filling the fields from code clears m_bSecWord, so the next OnLogAccount hashes strPwd
		// as a plain password.
		m_bSecWord = false;
	}

	void Refresh()
	{
        bool selfPackage = ThirdInterFace.Instance().SelfPackage;
        // Channel builds show only OtherModel and return early, which skips the field reset below.
        if (!selfPackage)
        {
            m_tfOtherModel.gameObject.SetActive(true);
            // For these two channel ids the quick-start button is hidden, leaving only account
            // login.
            if (ThirdInterFace.Instance().GetChannelID() == "000033" || ThirdInterFace.Instance().GetChannelID() == "000054")
            {
                m_tfOtherModelFast.gameObject.SetActive(false);
            }
            else
            {
                m_tfOtherModelFast.gameObject.SetActive(true);
            }
            m_tfSelfModel.gameObject.SetActive(false);
            return;
        }

        m_tfOtherModel.gameObject.SetActive(false);
        m_tfSelfModel.gameObject.SetActive(true);

        // The WeiXin button is shown only when the app is installed on the device.
        if (SdkConectorAny.isWXAppInstalled())
        {
            m_btnWeiXinTf.gameObject.SetActive(true);
        }
        else
        {
            m_btnWeiXinTf.gameObject.SetActive(false);
        }

        m_tfErrorAccount.gameObject.SetActive(false);
		m_tfErrorPwd.gameObject.SetActive(false);

		m_ipAccount.text = AccountInfoMgr.Instance().MemberID;
		// The stored password itself is never written into the field; a fixed placeholder stands
		// in for it. m_bSecWord is then set so OnLogAccount will not hash the placeholder.
		if (AccountInfoMgr.Instance().MemberPwd != string.Empty)
		{
			m_ipPwd.text = "**********";
		}
		else
		{
			m_ipPwd.text = string.Empty;
		}
        
		m_bSecWord = true;
	}

	public void ErrorResult(short sResult)
	{
		// 0 changes nothing. Any code other than -1 and -2 is only logged.
		switch(sResult)
		{
		case 0:break;
		case -1://账号错误
			{
				m_tfErrorAccount.gameObject.SetActive(true);
			}
			break;
		case -2://密码错误
			{
				m_tfErrorPwd.gameObject.SetActive(true);
			}
			break;
		default:Debugger.LogError("Receive error login result is " + sResult);break;
		}
	}

	void CheckAccount(string strAccount)
	{
		// Shows the marker while the text is shorter than MIN_ACCOUNT_LENGTH and hides it
		// otherwise. OnLogAccount reuses this check for its early exit.
		m_tfErrorAccount.gameObject.SetActive(strAccount.Length < GameDefine.MIN_ACCOUNT_LENGTH);
	}

	void CheckPassword(string strPwd)
	{
		// Any finished edit of the password field counts as a newly typed password, so the
		// placeholder flag is cleared before the length check.
		m_bSecWord = false;
		m_tfErrorPwd.gameObject.SetActive(strPwd.Length < GameDefine.MIN_PWD_LENGTH);
	}
}
