/*
 * Drives the locally controlled player each frame: it flushes cached element-eating results to the
 * server once per second, expires its cached bounding rect, runs the merge cooldown, reports moved
 * balls to the server and fires delayed hand-up skills. Ball IDs are kept in m_listBalls and
 * resolved through RoomBallMgr on each use. Merging, movement reports and element flushing only
 * involve balls whose runtime type is exactly MainRoomBall. The skill entry points take the skill
 * from its table row or from Skill.skilltype, send it through ServerMsgMgr and play animation and
 * audio. Weight changes and ball deletions re-elect the main ball and re-check whether the
 * vestment skill is active.
 */
using System.Collections.Generic;
using UnityEngine;
using msg_class;

public class MainRoomPlayer : RoomPlayer
{
    // 已经死亡
    private bool m_bIsDie = false;
    /// <summary>
    /// Cached union of all ball rects. It is read through Rect, which rebuilds it only while
    /// m_bRectDirty is set.
    /// </summary>
    private Rect m_rect = new Rect();
    /// <summary>
    /// Update sets this back to true every frame, so Rect is rebuilt at most once per frame, on its
    /// first read. ComputeRect leaves it true when it cannot resolve a first ball, so the next read
    /// tries again.
    /// </summary>
    private bool m_bRectDirty = true;
    // 当前力的方向和强度, 最大服务器要求1倍球半径，1倍速度
    private Vector2 m_forceDir = Vector2.one;
    private float m_fforceStrength = 0f;
    /// <summary>
    /// Seconds left until the next merge pass. UpdateMergeCD counts it down and ResetMerge restores
    /// the public cooldown.
    /// </summary>
    private float m_fMergeCD = GameDefine.MergePublicCD;


    /// <summary>
    /// The key is the ball being eaten and the value is the ball it merges into. AddMerge refuses a
    /// pair when either ID is already a key.
    /// </summary>
    private Dictionary<ushort, ushort> m_dicMerge = new Dictionary<ushort, ushort>();

    /// <summary>
    /// Per-frame scratch lists for CheckBallMove, holding current positions and predicted targets.
    /// They are filled with pooled entries rather than newly created ones.
    /// </summary>
    private List<ball_posinfo> m_listCurrentPos = new List<ball_posinfo>();
    private List<ball_posinfo> m_listPos = new List<ball_posinfo>();
    private List<eatball> m_listEatCacheBalls = new List<eatball>();
    /// <summary>
    /// Fixed pool of 32 entries, created in Awake and handed out by GetPoolData. CheckBallMove
    /// rewinds m_nPoolDataPos to zero each frame and takes two entries per dirty ball, so 16 dirty
    /// balls use the whole pool.
    /// </summary>
    private ball_posinfo[] m_ballPosPoolData = new ball_posinfo[32];

    /// <summary>
    /// Pending blast skill. UseBlastEnemyHandUp sets it, UpdateSkillHandUp counts it down, and it
    /// is null when nothing is waiting.
    /// </summary>
    private SkillHandUpData m_skillHandUpData;

    private int m_nPoolDataPos = 0;

    private float m_fSendElementCacheTimer = 0f;

    /// <summary>
    /// Flush interval in seconds for cached element eats, shared by all instances.
    /// </summary>
    private static float m_fCacheElementTime = 1f;

    public Rect Rect
    {
        get
        {
            if (m_bRectDirty)
            {
                ComputeRect();
            }
            return m_rect;
        }
    }

    public Vector2 ForceDir
    {
        get
        {
            return m_forceDir;
        }
    }

    public float ForceStrength
    {
        get
        {
            return m_fforceStrength;
        }
    }

    public bool CanMerge
    {
        get
        {
            return m_fMergeCD <= 0;
        }
    }

    public void ResetMerge()
    {
        m_fMergeCD = GameDefine.MergePublicCD;
    }

