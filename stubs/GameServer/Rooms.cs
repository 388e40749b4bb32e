// Stands in for the game's servers: the room server (join, food, moves, eating, splits/spits, match end and results).
using System;
using System.Collections.Generic;
using System.Linq;
using msg_class;

namespace GameServer
{
    public class RoomPlayer
    {
        public Role Role;
        public Conn C;
        public ushort Faction;
        /// <summary>The room name the player came in with (join, follow, team follow).</summary>
        public string Name;
        public uint EatNum, EatPlayNum;
        public DateTime Joined = DateTime.UtcNow, SkillReady, HideEnd, Revive;
        public short Lifes = 1;
        public uint HideBuff;
        public byte HideSkill;
        public string[] Blast;
        public List<roomball> Balls = new List<roomball>();
        public uint Weight { get { return (uint)Balls.Sum(b => (long)b.weight); } }
    }

    public class Room
    {
        public ushort Type;
        public uint Id;
        public string Key, GameId;
        public DateTime End;
        public Dictionary<ulong, RoomPlayer> Players = new Dictionary<ulong, RoomPlayer>();
        public Dictionary<ushort, element> Elements = new Dictionary<ushort, element>();
        public Dictionary<ushort, uint> Spores = new Dictionary<ushort, uint>();
        public Dictionary<ushort, element> Surprises = new Dictionary<ushort, element>(), Needlings = new Dictionary<ushort, element>();
        public ushort NextId;

        public void Send(S2C m, ulong except = 0)
        {
            foreach (RoomPlayer p in Players.Values)
                if (p.Role.Id != except && p.C != null) p.C.Send(m);
        }
    }

    public partial class Server
    {
        public const int ROOM_PLAYERS = 10, ROOM_SURPRISES = 5, ROOM_NEEDLINGS = 5, NEEDLING_PIECES = 4;
        /// <summary>What a surprise adds to its eater (Surprise.Weight's default).</summary>
        public const uint SURPRISE_WEIGHT = 10;
        /// <summary>Seconds an eaten player with lives left waits for its new ball.</summary>
        public const int REVIVE_SECONDS = 3;
        public const float SCENE_SIZE = 250;
        /// <summary>Weight of the ball a player enters a match with.</summary>
        public uint BallWeight = 10;
        private readonly List<Room> m_rooms = new List<Room>();
        public List<Room> Rooms { get { lock (m_lock) return m_rooms.ToList(); } }
        private uint m_nextGame;

        private bool InRoom(ulong roleId) { return m_rooms.Any(r => r.Players.ContainsKey(roleId)); }

