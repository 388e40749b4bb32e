// Stands in for the game's servers: the activity gift box, red-envelope exchanges and the gift activity (charm race) rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using msg_class;

namespace GameServer
{
    public partial class Server
    {
        public const ushort ActivityBoxSlot = 1000;
        /// <summary>The chest (box.txt id) every role gets once as the activity gift box; 0 for no activity.</summary>
        public uint ActivityBoxId = 2;
        /// <summary>Roles that opened the activity box.</summary>
        public readonly HashSet<ulong> ActivityBoxOpened = new HashSet<ulong>();
        /// <summary>Every red-envelope exchange: role, rmb, code, time (the news roll and each role's log).</summary>
        public readonly List<(ulong role, string name, ushort rmb, string code, uint time)> HbExchanges = new List<(ulong, string, ushort, string, uint)>();
        /// <summary>The gift activity's steps (the panel's thresholds of charm received this week) and the steps each role claimed.</summary>
        public static readonly uint[] GiftSteps = { 100, 300, 500, 1000, 2000, 5000, 10000 };
        public readonly Dictionary<ulong, List<uint>> GiftStepsGot = new Dictionary<ulong, List<uint>>();
        /// <summary>Seconds a red envelope takes to open in a red-envelope room, and when each player's next one opens (by room key and role).</summary>
        public int HongBaoSeconds = 20;
        private readonly Dictionary<string, DateTime> m_hongBaoDue = new Dictionary<string, DateTime>();

