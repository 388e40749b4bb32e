// Stands in for the game's servers: the in-memory state (accounts, roles, sessions) and the web requests' answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LuaFramework;
using msg_class;

namespace GameServer
{
    public class Account
    {
        public string Name;
        public string Passwd;
        public ulong RoleId;
    }

    /// <summary>A role: attribute numbers (keys below 2000 as int, below 5000 as short) and texts (5000 and up).</summary>
    public class Role
    {
        public ulong Id;
        public string GuestId = string.Empty;
        public string Account = string.Empty;
        public Dictionary<short, int> Num = new Dictionary<short, int>();
        public Dictionary<short, string> Str = new Dictionary<short, string>();
        public List<itemdata> Items = new List<itemdata>();
        public List<int> Skins = new List<int>();
        public List<int> UsedSkins = new List<int>();
        /// <summary>When each owned timed skin (limit_time minutes) was bought.</summary>
        public Dictionary<int, uint> TimerSkins = new Dictionary<int, uint>();
        public List<ushort> Clothes = new List<ushort>();
        public List<ushort> UsedClothes = new List<ushort>();
        public List<mail> Mails = new List<mail>();
        public List<box> Boxes = new List<box>();
        public HashSet<ulong> Follows = new HashSet<ulong>();
        public HashSet<ulong> Fans = new HashSet<ulong>();
        public List<string> Pictures = new List<string>();
        public List<gamelog> Logs = new List<gamelog>();
        public List<string> Orders = new List<string>();
        public uint EatTotal;
        /// <summary>The grade and star that the role's last settled season ended at (0: none yet).</summary>
        public int HisGrade, HisStar;
        /// <summary>The season of the role's last match (0: none yet).</summary>
        public int Season;
        /// <summary>The last season's settlement until its popup is seen (view_grade_match).</summary>
        public new_grade_match_s2c SeasonEnd;

        public string Name { get { return Str[5001]; } set { Str[5001] = value; } }
        public int Money { get { return Num[1001]; } set { Num[1001] = value; } }
        public int Gold { get { return Num[1002]; } set { Num[1002] = value; } }

        public kv Kv(short key)
        {
            kv k = new kv();
            k.key = key;
            if (key >= 5000) k._value_string = Str[key];
            else if (key >= 2000) k._value_short = (short)Num[key];
            else k._value_int = Num[key];
            return k;
        }

        public List<kv> Attrs()
        {
            // 1010 and 1011: how many the role follows and how many follow it.
            return Num.Keys.Concat(Str.Keys).OrderBy(k => k).Select(Kv).Concat(new[] { new kv { key = 1010, _value_int = Follows.Count }, new kv { key = 1011, _value_int = Fans.Count } }).ToList();
        }
    }

    public class Session
    {
        public Role Role;
        public string AuthKey;
        public DateTime Last;
        public bool Kicked;
        public List<S2C> Outbox = new List<S2C>();
    }

    public partial class Server
    {
        public const short LOGIN_GUEST = 0, LOGIN_ACCOUNT = 1, LOGIN_PLATFORM = 2;
        /// <summary>Shown by the server notice screen before login; empty skips it.</summary>
        public string Notice = string.Empty;
        public const string VersionFileName = "qqkp.txt";
        /// <summary>The (blank) package the version file names for an update.</summary>
        public const string PackageName = "game.apk";

        private readonly Dictionary<ulong, Role> m_roles = new Dictionary<ulong, Role>();
        private readonly Dictionary<string, ulong> m_guests = new Dictionary<string, ulong>();
        private readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        private readonly List<Session> m_sessions = new List<Session>();
        private readonly Dictionary<string, KeyValuePair<string, DateTime>> m_sms = new Dictionary<string, KeyValuePair<string, DateTime>>();
        private readonly List<uint> m_queue = new List<uint>();
        private readonly Dictionary<uint, DateTime> m_queuePoll = new Dictionary<uint, DateTime>();
        private readonly Random m_rand = new Random();
        private ulong m_nextRole = 10000, m_nextMail = 1, m_nextOrder = 1;
        private uint m_nextQueue;
        private string m_defaultKey = string.Empty;
        private readonly Dictionary<int, string[]> m_skins = new Dictionary<int, string[]>();

        public static readonly TimeSpan SessionTimeout = TimeSpan.FromSeconds(60);