        private void RegisterRoom()
        {
            On<join_room_c2s.Data>((c, d) =>
            {
                if (!RoomAuth(c, d.playerid, d.auth, join_room_c2s.MSGID) || !PayEntry(c, d.roomtype, d.id)) return;
                Room room = m_rooms.FirstOrDefault(r => r.Type == d.roomtype && r.Id == d.id && r.Players.Count < ROOM_PLAYERS && r.End > DateTime.UtcNow.AddSeconds(10));
                if (room == null) room = NewRoom(d.roomtype, d.id);
                Enter(c, room, d.teamid, d.roomname);
                // A leader entering a team room brings the team: the members are told where to follow.
                Team t = TeamOf(d.playerid);
                if (d.roomtype == GameDefine.ROOMTYPE_TEAM && t != null && t.Id == d.playerid)
                    foreach (teamplayer m in t.Players.Where(m => m.playerid != d.playerid))
                        Push(m.playerid, new team_join_game_s2c { ip = "127.0.0.1", port = (uint)TcpPort, key = room.Key, roomtype = (byte)room.Type, teamid = t.Id });
            });
            On<reconnet_room_c2s.Data>((c, d) =>
            {
                if (!RoomAuth(c, d.playerid, d.auth, reconnet_room_c2s.MSGID)) return;
                Room room = m_rooms.FirstOrDefault(r => r.Players.ContainsKey(d.playerid));
                if (room == null) c.Reply(new join_room_errorkey_s2c { result = 5008 });
                else Enter(c, room, 0, null);
            });
            On<follow_join_room_c2s.Data>((c, d) =>
            {
                if (!RoomAuth(c, c.S == null ? 0 : c.S.Role.Id, d.auth, follow_join_room_c2s.MSGID)) return;
                Room room = m_rooms.FirstOrDefault(r => r.Players.ContainsKey(d.playerid) && r.Players.Count < ROOM_PLAYERS);
                c.Reply(new follow_join_room_s2c { result = room == null ? (short)5008 : (short)0 });
                if (room != null) Enter(c, room, 0, d.roomname);
            });
            On<team_follow_join_c2s.Data>((c, d) =>
            {
                if (!RoomAuth(c, c.S == null ? 0 : c.S.Role.Id, d.auth, team_follow_join_c2s.MSGID)) return;
                Room room = m_rooms.FirstOrDefault(r => r.Key == d.teamkey);
                Team t = TeamOf(c.S.Role.Id);
                if (room == null) c.Reply(new join_room_errorkey_s2c { result = 5008 });
                else Enter(c, room, t == null ? 0 : t.Id, d.roomname);
            });
            // servertime: ms gone on the client's match clock, which counts 720 s down from it (GamePanel.RefreshRoomLeftTime), so the clock shows the time left; once the room is gone, none.
            On<heart_beat_c2s.Data>((c, d) =>
            {
                Room room = c.C == null || c.C.P == null ? null : m_rooms.FirstOrDefault(r => r.Players.ContainsKey(c.C.P.Role.Id));
                c.Reply(new heart_beat_s2c { servertime = room == null ? 720000 : 720000 - Math.Min(720000, Left(room)), time = d.time });
            });
            On<role_move_pos_c2s.Data>((c, d) => InRoom(c, (room, p) =>
            {
                foreach (ball_posinfo b in d.target)
                {
                    roomball rb = p.Balls.FirstOrDefault(x => x.ballid == b.ballid);
                    if (rb == null) continue;
                    rb.posx = b.posx;
                    rb.posy = b.posy;
                }
                room.Send(new role_move_pos_s2c { playerid = p.Role.Id, balls = d.target }, p.Role.Id);
            }));
            On<eat_more_balls_c2s.Data>((c, d) => InRoom(c, (room, p) =>
            {
                List<eatball> eaten = new List<eatball>();
                foreach (eatball e in d.eatballs)
                {
                    roomball rb = p.Balls.FirstOrDefault(x => x.ballid == e.eatballid);
                    List<ushort> ids = rb == null ? new List<ushort>() : Eat(room, p, rb, e.targetballids);
                    if (ids.Count > 0) eaten.Add(new eatball { eatballid = e.eatballid, targetballids = ids });
                }
                if (eaten.Count > 0)
                    room.Send(new eat_more_balls_s2c { playerid = p.Role.Id, eatballs = eaten, balls = p.Balls.Where(b => eaten.Any(e => e.eatballid == b.ballid)).ToList() });
                foreach (RoomPlayer o in room.Players.Values.Where(o => o.Balls.Count == 0 && o.Revive == default(DateTime)).ToList())
                {
                    // Eaten whole: one life fewer, the kill counted and told; a new ball later while lives are left.
                    o.Lifes--;
                    o.Revive = DateTime.UtcNow.AddSeconds(REVIVE_SECONDS);
                    p.EatPlayNum++;
                    room.Send(new die_s2c { playerid = o.Role.Id, lifes = o.Lifes });
                    room.Send(new chat_s2c { playerid = p.Role.Id, content = p.Name + "吃掉了" + o.Name });
                }
            }));
            On<use_skill_c2s.Data>((c, d) => InRoom(c, (room, p) =>
            {
                // A split halves each ball heavy enough into a new ball at the asked place, up to the most balls a player may have.
                List<roomball> changed = new List<roomball>();
                foreach (skill_ball sb in d.skillballs)
                {
                    roomball rb = p.Balls.FirstOrDefault(x => x.ballid == sb.ballid);
                    if (rb == null || rb.weight < GameDefine.SPLIT_WEIGHT || p.Balls.Count >= GameDefine.SPLIT_CHILDMAXCOUNT || sb.targetballpos.Count == 0) continue;
                    roomball nb = new roomball { ballid = NewId(room), posx = sb.targetballpos[0].posx, posy = sb.targetballpos[0].posy, weight = rb.weight / 2 };
                    rb.weight -= nb.weight;
                    p.Balls.Add(nb);
                    changed.Add(rb);
                    changed.Add(nb);
                }
                if (changed.Count > 0) room.Send(new split_skill_s2c { playerid = p.Role.Id, skillid = d.skillid, skillballs = d.skillballs, balls = changed });
            }));
            On<spit_skill_c2s.Data>((c, d) => InRoom(c, (room, p) =>
            {
                // Each spore takes SPITSKILLBALLWEIGHT from its ball and lands SPIT_FLY_DISTANCE along the asked direction.
                List<spit_ball> spat = new List<spit_ball>();
                foreach (spit_ball b in d.spitballs)
                {
                    roomball rb = p.Balls.FirstOrDefault(x => x.ballid == b.ballid);
                    if (rb == null || rb.weight < GameDefine.SPIT_WEIGHT) continue;
                    b.feedballid = NewId(room);
                    rb.weight -= GameDefine.SPITSKILLBALLWEIGHT;
                    room.Spores[b.feedballid] = GameDefine.SPITSKILLBALLWEIGHT;
                    b.targetballpos = new pos { posx = Clamp(b.ballpos.posx + b.targetballpos.posx * GameDefine.SPIT_FLY_DISTANCE), posy = Clamp(b.ballpos.posy + b.targetballpos.posy * GameDefine.SPIT_FLY_DISTANCE) };
                    spat.Add(b);
                }
                if (spat.Count > 0) room.Send(new spit_skill_s2c { playerid = p.Role.Id, spitballs = spat });
            }));
            On<merge_ball_c2s.Data>((c, d) => InRoom(c, (room, p) =>
            {
                roomball rb = p.Balls.FirstOrDefault(x => x.ballid == d.ballid), target = p.Balls.FirstOrDefault(x => x.ballid == d.targetid);
                if (rb == null || target == null || rb == target) return;
                target.weight += rb.weight;
                p.Balls.Remove(rb);
                room.Send(new merge_ball_s2c { playerid = p.Role.Id, ballid = d.ballid, targetid = d.targetid, weight = target.weight });
            }));
            On<skill_main_ball_c2s.Data>((c, d) => InRoom(c, (room, p) => room.Send(new skill_main_ball_s2c { playerid = p.Role.Id, ballid = d.ballid })));
            RegisterSkills();
            On<eat_skinneedling_c2s.Data>((c, d) => InRoom(c, (room, p) =>
            {
                // A spike bursts its eater: pieces fly out around it, up to the most balls a player may have; a new spike appears elsewhere.
                roomball rb = p.Balls.FirstOrDefault(x => x.ballid == d.ballid);
                if (rb == null || !room.Needlings.Remove(d.needlingid)) return;
                List<roomball> changed = new List<roomball> { rb };
                int n = Math.Min(NEEDLING_PIECES, GameDefine.SPLIT_CHILDMAXCOUNT - p.Balls.Count);
                uint piece = n <= 0 ? 0 : rb.weight / (uint)(n + 1);
                for (int i = 0; i < n && piece > 0; i++)
                {
                    float a = (float)(2 * Math.PI * i / n), dist = GameDefine.ComputeDiameter(rb.weight);
                    roomball nb = new roomball { ballid = NewId(room), posx = Clamp(rb.posx + (float)Math.Cos(a) * dist), posy = Clamp(rb.posy + (float)Math.Sin(a) * dist), weight = piece };
                    rb.weight -= piece;
                    p.Balls.Add(nb);
                    changed.Add(nb);
                }
                room.Send(new eat_skinneedling_s2c { playerid = p.Role.Id, ballid = d.ballid, needlingid = d.needlingid, balls = changed });
                room.Send(new create_element_s2c { elements = new List<element>(), surprises = new List<element>(), skinneedlings = Place(room, room.Needlings, 1) });
            }));
            On<request_voice_chat_c2s.Data>((c, d) => c.Reply(new request_voice_chat_s2c { result = 0 }));
            On<voice_chat_c2s.Data>((c, d) => InRoom(c, (room, p) => room.Send(new voice_chat_s2c { playerid = p.Role.Id, url = d.url }, p.Role.Id)));
            On<leave_room_c2s.Data>((c, d) => InRoom(c, (room, p) => Leave(room, p)));
            On<out_room_c2s.Data>((c, d) => c.Reply(new out_room_s2c()));
            On<disconnnet_room_c2s.Data>((c, d) =>
            {
                foreach (Room room in m_rooms.Where(r => r.Players.ContainsKey(c.S.Role.Id)).ToList()) Leave(room, room.Players[c.S.Role.Id]);
            });
        }

