/*
 * Maps native command IDs to YunvaIM message objects. The shown message constructors parse and
 * enqueue themselves, so calling GetMsg already schedules the event, and the returned object is a
 * secondary result.
 */
using System;

/// <summary>
///不返回回调里的内容
/// </summary>
public class YunvaMsgBase
{
	/// <summary>
	/// Empty constructor that the derived message classes run implicitly before their own parsing.
	/// </summary>
	public YunvaMsgBase()
    {
        
    }

	/// <summary>
	/// Parser is passed through untouched. For example, CmdId 0x19004 builds an
	/// ImRecordFinishPlayResp, which reads result, describe and ext, then enqueues
	/// IM_RECORD_FINISHPLAY_RESP.
	/// </summary>
	public static YunvaMsgBase GetMsg(UInt32 CmdId,System.Object Parser)
	{
		switch(CmdId)
		{
                   case 0x11003:
					    return new
						ImThirdLoginResp(Parser);
                   case 0x19002:
					    return new YunvaIM.
						ImRecordStopResp(Parser);
                   case 0x19009:
					    return new YunvaIM.
						ImSpeechStopResp(Parser);
                   case 0x19004:
					    return new YunvaIM.
						ImRecordFinishPlayResp(Parser);
                   case 0x11016:
					    return new YunvaIM.
						ImNetStateNotify(Parser);
                   case 0x19015:
					    return new YunvaIM.
						ImRecordVolumeNotify(Parser);
                   case 0x11013:
					    return new YunvaIM.
						ImReconnectionNotify(Parser);
                   case 0x19011:
					    return new YunvaIM.
						ImUploadFileResp(Parser);
                   case 0x19013:
					    return new YunvaIM.
						ImDownLoadFileResp(Parser);
                   case 0x19016:
					    return new YunvaIM.
						ImPlayPercentNotify(Parser);
                   case 0x11015:
					    return new YunvaIM.
						ImGetThirdBindInfoResp(Parser);
                   case 0x16008:
					    return new YunvaIM.
						ImChannelLoginResp(Parser);
		// Unlisted command IDs yield null and construct nothing, so callers must null-check the
		// result.
		default:
			return null;
		}
	}
}
