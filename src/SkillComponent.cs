/*
 * Builds the requests for a ball's split, spore-spit and blast skills. Split and spit return a
 * message object, or null when the ball is lighter than the skill's weight threshold. Blast
 * gathers nearby enemy balls and sends its request through ServerMsgMgr itself. Each skill aims at
 * the owning player's target position, or uses its ForceDir when the target is within 0.1 units of
 * the ball.
 */
using System.Collections.Generic;
using UnityEngine;

using uint8 = System.Byte;
using uint16 = System.UInt16;
using uint32 = System.UInt32;
using uint64 = System.UInt64;
using int8 = System.SByte;
using int16 = System.Int16;
using int32 = System.Int32;
using int64 = System.Int64;

using msg_class;

public class SkillComponent : MonoBehaviour
{
    public RoomBall m_roomBall = null;
    /// <summary>
    /// Cleared by Initialize; otherwise it changes only through CanUse.
    /// </summary>
    private bool m_bCanUseClothesSkill;


    public bool CanUse
    {
        get
        {
            return m_bCanUseClothesSkill;
        }
        set
        {
            m_bCanUseClothesSkill = value;
        }
    }
    public void Initialize()
    {
        m_bCanUseClothesSkill = false;
    }

	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Returns a fresh skill_ball with one target position for the new piece.
    /// </summary>
    public skill_ball UseDivision()
    {
        if (m_roomBall.GetWeight() < GameDefine.SPLIT_WEIGHT)
            return null;

        skill_ball sp = new skill_ball();
        sp.ballid = m_roomBall.BallID;

        pos dPoint = new pos();

        // Takes the value ComputeDiameter gives for half the current weight, which is the weight
        // each piece would have after splitting.
        float fBallR = GameDefine.ComputeDiameter(m_roomBall.GetWeight() / 2);
        // The cast throws InvalidCastException if the ball's player is not a MainRoomPlayer.
        Vector2 v2DirSingle = ((MainRoomPlayer)m_roomBall.RoomPlayer).GetTargetPosition() - (Vector2)m_roomBall.transform.position;
        if(v2DirSingle.magnitude <= 0.1f)
            v2DirSingle = ((MainRoomPlayer)m_roomBall.RoomPlayer).ForceDir;

        Vector2 v2DirNomalized = v2DirSingle.normalized;
        // The piece is placed beyond the ball by fBallR plus DIVISION_DISTANCE. With the ball at
        // (10, 10), direction (1, 0), fBallR 2 and a distance of 1, it lands at (13, 10).
        dPoint.posx = m_roomBall.transform.position.x + v2DirNomalized.x * (fBallR + GameDefine.DIVISION_DISTANCE);
        // Clamping keeps the target between 0.1 and the scene width on x, and between 0.1 and the
        // scene height on y.
        dPoint.posx = Mathf.Clamp(dPoint.posx, 0.1f, GameDefine.SCENE_WITH);
        dPoint.posy = m_roomBall.transform.position.y + v2DirNomalized.y * (fBallR + GameDefine.DIVISION_DISTANCE);
        dPoint.posy = Mathf.Clamp(dPoint.posy, 0.1f, GameDefine.SCENE_HEIGHT);

        sp.targetballpos.Add(dPoint);

        return sp;
    }

    /// <summary>
    /// One shared instance is filled and returned on every call, so a later call overwrites what an
    /// earlier caller received.
    /// </summary>
    private msg_class.spit_ball sb = new msg_class.spit_ball();

    public msg_class.spit_ball UseSpitSpore()
    {
        if (m_roomBall.GetWeight() < GameDefine.SPIT_WEIGHT)
            return null;

        sb.ballid = m_roomBall.BallID;

        sb.ballpos.posx = m_roomBall.transform.position.x;
        sb.ballpos.posy = m_roomBall.transform.position.y;

        Vector2 v2Dir = ((MainRoomPlayer)m_roomBall.RoomPlayer).GetTargetPosition() - (Vector2)m_roomBall.transform.position;
        if(v2Dir.magnitude <= 0.1f)
            v2Dir = ((MainRoomPlayer)m_roomBall.RoomPlayer).ForceDir;
        
        // Here targetballpos holds a unit direction, not a world point.
        sb.targetballpos.posx = v2Dir.normalized.x;
        sb.targetballpos.posy = v2Dir.normalized.y;

        sb.feedballid = 0;

        return sb;
    }

    /// <summary>
    ///     爆炸技能
    /// </summary>
    public void UseBlastSkill()
    {
        // Targets are enemy balls whose centres are closer than SKILLBODY_FLY_DISTANCE plus both
        // radii. With a fly distance of 5 and diameters 4 and 2, a ball 7.9 units away is hit and
        // one 8 units away is not.
        List<ushort> targetBalls = new List<ushort>();
        Dictionary<ushort, RoomBall> dicBalls = RoomBallMgr.Instance().GetAllRoomBall();

        foreach (KeyValuePair<ushort, RoomBall> kv in dicBalls)
        {
            // Balls of the caster's own player, including this one, are never targets.
            if (kv.Value.RoomPlayer.PlayerID == this.m_roomBall.RoomPlayer.PlayerID)
                continue;

            float fDis = Vector2.Distance(this.m_roomBall.transform.position, kv.Value.transform.position);

			if (fDis < GameDefine.SKILLBODY_FLY_DISTANCE + this.m_roomBall.Diameter / 2 + kv.Value.Diameter / 2)
            {
                targetBalls.Add(kv.Key);
            }        
        }

        // The request is sent even when no ball was close enough and the list is empty.
        ServerMsgMgr.Instance().UseSkillBlastEnemy(this.m_roomBall.BallID, this.m_roomBall.transform.position, m_roomBall.CurrentForceDir, targetBalls);
    }
}