        private void RegisterActivity()
        {
            On<exchange_hb_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                string[] row = Table(DataFile("hbexchange_data.txt")).FirstOrDefault(x => x[0].Trim() == d.id.ToString());
                int max = int.Parse(Table(DataFile("hbexchange.txt")).First()[1]);
                if (row == null || r.Num[1006] >= max) { c.Reply(new exchange_hb_s2c { result = 5003 }); return; }
                int cost = int.Parse(row[1]);
                if (r.Num[1004] < cost) { c.Reply(new exchange_hb_s2c { result = 5003 }); return; }
                SetAttrs(c, r, A(1004, r.Num[1004] - cost), A(1006, r.Num[1006] + 1));
                HbExchanges.Add((r.Id, r.Name, ushort.Parse(row[2]), "HB" + m_rand.Next(10000000, 99999999), Now()));
                c.Reply(new exchange_hb_s2c { result = 0 });
            });
            On<exchange_hb_log_c2s.Data>((c, d) =>
            {
                var mine = HbExchanges.Where(x => x.role == c.S.Role.Id).ToList();
                c.Reply(new exchange_hb_log_s2c { moneys = mine.Select(x => (double)x.rmb).ToList(), codes = mine.Select(x => x.code).ToList() });
            });
            // The news after the index the client already holds.
            On<exchange_hbb_news_c2s.Data>((c, d) =>
            {
                var news = HbExchanges.Select((x, i) => (x, id: (uint)i + 1)).Skip((int)Math.Min(d.index, (uint)HbExchanges.Count)).ToList();
                c.Reply(new exchange_hbb_news_s2c { ids = news.Select(n => n.id).ToList(), names = news.Select(n => n.x.name).ToList(),
                    rmbs = news.Select(n => n.x.rmb).ToList(), times = news.Select(n => n.x.time).ToList() });
            });
            On<friendly_reward_c2s.Data>((c, d) => c.Reply(GiftActivity(c.S.Role)));
            // Each reached step once: diamonds worth a tenth of its threshold.
            On<get_friendly_reward_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                friendly_reward_s2c now = GiftActivity(r);
                if (d.step >= GiftSteps.Length || now.contribution < GiftSteps[d.step] || now.gets.Contains(d.step) || Now() > now.endtime)
                {
                    c.Reply(new get_friendly_reward_s2c { result = 5003, step = d.step, items = new List<itemdata>() });
                    return;
                }
                GiftStepsGot[r.Id].Add(d.step);
                GiveItem(c, r, 2, GiftSteps[d.step] / 10);
                c.Reply(new get_friendly_reward_s2c { result = 0, step = d.step, items = new List<itemdata> { new itemdata { protoid = 2, num = GiftSteps[d.step] / 10 } } });
            });
        }

        /// <summary>In a red-envelope room each player's envelope counts down, then opens with 1 to 10 coins credited to the balance (1004); one of 8 or more is broadcast.</summary>
        private void OpenHongBao(Room room)
        {
            foreach (RoomPlayer p in room.Players.Values.Where(x => x.C != null))
            {
                string key = room.Key + p.Role.Id;
                DateTime due;
                bool open = m_hongBaoDue.TryGetValue(key, out due);
                if (open && due > DateTime.UtcNow) continue;
                m_hongBaoDue[key] = DateTime.UtcNow.AddSeconds(HongBaoSeconds);
                if (open)
                {
                    uint coins = (uint)m_rand.Next(1, 11);
                    SetAttrs(null, p.Role, A(1004, p.Role.Num[1004] + (int)coins));
                    if (coins >= 8)
                        foreach (Session s in m_sessions.Where(s => !s.Kicked)) s.Outbox.Add(new broadcast_bighb_s2c { content = p.Role.Name + " opened a big red envelope: " + coins, repeat = 1, playerid = p.Role.Id });
                    p.C.Send(new open_hongbao_s2c { level = (ushort)(coins >= 8 ? 3 : coins >= 4 ? 2 : 1), hongbao = coins });
                }
                p.C.Send(new open_hongbao_s2c { lefttime = (uint)HongBaoSeconds * 1000 });
            }
        }

        /// <summary>The entry of a survival room (moneywar.txt: cost type, cost) or a red-envelope room (firehall.txt: its vouchers when held, else its gold); false, with the notice, when short.</summary>
        private bool PayEntry(Ctx c, ushort type, uint id)
        {
            if (type != GameDefine.ROOMTYPE_HONGBAO && type != GameDefine.ROOMTYPE_SHENGCUN) return true;
            Role r = c.S.Role;
            string[] row = Table(DataFile(type == GameDefine.ROOMTYPE_HONGBAO ? "firehall.txt" : "moneywar.txt")).First(x => x[0].Trim() == id.ToString());
            itemdata vouchers = r.Items.FirstOrDefault(x => x.protoid == (uint)ITEM.ITEM_HB_VOUCHER);
            if (type == GameDefine.ROOMTYPE_HONGBAO && int.Parse(row[3]) > 0 && vouchers != null && vouchers.num >= int.Parse(row[3]))
            {
                vouchers.num -= uint.Parse(row[3]);
                c.Reply(new update_item_s2c { items = new List<itemdata> { vouchers } });
                return true;
            }
            short key = (short)(type == GameDefine.ROOMTYPE_HONGBAO ? 1002 : 1000 + int.Parse(row[1]));
            int cost = int.Parse(row[type == GameDefine.ROOMTYPE_HONGBAO ? 1 : 2]);
            if (r.Num[key] < cost) { c.Reply(new join_room_s2c { result = (short)(key == 1002 ? 102 : key == 1001 ? 103 : 104) }); return false; }
            SetAttrs(c, r, A(key, r.Num[key] - cost));
            return true;
        }

        /// <summary>The activity runs for the current week: its contribution is the charm received this week.</summary>
        private friendly_reward_s2c GiftActivity(Role r)
        {
            uint week = Week(Now());
            if (!GiftStepsGot.ContainsKey(r.Id)) GiftStepsGot[r.Id] = new List<uint>();
            ulong start = (ulong)week * 7 * 86400 - 3 * 86400;
            return new friendly_reward_s2c { contribution = (uint)m_gifts.Where(g => g.To == r.Id && Week(g.Time) == week).Sum(g => g.Charm),
                gets = GiftStepsGot[r.Id].ToList(), starttime = start, endtime = start + 7 * 86400 - 1 };
        }

        /// <summary>Sent at login: the activity box while the role has not opened it (its id as the one item).</summary>
        private void SendActivityBox(Ctx c, Role r)
        {
            if (ActivityBoxId != 0 && !ActivityBoxOpened.Contains(r.Id))
                c.Reply(new special_box_s2c { result = 0, slot = ActivityBoxSlot, items = new List<itemdata> { new itemdata { protoid = ActivityBoxId, num = 1 } } });
        }

        /// <summary>Opens the activity box like a chest, then tells the client it is gone (no items).</summary>
        private void OpenActivityBox(Ctx c)
        {
            Role r = c.S.Role;
            if (ActivityBoxId == 0 || !ActivityBoxOpened.Add(r.Id)) { c.Reply(new open_box_s2c { result = 5003, slot = ActivityBoxSlot, items = new List<itemdata>() }); return; }
            OpenBox(c, new box { slot = ActivityBoxSlot, id = ActivityBoxId, endtime = Now() });
            c.Reply(new special_box_s2c { result = 0, slot = ActivityBoxSlot, items = new List<itemdata>() });
        }
    }
}
