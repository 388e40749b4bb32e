/*
 * Creates, tracks and pools the spore objects, keyed by id. Each spore's image is "spore" unless
 * its owner's spore setting has type 2, in which case that setting's prefab is used. The pool
 * keeps a separate queue for each image name, so a reused spore already shows the right image.
 * DestroySpore and ClearAll disable a spore's collider, deactivate it and queue it under its image
 * name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using uint8 = System.Byte;
using uint16 = System.UInt16;
using uint32 = System.UInt32;
using uint64 = System.UInt64;
using int8 = System.SByte;
using int16 = System.Int16;
using int32 = System.Int32;
using int64 = System.Int64;

public class SporeMgr : MonoBehaviour {

	public SporeMgr() { }

    private static SporeMgr m_instance;

    /// <summary>
    /// Live spores by id; a spore is here or in one pool queue, not both.
    /// </summary>
    private Dictionary<ushort, Spore> m_dicSpores = new Dictionary<ushort, Spore>();

    /// <summary>
    /// Inactive spores grouped by the image name they loaded.
    /// </summary>
    private Dictionary<string, Queue<Spore>> m_dicPool = new Dictionary<string, Queue<Spore>>();

    public static SporeMgr Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }

    public Spore CreateSpore(ushort nID, ulong nPlayerID)
    {
        // A duplicate id yields null.
        if (m_dicSpores.ContainsKey(nID))
            return null;

        Spore spore = null;

        string strImage = "spore";
        RoomPlayer roomPlayer = RoomPlayerMgr.Instance().GetRoomPlayer(nPlayerID);
        if(roomPlayer != null)
        {
            // An owner that is missing, or has no spore setting or one of another type, keeps the
            // default image.
            if(roomPlayer.Spore != null && roomPlayer.Spore.type == 2)
            {
                strImage = roomPlayer.Spore.prefab;
            }
        }

        if (m_dicPool.ContainsKey(strImage) && m_dicPool[strImage].Count > 0)
        {
            spore = m_dicPool[strImage].Dequeue();
			spore.gameObject.SetActive(true);
			spore.gameObject.tag = GameDefine.TAG_SPORE;
            // Re-enables the collider that was disabled when the spore was pooled.
            spore.Init();
        }
        else
        {
            GameObject objRoomBall = new GameObject();
            objRoomBall.tag = GameDefine.TAG_SPORE;
            objRoomBall.transform.SetParent(this.transform);
            // A new spore sets up its collider in its own Start.
            spore = objRoomBall.AddComponent<Spore>();
        }
        spore.BallID = nID;
        spore.OwnerID = nPlayerID;
        // For a spore taken from the pool this matches StrImageRes, so no prefab is loaded.
        spore.SetImage(strImage);
        m_dicSpores.Add(spore.BallID, spore);

        return spore;
    }

    public void DestroySpore(ushort nID)
    {
        if (m_dicSpores.ContainsKey(nID))
        {
            RecoverySpore(m_dicSpores[nID]);
            m_dicSpores.Remove(nID);
        }
    }

    void RecoverySpore(Spore s)
    {
        s.DisablePhysics();
        s.gameObject.SetActive(false);
        // Each image name gets its queue the first time a spore with that image is pooled.
        if(!m_dicPool.ContainsKey(s.StrImageRes))
        {
            m_dicPool.Add(s.StrImageRes, new Queue<Spore>());
        }
        m_dicPool[s.StrImageRes].Enqueue(s);
    }

    public void ClearAll()
    {
        // Only pools the spores; the dictionary is cleared after the loop, because removing
        // entries inside the foreach would throw.
        foreach (KeyValuePair<ushort, Spore> kv in m_dicSpores)
        {
            RecoverySpore(kv.Value);
        }

        m_dicSpores.Clear();
    }
}
