// Stands in for the game's servers: message boards, teams, share links, gifts and charm answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using msg_class;

namespace GameServer
{
    public class BoardMessage
    {
        public ulong Owner;
        public leavemsg M;
    }

    public class Team
    {
        public ulong Id;
        public string Name;
        public List<teamplayer> Players = new List<teamplayer>();
    }

    public class Gift
    {
        public ulong From, To;
        public int GiftId, Num;
        public uint Charm, Time;
    }

    public partial class Server
    {
        private readonly List<BoardMessage> m_board = new List<BoardMessage>();
        private readonly Dictionary<ulong, HashSet<string>> m_likes = new Dictionary<ulong, HashSet<string>>();
        private readonly Dictionary<ulong, HashSet<ulong>> m_blacks = new Dictionary<ulong, HashSet<ulong>>();
        private readonly List<string> m_complaints = new List<string>();
        private readonly List<Team> m_teams = new List<Team>();
        private readonly Dictionary<ulong, HashSet<ulong>> m_invites = new Dictionary<ulong, HashSet<ulong>>();
        private readonly List<Gift> m_gifts = new List<Gift>();
        private ulong m_nextMessage = 1;

        /// <summary>Gifts sent so far, for checks from outside.</summary>
        public List<Gift> Gifts { get { lock (m_lock) return m_gifts.ToList(); } }

        /// <summary>Teams as they stand, for checks from outside.</summary>
        public List<Team> Teams { get { lock (m_lock) return m_teams.ToList(); } }

        private static HashSet<ulong> SetOf(Dictionary<ulong, HashSet<ulong>> d, ulong id)
        {
            HashSet<ulong> s;
            if (!d.TryGetValue(id, out s)) d[id] = s = new HashSet<ulong>();
            return s;
        }

