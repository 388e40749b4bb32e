/*
 * Gates and starts the merge of this ball into another ball. Update adds frame time to a timer,
 * and IsCanMerge compares it with a cooldown that is 1 second unless SetMergeCD changes it.
 * MergeMeToOther registers the pair with the owning MainRoomPlayer and then tells the server;
 * ResetMerge restarts the cooldown.
 */
using UnityEngine;

public class MergeComponent : MonoBehaviour 
{
    public RoomBall m_roomBall;
    private float m_fMergeTimer;
    private ushort m_uMergeTarget;
    private float m_fMergeCD = 1f;

    public void Initialize()
    {
        m_fMergeCD = 1f;
        m_uMergeTarget = 0;
        m_fMergeTimer = 0f;
    }

    void Update()
    {
        m_fMergeTimer += Time.deltaTime;
    }

    public bool IsCanMerge()
    {
        return m_fMergeTimer >= m_fMergeCD;
    }

    public void ResetMerge()
    {
        m_fMergeTimer = 0f;
    }

    public void SetMergeCD(float fMergeCD)
    {
        m_fMergeCD = fMergeCD;
    }


    /// <summary>
    /// Returns true only when the target ball exists and AddMerge accepts the pair (own ID, target
    /// ID). On success the target is stored and MergeMoveEnd runs at once.
    /// </summary>
    public bool MergeMeToOther(ushort ballID)
    {
        bool isMerge = false;

        RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(ballID);

        if (roomBall == null)
        {
            isMerge = false;
        }
        else
        {
            if (((MainRoomPlayer)m_roomBall.RoomPlayer).AddMerge(m_roomBall.BallID, ballID))
            {
                m_uMergeTarget = ballID;
                MergeMoveEnd();
                isMerge = true;
            }
           
        }

        return isMerge;
    }

    void MergeMoveEnd()
    {
        RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_uMergeTarget);
        if (roomBall != null)
        {
            //向服务器发送融合消息
            ServerMsgMgr.Instance().Merge(m_uMergeTarget, m_roomBall.BallID);
        }
        else
        {
            // The GetType comparison is exact, so movement is re-enabled only for a MainRoomBall
            // and not for a subclass.
            if (m_roomBall.GetType() == typeof(MainRoomBall))
            {
                ((MainRoomBall)m_roomBall).m_moveComponent.enabled = true;
            }
        }
    }
}