        /// <summary>A copy of the roles, for checks from outside.</summary>
        public List<Role> Roles { get { lock (m_lock) return m_roles.Values.ToList(); } }

        /// <summary>The last SMS code sent to a phone (also printed on the console).</summary>
        public string SmsCode(string phone)
        {
            lock (m_lock) return m_sms.ContainsKey(phone) ? m_sms[phone].Key : null;
        }

        private static string Md5(string s)
        {
            using (MD5 md = MD5.Create())
                return string.Concat(md.ComputeHash(Encoding.UTF8.GetBytes(s ?? string.Empty)).Select(b => b.ToString("x2")));
        }

        private static List<string[]> Table(string file)
        {
            if (!File.Exists(file)) return new List<string[]>();
            return File.ReadAllLines(file).Where(l => l.Trim().Length > 0).Select(l => l.Split('\t')).ToList();
        }

        private void LoadTables()
        {
            foreach (string[] row in Table(DataFile("defaultdata.txt")))
                if (row.Length > 3 && row[0].Trim() == "6")
                {
                    string[] keys = row[3].Trim().TrimStart('[').TrimEnd(']').Split(',');
                    m_defaultKey = keys[keys.Length - 1].Trim();
                }
            foreach (string[] row in Table(DataFile("skin.txt")))
            {
                int id;
                if (row.Length > 3 && int.TryParse(row[0], out id)) m_skins[id] = row;
            }
        }

        private string VersionFile()
        {
            return "{\"version\":\"" + Version + "\",\"forceupdate\":\"false\",\"apkurl\":\"http://127.0.0.1:" + HttpPort + "/" + PackageName + "\",\"notice\":\"" + Notice.Replace("\\", "\\\\").Replace("\"", "\\\"")
                + "\",\"resmd5\":\"" + string.Concat(MD5.HashData(m_config).Select(b => b.ToString("x2"))) + "\",\"ressize\":\"" + m_config.Length + "\"}";
        }

        #region sessions
        private static readonly HashSet<ushort> s_open = new HashSet<ushort> {
            role_login_c2s.MSGID, role_login_auth_c2s.MSGID, request_smscode_c2s.MSGID, regist_check_account_c2s.MSGID,
            regist_account_c2s.MSGID, reset_passwd_c2s.MSGID, login_outqueque_c2s.MSGID };

        /// <summary>Web requests: the auth is md5(key + msgid), key the session's or, for the login family, the config key.</summary>
        private bool Authorize(Ctx c, C2S d)
        {
            // Every request first expires the sessions past the time-out, so a player who quit shows offline.
            Online();
            c.S = m_sessions.FirstOrDefault(s => Md5(s.AuthKey + d.msgid) == d.auth);
            if (c.S != null)
            {
                c.S.Last = DateTime.UtcNow;
                if (c.S.Kicked) m_sessions.Remove(c.S);
                foreach (S2C m in c.S.Outbox) c.Reply(m);
                c.S.Outbox.Clear();
                return !c.S.Kicked;
            }
            if (s_open.Contains(d.msgid) && Md5(m_defaultKey + d.msgid) == d.auth) return true;
            Console.WriteLine("msg " + d.msgid + ": bad auth");
            return false;
        }

        private Session SessionOf(ulong roleId)
        {
            return m_sessions.FirstOrDefault(s => !s.Kicked && s.Role.Id == roleId);
        }

        /// <summary>Queues a message for a role: sent on its room socket, else with its next web answer.</summary>
        private void Push(ulong roleId, S2C m)
        {
            Session s = SessionOf(roleId);
            if (s != null) s.Outbox.Add(m);
        }

        /// <summary>The operators' scrolling broadcast: every player online gets it with the next web answer.</summary>
        public void Broadcast(string content, int repeat)
        {
            lock (m_lock)
                foreach (Session s in m_sessions.Where(s => !s.Kicked)) s.Outbox.Add(new broadcast_chat_s2c { content = content, repeat = repeat });
        }

        /// <summary>The operators' mail: every role gets it (online ones with the next web answer), with one of an item when protoid is not 0.</summary>
        public void Mail(string content, uint protoid)
        {
            lock (m_lock)
                foreach (Role r in m_roles.Values)
                {
                    mail m = new mail { mailid = m_nextMail++, title = "Mail", content = content, time = Now(), state = 0, items = new List<itemdata>(), deltime = Now() + 30 * 86400 };
                    if (protoid != 0) m.items.Add(new itemdata { protoid = protoid, num = 1 });
                    r.Mails.Add(m);
                    Push(r.Id, new sync_mail_s2c { mails = new List<mail> { ToClient(m) } });
                }
        }

