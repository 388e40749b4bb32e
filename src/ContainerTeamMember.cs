/*
 * Fills one member slot in the team view. SetData either hides the slot or fills it from a
 * TeamPlayerInfo and stores the player id, which the delete, view and custom-head calls use later.
 * The local player's own slot gets an editable room-name field and a random-name button. Other
 * slots show a delete button only when the local player leads the team. While the player types,
 * OnNameChange drops a disallowed trailing character. When editing ends, the whole name is checked
 * against the character rule and the masked-word table before it is stored in
 * AccountInfoMgr.RoomName.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

/** 				组队界面，组员容器											*/
public class ContainerTeamMember : MonoBehaviour {
	private Transform 		m_tfDataView		= null;
	private Transform 		m_tfSelfbg			= null;
	private Image 			m_iconHead			= null;
	private Text 			m_textAccountName	= null;

	private Transform 		m_tfBoyFlag			= null;
	private Transform 		m_tfGirlFlag		= null;

	private InputField 		m_input				= null;
	private Button 			m_btnRrank			= null;

	private Button 			m_btnDel			= null;

	private bool 			m_bSelf				= false;
	private Button 			m_btnSelf			= null;
	/// <summary>
	/// Set by SetData and 0 before it.
	/// </summary>
	private UInt64 			m_uPlayerID			= 0;

