/*
 * Tests of the rank lists, the charm gift ranking and gift sending, driven through the client UI
 * and through raw protocol messages sent by other players. Each test logs in as guest, then adds
 * one or two OtherPlayer roles to the same server and either sets values on their server roles or
 * sends messages as them. The results are then checked in the UI, in server state or in the
 * messages returned. Several UI paths are shortened to their last segments once the full panel
 * path has been used.
 */
using System.Collections.Generic;
using System.Linq;
using msg_class;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    public class RankTests
    {
        static List<string> Notices()
        {
            // Collects the text of every Notice component under the UI camera, reading each one's
            // child named Text.
            return UICamera.Instance().GetComponentsInChildren<Notice>().Select(n => n.transform.Find("Text").GetComponent<Text>().text).ToList();
        }

        static ulong MyId(GameSession game, OtherPlayer other)
        {
            // Picks the single role that is not the other player, so it needs exactly two roles on
            // the server.
            return game.Server.Roles.Single(r => r.Id != other.Id).Id;
        }

        /// <summary>Opens the other player's profile from the find-friend panel, then its charm tab.</summary>
        static void OtherCharm(GameSession game, OtherPlayer other)
        {
            game.Do("click MainPanel/ButtonRelation");
            game.Do("click RelationPanel/ButtonFindFriend");
            game.Do("type RelationFindFriendPanel/BackImage/InputField " + other.Name);
            game.Do("click BackImage/InputField/BtnSearch");
            game.WaitFor(() => game.Shown("BackImage/PlayerIcon"), "the found player");
            game.Do("click BackImage/PlayerIcon");
            game.WaitFor(() => game.Shown("RankInfoPanel/one/Select/ToggleCharm"), "the profile");
            game.Do("click RankInfoPanel/one/Select/ToggleCharm");
        }

        [Fact]
        public void H1_TheRankListsShowEveryRole()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = new OtherPlayer(game.Server, "other-guest");
                // Giving the other role a grade of 3 puts it ahead of the own guest role, so it is
                // the first row checked below.
                game.Server.Roles.Single(r => r.Id == other.Id).Num[2005] = 3;
                game.Do("click MainPanel/ButtonRank");
                game.WaitFor(() => game.Shown("RankPanel/one/Scroll View/Viewport/Content/Template(Clone)/Name"), "the grade list");
                Assert.Equal(other.Name, game.TextAt("Content/Template(Clone)/Name"));
                // Both roles, the own and the other, appear as rank items.
                Assert.Equal(2, RankPanel.Instance().transform.Find("one/Scroll View/Viewport/Content").GetComponentsInChildren<RankItem>().Length);
                // Clicking another role's row opens its profile.
                game.Do("click Content/Template(Clone)");
                game.WaitFor(() => game.Shown("RankInfoPanel/one/RankPersonPanel(Clone)"), "the profile");
                Assert.Equal(other.Name, game.TextAt("RankPersonPanel(Clone)/Name"));
            }
        }

        static bool On(string path)
        {
            return Player.FindObject(path).GetComponent<Toggle>().isOn;
        }

        [Fact]
        public void H1_H2_TabRowsHaveOneTabOnAndTheGiftRankingDrawsOneBoard()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/ButtonRank");
                game.Do("click RankPanel/one/CtrlRank/Toggle1");
                // Turning Toggle1 on turns Toggle0 off, and turning Toggle0 back on turns Toggle1
                // off, so the row holds one active tab.
                Assert.False(On("RankPanel/one/CtrlRank/Toggle0"));
                game.Do("click RankPanel/one/CtrlRank/Toggle0");
                Assert.True(On("RankPanel/one/CtrlRank/Toggle0"));
                Assert.False(On("RankPanel/one/CtrlRank/Toggle1"));
                // Reopened on the score ranking after its total tab, the daily tab is on with its gain column.
                game.Do("click RankPanel/one/CtrlRank/Toggle1");
                game.Do("click RankPanel/one/CtrlChild/Child2");
                game.Do("click RankPanel/ButtonBack");
                game.Do("click MainPanel/ButtonRank");
                // After reopening, the child tabs are back on Child0, not on the Child2 chosen
                // before closing.
                Assert.True(On("RankPanel/one/CtrlChild/Child0"));
                // The daily tab shows the DataText column and hides Total.
                Assert.True(game.Shown("RankPanel/one/Title/DataText"));
                Assert.False(game.Shown("RankPanel/one/Title/Total"));
                game.Do("click RankPanel/ButtonBack");
                game.Do("click MainPanel/ButtonCharm");
                // The gift ranking opens on last week's board and does not draw this week's.
                Assert.True(game.Shown("GiftRankingPanel/Subject/CharmLastWeek(Clone)"));
                Assert.False(game.Shown("GiftRankingPanel/Subject/CharmThisWeek(Clone)"));
            }
        }

        [Fact]
        public void H1_TheServerListsEachPeriodAndRefusesNamesWithFittingCodes()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = new OtherPlayer(game.Server, "other-guest");
                GameServer.Role role = game.Server.Roles.Single(r => r.Id == other.Id);
                // Unix seconds as uint, the type the log's gametime field takes.
                uint now = (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                role.Logs.Add(new gamelog { eat = 5, gametime = now });
                // This log is 8 days old, so it should fall outside both periods queried below.
                role.Logs.Add(new gamelog { eat = 7, gametime = now - 8 * 86400 });
                role.HisGrade = 4;
                foreach (ushort type in new ushort[] { 121, 122 })
                {
                    rank_eatnum_s2c eat = other.Send(new get_rank_c2s.Data { type = type }).OfType<rank_eatnum_s2c>().Single();
                    // Both periods count only the recent log, giving 5 rather than 12.
                    Assert.Equal(5, eat.addnums[eat.roleids.IndexOf(other.Id)]);
                }
                rank_grade_s2c his = other.Send(new get_rank_c2s.Data { type = 112 }).OfType<rank_grade_s2c>().Single();
                // The list answered for type 112 holds only the other role, whose HisGrade of 4 is
                // checked next.
                Assert.Equal(new List<ulong> { other.Id }, his.roleids);
                Assert.Equal(4, his.grades[0]);
                // An empty name is refused with notice 6020.
                Assert.Equal(6020, other.Send(new update_roleinfo_c2s.Data { name = "" }).OfType<notice_value_s2c>().Single().noticeid);
                // A name already held by another role is refused with notice 6021.
                Assert.Equal(6021, other.Send(new update_roleinfo_c2s.Data { name = game.Server.Roles.Single(r => r.Id != other.Id).Name }).OfType<notice_value_s2c>().Single().noticeid);
            }
        }

        [Fact]
        public void H2_H3_H4_SendAGiftThenSeeTheCharmAndTheLeaderboard()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = new OtherPlayer(game.Server, "other-guest");
                OtherCharm(game, other);
                game.Do("click RankCharmPanel(Clone)/Bottom/Give");
                game.WaitFor(() => game.Shown("GiveGiftPanel/Scroll View/Viewport/Content/GiftSingleNode(Clone)"), "the gifts");
                // The own gold is read before the gift so the deduction can be checked.
                int gold = game.Server.Roles.Single(r => r.Id != other.Id).Gold;
                game.Do("click GiftSingleNode(Clone)/Gift");
                game.WaitFor(() => game.Server.Gifts.Count == 1, "the gift");
                Assert.Equal(other.Id, game.Server.Gifts[0].To);
                // The gift clicked costs 10 gold.
                game.WaitFor(() => AccountInfoMgr.Instance().Gold == gold - 10, "the price");
                // That gift raises the receiver's charm from 0 to 1.
                game.WaitFor(() => game.TextAt("RankCharmPanel(Clone)/TitleBK/CharmValue") == "1", "the receiver's charm");
                // The receiver's next heartbeat answer carries exactly one gift notice.
                Assert.Single(other.Send(new http_heart_beat_c2s.Data()).OfType<receive_gift_s2c>());

                game.Do("click GiveGiftPanel/ButtonClose");
                game.Do("click RankInfoPanel/ButtonReturn");
                game.Do("click RelationFindFriendPanel/BackImage/BtnClose");
                game.Do("click RelationPanel/ButtonClose");
                game.Do("click MainPanel/ButtonCharm");
                game.Do("click GiftRankingPanel/TabGroup/ToggleThisWeek");
                // Checks that the row exists before reading its text, and waits until the other
                // player is at its top.
                game.WaitFor(() => game.Shown("Content/Player0/Name") && game.TextAt("Content/Player0/Name") == other.Name, "this week's charm");
                Assert.Equal("1", game.TextAt("Content/Player0/CharmN"));
            }
        }

        [Fact]
        public void H3_TheSecondProfileShowsItsOwnCharm()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer first = new OtherPlayer(game.Server, "first-guest");
                OtherPlayer second = new OtherPlayer(game.Server, "second-guest");
                // A result of 0 means the gift was accepted.
                Assert.Equal(0, second.Send(new send_gift_c2s.Data { playerid = first.Id, giftid = 2, num = 1 }).OfType<send_gift_s2c>().Single().result);
                OtherCharm(game, first);
                // The first player's charm is 5 after one gift of id 2.
                game.WaitFor(() => game.TextAt("RankCharmPanel(Clone)/TitleBK/CharmValue") == "5", "the first player's charm");
                game.Do("click RankInfoPanel/ButtonReturn");
                game.Do("click RelationFindFriendPanel/BackImage/BtnClose");
                game.Do("click RelationPanel/ButtonClose");
                OtherCharm(game, second);
                // The second player received nothing, so the panel must not keep the first
                // profile's value.
                game.WaitFor(() => game.TextAt("RankCharmPanel(Clone)/TitleBK/CharmValue") == "0", "the second player's charm");
            }
        }

        [Fact]
        public void H4_TooLittleMoneyShowsItsNotice()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = new OtherPlayer(game.Server, "other-guest");
                // 5 gold is below the gift's price of 10.
                game.Server.Roles.Single(r => r.Id != other.Id).Gold = 5;
                OtherCharm(game, other);
                game.Do("click RankCharmPanel(Clone)/Bottom/Give");
                game.WaitFor(() => game.Shown("GiftSingleNode(Clone)"), "the gifts");
                game.Do("click GiftSingleNode(Clone)/Gift");
                // The refusal shows notice 102's text, and no gift is recorded on the server.
                game.WaitFor(() => Notices().Contains(NoticeMgr.Instance().GetNoticeString(102)), "the notice");
                Assert.Empty(game.Server.Gifts);
            }
        }

        [Fact]
        public void H5_TheGiftRecord()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = new OtherPlayer(game.Server, "other-guest");
                // The other player gives the own role a gift, so the own charm details list it.
                Assert.Equal(0, other.Send(new send_gift_c2s.Data { playerid = MyId(game, other), giftid = 2, num = 1 }).OfType<send_gift_s2c>().Single().result);
                game.Do("click MainPanel/ButtonInfo");
                game.Do("click AccountInfoPanel/one/Select/ToggleCharm");
                game.Do("click TitleBK/CharmDetails");
                game.WaitFor(() => game.Shown("GiftRecordPanel/Scroll View/Viewport/Content/GiftRecordNode(Clone)/Name")
                    && game.TextAt("GiftRecordNode(Clone)/Name") == other.Name, "the record");
            }
        }

        [Fact]
        public void H2_LastWeekAndHallOfFameShowLastWeeksCharm()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = new OtherPlayer(game.Server, "other-guest");
                ulong me = MyId(game, other);
                Assert.Equal(0, other.Send(new send_gift_c2s.Data { playerid = me, giftid = 2, num = 1 }).OfType<send_gift_s2c>().Single().result);
                // Moving the gift back 7 days (7 × 86400 = 604800 seconds) places it in last week.
                game.Server.Gifts[0].Time -= 7 * 86400;
                string name = game.Server.Roles.Single(r => r.Id == me).Name;
                game.Do("click MainPanel/ButtonCharm");
                // Last week's board now lists the own role first.
                game.WaitFor(() => game.Shown("CharmLastWeek(Clone)/Player0/Name") && game.TextAt("CharmLastWeek(Clone)/Player0/Name") == name, "last week's charm");
                game.Do("click GiftRankingPanel/TabGroup/ToggleHallOfFame");
                game.WaitFor(() => game.Shown("CharmHallOfFame(Clone)/Scroll View/Viewport/Content/CharmHallOfFameNode(Clone)/Name"), "the hall of fame");
                Assert.Equal(name, game.TextAt("CharmHallOfFameNode(Clone)/Name"));
                // The hall of fame shows the same charm of 5 as the gift.
                Assert.Equal("5", game.TextAt("CharmHallOfFameNode(Clone)/CharmValue"));
            }
        }
    }
}
