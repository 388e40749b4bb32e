/*
 * Defines plain records nested inside messages: key/value attributes, positions and ball actions,
 * chests, mail, follow relations, room and team players, left messages, charm entries, gift
 * records and game logs. They hold only fields, plus two constructors on kv. Strings start null
 * except kv's string slot, so a reader must be ready for null text in any record built without
 * setting its names or contents.
 */
using System.Collections.Generic;

// The plain structs carried inside messages; nested fields are non-null after the ctor.
namespace msg_class
{
    /// <summary>
    /// One key with three value slots of different types. Nothing in the class ties a key to a
    /// slot, so the key alone must tell a reader whether to look at the string, short or int value.
    /// </summary>
    public class kv
    {
        public short key;
        public string _value_string = string.Empty;
        public short _value_short;
        public int _value_int;
        public kv() { }
        /// <summary>
        /// Only the string slot is set here, so _value_short and _value_int stay 0. Passing null
        /// replaces the empty-string default with null.
        /// </summary>
        public kv(short key, string value) { this.key = key; _value_string = value; }
    }

    public class result
    {
        public ushort rank;
        public ushort mvp;
        public ulong playerid;
        public ushort factionid;
        public string gamename;
        public string rolename;
        public uint weight;
        public uint eatnum;
        public uint eatplaynum;
        public uint reward;
        public byte selfout;
        public short icon;
    }

    public class server
    {
        public string serverip;
        public ushort port;
        public string servername;
        public ushort servergateid;
    }

    public class itemdata
    {
        public uint protoid;
        public uint num;
    }

    public class pos
    {
        public float posx;
        public float posy;
    }

    public class spit_ball
    {
        public ushort ballid;
        /// <summary>
        /// Both positions exist from construction, so code can write ballpos.posx directly on a new
        /// spit_ball without first allocating a pos.
        /// </summary>
        public pos ballpos = new pos();
        public pos targetballpos = new pos();
        public ushort feedballid;
    }

    public class skill_ball
    {
        public ushort ballid;
        public List<pos> targetballpos = new List<pos>();
    }

    public class ball_posinfo
    {
        public ushort ballid;
        public float posx;
        public float posy;
    }

    public class eatball
    {
        public ushort eatballid;
        public List<ushort> targetballids = new List<ushort>();
    }

    public class element
    {
        public ushort id;
        public float posx;
        public float posy;
    }

    public class box
    {
        public ushort slot;
        public uint id;
        public uint endtime;
    }

    public class mail
    {
        public ulong mailid;
        public string title;
        public string content;
        /// <summary>
        /// time and deltime are uint, while leavemsg.date and the reward window in
        /// friendly_reward_s2c are ulong, so copying between them needs a cast.
        /// </summary>
        public uint time;
        public byte state;
        public List<itemdata> items = new List<itemdata>();
        public uint deltime;
    }

    public class relation
    {
        public ulong playerid;
        public string name;
        public ushort icon;
        public short sex;
        public ushort grade;
        public byte online;
        public uint star;
        public uint follows;
        public uint fans;
        public ushort both;
    }

    public class roomball
    {
        public ushort ballid;
        public float posx;
        public float posy;
        public uint weight;
    }

    public class roomplayer
    {
        public ulong playerid;
        public string name;
        public short icon;
        public ushort factionid;
        public short clothesid;
        public int defaultskin;
        public List<int> skins = new List<int>();
        public short lifes;
        public ushort mainballid;
        public ushort charmrankno;
        public bool hide;
        public bool offline;
        /// <summary>
        /// balls and skins start as empty lists, so a roomplayer can be filled with Add right after
        /// construction.
        /// </summary>
        public List<roomball> balls = new List<roomball>();
    }

    public class teamplayer
    {
        public ulong playerid;
        public ushort icon;
        public ushort sex;
        public ushort index;
        public string name;
        public string roomname;
    }

    /// <summary>
    /// A reply stores the quoted message inline in replyplayerid, replyname, replycontent and
    /// replyprivate rather than pointing to it by id. The reply flag marks whether those fields are
    /// meant to be read.
    /// </summary>
    public class leavemsg
    {
        public string id;
        public ulong playerid;
        public ushort sex;
        public ushort icon;
        public string name;
        public ulong date;
        public uint likes;
        public bool isprivate;
        public bool reply;
        public bool replyprivate;
        public ulong replyplayerid;
        public string content;
        public string replyname;
        public string replycontent;
    }

    /// <summary>
    /// year and week sit beside value, so one entry can carry a charm total together with the week
    /// it belongs to.
    /// </summary>
    public class charmfriend
    {
        public ulong playerid;
        public ushort icon;
        public string name;
        public uint value;
        public ushort year;
        public ushort week;
    }

    public class giftrecord
    {
        public ulong playerid;
        public ushort icon;
        public string name;
        public uint time;
        public List<itemdata> gifts = new List<itemdata>();
    }

    public class gamelog
    {
        public ulong playerid;
        public string gameid;
        public ushort rank;
        public ushort icon;
        public string name;
        public string account;
        public string area;
        public uint weight;
        public uint money;
        public uint gametime;
        public ushort type;
        public ushort eat;
        public ushort eatplayer;
    }
}
