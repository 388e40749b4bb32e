// Stands in for the game's room server at a match's end: each player's result, then the grade change and the season settlement it earned.
using System;
using System.Collections.Generic;
using System.Linq;
using msg_class;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The current season; a role whose last match was in an earlier one gets its season settled. Months since year 0 unless set.</summary>
        public int Season = DateTime.UtcNow.Year * 12 + DateTime.UtcNow.Month;

        /// <summary>The console's "season": the season ends; each role that played in it is settled after its next match.</summary>
        public void EndSeason()
        {
            lock (m_lock) Season++;
        }

        /// <summary>After game_result (the client takes the popups only then): survival and red-envelope rooms get each player's time alive, lives and reward as items.</summary>
        private void SendResults(Room room, List<RoomPlayer> order, List<result> results)
        {
            bool lives = room.Type == GameDefine.ROOMTYPE_HONGBAO || room.Type == GameDefine.ROOMTYPE_SHENGCUN;
            for (int i = 0; i < order.Count; i++)
            {
                RoomPlayer p = order[i];
                if (p.C == null) continue;
                // EndPanel turns a team room's list around: it gets it worst-first.
                game_result_s2c m = new game_result_s2c { results = room.Type == GameDefine.ROOMTYPE_TEAM ? Enumerable.Reverse(results).ToList() : results };
                if (lives)
                {
                    m.livetime = (uint)(DateTime.UtcNow - p.Joined).TotalSeconds;
                    m.lifes = (ushort)p.Lifes;
                    m.items = new List<itemdata> { new itemdata { protoid = 1, num = results[i].reward } };
                }
                p.C.Send(m);
                Settle(p.C, p.Role, i < (order.Count + 1) / 2);
            }
        }

        /// <summary>A star for the top half, one lost below it (grade.txt: stars per grade); the season settlement when it rolled over. (The chest is GiveBox's.)</summary>
        private void Settle(Conn c, Role r, bool top)
        {
            List<string[]> grades = Table(DataFile("grade.txt"));
            Func<int, int> stars = g => int.Parse(grades.First(x => x[0].Trim() == g.ToString())[2]);
            int grade = r.Num[2005], star = r.Num[2006];
            if (top && (star < stars(grade) || grade < grades.Count)) { star++; if (star > stars(grade) && grade < grades.Count) { grade++; star = 0; } }
            else if (!top && (star > 0 || grade > 1)) { star--; if (star < 0) { grade--; star = stars(grade); } }
            if (grade != r.Num[2005] || star != r.Num[2006])
            {
                c.Send(new change_grade_s2c { origrade = (ushort)r.Num[2005], crugrade = (ushort)grade, oritstar = (ushort)r.Num[2006], curstar = (ushort)star });
                SetAttrs(null, r, A(2005, grade), A(2006, star));
            }
            if (r.Season != 0 && r.Season != Season)
            {
                // The season ends at this grade: its rank among all roles, coins by grade, and a new season from three grades lower.
                int rank = m_roles.Values.Count(o => o.Num[2005] > grade || o.Num[2005] == grade && o.Num[2006] > star) + 1;
                int now = Math.Max(1, grade - 3);
                c.Send(r.SeasonEnd = new new_grade_match_s2c { hisgrade = (ushort)grade, hisstar = (ushort)star, nowgrade = (ushort)now, nowstar = 0, hisrankno = (ushort)rank,
                    items = new List<itemdata> { new itemdata { protoid = 1, num = (uint)(100 * grade) } } });
                SetAttrs(null, r, A(2005, now), A(2006, 0), A(1001, r.Money + 100 * grade));
                r.HisGrade = grade;
                r.HisStar = star;
            }
            r.Season = Season;
        }
    }
}
