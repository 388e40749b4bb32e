// Stand-in for the Yunva voice SDK's Unity facade (YunvaIM.YunVaImSDK): login, record, upload and play keep their state and answer through the SDK's event path, but nothing is recorded or heard.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace YunvaIM
{
    public class YunVaImSDK : MonoSingleton<YunVaImSDK>
    {
        const uint CMD_THIRD_LOGIN = 0x11003;
        const uint CMD_NET_STATE = 0x11016;
        const uint CMD_RECORD_STOP = 0x19002;
        const uint CMD_RECORD_FINISHPLAY = 0x19004;
        const uint CMD_UPLOAD_FILE = 0x19011;

        string m_strPath = string.Empty;
        bool m_bInit;
        bool m_bLogin;
        string m_strThirdUserId = string.Empty;
        bool m_bRecording;
        string m_strRecordPath;
        string m_strRecordExt;
        float m_fRecordStart;
        bool m_bPlaying;
        string m_strPlayExt;
        float m_fPlayEnd;
        int m_nUploadCount;
        static readonly Dictionary<string, uint> s_dicUserIds = new Dictionary<string, uint>();
        readonly Dictionary<ProtocolEnum, Delegate> m_dicCallbacks = new Dictionary<ProtocolEnum, Delegate>();

        public bool IsLogin { get { return m_bLogin; } }
        public bool IsRecording { get { return m_bRecording; } }
        public bool IsPlaying { get { return m_bPlaying; } }
        public string PlayingUrl { get; private set; }

        public int YunVa_Init(uint context, uint appid, string path, bool isTest)
        {
            m_strPath = string.IsNullOrEmpty(path) ? Path.Combine(Application.temporaryCachePath, "yunva") : path;
            Directory.CreateDirectory(m_strPath);
            m_bInit = true;
            return 0;
        }

        // tt is the game's third-party token; its "uid" (or the whole string) names the user.
        public void YunVaOnLogin(string tt, string gameServerID, string[] wildCard, int readstatus, Action<ImThirdLoginResp> Response)
        {
            string uid = ReadUid(tt);
            bool ok = m_bInit && !string.IsNullOrEmpty(uid);
            uint userId = 0;
            if (ok)
            {
                lock (s_dicUserIds)
                {
                    if (!s_dicUserIds.TryGetValue(uid, out userId))
                        s_dicUserIds[uid] = userId = (uint)(s_dicUserIds.Count + 100001);
                }
                m_bLogin = true;
                m_strThirdUserId = uid;
            }
            Answer(ProtocolEnum.IM_THIRD_LOGIN_RESP, Response, CMD_THIRD_LOGIN, p =>
            {
                YunVaImInterface.parser_set_integer(p, 1, ok ? 0 : 1);
                YunVaImInterface.parser_set_string(p, 2, ok ? string.Empty : (m_bInit ? "empty uid" : "not initialized"));
                YunVaImInterface.parser_set_uint32(p, 3, userId);
                YunVaImInterface.parser_set_string(p, 4, uid);
            });
            if (ok)
                Answer<object>(ProtocolEnum.IM_NET_STATE_NOTIFY, null, CMD_NET_STATE, p => YunVaImInterface.parser_set_integer(p, 1, (int)YvNet.YvNetConnect));
        }

        public void YunVaLogOut()
        {
            m_bRecording = false;
            m_bPlaying = false;
            m_bLogin = false;
            m_strThirdUserId = string.Empty;
        }

        public bool RecordStartRequest(string filePath, int speech = 0, string ext = "")
        {
            if (!m_bLogin || m_bRecording || string.IsNullOrEmpty(filePath)) return false;
            m_bRecording = true;
            m_strRecordPath = filePath;
            m_strRecordExt = ext;
            m_fRecordStart = Time.realtimeSinceStartup;
            return true;
        }

        // The "recording" file holds only its length in milliseconds, so playback takes as long.
        public void RecordStopRequest(Action<ImRecordStopResp> Response, Action<ImUploadFileResp> UploadResponse = null, Action<ImSpeechStopResp> SpeechResponse = null)
        {
            if (!m_bRecording) return;
            m_bRecording = false;
            uint ms = (uint)Math.Max(0, (Time.realtimeSinceStartup - m_fRecordStart) * 1000f);
            string dir = Path.GetDirectoryName(m_strRecordPath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(m_strRecordPath, ms.ToString());
            string path = m_strRecordPath, ext = m_strRecordExt;
            Answer(ProtocolEnum.IM_RECORD_STOP_RESP, Response, CMD_RECORD_STOP, p =>
            {
                YunVaImInterface.parser_set_uint32(p, 1, ms);
                YunVaImInterface.parser_set_string(p, 2, path);
                YunVaImInterface.parser_set_string(p, 3, ext);
            });
            if (UploadResponse != null)
                UploadFileRequest(path, string.Empty, UploadResponse);
        }

        // Uploading copies the file into the SDK folder; its file:// address is the url others play.
        public void UploadFileRequest(string filePath, string fileId, Action<ImUploadFileResp> Response)
        {
            bool ok = m_bLogin && File.Exists(filePath);
            string id = string.IsNullOrEmpty(fileId) ? m_strThirdUserId + "_" + (++m_nUploadCount) + "_" + DateTime.Now.Ticks : fileId;
            string url = string.Empty;
            if (ok)
            {
                string dest = Path.Combine(m_strPath, "upload", id + Path.GetExtension(filePath));
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Copy(filePath, dest, true);
                url = new Uri(Path.GetFullPath(dest)).AbsoluteUri;
            }
            Answer(ProtocolEnum.IM_UPLOAD_FILE_RESP, Response, CMD_UPLOAD_FILE, p =>
            {
                YunVaImInterface.parser_set_integer(p, 1, ok ? 0 : 1);
                YunVaImInterface.parser_set_string(p, 2, ok ? string.Empty : (m_bLogin ? "file not found" : "not logged in"));
                YunVaImInterface.parser_set_string(p, 3, id);
                YunVaImInterface.parser_set_string(p, 4, url);
                // Progress is reported once, as 100 or 0, because the copy finishes at once; a
                // real upload runs over the network and reports progress as it goes.
                YunVaImInterface.parser_set_uint32(p, 5, ok ? 100u : 0u);
            });
        }

        public void RecordStartPlayRequest(string filePath, string url, string ext, Action<ImRecordFinishPlayResp> Response)
        {
            string source = !string.IsNullOrEmpty(filePath) && File.Exists(filePath) ? filePath : LocalPath(url);
            uint ms;
            if (source == null || !File.Exists(source) || !uint.TryParse(File.ReadAllText(source).Trim(), out ms))
            {
                FinishPlay(Response, 1, "file not found", ext);
                return;
            }
            m_bPlaying = true;
            PlayingUrl = string.IsNullOrEmpty(url) ? filePath : url;
            m_strPlayExt = ext;
            m_fPlayEnd = Time.realtimeSinceStartup + ms / 1000f;
            m_dicCallbacks[ProtocolEnum.IM_RECORD_FINISHPLAY_RESP] = Response;
        }

        public void RecordStopPlayRequest()
        {
            m_bPlaying = false;
            PlayingUrl = null;
            m_dicCallbacks.Remove(ProtocolEnum.IM_RECORD_FINISHPLAY_RESP);
        }

        void Update()
        {
            if (m_bPlaying && Time.realtimeSinceStartup >= m_fPlayEnd)
            {
                m_bPlaying = false;
                PlayingUrl = null;
                Delegate cb;
                m_dicCallbacks.TryGetValue(ProtocolEnum.IM_RECORD_FINISHPLAY_RESP, out cb);
                FinishPlay(cb as Action<ImRecordFinishPlayResp>, 0, string.Empty, m_strPlayExt);
            }
            while (YunVaImInterface.eventQueue.Count > 0)
            {
                InvokeEventClass ev = YunVaImInterface.eventQueue.Dequeue();
                Delegate cb;
                if (m_dicCallbacks.TryGetValue(ev.eventType, out cb))
                {
                    m_dicCallbacks.Remove(ev.eventType);
                    if (cb != null) cb.DynamicInvoke(ev.dataObj);
                }
                EventListenerManager.Invoke(ev.eventType, ev.dataObj);
            }
        }

        void FinishPlay(Action<ImRecordFinishPlayResp> Response, int result, string describe, string ext)
        {
            Answer(ProtocolEnum.IM_RECORD_FINISHPLAY_RESP, Response, CMD_RECORD_FINISHPLAY, p =>
            {
                YunVaImInterface.parser_set_uint32(p, 1, (uint)result);
                YunVaImInterface.parser_set_string(p, 2, describe);
                YunVaImInterface.parser_set_string(p, 3, ext);
            });
        }

        // As the native side does: fill a parser and hand it to YunvaMsgBase.GetMsg, whose message queues the event for Update.
        void Answer<T>(ProtocolEnum type, Action<T> response, uint cmdId, Action<uint> fill)
        {
            if (response != null) m_dicCallbacks[type] = response;
            uint parser = YunVaImInterface.parser_new();
            fill(parser);
            YunvaMsgBase.GetMsg(cmdId, parser);
            YunVaImInterface.parser_free(parser);
        }

        static string LocalPath(string url)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url)) return null;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url;
        }

        static string ReadUid(string tt)
        {
            if (string.IsNullOrEmpty(tt)) return string.Empty;
            int i = tt.IndexOf("\"uid\"", StringComparison.Ordinal);
            if (i < 0) return tt;
            int colon = tt.IndexOf(':', i);
            int start = tt.IndexOf('"', colon + 1);
            int end = start < 0 ? -1 : tt.IndexOf('"', start + 1);
            return end > start ? tt.Substring(start + 1, end - start - 1) : tt;
        }
    }
}
