/*
 * Defines the social-feature messages as classes that hold only fields. Each request is a nested
 * Data class whose parameterless constructor passes the outer MSGID to the C2S base. Each reply or
 * notice derives from S2C directly and exposes its id only as a constant. A sender builds a
 * request as new name_c2s.Data with an object initializer, and a reply as new name_s2c with its
 * fields set. Several replies repeat key fields of the request that shares their name, such as
 * playerid, type, step or messageid, next to a short result. Others, such as receive_gift_s2c and
 * the notice messages, have no matching request here.
 */
using System.Collections.Generic;

// pictures, gifts, charm, messages, teams, relations, mail, chat: c2s (web ids <= GameDefine.MAX_HTTPMSGID, room ids above), then s2c. Fields go on the wire in declaration order.
namespace msg_class
{
    /// <summary>
    /// The outer class carries only the id. What goes out is the nested Data, so new
    /// view_picture_c2s.Data { playerid = x } is already a complete request with MSGID 101 handed
    /// to C2S.
    /// </summary>
    public class view_picture_c2s { public const ushort MSGID = 101; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
    } }
    public class del_picture_c2s { public const ushort MSGID = 102; public class Data : C2S { public Data() : base(MSGID) { }
        public string picture;
        public int index;
    } }
    public class add_picture_c2s { public const ushort MSGID = 103; public class Data : C2S { public Data() : base(MSGID) { }
        public string picture;
    } }
    public class get_friendly_reward_c2s { public const ushort MSGID = 104; public class Data : C2S { public Data() : base(MSGID) { }
        /// <summary>
        /// Being uint, step cannot hold a negative value. get_friendly_reward_s2c repeats the step
        /// next to result and the items handed out.
        /// </summary>
        public uint step;
    } }
    /// <summary>
    /// This request has no fields, so the message id alone forms it and the Data is sent exactly as
    /// constructed. The same holds for 106, 107, 124, 130 and 131.
    /// </summary>
    public class friendly_reward_c2s { public const ushort MSGID = 105; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class gift_list_c2s { public const ushort MSGID = 106; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class charm_third_rank_c2s { public const ushort MSGID = 107; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class charm_first_rank_c2s { public const ushort MSGID = 108; public class Data : C2S { public Data() : base(MSGID) { }
        /// <summary>
        /// Here type is a byte (0 to 255), while charm_info_c2s and charm_info_s2c use short. A
        /// value copied between them has to fit the narrower range.
        /// </summary>
        public byte type;
    } }
    public class charm_info_c2s { public const ushort MSGID = 109; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        /// <summary>
        /// charm_info_s2c declares playerid and type with the same types, so both can be copied
        /// back into the reply without conversion.
        /// </summary>
        public short type;
    } }
    public class send_gift_c2s { public const ushort MSGID = 111; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        public int giftid;
        public int num;
    } }
    public class replay_panel_c2s { public const ushort MSGID = 113; public class Data : C2S { public Data() : base(MSGID) { }
        /// <summary>
        /// start and num are both uint, so neither can be negative. replay_panel_s2c answers with a
        /// ulong total next to the messages, so the client can see how many remain beyond the
        /// window it asked for.
        /// </summary>
        public uint start;
        public uint num;
    } }
    public class complaint_message_c2s { public const ushort MSGID = 114; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        public string messageid;
    } }
    public class write_message_c2s { public const ushort MSGID = 115; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        public bool isprivate;
        public string content;
    } }
    public class del_all_message_c2s { public const ushort MSGID = 116; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
    } }
    public class set_black_c2s { public const ushort MSGID = 117; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
    } }
    public class del_message_c2s { public const ushort MSGID = 118; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        public string messageid;
    } }
    public class like_message_c2s { public const ushort MSGID = 119; public class Data : C2S { public Data() : base(MSGID) { }
        public string messageid;
        public bool like;
    } }
    /// <summary>
    /// The replyid, replyname, replycontent and replyprivate fields carry the replied-to message
    /// inline. leavemsg has matching replyname, replycontent and replyprivate slots, but it keys
    /// the quoted author by replyplayerid and has no replyid slot.
    /// </summary>
    public class reply_message_c2s { public const ushort MSGID = 120; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        public bool isprivate;
        public bool replyprivate;
        public string replyid;
        public string replyname;
        public string replycontent;
        public string content;
    } }
    /// <summary>
    /// The same paging pair as replay_panel_c2s, narrowed to one player's board. get_message_s2c
    /// repeats playerid and returns a ulong total.
    /// </summary>
    public class get_message_c2s { public const ushort MSGID = 121; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
        public uint start;
        public uint num;
    } }
    public class team_chginfo_c2s { public const ushort MSGID = 122; public class Data : C2S { public Data() : base(MSGID) { }
        public string roomname;
    } }
    public class team_kick_role_c2s { public const ushort MSGID = 123; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
    } }
    public class team_request_out_c2s { public const ushort MSGID = 124; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class team_ask_notice_add_c2s { public const ushort MSGID = 125; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong teamid;
        public bool agree;
        public ulong playerid;
    } }
    public class team_request_add_c2s { public const ushort MSGID = 126; public class Data : C2S { public Data() : base(MSGID) { }
        /// <summary>
        /// The Data constructor does not create this list, so it stays null until the sender
        /// assigns one.
        /// </summary>
        public List<ulong> playerids;
    } }
    public class share_web_ok_c2s { public const ushort MSGID = 130; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class share_web_c2s { public const ushort MSGID = 131; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class del_attention_c2s { public const ushort MSGID = 132; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
    } }
    public class find_attention_c2s { public const ushort MSGID = 133; public class Data : C2S { public Data() : base(MSGID) { }
        public string name;
    } }
    public class fans_list_c2s { public const ushort MSGID = 134; public class Data : C2S { public Data() : base(MSGID) { }
        public uint start;
        public uint num;
        /// <summary>
        /// Unlike start and num, order is a signed int.
        /// </summary>
        public int order;
    } }
    public class attention_list_c2s { public const ushort MSGID = 135; public class Data : C2S { public Data() : base(MSGID) { }
        public uint start;
        public uint num;
        /// <summary>
        /// The same three paging fields as fans_list_c2s. attention_list_s2c answers with start, a
        /// uint total and the relation entries.
        /// </summary>
        public int order;
    } }
    public class attention_c2s { public const ushort MSGID = 136; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
    } }
    public class view_role_c2s { public const ushort MSGID = 139; public class Data : C2S { public Data() : base(MSGID) { }
        public ulong playerid;
    } }
    public class op_mail_c2s { public const ushort MSGID = 143; public class Data : C2S { public Data() : base(MSGID) { }
        /// <summary>
        /// op_mail_s2c repeats both mailids and op and adds a byte states list.
        /// </summary>
        public List<ulong> mailids;
        public int op;
    } }
    public class chat_c2s { public const ushort MSGID = 153; public class Data : C2S { public Data() : base(MSGID) { }
        public string content;
    } }
    /// <summary>
    /// Replies have no nested Data and no constructor that hands over MSGID. MSGID exists only as a
    /// constant here, and every list field starts null until the sender assigns it.
    /// </summary>
    public class init_picture_s2c : S2C { public const ushort MSGID = 501;
        public ulong playerid;
        public List<string> pictures;
        public List<byte> states;
    }
    public class add_picture_s2c : S2C { public const ushort MSGID = 502;
        /// <summary>
        /// The picture replies add a leading result to the same playerid, pictures and states
        /// fields that init_picture_s2c and view_picture_s2c carry.
        /// </summary>
        public short result;
        public ulong playerid;
        public List<string> pictures;
        public List<byte> states;
    }
    public class del_picture_s2c : S2C { public const ushort MSGID = 503;
        public short result;
        public ulong playerid;
        public List<string> pictures;
        public List<byte> states;
    }
    public class view_picture_s2c : S2C { public const ushort MSGID = 504;
        public ulong playerid;
        public List<string> pictures;
        public List<byte> states;
    }
    public class send_gift_s2c : S2C { public const ushort MSGID = 505;
        public short result;
    }
    public class charm_info_s2c : S2C { public const ushort MSGID = 506;
        public ulong playerid;
        public short type;
        /// <summary>
        /// charm and friendly use the same uint types as receive_gift_s2c, so values can be copied
        /// between the two messages directly.
        /// </summary>
        public uint charm;
        public uint friendly;
        public List<charmfriend> list;
    }
    public class charm_rank_s2c : S2C { public const ushort MSGID = 507;
        public List<charmfriend> list;
    }
    public class charm_first_rank_s2c : S2C { public const ushort MSGID = 508;
        public uint frequency;
        public List<charmfriend> list;
    }
    public class charm_third_rank_s2c : S2C { public const ushort MSGID = 509;
        public uint frequency;
        public List<charmfriend> list;
    }
    public class gift_list_s2c : S2C { public const ushort MSGID = 510;
        public List<giftrecord> records;
    }
    public class receive_gift_s2c : S2C { public const ushort MSGID = 511;
        public ulong playerid;
        public ulong fromid;
        public ushort icon;
        public string name;
        public uint charm;
        public uint friendly;
    }
    /// <summary>
    /// contribution is compared with a step threshold by whichever side grants rewards. gets lists
    /// step numbers already claimed, and starttime and endtime are ulong, unlike the uint times in
    /// mail and giftrecord.
    /// </summary>
    public class friendly_reward_s2c : S2C { public const ushort MSGID = 512;
        public uint contribution;
        public List<uint> gets;
        public ulong starttime;
        public ulong endtime;
    }
    public class get_friendly_reward_s2c : S2C { public const ushort MSGID = 513;
        public short result;
        public uint step;
        public List<itemdata> items;
    }
    /// <summary>
    /// No fields: the message id alone is the notice. The same holds for 536, 541 and 553.
    /// </summary>
    public class week_rank_update_s2c : S2C { public const ushort MSGID = 514; }
    public class get_message_s2c : S2C { public const ushort MSGID = 515;
        public ulong playerid;
        public ulong total;
        public List<leavemsg> messages;
    }
    public class write_message_s2c : S2C { public const ushort MSGID = 516;
        public short result;
        public ulong playerid;
        /// <summary>
        /// This field is created with the message, so a reply sent without assigning message still
        /// carries a leavemsg whose strings are null and numbers zero. The same initializer appears
        /// in 517, 523 and 525.
        /// </summary>
        public leavemsg message = new leavemsg();
    }
    public class reply_message_s2c : S2C { public const ushort MSGID = 517;
        public short result;
        public ulong playerid;
        public leavemsg message = new leavemsg();
    }
    public class like_message_s2c : S2C { public const ushort MSGID = 518;
        public short result;
        public string messageid;
        public bool like;
    }
    public class del_message_s2c : S2C { public const ushort MSGID = 519;
        public short result;
        public ulong playerid;
        public string messageid;
    }
    public class set_black_s2c : S2C { public const ushort MSGID = 520;
        public short result;
    }
    public class del_all_message_s2c : S2C { public const ushort MSGID = 521;
        public short result;
        public ulong playerid;
    }
    public class complaint_message_s2c : S2C { public const ushort MSGID = 522;
        public short result;
    }
    public class replay_notice_s2c : S2C { public const ushort MSGID = 523;
        public leavemsg message = new leavemsg();
    }
    /// <summary>
    /// Unlike attention_list_s2c, whose total is uint, total here is ulong, matching
    /// get_message_s2c.
    /// </summary>
    public class replay_panel_s2c : S2C { public const ushort MSGID = 524;
        public ulong total;
        public List<leavemsg> messages;
    }
    public class write_message_notice_s2c : S2C { public const ushort MSGID = 525;
        public leavemsg message = new leavemsg();
    }
    public class init_message_notice_s2c : S2C { public const ushort MSGID = 526;
        public List<string> likes;
    }
    public class init_team_s2c : S2C { public const ushort MSGID = 527;
        public ulong teamid;
        public string teamname;
        public List<teamplayer> players;
    }
    public class team_notice_add_s2c : S2C { public const ushort MSGID = 528;
        public ulong playerid;
        public string name;
        public ushort icon;
        public ushort sex;
        public ushort grade;
        public ushort star;
    }
    /// <summary>
    /// teamid, teamname and players are the same fields as init_team_s2c and team_chginfo_s2c, led
    /// by result, the asking playerid and an index of the same type as teamplayer.index.
    /// </summary>
    public class team_ask_request_s2c : S2C { public const ushort MSGID = 529;
        public short result;
        public ulong playerid;
        public ushort index;
        public ulong teamid;
        public string teamname;
        public List<teamplayer> players;
    }
    public class team_request_add_s2c : S2C { public const ushort MSGID = 530;
        public short result;
    }
    public class team_request_out_s2c : S2C { public const ushort MSGID = 531;
        public short result;
    }
    public class team_request_other_out_s2c : S2C { public const ushort MSGID = 532;
        public ulong playerid;
    }
    public class team_leader_out_s2c : S2C { public const ushort MSGID = 533;
        public ulong teamid;
    }
    public class team_join_game_s2c : S2C { public const ushort MSGID = 534;
        public string ip;
        /// <summary>
        /// port is declared uint here, while server.port in the structs is ushort. A value copied
        /// from a server entry always fits, but the reverse needs a range check.
        /// </summary>
        public uint port;
        public string key;
        public byte roomtype;
        public ulong teamid;
    }
    public class team_kick_role_s2c : S2C { public const ushort MSGID = 535;
        public short result;
        public ulong playerid;
    }
    public class team_kick_other_s2c : S2C { public const ushort MSGID = 536; }
    public class team_chginfo_s2c : S2C { public const ushort MSGID = 537;
        public ulong teamid;
        public string teamname;
        public List<teamplayer> players;
    }
    public class share_web_s2c : S2C { public const ushort MSGID = 540;
        public string url;
    }
    public class share_web_ok_s2c : S2C { public const ushort MSGID = 541; }
    public class del_attention_s2c : S2C { public const ushort MSGID = 546;
        public short result;
        public ulong playerid;
        /// <summary>
        /// carestate is a single ushort in del_attention_s2c, attention_s2c, find_attention_s2c and
        /// view_role_s2c. In find_attention_s2c it sits beside the whole list, not inside each
        /// relation.
        /// </summary>
        public ushort carestate;
    }
    public class attention_s2c : S2C { public const ushort MSGID = 547;
        public short result;
        public ulong playerid;
        public ushort carestate;
    }
    public class attention_list_s2c : S2C { public const ushort MSGID = 548;
        public uint start;
        /// <summary>
        /// start echoes the request's start, and total (uint) counts the whole list, so start plus
        /// the list's count against total shows whether more pages remain. For example, 10 plus 10
        /// against 25 leaves 5.
        /// </summary>
        public uint total;
        public List<relation> list;
    }
    public class fans_list_s2c : S2C { public const ushort MSGID = 549;
        public uint start;
        public uint total;
        public List<relation> list;
    }
    public class find_attention_s2c : S2C { public const ushort MSGID = 550;
        public List<relation> list;
        public ushort carestate;
    }
    public class update_attention_s2c : S2C { public const ushort MSGID = 551;
        public List<relation> list;
    }
    public class update_fans_s2c : S2C { public const ushort MSGID = 552;
        public List<relation> list;
    }
    public class add_fans_s2c : S2C { public const ushort MSGID = 553; }
    public class view_role_s2c : S2C { public const ushort MSGID = 557;
        public ulong playerid;
        public string name;
        /// <summary>
        /// Each kv fills whichever of its value slots its key uses; see kv in the structs.
        /// </summary>
        public List<kv> attrs;
        public ushort carestate;
    }
    public class init_mail_s2c : S2C { public const ushort MSGID = 562;
        public List<mail> mails;
    }
    public class op_mail_s2c : S2C { public const ushort MSGID = 563;
        public List<ulong> mailids;
        public int op;
        public List<byte> states;
    }
    public class sync_mail_s2c : S2C { public const ushort MSGID = 564;
        public List<mail> mails;
    }
    public class broadcast_chat_s2c : S2C { public const ushort MSGID = 565;
        public string content;
        /// <summary>
        /// repeat is a signed int, unlike the unsigned counters elsewhere in these messages.
        /// </summary>
        public int repeat;
    }
    /// <summary>
    /// chat_s2c's id, 592, stands apart from the 501 to 565 block used by the other replies here.
    /// </summary>
    public class chat_s2c : S2C { public const ushort MSGID = 592;
        public ulong playerid;
        public string content;
    }
}
