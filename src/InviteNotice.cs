/*
 * Pops up an incoming invite showing the inviter's head icon, name, sex flag and grade, and
 * answers it through ServerMsgMgr. Notice stores the InviterInfo, fills the view, activates the
 * object and restarts the timer. Update then counts down on the decline button and declines
 * automatically once GameDefine.MAXWAITTIME passes. OnOK and OnCancel send the answer with the
 * stored info and hide the popup. A single instance is exposed through Instance, which Awake sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class InviteNotice : MonoBehaviour {


	private Text m_textAccountName;
	
	private Transform m_tfBoyFlag;
	private Transform m_tfGirlFlag;
	
	
	private Image m_imgHeadIcon;
	private Image m_imgGradeIcon;
	
	private Transform m_tfGradeProgress;
	private Transform m_tfFull;
	private Text m_textGradeName;
	private Text m_textFullStarNum;
	private Text m_textLeftTime;

	private List<Transform> m_listStar = new List<Transform>();
	private List<Transform> m_listFlag = new List<Transform>();

	const int MaxStar = 5;
	private float m_fRunTime;

	private InviterInfo m_data;

	private static InviteNotice m_instance;
	public static InviteNotice Instance()
	{
		return m_instance;
	}

	
	private void Awake()
	{
		m_instance = this;
		
		m_imgHeadIcon = transform.FindChild("Icon").GetComponent<Image>();
		m_textAccountName = transform.FindChild("Name").GetComponent<Text>();
		
		m_tfBoyFlag = transform.Find("Flag/Boy");
		m_tfGirlFlag = transform.Find("Flag/Gril");

		
		
		//Grade
		m_imgGradeIcon = transform.FindChild("GradeIcon").GetComponent<Image>();
		// The grade icon stays hidden until SetGradeInfo has loaded its texture.
		m_imgGradeIcon.gameObject.SetActive(false);
		
		m_tfGradeProgress = transform.Find("GradeStar/Progress");
		m_tfFull = transform.Find("GradeStar/Full");
		m_textFullStarNum = m_tfFull.Find("Text").GetComponent<Text>();
		for(int i = 0;i < MaxStar; i++)
		{
			Transform tfMiddle = m_tfGradeProgress.Find("Star" + i);
			Transform tfFlag = tfMiddle.Find("Flag");
			
			m_listStar.Add(tfMiddle);
			m_listFlag.Add(tfFlag);
		}
		
		m_tfFull.gameObject.SetActive(false);

		Button btnOK = transform.Find("ButtonOK").GetComponent<Button>();
		btnOK.onClick.AddListener( OnOK );
		
		Button btnCancel = transform.Find("ButtonCancel").GetComponent<Button>();
		btnCancel.onClick.AddListener( OnCancel );

		m_textLeftTime = transform.Find("ButtonCancel/Text").GetComponent<Text>();

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_fRunTime += Time.deltaTime;
		// Update runs only while the object is active, so the countdown stops once OnCancel hides
		// it.
		if(m_fRunTime > GameDefine.MAXWAITTIME)
		{
			OnCancel();
			return;
		}

		float fLeft = GameDefine.MAXWAITTIME - m_fRunTime;
		// Shows the whole seconds left, floored: with 6.6 s remaining the label reads 6.
		m_textLeftTime.text = "拒绝(" + Mathf.FloorToInt(fLeft) + ")";
	}

	private void SetIcon(Int16 sID)
	{
		// A custom head is fetched from PhotoLoadMgr by player id instead of from the head icon
		// table, so m_data must already be set, as Notice does.
		if(sID == GameDefine.CustomHeadIcon)
		{
			PhotoLoadMgr.Instance().LoadCustomHead(m_data.uPlayerID, delegate(string strName, Texture tex) {
				if(tex == null)
					return;
				m_imgHeadIcon.sprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));});
			
			return;
		}
		
		
		Protoheadicon pi = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get(sID);
		ResLoadMgr.Instance().LoadRes(pi.sprite, BundleResType.BundleResType_Icon, delegate(BundleRes br)
		                              {
			Texture2D tex = br.m_resObj as Texture2D;
			if(tex == null)
				return;
			
			m_imgHeadIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));});
	}

	private void SetGradeInfo(Int16 sGrade,int nStar)
	{
		// Grade 0 logs a warning and returns, leaving the icon and stars as the previous invite
		// left them.
		if(sGrade == 0)
		{
			sGrade = 1;
			Debug.LogWarning("Get sGrade is 0 and modify to 1");
			return;
		}
		Protograde pg = Singleton<ProtoManager>.instance.ProtoGradeTable.get(sGrade);
		if(pg != null)
		{
			ResLoadMgr.Instance().LoadRes(pg.icon, BundleResType.BundleResType_Icon, delegate(BundleRes br)
			                              {
				Texture2D tex = br.m_resObj as Texture2D;
				if(tex == null)
					return;
				
				m_imgGradeIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				m_imgGradeIcon.gameObject.SetActive(true);
				
			});
		}
		
		Int16 MaxGrade = Singleton<ProtoManager>.instance.GetMaxGrade();
		// At or above the top grade, a number showing nStar replaces the star row.
		if(sGrade >= MaxGrade)
		{
			m_tfFull.gameObject.SetActive(true);
			m_tfGradeProgress.gameObject.SetActive(false);
			m_textFullStarNum.text = nStar.ToString();
		}else{
			m_tfFull.gameObject.SetActive(false);
			m_tfGradeProgress.gameObject.SetActive(true);
			
			for(int i = 0;i < MaxStar;i++)
			{
				// With nStar 2 and a grade allowing 4 stars, slots 0 to 3 show and flags 0 and 1
				// are lit.
				m_listFlag[i].gameObject.SetActive(i < nStar);
				m_listStar[i].gameObject.SetActive(i < pg.starnum);
			}
		}
	}

	public void Notice(InviterInfo info)
	{
		m_data = info;
		SetIcon((Int16)info.uHeadIcon);
		SetGradeInfo((Int16)info.uGrade, (Int16)info.uStar);

		m_textAccountName.text = m_data.strAccountName;
		
		// uSex 0 shows the boy flag; any other value shows the girl flag.
		bool bBoy = m_data.uSex == 0;
		m_tfBoyFlag.gameObject.SetActive(bBoy);
		m_tfGirlFlag.gameObject.SetActive(!bBoy);


		if(!gameObject.activeSelf)
			gameObject.SetActive(true);
		
		// Resetting here restarts the countdown for every new invite, even when the popup was
		// already open.
		m_fRunTime = 0;
	}

	private void OnOK()
	{
		ServerMsgMgr.Instance().AnswerInviteNotice(m_data, true);
		gameObject.SetActive(false);
	}

	private void OnCancel()
	{
		ServerMsgMgr.Instance().AnswerInviteNotice(m_data, false);
		gameObject.SetActive(false);
	}

	public void SetEnable(bool bEnable)
	{
		gameObject.SetActive(bEnable);
	}
}