    /// <summary>
    /// Records that beEatenBall merges into ballID. It returns false, leaving the map unchanged,
    /// when either ID is already a key, so a ball that is already being eaten can neither be eaten
    /// again nor eat. Example: after AddMerge(3,5), both AddMerge(3,7) and AddMerge(7,3) return
    /// false. AddMerge(5,9) is accepted, because only keys are checked.
    /// </summary>
    public bool AddMerge(ushort beEatenBall, ushort ballID)
    {
        if (m_dicMerge.ContainsKey(beEatenBall))
        {
            return false;
        }

        if (m_dicMerge.ContainsKey(ballID))
        {
            return false;
        }

        m_dicMerge.Add(beEatenBall, ballID);

        return true;
    }

    /// <summary>
    /// Removes the entry only when it still pairs beEatenBall with this exact ballID. A mismatched
    /// or unknown pair is ignored.
    /// </summary>
    public void RemoveMerge(ushort beEatenBall, ushort ballID)
    {
        if (m_dicMerge.ContainsKey(beEatenBall))
        {
            if (m_dicMerge[beEatenBall] == ballID)
            {
                m_dicMerge.Remove(beEatenBall);
            }
        }
    }

    /// <summary>
    /// True only when a hide skill is equipped and the player is not hidden yet. Any other skill
    /// type, or no skill at all, gives false.
    /// </summary>
    public bool SwhitchSkillOpen
    {
        get
        {
            if (Skill == null)
            {
                return false;
            }

            eSkillType eType = (eSkillType)Skill.skilltype;
            switch (eType)
            {
                case eSkillType.eSkillType_Hide:
                    {
                        return !HideState;
                    }
           
            }
            return false;
        }
    }