        /// <summary>A stored mail as the client takes it: it reads deltime as the seconds left.</summary>
        private mail ToClient(mail m)
        {
            return new mail { mailid = m.mailid, title = m.title, content = m.content, time = m.time, state = m.state, items = m.items, deltime = m.deltime > Now() ? m.deltime - Now() : 0 };
        }

        private int Online()
        {
            DateTime now = DateTime.UtcNow;
            m_sessions.RemoveAll(s => now - s.Last > SessionTimeout && !InRoom(s.Role.Id));
            foreach (uint q in m_queue.Where(q => now - m_queuePoll[q] > TimeSpan.FromSeconds(10)).ToList()) DropQueue(q);
            return m_sessions.Count(s => !s.Kicked);
        }

        private void DropQueue(uint q)
        {
            m_queue.Remove(q);
            m_queuePoll.Remove(q);
        }

        /// <summary>True when the login may go on; otherwise answers the queue position.</summary>
        private bool Admit(Ctx c, Role r, uint queueid)
        {
            int online = Online();
            if (r != null && SessionOf(r.Id) != null) return true;
            if (queueid != 0 && m_queue.Contains(queueid))
            {
                int pos = m_queue.IndexOf(queueid);
                m_queuePoll[queueid] = DateTime.UtcNow;
                if (online + pos < MaxOnline)
                {
                    DropQueue(queueid);
                    return true;
                }
                c.Reply(new login_queue_s2c { num = online + pos + 1 - MaxOnline, queueid = queueid });
                return false;
            }
            if (online + m_queue.Count < MaxOnline) return true;
            uint id = ++m_nextQueue;
            m_queue.Add(id);
            m_queuePoll[id] = DateTime.UtcNow;
            c.Reply(new login_queue_s2c { num = online + m_queue.Count - MaxOnline, queueid = id });
            return false;
        }
        #endregion

        #region roles
        private Role NewRole(string name)
        {
            Role r = new Role { Id = ++m_nextRole };
            r.Num[1001] = 1000; r.Num[1002] = 100; r.Num[1003] = 0; r.Num[1004] = 0; r.Num[1005] = 0; r.Num[1006] = 0;
            r.Num[1007] = 0; r.Num[1008] = 0; r.Num[1009] = 0;
            r.Num[2001] = 1; r.Num[2002] = 0; r.Num[2003] = 0; r.Num[2004] = 1; r.Num[2005] = 1; r.Num[2006] = 0;
            r.Str[5001] = name ?? "Guest" + r.Id; r.Str[5002] = string.Empty; r.Str[5003] = string.Empty; r.Str[5004] = string.Empty;
            foreach (int id in m_skins.Keys.Where(k => m_skins[k][3].Trim() == "0" && m_skins[k].Length > 9 && m_skins[k][9].Trim() == "1").Take(1))
            {
                r.Skins.Add(id);
                r.UsedSkins.Add(id);
            }
            r.Mails.Add(new mail { mailid = m_nextMail++, title = "Welcome", content = "Welcome to the arena, " + r.Str[5001] + "!", time = Now(), state = 0,
                items = new List<itemdata> { new itemdata { protoid = 1, num = 100 } }, deltime = Now() + 30 * 86400 });
            m_roles[r.Id] = r;
            return r;
        }

        /// <summary>Seconds the server's clock runs ahead of the machine's (a test moves it on).</summary>
        public uint ClockAhead;

        private uint Now() { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockAhead; }

        private Role RoleByName(string name)
        {
            return m_roles.Values.FirstOrDefault(r => r.Name == name);
        }

        /// <summary>Changes attributes and tells the role's client.</summary>
        private void SetAttrs(Ctx c, Role r, params KeyValuePair<short, object>[] changes)
        {
            List<kv> list = new List<kv>();
            foreach (KeyValuePair<short, object> ch in changes)
            {
                if (ch.Value is string) r.Str[ch.Key] = (string)ch.Value;
                else r.Num[ch.Key] = Convert.ToInt32(ch.Value);
                list.Add(r.Kv(ch.Key));
            }
            role_object_up_s2c m = new role_object_up_s2c { attrs = list };
            if (c != null && c.S != null && c.S.Role == r) c.Reply(m);
            else Push(r.Id, m);
        }

