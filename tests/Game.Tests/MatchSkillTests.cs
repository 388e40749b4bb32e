/*
 * End-to-end tests that drive the game client through its UI against the in-process server held by
 * GameSession, checking both the client's objects and the server's records. Each test builds its
 * own session, often with a set starting ball weight or room time, logs in as a guest and enters a
 * match or activity before acting. Shared helpers find the main ball on the client and the lone
 * player on the server, wear an outfit through the outfit panel, play a match through to the
 * season popup, and switch voice in the settings. Most steps wait on a named condition rather than
 * a fixed delay.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MatchSkillTests
    {
        /// <summary>
        /// Returns null until the client has a main player, so wait conditions can poll it before
        /// the match has started.
        /// </summary>
        static RoomBall MainBall()
        {
            MainRoomPlayer me = RoomPlayerMgr.Instance().GetMainRoomPlayer();
            return me == null ? null : RoomBallMgr.Instance().GetRoomBall(me.MainBallID);
        }

        static GameServer.RoomPlayer ServerMe(GameSession game)
        {
            // Flattens the players of every server room and expects exactly one, so it throws
            // before any room exists or once a second player is added; call it before adding
            // another player.
            return game.Server.Rooms.SelectMany(r => r.Players.Values).Single();
        }

        /// <summary>Owns the outfit (given on the server, seen at the next login), wears it from the outfit panel, and enters a match.</summary>
        static void WearAndJoin(GameSession game, ushort clothes)
        {
            // The first login creates the server role the outfit is added to; Boot restarts the
            // client and the second login picks the outfit up.
            game.GuestLogin();
            var role = game.Server.Roles.Single();
            role.Clothes.Add(clothes);
            game.Boot();
            game.GuestLogin();
            game.Do("click MainPanel/ButtonShengYi");
            game.WaitFor(() => game.Shown("ShengYiPanel/Content/ShengYiContainer(Clone)"), "the outfits");
            var item = UnityPlayer.Player.FindObject("ShengYiPanel/Content").transform;
            // Finds the card whose Name text equals the outfit's name in the proto clothes table;
            // First throws if no card shows that name.
            int i = Enumerable.Range(0, item.childCount).First(n => item.GetChild(n).Find("Name").GetComponent<UnityEngine.UI.Text>().text == Singleton<ProtoManager>.instance.ProtoClothesMrgTable.get((short)clothes).name);
            // A card off the centre first scrolls the carousel to itself, a centred one opens.
            for (int n = 0; n < 5 && !game.Shown("UIRoot/ChildShengYiPanel"); n++)
            {
                // Clicks the same card by index once a second; the loop ends as soon as the child
                // panel shows, and after five tries the ButtonUse click below runs regardless.
                item.GetChild(i).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                game.Do("wait 1");
            }
            game.Do("click ChildShengYiPanel/ButtonUse");
            // Waits on the server role rather than the client, so the wear request has reached the
            // server before the panel is closed.
            game.WaitFor(() => role.UsedClothes.Contains(clothes), "the outfit worn");
            game.Do("click ShengYiPanel/ButtonClose");
            game.Do("click one/JoinRoom");
            // The match counts as entered only when the game panel is up and the client holds the
            // main ball.
            game.WaitFor(() => game.Shown("UIRoot/GamePanel") && MainBall() != null, "the match");
        }

        /// <summary>
        /// Three separate sessions, each with a 100-weight ball: outfit 2001's skill sets the speed
        /// factor to 1.5 and back to 1, outfit 2003 hides and unhides, and outfit 2004 blasts a
        /// nearby ball.
        /// </summary>
        [Fact]
        public void OutfitSkillsSpeedUpBlastHideAndUnhide()
        {
            using (var game = new GameSession(s => s.BallWeight = 100))
            {
                WearAndJoin(game, 2001);
                game.Do("click GamePanel/Skills/ActiveSkills/Extend");
                game.WaitFor(() => MainBall().SpeedOperate == 1.5f, "the speed-up");
                // More than 10 s ahead right after the click, so a cooldown is running on the
                // server that outlasts the 4 s boost checked below.
                Assert.True(ServerMe(game).SkillReady > System.DateTime.UtcNow.AddSeconds(10), "the server starts the 15 s cd");
                game.Do("wait 4");
                // Four seconds on, the boost is over and the speed factor is back to 1.
                Assert.Equal(1f, MainBall().SpeedOperate);
            }
            using (var game = new GameSession(s => s.BallWeight = 100))
            {
                WearAndJoin(game, 2003);
                game.Do("click GamePanel/Skills/ActiveSkills/SwithSkill/Open");
                // Needs both the main player's HideState and the Open button swapped for Close.
                game.WaitFor(() => RoomPlayerMgr.Instance().GetMainRoomPlayer().HideState && game.Shown("SwithSkill/Close"), "hidden");
                // A non-zero HideBuff marks the hide as running on the server.
                Assert.NotEqual(0u, ServerMe(game).HideBuff);
                // A Close clicked straight after hiding is ignored (see
                // SkillClicksDuringTheCooldownAreIgnored), so the test waits before clicking it.
                game.Do("wait 2.5");
                game.Do("click GamePanel/Skills/ActiveSkills/SwithSkill/Close");
                game.WaitFor(() => !RoomPlayerMgr.Instance().GetMainRoomPlayer().HideState && game.Shown("SwithSkill/Open"), "shown again");
                // (The server tells the end of the hide before it clears the buff.)
                game.WaitFor(() => ServerMe(game).HideBuff == 0, "the hide ended on the server");
            }
            using (var game = new GameSession(s => s.BallWeight = 100))
            {
                WearAndJoin(game, 2004);
                // Another player's ball 3 units from mine: the blast reaches it and takes 5% of its weight.
                msg_class.roomball mine = ServerMe(game).Balls[0];
                var other = new GameServer.RoomPlayer { Role = new GameServer.Role { Id = 99 } };
                // Puts the other ball 3 units left when mine is past x 125 and 3 units right
                // otherwise; mine at 200 gives 197, mine at 10 gives 13.
                other.Balls.Add(new msg_class.roomball { ballid = 60001, posx = mine.posx > 125 ? mine.posx - 3 : mine.posx + 3, posy = mine.posy, weight = 100 });
                // Registering the player on the server lets the blast reach its ball there.
                game.Server.Rooms.Single().Players[99] = other;
                // Tells the client about the join with the same ball list, so it creates ball
                // 60001.
                game.Server.Rooms.Single().Send(new msg_class.other_join_room_s2c { playerid = 99, name = "Other", mainballid = 60001, lifes = 1, defaultskin = 1, skins = new System.Collections.Generic.List<int>(), balls = other.Balls });
                game.WaitFor(() => RoomBallMgr.Instance().GetRoomBall(60001) != null, "the other ball");
                game.Do("click GamePanel/Skills/ActiveSkills/Extend");
                // 100 less 5% is 95 on the client; the next line checks that the server's record
                // of the ball dropped too.
                game.WaitFor(() => RoomBallMgr.Instance().GetRoomBall(60001).GetWeight() == 95, "the blast");
                Assert.Equal(95u, other.Balls[0].weight);
            }
        }

        /// <summary>
        /// Room time 30 and ball weight 50; a few seconds in, the HUD clock, weight, rank and name
        /// all follow the server.
        /// </summary>
        [Fact]
        public void HudShowsTheServerClockRankAndWeight()
        {
            using (var game = new GameSession(s => { s.RoomTime = 30; s.BallWeight = 50; }))
            {
                game.GuestLogin();
                // Types the nickname into the hall's field before joining; the rank row shows it
                // later.
                game.Do("type MainPanel/one/InputField Nick");
                game.Do("click one/JoinRoom");
                game.WaitFor(() => game.Shown("UIRoot/GamePanel") && MainBall() != null, "the match");
                game.Do("wait 3");
                // The server's room time runs on real time.
                game.WaitFor(() => System.Text.RegularExpressions.Regex.IsMatch(game.TextAt("GamePanel/LeftTime"), "^00:2[4-8]$"), "the server's clock a few seconds down");
                // The clock reads mm:ss; 30 s less the 3 s waited plus login and join time should
                // leave between 24 and 28 seconds.
                string[] clock = game.TextAt("GamePanel/LeftTime").Split(':');
                Assert.Equal("00", clock[0]);
                Assert.InRange(int.Parse(clock[1]), 24, 28);
                // 50, plus a pellet the ball may have been dropped on.
                game.WaitFor(() => game.TextAt("GamePanel/Weight") == (50 + ServerMe(game).EatNum).ToString(), "the server's weight");
                // The only player in the room ranks first.
                Assert.Equal("1", game.TextAt("GamePanel/Rank/EntriesSelf/TextNUM"));
                // The room name the player came in with, not the account's name.
                Assert.Equal("Nick", game.TextAt("GamePanel/Rank/EntriesSelf/Text"));
            }
        }

        /// <summary>
        /// A 3 s survival match ends by itself; the results show time alive, full lives and the
        /// coins the server added.
        /// </summary>
        [Fact]
        public void SurvivalResultsShowTimeAliveLivesAndReward()
        {
            using (var game = new GameSession(s => s.RoomTime = 3))
            {
                game.GuestLogin();
                var role = game.Server.Roles.Single();
                // Money before the match, so the reward shown can be compared with the server's
                // increase.
                int money = role.Money;
                game.Do("click MainPanel/one/ButtonSurvivalMode");
                // The survival entry needs FireHallMgr's data, which arrives after the mode button
                // is clicked.
                game.WaitFor(() => FireHallMgr.Instance().GetDataWithModel(0, 0) != null, "the activity times");
                game.Do("click Containers/SurvialMode/EnterPoint0/Button");
                // At the end of the match the record panel shows its badge; clicking the panel
                // moves on to the results.
                game.WaitFor(() => game.Shown("UIRoot/ShowRecordPanel/MVPFlag"), "the record badge");
                game.Do("click UIRoot/ShowRecordPanel");
                game.WaitFor(() => game.Shown("UIRoot/FireEndPanel"), "the survival results");
                // A 3 s room leaves between 1 and 3 seconds alive.
                Assert.Matches("^00:0[1-3]$", game.TextAt("FireEndPanel/LiveTime"));
                // With no deaths the lives stay at FIRE_LIFES.
                Assert.Equal(GameDefine.FIRE_LIFES.ToString(), game.TextAt("FireEndPanel/Lifes"));
                Assert.True(game.Shown("FireEndPanel/TipShengCun"));
                // The first reward item shows the server role's coin gain: 50 before and 80 after
                // shows 30.
                Assert.Equal((role.Money - money).ToString(), game.TextAt("FireEndPanel/RewardList/UIItem0/Num"));
                game.Do("click FireEndPanel/ButtonBack");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
            }
        }

        /// <summary>Plays a single match to its end, returns from the results and taps through the grade change and the new chest to the season popup.</summary>
        static void PlayToTheSeasonPopup(GameSession game)
        {
            // Expects the hall to be shown and a short room time, so the match ends without any
            // input.
            game.Do("click one/JoinRoom");
            game.WaitFor(() => game.Shown("UIRoot/ShowRecordPanel/MVPFlag"), "the record badge");
            game.Do("click UIRoot/ShowRecordPanel");
            game.WaitFor(() => game.Shown("EndPanel/ButtonReturn"), "the results");
            game.Do("click EndPanel/ButtonReturn");
            game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
            // Each popup is dismissed by clicking it, which brings up the next: grade change, then
            // chest, then season.
            game.WaitFor(() => game.Shown("UIRoot/GradeChangePanel"), "the grade change");
            game.Do("wait 1");
            game.Do("click UIRoot/GradeChangePanel");
            game.WaitFor(() => game.Shown("UIRoot/BoxNoticePanel"), "the new chest");
            game.Do("click UIRoot/BoxNoticePanel");
            game.WaitFor(() => game.Shown("SeasonSettlementPanel/LastSeason"), "the season");
        }

        /// <summary>
        /// The role is set one season behind the server, so a settlement runs after the match; the
        /// test checks the chest, the last season's rank and reward, the new season, and that a
        /// later reward popup leaves the season panel closed.
        /// </summary>
        [Fact]
        public void AfterTheResultsTheGradeChestAndSeasonPopupsFollow()
        {
            using (var game = new GameSession(s => s.RoomTime = 3))
            {
                game.GuestLogin();
                var role = game.Server.Roles.Single();
                // One season behind the server makes the last season due for settlement.
                role.Season = game.Server.Season - 1;
                // Chest count before the match, so the win can be shown to add exactly one.
                int boxes = role.Boxes.Count;
                // One star for the win, the first chest slot, then the season (grade 1, one star, rank 1) paid 100 coins.
                PlayToTheSeasonPopup(game);
                Assert.Equal(boxes + 1, role.Boxes.Count);
                Assert.Equal("1", game.TextAt("LastSeason/InRank/Text/Rank"));
                game.Do("click SeasonSettlementPanel/LastSeason");
                game.WaitFor(() => game.Shown("ShowGetitemPanel/BG"), "the season reward");
                Assert.Equal("100", game.TextAt("ShowGetitemPanel/BG/Scroll View/Viewport/Content/UIItem(Clone)/Num"));
                game.Do("click UIRoot/ShowGetitemPanel");
                game.WaitFor(() => game.Shown("SeasonSettlementPanel/CurrentSeason"), "the new season");
                game.Do("click SeasonSettlementPanel/CurrentSeason");
                // Settlement is over once ProceduresSettlementMgr no longer reports it in
                // progress.
                game.WaitFor(() => !ProceduresSettlementMgr.Instance().IsDoing(), "the end of the settlement");
                // Settling brings the role's season up to the server's.
                Assert.Equal(game.Server.Season, role.Season);
                // The hall's coin text shows the server total, including the rewards.
                Assert.Equal(role.Money.ToString(), game.TextAt("MainPanel/MoneyInfo/Money/Text"));
                // A later reward without a callback closes without running the season's again.
                game.Do("click UIRoot/MainPanel/ButtonActivity");
                game.WaitFor(() => game.Shown("ShowGetitemPanel/BG"), "the activity box");
                game.Do("click UIRoot/ShowGetitemPanel");
                Assert.False(SeasonSettlementPanel.Instance().transform.Find("CurrentSeason").gameObject.activeSelf);
            }
        }

        /// <summary>
        /// The role is already in the current season when the server ends it, so the ended season
        /// is settled after the next match rather than as a season behind.
        /// </summary>
        [Fact]
        public void TheSeasonEndedOnTheServerIsSettledAfterTheNextMatch()
        {
            using (var game = new GameSession(s => s.RoomTime = 3))
            {
                game.GuestLogin();
                var role = game.Server.Roles.Single();
                role.Season = game.Server.Season;
                game.Server.EndSeason();
                PlayToTheSeasonPopup(game);
                game.Do("click SeasonSettlementPanel/LastSeason");
                game.WaitFor(() => game.Shown("ShowGetitemPanel/BG"), "the season reward");
                Assert.Equal("100", game.TextAt("ShowGetitemPanel/BG/Scroll View/Viewport/Content/UIItem(Clone)/Num"));
                // SeasonEnd on the role is cleared once the client has reported the popup as seen.
                game.WaitFor(() => role.SeasonEnd == null, "the popup seen on the server");
            }
        }

        /// <summary>The voice setting in the hall's settings panel.</summary>
        static void SetVoice(GameSession game, string mode)
        {
            // Opens the hall's extra menu only when it is closed, so a second call in the same
            // test does not press ButtonDown on a menu that is already open.
            if (!game.Shown("MainPanel/ExCtrl/parent/bg")) game.Do("click MainPanel/ExCtrl/ButtonDown");
            game.Do("click MainPanel/ExCtrl/parent/bg/SetUp");
            game.Do("click SetUpPanel/Game/Voice/VoiceCombox");
            // mode is the child's name in the drop-down list; these tests pass "Open" or "Close".
            game.Do("click SetUpPanel/Game/Voice/VoiceComboxList/" + mode);
            // The list choice stays in force even though the panel is left through Cancel.
            game.Do("click SetUpPanel/Cancel");
        }

        /// <summary>
        /// With voice open, a tap records while the button counts down from 5, and the recording
        /// stops by itself; a talk from another player then pops up and plays its URL.
        /// </summary>
        [Fact]
        public void VoiceTalkIsRecordedUploadedAndPlayedByTheOthers()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                SetVoice(game, "Open");
                game.Do("click one/JoinRoom");
                game.WaitFor(() => game.Shown("UIRoot/GamePanel") && MainBall() != null, "the match");
                game.Do("click GamePanel/ButtonTalk");
                // Recording is on and the button shows 5.
                game.WaitFor(() => YunvaIM.YunVaImSDK.instance.IsRecording && game.TextAt("GamePanel/ButtonTalk/Text") == "5", "the recording");
                // Past the five seconds the recording has stopped on its own.
                game.Do("wait 6");
                Assert.False(YunvaIM.YunVaImSDK.instance.IsRecording);
                // The recording is the single file in the voice SDK's upload folder under the
                // temporary cache, and its file URI serves as the talk's URL; Single throws if
                // there are no files or several.
                string url = new System.Uri(System.IO.Directory.GetFiles(System.IO.Path.Combine(Application.temporaryCachePath, "yunva", "upload")).Single()).AbsoluteUri;

                // What the room server sends the other players, seen from this side for another player's talk.
                game.Server.Rooms.Single().Send(new msg_class.other_join_room_s2c { playerid = 99, name = "Other", mainballid = 60001, lifes = 1, defaultskin = 1, skins = new System.Collections.Generic.List<int>(),
                    balls = new System.Collections.Generic.List<msg_class.roomball> { new msg_class.roomball { ballid = 60001, posx = 10, posy = 10, weight = 10 } } });
                // Another player's talk arrives as voice_chat_s2c carrying that player's id and
                // the URL.
                game.Server.Rooms.Single().Send(new msg_class.voice_chat_s2c { playerid = 99, url = url });
                game.WaitFor(() => game.Shown("GamePanel/ButtonReceive"), "the other's talk");
                // The receive button names the speaker.
                Assert.Equal("Other", game.TextAt("GamePanel/ButtonReceive/Text"));
                game.Do("click GamePanel/ButtonReceive");
                // Clicking it plays the URL that was received.
                Assert.Equal(url, YunvaIM.YunVaImSDK.instance.PlayingUrl);
            }
        }

        /// <summary>
        /// With voice opened and then closed again, a talk tap starts no recording and shows no
        /// countdown.
        /// </summary>
        [Fact]
        public void VoiceOffInTheSettingsSendsNothing()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                SetVoice(game, "Open");
                SetVoice(game, "Close");
                game.Do("click one/JoinRoom");
                game.WaitFor(() => game.Shown("UIRoot/GamePanel") && MainBall() != null, "the match");
                game.Do("click GamePanel/ButtonTalk");
                // Lets any room request from the tap get its answer before anything is checked.
                game.WaitForRoomAnswers();
                Assert.False(YunvaIM.YunVaImSDK.instance.IsRecording);
                Assert.Equal("", game.TextAt("GamePanel/ButtonTalk/Text"));
            }
        }

        /// <summary>
        /// At weight 200, one split gives two balls; pushed together, they stay two until the merge
        /// cooldown ends and then merge on both sides. Then a pellet raises the weight on both
        /// sides, and the camera stays on the ball.
        /// </summary>
        [Fact]
        public void SplitBallsMergeOnlyAfterTheCooldownWhileEatingAndTheCameraFollows()
        {
            using (var game = new GameSession(s => s.BallWeight = 200))
            {
                game.GuestLogin();
                game.Do("click one/JoinRoom");
                game.WaitFor(() => game.Shown("UIRoot/GamePanel") && MainBall() != null, "the match");
                MainRoomPlayer me = RoomPlayerMgr.Instance().GetMainRoomPlayer();
                // A ball that has been in the match a while is split.
                game.Do("wait 10");
                game.Do("click GamePanel/Skills/Division");
                game.WaitFor(() => me.GetPlayerCount() == 2, "two balls");
                // Touching own balls stay apart until the merge cooldown (ComputeMergeCD: 10 s at weight 100) is over.
                game.Do("wait 0.5");
                // Moves every own ball onto the main ball so they touch.
                foreach (ushort id in me.GetPlayers()) RoomBallMgr.Instance().GetRoomBall(id).transform.position = MainBall().transform.position;
                // 0.5 + 8.5 = 9 s after the split, short of the 10 s cooldown, so the server still
                // holds two balls.
                game.Do("wait 8.5");
                // Lets the server finish what is pending before its balls are read.
                game.WaitForServer();
                Assert.Equal(2, ServerMe(game).Balls.Count);
                game.WaitFor(() => ServerMe(game).Balls.Count == 1 && me.GetPlayerCount() == 1, "the merge", 30);
                // The merge loses no weight: 200 plus the pellets eaten.
                Assert.Equal(200u + ServerMe(game).EatNum, ServerMe(game).Weight);

                // Each food pellet eaten on the way adds one.
                uint eaten = ServerMe(game).EatNum;
                // Puts the main ball on the first food element with a non-zero BallID, and the
                // drag then moves it on through the food.
                MainBall().transform.position = ElementMgr.Instance().GetComponentsInChildren<Element>().First(e => e.BallID != 0).transform.position;
                game.Do("drag UIRoot/GamePanel 100 0");
                game.WaitFor(() => ServerMe(game).EatNum > eaten, "food eaten");
                // Client weight, server weight and 200 plus the pellets must all agree.
                game.WaitFor(() => (uint)MainBall().GetWeight() == ServerMe(game).Weight && ServerMe(game).Weight == 200u + ServerMe(game).EatNum, "the weight grown");
                Vector3 cam = Camera.main.transform.position, ball = MainBall().transform.position;
                // The Vector3s convert to Vector2, so only the x and y distance counts, not depth.
                Assert.True(Vector2.Distance(cam, ball) < 5, "the camera follows the ball");
            }
        }

        /// <summary>
        /// With outfit 2001 at ball weight 5, the skill buttons stay hidden and the server never
        /// starts a cooldown.
        /// </summary>
        [Fact]
        public void SkillButtonStaysOffBelowTheOutfitWeight()
        {
            // Half the outfit's weight, so the pellets a new ball may lie on leave it below.
            using (var game = new GameSession(s => s.BallWeight = 5))
            {
                WearAndJoin(game, 2001);
                game.Do("wait 1");
                Assert.False(game.Shown("GamePanel/Skills/ActiveSkills"));
                game.WaitForServer();
                // A default DateTime means SkillReady was never set.
                Assert.Equal(default(System.DateTime), ServerMe(game).SkillReady);
            }
        }

        /// <summary>
        /// A Close clicked right after the hide starts leaves the player hidden on both client and
        /// server.
        /// </summary>
        [Fact]
        public void SkillClicksDuringTheCooldownAreIgnored()
        {
            using (var game = new GameSession(s => s.BallWeight = 100))
            {
                WearAndJoin(game, 2003);
                game.Do("click GamePanel/Skills/ActiveSkills/SwithSkill/Open");
                game.WaitFor(() => game.Shown("SwithSkill/Close"), "hidden");
                game.Do("click GamePanel/Skills/ActiveSkills/SwithSkill/Close");
                game.WaitForServer();
                Assert.True(RoomPlayerMgr.Instance().GetMainRoomPlayer().HideState);
                Assert.NotEqual(0u, ServerMe(game).HideBuff);
            }
        }

        /// <summary>
        /// A surprise raises 100 to 110, a spike bursts the ball into five with the weight kept,
        /// and a piece that eats two more surprises becomes the main ball.
        /// </summary>
        [Fact]
        public void SurpriseGrowsSpikeBurstsAndHeavierPieceBecomesMain()
        {
            using (var game = new GameSession(s => s.BallWeight = 100))
            {
                game.GuestLogin();
                game.Do("click one/JoinRoom");
                // Waits until the client has drawn the first surprise the server holds.
                game.WaitFor(() => MainBall() != null && SurpriseMgr.Instance().GetSurprise(game.Server.Rooms.Single().Surprises.Keys.First()) != null, "the match with surprises");
                var room = game.Server.Rooms.Single();
                MainRoomPlayer me = RoomPlayerMgr.Instance().GetMainRoomPlayer();
                // Ids come from the server room, and the client's objects are looked up by the
                // same ids.
                ushort surprise = room.Surprises.Keys.First(), spike = room.Needlings.Keys.First();
                MainBall().transform.position = SurpriseMgr.Instance().GetSurprise(surprise).transform.position;
                // The server drops the eaten surprise; the client weight is 110 plus any pellets.
                game.WaitFor(() => !room.Surprises.ContainsKey(surprise) && MainBall().GetWeight() == 110 + ServerMe(game).EatNum, "the surprise eaten");
                MainBall().transform.position = SkinNeedlingMgr.Instance().GetSkinNeeding(spike).transform.position;
                game.WaitFor(() => me.GetPlayers().Count == 5, "the spike burst");
                Assert.Equal(5, ServerMe(game).Balls.Count);
                Assert.Equal(110u + ServerMe(game).EatNum, ServerMe(game).Weight);
                // The pieces are about equal (the main ball keeps what the split leaves over, and may eat pellets meanwhile);
                // one eating two surprises outweighs the main ball by 30% and becomes the main ball.
                ushort piece = me.GetPlayers().First(id => id != me.MainBallID);
                // ToList copies the two keys first, because eating each surprise removes it from
                // the dictionary being looped over.
                foreach (ushort next in room.Surprises.Keys.Take(2).ToList())
                {
                    RoomBallMgr.Instance().GetRoomBall(piece).transform.position = SurpriseMgr.Instance().GetSurprise(next).transform.position;
                    game.WaitFor(() => !room.Surprises.ContainsKey(next), "the surprise eaten");
                }
                game.WaitFor(() => me.MainBallID == piece, "the main-ball switch");
            }
        }
    }
}