        private void RegisterSocial()
        {
            #region message boards
            On<get_message_c2s.Data>((c, d) =>
            {
                List<leavemsg> all = m_board.Where(b => b.Owner == d.playerid && Visible(b, c.S.Role.Id)).Select(b => b.M).ToList();
                c.Reply(new get_message_s2c { playerid = d.playerid, total = (ulong)all.Count, messages = all.Skip((int)d.start).Take((int)d.num).ToList() });
            });
            On<write_message_c2s.Data>((c, d) => WriteMessage(c, d.playerid, d.isprivate, d.content, null, null));
            // A reply goes on the board holding the message it answers (playerid names that message's author).
            On<reply_message_c2s.Data>((c, d) =>
            {
                BoardMessage src = m_board.FirstOrDefault(b => b.M.id == d.replyid);
                WriteMessage(c, src != null ? src.Owner : d.playerid, d.isprivate, d.content, src, d);
            });
            On<like_message_c2s.Data>((c, d) =>
            {
                BoardMessage b = m_board.FirstOrDefault(x => x.M.id == d.messageid);
                HashSet<string> mine;
                if (!m_likes.TryGetValue(c.S.Role.Id, out mine)) m_likes[c.S.Role.Id] = mine = new HashSet<string>();
                bool changed = b != null && (d.like ? mine.Add(d.messageid) : mine.Remove(d.messageid));
                if (changed) b.M.likes = d.like ? b.M.likes + 1 : b.M.likes - 1;
                c.Reply(new like_message_s2c { result = b == null ? (short)5003 : (short)0, messageid = d.messageid, like = d.like });
            });
            On<del_message_c2s.Data>((c, d) =>
            {
                BoardMessage b = m_board.FirstOrDefault(x => x.M.id == d.messageid);
                short result = b == null ? (short)5003 : b.Owner != c.S.Role.Id && b.M.playerid != c.S.Role.Id ? (short)5101 : (short)0;
                if (result == 0) m_board.Remove(b);
                c.Reply(new del_message_s2c { result = result, playerid = b == null ? d.playerid : b.Owner, messageid = d.messageid });
            });
            On<del_all_message_c2s.Data>((c, d) =>
            {
                m_board.RemoveAll(b => b.Owner == c.S.Role.Id && b.M.playerid == d.playerid);
                c.Reply(new del_all_message_s2c { result = 0, playerid = d.playerid });
            });
            On<complaint_message_c2s.Data>((c, d) =>
            {
                BoardMessage b = m_board.FirstOrDefault(x => x.M.id == d.messageid);
                short result = b == null ? (short)5003 : b.M.playerid == c.S.Role.Id ? (short)5102 : (short)0;
                if (result == 0) m_complaints.Add(d.messageid);
                c.Reply(new complaint_message_s2c { result = result });
            });
            On<set_black_c2s.Data>((c, d) =>
            {
                bool ok = m_roles.ContainsKey(d.playerid) && d.playerid != c.S.Role.Id;
                if (ok) SetOf(m_blacks, c.S.Role.Id).Add(d.playerid);
                c.Reply(new set_black_s2c { result = ok ? (short)0 : (short)5003 });
            });
            On<replay_panel_c2s.Data>((c, d) =>
            {
                ulong me = c.S.Role.Id;
                List<leavemsg> all = m_board.Where(b => b.M.playerid != me && (b.Owner == me || b.M.replyplayerid == me) && Visible(b, me)).Select(b => b.M).ToList();
                c.Reply(new replay_panel_s2c { total = (ulong)all.Count, messages = all.Skip((int)d.start).Take((int)d.num).ToList() });
            });
            #endregion

            #region teams
            On<team_request_add_c2s.Data>((c, d) =>
            {
                Role me = c.S.Role;
                Team t = EnsureTeam(me);
                short result = 5003;
                foreach (ulong id in d.playerids ?? new List<ulong>())
                {
                    Role r;
                    if (!m_roles.TryGetValue(id, out r) || r == me || t.Players.Any(p => p.playerid == id)) continue;
                    SetOf(m_invites, id).Add(me.Id);
                    Push(id, new team_notice_add_s2c { playerid = me.Id, name = me.Name, icon = (ushort)me.Num[2001], sex = (ushort)me.Num[2002], grade = (ushort)me.Num[2005], star = (ushort)me.Num[2006] });
                    result = 0;
                }
                c.Reply(new team_request_add_s2c { result = result });
            });
            On<team_ask_notice_add_c2s.Data>((c, d) =>
            {
                Role me = c.S.Role;
                bool invited = SetOf(m_invites, me.Id).Remove(d.playerid);
                if (!d.agree) return;
                Team t = TeamOf(d.playerid);
                if (!invited || t == null || t.Players.Count >= GameDefine.TeamMemberNum) { c.Reply(new team_ask_request_s2c { result = 5003, players = new List<teamplayer>() }); return; }
                LeaveTeam(me.Id);
                ushort index = (ushort)Enumerable.Range(0, GameDefine.TeamMemberNum).First(i => t.Players.All(p => p.index != i));
                t.Players.Add(new teamplayer { playerid = me.Id, icon = (ushort)me.Num[2001], sex = (ushort)me.Num[2002], index = index, name = me.Name, roomname = string.Empty });
                team_ask_request_s2c m = new team_ask_request_s2c { result = 0, playerid = me.Id, index = index, teamid = t.Id, teamname = t.Name, players = t.Players.ToList() };
                c.Reply(m);
                foreach (teamplayer p in t.Players.Where(p => p.playerid != me.Id)) Push(p.playerid, m);
            });
            On<team_request_out_c2s.Data>((c, d) =>
            {
                LeaveTeam(c.S.Role.Id);
                c.Reply(new team_request_out_s2c { result = 0 });
            });
            On<team_kick_role_c2s.Data>((c, d) =>
            {
                Team t = TeamOf(c.S.Role.Id);
                teamplayer p = t == null || t.Id != c.S.Role.Id ? null : t.Players.FirstOrDefault(x => x.playerid == d.playerid && x.playerid != t.Id);
                if (p != null)
                {
                    t.Players.Remove(p);
                    Push(p.playerid, new team_kick_other_s2c());
                    foreach (teamplayer o in t.Players.Where(o => o.playerid != t.Id)) Push(o.playerid, new team_request_other_out_s2c { playerid = p.playerid });
                }
                c.Reply(new team_kick_role_s2c { result = p == null ? (short)5003 : (short)0, playerid = d.playerid });
            });
            On<team_chginfo_c2s.Data>((c, d) =>
            {
                Team t = EnsureTeam(c.S.Role);
                t.Players.First(p => p.playerid == c.S.Role.Id).roomname = d.roomname ?? string.Empty;
                team_chginfo_s2c m = new team_chginfo_s2c { teamid = t.Id, teamname = t.Name, players = t.Players.ToList() };
                c.Reply(m);
                foreach (teamplayer p in t.Players.Where(p => p.playerid != c.S.Role.Id)) Push(p.playerid, m);
            });
            #endregion

            On<share_web_c2s.Data>((c, d) => c.Reply(new share_web_s2c { url = "http://share.example/invite?from=" + c.S.Role.Id }));

            #region gifts and charm
            On<send_gift_c2s.Data>((c, d) =>
            {
                Role me = c.S.Role, r;
                string[] row = Table(DataFile("gift.txt")).FirstOrDefault(x => x[0].Trim() == d.giftid.ToString());
                if (!m_roles.TryGetValue(d.playerid, out r) || r == me || row == null || d.num <= 0) { c.Reply(new send_gift_s2c { result = 5003 }); return; }
                int type = int.Parse(row[4]), cost = int.Parse(row[5]) * d.num;
                short key = (short)(type == 2 ? 1002 : type == 3 ? 1003 : 1001);
                if (me.Num[key] < cost) { c.Reply(new send_gift_s2c { result = (short)(type == 2 ? 102 : type == 3 ? 104 : 103) }); return; }
                SetAttrs(c, me, A(key, me.Num[key] - cost));
                Gift g = new Gift { From = me.Id, To = r.Id, GiftId = d.giftid, Num = d.num, Charm = (uint)(int.Parse(row[3]) * d.num), Time = Now() };
                m_gifts.Add(g);
                c.Reply(new send_gift_s2c { result = 0 });
                receive_gift_s2c m = new receive_gift_s2c { playerid = r.Id, fromid = me.Id, icon = (ushort)me.Num[2001], name = me.Name, charm = g.Charm, friendly = g.Charm };
                c.Reply(m);
                Push(r.Id, m);
            });
            On<charm_info_c2s.Data>((c, d) =>
            {
                Role r;
                if (!m_roles.TryGetValue(d.playerid, out r)) return;
                uint week = Week(Now()) - (d.type == 2 ? 1u : 0u);
                List<charmfriend> list = m_gifts.Where(g => g.To == r.Id && (d.type == 0 || Week(g.Time) == week)).GroupBy(g => g.From)
                    .Select(x => Charm(x.Key, (uint)x.Sum(g => g.Charm))).OrderByDescending(x => x.value).Take(10).ToList();
                c.Reply(new charm_info_s2c { playerid = r.Id, type = d.type, charm = (uint)m_gifts.Where(g => g.To == r.Id).Sum(g => g.Charm),
                    friendly = (uint)m_gifts.Where(g => g.To == r.Id && g.From == c.S.Role.Id).Sum(g => g.Charm), list = list });
            });
            On<gift_list_c2s.Data>((c, d) =>
            {
                List<giftrecord> list = m_gifts.Where(g => g.To == c.S.Role.Id).Reverse().Select(g =>
                {
                    charmfriend f = Charm(g.From, 0);
                    return new giftrecord { playerid = g.From, icon = f.icon, name = f.name, time = g.Time, gifts = new List<itemdata> { new itemdata { protoid = (uint)g.GiftId, num = (uint)g.Num } } };
                }).ToList();
                c.Reply(new gift_list_s2c { records = list });
            });
            On<charm_first_rank_c2s.Data>((c, d) =>
            {
                uint week = Week(Now());
                if (d.type == 0) c.Reply(new charm_rank_s2c { list = WeekRank(week).Take(50).ToList() });
                else c.Reply(new charm_first_rank_s2c { frequency = week - 1, list = WeekRank(week - 1).Take(10).ToList() });
            });
            On<charm_third_rank_c2s.Data>((c, d) =>
            {
                uint week = Week(Now());
                List<charmfriend> list = m_gifts.Select(g => Week(g.Time)).Where(w => w < week).Distinct().OrderByDescending(w => w).Select(w =>
                {
                    charmfriend f = WeekRank(w).First();
                    DateTime monday = DateTime.UnixEpoch.AddDays(w * 7.0 - 3);
                    f.year = (ushort)ISOWeek.GetYear(monday);
                    f.week = (ushort)ISOWeek.GetWeekOfYear(monday);
                    return f;
                }).ToList();
                c.Reply(new charm_third_rank_s2c { frequency = week, list = list });
            });
            #endregion
        }

