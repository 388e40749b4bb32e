// Stands in for the game's servers: profile, relations, shop, pay, mail, ranks and chat answers.
using System;
using System.Collections.Generic;
using System.Linq;
using msg_class;

namespace GameServer
{
    public partial class Server
    {
        private void RegisterProfile()
        {
            On<update_roleinfo_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                if (string.IsNullOrWhiteSpace(d.name)) { c.Reply(new notice_value_s2c { noticeid = 6020, values = new List<string>() }); return; }
                if (d.name != r.Name && RoleByName(d.name) != null) { c.Reply(new notice_value_s2c { noticeid = 6021, values = new List<string>() }); return; }
                int cost = d.name != r.Name ? r.Num[1007] : 0;
                if (cost > r.Gold) { c.Reply(new notice_value_s2c { noticeid = 102, values = new List<string>() }); return; }
                SetAttrs(c, r, A(5001, d.name), A(2002, d.sex), A(2003, d.age), A(1002, r.Gold - cost), A(1007, d.name != r.Name ? Math.Max(50, cost * 2) : cost));
            });
            On<set_icon_c2s.Data>((c, d) => SetAttrs(c, c.S.Role, A(2001, d.icon)));
            On<set_signature_c2s.Data>((c, d) => SetAttrs(c, c.S.Role, A(5003, d.signature ?? string.Empty)));
            On<add_picture_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                if (!r.Pictures.Contains(d.picture)) r.Pictures.Insert(0, d.picture);
                c.Reply(new add_picture_s2c { result = 0, playerid = r.Id, pictures = r.Pictures.ToList(), states = r.Pictures.Select(x => (byte)0).ToList() });
            });
            On<del_picture_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                short result = r.Pictures.Remove(d.picture) ? (short)0 : (short)5003;
                c.Reply(new del_picture_s2c { result = result, playerid = r.Id, pictures = r.Pictures.ToList(), states = r.Pictures.Select(x => (byte)0).ToList() });
            });
            On<view_picture_c2s.Data>((c, d) =>
            {
                Role r;
                if (m_roles.TryGetValue(d.playerid, out r))
                    c.Reply(new view_picture_s2c { playerid = r.Id, pictures = r.Pictures.ToList(), states = r.Pictures.Select(x => (byte)0).ToList() });
            });
            On<view_role_c2s.Data>((c, d) =>
            {
                Role r;
                if (!m_roles.TryGetValue(d.playerid, out r)) return;
                List<IGrouping<ushort, gamelog>> byType = r.Logs.GroupBy(g => g.type).OrderBy(g => g.Key).ToList();
                c.Reply(new get_gamedata_s2c { playerid = r.Id, types = byType.Select(g => g.Key).ToList(), times = byType.Select(g => (uint)g.Count()).ToList(),
                    mvps = byType.Select(g => (uint)g.Count(x => x.rank == 1)).ToList(), eatnums = byType.Select(g => (uint)g.Sum(x => x.eat)).ToList(),
                    eatroles = byType.Select(g => (uint)g.Sum(x => x.eatplayer)).ToList(), maxweights = byType.Select(g => g.Max(x => x.weight)).ToList() });
                c.Reply(new get_gameresult_s2c { playerid = r.Id, logs = r.Logs.ToList() });
                c.Reply(new view_role_s2c { playerid = r.Id, name = r.Name, attrs = r.Attrs(), carestate = CareState(c.S.Role, r) });
            });
            // The season was settled with the match (Settlement.cs); the popup seen, it is no longer pending.
            On<view_grade_match_c2s.Data>((c, d) =>
            {
                if (c.S.Role.SeasonEnd == null) return;
                c.S.Role.SeasonEnd = null;
                c.Reply(new view_grade_match_s2c());
            });
            On<get_all_gameresult_c2s.Data>((c, d) =>
                c.Reply(new get_all_gameresult_s2c { logid = d.logid ?? string.Empty, logs = m_roles.Values.SelectMany(r => r.Logs).Where(g => g.gameid == d.logid).OrderBy(g => g.rank).ToList() }));

            On<attention_c2s.Data>((c, d) =>
            {
                Role me = c.S.Role, r;
                short result = !m_roles.TryGetValue(d.playerid, out r) ? (short)5003 : r == me ? (short)10010 : (short)0;
                if (result == 0)
                {
                    me.Follows.Add(r.Id);
                    r.Fans.Add(me.Id);
                    Push(r.Id, new add_fans_s2c());
                }
                c.Reply(new attention_s2c { result = result, playerid = d.playerid, carestate = r == null ? (ushort)0 : CareState(me, r) });
            });
            On<del_attention_c2s.Data>((c, d) =>
            {
                Role me = c.S.Role, r;
                short result = m_roles.TryGetValue(d.playerid, out r) && me.Follows.Remove(r.Id) ? (short)0 : (short)5003;
                if (r != null) r.Fans.Remove(me.Id);
                c.Reply(new del_attention_s2c { result = result, playerid = d.playerid, carestate = r == null ? (ushort)0 : CareState(me, r) });
            });
            On<find_attention_c2s.Data>((c, d) =>
            {
                Role r = RoleByName(d.name);
                if (r == null) { c.Reply(new notice_value_s2c { noticeid = 10011, values = new List<string>() }); return; }
                c.Reply(new find_attention_s2c { list = new List<relation> { Relation(r, c.S.Role) }, carestate = CareState(c.S.Role, r) });
            });
            On<attention_list_c2s.Data>((c, d) =>
            {
                List<relation> all = Relations(c.S.Role.Follows, d.order, c.S.Role);
                c.Reply(new attention_list_s2c { start = d.start, total = (uint)all.Count, list = all.Skip((int)d.start).Take((int)d.num).ToList() });
            });
            On<fans_list_c2s.Data>((c, d) =>
            {
                List<relation> all = Relations(c.S.Role.Fans, d.order, c.S.Role);
                c.Reply(new fans_list_s2c { start = d.start, total = (uint)all.Count, list = all.Skip((int)d.start).Take((int)d.num).ToList() });
            });

            On<buy_skin_c2s.Data>((c, d) => BuySkin(c, d.skinid));
            On<buymall_id_c2s.Data>((c, d) =>
            {
                init_mall_s2c mall = Mall();
                int i = mall.ids.IndexOf((short)d.mallid);
                if (i < 0 || Now() < mall.timestarts[i] || Now() >= mall.timeends[i]) c.Reply(new buymall_id_s2c { result = 7006 });
                else BuySkin(c, mall.itemids[i], mall.moneys[i], (r, result) => c.Reply(new buymall_id_s2c { result = result }));
            });
            On<use_skin_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                if (!r.Skins.Contains(d.skinid)) { c.Reply(new notice_value_s2c { noticeid = 4001, values = new List<string>() }); return; }
                r.UsedSkins.Remove(d.skinid);
                if (d.use) r.UsedSkins.RemoveAll(id => m_skins[id][1] == m_skins[d.skinid][1]);
                if (d.use) r.UsedSkins.Add(d.skinid);
                c.Reply(new use_skin_s2c { skinid = d.skinid, use = d.use });
            });
            On<use_clothes_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                if (!r.Clothes.Contains(d.id)) { c.Reply(new notice_value_s2c { noticeid = 4001, values = new List<string>() }); return; }
                r.UsedClothes.Remove(d.id);
                if (d.use) r.UsedClothes.Add(d.id);
                c.Reply(new use_clothes_s2c { id = d.id, use = d.use });
            });

            On<charge_c2s.Data>((c, d) =>
            {
                string order = "order" + (m_nextOrder++);
                c.S.Role.Orders.Add(order);
                m_orderCharge[order] = d.chargeid;
                c.Reply(new charge_s2c { result = 0, orderid = order });
            });
            // An order the pay side confirmed is credited once with its charge row's diamonds (and extra); any other is refused as unpaid.
            On<chargeserver_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                ushort chargeid;
                if (!m_orderCharge.TryGetValue(d.orderid ?? string.Empty, out chargeid)) { c.Reply(new chargeserver_s2c { result = 5202, orderid = d.orderid }); return; }
                if (!PaidOrders.Contains(d.orderid)) { c.Reply(new chargeserver_s2c { result = 8004, orderid = d.orderid }); return; }
                string[] row = Table(DataFile("charge.txt")).FirstOrDefault(x => x[0] == chargeid.ToString());
                if (r.Orders.Remove(d.orderid) && row != null)
                    SetAttrs(c, r, A(1002, r.Gold + int.Parse(row[3]) + int.Parse(row[4])), A(1005, Math.Max(1, r.Num[1005])));
                c.Reply(new chargeserver_s2c { result = 0, orderid = d.orderid });
            });

            On<op_mail_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                List<byte> states = new List<byte>();
                List<ulong> ids = new List<ulong>();
                foreach (ulong id in d.mailids)
                {
                    mail m = r.Mails.FirstOrDefault(x => x.mailid == id);
                    if (m == null) continue;
                    if (d.op == 0)
                    {
                        foreach (itemdata it in m.items) GiveItem(c, r, it.protoid, it.num);
                        m.items = new List<itemdata>();
                        m.state = 3;
                    }
                    else m.state = d.op == 1 ? (byte)1 : (byte)2;
                    ids.Add(id);
                    states.Add(m.state);
                }
                r.Mails.RemoveAll(m => m.state == 3);
                c.Reply(new op_mail_s2c { mailids = ids, op = d.op, states = states });
            });

            On<get_rank_c2s.Data>((c, d) =>
            {
                if (d.type % 100 / 10 == 1)
                {
                    // Child 2 ("历史赛季"): the grades that the roles' last settled seasons ended at.
                    Func<Role, int> grade = r => d.type % 10 == 2 ? r.HisGrade : r.Num[2005];
                    Func<Role, int> star = r => d.type % 10 == 2 ? r.HisStar : r.Num[2006];
                    List<Role> list = m_roles.Values.Where(r => grade(r) > 0).OrderByDescending(grade).ThenByDescending(star).Take(50).ToList();
                    c.Reply(new rank_grade_s2c { type = d.type, order = d.order, start = 0, roleids = list.Select(r => r.Id).ToList(), iconids = list.Select(r => (ushort)r.Num[2001]).ToList(),
                        names = list.Select(r => r.Name).ToList(), grades = list.Select(r => (ushort)grade(r)).ToList(), stars = list.Select(r => (ushort)star(r)).ToList() });
                }
                else
                {
                    // Child 1 today's food, 2 this week's (from the match log), 3 all of it.
                    Func<gamelog, bool> period = g => d.type % 10 == 1 ? g.gametime / 86400 == Now() / 86400 : Week(g.gametime) == Week(Now());
                    Func<Role, uint> add = r => d.type % 10 == 3 ? r.EatTotal : (uint)r.Logs.Where(period).Sum(g => g.eat);
                    List<Role> list = m_roles.Values.OrderByDescending(add).Take(50).ToList();
                    c.Reply(new rank_eatnum_s2c { type = d.type, order = d.order, start = 0, roleids = list.Select(r => r.Id).ToList(), iconids = list.Select(r => (ushort)r.Num[2001]).ToList(),
                        names = list.Select(r => r.Name).ToList(), addnums = list.Select(r => (ushort)Math.Min(65535u, add(r))).ToList(), totalnums = list.Select(r => (ushort)Math.Min(65535u, r.EatTotal)).ToList() });
                }
            });
            On<moneywar_time_c2s.Data>((c, d) =>
            {
                moneywar_time_s2c m = new moneywar_time_s2c { ids = new List<ushort>(), starttimes = new List<uint>(), endtimes = new List<uint>(), models = new List<ushort>(), actives = new List<bool>() };
                // Survival activities (model 0) from moneywar.txt, then the red-envelope rooms (model 1) from firehall.txt.
                uint day = Now() / 86400 * 86400;
                for (ushort model = 0; model < 2; model++)
                    foreach (string[] row in Table(DataFile(model == 0 ? "moneywar.txt" : "firehall.txt")))
                    {
                        ushort id;
                        // A red-envelope room that is not open is listed as not active.
                        if (!ushort.TryParse(row[0], out id)) continue;
                        m.ids.Add(id);
                        m.starttimes.Add(day + ActivityFrom);
                        m.endtimes.Add(day + ActivityTo);
                        m.models.Add(model);
                        m.actives.Add(model == 0 || row[2].Trim() == "1");
                    }
                c.Reply(m);
            });
        }

        private readonly Dictionary<string, ushort> m_orderCharge = new Dictionary<string, ushort>();
        /// <summary>Orders the pay side confirmed as paid; the pay stand-in confirms none, only a test adds one.</summary>
        public readonly HashSet<string> PaidOrders = new HashSet<string>();

        /// <summary>The pay web's answer to the posted order: respCode 0 and the order for the pay SDK.</summary>
        private byte[] PayAnswer(string form)
        {
            string order = Uri.UnescapeDataString(form.Split('&').Select(f => f.Split('=')).Where(f => f[0] == "myform_action" && f.Length > 1).Select(f => f[1]).FirstOrDefault() ?? string.Empty);
            ushort chargeid;
            lock (m_lock) m_orderCharge.TryGetValue(order, out chargeid);
            return System.Text.Encoding.UTF8.GetBytes("{\"respCode\":\"0\",\"orderid\":\"" + order + "\",\"chargeid\":\"" + chargeid + "\",\"platformid\":\"\"}");
        }

        /// <summary>0 not following, 1 following, 2 following each other.</summary>
        private static ushort CareState(Role me, Role r)
        {
            if (!me.Follows.Contains(r.Id)) return 0;
            return r.Follows.Contains(me.Id) ? (ushort)2 : (ushort)1;
        }

        /// <summary>The row of r in the lists of the role me (both: they follow each other).</summary>
        private relation Relation(Role r, Role me)
        {
            return new relation { playerid = r.Id, name = r.Name, icon = (ushort)r.Num[2001], sex = (short)r.Num[2002], grade = (ushort)r.Num[2005], online = SessionOf(r.Id) == null ? (byte)3 : InRoom(r.Id) ? (byte)2 : TeamOf(r.Id) != null ? (byte)1 : (byte)0,
                star = (uint)r.Num[2006], follows = (uint)r.Follows.Count, fans = (uint)r.Fans.Count, both = CareState(me, r) == 2 ? (ushort)1 : (ushort)0 };
        }

        /// <summary>A role's row changed (its online state): the lists that show it hear of it.</summary>
        private void PushRow(Role r)
        {
            foreach (ulong id in r.Fans) Push(id, new update_attention_s2c { list = new List<relation> { Relation(r, m_roles[id]) } });
            foreach (ulong id in r.Follows) Push(id, new update_fans_s2c { list = new List<relation> { Relation(r, m_roles[id]) } });
        }

        private List<relation> Relations(IEnumerable<ulong> ids, int order, Role me)
        {
            IEnumerable<relation> list = ids.Where(m_roles.ContainsKey).Select(id => Relation(m_roles[id], me));
            list = order == 1 ? list.OrderByDescending(x => x.grade) : list.OrderBy(x => x.online);
            return list.ToList();
        }

        /// <summary>Items 1, 2, 3 are coins, diamonds and tokens (attributes); an item above 10000 is the skin id - 10000, as the client reads it; others go to the bag.</summary>
        private void GiveItem(Ctx c, Role r, uint protoid, uint num)
        {
            if (protoid >= 1 && protoid <= 3)
            {
                short key = (short)(1000 + protoid);
                SetAttrs(c, r, A(key, r.Num[key] + (int)num));
                return;
            }
            if (protoid > 10000)
            {
                int skinid = (int)protoid - 10000;
                if (m_skins.ContainsKey(skinid) && !r.Skins.Contains(skinid)) AddSkin(c, r, skinid);
                return;
            }
            itemdata it = r.Items.FirstOrDefault(x => x.protoid == protoid);
            if (it == null) r.Items.Add(it = new itemdata { protoid = protoid });
            it.num += num;
            c.Reply(new update_item_s2c { items = new List<itemdata> { it } });
        }

        /// <summary>The mall sells each time-limited skin (limitsale) today only, at its list price, but for the Spring Ball, whose sale ended yesterday;
        /// the Ocean Ball is discounted to 150 today.</summary>
        private init_mall_s2c Mall()
        {
            uint day = Now() / 86400 * 86400;
            List<string[]> rows = m_skins.Values.Where(row => row.Length > 13 && row[13] != "0" || row[0] == "1002").OrderBy(row => int.Parse(row[0])).ToList();
            return new init_mall_s2c { ids = rows.Select((row, i) => (short)(i + 1)).ToList(), types = rows.Select(row => (short)1).ToList(), itemids = rows.Select(row => int.Parse(row[0])).ToList(),
                lables = rows.Select(row => row[0] == "1002" ? (short)1 : (short)2).ToList(), timestarts = rows.Select(row => row[0] == "1031" ? day - 86400 : day).ToList(), timeends = rows.Select(row => row[0] == "1031" ? day : day + 86400).ToList(),
                moneytypes = rows.Select(row => short.Parse(row[2])).ToList(), moneys = rows.Select(row => row[0] == "1002" ? 150 : int.Parse(row[3])).ToList() };
        }

        private void BuySkin(Ctx c, int skinid)
        {
            BuySkin(c, skinid, -1, (r, result) => c.Reply(new buy_skin_s2c { result = result, skinid = skinid }));
        }

        /// <summary>Pays the price (the table's when below 0) in the skin's money and adds the skin; answer tells the result first.</summary>
        private void BuySkin(Ctx c, int skinid, int cost, Action<Role, short> answer)
        {
            Role r = c.S.Role;
            string[] row;
            short result = 0;
            short key = 0;
            int price = 0;
            if (!m_skins.TryGetValue(skinid, out row)) result = 5003;
            else if (r.Skins.Contains(skinid)) result = 5003;
            else
            {
                int type = int.Parse(row[2]);
                price = cost < 0 ? int.Parse(row[3]) : cost;
                key = (short)(type == 2 ? 1002 : type == 3 ? 1003 : 1001);
                if (r.Num[key] < price) result = (short)(type == 2 ? 102 : type == 3 ? 104 : 103);
            }
            answer(r, result);
            if (result != 0) return;
            SetAttrs(c, r, A(key, r.Num[key] - price));
            AddSkin(c, r, skinid);
        }

        private void AddSkin(Ctx c, Role r, int skinid)
        {
            // A timed skin's clock starts now; the client hears it before the skin, so the shop shows the time left.
            if (m_skins[skinid][10] != "0")
            {
                r.TimerSkins[skinid] = Now();
                c.Reply(new up_timerskin_s2c { skinid = skinid, time = Now() });
            }
            r.Skins.Add(skinid);
            c.Reply(new add_skin_s2c { skinid = skinid });
        }

        /// <summary>A timed skin whose limit_time (minutes) has passed is taken away.</summary>
        private void ExpireTimerSkins()
        {
            foreach (Role r in m_roles.Values)
                foreach (int id in r.TimerSkins.Keys.Where(id => Now() >= r.TimerSkins[id] + uint.Parse(m_skins[id][10]) * 60).ToList())
                {
                    r.TimerSkins.Remove(id);
                    r.Skins.Remove(id);
                    r.UsedSkins.Remove(id);
                    Push(r.Id, new del_skin_s2c { skinid = id });
                }
        }
    }
}
