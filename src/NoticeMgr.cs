/*
 * Shows two kinds of on-screen messages: short notices, each a fresh copy of a prefab loaded from
 * Resources, and broadcast banners queued and shown one at a time by the Broadcast and BroadHB
 * singletons. InitRes must run first, because Notice returns silently while the prefab is
 * unloaded, and InitRes also subscribes OnBroadEnd to both banners' end events. Both broadcast
 * methods append to one shared queue. Each end event pops the head of the queue and hands it to
 * the banner that matches its type. ResetRes undoes InitRes and drops any queued broadcasts.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoticeMgr
{
    /// <summary>
    /// Selects which banner plays a queued entry: System goes to Broadcast and HB goes to BroadHB.
    /// </summary>
    public enum eBroadType
    {
        eBroadType_System,
        eBroadType_HB,
    }
    /// <summary>
    /// One queued broadcast: its text, the repeat count later passed to BroadString, and the banner
    /// it is meant for.
    /// </summary>
    public class BroadCache
    {
        public string strNotice;
        public int nRepet;
        /// <summary>
        /// 广播类型
        /// </summary>
        public eBroadType eType;
    }
    /// <summary>
    /// Created lazily by Instance, with no locking.
    /// </summary>
    static NoticeMgr m_instance = null;
    Object m_obj = null;
    /// <summary>
    /// First-in, first-out list of pending broadcasts shared by both banner types; BroadcastString
    /// and BroadcastBigHB fill it, and OnBroadEnd removes one entry per end event.
    /// </summary>
    List<BroadCache> m_listCache = new List<BroadCache>();
    public NoticeMgr()
    {
    }
    public static NoticeMgr Instance()
    {
        if(null == m_instance)
        {
            m_instance = new NoticeMgr();
            m_instance.Awake();
        }
        return m_instance;
    }
	void Awake() 
    {
	
	}
    public void InitRes()
    {
        m_obj = Resources.Load("UI/Notice");
        // Subscribing with += means a second InitRes call registers OnBroadEnd twice, so each end
        // event would then pop two entries.
        Broadcast.Instance().m_eventEnd += new Broadcast.EventEnd(OnBroadEnd);
        BroadHB.Instance().m_eventEnd += new BroadHB.EventEnd(OnBroadEnd);
    }
    public void ResetRes()
    {
        if (m_obj!=null)
        {
            m_obj = null;
        }
        // Assigning null removes every subscriber on these events, not only OnBroadEnd.
        if(null!=Broadcast.Instance().m_eventEnd)
        {
            Broadcast.Instance().m_eventEnd = null;
        }
        if(null!=BroadHB.Instance().m_eventEnd)
        {
            BroadHB.Instance().m_eventEnd = null;
        }
        m_listCache.Clear();
    }
    /// <summary>
    /// 通知
    /// </summary>
    public void Notice(int nID)
    {
        // Without InitRes the prefab is null, and the notice is dropped with no log.
        if (m_obj == null)
        {
            return;
        }
        GameObject go = GameObject.Instantiate<GameObject>((GameObject)(m_obj));
        go.transform.SetParent(UICamera.Instance().transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        Notice script = go.AddComponent<Notice>();
        // An ID missing from the notice table is shown as its number; for example, a missing 8004
        // displays the text "8004".
        Protonotice pn = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(nID );
        if(null!=pn)
        {
            script.SetText(pn.content);
        }
        else
        {
            script.SetText(nID.ToString());
        }
    }
    public void Notice(string strNotice)
    {
        if (m_obj == null)
        {
            return;
        }
        GameObject go = GameObject.Instantiate<GameObject>((GameObject)(m_obj));
        go.transform.SetParent(UICamera.Instance().transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        Notice script = go.AddComponent<Notice>();
        script.SetText(strNotice);
    }
    public string GetNoticeString(int nID)
    {
        // The notice table is read only once config members exist; otherwise the ID comes back as
        // text and an error is logged.
        if (ConfigMgr.Instance().GetConfigMember() == null || ConfigMgr.Instance().GetConfigMember().Length <= 0)
        {
            Debug.LogError("Get notice id is " + nID + "but config member is null");
            return nID.ToString();
        }
        Protonotice pn = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(nID);
        if (null != pn)
        {
            return pn.content;
        }
        return nID.ToString();
    }
    public void NoticeInvite(InviterInfo info)
    {
        // The invite panel is moved to a fixed local position before each notice.
        InviteNotice.Instance().transform.localPosition = new Vector3(600, -150, 0);
        InviteNotice.Instance().Notice(info);
    }
    public void BroadcastString(string strNotice,int nRepet)
    {
        BroadCache cache = new BroadCache();
        cache.strNotice = strNotice;
        cache.nRepet = nRepet;
        cache.eType = eBroadType.eBroadType_System;
        m_listCache.Add(cache);
        // The text is not passed here; the banner receives queued entries only through OnBroadEnd.
        Broadcast.Instance().transform.localPosition = new Vector3(0, 391, 0);
        Broadcast.Instance().RequestShow();
    }
    public void BroadcastBigHB(string strNotice, int nRepet)
    {
        BroadCache cache = new BroadCache();
        cache.strNotice = strNotice;
        cache.nRepet = nRepet;
        cache.eType = eBroadType.eBroadType_HB;
        m_listCache.Add(cache);
        BroadHB.Instance().transform.localPosition = new Vector3(0, 391, 0);
        BroadHB.Instance().RequestShow();
    }
    void OnBroadEnd()
    {
        if (m_listCache.Count > 0)
        {
            // The head leaves the queue before it is shown, as an empty message ends at once and
            // comes back here for the next one.
            BroadCache cache = m_listCache[0];
            m_listCache.RemoveAt(0);
            if (cache.eType == eBroadType.eBroadType_System)
            {
                Broadcast.Instance().BroadString(cache.strNotice, cache.nRepet);
            }
            else if (cache.eType == eBroadType.eBroadType_HB)
            {
                BroadHB.Instance().BroadString(cache.strNotice, cache.nRepet);

            }
        }
    }
}