        private static bool Visible(BoardMessage b, ulong viewer)
        {
            return !b.M.isprivate || b.Owner == viewer || b.M.playerid == viewer || (b.M.reply && b.M.replyplayerid == viewer);
        }

        /// <summary>A new message or a reply on owner's board; the owner and the replied author hear of it.</summary>
        private void WriteMessage(Ctx c, ulong owner, bool isprivate, string content, BoardMessage src, reply_message_c2s.Data reply)
        {
            Role me = c.S.Role;
            short result = 0;
            if (!m_roles.ContainsKey(owner) || (reply != null && src == null)) result = 5003;
            else if (SetOf(m_blacks, owner).Contains(me.Id)) result = 5003;
            else if (src != null && src.M.isprivate && src.M.playerid != me.Id && src.Owner != me.Id) result = 5103;
            else if (isprivate && owner != me.Id && me.Gold < 1) result = 102;
            leavemsg m = new leavemsg { id = "m" + (m_nextMessage++), playerid = me.Id, sex = (ushort)me.Num[2002], icon = (ushort)me.Num[2001], name = me.Name,
                date = Now(), isprivate = isprivate, content = content ?? string.Empty, replyname = string.Empty, replycontent = string.Empty };
            if (src != null)
            {
                m.reply = true;
                m.replyprivate = src.M.isprivate;
                m.replyplayerid = src.M.playerid;
                m.replyname = src.M.name;
                m.replycontent = src.M.content;
            }
            if (reply != null)
            {
                if (result == 0) c.Reply(new reply_message_s2c { result = 0, playerid = owner, message = m });
                else c.Reply(new reply_message_s2c { result = result, playerid = owner });
            }
            else c.Reply(new write_message_s2c { result = result, playerid = owner, message = result == 0 ? m : new leavemsg() });
            if (result != 0) return;
            if (isprivate && owner != me.Id) SetAttrs(c, me, A(1002, me.Gold - 1));
            m_board.Insert(0, new BoardMessage { Owner = owner, M = m });
            if (owner != me.Id) Push(owner, new write_message_notice_s2c { message = m });
            if (src != null && src.M.playerid != me.Id && src.M.playerid != owner) Push(src.M.playerid, new replay_notice_s2c { message = m });
        }

