using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The server stand-in on free loopback ports and the game booted from GameMain in the player,
    /// driven by the player's commands.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        public readonly GameServer.Server Server = new GameServer.Server();
        public Player Player;
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        static readonly List<string> s_errors = new List<string>();

        static GameSession()
        {
            Engine.LogMessage += (type, message) =>
            {
                if (type != LogType.Log) lock (s_errors) { s_errors.Add(message.Split('\n')[0]); if (s_errors.Count > 3) s_errors.RemoveAt(0); }
            };
        }

        public GameSession(Action<GameServer.Server> setup = null)
        {
            Server.DataDir = RepoRoot();
            if (setup != null) setup(Server);
            Server.Start(0, 0);
            Boot();
        }

        static string RepoRoot([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
        }

        /// <summary>Starts the game (again) on the same data folder, as a player restarting it.</summary>
        public void Boot()
        {
            // The program restarted here ends first, and its link with it: nothing that link still receives reaches the new start.
            NetManager old = NetManager.Instance();
            if (old != null)
            {
                typeof(NetManager).GetMethod("close", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(old, null);
                lock (old) { }
            }
            Player = Player.Boot(m_dir, new Dictionary<string, string> { { "*.example", "127.0.0.1:" + Server.HttpPort } });
            Player.RealTime = false;
        }

        public string Do(string command)
        {
            string output = Player.Execute(command);
            Assert.DoesNotContain("error:", output);
            return output;
        }

        /// <summary>Runs frames (none when frames is false, so no game time passes), letting the network answer, until the condition holds.</summary>
        public void WaitFor(Func<bool> condition, string what, float seconds = 20, bool frames = true)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what + "; last errors: " + string.Join(" | ", s_errors));
                if (frames) Player.Frame();
                Thread.Sleep(2);
            }
        }

        /// <summary>Runs frames until every web request sent so far has been answered and its answer dispatched.</summary>
        public void WaitForAnswers()
        {
            var net = LuaFramework.NetworkManager.Instance();
            var last = (System.Threading.Tasks.Task)typeof(LuaFramework.NetworkManager).GetField("m_lastPost", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(net);
            var queue = (System.Collections.ICollection)typeof(LuaFramework.NetworkManager).GetField("m_queue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(net);
            WaitFor(() => { lock (queue) return last.IsCompleted && queue.Count == 0; }, "the web answers");
            Player.Frame();
        }

        /// <summary>
        /// Sends a heart beat on the room link and runs frames until it is answered: the server handles a link's requests in order and the client
        /// their answers, so by then the answer to every request sent before has come.
        /// </summary>
        public void WaitForRoomAnswers()
        {
            // A heart beat sent in an earlier frame carries an earlier time.
            Player.Frame();
            uint sent = (uint)(Time.realtimeSinceStartup * 1000), answered = 0;
            ProtocolDelegate heard = p => answered = ((msg_class.heart_beat_s2c)p).time;
            MessageManager.Instance().RegisterListener(msg_class.heart_beat_s2c.MSGID, heard);
            ServerMsgMgr.Instance().HeartBeat();
            WaitFor(() => answered >= sent, "the heart beat's answer");
            MessageManager.Instance().UnRegisterListener(msg_class.heart_beat_s2c.MSGID, heard);
        }

        /// <summary>
        /// Running no frames, so no game time passes, sends a move of the main player's balls off the map, where the game's own moves never go,
        /// and waits for the server to hold it: the server handles a link's requests in order, so it has handled every one sent before.
        /// </summary>
        public void WaitForServer()
        {
            var moves = RoomPlayerMgr.Instance().GetMainRoomPlayer().GetPlayers().Select(id => new msg_class.ball_posinfo { ballid = id, posx = -1000, posy = -1000 }).ToList();
            ServerMsgMgr.Instance().BallMove(moves, moves);
            GameServer.RoomPlayer me = Server.Rooms.SelectMany(r => r.Players.Values).Single(p => p.Role.Id == AccountInfoMgr.Instance().PlayerID);
            WaitFor(() => me.Balls.Any(b => b.posx == -1000), "the server to hold the move", 20, false);
        }

        public bool Shown(string path)
        {
            return Player.FindObject(path) != null;
        }

        public string TextAt(string path)
        {
            GameObject go = Player.FindObject(path);
            Assert.True(go != null, "nothing shown at " + path);
            return go.GetComponent<Text>().text;
        }

        /// <summary>Loading screen, resource download, notice: on to the login screen.</summary>
        public void ToLogin()
        {
            WaitFor(() => Shown("LoadingPanel/DownBegin/ModelSure/ButtonSure") || Shown("LoginPanel"), "the resource check");
            if (Shown("LoadingPanel/DownBegin/ModelSure/ButtonSure")) Do("click LoadingPanel/DownBegin/ModelSure/ButtonSure");
            WaitFor(() => Shown("LoginPanel"), "the login screen");
        }

        public void GuestLogin()
        {
            ToLogin();
            // A saved guest logs in by itself (FastLogin); a second login would kick the first.
            if (AccountInfoMgr.Instance().GuestID == string.Empty) Do("click LoginPanel/SelfModel/BeginGame");
            WaitFor(() => Shown("UIRoot/MainPanel"), "the hall");
        }

        public void Dispose()
        {
            Engine.Init(m_dir);
            Server.Stop();
            // The next test is a new process: every static of the game (singletons, lists, flags) starts as a fresh load leaves it,
            // empty and then set by its initializers (a lazy singleton is made again by its Instance(), with its own set-up).
            foreach (Type type in typeof(GameMain).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                // (Reflection runs a type initializer only once: call its code directly.)
                if (type.TypeInitializer != null) ((Action)Activator.CreateInstance(typeof(Action), null, type.TypeInitializer.MethodHandle.GetFunctionPointer()))();
            }
            try { Directory.Delete(m_dir, true); } catch (IOException) { }
        }
    }
}