        /// <summary>Room requests carry md5(session key + msgid) and mostly the player id; the socket is then bound to that session.</summary>
        private bool RoomAuth(Ctx c, ulong playerId, string auth, ushort msgid)
        {
            Session s = c.S ?? SessionOf(playerId) ?? m_sessions.FirstOrDefault(x => !x.Kicked && Md5(x.AuthKey + msgid) == auth);
            if (s == null || Md5(s.AuthKey + msgid) != auth)
            {
                Console.WriteLine("room msg " + msgid + ": bad auth for " + playerId);
                c.Reply(new join_room_s2c { result = 5008 });
                return false;
            }
            c.S = c.C.S = s;
            s.Last = DateTime.UtcNow;
            return true;
        }

        private void InRoom(Ctx c, Action<Room, RoomPlayer> a)
        {
            if (c.C == null || c.C.P == null) return;
            Room room = m_rooms.FirstOrDefault(r => r.Players.ContainsKey(c.C.P.Role.Id));
            if (room != null) a(room, c.C.P);
        }

        private static float Clamp(float v) { return Math.Max(0, Math.Min(SCENE_SIZE, v)); }

        private ushort NewId(Room room)
        {
            do room.NextId = (ushort)(room.NextId % 60000 + 1);
            while (room.Elements.ContainsKey(room.NextId) || room.Spores.ContainsKey(room.NextId) || room.Surprises.ContainsKey(room.NextId) || room.Needlings.ContainsKey(room.NextId));
            return room.NextId;
        }

