using UnityEngine;
using System.Collections.Generic;
using YunvaIM;

/// <summary>
/// Room voice chat over the Yunva SDK: records the player's own message for the talk time,
/// uploads it, and plays the stored message of another player.
/// </summary>
public class YWSoundMgr
{
    private static YWSoundMgr m_instance;
    public static YWSoundMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new YWSoundMgr();
        }
        return m_instance;
    }

    public delegate void EventStartTalk(ulong uPlayerID);
    public EventStartTalk m_evnetStartTalk;

    bool m_bInit;
    Dictionary<ulong, string> m_dicTalkUrl = new Dictionary<ulong, string>();

    /// <summary>
    /// The start of a player's talk (the server's answer): everybody is told; the player's own
    /// talk starts recording.
    /// </summary>
    public void StartTalk(ulong uPlayerID)
    {
        if (m_evnetStartTalk != null)
        {
            m_evnetStartTalk(uPlayerID);
        }
        if (uPlayerID != AccountInfoMgr.Instance().PlayerID)
        {
            return;
        }
        Login();
        string strPath = Application.temporaryCachePath + "/talk_" + uPlayerID + ".amr";
        YunVaImSDK.instance.RecordStartRequest(strPath);
    }

    // Ends the own talk: the record is uploaded and its url kept as the player's message.
    public void EndTalk()
    {
        if (!YunVaImSDK.instance.IsRecording)
        {
            return;
        }
        ulong uSelf = AccountInfoMgr.Instance().PlayerID;
        YunVaImSDK.instance.RecordStopRequest((ImRecordStopResp stop) => { }, (ImUploadFileResp upload) =>
        {
            if (upload.result == 0)
            {
                SetTalkUrl(uSelf, upload.fileurl);
                ServerMsgMgr.Instance().SendTalk(upload.fileurl);
            }
        });
    }

    public void SetTalkUrl(ulong uPlayerID, string strUrl)
    {
        m_dicTalkUrl[uPlayerID] = strUrl;
    }

    public void PlayPlayerTalk(ulong uPlayerID)
    {
        string strUrl;
        if (!m_dicTalkUrl.TryGetValue(uPlayerID, out strUrl))
        {
            return;
        }
        Login();
        YunVaImSDK.instance.RecordStartPlayRequest(string.Empty, strUrl, string.Empty, (ImRecordFinishPlayResp resp) => { });
    }

    public void StopPlayTalk()
    {
        YunVaImSDK.instance.RecordStopPlayRequest();
    }

    public void ImLogOut()
    {
        m_dicTalkUrl.Clear();
        if (m_bInit)
        {
            YunVaImSDK.instance.YunVaLogOut();
        }
    }

    void Login()
    {
        if (!m_bInit)
        {
            YunVaImSDK.instance.YunVa_Init(0, 0, string.Empty, false);
            m_bInit = true;
        }
        if (!YunVaImSDK.instance.IsLogin)
        {
            string strUid = AccountInfoMgr.Instance().PlayerID.ToString();
            YunVaImSDK.instance.YunVaOnLogin("{\"uid\":\"" + strUid + "\"}", "1", new string[] { "0x001" }, 0, (ImThirdLoginResp resp) => { });
        }
    }
}
