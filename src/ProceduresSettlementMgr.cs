/*
 * Runs the post-match screens as a fixed chain: record display, settlement panel, grade change,
 * new box, season refresh, then reset. StartProcedures runs the first step. A step that shows
 * something stops the chain until a later GoNext call. A step with nothing to show calls GoNext
 * itself. Grade and box results enter through AddGradeData and AddBoxID, which are ignored while
 * the chain is not running.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProceduresSettlementMgr : MonoBehaviour
{
    static ProceduresSettlementMgr m_instance;
    public static ProceduresSettlementMgr Instance()
    {
        return m_instance;
    }

    private List<System.Action> m_listAction = new List<System.Action>();
    int nCurStep = 0;

    GradeChangeData m_gradeData;
    uint m_uNewBoxID = 0;
    bool m_bStart = false;

    void Awake()
    {
        m_instance = this;
        m_listAction.Add(CheckShow);
        m_listAction.Add(CheckSettlement);
        m_listAction.Add(CheckGrade);
        m_listAction.Add(CheckBox);
        m_listAction.Add(CheckSeason);
        m_listAction.Add(ClearData);
    }

    public void StartProcedures()
    {
        m_bStart = true;
        // Season login opening stays off for the whole run and is turned back on in CheckSeason.
        SeasonMatchMgr.Instance().isLoginOpen = false;
        nCurStep = 0;
        m_listAction[nCurStep]();
    }

    public void GoNext()
    {
        if (!m_bStart)
            return;
        nCurStep++;
        // Past the last step GoNext does nothing. ClearData, the last step, also clears m_bStart,
        // so any later call returns early.
        if (nCurStep >= m_listAction.Count)
            return;
        m_listAction[nCurStep]();
    }

    void CheckShow()
    {
        bool bCheckShow = ShowRecordPanel.Instance().CheckShow();
        if(bCheckShow)
            ShowRecordPanel.Instance().ClearData();
        if(!bCheckShow)
            GoNext();
    }

    /// <summary>
    /// No branch calls GoNext, so the chain waits for a later GoNext after the panel opens.
    /// </summary>
    void CheckSettlement()
    {
        if(AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_HONGBAO)
        {
            FireEndPanel.Instance().SetEnable(true);
        }
        else if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SHENGCUN)
        {
            FireEndPanel.Instance().SetEnable(true);
        }
        else
        {
            EndPanel.Instance().SetEnable(true);
        }
        
    }

    public void AddGradeData(GradeChangeData d)
    {
        if (!m_bStart)
            return;
        // Keeps its own copy of the four fields, not the caller's object. A newer call overwrites
        // an earlier one.
        m_gradeData = new GradeChangeData();
        m_gradeData.crugrade = d.crugrade;
        m_gradeData.curstar = d.curstar;
        m_gradeData.origrade = d.origrade;
        m_gradeData.oritstar = d.oritstar;
    }

    void CheckGrade()
    {
        if(m_gradeData != null)
        {
            GradeChangePanel.Instance().ShowChange(m_gradeData.origrade, m_gradeData.crugrade, m_gradeData.oritstar, m_gradeData.curstar);
            m_gradeData = null;
        }
        else
        {
            GoNext();
        }
    }

    public void AddBoxID(uint uID)
    {
        if (!m_bStart)
            return;
        m_uNewBoxID = uID;
    }

    void CheckBox()
    {
        if (m_uNewBoxID != 0)
        {
            BoxNoticePanel.Instance().NoticeBox(m_uNewBoxID);
            m_uNewBoxID = 0;
        }
        else
        {
            GoNext();
        }
    }

    /// <summary>
    /// Does not call GoNext, so the final ClearData step runs only when another GoNext arrives.
    /// </summary>
    void CheckSeason()
    {
        SeasonMatchMgr.Instance().RefreshSeasonData();
        SeasonMatchMgr.Instance().isLoginOpen = true;
    }

    public void ClearData()
    {
        m_uNewBoxID = 0;
        m_gradeData = null;
        nCurStep = 0;
        m_bStart = false;
    }

    public bool IsDoing()
    {
        return m_bStart;
    }
}