    void Awake()
    {
		m_tfDataView 					= transform.Find("PlayerInfo");
		m_tfSelfbg 						= m_tfDataView.Find("SelfBg");
        m_iconHead 						= (Image)m_tfDataView.Find("bg/Icon").GetComponent<Image>();
        m_textAccountName 				= (Text)m_tfDataView.Find("Name").GetComponent<Text>();

        m_tfBoyFlag						= m_tfDataView.Find("Flag/Boy");
        m_tfGirlFlag					= m_tfDataView.Find("Flag/Gril");

		m_input 						= (InputField)m_tfDataView.Find("InputField").GetComponent<InputField>();
		m_input.onValueChanged.AddListener(OnNameChange);
		m_input.onEndEdit.AddListener(OnEndEditName);

		m_btnRrank 						= (Button)m_input.transform.Find("ButtonRank").GetComponent<Button>();
		m_btnRrank.onClick.AddListener(RankRoomName);

		m_btnDel						= (Button)m_tfDataView.Find("ButtonDel").GetComponent<Button>();
		m_btnDel.onClick.AddListener(RequestDelPalyer);

		m_btnSelf						= (Button)m_tfDataView.GetComponent<Button>();
		m_btnSelf.onClick.AddListener(OnClickSelf);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void RequestDelPalyer()
	{
		ServerMsgMgr.Instance().RequestDelTeamPlayer(m_uPlayerID);
	}

	public void SetData(TeamPlayerInfo info)
	{
		// A null entry only hides the view; the stored id and texts keep their previous values.
		if(info == null)
		{
			m_tfDataView.gameObject.SetActive(false);
			return;
		}
		m_tfDataView.gameObject.SetActive(true);

		m_uPlayerID = info.uPlayerID;
		m_bSelf = (m_uPlayerID == AccountInfoMgr.Instance().PlayerID);

		// 头像
		SetIcon((Int16)info.uHeadIcon);
		// 名字
		m_textAccountName.text = info.strAccountName;
		// Sex 0 shows the boy flag and any other value shows the girl flag.
		m_tfBoyFlag.gameObject.SetActive(info.uSex == 0);
		m_tfGirlFlag.gameObject.SetActive(info.uSex != 0);
		// 昵称
		m_input.text = info.strRoomName;
		// 按钮
		if(m_bSelf)
		{
			m_btnDel.gameObject.SetActive(false);
			m_input.interactable = true;
			m_btnRrank.gameObject.SetActive(true);
			m_tfSelfbg.gameObject.SetActive(true);
		}
		else
		{
			// Another member's slot shows delete only when the local player is the team leader.
			m_btnDel.gameObject.SetActive(TeamMgr.Instance().IsTeamLeader(AccountInfoMgr.Instance().PlayerID));
			m_input.interactable = false;
			m_btnRrank.gameObject.SetActive(false);
			m_tfSelfbg.gameObject.SetActive(false);
		}
	}

	void SetIcon(Int16 sID)
	{
		// Custom heads are fetched by player id, which SetData stores before calling this.
		if(sID == GameDefine.CustomHeadIcon)
		{
			PhotoLoadMgr.Instance().LoadCustomHead(m_uPlayerID, delegate(string strName, Texture tex){
				if(tex == null) return;
				m_iconHead.sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height) ,new Vector2(0.5f,0.5f));
			});
		}
		else
		{
			Protoheadicon headIconData = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((Int32)sID);
			ResLoadMgr.Instance().LoadRes(headIconData.sprite, BundleResType.BundleResType_Icon, delegate(BundleRes br) {
				Texture2D tex = br.m_resObj as Texture2D;
				if(tex == null) return;
				m_iconHead.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height) ,new Vector2(0.5f,0.5f));
			});
		}
	}

	//检测单个字符的合法性
	private bool CheckSingleChar(char c)
	{
		bool bRet = false;
		
		// Returns true for a disallowed character; letters, digits and underscore are allowed.
		if (!char.IsLetter(c) && !char.IsNumber(c)  && c != '_')
		{
			bRet = true;
		}
		return bRet;
	}
	
	void OnNameChange(string strName)
	{
		if(strName == string.Empty || strName == "")
			return;
		
		int nNameLength = strName.Length;
		// Only the last character is checked: typing "ab!" turns the field back into "ab". A bad
		// character earlier in the text is caught at end of edit by CheckOtherChar.
		char single = strName[nNameLength - 1];
		if(CheckSingleChar(single) == true)
		{
			strName = strName.Substring(0, nNameLength - 1);
			m_input.text = strName;
		}
	}

	bool CheckOtherChar(string strCheck)
	{
		if(strCheck == string.Empty || strCheck == "")
			return false;
		
		bool bRet = false;
		// Checks every character and returns true if any one is disallowed.
		foreach(char single in strCheck)
		{
			if (!char.IsLetter(single) && !char.IsNumber(single)  && single != '_')
			{
				bRet = true;
			}
		}
		
		return bRet;
	}
	
	bool CheckMaskingwordOK(string strName)
	{
		if(strName == string.Empty || strName == "")
			return true;
		
		// Substring match against every masked word: a name that contains a masked word anywhere
		// is rejected.
		Dictionary<int, Protomaskingword> maskData = Singleton<ProtoManager>.instance.ProtoMaskwordTable.get();
		foreach(KeyValuePair<int, Protomaskingword> pair in maskData)
		{
			if(strName.Contains(pair.Value.word))
			{
				return false;
			}
		}
		
		return true;
	}
	
	private void OnEndEditName(string strname)
	{
		// An empty edit is ignored and the stored RoomName is kept. A disallowed character or a
		// masked word restores the stored name in the field.
		if(strname == string.Empty || strname == "")
			return;

		bool bOtherChar = CheckOtherChar(strname);
		if(bOtherChar || !CheckMaskingwordOK(strname))
		{
			// A bad character takes priority in choosing the notice, 6002 before 6017.
			NoticeMgr.Instance().Notice(bOtherChar ? 6002 : 6017);
			m_input.text = AccountInfoMgr.Instance().RoomName;
			return;
		}
		
		AccountInfoMgr.Instance().RoomName = strname;
	}

	/// <summary>
	/// Random.Range with ints excludes the max, so one is added to it and keys run from 1 to
	/// Count-1. With 10 entries, keys 1 to 9 can be picked. The name is built as third, second,
	/// third, and the team is notified.
	/// </summary>
	void RankRoomName()
	{
		Dictionary<int, Protothird_name> third = Singleton<ProtoManager>.instance.ProtoThirdNameTable.get();
		int third_max = third.Count - 1;
		int nrank = UnityEngine.Random.Range(1, third_max + 1);
		// The two third-table picks are drawn independently, so the same word can appear at both
		// ends.
		int nrank1 = UnityEngine.Random.Range(1, third_max + 1);
		
		Dictionary<int, Protosecond_name> second =  Singleton<ProtoManager>.instance.ProtoSecondNameTable.get();
		int second_max = second.Count - 1;
		int nrank2 = UnityEngine.Random.Range(1, second_max + 1);
		
		string strName = third[nrank].name + second[nrank2].name + third[nrank1].name;
		
		m_input.text = strName;
		AccountInfoMgr.Instance().RoomName = strName;
		
		// Runs after the new name is stored locally.
		ServerMsgMgr.Instance().NoticeChangeRoomNameInTeam();
	}

	void OnClickSelf()
	{
		// Tapping one's own slot does nothing; any other slot requests that player's role view.
		if(AccountInfoMgr.Instance().PlayerID == m_uPlayerID)
			return;
		ServerMsgMgr.Instance().RequestViewRole(m_uPlayerID);
	}
}
