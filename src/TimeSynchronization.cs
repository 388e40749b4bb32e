/*
 * Static clock and latency state for the room connection. ServerTime keeps a float offset from
 * Time.realtimeSinceStartup, and ServerTimestamp keeps a whole-number base plus the realtime at
 * which it was set; both then advance with local real time. Setting RoomDelay notifies every
 * m_eventRoomDelay subscriber, and Clear removes all of them.
 */
using UnityEngine;

public class TimeSynchronization
{

    static ulong m_uTime = 0;

    static float m_fDel = 0.0F;

    static float m_lastPairTime = 0.0F;

    static float m_fLogTime = 0.0F;

    public delegate void EventRoomDelay(float fDelay);

    public static EventRoomDelay m_eventRoomDelay;

    public static float ServerTime
    {
        get
        {
            // Example: set to 100 at realtime 10 stores offset 90, so at realtime 15 this returns
            // 105.
            return m_fDel + Time.realtimeSinceStartup;
        }
        set
        {
            m_fDel = value - Time.realtimeSinceStartup;
        }
    }

    public static float LastPairTime
    {
        get
        {
            return m_lastPairTime;
        }
        set
        {
            m_lastPairTime = value;
        }
    }

    public static ulong ServerTimestamp
    {
        get
        {
            // Elapsed seconds are truncated by the cast. Set to 1000 at realtime 2.0, it reads
            // 1002 at realtime 4.7.
            return m_uTime + (ulong)(Time.realtimeSinceStartup - m_fLogTime);
        }
        set
        {
            m_uTime = value;
            m_fLogTime = Time.realtimeSinceStartup;
        }
    }

    static float m_fRoomDelay = 0.0F;

    public static float RoomDelay
    {
        get
        {
            return m_fRoomDelay;
        }
        set
        {
            m_fRoomDelay = value;

            if (null != m_eventRoomDelay)
            {
                m_eventRoomDelay(m_fRoomDelay);
            }
        }
    }

    public static void Clear()
    {
        // Drops every subscriber, including any added by TestDelayMgr.InitCallBack.
        m_eventRoomDelay = null;
    }
}
