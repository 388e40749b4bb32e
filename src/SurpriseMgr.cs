/*
 * Creates, tracks and pools the surprise objects, keyed by id. CreateSurprise reuses the most
 * recently pooled object when there is one and otherwise builds a new one under this manager.
 * DestroySpore and ClearAll disable the collider, deactivate the object and put it back in the
 * pool.
 */
using UnityEngine;
using System.Collections.Generic;

using uint8 = System.Byte;
using uint16 = System.UInt16;
using uint32 = System.UInt32;
using uint64 = System.UInt64;
using int8 = System.SByte;
using int16 = System.Int16;
using int32 = System.Int32;
using int64 = System.Int64;

public class SurpriseMgr : MonoBehaviour {

	public SurpriseMgr() { }

    private static SurpriseMgr m_instance;

    private Dictionary<ushort, Surprise> m_dicSurprise = new Dictionary<ushort, Surprise>();

    /// <summary>
    /// Inactive surprises used as a stack: the last one returned is the first reused.
    /// </summary>
    private List<Surprise> m_listPool = new List<Surprise>();

    public static SurpriseMgr Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }

    public Surprise GetSurprise(ushort nID)
    {
		// Returns null for an unknown id.
		if (m_dicSurprise.ContainsKey (nID)) 
		{
			return m_dicSurprise [nID];
		}
		return null;
    }

    public Surprise CreateSurprise(ushort nID)
    {
        // A duplicate id yields null.
        if (m_dicSurprise.ContainsKey(nID))
            return null;

        Surprise surprise = null;
        int nListPoolCount = m_listPool.Count;
        if (nListPoolCount > 0)
        {
            surprise = m_listPool[nListPoolCount -1];
            surprise.gameObject.SetActive(true);
            // Turns back on the collider that RecoverySpore disabled.
            surprise.InitPhysics();
            surprise.gameObject.tag = GameDefine.TAG_SURPRISE;
            // Taking from the end keeps RemoveAt cheap, since no elements shift.
            m_listPool.RemoveAt(nListPoolCount -1);
        }
        else
        {
            GameObject objRoomBall = new GameObject();
            objRoomBall.tag = GameDefine.TAG_SURPRISE;
            objRoomBall.transform.SetParent(this.transform);
            surprise = objRoomBall.AddComponent<Surprise>();
        }
        surprise.BallID = nID;
        m_dicSurprise.Add(surprise.BallID, surprise);

        return surprise;
    }

    public void DestroySpore(ushort nID)
    {
        // An unknown id is ignored.
        if (m_dicSurprise.ContainsKey(nID))
        {
            RecoverySpore(m_dicSurprise[nID]);
            m_dicSurprise.Remove(nID);
        }
    }

    void RecoverySpore(Surprise s)
    {
        s.DisablePhysics();
        s.gameObject.SetActive(false);
        m_listPool.Add(s);
    }

    public void ClearAll()
    {
        // Pools every live surprise before the dictionary is cleared, so none is lost from both
        // collections.
        foreach (KeyValuePair<ushort, Surprise> kv in m_dicSurprise)
        {
            RecoverySpore(kv.Value);
        }

        m_dicSurprise.Clear();
    }
}
