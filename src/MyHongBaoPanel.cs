/*
 * Drives an exchange panel with two parts: a row of exchange buttons built from exchange table
 * entry 1, and a ticker of three text strips that scroll upward to show recent exchanges. Enabling
 * the panel requests news from the server, rebuilds the buttons and takes the news list from
 * ExchangeHongBaoNewMgr. Update moves the ticker every frame, and LateUpdate pauses it while a
 * strip sits near y=0. From Start until destruction, attribute-change events keep the balance and
 * exchange-count labels current.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using msg_class;

public class MyHongBaoPanel: UIPanel
{
	static MyHongBaoPanel			m_instance;

	Text							m_textHongBaoBi;
	Transform						m_tfTemplate;
	Transform						m_tfParent;
	List<HBExchangeItem>			m_listItem = new List<HBExchangeItem>();
	string							m_strUrl = string.Empty;	
	Text							m_textTimes;

	/// <summary>
	/// Horizontal spacing per item; the content width is the item count times this value.
	/// </summary>
	const int						Item_Width = 260;
	#region 滚动
	RectTransform					m_rectParentRoll;
	Transform						m_tfRollParent;
	Transform						m_tfRoll_1, m_tfRoll_2, m_tfRoll_3;
	Transform						m_tfTarget;
	Text							m_textRollContent_1, m_textRollContent_2, m_textRollContent_3;
	float							m_rollSizeDeltaY;
	float							m_rollPosYOffset_1;
	/// <summary>
	/// Only ever used negated, as the +80 height at which a strip wraps back.
	/// </summary>
	float							m_rollPosYOffset_2 = -80f;
	/// <summary>
	/// Serves both as the position each strip wraps back to and as the marker, tested with == in
	/// RollContent, that a strip has just wrapped.
	/// </summary>
	float							m_rollPosYOffset_3 = -160;
	float 							m_rollSizeDeltaY_2;
	float							m_rollSizeDeltaY_3;	
	/// <summary>
	/// Strips move only while this is true; LateUpdate clears it and a one-second timer sets it
	/// back.
	/// </summary>
	bool							m_bRollPause = true;
	bool							targetPointMove = true;	
	List<ExchangeHongBaoNew>		m_listHBNews = new List<ExchangeHongBaoNew>();
	float							rollSpeed = 35f;

	/// <summary>
	/// Hold the last y of each strip (m_y1 to m_y3) and of the target point (m_y4); m_y4 is also
	/// set to 0 and to 50 as flags.
	/// </summary>
	float							m_y1, m_y2, m_y3, m_y4;	
	
	/// <summary>
	/// Holds the news-list count from the last strip-1 refresh, and is sent with the news request
	/// on the next enable.
	/// </summary>
	uint							m_newid;
	
	/// <summary>
	/// Index of the news entry shown on strip 1; strips 2 and 3 show the two entries after it.
	/// </summary>
	int								m_index;
	int								m_listLength;
	#endregion 滚动

	//--------------------------------------------------------------------------------
	public static MyHongBaoPanel Instance()
	{
		return m_instance;
	}

	void Awake()
	{
		m_instance = this;

		m_tfParent = transform.Find("one/Scroll View/Viewport/Content");
		m_tfTemplate = m_tfParent.Find("ButtonExchange");

		Button btnAgree = transform.Find("one/ButtonHow").GetComponent<Button>();
		btnAgree.onClick.AddListener(OnHow);
		Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
		btnClose.onClick.AddListener(OnClose);
		Button btnLog = transform.Find("one/ButtonLog").GetComponent<Button>();
		btnLog.onClick.AddListener(OnLog);
		
		m_textHongBaoBi = transform.Find("one/HongBaoBi").GetComponent<Text>();
		m_textTimes = transform.Find("one/LeftTimes").GetComponent<Text>();

		#region 滚动
		m_rectParentRoll = transform.Find("Roll").GetComponent<RectTransform>();
		m_tfRollParent = transform.Find("Roll/Viewport").transform;
		m_tfRoll_1 = transform.Find("Roll/Viewport/Img1").transform;
		m_tfRoll_1.gameObject.SetActive(false);
		m_tfRoll_2 = transform.Find("Roll/Viewport/Img2").transform;
		m_tfRoll_2.gameObject.SetActive(false);
		m_tfRoll_3 = transform.Find("Roll/Viewport/Img3").transform;
		m_tfRoll_3.gameObject.SetActive(false);
		m_tfTarget = transform.Find("Roll/Viewport/TargetPoint").transform;
		m_tfTarget.gameObject.SetActive(false);
		m_textRollContent_1 = transform.Find("Roll/Viewport/Img1/content").GetComponent<Text>();
		m_textRollContent_2 = transform.Find("Roll/Viewport/Img2/content").GetComponent<Text>();
		m_textRollContent_3 = transform.Find("Roll/Viewport/Img3/content").GetComponent<Text>();
		m_rollSizeDeltaY = m_rectParentRoll.sizeDelta.y;
		#endregion 滚动
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);

		if (bEnable)
		{
			ServerMsgMgr.Instance().ExchangeHongBaoNews(m_newid);
			RefreshPanel();
			m_listHBNews = ExchangeHongBaoNewMgr.Instance().GetHBNewsList();
		}
	}

	// Use this for initialization
	void Start () {
		GameDefine.UIScreenReset(this.transform);
		AccountInfoMgr.Instance().m_eventAttrChange += OnAttrChange;
	}

	void Update()
	{
		RollContent();	
	}
	
	void LateUpdate()
	{		
		// While any strip is within 1 unit of y=0, each frame clears the move flag and queues a
		// one-second timer that sets it again.
		if ((m_y1 > -1f && m_y1 < 1f) || (m_y2 > -1f && m_y2 < 1f) || (m_y3 > -1f && m_y3 < 1f))
		{
			m_bRollPause = false;
			Timer.Instance().AddTimer(1f, false, ()=>
			                          {
				
				m_bRollPause = true;
			}, eTimerType.eTimerType_Normal);
		}	
	}
	
	void RollContent()
	{
		if (m_bRollPause && ExchangeHongBaoNewMgr.Instance().m_rollMoveToggle)
		{			
			if (targetPointMove)
			{
				// The target point climbs until it reaches 20, then jumps to -160; that jump is
				// what triggers the list reload below.
				m_y4 = m_tfTarget.localPosition.y < 20f ? m_tfTarget.localPosition.y + rollSpeed * Time.deltaTime : m_rollPosYOffset_3;
				m_tfTarget.localPosition = new Vector3(0, m_y4, 0);
			}
			
			// Exact float equality works here because m_y4 was assigned the constant itself rather
			// than a computed value.
			if (m_y4 == m_rollPosYOffset_3)
			{
				m_listHBNews = ExchangeHongBaoNewMgr.Instance().GetHBNewsList();
				m_y4 = 0;
				targetPointMove = false;
			}			
			
			// At 60 fps a strip rises 35/60 ≈ 0.58 per frame; once it is at or above 80 it is set
			// to -160, giving a 240-unit cycle of about 6.9 seconds.
			m_y1 = m_tfRoll_1.localPosition.y < -m_rollPosYOffset_2 ? m_tfRoll_1.localPosition.y + rollSpeed * Time.deltaTime : m_rollPosYOffset_3;
			m_y2 = m_tfRoll_2.localPosition.y < -m_rollPosYOffset_2 ? m_tfRoll_2.localPosition.y + rollSpeed * Time.deltaTime : m_rollPosYOffset_3;
			m_y3 = m_tfRoll_3.localPosition.y < -m_rollPosYOffset_2 ? m_tfRoll_3.localPosition.y + rollSpeed * Time.deltaTime : m_rollPosYOffset_3;
			
			m_tfRoll_1.localPosition = new Vector3(0, m_y1, 0);
			m_tfRoll_2.localPosition = new Vector3(0, m_y2, 0);
			m_tfRoll_3.localPosition = new Vector3(0, m_y3, 0);			
			
			// Strip 1 has just wrapped, so the list is refreshed and the next entry is chosen.
			if (m_y1 == m_rollPosYOffset_3)
			{
				m_listLength = m_listHBNews.Count;
				m_listHBNews = ExchangeHongBaoNewMgr.Instance().GetHBNewsList();
				m_newid = (uint)m_listHBNews.Count;
				
				if (m_listHBNews.Count > 0)
				{
					if (!m_tfRoll_1.gameObject.activeSelf)
					{
						m_tfRoll_1.gameObject.SetActive(true);
					}
					// If the count is the same as before, the index advances to the next entry; if
					// the count changed, it restarts at 0, and an index out of range also restarts
					// at 0.
					if (m_listLength == m_listHBNews.Count)
					{
						m_index++;
					}
					else
					{
						m_index = 0;
					}
					if (m_index > m_listHBNews.Count - 1 || m_index < 0)
					{
						m_index = 0;
					}
					
					m_textRollContent_1.text = "<color=white>" + m_listHBNews[m_index].roleName + "</color> <color=#ff5f5f>兑换了" + m_listHBNews[m_index].exchangermb + "元</color>";
				}
			}
			// m_y4 == 0 forces strips 2 and 3 to fill right after a list reload, not only when
			// they wrap; this lasts one frame, because the strip-3 branch then sets m_y4 to 50.
			if (m_y2 == m_rollPosYOffset_3 || m_y4 == 0)
			{
				if (!m_tfRoll_2.gameObject.activeSelf)
				{
					m_tfRoll_2.gameObject.SetActive(true);
				}
				// For example, with a count of 5 and an index of 4, the index resets to 0 and
				// strip 2 shows entry 1.
				if (m_index > m_listHBNews.Count - 2)
				{
					m_index = 0;
				}
				
				m_textRollContent_2.text = "<color=white>" + m_listHBNews[m_index + 1].roleName + "</color> <color=#ff5f5f>兑换了" + m_listHBNews[m_index + 1].exchangermb + "元</color>";				
			}
			
			if (m_y3 == m_rollPosYOffset_3 || m_y4 == 0)
			{
				m_listHBNews = ExchangeHongBaoNewMgr.Instance().GetHBNewsList();
				if (!m_tfRoll_3.gameObject.activeSelf)
				{
					m_tfRoll_3.gameObject.SetActive(true);
				}
				// For example, with a count of 5 and an index of 3, the index resets to 0 and
				// strip 3 shows entry 2; strip 1 keeps its text until it next wraps.
				if (m_index > m_listHBNews.Count - 3)
				{
					m_index = 0;
				}
				
				m_textRollContent_3.text = "<color=white>" + m_listHBNews[m_index + 2].roleName + "</color> <color=#ff5f5f>兑换了" + m_listHBNews[m_index + 2].exchangermb + "元</color>";
				// Moves m_y4 off 0 so the forced fill above runs for only the one frame.
				m_y4 = 50f;
			}
			
		}	
	}
		
	void OnDestroy()
	{
		AccountInfoMgr.Instance().m_eventAttrChange -= OnAttrChange;
	}

	void RefreshPanel()
	{
		m_textHongBaoBi.text = AccountInfoMgr.Instance().m_attr.nHongBao.ToString();
		Protohbexchange exchange = Singleton<ProtoManager>.instance.ProtoHbExchangeTable.get(1);
		m_textTimes.text = AccountInfoMgr.Instance().m_attr.nExchangeTimes + "/" + exchange.maxtimes;

		RectTransform rt = m_tfParent.GetComponent<RectTransform>();
		Vector2 v = rt.sizeDelta;
		// For example, 4 stall entries give a content width of 4*260 = 1040.
		v.x = exchange.stall.Count * Item_Width;
		rt.sizeDelta = v;

		m_tfParent.localPosition = Vector3.zero;

		m_strUrl = exchange.urlhelp;

		m_tfTemplate.gameObject.SetActive(true);
		int nCurNum = m_listItem.Count;
		// Existing items are reused in order and given new ids, and new ones are cloned and placed
		// at index*260; items past the new count are left as they are.
		for(int nIndex = 0; nIndex < exchange.stall.Count; nIndex++)
		{
			if (nIndex < nCurNum)
			{
				m_listItem[nIndex].gameObject.SetActive(true);
				m_listItem[nIndex].SetID(exchange.stall[nIndex]);
			}
			else
			{
				HBExchangeItem ni = GetExChangeItem();
				ni.SetID(exchange.stall[nIndex]);
				ni.transform.localPosition =new Vector3(nIndex * Item_Width,0,0);
				m_listItem.Add(ni);
			}
		}
		m_tfTemplate.gameObject.SetActive(false);
	}

	HBExchangeItem GetExChangeItem()
	{
		GameObject go = GameObject.Instantiate(m_tfTemplate.gameObject) as GameObject;
		go.SetActive(true);
		go.transform.SetParent(m_tfParent, false);
		go.transform.localScale = m_tfTemplate.localScale;
		// Adding the component to an active object runs its Awake at once, so SetID can be called
		// straight afterward.
		HBExchangeItem item = go.AddComponent<HBExchangeItem>();
		return item;
	}

	void OnAttrChange(kv msgKV)
	{
		// Only the balance and exchange-count attributes update this panel; all other keys are
		// ignored.
		switch(msgKV.key)
		{
		case (int)eRoleAttr.eRoleAttr_HongBao:
			m_textHongBaoBi.text = AccountInfoMgr.Instance().m_attr.nHongBao.ToString();
			break;
		case (int)eRoleAttr.eRoleAttr_exchangetimes:
			Protohbexchange exchange = Singleton<ProtoManager>.instance.ProtoHbExchangeTable.get(1);
			m_textTimes.text = AccountInfoMgr.Instance().m_attr.nExchangeTimes + "/" + exchange.maxtimes;
			break;
		}
	}
	
	void OnHow()
	{
		Application.OpenURL(m_strUrl);
	}

	void OnLog()
	{
		FireChangeRecordPanel.Instance().SetEnable(true);
	}

	void OnClose()
	{
		SetEnable(false);
	}
}
