/*
 * Holds the signed-in player's account state as a Unity singleton. It covers identity, currencies,
 * skins and clothes, pending charge orders, activity gift slots and a few client settings. Awake
 * registers the instance and restores the saved identity and settings from PlayerPrefs. Some
 * setters write back to PlayerPrefs at once, while guest and member credentials are written only
 * by SaveAccountInfo. Server handlers call the Add/Del/Receive/Result methods, which update state
 * where needed and pass the data to public delegate fields that UI code assigns. LogOut empties
 * the per-session collections, detaches delegate subscribers and resets several other managers.
 */
using System;
using System.Collections.Generic;
using msg_class;
using UnityEngine;

public class AccountInfoMgr : MonoBehaviour
{
    private ulong m_loginTime = 0;

    public ulong LoginTime
    {
        get { return m_loginTime; }
        set { m_loginTime = value; }
    }

    /// <summary>
    /// Set in Awake, so Instance() returns null until this component has woken, and a second
    /// instance's Awake would replace the first.
    /// </summary>
    private static AccountInfoMgr m_instance;
    /// <summary>
    /// Backing store for Name, AccountID, Money, Gold, Token and HongBao; InitAttr resets most of
    /// its fields to zero or empty.
    /// </summary>
    public ATTR m_attr = new ATTR();

    private string m_httpAuthKey = string.Empty;

    public string HttpAuthKey
    {
        get { return m_httpAuthKey; }
        set { m_httpAuthKey = value; }
    }

    /// <summary>
    /// Filled in Awake with a fresh 16-digit random string on every run and never saved to
    /// PlayerPrefs.
    /// </summary>
    private string m_strIdaf = string.Empty;

    public string IDAF
    {
        get { return m_strIdaf; }
        set { m_strIdaf = value; }
    }

    private string m_strJoinRoomKey = string.Empty;

    public string JoinRoomKey
    {
        get { return m_strJoinRoomKey; }
        set { m_strJoinRoomKey = value; }
    }

    /// <summary>
    /// Pending charge orders keyed by their orderid, added by AddChargeOrder and removed by
    /// DelOrder.
    /// </summary>
    private Dictionary<string, ChargeOrder> m_dicChargeOrder = new Dictionary<string, ChargeOrder>();

    /// <summary>
    /// Returns null for an unknown id, never throws.
    /// </summary>
    public ChargeOrder GetOrder(string strOrderID)
    {
        if (m_dicChargeOrder.ContainsKey(strOrderID)) return m_dicChargeOrder[strOrderID];
        return null;
    }

    private string m_strPayment = string.Empty;

