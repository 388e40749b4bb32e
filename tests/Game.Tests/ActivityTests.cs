/*
 * Tests the hall's activities: the activity box, the red envelope exchange and match, and the gift
 * activity with its claimable steps. Each test logs in as a guest, sometimes seeds the server's
 * record for the role directly, drives the panels, then checks both the client managers and the
 * server's records. Me assumes the session holds a single role and fails otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    public class ActivityTests
    {
        static GameServer.Role Me(GameSession game)
        {
            return game.Server.Roles.Single();
        }

        [Fact]
        public void ActivityBoxShowsInTheHallAndOpensOnce()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.WaitFor(() => game.Shown("UIRoot/MainPanel/ButtonActivity"), "the activity box button");
                // Items plus gold before opening; the box must raise this total.
                int bag = Me(game).Items.Sum(x => (int)x.num) + Me(game).Gold;
                game.Do("click UIRoot/MainPanel/ButtonActivity");
                game.WaitFor(() => !game.Shown("UIRoot/MainPanel/ButtonActivity"), "the box to go");
                Assert.True(game.Shown("ShowGetitemPanel/BG/Scroll View/Viewport/Content/UIItem(Clone)"));
                Assert.Empty(AccountInfoMgr.Instance().GetActivityBoxSlotList());
                Assert.True(Me(game).Items.Sum(x => (int)x.num) + Me(game).Gold > bag);
                Assert.Contains(Me(game).Id, game.Server.ActivityBoxOpened);
            }
        }

        [Fact]
        public void RedEnvelopeExchangeSpendsCoinsAndShowsInNewsAndLog()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                // Sets the role's 1004 count to 60 on the server; after a stall costing 50 the
                // balance shows "10" and LeftTimes "1/3".
                Me(game).Num[1004] = 60;
                game.Do("click UIRoot/MainPanel/ButtonExtend3");
                game.WaitFor(() => game.Shown("MyHongBaoPanel/one/Scroll View/Viewport/Content/ButtonExchange(Clone)"), "the exchange stalls");
                UnityEngine.Transform content = Player.FindObject("MyHongBaoPanel/one/Scroll View/Viewport/Content").transform;
                // The stall is picked by its cost text "50" among the active children, not by
                // position.
                Player.Click(Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
                    .First(t => t.gameObject.activeSelf && t.Find("cost").GetComponent<UnityEngine.UI.Text>().text == "50").gameObject);
                game.WaitFor(() => game.TextAt("MyHongBaoPanel/one/LeftTimes") == "1/3", "the exchange");
                Assert.Equal("10", game.TextAt("MyHongBaoPanel/one/HongBaoBi"));
                game.Do("click MyHongBaoPanel/one/ButtonLog");
                // The log row must show the code the server stored for the single exchange.
                game.WaitFor(() => Player.Show("FireChangeRecordPanel").Contains("text=\"" + game.Server.HbExchanges.Single().code + "\""), "the log row");
                game.Do("click MyHongBaoPanel/ButtonClose");
                // Reopening the panel asks for the news, which then holds one entry with
                // exchangermb 5.
                game.Do("click UIRoot/MainPanel/ButtonExtend3");
                game.WaitFor(() => ExchangeHongBaoNewMgr.Instance().GetHBNewsList().Count == 1, "the news");
                Assert.Equal(5, ExchangeHongBaoNewMgr.Instance().GetHBNewsList()[0].exchangermb);
            }
        }

        [Fact]
        public void RedEnvelopeMatchOpensEnvelopesIntoTheBalance()
        {
            // HongBaoSeconds of 1 lets an envelope open soon after entering the match.
            using (var game = new GameSession(s => s.HongBaoSeconds = 1))
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/ButtonFireHall");
                game.WaitFor(() => game.Shown("FireHallMode/EnterPoint0/Button"), "the fire hall");
                game.Do("click FireHallMode/EnterPoint0/Button");
                game.WaitFor(() => AccountInfoMgr.Instance().CurHongBao > 0, "an opened envelope");
                // The server's 1004 count must be at least the client's CurHongBao and at most
                // 1000.
                Assert.InRange(Me(game).Num[1004], (int)AccountInfoMgr.Instance().CurHongBao, 1000);
            }
        }

        [Fact]
        public void GiftActivityClaimsAReachedStepOnce()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                // The server's gift list is private, so it is reached by reflection to add a gift
                // of charm 350 to this role, stamped with the current time.
                var gifts = (List<GameServer.Gift>)typeof(GameServer.Server).GetField("m_gifts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server);
                gifts.Add(new GameServer.Gift { To = Me(game).Id, Charm = 350, Time = (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
                game.Do("click UIRoot/MainPanel/ButtonCharmActivity");
                game.WaitFor(() => game.TextAt("GiftActivityPanel/BackImage/Gifticon/number") == "350", "the contribution");
                Assert.True(game.Shown("GiftActivityPanel/BackImage/GiftBtns/Btn1/canget"));
                int gold = Me(game).Gold;
                game.Do("click GiftActivityPanel/BackImage/GiftBtns/Btn1/icon");
                game.WaitFor(() => game.Shown("GiftActivityPanel/BackImage/GiftBtns/Btn1/hasget"), "the claimed step");
                // Claiming step 1 adds 30 gold, and the server records step 1 as taken.
                Assert.Equal(gold + 30, Me(game).Gold);
                Assert.Equal(new List<uint> { 1 }, game.Server.GiftStepsGot[Me(game).Id]);
            }
        }

        [Fact]
        public void GiftActivityStepBelowItsThresholdSendsNothing()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click UIRoot/MainPanel/ButtonCharmActivity");
                // Waits until the server holds the role's record, so the empty list checked below
                // is not just missing.
                game.WaitFor(() => game.Server.GiftStepsGot.ContainsKey(Me(game).Id), "the activity record");
                game.Do("click GiftActivityPanel/BackImage/GiftBtns/Btn0/icon");
                game.WaitForAnswers();
                Assert.Empty(game.Server.GiftStepsGot[Me(game).Id]);
                Assert.False(game.Shown("GiftActivityPanel/BackImage/GiftBtns/Btn0/hasget"));
                Assert.False(game.Shown("ShowGetitemPanel/BG"));
            }
        }
    }
}