        private List<element> Food(Room room, int n) { return Place(room, room.Elements, n); }

        private List<element> Place(Room room, Dictionary<ushort, element> into, int n)
        {
            List<element> list = new List<element>();
            for (int i = 0; i < n; i++)
            {
                element e = new element { id = NewId(room), posx = (float)m_rand.NextDouble() * SCENE_SIZE, posy = (float)m_rand.NextDouble() * SCENE_SIZE };
                into[e.id] = e;
                list.Add(e);
            }
            return list;
        }

        private Room NewRoom(ushort type, uint id)
        {
            Room room = new Room { Type = type, Id = id, Key = Guid.NewGuid().ToString("N"), GameId = "g" + (++m_nextGame), End = DateTime.UtcNow.AddSeconds(RoomTime) };
            Food(room, GameDefine.MAX_ELEMENT_NUM);
            Place(room, room.Surprises, ROOM_SURPRISES);
            Place(room, room.Needlings, ROOM_NEEDLINGS);
            m_rooms.Add(room);
            return room;
        }

        /// <summary>Milliseconds left in the match.</summary>
        private uint Left(Room room) { return (uint)Math.Max(0, Math.Ceiling((room.End - DateTime.UtcNow).TotalMilliseconds)); }

        private get_room_data_s2c RoomData(Room room)
        {
            return new get_room_data_s2c { roomtime = Left(room), elements = room.Elements.Values.ToList(), players = room.Players.Values.Select(Info).ToList(),
                spores = room.Spores.Keys.Select(id => new element { id = id }).ToList(), sporeowners = room.Spores.Keys.Select(id => 0UL).ToList(),
                surprises = room.Surprises.Values.ToList(), skinneedlings = room.Needlings.Values.ToList() };
        }

