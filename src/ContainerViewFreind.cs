/*
 * Shows one friend row. ViewFriendData stores a RelationInfo and fills the head icon, grade icon,
 * stars, name, sex flag and state text. It shows the invite button only for state 0. Below the top
 * grade, stars come from up to five child objects. At or above the top grade, a single text shows
 * the star count instead. Tapping the row opens the local player's own account page or requests
 * the friend's role view. The invite button sends a one-id list unless the friend is already a
 * teammate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class ContainerViewFreind : MonoBehaviour {

	/// <summary>
	/// Matches the child objects Star0 to Star4 collected in Awake.
	/// </summary>
	private const int MaxStar = 5;
	private Text 			m_textAccountName 	= null;

	private Transform 		m_tfBoyFlag			= null;
	private Transform 		m_tfGirlFlag		= null;
	
	private Text 			m_textState			= null;
	
	private Button 			m_btnInvite			= null;
	private Button	 		m_btnSelf			= null;

	private Image 			m_imgHeadIcon		= null;
	private Image 			m_imgGradeIcon		= null;

	private Transform 		m_tfGradeProgress	= null;
	private Transform 		m_tfFull			= null;

	private Text 			m_textGradeName		= null;
	private Text 			m_textFullStarNum	= null;

	private RelationInfo 					m_data 			= null;
	private List<Transform> 				m_listStar 		= new List<Transform>();
	private List<Transform> 				m_listFlag 		= new List<Transform>();

    void Awake()
    {
		m_imgHeadIcon 						= (Image)transform.FindChild("Icon").GetComponent<Image>();
        m_textAccountName 					= (Text)transform.FindChild("Name").GetComponent<Text>();

        m_tfBoyFlag							= transform.Find("Flag/Boy");
        m_tfGirlFlag						= transform.Find("Flag/Gril");

		m_textState							= (Text)transform.Find("Text").GetComponent<Text>();
		m_btnInvite							= (Button)transform.Find("Button").GetComponent<Button>();
		
		m_btnInvite.onClick.AddListener(DoInvite);

		m_btnSelf 							= (Button)transform.GetComponent<Button>();
		m_btnSelf.onClick.AddListener(ViewSelf);

		m_imgGradeIcon						= (Image)transform.FindChild("GradeIcon").GetComponent<Image>();
		// Hidden until a grade texture has loaded.
		m_imgGradeIcon.gameObject.SetActive(false);

		m_tfGradeProgress					= transform.Find("GradeStar/Progress");
		m_tfFull							= transform.Find("GradeStar/Full");

		m_textFullStarNum					= (Text)m_tfFull.Find("Text").GetComponent<Text>();

		for(int i = 0; i < MaxStar; ++i)
		{
			Transform tfStar = m_tfGradeProgress.Find("Star"+i);
			Transform tfFlag = tfStar.Find("Flag");
			m_listStar.Add(tfStar);
			m_listFlag.Add(tfFlag);
		}

		m_tfFull.gameObject.SetActive(false);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void SetIcon(Int16 sID)
	{
		if(sID == GameDefine.CustomHeadIcon)
		{
			// Reads m_data, which ViewFriendData assigns before calling this.
			PhotoLoadMgr.Instance().LoadCustomHead(m_data.m_lRoleID, delegate(string strName, Texture tex){
				if(tex == null) return;
				m_imgHeadIcon.sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height) ,new Vector2(0.5f,0.5f));
			});
		}
		else
		{
			Protoheadicon headIconData = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((Int32)sID);
			ResLoadMgr.Instance().LoadRes(headIconData.sprite, BundleResType.BundleResType_Icon, delegate(BundleRes br) {
				Texture2D tex = br.m_resObj as Texture2D;
				if(tex == null) return;
				m_imgHeadIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height) ,new Vector2(0.5f,0.5f));
			});
		}
	}

	void SetGradeInfo(Int16 sGrade, int nStar)
	{
		// Grade 0 is treated as grade 1, with a warning.
		if(sGrade == 0)
		{
			sGrade = 1;
			Debug.LogWarning("Get sGrade is 0 and modify to 1");
		}

		Protograde graData = Singleton<ProtoManager>.instance.ProtoGradeTable.get(sGrade);
		if(graData != null)
		{
			ResLoadMgr.Instance().LoadRes(graData.icon, BundleResType.BundleResType_Icon, delegate(BundleRes br) {
				Texture2D tex = br.m_resObj as Texture2D;
				if(tex == null) return;
				m_imgGradeIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height) ,new Vector2(0.5f,0.5f));
				m_imgGradeIcon.gameObject.SetActive(true);
			});
		}

		Int16 maxGrade = Singleton<ProtoManager>.instance.GetMaxGrade();
		// At or above the top grade, the star row is replaced by a count: with nStar 37, the text
		// reads "37".
		if(sGrade >= maxGrade)
		{
			m_tfFull.gameObject.SetActive(true);
			m_tfGradeProgress.gameObject.SetActive(false);
			m_textFullStarNum.text = nStar.ToString();
		}
		else
		{
			m_tfFull.gameObject.SetActive(false);
			m_tfGradeProgress.gameObject.SetActive(true);
			for(int i = 0; i < MaxStar; ++i)
			{
				// Example: starnum 3 and nStar 2 show Star0 to Star2, with flags on Star0 and
				// Star1.
				m_listFlag[i].gameObject.SetActive(i < nStar);
				// With no grade data, every star is hidden.
				m_listStar[i].gameObject.SetActive(graData != null && i < graData.starnum);
			}
		}
	}

	string EnCodeStateToString(byte state)
	{
		// Codes 0 to 3 map to fixed labels; any other value gets a fallback label.
		switch(state)
		{
		case 0:
			return "在线";
			case 1:
			return "组队中";
			case 2:
			return "游戏中";
			case 3:
			return "离线";
			default:
			return "未知";
		}
	}

	public void ViewFriendData(RelationInfo info)
	{
		m_data = info;
		SetIcon((Int16)info.m_uIconID);
		// The star count is cast to Int16 and then widened back to int.
		SetGradeInfo((Int16)info.m_uGrade, (Int16)info.m_uStar);
		m_textAccountName.text = m_data.m_strRelationName;
		bool bBoy = (m_data.m_bSex == 0);
		m_tfBoyFlag.gameObject.SetActive(bBoy);
		m_tfGirlFlag.gameObject.SetActive(!bBoy);
		
		m_textState.text = EnCodeStateToString(info.m_gameState);
		m_btnInvite.gameObject.SetActive(info.m_gameState == 0);
	}

	void DoInvite()
	{
		// An existing teammate gets notice 5016 and no invite.
		if(TeamMgr.Instance().IsMyTeamMember(m_data.m_lRoleID))
		{
			NoticeMgr.Instance().Notice(5016);
			return;
		}
		List<UInt64> ids = new List<UInt64>();
		ids.Add(m_data.m_lRoleID);
		ServerMsgMgr.Instance().InviteToTeam(ids);
	}

	void ViewSelf()
	{
		// Role id 0 is ignored; the player's own id opens the account panel on the Person tab.
		if(m_data.m_lRoleID != 0)
		{
			if(m_data.m_lRoleID == AccountInfoMgr.Instance().PlayerID)
			{
				AccountInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Person);
			}
			else
			{
				ServerMsgMgr.Instance().RequestViewRole(m_data.m_lRoleID);
			}
		}
	}
}
