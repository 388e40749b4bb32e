// Stand-in for the Yunva voice SDK's native layer (YunvaIM): message parsers held in memory and the event queue the SDK drains.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace YunvaIM
{
    public delegate void Callback<T>(T arg1);

    public enum YvNet
    {
        YvNetDisconnect = 0,
        YvNetConnect = 1,
    }

    public enum ProtocolEnum
    {
        IM_THIRD_LOGIN_RESP,
        IM_NET_STATE_NOTIFY,
        IM_RECONNECTION_NOTIFY,
        IM_GET_THIRDBINDINFO_RESP,
        IM_CHANNEL_LOGIN_RESP,
        IM_RECORD_STOP_RESP,
        IM_RECORD_FINISHPLAY_RESP,
        IM_SPEECH_STOP_RESP,
        IM_RECORD_VOLUME_NOTIFY,
        IM_UPLOAD_FILE_RESP,
        IM_DOWNLOAD_FILE_RESP,
        IM_RECORD_PLAY_PERCENT_NOTIFY,
    }

    public class InvokeEventClass
    {
        public ProtocolEnum eventType;
        public object dataObj;

        public InvokeEventClass(ProtocolEnum eventType, object dataObj)
        {
            this.eventType = eventType;
            this.dataObj = dataObj;
        }
    }

    public class YunvaLogPrint
    {
        public static bool m_bLog = true;

        public static void YvDebugLog(string funcName, string logInfo)
        {
            if (m_bLog) UnityEngine.Debug.Log("[Yunva] " + funcName + ": " + logInfo);
        }
    }

    public class YunVaImInterface
    {
        public static Queue<InvokeEventClass> eventQueue = new Queue<InvokeEventClass>();

        class Parser
        {
            public Dictionary<int, object> m_fields = new Dictionary<int, object>();
            public List<IntPtr> m_strings = new List<IntPtr>();
        }

        static readonly Dictionary<uint, Parser> s_parsers = new Dictionary<uint, Parser>();
        static uint s_nextParser = 1;

        static int Key(byte cmdId, int index) { return (cmdId << 16) | (index & 0xffff); }

        public static uint parser_new()
        {
            lock (s_parsers)
            {
                uint id = s_nextParser++;
                s_parsers[id] = new Parser();
                return id;
            }
        }

        public static void parser_free(uint parser)
        {
            lock (s_parsers)
            {
                Parser p;
                if (!s_parsers.TryGetValue(parser, out p)) return;
                foreach (IntPtr ptr in p.m_strings) Marshal.FreeCoTaskMem(ptr);
                s_parsers.Remove(parser);
            }
        }

        static void Set(uint parser, byte cmdId, object value)
        {
            lock (s_parsers) s_parsers[parser].m_fields[Key(cmdId, 0)] = value;
        }

        static object Get(uint parser, byte cmdId, int index)
        {
            lock (s_parsers)
            {
                Parser p;
                object value;
                return s_parsers.TryGetValue(parser, out p) && p.m_fields.TryGetValue(Key(cmdId, index), out value) ? value : null;
            }
        }

        public static void parser_set_integer(uint parser, byte cmdId, int value) { Set(parser, cmdId, value); }
        public static void parser_set_uint32(uint parser, byte cmdId, uint value) { Set(parser, cmdId, value); }
        public static void parser_set_string(uint parser, byte cmdId, string value) { Set(parser, cmdId, value ?? string.Empty); }

        public static int parser_get_integer(uint parser, byte cmdId, int index)
        {
            object v = Get(parser, cmdId, index);
            return v == null ? 0 : Convert.ToInt32(v);
        }

        public static uint parser_get_uint32(uint parser, byte cmdId, int index)
        {
            object v = Get(parser, cmdId, index);
            return v == null ? 0u : Convert.ToUInt32(v);
        }

        // The string stays owned by the parser (freed with it) unless IntPtrToString frees it first.
        public static IntPtr parser_get_string(uint parser, byte cmdId, int index)
        {
            string s = Get(parser, cmdId, index) as string ?? string.Empty;
            IntPtr ptr = Marshal.StringToCoTaskMemUTF8(s);
            lock (s_parsers)
            {
                Parser p;
                if (s_parsers.TryGetValue(parser, out p)) p.m_strings.Add(ptr);
            }
            return ptr;
        }

        public static string IntPtrToString(IntPtr ptr, bool isFree)
        {
            if (ptr == IntPtr.Zero) return string.Empty;
            string s = Marshal.PtrToStringUTF8(ptr);
            if (isFree)
            {
                lock (s_parsers)
                {
                    foreach (Parser p in s_parsers.Values) p.m_strings.Remove(ptr);
                }
                Marshal.FreeCoTaskMem(ptr);
            }
            return s;
        }
    }
}
