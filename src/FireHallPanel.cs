/*
 * Runs the lobby screen in two modes: model 0 shows one timed survival room and model 1 shows four
 * red-packet rooms. RefreshData picks the mode and enables the panel, which requests activity data
 * from FireHallMgr and redraws; Refresh also runs whenever that manager raises its data-change
 * event. Update re-checks each room's opening window against the server clock every frame. A click
 * checks the entry cost, stores the room id and room type, and connects to the first listed
 * server. OnConnect then joins or reconnects, or returns to the hall if the connection failed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class FireHallPanel: UIPanel
{
	/// <summary>
	/// Widgets of one red-packet room entry. nID is its index, 0 to 3, while the matching activity
	/// and table rows use nID + 1.
	/// </summary>
	class EnterPoint
	{
		public Button btnEnter;
		public Transform tfLockFlag;
		public Text textInfo;
		public Text textOpenInfo;
		public int nID;
		public Image imgGoldIcon;
		public Image ticketIcon;
		public Text textDiamondNum;
		public Text textTicket;
		public Text timeText;
	}

	private static FireHallPanel m_instance = null;
	private List<EnterPoint> m_listEnterPoint = new List<EnterPoint>();
	private const int m_nEnterCount = 4;
	/// <summary>
	/// 0 is survival mode and 1 is red-packet mode; Refresh and Update do nothing for any other
	/// value.
	/// </summary>
	private int m_nCurModel = 0;

	private Toggle m_tgModel1;
	private Toggle m_tgModel2;

	private Transform m_tfSurvialPanel;
	private Transform m_tfFireHallPanel;
	private Transform container3;

	/// <summary>
	/// Icon names indexed by cost type minus one, so cost types 1 to 4 map to these four entries.
	/// </summary>
	private string[] m_arrayImg = new string[]{"image_17","image_18","image_13","image_89"};

	/// <summary>
	/// Cost type and amount of the survival room. SurvialMode fills them during Refresh, and the
	/// survival button reads them.
	/// </summary>
	private int m_costtype;
	private int m_cost;
	private Image m_img;
	private Button m_btnShengCun;
	private Transform m_tfLockFlag;
	/// <summary>
	/// Balance in the matching currency, read at click time and compared with m_cost.
	/// </summary>
	private int m_tempCost;

	private Text m_textTime;
	private Text m_goldTime;
	private Text m_goldCount;
	private Text m_textTiyan;

	static public FireHallPanel Instance()
	{
		return m_instance;
	}

	void Start()
	{
		GameDefine.UIScreenReset (transform);
		// Paired with the removal in OnDestroy, so the manager stops calling this panel once it is
		// destroyed.
		FireHallMgr.Instance ().m_eventDataChange += Refresh;
	}

	void OnDestroy()
	{
		FireHallMgr.Instance ().m_eventDataChange -= Refresh;
	}

	private Text m_textMoney;
	private Text m_textGold;
	private Text m_textToken;

	void Awake()
	{
		m_instance = this;

		m_textMoney = transform.Find ("MoneyInfo/Money/Text").GetComponent<Text> ();
		m_textGold = transform.Find ("MoneyInfo/Gold/Text").GetComponent<Text> ();
		m_textToken = transform.Find ("MoneyInfo/Token/Text").GetComponent<Text> ();

		Button btnMoney = transform.Find ("MoneyInfo/Money/AddButton").GetComponent<Button> ();
		btnMoney.onClick.AddListener (()=>{return;});

		Button btnGold = transform.Find ("MoneyInfo/Gold/AddButton").GetComponent<Button> ();
		btnGold.onClick.AddListener (()=>{
			BuyGoldPanel.Instance().SetEnable(true);
			return;});

		Button btnToken = transform.Find ("MoneyInfo/Token/AddButton").GetComponent<Button> ();
		btnToken.onClick.AddListener (()=>{return;});

		m_textTime = transform.Find ("Containers/SurvialMode/EnterPoint0/timeText").GetComponent<Text> ();
		m_goldTime = transform.Find ("Containers/SurvialMode/EnterPoint0/Text").GetComponent<Text> ();
		m_img = transform.Find ("Containers/SurvialMode/EnterPoint0/Text/icon").GetComponent<Image>();
		m_goldCount = transform.Find ("Containers/SurvialMode/EnterPoint0/Text/productCount").GetComponent<Text> ();

		m_tfSurvialPanel = transform.Find ("Containers/SurvialMode");
		m_tfFireHallPanel = transform.Find ("Containers/FireHallMode");
		container3 = transform.Find ("Containers/Container2");

		m_tgModel1 = transform.Find ("CtrModel/Toggle0").GetComponent<Toggle> ();
		// Both mode toggles are hidden, so the mode is chosen only through RefreshData.
		m_tgModel1.gameObject.SetActive (false);
		m_tgModel2 = transform.Find ("CtrModel/Toggle1").GetComponent<Toggle> ();
		m_tgModel2.gameObject.SetActive (false);

		Button btnBack = transform.Find ("ButtonBack").GetComponent<Button> ();
		btnBack.onClick.AddListener (() => {SetEnable(false);});


		Button btnTip = transform.Find ("Containers/SurvialMode/btn_tip").GetComponent<Button> ();
		btnBack.onClick.AddListener (() => {return;});

		m_btnShengCun = transform.Find ("Containers/SurvialMode/EnterPoint0/Button").GetComponent<Button> ();
		m_tfLockFlag = transform.Find ("Containers/SurvialMode/EnterPoint0/Button/LockFlag");
		m_btnShengCun.onClick.AddListener (() => {
			FireActivety fa = FireHallMgr.Instance().GetDataWithModel(0,0);
			DateTime dt = DateTime.Today;
			// Records today's date string with the manager on every click, before any time or cost
			// check.
			string today = dt.ToLongDateString();
			FireHallMgr.Instance().SetGuide0(today);
			// Picks the balance that matches m_costtype. Any type other than money or gold is
			// compared against tokens.
			if(m_costtype==(int)MONEYWAR.TYPE_MONEY)
			{
				m_tempCost = AccountInfoMgr.Instance().Money; 
			}
				
			else if(m_costtype==(int)MONEYWAR.TYPE_GOLD)
			{
				m_tempCost = AccountInfoMgr.Instance().Gold; 
			}
				
			else
			{
				m_tempCost = AccountInfoMgr.Instance().Token;
			}
				
			// Server time must lie inside the inclusive window from uStartTime to uEndTime;
			// otherwise notice 5006 is shown and nothing else happens.
			if(fa!=null && TimeSynchronization.ServerTimestamp>=fa.uStartTime && TimeSynchronization.ServerTimestamp<=fa.uEndTime)
			{
					if(m_tempCost >=m_cost)
						{
							JoinRoom();
						}
					else 
						{
							// The notice code follows the cost type: 103 for money, 102 for gold
							// and 104 for type 3. Other types show nothing.
							if(m_costtype==(int)MONEYWAR.TYPE_MONEY)
							{
								NoticeMgr.Instance().Notice(103); 
							}
							else if(m_costtype==(int)MONEYWAR.TYPE_GOLD)
							{
								NoticeMgr.Instance().Notice(102); 
							}
							else if(m_costtype==3)
							{
								NoticeMgr.Instance().Notice(104);
							}
						}
				
			}
			else
			{
				NoticeMgr.Instance().Notice(5006);
				return;
			}
		});

		m_textTiyan = transform.Find ("Containers/FireHallMode/TiYan/Text").GetComponent<Text> ();

		// Entries are expected at Containers/FireHallMode/EnterPoint0 to EnterPoint3.
		for (int a = 0; a < m_nEnterCount; a++) 
		{
			EnterPoint ep = new EnterPoint ();
			ep.nID = a;
			ep.btnEnter = transform.Find ("Containers/FireHallMode/EnterPoint" + a + "/Button").GetComponent<Button> ();
			// ep is declared inside the loop, so each listener captures its own entry and passes
			// that entry's index.
			ep.btnEnter.onClick.AddListener (()=>{
				OnClickEnter(ep.nID);});
			ep.textOpenInfo = transform.Find ("Containers/FireHallMode/EnterPoint" + a  + "/SubTitle").GetComponent<Text> ();
			ep.textInfo = transform.Find ("Containers/FireHallMode/EnterPoint" + a + "/Text").GetComponent<Text> ();
			ep.imgGoldIcon = transform.Find ("Containers/FireHallMode/EnterPoint" + a + "/Text/DiamondIcon").GetComponent<Image> ();
			ep.textDiamondNum = transform.Find("Containers/FireHallMode/EnterPoint" + a + "/Text/DiamondIcon/Number").GetComponent<Text> ();
			ep.textTicket = transform.Find("Containers/FireHallMode/EnterPoint" + a + "/Text/Ticket").GetComponent<Text> ();
			ep.ticketIcon = transform.Find("Containers/FireHallMode/EnterPoint" + a + "/Text/Ticket/TicketIcon").GetComponent<Image> ();
			ep.tfLockFlag = transform.Find ("Containers/FireHallMode/EnterPoint" + a + "/LockFlag");
			ep.timeText = transform.Find ("Containers/FireHallMode/EnterPoint" + a + "/timeText").GetComponent<Text> ();
			m_listEnterPoint.Add (ep);
		}


		Button btnMyRedPacket = transform.Find ("Containers/FireHallMode/ButtonRedPacket").GetComponent<Button> ();
		btnMyRedPacket.onClick.AddListener (OnViewMyRedPacket);
	}

	private void OnViewMyRedPacket()
	{
		MyHongBaoPanel.Instance ().SetEnable (true);
	}

	/// <summary>
	/// Room id that OnConnect sends on a fresh join. OnClickEnter or JoinRoom sets it before
	/// connecting.
	/// </summary>
	private ushort m_uAth;

	private void OnConnect(bool bConnect)
	{
		// On failure the game goes back to the hall state, the loading panel closes and the hall
		// reopens with notice 5008.
		if (!bConnect) 
		{
			GameStateMgr.Instance ().ChangeGameState (eGameState.eGameState_Hall);
			GameLoadingPanel.Instance ().SetEnable (false);
			HallPanel.Instance ().SetEnable (true);
			NoticeMgr.Instance ().Notice (5008);
		}
		else 
		{
			// An empty JoinRoomKey means a fresh join with m_uAth. Otherwise the game state
			// switches first and ReconnectRoom rejoins the stored room.
			if (AccountInfoMgr.Instance().JoinRoomKey == string.Empty) 
			{
				ServerMsgMgr.Instance().JoinRoom (m_uAth);
				return;
			} 
			else 
			{
				GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Game);
				ServerMsgMgr.Instance().ReconnectRoom (true);
				return;
			}
		}
	}

	void Update()
	{
		// Runs every frame while the panel is active, so buttons lock and unlock as the server
		// clock crosses the opening times, without a full redraw.
		if (this.gameObject.activeSelf) 
		{
			if(m_nCurModel==0)
			{
				FireActivety fa = FireHallMgr.Instance().GetDataWithModel(0,0);
				if(fa==null)
					return;
				if(TimeSynchronization.ServerTimestamp>=fa.uStartTime && TimeSynchronization.ServerTimestamp<=fa.uEndTime)
				{
					m_btnShengCun.interactable = true;
					m_tfLockFlag.gameObject.SetActive(false);
				}
				else
				{
					m_btnShengCun.interactable = false;
					m_tfLockFlag.gameObject.SetActive(true);
				}
			}
			else if(m_nCurModel==1)
			{
				for (int a = 0; a < m_listEnterPoint.Count; a++) 
				{
					FireActivety fa = FireHallMgr.Instance().GetDataWithModel(1,(ushort)(a+1));
					// A missing activity ends the whole pass, so later entries keep their previous
					// state this frame.
					if(fa==null)
						return;
					if(TimeSynchronization.ServerTimestamp>=fa.uStartTime && TimeSynchronization.ServerTimestamp<=fa.uEndTime)
					{
						Protofirehall p = Singleton<ProtoManager>.instance.ProtoFireHallTable.get(a+1);
						// Inside the window a room unlocks only if its table row is active;
						// otherwise it keeps whatever state it had.
						if(p.isactive==1)
						{
						m_listEnterPoint[a].btnEnter.interactable = true;
						m_listEnterPoint[a].tfLockFlag.gameObject.SetActive(false);
						}
					}
					else
					{
						m_listEnterPoint[a].btnEnter.interactable = false;
						m_listEnterPoint[a].tfLockFlag.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	private void OnClickEnter(int nID)
	{
		// Table rows are keyed by entry index plus one; a missing row makes the click do nothing.
		Protofirehall p = Singleton<ProtoManager>.instance.ProtoFireHallTable.get(nID+1);
		if(p!=null)
		{

		if(p.isactive==1)
		{
		bool bUseDiamond = false;

		// Either enough vouchers, when the room takes them, or enough gold passes the check. With
		// usevoucher 2 and only 1 voucher held, gold is checked instead; failing both shows notice
		// 102.
		if(p.usevoucher>0&&ItemsMgr.Instance().GetItemCount((int)ITEM.ITEM_HB_VOUCHER)>=p.usevoucher)
		{
			bUseDiamond = true;
		}
		else if(AccountInfoMgr.Instance().Gold>=p.cost)
		{
			bUseDiamond = true;
		}

		if (!bUseDiamond) 
		{
			NoticeMgr.Instance().Notice(102);
			return;
		}
		
		// Stored before connecting because OnConnect runs later and sends this id.
		m_uAth = (ushort)p.id;
		// Set here so later screens, such as the end panel's tips, can tell which kind of room was
		// entered.
		AccountInfoMgr.Instance().RoomType = GameDefine.ROOMTYPE_HONGBAO;

		if (NetManager.Instance ().OnLineState == NetManager.eLineState.eLineState_Connected) 
		{
			ServerMsgMgr.Instance ().DisConnectActive (8);
		}

		// Always connects to the first server in the list; OnConnect receives the result.
		msg_class.server info = ServerMsgMgr.Instance ().ServerList [0];
		ServerMsgMgr.Instance ().ConnectServer (info.serverip, info.port, OnConnect);

		// The loading panel replaces this panel and the hall while the connection is pending.
		GameLoadingPanel.Instance ().SetEnable (true);
		SetEnable (false);
		HallPanel.Instance ().SetEnable (false);
		}
		else
		{
			NoticeMgr.Instance().Notice(5004);
		}
		}
	}

	public override void SetEnable (bool bEnable)
	{
		base.SetEnable (bEnable);

		if (bEnable) 
		{
			// Redraws from the data the manager holds now; any later data-change event redraws
			// again.
			FireHallMgr.Instance ().RequestFireData ();
			Refresh ();


			// Money labels follow balance changes only while the panel is enabled, because
			// disabling removes the handler.
			AccountInfoMgr.Instance().m_eventMoneyChange += RefreshMoney;
			RefreshMoney();
		} 
		else 
		{
			AccountInfoMgr.Instance().m_eventMoneyChange -= RefreshMoney;
		}
	}

	private void RefreshMoney()
	{
		m_textMoney.text = AccountInfoMgr.Instance ().Money.ToString ();
		m_textGold.text = AccountInfoMgr.Instance ().Gold.ToString ();
		m_textToken.text = AccountInfoMgr.Instance ().Token.ToString ();
	}

	public void RefreshData(int modelType)
	{
		// The mode changes even when mode 1 is refused with notice 5001 and the panel is not
		// enabled.
		m_nCurModel = modelType;
		if(m_nCurModel==0)
		{
			SetEnable(true);
		}
		if(m_nCurModel==1)
		{
			if(Singleton<ProtoManager>.instance.FireHall)
			{
				SetEnable(true);
			}
			else
			{
				NoticeMgr.Instance().Notice(5001);
				return;
			}
		}
	}

	private void Refresh()
	{
		switch (m_nCurModel) 
		{
		case 0:
			m_tfSurvialPanel.gameObject.SetActive(true);
			m_tfFireHallPanel.gameObject.SetActive(false);
			// container3 is hidden in both modes.
			container3.gameObject.SetActive(false);
			SurvialMode();
			break;
		case 1:
			m_tfSurvialPanel.gameObject.SetActive(false);
			m_tfFireHallPanel.gameObject.SetActive(true);
			container3.gameObject.SetActive(false);
			FireHallMode();
			break;
		default:
			break;
		}
	}

	private void FireHallMode()
	{
		for (int a = 0; a < m_nEnterCount; a++)
		{
			// A missing activity returns from the whole method, which also skips the voucher count
			// update at the end.
			FireActivety fa = FireHallMgr.Instance().GetDataWithModel(1,(ushort)(a+1));
			if(fa == null)
				return;
			m_listEnterPoint[a].timeText.text = StrTimeInfo(fa);

			string key = string.Empty;

			Protofirehall p = Singleton<ProtoManager>.instance.ProtoFireHallTable.get(a+1);

			if (p != null)
			{
				key = "消耗";

				// The voucher hint text shows only on entry 0, but its icon is loaded for every
				// room that takes vouchers.
				if(p.usevoucher > 0)
				{
					m_listEnterPoint[a].textInfo.gameObject.SetActive(true);
					m_listEnterPoint[a].textOpenInfo.gameObject.SetActive(false);
					m_listEnterPoint[a].textTicket.gameObject.SetActive(a==0);
					m_listEnterPoint[a].textTicket.text = "(优先消耗";
					setSubIcon((int)ITEM.ITEM_HB_VOUCHER,m_listEnterPoint[a].ticketIcon);
				}
				else
				{
					m_listEnterPoint[a].textTicket.gameObject.SetActive(false);
				}

				if(p.isactive == 1)
				{
					m_listEnterPoint[a].imgGoldIcon.gameObject.SetActive(true);
					m_listEnterPoint[a].btnEnter.interactable = true;
					m_listEnterPoint[a].timeText.gameObject.SetActive(true);
					m_listEnterPoint[a].textInfo.text = key;
					setSubIcon((int)MONEYWAR.TYPE_GOLD,m_listEnterPoint[a].imgGoldIcon);
					// Shows the gold cost after an x, e.g. cost 50 gives "x50".
					m_listEnterPoint[a].textDiamondNum.text = "x" + p.cost;
				}
				else
				{
					// Inactive rooms hide the cost, show the open-info text instead and disable
					// entry.
					m_listEnterPoint[a].textInfo.gameObject.SetActive(false);
					m_listEnterPoint[a].textOpenInfo.gameObject.SetActive(true);
					m_listEnterPoint[a].btnEnter.interactable = false;
					m_listEnterPoint[a].timeText.gameObject.SetActive(false);
					m_listEnterPoint[a].textOpenInfo.text = "暂未开放"; 
				}
			}
		}

		// Shows the number of vouchers held in the TiYan text.
		int tiYanQuan = ItemsMgr.Instance ().GetItemCount ((int)ITEM.ITEM_HB_VOUCHER);
		m_textTiyan.text = tiYanQuan.ToString ();
	}

	private void SurvialMode()
	{
		FireActivety fa = FireHallMgr.Instance().GetDataWithModel(0,0);
		if(fa==null)
			return;
		m_textTime.text = StrTimeInfo(fa);
		// The survival activity's uID selects the money-war table row that sets the entry cost and
		// its currency.
		Protomoneywar pmw = Singleton<ProtoManager>.instance.ProtoMoneyWarTable.get((int)fa.uID);
		m_costtype = pmw.costtype;
		m_cost = pmw.cost;
		setSubIcon (m_costtype,m_img);
		string count = m_cost.ToString();
		string info = "入场消耗 ";
		m_goldCount.text = count;
		m_goldTime.text = info;
	}

	private void setSubIcon(int costType,Image icon)
	{
		// The sprite is set in the load callback and spans the whole texture with a centred pivot.
		// costType must be 1 to 4, or the index falls outside m_arrayImg.
		ResLoadMgr.Instance ().LoadRes (m_arrayImg[(costType -1)], BundleResType.BundleResType_Icon, 
			(BundleRes br) => {
				Texture2D texRaw = br.m_resObj as Texture2D;
				if (texRaw != null) {
					Sprite m_IconSprite = Sprite.Create (texRaw as Texture2D, new Rect (0, 0, (texRaw as Texture2D).width, (texRaw as Texture2D).height), new Vector2 (0.5f, 0.5f));
					icon.sprite = m_IconSprite;
				}
			});
	}

	/// <summary>
	/// Treats d as seconds since the Unix epoch. The epoch is converted to local time first, and
	/// then d seconds are added.
	/// </summary>
	public static DateTime ConverIntDataTime(uint d)
	{
		DateTime time = DateTime.MinValue;
		time = TimeZone.CurrentTimeZone.ToLocalTime (new DateTime (1970, 1, 1, 0, 0, 0))
			.AddSeconds (d);
		return time;
	}

	private void JoinRoom()
	{
		FireActivety fa = FireHallMgr.Instance().GetDataWithModel(0,0);
		// Same connect flow as OnClickEnter, but for the survival room: the room id is the
		// activity uID. The click handler has already checked time and cost.
		m_uAth = fa.uID;
		AccountInfoMgr.Instance().RoomType = GameDefine.ROOMTYPE_SHENGCUN;
		if (NetManager.Instance ().OnLineState == NetManager.eLineState.eLineState_Connected) 
		{
			ServerMsgMgr.Instance ().DisConnectActive (8);
		}

		msg_class.server info = ServerMsgMgr.Instance ().ServerList [0];
		ServerMsgMgr.Instance ().ConnectServer (info.serverip, info.port, OnConnect);

		GameLoadingPanel.Instance ().SetEnable (true);
		HallPanel.Instance ().SetEnable (false);
		SetEnable (false);
	}

	private string StrTimeInfo(FireActivety fa)
	{
		// Only the time of day is used, so the label reads as a daily window.
		int starHour = ConverIntDataTime (fa.uStartTime).Hour;
		int endHour = ConverIntDataTime (fa.uEndTime).Hour;
		int starM = ConverIntDataTime (fa.uStartTime).Minute;
		int endM = ConverIntDataTime (fa.uEndTime).Minute;
		int starS = ConverIntDataTime (fa.uStartTime).Second;
		int endS = ConverIntDataTime (fa.uEndTime).Second;

		string statTime = string.Format("每日{0:d2}:{1:d2}:{2:d2} 至 {3:d2}:{4:d2}:{5:d2}",starHour,starM,starS,endHour,endM,endS);
		// An end hour before the start hour marks a window that ends the next day, e.g. 22:00 to
		// 02:00.
		if (endHour < starHour) 
		{
			statTime = string.Format("每日{0:d2}:{1:d2}:{2:d2} 至 次日{3:d2}:{4:d2}:{5:d2}",starHour,starM,starS,endHour,endM,endS);
		}
		// Identical start and end times replace the range with a fixed label.
		if (starHour == endHour && starM == endM && starS == endS) 
		{
			statTime = "全天开放";
		}
		return statTime;
	}

}
