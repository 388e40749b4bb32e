/*
 * Charm ranking panel with up to ten rows, switched between this week and last week by two
 * toggles. Opening the panel or changing the list type asks the charm data component for data. The
 * component's m_eventCharmFriendly then triggers RefreshUI when the panel is shown and the event's
 * type matches the current one. RefreshUI fills row widgets cached in Awake and scales each slider
 * against the first entry. It highlights the player's own row, loads head icons and records player
 * ids so a head click can request that player's role view.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RankCharmPanel : MonoBehaviour {
	/// <summary>
	/// Row count. Awake expects children named DataGrid/CharmSingleData0 to CharmSingleData9.
	/// </summary>
	private static int m_nCharmShowCount = 10;
	private static RankCharmPanel	m_instance = null;
	private static Color			m_selfColor = new Color(0.91f, 1f, 0.57f);
	private Text					m_textCharmValue = null;
	private Transform				m_tfNone = null;
	private Text					m_textSelfCharmInfo = null;

	private Toggle  m_toggleWeekList = null;
	private Toggle  m_toggleSumList = null;

	private eCharmListType 			m_eCurrentCharmListType;

	private List<Transform>			m_listTf = new List<Transform>();
	private List<Slider>		  	m_listValues = new List<Slider>();
	private List<Image>			  	m_listValuesFillImage = new List<Image>();
	private List<Image>			  	m_listHeadIcons = new List<Image>();
	private List<Text>			  	m_listNames = new List<Text>();
	private List<Text>				m_listCharmValues = new List<Text>();
	private List<ulong>				m_listPlayerID = new List<ulong>();

	public static RankCharmPanel Instance()
	{
		return m_instance;
	}

	/// <summary>
	/// The setter requests new data only when the type actually changes.
	/// </summary>
	private eCharmListType CurrentCharmListType
	{
		set
		{
			if (m_eCurrentCharmListType != value)
			{
				m_eCurrentCharmListType = value;
				RankPersonInfoMgr.Instance().GetCharmDataComponent().GetCharmData(m_eCurrentCharmListType);
			}
		}
		get
		{
			return m_eCurrentCharmListType;
		}
	}

	void Awake()
	{
		m_instance = this;
		m_textCharmValue = transform.Find("TitleBK/CharmValue").GetComponent<Text>();
		m_textSelfCharmInfo = transform.Find("Bottom/SelfCharmInfo").GetComponent<Text>();

		Button btnGive = transform.Find("Bottom/Give").GetComponent<Button>();
		btnGive.onClick.AddListener(OnClickGive);

		m_tfNone = transform.Find("none");

		m_toggleWeekList = transform.Find("InfoBK/Weak").GetComponent<Toggle>();
		m_toggleWeekList.onValueChanged.AddListener((bool b) => {
			if(b) { 
				CurrentCharmListType = eCharmListType.eCharmListType_ThisWeek; 
			} 
		});

		m_toggleSumList = transform.Find("InfoBK/LastWeak").GetComponent<Toggle>();
		m_toggleSumList.onValueChanged.AddListener((bool b) => { 
			if(b) { 
				CurrentCharmListType = eCharmListType.eCharmListType_LastWeek; 
			} 
		});

		for (int i = 0; i < m_nCharmShowCount; ++i)
		{
			var tf = transform.Find("DataGrid/CharmSingleData" + i);
			m_listTf.Add(tf);

			tf.gameObject.SetActive(false);

			var value = tf.Find("Value").GetComponent<Slider>();
			m_listValues.Add(value);
			m_listValuesFillImage.Add(value.fillRect.GetComponent<Image>());

			var HeadIcon = tf.Find("HeadIcon").GetComponent<Image>();
			m_listHeadIcons.Add(HeadIcon);

			var name = tf.Find("Name").GetComponent<Text>();
			m_listNames.Add(name);

			var charmValue = tf.Find("CharmN").GetComponent<Text>();
			m_listCharmValues.Add(charmValue);

			// Captures a copy of the loop index, so each head button's listener keeps its own row
			// number.
			int nIndex = i;
			var btn = tf.Find("HeadIcon").GetComponent<Button>();
			btn.onClick.AddListener(() => OnClickHeadIcon(nIndex));
		}

		m_toggleWeekList.isOn = true;
		m_toggleSumList.isOn = false;
	}

	// Use this for initialization
	void Start ()
	{
		RankPersonInfoMgr.Instance().GetCharmDataComponent().m_eventCharmFriendly += CharmFriendlyChange;
	}

	void OnDestroy()
	{
		RankPersonInfoMgr.Instance().GetCharmDataComponent().m_eventCharmFriendly -= CharmFriendlyChange;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetEnable(bool bEnable)
	{
		gameObject.SetActive(bEnable);
		if (bEnable) {
			_initOpen();
		}
	}

	private void _initOpen() {
		// Sets the field directly, bypassing the setter. The toggle listeners fired by the isOn
		// changes below then see no change and send no request, leaving exactly one request, made
		// below.
		m_eCurrentCharmListType = eCharmListType.eCharmListType_ThisWeek;

		m_toggleWeekList.isOn = true;
		m_toggleSumList.isOn = false;

		// query
		RankPersonInfoMgr.Instance().GetCharmDataComponent().GetCharmData(m_eCurrentCharmListType);
	}

    public bool IsEnable()
    {
        return gameObject.activeSelf;
    }

	// On Button Click
	private void OnClickGive()
	{
		// Gifts go to the player currently shown by RankPersonInfoMgr, and sending one to yourself
		// is refused.
		if (AccountInfoMgr.Instance().PlayerID == RankPersonInfoMgr.Instance().PlayerID)
		{
			NoticeMgr.Instance().Notice("不能给自己送礼");
			return;
		}

		GiveGiftPanel.Instance().SetEnable(true, transform, RankPersonInfoMgr.Instance().PlayerID);
	}

	private void CharmFriendlyChange(ulong playerID, eCharmListType type)
	{
		if (IsEnable() && type == m_eCurrentCharmListType)
		{
			RefreshUI();
		}
	}

	// 刷新UI
	private void RefreshUI()
	{
		// Cleared first so m_listPlayerID indices line up with the rows filled below.
		m_listPlayerID.Clear();
		var dt = RankPersonInfoMgr.Instance().GetCharmDataComponent().GetCharmFriendly(m_eCurrentCharmListType);

		m_textSelfCharmInfo.text = RankPersonInfoMgr.Instance().GetCharmDataComponent().SelfToFriendly.ToString();

		// No list at all shows a charm value of "0". An empty list still shows the component's
		// Charm value; both show the "none" marker.
		if (dt == null)
		{
			for (int i = 0; i < m_nCharmShowCount; ++i)
			{
				m_listTf[i].gameObject.SetActive(false);
			}

			m_textCharmValue.text = "0";

			m_tfNone.gameObject.SetActive(true);
		}
		else if (dt.Count == 0)
		{
			for (int i = 0; i < m_nCharmShowCount; ++i)
			{
				m_listTf[i].gameObject.SetActive(false);
		}

			m_textCharmValue.text = RankPersonInfoMgr.Instance().GetCharmDataComponent().Charm.ToString();

			m_tfNone.gameObject.SetActive(true);
		}
		else
		{
			m_textCharmValue.text = RankPersonInfoMgr.Instance().GetCharmDataComponent().Charm.ToString();

			m_tfNone.gameObject.SetActive(false);

			// Sliders scale against the first entry. For example, values 200 and 50 give fills of
			// 1.0 and 0.25.
			uint nMaxFriedly = dt[0].m_nFriendly;

			for (int i = 0; i < dt.Count; ++i)
			{
				m_listNames[i].text = dt[i].m_strName;
				m_listCharmValues[i].text = dt[i].m_nFriendly.ToString();

				// Colours the player's own bar with m_selfColor and every other bar white.
				m_listValuesFillImage[i].color = (dt[i].m_lPlayerID == AccountInfoMgr.Instance().PlayerID) ? m_selfColor : Color.white;
				m_listValues[i].value = (float)dt[i].m_nFriendly / (float)nMaxFriedly;

				if (dt[i].m_nIcon == GameDefine.CustomHeadIcon)
				{
					int nLocal = i;
					var lPlayerID = dt[i].m_lPlayerID;

					// The row's name is tagged with the player's head-icon name. The asynchronous
					// callback applies the photo only if the tag still matches, so a late load
					// cannot land on a row that has since been reused for someone else.
					m_listHeadIcons[i].gameObject.name = GameDefine.GetHeadIconName(dt[i].m_lPlayerID);

					PhotoLoadMgr.Instance().LoadCustomHead(dt[i].m_lPlayerID, delegate(string strName,Texture tex) {

						if (tex != null && m_listHeadIcons[nLocal].gameObject.name == GameDefine.GetHeadIconName(lPlayerID))
						{
							m_listHeadIcons[nLocal].sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
						}
					});
				}
				else
				{
					var icon = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((int)dt[i].m_nIcon);
					if (icon != null)
					{
						// Naming the row after the sprite lets HeadIconLoad find every row waiting
						// for that resource.
						m_listHeadIcons[i].gameObject.name = icon.sprite;
						// 加载Icon
						ResLoadMgr.Instance().LoadRes(icon.sprite, BundleResType.BundleResType_Icon, HeadIconLoad);
					}
				}

				m_listTf[i].gameObject.SetActive(true);
				m_listPlayerID.Add(dt[i].m_lPlayerID);
			}

			// Hides the rows left unused when fewer than ten entries come back.
			for (int i = dt.Count; i < m_nCharmShowCount; ++i)
			{
				m_listTf[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Applies one loaded texture to every row whose name is contained in the resource name, so
	/// rows sharing an icon are filled by a single load.
	/// </summary>
	private void HeadIconLoad(BundleRes br)
	{
		Texture2D tex = br.m_resObj as Texture2D;
		if (tex == null) return;
		var spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		for (int i = 0; i < m_listHeadIcons.Count; ++i)
		{
			if (br.m_strResName.Contains(m_listHeadIcons[i].gameObject.name))
			{
				m_listHeadIcons[i].sprite = spr;
			}
		}
	}

	private void OnClickHeadIcon(int nIndex)
	{
		// Bounds check against the ids recorded by the last RefreshUI, so clicks on hidden or
		// stale rows are ignored.
		if (nIndex >= 0 && nIndex < m_listPlayerID.Count)
		{
			ServerMsgMgr.Instance().RequestViewRole(m_listPlayerID[nIndex]);
		}
	}
}