        private Team TeamOf(ulong roleId)
        {
            return m_teams.FirstOrDefault(t => t.Players.Any(p => p.playerid == roleId));
        }

        /// <summary>The role's team; a role alone gets a team of its own, led by it (its id is the team's).</summary>
        private Team EnsureTeam(Role r)
        {
            Team t = TeamOf(r.Id);
            if (t != null) return t;
            t = new Team { Id = r.Id, Name = r.Name };
            t.Players.Add(new teamplayer { playerid = r.Id, icon = (ushort)r.Num[2001], sex = (ushort)r.Num[2002], index = 0, name = r.Name, roomname = string.Empty });
            m_teams.Add(t);
            return t;
        }

        /// <summary>A member leaves; when the leader leaves the team is dissolved.</summary>
        private void LeaveTeam(ulong roleId)
        {
            Team t = TeamOf(roleId);
            if (t == null) return;
            t.Players.RemoveAll(p => p.playerid == roleId);
            if (t.Id == roleId) m_teams.Remove(t);
            foreach (teamplayer p in t.Players)
                Push(p.playerid, t.Id == roleId ? (S2C)new team_leader_out_s2c { teamid = t.Id } : new team_request_other_out_s2c { playerid = roleId });
        }

        /// <summary>Weeks since the Monday before the Unix epoch.</summary>
        private static uint Week(uint time) { return (time + 3 * 86400) / (7 * 86400); }

        private charmfriend Charm(ulong roleId, uint value)
        {
            Role r = m_roles[roleId];
            return new charmfriend { playerid = r.Id, icon = (ushort)r.Num[2001], name = r.Name, value = value };
        }

        private IEnumerable<charmfriend> WeekRank(uint week)
        {
            return m_gifts.Where(g => Week(g.Time) == week).GroupBy(g => g.To).Select(x => Charm(x.Key, (uint)x.Sum(g => g.Charm))).OrderByDescending(x => x.value);
        }
    }
}
