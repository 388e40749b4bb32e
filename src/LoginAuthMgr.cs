/*
 * Sends login-auth requests that carry platform data as msg_class.kv pairs, and handles the
 * server's answers for two channels. The send methods put their strings under fixed keys, fill
 * MessageSender.Role_login_auth_c2s_data, serialize it and send it through the given
 * NetworkManager. The handlers show notice 5203 on a nonzero result. Otherwise they pass the
 * string value under one expected key to SdkCommonSelf.Instance.LoginAuth and log an error for any
 * other key.
 */
using LuaFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginAuthMgr
{
    public LoginAuthMgr()
    {
    }
    private static LoginAuthMgr _instance = null;
    public static LoginAuthMgr Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new LoginAuthMgr();
            }
            return _instance;
        }
    }

    /// <summary>
    /// A nonzero dResult returns before any pair is read. Only key 5002 reaches LoginAuth; if
    /// several pairs carry it, LoginAuth runs once for each.
    /// </summary>
    public void VIVOLoginAuth(List<msg_class.kv> keyValue, UInt16 dResult)
    {
        if (dResult != 0)
        {
            NoticeMgr.Instance().Notice(5203);
            return;
        }
        foreach (msg_class.kv item in keyValue)
        {
            switch (item.key)
            {
                case 5002:
                    SdkCommonSelf.Instance.LoginAuth(item._value_string);
                    break;
                default:
                    Debugger.LogError("Get error key when get rank player attr with key is " + item.key + "PlayerID is" + RankPersonInfoMgr.Instance().PlayerID);
                    break;
            }

        }
    }

    public void VIVOSendToken(NetworkManager netServer, string channelId, string authToken)
    {
        // The token is the single pair sent, under key 5001.
        msg_class.kv _kv1 = new msg_class.kv((short)5001, authToken);
        List<msg_class.kv> list_kv = new List<msg_class.kv>();
        list_kv.Add(_kv1);

        // The request's channelid and platform are overwritten before it is serialized, so it
        // always carries the arguments of this call.
        msg_class.role_login_auth_c2s.Data _req = MessageSender.Role_login_auth_c2s_data;
        _req.channelid = channelId;
        _req.platform = list_kv;
        netServer.Send(msg_class.role_login_auth_c2s.MSGID, _req.ToBytes());
    }

    /// <summary>
    /// Same flow as VIVOLoginAuth, except that the accepted key is 5005.
    /// </summary>
    public void HUAWEILoginAuth(List<msg_class.kv> keyValue, UInt16 dResult)
    {
        if (dResult != 0)
        {
            NoticeMgr.Instance().Notice(5203);
            return;
        }
        foreach (msg_class.kv item in keyValue)
        {
            switch (item.key)
            {

                case 5005:
                    SdkCommonSelf.Instance.LoginAuth(item._value_string);
                    break;
                default:
                    Debugger.LogError("Get error key when get rank player attr with key is " + item.key + "PlayerID is" + RankPersonInfoMgr.Instance().PlayerID);
                    break;
            }

        }
    }

    /// <summary>
    /// Sends four pairs under keys 5001 to 5004, in this order: loginSign, appId, playerId, ts. The
    /// log lines print every value except loginSign.
    /// </summary>
    public void HUAWEISendToken(NetworkManager netServer, string channelId, string loginSign, string appId, string playerId, string ts)
    {
        msg_class.kv _kv1 = new msg_class.kv((short)5001, loginSign);
        msg_class.kv _kv2 = new msg_class.kv((short)5002, appId);
        msg_class.kv _kv3 = new msg_class.kv((short)5003, playerId);
        msg_class.kv _kv4 = new msg_class.kv((short)5004, ts);
        List<msg_class.kv> list_kv = new List<msg_class.kv>();
        list_kv.Add(_kv1);
        list_kv.Add(_kv2);
        list_kv.Add(_kv3);
        list_kv.Add(_kv4);
        Debug.Log("channelId:" + channelId);
        Debug.Log("appId:" + appId);
        Debug.Log("playerId:" + playerId);
        Debug.Log("ts:" + ts);
        msg_class.role_login_auth_c2s.Data _req = MessageSender.Role_login_auth_c2s_data;
        _req.channelid = channelId;
        _req.platform = list_kv;
        netServer.Send(msg_class.role_login_auth_c2s.MSGID, _req.ToBytes());
    }
}
