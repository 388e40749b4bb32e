using System;
using LuaFramework;
using msg_class;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What no job test drives: an answer dispatched through MessageManager reaches its consumer.
    /// </summary>
    public class ServerMsgMgrTests
    {
        /// <summary>The shared path: a received frame's payload queued as the transports queue it, dispatched on the next frames.</summary>
        static void Answer(GameSession game, S2C m, Func<bool> arrived)
        {
            ushort id = (ushort)m.GetType().GetField("MSGID").GetRawConstantValue();
            NetworkManager.Instance().AddMsg(id, SocketBuffer.Payload(id, m.ToBytes()));
            game.WaitFor(arrived, m.GetType().Name + " consumed");
        }

        [Fact]
        public void HeartBeatDelay()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                float delay = -1;
                TimeSynchronization.m_eventRoomDelay = d => delay = d;
                try
                {
                    uint sent = (uint)(Time.realtimeSinceStartup * 1000);
                    Answer(game, new heart_beat_s2c { time = sent }, () => delay >= 0);
                    Assert.True(delay < 5);
                }
                finally { TimeSynchronization.m_eventRoomDelay = null; }
            }
        }
    }
}
