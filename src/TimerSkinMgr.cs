/*
 * Lazily created singleton mapping an int ID to a uint start time. Unknown IDs read as 0, and
 * adding an existing ID overwrites its time. UpdateTimerSkin additionally pushes
 * TimeSynchronization.ServerTimestamp forward when the incoming time is later than the local
 * estimate.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimerSkinMgr
{
    static TimerSkinMgr m_instance;
    private Dictionary<int, uint> m_dicTimerSkin = new Dictionary<int, uint>();
    public TimerSkinMgr()
    {
    }

    public static TimerSkinMgr Instance()
    {
        if (null == m_instance)
        {
            m_instance = new TimerSkinMgr();
            m_instance.Awake();
        }

        return m_instance;
    }

    void Awake()
    {

    }

    public void CleanData()
    {
        m_dicTimerSkin.Clear();
    }

    public uint GetStartTime(int id)
    {
        if (m_dicTimerSkin.ContainsKey(id))
        {
            return m_dicTimerSkin[id];
        }
        else
        {
            return 0;
        }
    }

    public bool IsHasSkin(int id)
    {
        return m_dicTimerSkin.ContainsKey(id);
    }

    public void AddTimerSkin(int id, uint uTime)
    {
        if (m_dicTimerSkin.ContainsKey(id))
        {
            m_dicTimerSkin[id] = uTime;
        }
        else
        {
            m_dicTimerSkin.Add(id, uTime);
        }
    }

    public void UpdateTimerSkin(int id, uint uTime)
    {
        // Only moves the shared timestamp forward, never back. Setting it also re-bases the
        // timestamp's local reference to the current realtime.
        if (TimeSynchronization.ServerTimestamp < uTime)
            TimeSynchronization.ServerTimestamp = uTime;
        if (m_dicTimerSkin.ContainsKey(id))
        {
            m_dicTimerSkin[id] = uTime;
        }
        else
        {
            m_dicTimerSkin.Add(id, uTime);
        }
    }

    public void DelSkin(int id)
    {
        if (m_dicTimerSkin.ContainsKey(id))
        {
            m_dicTimerSkin.Remove(id);
        }
    }
}