    public string PaymentType
    {
        get { return m_strPayment; }
        set { m_strPayment = value; }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate orderid, so a repeated order stops here before the
    /// purchase call is made.
    /// </summary>
    public void AddChargeOrder(ChargeOrder node)
    {
        m_dicChargeOrder.Add(node.orderid, node);

        // The extra data sent with the purchase is nine comma-joined values in this fixed order,
        // with the account fields read at call time.
        string strExt = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}",
            node.orderid, PlayerID, AccountID, node.money, node.gold, node.gift_gold,
            node.chargetime, node.chargeid, node.chargeid);
        // The payment type comes from the registered singleton, not necessarily from this object.
        string strPayType = Instance().PaymentType;
        PublicSdkManager.Instance.Buy(node.platformid, node.orderid, node.chargeid, strExt, strPayType, null);
    }

    /// <summary>
    /// OnOrderComplete is raised only when the order was actually pending, so an unknown or
    /// repeated id does nothing.
    /// </summary>
    public void DelOrder(string strID)
    {
        if (m_dicChargeOrder.ContainsKey(strID))
        {
            m_dicChargeOrder.Remove(strID);
            OSInterface.Instance().OnOrderComplete();
        }
    }

    private byte m_cRoomType = 1;

    public byte RoomType
    {
        get { return m_cRoomType; }
        set { m_cRoomType = value; }
    }

    /// <summary>
    /// The setter persists each new value; Awake loads the field directly so startup does not write
    /// the value back.
    /// </summary>
    private string m_strLastNoticeDate = string.Empty;

    public string LastNoticeDate
    {
        get { return m_strLastNoticeDate; }
        set
        {
            m_strLastNoticeDate = value;
            PlayerPrefs.SetString(GameDefine.KEY_LASTNOTICEDATE, m_strLastNoticeDate);
        }
    }

    private short m_sLoginModel = GameDefine.LOGIN_TAG_GUEST;

    private uint m_uCurHongBao = 0;

    public uint CurHongBao
    {
        get { return m_uCurHongBao; }
        set { m_uCurHongBao = value; }
    }

    /// <summary>
    /// Persisted on every set. Set this before AccountID, because the AccountID setter reads it to
    /// decide whether the id goes to GuestID or MemberID.
    /// </summary>
    public short LoginModel
    {
        get { return m_sLoginModel; }
        set
        {
            m_sLoginModel = value;
            PlayerPrefs.SetInt(GameDefine.KEY_LOGINMODEL, m_sLoginModel);
        }
    }

    public string Name
    {
        set { m_attr.strName = value; }
        get { return m_attr.strName; }
    }

    private string m_strRoomName = string.Empty;

    public string RoomName
    {
        get { return m_strRoomName; }
        set
        {
            m_strRoomName = value;
            PlayerPrefs.SetString(GameDefine.KEY_ROOMNAME, m_strRoomName);
        }
    }

    private string m_strCurGameID = string.Empty;

    public string GameID
    {
        get { return m_strCurGameID; }
        set { m_strCurGameID = value; }
    }

    private ulong m_playerID = 0;

    /// <summary>
    /// The new id is also pushed into the charm data component so both stay in step.
    /// </summary>
    public ulong PlayerID
    {
        set
        {
            m_playerID = value;
            if (m_charmDataComponent != null)
            {
                m_charmDataComponent.PlayerID = m_playerID;
            }
        }
        get { return m_playerID; }
    }

    /// <summary>
    /// Persists the id and copies it into GuestID or MemberID depending on LoginModel at the moment
    /// of the call; those two copies reach PlayerPrefs only through SaveAccountInfo.
    /// </summary>
    public string AccountID
    {
        set
        {
            m_attr.strID = value;
            PlayerPrefs.SetString(GameDefine.KEY_ACCOUNTID, m_attr.strID);

            if (LoginModel == GameDefine.LOGIN_TAG_GUEST)
            {
                GuestID = value;
            }
            else
            {
                MemberID = value;
            }
        }
        get { return m_attr.strID; }
    }

    public string GuestID
    {
        get { return m_strGuestID; }
        set { m_strGuestID = value; }
    }

    public string MemberID
    {
        get { return m_strMemberID; }
        set { m_strMemberID = value; }
    }

    public string MemberPwd
    {
        get { return m_strMemberPwd; }
        set { m_strMemberPwd = value; }
    }

    /// <summary>
    /// Writes the three saved-login values that Awake reads back on the next start.
    /// </summary>
    public void SaveAccountInfo()
    {
        PlayerPrefs.SetString(GameDefine.KEY_GUESTACCOUNT, GuestID);
        PlayerPrefs.SetString(GameDefine.KEY_PLATACCOUNT, MemberID);
        PlayerPrefs.SetString(GameDefine.KEY_PLATPWD, MemberPwd);
    }

    /// <summary>
    /// A result of 0 updates the password in memory only; the modify-password subscribers are told
    /// the result whether it succeeded or not.
    /// </summary>
    public void ChangePwdResult(ushort uResult,string strNewPwd)
    {
        
        if (uResult == 0)
        {
            MemberPwd = strNewPwd;
        }

        if(m_eventModifyPwd != null)
        {
            m_eventModifyPwd((ushort)uResult);
        }
    }


    /// <summary>
    /// Money, Gold and Token all raise the same m_eventMoneyChange, so a listener cannot tell which
    /// one changed; HongBao raises nothing.
    /// </summary>
    public int Money
    {
        set
        {
            m_attr.nMoney = value;
            if (m_eventMoneyChange != null)
            {
                m_eventMoneyChange();
            }
        }
        get { return m_attr.nMoney; }
    }

    public int Gold
    {
        set
        {
            m_attr.nGold = value;
            if(m_eventMoneyChange != null)
            {
                m_eventMoneyChange();
            }
        }
        get { return m_attr.nGold; }
    }

    public int Token
    {
        set
        {
            m_attr.nTokey = value;
            if (m_eventMoneyChange != null)
            {
                m_eventMoneyChange();
            }
        }
        get { return m_attr.nTokey; }
    }

    public int HongBao
    {
        set { m_attr.nHongBao = value; }
        get { return m_attr.nHongBao; }
    }

    private string m_strGuestID = string.Empty;
    private string m_strMemberID = string.Empty;
    private string m_strMemberPwd = string.Empty;

    private List<PhotoInfo> m_listPicture = new List<PhotoInfo>();

    /// <summary>
    /// Hands out the list itself, so callers that change it change this manager's copy.
    /// </summary>
    public List<PhotoInfo> ListPicture
    {
        set { m_listPicture = value; }
        get { return m_listPicture; }
    }

    #region  皮肤相关接口

    /// <summary>
    /// m_listAllSkins holds owned skin ids and m_listUsedSkins the equipped ones; UseSkin keeps at
    /// most one equipped skin per skin type.
    /// </summary>
    private List<int> m_listAllSkins = new List<int>();
    private List<int> m_listUsedSkins = new List<int>();

    private List<ushort> m_listAllClothes = new List<ushort>();
    private ushort m_uCurUseClothes = 0;

    /// <summary>
    /// Stores the caller's list reference rather than a copy, so later AddSkin and DelSkin calls
    /// change that same list.
    /// </summary>
    public void SetAllSkins(List<int> skins)
    {
        m_listAllSkins = skins;
    }

    public List<int> GetAllSkins()
    {
        return m_listAllSkins;
    }

    public List<int> GetAllUsedSkins()
    {
        return m_listUsedSkins;
    }

    public void SetUsedSkins(List<int> skins)
    {
        m_listUsedSkins = skins;
    }

    /// <summary>
    /// The events are public delegate fields, so assigning with = replaces every earlier subscriber
    /// and += adds one.
    /// </summary>
    public delegate void EventAddSkin(ushort uID);
    public EventAddSkin m_eventAddSkin;

    public delegate void EventDelSkin(ushort uID);
    public EventDelSkin m_eventDelSkin;

    public delegate void EventUseSkin();
    public EventUseSkin m_eventUseSkin;

    public delegate void EventAddClothes(ushort uID);
    public EventAddClothes m_eventAddClothes;

    public delegate void EventUseClothes();
    public EventUseClothes m_eventUseClothes;

    /// <summary>
    /// No duplicate check; the id is narrowed to ushort for the event.
    /// </summary>
    public void AddSkin(int id)
    {
        m_listAllSkins.Add(id);

        if (m_eventAddSkin != null)
        {
            m_eventAddSkin((ushort)id);
        }
    }

    /// <summary>
    /// List.Remove drops only the first matching entry from each list, and the delete event is
    /// raised even when the id was not owned.
    /// </summary>
    public void DelSkin(int id)
    {
        if (m_listAllSkins.Contains(id))
        {
            m_listAllSkins.Remove(id);
        }

        if (m_listUsedSkins.Contains(id))
        {
            m_listUsedSkins.Remove(id);
        }

        if (m_eventDelSkin != null)
        {
            m_eventDelSkin((ushort)id);
        }
    }

    public void SetAllClothes(List<ushort> list)
    {
        m_listAllClothes = list;
    }

    /// <summary>
    /// Unequipping clears the current clothes to 0 whatever uID is passed, so 0 means that no
    /// clothes are worn.
    /// </summary>
    public void SetUsedClothes(ushort uID,bool bUse)
    {
        if (bUse)
        {
            m_uCurUseClothes = uID;
        }
        else
        {
            m_uCurUseClothes = 0;
        }

        if (m_eventUseClothes != null)
        {
            m_eventUseClothes();
        }
    }

    /// <summary>
    /// Raises the add event, while DelClothes below changes the list silently.
    /// </summary>
    public void AddClothes(ushort uID)
    {
        m_listAllClothes.Add(uID);

        if (m_eventAddClothes != null)
        {
            m_eventAddClothes(uID);
        }
    }

    public void DelClothes(ushort uID)
    {
        if (m_listAllClothes.Contains(uID))
        {
            m_listAllClothes.Remove(uID);
        }
    }

    public ushort GetUsedClothID()
    {
        return m_uCurUseClothes;
    }

    public bool HasClothes(ushort uID)
    {
        return m_listAllClothes.Contains(uID);
    }

    /// <summary>
    /// Equipping replaces an equipped skin of the same type in place, or appends when none matches.
    /// Example: with 101 (type 2) equipped, equipping 205 (type 2) gives [205], then 300 (type 3)
    /// gives [205, 300].
    /// </summary>
    public void UseSkin(int id, bool bUse)
    {
        if (bUse)
        {
            Protoskin protoskin = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(id);

            bool bUpdate = true;
            // Looks up the type of each equipped skin in the proto table and stops at the first
            // match.
            for (int i = 0; i < m_listUsedSkins.Count; i++)
            {
                if (protoskin.type == Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_listUsedSkins[i]).type)
                {
                    m_listUsedSkins[i] = id;
                    bUpdate = false;
                    break;
                }
            }
            if (bUpdate)
            {
                m_listUsedSkins.Add(id);
            }
        }
        else
        {
            // Unequipping removes only the first occurrence of the id and ignores ids that are not
            // equipped.
            if (m_listUsedSkins.Contains(id))
            {
                m_listUsedSkins.Remove(id);
            }
        }

        if (m_eventUseSkin != null)
        {
            m_eventUseSkin();
        }
    }

    /// <summary>
    /// The empty-list shortcut returns false before the search, which has the same result as the
    /// search itself.
    /// </summary>
    public bool IsUsedSkin(int id)
    {
        if (m_listUsedSkins.Count == 0)
            return false;

        int res = m_listUsedSkins.FindIndex(s => s.Equals(id));
        return res >= 0;
    }

    public bool IsHasSkin(int id)
    {
        if (m_listAllSkins.Count == 0)
        {
            return false;
        }

        return m_listAllSkins.Contains(id);
    }
    #endregion

    //魅力值
    private CharmDataComponent m_charmDataComponent = new CharmDataComponent();

    /// <summary>
    /// Restores identity and settings from PlayerPrefs, using stored defaults when keys are absent.
    /// </summary>
    private void Awake()
    {
        m_instance = this;

        // Assigns the fields directly instead of through AccountID and LoginModel, so startup
        // neither writes back to PlayerPrefs nor overwrites GuestID or MemberID.
        m_attr.strID = PlayerPrefs.GetString(GameDefine.KEY_ACCOUNTID, string.Empty);
        m_sLoginModel = (short)PlayerPrefs.GetInt(GameDefine.KEY_LOGINMODEL, 0);
        GuestID = PlayerPrefs.GetString(GameDefine.KEY_GUESTACCOUNT, string.Empty);
        MemberID = PlayerPrefs.GetString(GameDefine.KEY_PLATACCOUNT, string.Empty);
        MemberPwd = PlayerPrefs.GetString(GameDefine.KEY_PLATPWD, string.Empty);
        m_strLastNoticeDate = PlayerPrefs.GetString(GameDefine.KEY_LASTNOTICEDATE,string.Empty);
        m_strRoomName = PlayerPrefs.GetString(GameDefine.KEY_ROOMNAME, string.Empty);


        // Stored as 1 or 0, and a missing key counts as 1, so continuous spray starts enabled.
        var iConSpray = PlayerPrefs.GetInt(GameDefine.KEY_SET_CONSPRAY, 1);
        m_bContinuitySpray = (iConSpray == 1) ? true : false;

        // The saved int is cast straight to the enum, so a missing key gives the enum's 0 value.
        var iVoice = PlayerPrefs.GetInt(GameDefine.KEY_SET_LISTENTYPE, 0);
        m_eVoiceListenType = (eVoiceListenType)iVoice;

        // Each Random.Range(0, 10) call gives an integer digit 0 to 9, and 16 of them are appended
        // to form the string.
        var strIdaf = "";
        for (int i = 0; i < 16; i++)
        {
            strIdaf += UnityEngine.Random.Range(0, 10);
        }
        IDAF = strIdaf;
    }

    private bool m_bContinuitySpray = true;

    /// <summary>
    /// Saves the flag as 1 or 0 under the same key that Awake reads.
    /// </summary>
    public bool ContinuitySpray
    {
        set
        {
            m_bContinuitySpray = value;
            var iContinuitySpray = (m_bContinuitySpray == true) ? 1 : 0;
            PlayerPrefs.SetInt(GameDefine.KEY_SET_CONSPRAY, iContinuitySpray);
        }
        get { return m_bContinuitySpray; }
    }

    private eVoiceListenType m_eVoiceListenType;

    public eVoiceListenType VoiceListenType
    {
        set
        {
            m_eVoiceListenType = value;
            var iType = (int)m_eVoiceListenType;
            PlayerPrefs.SetInt(GameDefine.KEY_SET_LISTENTYPE, iType);
        }
        get { return m_eVoiceListenType; }
    }

    /// <summary>
    /// In Wifi mode, voice is allowed only when Unity reports ReachableViaLocalAreaNetwork, so
    /// mobile data gives false. Any value not handled by the switch also gives false.
    /// </summary>
    public bool IsCanVoice()
    {
        switch (VoiceListenType)
        {
            case eVoiceListenType.eVoiceListenType_Close:
                return false;
            case eVoiceListenType.eVoiceListenType_Wifi:
                //连接WIFI的判断
                var iNetStatus = UnityEngine.Application.internetReachability;
                if (iNetStatus == NetworkReachability.ReachableViaLocalAreaNetwork)
                    return true;
                else
                    return false;
            case eVoiceListenType.eVoiceListenType_Open:
                return true;
        }

        return false;
    }

    public static AccountInfoMgr Instance()
    {
        return m_instance;
    }

    /// <summary>
    /// Resets the attributes without raising m_eventMoneyChange, unlike the Money, Gold and Token
    /// setters.
    /// </summary>
    public void InitAttr()
    {
        m_attr.bVIP = false;
        m_attr.nExp = 0;
        m_attr.nGold = 0;
        m_attr.nMoney = 0;
        m_attr.nTokey = 0;
        m_attr.sAge = 0;
        m_attr.sGrade = 0;
        m_attr.sIconID = 0;
        m_attr.sLevel = 0;
        m_attr.sSex = 0;
        m_attr.sStar = 0;
        m_attr.strArea = string.Empty;
        m_attr.strID = string.Empty;
        m_attr.strName = string.Empty;
        m_attr.strSignature = string.Empty;
    }

    /// <summary>
    /// Only forwards the key/value to subscribers; m_attr itself is not changed here.
    /// </summary>
    public void UpdateAttr(kv Kv)
    {
        if (m_eventAttrChange != null)
        {
            m_eventAttrChange(Kv);
        }
    }

    /// <summary>
    /// These Receive methods pass server lists through unchanged and do nothing when no subscriber
    /// is attached.
    /// </summary>
    public void ReceiveGameInfoData(List<GameInfoData> listData)
    {
        if (m_eventReceiveGameInfo != null)
        {
            m_eventReceiveGameInfo(listData);
        }
    }

    public void ReceiveHornoInfo(List<HornoData> listData)
    {
        if (m_eventReceiveHornorInfo != null)
        {
            m_eventReceiveHornorInfo(listData);
        }
    }

    public void ReceiveLogResult(List<LogResult> listData)
    {
        if (m_eventReceiveGameResultLog != null)
        {
            m_eventReceiveGameResultLog(listData);
        }
    }

    public void ReceiveAllLogResult(List<LogResult> listData)
    {
        if (m_eventReceiveGameResultAllLog != null)
        {
            m_eventReceiveGameResultAllLog(listData);
        }
    }

    public delegate void EventAttrChange(msg_class.kv msgKV);

    public EventAttrChange m_eventAttrChange;

    public delegate void EventReceiveGameInfo(List<GameInfoData> listData);

    public EventReceiveGameInfo m_eventReceiveGameInfo;

    public delegate void EventReceiveHornoInfo(List<HornoData> listData);

    public EventReceiveHornoInfo m_eventReceiveHornorInfo;

    public delegate void EventReceiveGameResultLog(List<LogResult> listData);

    public EventReceiveGameResultLog m_eventReceiveGameResultLog;

    public delegate void EventReceiveGameResultAllLog(List<LogResult> listData);

    public EventReceiveGameResultAllLog m_eventReceiveGameResultAllLog;

    /// <summary>
    /// The registration and phone-registration results are relayed as raw result codes with no
    /// state change.
    /// </summary>
    public void RegistCheckResult(short sResult)
    {

        if (m_eventRegitCheckResult != null)
        {
            m_eventRegitCheckResult(sResult);
        }
    }

    public delegate void EventRigstCheckResult(short sResult);

    public EventRigstCheckResult m_eventRegitCheckResult;

    public void RegistResult(short sResult)
    {

        if (m_eventRegitResult != null)
        {
            m_eventRegitResult(sResult);
        }
    }

    public delegate void EventRigstResult(short sResult);

    public EventRigstResult m_eventRegitResult;

    public void phoneRegistResult(short sResult)
    {

        if (m_eventPhoneRegitResult != null)
        {
            m_eventPhoneRegitResult(sResult);
        }
    }

    public delegate void EventPhoneRigstResult(short sResult);

    public EventPhoneRigstResult m_eventPhoneRegitResult;


    public delegate void EventModifyPwd(ushort uResult);

    public EventModifyPwd m_eventModifyPwd;

    public delegate void EventMoneyChange();

    public EventMoneyChange m_eventMoneyChange;

    public CharmDataComponent GetCharmDataComponent()
    {
        return m_charmDataComponent;
    }


    //-----------------------------活动礼包-----------------------------------
	Dictionary<ushort,uint> m_dicActivityBox = new Dictionary<ushort,uint>(); 
	public delegate void EventAddActivity(ushort uSlot); 
	public EventAddActivity m_eventAddActivity; 
	public delegate void EventDelActivity(ushort uSlot);
	public EventDelActivity m_eventDelActivity;


	//-----------------------------活动礼包-----------------------------------

    /// <summary>
    /// 服务器通知添加活动礼包
    /// </summary>
    public void AddActivityBox(uint uID,ushort uSlot)
    {
        // The activity gift map is keyed by slot, so a second gift for an occupied slot overwrites
        // its id, and the add event fires either way.
        if (m_dicActivityBox.ContainsKey(uSlot))
            m_dicActivityBox[uSlot] = uID;
        else
            m_dicActivityBox.Add(uSlot, uID);

        if (m_eventAddActivity != null)
        {
            m_eventAddActivity(uSlot);
        }
    }

    /// <summary>
    /// 服务器通知删除活动礼包
    /// </summary>
    public void DelActivityBox(ushort uSlot)
    {
        // The delete event fires even when the slot was already empty.
        if (m_dicActivityBox.ContainsKey(uSlot))
            m_dicActivityBox.Remove(uSlot);

        if (m_eventDelActivity != null)
            m_eventDelActivity(uSlot);
    }

    /// <summary>
    /// Returns a new list of the occupied slot numbers in the dictionary's enumeration order;
    /// changing it does not affect the stored boxes.
    /// </summary>
    public List<ushort> GetActivityBoxSlotList()
    {
        var slots = new List<ushort>();

        foreach (var item in m_dicActivityBox)
            slots.Add(item.Key);

        return slots;
    }

    /// <summary>
    /// Ends the session: clears per-session collections and caches, while the saved account id,
    /// credentials and settings stay in PlayerPrefs for the next login.
    /// </summary>
    public void LogOut()
    {
        m_dicActivityBox.Clear();
        m_listAllClothes.Clear();
        m_listAllSkins.Clear();
        m_listUsedSkins.Clear();
        GetCharmDataComponent().Clear();
        RankPersonInfoMgr.Instance().Clear();
        GameID = string.Empty;

        // Detaching subscribers here stops closed UI from still receiving account events after
        // logout.
        m_eventAddClothes = null;
        m_eventAddSkin = null; 
        m_eventAttrChange = null;
        m_eventModifyPwd = null;
        m_eventMoneyChange = null;
        m_eventReceiveGameInfo = null;
        m_eventReceiveGameResultAllLog = null;
        m_eventReceiveHornorInfo = null;
        m_eventRegitCheckResult = null;
        m_eventRegitResult = null;
        m_eventPhoneRegitResult = null;
        m_eventUseClothes = null;
        m_eventUseSkin = null;
        m_eventAddActivity = null;
        m_eventDelActivity = null;


        

        // ChestPanel is checked for null because its Instance() may not exist when no chest panel
        // has been created.
        if (ChestPanel.Instance() != null)
            ChestPanel.Instance().ClearBox();

        GiftRankingDataMgr.Instance().Clear();
        FocusMgr.Instance().CheckEnd();
        TeamMgr.Instance().Reset();
        LeaveMessageMgr.Instance().Reset();
        RoomBallMgr.Instance().ClearRoomBalls();
        RoomPlayerMgr.Instance().ClearAllPlayer();
        ItemsMgr.Instance().ClearMyItems();
        RelationshipMgr.Instance().ResetData();
        // Resets the login queue, stops the heartbeat and clears the server list so the next login
        // starts from scratch.
        ServerMsgMgr.Instance().ResetLoginQueueID();
        ServerMsgMgr.Instance().StopHeartBeat();
        ServerMsgMgr.Instance().ClearServerList();

        UIMgr.Instance().CloseAllUI();

        YWSoundMgr.Instance().ImLogOut();
    }
}
