/*
 * Caches leaderboard lists per rank type, along with a value sent with each rank request.
 * RequestRankData sends the stored value for a type, or 0 if UpdateTypeRelation never stored one.
 * UpdateGradeData and UpdateEatData store the received lists, and GetData returns them as
 * base-class lists for display.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankMgr : MonoBehaviour
{
    static RankMgr m_instance;
    public static RankMgr Instance()
    {
        return m_instance;
    }

    /// <summary>
    /// Per rank type, the value passed as the second argument of the rank request.
    /// </summary>
    Dictionary<ushort, uint> m_dicTypeRelation = new Dictionary<ushort, uint>();
    Dictionary<ushort, List<RankGrade>> m_dicGradeData = new Dictionary<ushort, List<RankGrade>>();
    Dictionary<ushort, List<RankEat>> m_dicEatData = new Dictionary<ushort, List<RankEat>>();

    void Awake()
    {
        m_instance = this;
    }

    public void RequestRankData(ushort uType)
    {
        if(m_dicTypeRelation.ContainsKey(uType))
        {
            ServerMsgMgr.Instance().RequestRankData(uType, m_dicTypeRelation[uType]);
        }
        else
        {
            ServerMsgMgr.Instance().RequestRankData(uType, 0);
        }
    }

    public void UpdateTypeRelation(ushort uType, uint uOrder)
    {
        if(m_dicTypeRelation.ContainsKey(uType))
        {
            m_dicTypeRelation[uType] = uOrder;
        }
        else
        {
            m_dicTypeRelation.Add(uType, uOrder);
        }
    }

    public uint GetTypeRelation(ushort uType)
    {
        if(m_dicTypeRelation.ContainsKey(uType))
        {
            return m_dicTypeRelation[uType];
        }
        return 0;
    }

    /// <summary>
    /// Both update methods store the caller's list object itself, replacing any earlier list for
    /// that type.
    /// </summary>
    public void UpdateEatData(ushort uType, List<RankEat> listEat)
    {
        if (m_dicEatData.ContainsKey(uType))
        {
            m_dicEatData.Remove(uType);
            m_dicEatData.Add(uType, listEat);
        }
        else
        {
            m_dicEatData.Add(uType, listEat);
        }
    }

    public void UpdateGradeData(ushort uType, List<RankGrade> listGrade)
    {
        if (m_dicGradeData.ContainsKey(uType))
        {
            m_dicGradeData.Remove(uType);
        }
        m_dicGradeData.Add(uType, listGrade);
    }

    public void RefreshData(ushort uType)
    {
        RankPanel.Instance().RefreshData(uType);
    }

    /// <summary>
    /// Grade lists are checked first, so a type held in both caches returns its grade entries. The
    /// result is a new list holding the same entry objects. Null means neither cache has the type.
    /// </summary>
    public List<RankDataBase> GetData(ushort uType)
    {
        if(m_dicGradeData.ContainsKey(uType))
        {
            List<RankDataBase> listBase = new List<RankDataBase>();
            for (int i = 0; i < m_dicGradeData[uType].Count; i++)
            {
                listBase.Add(m_dicGradeData[uType][i] as RankDataBase);
            }
            return listBase;
        }
        else if(m_dicEatData.ContainsKey(uType))
        {
            List<RankDataBase> listBase = new List<RankDataBase>();
            for(int i = 0; i < m_dicEatData[uType].Count; i++)
            {
                listBase.Add(m_dicEatData[uType][i] as RankDataBase);
            }
            return listBase;
        }

        return null;
    }
}
