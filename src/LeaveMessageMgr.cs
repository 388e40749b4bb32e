/*
 * Lazy singleton that caches message-board entries per player, the replies addressed to the local
 * player, and the ids this player has liked. The request methods ask ServerMsgMgr for pages, using
 * the cached list length as the offset. AddPlayerLeaveMessage and OnGetReplyData append the pages
 * that come back. Whether a page is the first or a follow-up is decided by whether the cache was
 * empty before it arrived, and that decides which event fires. A refresh therefore has to clear
 * the cache before its response lands. CurOwner tracks whose board is being shown, and a flag with
 * a timer enforces a posting cooldown.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One board entry with optional reply fields. strID identifies it within a player's list for
/// lookup, deletion and likes.
/// </summary>
public class LeaveMessage
{
    public string strID;
    public UInt64 uPlayerID;
    public UInt16 uBoyOrGirl;
    public UInt16 uIcon;
    public string strName;
    public UInt64 uDate;
    public UInt32 uFabulousNum;
    public bool bPrivce;

    public bool bReply;
    public bool bReplyPrivce;
    public UInt64 uReplyPlayID;

    public string strContent;
    public string strReplyName;
    public string strReplyContent;
}

public class LeaveMessageMgr
{
    public delegate void EventDataChange(UInt64 uPlayerID);//某玩家的留言数有变化
    public delegate void EventGetNewData(UInt64 uPlayerID, List<LeaveMessage> listData);//当前显示某玩家的留言数有变化,只有新增
    public delegate void EventMyFabulousChange(string strID, bool bLike);//点赞相关
    public delegate void EventGetReplyData(List<LeaveMessage> listData);
    public delegate void EventInsertNewReply(List<LeaveMessage> listData);

    private static LeaveMessageMgr m_instance;

    public EventMyFabulousChange m_eventMyFabulousChange;
    public EventDataChange m_eventDataChange;
    public EventGetNewData m_eventNewData;
    public EventGetReplyData m_eventNewReplyData;
    public EventInsertNewReply m_eventInserNewReply;
    //保存我点赞的
    private List<string> m_listMyFabulous = new List<string>();

    //保存所有的玩家留言
    private Dictionary<UInt64, List<LeaveMessage>> m_dicData = new Dictionary<UInt64, List<LeaveMessage>>();
    /// <summary>
    /// Total per player as reported by the server, kept apart from the cached list length. It is
    /// adjusted locally on add and delete.
    /// </summary>
    private Dictionary<UInt64, UInt64> m_dicTotalNum = new Dictionary<UInt64, UInt64>();

    //回复相关
    private List<LeaveMessage> m_listReply = new List<LeaveMessage>();
    /// <summary>
    /// Reply total as last reported by the server. Inserts through HasNewReply do not change it.
    /// </summary>
    private UInt64 m_uTotalReply = 0;

    private UInt64 m_uCurOpratorOwner;
    /// <summary>
    /// Set by RequestPlayerNextData. RequestPlayerNewData and GetCurTotoalCount read it.
    /// </summary>
    public UInt64 CurOwner
    {
        get { return m_uCurOpratorOwner; }
        set { m_uCurOpratorOwner = value; }
    }

    //留言CD
    private bool m_bInCD = false;

    public static LeaveMessageMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new LeaveMessageMgr();
            m_instance.Awake();
        }
        return m_instance;
    }

    void Awake()
    {
    }
    void Start()
    {
    }
    void Update()
    {
    }

    /// <summary>
    /// Each call registers another timer whose callback clears the flag. The flag stays true until
    /// one of those callbacks runs.
    /// </summary>
    public void DoCD()
    {
        m_bInCD = true;
        Timer.Instance().AddTimer(30f, false, () => { m_bInCD = false; }, eTimerType.eTimerType_Normal);
    }

    public bool IsInCD()
    {
        return m_bInCD;
    }

    /// <summary>
    /// Uses reflection to set every delegate-typed instance field to null, which includes all the
    /// event fields. Errors are swallowed per field, so one failure does not stop the rest.
    /// </summary>
    public void ClearAllEvents()
    {
        var type = GetType();
        var events = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        if (events == null || events.Length < 1) return;

        for (int i = 0; i < events.Length; i++)
        {
            try
            {
                var e = events[i];
                var f = e.DeclaringType.GetField(e.Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (f != null && typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(this, null);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Clears the caches, the totals and the cooldown, and detaches four event fields.
    /// ClearAllEvents is the method that covers every delegate field.
    /// </summary>
    public void Reset()
    {
        m_listMyFabulous.Clear();
        m_dicData.Clear();
        m_dicTotalNum.Clear();
        m_listReply.Clear();
        m_uTotalReply = 0;
        m_bInCD = false;

        m_eventDataChange = null;
        m_eventMyFabulousChange = null;
        m_eventNewData = null;
        m_eventNewReplyData = null;
    }

    /// <summary>
    /// Stores the caller's list itself, so later likes and unlikes also change that list.
    /// </summary>
    public void InitMyFabulousItem(List<string> listData)
    {
        m_listMyFabulous = listData;
    }

    public bool IsMyFabalousItem(string strID)
    {
        return m_listMyFabulous.Exists(o => o == strID);
    }

    /// <summary>
    /// Adds the id at most once. Listeners still get (strID, true) when the id was already liked.
    /// </summary>
    public void AddFabulousItem(string strID)
    {
        if (!m_listMyFabulous.Exists(o => o == strID))
        {
            m_listMyFabulous.Add(strID);
        }

        if (m_eventMyFabulousChange != null)
        {
            m_eventMyFabulousChange(strID, true);
        }
    }

    /// <summary>
    /// Listeners get (strID, false) even when the id was not in the list.
    /// </summary>
    public void DelFabulousItem(string strID)
    {
        if (m_listMyFabulous.Exists(o => o == strID))
        {
            m_listMyFabulous.Remove(strID);
        }

        if (m_eventMyFabulousChange != null)
        {
            m_eventMyFabulousChange(strID, false);
        }
    }

    /// <summary>
    /// Empties the cache for CurOwner before asking for offset 0. The response then takes the
    /// first-page path in AddPlayerLeaveMessage and fires m_eventDataChange.
    /// </summary>
    public void RequestPlayerNewData()
    {
        UInt64 uID = CurOwner;
        if (m_dicData.ContainsKey(uID))
        {
            m_dicData[uID].Clear();
        }
        ServerMsgMgr.Instance().RequestLeaveMessage(uID,
            GameDefine.NUM_SCROLLSIGMENT, 0);
    }

    /// <summary>
    /// The offset is the number of entries already cached. For example, with 20 cached it asks for
    /// the page starting at 20.
    /// </summary>
    public void RequestPlayerNextData(UInt64 uID)
    {
        CurOwner = uID;
        UInt64 uPlayerID = uID;

        if (!m_dicData.ContainsKey(uPlayerID))
        {
            m_dicData.Add(uPlayerID, new List<LeaveMessage>());
        }
        ServerMsgMgr.Instance().RequestLeaveMessage(uPlayerID,
            GameDefine.NUM_SCROLLSIGMENT, (uint)m_dicData[uPlayerID].Count);
    }

    /// <summary>
    /// Both reset steps make the coming response count as a first page in OnGetReplyData.
    /// </summary>
    public void RequestReplyNewData()
    {
        m_listReply.Clear();
        m_uTotalReply = 0;
        ServerMsgMgr.Instance().RequestReplyMeData(GameDefine.NUM_SCROLLSIGMENT, 0);
    }

    public void RequestReplyNextData()
    {
        ServerMsgMgr.Instance().RequestReplyMeData(GameDefine.NUM_SCROLLSIGMENT,
            (uint)m_listReply.Count);
    }

    /// <summary>
    /// Example: with 10 cached and 10 arriving, the list grows to 20 and m_eventNewReplyData gets
    /// only the 10 new entries. With an empty cache, m_eventInserNewReply gets the whole list
    /// instead, even if the page is empty.
    /// </summary>
    public void OnGetReplyData(UInt64 uNum, List<LeaveMessage> listData)
    {
        m_uTotalReply = uNum;
        int nCnt = m_listReply.Count;
        for (int i = 0; i < listData.Count; ++i)
        {
            m_listReply.Add(listData[i]);
        }
        if (nCnt > 0)
        {
            if (m_eventNewReplyData != null)
            {
                m_eventNewReplyData.Invoke(listData);
            }
        }
        else
        {
            if (m_eventInserNewReply != null)
            {
                m_eventInserNewReply.Invoke(m_listReply);
            }
        }
    }

    public List<LeaveMessage> GetNewReplyData()
    {
        return m_listReply;
    }

    /// <summary>
    /// Puts the newest reply at the head and hands listeners the whole list. A null argument is
    /// ignored.
    /// </summary>
    public void HasNewReply(LeaveMessage lm)
    {
        if (lm == null)
        {
            return;
        }

        m_listReply.Insert(0, lm);

        if (m_eventInserNewReply != null)
        {
            m_eventInserNewReply.Invoke(m_listReply);
        }
    }

    /// <summary>
    /// Overwrites the total with uNum, then appends the page. The event is chosen the same way as
    /// in OnGetReplyData: a follow-up page fires m_eventNewData with just the new entries, and a
    /// first page fires m_eventDataChange.
    /// </summary>
    public void AddPlayerLeaveMessage(UInt64 uPlayerID, UInt64 uNum, List<LeaveMessage> listData)
    {

        if (m_dicTotalNum.ContainsKey(uPlayerID))
        {
            m_dicTotalNum[uPlayerID] = uNum;
        }
        else
        {
            m_dicTotalNum.Add(uPlayerID, uNum);
        }
        if (!m_dicData.ContainsKey(uPlayerID))
        {
            m_dicData.Add(uPlayerID, new List<LeaveMessage>());
        }
        int nCnt = m_dicData[uPlayerID].Count;
        for (int i = 0; i < listData.Count; ++i)
        {
            m_dicData[uPlayerID].Add(listData[i]);
        }

        if (nCnt > 0)
        {
            if (m_eventNewData != null)
            {
                m_eventNewData.Invoke(uPlayerID, listData);
            }
        }
        else
        {
            if (m_eventDataChange != null)
            {
                m_eventDataChange.Invoke(uPlayerID);
            }
        }
    }

    /// <summary>
    /// A player not seen before starts with a total of 1. Putting the entry at the front also
    /// raises the next offset used by RequestPlayerNextData by one.
    /// </summary>
    public void AddNewLeaveMessage(UInt64 uPlayerID, LeaveMessage lm)
    {
        if (m_dicTotalNum.ContainsKey(uPlayerID))
        {
            ++m_dicTotalNum[uPlayerID];
        }
        else
        {
            m_dicTotalNum.Add(uPlayerID, 1);
        }

        if (!m_dicData.ContainsKey(uPlayerID))
        {
            m_dicData.Add(uPlayerID, new List<LeaveMessage>());
        }
        m_dicData[uPlayerID].Insert(0, lm);

        if (m_eventDataChange != null)
        {
            m_eventDataChange.Invoke(uPlayerID);
        }
    }

    /// <summary>
    /// Does nothing unless the entry is found in the cache. When found, it removes the entry,
    /// lowers the total if one exists, and fires m_eventDataChange.
    /// </summary>
    public void DelPlayerLeaveMessage(UInt64 uPlayerID, string strID)
    {
        if (m_dicData.ContainsKey(uPlayerID))
        {
            LeaveMessage lm = m_dicData[uPlayerID].Find(o => o.strID == strID);
            if (lm != null)
            {
                m_dicData[uPlayerID].Remove(lm);
                if (m_dicTotalNum.ContainsKey(uPlayerID))
                {
                    --m_dicTotalNum[uPlayerID];
                }
                if (m_eventDataChange != null)
                {
                    m_eventDataChange.Invoke(uPlayerID);
                }
            }
        }
    }

    /// <summary>
    /// Works on the local player's own board, keyed by AccountInfoMgr's PlayerID. If that board was
    /// never cached it returns without a request; otherwise it clears the board and reloads from
    /// offset 0.
    /// </summary>
    public void DelAllPlayerMessage(UInt64 uPlayerID)
    {
        UInt64 uID = AccountInfoMgr.Instance().PlayerID;
        if (!m_dicData.ContainsKey(uID))
        {
            return;
        }
        m_dicData[uID].Clear();
        ServerMsgMgr.Instance().RequestLeaveMessage(AccountInfoMgr.Instance().PlayerID,
            GameDefine.NUM_SCROLLSIGMENT, 0);
    }

    public LeaveMessage GetLeaveMessage(UInt64 uPlayerID, string strID)
    {
        if (!m_dicData.ContainsKey(uPlayerID))
        {
            return null;
        }
        return m_dicData[uPlayerID].Find(o => o.strID == strID);
    }

    /// <summary>
    /// Returns the cached list itself, or null when nothing has been cached for that player.
    /// </summary>
    public List<LeaveMessage> GetPlayerLeaveMessages(UInt64 uPlayerID)
    {
        if (!m_dicData.ContainsKey(uPlayerID))
        {
            return null;
        }
        return m_dicData[uPlayerID];
    }

    /// <summary>
    /// Total for CurOwner, or 0 when none has been reported.
    /// </summary>
    public UInt64 GetCurTotoalCount()
    {
        if (m_dicTotalNum.ContainsKey(CurOwner))
        {
            return m_dicTotalNum[CurOwner];
        }
        return 0;
    }

    public UInt64 GetTotalReplyMeCount()
    {
        return m_uTotalReply;
    }
}
