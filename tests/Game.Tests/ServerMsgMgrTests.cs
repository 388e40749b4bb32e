using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LuaFramework;
using msg_class;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// For each area, an answer dispatched through MessageManager reaches its consumer, and a request
    /// method puts its fields on the wire (captured on a loopback web listener).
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

        /// <summary>Runs a request method with the web server mapped to a listener and decodes what it sent.</summary>
        static T Sent<T>(GameSession game, Action request) where T : C2S, new()
        {
            int port;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
            using (var http = new HttpListener())
            {
                http.Prefixes.Add("http://127.0.0.1:" + port + "/");
                http.Start();
                Engine.HostMap["web.example"] = "127.0.0.1:" + port;
                ServerMsgMgr.Instance().StopHeartBeat();
                try
                {
                    request();
                    var ctx = http.GetContextAsync();
                    game.WaitFor(() => ctx.IsCompleted, "the request");
                    byte[] frame = new BinaryReader(ctx.Result.Request.InputStream).ReadBytes((int)ctx.Result.Request.ContentLength64);
                    ctx.Result.Response.Close();
                    T d = new T();
                    Assert.Equal(d.msgid, (ushort)((frame[4] << 8) | frame[5]));
                    new ByteBuffer(frame, 6).ReadFields(d);
                    Assert.Equal(NetworkManager.Instance().GetHttpAuth(d.msgid), d.auth);
                    return d;
                }
                finally { Engine.HostMap.Remove("web.example"); ServerMsgMgr.Instance().StartHeartBeat(); }
            }
        }

        [Fact]
        public void Account()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                Answer(game, new role_object_up_s2c { attrs = new List<kv> { new kv { key = 1001, _value_int = 4321 } } },
                    () => AccountInfoMgr.Instance().Money == 4321);
                Assert.Equal("4321", game.TextAt("MainPanel/MoneyInfo/Money/Text"));
                Assert.Equal("newname1", Sent<regist_check_account_c2s.Data>(game, () => ServerMsgMgr.Instance().CheckRegisterAccount("newname1")).account);
            }
        }

        [Fact]
        public void HallAndRoom()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                Answer(game, new game_serverlist_s2c { servers = new List<server> { new server { servername = "east", serverip = "10.0.0.1", port = 9 } } },
                    () => ServerMsgMgr.Instance().ServerList[0].serverip == "10.0.0.1");
                Assert.Equal("east", Assert.Single(ServerMsgMgr.Instance().ServerList).servername);
                AccountInfoMgr.Instance().RoomName = "MyRoom";
                Assert.Equal("MyRoom", Sent<team_chginfo_c2s.Data>(game, () => ServerMsgMgr.Instance().NoticeChangeRoomNameInTeam()).roomname);
            }
        }

        [Fact]
        public void Match()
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
                Assert.Equal("g42", Sent<get_all_gameresult_c2s.Data>(game, () => ServerMsgMgr.Instance().GetAllGameResultLog("g42")).logid);
            }
        }

        [Fact]
        public void Social()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                Answer(game, new broadcast_chat_s2c { content = "hi all", repeat = 1 },
                    () => game.Shown("Broadcast/Text") && game.TextAt("Broadcast/Text") == "hi all");
                Assert.Equal(77UL, Sent<attention_c2s.Data>(game, () => ServerMsgMgr.Instance().AttentionPlayer(77)).playerid);
            }
        }

        [Fact]
        public void ShopAndItems()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                int skin = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get().Keys.First(k => !AccountInfoMgr.Instance().GetAllSkins().Contains(k));
                Answer(game, new add_skin_s2c { skinid = skin }, () => AccountInfoMgr.Instance().GetAllSkins().Contains(skin));
                Assert.Equal(skin, Sent<buy_skin_c2s.Data>(game, () => ServerMsgMgr.Instance().RequestBuySkin(skin)).skinid);
            }
        }

        [Fact]
        public void Ranks()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                Answer(game, new rank_grade_s2c { type = 1, order = 2, start = 0, roleids = new List<ulong> { 5, 6 }, iconids = new List<ushort> { 1, 1 },
                    names = new List<string> { "Ann", "Bo" }, grades = new List<ushort> { 3, 2 }, stars = new List<ushort> { 1, 0 } },
                    () => RankMgr.Instance().GetData(1) != null && RankMgr.Instance().GetData(1).Count == 2);
                RankDataBase second = RankMgr.Instance().GetData(1)[1];
                Assert.Equal("Bo", second.strName);
                Assert.Equal(2, second.uRankNo);
                var d = Sent<get_rank_c2s.Data>(game, () => ServerMsgMgr.Instance().RequestRankData(3, 7));
                Assert.Equal((3, 7u), (d.type, d.order));
            }
        }

        [Fact]
        public void Mail()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                Answer(game, new sync_mail_s2c { mails = new List<mail> { new mail { mailid = 500, title = "Gift", content = "x", state = 0,
                    items = new List<itemdata> { new itemdata { protoid = 1, num = 3 } } } } },
                    () => MailMgr.Instance().GetMail(500) != null);
                Assert.Equal(3, MailMgr.Instance().GetMail(500).m_listItems[0].nNum);
                var d = Sent<op_mail_c2s.Data>(game, () => ServerMsgMgr.Instance().OperateMailList(new List<ulong> { 500 }, 2));
                Assert.Equal(new List<ulong> { 500 }, d.mailids);
                Assert.Equal(2, d.op);
            }
        }
    }
}
