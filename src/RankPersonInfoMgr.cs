/*
 * Holds one player's profile behind a scene-wide instance that Awake sets. Name, AccountID, Money,
 * Gold and Token read and write fields of m_attr. The picture, game info, log and HornoData lists
 * can each be read or replaced whole. The player ID is mirrored into a charm data component.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankPersonInfoMgr : MonoBehaviour
{
    static RankPersonInfoMgr m_instance;
    public static RankPersonInfoMgr Instance()
    {
        return m_instance;
    }

    public string Name
    {
        get { return m_attr.strName; }
        set { m_attr.strName = value; }
    }

    public string AccountID
    {
        get { return m_attr.strID; }
        set { m_attr.strID = value; }
    }

    ulong m_playerID;
    public ulong PlayerID
    {
        get { return m_playerID; }
        // Setting PlayerID also copies the value into the charm component, so the two hold the
        // same ID.
        set { m_playerID = value;
            if(m_charmDataComponent != null)
            {
                m_charmDataComponent.PlayerID = m_playerID;
            }
        }
    }
    
    public int Money
    {
        get { return m_attr.nMoney; }
        set { m_attr.nMoney = value; }
    }

    public int Gold
    {
        get { return m_attr.nGold; }
        set { m_attr.nGold = value; }
    }

    public int Token
    {
        get { return m_attr.nTokey; }
        set { m_attr.nTokey = value; }
    }

    List<PhotoInfo> m_listPicture = new List<PhotoInfo>();
    public List<PhotoInfo> ListPicture
    {
        get { return m_listPicture; }
        set { m_listPicture = value; }
    }

    List<GameInfoData> m_listData = new List<GameInfoData>();
    public List<GameInfoData> ListGameInfo
    {
        get { return m_listData; }
        set { m_listData = value; }
    }

    List<LogResult> m_listLog = new List<LogResult>();
    public List<LogResult> ListGameLog
    {
        get { return m_listLog; }
        set { m_listLog = value; }
    }

    List<HornoData> m_listHorno = new List<HornoData>();
    public List<HornoData> ListGameHorno
    {
        get { return m_listHorno; }
        set { m_listHorno = value; }
    }

    CharmDataComponent m_charmDataComponent = new CharmDataComponent();
    public CharmDataComponent GetCharmDataComponent()
    {
        return m_charmDataComponent;
    }

    public ATTR m_attr = new ATTR();


    void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Clears only the charm component; the lists, m_attr and PlayerID keep their values.
    /// </summary>
    public void Clear()
    {
        GetCharmDataComponent().Clear();
    }
}
