/*
 * Shows the result screen of a finished round. A caller stores the survival seconds, the remaining
 * lives and the reward list with SetData, then enables the panel. Enabling runs Refresh, which
 * fills the texts, shows one of two tips chosen by the room type set when the room was joined, and
 * fills up to six reward slots. The back button asks the server to leave the room and hides the
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class FireEndPanel : UIPanel 
{
	/// <summary>
	/// Set in Awake. Instance() returns null until a panel's Awake has run, and the panel that
	/// awoke last is the one returned.
	/// </summary>
	static private FireEndPanel m_instance = null;

	private Text m_textLiveTime;
	private Text m_textLeft;
	private Transform m_tfNoFlag;
	private Transform m_tfTipShengCun;
	private Transform m_tfTipHongBao;

	private uint m_uLiveTime;
	private ushort m_uLifes;

	private List<ShowItem> m_listData = new List<ShowItem>();
	private List<UIItem> m_listItem = new List<UIItem>();
	/// <summary>
	/// Number of reward slots built in Awake; rewards past this count are never shown.
	/// </summary>
	private const uint ITEMNUM = 6;
		
	static public FireEndPanel Instance()
	{
		return m_instance;
	}

	void Awake()
	{
		m_instance = this;

		m_textLiveTime = transform.Find ("LiveTime").GetComponent<Text> ();
		m_textLeft = transform.Find ("Lifes").GetComponent<Text> ();

		m_tfNoFlag = transform.Find ("NoFlag");
		m_tfNoFlag.gameObject.SetActive (false);
		m_tfTipShengCun = transform.Find ("TipShengCun");
		m_tfTipHongBao = transform.Find ("TipHongBao");

		Button btnBack = transform.Find ("ButtonBack").GetComponent<Button> ();
		btnBack.onClick.AddListener (OnBack);

		// Expects children RewardList/UIItem0 to RewardList/UIItem5. A missing one makes Find
		// return null, and the AddComponent call then throws.
		for (int a = 0; a < ITEMNUM; a++)
		{
			Transform tfUIItem = transform.Find("RewardList/UIItem" + a);
			UIItem ui = tfUIItem.gameObject.AddComponent<UIItem>();
			ui.gameObject.SetActive(false);
			m_listItem.Add(ui);
		}
	}

	void Agen()
	{
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable (bEnable);
		if (bEnable)
		{
			Refresh ();
		}
	}

	/// <summary>
	/// Only stores the values; they reach the screen on the next SetEnable(true), so call this
	/// before enabling.
	/// </summary>
	public void SetData(uint uLiveTime, ushort uLifes,List<ShowItem> list)
	{
		m_uLiveTime = uLiveTime;
		m_uLifes = uLifes;
		m_listData.Clear ();
		m_listData = list;
	}

	private void Refresh()
	{
		m_tfTipHongBao.gameObject.SetActive (false);
		m_tfTipShengCun.gameObject.SetActive (false);

		if (AccountInfoMgr.Instance ().RoomType == GameDefine.ROOMTYPE_HONGBAO) {
			m_tfTipHongBao.gameObject.SetActive (true);
		} else if (AccountInfoMgr.Instance ().RoomType == GameDefine.ROOMTYPE_SHENGCUN) {
			m_tfTipShengCun.gameObject.SetActive (true);
		}

		// Splits the seconds by 60 into two-digit fields, e.g. 125 gives "02:05". Values of 6000
		// or more widen the first field to three digits.
		uint hour = m_uLiveTime / 60;
		uint second = m_uLiveTime % 60;

		string strTime = string.Format ("{0:d2}:{1:d2}", hour, second);

		m_textLiveTime.text = strTime;
		m_textLeft.text = m_uLifes.ToString ();

		for (int a = 0; a < ITEMNUM; a++) 
		{
			// Slots past the end of the list are hidden, so a shorter list leaves no rewards from
			// an earlier round on screen.
			bool bActive = a < m_listData.Count;
			m_listItem[a].gameObject.SetActive(bActive);

			if(bActive)
			{
				// Each reward's nID is looked up in the item table and shown with its count.
				Protoitem item = Singleton<ProtoManager>.instance.ProtoItemTable.get(m_listData[a].nID);
				m_listItem[a].SetItemData(m_listData[a].nNum,item);
			}
		}

		m_tfNoFlag.gameObject.SetActive (m_listData.Count <= 0);
	}

	private void OnBack()
	{
		// Asks the server to leave the room, then hides this panel.
		ServerMsgMgr.Instance ().RequestOutRoom ();
		SetEnable (false);
	}
}
