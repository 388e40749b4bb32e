/*
 * Holds one pending season result and hands it to the settlement panel when asked. SaveData stores
 * a copy of the incoming data. RefreshSeasonData shows that copy once and then drops it. When no
 * copy is stored, it moves the settlement procedure on to its next step instead.
 */
using System.Collections.Generic;
using msg_class;
using UnityEngine;

public class SeasonMatchMgr : MonoBehaviour
{
    private static SeasonMatchMgr m_instance;
    private SeasonMatchData smd;
    public bool isLoginOpen = true;

    public SeasonMatchMgr() {
    }

    public static SeasonMatchMgr Instance() {
        if(m_instance == null){
            // AddComponent runs Awake straight away, and Awake sets m_instance, so the new
            // instance is returned by the next line.
            new GameObject("SeasonMatchMgr").AddComponent<SeasonMatchMgr>();
        }
        return m_instance;
    }

    void Awake() {
        m_instance = this;
    }

    public void SaveData(SeasonMatchData d) {
        smd = new SeasonMatchData();
        smd.hisgrade = d.hisgrade;
        smd.hisstar = d.hisstar;
        smd.nowgrade = d.nowgrade;
        smd.nowstar = d.nowstar;
        smd.hisrankno = d.hisrankno;
        // Only the reference is taken, so the stored copy and the caller's data share the same
        // item list.
        smd.list = d.list;
    }
    public void RefreshSeasonData() {
        if(smd != null) {
            SeasonSettlementPanel.Instance().Refresh(smd);
            // Cleared after showing, so a second call without new data falls through to the
            // settlement procedure.
            smd = null;
        }else if(ProceduresSettlementMgr.Instance().IsDoing()){
            ProceduresSettlementMgr.Instance().GoNext();
        }
    }
}
public class SeasonMatchData {
    public ushort hisgrade;
    public ushort hisstar;
    public ushort nowgrade;
    public ushort nowstar;
    public ushort hisrankno;
    public List<ShowItem> list = new List<ShowItem>();
}
