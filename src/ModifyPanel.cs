/*
 * Runs a password-change dialog. When OK is pressed, the three input fields are checked, and only
 * if all three pass are the old and new passwords MD5-hashed and sent to the server. Enabling the
 * panel subscribes to the account manager's modify-password result event and clears every input
 * and message; disabling it unsubscribes. A zero result shows one notice and closes the panel,
 * while any other result shows a different notice and leaves it open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModifyPanel: UIPanel
{
	static ModifyPanel				m_instance;

	Text							m_textOldInfo;
	Text							m_textPwdInfo;
	Text							m_textPwdSureInfo;
	InputField						m_ipPwdOld;
	InputField						m_ipPwd;
	InputField						m_ipPwdSure;
	bool							m_bBind;

	//--------------------------------------------------------------------------------
	public static ModifyPanel Instance()
	{
		return m_instance;
	}
	
	void Awake()
	{
		// The last instance to wake becomes the one Instance() returns; until then Instance()
		// returns null.
		m_instance = this;

		Button btnOK = transform.Find("ButtonOK").GetComponent<Button>();
		btnOK.onClick.AddListener(OnOK);
		Button btnCancel = transform.Find("ButtonCancel").GetComponent<Button>();
		btnCancel.onClick.AddListener(OnCancel);
		Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
		btnClose.onClick.AddListener(()=>{
			SetEnable(false);
		});

		m_ipPwdOld = transform.Find("InputOld").GetComponent<InputField>();
		m_ipPwdOld.onEndEdit.AddListener(OnEndAccount);
		m_ipPwd = transform.Find("InputPassword").GetComponent<InputField>();
		m_ipPwd.onEndEdit.AddListener(OnEndPwd);
		m_ipPwdSure = transform.Find("InputPasswordSure").GetComponent<InputField>();
		m_ipPwdSure.onEndEdit.AddListener(OnEndPwdSure);
	
		m_textOldInfo = transform.Find("OldInfo").GetComponent<Text>();
		m_textPwdInfo = transform.Find("PwdInfo").GetComponent<Text>();
		m_textPwdSureInfo = transform.Find("SureInfo").GetComponent<Text>();
	}
	
	// Use this for initialization
	void Start () {
		float nW = 1536;
		float W = 0;
		float H = 0;
		W = Screen.width;
		H = Screen.height;
		RectTransform rt = transform.GetComponent<RectTransform>();
		Vector2 v = rt.sizeDelta;
		// Sets the width to 1536 times the screen aspect ratio and leaves the height as it is; for
		// example, a 1920x1080 screen gives 1536*1920/1080 ≈ 2730.7.
		v.x = nW * W / H;
		rt.sizeDelta = v;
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
		// The && operators short-circuit, so once a check fails, the later checks neither run nor
		// update their message text.
		if (CheckOldPwd(m_ipPwdOld.text)&& CheckPassword(m_ipPwd.text) && CheckSurePassword(m_ipPwdSure.text))
		{
			string NewPsd = LuaFramework.Util.md5(m_ipPwd.text);
			string oldPsd = LuaFramework.Util.md5(m_ipPwdOld.text);
			ServerMsgMgr.Instance().RequsetModifyPwd(oldPsd, NewPsd);
		}
	}
	// 取消
	void OnCancel()
	{
		SetEnable(false);
	}
	
	void Refresh()
	{
		m_ipPwdOld.text = string.Empty;
		m_ipPwd.text = string.Empty;
		m_ipPwdSure.text = string.Empty;
		
		m_textOldInfo.text = string.Empty;
		m_textPwdInfo.text = string.Empty;
		m_textPwdSureInfo.text = string.Empty;
	}
	
	public override void SetEnable(bool b)
	{
		base.SetEnable(b);
		// Subscribing on each enable and unsubscribing on each disable keeps OnResult attached
		// only while the panel is shown; enabling twice without a disable in between would attach
		// it twice.
		if (true == b)
		{
			AccountInfoMgr.Instance().m_eventModifyPwd += OnResult;
			Refresh();
		}
		else
		{
			AccountInfoMgr.Instance().m_eventModifyPwd -= OnResult;
		}
	}

	bool CheckOldPwd(string strPwd)
	{
		// The old password is held to the same minimum length constant as the new one.
		if (strPwd.Length < GameDefine.MIN_ACCOUNT_LENGTH)
		{
			m_textOldInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6005).content;
			return false;
		}
		return true;
	}

	// 判断密码
	bool CheckPassword(string strPwd)
	{
		if (strPwd.Length < GameDefine.MIN_ACCOUNT_LENGTH)
		{			
			m_textPwdInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6005).content;
			return false;
		}
		m_textPwdInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6008).content;
		return true;
	}

	// 判断确认密码
	bool CheckSurePassword(string strPwdSure)
	{
		// Length is checked before equality, so a short confirmation shows the length message even
		// when it matches.
		if (strPwdSure.Length < GameDefine.MIN_ACCOUNT_LENGTH)
		{
			m_textPwdSureInfo.text = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(6005).content;
			return false;
		}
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

	}

	void OnEndPwd(string strPwd)
	{

	}

	void OnEndPwdSure(string strPwdSure)
	{

	}

	void OnResult(ushort uResult)
	{	
		// Zero is the only result that closes the panel, so after any other code the user can edit
		// the fields and retry.
		if (0 == uResult)
		{
			NoticeMgr.Instance().Notice(6016);
			SetEnable(false);
		}
		else
		{
			NoticeMgr.Instance().Notice(6015);
		}
	}
}
