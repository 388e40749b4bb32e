using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which scope a timer belongs to, so a scope's timers can be dropped together (RemoveTimers).
/// </summary>
public enum eTimerType
{
    eTimerType_Normal = 0,
    eTimerType_InHall = 1,
    eTimerType_InRoom = 2,
}

/// <summary>
/// Game-time timers run by this component's Update. AddTimer/RemoveTimer may be called from any
/// thread (NetManager's socket callbacks do); the callbacks always run on the main thread.
/// </summary>
public class Timer : MonoBehaviour
{
    private class TimerNode
    {
        public int id;
        public float interval;
        public float left;
        public bool loop;
        public Action callback;
        public eTimerType type;
    }

    private static Timer m_instance;
    private Dictionary<int, TimerNode> m_timers = new Dictionary<int, TimerNode>();
    private int m_nNextID = 0;

    public static Timer Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }

    /// <summary>Returns the timer's id (never 0).</summary>
    public int AddTimer(float seconds, bool loop, Action callback, eTimerType type)
    {
        lock (m_timers)
        {
            m_nNextID = m_nNextID == int.MaxValue ? 1 : m_nNextID + 1;
            m_timers[m_nNextID] = new TimerNode { id = m_nNextID, interval = seconds, left = seconds, loop = loop, callback = callback, type = type };
            return m_nNextID;
        }
    }

    public void RemoveTimer(int id)
    {
        lock (m_timers) { m_timers.Remove(id); }
    }

    public void RemoveTimers(eTimerType type)
    {
        lock (m_timers)
        {
            List<int> ids = new List<int>();
            foreach (TimerNode t in m_timers.Values) if (t.type == type) ids.Add(t.id);
            foreach (int id in ids) m_timers.Remove(id);
        }
    }

    void Update()
    {
        List<TimerNode> due = new List<TimerNode>();
        lock (m_timers)
        {
            foreach (TimerNode t in m_timers.Values)
            {
                t.left -= Time.deltaTime;
                if (t.left <= 0f) due.Add(t);
            }
            foreach (TimerNode t in due)
            {
                if (t.loop) t.left += Math.Max(t.interval, 0.0001f);
                else m_timers.Remove(t.id);
            }
        }
        foreach (TimerNode t in due)
        {
            // A timer removed by an earlier callback in this frame does not fire.
            if (t.loop) { lock (m_timers) { if (!m_timers.ContainsKey(t.id)) continue; } }
            try { if (t.callback != null) t.callback(); }
            catch (Exception ex) { Debug.LogError(ex.ToString()); }
        }
    }
}
