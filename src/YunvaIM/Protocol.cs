/*
 * Message classes for the YunvaIM layer, built from a parser handle. Each constructor reads its
 * fields by index through YunVaImInterface, logs them, and enqueues an InvokeEventClass tagged
 * with its ProtocolEnum for later dispatch.
 */
using System;

namespace YunvaIM
{
public class ImNetStateNotify: YunvaMsgBase
{
        public YvNet netState;
        public ImNetStateNotify(System.Object Parser)
        {
			// This is an unboxing cast, so Parser must be a boxed uint. Any other boxed type
			// throws InvalidCastException.
			uint parser = (uint)Parser;
            //解析数据
            netState = (YvNet)YunVaImInterface.parser_get_integer(parser, 1, 0);
            YunvaLogPrint.YvDebugLog("ImNetStateNotify",string.Format("netState:{0}", netState));
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_NET_STATE_NOTIFY, this));
        }
}

public class ImRecordFinishPlayResp: YunvaMsgBase
{
        public UInt32 result;
        public string describe;
        public string ext;
        public ImRecordFinishPlayResp(System.Object Parser)
        {
			uint parser = (uint)Parser;
            //解析数据
            result = YunVaImInterface.parser_get_uint32(parser, 1, 0);
            // Fields 2 and 3 are native string pointers converted by IntPtrToString.
            describe = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 2, 0), false);
            ext = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(parser, 3, 0), false);
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_RECORD_FINISHPLAY_RESP, this));
             YunvaLogPrint.YvDebugLog("ImRecordFinishPlayResp",string.Format("result:{0},describe:{1},ext:{2}", result, describe, ext));
        }
}
}