        private static roomplayer Info(RoomPlayer p)
        {
            Role r = p.Role;
            // defaultskin numbers the look of a ball with no base-image skin (default_NN); the art holds default_01.
            return new roomplayer { playerid = r.Id, name = p.Name, icon = (short)r.Num[2001], factionid = p.Faction, clothesid = (short)r.UsedClothes.FirstOrDefault(),
                defaultskin = 1, skins = r.UsedSkins.ToList(), lifes = p.Lifes, mainballid = p.Balls.Count > 0 ? p.Balls[0].ballid : (ushort)0,
                hide = false, offline = p.C == null, balls = p.Balls };
        }

        private void Enter(Ctx c, Room room, ulong teamid, string name)
        {
            Role role = c.S.Role;
            foreach (Room other in m_rooms.Where(r => r != room && r.Players.ContainsKey(role.Id)).ToList()) Leave(other, other.Players[role.Id]);
            RoomPlayer p;
            bool back = room.Players.TryGetValue(role.Id, out p);
            if (!back)
            {
                p = new RoomPlayer { Role = role, Name = name, Faction = (ushort)(room.Type != GameDefine.ROOMTYPE_TEAM ? 0 : teamid != 0 ? teamid % 1000 : (ulong)room.Players.Count + 1),
                    Lifes = room.Type == GameDefine.ROOMTYPE_HONGBAO || room.Type == GameDefine.ROOMTYPE_SHENGCUN ? GameDefine.FIRE_LIFES : (short)1 };
                NewBall(room, p);
                room.Players[role.Id] = p;
            }
            else if (p.C != null && p.C != c.C) p.C.Client.Close();
            p.C = c.C;
            c.C.P = p;
            c.Reply(new join_room_s2c { result = 0, roomtype = room.Type, roomtime = Left(room), key = room.Key, gameid = room.GameId });
            c.Reply(new in_room_s2c { ip = "127.0.0.1", port = (uint)TcpPort, roomtype = (byte)room.Type });
            c.Reply(RoomData(room));
            roomplayer i = Info(p);
            if (back) room.Send(new client_online_s2c { playerid = role.Id }, role.Id);
            else room.Send(new other_join_room_s2c { playerid = i.playerid, name = i.name, icon = i.icon, factionid = i.factionid, clothesid = i.clothesid, defaultskin = i.defaultskin,
                skins = i.skins, lifes = i.lifes, mainballid = i.mainballid, charmrankno = 0, hide = false, offline = false, balls = i.balls }, role.Id);
        }

        private void NewBall(Room room, RoomPlayer p)
        {
            p.Balls.Add(new roomball { ballid = NewId(room), posx = (float)m_rand.NextDouble() * SCENE_SIZE, posy = (float)m_rand.NextDouble() * SCENE_SIZE, weight = BallWeight });
        }

        /// <summary>Removes what the player ate (food, spores, surprises and lighter balls of players not in its team), grows it, and puts new food on the map.</summary>
        private List<ushort> Eat(Room room, RoomPlayer p, roomball ball, List<ushort> ids)
        {
            List<ushort> eaten = new List<ushort>();
            int food = 0, surprises = 0;
            foreach (ushort id in ids)
            {
                uint w;
                if (room.Elements.Remove(id)) { ball.weight += 1; p.EatNum++; food++; eaten.Add(id); }
                else if (room.Spores.TryGetValue(id, out w)) { room.Spores.Remove(id); ball.weight += w; eaten.Add(id); }
                else if (room.Surprises.Remove(id)) { ball.weight += SURPRISE_WEIGHT; surprises++; eaten.Add(id); }
                else
                {
                    RoomPlayer o = room.Players.Values.FirstOrDefault(x => x != p && (p.Faction == 0 || x.Faction != p.Faction) && x.Balls.Any(b => b.ballid == id));
                    roomball ob = o == null ? null : o.Balls.First(b => b.ballid == id);
                    if (ob != null && GameDefine.CanEatBall(ball.weight, ob.weight)) { o.Balls.Remove(ob); ball.weight += ob.weight; eaten.Add(id); }
                }
            }
            if (food + surprises > 0) room.Send(new create_element_s2c { elements = Food(room, food), surprises = Place(room, room.Surprises, surprises), skinneedlings = new List<element>() });
            return eaten;
        }