    /// <summary>
    /// Fills the position pool once, so every entry GetPoolData returns from within the pool is
    /// non-null.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < m_ballPosPoolData.Length; i++)
        {
            m_ballPosPoolData[i] = new ball_posinfo();
        }
    }

    /// <summary>
    /// base.Update runs first. The rect is marked dirty before merging and movement, so any later
    /// read of Rect this frame is rebuilt from current ball rects.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        UpDataSendCache();
        m_bRectDirty = true;
        UpdateMergeCD();
        CheckBallMove();
        UpdateSkillHandUp();
    }

    /// <summary>
    /// Fires the pending skill once its delay runs out, but only if the main ball is still the one
    /// that started it. If the main ball changed in the meantime, the skill is dropped. The pending
    /// data is cleared in both cases.
    /// </summary>
    void UpdateSkillHandUp()
    {
        if (m_skillHandUpData != null)
        {
            m_skillHandUpData.m_fDelayTime -= Time.deltaTime;
            if (m_skillHandUpData.m_fDelayTime <= 0)
            {
                if (MainBallID == m_skillHandUpData.m_nMainBallID)
                {
                    RealyUseSkill(m_skillHandUpData.m_eSkillType, m_skillHandUpData.m_nSkillID, m_skillHandUpData.m_nMainBallID);
                }
                m_skillHandUpData = null;
            }
        }
    }

    void UpdateMergeCD()
    {
        // Counts down by deltaTime since it runs in Update, so the merge interval
        // follows wall time rather than frame count.
        m_fMergeCD -= Time.deltaTime;
        // When the cooldown expires, the merge pass runs and the cooldown restarts, whether or not
        // a merge happened.
        if (m_fMergeCD <= 0)
        {
            ExeMerge();
            ResetMerge();
        }
    }
    /// <summary>
    /// Checks each own ball against the balls recorded in its DicPhysicEnterBalls and returns after
    /// the first successful merge, so at most one merge happens per cooldown. A pair qualifies when
    /// both balls are MainRoomBall, at least one reports CanMerge, and their centres are no farther
    /// apart than the larger radius. The lighter ball merges into the heavier one; on equal weight,
    /// rbOther merges into rb. Example: radii 2 and 5 with centres 4 apart qualify, since 4 &lt;=
    /// 5.
    /// </summary>
    void ExeMerge()
    {
        for (int i = 0; i < m_listBalls.Count; i++)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m_listBalls[i]);
            if (rb == null)
            {
                continue;
            }

            if (rb.GetType() != typeof(MainRoomBall))
            {
                continue;
            }

            Dictionary<ushort, ushort> dicPhysics = ((MainRoomBall)rb).DicPhysicEnterBalls;
            foreach (var item in dicPhysics)
            {
                RoomBall rbOther = RoomBallMgr.Instance().GetRoomBall(item.Key);
                if (rbOther == null)
                {
                    continue;
                }

                //非自己
                if (rbOther.GetType() != typeof(MainRoomBall))
                {
                    continue;
                }

                // Skips the pair only when neither ball can merge; one ready ball is enough.
                if (!((MainRoomBall)rbOther).CanMerge && !((MainRoomBall)rb).CanMerge)
                {
                    continue;
                }
                //运算
                if (Vector2.Distance(new Vector2(rb.transform.position.x, rb.transform.position.y), new Vector2(rbOther.transform.position.x, rbOther.transform.position.y)) <=
                    Mathf.Max(rb.Radius, rbOther.Radius))
                {
                    if (rb.GetWeight() < rbOther.GetWeight())
                    {
                        // If MergeMeToOther returns false, the scan moves on to later pairs
                        // instead of returning.
                        if (((MainRoomBall)rb).m_mergeComponent.MergeMeToOther(rbOther.BallID))
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (((MainRoomBall)rbOther).m_mergeComponent.MergeMeToOther(rb.BallID))
                        {
                            return;
                        }
                    }
                }
            }
        }
    }

    public override RoomBall CreateBall(ushort ballID)
    {
        RoomBall rb = base.CreateBall(ballID);
        // Marks each new ball with the main-player tag and layer after the base class creates it.
        rb.gameObject.tag = GameDefine.TAG_MAINPLAYER;
        rb.gameObject.layer = LayerMask.NameToLayer(GameDefine.MAINPLAYER_LAYER);
        return rb;
    }

    public override void DeleteBall(ushort ballID)
    {
        // The main ball is re-elected after removal, since the deleted ball may have been the main
        // one.
        base.DeleteBall(ballID);
        ComputeMainBall();
    }

    /// <summary>
    /// Stores the steering input that GetTargetPosition reads. StopForce and the Die setter zero
    /// only the strength and leave the direction unchanged.
    /// </summary>
    public void SetForce(Vector2 dir, float fForce)
    {
        m_forceDir = dir;
        m_fforceStrength = fForce;
    }

    public void StopForce()
    {
        m_fforceStrength = 0;
    }

    /// <summary>
    /// Projects a point ahead of Center along m_forceDir, at a distance of (larger rect side + 20)
    /// times the strength. Example: a 100×60 rect, dir (1,0) and strength 0.5 give Center + (60,0);
    /// a strength of 0 returns Center.
    /// </summary>
    public Vector2 GetTargetPosition()
    {
        Vector2 pos = new Vector2(Center.x, Center.y) + m_forceDir * (Mathf.Max(Rect.width, Rect.height) + 20) * m_fforceStrength;
        return pos;
    }

    /// <summary>
    /// Unions the rects of all resolvable balls, starting from the first listed ball. If the list
    /// is empty or the first ball cannot be resolved, it returns early, keeping the previous rect
    /// and leaving the dirty flag set. Later balls that cannot be resolved are skipped.
    /// </summary>
    private void ComputeRect()
    {
        if (m_listBalls.Count < 1)
        {
            return;
        }

        RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m_listBalls[0]);
        if (rb == null)
        {
            return;
        }

        m_rect = rb.GetRect();
        for (int i = 1; i < m_listBalls.Count; i++)
        {
            RoomBall rbTemp = RoomBallMgr.Instance().GetRoomBall(m_listBalls[i]);
            if (rbTemp == null)
            {
                continue;
            }

            Rect r = rbTemp.GetRect();
            m_rect.xMin = Mathf.Min(r.xMin, m_rect.xMin);
            m_rect.xMax = Mathf.Max(r.xMax, m_rect.xMax);
            m_rect.yMin = Mathf.Min(r.yMin, m_rect.yMin);
            m_rect.yMax = Mathf.Max(r.yMax, m_rect.yMax);
        }

        m_bRectDirty = false;
    }
    /// <summary>
    /// Returns the next pooled entry and advances the cursor. The cursor must be rewound before
    /// reuse, as CheckBallMove does.
    /// </summary>
    ball_posinfo GetPoolData()
    {
        if (m_nPoolDataPos >= 32)
        {
            Debug.Log("Can not Get PoolData");
        }
        return m_ballPosPoolData[m_nPoolDataPos++];
    }
    /// <summary>
    /// Runs only in the Game state and while the player is alive. For each own ball whose force
    /// direction changed, it records the current position and a target of position + CurrentForce ×
    /// BALLMOVETARGETTIME, then sends both lists in one BallMove call if any ball changed. Example:
    /// position (10,4) and force (2,0) with BALLMOVETARGETTIME t give the target (10+2t, 4).
    /// </summary>
    void CheckBallMove()
    {
        if (GameStateMgr.Instance().CurrentGameState != eGameState.eGameState_Game)
        {
            return;
        }

        if (Die)
        {
            return;
        }

        m_listCurrentPos.Clear();
        m_listPos.Clear();
        m_nPoolDataPos = 0;
        for (int i = 0; i < m_listBalls.Count; i++)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m_listBalls[i]);
            if (rb == null)
            {
                continue;
            }

            if (rb.GetType() != typeof(MainRoomBall))
            {
                continue;
            }

            if (rb.CurrentForceDirDirty)
            {
                ball_posinfo pos = GetPoolData();
                pos.ballid = rb.BallID;
                pos.posx = rb.transform.position.x;
                pos.posy = rb.transform.position.y;
                m_listCurrentPos.Add(pos);

                pos = GetPoolData();
                pos.ballid = rb.BallID;
                pos.posx = rb.transform.position.x + ((MainRoomBall)rb).CurrentForce.x * GameDefine.BALLMOVETARGETTIME;
                pos.posy = rb.transform.position.y + ((MainRoomBall)rb).CurrentForce.y * GameDefine.BALLMOVETARGETTIME;
                m_listPos.Add(pos);
                // Clearing the flag here means a ball is reported once per direction change, not
                // every frame.
                rb.CurrentForceDirDirty = false;
            }
        }
        if (m_listPos.Count > 0)
        {
            ServerMsgMgr.Instance().BallMove(m_listCurrentPos, m_listPos);
        }
    }

    /// <summary>
    /// Asks each ball's skill component for a division request. Balls that return one play the
    /// skill animation, and a single UseSkill message and a single sound cover them all. Nothing
    /// happens once the ball count reaches SPLIT_CHILDMAXCOUNT.
    /// </summary>
    public void UseDivision()
    {

        Protoskill proto = Singleton<ProtoManager>.instance.ProtoSkillMgrTable.get((short)eSkillType.eSkillType_Division) as Protoskill;
        if (proto == null)
        {
            Debug.LogError("Can not get Division Skill");
            return;
        }

        if (m_listBalls.Count >= GameDefine.SPLIT_CHILDMAXCOUNT)
        {
            return;
        }

        List<skill_ball> listSkillBalls = new List<skill_ball>();
        for (int i = 0; i < m_listBalls.Count; i++)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m_listBalls[i]);
            if (rb == null || rb.m_skillComponent == null)
            {
                continue;
            }

            skill_ball sb = rb.m_skillComponent.UseDivision();
            if (sb != null)
            {
                rb.PlayAnim(proto.anima);
                listSkillBalls.Add(sb);
            }
        }
        if (listSkillBalls.Count > 0)
        {
            ServerMsgMgr.Instance().UseSkill((ushort)eSkillType.eSkillType_Division, listSkillBalls);
            AudioMgr.Instance().PlayAudio(proto.audio);
        }
    }

    /// <summary>
    /// Reused buffer of spit requests, cleared at the start of each UseSpitSpore call.
    /// </summary>
    private List<spit_ball> listSpitBalls = new List<spit_ball>();
    /// <summary>
    /// Collects a spit request from every ball whose skill component returns one. If there are any,
    /// it also collects the IDs of skin needles inside a box around Center and sends both lists in
    /// a single UseSpitSkill call.
    /// </summary>
    public void UseSpitSpore()
    {
        Protoskill proto = Singleton<ProtoManager>.instance.ProtoSkillMgrTable.get((short)eSkillType.eSkillType_Spit) as Protoskill;
        if (proto == null)
        {
            Debug.LogError("Can not get Division Skill");
            return;
        }

        List<ushort> skinNeedID = new List<ushort>();
        listSpitBalls.Clear();
        for (int i = 0; i < m_listBalls.Count; i++)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m_listBalls[i]);
            if (rb == null || rb.m_skillComponent == null)
            {
                continue;
            }

            spit_ball sb = rb.m_skillComponent.UseSpitSpore();
            if (sb != null)
            {
                rb.PlayAnim(proto.anima);
                listSpitBalls.Add(sb);
            }
        }
        if (listSpitBalls.Count > 0)
        {
            Dictionary<ushort, SkinNeedling> d = SkinNeedlingMgr.Instance().GetAllSkinNeeding();
            m_tempSpitSkinNeedling.Clear();
            // Reach for spit-hit needles: the bounding size divided by √2, plus the spit flight
            // distance. Offsets are compared by absolute value, so the check covers both sides.
            float width = Rect.width/1.414f + GameDefine.SPIT_FLY_DISTANCE;
            float height = Rect.height / 1.414f + GameDefine.SPIT_FLY_DISTANCE;
            foreach (var item in d)
            {
                float offX = Center.x - item.Value.transform.position.x;
                float offY = Center.y - item.Value.transform.position.y;
                if (Mathf.Abs(offX) <= width && Mathf.Abs(offY) <= height)
                {
                    // Checking the dictionary keeps a needle ID from being listed twice in one
                    // request.
                    if (m_tempSpitSkinNeedling.ContainsKey(item.Value.BallID) == false)
                    {
                        m_tempSpitSkinNeedling.Add(item.Value.BallID, item.Value.BallID);
                        skinNeedID.Add(item.Value.BallID);
                    }
                }
            }

            ServerMsgMgr.Instance().UseSpitSkill(listSpitBalls, skinNeedID);
            AudioMgr.Instance().PlayAudio(proto.audio);
        }
    }

    /// <summary>
    /// Scratch set of needle IDs already added during the current UseSpitSpore call; it is cleared
    /// before each scan.
    /// </summary>
    private Dictionary<ushort, ushort> m_tempSpitSkinNeedling = new Dictionary<ushort, ushort>();


    /// <summary>
    /// Dispatches the equipped skill. Speed-up is sent at once, blast goes through the hand-up
    /// delay and hide turns hiding on; other types do nothing.
    /// </summary>
    public void UseVestmentSkill()
    {
        if (Skill == null)
        {
            return;
        }

        eSkillType eType = (eSkillType)Skill.skilltype;
        switch (eType)
        {
            case eSkillType.eSkillType_AddSpeed:
                UseAddSpeed();
                break;
            case eSkillType.eSkillType_Blast:
                UseBlastEnemyHandUp();
                break;
            case eSkillType.eSkillType_Hide:
                UseHide();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Of the equipped skill types, only hide has a close action.
    /// </summary>
    public void CloseVestmentSkill()
    {
        if (Skill == null)
        {
            return;
        }

        eSkillType eType = (eSkillType)Skill.skilltype;
        switch (eType)
        {
            case eSkillType.eSkillType_Hide:
                CloseUseHide();
                break;
        }
    }

    /// <summary>
    /// Called when a hand-up delay finishes. Only blast has a delayed effect here; other types are
    /// ignored.
    /// </summary>
    public void RealyUseSkill(eSkillType skillType, ushort nSkillID, ushort ballID)
    {
        switch (skillType)
        {
            case eSkillType.eSkillType_Blast:
                UseBlastEnemy();
                break;
        }
    }

    /// <summary>
    /// Tells the server first, then plays the hand-up effect on the main ball if the skill's table
    /// row and the ball exist.
    /// </summary>
    void UseAddSpeed()
    {
        ServerMsgMgr.Instance().UseSkillAddSpeed(MainBallID);
        Protoskill proto = Singleton<ProtoManager>.instance.ProtoSkillMgrTable.get(Skill.id) as Protoskill;
        if (proto != null)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(MainBallID);
            if (rb != null)
            {
                rb.UseHandUpSkill(Skill.id);
            }
        }

    }

    /// <summary>
    /// Sends the hand-up request and then starts a local wait, but only if the table row and the
    /// main ball exist. delaytime is divided by 1000 before being counted down with Time.deltaTime,
    /// so 1500 becomes 1.5. A new call replaces any pending hand-up.
    /// </summary>
    void UseBlastEnemyHandUp()
    {
        if (Skill == null)
        {
            return;
        }
        ServerMsgMgr.Instance().UseSkillHandUp(PlayerID, MainBallID, (ushort)Skill.id);

        Protoskill proto = Singleton<ProtoManager>.instance.ProtoSkillMgrTable.get(Skill.id) as Protoskill;
        if (proto != null)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(MainBallID);
            if (rb != null)
            {
                rb.UseHandUpSkill(Skill.id);
                m_skillHandUpData = new SkillHandUpData();
                m_skillHandUpData.m_nMainBallID = MainBallID;
                m_skillHandUpData.m_nSkillID = (ushort)Skill.id;
                m_skillHandUpData.m_eSkillType = (eSkillType)Skill.skilltype;
                m_skillHandUpData.m_fDelayTime = proto.delaytime / 1000f;

            }
        }
    }

    /// <summary>
    /// Applies the blast through the main ball's skill component. It returns without effect if the
    /// ball or its component is gone.
    /// </summary>
    void UseBlastEnemy()
    {
        RoomBall rb = RoomBallMgr.Instance().GetRoomBall(MainBallID);
        if (rb == null)
        {
            return;
        }

        if (rb.m_skillComponent == null)
        {
            return;
        }

        rb.m_skillComponent.UseBlastSkill();
    }


    /// <summary>
    /// The hiding request is sent before the skill check, so it goes out even when no skill is
    /// found; only the sound depends on the skill.
    /// </summary>
    void UseHide()
    {
        ServerMsgMgr.Instance().UseHidingSkill(true);
        Protoskill skill= Skill;
        if (skill == null)
        {
            Debug.LogError("Can not find Hide Skill");
            return;
        }
        AudioMgr.Instance().PlayAudio(skill.audio);
    }

    /// <summary>
    /// Ends hiding on the server, then closes the skill's effect on every resolvable ball.
    /// </summary>
    void CloseUseHide()
    {
        ServerMsgMgr.Instance().UseHidingSkill(false);
        AudioMgr.Instance().PlayAudio(Skill.audio);

        if (Skill == null)
        {
            return;
        }
        for (int i = 0; i < m_listBalls.Count; i++)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m_listBalls[i]);
            if (rb != null)
            {
                rb.SkillClose((ushort)Skill.id);
            }
        }
    }

    public bool Die
    {
        // Any assignment stops the force, and setting true also clears the hide state.
        set
        {
            m_bIsDie = value;
            if (m_bIsDie)
            {
                SetHideState(false);
            }
            StopForce();
        }
        get
        {
            return m_bIsDie;
        }
    }

    protected override void  BallWeight(ushort ballID, float w)
    {
        // A weight change may change which ball is heaviest, so the main ball is re-elected.
        base.BallWeight(ballID, w);
        ComputeMainBall();
    }

    /// <summary>
    /// Picks the heaviest ball with positive weight, but switches to it only when it weighs at
    /// least 1.3 times the current main ball. Example: with a current main ball of 100, a candidate
    /// of 130 takes over and one of 129 does not. If the current main ball cannot be resolved, its
    /// weight counts as 0 and the heaviest ball is taken. A switch is reported through SetMainBall,
    /// and the skill-active check runs in every case.
    /// </summary>
    void ComputeMainBall()
    {
        ushort ballIDMain = 0;
        float fMaxBallDis = 0f;
        float fCurrentMainDis = 0f;
        RoomBall rbCurrent = RoomBallMgr.Instance().GetRoomBall(MainBallID);
        if (rbCurrent != null)
        {
            fCurrentMainDis = rbCurrent.GetWeight();
        }

        for (int i = 0; i < m_listBalls.Count; i++)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m_listBalls[i]);
            if (rb == null)
            {
                continue;
            }

            if (rb.GetWeight() > fMaxBallDis)
            {
                ballIDMain = rb.BallID;
                fMaxBallDis = rb.GetWeight();
            }
        }

        //体重超过30%，把小球变成主球
        if (fMaxBallDis >= fCurrentMainDis * 1.3f)
        {
            if (MainBallID != ballIDMain)
            {
                MainBallID = ballIDMain;
                ServerMsgMgr.Instance().SetMainBall(MainBallID);
            }
        }
        CheckSkillActive();
    }



    /// <summary>
    /// Reports through m_eventSkillActive whether total weight exceeds the vestment's weight
    /// threshold. With no vestment, it reports false.
    /// </summary>
    void CheckSkillActive()
    {
        bool bActive = false;
        if (Vestment == null)
        {
            bActive = false;
        }
        else
        {
            bActive = SumWeight > Vestment.weight;
        }

        if (m_eventSkillActive != null)
        {
            m_eventSkillActive(bActive);
        }
    }




    /// <summary>
    /// Adds up frame time and flushes once it reaches one second. SendCacheElement resets the
    /// timer.
    /// </summary>
    void UpDataSendCache()
    {
        m_fSendElementCacheTimer += Time.deltaTime;
        if (m_fSendElementCacheTimer >= m_fCacheElementTime)
        {
            SendCacheElement();
        }
    }

    /// <summary>
    /// Packs each own ball's non-empty element cache into one eatball entry and sends all entries
    /// in one EatMoreElement call. It then restarts the timer and clears the caches of the balls
    /// that were packed. It can also be called directly to flush early. The timer resets even when
    /// nothing was sent.
    /// </summary>
    public void SendCacheElement()
    {
        m_listEatCacheBalls.Clear();
        List<MainRoomBall> listMCache = new List<MainRoomBall>();
        for (int i = 0; i < m_listBalls.Count; i++)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m_listBalls[i]);
            if (rb == null || rb.GetType()!= typeof(MainRoomBall))
            {
                continue;
            }
            List<ushort> listID = ((MainRoomBall)rb).GetElementCache();
            if (listID.Count == 0)
            {
                continue;
            }

            eatball eb = new eatball();
            eb.eatballid = m_listBalls[i];
            eb.targetballids = listID;
            m_listEatCacheBalls.Add(eb);
            listMCache.Add((MainRoomBall)rb);
        }

        if (m_listEatCacheBalls.Count > 0)
        {
            ServerMsgMgr.Instance().EatMoreElement(m_listEatCacheBalls);
        }

        m_fSendElementCacheTimer = 0f;
        for (int i = 0; i < listMCache.Count; i++)
        {
            listMCache[i].ClearElementCache();
        }
    }
}
