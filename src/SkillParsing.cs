/*
 * Applies the effects of two skills received for a player to every ball that player owns. Both
 * methods look up the skill definition and the player first, and do nothing if either is missing.
 * SpeedAdd adds each of the skill's effect ids to each ball's buff component. HidingState sets the
 * player's hide state and then plays the skill on each ball.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using msg_class;

public class SkillParsing
{
    /// <summary>
    ///     移速加成
    /// </summary>
    public static void SpeedAdd(UInt64 playerID, Byte skillID)
    {
        Protoskill protoskill = Singleton<ProtoManager>.instance.ProtoSkillMgrTable.get(skillID);
        if (protoskill == null)
        {
            return;
        }
		RoomPlayer roomPlayer = RoomPlayerMgr.Instance().GetRoomPlayer(playerID);
		if (roomPlayer == null)
			return;

		List<ushort> lstBallID = roomPlayer.GetPlayers();
        for (int i = 0; i < lstBallID.Count; ++i)
        {
            // Balls the ball manager no longer knows are skipped.
            RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(lstBallID[i]);
            if(roomBall == null)
            {
                continue;
            }

            for (int j = 0; j < protoskill.effectid.Count; ++j)
            {
                // Each effect id in the skill definition is added once to every ball, so a player
                // with 3 balls and 2 effect ids gets 6 AddEffect calls.
                roomBall.m_buffComponent.AddEffect(protoskill.effectid[j]);
            }
        }
    }

    /// <summary>
    ///     隐身
    /// </summary>
    public static void HidingState(UInt64 playerID, Byte skillID, Byte state, UInt32 hidingTime, float weaken, float speedOperate)
    {
        // Here the definition serves only as an existence check; none of its fields are used.
        Protoskill protoskill = Singleton<ProtoManager>.instance.ProtoSkillMgrTable.get(skillID);
        if (protoskill == null)
            return;

        RoomPlayer roomPlayer = RoomPlayerMgr.Instance().GetRoomPlayer(playerID);

        if (roomPlayer == null)
            return;

        // Any nonzero state means hidden. The time goes from milliseconds to seconds, so 3000
        // becomes 3.0. The weaken and speedOperate values are passed on unchanged.
        roomPlayer.SetHideState(state != 0 ? true : false, (float)hidingTime/1000.0f, weaken, speedOperate);

        List<ushort> lstBallID = roomPlayer.GetPlayers();
        for (int i = 0; i < lstBallID.Count; ++i)
        {
            RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(lstBallID[i]);
            if(roomBall != null)
                roomBall.UseHandUpSkill(skillID);
        }
    }
}
