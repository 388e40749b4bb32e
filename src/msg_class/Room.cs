/*
 * Holds the request and reply layouts used inside a room: movement, eating, skills, buffs, voice,
 * results and room state. Requests are built as the nested Data of each class and turned into
 * bytes by C2S.ToBytes. Replies are S2C subclasses with one shared instance per id; Parse fills
 * that instance and Fire hands it out. Many replies put playerid first and then repeat a request's
 * fields. For example, eat_ball_s2c is playerid, then the ballid and elementid of eat_ball_c2s,
 * then weight.
 */
using System.Collections.Generic;

// room (socket) messages: c2s (web ids <= GameDefine.MAX_HTTPMSGID, room ids above), then s2c. Fields go on the wire in declaration order.
namespace msg_class
{
    /// <summary>
    /// Request ids here run from 2101 to 2125 without gaps, and reply ids from 2501 to 2537. A new
    /// message needs an id that no msg_class file already uses.
    /// </summary>
    public class team_follow_join_c2s { public const ushort MSGID = 2101; public class Data : C2S { public Data() : base(MSGID) { }
        public string teamkey;
        public string roomname;
    } }
    public class aoi_c2s { public const ushort MSGID = 2102; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class eat_more_balls_c2s { public const ushort MSGID = 2103; public class Data : C2S { public Data() : base(MSGID) { }
        public List<eatball> eatballs;
    } }
    public class follow_join_room_c2s { public const ushort MSGID = 2104; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        public string roomname;
    } }
    public class skill_main_ball_c2s { public const ushort MSGID = 2105; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort ballid;
    } }
    public class skill_sing_c2s { public const ushort MSGID = 2106; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        public ushort ballid;
        public ushort skillid;
    } }
    public class reconnet_room_c2s { public const ushort MSGID = 2107; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        public string key;
    } }
    public class hiding_skill_c2s { public const ushort MSGID = 2108; public class Data : C2S { public Data() : base(MSGID) { }
        public bool hide;
    } }
    public class request_voice_chat_c2s { public const ushort MSGID = 2109; public class Data : C2S { public Data() : base(MSGID) { } } }
    /// <summary>
    /// ballpos and dir are created with each Data, so their members can be set directly.
    /// targetballids starts null and needs a list assigned before entries are added. The reply,
    /// spit_bullet_s2c, drops dir and adds playerid and a balls list.
    /// </summary>
    public class spit_bullet_c2s { public const ushort MSGID = 2110; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort ballid;
        public pos ballpos = new pos();
        public pos dir = new pos();
        public List<ushort> targetballids;
    } }
    public class before_merge_c2s { public const ushort MSGID = 2111; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort ballid;
        public ushort targetid;
    } }
    public class spit_skill_c2s { public const ushort MSGID = 2112; public class Data : C2S { public Data() : base(MSGID) { }
        /// <summary>
        /// spitballs and ballids are separate fields written one after the other, and nothing in
        /// this class ties their lengths together.
        /// </summary>
        public List<spit_ball> spitballs;
        public List<ushort> ballids;
    } }
    public class add_speed_skill_c2s { public const ushort MSGID = 2113; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort skillid;
        public ushort ballid;
    } }
    public class voice_chat_c2s { public const ushort MSGID = 2114; public class Data : C2S { public Data() : base(MSGID) { }
        public string url;
    } }
    public class eat_skinneedling_c2s { public const ushort MSGID = 2115; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort ballid;
        public ushort needlingid;
    } }
    public class merge_ball_c2s { public const ushort MSGID = 2116; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort ballid;
        public ushort targetid;
    } }
    /// <summary>
    /// current and target are two independent lists. Nothing here makes their counts equal, so code
    /// pairing them by index has to check that.
    /// </summary>
    public class role_move_pos_c2s { public const ushort MSGID = 2117; public class Data : C2S { public Data() : base(MSGID) { }
        public List<ball_posinfo> current;
        public List<ball_posinfo> target;
    } }
    public class use_skill_c2s { public const ushort MSGID = 2118; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort skillid;
        public List<skill_ball> skillballs;
    } }
    public class recover_life_c2s { public const ushort MSGID = 2119; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class eat_ball_c2s { public const ushort MSGID = 2120; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort ballid;
        public ushort elementid;
    } }
    public class role_stop_move_c2s { public const ushort MSGID = 2121; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class get_room_data_c2s { public const ushort MSGID = 2122; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class leave_room_c2s { public const ushort MSGID = 2123; public class Data : C2S { public Data() : base(MSGID) { } } }
    /// <summary>
    /// roomtype is a ushort here, but in_room_s2c in Shop.cs delivers roomtype as a byte, so only
    /// values 0 to 255 can come back through that reply.
    /// </summary>
    public class join_room_c2s { public const ushort MSGID = 2124; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        public string key;
        public ushort roomtype;
        public uint id;
        public string roomname;
        public ulong teamid;
    } }
    public class heart_beat_c2s { public const ushort MSGID = 2125; public class Data : C2S { public Data() : base(MSGID) { }
        public uint time;
    } }
    /// <summary>
    /// Each reply's shared instance keeps the values of its last Parse until the next one. Fire
    /// calls the listeners on a copy of the list taken with ToArray, so a listener that removes
    /// itself or adds another during Fire changes only later calls.
    /// </summary>
    public class surprise_move_s2c : S2C { public const ushort MSGID = 2501;
        public ushort id;
        public pos from = new pos();
        public pos to = new pos();
        public float time;
    }
    public class follow_join_room_s2c : S2C { public const ushort MSGID = 2502;
        public short result;
    }
    public class over_athletics_s2c : S2C { public const ushort MSGID = 2503; }
    public class open_hongbao_s2c : S2C { public const ushort MSGID = 2504;
        public ushort level;
        public uint hongbao;
        public uint lefttime;
    }
    public class over_athletics_5s_s2c : S2C { public const ushort MSGID = 2505; }
    public class add_buff_s2c : S2C { public const ushort MSGID = 2506;
        public ulong playerid;
        public uint buffid;
        public ushort effectid;
    }
    /// <summary>
    /// There is no effectid here, so anything tied to the effectid from add_buff_s2c has to be
    /// found again from playerid and buffid alone.
    /// </summary>
    public class del_buff_s2c : S2C { public const ushort MSGID = 2507;
        public ulong playerid;
        public uint buffid;
    }
    public class join_room_errorkey_s2c : S2C { public const ushort MSGID = 2508;
        public short result;
    }
    public class change_grade_s2c : S2C { public const ushort MSGID = 2509;
        public ushort origrade;
        public ushort crugrade;
        public ushort oritstar;
        public ushort curstar;
    }
    public class skill_main_ball_s2c : S2C { public const ushort MSGID = 2510;
        public ulong playerid;
        public ushort ballid;
    }
    /// <summary>
    /// skillid and state are bytes (0 to 255), while requests such as skill_sing_c2s send skill ids
    /// as ushort. weaken and speedoperate are floats read in this order after hidingtime.
    /// </summary>
    public class hiding_skill_s2c : S2C { public const ushort MSGID = 2511;
        public ulong playerid;
        public byte skillid;
        public byte state;
        public uint hidingtime;
        public float weaken;
        public float speedoperate;
    }
    public class skill_sing_s2c : S2C { public const ushort MSGID = 2512;
        public ulong playerid;
        public ushort ballid;
        public ushort skillid;
    }
    public class request_voice_chat_s2c : S2C { public const ushort MSGID = 2513;
        public short result;
    }
    public class client_offline_s2c : S2C { public const ushort MSGID = 2514;
        public ulong playerid;
    }
    public class client_online_s2c : S2C { public const ushort MSGID = 2515;
        public ulong playerid;
    }
    public class voice_chat_s2c : S2C { public const ushort MSGID = 2516;
        public ulong playerid;
        public string url;
    }
    public class spit_bullet_s2c : S2C { public const ushort MSGID = 2517;
        public ulong playerid;
        public ushort ballid;
        public pos ballpos = new pos();
        public List<ushort> targetballids;
        public List<roomball> balls;
    }
    public class before_merge_s2c : S2C { public const ushort MSGID = 2518;
        public ulong playerid;
        public ushort ballid;
        public ushort targetid;
    }
    /// <summary>
    /// add_speed_skill_c2s sends skillid as a ushort, but this byte field can only carry 0 to 255,
    /// so a larger id cannot come back unchanged.
    /// </summary>
    public class add_speed_skill_s2c : S2C { public const ushort MSGID = 2519;
        public ulong playerid;
        public byte skillid;
    }
    public class eat_skinneedling_s2c : S2C { public const ushort MSGID = 2520;
        public ulong playerid;
        public ushort ballid;
        public ushort needlingid;
        public List<roomball> balls;
    }
    public class game_result_s2c : S2C { public const ushort MSGID = 2521;
        public List<result> results;
        public uint livetime;
        public ushort lifes;
        public List<itemdata> items;
    }
    public class merge_ball_s2c : S2C { public const ushort MSGID = 2522;
        public ulong playerid;
        public ushort ballid;
        public ushort targetid;
        public uint weight;
    }
    public class role_move_pos_s2c : S2C { public const ushort MSGID = 2523;
        public ulong playerid;
        public List<ball_posinfo> balls;
    }
    /// <summary>
    /// Has the same fields as role_move_pos_s2c. Because each id has its own shared instance and
    /// listener list, a handler added for one never sees the other.
    /// </summary>
    public class frame_role_move_s2c : S2C { public const ushort MSGID = 2524;
        public ulong playerid;
        public List<ball_posinfo> balls;
    }
    public class split_skill_s2c : S2C { public const ushort MSGID = 2525;
        public ulong playerid;
        public ushort skillid;
        public List<skill_ball> skillballs;
        public List<roomball> balls;
    }
    public class spit_skill_s2c : S2C { public const ushort MSGID = 2526;
        public ulong playerid;
        public List<spit_ball> spitballs;
    }
    public class role_stop_move_s2c : S2C { public const ushort MSGID = 2527;
        public ulong playerid;
    }
    public class eat_ball_s2c : S2C { public const ushort MSGID = 2528;
        public ulong playerid;
        public ushort ballid;
        public ushort elementid;
        public uint weight;
    }
    public class eat_more_balls_s2c : S2C { public const ushort MSGID = 2529;
        public ulong playerid;
        public List<eatball> eatballs;
        public List<roomball> balls;
    }
    /// <summary>
    /// lifes is short here, as it is in recover_life_s2c and other_join_room_s2c, so a negative
    /// count can arrive. game_result_s2c declares lifes as ushort instead.
    /// </summary>
    public class die_s2c : S2C { public const ushort MSGID = 2530;
        public ulong playerid;
        public short lifes;
    }
    public class recover_life_s2c : S2C { public const ushort MSGID = 2531;
        public ulong playerid;
        public short lifes;
        public List<roomball> balls;
    }
    public class create_element_s2c : S2C { public const ushort MSGID = 2532;
        public List<element> elements;
        public List<element> surprises;
        public List<element> skinneedlings;
    }
    public class join_room_s2c : S2C { public const ushort MSGID = 2533;
        public short result;
        public ushort roomtype;
        public uint roomtime;
        public string key;
        public string gameid;
    }
    /// <summary>
    /// Four of the lists share the element type and are told apart only by position, so their order
    /// must match the sender's. sporeowners is a separate List&lt;ulong&gt; with no length tie to
    /// spores in this class.
    /// </summary>
    public class get_room_data_s2c : S2C { public const ushort MSGID = 2534;
        public uint roomtime;
        public List<element> elements;
        public List<roomplayer> players;
        public List<element> spores;
        public List<ulong> sporeowners;
        public List<element> surprises;
        public List<element> skinneedlings;
    }
    /// <summary>
    /// Thirteen fields in a fixed order. skins is a List&lt;int&gt; like in init_skin_s2c, and icon
    /// is a short while set_icon_c2s sends a ushort.
    /// </summary>
    public class other_join_room_s2c : S2C { public const ushort MSGID = 2535;
        public ulong playerid;
        public string name;
        public short icon;
        public ushort factionid;
        public short clothesid;
        public int defaultskin;
        public List<int> skins;
        public short lifes;
        public ushort mainballid;
        public ushort charmrankno;
        public bool hide;
        public bool offline;
        public List<roomball> balls;
    }
    public class leave_room_s2c : S2C { public const ushort MSGID = 2536;
        public ulong playerid;
    }
    public class heart_beat_s2c : S2C { public const ushort MSGID = 2537;
        public uint servertime;
        public uint time;
    }
}
