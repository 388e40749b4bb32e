/*
 * Social tests run a second player against the same in-process server: OtherPlayer logs in as its
 * own guest over the server's HTTP port and posts protocol frames with no screen, while
 * GameSession drives the real client's UI. OtherPlayer's constructor logs in and keeps the
 * returned auth key, which each later Send hashes with the message id into the request's auth
 * field. The tests cover profiles, following and fans, finding players, message boards with
 * replies and likes, and teams. MyId finds the client's own role as the only server role no
 * OtherPlayer holds, and FreshBoards resets the process-wide board manager before each board test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using LuaFramework;
using msg_class;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>A second player on the same server: a guest client's web requests, without a screen.</summary>
    public sealed class OtherPlayer
    {
        /// <summary>
        /// One HttpClient for every OtherPlayer, shared across tests.
        /// </summary>
        static readonly HttpClient s_http = new HttpClient();
        /// <summary>
        /// Built once on the first Send and then reused: each answer id maps to the S2C type to
        /// decode it into.
        /// </summary>
        static Dictionary<ushort, Type> s_s2c;
        readonly GameServer.Server m_server;
        /// <summary>
        /// The login request is signed with this key; the constructor then replaces it with the key
        /// the login returns.
        /// </summary>
        string m_key = Singleton<ProtoManager>.instance.HttpAuthKey;
        public readonly ulong Id;
        public readonly string Name;

        public OtherPlayer(GameServer.Server server, string guestId)
        {
            m_server = server;
            // Exactly one login answer is expected; Single throws otherwise.
            role_login_s2c login = Send(new role_login_c2s.Data { guestid = guestId, account = "", passwd = "", token = "" }).OfType<role_login_s2c>().Single();
            // Every later request is signed with the key from this answer.
            m_key = login.authkey;
            Id = login.playerid;
            // Read from the server's role, since the login answer is not used for the name.
            Name = server.Roles.Single(r => r.Id == Id).Name;
        }

        /// <summary>Posts one request and returns the answers (with whatever was queued for this player).</summary>
        public List<S2C> Send(C2S d)
        {
            if (s_s2c == null)
                s_s2c = typeof(S2C).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(S2C)) && t.GetField("MSGID") != null)
                    .ToDictionary(t => (ushort)t.GetField("MSGID").GetRawConstantValue());
            // The auth field is the md5 of the current key joined with the message id's text.
            d.auth = Util.md5(m_key + d.msgid);
            byte[] frame = new SocketBuffer().EncodePacketHead(SocketBuffer.Payload(d.msgid, d.ToBytes()));
            // Blocks on .Result until the server answers, so the answers can be decoded right
            // away.
            byte[] a = s_http.PostAsync("http://127.0.0.1:" + m_server.HttpPort + "/", new ByteArrayContent(frame)).Result.Content.ReadAsByteArrayAsync().Result;
            List<S2C> list = new List<S2C>();
            // Each record starts with a two-byte big-endian length counting the bytes after it, so
            // the next record starts at pos + 2 + length; for a length of 10 at pos 0, the payload
            // is bytes 4 to 11 and the next record starts at 12. The loop stops when fewer than 4
            // bytes are left.
            for (int pos = 0; pos + 4 <= a.Length; pos += 2 + ((a[pos] << 8) | a[pos + 1]))
            {
                // The third byte of each record is required to be 0.
                Assert.Equal(0, a[pos + 2]);
                // The payload is the length minus its first two bytes after the head, beginning
                // with the message id.
                byte[] p = a.Skip(pos + 4).Take(((a[pos] << 8) | a[pos + 1]) - 2).ToArray();
                // The payload's first two bytes are the big-endian message id; an id with no S2C
                // type throws.
                S2C m = (S2C)Activator.CreateInstance(s_s2c[(ushort)((p[0] << 8) | p[1])]);
                // Fields are read from offset 2, past the id.
                new ByteBuffer(p, 2).ReadFields(m);
                list.Add(m);
            }
            return list;
        }
    }

    public class SocialTests
    {
        static OtherPlayer Other(GameSession game, string guestId = "other-guest")
        {
            // Each guest id makes one role, so two OtherPlayers in one test need different ids.
            return new OtherPlayer(game.Server, guestId);
        }

        static List<string> Notices()
        {
            // Texts of every Notice shown under the UI camera.
            return UICamera.Instance().GetComponentsInChildren<Notice>().Select(n => n.transform.Find("Text").GetComponent<Text>().text).ToList();
        }

        static void AssertNotice(int id)
        {
            Assert.Contains(NoticeMgr.Instance().GetNoticeString(id), Notices());
        }

        /// <summary>
        /// The boards' manager is a static of the process: a run before this one left its panels' handlers and
        /// its cooldown there, which a fresh start of the game would not have.
        /// </summary>
        static void FreshBoards()
        {
            LeaveMessageMgr.Instance().Reset();
        }

        /// <summary>Hall → friends → find a friend by name → search.</summary>
        static void FindByName(GameSession game, string name)
        {
            game.Do("click MainPanel/ButtonRelation");
            game.Do("click RelationPanel/ButtonFindFriend");
            game.Do("type RelationFindFriendPanel/BackImage/InputField " + name);
            game.Do("click BackImage/InputField/BtnSearch");
        }

        /// <summary>Finds a player by name and opens the profile from the found player's icon.</summary>
        static void ViewByName(GameSession game, string name)
        {
            FindByName(game, name);
            game.WaitFor(() => game.Shown("BackImage/PlayerIcon"), "the found player");
            game.Do("click BackImage/PlayerIcon");
            // Waits for the profile panel the icon opens.
            game.WaitFor(() => game.Shown("RankInfoPanel/one/RankPersonPanel(Clone)"), "the profile");
        }

        [Fact]
        public void E1_ViewAnotherPlayersProfileShowsTheServersRole()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = Other(game);
                // The other player follows the client's role, so the profile's attention count
                // reads 1.
                other.Send(new attention_c2s.Data { playerid = game.Server.Roles.Single(r => r.Id != other.Id).Id });
                ViewByName(game, other.Name);
                Assert.Equal(other.Name, game.TextAt("RankPersonPanel(Clone)/Name"));
                Assert.Equal(other.Id.ToString(), game.TextAt("RankPersonPanel(Clone)/AccountID"));
                Assert.Equal("1", game.TextAt("RankPersonPanel(Clone)/AttentionText"));
                // The profile manager holds the viewed player's id.
                Assert.Equal(other.Id, RankPersonInfoMgr.Instance().PlayerID);
            }
        }

        [Fact]
        public void E1_ClickingYourselfInTheRankListOpensYourOwnProfile()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/ButtonRank");
                game.WaitFor(() => game.Shown("RankPanel/one/Scroll View/Viewport/Content/Template(Clone)"), "the rank list");
                // The only role on the server is the client's, so the first row is the player
                // itself.
                game.Do("click Content/Template(Clone)");
                game.WaitForAnswers();
                Assert.True(game.Shown("UIRoot/AccountInfoPanel"));
                Assert.False(game.Shown("RankInfoPanel"));
                // Clicking oneself opens one's own account panel, and the profile manager's id
                // stays 0.
                Assert.Equal(0ul, RankPersonInfoMgr.Instance().PlayerID);
            }
        }

        [Fact]
        public void E2_FollowThenUnfollowWithCancelKeepsFollowing()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = Other(game);
                ViewByName(game, other.Name);
                game.Do("click RankPersonPanel(Clone)/ButtonCare");
                game.WaitFor(() => game.Shown("RankPersonPanel(Clone)/ButtonCancelCare"), "following");
                // The client's role is the one whose id is not the other's.
                GameServer.Role me = game.Server.Roles.Single(r => r.Id != other.Id);
                Assert.Contains(other.Id, me.Follows);

                game.Do("click RankPersonPanel(Clone)/ButtonCancelCare");
                // Cancelling the confirm must leave the follow on the server and the unfollow
                // button shown.
                game.Do("click SurePanel/ButtonCancel");
                // Waiting for answers shows no unfollow request went out.
                game.WaitForAnswers();
                Assert.Contains(other.Id, me.Follows);
                Assert.True(game.Shown("RankPersonPanel(Clone)/ButtonCancelCare"));

                game.Do("click RankPersonPanel(Clone)/ButtonCancelCare");
                game.Do("click SurePanel/ButtonOK");
                game.WaitFor(() => game.Shown("RankPersonPanel(Clone)/ButtonCare"), "not following");
                Assert.DoesNotContain(other.Id, me.Follows);
            }
        }

        [Fact]
        public void E3_FindAPlayerByNameAndFollow()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = Other(game);
                FindByName(game, other.Name);
                game.WaitFor(() => game.Shown("BackImage/BtnConcern"), "the found player");
                Assert.Equal(other.Name, game.TextAt("BackImage/PlayerName"));
                game.Do("click BackImage/BtnConcern");
                // The other's Fans list gains the client's role when the follow reaches the
                // server.
                game.WaitFor(() => game.Server.Roles.Single(r => r.Id == other.Id).Fans.Count == 1, "the follow");
                Assert.True(game.Shown("BackImage/BtnCancleConcern"));
            }
        }

        [Fact]
        public void E3_AnUnknownNameShowsItsNoticeAndALaterSearchStillWorks()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = Other(game);
                FindByName(game, "nobody");
                // Notice 10011 is the unknown name; the found player's icon stays hidden.
                game.WaitFor(() => Notices().Contains(NoticeMgr.Instance().GetNoticeString(10011)), "the notice");
                Assert.False(game.Shown("BackImage/PlayerIcon"));
                // The panel is still open, so a new name is typed straight into it.
                game.Do("type RelationFindFriendPanel/BackImage/InputField " + other.Name);
                game.Do("click BackImage/InputField/BtnSearch");
                game.WaitFor(() => game.Shown("BackImage/PlayerIcon"), "the found player");
            }
        }

        [Fact]
        public void E2_ANewFanLightsTheRelationButtonsRedDot()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer fan = Other(game);
                // The fan follows the client's role, which queues the new-fan news for the client.
                fan.Send(new attention_c2s.Data { playerid = MyId(game, fan) });
                game.WaitFor(() => RelationshipMgr.Instance().HasNewFans, "the new fan");
                // The red dot is FocusTag's first child, active in the hierarchy.
                game.WaitFor(() => UnityPlayer.Player.FindObject("MainPanel/ButtonRelation/FocusTag").transform.GetChild(0).gameObject.activeInHierarchy, "the red dot");
            }
        }

        [Fact]
        public void E4_FollowingAndFansListsAndTheLocalSearch()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                // Distinct guest ids give two separate roles.
                OtherPlayer fan = Other(game, "fan"), star = Other(game, "star");
                ulong me = game.Server.Roles.Single(r => r.Id != fan.Id && r.Id != star.Id).Id;
                // The fan follows through a request, so the client hears of it.
                fan.Send(new attention_c2s.Data { playerid = me });
                // The star is added straight to the role's follows on the server, with no request.
                game.Server.Roles.Single(r => r.Id == me).Follows.Add(star.Id);
                game.Do("click MainPanel/ButtonRelation");
                game.WaitFor(() => game.Shown("RelationPanel/List/Viewport/Content/RelationItem(Clone)"), "the following list");
                // The following list shows only the star, with a count of 1.
                Assert.Equal(star.Name, game.TextAt("RelationPanel/List/Viewport/Content/RelationItem(Clone)/Name"));
                Assert.Equal("1", game.TextAt("RelationPanel/Select/ToggleFollow/Count"));

                game.Do("click RelationPanel/Select/ToggleFans");
                game.WaitFor(() => game.TextAt("RelationItem(Clone)/Name") == fan.Name, "the fans list");
                Assert.Equal("1", game.TextAt("RelationPanel/Select/ToggleFans/Count"));

                // The local search filters the shown list; no row matches nobody.
                game.Do("type RelationPanel/InputSearch nobody");
                game.Do("click RelationPanel/InputSearch/ButtonSearch");
                game.WaitFor(() => !game.Shown("RelationItem(Clone)"), "the search");
            }
        }

        [Fact]
        public void E4_AFollowedPlayerInATeamShowsInATeam()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer star = Other(game);
                game.Server.Roles.Single(r => r.Id == MyId(game, star)).Follows.Add(star.Id);
                // The star makes a team with nobody invited, which is enough to show it as in a
                // team.
                star.Send(new team_request_add_c2s.Data { playerids = new List<ulong>() });
                game.Do("click MainPanel/ButtonRelation");
                game.WaitFor(() => game.Shown("RelationPanel/List/Viewport/Content/RelationItem(Clone)"), "the following list");
                // The row's state shows the in-team text for a followed player in a team.
                Assert.Equal("组队中", game.TextAt("RelationItem(Clone)/State"));
            }
        }

        [Fact]
        public void E4_AFansRowShowsItsCountsAndTheMutualMark()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer fan = Other(game);
                ulong me = MyId(game, fan);
                fan.Send(new attention_c2s.Data { playerid = me });
                // These two edits make the follow mutual on both roles, which is what shows the
                // mutual mark.
                game.Server.Roles.Single(r => r.Id == me).Follows.Add(fan.Id);
                game.Server.Roles.Single(r => r.Id == fan.Id).Fans.Add(me);
                game.Do("click MainPanel/ButtonRelation");
                game.WaitFor(() => game.Shown("RelationPanel/List/Viewport/Content/RelationItem(Clone)"), "the following list");
                game.Do("click RelationPanel/Select/ToggleFans");
                game.WaitFor(() => game.Shown("RelationItem(Clone)/FansNumber"), "the fans list");
                // Both counts of the fan's row read 1 after these edits.
                Assert.Equal("1 / 1", game.TextAt("RelationItem(Clone)/FansNumber"));
                Assert.True(game.Shown("RelationItem(Clone)/HeadIcon/MutCareMark"));
            }
        }

        [Fact]
        public void E2_UnfollowingFromARowDropsTheRow()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer star = Other(game);
                game.Server.Roles.Single(r => r.Id == MyId(game, star)).Follows.Add(star.Id);
                game.Do("click MainPanel/ButtonRelation");
                game.WaitFor(() => game.Shown("RelationPanel/List/Viewport/Content/RelationItem(Clone)"), "the following list");
                // Unfollowing from the row asks for a confirm first.
                game.Do("click RelationItem(Clone)/BtnMore");
                game.Do("click SurePanel/ButtonOK");
                game.WaitFor(() => !game.Shown("RelationItem(Clone)"), "the row to leave");
                // The following count falls to 0 along with the row.
                Assert.Equal("0", game.TextAt("RelationPanel/Select/ToggleFollow/Count"));
            }
        }

        [Fact]
        public void E5_LeaveAMessageReplyAndLike()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                FreshBoards();
                OtherPlayer other = Other(game);
                ulong me = game.Server.Roles.Single(r => r.Id != other.Id).Id;
                // A result of 0 is the server accepting the message.
                write_message_s2c written = other.Send(new write_message_c2s.Data { playerid = me, content = "hello there" }).OfType<write_message_s2c>().Single();
                Assert.Equal(0, written.result);

                game.Do("click MainPanel/ButtonInfo");
                game.Do("click AccountInfoPanel/one/Select/ToggleMessage");
                game.WaitFor(() => game.Shown("LeaveMessagePanel(Clone)/SV0/Viewport/Content/MessageItem(Clone)/Ctrl1/Text"), "the board");
                Assert.Equal("hello there", game.TextAt("MessageItem(Clone)/Ctrl1/Text"));
                // Liking the message sets its like count to 1.
                game.Do("click MessageItem(Clone)/ToggleFabulous");
                game.WaitFor(() => game.TextAt("MessageItem(Clone)/Text") == "1", "the like");
                // Selecting the message first makes the next send a reply to it.
                game.Do("click SV0/Viewport/Content/MessageItem(Clone)");
                game.Do("type LeaveMessagePanel(Clone)/Operator/InputField thanks");
                game.Do("click LeaveMessagePanel(Clone)/Operator/ButtonSend");
                // The board's count grows to 2 with the reply.
                game.WaitFor(() => game.TextAt("LeaveMessagePanel(Clone)/Count/LabelNum") == "2", "the reply");
                Assert.Equal("thanks", game.TextAt("MessageItem(Clone)/Ctrl2/Text"));
                // The author of the answered message hears of the reply.
                replay_notice_s2c heard = other.Send(new http_heart_beat_c2s.Data()).OfType<replay_notice_s2c>().Single();
                Assert.Equal("thanks", heard.message.content);
            }
        }

        [Fact]
        public void E5_OnYourOwnBoardDeleteRemovesOnlyThatMessage()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                FreshBoards();
                OtherPlayer other = Other(game);
                ulong me = MyId(game, other);
                other.Send(new write_message_c2s.Data { playerid = me, content = "one" });
                other.Send(new write_message_c2s.Data { playerid = me, content = "two" });
                game.Do("click MainPanel/ButtonInfo");
                game.Do("click AccountInfoPanel/one/Select/ToggleMessage");
                game.WaitFor(() => game.Shown("SV0/Viewport/Content/MessageItem(Clone)/MoreOper"), "the board");
                // Option 1 of the message's more menu deletes it.
                game.Do("select SV0/Viewport/Content/MessageItem(Clone)/MoreOper 1");
                game.WaitFor(() => game.TextAt("LeaveMessagePanel(Clone)/Count/LabelNum") == "1", "the deletion");
                // The count is checked again after all answers, so no later answer brings the
                // message back.
                game.WaitForAnswers();
                Assert.Equal("1", game.TextAt("LeaveMessagePanel(Clone)/Count/LabelNum"));
            }
        }

        [Fact]
        public void E5_APublicMessageInsideTheCooldownIsNotSent()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                FreshBoards();
                game.Do("click MainPanel/ButtonInfo");
                game.Do("click AccountInfoPanel/one/Select/ToggleMessage");
                // The board counts as loaded once the manager holds messages for the client's own
                // id.
                game.WaitFor(() => LeaveMessageMgr.Instance().GetPlayerLeaveMessages(AccountInfoMgr.Instance().PlayerID) != null, "the board");
                game.Do("type LeaveMessagePanel(Clone)/Operator/InputField mine");
                game.Do("click LeaveMessagePanel(Clone)/Operator/ButtonSend");
                game.WaitFor(() => game.Shown("MessageItem(Clone)/Ctrl1/Text"), "the message");
                // A second public message inside the cooldown is refused locally.
                game.Do("type LeaveMessagePanel(Clone)/Operator/InputField again");
                game.Do("click LeaveMessagePanel(Clone)/Operator/ButtonSend");
                // Notice 5107 shows at once, without waiting for the server, since the refusal is
                // local.
                AssertNotice(5107);
                game.WaitForAnswers();
                // The count stays at 1: the second message never reached the board.
                Assert.Equal("1", game.TextAt("LeaveMessagePanel(Clone)/Count/LabelNum"));
            }
        }

        [Fact]
        public void E6_RepliesToMe()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                FreshBoards();
                OtherPlayer other = Other(game);
                ulong me = game.Server.Roles.Single(r => r.Id != other.Id).Id;
                other.Send(new write_message_c2s.Data { playerid = me, content = "hi" });
                game.Do("click MainPanel/ButtonInfo");
                game.Do("click AccountInfoPanel/one/Select/ToggleMessage");
                game.Do("click LeaveMessagePanel(Clone)/Count/ButtonViewReply");
                game.WaitFor(() => game.Shown("MessageReplyPanel/one/SV/Viewport/Content/MessageReply(Clone)"), "the replies");
                // A message left by the other on the client's board is listed as a reply to the
                // client.
                Assert.Equal(other.Name, game.TextAt("MessageReply(Clone)/PlayerName"));
                Assert.Equal("hi", game.TextAt("MessageReply(Clone)/Ctrl2/Text"));
                game.Do("click MessageReplyPanel/ButtonClose");
                Assert.False(game.Shown("MessageReplyPanel"));
            }
        }

        [Fact]
        public void E6_ViewingAReplyOpensTheAuthorsBoard()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                FreshBoards();
                OtherPlayer other = Other(game);
                other.Send(new write_message_c2s.Data { playerid = MyId(game, other), content = "hi" });
                // The other writes on its own board, which is what the View button opens.
                other.Send(new write_message_c2s.Data { playerid = other.Id, content = "my own" });
                game.Do("click MainPanel/ButtonInfo");
                game.Do("click AccountInfoPanel/one/Select/ToggleMessage");
                game.Do("click LeaveMessagePanel(Clone)/Count/ButtonViewReply");
                game.WaitFor(() => game.Shown("MessageReply(Clone)/ButtonView"), "the replies");
                // Viewing a reply opens the author's board, not the client's.
                game.Do("click MessageReply(Clone)/ButtonView");
                game.WaitFor(() => game.Shown("RankLeaveMessagePanel(Clone)/SV0/Viewport/Content/MessageItem(Clone)/Ctrl1/Text"), "the author's board");
                Assert.Equal(other.Name + "的留言板", game.TextAt("RankLeaveMessagePanel(Clone)/Count/OwnerName"));
                Assert.Equal("my own", game.TextAt("RankLeaveMessagePanel(Clone)/SV0/Viewport/Content/MessageItem(Clone)/Ctrl1/Text"));
            }
        }

        [Fact]
        public void E5_AnotherPlayersBoardOpensOnEveryVisit()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                FreshBoards();
                OtherPlayer other = Other(game);
                other.Send(new write_message_c2s.Data { playerid = other.Id, content = "my own" });
                // Two visits, since the test is that the board opens again on the second one.
                for (int visit = 0; visit < 2; visit++)
                {
                    ViewByName(game, other.Name);
                    game.Do("click RankInfoPanel/one/Select/ToggleMessage");
                    game.WaitFor(() => game.Shown("RankLeaveMessagePanel(Clone)/SV0/Viewport/Content/MessageItem(Clone)/Ctrl1/Text"), "the board");
                    Assert.Equal(other.Name + "的留言板", game.TextAt("RankLeaveMessagePanel(Clone)/Count/OwnerName"));
                    // These three closes go back to the main panel so the next FindByName starts
                    // from there.
                    game.Do("click RankInfoPanel/ButtonReturn");
                    game.Do("click RelationFindFriendPanel/BackImage/BtnClose");
                    game.Do("click RelationPanel/ButtonClose");
                }
            }
        }

        static ulong MyId(GameSession game, params OtherPlayer[] others)
        {
            // Single throws unless exactly one role is held by none of the given players.
            return game.Server.Roles.Single(r => others.All(o => o.Id != r.Id)).Id;
        }

        [Fact]
        public void E7_FormATeamInviteRenameKickAndLeave()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = Other(game);
                ulong me = MyId(game, other);
                // Following the other puts it among the friends offered for invitation.
                game.Server.Roles.Single(r => r.Id == me).Follows.Add(other.Id);
                game.Do("click MainPanel/one/ButtonModel0");
                game.WaitFor(() => game.Shown("FriendView/Viewport/Content/ButtonInfo(Clone)"), "the friends to invite");
                game.Do("click OrganizePanel/one/bg/ButtonInviteAll");
                team_notice_add_s2c invite = null;
                // Polls the other's heartbeat until the invite arrives; the lambda keeps the first
                // invite it finds.
                game.WaitFor(() => (invite = other.Send(new http_heart_beat_c2s.Data()).OfType<team_notice_add_s2c>().FirstOrDefault()) != null, "the invite");
                Assert.Equal(me, invite.playerid);
                // The other accepts, joining the client's team.
                other.Send(new team_ask_notice_add_c2s.Data { playerid = me, agree = true });
                game.WaitFor(() => game.Shown("TeamBg/PlayerInfo1/PlayerInfo/Name") && game.TextAt("TeamBg/PlayerInfo1/PlayerInfo/Name") == other.Name, "the new member");

                game.Do("click TeamBg/PlayerInfo0/PlayerInfo/InputField/ButtonRank");
                // The server's entry for the client takes the client's room name, then the
                // client's team data shows it too.
                game.WaitFor(() => game.Server.Teams.Single().Players.Single(p => p.playerid == me).roomname == AccountInfoMgr.Instance().RoomName, "the room name");
                game.WaitFor(() => TeamMgr.Instance().GetTeamInfo().dicPlayerInfo[me].strRoomName == AccountInfoMgr.Instance().RoomName, "the team's answer");

                game.Do("click TeamBg/PlayerInfo1/PlayerInfo/ButtonDel");
                game.WaitFor(() => !game.Shown("TeamBg/PlayerInfo1/PlayerInfo"), "the kick");
                Assert.Single(game.Server.Teams.Single().Players);
                // The kicked player receives one kick notice.
                Assert.Single(other.Send(new http_heart_beat_c2s.Data()).OfType<team_kick_other_s2c>());

                game.Do("click OrganizePanel/one/ButtonClose");
                // Closing the team panel leaves the team, and with nobody left the server drops
                // it.
                game.WaitFor(() => game.Server.Teams.Count == 0, "leaving the team");
                Assert.False(game.Shown("OrganizePanel"));
            }
        }

        [Fact]
        public void E8_RefuseThenAcceptATeamInvite()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OtherPlayer other = Other(game);
                ulong me = MyId(game, other);
                // The other makes a team and invites the client.
                other.Send(new team_request_add_c2s.Data { playerids = new List<ulong> { me } });
                game.WaitFor(() => game.Shown("InviteNotice/ButtonCancel"), "the invite");
                game.Do("click InviteNotice/ButtonCancel");
                game.WaitForAnswers();
                // After the refusal the team holds only the other.
                Assert.Single(game.Server.Teams.Single().Players);

                other.Send(new team_request_add_c2s.Data { playerids = new List<ulong> { me } });
                game.WaitFor(() => game.Shown("InviteNotice/ButtonOK"), "the second invite");
                game.Do("click InviteNotice/ButtonOK");
                game.WaitFor(() => game.Shown("OrganizePanel"), "the team panel");
                Assert.Equal(2, game.Server.Teams.Single().Players.Count);
                // The team's id is the other's id, as the team it made.
                Assert.Equal(other.Id, TeamMgr.Instance().GetTeamID());
            }
        }

        [Fact]
        public void E9_TheInviteShareShowsTheServersLink()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/ExCtrl/ButtonDown");
                game.Do("click MainPanel/ExCtrl/parent/bg/ButtonExtend0");
                game.WaitFor(() => game.Shown("SharePanel/InviteShare/TextLink/Text"), "the share link");
                // The link ends with the client's role id; Single holds since no other player
                // logged in.
                Assert.EndsWith("from=" + game.Server.Roles.Single().Id, game.TextAt("SharePanel/InviteShare/TextLink/Text"));
            }
        }
    }
}
