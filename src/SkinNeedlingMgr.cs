/*
 * Creates, tracks and pools the skin needling objects, keyed by id. CreateSkinNeedling reuses an
 * inactive pooled object when one is available and otherwise builds a new one under this manager.
 * DestroySkinNeedling and ClearAll deactivate objects and return them to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinNeedlingMgr : MonoBehaviour {

	public SkinNeedlingMgr() { }

    private static SkinNeedlingMgr m_instance;

    /// <summary>
    /// Live needlings by id; an object is either here or in m_listPool, never both.
    /// </summary>
    private Dictionary<ushort, SkinNeedling> m_dicSkinNeedings = new Dictionary<ushort, SkinNeedling>();

    /// <summary>
    /// Inactive needlings waiting to be reused, taken from the front in the order they were
    /// returned.
    /// </summary>
    private List<SkinNeedling> m_listPool = new List<SkinNeedling>();

    public static SkinNeedlingMgr Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }

    public SkinNeedling CreateSkinNeedling(ushort nID)
    {
        // A duplicate id yields null, and the existing object is left as it was.
        if (m_dicSkinNeedings.ContainsKey(nID))
            return null;

        SkinNeedling skinNeedling = null;
        if (m_listPool.Count > 0)
        {
            // A reused object keeps its previous weight, position and child image until the caller
            // sets them again.
            skinNeedling = m_listPool[0];
            skinNeedling.gameObject.SetActive(true);
            skinNeedling.gameObject.tag = GameDefine.TAG_SKINNEEDLING;
            m_listPool.RemoveAt(0);
        }
        else
        {
            GameObject objRoomBall = new GameObject();
            objRoomBall.tag = GameDefine.TAG_SKINNEEDLING;
            objRoomBall.transform.SetParent(this.transform);
            skinNeedling = objRoomBall.AddComponent<SkinNeedling>();
        }

        skinNeedling.BallID = nID;
        m_dicSkinNeedings.Add(skinNeedling.BallID, skinNeedling);

        return skinNeedling;
    }

    public void DestroySkinNeedling(ushort nID)
    {
        if (m_dicSkinNeedings.ContainsKey(nID))
        {
            // An id that is not present is ignored.
            m_dicSkinNeedings[nID].gameObject.SetActive(false);

            // 如果冲刺中，销毁
            TrackPlayer tp = m_dicSkinNeedings[nID].GetComponent<TrackPlayer>();
            if (tp != null)
                Destroy(tp);

            // 如果在加速状态，销毁
            TrackAcceleratePlayer tap = m_dicSkinNeedings[nID].GetComponent<TrackAcceleratePlayer>();
            if (tap != null)
                Destroy(tap);

            m_listPool.Add(m_dicSkinNeedings[nID]);
            m_dicSkinNeedings.Remove(nID);
        }
    }

    public SkinNeedling GetSkinNeeding(ushort uID)
    {
        if (m_dicSkinNeedings.ContainsKey(uID))
            return m_dicSkinNeedings[uID];

        return null;
    }

    public Dictionary<ushort, SkinNeedling> GetAllSkinNeeding()
    {
        // Returns the live dictionary, not a copy, so removing an entry during a caller's foreach
        // over it throws.
        return m_dicSkinNeedings;
    }

    public void ClearAll()
    {
        // Unlike DestroySkinNeedling, this leaves any TrackPlayer or TrackAcceleratePlayer
        // components on the pooled objects.
        foreach (KeyValuePair<ushort, SkinNeedling> kv in m_dicSkinNeedings)
        {
            kv.Value.gameObject.SetActive(false);
            m_listPool.Add(kv.Value);
        }

        m_dicSkinNeedings.Clear();
    }
}
