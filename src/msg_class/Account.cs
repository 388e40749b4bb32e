/*
 * Defines the account and login messages as pairs of an id and a field list. To send a request,
 * code constructs the nested Data of its class, whose constructor hands the outer MSGID to C2S,
 * then fills the public fields and calls ToBytes, which lets ByteBuffer.WriteFields serialize the
 * instance. Each reply class derives from S2C directly: Parse fills it through
 * ByteBuffer.ReadFields, then Fire passes it to the registered listeners. None of the classes
 * holds any logic, so the order and types of these fields alone shape each body.
 */
using System.Collections.Generic;

// login, register, server list, notices, heartbeats: c2s (web ids <= GameDefine.MAX_HTTPMSGID, room ids above), then s2c. Fields go on the wire in declaration order.
namespace msg_class
{
    /// <summary>
    /// The outer class only holds the id. For example, new reset_passwd_c2s.Data() gets msgid 159,
    /// and its body is auth, account, passwd and smscode, in that order.
    /// </summary>
    public class reset_passwd_c2s { public const ushort MSGID = 159; public class Data : C2S { public Data() : base(MSGID) { }
        public string account;
        public string passwd;
        public string smscode;
    } }
    public class request_smscode_c2s { public const ushort MSGID = 160; public class Data : C2S { public Data() : base(MSGID) { }
        public string phone;
        public ushort type;
    } }
    public class change_passwd_c2s { public const ushort MSGID = 162; public class Data : C2S { public Data() : base(MSGID) { }
        public string oldpasswd;
        public string newpasswd;
    } }
    public class regist_account_c2s { public const ushort MSGID = 163; public class Data : C2S { public Data() : base(MSGID) { }
        public string account;
        public string passwd;
        public string smscode;
        public string guestid;
    } }
    public class regist_check_account_c2s { public const ushort MSGID = 164; public class Data : C2S { public Data() : base(MSGID) { }
        public string account;
        public string smscode;
        public ushort type;
    } }
    /// <summary>
    /// Ids 165 to 173, skipped before this one, are Shop.cs requests, so a new id must be checked
    /// against every msg_class file, not only this one.
    /// </summary>
    public class role_logout_c2s { public const ushort MSGID = 174; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class login_outqueque_c2s { public const ushort MSGID = 175; public class Data : C2S { public Data() : base(MSGID) { }
        public uint queueid;
    } }
    public class role_join_game_c2s { public const ushort MSGID = 176; public class Data : C2S { public Data() : base(MSGID) { } } }
    /// <summary>
    /// Six fields follow auth. Inserting a field in the middle shifts every later field on the
    /// wire, so both ends must change together.
    /// </summary>
    public class role_login_c2s { public const ushort MSGID = 177; public class Data : C2S { public Data() : base(MSGID) { }
        public string guestid;
        public short logintype;
        public string account;
        public string passwd;
        public string token;
        public uint queueid;
    } }
    public class role_login_auth_c2s { public const ushort MSGID = 178; public class Data : C2S { public Data() : base(MSGID) { }
        public string channelid;
        public List<kv> platform;
    } }
    /// <summary>
    /// A request with no fields of its own still writes the auth string, which starts empty, so its
    /// body is that one string.
    /// </summary>
    public class server_notice_c2s { public const ushort MSGID = 179; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class require_again_c2s { public const ushort MSGID = 180; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class http_heart_beat_c2s { public const ushort MSGID = 181; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class server_version_c2s { public const ushort MSGID = 182; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class insert_notice_c2s { public const ushort MSGID = 183; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class update_server_playernum_c2s { public const ushort MSGID = 184; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class update_gate_center_c2s { public const ushort MSGID = 186; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class gate_regist_center_c2s { public const ushort MSGID = 187; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class server_gate_info_c2s { public const ushort MSGID = 188; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class game_serverlist_c2s { public const ushort MSGID = 189; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class http_test_c2s { public const ushort MSGID = 190; public class Data : C2S { public Data() : base(MSGID) { } } }
    public class test_c2s { public const ushort MSGID = 191; public class Data : C2S { public Data() : base(MSGID) { } } }
    /// <summary>
    /// A reply has no nested type, so this class is what MessageManager keeps one of per id. Every
    /// Parse of id 571 overwrites the same result field, so a listener that keeps the reference
    /// will see later values.
    /// </summary>
    public class reset_passwd_s2c : S2C { public const ushort MSGID = 571;
        public short result;
    }
    public class regist_check_account_s2c : S2C { public const ushort MSGID = 572;
        public short result;
    }
    public class regist_account_s2c : S2C { public const ushort MSGID = 573;
        public short result;
    }
    public class change_passwd_s2c : S2C { public const ushort MSGID = 574;
        /// <summary>
        /// This result is unsigned, unlike the short results of most replies here, so it cannot
        /// hold a negative code.
        /// </summary>
        public ushort result;
    }
    /// <summary>
    /// Ids 575 to 600, which fall between change_passwd_s2c and this reply, belong to Shop.cs
    /// replies.
    /// </summary>
    public class role_login_auth_s2c : S2C { public const ushort MSGID = 601;
        public ushort result;
        public List<kv> platform;
    }
    public class role_login_s2c : S2C { public const ushort MSGID = 602;
        public short result;
        public ulong playerid;
        public string guestid;
        public string authkey;
    }
    public class role_join_game_s2c : S2C { public const ushort MSGID = 603;
        public short result;
    }
    public class other_login_s2c : S2C { public const ushort MSGID = 604; }
    public class login_queue_s2c : S2C { public const ushort MSGID = 605;
        public int num;
        public uint queueid;
    }
    public class role_logout_s2c : S2C { public const ushort MSGID = 606;
        public short result;
    }
    /// <summary>
    /// role_object_up_s2c sends the same List&lt;kv&gt; attrs without playerid and name. The kv
    /// keys follow the eRoleAttr numbering.
    /// </summary>
    public class init_role_s2c : S2C { public const ushort MSGID = 607;
        public ulong playerid;
        public string name;
        public List<kv> attrs;
    }
    public class role_object_up_s2c : S2C { public const ushort MSGID = 608;
        public List<kv> attrs;
    }
    public class notice_s2c : S2C { public const ushort MSGID = 609;
        public string notice;
        public int repeat;
    }
    public class notice_value_s2c : S2C { public const ushort MSGID = 610;
        public ushort noticeid;
        public List<string> values;
    }
    public class server_version_s2c : S2C { public const ushort MSGID = 611;
        public string version;
    }
    public class http_heart_beat_s2c : S2C { public const ushort MSGID = 612;
        public uint servertime;
    }
    public class require_again_s2c : S2C { public const ushort MSGID = 613; }
    public class game_serverlist_s2c : S2C { public const ushort MSGID = 614;
        public List<server> servers;
    }
    public class server_notice_s2c : S2C { public const ushort MSGID = 615;
        public string notice;
    }
    public class test_s2c : S2C { public const ushort MSGID = 616; }
}
