/*
 * Holds the web-side request and reply layouts outside login and rooms, built and read through the
 * same C2S and S2C bases as the other msg_class files. Many requests carry a single key, such as a
 * slot, skin id or order id, and many replies answer with a short result beside that key. Several
 * replies send parallel lists, init_mall_s2c alone has eight, and nothing here checks their
 * lengths, so a listener that pairs entries by index has to.
 */
using System.Collections.Generic;

// items, skins, clothes, boxes, pay, mall, red envelopes, ranks: c2s (web ids <= GameDefine.MAX_HTTPMSGID, room ids above), then s2c. Fields go on the wire in declaration order.
namespace msg_class
{
    /// <summary>
    /// Request ids in this file run from 110 to 185 with gaps. Ids 159, 160, 162 to 164, 174 to 184
    /// and 186 to 191 belong to Account.cs, so a new id needs checking against every msg_class
    /// file.
    /// </summary>
    public class end_send_c2s { public const ushort MSGID = 110; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class before_send_c2s { public const ushort MSGID = 112; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class exchange_hb_log_c2s { public const ushort MSGID = 127; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class exchange_hb_c2s { public const ushort MSGID = 128; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort id;
    } }
    public class exchange_hbb_news_c2s { public const ushort MSGID = 129; public class Data : C2S { public Data() : base(MSGID) { }
        public uint index;
    } }
    public class moneywar_time_c2s { public const ushort MSGID = 137; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class buymall_id_c2s { public const ushort MSGID = 138; public class Data : C2S { public Data() : base(MSGID) { }
        public int mallid;
    } }
    public class get_rank_c2s { public const ushort MSGID = 140; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort type;
        public uint order;
    } }
    public class request_cdkey_c2s { public const ushort MSGID = 141; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class use_cdkey_c2s { public const ushort MSGID = 142; public class Data : C2S { public Data() : base(MSGID) { }
        public string cdkey;
    } }
    public class firstcharge_reward_c2s { public const ushort MSGID = 144; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class ischarge_ok_c2s { public const ushort MSGID = 145; public class Data : C2S { public Data() : base(MSGID) { }
        public string orderid;
    } }
    public class chargeserver_c2s { public const ushort MSGID = 146; public class Data : C2S { public Data() : base(MSGID) { }
        public string orderid;
        public string receipt;
    } }
    public class charge_c2s { public const ushort MSGID = 147; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort chargeid;
        public string paymenttype;
    } }
    public class synthesis_c2s { public const ushort MSGID = 148; public class Data : C2S { public Data() : base(MSGID) { }
        public int id;
    } }
    public class evolution_c2s { public const ushort MSGID = 149; public class Data : C2S { public Data() : base(MSGID) { }
        public int id;
    } }
    /// <summary>
    /// Clothes ids are ushort everywhere in this file, while skin ids are int. use_clothes_s2c and
    /// use_skin_s2c repeat their requests' fields with the same types and order.
    /// </summary>
    public class use_clothes_c2s { public const ushort MSGID = 150; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort id;
        public bool use;
    } }
    public class buy_skin_c2s { public const ushort MSGID = 151; public class Data : C2S { public Data() : base(MSGID) { }
        public int skinid;
    } }
    public class use_skin_c2s { public const ushort MSGID = 152; public class Data : C2S { public Data() : base(MSGID) { }
        public int skinid;
        public bool use;
    } }
    /// <summary>
    /// special_box_c2s, gold_open_c2s, open_box_time_c2s and open_box_c2s each send only a ushort
    /// slot. del_box_s2c and the box replies identify a box by the same kind of slot field.
    /// </summary>
    public class special_box_c2s { public const ushort MSGID = 154; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort slot;
    } }
    public class gold_open_c2s { public const ushort MSGID = 155; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort slot;
    } }
    public class open_box_time_c2s { public const ushort MSGID = 156; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort slot;
    } }
    public class open_box_c2s { public const ushort MSGID = 157; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort slot;
    } }
    public class view_grade_match_c2s { public const ushort MSGID = 158; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class out_room_c2s { public const ushort MSGID = 161; public class Data : C2S { public Data() : base(MSGID) { } } }
    /// <summary>
    /// sex and age go out as ushort, whereas the eRoleAttr numbering puts Sex and Age among the
    /// short-valued 2xxx keys of kv lists.
    /// </summary>
    public class update_roleinfo_c2s { public const ushort MSGID = 165; public class Data : C2S { public Data() : base(MSGID) { }
        public string name;
        public ushort sex;
        public ushort age;
    } }
    public class get_grade_score_c2s { public const ushort MSGID = 166; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class get_all_gameresult_c2s { public const ushort MSGID = 167; public class Data : C2S { public Data() : base(MSGID) { }
        public string logid;
    } }
    public class get_gameresult_c2s { public const ushort MSGID = 168; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class get_gamedata_c2s { public const ushort MSGID = 169; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class set_signature_c2s { public const ushort MSGID = 170; public class Data : C2S { public Data() : base(MSGID) { }
        public string signature;
    } }
    public class set_name_c2s { public const ushort MSGID = 171; public class Data : C2S { public Data() : base(MSGID) { }
        public string name;
    } }
    public class set_icon_c2s { public const ushort MSGID = 172; public class Data : C2S { public Data() : base(MSGID) { }
        public ushort icon;
    } }
    public class disconnnet_room_c2s { public const ushort MSGID = 173; public class Data : C2S { public Data() : base(MSGID) { }
        public int reason;
    } }
    public class game_regist_charge_c2s { public const ushort MSGID = 185; public class Data : C2S { public Data() : base(MSGID) { } } }
    /// <summary>
    /// Reply ids here run from 538 to 600 with gaps. Ids 571 to 574 in between belong to
    /// Account.cs, so ids are unique only across all msg_class files taken together.
    /// </summary>
    public class broadcast_bighb_s2c : S2C { public const ushort MSGID = 538;
        public string content;
        public int repeat;
        public ulong playerid;
    }
    /// <summary>
    /// ids, names, rmbs and times are separate fields read in this order. A listener that matches
    /// them by index should first check that all four have the same Count.
    /// </summary>
    public class exchange_hbb_news_s2c : S2C { public const ushort MSGID = 539;
        public List<uint> ids;
        public List<string> names;
        public List<ushort> rmbs;
        public List<uint> times;
    }
    public class new_grade_match_s2c : S2C { public const ushort MSGID = 542;
        public ushort hisgrade;
        public ushort hisstar;
        public ushort nowgrade;
        public ushort nowstar;
        public ushort hisrankno;
        public List<itemdata> items;
    }
    public class view_grade_match_s2c : S2C { public const ushort MSGID = 543; }
    public class exchange_hb_s2c : S2C { public const ushort MSGID = 544;
        public short result;
    }
    public class exchange_hb_log_s2c : S2C { public const ushort MSGID = 545;
        public List<double> moneys;
        public List<string> codes;
    }
    /// <summary>
    /// Eight parallel lists with mixed widths: ids, types, lables and moneytypes are short, itemids
    /// and moneys are int, and the two time lists are uint. For example, entry 3 is complete only
    /// when all eight lists hold at least four items.
    /// </summary>
    public class init_mall_s2c : S2C { public const ushort MSGID = 554;
        public List<short> ids;
        public List<short> types;
        public List<int> itemids;
        public List<short> lables;
        public List<uint> timestarts;
        public List<uint> timeends;
        public List<short> moneytypes;
        public List<int> moneys;
    }
    public class buymall_id_s2c : S2C { public const ushort MSGID = 555;
        public short result;
    }
    /// <summary>
    /// Five lists, the last one List&lt;bool&gt;. As with the mall lists, nothing here checks that
    /// they have equal lengths.
    /// </summary>
    public class moneywar_time_s2c : S2C { public const ushort MSGID = 556;
        public List<ushort> ids;
        public List<uint> starttimes;
        public List<uint> endtimes;
        public List<ushort> models;
        public List<bool> actives;
    }
    /// <summary>
    /// rank_grade_s2c and rank_eatnum_s2c share their first six fields and differ only in the last
    /// two lists. Each has its own id, so each has its own shared instance and listener list.
    /// </summary>
    public class rank_grade_s2c : S2C { public const ushort MSGID = 558;
        public ushort type;
        public uint order;
        public ushort start;
        public List<ulong> roleids;
        public List<ushort> iconids;
        public List<string> names;
        public List<ushort> grades;
        public List<ushort> stars;
    }
    public class rank_eatnum_s2c : S2C { public const ushort MSGID = 559;
        public ushort type;
        public uint order;
        public ushort start;
        public List<ulong> roleids;
        public List<ushort> iconids;
        public List<string> names;
        public List<ushort> addnums;
        public List<ushort> totalnums;
    }
    public class update_ranknum_s2c : S2C { public const ushort MSGID = 560; }
    public class use_cdkey_s2c : S2C { public const ushort MSGID = 561;
        public short result;
        public List<itemdata> items;
    }
    public class out_room_s2c : S2C { public const ushort MSGID = 566; }
    /// <summary>
    /// charge_s2c, chargeserver_s2c and ischarge_ok_s2c share the same result-then-orderid layout.
    /// Only the id decides which shared instance is filled and whose listeners fire.
    /// </summary>
    public class charge_s2c : S2C { public const ushort MSGID = 567;
        public short result;
        public string orderid;
    }
    public class chargeserver_s2c : S2C { public const ushort MSGID = 568;
        public short result;
        public string orderid;
    }
    public class ischarge_ok_s2c : S2C { public const ushort MSGID = 569;
        public short result;
        public string orderid;
    }
    public class firstcharge_reward_s2c : S2C { public const ushort MSGID = 570;
        public short result;
    }
    public class get_grade_score_s2c : S2C { public const ushort MSGID = 575; }
    public class get_all_gameresult_s2c : S2C { public const ushort MSGID = 576;
        public string logid;
        public List<gamelog> logs;
    }
    public class get_gameresult_s2c : S2C { public const ushort MSGID = 577;
        public ulong playerid;
        public List<gamelog> logs;
    }
    /// <summary>
    /// playerid is followed by six independent lists. Pairing entries across them by index needs a
    /// Count check, since this class enforces none.
    /// </summary>
    public class get_gamedata_s2c : S2C { public const ushort MSGID = 578;
        public ulong playerid;
        public List<ushort> types;
        public List<uint> times;
        public List<uint> mvps;
        public List<uint> eatnums;
        public List<uint> eatroles;
        public List<uint> maxweights;
    }
    public class init_clothes_s2c : S2C { public const ushort MSGID = 579;
        public List<ushort> clothes;
        public List<ushort> usedclothes;
    }
    public class use_clothes_s2c : S2C { public const ushort MSGID = 580;
        public ushort id;
        public bool use;
    }
    public class add_clothes_s2c : S2C { public const ushort MSGID = 581;
        public ushort id;
    }
    public class del_clothes_s2c : S2C { public const ushort MSGID = 582;
        public ushort id;
    }
    public class evolution_s2c : S2C { public const ushort MSGID = 583;
        public short result;
        public int id;
    }
    public class synthesis_s2c : S2C { public const ushort MSGID = 584;
        public short result;
        public int id;
    }
    public class init_skin_s2c : S2C { public const ushort MSGID = 585;
        public List<int> skins;
        public List<int> usedskins;
    }
    public class use_skin_s2c : S2C { public const ushort MSGID = 586;
        public int skinid;
        public bool use;
    }
    public class buy_skin_s2c : S2C { public const ushort MSGID = 587;
        public short result;
        public int skinid;
    }
    public class add_skin_s2c : S2C { public const ushort MSGID = 588;
        public int skinid;
    }
    public class del_skin_s2c : S2C { public const ushort MSGID = 589;
        public int skinid;
    }
    public class up_timerskin_s2c : S2C { public const ushort MSGID = 590;
        public int skinid;
        public uint time;
    }
    public class in_room_s2c : S2C { public const ushort MSGID = 591;
        public string ip;
        public uint port;
        public byte roomtype;
    }
    /// <summary>
    /// update_item_s2c has the same List&lt;itemdata&gt; layout, and only the id tells the two
    /// apart, each with its own shared instance.
    /// </summary>
    public class init_items_s2c : S2C { public const ushort MSGID = 593;
        public List<itemdata> items;
    }
    public class update_item_s2c : S2C { public const ushort MSGID = 594;
        public List<itemdata> items;
    }
    public class init_box_s2c : S2C { public const ushort MSGID = 595;
        public List<box> boxes;
    }
    /// <summary>
    /// box is created together with the instance, unlike the list fields, which start null. Reading
    /// box's members before any Parse therefore does not hit a null reference.
    /// </summary>
    public class add_box_s2c : S2C { public const ushort MSGID = 596;
        public box box = new box();
    }
    public class del_box_s2c : S2C { public const ushort MSGID = 597;
        public ushort slot;
    }
    public class open_box_time_s2c : S2C { public const ushort MSGID = 598;
        public ushort slot;
        public uint endtime;
        public uint id;
    }
    /// <summary>
    /// special_box_s2c uses the same result, slot, items layout under id 600.
    /// </summary>
    public class open_box_s2c : S2C { public const ushort MSGID = 599;
        public short result;
        public ushort slot;
        public List<itemdata> items;
    }
    public class special_box_s2c : S2C { public const ushort MSGID = 600;
        public short result;
        public ushort slot;
        public List<itemdata> items;
    }
}
