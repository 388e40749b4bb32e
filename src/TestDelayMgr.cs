/*
 * Per-scene MonoBehaviour that, while started, drives a room heartbeat and watchdog. m_fRunTime
 * counts time since the last answered heartbeat and sends a new one every
 * GameDefine.ROOMDELAYTIME. m_fDelayCurrentTime counts time since the last RoomDelay update, and
 * when it passes GameDefine.ROOMRECONNECTTIME a room reconnect starts. TimeDelay, subscribed
 * through InitCallBack, marks each reply; a network disconnect stops the loop and offers a return
 * to the hall.
 */
using UnityEngine;

public class TestDelayMgr : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so Instance() returns null until the component has awoken.
    /// </summary>
    static TestDelayMgr m_instance;

    bool m_bDo;
    /// <summary>
    /// True while no heartbeat is awaiting a reply; only then does m_fRunTime advance.
    /// </summary>
    bool m_bHasPair = true;

    float m_fDelayCurrentTime = 0;
    float m_fRunTime = 0;

    public TestDelayMgr()
    {
    }

    public static TestDelayMgr Instance()
    {
        return m_instance;
    }

    public void StartTest()
    {
        m_bDo = true;
        m_fDelayCurrentTime = 0;
        m_fRunTime = 0;
        m_bHasPair = true;
    }

    public void Stop()
    {
        m_bDo = false;
        m_fDelayCurrentTime = 0;
        m_fRunTime = 0;
    }

    public bool IsWork()
    {
        return m_bDo;
    }

    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
        if (m_bDo)
        {
            TestDelay();
        }
    }

    /// <summary>
    /// Each InitCallBack should be matched by ResetCallBack; removing a new delegate for the same
    /// method and target unsubscribes the earlier one.
    /// </summary>
    public void InitCallBack()
    {
        TimeSynchronization.m_eventRoomDelay += new TimeSynchronization.EventRoomDelay(TimeDelay);
    }

    public void ResetCallBack()
    {
        TimeSynchronization.m_eventRoomDelay -= new TimeSynchronization.EventRoomDelay(TimeDelay);
    }

    /// <summary>
    /// Runs whenever TimeSynchronization.RoomDelay is set: it restarts the reconnect timer and lets
    /// the heartbeat timer run again.
    /// </summary>
    void TimeDelay(float fTime)
    {
        m_fDelayCurrentTime = 0;
        m_bHasPair = true;
    }

    void TestDelay()
    {
        if (NetManager.Instance().OnLineState == NetManager.eLineState.eLineState_Disconnect)
        {
            Stop();
            NoticePanel.Instance().SetNotice("连接已断开", () =>
                {
                    GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Hall);
                });
            return;
        }

        if (m_bHasPair)
        {
            m_fRunTime += Time.deltaTime;
        }

        m_fDelayCurrentTime += Time.deltaTime;

        // Both checks subtract this frame's deltaTime, so they compare the time accumulated before
        // this frame. A timeout takes priority over sending a heartbeat.
        if (m_fDelayCurrentTime - Time.deltaTime > GameDefine.ROOMRECONNECTTIME)
        {
            Stop();
            ServerMsgMgr.Instance().ReconnectInRoom();
        }
        else if (m_fRunTime - Time.deltaTime >= GameDefine.ROOMDELAYTIME)
        {
            // Starting at -deltaTime makes the next added frame bring the count back to zero.
            // Heartbeats then pause until TimeDelay marks a reply.
            m_fRunTime = -Time.deltaTime;
            m_bHasPair = false;
            ServerMsgMgr.Instance().HeartBeat();
        }
    }
}
