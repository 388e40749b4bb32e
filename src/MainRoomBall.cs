using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A ball of the local player: it moves itself (BallMoveComponent), pushes against and merges with
/// its sibling balls (MergeComponent) and collects the food and the smaller balls of other players it touches until MainRoomPlayer sends it.
/// </summary>
public class MainRoomBall : RoomBall
{
    public BallMoveComponent m_moveComponent;
    public MergeComponent m_mergeComponent;

    Dictionary<ushort, ushort> m_dicPhysicEnterBalls = new Dictionary<ushort, ushort>();
    List<ushort> m_listElementCache = new List<ushort>();
    HashSet<ushort> m_setElementSent = new HashSet<ushort>();
    HashSet<ushort> m_setNeedlingSent = new HashSet<ushort>();

    // The ball is kept inside the scene on every side.
    public bool BoundLeft { get { return true; } }
    public bool BoundRight { get { return true; } }
    public bool BoundTop { get { return true; } }
    public bool BoundBottom { get { return true; } }

    public bool CanMerge
    {
        get { return m_mergeComponent.IsCanMerge(); }
    }

    public Vector2 CurrentForce
    {
        get { return m_moveComponent.CurrentForce; }
    }

    public float Speed
    {
        get
        {
            float fOperate = SpeedOperate;
            if (RoomPlayer.HideState)
            {
                fOperate *= RoomPlayer.m_fHideSpeedOperate;
            }
            return GameDefine.ComputeBallSpeed(GetWeight(), fOperate);
        }
    }

    // Sibling balls this ball overlaps, by id.
    public Dictionary<ushort, ushort> DicPhysicEnterBalls
    {
        get { return m_dicPhysicEnterBalls; }
    }

    protected override void InitChase()
    {
        m_moveComponent = AddBallComponent<BallMoveComponent>();
        m_moveComponent.RoomBall = this;
        m_moveComponent.Initialize();
        m_mergeComponent = AddBallComponent<MergeComponent>();
        m_mergeComponent.m_roomBall = this;
        m_mergeComponent.Initialize();
        m_eventWeight += OnWeight;
    }

    void OnWeight(ushort ballID, float w)
    {
        m_mergeComponent.SetMergeCD(GameDefine.ComputeMergeCD(w));
    }

    void Update()
    {
        if (m_moveComponent.enabled)
        {
            m_moveComponent.Move();
        }
        UpdatePhysicEnterBalls();
        UpdateElements();
        UpdateSkinNeedlings();
    }

    // A spike under the ball is reported once; the server bursts the ball.
    void UpdateSkinNeedlings()
    {
        if (SkinNeedlingMgr.Instance() == null)
        {
            return;
        }
        Transform tfNeedlings = SkinNeedlingMgr.Instance().transform;
        for (int i = 0; i < tfNeedlings.childCount; i++)
        {
            Transform tf = tfNeedlings.GetChild(i);
            if (!tf.gameObject.activeSelf || tf.gameObject.tag != GameDefine.TAG_SKINNEEDLING)
            {
                continue;
            }
            SkinNeedling s = tf.GetComponent<SkinNeedling>();
            if (Vector2.Distance(transform.position, tf.position) <= Radius && m_setNeedlingSent.Add(s.BallID))
            {
                ServerMsgMgr.Instance().EatSkinNeedling(BallID, s.BallID);
            }
        }
    }

    void UpdatePhysicEnterBalls()
    {
        m_dicPhysicEnterBalls.Clear();
        List<ushort> listBalls = RoomPlayer.GetPlayers();
        for (int i = 0; i < listBalls.Count; i++)
        {
            if (listBalls[i] == BallID)
            {
                continue;
            }
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(listBalls[i]);
            if (rb == null)
            {
                continue;
            }
            if (Vector2.Distance(transform.position, rb.transform.position) < Radius + rb.Radius)
            {
                m_dicPhysicEnterBalls[rb.BallID] = rb.BallID;
            }
        }
    }

    // Food, surprises and spores under the ball go to the cache once.
    void UpdateElements()
    {
        if (ElementMgr.Instance() == null)
        {
            return;
        }
        HashSet<ushort> setAlive = new HashSet<ushort>();
        CollectUnder(ElementMgr.Instance().transform, setAlive);
        if (SurpriseMgr.Instance() != null && SurpriseMgr.Instance().transform != ElementMgr.Instance().transform)
        {
            CollectUnder(SurpriseMgr.Instance().transform, setAlive);
        }
        CollectBalls(setAlive);
        m_setElementSent.RemoveWhere(id => !setAlive.Contains(id));
    }

    void CollectUnder(Transform tfParent, HashSet<ushort> setAlive)
    {
        for (int i = 0; i < tfParent.childCount; i++)
        {
            Transform tf = tfParent.GetChild(i);
            // The managers may share one object: the tag tells food from surprises and spores.
            ushort id;
            if (!tf.gameObject.activeSelf)
            {
                continue;
            }
            if (tf.gameObject.tag == GameDefine.TAG_ELEMENT)
            {
                id = tf.GetComponent<Element>().BallID;
            }
            else if (tf.gameObject.tag == GameDefine.TAG_SURPRISE)
            {
                id = tf.GetComponent<Surprise>().BallID;
            }
            else if (tf.gameObject.tag == GameDefine.TAG_SPORE && (tf.GetComponent<TrackPlayer>() == null || !tf.GetComponent<TrackPlayer>().enabled))
            {
                // A spore is eaten once it has landed, not on its way out of the ball that spat it.
                id = tf.GetComponent<Spore>().BallID;
            }
            else
            {
                continue;
            }
            setAlive.Add(id);
            if (m_setElementSent.Contains(id) || m_listElementCache.Contains(id))
            {
                continue;
            }
            if (Vector2.Distance(transform.position, tf.position) <= Radius)
            {
                m_listElementCache.Add(id);
            }
        }
    }

    // Another player's ball under this one goes to the cache once, when that player is no teammate, may be eaten and this ball outweighs it enough.
    void CollectBalls(HashSet<ushort> setAlive)
    {
        foreach (RoomBall rb in RoomBallMgr.Instance().GetAllRoomBall().Values)
        {
            if (rb.RoomPlayer == null || rb.RoomPlayer == RoomPlayer)
            {
                continue;
            }
            setAlive.Add(rb.BallID);
            if (m_setElementSent.Contains(rb.BallID) || m_listElementCache.Contains(rb.BallID))
            {
                continue;
            }
            if (!rb.RoomPlayer.SameFaction(RoomPlayer.FactionID) && rb.RoomPlayer.CanEat() && GameDefine.CanEatBall(GetWeight(), rb.GetWeight()) && Vector2.Distance(transform.position, rb.transform.position) <= Radius)
            {
                m_listElementCache.Add(rb.BallID);
            }
        }
    }

    public List<ushort> GetElementCache()
    {
        return m_listElementCache;
    }

    public void ClearElementCache()
    {
        for (int i = 0; i < m_listElementCache.Count; i++)
        {
            m_setElementSent.Add(m_listElementCache[i]);
        }
        m_listElementCache = new List<ushort>();
    }
}
