/*
 * Tests that drive the client through its UI against GameSession's in-process server, covering
 * moving, splitting, spitting spores, eating another player, the food count and the end of a
 * match. JoinMatch enters a match from the hall and waits for the game panel, the main player and
 * its ball. MainBall, Spores and ServerMe read the state the tests check on the client and on the
 * server.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MatchTests
    {
        /// <summary>
        /// Logs in only if the hall is not up, so a test can log in, change settings and then call
        /// it.
        /// </summary>
        static void JoinMatch(GameSession game)
        {
            if (!game.Shown("UIRoot/MainPanel")) game.GuestLogin();
            game.Do("click one/JoinRoom");
            game.WaitFor(() => game.Shown("UIRoot/GamePanel") && RoomPlayerMgr.Instance().GetMainRoomPlayer() != null
                && MainBall() != null, "the match");
        }

        static RoomBall MainBall()
        {
            MainRoomPlayer me = RoomPlayerMgr.Instance().GetMainRoomPlayer();
            return me == null ? null : RoomBallMgr.Instance().GetRoomBall(me.MainBallID);
        }

        /// <summary>
        /// Counts only active children of the spore manager tagged TAG_SPORE, so hidden children
        /// and children with other tags are left out.
        /// </summary>
        static int Spores()
        {
            Transform tf = SporeMgr.Instance().transform;
            return Enumerable.Range(0, tf.childCount).Count(i => tf.GetChild(i).gameObject.activeSelf && tf.GetChild(i).gameObject.tag == GameDefine.TAG_SPORE);
        }

        /// <summary>
        /// Throws unless the server has exactly one player across all rooms; once another player is
        /// added, tests look up their own entry by role id instead.
        /// </summary>
        static GameServer.RoomPlayer ServerMe(GameSession game)
        {
            return game.Server.Rooms.SelectMany(r => r.Players.Values).Single();
        }

        [Fact]
        public void JoystickDragMovesTheBallAndTheServerGetsTheMove()
        {
            using (var game = new GameSession())
            {
                JoinMatch(game);
                // From the middle, so a ball placed at the right edge still has room to move.
                Vector3 start = MainBall().transform.position = new Vector3(GameServer.Server.SCENE_SIZE / 2, MainBall().transform.position.y, MainBall().transform.position.z);
                // Dragging 100 to the right on the game panel should move the ball right by more
                // than 1 within a second.
                game.Do("drag UIRoot/GamePanel 100 0");
                game.Do("wait 1");
                Assert.True(MainBall().transform.position.x > start.x + 1, "the ball moves right");
                game.WaitFor(() => ServerMe(game).Balls.Any(b => b.posx > start.x + 1), "the server holds the move");
            }
        }

        [Fact]
        public void SplitDividesTheBallsUpToTheMost()
        {
            using (var game = new GameSession(s => s.BallWeight = 1000))
            {
                JoinMatch(game);
                for (int n = 2; n <= GameDefine.SPLIT_CHILDMAXCOUNT; n *= 2)
                {
                    game.Do("click GamePanel/Skills/Division");
                    // The answer is awaited without game time passing, so no merge cooldown runs out before it.
                    game.WaitForServer();
                    game.WaitFor(() => RoomPlayerMgr.Instance().GetMainRoomPlayer().GetPlayerCount() == n, n + " balls");
                }
                Assert.Equal(1000u, ServerMe(game).Weight);
                Assert.Equal(GameDefine.SPLIT_CHILDMAXCOUNT, ServerMe(game).Balls.Count);

                // At the most balls a split sends nothing.
                game.Do("click GamePanel/Skills/Division");
                game.WaitForServer();
                Assert.Equal(GameDefine.SPLIT_CHILDMAXCOUNT, ServerMe(game).Balls.Count);
            }
        }

        /// <summary>
        /// At the default starting weight both split and spit send nothing: one ball on the server,
        /// no spores, one ball on the client.
        /// </summary>
        [Fact]
        public void SplitOfALightBallSendsNothing()
        {
            using (var game = new GameSession())
            {
                JoinMatch(game);
                game.Do("click GamePanel/Skills/Division");
                game.Do("click GamePanel/Skills/Spit");
                game.WaitForServer();
                Assert.Single(ServerMe(game).Balls);
                Assert.Empty(game.Server.Rooms.Single().Spores);
                Assert.Equal(1, RoomPlayerMgr.Instance().GetMainRoomPlayer().GetPlayerCount());
            }
        }

        [Fact]
        public void SpitSporesSingleOrContinuousAsTheSettingSays()
        {
            using (var game = new GameSession(s => s.BallWeight = 100))
            {
                game.GuestLogin();
                // The setting is changed after login and before the match is joined.
                AccountInfoMgr.Instance().ContinuitySpray = false;
                JoinMatch(game);
                game.Do("click GamePanel/Skills/Spit");
                game.WaitFor(() => Spores() == 1, "the spore");
                Assert.Equal(100u - GameDefine.SPITSKILLBALLWEIGHT, ServerMe(game).Weight);

                // Continuous spraying: the held button spits again and again.
                AccountInfoMgr.Instance().ContinuitySpray = true;
                GamePanel.Instance().SetEnable(true);
                var spit = UnityPlayer.Player.FindObject("GamePanel/Skills/Spit");
                // Holding needs a pointer down and, a second later, a pointer up sent straight to
                // the Spit button; a click would not keep it held.
                UnityEngine.EventSystems.ExecuteEvents.Execute(spit, new UnityEngine.EventSystems.PointerEventData(null), UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
                game.Do("wait 1");
                UnityEngine.EventSystems.ExecuteEvents.Execute(spit, new UnityEngine.EventSystems.PointerEventData(null), UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
                game.WaitFor(() => Spores() >= 3, "the spores");
            }
        }

        /// <summary>
        /// In survival mode, another player's 20-weight ball with 3 lives is placed under mine;
        /// mine eats it, the kill is announced, and the other player comes back with 2 lives.
        /// </summary>
        [Fact]
        public void EatingAnotherPlayersBallKillsItAndItComesBackWithOneLifeFewer()
        {
            using (var game = new GameSession(s => s.BallWeight = 100))
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/ButtonSurvivalMode");
                game.WaitFor(() => FireHallMgr.Instance().GetDataWithModel(0, 0) != null, "the activity times");
                game.Do("click Containers/SurvialMode/EnterPoint0/Button");
                game.WaitFor(() => game.Shown("UIRoot/GamePanel") && MainBall() != null, "the survival match");
                Assert.Equal(GameDefine.FIRE_LIFES, ServerMe(game).Lifes);
                // Another player's lighter ball right under mine.
                var room = game.Server.Rooms.Single();
                var other = new GameServer.RoomPlayer { Role = new GameServer.Role { Id = 99 }, Name = "Other", Lifes = 3 };
                other.Balls.Add(new msg_class.roomball { ballid = 60001, posx = MainBall().transform.position.x, posy = MainBall().transform.position.y, weight = 20 });
                room.Players[99] = other;
                room.Send(new msg_class.other_join_room_s2c { playerid = 99, name = "Other", mainballid = 60001, lifes = 3, defaultskin = 1, skins = new System.Collections.Generic.List<int>(), balls = other.Balls });
                // The server empties the other player's ball list once it is eaten.
                game.WaitFor(() => other.Balls.Count == 0, "the ball eaten");
                // Looks up my server entry by role id, since ServerMe would throw with two players
                // in the room.
                game.WaitFor(() => game.Shown("GamePanel/Notice") && MainBall().GetWeight() == room.Players[game.Server.Roles.Single().Id].Weight, "the kill told");
                Assert.Contains("Other", game.TextAt("GamePanel/Notice/Text"));
                // 100 plus the 20 eaten gives at least 120.
                Assert.True(MainBall().GetWeight() >= 120);
                Assert.Equal(1u, room.Players[game.Server.Roles.Single().Id].EatPlayNum);
                // The other player comes back with a single ball.
                game.WaitFor(() => RoomPlayerMgr.Instance().GetRoomPlayer(99).GetPlayers().Count == 1, "the revival");
                Assert.Equal(2, RoomPlayerMgr.Instance().GetRoomPlayer(99).Lifes);
            }
        }

        [Fact]
        public void SpitLightensTheBallOnScreenAndTheLandedSporeIsEaten()
        {
            using (var game = new GameSession(s => s.BallWeight = 100))
            {
                JoinMatch(game);
                game.Do("click GamePanel/Skills/Spit");
                game.WaitFor(() => Spores() == 1, "the spore");
                game.Do("wait 1");
                game.WaitFor(() => MainBall().GetWeight() == ServerMe(game).Weight, "the spit's weight on screen");
                Assert.Equal(1, Spores());
                // Puts the main ball on the one spore; Single throws if there are more.
                MainBall().transform.position = SporeMgr.Instance().GetComponentsInChildren<Spore>().Single(sp => sp.gameObject.tag == GameDefine.TAG_SPORE).transform.position;
                game.WaitFor(() => Spores() == 0 && game.Server.Rooms.Single().Spores.Count == 0, "the spore eaten");
                // Back to 100 plus pellets, so eating the spore returned the weight it took.
                game.WaitFor(() => ServerMe(game).Weight == 100 + ServerMe(game).EatNum && MainBall().GetWeight() == ServerMe(game).Weight, "the weight back");
            }
        }

        /// <summary>
        /// The client ends up with exactly MAX_ELEMENT_NUM food elements from the room's food.
        /// </summary>
        [Fact]
        public void TheRoomHoldsAsMuchFoodAsTheClientIsMadeFor()
        {
            using (var game = new GameSession())
            {
                JoinMatch(game);
                game.WaitFor(() => ElementMgr.Instance().GetComponentsInChildren<Element>().Count(e => e.gameObject.tag == GameDefine.TAG_ELEMENT) == GameDefine.MAX_ELEMENT_NUM, "the food");
            }
        }

        [Fact]
        public void MatchEndShowsTheResultsAndReturnsToTheHall()
        {
            // Room time 5; the results show rank, weight, name and coins, then the return goes to
            // the hall.
            using (var game = new GameSession(s => s.RoomTime = 5))
            {
                JoinMatch(game);
                var me = ServerMe(game);
                var role = game.Server.Roles.Single();
                int money = role.Money;
                game.WaitFor(() => game.Shown("UIRoot/ShowRecordPanel/MVPFlag"), "the record badge");
                game.Do("click UIRoot/ShowRecordPanel");
                game.WaitFor(() => game.Shown("EndPanel/one/ContainerRank/PlayerSelf"), "the results");
                Assert.Equal("1", game.TextAt("EndPanel/one/ContainerRank/PlayerSelf/RankNum"));
                Assert.Equal(me.Weight.ToString(), game.TextAt("EndPanel/one/ContainerRank/PlayerSelf/Weight"));
                // A free-for-all has no team before the room name.
                Assert.Equal(AccountInfoMgr.Instance().RoomName, game.TextAt("EndPanel/one/ContainerRank/PlayerSelf/Name"));
                Assert.Equal((role.Money - money).ToString(), game.TextAt("EndPanel/one/ContainerRank/PlayerSelf/Gold"));
                // The server has dropped the room once the match ended.
                Assert.Empty(game.Server.Rooms);
                // The clock under the results stays at the end after the room is gone, also once a heartbeat sent since is answered.
                game.WaitForRoomAnswers();
                game.Do("wait 4");
                Assert.Equal("00:00", game.TextAt("GamePanel/LeftTime"));

                game.Do("click EndPanel/ButtonReturn");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
                // Back in the hall, the coin text shows the server's new total.
                Assert.Equal(role.Money.ToString(), game.TextAt("MainPanel/MoneyInfo/Money/Text"));
            }
        }
    }
}
