// Stands in for the game's room server: the outfit skills (speed-up, blast, hide) checked and computed from clothes.txt, skill.txt and effect.txt.
using System;
using System.Collections.Generic;
using System.Linq;
using msg_class;

namespace GameServer
{
    public partial class Server
    {
        private uint m_nextBuff;

        private void RegisterSkills()
        {
            On<add_speed_skill_c2s.Data>((c, d) => InRoom(c, (room, p) =>
            {
                string[] s = ReadySkill(p, eSkillType.eSkillType_AddSpeed);
                if (s != null) room.Send(new add_speed_skill_s2c { playerid = p.Role.Id, skillid = byte.Parse(s[0]) });
            }));
            On<skill_sing_c2s.Data>((c, d) => InRoom(c, (room, p) =>
            {
                string[] s = ReadySkill(p, eSkillType.eSkillType_Blast);
                if (s == null || !p.Balls.Any(b => b.ballid == d.ballid)) return;
                p.Blast = s;
                room.Send(new skill_sing_s2c { playerid = p.Role.Id, ballid = d.ballid, skillid = ushort.Parse(s[0]) });
            }));
            On<spit_bullet_c2s.Data>((c, d) => InRoom(c, (room, p) =>
            {
                // The blast after its hand-up: enemy balls within reach of the blasting ball lose targetvalue per cent of their weight and get the skill's effect.
                string[] s = p.Blast;
                roomball src = p.Balls.FirstOrDefault(b => b.ballid == d.ballid);
                p.Blast = null;
                if (s == null || src == null) return;
                float reach = GameDefine.SKILLBODY_FLY_DISTANCE + GameDefine.ComputeDiameter(src.weight) / 2;
                List<RoomPlayer> hit = new List<RoomPlayer>();
                List<roomball> balls = new List<roomball>();
                foreach (RoomPlayer o in room.Players.Values.Where(o => o != p && (room.Type != GameDefine.ROOMTYPE_TEAM || o.Faction != p.Faction)))
                    foreach (roomball b in o.Balls.Where(b => d.targetballids.Contains(b.ballid)))
                    {
                        double dis = Math.Sqrt(Math.Pow(b.posx - src.posx, 2) + Math.Pow(b.posy - src.posy, 2));
                        if (dis >= reach + GameDefine.ComputeDiameter(b.weight) / 2) continue;
                        b.weight -= Math.Min(b.weight - 1, b.weight * uint.Parse(s[9]) / 100);
                        balls.Add(b);
                        if (!hit.Contains(o)) hit.Add(o);
                    }
                room.Send(new spit_bullet_s2c { playerid = p.Role.Id, ballid = src.ballid, ballpos = new pos { posx = src.posx, posy = src.posy },
                    targetballids = balls.Select(b => b.ballid).ToList(), balls = balls });
                foreach (RoomPlayer o in hit)
                    foreach (short e in Effects(s)) room.Send(new add_buff_s2c { playerid = o.Role.Id, buffid = ++m_nextBuff, effectid = (ushort)e });
            }));
            On<hiding_skill_c2s.Data>((c, d) => InRoom(c, (room, p) =>
            {
                if (!d.hide) { Unhide(room, p); return; }
                string[] s = p.HideBuff != 0 ? null : ReadySkill(p, eSkillType.eSkillType_Hide);
                if (s == null) return;
                // Hidden for the hide effect's time (effect.txt), fading over the skill's delay time.
                short e = Effects(s).FirstOrDefault();
                string[] effect = Table(DataFile("effect.txt")).FirstOrDefault(r => r[0].Trim() == e.ToString());
                p.HideBuff = ++m_nextBuff;
                p.HideSkill = byte.Parse(s[0]);
                p.HideEnd = DateTime.UtcNow.AddSeconds(effect == null ? 0 : double.Parse(effect[1], System.Globalization.CultureInfo.InvariantCulture));
                room.Send(new hiding_skill_s2c { playerid = p.Role.Id, skillid = p.HideSkill, state = 1, hidingtime = uint.Parse(s[11]), weaken = 0, speedoperate = 1 });
                room.Send(new add_buff_s2c { playerid = p.Role.Id, buffid = p.HideBuff, effectid = (ushort)e });
            }));
        }

        private static List<short> Effects(string[] skill)
        {
            return skill[3].Trim().TrimStart('[').TrimEnd(']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => short.Parse(x.Trim())).ToList();
        }

        /// <summary>The skill.txt row of the worn outfit's skill when it is of the type, the player outweighs the outfit and the skill's cd (ms) is over; starts the cd.</summary>
        private string[] ReadySkill(RoomPlayer p, eSkillType type)
        {
            string[] clothes = Table(DataFile("clothes.txt")).FirstOrDefault(r => r[0].Trim() == p.Role.UsedClothes.FirstOrDefault().ToString());
            string[] skill = clothes == null ? null : Table(DataFile("skill.txt")).FirstOrDefault(r => r[0].Trim() == clothes[1].Trim());
            if (skill == null || int.Parse(skill[1]) != (int)type || p.Weight <= uint.Parse(clothes[4]) || DateTime.UtcNow < p.SkillReady) return null;
            p.SkillReady = DateTime.UtcNow.AddMilliseconds(int.Parse(skill[2]));
            return skill;
        }

        private void Unhide(Room room, RoomPlayer p)
        {
            if (p.HideBuff == 0) return;
            room.Send(new hiding_skill_s2c { playerid = p.Role.Id, skillid = p.HideSkill, state = 0, hidingtime = 0, weaken = 0, speedoperate = 1 });
            room.Send(new del_buff_s2c { playerid = p.Role.Id, buffid = p.HideBuff });
            p.HideBuff = 0;
        }
    }
}
