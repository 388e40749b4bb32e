/*
 * Caches three charm ranking lists from the server (last week, this week, hall of fame) and calls
 * a listener delegate when each list arrives. The getters and setters work in pairs: a getter
 * sends a server request, and a setter is fed the reply, stores it and invokes the delegate. Last
 * week's getter only asks when nothing is cached, so its first call returns null. The this-week
 * and hall-of-fame getters ask every time and return whatever is cached, which may be null or old
 * until the setter runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//组赠礼排行榜数据
public class GiftRankingDataMgr : MonoBehaviour {
    private static GiftRankingDataMgr m_instance;
    private List<CharmLastWeekSingleData> m_listLastWeekCharmData;
    /// <summary>
    /// Round number of the stored last-week list; it starts at 0, so a reply carrying round 0 is
    /// dropped.
    /// </summary>
    private uint m_lastWeekFrequency = 0;

    private List<CharmThisWeekSingleData> m_listThisWeekCharmData;

    private List<CharmHallOfFameSingleData> m_listHallOfFameCharmData;
    private uint m_hallOfFameFrequency = 0;


    public EventCharmDataReceive m_eventLastWeekReceive;
    public EventCharmDataReceive m_eventThisWeekReceive;
    public EventCharmDataReceive m_eventHallOfFameReceive;
    public static GiftRankingDataMgr Instance()
    {
        return m_instance;

    }

    private void Awake()
    {
        m_instance = this;
    }

    public delegate void EventCharmDataReceive();
    /// <summary>
    /// Removes the listeners only; cached lists and round numbers remain.
    /// </summary>
    public void Clear()
    {
        m_eventLastWeekReceive = null;
        m_eventThisWeekReceive = null;
        m_eventHallOfFameReceive = null;
    }
    //上周魅力排行榜信息
    public class CharmLastWeekSingleData
    {
        public int m_nHeadIcon;
        public string m_strName;
        public UInt64 m_lPlayerID;
       
    }
    public List<CharmLastWeekSingleData> GetLastWeekCharm()
    {
        if(m_listLastWeekCharmData == null)
        {
            ServerMsgMgr.Instance().SendGetLastCharmRank();
            return null;
        }
        return m_listLastWeekCharmData;
    }
    public void SetLastWeekCharm(List<CharmLastWeekSingleData> list, uint nfrequency)
    {
        // A reply with the same round as the stored one is ignored and fires no event; for
        // example, after round 7 is stored, a second round-7 reply changes nothing.
        if(m_lastWeekFrequency == nfrequency)
        {
            return;
        }
        m_lastWeekFrequency = nfrequency;
        m_listLastWeekCharmData = list;
        if (m_eventLastWeekReceive != null)
        {
            m_eventLastWeekReceive.Invoke();
        }
    }

    //本周魅力排行榜信息
    public class CharmThisWeekSingleData
    {
        public int m_nHeadIcon;
        public UInt32 m_nCharmValue;
        public string m_strName;
        public UInt64 m_lPlayerID;
    }
    public List<CharmThisWeekSingleData> GetThisWeekCharm()
    {
        // Always sends a request, so repeated calls each trigger a new server reply and
        // SetThisWeekCharm call.
        ServerMsgMgr.Instance().SendGetCharmRank();
        return m_listThisWeekCharmData;
    }
    public void SetThisWeekCharm(List<CharmThisWeekSingleData> list)
    {
        // This list has no round check, so every reply replaces it and fires the event.
        m_listThisWeekCharmData = list;
        if (m_eventThisWeekReceive != null)
        {
            m_eventThisWeekReceive.Invoke();
        }
    }



    //魅力名人堂信息
    public class CharmHallOfFameSingleData
    {
        public int m_nHeadIcon;
        public string m_strName;
        public UInt16 m_nYear;
        public UInt16 m_nWeek;
        public UInt32 m_nCharmValue;
        public UInt64 m_lPlayerID;

    }
    public List<CharmHallOfFameSingleData> GetHallOfFameCharm()
    {
        ServerMsgMgr.Instance().SendHallOfFameCharm();
        return m_listHallOfFameCharmData;
    }
    public void SetHallOfFameCharm(List<CharmHallOfFameSingleData> list, uint nfrequency)
    {
        // Same duplicate-round rule as the last-week list, using its own counter.
        if (m_hallOfFameFrequency == nfrequency)
        {
            return;
        }
        m_hallOfFameFrequency = nfrequency;
        m_listHallOfFameCharmData = list;
        if (m_eventHallOfFameReceive != null)
        {
            m_eventHallOfFameReceive.Invoke();
        }
    }


}
