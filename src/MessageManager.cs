/*
 * Holds one protocol object per server-to-client message id and lets other code look these objects
 * up, or attach and detach receive listeners, by that id. Awake publishes the component as the
 * static instance, fills the id table through init_msg, and then raises IsInitOver. Callers should
 * therefore use Instance() and the table only once that flag is true. GetMsg, RegisterListener and
 * UnRegisterListener all read the same dictionary and work on the single object stored for an id,
 * so every caller and listener for an id goes through that one shared object. OnDestory empties
 * the table, after which no lookup finds anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// A MonoBehaviour, so it must live on a GameObject in the scene for Awake to run and the table to
/// exist; nothing here creates that object on demand.
/// </summary>
public class MessageManager : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Awake. It stays null until some instance has woken. If two of these
    /// components wake, the one whose Awake runs last replaces the first as the shared instance.
    /// </summary>
    private static MessageManager _instance;

    /// <summary>
    /// Does nothing. All setup happens in Awake, which Unity calls on a component added to a
    /// GameObject; an object made with new gets no Awake call, so its table stays empty.
    /// </summary>
    public MessageManager()
    {

    }

    /// <summary>
    /// Only returns the stored reference and never creates one. Code whose own Awake runs before
    /// this component's Awake gets null, so such code should wait until Start, or check for null
    /// and IsInitOver.
    /// </summary>
    public static MessageManager Instance()
    {
        return _instance;
    }

    /// <summary>
    /// Becomes true only after init_msg has returned. If any Add in init_msg throws, for example
    /// because two message classes share an MSGID, Awake stops at that point and the flag stays
    /// false.
    /// </summary>
    public bool IsInitOver = false;

    /// <summary>
    /// Maps a message id to the one protocol object created for it in init_msg. Lookups never add
    /// entries, so an id that init_msg did not register stays unknown for the whole life of the
    /// component.
    /// </summary>
    private Dictionary<UInt16, IProtocol> _allMsg = new Dictionary<UInt16, IProtocol>();

    void Start()
    {

    }

    /// <summary>
    /// Empty. It has no per-frame work.
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// The order of steps matters. The instance is published first, then the table is filled, then
    /// the flag is set. A reader that sees IsInitOver as true therefore also finds every entry that
    /// init_msg added.
    /// </summary>
    void Awake()
    {
        _instance = this;
        init_msg();
        IsInitOver = true;
    }

    /// <summary>
    /// Has no body. Calling it leaves the table, and any listeners already attached to the stored
    /// objects, exactly as they were.
    /// </summary>
    public void reset()
    {

    }

    /// <summary>
    /// Empties the id table but leaves the static instance pointing at this component. After this
    /// call, GetMsg yields null for every id, and RegisterListener and UnRegisterListener silently
    /// do nothing.
    /// </summary>
    public void OnDestory()
    {
        _allMsg.Clear();
    }

    /// <summary>
    /// TryGetValue sets p to null when the id is not in the table. For example, asking for any id
    /// before Awake or after OnDestory gives p == null, so callers must check it. When the id is
    /// found, p is the same object stored in the table, not a new one, so changes made through it
    /// are seen by every other caller of that id.
    /// </summary>
    public void GetMsg(UInt16 msgid, out IProtocol p)
    {
        _allMsg.TryGetValue(msgid, out p);
    }

    /// <summary>
    /// The listener goes to the stored object for msgid through AddReciveListener. An id missing
    /// from the table is ignored without any error or log, so a listener registered with an unknown
    /// id is simply never attached.
    /// </summary>
    public void RegisterListener(UInt16 msgid, ProtocolDelegate listener)
    {
        IProtocol psc = null;
        // Only a successful lookup reaches the add call. On a miss, psc stays null and nothing is
        // called on it.
        if (_allMsg.TryGetValue(msgid, out psc))
        {
            psc.AddReciveListener(listener);
        }
    }

    /// <summary>
    /// Mirrors RegisterListener. It looks up msgid and passes the listener to RemoveReciveListener
    /// on the stored object, and it does nothing for an id that is not in the table.
    /// </summary>
    public void UnRegisterListener(UInt16 msgid, ProtocolDelegate listener)
    {
        IProtocol psc = null;
        if (_allMsg.TryGetValue(msgid, out psc))
        {
            psc.RemoveReciveListener(listener);
        }
    }

    private void add_msg(UInt16 msgid, string msgname)
    {
    }

    /// <summary>
    /// Creates one object for each message class and keys it by that class's static MSGID.
    /// Dictionary.Add throws ArgumentException on a repeated key. If two classes share an id, every
    /// line after the clash is skipped, and Awake leaves IsInitOver false. Because of this, a new
    /// message id must differ from all ids already listed here.
    /// </summary>
    private void init_msg()
    {
        // Each line builds a fresh instance that then lives in the table for the component's whole
        // lifetime. That same object is what GetMsg returns and what listeners are attached to.
        _allMsg.Add(msg_class.init_picture_s2c.MSGID, new msg_class.init_picture_s2c());
        _allMsg.Add(msg_class.add_picture_s2c.MSGID, new msg_class.add_picture_s2c());
        _allMsg.Add(msg_class.del_picture_s2c.MSGID, new msg_class.del_picture_s2c());
        _allMsg.Add(msg_class.view_picture_s2c.MSGID, new msg_class.view_picture_s2c());
        _allMsg.Add(msg_class.send_gift_s2c.MSGID, new msg_class.send_gift_s2c());
        _allMsg.Add(msg_class.charm_info_s2c.MSGID, new msg_class.charm_info_s2c());
        _allMsg.Add(msg_class.charm_rank_s2c.MSGID, new msg_class.charm_rank_s2c());
        _allMsg.Add(msg_class.charm_first_rank_s2c.MSGID, new msg_class.charm_first_rank_s2c());
        _allMsg.Add(msg_class.charm_third_rank_s2c.MSGID, new msg_class.charm_third_rank_s2c());
        _allMsg.Add(msg_class.gift_list_s2c.MSGID, new msg_class.gift_list_s2c());
        _allMsg.Add(msg_class.receive_gift_s2c.MSGID, new msg_class.receive_gift_s2c());
        _allMsg.Add(msg_class.friendly_reward_s2c.MSGID, new msg_class.friendly_reward_s2c());
        _allMsg.Add(msg_class.get_friendly_reward_s2c.MSGID, new msg_class.get_friendly_reward_s2c());
        _allMsg.Add(msg_class.week_rank_update_s2c.MSGID, new msg_class.week_rank_update_s2c());
        _allMsg.Add(msg_class.get_message_s2c.MSGID, new msg_class.get_message_s2c());
        _allMsg.Add(msg_class.write_message_s2c.MSGID, new msg_class.write_message_s2c());
        _allMsg.Add(msg_class.reply_message_s2c.MSGID, new msg_class.reply_message_s2c());
        _allMsg.Add(msg_class.like_message_s2c.MSGID, new msg_class.like_message_s2c());
        _allMsg.Add(msg_class.del_message_s2c.MSGID, new msg_class.del_message_s2c());
        _allMsg.Add(msg_class.set_black_s2c.MSGID, new msg_class.set_black_s2c());
        _allMsg.Add(msg_class.del_all_message_s2c.MSGID, new msg_class.del_all_message_s2c());
        _allMsg.Add(msg_class.complaint_message_s2c.MSGID, new msg_class.complaint_message_s2c());
        _allMsg.Add(msg_class.replay_notice_s2c.MSGID, new msg_class.replay_notice_s2c());
        _allMsg.Add(msg_class.replay_panel_s2c.MSGID, new msg_class.replay_panel_s2c());
        _allMsg.Add(msg_class.write_message_notice_s2c.MSGID, new msg_class.write_message_notice_s2c());
        _allMsg.Add(msg_class.init_message_notice_s2c.MSGID, new msg_class.init_message_notice_s2c());
        _allMsg.Add(msg_class.init_team_s2c.MSGID, new msg_class.init_team_s2c());
        _allMsg.Add(msg_class.team_notice_add_s2c.MSGID, new msg_class.team_notice_add_s2c());
        _allMsg.Add(msg_class.team_ask_request_s2c.MSGID, new msg_class.team_ask_request_s2c());
        _allMsg.Add(msg_class.team_request_add_s2c.MSGID, new msg_class.team_request_add_s2c());
        _allMsg.Add(msg_class.team_request_out_s2c.MSGID, new msg_class.team_request_out_s2c());
        _allMsg.Add(msg_class.team_request_other_out_s2c.MSGID, new msg_class.team_request_other_out_s2c());
        _allMsg.Add(msg_class.team_leader_out_s2c.MSGID, new msg_class.team_leader_out_s2c());
        _allMsg.Add(msg_class.team_join_game_s2c.MSGID, new msg_class.team_join_game_s2c());
        _allMsg.Add(msg_class.team_kick_role_s2c.MSGID, new msg_class.team_kick_role_s2c());
        _allMsg.Add(msg_class.team_kick_other_s2c.MSGID, new msg_class.team_kick_other_s2c());
        _allMsg.Add(msg_class.team_chginfo_s2c.MSGID, new msg_class.team_chginfo_s2c());
        _allMsg.Add(msg_class.broadcast_bighb_s2c.MSGID, new msg_class.broadcast_bighb_s2c());
        _allMsg.Add(msg_class.surprise_move_s2c.MSGID, new msg_class.surprise_move_s2c());
        _allMsg.Add(msg_class.exchange_hbb_news_s2c.MSGID, new msg_class.exchange_hbb_news_s2c());
        _allMsg.Add(msg_class.share_web_s2c.MSGID, new msg_class.share_web_s2c());
        _allMsg.Add(msg_class.share_web_ok_s2c.MSGID, new msg_class.share_web_ok_s2c());
        _allMsg.Add(msg_class.new_grade_match_s2c.MSGID, new msg_class.new_grade_match_s2c());
        _allMsg.Add(msg_class.view_grade_match_s2c.MSGID, new msg_class.view_grade_match_s2c());
        _allMsg.Add(msg_class.follow_join_room_s2c.MSGID, new msg_class.follow_join_room_s2c());
        _allMsg.Add(msg_class.exchange_hb_s2c.MSGID, new msg_class.exchange_hb_s2c());
        _allMsg.Add(msg_class.exchange_hb_log_s2c.MSGID, new msg_class.exchange_hb_log_s2c());
        _allMsg.Add(msg_class.del_attention_s2c.MSGID, new msg_class.del_attention_s2c());
        _allMsg.Add(msg_class.attention_s2c.MSGID, new msg_class.attention_s2c());
        _allMsg.Add(msg_class.attention_list_s2c.MSGID, new msg_class.attention_list_s2c());
        _allMsg.Add(msg_class.fans_list_s2c.MSGID, new msg_class.fans_list_s2c());
        _allMsg.Add(msg_class.find_attention_s2c.MSGID, new msg_class.find_attention_s2c());
        _allMsg.Add(msg_class.update_attention_s2c.MSGID, new msg_class.update_attention_s2c());
        _allMsg.Add(msg_class.update_fans_s2c.MSGID, new msg_class.update_fans_s2c());
        _allMsg.Add(msg_class.add_fans_s2c.MSGID, new msg_class.add_fans_s2c());
        _allMsg.Add(msg_class.init_mall_s2c.MSGID, new msg_class.init_mall_s2c());
        _allMsg.Add(msg_class.buymall_id_s2c.MSGID, new msg_class.buymall_id_s2c());
        _allMsg.Add(msg_class.moneywar_time_s2c.MSGID, new msg_class.moneywar_time_s2c());
        _allMsg.Add(msg_class.over_athletics_s2c.MSGID, new msg_class.over_athletics_s2c());
        _allMsg.Add(msg_class.open_hongbao_s2c.MSGID, new msg_class.open_hongbao_s2c());
        _allMsg.Add(msg_class.over_athletics_5s_s2c.MSGID, new msg_class.over_athletics_5s_s2c());
        _allMsg.Add(msg_class.add_buff_s2c.MSGID, new msg_class.add_buff_s2c());
        _allMsg.Add(msg_class.del_buff_s2c.MSGID, new msg_class.del_buff_s2c());
        _allMsg.Add(msg_class.view_role_s2c.MSGID, new msg_class.view_role_s2c());
        _allMsg.Add(msg_class.rank_grade_s2c.MSGID, new msg_class.rank_grade_s2c());
        _allMsg.Add(msg_class.rank_eatnum_s2c.MSGID, new msg_class.rank_eatnum_s2c());
        _allMsg.Add(msg_class.update_ranknum_s2c.MSGID, new msg_class.update_ranknum_s2c());
        _allMsg.Add(msg_class.use_cdkey_s2c.MSGID, new msg_class.use_cdkey_s2c());
        _allMsg.Add(msg_class.init_mail_s2c.MSGID, new msg_class.init_mail_s2c());
        _allMsg.Add(msg_class.op_mail_s2c.MSGID, new msg_class.op_mail_s2c());
        _allMsg.Add(msg_class.sync_mail_s2c.MSGID, new msg_class.sync_mail_s2c());
        _allMsg.Add(msg_class.broadcast_chat_s2c.MSGID, new msg_class.broadcast_chat_s2c());
        _allMsg.Add(msg_class.join_room_errorkey_s2c.MSGID, new msg_class.join_room_errorkey_s2c());
        _allMsg.Add(msg_class.out_room_s2c.MSGID, new msg_class.out_room_s2c());
        _allMsg.Add(msg_class.change_grade_s2c.MSGID, new msg_class.change_grade_s2c());
        _allMsg.Add(msg_class.charge_s2c.MSGID, new msg_class.charge_s2c());
        _allMsg.Add(msg_class.chargeserver_s2c.MSGID, new msg_class.chargeserver_s2c());
        _allMsg.Add(msg_class.ischarge_ok_s2c.MSGID, new msg_class.ischarge_ok_s2c());
        _allMsg.Add(msg_class.firstcharge_reward_s2c.MSGID, new msg_class.firstcharge_reward_s2c());
        _allMsg.Add(msg_class.skill_main_ball_s2c.MSGID, new msg_class.skill_main_ball_s2c());
        _allMsg.Add(msg_class.reset_passwd_s2c.MSGID, new msg_class.reset_passwd_s2c());
        _allMsg.Add(msg_class.regist_check_account_s2c.MSGID, new msg_class.regist_check_account_s2c());
        _allMsg.Add(msg_class.regist_account_s2c.MSGID, new msg_class.regist_account_s2c());
        _allMsg.Add(msg_class.change_passwd_s2c.MSGID, new msg_class.change_passwd_s2c());
        _allMsg.Add(msg_class.get_grade_score_s2c.MSGID, new msg_class.get_grade_score_s2c());
        _allMsg.Add(msg_class.get_all_gameresult_s2c.MSGID, new msg_class.get_all_gameresult_s2c());
        _allMsg.Add(msg_class.get_gameresult_s2c.MSGID, new msg_class.get_gameresult_s2c());
        _allMsg.Add(msg_class.get_gamedata_s2c.MSGID, new msg_class.get_gamedata_s2c());
        _allMsg.Add(msg_class.hiding_skill_s2c.MSGID, new msg_class.hiding_skill_s2c());
        _allMsg.Add(msg_class.skill_sing_s2c.MSGID, new msg_class.skill_sing_s2c());
        _allMsg.Add(msg_class.request_voice_chat_s2c.MSGID, new msg_class.request_voice_chat_s2c());
        _allMsg.Add(msg_class.init_clothes_s2c.MSGID, new msg_class.init_clothes_s2c());
        _allMsg.Add(msg_class.use_clothes_s2c.MSGID, new msg_class.use_clothes_s2c());
        _allMsg.Add(msg_class.add_clothes_s2c.MSGID, new msg_class.add_clothes_s2c());
        _allMsg.Add(msg_class.del_clothes_s2c.MSGID, new msg_class.del_clothes_s2c());
        _allMsg.Add(msg_class.evolution_s2c.MSGID, new msg_class.evolution_s2c());
        _allMsg.Add(msg_class.synthesis_s2c.MSGID, new msg_class.synthesis_s2c());
        _allMsg.Add(msg_class.init_skin_s2c.MSGID, new msg_class.init_skin_s2c());
        _allMsg.Add(msg_class.use_skin_s2c.MSGID, new msg_class.use_skin_s2c());
        _allMsg.Add(msg_class.buy_skin_s2c.MSGID, new msg_class.buy_skin_s2c());
        _allMsg.Add(msg_class.add_skin_s2c.MSGID, new msg_class.add_skin_s2c());
        _allMsg.Add(msg_class.del_skin_s2c.MSGID, new msg_class.del_skin_s2c());
        _allMsg.Add(msg_class.up_timerskin_s2c.MSGID, new msg_class.up_timerskin_s2c());
        _allMsg.Add(msg_class.in_room_s2c.MSGID, new msg_class.in_room_s2c());
        _allMsg.Add(msg_class.client_offline_s2c.MSGID, new msg_class.client_offline_s2c());
        _allMsg.Add(msg_class.client_online_s2c.MSGID, new msg_class.client_online_s2c());
        _allMsg.Add(msg_class.voice_chat_s2c.MSGID, new msg_class.voice_chat_s2c());
        _allMsg.Add(msg_class.spit_bullet_s2c.MSGID, new msg_class.spit_bullet_s2c());
        _allMsg.Add(msg_class.before_merge_s2c.MSGID, new msg_class.before_merge_s2c());
        _allMsg.Add(msg_class.add_speed_skill_s2c.MSGID, new msg_class.add_speed_skill_s2c());
        _allMsg.Add(msg_class.eat_skinneedling_s2c.MSGID, new msg_class.eat_skinneedling_s2c());
        _allMsg.Add(msg_class.game_result_s2c.MSGID, new msg_class.game_result_s2c());
        _allMsg.Add(msg_class.merge_ball_s2c.MSGID, new msg_class.merge_ball_s2c());
        _allMsg.Add(msg_class.role_move_pos_s2c.MSGID, new msg_class.role_move_pos_s2c());
        _allMsg.Add(msg_class.frame_role_move_s2c.MSGID, new msg_class.frame_role_move_s2c());
        _allMsg.Add(msg_class.split_skill_s2c.MSGID, new msg_class.split_skill_s2c());
        _allMsg.Add(msg_class.spit_skill_s2c.MSGID, new msg_class.spit_skill_s2c());
        _allMsg.Add(msg_class.role_stop_move_s2c.MSGID, new msg_class.role_stop_move_s2c());
        _allMsg.Add(msg_class.eat_ball_s2c.MSGID, new msg_class.eat_ball_s2c());
        _allMsg.Add(msg_class.eat_more_balls_s2c.MSGID, new msg_class.eat_more_balls_s2c());
        _allMsg.Add(msg_class.die_s2c.MSGID, new msg_class.die_s2c());
        _allMsg.Add(msg_class.recover_life_s2c.MSGID, new msg_class.recover_life_s2c());
        _allMsg.Add(msg_class.create_element_s2c.MSGID, new msg_class.create_element_s2c());
        _allMsg.Add(msg_class.join_room_s2c.MSGID, new msg_class.join_room_s2c());
        _allMsg.Add(msg_class.get_room_data_s2c.MSGID, new msg_class.get_room_data_s2c());
        _allMsg.Add(msg_class.other_join_room_s2c.MSGID, new msg_class.other_join_room_s2c());
        _allMsg.Add(msg_class.leave_room_s2c.MSGID, new msg_class.leave_room_s2c());
        _allMsg.Add(msg_class.chat_s2c.MSGID, new msg_class.chat_s2c());
        _allMsg.Add(msg_class.init_items_s2c.MSGID, new msg_class.init_items_s2c());
        _allMsg.Add(msg_class.update_item_s2c.MSGID, new msg_class.update_item_s2c());
        _allMsg.Add(msg_class.init_box_s2c.MSGID, new msg_class.init_box_s2c());
        _allMsg.Add(msg_class.add_box_s2c.MSGID, new msg_class.add_box_s2c());
        _allMsg.Add(msg_class.del_box_s2c.MSGID, new msg_class.del_box_s2c());
        _allMsg.Add(msg_class.open_box_time_s2c.MSGID, new msg_class.open_box_time_s2c());
        _allMsg.Add(msg_class.open_box_s2c.MSGID, new msg_class.open_box_s2c());
        _allMsg.Add(msg_class.special_box_s2c.MSGID, new msg_class.special_box_s2c());
        _allMsg.Add(msg_class.role_login_auth_s2c.MSGID, new msg_class.role_login_auth_s2c());
        _allMsg.Add(msg_class.role_login_s2c.MSGID, new msg_class.role_login_s2c());
        _allMsg.Add(msg_class.role_join_game_s2c.MSGID, new msg_class.role_join_game_s2c());
        _allMsg.Add(msg_class.other_login_s2c.MSGID, new msg_class.other_login_s2c());
        _allMsg.Add(msg_class.login_queue_s2c.MSGID, new msg_class.login_queue_s2c());
        _allMsg.Add(msg_class.role_logout_s2c.MSGID, new msg_class.role_logout_s2c());
        _allMsg.Add(msg_class.init_role_s2c.MSGID, new msg_class.init_role_s2c());
        _allMsg.Add(msg_class.role_object_up_s2c.MSGID, new msg_class.role_object_up_s2c());
        _allMsg.Add(msg_class.notice_s2c.MSGID, new msg_class.notice_s2c());
        _allMsg.Add(msg_class.notice_value_s2c.MSGID, new msg_class.notice_value_s2c());
        _allMsg.Add(msg_class.server_version_s2c.MSGID, new msg_class.server_version_s2c());
        _allMsg.Add(msg_class.http_heart_beat_s2c.MSGID, new msg_class.http_heart_beat_s2c());
        // Registered separately from the http variant on the line above, so each has its own id
        // and its own stored object. Listeners attached to one of them are never passed to the
        // other.
        _allMsg.Add(msg_class.heart_beat_s2c.MSGID, new msg_class.heart_beat_s2c());
        _allMsg.Add(msg_class.require_again_s2c.MSGID, new msg_class.require_again_s2c());
        _allMsg.Add(msg_class.game_serverlist_s2c.MSGID, new msg_class.game_serverlist_s2c());
        _allMsg.Add(msg_class.server_notice_s2c.MSGID, new msg_class.server_notice_s2c());
        // Entries may appear in any order, since all access goes through the key. A message class
        // becomes reachable through GetMsg and RegisterListener only after a line like these adds
        // it.
        _allMsg.Add(msg_class.test_s2c.MSGID, new msg_class.test_s2c());
    }
}
