/*
 * Shows a post-match result panel for the local player. SetData stores a copy of the result list.
 * CheckShow finds the entry whose playerid matches the account's player and decides whether it
 * qualifies, and ShowData then turns on the MVP flag, the champion flag or a rank image. An MVP
 * entry always qualifies; otherwise ranks 1 to 3 qualify in the single room type and only rank 1
 * in other room types. Clicking the panel hides it and calls the settlement manager's GoNext, and
 * a static instance set in Awake gives other code access.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;

public class ShowRecordPanel : MonoBehaviour, IPointerClickHandler
{
    const int MAX_RANK_NUM = 3;
    static ShowRecordPanel m_instance = null;
    /// <summary>
    /// Filled in Awake from the children Frame/rank0 to Frame/rank2, so index 0 is the image for
    /// rank 1.
    /// </summary>
    List<Transform> m_listRankImag = new List<Transform>();
    Transform m_tfMvpFlag = null;
    Transform m_tfChamFlag = null;
    List<msg_class.result> m_listData = new List<msg_class.result>();

    public static ShowRecordPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
        m_tfMvpFlag = transform.Find("MVPFlag");
        m_tfChamFlag = transform.Find("ChamFlag");
        for (int i = 0; i < MAX_RANK_NUM; ++i)
        {
            Transform tf = transform.Find("Frame/rank" + i);
            if (tf != null)
            {
                m_listRankImag.Add(tf);
            }
        }
    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SetEnable(false);
        ProceduresSettlementMgr.Instance().GoNext();
    }

    public void SetData(List<msg_class.result> data)
    {
        if (m_listData.Count > 0)
        {
            m_listData.Clear();
        }
        m_listData = null;
        // Copying means that later adds or removes on the caller's list do not reach the panel.
        m_listData = new List<msg_class.result>(data);
    }

    /// <summary>
    /// Returns true only when the panel was shown. An empty list hides the panel, but a missing or
    /// non-qualifying entry for the player returns false without hiding it.
    /// </summary>
    public bool CheckShow()
    {
        if (m_listData.Count <= 0)
        {
            SetEnable(false);
            return false;
        }

        // Stops at the first entry for this player that qualifies.
        for(int i = 0; i < m_listData.Count; ++i)
        {
            if (m_listData[i].playerid == AccountInfoMgr.Instance().PlayerID)
            {
                if (m_listData[i].mvp == 1)
                {
                    ShowData(m_listData[i].rank, m_listData[i].mvp);
                    return true;
                }
                else
                {
                    if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SINGLE)
                    {
                        if (m_listData[i].rank <= MAX_RANK_NUM)
                        {
                            ShowData(m_listData[i].rank, m_listData[i].mvp);
                            return true;
                        }
                    }
                    else
                    {
                        if (m_listData[i].rank <= 1)
                        {
                            ShowData(m_listData[i].rank, m_listData[i].mvp);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    void ShowData(ushort nRank, ushort uMvp)
    {
        // Turns the 1-based rank into an index: rank 2 becomes 1 and selects Frame/rank1. Rank 0
        // wraps to 65535 as a ushort, so no rank image or champion flag is shown.
        nRank = (ushort)(nRank - 1);
        SetEnable(true);
        // Every flag and rank image is cleared first, so nothing from an earlier show stays
        // visible.
        m_tfChamFlag.gameObject.SetActive(false);
        for (int i = 0; i < MAX_RANK_NUM; ++i)
        {
            m_listRankImag[i].gameObject.SetActive(false);
        }

        if (uMvp == 1)
        {
            m_tfMvpFlag.gameObject.SetActive(true);
        }
        else
        {
            m_tfMvpFlag.gameObject.SetActive(false);
            if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SINGLE)
            {
                if (nRank < MAX_RANK_NUM)
                {
                    // The rank image is turned on inside the callback passed to AddEffect, not at
                    // once.
                    UIEffectMgr.Instance().AddEffect(3005, transform, Vector3.one, Vector3.zero, delegate
                    {
                        m_listRankImag[nRank].gameObject.SetActive(true);
                    });
                }
            }
            else
            {
                if (nRank < 1)
                {
                    UIEffectMgr.Instance().AddEffect(3005, transform, Vector3.one, Vector3.zero, delegate
                    {
                        m_tfChamFlag.gameObject.SetActive(true);
                    });
                }
            }
        }
    }

    /// <summary>
    /// After clearing, the next CheckShow hides the panel and returns false.
    /// </summary>
    public void ClearData()
    {
        m_listData.Clear();
    }
}
