/// <summary>
/// Keeps one reusable request object for each client-to-server message type and hands it out
/// through static read-only properties, so callers fill in and send the same instance each time
/// instead of allocating a new one. Each backing field is created once by its static initializer
/// and is never reassigned anywhere in this class. The first group of properties returns its object
/// untouched. Every property from View_picture_c2s_data onward first calls
/// LuaFramework.NetworkManager.Instance().GetHttpAuth with the object's own msgid and writes the
/// result into that object's auth field, then returns it. Because the instances are shared, values
/// one caller sets stay on the object for the next caller.
/// </summary>
public class MessageSender
{
    /// <summary>
    /// One shared instance, built by its static field initializer before MessageSender's static
    /// members are first used, and kept for the life of the program. No code in this class replaces
    /// it, so every caller of the property below works on this same object.
    /// </summary>
    private static msg_class.team_follow_join_c2s.Data m_team_follow_join_c2s_data = new msg_class.team_follow_join_c2s.Data();
    /// <summary>
    /// Returns the shared object directly, with no auth filled in. Two reads give the same
    /// reference, so a change made through one is visible through the other. Fields left over from
    /// an earlier use stay set unless the caller overwrites them.
    /// </summary>
    public static msg_class.team_follow_join_c2s.Data Team_follow_join_c2s_data { get { return MessageSender.m_team_follow_join_c2s_data; } }
    /// <summary>
    /// Same pattern as the field above: one instance created at type initialization. From outside
    /// it is reachable only through the getter below, which has no setter, so callers can change
    /// the object's fields but cannot swap the object.
    /// </summary>
    private static msg_class.aoi_c2s.Data m_aoi_c2s_data = new msg_class.aoi_c2s.Data();
    /// <summary>
    /// A plain getter with no side effects. Reading it neither touches NetworkManager nor changes
    /// any field, unlike the getters from View_picture_c2s_data onward.
    /// </summary>
    public static msg_class.aoi_c2s.Data Aoi_c2s_data { get { return MessageSender.m_aoi_c2s_data; } }
    /// <summary>
    /// Separate object from Eat_ball_c2s_data further down. Filling one leaves the other's fields
    /// as they were.
    /// </summary>
    private static msg_class.eat_more_balls_c2s.Data m_eat_more_balls_c2s_data = new msg_class.eat_more_balls_c2s.Data();
    /// <summary>
    /// Callers that fill this object should set every field the message needs, because nothing here
    /// resets the instance between uses.
    /// </summary>
    public static msg_class.eat_more_balls_c2s.Data Eat_more_balls_c2s_data { get { return MessageSender.m_eat_more_balls_c2s_data; } }
    /// <summary>
    /// The object is held in a private static field so that it survives across calls. This is what
    /// lets the property return an object without allocating one on every send.
    /// </summary>
    private static msg_class.follow_join_room_c2s.Data m_follow_join_room_c2s_data = new msg_class.follow_join_room_c2s.Data();
    public static msg_class.follow_join_room_c2s.Data Follow_join_room_c2s_data { get { return MessageSender.m_follow_join_room_c2s_data; } }
    private static msg_class.skill_main_ball_c2s.Data m_skill_main_ball_c2s_data = new msg_class.skill_main_ball_c2s.Data();
    /// <summary>
    /// Like the other getters in this first group, this one adds no auth value. This class never
    /// writes auth on the object it returns.
    /// </summary>
    public static msg_class.skill_main_ball_c2s.Data Skill_main_ball_c2s_data { get { return MessageSender.m_skill_main_ball_c2s_data; } }
    private static msg_class.skill_sing_c2s.Data m_skill_sing_c2s_data = new msg_class.skill_sing_c2s.Data();
    public static msg_class.skill_sing_c2s.Data Skill_sing_c2s_data { get { return MessageSender.m_skill_sing_c2s_data; } }
    /// <summary>
    /// Kept apart from Disconnnet_room_c2s_data near the end of the class. The two are separate
    /// types and separate objects, and only the later one has auth written when it is read.
    /// </summary>
    private static msg_class.reconnet_room_c2s.Data m_reconnet_room_c2s_data = new msg_class.reconnet_room_c2s.Data();
    public static msg_class.reconnet_room_c2s.Data Reconnet_room_c2s_data { get { return MessageSender.m_reconnet_room_c2s_data; } }
    private static msg_class.hiding_skill_c2s.Data m_hiding_skill_c2s_data = new msg_class.hiding_skill_c2s.Data();
    public static msg_class.hiding_skill_c2s.Data Hiding_skill_c2s_data { get { return MessageSender.m_hiding_skill_c2s_data; } }
    /// <summary>
    /// The request and send sides of voice chat are two types with two shared objects, this one and
    /// Voice_chat_c2s_data below, so setting fields on one does not change the other.
    /// </summary>
    private static msg_class.request_voice_chat_c2s.Data m_request_voice_chat_c2s_data = new msg_class.request_voice_chat_c2s.Data();
    /// <summary>
    /// The getter is a single field read, so repeated calls are cheap and return the identical
    /// reference each time.
    /// </summary>
    public static msg_class.request_voice_chat_c2s.Data Request_voice_chat_c2s_data { get { return MessageSender.m_request_voice_chat_c2s_data; } }
    private static msg_class.spit_bullet_c2s.Data m_spit_bullet_c2s_data = new msg_class.spit_bullet_c2s.Data();
    public static msg_class.spit_bullet_c2s.Data Spit_bullet_c2s_data { get { return MessageSender.m_spit_bullet_c2s_data; } }
    private static msg_class.before_merge_c2s.Data m_before_merge_c2s_data = new msg_class.before_merge_c2s.Data();
    public static msg_class.before_merge_c2s.Data Before_merge_c2s_data { get { return MessageSender.m_before_merge_c2s_data; } }
    private static msg_class.spit_skill_c2s.Data m_spit_skill_c2s_data = new msg_class.spit_skill_c2s.Data();
    public static msg_class.spit_skill_c2s.Data Spit_skill_c2s_data { get { return MessageSender.m_spit_skill_c2s_data; } }
    /// <summary>
    /// Like every field here, this is initialized inline rather than in a static constructor. No
    /// instance member of MessageSender is needed to reach it.
    /// </summary>
    private static msg_class.add_speed_skill_c2s.Data m_add_speed_skill_c2s_data = new msg_class.add_speed_skill_c2s.Data();
    public static msg_class.add_speed_skill_c2s.Data Add_speed_skill_c2s_data { get { return MessageSender.m_add_speed_skill_c2s_data; } }
    private static msg_class.voice_chat_c2s.Data m_voice_chat_c2s_data = new msg_class.voice_chat_c2s.Data();
    public static msg_class.voice_chat_c2s.Data Voice_chat_c2s_data { get { return MessageSender.m_voice_chat_c2s_data; } }
    private static msg_class.eat_skinneedling_c2s.Data m_eat_skinneedling_c2s_data = new msg_class.eat_skinneedling_c2s.Data();
    public static msg_class.eat_skinneedling_c2s.Data Eat_skinneedling_c2s_data { get { return MessageSender.m_eat_skinneedling_c2s_data; } }
    private static msg_class.merge_ball_c2s.Data m_merge_ball_c2s_data = new msg_class.merge_ball_c2s.Data();
    public static msg_class.merge_ball_c2s.Data Merge_ball_c2s_data { get { return MessageSender.m_merge_ball_c2s_data; } }
    private static msg_class.role_move_pos_c2s.Data m_role_move_pos_c2s_data = new msg_class.role_move_pos_c2s.Data();
    /// <summary>
    /// The same instance comes back on every read. A caller that kept a reference from an earlier
    /// read and a caller reading the property now are therefore editing one object, so finish
    /// filling and handing off one message before starting the next.
    /// </summary>
    public static msg_class.role_move_pos_c2s.Data Role_move_pos_c2s_data { get { return MessageSender.m_role_move_pos_c2s_data; } }
    private static msg_class.use_skill_c2s.Data m_use_skill_c2s_data = new msg_class.use_skill_c2s.Data();
    public static msg_class.use_skill_c2s.Data Use_skill_c2s_data { get { return MessageSender.m_use_skill_c2s_data; } }
    private static msg_class.recover_life_c2s.Data m_recover_life_c2s_data = new msg_class.recover_life_c2s.Data();
    public static msg_class.recover_life_c2s.Data Recover_life_c2s_data { get { return MessageSender.m_recover_life_c2s_data; } }
    private static msg_class.eat_ball_c2s.Data m_eat_ball_c2s_data = new msg_class.eat_ball_c2s.Data();
    public static msg_class.eat_ball_c2s.Data Eat_ball_c2s_data { get { return MessageSender.m_eat_ball_c2s_data; } }
    /// <summary>
    /// Paired by name with Role_move_pos_c2s_data above, but each has its own object. A stop
    /// request does not clear fields set on the move object.
    /// </summary>
    private static msg_class.role_stop_move_c2s.Data m_role_stop_move_c2s_data = new msg_class.role_stop_move_c2s.Data();
    public static msg_class.role_stop_move_c2s.Data Role_stop_move_c2s_data { get { return MessageSender.m_role_stop_move_c2s_data; } }
    private static msg_class.get_room_data_c2s.Data m_get_room_data_c2s_data = new msg_class.get_room_data_c2s.Data();
    public static msg_class.get_room_data_c2s.Data Get_room_data_c2s_data { get { return MessageSender.m_get_room_data_c2s_data; } }
    /// <summary>
    /// Separate from Out_room_c2s_data further down. This one is returned as stored, while that one
    /// has auth written on every read.
    /// </summary>
    private static msg_class.leave_room_c2s.Data m_leave_room_c2s_data = new msg_class.leave_room_c2s.Data();
    public static msg_class.leave_room_c2s.Data Leave_room_c2s_data { get { return MessageSender.m_leave_room_c2s_data; } }
    private static msg_class.join_room_c2s.Data m_join_room_c2s_data = new msg_class.join_room_c2s.Data();
    public static msg_class.join_room_c2s.Data Join_room_c2s_data { get { return MessageSender.m_join_room_c2s_data; } }
    /// <summary>
    /// Backing object for Heart_beat_c2s_data. Despite the similar name, it is a different type
    /// from http_heart_beat_c2s, and unlike that property's getter further down, this one sets no
    /// auth.
    /// </summary>
    private static msg_class.heart_beat_c2s.Data m_heart_beat_c2s_data = new msg_class.heart_beat_c2s.Data();
    /// <summary>
    /// This is the last property that returns its object with no side effect. From the next
    /// property on, every getter writes auth before it returns.
    /// </summary>
    public static msg_class.heart_beat_c2s.Data Heart_beat_c2s_data { get { return MessageSender.m_heart_beat_c2s_data; } }
    /// <summary>
    /// The first object whose getter refreshes auth. The field itself is still created once and
    /// reused; only its auth member is rewritten on each read.
    /// </summary>
    private static msg_class.view_picture_c2s.Data m_view_picture_c2s_data = new msg_class.view_picture_c2s.Data();
    public static msg_class.view_picture_c2s.Data View_picture_c2s_data
    {
        // The getter does two steps in a fixed order: it computes auth from this object's current
        // msgid, then returns the object. Because the call happens on every read, reading the
        // property is not a pure lookup; it reaches into the network manager each time.
        get
        {
            // Trace: a caller reads View_picture_c2s_data. The getter reads
            // m_view_picture_c2s_data.msgid, passes it to GetHttpAuth on the object returned by
            // NetworkManager.Instance(), and stores the result in the same object's auth. A second
            // read repeats the call and overwrites auth with a new result. If the call throws, the
            // exception leaves the getter before the return, and the caller gets no object.
            MessageSender.m_view_picture_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_view_picture_c2s_data.msgid);
            // Returns the same shared instance the field holds, now carrying the auth just
            // computed. The caller fills the remaining fields on this object.
            return MessageSender.m_view_picture_c2s_data;
        }
    }
    private static msg_class.del_picture_c2s.Data m_del_picture_c2s_data = new msg_class.del_picture_c2s.Data();
    /// <summary>
    /// Uses the same refresh at read time as View_picture_c2s_data. Since auth is computed when the
    /// property is read, it reflects what GetHttpAuth returned at the most recent read, not at the
    /// moment the message is later sent.
    /// </summary>
    public static msg_class.del_picture_c2s.Data Del_picture_c2s_data
    {
        get
        {
            // msgid is taken from the object itself rather than passed in, so the auth value is
            // computed from whatever msgid this instance holds at read time. If msgid changes
            // after the read, auth keeps the value computed from the old msgid until the property
            // is read again.
            MessageSender.m_del_picture_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_del_picture_c2s_data.msgid);
            return MessageSender.m_del_picture_c2s_data;
        }
    }
    private static msg_class.add_picture_c2s.Data m_add_picture_c2s_data = new msg_class.add_picture_c2s.Data();
    public static msg_class.add_picture_c2s.Data Add_picture_c2s_data
    {
        get
        {
            // The write to auth goes to the shared object, so any reference obtained earlier sees
            // the new auth too. There is no copy for each call.
            MessageSender.m_add_picture_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_add_picture_c2s_data.msgid);
            return MessageSender.m_add_picture_c2s_data;
        }
    }
    private static msg_class.get_friendly_reward_c2s.Data m_get_friendly_reward_c2s_data = new msg_class.get_friendly_reward_c2s.Data();
    public static msg_class.get_friendly_reward_c2s.Data Get_friendly_reward_c2s_data
    {
        get
        {
            // NetworkManager is looked up through Instance() on each read rather than cached in a
            // field, so the getter uses whichever instance Instance() returns at that moment.
            MessageSender.m_get_friendly_reward_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_get_friendly_reward_c2s_data.msgid);
            return MessageSender.m_get_friendly_reward_c2s_data;
        }
    }
    private static msg_class.friendly_reward_c2s.Data m_friendly_reward_c2s_data = new msg_class.friendly_reward_c2s.Data();
    /// <summary>
    /// Separate object and message type from Get_friendly_reward_c2s_data above. The two share no
    /// state, and each has its own msgid and auth.
    /// </summary>
    public static msg_class.friendly_reward_c2s.Data Friendly_reward_c2s_data
    {
        get
        {
            MessageSender.m_friendly_reward_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_friendly_reward_c2s_data.msgid);
            return MessageSender.m_friendly_reward_c2s_data;
        }
    }
    private static msg_class.gift_list_c2s.Data m_gift_list_c2s_data = new msg_class.gift_list_c2s.Data();
    public static msg_class.gift_list_c2s.Data Gift_list_c2s_data
    {
        get
        {
            // No check sits between the two calls. The value returned by Instance() is used at
            // once, and whatever GetHttpAuth returns is stored in auth unchanged.
            MessageSender.m_gift_list_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_gift_list_c2s_data.msgid);
            return MessageSender.m_gift_list_c2s_data;
        }
    }
    /// <summary>
    /// Each charm request type has its own backing object, so filling Charm_third_rank_c2s_data
    /// leaves Charm_first_rank_c2s_data and Charm_info_c2s_data untouched.
    /// </summary>
    private static msg_class.charm_third_rank_c2s.Data m_charm_third_rank_c2s_data = new msg_class.charm_third_rank_c2s.Data();
    public static msg_class.charm_third_rank_c2s.Data Charm_third_rank_c2s_data
    {
        get
        {
            MessageSender.m_charm_third_rank_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_charm_third_rank_c2s_data.msgid);
            return MessageSender.m_charm_third_rank_c2s_data;
        }
    }
    private static msg_class.charm_first_rank_c2s.Data m_charm_first_rank_c2s_data = new msg_class.charm_first_rank_c2s.Data();
    public static msg_class.charm_first_rank_c2s.Data Charm_first_rank_c2s_data
    {
        get
        {
            MessageSender.m_charm_first_rank_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_charm_first_rank_c2s_data.msgid);
            return MessageSender.m_charm_first_rank_c2s_data;
        }
    }
    private static msg_class.charm_info_c2s.Data m_charm_info_c2s_data = new msg_class.charm_info_c2s.Data();
    public static msg_class.charm_info_c2s.Data Charm_info_c2s_data
    {
        get
        {
            MessageSender.m_charm_info_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_charm_info_c2s_data.msgid);
            return MessageSender.m_charm_info_c2s_data;
        }
    }
    private static msg_class.end_send_c2s.Data m_end_send_c2s_data = new msg_class.end_send_c2s.Data();
    public static msg_class.end_send_c2s.Data End_send_c2s_data
    {
        get
        {
            // Only auth is assigned here. Every other field on the object keeps the value a
            // previous caller left, so this getter never resets the object.
            MessageSender.m_end_send_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_end_send_c2s_data.msgid);
            return MessageSender.m_end_send_c2s_data;
        }
    }
    private static msg_class.send_gift_c2s.Data m_send_gift_c2s_data = new msg_class.send_gift_c2s.Data();
    /// <summary>
    /// Reading Before_send_c2s_data, Send_gift_c2s_data and End_send_c2s_data in any order gives
    /// three distinct objects, each with auth computed from its own msgid at its own read.
    /// </summary>
    public static msg_class.send_gift_c2s.Data Send_gift_c2s_data
    {
        get
        {
            MessageSender.m_send_gift_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_send_gift_c2s_data.msgid);
            return MessageSender.m_send_gift_c2s_data;
        }
    }
    private static msg_class.before_send_c2s.Data m_before_send_c2s_data = new msg_class.before_send_c2s.Data();
    public static msg_class.before_send_c2s.Data Before_send_c2s_data
    {
        get
        {
            MessageSender.m_before_send_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_before_send_c2s_data.msgid);
            return MessageSender.m_before_send_c2s_data;
        }
    }
    private static msg_class.replay_panel_c2s.Data m_replay_panel_c2s_data = new msg_class.replay_panel_c2s.Data();
    public static msg_class.replay_panel_c2s.Data Replay_panel_c2s_data
    {
        get
        {
            // The getter passes GetHttpAuth only the msgid. Nothing else on the object, such as
            // fields the caller has already filled, goes into the auth computation from this
            // class.
            MessageSender.m_replay_panel_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_replay_panel_c2s_data.msgid);
            return MessageSender.m_replay_panel_c2s_data;
        }
    }
    private static msg_class.complaint_message_c2s.Data m_complaint_message_c2s_data = new msg_class.complaint_message_c2s.Data();
    public static msg_class.complaint_message_c2s.Data Complaint_message_c2s_data
    {
        get
        {
            // The order of the statements matters: the assignment comes first, so the object
            // handed back already holds the auth from this read rather than from an earlier one.
            MessageSender.m_complaint_message_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_complaint_message_c2s_data.msgid);
            return MessageSender.m_complaint_message_c2s_data;
        }
    }
    private static msg_class.write_message_c2s.Data m_write_message_c2s_data = new msg_class.write_message_c2s.Data();
    public static msg_class.write_message_c2s.Data Write_message_c2s_data
    {
        get
        {
            MessageSender.m_write_message_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_write_message_c2s_data.msgid);
            return MessageSender.m_write_message_c2s_data;
        }
    }
    /// <summary>
    /// del_all_message_c2s and del_message_c2s below are separate types with separate shared
    /// objects. Reading one does not refresh the other's auth.
    /// </summary>
    private static msg_class.del_all_message_c2s.Data m_del_all_message_c2s_data = new msg_class.del_all_message_c2s.Data();
    public static msg_class.del_all_message_c2s.Data Del_all_message_c2s_data
    {
        get
        {
            MessageSender.m_del_all_message_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_del_all_message_c2s_data.msgid);
            return MessageSender.m_del_all_message_c2s_data;
        }
    }
    private static msg_class.set_black_c2s.Data m_set_black_c2s_data = new msg_class.set_black_c2s.Data();
    public static msg_class.set_black_c2s.Data Set_black_c2s_data
    {
        get
        {
            MessageSender.m_set_black_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_set_black_c2s_data.msgid);
            return MessageSender.m_set_black_c2s_data;
        }
    }
    private static msg_class.del_message_c2s.Data m_del_message_c2s_data = new msg_class.del_message_c2s.Data();
    public static msg_class.del_message_c2s.Data Del_message_c2s_data
    {
        get
        {
            // Reading this property twice before sending calls GetHttpAuth twice. Only the second
            // result stays in auth, because each read overwrites the field.
            MessageSender.m_del_message_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_del_message_c2s_data.msgid);
            return MessageSender.m_del_message_c2s_data;
        }
    }
    private static msg_class.like_message_c2s.Data m_like_message_c2s_data = new msg_class.like_message_c2s.Data();
    public static msg_class.like_message_c2s.Data Like_message_c2s_data
    {
        get
        {
            MessageSender.m_like_message_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_like_message_c2s_data.msgid);
            return MessageSender.m_like_message_c2s_data;
        }
    }
    private static msg_class.reply_message_c2s.Data m_reply_message_c2s_data = new msg_class.reply_message_c2s.Data();
    public static msg_class.reply_message_c2s.Data Reply_message_c2s_data
    {
        get
        {
            MessageSender.m_reply_message_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_reply_message_c2s_data.msgid);
            return MessageSender.m_reply_message_c2s_data;
        }
    }
    /// <summary>
    /// Get_message_c2s_data follows the same rule: its auth is only as recent as the last read of
    /// this property. A reference held across several sends keeps the auth from when it was read.
    /// </summary>
    private static msg_class.get_message_c2s.Data m_get_message_c2s_data = new msg_class.get_message_c2s.Data();
    public static msg_class.get_message_c2s.Data Get_message_c2s_data
    {
        get
        {
            MessageSender.m_get_message_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_get_message_c2s_data.msgid);
            return MessageSender.m_get_message_c2s_data;
        }
    }
    /// <summary>
    /// The team properties from here down each own their object and recompute auth on read. This is
    /// unlike Team_follow_join_c2s_data at the top of the class, whose getter sets no auth.
    /// </summary>
    private static msg_class.team_chginfo_c2s.Data m_team_chginfo_c2s_data = new msg_class.team_chginfo_c2s.Data();
    public static msg_class.team_chginfo_c2s.Data Team_chginfo_c2s_data
    {
        get
        {
            MessageSender.m_team_chginfo_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_team_chginfo_c2s_data.msgid);
            return MessageSender.m_team_chginfo_c2s_data;
        }
    }
    private static msg_class.team_kick_role_c2s.Data m_team_kick_role_c2s_data = new msg_class.team_kick_role_c2s.Data();
    public static msg_class.team_kick_role_c2s.Data Team_kick_role_c2s_data
    {
        get
        {
            MessageSender.m_team_kick_role_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_team_kick_role_c2s_data.msgid);
            return MessageSender.m_team_kick_role_c2s_data;
        }
    }
    private static msg_class.team_request_out_c2s.Data m_team_request_out_c2s_data = new msg_class.team_request_out_c2s.Data();
    public static msg_class.team_request_out_c2s.Data Team_request_out_c2s_data
    {
        get
        {
            MessageSender.m_team_request_out_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_team_request_out_c2s_data.msgid);
            return MessageSender.m_team_request_out_c2s_data;
        }
    }
    private static msg_class.team_ask_notice_add_c2s.Data m_team_ask_notice_add_c2s_data = new msg_class.team_ask_notice_add_c2s.Data();
    public static msg_class.team_ask_notice_add_c2s.Data Team_ask_notice_add_c2s_data
    {
        get
        {
            // Team_ask_notice_add_c2s_data and Team_request_add_c2s_data below are distinct
            // objects. Their auth values come from separate GetHttpAuth calls, each made with its
            // own object's msgid.
            MessageSender.m_team_ask_notice_add_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_team_ask_notice_add_c2s_data.msgid);
            return MessageSender.m_team_ask_notice_add_c2s_data;
        }
    }
    private static msg_class.team_request_add_c2s.Data m_team_request_add_c2s_data = new msg_class.team_request_add_c2s.Data();
    public static msg_class.team_request_add_c2s.Data Team_request_add_c2s_data
    {
        get
        {
            MessageSender.m_team_request_add_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_team_request_add_c2s_data.msgid);
            return MessageSender.m_team_request_add_c2s_data;
        }
    }
    /// <summary>
    /// Exchange_hb_log_c2s_data, Exchange_hb_c2s_data and Exchange_hbb_news_c2s_data are three
    /// separate fields. Their similar names do not mean they share state.
    /// </summary>
    private static msg_class.exchange_hb_log_c2s.Data m_exchange_hb_log_c2s_data = new msg_class.exchange_hb_log_c2s.Data();
    public static msg_class.exchange_hb_log_c2s.Data Exchange_hb_log_c2s_data
    {
        get
        {
            MessageSender.m_exchange_hb_log_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_exchange_hb_log_c2s_data.msgid);
            return MessageSender.m_exchange_hb_log_c2s_data;
        }
    }
    private static msg_class.exchange_hb_c2s.Data m_exchange_hb_c2s_data = new msg_class.exchange_hb_c2s.Data();
    public static msg_class.exchange_hb_c2s.Data Exchange_hb_c2s_data
    {
        get
        {
            MessageSender.m_exchange_hb_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_exchange_hb_c2s_data.msgid);
            return MessageSender.m_exchange_hb_c2s_data;
        }
    }
    private static msg_class.exchange_hbb_news_c2s.Data m_exchange_hbb_news_c2s_data = new msg_class.exchange_hbb_news_c2s.Data();
    public static msg_class.exchange_hbb_news_c2s.Data Exchange_hbb_news_c2s_data
    {
        get
        {
            MessageSender.m_exchange_hbb_news_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_exchange_hbb_news_c2s_data.msgid);
            return MessageSender.m_exchange_hbb_news_c2s_data;
        }
    }
    private static msg_class.share_web_ok_c2s.Data m_share_web_ok_c2s_data = new msg_class.share_web_ok_c2s.Data();
    public static msg_class.share_web_ok_c2s.Data Share_web_ok_c2s_data
    {
        get
        {
            // Share_web_ok_c2s_data and Share_web_c2s_data below are refreshed independently.
            // Reading one leaves the other's auth as it was at its own last read.
            MessageSender.m_share_web_ok_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_share_web_ok_c2s_data.msgid);
            return MessageSender.m_share_web_ok_c2s_data;
        }
    }
    private static msg_class.share_web_c2s.Data m_share_web_c2s_data = new msg_class.share_web_c2s.Data();
    public static msg_class.share_web_c2s.Data Share_web_c2s_data
    {
        get
        {
            MessageSender.m_share_web_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_share_web_c2s_data.msgid);
            return MessageSender.m_share_web_c2s_data;
        }
    }
    private static msg_class.del_attention_c2s.Data m_del_attention_c2s_data = new msg_class.del_attention_c2s.Data();
    public static msg_class.del_attention_c2s.Data Del_attention_c2s_data
    {
        get
        {
            // The getter has a side effect but no setter. The only way to change what this object
            // carries is to change its fields through the returned reference.
            MessageSender.m_del_attention_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_del_attention_c2s_data.msgid);
            return MessageSender.m_del_attention_c2s_data;
        }
    }
    private static msg_class.find_attention_c2s.Data m_find_attention_c2s_data = new msg_class.find_attention_c2s.Data();
    public static msg_class.find_attention_c2s.Data Find_attention_c2s_data
    {
        get
        {
            MessageSender.m_find_attention_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_find_attention_c2s_data.msgid);
            return MessageSender.m_find_attention_c2s_data;
        }
    }
    private static msg_class.fans_list_c2s.Data m_fans_list_c2s_data = new msg_class.fans_list_c2s.Data();
    public static msg_class.fans_list_c2s.Data Fans_list_c2s_data
    {
        get
        {
            MessageSender.m_fans_list_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_fans_list_c2s_data.msgid);
            return MessageSender.m_fans_list_c2s_data;
        }
    }
    private static msg_class.attention_list_c2s.Data m_attention_list_c2s_data = new msg_class.attention_list_c2s.Data();
    public static msg_class.attention_list_c2s.Data Attention_list_c2s_data
    {
        get
        {
            MessageSender.m_attention_list_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_attention_list_c2s_data.msgid);
            return MessageSender.m_attention_list_c2s_data;
        }
    }
    /// <summary>
    /// Attention_c2s_data, Attention_list_c2s_data, Find_attention_c2s_data and
    /// Del_attention_c2s_data each keep their own instance, so a field set for one request never
    /// leaks into another.
    /// </summary>
    private static msg_class.attention_c2s.Data m_attention_c2s_data = new msg_class.attention_c2s.Data();
    public static msg_class.attention_c2s.Data Attention_c2s_data
    {
        get
        {
            MessageSender.m_attention_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_attention_c2s_data.msgid);
            return MessageSender.m_attention_c2s_data;
        }
    }
    private static msg_class.moneywar_time_c2s.Data m_moneywar_time_c2s_data = new msg_class.moneywar_time_c2s.Data();
    public static msg_class.moneywar_time_c2s.Data Moneywar_time_c2s_data
    {
        get
        {
            MessageSender.m_moneywar_time_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_moneywar_time_c2s_data.msgid);
            return MessageSender.m_moneywar_time_c2s_data;
        }
    }
    private static msg_class.buymall_id_c2s.Data m_buymall_id_c2s_data = new msg_class.buymall_id_c2s.Data();
    public static msg_class.buymall_id_c2s.Data Buymall_id_c2s_data
    {
        get
        {
            // The getter does not validate the object's fields. Only auth is set here, and any
            // field the caller leaves unset keeps its previous or initial value.
            MessageSender.m_buymall_id_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_buymall_id_c2s_data.msgid);
            return MessageSender.m_buymall_id_c2s_data;
        }
    }
    private static msg_class.view_role_c2s.Data m_view_role_c2s_data = new msg_class.view_role_c2s.Data();
    public static msg_class.view_role_c2s.Data View_role_c2s_data
    {
        get
        {
            MessageSender.m_view_role_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_view_role_c2s_data.msgid);
            return MessageSender.m_view_role_c2s_data;
        }
    }
    private static msg_class.get_rank_c2s.Data m_get_rank_c2s_data = new msg_class.get_rank_c2s.Data();
    public static msg_class.get_rank_c2s.Data Get_rank_c2s_data
    {
        get
        {
            MessageSender.m_get_rank_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_get_rank_c2s_data.msgid);
            return MessageSender.m_get_rank_c2s_data;
        }
    }
    private static msg_class.request_cdkey_c2s.Data m_request_cdkey_c2s_data = new msg_class.request_cdkey_c2s.Data();
    public static msg_class.request_cdkey_c2s.Data Request_cdkey_c2s_data
    {
        get
        {
            MessageSender.m_request_cdkey_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_request_cdkey_c2s_data.msgid);
            return MessageSender.m_request_cdkey_c2s_data;
        }
    }
    /// <summary>
    /// Request_cdkey_c2s_data and Use_cdkey_c2s_data are written the same way, but each passes its
    /// own object's msgid to GetHttpAuth.
    /// </summary>
    private static msg_class.use_cdkey_c2s.Data m_use_cdkey_c2s_data = new msg_class.use_cdkey_c2s.Data();
    public static msg_class.use_cdkey_c2s.Data Use_cdkey_c2s_data
    {
        get
        {
            MessageSender.m_use_cdkey_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_use_cdkey_c2s_data.msgid);
            return MessageSender.m_use_cdkey_c2s_data;
        }
    }
    private static msg_class.op_mail_c2s.Data m_op_mail_c2s_data = new msg_class.op_mail_c2s.Data();
    public static msg_class.op_mail_c2s.Data Op_mail_c2s_data
    {
        get
        {
            MessageSender.m_op_mail_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_op_mail_c2s_data.msgid);
            return MessageSender.m_op_mail_c2s_data;
        }
    }
    private static msg_class.firstcharge_reward_c2s.Data m_firstcharge_reward_c2s_data = new msg_class.firstcharge_reward_c2s.Data();
    public static msg_class.firstcharge_reward_c2s.Data Firstcharge_reward_c2s_data
    {
        get
        {
            MessageSender.m_firstcharge_reward_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_firstcharge_reward_c2s_data.msgid);
            return MessageSender.m_firstcharge_reward_c2s_data;
        }
    }
    private static msg_class.ischarge_ok_c2s.Data m_ischarge_ok_c2s_data = new msg_class.ischarge_ok_c2s.Data();
    public static msg_class.ischarge_ok_c2s.Data Ischarge_ok_c2s_data
    {
        get
        {
            MessageSender.m_ischarge_ok_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_ischarge_ok_c2s_data.msgid);
            return MessageSender.m_ischarge_ok_c2s_data;
        }
    }
    /// <summary>
    /// Chargeserver_c2s_data, Ischarge_ok_c2s_data and Charge_c2s_data are three independent
    /// objects. Each has its auth recomputed only when that particular property is read.
    /// </summary>
    private static msg_class.chargeserver_c2s.Data m_chargeserver_c2s_data = new msg_class.chargeserver_c2s.Data();
    public static msg_class.chargeserver_c2s.Data Chargeserver_c2s_data
    {
        get
        {
            MessageSender.m_chargeserver_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_chargeserver_c2s_data.msgid);
            return MessageSender.m_chargeserver_c2s_data;
        }
    }
    private static msg_class.charge_c2s.Data m_charge_c2s_data = new msg_class.charge_c2s.Data();
    public static msg_class.charge_c2s.Data Charge_c2s_data
    {
        get
        {
            MessageSender.m_charge_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_charge_c2s_data.msgid);
            return MessageSender.m_charge_c2s_data;
        }
    }
    private static msg_class.synthesis_c2s.Data m_synthesis_c2s_data = new msg_class.synthesis_c2s.Data();
    public static msg_class.synthesis_c2s.Data Synthesis_c2s_data
    {
        get
        {
            MessageSender.m_synthesis_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_synthesis_c2s_data.msgid);
            return MessageSender.m_synthesis_c2s_data;
        }
    }
    private static msg_class.evolution_c2s.Data m_evolution_c2s_data = new msg_class.evolution_c2s.Data();
    public static msg_class.evolution_c2s.Data Evolution_c2s_data
    {
        get
        {
            MessageSender.m_evolution_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_evolution_c2s_data.msgid);
            return MessageSender.m_evolution_c2s_data;
        }
    }
    private static msg_class.use_clothes_c2s.Data m_use_clothes_c2s_data = new msg_class.use_clothes_c2s.Data();
    public static msg_class.use_clothes_c2s.Data Use_clothes_c2s_data
    {
        get
        {
            // Use_clothes_c2s_data and Use_skin_c2s_data further down follow the same read-time
            // refresh, and neither reading touches the other's object.
            MessageSender.m_use_clothes_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_use_clothes_c2s_data.msgid);
            return MessageSender.m_use_clothes_c2s_data;
        }
    }
    private static msg_class.buy_skin_c2s.Data m_buy_skin_c2s_data = new msg_class.buy_skin_c2s.Data();
    public static msg_class.buy_skin_c2s.Data Buy_skin_c2s_data
    {
        get
        {
            MessageSender.m_buy_skin_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_buy_skin_c2s_data.msgid);
            return MessageSender.m_buy_skin_c2s_data;
        }
    }
    private static msg_class.use_skin_c2s.Data m_use_skin_c2s_data = new msg_class.use_skin_c2s.Data();
    public static msg_class.use_skin_c2s.Data Use_skin_c2s_data
    {
        get
        {
            MessageSender.m_use_skin_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_use_skin_c2s_data.msgid);
            return MessageSender.m_use_skin_c2s_data;
        }
    }
    private static msg_class.chat_c2s.Data m_chat_c2s_data = new msg_class.chat_c2s.Data();
    public static msg_class.chat_c2s.Data Chat_c2s_data
    {
        get
        {
            // Example: two reads in a row, one by caller A and then one by caller B, both return
            // m_chat_c2s_data. The second read calls GetHttpAuth again and replaces auth, and any
            // field A set is still present until B overwrites it.
            MessageSender.m_chat_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_chat_c2s_data.msgid);
            return MessageSender.m_chat_c2s_data;
        }
    }
    private static msg_class.special_box_c2s.Data m_special_box_c2s_data = new msg_class.special_box_c2s.Data();
    public static msg_class.special_box_c2s.Data Special_box_c2s_data
    {
        get
        {
            MessageSender.m_special_box_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_special_box_c2s_data.msgid);
            return MessageSender.m_special_box_c2s_data;
        }
    }
    private static msg_class.gold_open_c2s.Data m_gold_open_c2s_data = new msg_class.gold_open_c2s.Data();
    public static msg_class.gold_open_c2s.Data Gold_open_c2s_data
    {
        get
        {
            MessageSender.m_gold_open_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_gold_open_c2s_data.msgid);
            return MessageSender.m_gold_open_c2s_data;
        }
    }
    /// <summary>
    /// Open_box_time_c2s_data and Open_box_c2s_data below are separate objects, so a field set on
    /// one request is not visible on the other.
    /// </summary>
    private static msg_class.open_box_time_c2s.Data m_open_box_time_c2s_data = new msg_class.open_box_time_c2s.Data();
    public static msg_class.open_box_time_c2s.Data Open_box_time_c2s_data
    {
        get
        {
            MessageSender.m_open_box_time_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_open_box_time_c2s_data.msgid);
            return MessageSender.m_open_box_time_c2s_data;
        }
    }
    private static msg_class.open_box_c2s.Data m_open_box_c2s_data = new msg_class.open_box_c2s.Data();
    public static msg_class.open_box_c2s.Data Open_box_c2s_data
    {
        get
        {
            MessageSender.m_open_box_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_open_box_c2s_data.msgid);
            return MessageSender.m_open_box_c2s_data;
        }
    }
    private static msg_class.view_grade_match_c2s.Data m_view_grade_match_c2s_data = new msg_class.view_grade_match_c2s.Data();
    public static msg_class.view_grade_match_c2s.Data View_grade_match_c2s_data
    {
        get
        {
            MessageSender.m_view_grade_match_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_view_grade_match_c2s_data.msgid);
            return MessageSender.m_view_grade_match_c2s_data;
        }
    }
    /// <summary>
    /// Account requests such as reset_passwd_c2s use the same shared-object pattern. Values a
    /// caller writes into them stay on the static object after the send until they are overwritten.
    /// </summary>
    private static msg_class.reset_passwd_c2s.Data m_reset_passwd_c2s_data = new msg_class.reset_passwd_c2s.Data();
    public static msg_class.reset_passwd_c2s.Data Reset_passwd_c2s_data
    {
        get
        {
            MessageSender.m_reset_passwd_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_reset_passwd_c2s_data.msgid);
            return MessageSender.m_reset_passwd_c2s_data;
        }
    }
    private static msg_class.request_smscode_c2s.Data m_request_smscode_c2s_data = new msg_class.request_smscode_c2s.Data();
    public static msg_class.request_smscode_c2s.Data Request_smscode_c2s_data
    {
        get
        {
            MessageSender.m_request_smscode_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_request_smscode_c2s_data.msgid);
            return MessageSender.m_request_smscode_c2s_data;
        }
    }
    /// <summary>
    /// Out_room_c2s_data is a separate object from Leave_room_c2s_data near the top. Only this one
    /// has auth written on read.
    /// </summary>
    private static msg_class.out_room_c2s.Data m_out_room_c2s_data = new msg_class.out_room_c2s.Data();
    public static msg_class.out_room_c2s.Data Out_room_c2s_data
    {
        get
        {
            MessageSender.m_out_room_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_out_room_c2s_data.msgid);
            return MessageSender.m_out_room_c2s_data;
        }
    }
    private static msg_class.change_passwd_c2s.Data m_change_passwd_c2s_data = new msg_class.change_passwd_c2s.Data();
    public static msg_class.change_passwd_c2s.Data Change_passwd_c2s_data
    {
        get
        {
            MessageSender.m_change_passwd_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_change_passwd_c2s_data.msgid);
            return MessageSender.m_change_passwd_c2s_data;
        }
    }
    private static msg_class.regist_account_c2s.Data m_regist_account_c2s_data = new msg_class.regist_account_c2s.Data();
    public static msg_class.regist_account_c2s.Data Regist_account_c2s_data
    {
        get
        {
            MessageSender.m_regist_account_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_regist_account_c2s_data.msgid);
            return MessageSender.m_regist_account_c2s_data;
        }
    }
    private static msg_class.regist_check_account_c2s.Data m_regist_check_account_c2s_data = new msg_class.regist_check_account_c2s.Data();
    public static msg_class.regist_check_account_c2s.Data Regist_check_account_c2s_data
    {
        get
        {
            // Regist_check_account_c2s_data and Regist_account_c2s_data above are refreshed
            // separately. Reading the check property does not update auth on the account object.
            MessageSender.m_regist_check_account_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_regist_check_account_c2s_data.msgid);
            return MessageSender.m_regist_check_account_c2s_data;
        }
    }
    private static msg_class.update_roleinfo_c2s.Data m_update_roleinfo_c2s_data = new msg_class.update_roleinfo_c2s.Data();
    public static msg_class.update_roleinfo_c2s.Data Update_roleinfo_c2s_data
    {
        get
        {
            MessageSender.m_update_roleinfo_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_update_roleinfo_c2s_data.msgid);
            return MessageSender.m_update_roleinfo_c2s_data;
        }
    }
    private static msg_class.get_grade_score_c2s.Data m_get_grade_score_c2s_data = new msg_class.get_grade_score_c2s.Data();
    public static msg_class.get_grade_score_c2s.Data Get_grade_score_c2s_data
    {
        get
        {
            MessageSender.m_get_grade_score_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_get_grade_score_c2s_data.msgid);
            return MessageSender.m_get_grade_score_c2s_data;
        }
    }
    private static msg_class.get_all_gameresult_c2s.Data m_get_all_gameresult_c2s_data = new msg_class.get_all_gameresult_c2s.Data();
    public static msg_class.get_all_gameresult_c2s.Data Get_all_gameresult_c2s_data
    {
        get
        {
            MessageSender.m_get_all_gameresult_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_get_all_gameresult_c2s_data.msgid);
            return MessageSender.m_get_all_gameresult_c2s_data;
        }
    }
    private static msg_class.get_gameresult_c2s.Data m_get_gameresult_c2s_data = new msg_class.get_gameresult_c2s.Data();
    public static msg_class.get_gameresult_c2s.Data Get_gameresult_c2s_data
    {
        get
        {
            MessageSender.m_get_gameresult_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_get_gameresult_c2s_data.msgid);
            return MessageSender.m_get_gameresult_c2s_data;
        }
    }
    private static msg_class.get_gamedata_c2s.Data m_get_gamedata_c2s_data = new msg_class.get_gamedata_c2s.Data();
    public static msg_class.get_gamedata_c2s.Data Get_gamedata_c2s_data
    {
        get
        {
            // Get_gamedata_c2s_data, Get_gameresult_c2s_data and Get_all_gameresult_c2s_data do
            // not share any object, so each needs its own read to get a current auth.
            MessageSender.m_get_gamedata_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_get_gamedata_c2s_data.msgid);
            return MessageSender.m_get_gamedata_c2s_data;
        }
    }
    private static msg_class.set_signature_c2s.Data m_set_signature_c2s_data = new msg_class.set_signature_c2s.Data();
    public static msg_class.set_signature_c2s.Data Set_signature_c2s_data
    {
        get
        {
            MessageSender.m_set_signature_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_set_signature_c2s_data.msgid);
            return MessageSender.m_set_signature_c2s_data;
        }
    }
    private static msg_class.set_name_c2s.Data m_set_name_c2s_data = new msg_class.set_name_c2s.Data();
    public static msg_class.set_name_c2s.Data Set_name_c2s_data
    {
        get
        {
            MessageSender.m_set_name_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_set_name_c2s_data.msgid);
            return MessageSender.m_set_name_c2s_data;
        }
    }
    /// <summary>
    /// Set_icon_c2s_data, Set_name_c2s_data and Set_signature_c2s_data above are distinct objects.
    /// Setting one field on one of them changes nothing on the others.
    /// </summary>
    private static msg_class.set_icon_c2s.Data m_set_icon_c2s_data = new msg_class.set_icon_c2s.Data();
    public static msg_class.set_icon_c2s.Data Set_icon_c2s_data
    {
        get
        {
            MessageSender.m_set_icon_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_set_icon_c2s_data.msgid);
            return MessageSender.m_set_icon_c2s_data;
        }
    }
    /// <summary>
    /// Unlike Reconnet_room_c2s_data at the top, which returns its object untouched, this getter
    /// writes auth before returning.
    /// </summary>
    private static msg_class.disconnnet_room_c2s.Data m_disconnnet_room_c2s_data = new msg_class.disconnnet_room_c2s.Data();
    public static msg_class.disconnnet_room_c2s.Data Disconnnet_room_c2s_data
    {
        get
        {
            MessageSender.m_disconnnet_room_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_disconnnet_room_c2s_data.msgid);
            return MessageSender.m_disconnnet_room_c2s_data;
        }
    }
    private static msg_class.role_logout_c2s.Data m_role_logout_c2s_data = new msg_class.role_logout_c2s.Data();
    public static msg_class.role_logout_c2s.Data Role_logout_c2s_data
    {
        get
        {
            MessageSender.m_role_logout_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_role_logout_c2s_data.msgid);
            return MessageSender.m_role_logout_c2s_data;
        }
    }
    private static msg_class.login_outqueque_c2s.Data m_login_outqueque_c2s_data = new msg_class.login_outqueque_c2s.Data();
    public static msg_class.login_outqueque_c2s.Data Login_outqueque_c2s_data
    {
        get
        {
            MessageSender.m_login_outqueque_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_login_outqueque_c2s_data.msgid);
            return MessageSender.m_login_outqueque_c2s_data;
        }
    }
    private static msg_class.role_join_game_c2s.Data m_role_join_game_c2s_data = new msg_class.role_join_game_c2s.Data();
    public static msg_class.role_join_game_c2s.Data Role_join_game_c2s_data
    {
        get
        {
            MessageSender.m_role_join_game_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_role_join_game_c2s_data.msgid);
            return MessageSender.m_role_join_game_c2s_data;
        }
    }
    private static msg_class.role_login_c2s.Data m_role_login_c2s_data = new msg_class.role_login_c2s.Data();
    public static msg_class.role_login_c2s.Data Role_login_c2s_data
    {
        get
        {
            MessageSender.m_role_login_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_role_login_c2s_data.msgid);
            return MessageSender.m_role_login_c2s_data;
        }
    }
    private static msg_class.role_login_auth_c2s.Data m_role_login_auth_c2s_data = new msg_class.role_login_auth_c2s.Data();
    public static msg_class.role_login_auth_c2s.Data Role_login_auth_c2s_data
    {
        get
        {
            // role_login_auth_c2s gets the same treatment as every other property in this group:
            // auth is recomputed through GetHttpAuth on each read, whatever the caller has set on
            // the object's other fields.
            MessageSender.m_role_login_auth_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_role_login_auth_c2s_data.msgid);
            return MessageSender.m_role_login_auth_c2s_data;
        }
    }
    private static msg_class.server_notice_c2s.Data m_server_notice_c2s_data = new msg_class.server_notice_c2s.Data();
    public static msg_class.server_notice_c2s.Data Server_notice_c2s_data
    {
        get
        {
            MessageSender.m_server_notice_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_server_notice_c2s_data.msgid);
            return MessageSender.m_server_notice_c2s_data;
        }
    }
    private static msg_class.require_again_c2s.Data m_require_again_c2s_data = new msg_class.require_again_c2s.Data();
    public static msg_class.require_again_c2s.Data Require_again_c2s_data
    {
        get
        {
            MessageSender.m_require_again_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_require_again_c2s_data.msgid);
            return MessageSender.m_require_again_c2s_data;
        }
    }
    private static msg_class.http_heart_beat_c2s.Data m_http_heart_beat_c2s_data = new msg_class.http_heart_beat_c2s.Data();
    public static msg_class.http_heart_beat_c2s.Data Http_heart_beat_c2s_data
    {
        get
        {
            // Similar in name to Heart_beat_c2s_data near the top, but only this getter calls
            // GetHttpAuth. A heartbeat object that needs auth must be read through this property,
            // not the other one.
            MessageSender.m_http_heart_beat_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_http_heart_beat_c2s_data.msgid);
            return MessageSender.m_http_heart_beat_c2s_data;
        }
    }
    private static msg_class.server_version_c2s.Data m_server_version_c2s_data = new msg_class.server_version_c2s.Data();
    public static msg_class.server_version_c2s.Data Server_version_c2s_data
    {
        get
        {
            MessageSender.m_server_version_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_server_version_c2s_data.msgid);
            return MessageSender.m_server_version_c2s_data;
        }
    }
    private static msg_class.insert_notice_c2s.Data m_insert_notice_c2s_data = new msg_class.insert_notice_c2s.Data();
    public static msg_class.insert_notice_c2s.Data Insert_notice_c2s_data
    {
        get
        {
            MessageSender.m_insert_notice_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_insert_notice_c2s_data.msgid);
            return MessageSender.m_insert_notice_c2s_data;
        }
    }
    private static msg_class.update_server_playernum_c2s.Data m_update_server_playernum_c2s_data = new msg_class.update_server_playernum_c2s.Data();
    public static msg_class.update_server_playernum_c2s.Data Update_server_playernum_c2s_data
    {
        get
        {
            // A read of this property costs one call to Instance() and one to GetHttpAuth. It is
            // not a free field access like the getters in the first group.
            MessageSender.m_update_server_playernum_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_update_server_playernum_c2s_data.msgid);
            return MessageSender.m_update_server_playernum_c2s_data;
        }
    }
    private static msg_class.game_regist_charge_c2s.Data m_game_regist_charge_c2s_data = new msg_class.game_regist_charge_c2s.Data();
    public static msg_class.game_regist_charge_c2s.Data Game_regist_charge_c2s_data
    {
        get
        {
            MessageSender.m_game_regist_charge_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_game_regist_charge_c2s_data.msgid);
            return MessageSender.m_game_regist_charge_c2s_data;
        }
    }
    private static msg_class.update_gate_center_c2s.Data m_update_gate_center_c2s_data = new msg_class.update_gate_center_c2s.Data();
    public static msg_class.update_gate_center_c2s.Data Update_gate_center_c2s_data
    {
        get
        {
            MessageSender.m_update_gate_center_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_update_gate_center_c2s_data.msgid);
            return MessageSender.m_update_gate_center_c2s_data;
        }
    }
    private static msg_class.gate_regist_center_c2s.Data m_gate_regist_center_c2s_data = new msg_class.gate_regist_center_c2s.Data();
    public static msg_class.gate_regist_center_c2s.Data Gate_regist_center_c2s_data
    {
        get
        {
            MessageSender.m_gate_regist_center_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_gate_regist_center_c2s_data.msgid);
            return MessageSender.m_gate_regist_center_c2s_data;
        }
    }
    private static msg_class.server_gate_info_c2s.Data m_server_gate_info_c2s_data = new msg_class.server_gate_info_c2s.Data();
    public static msg_class.server_gate_info_c2s.Data Server_gate_info_c2s_data
    {
        get
        {
            // Server_gate_info_c2s_data, Gate_regist_center_c2s_data and
            // Update_gate_center_c2s_data above each hold their own object and auth. Reading any
            // one of them leaves the rest unchanged.
            MessageSender.m_server_gate_info_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_server_gate_info_c2s_data.msgid);
            return MessageSender.m_server_gate_info_c2s_data;
        }
    }
    private static msg_class.game_serverlist_c2s.Data m_game_serverlist_c2s_data = new msg_class.game_serverlist_c2s.Data();
    public static msg_class.game_serverlist_c2s.Data Game_serverlist_c2s_data
    {
        get
        {
            MessageSender.m_game_serverlist_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_game_serverlist_c2s_data.msgid);
            return MessageSender.m_game_serverlist_c2s_data;
        }
    }
    private static msg_class.http_test_c2s.Data m_http_test_c2s_data = new msg_class.http_test_c2s.Data();
    public static msg_class.http_test_c2s.Data Http_test_c2s_data
    {
        get
        {
            MessageSender.m_http_test_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_http_test_c2s_data.msgid);
            return MessageSender.m_http_test_c2s_data;
        }
    }
    /// <summary>
    /// This is the last of the properties that refresh auth. A new message property needing auth
    /// would follow the same two-line getter; one that does not would use the plain getter of the
    /// first group.
    /// </summary>
    private static msg_class.test_c2s.Data m_test_c2s_data = new msg_class.test_c2s.Data();
    public static msg_class.test_c2s.Data Test_c2s_data
    {
        get
        {
            // As in every getter of this group, the assignment runs before the return, so the
            // returned object already carries the new auth when the caller starts filling it.
            MessageSender.m_test_c2s_data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(MessageSender.m_test_c2s_data.msgid);
            // Returns the single static instance, the same reference every caller of Test_c2s_data
            // receives.
            return MessageSender.m_test_c2s_data;
        }
    }
}
