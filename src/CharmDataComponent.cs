/*
 * Keeps one player's charm total, outgoing friendliness total, this-week and last-week
 * friendliness rankings, and gift records on the client. GetCharmData and GetServerGiftRecordData
 * only send requests through ServerMsgMgr. The answers arrive through SetCharmFriendly and
 * SetGiftRecordData, which replace the stored data and then raise m_eventCharmFriendly or
 * m_eventGiftRecord for any listeners. AddCharmFriendly changes the this-week ranking locally,
 * keeping it sorted highest first and capped at m_nMaxCharmDataListCount rows. Clear drops the
 * listeners but keeps the data.
 */
using System;
using System.Collections.Generic;

public class CharmDataComponent
{
    /// <summary>
    /// One ranking row. CompareTo makes List.Sort order the rows by m_nFriendly from highest to
    /// lowest.
    /// </summary>
    public class CharmFriendly : IComparable
    {
        public ulong m_lPlayerID;
        public ushort m_nIcon;
        public string m_strName;
        public uint m_nFriendly;

        //为了方便，这里写成一个存储亲密度的类
        public int CompareTo(object obj)
        {
            // Returns -1 only when this row is strictly greater, and 1 otherwise, including for
            // equal values. A null or non-CharmFriendly argument makes the cast or field access
            // throw, and the catch rethrows it as a plain Exception that carries only the message.
            try
            {
                if (this.m_nFriendly > ((CharmFriendly)obj).m_nFriendly)
                {
                    return -1;
				}
                return 1;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }

    public class GiftSingleInfo
    {
        public int m_nGiftID;
        public int m_nGiftCount;
    }

    public class GiftRecordInfo
    {
        public ulong m_lPlayerID;
        public ushort m_nIcon;
        public string m_strName;
        public uint m_giftTime;
        public List<GiftSingleInfo> m_listGifts = new List<GiftSingleInfo>();
    }

    public delegate void EventCharmFriendly(ulong playerID, eCharmListType type);
    public EventCharmFriendly m_eventCharmFriendly;

    public delegate void EventGiftRecord();
    public EventGiftRecord m_eventGiftRecord;


    ulong m_lPlayerID;
    uint  m_nCharm;      //魅力值
    uint  m_nSelfToFriendly;   //对他人的亲密度

    /// <summary>
    /// Upper bound on this-week rows. It is enforced only when AddCharmFriendly inserts a new row.
    /// </summary>
    private static int m_nMaxCharmDataListCount = 10;
    private List<CharmFriendly> m_listThisWeekCharmFriendly = new List<CharmFriendly>();//本周的魅力值-亲密度排行榜数据
    private List<CharmFriendly> m_listLastWeekCharmFriendly = new List<CharmFriendly>();//上周的魅力值-亲密度排行榜数据

    /// <summary>
    /// Null until SetGiftRecordData is first called.
    /// </summary>
    private List<GiftRecordInfo> m_listRecordInfos;

    public ulong PlayerID
    {
        get { return m_lPlayerID; }
        set { m_lPlayerID = value; }
    }

    //添加相关数据的访问函数
    public uint Charm
    {
        get { return m_nCharm; }
        set { m_nCharm = value; }
    }

    public uint SelfToFriendly
    {
        get { return m_nSelfToFriendly; }
        set { m_nSelfToFriendly = value; }
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by the caller show up in this component. Any
    /// other type gives null.
    /// </summary>
    public List<CharmFriendly> GetCharmFriendly(eCharmListType type)
    {
        if (type == eCharmListType.eCharmListType_ThisWeek)
        {
            return m_listThisWeekCharmFriendly;
        }
        else if(type == eCharmListType.eCharmListType_LastWeek)
        {
            return m_listLastWeekCharmFriendly;
        }

        return null;
    }

    /// <summary>
    /// Charm and SelfToFriendly are overwritten whatever the type is. For an unknown type no list
    /// is replaced, but the event still fires with that type. The given list is kept by reference.
    /// </summary>
    public void SetCharmFriendly(List<CharmFriendly> listData, uint nCharm, uint nFriendly, eCharmListType type)
    {
        Charm = nCharm;
        SelfToFriendly = nFriendly;
        if (type == eCharmListType.eCharmListType_ThisWeek)
		{
            m_listThisWeekCharmFriendly = listData;
        }
        else if (type == eCharmListType.eCharmListType_LastWeek)
        {   
            m_listLastWeekCharmFriendly = listData;
        }
        else
        {
            //非法类型
        }
        if(m_eventCharmFriendly != null)
        {
            m_eventCharmFriendly(PlayerID, type);
        }
    }

    /// <summary>
    /// Only unsubscribes the listeners. Charm values and lists are left as they are.
    /// </summary>
    public void Clear()
    {
        m_eventCharmFriendly = null;
        m_eventGiftRecord = null;
    }

    //添加魅力值&亲密度
    public void AddCharmFriendly(ulong playerID, uint addCharm, uint addFriendly, ushort icon, string name)
    {
        Charm += addCharm;
        SelfToFriendly += addFriendly;

        bool hasFind = false;
        // An existing row only gains friendliness and is re-sorted. The row count stays the same,
        // so no trimming is needed.
        for(int i = 0; i < m_listThisWeekCharmFriendly.Count; i ++)
        {
            if (m_listThisWeekCharmFriendly[i].m_lPlayerID == playerID)
            {
                m_listThisWeekCharmFriendly[i].m_nFriendly += addFriendly;
                m_listThisWeekCharmFriendly.Sort();
                hasFind = true;
                break;
            }
        }

        //没有找到
        if(hasFind == false)
        {
            CharmFriendly charm = new CharmFriendly();
            charm.m_lPlayerID = playerID;
            // A new entry starts from the amount added for this player.
            charm.m_nFriendly = addFriendly;
            charm.m_nIcon = icon;
            charm.m_strName = name;

            // Sorting before trimming means the lowest row is the one dropped, and that can be the
            // new row: with ten rows whose lowest is 50, adding a row with 30 sorts it last and
            // removes it at once.
            m_listThisWeekCharmFriendly.Add(charm);
            m_listThisWeekCharmFriendly.Sort();

            //如果大与最大数量，删除末尾数据
            if(m_listThisWeekCharmFriendly.Count > m_nMaxCharmDataListCount)
            {
                m_listThisWeekCharmFriendly.RemoveAt(m_listThisWeekCharmFriendly.Count - 1);

            }
        }
        //执行回调
        if(m_eventCharmFriendly != null)
        {
            // Always reports the this-week list, since only that list is changed here.
            m_eventCharmFriendly(PlayerID, eCharmListType.eCharmListType_ThisWeek);
        }
    }

    //排序
    int SortList(CharmFriendly obj0, CharmFriendly obj1)
    {
        //由大到小排序
        if (obj0.m_nFriendly > obj1.m_nFriendly)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    //获得魅力值&亲密度列表请求
    public void GetCharmData(eCharmListType type)
    {
        // Only sends the request, with the type narrowed to short. The result is stored later
        // through SetCharmFriendly.
        ServerMsgMgr.Instance().SendGetCharmInfo(PlayerID, (short)type);
    }

    //获得礼物信息
    public void GetServerGiftRecordData()
    {
        ServerMsgMgr.Instance().SendGetGiftList();
    }

    public List<GiftRecordInfo> GetGiftRecordData()
    {
        return m_listRecordInfos;
    }

    public void SetGiftRecordData(List<GiftRecordInfo> list)
    {
        m_listRecordInfos = list;
        if(m_eventGiftRecord != null)
        {
            m_eventGiftRecord();
        }
    }
};