        private void Leave(Room room, RoomPlayer p)
        {
            room.Send(new leave_room_s2c { playerid = p.Role.Id });
            room.Players.Remove(p.Role.Id);
            if (p.C != null) p.C.P = null;
            if (room.Players.Count == 0) m_rooms.Remove(room);
        }

        private void Disconnected(Conn conn)
        {
            if (conn.P == null || conn.P.C != conn) return;
            Room room = m_rooms.FirstOrDefault(r => r.Players.ContainsKey(conn.P.Role.Id));
            if (room == null) return;
            conn.P.C = null;
            room.Send(new client_offline_s2c { playerid = conn.P.Role.Id });
        }

        /// <summary>Every 200 ms: ends the matches whose time is up.</summary>
        private void Tick()
        {
            ExpireTimerSkins();
            foreach (Room room in m_rooms) foreach (RoomPlayer p in room.Players.Values.Where(p => p.HideBuff != 0 && p.HideEnd <= DateTime.UtcNow).ToList()) Unhide(room, p);
            foreach (Room room in m_rooms.Where(r => r.Type == GameDefine.ROOMTYPE_HONGBAO)) OpenHongBao(room);
            foreach (Room room in m_rooms) foreach (RoomPlayer p in room.Players.Values.Where(p => p.Lifes > 0 && p.Revive != default(DateTime) && p.Revive <= DateTime.UtcNow))
            {
                p.Revive = default(DateTime);
                NewBall(room, p);
                room.Send(new recover_life_s2c { playerid = p.Role.Id, lifes = p.Lifes, balls = p.Balls });
            }
            foreach (Room room in m_rooms.Where(r => r.End <= DateTime.UtcNow).ToList())
            {
                List<RoomPlayer> order = room.Players.Values.OrderByDescending(p => p.Weight).ThenByDescending(p => p.EatNum).ToList();
                List<result> results = new List<result>();
                for (int i = 0; i < order.Count; i++)
                {
                    RoomPlayer p = order[i];
                    uint reward = (uint)(p.EatNum / 10 + (order.Count - i) * 10);
                    results.Add(new result { rank = (ushort)(i + 1), mvp = (ushort)(i == 0 ? 1 : 0), playerid = p.Role.Id, factionid = p.Faction, gamename = p.Name ?? string.Empty,
                        rolename = p.Role.Name, weight = p.Weight, eatnum = p.EatNum, eatplaynum = p.EatPlayNum, reward = reward, selfout = 0, icon = (short)p.Role.Num[2001] });
                    p.Role.Logs.Add(new gamelog { playerid = p.Role.Id, gameid = room.GameId, rank = (ushort)(i + 1), icon = (ushort)p.Role.Num[2001], name = p.Role.Name, account = p.Role.Id.ToString(),
                        area = p.Role.Str[5004], weight = p.Weight, money = reward, gametime = Now(), type = (ushort)(p.Faction != 0 && room.Players.Values.Count(x => x.Faction == p.Faction) > 1 ? 2 : 1), eat = (ushort)p.EatNum, eatplayer = (ushort)p.EatPlayNum });
                    p.Role.EatTotal += p.EatNum;
                    SetAttrs(null, p.Role, A(1001, p.Role.Money + (int)reward), A(1008, p.Role.Num[1008] + (int)p.Weight));
                    GiveBox(p.Role, i + 1);
                }
                room.Send(new over_athletics_s2c());
                SendResults(room, order, results);
                m_rooms.Remove(room);
            }
        }
    }
}
