/*
 * Connects the client's screens to the game server in both directions. Each public request method
 * takes the holder that MessageSender exposes for its message type, fills it, serializes it with
 * ToBytes and passes it to Send, which picks the web or room transport by message id. Answers
 * arrive as IProtocol objects through listeners that are registered with MessageManager once it
 * reports IsInitOver. Each handler casts the message, turns wire records into client types and
 * updates the manager or panel concerned. State shared between calls covers the cached login and
 * queue ticket, the web heartbeat timers, the room address for reconnecting, a pending new
 * password and the charge id waiting for its order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using msg_class;

/// <summary>
/// Client gateway to the game server: every request fills its MessageSender holder and goes out on
/// its transport (web request up to GameDefine.MAX_HTTPMSGID, room socket above), and every answer a
/// screen needs is registered with MessageManager and handed to the manager or panel that shows it.
/// </summary>
public class ServerMsgMgr : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and never created lazily, so Instance() returns null until a ServerMsgMgr
    /// component has woken up in the scene; callers running earlier must not rely on it.
    /// </summary>
    private static ServerMsgMgr m_instance;

    public static ServerMsgMgr Instance()
    {
        return m_instance;
    }

    /// <summary>
    /// Filled only by OnServerList, which replaces the whole content, and emptied by
    /// ClearServerList; ServerList hands out this same list object, so a holder of the reference
    /// sees later replacements.
    /// </summary>
    private List<msg_class.server> m_listServer = new List<msg_class.server>();

    public List<msg_class.server> ServerList
    {
        get { return m_listServer; }
    }

    /// <summary>
    /// Written by OnRoleLogin from the login answer's authkey and reset to empty by EndSession;
    /// AccountInfoMgr.HttpAuthKey is kept in step with it at both places.
    /// </summary>
    private string m_strHttpAuth = string.Empty;

    /// <summary>
    /// Session key the login answer hands out; NetworkManager.GetHttpAuth stamps web requests with it.
    /// </summary>
    public string HttpAuth
    {
        get { return m_strHttpAuth; }
        set { m_strHttpAuth = value; }
    }

    /// <summary>
    /// Zero while the player is not queued. OnLoginQueue stores the server's ticket here, RoleLogin
    /// sends it back so a repeated login keeps its place, and both a successful login and QuitQueue
    /// put it back to zero.
    /// </summary>
    private uint m_uLoginQueueID = 0;
    /// <summary>
    /// m_bHeartBeat switches the web heartbeat on and off in Update; m_fHeartTime counts up to
    /// GameDefine.CONFIG_HEART_BEAT between two RequestNews calls and is reset to zero after each
    /// send.
    /// </summary>
    private bool m_bHeartBeat = false;
    private float m_fHeartTime = 0;
    // Time since the last web heartbeat answer: past GameDefine.MAX_HEART_BEAT the server counts as gone.
    private float m_fHeartLost = 0;
    /// <summary>
    /// Keeps RegisterAll from running twice: Start tries first, and Update retries every frame
    /// while this is still false, which covers a MessageManager that finishes its setup after this
    /// component started.
    /// </summary>
    private bool m_bRegistered = false;
    /// <summary>
    /// Room address remembered by ConnectServer so that ReconnectInRoom can dial the same room
    /// again without being told where it is.
    /// </summary>
    private string m_strRoomIP = string.Empty;
    private int m_nRoomPort = 0;

    /// <summary>
    /// Copies of the last RoleLogin arguments; QueueLogin replays them, so a queued player does not
    /// need to retype anything while QueuePanel polls.
    /// </summary>
    private string m_strLoginGuest = string.Empty;
    private short m_sLoginType = 0;
    private string m_strLoginAccount = string.Empty;
    private string m_strLoginPwd = string.Empty;
    private string m_strLoginToken = string.Empty;

    /// <summary>
    /// The instance is published in Awake rather than Start, so other components can reach it from
    /// their own Start methods regardless of Start order.
    /// </summary>
    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
        RegisterAll();
    }

    /// <summary>
    /// Runs the registration retry before the heartbeat so that answers to the heartbeat can be
    /// dispatched once registration has succeeded; the heartbeat part does nothing unless
    /// StartHeartBeat has been called.
    /// </summary>
    void Update()
    {
        if (!m_bRegistered)
        {
            RegisterAll();
        }
        if (m_bHeartBeat)
        {
            // Both timers grow by the frame time, but only m_fHeartTime is reset by sending;
            // m_fHeartLost is reset only by an answer in OnHttpHeartBeat, so it measures the
            // silence since the last reply.
            m_fHeartTime += Time.deltaTime;
            m_fHeartLost += Time.deltaTime;
            // The loss check comes before the send check: once the silence reaches
            // GameDefine.MAX_HEART_BEAT, OnOtherLogin(null) stops the heartbeat and shows
            // DiscontinuedPanel, and the early return keeps a further request from going out in
            // that frame. For example, with a 5 s send interval and a 15 s limit, three sends
            // without any reply end the session view.
            if (m_fHeartLost >= GameDefine.MAX_HEART_BEAT)
            {
                OnOtherLogin(null);
                return;
            }
            // The timer is set back to zero rather than reduced by the interval, so the part of a
            // frame that overshoots the interval is dropped and the real period is slightly longer
            // than the constant.
            if (m_fHeartTime >= GameDefine.CONFIG_HEART_BEAT)
            {
                m_fHeartTime = 0;
                RequestNews();
            }
        }
    }

    #region send
    /// <summary>
    /// The message id alone decides the route: ids up to and including GameDefine.MAX_HTTPMSGID go
    /// to LuaFramework.NetworkManager as web requests, any larger id is wrapped by
    /// SocketBuffer.Payload and written to the room socket through NetManager. Changing a message's
    /// id across that limit therefore changes its transport.
    /// </summary>
    private void Send(ushort msgid, byte[] body)
    {
        if (msgid <= GameDefine.MAX_HTTPMSGID)
        {
            LuaFramework.NetworkManager.Instance().Send(msgid, body);
            return;
        }
        NetManager.Instance().WriteMessageToErlang(LuaFramework.SocketBuffer.Payload(msgid, body));
    }

    /// <summary>
    /// Read fresh from AccountInfoMgr on every use; it holds the logged-in player's id only after
    /// OnRoleLogin or OnInitRole has stored it.
    /// </summary>
    private ulong MyID
    {
        get { return AccountInfoMgr.Instance().PlayerID; }
    }
    #endregion

    #region login / account
    /// <summary>
    /// The credentials are cached before the request is built so QueueLogin can resend exactly the
    /// same login; queueid carries the current ticket, which is zero for a first attempt and the
    /// server's value while queued.
    /// </summary>
    public void RoleLogin(string strGuestID, short sLoginType, string strAccount, string strPwd, string strToken)
    {
        m_strLoginGuest = strGuestID;
        m_sLoginType = sLoginType;
        m_strLoginAccount = strAccount;
        m_strLoginPwd = strPwd;
        m_strLoginToken = strToken;
        role_login_c2s.Data data = MessageSender.Role_login_c2s_data;
        data.guestid = strGuestID;
        data.logintype = sLoginType;
        data.account = strAccount;
        data.passwd = strPwd;
        data.token = strToken;
        data.queueid = m_uLoginQueueID;
        Send(role_login_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Polled by QueuePanel while queued: repeats the last login with the queue ticket.
    /// </summary>
    public void QueueLogin()
    {
        RoleLogin(m_strLoginGuest, m_sLoginType, m_strLoginAccount, m_strLoginPwd, m_strLoginToken);
    }

    /// <summary>
    /// The ticket is sent before ResetLoginQueueID clears it; reversing the two would tell the
    /// server to drop ticket zero. The queue panel is hidden right away without waiting for an
    /// answer.
    /// </summary>
    public void QuitQueue()
    {
        login_outqueque_c2s.Data data = MessageSender.Login_outqueque_c2s_data;
        data.queueid = m_uLoginQueueID;
        Send(login_outqueque_c2s.MSGID, data.ToBytes());
        ResetLoginQueueID();
        QueuePanel.Instance().SetEnable(false);
    }

    /// <summary>
    /// Called after a successful login and by QuitQueue; it is public, so any caller can abandon
    /// the queue position without telling the server.
    /// </summary>
    public void ResetLoginQueueID()
    {
        m_uLoginQueueID = 0;
    }

    /// <summary>
    /// Only sends the request; the local session is torn down in OnRoleLogout when the server's
    /// role_logout_s2c arrives.
    /// </summary>
    public void RequestLogOut()
    {
        Send(role_logout_c2s.MSGID, MessageSender.Role_logout_c2s_data.ToBytes());
    }

    /// <summary>
    /// Both timers start at zero, giving a full CONFIG_HEART_BEAT interval before the first
    /// RequestNews and a full MAX_HEART_BEAT window before the session is declared lost.
    /// OnRoleLogin calls this after a successful login.
    /// </summary>
    public void StartHeartBeat()
    {
        m_fHeartTime = 0;
        m_fHeartLost = 0;
        m_bHeartBeat = true;
    }

    /// <summary>
    /// Only clears the flag; the timers keep their values until the next StartHeartBeat zeroes
    /// them.
    /// </summary>
    public void StopHeartBeat()
    {
        m_bHeartBeat = false;
    }

    public void ClearServerList()
    {
        m_listServer.Clear();
    }

    /// <summary>
    /// Shares regist_check_account_c2s with DoPhoneRegist; this variant sends an empty SMS code and
    /// type 0, and the answer reaches AccountInfoMgr.RegistCheckResult through OnRegistCheck.
    /// </summary>
    public void CheckRegisterAccount(string strAccount)
    {
        regist_check_account_c2s.Data data = MessageSender.Regist_check_account_c2s_data;
        data.account = strAccount;
        data.smscode = string.Empty;
        data.type = 0;
        Send(regist_check_account_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Same message as CheckRegisterAccount, but with the phone as account, the user's SMS code and
    /// the caller's operation type.
    /// </summary>
    public void DoPhoneRegist(string strPhone, string strSmsCode, ushort uOperType)
    {
        regist_check_account_c2s.Data data = MessageSender.Regist_check_account_c2s_data;
        data.account = strPhone;
        data.smscode = strSmsCode;
        data.type = uOperType;
        Send(regist_check_account_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// The answer is handled by OnRegistAccount, which passes the result code to
    /// AccountInfoMgr.RegistResult.
    /// </summary>
    public void DoRegistAccount(string strAccount, string strPwd, string strSmsCode)
    {
        regist_account_c2s.Data data = MessageSender.Regist_account_c2s_data;
        data.account = strAccount;
        data.passwd = strPwd;
        data.smscode = strSmsCode;
        // Only a bind hands the guest's role over to the account.
        data.guestid = RegisterPhonePanel.Instance().IsBindMode() ? AccountInfoMgr.Instance().GuestID : string.Empty;
        Send(regist_account_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Asks the server to send an SMS code to the phone; uOperType is passed through unchanged as
    /// the request's type.
    /// </summary>
    public void RequestSmscode(string strPhone, ushort uOperType)
    {
        request_smscode_c2s.Data data = MessageSender.Request_smscode_c2s_data;
        data.phone = strPhone;
        data.type = uOperType;
        Send(request_smscode_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// The answer goes through OnResetPasswd, which reports it with the same
    /// AccountInfoMgr.RegistResult call used for registration.
    /// </summary>
    public void RequestResetPwd(string strAccount, string strPwd, string strSmsCode)
    {
        reset_passwd_c2s.Data data = MessageSender.Reset_passwd_c2s_data;
        data.account = strAccount;
        data.passwd = strPwd;
        data.smscode = strSmsCode;
        Send(reset_passwd_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Holds the requested new password until change_passwd_s2c arrives, when OnChangePasswd hands
    /// it to ChangePwdResult; a second request before that answer overwrites it.
    /// </summary>
    private string m_strNewPwd = string.Empty;

    public void RequsetModifyPwd(string strOldPwd, string strNewPwd)
    {
        m_strNewPwd = strNewPwd;
        change_passwd_c2s.Data data = MessageSender.Change_passwd_c2s_data;
        data.oldpasswd = strOldPwd;
        data.newpasswd = strNewPwd;
        Send(change_passwd_c2s.MSGID, data.ToBytes());
    }
    #endregion

    #region connection / room
    /// <summary>
    /// The address is stored before connecting so ReconnectInRoom can use it later. The connect
    /// itself is a RemoteControl command to NetManager, and the wrapper lambda lets callers pass a
    /// null callback; the callback gets true or false for the outcome.
    /// </summary>
    public void ConnectServer(string strIP, int nPort, Action<bool> callback)
    {
        m_strRoomIP = strIP;
        m_nRoomPort = nPort;
        NetManager.RCConnectServer rc = new NetManager.RCConnectServer();
        rc.ip = strIP;
        rc.port = nPort;
        rc.Callback = b => { if (callback != null) callback(b); };
        NetManager.Instance().RemoteControl(NetManager.RemoteControlCommand.RemoteControlCommand_ConnectServer, rc);
    }

    /// <summary>
    /// nReason only appears in the log line; the close command carries no reason.
    /// </summary>
    public void DisConnectActive(int nReason)
    {
        Debug.Log("DisConnectActive " + nReason);
        NetManager.Instance().RemoteControl(NetManager.RemoteControlCommand.RemoteControlCommand_CloseServer, new NetManager.RCDisconnectServer());
    }

    /// <summary>
    /// The disconnect message is sent while the socket is still open, the join key is cleared so a
    /// later JoinRoom or ReconnectRoom does not present it, and only then is the socket closed.
    /// </summary>
    public void DisConnectRoom()
    {
        disconnnet_room_c2s.Data data = MessageSender.Disconnnet_room_c2s_data;
        data.reason = 0;
        Send(disconnnet_room_c2s.MSGID, data.ToBytes());
        AccountInfoMgr.Instance().JoinRoomKey = string.Empty;
        DisConnectActive(0);
    }

    /// <summary>
    /// Each room request carries an auth value that NetworkManager.GetHttpAuth computes for that
    /// message id. The key is whatever AccountInfoMgr holds from the last join (empty after a
    /// clear), and nID is cast to uint, so -1 would be sent as 4294967295.
    /// </summary>
    public void JoinRoom(int nID)
    {
        join_room_c2s.Data data = MessageSender.Join_room_c2s_data;
        data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(join_room_c2s.MSGID);
        data.playerid = MyID;
        data.key = AccountInfoMgr.Instance().JoinRoomKey;
        data.roomtype = AccountInfoMgr.Instance().RoomType;
        data.id = (uint)nID;
        data.roomname = AccountInfoMgr.Instance().RoomName;
        data.teamid = TeamMgr.Instance().GetTeamID();
        Send(join_room_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Presents the saved join key to rejoin the room the key belongs to; bReconnect is not read.
    /// </summary>
    public void ReconnectRoom(bool bReconnect)
    {
        reconnet_room_c2s.Data data = MessageSender.Reconnet_room_c2s_data;
        data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(reconnet_room_c2s.MSGID);
        data.playerid = MyID;
        data.key = AccountInfoMgr.Instance().JoinRoomKey;
        Send(reconnet_room_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// After a silent room link: drop the socket and come back into the same room.
    /// </summary>
    public void ReconnectInRoom()
    {
        DisConnectActive(0);
        // The lambda runs later, when NetManager reports the connection outcome: success sends
        // reconnet_room_c2s with the saved key, failure switches the game state back to the hall.
        ConnectServer(m_strRoomIP, m_nRoomPort, b =>
        {
            if (b)
            {
                ReconnectRoom(true);
            }
            else
            {
                GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Hall);
            }
        });
    }

    /// <summary>
    /// Joins the room of the given player; OnFollowJoinRoom acts only on a non-zero result.
    /// </summary>
    public void FollowJoinRoom(ulong uPlayerID)
    {
        follow_join_room_c2s.Data data = MessageSender.Follow_join_room_c2s_data;
        data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(follow_join_room_c2s.MSGID);
        data.playerid = uPlayerID;
        data.roomname = AccountInfoMgr.Instance().RoomName;
        Send(follow_join_room_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Joins through a team key instead of a player id, sending the own current room name with it.
    /// </summary>
    public void TeamFollowJoinRoom(string strKey)
    {
        team_follow_join_c2s.Data data = MessageSender.Team_follow_join_c2s_data;
        data.auth = LuaFramework.NetworkManager.Instance().GetHttpAuth(team_follow_join_c2s.MSGID);
        data.teamkey = strKey;
        data.roomname = AccountInfoMgr.Instance().RoomName;
        Send(team_follow_join_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// The send time is milliseconds since startup truncated to uint; heart_beat_s2c echoes it
    /// back, and OnHeartBeat subtracts it from the current time to get the room round trip.
    /// </summary>
    public void HeartBeat()
    {
        heart_beat_c2s.Data data = MessageSender.Heart_beat_c2s_data;
        data.time = (uint)(Time.realtimeSinceStartup * 1000);
        Send(heart_beat_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Answered by leave_room_s2c (OnLeaveRoom), whereas RequestOutRoom is answered by out_room_s2c
    /// (OnOutRoom), which also moves the settlement flow on.
    /// </summary>
    public void RequestLeaveRoom()
    {
        Send(leave_room_c2s.MSGID, MessageSender.Leave_room_c2s_data.ToBytes());
    }

    public void RequestOutRoom()
    {
        Send(out_room_c2s.MSGID, MessageSender.Out_room_c2s_data.ToBytes());
    }
    #endregion

    #region in game
    /// <summary>
    /// Sends both current and target positions of the local balls; other clients get them as
    /// role_move_pos_s2c and MoveBalls sets their chase targets.
    /// </summary>
    public void BallMove(List<ball_posinfo> listCurrent, List<ball_posinfo> listTarget)
    {
        role_move_pos_c2s.Data data = MessageSender.Role_move_pos_c2s_data;
        data.current = listCurrent;
        data.target = listTarget;
        Send(role_move_pos_c2s.MSGID, data.ToBytes());
    }

    public void UseSkill(ushort uSkillID, List<skill_ball> listBalls)
    {
        use_skill_c2s.Data data = MessageSender.Use_skill_c2s_data;
        data.skillid = uSkillID;
        data.skillballs = listBalls;
        Send(use_skill_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// The second list is sent as ballids; the server's spit_skill_s2c answer is applied by
    /// OnSpitSkill for every client, including this one.
    /// </summary>
    public void UseSpitSkill(List<spit_ball> listBalls, List<ushort> listSkinNeedIDs)
    {
        spit_skill_c2s.Data data = MessageSender.Spit_skill_c2s_data;
        data.spitballs = listBalls;
        data.ballids = listSkinNeedIDs;
        Send(spit_skill_c2s.MSGID, data.ToBytes());
    }

    public void UseSkillAddSpeed(ushort uBallID)
    {
        add_speed_skill_c2s.Data data = MessageSender.Add_speed_skill_c2s_data;
        data.ballid = uBallID;
        Send(add_speed_skill_c2s.MSGID, data.ToBytes());
    }

    public void UseSkillHandUp(ulong uPlayerID, ushort uBallID, ushort uSkillID)
    {
        skill_sing_c2s.Data data = MessageSender.Skill_sing_c2s_data;
        data.playerid = uPlayerID;
        data.ballid = uBallID;
        data.skillid = uSkillID;
        Send(skill_sing_c2s.MSGID, data.ToBytes());
    }

    public void UseHidingSkill(bool bHide)
    {
        hiding_skill_c2s.Data data = MessageSender.Hiding_skill_c2s_data;
        data.hide = bHide;
        Send(hiding_skill_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Only x and y of the ball position and of the direction are sent; z is dropped. The result
    /// comes back as spit_bullet_s2c, drawn by OnSpitBullet.
    /// </summary>
    public void UseSkillBlastEnemy(ushort uBallID, Vector3 vtPos, Vector2 vtDir, List<ushort> listTargets)
    {
        spit_bullet_c2s.Data data = MessageSender.Spit_bullet_c2s_data;
        data.ballid = uBallID;
        data.ballpos = new pos();
        data.ballpos.posx = vtPos.x;
        data.ballpos.posy = vtPos.y;
        data.dir = new pos();
        data.dir.posx = vtDir.x;
        data.dir.posy = vtDir.y;
        data.targetballids = listTargets;
        Send(spit_bullet_c2s.MSGID, data.ToBytes());
    }

    public void SetMainBall(ushort uBallID)
    {
        skill_main_ball_c2s.Data data = MessageSender.Skill_main_ball_c2s_data;
        data.ballid = uBallID;
        Send(skill_main_ball_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// The answer eat_more_balls_s2c removes every eaten target and then re-places the eater's
    /// balls with their new weights.
    /// </summary>
    public void EatMoreElement(List<eatball> listEat)
    {
        eat_more_balls_c2s.Data data = MessageSender.Eat_more_balls_c2s_data;
        data.eatballs = listEat;
        Send(eat_more_balls_c2s.MSGID, data.ToBytes());
    }

    public void EatSkinNeedling(ushort uBallID, ushort uNeedlingID)
    {
        eat_skinneedling_c2s.Data data = MessageSender.Eat_skinneedling_c2s_data;
        data.ballid = uBallID;
        data.needlingid = uNeedlingID;
        Send(eat_skinneedling_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// The server's merge_ball_s2c answer deletes uBallID and gives uTargetBallID its new weight in
    /// OnMergeBall.
    /// </summary>
    public void Merge(ushort uTargetBallID, ushort uBallID)
    {
        merge_ball_c2s.Data data = MessageSender.Merge_ball_c2s_data;
        data.targetid = uTargetBallID;
        data.ballid = uBallID;
        Send(merge_ball_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Voice chat starts only after the server agrees: OnRequestVoiceChat either shows the refusal
    /// notice or starts recording for the own player.
    /// </summary>
    public void RequestStartTalk()
    {
        Send(request_voice_chat_c2s.MSGID, MessageSender.Request_voice_chat_c2s_data.ToBytes());
    }

    // The own talk is uploaded: the room is told where to play it.
    public void SendTalk(string strUrl)
    {
        voice_chat_c2s.Data data = MessageSender.Voice_chat_c2s_data;
        data.url = strUrl;
        Send(voice_chat_c2s.MSGID, data.ToBytes());
    }
    #endregion

    #region profile
    public void RequestUpdatePersonInfo(string strName, ushort uSex, ushort uAge)
    {
        update_roleinfo_c2s.Data data = MessageSender.Update_roleinfo_c2s_data;
        data.name = strName;
        data.sex = uSex;
        data.age = uAge;
        Send(update_roleinfo_c2s.MSGID, data.ToBytes());
    }

    public void RequetUpdateIcon(ushort uIconID)
    {
        set_icon_c2s.Data data = MessageSender.Set_icon_c2s_data;
        data.icon = uIconID;
        Send(set_icon_c2s.MSGID, data.ToBytes());
    }

    public void RequetUpdateSigture(string strSignature)
    {
        set_signature_c2s.Data data = MessageSender.Set_signature_c2s_data;
        data.signature = strSignature;
        Send(set_signature_c2s.MSGID, data.ToBytes());
    }

    public void RequestPlayerPicture(ulong uPlayerID)
    {
        view_picture_c2s.Data data = MessageSender.View_picture_c2s_data;
        data.playerid = uPlayerID;
        Send(view_picture_c2s.MSGID, data.ToBytes());
    }

    public void AddPicture(string strFile)
    {
        add_picture_c2s.Data data = MessageSender.Add_picture_c2s_data;
        data.picture = strFile;
        Send(add_picture_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// nType travels in the request's index field.
    /// </summary>
    public void DelPicture(string strFile, int nType)
    {
        del_picture_c2s.Data data = MessageSender.Del_picture_c2s_data;
        data.picture = strFile;
        data.index = nType;
        Send(del_picture_c2s.MSGID, data.ToBytes());
    }

    public void RequestViewRole(ulong uPlayerID)
    {
        view_role_c2s.Data data = MessageSender.View_role_c2s_data;
        data.playerid = uPlayerID;
        Send(view_role_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// The answer get_all_gameresult_s2c is converted by ToLogResults and handed to
    /// AccountInfoMgr.ReceiveAllLogResult.
    /// </summary>
    public void GetAllGameResultLog(string strGameID)
    {
        get_all_gameresult_c2s.Data data = MessageSender.Get_all_gameresult_c2s_data;
        data.logid = strGameID;
        Send(get_all_gameresult_c2s.MSGID, data.ToBytes());
    }

    public void ReceiveViewGradeMatch()
    {
        Send(view_grade_match_c2s.MSGID, MessageSender.View_grade_match_c2s_data.ToBytes());
    }
    #endregion

    #region relations
    public void AttentionPlayer(ulong uPlayerID)
    {
        attention_c2s.Data data = MessageSender.Attention_c2s_data;
        data.playerid = uPlayerID;
        Send(attention_c2s.MSGID, data.ToBytes());
    }

    public void DelAttentionPlayer(ulong uPlayerID)
    {
        del_attention_c2s.Data data = MessageSender.Del_attention_c2s_data;
        data.playerid = uPlayerID;
        Send(del_attention_c2s.MSGID, data.ToBytes());
    }

    public void RequestFindAttention(string strName)
    {
        find_attention_c2s.Data data = MessageSender.Find_attention_c2s_data;
        data.name = strName;
        Send(find_attention_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// A page request: uStart and uNum select the slice and nType goes into the order field. The
    /// answer lands in OnFansList, which files fans under RelationType_Focused.
    /// </summary>
    public void RequestFansList(uint uStart, uint uNum, int nType)
    {
        fans_list_c2s.Data data = MessageSender.Fans_list_c2s_data;
        data.start = uStart;
        data.num = uNum;
        data.order = nType;
        Send(fans_list_c2s.MSGID, data.ToBytes());
    }

    public void RequestAttentionList(uint uStart, uint uNum, int nType)
    {
        attention_list_c2s.Data data = MessageSender.Attention_list_c2s_data;
        data.start = uStart;
        data.num = uNum;
        data.order = nType;
        Send(attention_list_c2s.MSGID, data.ToBytes());
    }
    #endregion

    #region leave messages
    /// <summary>
    /// Unlike the relation list requests, the count comes before the start offset in this
    /// signature; the answer feeds LeaveMessageMgr.AddPlayerLeaveMessage via OnGetMessage.
    /// </summary>
    public void RequestLeaveMessage(ulong uPlayerID, uint uNum, uint uStart)
    {
        get_message_c2s.Data data = MessageSender.Get_message_c2s_data;
        data.playerid = uPlayerID;
        data.num = uNum;
        data.start = uStart;
        Send(get_message_c2s.MSGID, data.ToBytes());
    }

    public void CreateNewMessage(ulong uOwnerID, bool bPrivate, string strContent)
    {
        write_message_c2s.Data data = MessageSender.Write_message_c2s_data;
        data.playerid = uOwnerID;
        data.isprivate = bPrivate;
        data.content = strContent;
        Send(write_message_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Besides the new text, the request carries the quoted message's id, its author name, its
    /// content and its privacy flag, so the reply can be shown with its quote; the answer uses the
    /// same OnWriteMessage handler as a new message.
    /// </summary>
    public void ReplyMessage(ulong uPlayerID, bool bPrivate, bool bSrcPrivate, string strReplyID, string strSrcName, string strSrcContent, string strContent)
    {
        reply_message_c2s.Data data = MessageSender.Reply_message_c2s_data;
        data.playerid = uPlayerID;
        data.isprivate = bPrivate;
        data.replyprivate = bSrcPrivate;
        data.replyid = strReplyID;
        data.replyname = strSrcName;
        data.replycontent = strSrcContent;
        data.content = strContent;
        Send(reply_message_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// bLike true asks to like, false to withdraw; on success OnLikeMessage adds or removes the id
    /// in the own liked set accordingly.
    /// </summary>
    public void FabulousMessage(string strID, bool bLike)
    {
        like_message_c2s.Data data = MessageSender.Like_message_c2s_data;
        data.messageid = strID;
        data.like = bLike;
        Send(like_message_c2s.MSGID, data.ToBytes());
    }

    public void RequestDelLeaveMessage(ulong uOwnerID, string strID)
    {
        del_message_c2s.Data data = MessageSender.Del_message_c2s_data;
        data.playerid = uOwnerID;
        data.messageid = strID;
        Send(del_message_c2s.MSGID, data.ToBytes());
    }

    public void ComplaintPlayerMessage(ulong uOwnerID, string strID)
    {
        complaint_message_c2s.Data data = MessageSender.Complaint_message_c2s_data;
        data.playerid = uOwnerID;
        data.messageid = strID;
        Send(complaint_message_c2s.MSGID, data.ToBytes());
    }

    public void SetBlack(ulong uPlayerID)
    {
        set_black_c2s.Data data = MessageSender.Set_black_c2s_data;
        data.playerid = uPlayerID;
        Send(set_black_c2s.MSGID, data.ToBytes());
    }

    public void RequestDelAllMessageWithPlayerID(ulong uPlayerID)
    {
        del_all_message_c2s.Data data = MessageSender.Del_all_message_c2s_data;
        data.playerid = uPlayerID;
        Send(del_all_message_c2s.MSGID, data.ToBytes());
    }

    public void RequestReplyMeData(uint uNum, uint uStart)
    {
        replay_panel_c2s.Data data = MessageSender.Replay_panel_c2s_data;
        data.num = uNum;
        data.start = uStart;
        Send(replay_panel_c2s.MSGID, data.ToBytes());
    }
    #endregion

    #region team
    /// <summary>
    /// The answer only carries a result code, shown through ResultNotice when it is non-zero.
    /// </summary>
    public void InviteToTeam(List<ulong> listIDs)
    {
        team_request_add_c2s.Data data = MessageSender.Team_request_add_c2s_data;
        data.playerids = listIDs;
        Send(team_request_add_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Only the inviter's player id from the InviterInfo is sent, with the decision.
    /// </summary>
    public void AnswerInviteNotice(InviterInfo info, bool bAgree)
    {
        team_ask_notice_add_c2s.Data data = MessageSender.Team_ask_notice_add_c2s_data;
        data.playerid = info.uPlayerID;
        data.agree = bAgree;
        Send(team_ask_notice_add_c2s.MSGID, data.ToBytes());
    }

    public void RequestLeaveTeam()
    {
        Send(team_request_out_c2s.MSGID, MessageSender.Team_request_out_c2s_data.ToBytes());
    }

    public void RequestDelTeamPlayer(ulong uPlayerID)
    {
        team_kick_role_c2s.Data data = MessageSender.Team_kick_role_c2s_data;
        data.playerid = uPlayerID;
        Send(team_kick_role_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Sends the room name currently stored in AccountInfoMgr.
    /// </summary>
    public void NoticeChangeRoomNameInTeam()
    {
        team_chginfo_c2s.Data data = MessageSender.Team_chginfo_c2s_data;
        data.roomname = AccountInfoMgr.Instance().RoomName;
        Send(team_chginfo_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Web heartbeat: the server answers with whatever it queued for this player (invites, notices, mail).
    /// </summary>
    public void RequestNews()
    {
        Send(http_heart_beat_c2s.MSGID, MessageSender.Http_heart_beat_c2s_data.ToBytes());
    }
    #endregion

    #region shop / pay / chests
    /// <summary>
    /// A purchase by mall entry id; RequestBuySkin buys by skin id. Both answers show only a
    /// failure notice here.
    /// </summary>
    public void BuyMallSkin(int nMallID)
    {
        buymall_id_c2s.Data data = MessageSender.Buymall_id_c2s_data;
        data.mallid = nMallID;
        Send(buymall_id_c2s.MSGID, data.ToBytes());
    }

    public void RequestBuySkin(int nSkinID)
    {
        buy_skin_c2s.Data data = MessageSender.Buy_skin_c2s_data;
        data.skinid = nSkinID;
        Send(buy_skin_c2s.MSGID, data.ToBytes());
    }

    public void RequestUseSkin(int nSkinID, bool bUse)
    {
        use_skin_c2s.Data data = MessageSender.Use_skin_c2s_data;
        data.skinid = nSkinID;
        data.use = bUse;
        Send(use_skin_c2s.MSGID, data.ToBytes());
    }

    public void UseClothes(ushort uID, bool bUse)
    {
        use_clothes_c2s.Data data = MessageSender.Use_clothes_c2s_data;
        data.id = uID;
        data.use = bUse;
        Send(use_clothes_c2s.MSGID, data.ToBytes());
    }

    public void Evolution(int nID)
    {
        evolution_c2s.Data data = MessageSender.Evolution_c2s_data;
        data.id = nID;
        Send(evolution_c2s.MSGID, data.ToBytes());
    }

    public void Synthesis(int nID)
    {
        synthesis_c2s.Data data = MessageSender.Synthesis_c2s_data;
        data.id = nID;
        Send(synthesis_c2s.MSGID, data.ToBytes());
    }

    public void RequestFirstChargeReward()
    {
        Send(firstcharge_reward_c2s.MSGID, MessageSender.Firstcharge_reward_c2s_data.ToBytes());
    }

    /// <summary>
    /// The charge id is remembered because charge_s2c returns just the order id; OnCharge attaches
    /// this value to the order. A second request before the answer replaces it.
    /// </summary>
    public void RequestOrderID(ushort uChargeID)
    {
        m_uChargeID = uChargeID;
        charge_c2s.Data data = MessageSender.Charge_c2s_data;
        data.chargeid = uChargeID;
        data.paymenttype = AccountInfoMgr.Instance().PaymentType;
        Send(charge_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Only the order id and the receipt are sent; OnChargeServer handles the reply.
    /// </summary>
    public void RequestChargetoServer(ChargeOrder order, string strReport)
    {
        chargeserver_c2s.Data data = MessageSender.Chargeserver_c2s_data;
        data.orderid = order.orderid;
        data.receipt = strReport;
        Send(chargeserver_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Three chest requests by slot: OpenBox, OpenBoxImmediate (gold_open_c2s) and StartUnLockBox
    /// (open_box_time_c2s, answered by OnOpenBoxTime).
    /// </summary>
    public void OpenBox(ushort uSlot)
    {
        open_box_c2s.Data data = MessageSender.Open_box_c2s_data;
        data.slot = uSlot;
        Send(open_box_c2s.MSGID, data.ToBytes());
    }

    public void OpenBoxImmediate(ushort uSlot)
    {
        gold_open_c2s.Data data = MessageSender.Gold_open_c2s_data;
        data.slot = uSlot;
        Send(gold_open_c2s.MSGID, data.ToBytes());
    }

    public void StartUnLockBox(ushort uSlot)
    {
        open_box_time_c2s.Data data = MessageSender.Open_box_time_c2s_data;
        data.slot = uSlot;
        Send(open_box_time_c2s.MSGID, data.ToBytes());
    }

    public void UseCDKEY(string strCode)
    {
        use_cdkey_c2s.Data data = MessageSender.Use_cdkey_c2s_data;
        data.cdkey = strCode;
        Send(use_cdkey_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Task input for the use_cdkey_s2c answer: a failed code shows its notice (the items come as update_item_s2c).
    /// </summary>
    public void RequestUseCdkResult(IProtocol p)
    {
        use_cdkey_s2c m = (use_cdkey_s2c)p;
        if (m.result != 0)
        {
            NoticeMgr.Instance().Notice(m.result);
        }
    }
    #endregion

    #region mail / rank / fire hall / share / gifts
    /// <summary>
    /// nOper is cast to byte, so only its low eight bits are sent; 257 would arrive as 1. OnOpMail
    /// applies the returned states.
    /// </summary>
    public void OperateMailList(List<ulong> listIDs, int nOper)
    {
        op_mail_c2s.Data data = MessageSender.Op_mail_c2s_data;
        data.mailids = listIDs;
        data.op = (byte)nOper;
        Send(op_mail_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// The answer arrives as rank_grade_s2c or rank_eatnum_s2c, depending on the server's list.
    /// </summary>
    public void RequestRankData(ushort uType, uint uOrder)
    {
        get_rank_c2s.Data data = MessageSender.Get_rank_c2s_data;
        data.type = uType;
        data.order = uOrder;
        Send(get_rank_c2s.MSGID, data.ToBytes());
    }

    public void MoneyWarTime()
    {
        Send(moneywar_time_c2s.MSGID, MessageSender.Moneywar_time_c2s_data.ToBytes());
    }

    public void RequestExchangeHBB(ushort uID)
    {
        exchange_hb_c2s.Data data = MessageSender.Exchange_hb_c2s_data;
        data.id = uID;
        Send(exchange_hb_c2s.MSGID, data.ToBytes());
    }

    public void RequestExchangeLog()
    {
        Send(exchange_hb_log_c2s.MSGID, MessageSender.Exchange_hb_log_c2s_data.ToBytes());
    }

    public void ExchangeHongBaoNews(uint uNewID)
    {
        exchange_hbb_news_c2s.Data data = MessageSender.Exchange_hbb_news_c2s_data;
        data.index = uNewID;
        Send(exchange_hbb_news_c2s.MSGID, data.ToBytes());
    }

    public void ShareWeb()
    {
        Send(share_web_c2s.MSGID, MessageSender.Share_web_c2s_data.ToBytes());
    }

    /// <summary>
    /// The sender sees only a result notice; the receiving side's charm data changes through
    /// receive_gift_s2c in OnReceiveGift.
    /// </summary>
    public void SendGift(ulong uToPlayerID, int nGiftID, int nNum)
    {
        send_gift_c2s.Data data = MessageSender.Send_gift_c2s_data;
        data.playerid = uToPlayerID;
        data.giftid = nGiftID;
        data.num = nNum;
        Send(send_gift_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// The answer is routed by CharmOf: the own id updates the account's charm data, any other id
    /// the viewed profile's.
    /// </summary>
    public void SendGetCharmInfo(ulong uPlayerID, short sType)
    {
        charm_info_c2s.Data data = MessageSender.Charm_info_c2s_data;
        data.playerid = uPlayerID;
        data.type = sType;
        Send(charm_info_c2s.MSGID, data.ToBytes());
    }

    public void SendGetGiftList()
    {
        Send(gift_list_c2s.MSGID, MessageSender.Gift_list_c2s_data.ToBytes());
    }

    /// <summary>
    /// This week's charm rank (answered by charm_rank_s2c).
    /// </summary>
    public void SendGetCharmRank()
    {
        charm_first_rank_c2s.Data data = MessageSender.Charm_first_rank_c2s_data;
        data.type = 0;
        Send(charm_first_rank_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Last week's charm rank (answered by charm_first_rank_s2c).
    /// </summary>
    public void SendGetLastCharmRank()
    {
        charm_first_rank_c2s.Data data = MessageSender.Charm_first_rank_c2s_data;
        data.type = 1;
        Send(charm_first_rank_c2s.MSGID, data.ToBytes());
    }

    /// <summary>
    /// Answered by charm_third_rank_s2c, handled in OnCharmThirdRank.
    /// </summary>
    public void SendHallOfFameCharm()
    {
        Send(charm_third_rank_c2s.MSGID, MessageSender.Charm_third_rank_c2s_data.ToBytes());
    }

    public void SendGiftActivityRecord()
    {
        Send(friendly_reward_c2s.MSGID, MessageSender.Friendly_reward_c2s_data.ToBytes());
    }

    /// <summary>
    /// On success the answer marks this step as taken in GiftActivityPanel and shows the items
    /// received.
    /// </summary>
    public void SendGiftActivityGet(uint uStep)
    {
        get_friendly_reward_c2s.Data data = MessageSender.Get_friendly_reward_c2s_data;
        data.step = uStep;
        Send(get_friendly_reward_c2s.MSGID, data.ToBytes());
    }
    #endregion

    #region listeners
    private void RegisterAll()
    {
        MessageManager mm = MessageManager.Instance();
        // Returns without setting the flag while MessageManager is missing or not initialised, so
        // Update keeps calling until it is ready.
        if (mm == null || !mm.IsInitOver)
        {
            return;
        }
        // The flag is set before the listeners are added, so the block below runs at most once per
        // ServerMsgMgr.
        m_bRegistered = true;
        mm.RegisterListener(role_login_s2c.MSGID, OnRoleLogin);
        mm.RegisterListener(login_queue_s2c.MSGID, OnLoginQueue);
        mm.RegisterListener(role_login_auth_s2c.MSGID, OnRoleLoginAuth);
        mm.RegisterListener(game_serverlist_s2c.MSGID, OnServerList);
        mm.RegisterListener(http_heart_beat_s2c.MSGID, OnHttpHeartBeat);
        mm.RegisterListener(init_role_s2c.MSGID, OnInitRole);
        mm.RegisterListener(role_object_up_s2c.MSGID, OnRoleObjectUp);
        mm.RegisterListener(init_skin_s2c.MSGID, OnInitSkin);
        mm.RegisterListener(init_clothes_s2c.MSGID, OnInitClothes);
        mm.RegisterListener(init_items_s2c.MSGID, OnInitItems);
        mm.RegisterListener(update_item_s2c.MSGID, OnUpdateItem);
        mm.RegisterListener(init_mail_s2c.MSGID, OnInitMail);
        mm.RegisterListener(sync_mail_s2c.MSGID, OnSyncMail);
        mm.RegisterListener(op_mail_s2c.MSGID, OnOpMail);
        mm.RegisterListener(role_logout_s2c.MSGID, OnRoleLogout);
        mm.RegisterListener(other_login_s2c.MSGID, OnOtherLogin);
        mm.RegisterListener(regist_check_account_s2c.MSGID, OnRegistCheck);
        mm.RegisterListener(regist_account_s2c.MSGID, OnRegistAccount);
        mm.RegisterListener(reset_passwd_s2c.MSGID, OnResetPasswd);
        mm.RegisterListener(change_passwd_s2c.MSGID, OnChangePasswd);
        mm.RegisterListener(notice_s2c.MSGID, OnNotice);
        mm.RegisterListener(notice_value_s2c.MSGID, OnNoticeValue);
        mm.RegisterListener(join_room_s2c.MSGID, OnJoinRoom);
        mm.RegisterListener(follow_join_room_s2c.MSGID, OnFollowJoinRoom);
        mm.RegisterListener(join_room_errorkey_s2c.MSGID, OnJoinRoomErrorKey);
        mm.RegisterListener(other_join_room_s2c.MSGID, OnOtherJoinRoom);
        mm.RegisterListener(get_room_data_s2c.MSGID, OnRoomData);
        mm.RegisterListener(create_element_s2c.MSGID, OnCreateElement);
        mm.RegisterListener(in_room_s2c.MSGID, OnInRoom);
        mm.RegisterListener(leave_room_s2c.MSGID, OnLeaveRoom);
        mm.RegisterListener(out_room_s2c.MSGID, OnOutRoom);
        mm.RegisterListener(heart_beat_s2c.MSGID, OnHeartBeat);
        mm.RegisterListener(game_result_s2c.MSGID, OnGameResult);
        mm.RegisterListener(spit_skill_s2c.MSGID, OnSpitSkill);
        mm.RegisterListener(moneywar_time_s2c.MSGID, OnMoneyWarTime);
        mm.RegisterListener(view_role_s2c.MSGID, OnViewRole);
        mm.RegisterListener(attention_s2c.MSGID, OnAttention);
        mm.RegisterListener(del_attention_s2c.MSGID, OnDelAttention);
        mm.RegisterListener(find_attention_s2c.MSGID, OnFindAttention);
        mm.RegisterListener(fans_list_s2c.MSGID, OnFansList);
        mm.RegisterListener(attention_list_s2c.MSGID, OnAttentionList);
        mm.RegisterListener(add_skin_s2c.MSGID, OnAddSkin);
        mm.RegisterListener(buy_skin_s2c.MSGID, OnBuySkin);
        mm.RegisterListener(buymall_id_s2c.MSGID, OnBuyMall);
        mm.RegisterListener(init_mall_s2c.MSGID, OnInitMall);
        mm.RegisterListener(del_skin_s2c.MSGID, OnDelSkin);
        mm.RegisterListener(up_timerskin_s2c.MSGID, OnUpTimerSkin);
        mm.RegisterListener(use_skin_s2c.MSGID, OnUseSkin);
        mm.RegisterListener(add_clothes_s2c.MSGID, OnAddClothes);
        mm.RegisterListener(use_clothes_s2c.MSGID, OnUseClothes);
        mm.RegisterListener(del_clothes_s2c.MSGID, OnDelClothes);
        // These answers carry only a result code; the lambdas show a notice for a non-zero code
        // and otherwise do nothing.
        mm.RegisterListener(evolution_s2c.MSGID, p => ResultNotice(((evolution_s2c)p).result));
        mm.RegisterListener(synthesis_s2c.MSGID, p => ResultNotice(((synthesis_s2c)p).result));
        mm.RegisterListener(firstcharge_reward_s2c.MSGID, p => ResultNotice(((firstcharge_reward_s2c)p).result));
        mm.RegisterListener(rank_grade_s2c.MSGID, OnRankGrade);
        mm.RegisterListener(rank_eatnum_s2c.MSGID, OnRankEat);
        // Match and social listeners are registered in the same single pass, after the account and
        // room ones.
        RegisterMatch(mm);
        RegisterSocial(mm);
    }

    /// <summary>
    /// Get-or-create: a player already known keeps its object, so room data and other_join_room_s2c
    /// for the same id do not create it twice.
    /// </summary>
    private static RoomPlayer CreatePlayer(ulong uPlayerID)
    {
        RoomPlayer rp = RoomPlayerMgr.Instance().GetRoomPlayer(uPlayerID);
        return rp != null ? rp : RoomPlayerMgr.Instance().CreateRoomPlayer(uPlayerID);
    }

    /// <summary>
    /// Attribute keys: 1001 money, 1002 gold, 1003 token, 1004 red envelopes, 1005 first-charge state,
    /// 1006 exchange times, 1007 rename cost, 1008 exp, 1009 vip, 1010 following count, 1011 fans count, 2001 icon, 2002 sex, 2003 age,
    /// 2004 level, 2005 grade, 2006 star, 5001 name, 5002 account, 5003 signature, 5004 area.
    /// </summary>
    private static void ApplyKv(ATTR attr, kv k)
    {
        // Unknown keys fall through without effect, and only the field for a matched key changes,
        // so a partial list leaves every other attribute as it was. The key range picks the value
        // field: 1001 to 1011 read _value_int, 2001 to 2006 _value_short, 5001 to 5004
        // _value_string. For example key 1009 with _value_int 2 sets bVIP to true.
        switch (k.key)
        {
            case 1001: attr.nMoney = k._value_int; break;
            case 1002: attr.nGold = k._value_int; break;
            case 1003: attr.nTokey = k._value_int; break;
            case 1004: attr.nHongBao = k._value_int; break;
            case 1005: attr.sFirstChargeState = (short)k._value_int; break;
            case 1006: attr.nExchangeTimes = k._value_int; break;
            case 1007: attr.nCurModifyCost = k._value_int; break;
            case 1008: attr.nExp = k._value_int; break;
            case 1009: attr.bVIP = k._value_int != 0; break;
            case 1010: attr.nAttention = k._value_int; break;
            case 1011: attr.nFans = k._value_int; break;
            case 2001: attr.sIconID = k._value_short; break;
            case 2002: attr.sSex = k._value_short; break;
            case 2003: attr.sAge = k._value_short; break;
            case 2004: attr.sLevel = k._value_short; break;
            case 2005: attr.sGrade = k._value_short; break;
            case 2006: attr.sStar = k._value_short; break;
            case 5001: attr.strName = k._value_string; break;
            case 5002: attr.strID = k._value_string; break;
            case 5003: attr.strSignature = k._value_string; break;
            case 5004: attr.strArea = k._value_string; break;
        }
    }

    void OnRoleLogin(IProtocol p)
    {
        role_login_s2c m = (role_login_s2c)p;
        // On failure the queue ticket is left untouched, so a queued login can still be retried
        // with it.
        if (m.result != 0)
        {
            LoginPanel.Instance().ErrorResult(m.result);
            return;
        }
        // Success path in order: drop the queue ticket and hide QueuePanel if present, store the
        // auth key in both places, then player and account ids, save, start the heartbeat and
        // enter the hall.
        ResetLoginQueueID();
        if (QueuePanel.Instance() != null)
        {
            QueuePanel.Instance().SetEnable(false);
        }
        HttpAuth = m.authkey;
        AccountInfoMgr acc = AccountInfoMgr.Instance();
        acc.HttpAuthKey = m.authkey;
        acc.PlayerID = m.playerid;
        // Guest logins take the account id from the server's guestid; any other login model keeps
        // the stored MemberID.
        acc.AccountID = acc.LoginModel == GameDefine.LOGIN_TAG_GUEST ? m.guestid : acc.MemberID;
        acc.SaveAccountInfo();
        StartHeartBeat();
        GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Hall);
    }

    // The server's answer to a platform token: HUAWEI's value comes under key 5005, VIVO's under 5002.
    void OnRoleLoginAuth(IProtocol p)
    {
        role_login_auth_s2c m = (role_login_auth_s2c)p;
        // The first attribute with key 5005 decides the branch; a list without it, including an
        // empty one, goes to VIVOLoginAuth.
        if (m.platform.Exists(k => k.key == 5005))
        {
            LoginAuthMgr.Instance.HUAWEILoginAuth(m.platform, m.result);
        }
        else
        {
            LoginAuthMgr.Instance.VIVOLoginAuth(m.platform, m.result);
        }
    }

    void OnLoginQueue(IProtocol p)
    {
        login_queue_s2c m = (login_queue_s2c)p;
        // Saves the ticket for the next QueueLogin call; num is the queue figure passed to
        // QueuePanel.
        m_uLoginQueueID = m.queueid;
        QueuePanel.Instance().RefreshNum(m.num);
    }

    void OnHttpHeartBeat(IProtocol p)
    {
        // Any reply resets the silence timer checked in Update, and the server time it carries
        // becomes TimeSynchronization.ServerTimestamp.
        TimeSynchronization.ServerTimestamp = ((http_heart_beat_s2c)p).servertime;
        m_fHeartLost = 0;
    }

    void OnServerList(IProtocol p)
    {
        // Clear before AddRange makes each answer replace the list, so repeated answers do not
        // pile up duplicates.
        m_listServer.Clear();
        m_listServer.AddRange(((game_serverlist_s2c)p).servers);
    }

    void OnInitRole(IProtocol p)
    {
        init_role_s2c m = (init_role_s2c)p;
        AccountInfoMgr acc = AccountInfoMgr.Instance();
        // InitAttr runs first so attributes missing from this message fall back to defaults rather
        // than keeping the previous account's values; the team data is reset with it.
        acc.InitAttr();
        TeamMgr.Instance().Init();
        acc.PlayerID = m.playerid;
        for (int i = 0; i < m.attrs.Count; i++)
        {
            ApplyKv(acc.m_attr, m.attrs[i]);
        }
        // The name from the message is written after the attribute loop, so it wins over any 5001
        // entry. Money is then assigned its own current value, which runs the Money setter once
        // after the whole batch.
        acc.Name = m.name;
        acc.Money = acc.Money;
    }

    void OnRoleObjectUp(IProtocol p)
    {
        role_object_up_s2c m = (role_object_up_s2c)p;
        AccountInfoMgr acc = AccountInfoMgr.Instance();
        // Each entry is applied to the attribute block and then passed to UpdateAttr, in that
        // order, so UpdateAttr can read the new value.
        for (int i = 0; i < m.attrs.Count; i++)
        {
            ApplyKv(acc.m_attr, m.attrs[i]);
            acc.UpdateAttr(m.attrs[i]);
        }
        acc.Money = acc.Money;
    }

    void OnInitSkin(IProtocol p)
    {
        init_skin_s2c m = (init_skin_s2c)p;
        // Timer skin data is cleared before the skin lists are set, so timers of skins from an
        // earlier session do not remain.
        TimerSkinMgr.Instance().CleanData();
        AccountInfoMgr.Instance().SetAllSkins(m.skins);
        AccountInfoMgr.Instance().SetUsedSkins(m.usedskins);
    }

    void OnInitClothes(IProtocol p)
    {
        init_clothes_s2c m = (init_clothes_s2c)p;
        AccountInfoMgr.Instance().SetAllClothes(m.clothes);
        // Used clothes are flagged one id at a time after the full list is in place.
        for (int i = 0; i < m.usedclothes.Count; i++)
        {
            AccountInfoMgr.Instance().SetUsedClothes(m.usedclothes[i], true);
        }
    }

    void OnInitItems(IProtocol p)
    {
        ItemsMgr.Instance().InitMyItems(((init_items_s2c)p).items);
    }

    void OnUpdateItem(IProtocol p)
    {
        update_item_s2c m = (update_item_s2c)p;
        for (int i = 0; i < m.items.Count; i++)
        {
            // protoid and num are cast to int before UpdateItem; each listed item is passed on
            // separately.
            ItemsMgr.Instance().UpdateItem((int)m.items[i].protoid, (int)m.items[i].num);
        }
    }

    /// <summary>
    /// Converts wire mails into MailInfo, casting the state number straight to eMailState and
    /// turning each attached item into a ShowItem; an empty input gives an empty list.
    /// </summary>
    private static List<MailInfo> ToMails(List<mail> mails)
    {
        List<MailInfo> list = new List<MailInfo>();
        for (int i = 0; i < mails.Count; i++)
        {
            mail ml = mails[i];
            MailInfo info = new MailInfo();
            info.m_nMainID = ml.mailid;
            info.m_eMailState = (eMailState)ml.state;
            info.m_strMailTitle = ml.title;
            info.m_strMailMainInfo = ml.content;
            info.m_uCreateTimeInSec = ml.time;
            info.m_uDelTimeInSec = ml.deltime;
            for (int j = 0; j < ml.items.Count; j++)
            {
                ShowItem si = new ShowItem();
                si.nID = (int)ml.items[j].protoid;
                si.nNum = (int)ml.items[j].num;
                info.m_listItems.Add(si);
            }
            list.Add(info);
        }
        return list;
    }

    void OnInitMail(IProtocol p)
    {
        // SetMails replaces the mailbox, while OnSyncMail below appends through AddMails.
        MailMgr.Instance().SetMails(ToMails(((init_mail_s2c)p).mails));
    }

    void OnSyncMail(IProtocol p)
    {
        MailMgr.Instance().AddMails(ToMails(((sync_mail_s2c)p).mails));
    }

    void OnOpMail(IProtocol p)
    {
        op_mail_s2c m = (op_mail_s2c)p;
        // Ids and states are paired by index and the loop stops at the shorter list: three ids
        // with two states update only the first two. MailInfoChange then runs once for the whole
        // batch.
        for (int i = 0; i < m.mailids.Count && i < m.states.Count; i++)
        {
            MailMgr.Instance().SetMailState(m.mailids[i], (eMailState)m.states[i]);
        }
        MailMgr.Instance().MailInfoChange();
    }

    /// <summary>
    /// The session ends on this side (log out, kick, restart): the account, the panels that follow
    /// it, and the keys that signed its requests.
    /// </summary>
    public void EndSession()
    {
        // The account is logged out and session panels renewed before both auth copies are
        // emptied.
        AccountInfoMgr.Instance().LogOut();
        GameMain.RenewSessionPanels();
        HttpAuth = string.Empty;
        AccountInfoMgr.Instance().HttpAuthKey = string.Empty;
    }

    void OnRoleLogout(IProtocol p)
    {
        // After the shared teardown the hall is hidden and the login panel shown; the web
        // heartbeat flag is not touched here.
        EndSession();
        HallPanel.Instance().SetEnable(false);
        LoginPanel.Instance().SetEnable(true);
    }

    void OnOtherLogin(IProtocol p)
    {
        // Also called by Update with a null argument when the web heartbeat times out, so this
        // handler must never read p.
        StopHeartBeat();
        DiscontinuedPanel.Instance().SetEnable(true);
    }

    void OnRegistCheck(IProtocol p)
    {
        AccountInfoMgr.Instance().RegistCheckResult(((regist_check_account_s2c)p).result);
    }

    void OnRegistAccount(IProtocol p)
    {
        AccountInfoMgr.Instance().RegistResult(((regist_account_s2c)p).result);
    }

    void OnResetPasswd(IProtocol p)
    {
        // A password reset answer is reported through the same RegistResult call as registration.
        AccountInfoMgr.Instance().RegistResult(((reset_passwd_s2c)p).result);
    }

    void OnChangePasswd(IProtocol p)
    {
        // Passes the password cached by RequsetModifyPwd with the result, as the answer does not
        // carry it.
        AccountInfoMgr.Instance().ChangePwdResult(((change_passwd_s2c)p).result, m_strNewPwd);
    }

    void OnNotice(IProtocol p)
    {
        NoticeMgr.Instance().Notice(((notice_s2c)p).notice);
    }

    void OnNoticeValue(IProtocol p)
    {
        NoticeMgr.Instance().Notice(((notice_value_s2c)p).noticeid);
    }

    /// <summary>
    /// Closes the room socket, returns to the hall and then shows the server's result code as a
    /// notice.
    /// </summary>
    void BackToHall(short sNotice)
    {
        DisConnectActive(0);
        GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Hall);
        NoticeMgr.Instance().Notice(sNotice);
    }

    void OnJoinRoom(IProtocol p)
    {
        // A non-zero result returns to the hall with that code as notice. On success the key, game
        // id and room type are stored before anything else, so a later ReconnectRoom can present
        // the key.
        join_room_s2c m = (join_room_s2c)p;
        if (m.result != 0)
        {
            BackToHall(m.result);
            return;
        }
        AccountInfoMgr.Instance().JoinRoomKey = m.key;
        AccountInfoMgr.Instance().GameID = m.gameid;
        AccountInfoMgr.Instance().RoomType = (byte)m.roomtype;
        // The room scene and the own player are set up next; the scene and the camera both track
        // the own player object.
        GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Game);
        SceneMgr.Instance().LoadScene(0);
        MainRoomPlayer mrp = CreatePlayer(MyID) as MainRoomPlayer;
        SceneMgr.Instance().SetTrackPlayer(mrp);
        CameraMgr.Instance().SetTrackMainPlayer(true, mrp);
        GamePanel.Instance().SetRoomTime(m.roomtime);
        // The first room heartbeat goes out immediately, so TimeSynchronization.ServerTime is set
        // soon after entering; the delay tester is then reset, initialised and started in that
        // order.
        HeartBeat();
        TestDelayMgr.Instance().ResetCallBack();
        TestDelayMgr.Instance().InitCallBack();
        TestDelayMgr.Instance().StartTest();
    }

    void OnFollowJoinRoom(IProtocol p)
    {
        short sResult = ((follow_join_room_s2c)p).result;
        // Only failure is handled here; a zero result triggers nothing in this handler.
        if (sResult != 0)
        {
            BackToHall(sResult);
        }
    }

    void OnJoinRoomErrorKey(IProtocol p)
    {
        // The rejected key is cleared before returning to the hall so the next join does not
        // present it again.
        AccountInfoMgr.Instance().JoinRoomKey = string.Empty;
        BackToHall(((join_room_errorkey_s2c)p).result);
    }

    void OnOtherJoinRoom(IProtocol p)
    {
        other_join_room_s2c m = (other_join_room_s2c)p;
        // The fields are copied into a roomplayer record so a newcomer takes the same SetupPlayer
        // path as players listed in get_room_data_s2c.
        roomplayer info = new roomplayer();
        info.playerid = m.playerid;
        info.name = m.name;
        info.icon = m.icon;
        info.factionid = m.factionid;
        info.clothesid = m.clothesid;
        info.defaultskin = m.defaultskin;
        info.skins = m.skins;
        info.lifes = m.lifes;
        info.mainballid = m.mainballid;
        info.charmrankno = m.charmrankno;
        info.hide = m.hide;
        info.offline = m.offline;
        info.balls = m.balls;
        SetupPlayer(info);
    }

    private static void CreateElements(List<element> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // An element id for which ElementMgr returns null is skipped without positioning.
            Element e = ElementMgr.Instance().CreateElement(list[i].id);
            if (e != null)
            {
                e.InitPosition(list[i].posx, list[i].posy);
            }
        }
    }

    void OnRoomData(IProtocol p)
    {
        get_room_data_s2c m = (get_room_data_s2c)p;
        // Room time first, then food, spores, surprises and spikes, then every player; the team
        // lookup runs last, in team rooms only, after SetupPlayer has added each player to its
        // room team.
        GamePanel.Instance().SetRoomTime(m.roomtime);
        CreateElements(m.elements);
        CreateThings(m.spores, m.sporeowners, m.surprises, m.skinneedlings);
        for (int i = 0; i < m.players.Count; i++)
        {
            SetupPlayer(m.players[i]);
        }
        if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_TEAM)
        {
            TeamMgr.Instance().FindMyRoomTeam();
        }
    }

    void OnCreateElement(IProtocol p)
    {
        create_element_s2c m = (create_element_s2c)p;
        CreateElements(m.elements);
        // This update carries no spores, so nulls are passed and CreateThings skips that part.
        CreateThings(null, null, m.surprises, m.skinneedlings);
    }

    void OnInRoom(IProtocol p)
    {
        in_room_s2c m = (in_room_s2c)p;
        // Marks that a room link is needed and gives ReLinkPanel the room's address and type.
        GameStateMgr.NeedReLink = true;
        ReLinkPanel.Instance().SetRelinkData(m.ip, m.port, m.roomtype);
    }

    void ClearRoom()
    {
        // The delay tester is stopped before anything is destroyed; players go before the ball
        // registry is cleared, which then destroys whatever balls remain. The join key and the
        // relink flag are reset last.
        TestDelayMgr.Instance().Stop();
        TestDelayMgr.Instance().ResetCallBack();
        RoomPlayerMgr.Instance().DeleteRoomPlayerAll();
        RoomBallMgr.Instance().ClearRoomBalls();
        SceneMgr.Instance().ClearScene();
        ElementMgr.Instance().ClearAll();
        SporeMgr.Instance().ClearAll();
        SurpriseMgr.Instance().ClearAll();
        SkinNeedlingMgr.Instance().ClearAll();
        AccountInfoMgr.Instance().JoinRoomKey = string.Empty;
        GameStateMgr.NeedReLink = false;
    }

    void OnLeaveRoom(IProtocol p)
    {
        ulong uPlayerID = ((leave_room_s2c)p).playerid;
        // Another player leaving removes only that player; the own id clears the whole room,
        // closes the socket and returns to the hall.
        if (uPlayerID != MyID)
        {
            RoomPlayerMgr.Instance().DeleteRoomPlayer(uPlayerID);
            return;
        }
        ClearRoom();
        DisConnectActive(0);
        GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Hall);
    }

    void OnOutRoom(IProtocol p)
    {
        ClearRoom();
        // The socket is closed only if NetManager still reports it as connected.
        if (NetManager.Instance().OnLineState == NetManager.eLineState.eLineState_Connected)
        {
            DisConnectActive(0);
        }
        GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Hall);
        // Back in the hall, the settlement goes on from the results to the grade, chest and season popups.
        ProceduresSettlementMgr.Instance().GoNext();
    }

    void OnHeartBeat(IProtocol p)
    {
        // The server time comes in milliseconds and is stored in seconds. For the delay: sent at
        // 12.345 s gives 12345, answered at 12.425 s gives 12425, so 80 ms, that is 0.08 s, is
        // passed to m_eventRoomDelay when a listener is attached.
        TimeSynchronization.ServerTime = ((heart_beat_s2c)p).servertime / 1000f;
        if (TimeSynchronization.m_eventRoomDelay != null)
        {
            TimeSynchronization.m_eventRoomDelay((Time.realtimeSinceStartup * 1000 - ((heart_beat_s2c)p).time) / 1000f);
        }
    }

    void OnGameResult(IProtocol p)
    {
        game_result_s2c m = (game_result_s2c)p;
        // The record panel always gets the results; red envelope and survival rooms use
        // FireEndPanel with live time, lives and items, any other room type EndPanel. The
        // settlement procedure starts after the panels have their data.
        ShowRecordPanel.Instance().SetData(m.results);
        byte uRoomType = AccountInfoMgr.Instance().RoomType;
        if (uRoomType == GameDefine.ROOMTYPE_HONGBAO || uRoomType == GameDefine.ROOMTYPE_SHENGCUN)
        {
            FireEndPanel.Instance().SetData(m.livetime, m.lifes, ToShowItems(m.items));
        }
        else
        {
            EndPanel.Instance().SetData(m.results);
        }
        ProceduresSettlementMgr.Instance().StartProcedures();
    }

    void OnSpitSkill(IProtocol p)
    {
        spit_skill_s2c m = (spit_skill_s2c)p;
        for (int i = 0; i < m.spitballs.Count; i++)
        {
            spit_ball sb = m.spitballs[i];
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(sb.ballid);
            if (rb != null)
            {
                // Each spit ball loses GameDefine.SPITSKILLBALLWEIGHT from its weight, computed on
                // the uint value of GetWeight.
                rb.SetWeight((uint)rb.GetWeight() - GameDefine.SPITSKILLBALLWEIGHT);
            }
            // The spore belongs to the spitting player, starts at the ball's position and moves to
            // the target position over GameDefine.SPOREMOVETIME, keeping its own z.
            Spore s = SporeMgr.Instance().CreateSpore(sb.feedballid, m.playerid);
            if (s != null)
            {
                s.InitPosition(sb.ballpos.posx, sb.ballpos.posy);
                TrackPlayer.TrackPosition(s.gameObject, new Vector3(sb.targetballpos.posx, sb.targetballpos.posy, s.transform.position.z), GameDefine.SPOREMOVETIME, null);
            }
        }
    }

    void OnMoneyWarTime(IProtocol p)
    {
        moneywar_time_s2c m = (moneywar_time_s2c)p;
        // The message holds parallel lists read at the same index, with ids deciding the count;
        // FireHallMgr is not cleared first, so entries are added to what it already holds.
        for (int i = 0; i < m.ids.Count; i++)
        {
            FireActivety fa = new FireActivety();
            fa.uID = m.ids[i];
            fa.uStartTime = m.starttimes[i];
            fa.uEndTime = m.endtimes[i];
            fa.uModel = m.models[i];
            fa.bActive = m.actives[i];
            FireHallMgr.Instance().AddData(fa);
        }
    }

    void OnViewRole(IProtocol p)
    {
        view_role_s2c m = (view_role_s2c)p;
        RankPersonInfoMgr rp = RankPersonInfoMgr.Instance();
        // RankPersonInfoMgr holds the viewed player; its attributes are applied from the message
        // and the name set afterwards.
        rp.PlayerID = m.playerid;
        for (int i = 0; i < m.attrs.Count; i++)
        {
            ApplyKv(rp.m_attr, m.attrs[i]);
        }
        rp.Name = m.name;
        // A message tab preset on the open profile before the request (MessageReply) is kept and shows
        // this role's board; a closed profile's tab is not, as the panel stays active inside it.
        if (RankLeaveMessagePanel.Instance().gameObject.activeInHierarchy)
        {
            LeaveMessageMgr.Instance().CurOwner = m.playerid;
            RankLeaveMessagePanel.Instance().SetEnable(true);
        }
        else
        {
            RankInfoPanel.Instance().SetEnable(true);
        }
        // Both branches end with a refresh of the info panel and the care state from the answer.
        RankInfoPanel.Instance().Refresh();
        RankPersonPanel.Instance().SetCareState(m.carestate);
    }

    void OnAttention(IProtocol p)
    {
        attention_s2c m = (attention_s2c)p;
        // On failure only the notice is shown; on success the care state changes only when the
        // answer is about the profile being viewed.
        if (m.result != 0)
        {
            NoticeMgr.Instance().Notice(m.result);
        }
        else if (m.playerid == RankPersonInfoMgr.Instance().PlayerID)
        {
            RankPersonPanel.Instance().SetCareState(m.carestate);
        }
    }

    void OnDelAttention(IProtocol p)
    {
        del_attention_s2c m = (del_attention_s2c)p;
        if (m.result != 0)
        {
            NoticeMgr.Instance().Notice(m.result);
            return;
        }
        // Unlike OnAttention, a successful removal also updates the relation list and refreshes
        // RelationPanel before touching the profile.
        RelationshipMgr.Instance().DelAttention(m.playerid);
        RelationPanel.Instance().Refresh();
        if (m.playerid == RankPersonInfoMgr.Instance().PlayerID)
        {
            RankPersonPanel.Instance().SetCareState(m.carestate);
        }
    }

    void OnFindAttention(IProtocol p)
    {
        find_attention_s2c m = (find_attention_s2c)p;
        // An empty result shows nothing; otherwise only the first match reaches
        // RelationFindFriendPanel.
        if (m.list.Count == 0)
        {
            return;
        }
        relation r = m.list[0];
        RelationFindFriendPanel.Instance().SetData(r.playerid, r.name, r.icon, 0, m.carestate);
    }

    /// <summary>
    /// Converts wire relations into RelationInfo, casting sex to byte; the online value is stored
    /// as m_gameState.
    /// </summary>
    private static List<RelationInfo> ToRelations(List<relation> rels)
    {
        List<RelationInfo> list = new List<RelationInfo>();
        for (int i = 0; i < rels.Count; i++)
        {
            RelationInfo ri = new RelationInfo();
            ri.m_lRoleID = rels[i].playerid;
            ri.m_strRelationName = rels[i].name;
            ri.m_uIconID = rels[i].icon;
            ri.m_bSex = (byte)rels[i].sex;
            ri.m_uGrade = rels[i].grade;
            ri.m_gameState = rels[i].online;
            ri.m_uStar = rels[i].star;
            ri.m_uConcer = rels[i].follows;
            ri.m_uFansNum = rels[i].fans;
            ri.m_isBoth = rels[i].both;
            list.Add(ri);
        }
        return list;
    }

    void OnFansList(IProtocol p)
    {
        fans_list_s2c m = (fans_list_s2c)p;
        // Fans are filed under RelationType_Focused with their total in RelationFocused;
        // OnAttentionList files followed players under RelationType_Follow.
        RelationshipMgr.Instance().RelationFocused = m.total;
        RelationshipMgr.Instance().SetRelations(RelationType.RelationType_Focused, ToRelations(m.list), m.start, m.total);
    }

    void OnAttentionList(IProtocol p)
    {
        attention_list_s2c m = (attention_list_s2c)p;
        RelationshipMgr.Instance().RelationFollow = m.total;
        RelationshipMgr.Instance().SetRelations(RelationType.RelationType_Follow, ToRelations(m.list), m.start, m.total);
    }

    void OnAddSkin(IProtocol p)
    {
        AccountInfoMgr.Instance().AddSkin(((add_skin_s2c)p).skinid);
    }

    void OnBuySkin(IProtocol p)
    {
        buy_skin_s2c m = (buy_skin_s2c)p;
        if (m.result != 0)
        {
            NoticeMgr.Instance().Notice(m.result);
        }
    }

    void OnInitMall(IProtocol p)
    {
        init_mall_s2c m = (init_mall_s2c)p;
        // The mall is emptied and rebuilt from parallel lists read at the same index, with ids
        // deciding the count.
        MallMgr.Instance().CleanData();
        for (int i = 0; i < m.ids.Count; i++)
        {
            SaleProduct sp = new SaleProduct();
            sp.id = m.ids[i];
            sp.type = m.types[i];
            sp.itemID = m.itemids[i];
            sp.lable = m.lables[i];
            sp.timeStart = m.timestarts[i];
            sp.timeEnd = m.timeends[i];
            sp.moneyType = m.moneytypes[i];
            sp.money = m.moneys[i];
            MallMgr.Instance().AddProduct(sp.id, sp);
        }
    }

    void OnBuyMall(IProtocol p)
    {
        short sResult = ((buymall_id_s2c)p).result;
        if (sResult != 0)
        {
            NoticeMgr.Instance().Notice(sResult);
        }
    }

    void OnUpTimerSkin(IProtocol p)
    {
        up_timerskin_s2c m = (up_timerskin_s2c)p;
        TimerSkinMgr.Instance().UpdateTimerSkin(m.skinid, m.time);
    }

    void OnDelSkin(IProtocol p)
    {
        // A deleted skin is removed from the timer skins and from the account's skins.
        TimerSkinMgr.Instance().DelSkin(((del_skin_s2c)p).skinid);
        AccountInfoMgr.Instance().DelSkin(((del_skin_s2c)p).skinid);
    }

    void OnUseSkin(IProtocol p)
    {
        use_skin_s2c m = (use_skin_s2c)p;
        AccountInfoMgr.Instance().UseSkin(m.skinid, m.use);
    }

    void OnAddClothes(IProtocol p)
    {
        AccountInfoMgr.Instance().AddClothes(((add_clothes_s2c)p).id);
    }

    void OnUseClothes(IProtocol p)
    {
        use_clothes_s2c m = (use_clothes_s2c)p;
        AccountInfoMgr.Instance().SetUsedClothes(m.id, m.use);
    }

    void OnDelClothes(IProtocol p)
    {
        AccountInfoMgr.Instance().DelClothes(((del_clothes_s2c)p).id);
    }

    void OnRankGrade(IProtocol p)
    {
        rank_grade_s2c m = (rank_grade_s2c)p;
        List<RankGrade> list = new List<RankGrade>();
        for (int i = 0; i < m.roleids.Count; i++)
        {
            RankGrade r = new RankGrade();
            // Rank numbers are derived from the page start: with start 20 the first row becomes
            // rank 21. The type relation is updated before the data, and the refresh comes last.
            r.uRankNo = (ushort)(m.start + i + 1);
            r.uRoleID = m.roleids[i];
            r.uIconID = m.iconids[i];
            r.strName = m.names[i];
            r.uGrade = m.grades[i];
            r.uStar = m.stars[i];
            list.Add(r);
        }
        RankMgr.Instance().UpdateTypeRelation(m.type, m.order);
        RankMgr.Instance().UpdateGradeData(m.type, list);
        RankMgr.Instance().RefreshData(m.type);
    }

    void OnRankEat(IProtocol p)
    {
        rank_eatnum_s2c m = (rank_eatnum_s2c)p;
        List<RankEat> list = new List<RankEat>();
        for (int i = 0; i < m.roleids.Count; i++)
        {
            RankEat r = new RankEat();
            // Same numbering as OnRankGrade: rank = start + index + 1, cast to ushort.
            r.uRankNo = (ushort)(m.start + i + 1);
            r.uRoleID = m.roleids[i];
            r.uIconID = m.iconids[i];
            r.strName = m.names[i];
            r.uAddnum = m.addnums[i];
            r.uTotalnum = m.totalnums[i];
            list.Add(r);
        }
        RankMgr.Instance().UpdateTypeRelation(m.type, m.order);
        RankMgr.Instance().UpdateEatData(m.type, list);
        RankMgr.Instance().RefreshData(m.type);
    }
    #endregion

    #region match listeners
    private void RegisterMatch(MessageManager mm)
    {
        // Listeners for the running match; the game state does not gate them, the handlers look
        // objects up and skip the ones that are not there.
        mm.RegisterListener(role_move_pos_s2c.MSGID, OnRoleMove);
        mm.RegisterListener(frame_role_move_s2c.MSGID, OnFrameRoleMove);
        mm.RegisterListener(role_stop_move_s2c.MSGID, OnRoleStopMove);
        mm.RegisterListener(split_skill_s2c.MSGID, OnSplitSkill);
        mm.RegisterListener(eat_ball_s2c.MSGID, OnEatBall);
        mm.RegisterListener(eat_more_balls_s2c.MSGID, OnEatMoreBalls);
        mm.RegisterListener(eat_skinneedling_s2c.MSGID, OnEatSkinNeedling);
        mm.RegisterListener(before_merge_s2c.MSGID, OnBeforeMerge);
        mm.RegisterListener(merge_ball_s2c.MSGID, OnMergeBall);
        mm.RegisterListener(skill_main_ball_s2c.MSGID, OnSkillMainBall);
        mm.RegisterListener(add_speed_skill_s2c.MSGID, OnAddSpeedSkill);
        mm.RegisterListener(hiding_skill_s2c.MSGID, OnHidingSkill);
        mm.RegisterListener(skill_sing_s2c.MSGID, OnSkillSing);
        mm.RegisterListener(spit_bullet_s2c.MSGID, OnSpitBullet);
        mm.RegisterListener(add_buff_s2c.MSGID, OnAddBuff);
        mm.RegisterListener(del_buff_s2c.MSGID, OnDelBuff);
        mm.RegisterListener(client_offline_s2c.MSGID, OnClientOffline);
        mm.RegisterListener(client_online_s2c.MSGID, OnClientOnline);
        mm.RegisterListener(die_s2c.MSGID, OnDie);
        mm.RegisterListener(recover_life_s2c.MSGID, OnRecoverLife);
        mm.RegisterListener(surprise_move_s2c.MSGID, OnSurpriseMove);
        mm.RegisterListener(request_voice_chat_s2c.MSGID, OnRequestVoiceChat);
        mm.RegisterListener(voice_chat_s2c.MSGID, OnVoiceChat);
        mm.RegisterListener(open_hongbao_s2c.MSGID, OnOpenHongBao);
        mm.RegisterListener(broadcast_bighb_s2c.MSGID, OnBroadcastBigHB);
        mm.RegisterListener(change_grade_s2c.MSGID, OnChangeGrade);
        mm.RegisterListener(new_grade_match_s2c.MSGID, OnGradeMatch);
    }

    /// <summary>
    /// Builds a room player from what the server sent: faction before the name, outfit and default
    /// skin before the skins (RoomPlayer's order), then its balls.
    /// </summary>
    private static RoomPlayer SetupPlayer(roomplayer info)
    {
        RoomPlayer rp = CreatePlayer(info.playerid);
        rp.FactionID = info.factionid;
        rp.StrName = info.name;
        rp.Charmrankno = info.charmrankno;
        rp.ClothesID = info.clothesid;
        rp.SetDefaultSkinID(info.defaultskin);
        rp.ListSkins = info.skins;
        rp.InitHideState(info.hide);
        // Balls are placed before MainBallID is assigned, when the listed balls are already in
        // RoomBallMgr.
        PutBalls(rp, info.balls, false);
        // A main ball id of zero is not applied, so the player keeps its current main ball.
        if (info.mainballid != 0)
        {
            rp.MainBallID = info.mainballid;
        }
        rp.Lifes = info.lifes;
        // Only the offline case is applied; a player reported online is left in whatever online
        // state it has.
        if (info.offline)
        {
            SetOnLine(rp, false);
        }
        // In team rooms each set-up player is also added to its room team by faction id.
        if (TeamMgr.Instance() != null && AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_TEAM)
        {
            TeamMgr.Instance().AddRoomTeamPlayer(info.factionid, info.playerid);
        }
        return rp;
    }

    /// <summary>
    /// Creates the balls the player lacks at their place (or flying there from vtFrom), and gives
    /// every listed ball its weight; other players' known balls chase their new place.
    /// </summary>
    private static void PutBalls(RoomPlayer rp, List<roomball> balls, bool bFly, Vector3 vtFrom = default(Vector3))
    {
        // A null player or ball list does nothing, so callers can pass GetPlayer results without
        // checking.
        if (rp == null || balls == null)
        {
            return;
        }
        for (int i = 0; i < balls.Count; i++)
        {
            roomball b = balls[i];
            Vector2 v2Pos = new Vector2(b.posx, b.posy);
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(b.ballid);
            // A ball is (re)created when RoomBallMgr does not know the id or the player does not
            // report it as its own through IsSelf; the new ball appears at the server position
            // with z 0, or at vtFrom when flying, and gets its weight before any flight starts.
            if (rb == null || !rp.IsSelf(b.ballid))
            {
                rb = rp.CreateBall(b.ballid);
                rb.transform.position = bFly ? vtFrom : new Vector3(b.posx, b.posy, 0);
                rb.SetWeight(b.weight);
                if (bFly)
                {
                    FlyBall(rb, v2Pos, GameDefine.SPLITBALLTIME);
                }
                continue;
            }
            // A known own ball only takes the new weight and, unless it is the local MainRoomBall,
            // chases the new position over GameDefine.DELAYTIMENORMAL; the local main balls are
            // left where they are.
            rb.SetWeight(b.weight);
            if (!(rb is MainRoomBall))
            {
                rb.m_chaseComponent.SetTarget(v2Pos, GameDefine.DELAYTIMENORMAL);
            }
        }
    }

    private static void FlyBall(RoomBall rb, Vector2 v2Pos, float fTime)
    {
        // The local player's balls jump straight to the target at their own PosZ; other balls
        // chase it over fTime, so only remote splits are animated.
        if (rb is MainRoomBall)
        {
            rb.transform.position = new Vector3(v2Pos.x, v2Pos.y, rb.PosZ);
        }
        else
        {
            rb.m_chaseComponent.SetTarget(v2Pos, fTime);
        }
    }

    private static RoomPlayer GetPlayer(ulong uPlayerID)
    {
        // Returns null when RoomPlayerMgr does not exist yet as well as for unknown ids.
        return RoomPlayerMgr.Instance() != null ? RoomPlayerMgr.Instance().GetRoomPlayer(uPlayerID) : null;
    }

    private static List<RoomBall> BallsOf(RoomPlayer rp)
    {
        List<RoomBall> list = new List<RoomBall>();
        if (rp == null)
        {
            return list;
        }
        // Ids from GetPlayers without a RoomBall are skipped, and a null player gives an empty
        // list, so callers can loop without checks.
        List<ushort> ids = rp.GetPlayers();
        for (int i = 0; i < ids.Count; i++)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(ids[i]);
            if (rb != null)
            {
                list.Add(rb);
            }
        }
        return list;
    }

    private static void SetOnLine(RoomPlayer rp, bool bOn)
    {
        rp.OnLine = bOn;
        List<RoomBall> list = BallsOf(rp);
        for (int i = 0; i < list.Count; i++)
        {
            // The offline mark is set on the name of every ball the player has right now; balls
            // created later are not marked here.
            list[i].m_nameComponent.SetOffLine(!bOn);
        }
    }

    private static void CreateThings(List<element> spores, List<ulong> owners, List<element> surprises, List<element> needlings)
    {
        for (int i = 0; spores != null && i < spores.Count; i++)
        {
            // Owners are matched to spores by index; a spore without an owner entry gets owner 0,
            // so three spores with two owners give the third owner 0.
            Spore s = SporeMgr.Instance().CreateSpore(spores[i].id, owners != null && i < owners.Count ? owners[i] : 0);
            if (s != null)
            {
                s.InitPosition(spores[i].posx, spores[i].posy);
            }
        }
        for (int i = 0; surprises != null && i < surprises.Count; i++)
        {
            Surprise s = SurpriseMgr.Instance().CreateSurprise(surprises[i].id);
            if (s != null)
            {
                s.InitPosition(surprises[i].posx, surprises[i].posy);
            }
        }
        for (int i = 0; needlings != null && i < needlings.Count; i++)
        {
            SkinNeedling s = SkinNeedlingMgr.Instance().CreateSkinNeedling(needlings[i].id);
            if (s != null)
            {
                s.InitPosition(needlings[i].posx, needlings[i].posy);
            }
        }
    }

    /// <summary>
    /// Something eaten: food, a spore, a surprise, a spike, or a ball of any player.
    /// </summary>
    private static void EatTarget(ushort uID)
    {
        // A ball owned by a player is removed through its owner. Any other id is passed to all
        // four object managers in turn, since the message does not say which kind it is.
        RoomBall rb = RoomBallMgr.Instance().GetRoomBall(uID);
        if (rb != null && rb.RoomPlayer != null)
        {
            rb.RoomPlayer.DeleteBall(uID);
            return;
        }
        ElementMgr.Instance().DestroyElement(uID);
        SporeMgr.Instance().DestroySpore(uID);
        SurpriseMgr.Instance().DestroySpore(uID);
        SkinNeedlingMgr.Instance().DestroySkinNeedling(uID);
    }

    private static void MoveBalls(ulong uPlayerID, List<ball_posinfo> balls)
    {
        // Moves of the own player are ignored; only other players' balls get chase targets.
        if (uPlayerID == AccountInfoMgr.Instance().PlayerID)
        {
            return;
        }
        for (int i = 0; i < balls.Count; i++)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(balls[i].ballid);
            if (rb != null && rb.m_chaseComponent != null)
            {
                rb.m_chaseComponent.SetTarget(new Vector2(balls[i].posx, balls[i].posy), GameDefine.DELAYTIMENORMAL);
            }
        }
    }

    void OnRoleMove(IProtocol p)
    {
        role_move_pos_s2c m = (role_move_pos_s2c)p;
        MoveBalls(m.playerid, m.balls);
    }

    void OnFrameRoleMove(IProtocol p)
    {
        frame_role_move_s2c m = (frame_role_move_s2c)p;
        MoveBalls(m.playerid, m.balls);
    }

    void OnRoleStopMove(IProtocol p)
    {
        ulong uPlayerID = ((role_stop_move_s2c)p).playerid;
        // Remote balls stop by chasing the position they already have; the own player is skipped.
        if (uPlayerID == MyID)
        {
            return;
        }
        List<RoomBall> list = BallsOf(GetPlayer(uPlayerID));
        for (int i = 0; i < list.Count; i++)
        {
            list[i].m_chaseComponent.SetTarget((Vector2)list[i].transform.position, GameDefine.DELAYTIMENORMAL);
        }
    }

    void OnSplitSkill(IProtocol p)
    {
        split_skill_s2c m = (split_skill_s2c)p;
        RoomPlayer rp = GetPlayer(m.playerid);
        if (rp == null)
        {
            return;
        }
        // The new balls fly out of the ball they split from, in the order of the source balls.
        Vector3 vtFrom = Vector3.zero;
        if (m.skillballs.Count > 0)
        {
            RoomBall src = RoomBallMgr.Instance().GetRoomBall(m.skillballs[0].ballid);
            if (src != null)
            {
                vtFrom = src.transform.position;
            }
        }
        // New balls start at the origin and fly to their place over GameDefine.SPLITBALLTIME;
        // balls already known only take weight and position.
        PutBalls(rp, m.balls, true, vtFrom);
        // Both halves start their merge cooldown again (its length set from the weight).
        for (int i = 0; i < m.balls.Count; i++)
        {
            MainRoomBall mrb = RoomBallMgr.Instance().GetRoomBall(m.balls[i].ballid) as MainRoomBall;
            if (mrb != null)
            {
                mrb.m_mergeComponent.ResetMerge();
            }
        }
    }

    void OnEatBall(IProtocol p)
    {
        eat_ball_s2c m = (eat_ball_s2c)p;
        // The eaten target is removed before the eater's new weight is set.
        EatTarget(m.elementid);
        RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m.ballid);
        if (rb != null)
        {
            rb.SetWeight(m.weight);
        }
    }

    void OnEatMoreBalls(IProtocol p)
    {
        eat_more_balls_s2c m = (eat_more_balls_s2c)p;
        for (int i = 0; i < m.eatballs.Count; i++)
        {
            for (int j = 0; j < m.eatballs[i].targetballids.Count; j++)
            {
                EatTarget(m.eatballs[i].targetballids[j]);
            }
        }
        // All targets are removed first, then the eater's balls get their new positions and
        // weights.
        PutBalls(GetPlayer(m.playerid), m.balls, false);
    }

    void OnEatSkinNeedling(IProtocol p)
    {
        eat_skinneedling_s2c m = (eat_skinneedling_s2c)p;
        SkinNeedlingMgr.Instance().DestroySkinNeedling(m.needlingid);
        RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m.ballid);
        // When the eating ball is known, new balls fly out of its position; otherwise they appear
        // in place.
        PutBalls(GetPlayer(m.playerid), m.balls, rb != null, rb != null ? rb.transform.position : Vector3.zero);
    }

    void OnBeforeMerge(IProtocol p)
    {
        before_merge_s2c m = (before_merge_s2c)p;
        RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m.ballid);
        RoomBall target = RoomBallMgr.Instance().GetRoomBall(m.targetid);
        // Only remote balls are drawn toward the target over GameDefine.MERGEMOVETOOTHERTIME; the
        // local MainRoomBall is not moved by this message.
        if (rb != null && target != null && !(rb is MainRoomBall))
        {
            rb.m_chaseComponent.SetTarget((Vector2)target.transform.position, GameDefine.MERGEMOVETOOTHERTIME);
        }
    }

    void OnMergeBall(IProtocol p)
    {
        merge_ball_s2c m = (merge_ball_s2c)p;
        RoomPlayer rp = GetPlayer(m.playerid);
        if (rp == null)
        {
            return;
        }
        MainRoomPlayer mrp = rp as MainRoomPlayer;
        if (mrp != null)
        {
            // The local player's merge bookkeeping for the pair is removed before the merged ball
            // is deleted; the target then takes the new weight and, for a local ball, restarts its
            // merge cooldown.
            mrp.RemoveMerge(m.ballid, m.targetid);
        }
        rp.DeleteBall(m.ballid);
        RoomBall target = RoomBallMgr.Instance().GetRoomBall(m.targetid);
        if (target != null)
        {
            target.SetWeight(m.weight);
            MainRoomBall mrb = target as MainRoomBall;
            if (mrb != null)
            {
                mrb.m_mergeComponent.ResetMerge();
            }
        }
    }

    void OnSkillMainBall(IProtocol p)
    {
        skill_main_ball_s2c m = (skill_main_ball_s2c)p;
        RoomPlayer rp = GetPlayer(m.playerid);
        // A main ball change is applied for other players only; the own player's value is not
        // overwritten by this message.
        if (rp != null && m.playerid != MyID)
        {
            rp.MainBallID = m.ballid;
        }
    }

    void OnAddSpeedSkill(IProtocol p)
    {
        add_speed_skill_s2c m = (add_speed_skill_s2c)p;
        SkillParsing.SpeedAdd(m.playerid, m.skillid);
    }

    void OnHidingSkill(IProtocol p)
    {
        hiding_skill_s2c m = (hiding_skill_s2c)p;
        SkillParsing.HidingState(m.playerid, m.skillid, m.state, m.hidingtime, m.weaken, m.speedoperate);
    }

    void OnSkillSing(IProtocol p)
    {
        skill_sing_s2c m = (skill_sing_s2c)p;
        RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m.ballid);
        if (rb != null)
        {
            // The skill id is cast to short for UseHandUpSkill.
            rb.UseHandUpSkill((short)m.skillid);
        }
    }

    /// <summary>
    /// The blast: a claw flies from the ball to each target; the targets get their new weights.
    /// </summary>
    void OnSpitBullet(IProtocol p)
    {
        spit_bullet_s2c m = (spit_bullet_s2c)p;
        RoomBall src = RoomBallMgr.Instance().GetRoomBall(m.ballid);
        // The firing ball closes its skill with the id of its player's current Skill, when all
        // three are present.
        if (src != null && src.RoomPlayer != null && src.RoomPlayer.Skill != null)
        {
            src.SkillClose((ushort)src.RoomPlayer.Skill.id);
        }
        for (int i = 0; i < m.targetballids.Count; i++)
        {
            RoomBall target = RoomBallMgr.Instance().GetRoomBall(m.targetballids[i]);
            if (target == null)
            {
                continue;
            }
            // One claw per known target: it starts at the firing position and chases where the
            // target is now, not its later position.
            GameObject go = new GameObject("SkillBody");
            SkillBody sb = go.AddComponent<SkillBody>();
            sb.InitPosition(m.ballpos.posx, m.ballpos.posy);
            // The flight time is converted to whole milliseconds, so 0.5 s becomes 500.
            ushort uTime = (ushort)(GameDefine.SKILLBODYFLYTIME * 1000);
            sb.Chase(target.transform.position.x, target.transform.position.y, uTime);
            // After the same flight time an in-room timer destroys the claw; the null check covers
            // a claw already gone by then.
            Timer.Instance().AddTimer(GameDefine.SKILLBODYFLYTIME, false, () => { if (sb != null) sb.FlyEndDestroy(); }, eTimerType.eTimerType_InRoom);
        }
        // The weight list may be absent; when present, each known ball takes its weight.
        for (int i = 0; m.balls != null && i < m.balls.Count; i++)
        {
            RoomBall rb = RoomBallMgr.Instance().GetRoomBall(m.balls[i].ballid);
            if (rb != null)
            {
                rb.SetWeight(m.balls[i].weight);
            }
        }
    }

    void OnAddBuff(IProtocol p)
    {
        add_buff_s2c m = (add_buff_s2c)p;
        List<RoomBall> list = BallsOf(GetPlayer(m.playerid));
        for (int i = 0; i < list.Count; i++)
        {
            // The buff is added to each ball the player has now; balls created later do not get it
            // from this message.
            list[i].m_buffComponent.AddBuff(m.buffid, m.effectid);
        }
    }

    void OnDelBuff(IProtocol p)
    {
        del_buff_s2c m = (del_buff_s2c)p;
        List<RoomBall> list = BallsOf(GetPlayer(m.playerid));
        for (int i = 0; i < list.Count; i++)
        {
            list[i].m_buffComponent.DelBuff(m.buffid);
        }
    }

    void OnClientOffline(IProtocol p)
    {
        RoomPlayer rp = GetPlayer(((client_offline_s2c)p).playerid);
        if (rp != null)
        {
            SetOnLine(rp, false);
        }
    }

    void OnClientOnline(IProtocol p)
    {
        RoomPlayer rp = GetPlayer(((client_online_s2c)p).playerid);
        if (rp != null)
        {
            SetOnLine(rp, true);
        }
    }

    void OnDie(IProtocol p)
    {
        die_s2c m = (die_s2c)p;
        RoomPlayer rp = GetPlayer(m.playerid);
        if (rp == null)
        {
            return;
        }
        // All balls go first, then the life count; only the local player also gets the Die flag.
        rp.ClearBall();
        rp.Lifes = m.lifes;
        MainRoomPlayer mrp = rp as MainRoomPlayer;
        if (mrp != null)
        {
            mrp.Die = true;
        }
    }

    void OnRecoverLife(IProtocol p)
    {
        recover_life_s2c m = (recover_life_s2c)p;
        RoomPlayer rp = GetPlayer(m.playerid);
        if (rp == null)
        {
            return;
        }
        MainRoomPlayer mrp = rp as MainRoomPlayer;
        if (mrp != null)
        {
            // Die is cleared before the balls are placed again, then the life count is updated.
            mrp.Die = false;
        }
        PutBalls(rp, m.balls, false);
        rp.Lifes = m.lifes;
    }

    void OnSurpriseMove(IProtocol p)
    {
        surprise_move_s2c m = (surprise_move_s2c)p;
        Surprise s = SurpriseMgr.Instance().GetSurprise(m.id);
        if (s == null)
        {
            return;
        }
        Vector2 v2From = new Vector2(m.from.posx, m.from.posy);
        Vector2 v2To = new Vector2(m.to.posx, m.to.posy);
        // The surprise is snapped to the start point and moved at distance over time; from (0,0)
        // to (3,4) with time 2 gives distance 5 and speed 2.5. A time of zero or less falls back
        // to GameDefine.DELAYTIMENORMAL.
        s.InitPosition(v2From.x, v2From.y);
        float fTime = m.time > 0 ? m.time : GameDefine.DELAYTIMENORMAL;
        s.MoveTo(v2To, (v2To - v2From).normalized, Vector2.Distance(v2From, v2To) / fTime);
    }

    void OnRequestVoiceChat(IProtocol p)
    {
        request_voice_chat_s2c m = (request_voice_chat_s2c)p;
        if (m.result != 0)
        {
            NoticeMgr.Instance().Notice(m.result);
            return;
        }
        YWSoundMgr.Instance().StartTalk(MyID);
    }

    void OnVoiceChat(IProtocol p)
    {
        voice_chat_s2c m = (voice_chat_s2c)p;
        // Talks from the own player and from players not in the room are ignored.
        if (m.playerid == MyID || GetPlayer(m.playerid) == null)
        {
            return;
        }
        YWSoundMgr.Instance().SetTalkUrl(m.playerid, m.url);
        GamePanel.Instance().ReceiveTalkData(m.playerid);
    }

    void OnOpenHongBao(IProtocol p)
    {
        open_hongbao_s2c m = (open_hongbao_s2c)p;
        // A positive amount means an envelope was opened with that amount and level; otherwise the
        // waiting time is passed to start the envelope countdown.
        if (m.hongbao > 0)
        {
            GamePanel.Instance().GetHongBao(m.level, m.hongbao);
        }
        else
        {
            GamePanel.Instance().StartHongBao(m.lefttime);
        }
    }

    void OnBroadcastBigHB(IProtocol p)
    {
        broadcast_bighb_s2c m = (broadcast_bighb_s2c)p;
        // The broadcast is shown always; the in-room notice only while the own player is in the
        // room, with a separate notice when the own player is the winner.
        NoticeMgr.Instance().BroadcastBigHB(m.content, m.repeat);
        if (GetPlayer(MyID) == null)
        {
            return;
        }
        if (m.playerid == MyID)
        {
            GamePanel.Instance().HongBaoNotice(m.content);
        }
        else
        {
            GamePanel.Instance().HongBaoOtherNotice(m.content);
        }
    }

    void OnChangeGrade(IProtocol p)
    {
        change_grade_s2c m = (change_grade_s2c)p;
        GradeChangeData d = new GradeChangeData();
        d.origrade = m.origrade;
        d.crugrade = m.crugrade;
        d.oritstar = m.oritstar;
        d.curstar = m.curstar;
        // Grade changes are only stored here; ProceduresSettlementMgr shows them later in the
        // settlement.
        ProceduresSettlementMgr.Instance().AddGradeData(d);
    }

    private static List<ShowItem> ToShowItems(List<itemdata> items)
    {
        List<ShowItem> list = new List<ShowItem>();
        // A null list gives an empty result; protoid and num are cast to int.
        for (int i = 0; items != null && i < items.Count; i++)
        {
            ShowItem si = new ShowItem();
            si.nID = (int)items[i].protoid;
            si.nNum = (int)items[i].num;
            list.Add(si);
        }
        return list;
    }

    void OnGradeMatch(IProtocol p)
    {
        new_grade_match_s2c m = (new_grade_match_s2c)p;
        SeasonMatchData d = new SeasonMatchData();
        d.hisgrade = m.hisgrade;
        d.hisstar = m.hisstar;
        d.nowgrade = m.nowgrade;
        d.nowstar = m.nowstar;
        d.hisrankno = m.hisrankno;
        d.list = ToShowItems(m.items);
        // The season data is saved for SeasonMatchMgr; nothing is shown from this handler.
        SeasonMatchMgr.Instance().SaveData(d);
    }
    #endregion

    #region team / messages / charm / chests / pay / misc listeners
    private void RegisterSocial(MessageManager mm)
    {
        // Team, relation, message, charm, chest, pay, picture and chat listeners, added in the
        // same single pass as the others.
        mm.RegisterListener(init_team_s2c.MSGID, OnInitTeam);
        mm.RegisterListener(team_chginfo_s2c.MSGID, OnTeamChgInfo);
        mm.RegisterListener(team_notice_add_s2c.MSGID, OnTeamNoticeAdd);
        mm.RegisterListener(team_ask_request_s2c.MSGID, OnTeamAskRequest);
        mm.RegisterListener(team_request_add_s2c.MSGID, p => ResultNotice(((team_request_add_s2c)p).result));
        mm.RegisterListener(team_kick_role_s2c.MSGID, OnTeamKickRole);
        mm.RegisterListener(team_kick_other_s2c.MSGID, p => TeamMgr.Instance().BeAskedToLeave());
        mm.RegisterListener(team_request_out_s2c.MSGID, OnTeamRequestOut);
        mm.RegisterListener(team_request_other_out_s2c.MSGID, p => TeamMgr.Instance().OtherLeaveMyTeam(((team_request_other_out_s2c)p).playerid));
        mm.RegisterListener(team_leader_out_s2c.MSGID, p => TeamMgr.Instance().DissolutionTeam(((team_leader_out_s2c)p).teamid, 1));
        mm.RegisterListener(team_join_game_s2c.MSGID, OnTeamJoinGame);
        mm.RegisterListener(add_fans_s2c.MSGID, p => RelationshipMgr.Instance().HasNewFans = true);
        mm.RegisterListener(update_attention_s2c.MSGID, p => RelationshipMgr.Instance().UpdateRelations(RelationType.RelationType_Follow, ToRelations(((update_attention_s2c)p).list)));
        mm.RegisterListener(update_fans_s2c.MSGID, p => RelationshipMgr.Instance().UpdateRelations(RelationType.RelationType_Focused, ToRelations(((update_fans_s2c)p).list)));
        mm.RegisterListener(init_message_notice_s2c.MSGID, p => LeaveMessageMgr.Instance().InitMyFabulousItem(((init_message_notice_s2c)p).likes));
        mm.RegisterListener(get_message_s2c.MSGID, OnGetMessage);
        mm.RegisterListener(write_message_s2c.MSGID, OnWriteMessage);
        // Write and reply answers share OnWriteMessage, which tells them apart by type.
        mm.RegisterListener(reply_message_s2c.MSGID, OnWriteMessage);
        mm.RegisterListener(write_message_notice_s2c.MSGID, p => LeaveMessageMgr.Instance().HasNewReply(ToLeaveMessage(((write_message_notice_s2c)p).message)));
        mm.RegisterListener(replay_notice_s2c.MSGID, p => LeaveMessageMgr.Instance().HasNewReply(ToLeaveMessage(((replay_notice_s2c)p).message)));
        mm.RegisterListener(del_message_s2c.MSGID, OnDelMessage);
        mm.RegisterListener(del_all_message_s2c.MSGID, OnDelAllMessage);
        mm.RegisterListener(like_message_s2c.MSGID, OnLikeMessage);
        mm.RegisterListener(set_black_s2c.MSGID, p => ResultNotice(((set_black_s2c)p).result));
        mm.RegisterListener(complaint_message_s2c.MSGID, p => ResultNotice(((complaint_message_s2c)p).result));
        mm.RegisterListener(replay_panel_s2c.MSGID, OnReplayPanel);
        mm.RegisterListener(charm_info_s2c.MSGID, OnCharmInfo);
        mm.RegisterListener(receive_gift_s2c.MSGID, OnReceiveGift);
        mm.RegisterListener(send_gift_s2c.MSGID, p => ResultNotice(((send_gift_s2c)p).result));
        mm.RegisterListener(charm_rank_s2c.MSGID, OnCharmRank);
        mm.RegisterListener(charm_first_rank_s2c.MSGID, OnCharmFirstRank);
        mm.RegisterListener(charm_third_rank_s2c.MSGID, OnCharmThirdRank);
        mm.RegisterListener(gift_list_s2c.MSGID, OnGiftList);
        mm.RegisterListener(init_box_s2c.MSGID, OnInitBox);
        mm.RegisterListener(add_box_s2c.MSGID, OnAddBox);
        mm.RegisterListener(open_box_time_s2c.MSGID, OnOpenBoxTime);
        mm.RegisterListener(open_box_s2c.MSGID, OnOpenBox);
        mm.RegisterListener(del_box_s2c.MSGID, p => ChestPanel.Instance().DelBox(((del_box_s2c)p).slot));
        mm.RegisterListener(charge_s2c.MSGID, OnCharge);
        mm.RegisterListener(chargeserver_s2c.MSGID, OnChargeServer);
        mm.RegisterListener(ischarge_ok_s2c.MSGID, OnIsChargeOk);
        mm.RegisterListener(share_web_s2c.MSGID, p => SharePanel.Instance().RefreshInViteDate(((share_web_s2c)p).url));
        mm.RegisterListener(exchange_hb_log_s2c.MSGID, OnExchangeLog);
        mm.RegisterListener(exchange_hb_s2c.MSGID, p => ResultNotice(((exchange_hb_s2c)p).result));
        mm.RegisterListener(exchange_hbb_news_s2c.MSGID, OnExchangeHBNews);
        mm.RegisterListener(special_box_s2c.MSGID, OnSpecialBox);
        mm.RegisterListener(friendly_reward_s2c.MSGID, OnFriendlyReward);
        mm.RegisterListener(get_friendly_reward_s2c.MSGID, OnGetFriendlyReward);
        mm.RegisterListener(init_picture_s2c.MSGID, OnInitPicture);
        mm.RegisterListener(view_picture_s2c.MSGID, OnViewPicture);
        mm.RegisterListener(add_picture_s2c.MSGID, OnAddPicture);
        mm.RegisterListener(del_picture_s2c.MSGID, OnDelPicture);
        mm.RegisterListener(get_gamedata_s2c.MSGID, OnGetGameData);
        mm.RegisterListener(get_gameresult_s2c.MSGID, OnGetGameResult);
        mm.RegisterListener(get_all_gameresult_s2c.MSGID, p => AccountInfoMgr.Instance().ReceiveAllLogResult(ToLogResults(((get_all_gameresult_s2c)p).logs)));
        mm.RegisterListener(broadcast_chat_s2c.MSGID, OnBroadcastChat);
        mm.RegisterListener(chat_s2c.MSGID, OnChat);
        mm.RegisterListener(server_notice_s2c.MSGID, p => BulletinMgr.Instance().StartBulletin());
    }

    void OnChargeServer(IProtocol p)
    {
        chargeserver_s2c m = (chargeserver_s2c)p;
        // Both the server check and the order poll answer end in OnChargeResult.
        OnChargeResult(m.result, m.orderid);
    }

    void OnIsChargeOk(IProtocol p)
    {
        ischarge_ok_s2c m = (ischarge_ok_s2c)p;
        OnChargeResult(m.result, m.orderid);
    }

    void OnFriendlyReward(IProtocol p)
    {
        friendly_reward_s2c m = (friendly_reward_s2c)p;
        GiftActivityPanel.Instance().SetData(m.contribution, m.gets, m.starttime, m.endtime);
    }

    void OnInitPicture(IProtocol p)
    {
        init_picture_s2c m = (init_picture_s2c)p;
        SetPictures(m.playerid, m.pictures, m.states);
    }

    void OnViewPicture(IProtocol p)
    {
        view_picture_s2c m = (view_picture_s2c)p;
        SetPictures(m.playerid, m.pictures, m.states);
    }

    void OnAddPicture(IProtocol p)
    {
        add_picture_s2c m = (add_picture_s2c)p;
        // Added or deleted pictures are applied only on success, using the full list the answer
        // carries.
        if (ResultNotice(m.result))
        {
            SetPictures(m.playerid, m.pictures, m.states);
        }
    }

    void OnDelPicture(IProtocol p)
    {
        del_picture_s2c m = (del_picture_s2c)p;
        if (ResultNotice(m.result))
        {
            SetPictures(m.playerid, m.pictures, m.states);
        }
    }

    void OnGetGameResult(IProtocol p)
    {
        get_gameresult_s2c m = (get_gameresult_s2c)p;
        RankPersonInfoMgr.Instance().ListGameLog = ToLogResults(m.logs);
    }

    void OnBroadcastChat(IProtocol p)
    {
        broadcast_chat_s2c m = (broadcast_chat_s2c)p;
        NoticeMgr.Instance().BroadcastString(m.content, m.repeat);
    }

    /// <summary>
    /// A failed answer shows its notice; true when it succeeded.
    /// </summary>
    private static bool ResultNotice(short sResult)
    {
        // A zero code is success and shows nothing; -3 would show notice -3 and return false, so
        // callers stop.
        if (sResult != 0)
        {
            NoticeMgr.Instance().Notice(sResult);
            return false;
        }
        return true;
    }

    private static TeamInfo ToTeam(ulong uTeamID, string strName, List<teamplayer> players, ulong uSkipID)
    {
        TeamInfo info = new TeamInfo();
        info.uTeamID = uTeamID;
        info.strTeamName = strName;
        for (int i = 0; i < players.Count; i++)
        {
            // The skipped id keeps a player out of the team; passing 0 keeps all. Entries are
            // stored by player id, so a duplicate id keeps its last entry.
            if (players[i].playerid != uSkipID)
            {
                info.dicPlayerInfo[players[i].playerid] = ToTeamPlayer(players[i]);
            }
        }
        return info;
    }

    private static TeamPlayerInfo ToTeamPlayer(teamplayer tp)
    {
        TeamPlayerInfo info = new TeamPlayerInfo();
        info.uPlayerID = tp.playerid;
        info.uHeadIcon = tp.icon;
        info.uSex = tp.sex;
        info.uTeamIndex = tp.index;
        info.strAccountName = tp.name;
        info.strRoomName = tp.roomname;
        return info;
    }

    void OnInitTeam(IProtocol p)
    {
        init_team_s2c m = (init_team_s2c)p;
        // A team id of zero means no team and leaves TeamMgr untouched.
        if (m.teamid != 0)
        {
            TeamMgr.Instance().InitData(ToTeam(m.teamid, m.teamname, m.players, 0));
        }
    }

    void OnTeamChgInfo(IProtocol p)
    {
        team_chginfo_s2c m = (team_chginfo_s2c)p;
        TeamMgr.Instance().RefreshTeamInfo(ToTeam(m.teamid, m.teamname, m.players, 0));
    }

    void OnTeamNoticeAdd(IProtocol p)
    {
        team_notice_add_s2c m = (team_notice_add_s2c)p;
        InviterInfo info = new InviterInfo();
        info.uPlayerID = m.playerid;
        info.strAccountName = m.name;
        info.uHeadIcon = m.icon;
        info.uSex = m.sex;
        info.uGrade = m.grade;
        info.uStar = m.star;
        TeamMgr.Instance().ReceiveInviter(info);
    }

    /// <summary>
    /// Someone joined a team: the joiner gets the team without itself (HasJoinTeam adds it), the
    /// members get the joiner.
    /// </summary>
    void OnTeamAskRequest(IProtocol p)
    {
        team_ask_request_s2c m = (team_ask_request_s2c)p;
        if (!ResultNotice(m.result))
        {
            return;
        }
        if (m.playerid == MyID)
        {
            TeamMgr.Instance().HasJoinTeam(ToTeam(m.teamid, m.teamname, m.players, MyID), m.index);
            return;
        }
        // The joiner is looked up in the player list; members do nothing if it is not there.
        for (int i = 0; i < m.players.Count; i++)
        {
            if (m.players[i].playerid == m.playerid)
            {
                TeamMgr.Instance().OtherJoinMyTeam(ToTeamPlayer(m.players[i]));
            }
        }
    }

    void OnTeamKickRole(IProtocol p)
    {
        team_kick_role_s2c m = (team_kick_role_s2c)p;
        if (ResultNotice(m.result))
        {
            TeamMgr.Instance().OtherLeaveMyTeam(m.playerid);
        }
    }

    void OnTeamRequestOut(IProtocol p)
    {
        if (ResultNotice(((team_request_out_s2c)p).result))
        {
            // Leaving dissolves the team id TeamMgr holds locally, with 0 as the second argument.
            TeamMgr.Instance().DissolutionTeam(TeamMgr.Instance().GetTeamID(), 0);
        }
    }

    void OnTeamJoinGame(IProtocol p)
    {
        team_join_game_s2c m = (team_join_game_s2c)p;
        TeamMgr.Instance().DoJoinGameWithTeam(m.ip, m.port, m.key, m.roomtype, m.teamid);
    }

    private static LeaveMessage ToLeaveMessage(leavemsg lm)
    {
        LeaveMessage l = new LeaveMessage();
        l.strID = lm.id;
        l.uPlayerID = lm.playerid;
        l.uBoyOrGirl = lm.sex;
        l.uIcon = lm.icon;
        l.strName = lm.name;
        l.uDate = lm.date;
        l.uFabulousNum = lm.likes;
        l.bPrivce = lm.isprivate;
        l.bReply = lm.reply;
        l.bReplyPrivce = lm.replyprivate;
        l.uReplyPlayID = lm.replyplayerid;
        l.strContent = lm.content;
        l.strReplyName = lm.replyname;
        l.strReplyContent = lm.replycontent;
        return l;
    }

    private static List<LeaveMessage> ToLeaveMessages(List<leavemsg> list)
    {
        List<LeaveMessage> result = new List<LeaveMessage>();
        for (int i = 0; i < list.Count; i++)
        {
            result.Add(ToLeaveMessage(list[i]));
        }
        return result;
    }

    void OnGetMessage(IProtocol p)
    {
        get_message_s2c m = (get_message_s2c)p;
        LeaveMessageMgr.Instance().AddPlayerLeaveMessage(m.playerid, m.total, ToLeaveMessages(m.messages));
    }

    void OnWriteMessage(IProtocol p)
    {
        // p is either answer type; the as-casts pick the one that matches, and every field is read
        // from it.
        write_message_s2c w = p as write_message_s2c;
        reply_message_s2c r = p as reply_message_s2c;
        short sResult = w != null ? w.result : r.result;
        if (ResultNotice(sResult))
        {
            LeaveMessageMgr.Instance().AddNewLeaveMessage(w != null ? w.playerid : r.playerid, ToLeaveMessage(w != null ? w.message : r.message));
        }
    }

    void OnDelMessage(IProtocol p)
    {
        del_message_s2c m = (del_message_s2c)p;
        if (ResultNotice(m.result))
        {
            LeaveMessageMgr.Instance().DelPlayerLeaveMessage(m.playerid, m.messageid);
        }
    }

    void OnDelAllMessage(IProtocol p)
    {
        del_all_message_s2c m = (del_all_message_s2c)p;
        if (ResultNotice(m.result))
        {
            LeaveMessageMgr.Instance().DelAllPlayerMessage(m.playerid);
        }
    }

    void OnLikeMessage(IProtocol p)
    {
        like_message_s2c m = (like_message_s2c)p;
        if (!ResultNotice(m.result))
        {
            return;
        }
        // On success the like flag decides whether the message id is added to or removed from the
        // own liked set.
        if (m.like)
        {
            LeaveMessageMgr.Instance().AddFabulousItem(m.messageid);
        }
        else
        {
            LeaveMessageMgr.Instance().DelFabulousItem(m.messageid);
        }
    }

    void OnReplayPanel(IProtocol p)
    {
        replay_panel_s2c m = (replay_panel_s2c)p;
        LeaveMessageMgr.Instance().OnGetReplyData(m.total, ToLeaveMessages(m.messages));
    }

    private static CharmDataComponent CharmOf(ulong uPlayerID)
    {
        // The own id maps to the account's charm data; any other id maps to the charm data of
        // RankPersonInfoMgr, the viewed profile.
        if (uPlayerID == AccountInfoMgr.Instance().PlayerID)
        {
            return AccountInfoMgr.Instance().GetCharmDataComponent();
        }
        return RankPersonInfoMgr.Instance().GetCharmDataComponent();
    }

    void OnCharmInfo(IProtocol p)
    {
        charm_info_s2c m = (charm_info_s2c)p;
        List<CharmDataComponent.CharmFriendly> list = new List<CharmDataComponent.CharmFriendly>();
        for (int i = 0; i < m.list.Count; i++)
        {
            CharmDataComponent.CharmFriendly cf = new CharmDataComponent.CharmFriendly();
            cf.m_lPlayerID = m.list[i].playerid;
            cf.m_nIcon = m.list[i].icon;
            cf.m_strName = m.list[i].name;
            cf.m_nFriendly = m.list[i].value;
            list.Add(cf);
        }
        CharmOf(m.playerid).SetCharmFriendly(list, m.charm, m.friendly, (eCharmListType)m.type);
    }

    void OnReceiveGift(IProtocol p)
    {
        receive_gift_s2c m = (receive_gift_s2c)p;
        CharmOf(m.playerid).AddCharmFriendly(m.fromid, m.charm, m.friendly, m.icon, m.name);
        // The gift mark is raised only for gifts to the own player and only if MainPanel exists.
        if (m.playerid == MyID && MainPanel.Instance() != null)
        {
            MainPanel.Instance().NewGift();
        }
    }

    void OnCharmRank(IProtocol p)
    {
        List<charmfriend> src = ((charm_rank_s2c)p).list;
        List<GiftRankingDataMgr.CharmThisWeekSingleData> list = new List<GiftRankingDataMgr.CharmThisWeekSingleData>();
        for (int i = 0; i < src.Count; i++)
        {
            GiftRankingDataMgr.CharmThisWeekSingleData d = new GiftRankingDataMgr.CharmThisWeekSingleData();
            d.m_nHeadIcon = src[i].icon;
            d.m_nCharmValue = src[i].value;
            d.m_strName = src[i].name;
            d.m_lPlayerID = src[i].playerid;
            list.Add(d);
        }
        // This week's list; last week's and the hall of fame follow below with their frequency
        // value.
        GiftRankingDataMgr.Instance().SetThisWeekCharm(list);
    }

    void OnCharmFirstRank(IProtocol p)
    {
        charm_first_rank_s2c m = (charm_first_rank_s2c)p;
        List<GiftRankingDataMgr.CharmLastWeekSingleData> list = new List<GiftRankingDataMgr.CharmLastWeekSingleData>();
        for (int i = 0; i < m.list.Count; i++)
        {
            GiftRankingDataMgr.CharmLastWeekSingleData d = new GiftRankingDataMgr.CharmLastWeekSingleData();
            d.m_nHeadIcon = m.list[i].icon;
            d.m_strName = m.list[i].name;
            d.m_lPlayerID = m.list[i].playerid;
            list.Add(d);
        }
        GiftRankingDataMgr.Instance().SetLastWeekCharm(list, m.frequency);
    }

    void OnCharmThirdRank(IProtocol p)
    {
        charm_third_rank_s2c m = (charm_third_rank_s2c)p;
        List<GiftRankingDataMgr.CharmHallOfFameSingleData> list = new List<GiftRankingDataMgr.CharmHallOfFameSingleData>();
        for (int i = 0; i < m.list.Count; i++)
        {
            GiftRankingDataMgr.CharmHallOfFameSingleData d = new GiftRankingDataMgr.CharmHallOfFameSingleData();
            d.m_nHeadIcon = m.list[i].icon;
            d.m_strName = m.list[i].name;
            d.m_nYear = m.list[i].year;
            d.m_nWeek = m.list[i].week;
            d.m_nCharmValue = m.list[i].value;
            d.m_lPlayerID = m.list[i].playerid;
            list.Add(d);
        }
        GiftRankingDataMgr.Instance().SetHallOfFameCharm(list, m.frequency);
    }

    void OnGiftList(IProtocol p)
    {
        List<giftrecord> src = ((gift_list_s2c)p).records;
        List<CharmDataComponent.GiftRecordInfo> list = new List<CharmDataComponent.GiftRecordInfo>();
        for (int i = 0; i < src.Count; i++)
        {
            CharmDataComponent.GiftRecordInfo info = new CharmDataComponent.GiftRecordInfo();
            info.m_lPlayerID = src[i].playerid;
            info.m_nIcon = src[i].icon;
            info.m_strName = src[i].name;
            info.m_giftTime = src[i].time;
            for (int j = 0; j < src[i].gifts.Count; j++)
            {
                CharmDataComponent.GiftSingleInfo g = new CharmDataComponent.GiftSingleInfo();
                g.m_nGiftID = (int)src[i].gifts[j].protoid;
                g.m_nGiftCount = (int)src[i].gifts[j].num;
                info.m_listGifts.Add(g);
            }
            list.Add(info);
        }
        // Gift records always go to the own account's charm data, whatever players they name.
        AccountInfoMgr.Instance().GetCharmDataComponent().SetGiftRecordData(list);
    }

    /// <summary>
    /// A chest with no end time is locked; with one it is unlocking (ChestPanel makes it ready
    /// once the time passed).
    /// </summary>
    private static void SetBox(box b)
    {
        // An end time of zero sets eChestState_Chest, any other value eChestState_Opening with
        // that end time.
        ChestPanel.Instance().SetChest(b.slot, b.endtime, b.id, b.endtime == 0 ? eChestState.eChestState_Chest : eChestState.eChestState_Opening);
    }

    void OnInitBox(IProtocol p)
    {
        List<box> boxes = ((init_box_s2c)p).boxes;
        // The slots are cleared before refilling, and CheckNowOpening runs once after every chest
        // is set.
        ChestPanel.Instance().ClearBox();
        for (int i = 0; i < boxes.Count; i++)
        {
            SetBox(boxes[i]);
        }
        ChestPanel.Instance().CheckNowOpening();
    }

    void OnAddBox(IProtocol p)
    {
        box b = ((add_box_s2c)p).box;
        SetBox(b);
        // A new chest is also recorded for the settlement flow.
        ProceduresSettlementMgr.Instance().AddBoxID(b.id);
    }

    void OnOpenBoxTime(IProtocol p)
    {
        open_box_time_s2c m = (open_box_time_s2c)p;
        ChestPanel.Instance().SetChest(m.slot, m.endtime, m.id, eChestState.eChestState_Opening);
    }

    void OnOpenBox(IProtocol p)
    {
        open_box_s2c m = (open_box_s2c)p;
        if (!ResultNotice(m.result))
        {
            return;
        }
        // On success the chest is removed from its slot, except the activity slot, and the rewards
        // are shown.
        if (m.slot != GameDefine.ACTIVITY_BOX_SLOT)
        {
            ChestPanel.Instance().DelBox(m.slot);
        }
        ShowGetitemPanel.Instance().SetReward(ToShowItems(m.items));
    }

    /// <summary>
    /// Written by RequestOrderID and read by OnCharge, which attaches it to the order the server
    /// created.
    /// </summary>
    private ushort m_uChargeID = 0;

    void OnCharge(IProtocol p)
    {
        charge_s2c m = (charge_s2c)p;
        if (!ResultNotice(m.result))
        {
            return;
        }
        ChargeOrder order = new ChargeOrder();
        order.orderid = m.orderid;
        // Outside the self package the order goes to AccountInfoMgr's order list; in the self
        // package the order id is handed to BuyGoldPanel instead.
        order.chargeid = m_uChargeID;
        if (!ThirdInterFace.Instance().SelfPackage)
        {
            AccountInfoMgr.Instance().AddChargeOrder(order);
        }
        else
        {
            BuyGoldPanel.Instance().StartDownDataToWeb(m.orderid);
        }
    }

    /// <summary>
    /// The server's word on an order: paid ends it, unpaid shows why the purchase did not go through.
    /// </summary>
    void OnChargeResult(short sResult, string strOrderID)
    {
        if (!ResultNotice(sResult))
        {
            return;
        }
        // On success the stored order is deleted and OSInterface is told the order is complete.
        AccountInfoMgr.Instance().DelOrder(strOrderID);
        OSInterface.Instance().OnOrderComplete();
    }

    void OnExchangeHBNews(IProtocol p)
    {
        exchange_hbb_news_s2c m = (exchange_hbb_news_s2c)p;
        List<ExchangeHongBaoNew> list = new List<ExchangeHongBaoNew>();
        for (int i = 0; i < m.ids.Count; i++)
        {
            ExchangeHongBaoNew n = new ExchangeHongBaoNew();
            n.id = m.ids[i];
            n.roleName = m.names[i];
            n.exchangermb = m.rmbs[i];
            n.exchangetime = m.times[i];
            list.Add(n);
        }
        ExchangeHongBaoNewMgr.Instance().AddHBNews(list);
    }

    /// <summary>
    /// The activity box with its id as the one item; without items it is gone.
    /// </summary>
    void OnSpecialBox(IProtocol p)
    {
        special_box_s2c m = (special_box_s2c)p;
        if (!ResultNotice(m.result))
        {
            return;
        }
        // The first item's protoid becomes the activity box id for the slot; an empty list removes
        // the box.
        if (m.items.Count > 0)
        {
            AccountInfoMgr.Instance().AddActivityBox(m.items[0].protoid, m.slot);
        }
        else
        {
            AccountInfoMgr.Instance().DelActivityBox(m.slot);
        }
    }

    void OnGetFriendlyReward(IProtocol p)
    {
        get_friendly_reward_s2c m = (get_friendly_reward_s2c)p;
        if (!ResultNotice(m.result))
        {
            return;
        }
        // Only the step from this answer is marked as taken; the rewards are shown after.
        GiftActivityPanel.Instance().SetHasGet(new List<uint> { m.step });
        ShowGetitemPanel.Instance().SetReward(ToShowItems(m.items));
    }

    void OnExchangeLog(IProtocol p)
    {
        exchange_hb_log_s2c m = (exchange_hb_log_s2c)p;
        List<FireChangeRecord> list = new List<FireChangeRecord>();
        // Amounts and codes are paired by index up to the shorter list.
        for (int i = 0; i < m.moneys.Count && i < m.codes.Count; i++)
        {
            FireChangeRecord r = new FireChangeRecord();
            r.dMoney = m.moneys[i];
            r.uChangeCode = m.codes[i];
            list.Add(r);
        }
        FireHallMgr.Instance().GetFireChangeData(list);
    }

    void OnGetGameData(IProtocol p)
    {
        get_gamedata_s2c m = (get_gamedata_s2c)p;
        List<GameInfoData> list = new List<GameInfoData>();
        // Parallel lists read at the same index, with types deciding the count; the result
        // replaces the viewed profile's game data.
        for (int i = 0; i < m.types.Count; i++)
        {
            GameInfoData data = new GameInfoData();
            data.uType = m.types[i];
            data.uTimes = m.times[i];
            data.uMVP = m.mvps[i];
            data.uEatNum = m.eatnums[i];
            data.uEatRole = m.eatroles[i];
            data.uMaxWeight = m.maxweights[i];
            list.Add(data);
        }
        RankPersonInfoMgr.Instance().ListGameInfo = list;
    }

    /// <summary>
    /// Maps each wire log field by field; an empty list gives an empty result.
    /// </summary>
    private static List<LogResult> ToLogResults(List<gamelog> logs)
    {
        List<LogResult> list = new List<LogResult>();
        for (int i = 0; i < logs.Count; i++)
        {
            gamelog g = logs[i];
            LogResult r = new LogResult();
            r.uPlayerID = g.playerid;
            r.strGameID = g.gameid;
            r.uRank = g.rank;
            r.uIcon = g.icon;
            r.strName = g.name;
            r.strAccount = g.account;
            r.strArea = g.area;
            r.uWeight = g.weight;
            r.uMoney = g.money;
            r.uGametime = g.gametime;
            r.uType = g.type;
            r.uEat = g.eat;
            r.uEatPlayer = g.eatplayer;
            list.Add(r);
        }
        return list;
    }

    private static void SetPictures(ulong uPlayerID, List<string> pictures, List<byte> states)
    {
        List<PhotoInfo> list = new List<PhotoInfo>();
        for (int i = 0; i < pictures.Count; i++)
        {
            PhotoInfo info = new PhotoInfo();
            info.m_strPhotoName = pictures[i];
            // A picture without a state entry gets ePhotoState_Photo: three pictures with two
            // states give the third the default.
            info.m_photoState = i < states.Count ? (ePhotoState)states[i] : ePhotoState.ePhotoState_Photo;
            list.Add(info);
        }
        // The two checks are independent, so when the own profile is the one viewed both stores
        // are updated; each panel refreshes only if it exists and is active.
        if (uPlayerID == AccountInfoMgr.Instance().PlayerID)
        {
            AccountInfoMgr.Instance().ListPicture = list;
            if (PersonPhotoPanel.Instance() != null && PersonPhotoPanel.Instance().gameObject.activeSelf)
            {
                PersonPhotoPanel.Instance().Refresh();
            }
        }
        if (uPlayerID == RankPersonInfoMgr.Instance().PlayerID)
        {
            RankPersonInfoMgr.Instance().ListPicture = list;
            if (RankPersonPhotoPanel.Instance() != null && RankPersonPhotoPanel.Instance().gameObject.activeSelf)
            {
                RankPersonPhotoPanel.Instance().Refresh();
            }
        }
    }

    void OnChat(IProtocol p)
    {
        chat_s2c m = (chat_s2c)p;
        // Chat lines are shown only while the own player is in the room.
        if (GetPlayer(MyID) != null)
        {
            GamePanel.Instance().GameNotice(m.content);
        }
    }
    #endregion
}
