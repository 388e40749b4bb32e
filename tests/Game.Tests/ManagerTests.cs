/*
 * Checks the client's own managers. Most tests log in through a GameSession and drive
 * GameStateMgr, RoomBallMgr and a ball's buffs there. The charm, timer and version checks build
 * their objects directly, and the timer test runs its own Engine on a throwaway directory and
 * steps frames by hand. The timer test resets the Engine in finally so it does not leave state
 * behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules the own managers carry: game states and their panels, the ball registry, timers, versions.</summary>
    public class ManagerTests
    {
        [Fact]
        public void EachGameStateShowsItsPanelsAndHidesTheRest()
        {
            using (var game = new GameSession())
            {
                game.ToLogin();
                Assert.Equal(eGameState.eGameState_FastLogin, GameStateMgr.Instance().CurrentGameState);
                Assert.False(game.Shown("UIRoot/LoadingPanel"));
                game.Do("click LoginPanel/SelfModel/BeginGame");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
                Assert.True(game.Shown("UIRoot/HallPanel"));
                Assert.False(game.Shown("UIRoot/LoginPanel"));
                Assert.Equal(eGameState.eGameState_Hall, GameStateMgr.Instance().CurrentGameState);

                // Leaving the hall ends the hall's timers.
                int fired = 0;
                // The repeating hall timer is added, and the state changed, before any frame
                // passes. A count of 0 after the wait shows that the state change removed the
                // timer before it could fire.
                Timer.Instance().AddTimer(0.01f, true, () => fired++, eTimerType.eTimerType_InHall);
                GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Game);
                Assert.True(game.Shown("UIRoot/GamePanel"));
                Assert.False(game.Shown("UIRoot/MainPanel"));
                game.Do("wait 0.2");
                Assert.Equal(0, fired);
            }
        }

        [Fact]
        public void RoomBallMgrKeepsOneBallAnIdAndTheLocalPlayersAreMainBalls()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                RoomPlayer other = new GameObject("other").AddComponent<RoomPlayer>();
                MainRoomPlayer me = new GameObject("me").AddComponent<MainRoomPlayer>();
                RoomBall first = RoomBallMgr.Instance().CreateRoomBall(1, other);
                // A ball created for a MainRoomPlayer comes back as a MainRoomBall, while the ball
                // for a plain RoomPlayer stays a RoomBall.
                Assert.IsType<MainRoomBall>(RoomBallMgr.Instance().CreateRoomBall(2, me));
                Assert.Same(first, RoomBallMgr.Instance().GetRoomBall(1));

                // Creating id 1 again replaces the old ball instead of adding one, so the registry
                // still holds two balls.
                RoomBall again = RoomBallMgr.Instance().CreateRoomBall(1, other);
                Assert.NotSame(first, again);
                Assert.Equal(2, RoomBallMgr.Instance().GetAllRoomBall().Count);
                game.Do("wait 0.1");
                // Unity's overloaded == reports a destroyed object as null, which shows the
                // replaced ball was destroyed once the wait let a frame run.
                Assert.True(first == null);

                RoomBallMgr.Instance().DeleteRoomBall(2);
                Assert.Null(RoomBallMgr.Instance().GetRoomBall(2));
                RoomBallMgr.Instance().ClearRoomBalls();
                Assert.Empty(RoomBallMgr.Instance().GetAllRoomBall());
            }
        }

        [Fact]
        public void ABuffRemovedByItsIdUndoesItsChange()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                RoomBall ball = RoomBallMgr.Instance().CreateRoomBall(1, new GameObject("other").AddComponent<RoomPlayer>());
                // A frame passes after creation before the buff is added, and another before the
                // speed is read.
                game.Do("wait 0.1");
                ball.m_buffComponent.AddBuff(7, 1);     // effect 1: speed 1.5 for 3 seconds
                game.Do("wait 0.1");
                Assert.Equal(1.5f, ball.SpeedOperate);
                ball.m_buffComponent.DelBuff(7);
                // Deleting by the buff's id restores the speed immediately, without waiting for a
                // frame.
                Assert.Equal(1f, ball.SpeedOperate);
            }
        }

        [Fact]
        public void AGiftFromANewGiverCountsOnlyItsOwnFriendliness()
        {
            CharmDataComponent charm = new CharmDataComponent();
            charm.AddCharmFriendly(1, 5, 5, 1, "first");
            charm.AddCharmFriendly(2, 1, 1, 1, "second");
            // The total friendliness is the sum of both gifts, 5 + 1 = 6.
            Assert.Equal(6u, charm.SelfToFriendly);
            // The new giver's weekly entry holds only its own 1, not the running 6.
            Assert.Equal(1u, charm.GetCharmFriendly(eCharmListType.eCharmListType_ThisWeek).Find(f => f.m_lPlayerID == 2).m_nFriendly);
        }

        [Fact]
        public void TimersFireOnTheFrameLoopOnceOrRepeatedlyUntilRemoved()
        {
            string dir = Path.Combine(Path.GetTempPath(), "timer-tests-" + Guid.NewGuid().ToString("N"));
            // A fresh temporary directory keeps this Engine apart from other runs.
            Engine.Init(dir);
            try
            {
                Timer timer = new GameObject("t").AddComponent<Timer>();
                var log = new List<string>();
                int once = timer.AddTimer(0.1f, false, () => log.Add("once"), eTimerType.eTimerType_Normal);
                int loop = timer.AddTimer(0.1f, true, () => log.Add("loop"), eTimerType.eTimerType_Normal);
                // Timer ids are nonzero and distinct, so they can be passed to RemoveTimer.
                Assert.NotEqual(0, once);
                Assert.NotEqual(once, loop);
                // Seven frames of 0.05 come to 0.35 seconds. The one-shot fires once at 0.1, and
                // the repeating timer fires at 0.1, 0.2 and 0.3, giving four entries with the
                // one-shot first because it was added first.
                for (int i = 0; i < 7; i++) Engine.Frame(0.05f);
                Assert.Equal(new[] { "once", "loop", "loop", "loop" }, log);
                timer.RemoveTimer(loop);
                // Four more frames reach 0.55 seconds, past two more repeats, and the count
                // staying at 4 shows the removed timer no longer fires.
                for (int i = 0; i < 4; i++) Engine.Frame(0.05f);
                Assert.Equal(4, log.Count);
            }
            finally
            {
                // The Engine is initialised again before the directory is deleted. A failed delete
                // is ignored.
                Engine.Init(dir);
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void ResDownMgrComparesVersionsPartByPartAsNumbers()
        {
            // The parts compare as numbers, so 10 beats 9 even though "10" sorts before "9" as
            // text.
            Assert.Equal(1, ResDownMgr.CompareVersion("1.10.0", "1.9.3"));
            // Missing parts act as zero, so "1.0" ranks below "1.0.1" but equals "1.0.0", as the
            // next line checks with "2.0".
            Assert.Equal(-1, ResDownMgr.CompareVersion("1.0", "1.0.1"));
            Assert.Equal(0, ResDownMgr.CompareVersion("2.0", "2.0.0"));
        }
    }
}
