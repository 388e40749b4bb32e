/*
 * Shows the charm page: the player's charm total and a list of up to ten givers, each with a bar,
 * number, name and head icon, for either this week or last week. The toggles assign
 * CurrentCharmListType, whose setter requests data only when the type actually changes, while
 * opening the panel forces this week and requests it directly. The data component's
 * m_eventCharmFriendly event leads to RefreshUI, which reads the cached list for the current type.
 * Head icons load asynchronously, and clicking one requests a view of that player's role.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


// 魅力值页面
public class PersonCharmPanel : MonoBehaviour
{
	// 静态变量
	private static PersonCharmPanel m_instance = null;

	private Text m_textCharmValue = null;
	private Toggle m_toggleWeekList = null;
	private Toggle m_toggleSumList = null;
	/// <summary>
	/// One row transform per slot; the lists below are filled in step in Awake, so index i refers
	/// to the same row in each.
	/// </summary>
	private List<Transform> m_tfDataGrid = new List<Transform>();
	private Transform m_tfNone = null;

	private List<Slider> m_listValues = new List<Slider>();
	private List<Text> m_listValuesText = new List<Text>();
	private List<Image> m_listHeadIcons = new List<Image>();
	private List<Text> m_listNames = new List<Text>();
	/// <summary>
	/// Player ids of the rows filled by the last RefreshUI, in row order, read by OnClickHeadIcon.
	/// </summary>
	private List<ulong> m_listPlayerID = new List<ulong>();

	/// <summary>
	/// Starts at None, so the first assignment of any real type counts as a change.
	/// </summary>
	private eCharmListType m_eCurrentCharmListType = eCharmListType.eCharmListType_None;
	// 静态变量
	private static int m_nCharmShowCount = 10;


	// 获得面板实例
	public static PersonCharmPanel Instance()
	{
		return m_instance;
	}


	/// <summary>
	/// Assigning a new type fetches that type's charm data; assigning the current type does
	/// nothing.
	/// </summary>
	private eCharmListType CurrentCharmListType
	{
		set
		{
			if (m_eCurrentCharmListType != value)
			{
				m_eCurrentCharmListType = value;
				AccountInfoMgr.Instance().GetCharmDataComponent().GetCharmData(m_eCurrentCharmListType);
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

		Button btnCharmDetails = transform.Find("TitleBK/CharmDetails").GetComponent<Button>();
		btnCharmDetails.onClick.AddListener(OnClickCharmDetail);

		m_toggleWeekList = transform.Find("InfoBK/Weak").GetComponent<Toggle>();
		m_toggleWeekList.onValueChanged.AddListener(WeekListValueChanged);
		m_toggleSumList = transform.Find("InfoBK/Sum").GetComponent<Toggle>();
		m_toggleSumList.onValueChanged.AddListener(LastWeekListValueChanged);

		// Rows CharmSingleData0 to CharmSingleData9 start hidden.
		for (int i = 0; i < m_nCharmShowCount; ++i)
		{
			Transform tfData = transform.Find("DataGrid/CharmSingleData" + i.ToString());
			m_tfDataGrid.Add(tfData);
			tfData.gameObject.SetActive(false);

			Slider sliValue = tfData.Find("Value").GetComponent<Slider>();
			m_listValues.Add(sliValue);

			Text textValue = tfData.Find("CharmN").GetComponent<Text>();
			m_listValuesText.Add(textValue);

			Image imgHeadIcon = tfData.Find("HeadIcon").GetComponent<Image>();
			m_listHeadIcons.Add(imgHeadIcon);

			Text textName = tfData.Find("Name").GetComponent<Text>();
			m_listNames.Add(textName);

			// Copies i so each click handler keeps its own row index rather than the loop
			// variable's final value.
			int nIndex = i;
			Button btnHead = tfData.Find("HeadIcon").GetComponent<Button>();
			btnHead.onClick.AddListener(() => {
				OnClickHeadIcon(nIndex);
			});
		}

		// 初始化标签
		m_toggleWeekList.isOn = true;
		m_toggleSumList.isOn = false;

		// The "none" node marks an empty list and is shown by RefreshUI.
		m_tfNone = transform.Find("none");
		m_tfNone.gameObject.SetActive(false);

		return;
	}


	void Start()
	{
		// Updates reach RefreshUI through CharmFriendlyChange only while the panel is active and
		// showing the matching type.
		AccountInfoMgr.Instance().GetCharmDataComponent().m_eventCharmFriendly += CharmFriendlyChange;

		return;
	}


	void WeekListValueChanged(bool b)
	{
		if (b == true)
		{
			CurrentCharmListType = eCharmListType.eCharmListType_ThisWeek;
		}

		return;
	}

	void LastWeekListValueChanged(bool b)
	{
		if (b == true)
		{
			CurrentCharmListType = eCharmListType.eCharmListType_LastWeek;
		}

		return;
	}


	void Update()
	{
		return;
	}

	void OnClickCharmDetail()
	{
		GiftRecordPanel.Instance().SetEnable(true);

		return;
	}


	// 打开/关闭页面
	public void SetEnable(bool bEnable)
	{
		gameObject.SetActive(bEnable);
		if (bEnable)
			_initOpen();
	}
	/// <summary>
	/// Writes the field directly, bypassing the setter, and then requests this week's data, so
	/// opening always fetches even if the type was unchanged. The toggle changes that follow assign
	/// this week through their handlers, which the setter ignores as unchanged.
	/// </summary>
	private void _initOpen()
	{
		m_eCurrentCharmListType = eCharmListType.eCharmListType_ThisWeek; // 强制改变列表类型
		m_toggleWeekList.isOn = true;
		m_toggleSumList.isOn = false;

		AccountInfoMgr.Instance().GetCharmDataComponent().GetCharmData(m_eCurrentCharmListType);
	}

	private bool IsEnable()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// A null list shows charm 0 and leaves the rows untouched. An empty list hides all rows and
	/// shows the "none" node. Otherwise each entry fills its row and the remaining rows are hidden.
	/// </summary>
	private void RefreshUI()
	{
		m_listPlayerID.Clear();

		List<CharmDataComponent.CharmFriendly> listCharmFriendly = AccountInfoMgr.Instance().GetCharmDataComponent().GetCharmFriendly(m_eCurrentCharmListType);
		if (listCharmFriendly == null)
		{
			m_textCharmValue.text = "0";
		}
		else
		{
			if (listCharmFriendly.Count == 0)
			{
				for (int i = 0; i < m_nCharmShowCount; ++i)
				{
					m_tfDataGrid[i].gameObject.SetActive(false);
				}

				m_textCharmValue.text = AccountInfoMgr.Instance().GetCharmDataComponent().Charm.ToString();

				m_tfNone.gameObject.SetActive(true);
			}
			else
			{
				m_tfNone.gameObject.SetActive(false);

				m_textCharmValue.text = AccountInfoMgr.Instance().GetCharmDataComponent().Charm.ToString();

				// Bars are scaled against the first entry: with a first value of 200, an entry of
				// 50 fills a quarter of its bar.
				uint nFriendlyMax = listCharmFriendly[0].m_nFriendly;
				for (int i = 0; i < listCharmFriendly.Count; ++i)
				{
					m_tfDataGrid[i].gameObject.SetActive(true);

					// name
					m_listNames[i].text = listCharmFriendly[i].m_strName;
					// value
					m_listValues[i].value = (float)listCharmFriendly[i].m_nFriendly / (float)nFriendlyMax;
					// value text
					m_listValuesText[i].text = listCharmFriendly[i].m_nFriendly.ToString();
					// headicon
					if (listCharmFriendly[i].m_nIcon == GameDefine.CustomHeadIcon)
					{
						// Copies the index for the async callback; the object name set next is the
						// key HeadIconLoad matches against.
						int nLocal = i;
						m_listHeadIcons[i].gameObject.name = GameDefine.GetHeadIconName(listCharmFriendly[nLocal].m_lPlayerID);
						PhotoLoadMgr.Instance().LoadCustomHead(listCharmFriendly[nLocal].m_lPlayerID, (string strName, Texture tex)=> {
							if (tex == null)
								return;
							m_listHeadIcons[nLocal].sprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
						});
					}
					else
					{
						Protoheadicon iconHead = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((int)listCharmFriendly[i].m_nIcon);
						if (iconHead != null)
						{
							m_listHeadIcons[i].gameObject.name = iconHead.sprite;
							// The loaded icon is matched back by object name in HeadIconLoad,
							// since the callback gets no row index.
							ResLoadMgr.Instance().LoadRes(iconHead.sprite, BundleResType.BundleResType_Icon, HeadIconLoad);
						}
					}
					
					m_listPlayerID.Add(listCharmFriendly[i].m_lPlayerID);
				}

				for (int i = listCharmFriendly.Count; i < m_nCharmShowCount; ++i)
				{
					m_tfDataGrid[i].gameObject.SetActive(false);
				}
			}
		}
	}


	private void CharmFriendlyChange(ulong playerID, eCharmListType type)
	{
		if ((IsEnable() == true)&&(type == m_eCurrentCharmListType) )
			RefreshUI();

		return;
	}

	/// <summary>
	/// Applies one sprite to every row whose object name appears in the loaded resource name, so
	/// rows sharing an icon all update from one load.
	/// </summary>
	private void HeadIconLoad(BundleRes br)
	{
		Texture2D resTexture = br.m_resObj as Texture2D;
		if (resTexture == null)
			return;
		Sprite sptrite = Sprite.Create(resTexture, new Rect(0, 0, resTexture.width, resTexture.height), new Vector2(0.5f, 0.5f));

		for (int i = 0; i < m_listHeadIcons.Count; ++i)
		{
			if (br.m_strResName.Contains(m_listHeadIcons[i].gameObject.name) == true)
			{
				m_listHeadIcons[i].sprite = sptrite;
			}
		}
	}


	/// <summary>
	/// Ignores indexes beyond the rows filled by the last RefreshUI.
	/// </summary>
	private void OnClickHeadIcon(int nIndex)
	{
		if((nIndex >= 0)&&(nIndex < m_listPlayerID.Count))
		{
			ServerMsgMgr.Instance().RequestViewRole(m_listPlayerID[nIndex]);
		}
	}


}
