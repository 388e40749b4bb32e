/*
 * Tests of the skin shop and gold top-up: the tabs' card lists, buying directly and through the
 * mall, discounts and ended sales, timed skins, equipping, and top-ups that fail or are paid.
 * Cards are found by the text of their Name child because the shop's cards share one object name.
 * Tests needing more gold or owned skins edit the server role after a first login, then Boot and
 * log in again so the client reloads it. The top-up test swaps the pay SDK's private static
 * instance by reflection for PaidSdk, which marks each order paid on the server before answering,
 * and writes null back in a finally block.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        const string Cards = "PiFuPanel/Scroll View/Viewport/Content";

        /// <summary>The pay platform's part in a test: every purchase is paid (the stand-in itself never pays).</summary>
        class PaidSdk : PublicSdkManager
        {
            /// <summary>
            /// Set by the test to the session's server, where each bought order is recorded as
            /// paid.
            /// </summary>
            public GameServer.Server Server;

            public override void Buy(string platformid, string orderid, int chargeid, string ext, string payType, BuyCallBack cb)
            {
                // Orders is kept on the base manager; the unpaid top-up test reads it to count pay
                // calls.
                Orders.Add(orderid);
                // Marking the order paid is what makes the server accept the later charge report
                // and add the gold.
                Server.PaidOrders.Add(orderid);
                // The answer is handed to SdkAnswerRunner rather than given inside Buy.
                SdkAnswerRunner.Post(() =>
                {
                    // With a callback the order is answered with PAID and a receipt; without one
                    // it goes through OSInterface's buy-complete message.
                    if (cb != null) cb(orderid, PayResult.PAID, "receipt-" + orderid);
                    else OSInterface.OnOsCallback(OSMsgType.OSMsgType_BuyResultComplete, orderid, "receipt-" + orderid);
                });
            }
        }

        static void SetSdk(PublicSdkManager sdk)
        {
            // The field is static, so SetValue takes null as the target; passing null as sdk
            // clears the instance.
            typeof(PublicSdkManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, sdk);
        }

        static bool ShowsNotice(int id)
        {
            // Searches the text dump of the whole scene for a text attribute equal to the notice's
            // content, so it matches only the whole string.
            return Player.Show("").Contains("text=\"" + Singleton<ProtoManager>.instance.ProtoNoticeTable.get(id).content + "\"");
        }

        static GameServer.Role Me(GameSession game)
        {
            return game.Server.Roles.Single();
        }

        static string[] CardNames()
        {
            Transform content = Player.FindObject(Cards).transform;
            // Only active cards count, in child order, so a tab that hides the others' cards lists
            // just its own.
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i)).Where(t => t.gameObject.activeSelf)
                .Select(t => t.Find("Name").GetComponent<Text>().text).ToArray();
        }

        /// <summary>The shown card with this name (the cards share one object name).</summary>
        static Transform Card(string name)
        {
            Transform content = Player.FindObject(Cards).transform;
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
                .First(t => t.gameObject.activeSelf && t.Find("Name").GetComponent<Text>().text == name);
        }

        /// <summary>Clicks the buy button of the card with this name.</summary>
        static void ClickCard(GameSession game, string name)
        {
            Player.Click(Card(name).Find("Button").gameObject);
            // One frame so the click's panel or notice appears before the caller checks for it.
            game.Player.Frame();
        }

        static void OpenShop(GameSession game)
        {
            game.Do("click MainPanel/ButtonShop");
            game.WaitFor(() => game.Shown(Cards), "the skin shop");
        }

        [Fact]
        public void SkinTabsListTheirSkins()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OpenShop(game);
                Assert.Contains("Ocean Ball", CardNames());
                game.Do("click PiFuPanel/BaoZi");
                // Each tab lists only its own skins: one card in each of these two tabs.
                Assert.Equal(new[] { "Star Spore" }, CardNames());
                game.Do("click PiFuPanel/CanYing");
                Assert.Equal(new[] { "Comet Trail" }, CardNames());
            }
        }

        [Fact]
        public void SkinIsBoughtDirectAndFromTheMall()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                // Gold is raised on the server and takes effect only after the reboot and second
                // login below.
                Me(game).Gold = 300;
                game.Boot();
                game.GuestLogin();
                game.WaitFor(() => AccountInfoMgr.Instance().Gold == 300, "the gold");
                OpenShop(game);

                game.Do("click PiFuPanel/BaoZi");
                ClickCard(game, "Star Spore");
                game.Do("click ChildPifuPanel/TypeNotBuyContainer/Buy");
                // The confirm panel shows notice 7002's text before the purchase is sent.
                Assert.Equal(Singleton<ProtoManager>.instance.ProtoNoticeTable.get(7002).content, game.TextAt("SurePanel/bg/Text"));
                game.Do("click SurePanel/ButtonOK");
                game.WaitFor(() => game.Shown("ChildPifuPanel/TypeBuyContainer/ButtonUse"), "the bought skin");
                Assert.Contains(1020, Me(game).Skins);
                // From 300 to 200: Star Spore costs 100.
                Assert.Equal("200", game.TextAt("ExtendPanel/MoneyInfo/Gold/Text"));
                Assert.Contains("text=\"Purchase complete: the skin is yours.\"", Player.Show(""));
                game.Do("click ChildPifuPanel/ButtonClose");

                // The festival ball is sold only through the mall, today.
                game.Do("click PiFuPanel/GuangHuan");
                ClickCard(game, "Festival Ball");
                game.Do("click ChildPifuPanel/TypeNotBuyContainer/Buy");
                game.Do("click SurePanel/ButtonOK");
                game.WaitFor(() => AccountInfoMgr.Instance().IsHasSkin(1030), "the mall skin");
                Assert.Contains(1030, Me(game).Skins);
                // From 200 to 50: the mall sale took 150, on the server and on screen.
                Assert.Equal(50, Me(game).Gold);
                Assert.Equal("50", game.TextAt("ExtendPanel/MoneyInfo/Gold/Text"));
            }
        }

        [Fact]
        public void MallDiscountIsPaidAndAnEndedSaleIsOutOfPrint()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                Me(game).Gold = 200;
                game.Boot();
                game.GuestLogin();
                game.WaitFor(() => AccountInfoMgr.Instance().Gold == 200, "the gold");
                OpenShop(game);
                // Spring Ball's sale has ended: its out-of-print mark shows and its buy button is
                // hidden.
                Assert.True(Card("Spring Ball").Find("OutPrintCtrl").gameObject.activeSelf);
                Assert.False(Card("Spring Ball").Find("Button").gameObject.activeSelf);
                // Ocean Ball's card shows the discounted price, 150.
                Assert.Equal("150", Card("Ocean Ball").Find("DiscountCtrl/Text").GetComponent<Text>().text);

                ClickCard(game, "Ocean Ball");
                Assert.Equal("150", game.TextAt("ChildPifuPanel/TypeNotBuyContainer/Buy/Price"));
                game.Do("click ChildPifuPanel/TypeNotBuyContainer/Buy");
                game.Do("click SurePanel/ButtonOK");
                game.WaitFor(() => AccountInfoMgr.Instance().IsHasSkin(1002), "the discounted skin");
                // From 200 to 50: the discounted 150 is what is charged.
                Assert.Equal(50, Me(game).Gold);
            }
        }

        [Fact]
        public void TimedSkinCountsDownAndIsTakenAwayWhenItsTimeIsUp()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                // The shop lists no timed skin: the 7-day Ocean Ball comes as a mail's item (10000 + skin), and the Ocean Ball's card shows its time left.
                MailAndSettingsTests.OpenExtend(game, "ButtonExtend1");
                game.Server.Mail("A gift", 11102);
                // The gift makes two mails out of the mailbox's limit of 100.
                game.WaitFor(() => game.TextAt("MailPanel/bg/TextCount") == "2/100", "the gift's mail");
                game.Do("click MailPanel/bg/OpenAllMail");
                game.WaitFor(() => AccountInfoMgr.Instance().IsHasSkin(1102), "the timed skin");
                // The server clock runs one day ahead, and the reboot makes the client load the
                // skin's time from it.
                game.Server.ClockAhead = 86400;
                game.Boot();
                game.GuestLogin();
                game.WaitForAnswers();
                OpenShop(game);
                // Seven days minus the one that passed leave six days, 6 × 1440 = 8640 minutes, on
                // the Ocean Ball card.
                Assert.Equal("8640分钟", Card("Ocean Ball").Find("LifeTime").GetComponent<Text>().text);

                // Moving the clock to the end of the seven days takes the skin away without
                // another login.
                game.Server.ClockAhead = 7 * 86400;
                game.WaitFor(() => !AccountInfoMgr.Instance().IsHasSkin(1102), "the skin taken away");
                Assert.DoesNotContain(1102, Me(game).Skins);
            }
        }

        [Fact]
        public void TooLittleMoneyShowsItsNoticeAndSendsNothing()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OpenShop(game);
                ClickCard(game, "Ocean Ball");
                // Start gold 100 is below Ocean Ball's price, so notice 102 shows and the detail
                // does not open.
                Assert.True(ShowsNotice(102));
                Assert.False(game.Shown("ChildPifuPanel"));
                // Waiting for any answers before checking shows no purchase reached the server.
                game.WaitForAnswers();
                Assert.DoesNotContain(1002, Me(game).Skins);
                Assert.Equal(100, Me(game).Gold);
            }
        }

        [Fact]
        public void SkinIsEquippedAndTakenOff()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OpenShop(game);
                game.Do("click PiFuPanel/BaoZi");
                ClickCard(game, "Star Spore");
                game.Do("click ChildPifuPanel/TypeNotBuyContainer/Buy");
                game.Do("click SurePanel/ButtonOK");
                game.WaitFor(() => game.Shown("ChildPifuPanel/TypeBuyContainer/ButtonUse"), "the bought skin");

                game.Do("click ChildPifuPanel/TypeBuyContainer/ButtonUse");
                game.WaitFor(() => AccountInfoMgr.Instance().IsUsedSkin(1020), "the skin in use");
                Assert.Contains(1020, Me(game).UsedSkins);

                // After the BaoZi tab the first child is the Star Spore card, and clicking it
                // opens the owned skin's detail again.
                Player.Click(Player.FindObject(Cards).transform.GetChild(0).gameObject);
                game.Player.Frame();
                game.Do("click ChildPifuPanel/TypeBuyContainer/ButtonUnUse");
                game.WaitFor(() => !AccountInfoMgr.Instance().IsUsedSkin(1020), "the skin taken off");
                Assert.DoesNotContain(1020, Me(game).UsedSkins);
            }
        }

        [Fact]
        public void EquippedSkinShowsOnItsCardAtOnceAndReplacesTheOneOfItsKind()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                Me(game).Skins.Add(1002);
                game.Boot();
                game.GuestLogin();
                game.WaitFor(() => AccountInfoMgr.Instance().IsHasSkin(1002), "the skin");
                OpenShop(game);
                Transform content = Player.FindObject(Cards).transform;
                // The card is held before the click so its UseFlag can be checked without
                // reopening the shop.
                Transform card = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i)).First(t => t.gameObject.activeSelf && t.Find("Name").GetComponent<Text>().text == "Ocean Ball");
                Player.Click(card.gameObject);
                game.WaitFor(() => game.Shown("ChildPifuPanel/TypeEvolutionContainer /ButtonUse"), "the skin's detail");
                game.Do("click ChildPifuPanel/TypeEvolutionContainer /ButtonUse");
                game.WaitFor(() => AccountInfoMgr.Instance().IsUsedSkin(1002), "the skin in use");
                // The card's used mark turns on as soon as the skin is in use, without refreshing
                // the shop.
                Assert.True(card.Find("UseFlag").gameObject.activeSelf);
                // Only 1002 is in use on the server; it replaces any other skin of its kind.
                Assert.Equal(new[] { 1002 }, Me(game).UsedSkins);
            }
        }

        [Fact]
        public void UnpaidTopUpFailsAndPaidTopUpBringsTheDiamonds()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/MoneyInfo/Gold/AddButton");
                game.Do("click BuyGoldContainer(Clone)#2/Button");
                // Notice 8004 is the failed purchase; the unpaid order leaves the gold unchanged.
                game.WaitFor(() => ShowsNotice(8004), "the failed purchase");
                // The private charge id field holds 2 after this button, read by reflection.
                Assert.Equal((ushort)2, typeof(ServerMsgMgr).GetField("m_uChargeID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ServerMsgMgr.Instance()));
                // The pay panel's private message field is filled once the pay page answers.
                game.WaitFor(() => !string.IsNullOrEmpty((string)typeof(BuyGoldPanel).GetField("m_msg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BuyGoldPanel.Instance())), "the pay page's answer");
                game.WaitForAnswers();
                // The self package pays through the web path alone: one call of the pay SDK, one notice.
                Assert.Single(PublicSdkManager.Instance.Orders);
                // Splitting on the notice text gives two pieces when the text occurs once, so
                // exactly one failure notice shows.
                Assert.Equal(2, Player.Show("").Split(new[] { "text=\"" + Singleton<ProtoManager>.instance.ProtoNoticeTable.get(8004).content + "\"" }, System.StringSplitOptions.None).Length);
                Assert.Equal(100, Me(game).Gold);
                Assert.Equal("100", game.TextAt("MainPanel/MoneyInfo/Gold/Text"));
                // A report of the unpaid order as paid brings nothing.
                ServerMsgMgr.Instance().RequestChargetoServer(new ChargeOrder { orderid = Me(game).Orders.Single() }, "forged");
                game.WaitForAnswers();
                Assert.Equal(100, Me(game).Gold);

                // The paid top-up goes through the platform build's SDK path, which keeps the order for the pay answer.
                ThirdInterFace.Instance().SelfPackage = false;
                SetSdk(new PaidSdk { Server = game.Server });
                try
                {
                    game.Do("click BuyGoldContainer(Clone)/Button");
                    // 100 becomes 160 on the server, then on screen.
                    game.WaitFor(() => Me(game).Gold == 160, "the diamonds");
                    game.WaitFor(() => AccountInfoMgr.Instance().Gold == 160, "the diamonds on screen");
                    // The paid top-up sets the counter that LoginWith seeds in the first top-up
                    // reward test.
                    Assert.Equal(1, Me(game).Num[1005]);
                }
                finally { SetSdk(null); }
            }
        }
    }
}
