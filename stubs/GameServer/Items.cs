// Stands in for the game's servers: chests, skin and outfit evolution and synthesis, exchange codes, red envelopes and gift rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using msg_class;

namespace GameServer
{
    public partial class Server
    {
        public const int ChestSlots = 4;
        public const uint CdKeyDiamonds = 20;
        /// <summary>Exchange codes still unused (each once, for CdKeyDiamonds diamonds); three are made and printed at start.</summary>
        public readonly List<string> CdKeys = new List<string>();

        private void RegisterItems()
        {
            for (int i = 0; i < 3; i++) CdKeys.Add("CDK" + m_rand.Next(100000, 999999));
            Console.WriteLine("exchange codes: " + string.Join(" ", CdKeys));
            On<use_cdkey_c2s.Data>((c, d) =>
            {
                if (!CdKeys.Remove((d.cdkey ?? string.Empty).Trim().ToUpperInvariant())) { c.Reply(new use_cdkey_s2c { result = 5003, items = new List<itemdata>() }); return; }
                GiveItem(c, c.S.Role, 2, CdKeyDiamonds);
                c.Reply(new use_cdkey_s2c { result = 0, items = new List<itemdata> { new itemdata { protoid = 2, num = CdKeyDiamonds } } });
            });
            On<open_box_time_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                box b = r.Boxes.FirstOrDefault(x => x.slot == d.slot);
                if (b == null || b.endtime != 0 || r.Boxes.Any(x => x.endtime > Now())) { c.Reply(new notice_value_s2c { noticeid = 5003, values = new List<string>() }); return; }
                b.endtime = Now() + (uint)BoxTime(b.id);
                c.Reply(new open_box_time_s2c { slot = b.slot, endtime = b.endtime, id = b.id });
            });
            On<open_box_c2s.Data>((c, d) =>
            {
                if (d.slot == ActivityBoxSlot) { OpenActivityBox(c); return; }
                box b = c.S.Role.Boxes.FirstOrDefault(x => x.slot == d.slot);
                if (b == null || b.endtime == 0 || b.endtime > Now()) c.Reply(new open_box_s2c { result = 5003, slot = d.slot, items = new List<itemdata>() });
                else OpenBox(c, b);
            });
            // Opening at once costs one diamond per started 600 seconds left (the full unlock time when not started).
            On<gold_open_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                box b = r.Boxes.FirstOrDefault(x => x.slot == d.slot);
                if (b == null) { c.Reply(new open_box_s2c { result = 5003, slot = d.slot, items = new List<itemdata>() }); return; }
                int left = b.endtime == 0 ? BoxTime(b.id) : (int)Math.Max(0, (long)b.endtime - Now());
                int cost = (left + 599) / 600;
                if (r.Gold < cost) { c.Reply(new open_box_s2c { result = 102, slot = d.slot, items = new List<itemdata>() }); return; }
                SetAttrs(c, r, A(1002, r.Gold - cost));
                OpenBox(c, b);
            });
            // The first top-up reward (state 1005: 0 none, 1 to claim, 2 claimed): the outfits that closth.txt names for the firstcharge.txt rows.
            On<firstcharge_reward_c2s.Data>((c, d) =>
            {
                Role r = c.S.Role;
                if (r.Num[1005] != 1) { c.Reply(new firstcharge_reward_s2c { result = 5003 }); return; }
                List<string> ids = Table(DataFile("firstcharge.txt")).Select(x => x[0].Trim()).ToList();
                List<string> names = Table(DataFile("closth.txt")).Where(x => ids.Contains(x[0].Trim())).Select(x => x[4].Trim()).ToList();
                SetAttrs(c, r, A(1005, 2));
                foreach (string[] row in Table(DataFile("clothes.txt")).Where(x => names.Contains(x[2].Trim())))
                    if (!r.Clothes.Contains(ushort.Parse(row[0]))) Grant(c, r, 2, int.Parse(row[0]));
                c.Reply(new firstcharge_reward_s2c { result = 0 });
            });
            On<evolution_c2s.Data>((c, d) => c.Reply(new evolution_s2c { result = Evolve(c, d.id), id = d.id }));
            On<synthesis_c2s.Data>((c, d) => c.Reply(new synthesis_s2c { result = Synthesise(c, d.id), id = d.id }));
        }

        private static List<int> Ids(string cell)
        {
            return cell.Trim().Trim('[', ']').Split(',').Where(x => x.Trim().Length > 0).Select(x => int.Parse(x)).ToList();
        }

        /// <summary>Takes the materials (columns 1 and 2 of an evolution or synthesis row) from the bag; 4001 when some are missing.</summary>
        private short TakeMaterials(Ctx c, Role r, string[] row)
        {
            List<int> ids = Ids(row[1]), nums = Ids(row[2]);
            for (int i = 0; i < ids.Count; i++)
                if (nums[i] > 0 && (r.Items.FirstOrDefault(x => x.protoid == ids[i]) ?? new itemdata()).num < nums[i]) return 4001;
            List<itemdata> changed = new List<itemdata>();
            for (int i = 0; i < ids.Count; i++)
            {
                if (nums[i] <= 0) continue;
                itemdata it = r.Items.First(x => x.protoid == ids[i]);
                it.num -= (uint)nums[i];
                changed.Add(it);
            }
            if (changed.Count > 0) c.Reply(new update_item_s2c { items = changed });
            return 0;
        }

        /// <summary>Skins are type 1, outfits type 2 (the rows' ttype).</summary>
        private bool Owns(Role r, int type, int id)
        {
            return type == 1 ? r.Skins.Contains(id) : r.Clothes.Contains((ushort)id);
        }

        private void Grant(Ctx c, Role r, int type, int id)
        {
            if (type == 1) { r.Skins.Add(id); c.Reply(new add_skin_s2c { skinid = id }); }
            else { r.Clothes.Add((ushort)id); c.Reply(new add_clothes_s2c { id = (ushort)id }); }
        }

        /// <summary>The owned skin or outfit is replaced by its next level (evolution.txt).</summary>
        private short Evolve(Ctx c, int id)
        {
            Role r = c.S.Role;
            string[] row = Table(DataFile("evolution.txt")).FirstOrDefault(x => x[0].Trim() == id.ToString());
            if (row == null) return 5003;
            int tid = int.Parse(row[3]), type = int.Parse(row[4]);
            if (!Owns(r, type, id)) return 4001;
            if (tid < 0) return 7001;
            short result = TakeMaterials(c, r, row);
            if (result != 0) return result;
            if (type == 1) { r.Skins.Remove(id); r.UsedSkins.Remove(id); c.Reply(new del_skin_s2c { skinid = id }); }
            else { r.Clothes.Remove((ushort)id); r.UsedClothes.Remove((ushort)id); c.Reply(new del_clothes_s2c { id = (ushort)id }); }
            Grant(c, r, type, tid);
            return 0;
        }

        /// <summary>A skin or outfit not yet owned is made from its materials (synthesis.txt).</summary>
        private short Synthesise(Ctx c, int id)
        {
            Role r = c.S.Role;
            string[] row = Table(DataFile("synthesis.txt")).FirstOrDefault(x => x[0].Trim() == id.ToString());
            if (row == null) return 4003;
            int type = int.Parse(row[3]);
            if (Owns(r, type, id)) return 5003;
            short result = TakeMaterials(c, r, row);
            if (result != 0) return result;
            Grant(c, r, type, id);
            return 0;
        }

        private int BoxTime(uint boxid)
        {
            string[] row = Table(DataFile("box.txt")).FirstOrDefault(x => x[0].Trim() == boxid.ToString());
            string[] rule = row == null ? null : Table(DataFile("boxrule.txt")).FirstOrDefault(x => x[0].Trim() == row[1].Trim());
            return rule == null ? 0 : int.Parse(rule[1]);
        }

        /// <summary>The chest's high, middle and low counts (box.txt) are drawn from the items of quality 3, 2 and 1 (item.txt).</summary>
        private void OpenBox(Ctx c, box b)
        {
            Role r = c.S.Role;
            string[] row = Table(DataFile("box.txt")).First(x => x[0].Trim() == b.id.ToString());
            List<string[]> items = Table(DataFile("item.txt"));
            Dictionary<uint, uint> got = new Dictionary<uint, uint>();
            for (int grade = 0; grade < 3; grade++)
            {
                List<string[]> pool = items.Where(x => x[6].Trim() == (3 - grade).ToString()).ToList();
                for (int n = int.Parse(row[3 + grade]); n > 0 && pool.Count > 0; n--)
                {
                    uint id = uint.Parse(pool[m_rand.Next(pool.Count)][0]);
                    got[id] = (got.ContainsKey(id) ? got[id] : 0) + 1;
                }
            }
            r.Boxes.Remove(b);
            foreach (KeyValuePair<uint, uint> it in got) GiveItem(c, r, it.Key, it.Value);
            c.Reply(new open_box_s2c { result = 0, slot = b.slot, items = got.Select(x => new itemdata { protoid = x.Key, num = x.Value }).ToList() });
        }

        /// <summary>A match's winner gets a better chest; nothing when the four slots are full.</summary>
        private void GiveBox(Role r, int rank)
        {
            ushort slot = 0;
            while (slot < ChestSlots && r.Boxes.Any(x => x.slot == slot)) slot++;
            if (slot >= ChestSlots) return;
            box b = new box { slot = slot, id = (uint)(rank == 1 ? 3 : rank == 2 ? 2 : 1), endtime = 0 };
            r.Boxes.Add(b);
            Push(r.Id, new add_box_s2c { box = b });
        }
    }
}
