/*
 * Edits the player's name, age and sex. Each enable fills the fields from the account data. OK
 * rejects a name that has a character other than a letter, digit or underscore, or that contains a
 * masked word, and shows a notice. An empty age becomes 0, and an age that doesn't parse as ushort
 * aborts with no message. A changed name first asks for confirmation through another panel, with a
 * notice picked by the modify cost. Only after that is the update sent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SetPersonInfoPanel : UIPanel
{
	private static SetPersonInfoPanel m_instance;
	public static SetPersonInfoPanel Instance()
	{
		return m_instance;
	}

	InputField m_inputName;
	InputField m_inputAge;
	Toggle m_togSex0;
	Toggle m_togSex1;

	Text m_textCost;

	ToggleGroup m_togGroup;

	private void Awake()
	{
		m_instance = this;

		m_inputName = transform.Find("Name").GetComponent<InputField>();
		// After each edit, only the last character is checked and removed if bad. "ab!" becomes
		// "ab", but "a!b" stays and is caught in OnOK.
		m_inputName.onEndEdit.AddListener (OnNameChange);
		m_inputAge = transform.Find("Age").GetComponent<InputField>();
		m_togSex0 = transform.Find("Sex0").GetComponent<Toggle>();
		m_togSex1 = transform.Find("Sex1").GetComponent<Toggle>();

		m_togGroup = gameObject.GetComponent<ToggleGroup> ();
		m_togSex0.group = m_togGroup;
		m_togSex1.group = m_togGroup;

		Button btnOK = transform.Find("ButtonOK").GetComponent<Button>();
		btnOK.onClick.AddListener(OnOK);

		m_textCost = transform.Find ("ButtonOK/Text").GetComponent<Text> ();

		Button btnCancel = transform.Find("ButtonCancel").GetComponent<Button>();
		btnCancel.onClick.AddListener(OnCancel);
	}

	private void Refresh()
	{
		m_inputName.text = AccountInfoMgr.Instance().m_attr.strName;
		m_inputAge.text = AccountInfoMgr.Instance().m_attr.sAge.ToString();
		m_textCost.text = "确定";
		if (AccountInfoMgr.Instance ().m_attr.sSex == 0) {
			m_togSex0.isOn = true;
			m_togSex1.isOn = false;
		} else {
			m_togSex0.isOn = false;
			m_togSex1.isOn = true;
		}
	}

	/// <summary>
	/// An empty name passes. Any masked word found as an ordinal, case-sensitive substring rejects
	/// the name.
	/// </summary>
	private bool CheckMaskingwordOK(string strName)
	{
		if (strName == string.Empty|| strName == string.Empty) {
			return true;
		}
		Dictionary<int, Protomaskingword> dicMaskword = Singleton<ProtoManager>.instance.ProtoMaskwordTable.get ();
		foreach (var item in dicMaskword) {
			if (strName.Contains (item.Value.word)) {
				return false;
			}
		}

		return true;
	}
	private void OnOK()
	{
		string strNotice = string.Empty;
		string strName = m_inputName.text;
		foreach (char c in strName) {
			if (CheckSingleChar (c)) {
				NoticeMgr.Instance ().Notice (6002);
				return;
			}
		}
		if (!CheckMaskingwordOK(strName)) {
			NoticeMgr.Instance ().Notice (6017);
			return;
		}
		string strAge = m_inputAge.text;
		if (strAge == string.Empty || strAge == string.Empty) {
			strAge = "0";
			m_inputAge.text = "0";
		}
		ushort uAge;
		// Values such as "70000" or "-1" fail to parse. OK then returns and the panel stays open.
		if (!ushort.TryParse(strAge, out uAge)) {
			return;
		}
		ushort uSex = m_togSex0.isOn?(ushort)0:(ushort)1;

		// Notice 7008 is shown when the current modify cost is positive, otherwise 7007. The
		// request is sent and the panel closed only in the confirmation callback.
		if (AccountInfoMgr.Instance ().m_attr.strName != strName) {
			if (AccountInfoMgr.Instance ().m_attr.nCurModifyCost > 0) {
				strNotice = NoticeMgr.Instance().GetNoticeString(7008);
			} else {
				strNotice = NoticeMgr.Instance().GetNoticeString(7007);
			}

			PersonChildInfoPanel.Instance ().SetContent (strNotice, delegate {
				ServerMsgMgr.Instance ().RequestUpdatePersonInfo (strName, uSex, uAge);
				SetEnable (false);
			});
		} else {
			ServerMsgMgr.Instance().RequestUpdatePersonInfo(strName, uSex, uAge);
			SetEnable(false);
		}
	}

	private void OnCancel()
	{
		SetEnable(false);
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		if (bEnable) {
			Refresh ();
		}
	}

	/// <summary>
	/// Returns true for a bad character. Letters include non-Latin ones, so 'A', '中', '7' and '_'
	/// pass, while ' ' and '-' fail.
	/// </summary>
	private bool CheckSingleChar(char c)
	{
		bool bBad = false;
		if (!char.IsLetter (c) && !char.IsNumber (c)&& c!='_') {
			bBad = true;
		}
		return bBad;
	}

	private void OnNameChange(string strName)
	{
		if (strName == string.Empty || strName == string.Empty) {
			return;
		}
		int nLen = strName.Length;
		char c = strName [nLen-1];
		if (CheckSingleChar (c)) {
			strName = strName.Substring (0, nLen-1);
			m_inputName.text = strName;
		}

	}
}