        private static KeyValuePair<short, object> A(short key, object v) { return new KeyValuePair<short, object>(key, v); }
        #endregion

        private void RegisterHandlers()
        {
            if (m_handlers.Count > 0) return;
            On<role_login_c2s.Data>(OnRoleLogin);
            On<login_outqueque_c2s.Data>((c, d) => DropQueue(d.queueid));
            On<role_login_auth_c2s.Data>(OnLoginAuth);
            On<role_logout_c2s.Data>((c, d) => { m_sessions.Remove(c.S); c.Reply(new role_logout_s2c { result = 0 }); });
            On<http_heart_beat_c2s.Data>((c, d) => c.Reply(new http_heart_beat_s2c { servertime = Now() }));
            On<request_smscode_c2s.Data>(OnSmsCode);
            On<regist_check_account_c2s.Data>(OnRegistCheck);
            On<regist_account_c2s.Data>(OnRegist);
            On<reset_passwd_c2s.Data>(OnResetPasswd);
            On<change_passwd_c2s.Data>(OnChangePasswd);
            RegisterProfile();
            RegisterRoom();
            RegisterSocial();
            RegisterItems();
            RegisterActivity();
        }

        #region login / account
        private void OnRoleLogin(Ctx c, role_login_c2s.Data d)
        {
            Role r = null;
            string gid = null;
            if (d.logintype == LOGIN_ACCOUNT)
            {
                Account a;
                if (!m_accounts.TryGetValue(d.account ?? string.Empty, out a)) { c.Reply(new role_login_s2c { result = -1 }); return; }
                if (a.Passwd != d.passwd) { c.Reply(new role_login_s2c { result = -2 }); return; }
                r = m_roles[a.RoleId];
            }
            else
            {
                gid = d.logintype == LOGIN_PLATFORM ? "platform:" + d.token : d.guestid;
                if (string.IsNullOrEmpty(gid)) gid = "guest" + (m_nextRole + 1) + "-" + m_rand.Next(100000, 999999);
                ulong id;
                if (m_guests.TryGetValue(gid, out id)) r = m_roles[id];
            }
            // A new guest's role is made once the login is admitted, not for each queued poll.
            if (!Admit(c, r, d.queueid)) return;
            if (r == null)
            {
                r = NewRole(null);
                r.GuestId = gid;
                m_guests[gid] = r.Id;
            }
            foreach (Session old in m_sessions.Where(s => s.Role == r && !s.Kicked))
            {
                old.Kicked = true;
                old.Outbox.Add(new other_login_s2c());
            }
            Session ses = new Session { Role = r, AuthKey = Guid.NewGuid().ToString("N"), Last = DateTime.UtcNow };
            m_sessions.Add(ses);
            c.S = ses;
            PushRow(r);
            c.Reply(new game_serverlist_s2c { servers = ServerNames.Select((n, i) => new server { serverip = "127.0.0.1", port = (ushort)TcpPort, servername = n, servergateid = (ushort)(i + 1) }).ToList() });
            c.Reply(new init_role_s2c { playerid = r.Id, name = r.Name, attrs = r.Attrs() });
            c.Reply(new init_skin_s2c { skins = r.Skins.ToList(), usedskins = r.UsedSkins.ToList() });
            foreach (KeyValuePair<int, uint> t in r.TimerSkins) c.Reply(new up_timerskin_s2c { skinid = t.Key, time = t.Value });
            c.Reply(Mall());
            c.Reply(new init_clothes_s2c { clothes = r.Clothes.ToList(), usedclothes = r.UsedClothes.ToList() });
            c.Reply(new init_items_s2c { items = r.Items.ToList() });
            c.Reply(new init_mail_s2c { mails = r.Mails.Select(ToClient).ToList() });
            c.Reply(new init_box_s2c { boxes = r.Boxes.ToList() });
            SendActivityBox(c, r);
            c.Reply(new http_heart_beat_s2c { servertime = Now() });
            // A role still in a match is offered the way back in (ReLinkPanel).
            Room room = m_rooms.FirstOrDefault(x => x.Players.ContainsKey(r.Id));
            if (room != null) c.Reply(new in_room_s2c { ip = "127.0.0.1", port = (uint)TcpPort, roomtype = (byte)room.Type });
            c.Reply(new role_login_s2c { result = 0, playerid = r.Id, guestid = r.GuestId, authkey = ses.AuthKey });
            c.Reply(new server_notice_s2c { notice = Notice });
        }

