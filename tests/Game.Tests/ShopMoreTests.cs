/*
 * End-to-end tests of chests, skin and outfit crafting, exchange codes, the first top-up reward
 * and VIP state, each run against a GameSession whose in-process server holds one guest role. Most
 * tests seed that role through LoginWith: it logs in once so the server creates the role, lets the
 * test edit it, then boots and logs in again so the client loads the edited state. Each test
 * drives the UI with game.Do clicks and typing, waits on shown objects or client managers with
 * game.WaitFor, and asserts against both the server's Role and the screen. The Role from Me is
 * read again after actions, so assertions see the server's later changes to it.
 */
using System.Collections.Generic;
using System.Linq;
using msg_class;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    public class ShopMoreTests
    {
        /// <summary>
        /// Single throws unless the server holds exactly one role, so this only works before any
        /// second player logs in.
        /// </summary>
        static GameServer.Role Me(GameSession game)
        {
            return game.Server.Roles.Single();
        }

        static uint Now()
        {
            // Whole Unix seconds, the unit of a box's endtime, so chest times can be set and
            // checked against the current time.
            return (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>Logs in, lets the test change the role on the server, and starts the game again to load it.</summary>
        static GameSession LoginWith(System.Action<GameServer.Role> change)
        {
            // The caller owns the returned session and disposes it; every test here wraps it in a
            // using block.
            GameSession game = new GameSession();
            game.GuestLogin();
            // The first login is what makes the server create the role, so the change can only run
            // after it.
            change(Me(game));
            // Booting again drops what the client loaded at the first login; without it the client
            // would keep the unchanged role.
            game.Boot();
            game.GuestLogin();
            // Waiting for the answers lets the reloaded role reach the client before the test
            // starts clicking.
            game.WaitForAnswers();
            return game;
        }

        [Fact]
        public void ChestsAreCollectedUnlockedAndOpenedForDiamonds()
        {
            using (var game = LoginWith(r =>
            {
                // Start gold is fixed so the gold shown at the end can be compared with the
                // server's value after the diamond opening.
                r.Gold = 100;
                r.Boxes.Add(new box { slot = 0, id = 1, endtime = 0 });
                // An endtime five seconds in the past makes this chest ready at once, which is why
                // ChestItem1 shows State_Complete.
                r.Boxes.Add(new box { slot = 1, id = 3, endtime = Now() - 5 });
                r.Boxes.Add(new box { slot = 2, id = 2, endtime = 0 });
            }))
            {
                // Kept for the whole test: the later checks of Boxes and Gold read this role after
                // the server has changed it.
                GameServer.Role me = Me(game);
                game.Do("click MainPanel/ButtonChest");
                Assert.True(game.Shown("ChestPanel/Chests/ChestItem1/State_Complete"));

                // Collect the ready chest: its high, middle and low counts (box.txt row 3: 2 + 3 + 3) arrive.
                game.Do("click ChestItem1/Button");
                game.WaitFor(() => game.Shown("UIRoot/ShowGetitemPanel"), "the chest rewards");
                // The collected chest's tile is gone and its slot is removed on the server as
                // well.
                Assert.False(game.Shown("ChestPanel/Chests/ChestItem1"));
                Assert.DoesNotContain(me.Boxes, b => b.slot == 1);
                game.Do("click UIRoot/ShowGetitemPanel");

                // Unlock the wood chest: 60 s (boxrule.txt).
                game.Do("click ChestItem0/Button");
                game.Do("click BoxConfirmPanel/StateChest/ButtonUnLock");
                game.WaitFor(() => game.Shown("ChestItem0/State_Opening"), "the unlocking chest");
                // The server sets endtime to its time plus 60 s; since Now() is read after the
                // answer, the value lies at most 60 s ahead, and the lower bound allows up to two
                // seconds of test time, e.g. set at T+60 and read at T+1 gives Now()+59.
                Assert.InRange(me.Boxes.Single(b => b.slot == 0).endtime, Now() + 58, Now() + 60);

                // While it unlocks, another chest offers only opening for diamonds.
                game.Do("click ChestItem2/Button");
                // With one chest already unlocking, the confirm panel hides its unlock state and
                // shows only the opening state.
                Assert.False(game.Shown("BoxConfirmPanel/StateChest"));
                Assert.Equal("1", game.TextAt("BoxConfirmPanel/StateOpening/ButtonCost/TextCost"));
                game.Do("click BoxConfirmPanel/StateOpening/ButtonCost");
                game.WaitFor(() => !game.Shown("ChestPanel/Chests/ChestItem2"), "the chest opened for diamonds");
                // Of the three chests only slot 0, the one still unlocking, is left on the server.
                Assert.Equal(new ushort[] { 0 }, me.Boxes.Select(b => b.slot));
                // Whatever the diamond cost took off, the main panel's gold must match the
                // server's gold.
                Assert.Equal(me.Gold.ToString(), game.TextAt("MainPanel/MoneyInfo/Gold/Text"));
            }
        }
        static itemdata Item(uint id, uint num)
        {
            // A bag entry of num pieces of the item with this protoid, for seeding a role's Items.
            return new itemdata { protoid = id, num = num };
        }

        /// <summary>Opens the detail of the shop card with this name (a tap on the tile) and presses one of its upgrade buttons.</summary>
        static void OpenSkinAndPress(GameSession game, string name, string button)
        {
            // The shop's cards share one object name, so the card is picked by the text of its
            // Name child among active cards.
            Transform content = Player.FindObject("PiFuPanel/Scroll View/Viewport/Content").transform;
            Transform card = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
                .First(t => t.gameObject.activeSelf && t.Find("Name").GetComponent<Text>().text == name);
            Player.Click(card.gameObject);
            string path = "UIRoot/ChildPifuPanel/TypeEvolutionContainer /" + button;
            // One frame for the detail panel to open before its name is read.
            game.Player.Wait(1);
            // Checks the tap opened this skin's detail and not another card's.
            Assert.Equal(name, game.TextAt("ChildPifuPanel/Name"));
            game.WaitFor(() => game.Shown(path), "the skin " + name);
            game.Do("click " + path);
        }

        [Fact]
        public void SkinIsSynthesisedAndEvolvedFromMaterials()
        {
            using (var game = LoginWith(r =>
            {
                // Owning skin 1002 (Ocean Ball) is what allows its evolution later in the test.
                r.Skins.Add(1002);
                // Items are 15, 3 and 3 of 101, 103 and 105; the synthesis takes 10, 2, 2 and the
                // evolution 5, 1, 1, leaving 5, 1, 1 and then 0, 0, 0.
                r.Items.AddRange(new[] { Item(101, 15), Item(103, 3), Item(105, 3) });
            }))
            {
                GameServer.Role me = Me(game);
                game.Do("click MainPanel/ButtonShop");
                game.WaitFor(() => game.Shown("PiFuPanel/Scroll View/Viewport/Content"), "the skin shop");

                // Lava Ball: 10 skin shards, 2 star crystals, 2 upgrade stones (synthesis.txt).
                OpenSkinAndPress(game, "Lava Ball", "ButtonSynthesis");
                game.WaitFor(() => AccountInfoMgr.Instance().IsHasSkin(1003), "the made skin");
                Assert.Contains(1003, me.Skins);
                // The server keeps the item entries in the seeded order, so the counts read 5, 1,
                // 1 for 101, 103 and 105.
                Assert.Equal(new uint[] { 5, 1, 1 }, me.Items.Select(i => i.num));
                Assert.Equal(5, ItemsMgr.Instance().GetItemCount(101));
                game.Do("click ChildPifuPanel/ButtonClose");

                // Ocean Ball becomes Deep Ocean Ball: 5 shards, 1 crystal, 1 stone (evolution.txt).
                OpenSkinAndPress(game, "Ocean Ball", "ButtonUP");
                game.WaitFor(() => AccountInfoMgr.Instance().IsHasSkin(1012), "the evolved skin");
                // Evolution replaces the skin: the client no longer owns 1002 once 1012 arrives.
                Assert.False(AccountInfoMgr.Instance().IsHasSkin(1002));
                Assert.Equal(new uint[] { 0, 0, 0 }, me.Items.Select(i => i.num));
                // The panel's name changes only after the upgrade effect, so the test waits for it
                // instead of reading it at once.
                game.WaitFor(() => game.TextAt("ChildPifuPanel/Name") == "Deep Ocean Ball", "the upgrade effect");
                Assert.Equal("Deep Ocean Ball", game.TextAt("ChildPifuPanel/Name"));
            }
        }
        [Fact]
        public void AnEmptyCodeIsRefusedByTheServerAndACodeIsExchangedOnce()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                GameServer.Role me = Me(game);
                int gold = me.Gold;
                // The first code is read before the exchange; the server starts with three codes,
                // as the count check after the refusal shows.
                string code = game.Server.CdKeys[0];
                game.Do("click MainPanel/ExCtrl/ButtonDown");
                game.Do("click MainPanel/ExCtrl/parent/bg/ButtonExtend3");
                // OK is pressed with the input left empty, which the server refuses with notice
                // 5003.
                game.Do("click ExchangePanel/ButtonOK");
                game.WaitFor(() => UICamera.Instance().GetComponentsInChildren<Notice>().Any(n => n.transform.Find("Text").GetComponent<Text>().text == NoticeMgr.Instance().GetNoticeString(5003)), "the refusal");
                // The refusal consumed no code: all three are still on the server.
                Assert.Equal(3, game.Server.CdKeys.Count);
                // The exchange panel is opened again for the second attempt.
                game.Do("click MainPanel/ExCtrl/parent/bg/ButtonExtend3");

                game.Do("type ExchangePanel/InputField " + code);
                game.Do("click ExchangePanel/ButtonOK");
                // A valid code adds 20 to the gold shown on the main panel.
                game.WaitFor(() => game.TextAt("MainPanel/MoneyInfo/Gold/Text") == (gold + 20).ToString(), "the diamonds of the code");
                // The used code is removed, so it cannot be exchanged a second time.
                Assert.DoesNotContain(code, game.Server.CdKeys);
            }
        }
        [Fact]
        public void FirstTopUpRewardIsClaimedOnce()
        {
            // Seeds the counter that a paid top-up sets to 1, so the first top-up reward can be
            // claimed.
            using (var game = LoginWith(r => r.Num[1005] = 1))
            {
                GameServer.Role me = Me(game);
                game.Do("click MainPanel/ButtonExtend2");
                game.Do("click FirstChargePanel/ButtonGet");
                // State 2 is the claimed state the client reaches after the server's answer.
                game.WaitFor(() => AccountInfoMgr.Instance().m_attr.sFirstChargeState == 2, "the claimed reward");
                // Sorted, because the order in which the server adds the two rewarded outfits is
                // not what is checked.
                Assert.Equal(new ushort[] { 2001, 2003 }, me.Clothes.OrderBy(x => x));
                // One more frame for the main panel to hide the reward button.
                game.Player.Frame();
                Assert.False(game.Shown("MainPanel/ButtonExtend2"));
            }
        }
        [Fact]
        public void VipStateFromTheServerIsKept()
        {
            using (var game = LoginWith(r => r.Num[1009] = 1))
            {
                // Counter 1009 set on the server before the reload comes back as the client's VIP
                // flag.
                Assert.True(AccountInfoMgr.Instance().m_attr.bVIP);
            }
        }
        /// <summary>Taps the outfit card with this name until its detail opens (a card off centre first scrolls the carousel).</summary>
        static void OpenOutfit(GameSession game, string name)
        {
            Transform content = Player.FindObject("ShengYiPanel/Content").transform;
            Transform card = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
                .First(t => t.gameObject.activeSelf && t.Find("Name") != null && t.Find("Name").GetComponent<Text>().text == name);
            // The first tap on an off-centre card only scrolls it to the centre, so it taps up to
            // five times, waiting a frame each time, until the detail shows.
            for (int i = 0; i < 5 && !game.Shown("UIRoot/ChildShengYiPanel"); i++)
            {
                Player.Click(card.gameObject);
                game.Player.Wait(1);
            }
            // If the detail never opened or shows another card, this check fails the test.
            Assert.Equal(name, game.TextAt("ChildShengYiPanel/Name"));
        }

        [Fact]
        public void OutfitsAreWornRemovedEvolvedAndMade()
        {
            using (var game = LoginWith(r =>
            {
                // Outfit 2001 (Wind Cape) is the one worn, taken off and evolved.
                r.Clothes.Add(2001);
                // Counts 15, 3, 3 of 102, 103 and 105: the evolution takes 5, 1, 1 to leave 10, 2,
                // 2, and the Shadow Cloak then takes 3 shards, leaving 7, 2, 2.
                r.Items.AddRange(new[] { Item(102, 15), Item(103, 3), Item(105, 3) });
            }))
            {
                GameServer.Role me = Me(game);
                game.Do("click MainPanel/ButtonShengYi");
                OpenOutfit(game, "Wind Cape");
                game.Do("click ChildShengYiPanel/ButtonUse");
                // Both the server's worn list and the client must show 2001 as worn.
                game.WaitFor(() => me.UsedClothes.Contains(2001) && AccountInfoMgr.Instance().GetUsedClothID() == 2001, "the worn outfit");
                OpenOutfit(game, "Wind Cape");
                game.Do("click ChildShengYiPanel/ButtonUnUse");
                game.WaitFor(() => AccountInfoMgr.Instance().GetUsedClothID() == 0, "the removed outfit");
                Assert.Empty(me.UsedClothes);

                // Wind Cape becomes Storm Cape: 5 outfit shards, 1 crystal, 1 stone (evolution.txt).
                OpenOutfit(game, "Wind Cape");
                game.Do("click ChildShengYiPanel/ButtonEvolution");
                game.WaitFor(() => AccountInfoMgr.Instance().HasClothes(2002), "the evolved outfit");
                // Evolution replaces 2001 with 2002, so only 2002 is left.
                Assert.Equal(new ushort[] { 2002 }, me.Clothes);
                game.WaitFor(() => game.TextAt("ChildShengYiPanel/Name") == "Storm Cape", "the upgrade effect");
                game.Do("click ChildShengYiPanel/ButtonClose");

                // Shadow Cloak is made from 3 outfit shards (synthesis.txt).
                OpenOutfit(game, "Shadow Cloak");
                game.Do("click ChildShengYiPanel/ButtonSynthesis");
                game.WaitFor(() => AccountInfoMgr.Instance().HasClothes(2003), "the made outfit");
                Assert.Equal(new uint[] { 7, 2, 2 }, me.Items.Select(i => i.num));
            }
        }

        [Fact]
        public void BlastArmorIsMadeFromTheShardsOfAFewChests()
        {
            using (var game = LoginWith(r => r.Items.Add(Item(102, 3))))
            {
                game.Do("click MainPanel/ButtonShengYi");
                OpenOutfit(game, "Blast Armor");
                // Three shards of 102 fill the whole requirement, shown as 3/3, which enables the
                // synthesis.
                Assert.Equal("3/3", game.TextAt("ChildShengYiPanel/Item1/Progress"));
                game.Do("click ChildShengYiPanel/ButtonSynthesis");
                game.WaitFor(() => AccountInfoMgr.Instance().HasClothes(2004), "the made outfit");
                Assert.Contains((ushort)2004, Me(game).Clothes);
            }
        }
    }
}
