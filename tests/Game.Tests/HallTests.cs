/*
 * Tests the hall and the ways into a match: server choice, room name rules, single, survival and
 * red envelope rooms, following a friend, reconnecting, leaving early and team rooms. Friend acts
 * as a second client, posting framed requests over HTTP and opening its own TCP room link, so the
 * server sees another real player. Lighter instead writes a player straight into a server Room and
 * broadcasts its join. WaitInRoom and RoomOf tie the client's game screen to the room the server
 * placed the player in, and Notices reads the floating notices under the UI camera.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using GameServer;
using LuaFramework;
using msg_class;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The hall and the ways into a match (jobs B1-B9).</summary>
    public class HallTests
    {
        /// <summary>
        /// Reads the Text child of each Notice component under the UI camera.
        /// </summary>
        static List<string> Notices()
        {
            return UICamera.Instance().GetComponentsInChildren<Notice>().Select(n => n.transform.Find("Text").GetComponent<Text>().text).ToList();
        }

        static void AssertNotice(int id)
        {
            Assert.Contains(NoticeMgr.Instance().GetNoticeString(id), Notices());
        }

        /// <summary>
        /// Null when no server room holds the player.
        /// </summary>
        static Room RoomOf(GameSession game, ulong playerId)
        {
            return game.Server.Rooms.FirstOrDefault(r => r.Players.ContainsKey(playerId));
        }

        /// <summary>Waits until the game screen shows the room the server put the player in.</summary>
        static Room WaitInRoom(GameSession game)
        {
            // Waits for all three at once: the game panel, the client's main room player and the
            // server's room.
            ulong me = AccountInfoMgr.Instance().PlayerID;
            game.WaitFor(() => game.Shown("UIRoot/GamePanel") && RoomPlayerMgr.Instance().GetMainRoomPlayer() != null && RoomOf(game, me) != null, "the game screen");
            return RoomOf(game, me);
        }


        /// <summary>Another player, speaking the protocol directly: a guest login, then a room.</summary>
        sealed class Friend : System.IDisposable
        {
            public ulong Id;
            /// <summary>
            /// Null until the login answer is read; Post then falls back to the default
            /// HttpAuthKey.
            /// </summary>
            string m_key;
            TcpClient m_room;

            /// <summary>
            /// Wraps the message id and body into a payload, then adds the packet head.
            /// </summary>
            static byte[] Frame(ushort msgid, byte[] body) { return new SocketBuffer().EncodePacketHead(SocketBuffer.Payload(msgid, body)); }

            readonly Server m_server;

            /// <summary>A web request, stamped with the session key (the default key before login).</summary>
            public byte[] Post(C2S data)
            {
                // The auth stamp is the md5 of the key with the message id appended as text.
                data.auth = Util.md5((m_key ?? Singleton<ProtoManager>.instance.HttpAuthKey) + data.msgid);
                using (var http = new HttpClient())
                    return http.PostAsync("http://127.0.0.1:" + m_server.HttpPort + "/", new ByteArrayContent(Frame(data.msgid, data.ToBytes()))).Result.Content.ReadAsByteArrayAsync().Result;
            }

            public Friend(Server server)
            {
                m_server = server;
                // A fresh guest id per Friend makes the server create a new role each time.
                byte[] answer = Post(new role_login_c2s.Data { guestid = "friend-" + System.Guid.NewGuid().ToString("N"), logintype = Server.LOGIN_GUEST, account = "", passwd = "", token = "" });
                // Reads the answer as a chain of frames, each starting with a big-endian length
                // that counts the bytes after it; a length field of 0x0010 moves pos on by 18. The
                // message id sits at bytes 4 and 5, and the body starts at byte 6.
                for (int pos = 0; pos + 6 <= answer.Length; pos += 2 + ((answer[pos] << 8) | answer[pos + 1]))
                    if (((answer[pos + 4] << 8) | answer[pos + 5]) == role_login_s2c.MSGID)
                    {
                        // Only the login answer is decoded, giving the player id and session key.
                        var m = new role_login_s2c();
                        new ByteBuffer(answer, pos + 6).ReadFields(m);
                        Id = m.playerid;
                        m_key = m.authkey;
                    }
            }

            /// <summary>
            /// Opens a new TCP link to the room port and sends one signed join; no answer is read
            /// back.
            /// </summary>
            public void Join(Server server, byte roomType, ulong teamId = 0)
            {
                m_room = new TcpClient();
                m_room.Connect("127.0.0.1", server.TcpPort);
                var join = new join_room_c2s.Data { playerid = Id, key = "", roomtype = roomType, id = 0, roomname = "friend", teamid = teamId };
                join.auth = Util.md5(m_key + join_room_c2s.MSGID);
                byte[] f = Frame(join_room_c2s.MSGID, join.ToBytes());
                m_room.GetStream().Write(f, 0, f.Length);
            }

            public void Dispose() { if (m_room != null) m_room.Close(); }
        }

        /// <summary>Another player of that faction in the room, with one ball of weight 20 under the given one.</summary>
        static GameServer.RoomPlayer Lighter(GameSession game, Room room, ulong id, ushort faction, Transform under)
        {
            // The ball id is 60000 plus the player id, e.g. id 98 gives ball 60098.
            ushort ballid = (ushort)(60000 + id);
            var p = new GameServer.RoomPlayer { Role = new Role { Id = id }, Name = "P" + id, Faction = faction, Lifes = 1 };
            p.Balls.Add(new roomball { ballid = ballid, posx = under.position.x, posy = under.position.y, weight = 20 });
            // Added straight into the server's room, with one life and one ball of weight 20 at
            // the given transform's position.
            room.Players[id] = p;
            // Broadcasting the join makes the client build the ball; the wait ends once it exists.
            room.Send(new other_join_room_s2c { playerid = id, name = p.Name, factionid = faction, mainballid = ballid, lifes = 1, defaultskin = 1, skins = new List<int>(), balls = p.Balls });
            game.WaitFor(() => RoomBallMgr.Instance().GetRoomBall(ballid) != null, "the ball of " + p.Name);
            return p;
        }

        [Fact]
        public void ChoosingAServerShowsItsNameAndGate()
        {
            using (var game = new GameSession(s => s.ServerNames = new[] { "North", "South" }))
            {
                game.GuestLogin();
                // Choosing index 1 shows "South" and gives gate id 2.
                game.Do("select MainPanel/one/Dropdown 1");
                Assert.Equal("South", game.TextAt("MainPanel/one/Dropdown/Label"));
                Assert.Equal(2, MainPanel.Instance().GetServerGateId());
            }
        }

        [Fact]
        public void RoomNameDropsAnIllegalLastCharAndRefusesAMaskedWordOrASymbolInside()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                // The draw reaches the last id of the name tables.
                var names = new HashSet<string>();
                // A hundred draws of the random name button; the collected names must include one
                // starting with "Seal" and one containing "Purple".
                for (int i = 0; i < 100; i++)
                {
                    game.Do("click MainPanel/one/InputField/Button");
                    names.Add(AccountInfoMgr.Instance().RoomName);
                }
                Assert.Contains(names, n => n.StartsWith("Seal"));
                Assert.Contains(names, n => n.Contains("Purple"));
                // The last draw is both the stored room name and the field's text.
                string random = AccountInfoMgr.Instance().RoomName;
                Assert.Equal(random, UnityPlayer.Player.FindObject("MainPanel/one/InputField").GetComponent<InputField>().text);

                // A masked word gives entry 6017, and both the stored name and the field go back
                // to the last draw.
                game.Do("type MainPanel/one/InputField mybadword");
                AssertNotice(6017);
                Assert.Equal(random, AccountInfoMgr.Instance().RoomName);
                Assert.Equal(random, UnityPlayer.Player.FindObject("MainPanel/one/InputField").GetComponent<InputField>().text);

                // A symbol inside the name gives entry 6002 and leaves the stored name unchanged.
                game.Do("type MainPanel/one/InputField Bo!b");
                AssertNotice(6002);
                Assert.Equal(random, AccountInfoMgr.Instance().RoomName);

                // A trailing "!" is dropped quietly, leaving "Bob" in the field.
                game.Do("type MainPanel/one/InputField Bob!");
                Assert.Equal("Bob", UnityPlayer.Player.FindObject("MainPanel/one/InputField").GetComponent<InputField>().text);
            }
        }

        [Fact]
        public void SingleMatchShowsThePlayersBallAndTheFood()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("type MainPanel/one/InputField Arena");
                game.Do("click MainPanel/one/JoinRoom");
                Room room = WaitInRoom(game);
                ulong me = AccountInfoMgr.Instance().PlayerID;
                Assert.Equal(GameDefine.ROOMTYPE_SINGLE, room.Type);
                // The typed name becomes the player's name in the server room.
                Assert.Equal("Arena", room.Players[me].Name);
                Assert.Equal(eGameState.eGameState_Game, GameStateMgr.Instance().CurrentGameState);
                Assert.Equal(me, RoomPlayerMgr.Instance().GetMainRoomPlayer().PlayerID);
                game.WaitFor(() => room.Players[me].Balls.All(b => RoomBallMgr.Instance().GetRoomBall(b.ballid) != null), "the player's balls");
                foreach (var b in room.Players[me].Balls)
                    Assert.Same(RoomPlayerMgr.Instance().GetMainRoomPlayer(), RoomBallMgr.Instance().GetRoomBall(b.ballid).RoomPlayer);
                // Waits until the client shows at least as many food elements as the server room
                // holds, then checks every server food id is among them.
                game.WaitFor(() => ElementMgr.Instance().GetComponentsInChildren<Element>().Count(e => e.BallID != 0) >= room.Elements.Count, "the food");
                Assert.Subset(new HashSet<ushort>(ElementMgr.Instance().GetComponentsInChildren<Element>().Select(e => e.BallID)), new HashSet<ushort>(room.Elements.Keys));
            }
        }

        [Fact]
        public void SurvivalMatchJoinsTheActivityRoom()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/ButtonSurvivalMode");
                // Waits for the activity times from the server before the entry button is used.
                game.WaitFor(() => FireHallMgr.Instance().GetDataWithModel(0, 0) != null, "the activity times");
                game.Do("click Containers/SurvialMode/EnterPoint0/Button");
                Room room = WaitInRoom(game);
                // The survival room has type SHENGCUN and id 0, and the role's gold afterwards is
                // 80.
                Assert.Equal(GameDefine.ROOMTYPE_SHENGCUN, room.Type);
                Assert.Equal(0u, room.Id);
                Assert.Equal(80, game.Server.Roles.Single().Gold);
            }
        }

        [Fact]
        public void SurvivalIsRefusedOutsideItsHoursOrWithoutTheFee()
        {
            // The activity hours are set so the entry is outside them, which the lock flag then
            // shows.
            using (var game = new GameSession(s => { s.ActivityFrom = 0; s.ActivityTo = 1; }))
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/ButtonSurvivalMode");
                game.WaitFor(() => FireHallMgr.Instance().GetDataWithModel(0, 0) != null, "the activity times");
                // Outside the hours the button is locked; a click that slips through is refused.
                game.WaitFor(() => game.Shown("Containers/SurvialMode/EnterPoint0/Button/LockFlag"), "the lock");
                // Invoking onClick directly gets past the locked button, so the refusal with
                // notice 5006 is checked and no room is made.
                UnityPlayer.Player.FindObject("Containers/SurvialMode/EnterPoint0/Button").GetComponent<Button>().onClick.Invoke();
                AssertNotice(5006);
                Assert.Empty(game.Server.Rooms);
            }
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/ButtonSurvivalMode");
                game.WaitFor(() => FireHallMgr.Instance().GetDataWithModel(0, 0) != null, "the activity times");
                // Row 0 gives the fee; a costtype of 1 is paid in Money, any other in Gold, and
                // one below the cost gives notice 103 or 102 to match.
                Protomoneywar fee = Singleton<ProtoManager>.instance.ProtoMoneyWarTable.get(0);
                if (fee.costtype == 1) AccountInfoMgr.Instance().Money = fee.cost - 1;
                else AccountInfoMgr.Instance().Gold = fee.cost - 1;
                game.Do("click Containers/SurvialMode/EnterPoint0/Button");
                AssertNotice(fee.costtype == 1 ? 103 : 102);
                Assert.Empty(game.Server.Rooms);
            }
        }

        [Fact]
        public void RedEnvelopeRoomJoinsThatRoom()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/ButtonFireHall");
                game.WaitFor(() => FireHallMgr.Instance().GetDataWithModel(1, 2) != null, "the room times");
                // The voucher count must read "0" before entering, and the room then has type
                // HONGBAO and id 2 with the role's gold at 50.
                game.WaitFor(() => game.TextAt("FireHallMode/TiYan/Text") == "0", "the voucher count");
                game.Do("click Containers/FireHallMode/EnterPoint1/Button");
                Room room = WaitInRoom(game);
                Assert.Equal(GameDefine.ROOMTYPE_HONGBAO, room.Type);
                Assert.Equal(2u, room.Id);
                Assert.Equal(50, game.Server.Roles.Single().Gold);
            }
        }

        [Fact]
        public void ClosedRedEnvelopeRoomIsRefused()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/ButtonFireHall");
                game.WaitFor(() => FireHallMgr.Instance().GetDataWithModel(1, 1) != null, "the room times");
                // The closed room's button is locked; a click that slips through is refused.
                Button enter = UnityPlayer.Player.FindObject("Containers/FireHallMode/EnterPoint3/Button").GetComponent<Button>();
                // The closed room's button is not interactable; invoking onClick anyway gives
                // notice 5004 and no room.
                Assert.False(enter.interactable);
                enter.onClick.Invoke();
                AssertNotice(5004);
                Assert.Empty(game.Server.Rooms);
            }
        }
            [Fact]
        public void FollowingAFriendJoinsTheirRoom()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                using (var friend = new Friend(game.Server))
                {
                    // The friend joins a single room over its own link; viewing its profile then
                    // shows the follow button.
                    friend.Join(game.Server, GameDefine.ROOMTYPE_SINGLE);
                    game.WaitFor(() => RoomOf(game, friend.Id) != null, "the friend in a room");
                    ServerMsgMgr.Instance().RequestViewRole(friend.Id);
                    game.WaitFor(() => game.Shown("RankInfoPanel/one/RankPersonPanel(Clone)/BtnFollow"), "the friend's profile");
                    game.Do("click RankInfoPanel/one/RankPersonPanel(Clone)/BtnFollow");
                    Room room = WaitInRoom(game);
                    // Following puts the player in the very room object that holds the friend.
                    Assert.Same(RoomOf(game, friend.Id), room);
                    game.WaitFor(() => RoomPlayerMgr.Instance().GetRoomPlayer(friend.Id) != null, "the friend on the screen");
                }
            }
        }

        [Fact]
        public void AfterADropThePlayerGoesBackIntoTheRoomOrGivesUp()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/JoinRoom");
                Room room = WaitInRoom(game);
                ulong me = AccountInfoMgr.Instance().PlayerID;

                // Drops the link; the notice, then the reconnect offer, must show in turn.
                ServerMsgMgr.Instance().DisConnectActive(0);
                game.WaitFor(() => game.Shown("NoticePanel/Button"), "the lost-link notice");
                game.Do("click NoticePanel/Button");
                game.WaitFor(() => game.Shown("ReLinkPanel/Button"), "the reconnect offer");
                game.Do("click ReLinkPanel/Button");
                // Waits for the game state and for the server's entry to have a non-null C, then
                // checks the room is the same.
                game.WaitFor(() => GameStateMgr.Instance().CurrentGameState == eGameState.eGameState_Game && room.Players[me].C != null, "back in the room");
                Assert.Same(room, RoomOf(game, me));
                game.WaitFor(() => RoomPlayerMgr.Instance().GetMainRoomPlayer() != null, "the player's balls");

                // A second drop, this time given up with ButtonClose, returns to the hall state.
                ServerMsgMgr.Instance().DisConnectActive(0);
                game.WaitFor(() => game.Shown("NoticePanel/Button"), "the lost-link notice");
                game.Do("click NoticePanel/Button");
                game.WaitFor(() => game.Shown("ReLinkPanel/ButtonClose"), "the reconnect offer");
                game.Do("click ReLinkPanel/ButtonClose");
                Assert.False(game.Shown("ReLinkPanel"));
                Assert.True(game.Shown("UIRoot/MainPanel"));
                Assert.Equal(eGameState.eGameState_Hall, GameStateMgr.Instance().CurrentGameState);
            }
        }

        [Fact]
        public void RestartedInAMatchIsOfferedTheWayBackIn()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/JoinRoom");
                Room room = WaitInRoom(game);
                ulong me = AccountInfoMgr.Instance().PlayerID;

                // A restart while in a match; the server must first see the old link end before
                // the new start offers the way back in.
                game.Boot();
                game.WaitFor(() => room.Players[me].C == null, "the server to see the old link end");
                game.WaitFor(() => game.Shown("ReLinkPanel/Button"), "the reconnect offer");
                game.Do("click ReLinkPanel/Button");
                // Rejoining lands in the same room, and the server's entry has a non-null C again.
                Assert.Same(room, WaitInRoom(game));
                Assert.NotNull(room.Players[me].C);
            }
        }

        [Fact]
        public void LeavingEarlyAsksFirstThenReturnsToTheHall()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/JoinRoom");
                Room room = WaitInRoom(game);
                ulong me = AccountInfoMgr.Instance().PlayerID;

                game.Do("click GamePanel/ButtonSet");
                game.Do("click InnerSetPanel/one/ButtonExit");
                // The exit asks first with entry 7009; cancel then WaitForRoomAnswers shows no
                // leave request reached the server.
                Assert.Equal(NoticeMgr.Instance().GetNoticeString(7009), game.TextAt("SurePanel/bg/Text"));
                game.Do("click SurePanel/ButtonCancel");
                game.WaitForRoomAnswers();
                Assert.True(room.Players.ContainsKey(me));
                Assert.True(game.Shown("UIRoot/GamePanel"));

                game.Do("click GamePanel/ButtonSet");
                game.Do("click InnerSetPanel/one/ButtonExit");
                // Confirming removes the player from the server room and clears the client's main
                // room player.
                game.Do("click SurePanel/ButtonOK");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
                Assert.False(room.Players.ContainsKey(me));
                Assert.Null(RoomPlayerMgr.Instance().GetMainRoomPlayer());
            }
        }
            [Fact]
        public void TeamMembersFollowTheLeaderIntoTheTeamRoom()
        {
            // A ball weight of 100 lets the player's ball outweigh the 20-weight balls added
            // below.
            using (var game = new GameSession(s => s.BallWeight = 100))
            {
                game.GuestLogin();
                ulong me = AccountInfoMgr.Instance().PlayerID;
                using (var leader = new Friend(game.Server))
                {
                    // The friend, logged in, invites this player; accepting makes the team id
                    // equal the leader's player id.
                    leader.Post(new team_request_add_c2s.Data { playerids = new List<ulong> { me } });
                    game.WaitFor(() => game.Shown("InviteNotice/ButtonOK"), "the invitation");
                    game.Do("click InviteNotice/ButtonOK");
                    game.WaitFor(() => TeamMgr.Instance().GetTeamID() == leader.Id, "the team");

                    // The leader joins the team room with its own id as the team, and the player
                    // follows into the same room and faction.
                    leader.Join(game.Server, GameDefine.ROOMTYPE_TEAM, leader.Id);
                    Room room = WaitInRoom(game);
                    Assert.Same(RoomOf(game, leader.Id), room);
                    Assert.Equal(GameDefine.ROOMTYPE_TEAM, room.Type);
                    Assert.Equal(room.Players[leader.Id].Faction, room.Players[me].Faction);
                    game.WaitFor(() => RoomPlayerMgr.Instance().GetRoomPlayer(leader.Id) != null, "the leader on the screen");

                    // A teammate's lighter ball and a rival's, both right under mine: only the rival's is eaten.
                    Transform ball = RoomBallMgr.Instance().GetRoomBall(RoomPlayerMgr.Instance().GetMainRoomPlayer().MainBallID).transform;
                    // The mate shares the player's faction and the rival is one faction higher;
                    // only the rival's ball list empties, and the mate's ball stays on the client.
                    var mate = Lighter(game, room, 98, room.Players[me].Faction, ball);
                    var rival = Lighter(game, room, 99, (ushort)(room.Players[me].Faction + 1), ball);
                    game.WaitFor(() => rival.Balls.Count == 0, "the rival's ball eaten");
                    Assert.NotNull(RoomBallMgr.Instance().GetRoomBall(Assert.Single(mate.Balls).ballid));
                }
            }
        }
    }
}
