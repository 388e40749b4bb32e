// Stand-in for the Yunva voice SDK's response classes: each reads its fields from a parser and queues its event, like ImNetStateNotify in src.
using YunvaIM;

public class ImThirdLoginResp : YunvaMsgBase
{
    public int result;
    public string msg;
    public uint userId;
    public string thirdUserId;

    public ImThirdLoginResp(object Parser)
    {
        uint parser = (uint)Parser;
        result = YunVaImInterface.parser_get_integer(parser, 1, 0);
        msg = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 2, 0), false);
        userId = YunVaImInterface.parser_get_uint32(parser, 3, 0);
        thirdUserId = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 4, 0), false);
        YunvaLogPrint.YvDebugLog("ImThirdLoginResp", string.Format("result:{0},msg:{1},userId:{2},thirdUserId:{3}", result, msg, userId, thirdUserId));
        YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_THIRD_LOGIN_RESP, this));
    }
}

namespace YunvaIM
{
    public class ImRecordStopResp : YunvaMsgBase
    {
        public uint time;
        public string strfilepath;
        public string ext;

        public ImRecordStopResp(object Parser)
        {
            uint parser = (uint)Parser;
            time = YunVaImInterface.parser_get_uint32(parser, 1, 0);
            strfilepath = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 2, 0), false);
            ext = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 3, 0), false);
            YunvaLogPrint.YvDebugLog("ImRecordStopResp", string.Format("time:{0},strfilepath:{1},ext:{2}", time, strfilepath, ext));
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_RECORD_STOP_RESP, this));
        }
    }

    public class ImSpeechStopResp : YunvaMsgBase
    {
        public int result;
        public string text;
        public string ext;

        public ImSpeechStopResp(object Parser)
        {
            uint parser = (uint)Parser;
            result = YunVaImInterface.parser_get_integer(parser, 1, 0);
            text = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 2, 0), false);
            ext = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 3, 0), false);
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_SPEECH_STOP_RESP, this));
        }
    }

    public class ImRecordVolumeNotify : YunvaMsgBase
    {
        public string v_ext;
        public uint v_volume;

        public ImRecordVolumeNotify(object Parser)
        {
            uint parser = (uint)Parser;
            v_ext = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 1, 0), false);
            v_volume = YunVaImInterface.parser_get_uint32(parser, 2, 0);
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_RECORD_VOLUME_NOTIFY, this));
        }
    }

    public class ImReconnectionNotify : YunvaMsgBase
    {
        public uint userid;

        public ImReconnectionNotify(object Parser)
        {
            userid = YunVaImInterface.parser_get_uint32((uint)Parser, 1, 0);
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_RECONNECTION_NOTIFY, this));
        }
    }

    public class ImUploadFileResp : YunvaMsgBase
    {
        public int result;
        public string msg;
        public string fileid;
        public string fileurl;
        public uint percent;

        public ImUploadFileResp(object Parser)
        {
            uint parser = (uint)Parser;
            result = YunVaImInterface.parser_get_integer(parser, 1, 0);
            msg = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 2, 0), false);
            fileid = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 3, 0), false);
            fileurl = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 4, 0), false);
            percent = YunVaImInterface.parser_get_uint32(parser, 5, 0);
            YunvaLogPrint.YvDebugLog("ImUploadFileResp", string.Format("result:{0},msg:{1},fileid:{2},fileurl:{3}", result, msg, fileid, fileurl));
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_UPLOAD_FILE_RESP, this));
        }
    }

    public class ImDownLoadFileResp : YunvaMsgBase
    {
        public int result;
        public string msg;
        public string filename;
        public string fileid;
        public uint percent;

        public ImDownLoadFileResp(object Parser)
        {
            uint parser = (uint)Parser;
            result = YunVaImInterface.parser_get_integer(parser, 1, 0);
            msg = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 2, 0), false);
            filename = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 3, 0), false);
            fileid = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 4, 0), false);
            percent = YunVaImInterface.parser_get_uint32(parser, 5, 0);
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_DOWNLOAD_FILE_RESP, this));
        }
    }

    public class ImPlayPercentNotify : YunvaMsgBase
    {
        public int percent;
        public string ext;

        public ImPlayPercentNotify(object Parser)
        {
            uint parser = (uint)Parser;
            percent = YunVaImInterface.parser_get_integer(parser, 1, 0);
            ext = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 2, 0), false);
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_RECORD_PLAY_PERCENT_NOTIFY, this));
        }
    }

    public class ImGetThirdBindInfoResp : YunvaMsgBase
    {
        public int result;
        public string msg;
        public uint yunvaId;

        public ImGetThirdBindInfoResp(object Parser)
        {
            uint parser = (uint)Parser;
            result = YunVaImInterface.parser_get_integer(parser, 1, 0);
            msg = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 2, 0), false);
            yunvaId = YunVaImInterface.parser_get_uint32(parser, 3, 0);
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_GET_THIRDBINDINFO_RESP, this));
        }
    }

    public class ImChannelLoginResp : YunvaMsgBase
    {
        public int result;
        public string msg;

        public ImChannelLoginResp(object Parser)
        {
            uint parser = (uint)Parser;
            result = YunVaImInterface.parser_get_integer(parser, 1, 0);
            msg = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 2, 0), false);
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_CHANNEL_LOGIN_RESP, this));
        }
    }
}
