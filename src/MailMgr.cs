/*
 * Stores the player's mail list and tells listeners through two delegates: one for list changes
 * and one for a single mail's state. Server replies arrive through SetMails, AddMails and
 * SetMailState. GetMails sorts the stored list in place before returning it. OpenAllMails collects
 * the IDs of undeleted mails that carry items and sends them in one server request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailInfo
{
    public UInt64 m_nMainID;
    public eMailState m_eMailState;
    public string m_strMailTitle;
    public string m_strMailMainInfo;
    public UInt64 m_uCreateTimeInSec;
    public UInt64 m_uDelTimeInSec;
    public List<ShowItem> m_listItems = new List<ShowItem>();
}
public class MailMgr : MonoBehaviour
{
    public delegate void EventMailInfoChange();
    public delegate void EventMailStateChange(UInt64 nID, eMailState state);
    private static MailMgr m_instance;
    private List<MailInfo> m_listMailInfos = new List<MailInfo>();

    public EventMailInfoChange m_eventMailInfoChange;
    public EventMailStateChange m_eventMailStateChange;
    public static MailMgr Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }
    public void SetMails(List<MailInfo> infos)
    {
        // Stores the caller's list object itself, so later changes made through that list also
        // change this store.
        m_listMailInfos = infos;   
        if(m_eventMailInfoChange != null)
        {
            m_eventMailInfoChange();
        }
    }

    public void AddMails(List<MailInfo> infos)
    {
        // Appends without checking IDs, so a mail already present is stored twice.
        for(int i = 0;i < infos.Count; i++)
        {
            m_listMailInfos.Add(infos[i]);
        }
        if (m_eventMailInfoChange != null)
        {
            m_eventMailInfoChange();
        }
    }

    /// <summary>
    /// Orders by state value ascending, then newest creation time first, then smaller ID first. For
    /// example, two mails in the same state created at 100 and 200 seconds sort as 200 then 100.
    /// </summary>
    public static int CompareByMailInfo(MailInfo a, MailInfo b)
    {
        if(a.m_eMailState < b.m_eMailState)
        {
            return -1;
        }else if(a.m_eMailState > b.m_eMailState)
        {
            return 1;
        }else if(a.m_uCreateTimeInSec > b.m_uCreateTimeInSec)
        {
            return -1;
        }else if(a.m_uCreateTimeInSec < b.m_uCreateTimeInSec)
        {
            return 1;
        }else if(a.m_nMainID < b.m_nMainID)
        {
            return -1;
        }else if(a.m_nMainID > b.m_nMainID)
        {
            return 1;
        }
        return 0;
    }
    public List<MailInfo> GetMails()
    {
        // Sorting here reorders the stored list, and the returned reference is that same list.
        m_listMailInfos.Sort(CompareByMailInfo);
        return m_listMailInfos;

    }
    public MailInfo GetMail(UInt64 nID)
    {
        // Linear search; returns the first match, or null when no mail has that ID.
        for(int i = 0; i < m_listMailInfos.Count; i++)
        {
            if(m_listMailInfos[i].m_nMainID == nID)
            {
                return m_listMailInfos[i];
            }
        }
        return null;
    }
    public void GetMailItems(int nID)
    {

    }
    public void OpenMail(int nID)
    {

    }
	
    
	public void SetMailState(UInt64 nID, eMailState state)
    {
        // Updates only the first mail with this ID, and fires the state event only when one is
        // found.
        for (int i = 0; i < m_listMailInfos.Count; i++)
        {
            if (m_listMailInfos[i].m_nMainID == nID)
            {
                m_listMailInfos[i].m_eMailState = state;
                if(m_eventMailStateChange != null)
                {
                    m_eventMailStateChange(m_listMailInfos[i].m_nMainID, m_listMailInfos[i].m_eMailState);
                }
                break;
            }
        }
    }
    public void MailInfoChange()
    {
        if (m_eventMailInfoChange != null)
        {
            m_eventMailInfoChange();
        }
    }
    public void OpenAllMails()
    {
        List<UInt64> listIDs = new List<UInt64>();
        for(int i = 0;i < m_listMailInfos.Count; i++)
        {
            // Skips deleted mails and mails without items; the request is sent even when no ID
            // qualifies.
            if(m_listMailInfos[i].m_eMailState != eMailState.eMailState_DELETE && m_listMailInfos[i].m_listItems.Count > 0)
            {
                listIDs.Add(m_listMailInfos[i].m_nMainID);
            }
        }
        ServerMsgMgr.Instance().OperateMailList(listIDs, 0);
    }

    /// <summary>
    /// True as soon as any stored mail is in the new state.
    /// </summary>
    public bool HasNewMail()
    {
        bool bNewMail = false;
        foreach(var itr in m_listMailInfos)
        {
            if(itr.m_eMailState == eMailState.eMailState_NEW)
            {
                bNewMail = true;
                break;
            }
        }
        return bNewMail;
    }

}