        /// <summary>A platform token (the stand-in SDK's token is the platform user itself) answers the user id: 5002 for one token, 5005 for HUAWEI's four keys.</summary>
        private void OnLoginAuth(Ctx c, role_login_auth_c2s.Data d)
        {
            kv token = (d.platform ?? new List<kv>()).FirstOrDefault(k => k.key == 5001);
            if (token == null || string.IsNullOrEmpty(token._value_string)) { c.Reply(new role_login_auth_s2c { result = 1, platform = new List<kv>() }); return; }
            string user = d.channelid + ":" + (d.platform.Count > 1 ? d.platform.First(k => k.key == 5003)._value_string : token._value_string);
            c.Reply(new role_login_auth_s2c { result = 0, platform = new List<kv> { new kv(d.platform.Count > 1 ? (short)5005 : (short)5002, user) } });
        }

        private void OnSmsCode(Ctx c, request_smscode_c2s.Data d)
        {
            string code = m_rand.Next(0, 1000000).ToString("D6");
            m_sms[d.phone] = new KeyValuePair<string, DateTime>(code, DateTime.UtcNow.AddMinutes(10));
            Console.WriteLine("SMS to " + d.phone + ": verification code " + code);
        }

        /// <summary>0 ok, -2 wrong code, -3 expired.</summary>
        private short CheckSms(string phone, string code)
        {
            KeyValuePair<string, DateTime> sms;
            if (!m_sms.TryGetValue(phone ?? string.Empty, out sms) || sms.Key != code) return -2;
            return sms.Value < DateTime.UtcNow ? (short)-3 : (short)0;
        }

        private void OnRegistCheck(Ctx c, regist_check_account_c2s.Data d)
        {
            bool taken = m_accounts.ContainsKey(d.account ?? string.Empty);
            short result;
            if (d.type == 1) result = !taken ? (short)-4 : CheckSms(d.account, d.smscode);
            else if (taken) result = -1;
            else result = string.IsNullOrEmpty(d.smscode) ? (short)0 : CheckSms(d.account, d.smscode);
            c.Reply(new regist_check_account_s2c { result = result });
        }

        private void OnRegist(Ctx c, regist_account_c2s.Data d)
        {
            short result = 0;
            if (string.IsNullOrEmpty(d.account) || m_accounts.ContainsKey(d.account)) result = -1;
            else if (!string.IsNullOrEmpty(d.smscode)) result = CheckSms(d.account, d.smscode);
            if (result == 0)
            {
                ulong id;
                Role r;
                if (!string.IsNullOrEmpty(d.guestid) && m_guests.TryGetValue(d.guestid, out id))
                {
                    r = m_roles[id];
                    m_guests.Remove(d.guestid);
                    r.GuestId = string.Empty;
                }
                else r = NewRole(d.account);
                r.Account = d.account;
                r.Str[5002] = d.account;
                m_accounts[d.account] = new Account { Name = d.account, Passwd = d.passwd, RoleId = r.Id };
                m_sms.Remove(d.account);
            }
            c.Reply(new regist_account_s2c { result = result });
        }

        private void OnResetPasswd(Ctx c, reset_passwd_c2s.Data d)
        {
            Account a;
            short result = m_accounts.TryGetValue(d.account ?? string.Empty, out a) ? CheckSms(d.account, d.smscode) : (short)-1;
            if (result == 0)
            {
                a.Passwd = d.passwd;
                m_sms.Remove(d.account);
            }
            c.Reply(new reset_passwd_s2c { result = result });
        }

        private void OnChangePasswd(Ctx c, change_passwd_c2s.Data d)
        {
            Account a;
            bool ok = m_accounts.TryGetValue(c.S.Role.Account, out a) && a.Passwd == d.oldpasswd;
            if (ok) a.Passwd = d.newpasswd;
            c.Reply(new change_passwd_s2c { result = ok ? (ushort)0 : (ushort)1 });
        }
        #endregion
    }
}
