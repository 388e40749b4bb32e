/*
 * Holds the game's shared tuning values, preference key strings, protocol key numbers and small
 * data holders, plus static helpers that turn raw values into gameplay results or display text.
 * The helpers in GameDefine read the static fields next to them (EAT_BALL_RATE, MIN_MERGE_CD, the
 * Q_ time spans), so changing one of those fields changes every caller's result at once. Apart
 * from those fields the helpers keep no state between calls. DataTabelReader is the one stateful
 * type: its constructor loads a text table from an asset bundle built from ConfigMgr's bytes and
 * splits it, and ReadLine then hands the lines out one at a time in file order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// Every member is static or const and is read as GameDefine.X. The non-const fields are plain
/// public statics, so any code can reassign them at run time, and the helpers below pick up the new
/// value on their next call.
/// </summary>
public class GameDefine
{
    /// <summary>
    /// Each key is an eRoleAttr member cast to int, which keeps it a compile-time constant usable
    /// as a switch label. These keys follow any renumbering of eRoleAttr on the next build.
    /// </summary>
    public const int m_nKeyName = (int)eRoleAttr.eRoleAttr_Name, m_nKeySex = (int)eRoleAttr.eRoleAttr_Sex, m_nKeyAge = (int)eRoleAttr.eRoleAttr_Age,
        m_nKeySigture = (int)eRoleAttr.eRoleAttr_Signature, m_nKeyHeadicon = (int)eRoleAttr.eRoleAttr_HeadIcon;
    /// <summary>
    /// The values are given explicitly and start at 1, so a default TipType (value 0) matches no
    /// named member.
    /// </summary>
    public enum TipType { eTipType_ShareIntroduce = 1, eTipType_ShareText = 2 }
    public static int SERVERMSGVERSION = 10;
    //金币图片名列表
    public static string[] MoneyIcon = new string[]{"image_74","image_17","image_18","image_13","image_89","image_93"};
    //心跳间隔时间
    public static int CONFIG_HEART_BEAT = 3;
    //无心跳下线时间
    public static int MAX_HEART_BEAT = 600;
    //游客登录
    public static short LOGIN_TAG_GUEST		= 0;
    //帐号密码登录
    public static short LOGIN_TAG_ACCOUNT	= 1;
    //使用平台登录
    public static short LOGIN_TAG_PLATFORM	= 2;
    //最小账号长度
    public static short MIN_ACCOUNT_LENGTH  = 6;
    //最小手机长度
    public static short MIN_PHONE_LENGTH    = 11;
    //最小密码长度
    public static short MIN_PWD_LENGTH      = 6;
    //使用快速登录
    public static bool USE_FAST_LOGIN       = true;
    // 匹配时进度条每帧走动的距离
    public static float QUEUEQUERYTIME = 2.0f;
    //弹出界面优先级
    public static int PANEL_HIGH_ORDER = 150;
    //弹出界面优先级
    public static int PANEL_LOW_ORDER = 100;
    //,按钮声音ID
    public static int SOUNDBUTTONID = 2;
    //,关闭按钮声音ID
    public static int SOUNDCLOSEID = 3;
    //换装按钮声音ID
    public static int SOUNDDRESSID = 11;
    //房间模式单人
    public static byte ROOMTYPE_SINGLE        = 1;
    //房间模式组队(暂时未用)
    public static byte ROOMTYPE_TEAM          = 2;
    //房间模式吃金币
    public static byte ROOMTYPE_HONGBAO       = 3;
    //房间模式存活赛(暂时未用)
    public static byte ROOMTYPE_SHENGCUN      = 4;
    //房间结束通知后，等待玩家统计界面显示3秒
    public static float ROOMDELAYTIME         = 3.0f;
    // 进入房间后，等超过RoomReconnectTime时间自动申请
    public static float ROOMRECONNECTTIME     = 10.0f;
    // 断线重连次数
    public static ushort ReconnectTimes     = 10;
    // 心跳尝试次数
    public static ushort TRY_DOWNTIMES      = 3;
    ////////////下载/////////////
    public static uint Q_Month  = 30 * 24 * 3600; 	//月
    /// <summary>
    /// Day, hour and minute expressed in seconds (86400, 3600 and 60). Together with Q_Month, which
    /// counts a month as 30 days (2,592,000 s), these are the thresholds EncodePlayerState compares
    /// elapsed time against, largest first.
    /// </summary>
    public static uint Q_Days   = 24 * 3600;		//天
    public static uint Q_Hour   = 3600;				//小时
    public static uint Q_Min    = 60;				//分钟

    ///////公告///////
    //本地存储公告ID
    public static string FILE_SERIALIZABLE = "order.dat";
    ////公告时间key////
    public static string KEY_LASTNOTICEDATE = "LastNoticeDate";
    //////公告时间key////
    public static string KEY_LASTSERVERNOTICEDATE = "LastServerNoticeDate";
    /////每天只弹一次，key/////
    public static string KEY_ONCEDAYSERVERNOTICE = "OnceDayServerNotice";
    ////登录模式key////
    public static string KEY_LOGINMODEL = "LoginModel";
    ////账号key////
    public static string KEY_ACCOUNTID = "AccountID";
    ////游客key/////
    public static string KEY_GUESTACCOUNT = "GuestAccount";
    ////房间名key////
    public static string KEY_ROOMNAME = "RoomName";
    ////平台账号key////
    public static string KEY_PLATACCOUNT = "PlatformAccount";
    ////平台密码key////
    public static string KEY_PLATPWD = "PlatformPassword";
    ////平台公告key////
    public static string KEY_SERVERNOTICE = "ServerNoticeID";
    ////第一次新手引导key/////
    public static string KEY_FIRSTGUIDE = "firstGuide";
    ///渠道key///
    public static string KEY_CHANNELID = "ChannelID";
    ////guide key/////
    public static string KEY_GUIDEACTIVE0 = "GuideActiveDate";
    ////歌曲或房间内聊天声音选择key/////
    public static string KEY_SET_LISTENTYPE = "VoiceListType";
    //连喷开关
    public static string KEY_SET_CONSPRAY = "IsContinuitySpray";
    //静音模式
    public static string KEY_SET_SOUNDMUTE = "SoundMute";
    //Music静音
    public static string KEY_SET_MUSICMUTE = "MusicMute";
    public static ushort MAX_HTTPMSGID = 2000;

    /// <summary>
    /// These strings are compared as-is against Unity tags, so they must match the tags defined in
    /// the project exactly, including case.
    /// </summary>
    public static string TAG_PLAYER         = "Player";
    public static string TAG_MAINPLAYER     = "MainPlayer";
    public static string TAG_MOVEPHYSICS    = "MovePhysic";
    public static string TAG_ELEMENT        = "Element";
    public static string TAG_SKINNEEDLING   = "SkinNeedling";
    public static short CustomHeadIcon      = short.MaxValue;
    public static ushort MAX_ELEMENT_NUM    = 3000;

    public static string TAG_SPORE = "Spore";
    public static string TAG_SURPRISE = "Surprise";
    public static string TAG_BOUND = "Bound";
    public static string TAG_SINGLEMATERIAL = "SingleMaterial";

    public static string BOUND_LEFT = "Left";
    public static string BOUND_RIGHT = "Right";
    public static string BOUND_TOP = "Top";
    public static string BOUND_BOTTOM = "Bottom";

    /// <summary>
    /// Layer names passed to SetObjsLayer. Each must exist in the project's layer settings, because
    /// LayerMask.NameToLayer returns -1 for a name it does not know.
    /// </summary>
    public static string MAINPLAYER_LAYER = "MainPlayer";
    public static string NORMALPLAYER_LAYER = "Player";

    public static string OVERSHADOWS = "overshadows";
    public static string OFFLINESIGN = "OffLine";
    /// <summary>
    /// 喷泡泡等效重量
    /// </summary>
    public static ushort SPIT_WEIGHT                = 35;
    /// <summary>
    /// 分身等效重量
    /// </summary>
    public static ushort SPLIT_WEIGHT = 40;
    public static ushort SPLIT_CHILDMAXCOUNT = 16;
    /// <summary>
    /// A ball eats another player's ball when it weighs at least this many times as much.
    /// </summary>
    public static float EAT_BALL_RATE = 1.25f;
    /// <summary>
    /// Lives a player starts with in survival and red-envelope rooms.
    /// </summary>
    public static short FIRE_LIFES = 3;
    /// <summary>
    /// At this weight ComputeDiameter gives sqrt(10 / 10) = 1.
    /// </summary>
    public static float BALL_MIN_WEIGHT = 10;
    /// <summary>
    /// 皮疙瘩全屏宽的几eg
    /// </summary>
    public static ushort SKINNEEDING_COUNT = 9;
    public static ushort SKINNEEDING_CHILDWEIGHTMAX = 50;
    /// <summary>
    /// 皮疙瘩飞行距离
    /// </summary>
    public static float SKINNEEDING_FLYDISTANCE = 5;
    public static float SPIT_FLY_DISTANCE = 8.5f;
    public static float DIVISION_DISTANCE = 8;
    public static float SKILLBODY_FLY_DISTANCE = 7;
    /// <summary>
    /// 玩家球吃到皮疙瘩获取孢子元素缓冲权重
    /// </summary>
    public static ushort BALL_EAT_ELEMENT_CACHE_WIGHT = 180;
    /// <summary>
    /// SCENE_RECT below is built from these two values when the class is initialised, because
    /// static initialisers run in textual order. A later run-time change to SCENE_WITH or
    /// SCENE_HEIGHT therefore does not resize SCENE_RECT.
    /// </summary>
    public static float SCENE_WITH = 250;
    public static float SCENE_HEIGHT = 250;
    public static Rect SCENE_RECT = new Rect(0, 0, SCENE_WITH, SCENE_HEIGHT);
    public static float MIN_MERGE_CD = 10;
    public static float MERGEMOVETOOTHERTIME = 0.3f;
    public static float SPORETOPLAYER = 0.1f;
    public static float SPLITBALLTIME = 0.3f;
    /// <summary>
    /// 孢子吐进皮质瘩时间
    /// </summary>
    public static float SPOREMOVESKINNEEDLINGTIME = 0.15f;
    public static float SPOREMOVETIME = 0.2f;
    /// <summary>
    /// The expression is evaluated once, at class initialisation: 30 / 2 gives 15. The acceleration
    /// on the next line is negative: -15 / 4 gives -3.75.
    /// </summary>
    public static float SPOREMOVEINITSPEED = 30.0f / 2;
    public static float SPOREMOVEACCELERATESPEED = -15.0f / 4;
    public static float SPOREMOVEMAXTIME = 3.0f;
    public static float SKINNEEDINGINITSPEED = 40;
    /// <summary>
    /// Evaluates to -5; ROOMBALLACCELERATESPPED below evaluates to -7.
    /// </summary>
    public static float SKINNEEDINGACCELERATESPEED = -20.0f / 4;
    public static float SKINNEEDINGMOVEMAXTIME = 2;
    public static float ROOMBALLINITSPEED = 30;
    public static float ROOMBALLACCELERATESPPED = -1.0f *  7.0f;
    public static float ROOMBALLMOVEMAXTIME = 2.5f;
    public static float EATSKINNEEDINGCHILDFLYTIME = 0.25f;
    public static float SKILLBODYFLYTIME = 0.8f;

    /// <summary>
    /// 单人模式中技能吐出权重
    /// </summary>
    public static uint SPITSKILLBALLWEIGHT = 15;
    /// <summary>
    /// 球体增长速度
    /// </summary>
    public static float DIAMETERGROWSPEED = 5;
    public static float DELAYTIMEGOOD = 0.1f;
    public static float DELAYTIMENORMAL = 0.2f;
    public static float DELAYTIMEBAD = 0.3f;
    /// <summary>
    /// 用于球体移动照射时间
    /// </summary>
    public static float BALLMOVETARGETTIME = 5;
    public static float MergePublicCD = 0;
    public static float ATTENUATION = 0.0025f;//衰减系数
    public static string SCENELAYERMIDDLE = "LayerMiddle";
    public static string SCENELAYERFAR = "LayerFar";
    public static float SCENEMIDDLEMOVECOEFFICIENT = 0.3f;
    public static float SCENEFARMOVECOEFFICIENT = 0.1f;
    public static float CONTINUITYDIVISIONONCETIME = 0.2f;
    public static float ELEMENTTRACK_USETIME = 0.2f;
    /// <summary>
    /// 直八联网公共匹配房间参数类型
    /// </summary>
    public static float ROOMBALLVISIBLEPARAM = 0.06f;
    /// <summary>
    /// Vector3 is a struct, so each reader gets its own copy. Mutating that copy leaves this field
    /// unchanged, but assigning a new vector to the field changes it for all later readers.
    /// </summary>
    public static Vector3 NAMEOFFSETINLIVEMODE = new Vector3(0, 1.17f, -0.001f);
    /// <summary>
    /// 房间内每多少时间根据矩形碰撞盒子查找场景内的物体，用于気泡型技能的触发
    /// </summary>
    public static float ROOMBALLCHECKSTAYTHINGSTIME = 0.5f;
    /// <summary>
    /// 房间内每多少时间根据矩形碰撞盒子查找场景内的物体，用于気泡型技能的触发
    /// </summary>
    public static float SPOREPHYSICSTIME = 0.03f;
    public static ushort ACTIVITY_BOX_SLOT = 1000;
    // 舞台上最多显示玩家数量
    public static uint MAX_RESULTPLAYER_NUMBER = 35;
    // 结算界面每个阶梯出现之间的间隔时间
    public static float DELAYTIME_GRADEEFFECT = 1.0f;
    public static float BROADCAST_SPEED = 100.0f;
    // 玩家头像尺寸
    public static uint PICTURE_BIG_SIZE = 256;
    public static uint PICTURE_SAMLL_SIZE = 64;
    //压扁后的缩放值
    public static Vector3 SCALE_PROJECTION_BASEBALL = new Vector3(1, 1, 1);
    public static Vector3 SCALE_PROJECTION_SHENGYI = new Vector3(13, 13, 13);
    public static Vector3 SCALE_PROJECTION_GUAGNGHUAN = new Vector3(1.5f, 1.5f, 1.5f);
    public static Vector3 SCALE_PROJECTION_WAIGUAN = new Vector3(0.8f, 0.8f, 1);
    public static Vector3 SCALE_PROJECTION_WAIGUAN_MODEL = new Vector3(0.6f, 0.6f, 1);
    public static Vector3 SCALE_PROJECTION_BAOZI = new Vector3(1, 1, 1);
    public static Vector3 SCALE_PROJECTION_TUOWEI = new Vector3(1.5f, 1.5f, 1.5f);
    //BoxCollider的默认尺寸
    public static Vector3 SIZE_ELEMENT_BOXCOLLIDER = new Vector3(1, 1, 10);
    /// <summary>
    /// 圣一容器的排序优先级
    /// </summary>
    public static int SHENGYI_CONTAINER_ORDER = 51;
    /// <summary>
    /// 摇杆和鼠标控制的方式，最大移动距离
    /// </summary>
    public static float JOYSTICK_MAX_DISTANCE = 100;
    public static int BALLPOOLSIZE = 10;
    public static float MAXWAITTIME = 60;
    /// <summary>
    /// 留言的分页数量
    /// </summary>
    public static uint NUM_SCROLLSIGMENT = 10;
    /// <summary>
    /// 发送或回复留言的字数上限
    /// </summary>
    public static int LIMIT_SEND_NUM = 100;
    public static int LIMIT_REPLY_NUM = 50;

    public static string REPLY_NAME_COLOR = "324CAEFF";
    public static float SCROLL_DETA = 0.05f;
    public static string MASKWORD_SERVER = "@qqkp@";
	//最大可发表几张图片
	public static int ImageMaxCount = 6;
	//预览界面中图片放大后存在的时间 单位毫秒
	public static int ShowPicTimeInMillisecond = 15000;

    /// <summary>
    /// 团队人数
    /// </summary>
    public static int TeamMemberNum = 4;

    public static bool PointerFaction = true;

    /// <summary>
    /// 皮肤动作key索引
    /// </summary>
    public static Dictionary<eSkinAnimType, string> m_dicSkinAnim = new Dictionary<eSkinAnimType, string>()
    {
        //平静
        {eSkinAnimType.eSkinAnimType_Normal, "ceshistand"},
        //紧张
        {eSkinAnimType.eSkinAnimType_Nervous, "ceshisad"},
        //开心
        {eSkinAnimType.eSkinAnimType_Happy, "ceshihappy"},
        //擦嘴
        {eSkinAnimType.eSkinAnimType_WipeMouth, "ceshihappy"},
        //被吃
        {eSkinAnimType.eSkinAnimType_BeEaten, "ceshisad"},
    };
   

    /// <summary>
    /// Rounds nSec up to whole 600-second blocks. For example, 1200 gives 2, 1201 gives 3 and 0
    /// gives 0.
    /// </summary>
    public static int GetCostOfTime(int nSec)
    {
        int nMin = 600;
        int nCout = nSec / nMin;
        // The remainder adds one extra block for any partial one. Because C# truncates toward
        // zero, a negative input such as -1 also comes out as 1.
        nCout += (nSec % nMin) == 0 ? 0 : 1;
        return nCout;
    }
    /// <summary>
    /// Maps weight linearly onto z: weight 0 gives 1, 250 gives 0.5 and 500 gives 0. Nothing is
    /// clamped, so weights above 500 give negative z.
    /// </summary>
    public static float GetZWithWeight(float uWight)
    {
        float zOrder = 1.0f - uWight/500.0f;
        return zOrder;
    }
    //获取孢子的深度值
    public static float GetSporeZWithWeight()
    {
        // Equals GetZWithWeight(15), because 1 - 15 / 500 = 0.97.
        return 0.97f;
    }
    /// <summary>
    /// Diameter grows with the square root of weight: 40 gives 2 and 1000 gives 10. A negative
    /// weight gives NaN, because Mathf.Sqrt of a negative number is NaN.
    /// </summary>
    public static float ComputeDiameter(float weight)
    {
        return Mathf.Sqrt(weight / 10);
    }
    /// <summary>
    /// 计算合球CD值
    /// </summary>
    /// <param name="weigth"></param>
    /// <returns></returns>
    public static float ComputeMergeCD(float weight)
    {
        // Half the square root of weight, but never below MIN_MERGE_CD. With the default of 10,
        // weight 900 gives 15, and any weight up to 400 gives 10.
        return Mathf.Max(Mathf.Sqrt(weight) / 2
        ,MIN_MERGE_CD);
    }


    /// <summary>
    /// Equal weights never qualify. With the default rate of 1.25, weight 100 can eat weight 80 (80
    /// × 1.25 = 100) but not weight 81 (81 × 1.25 = 101.25).
    /// </summary>
    public static bool CanEatBall(float fWeight, float fTargetWeight)
    {
        return fWeight >= fTargetWeight * EAT_BALL_RATE;
    }

    /// <summary>
    /// The result is a constant 0.5 plus a part that decays exponentially with weight and is scaled
    /// by fOperate and a per-band top speed. So fOperate 0 leaves only the 0.5 floor.
    /// </summary>
    public static float ComputeBallSpeed(float nWeight, float fOperate)// 移动速度计算公式，速度单位为匀速时每帧移动距离
    {
        float coefficien = 0.9995f;
        float maxSpeed = 6f;

        // Each weight band pairs its decay factor with its top speed so that the bands nearly
        // join. At 800 the first band gives 0.999^800 × 10 ≈ 4.49, and at 801 the second gives
        // 0.9997^801 × 5.71 ≈ 4.49. At 4990 the second band gives about 1.277, and at 4991 the
        // third gives about 1.278.
        if (nWeight <= 800)
        {
            coefficien = 0.999f;
            maxSpeed = 10;
        }
        else if (nWeight <= 4990)
        {
            coefficien = 0.9997f;
            maxSpeed = 5.71f;
        }
        else
        {
            coefficien = 0.99995f;
            maxSpeed = 1.64f;
        }
        // The exponent is the raw weight, so Mathf.Pow shrinks quickly as weight grows. Weight 0
        // gives 0.5 + 10 × fOperate.
        return 0.5f + Mathf.Pow(coefficien, nWeight) * fOperate * maxSpeed;
    }
    /// <summary>
    /// 设置obj层级
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="strLayer"></param>
    public static void SetObjsLayer(GameObject obj, string strLayer)
    {
        // Sets this object first and then recurses depth-first into every child, so the whole
        // hierarchy under obj ends up on the same layer.
        obj.layer = LayerMask.NameToLayer(strLayer);
        for (int i = 0; i < obj.transform.childCount; ++i)
        {
            SetObjsLayer(obj.transform.GetChild(i).gameObject, strLayer);
        }
    }
    /// <summary>
    /// 屏蔽字过滤
    /// </summary>
    /// <param name="strSource"></param>
    /// <returns></returns>
    public static string RepMaskChar(string strSource)
    {
        // A null or empty input returns string.Empty rather than null.
        string strRes = string.Empty;
        if (string.IsNullOrEmpty(strSource))
        {
            return strRes;
        }
        
        // The masking table is fetched again on every call.
        Dictionary<int, Protomaskingword> dicMaskWord = Singleton<ProtoManager>.instance.ProtoMaskwordTable.get();
        strRes = strSource;
        // Each listed word is replaced in full by a single "*", which changes the text's length.
        // Replacements run one after another in dictionary order, so the output of an earlier
        // replacement is what later words are matched against. Matching is case-sensitive.
        foreach (KeyValuePair<int, Protomaskingword> kvp in dicMaskWord)
        {
            if (strRes.Contains(kvp.Value.word))
            {
                strRes = strRes.Replace(kvp.Value.word, "*");
            }
        }
        
        return strRes;
    }
    /// <summary>
    /// UI的调整
    /// 可选参数：移动平台UI屏幕显示比例的问题（移动端的UI超出客户端窗口4:3的部分的顶部和底部区域）
    /// </summary>
    /// <param name="tf">需要调整大小的UI控件</param>
    public static void UIScreenReset(Transform tf)
    {
        // Keeps the canvas width at the 1920 design width and sets its height to 1920 × screen
        // height / screen width. A 1920×1080 screen gives 1080, and a 4:3 screen such as 2048×1536
        // gives 1440.
        float design_width = 1920;
        float real_width = 0;
        float real_height = 0;

        real_width = Screen.width;
        real_height = Screen.height;

        //调整画布高度，统一UI比例
        RectTransform canvTrans = tf.GetComponent<RectTransform>();
        // Only the y component is replaced; the x size is left as it was. tf must carry a
        // RectTransform.
        Vector2 sizeDelta = canvTrans.sizeDelta;
        //ipad设备是4:3
        sizeDelta.y = design_width * real_height / real_width;

        canvTrans.sizeDelta = sizeDelta;
    }
    /// <summary>
    /// 时间戳转成 时间
    /// </summary>
    /// <param name="uTime"></param>
    /// <returns></returns>
    public static string GetDateTime(ulong uTime)
    {
        string strRes = string.Empty;
        // Converts the Unix epoch to local time first and then adds uTime seconds. The result is
        // local wall-clock time formatted as year/month/day with a 24-hour clock. A uTime too
        // large for DateTime makes AddSeconds throw ArgumentOutOfRangeException.
        strRes = ((TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))).AddSeconds((double)uTime)).ToString("yyyy/MM/dd HH:mm:ss");

        return strRes;
    }
    /// <summary>
    /// 玩家自己头像名称
    /// </summary>
    /// <param name="uPlayerID"></param>
    /// <returns></returns>
    public static string GetHeadIconName(ulong uPlayerID)
    {
        // A player ID of 42 gives "Head_42.png".
        return "Head_" + uPlayerID + ".png";
    }
  
    /// <summary>
    /// 去除(Instance) 神马的
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string NameSpitInstance(string str)
    {
        // Unity appends " (Instance)" to the names of instantiated copies of assets such as
        // materials; this removes that suffix and everything after it, so "Ball (Instance)"
        // becomes "Ball". A match at index 0 fails the ix > 0 test, and the name is returned
        // unchanged.
        int ix = str.IndexOf(" (Instance)");
        if (ix > 0)
        {
            return str.Substring(0, ix);
        }
        return str;
    }
    /// <summary>
    /// 玩家状态编码
    /// </summary>
    /// <param name="uID"></param>
    /// <param name="listData"></param>
    /// <returns></returns>
    public static string EncodePlayerState(ushort uID,List<uint> listData)
    {
        // Any state other than eUserState_Ball returns this default text. For the ball state,
        // listData[0] is read as the timestamp of the last match, so the list must hold at least
        // one element.
        string strRes = "未知";

        if(uID == (ushort)eUserState.eUserState_Ball)
        {
            
            uint tiem = listData[0];
            // A timestamp ahead of the server clock is reported as a match just played, and the
            // subtraction below runs only when the timestamp is not ahead.
            if(TimeSynchronization.ServerTimestamp < tiem)
            {
                strRes = "刚刚进行了一场比赛";
                return strRes;
            }
            ulong uTime = TimeSynchronization.ServerTimestamp - tiem;
            
            // The tests are strict and run from the largest unit down, and the count uses integer
            // division. Exactly 60 seconds still reads as "just now", 61 gives 1 minute, and
            // 277,200 seconds (3 days 5 hours) gives 3 days.
            if(uTime > Q_Month)
            {
                strRes = string.Format("{0:d}个月之前进行了一场比赛",uTime/Q_Month);
            }
            else if(uTime > Q_Days)
            {
                strRes = string.Format("{0:d}天之前进行了一场比赛", uTime / Q_Days);
            }
            else if (uTime > Q_Hour)
            {
                strRes = string.Format("{0:d}个小时之前进行了一场比赛", uTime / Q_Hour);
            }
            else if (uTime > Q_Min)
            {
                strRes = string.Format("{0:d}分钟之前进行了一场比赛", uTime / Q_Min);
            }
            else
            {
                strRes = "刚刚进行了一场比赛";
            }
        }

        return strRes;
    }
    /// <summary>
    /// 获取充值渠道
    /// </summary>
    /// <param name="strCID"></param>
    /// <returns></returns>
    public static string GetChannelPayType(string strCID)
    {
        // String equality here is null-safe: "23" maps to "7", and any other value, including
        // null, maps to "0".
        if (strCID == "23")
        {
            return "7";
        }
        return "0";
    }
    /// <summary>
    /// 获取版本号
    /// </summary>
    /// <returns></returns>
    public static string GetAppVersion()
    {
        // Returns whatever AndroidInterface.GetVersionName reports; nothing is cached here.
        return AndroidInterface.GetVersionName();
    }
}

//C2S登录协议上传key
public class LoginC2SKV{
	/// <summary>
	/// Key numbers repeat across these key classes: 2001 appears here, in ClientVersion and in
	/// RoomDataValueS2CKV, and 4001 appears here and in TeamDataC2SKV. A key's meaning therefore
	/// depends on the class and message it is used with.
	/// </summary>
	public const int KEY_CLIENT_LOGIN_TYPE = 2001;
	//是否使用QUickSDK登录 0 没使用，1使用
	public const int CLIENT_LOING_USE_QUICKSDK=2002;
	//设备唯一标识
	public const int KEY_CLIENT_UNIQUENESS = 5001;
	//平台登录key
	public const int KEY_PLATFORM_ACCOUNT = 5005;
	//平台登录密码
	public const int KEY_PLATFORM_PASSWD = 5006;
	//设备唯一标识
	public const int KEY_CLIENT_MAC = 5007;
	//wegame登录认证
	public const int KEY_SDK_AUTH_JSON = 5008;
	//登录唯一不犯token
	public const int KEY_CLIENT_LOGIN_QUEUEID = 3001;
	//登陆频率限制服务器时间
	public const int KEY_CLIENT_LOGIN_TIME = 4001;
	//QuickSDK渠道验证token
	public const int CLIENT_LOGIN_QUICKSDK_TOKEN=5010;
	//QuickSDK渠道的用户ID
	public const int CLIENT_LOGIN_QUICKSDK_UID=5012;
	//QuickSDK渠道 要登录的第三方平台
	public const int CLIENT_LOGIN_THIRDPLAT_NAME=5013;
	//第三方平台的类型号
	public const int CLIENT_LOGIN_THIRDPLAT_CHANNEL=5019;

}

//组队数据上传参数
public class TeamDataC2SKV
{
    //队伍ID
    public const int CLIENT_TEAM_ID = 4001;
}
//版本更新
public class ClientVersion
{
    public const int CLIENT_NEW_VERSION = 2001;
}

/// <summary>
/// 技能值
/// </summary>
public class SkillValueS2CKV
{
    /// <summary>
    /// These names match two constants in RoomDataValueS2CKV but carry different numbers (3002/3003
    /// versus 12001/12002), so the class qualifier decides which value is sent or read.
    /// </summary>
    public const int KEY_ATTR_HIDING_WEAKEN = 3002;
    public const int KEY_ATTR_ADD_SPEED = 3003;
}

/// <summary>
/// 公告请求返回参数KV
/// </summary>
public class NoticeValueS2CKV
{
    /// <summary>
    /// 字符串类型的公告数据
    /// </summary>
    public const int KV_SYSTEM_STRING = 5002;
}

/// <summary>
/// 房间数据类
/// </summary>
public class RoomDataValueS2CKV
{
    /// <summary>
    /// 隐身状态特有
    /// </summary>
    public const int KEY_ATTR_HIDING = 1001;
    /// <summary>
    /// 活命
    /// </summary>
    public const int KEY_ATTR_LIFES = 2001;
    //剩余时间
    public const int KEY_ATTR_LIFETIME = 3001;
    /// <summary>
    /// 隐身状态下总量衰减参数
    /// </summary>
    public const int KEY_ATTR_HIDING_WEAKEN = 12001;
    /// <summary>
    /// 加速的速率
    /// </summary>
    public const int KEY_ATTR_ADD_SPEED = 12002;
}

/// <summary>
/// A plain mutable holder with no behaviour; every field starts at zero.
/// </summary>
public class PosChase
{
    public float fX = 0;
    public float fY = 0;
    public float usedTime = 0;
}
/// <summary>
/// 单场游戏数据类
/// </summary>
public class GameInfoData
{
    //大乱斗，存活
    public ushort uType = 1;
    //游戏次数
    public uint uTimes = 0;
    //MVP次数
    public uint uMVP = 0;
    //吃玩家
    public uint uEatNum = 0;
    //吃怪兽
    public uint uEatRole = 0;
    //最大重量
    public uint uMaxWeight = 0;
}

public class HornoData
{
    public ushort uMatchID = 0;
    public ushort uGradeID = 0;
    public ushort uStar = 0;
}

/// <summary>
/// The string fields start as empty strings rather than null, and uType defaults to 1, as in
/// GameInfoData.
/// </summary>
public class LogResult
{
    public ulong uPlayerID = 0;
    public string strGameID = string.Empty;
    public ushort uRank = 0;
    public ushort uIcon = 0;
    public string strName = string.Empty;
    public string strAccount = string.Empty;
    public string strArea = string.Empty;
    public uint uWeight = 0;
    public uint uMoney = 0;
    public uint uGametime = 0;
    public ushort uType = 1;
    public ushort uEat= 0;
    public ushort uEatPlayer = 0;
}

/// <summary>
/// The string fields start as empty strings rather than null, so unset fields can be concatenated
/// or compared without null checks.
/// </summary>
public class ChargeOrder
{
    public string orderid = string.Empty;//订单号
    public ushort chargeid = 0;//充值配置ID
    public ushort money = 0;//充值金额
    public ushort gold = 0;//金币数量
    public ushort gift_gold = 0;//金币赠送
    public string chargetime = string.Empty;//有效时长
    public string platformid = string.Empty;//平台ID
    public string chargeurl = string.Empty;//充值地址
}


public class DefaultData
{
    //认证key
    public const int DEFAULT_AUTH_KEY = 6;
    /// <summary>
    /// 充值key
    /// </summary>
    public const int DEFAULT_CHARGE_KEY = 7;
    /// <summary>
    /// 隐身状态下每秒总量衰减系数
    /// </summary>
    public const int DEFAULT_HIDESTATE_WEIGHT_ATTENUATION = 8;

    //兑换key
    public const int DEFAULT_EXCHANGE_KEY = 12;

    //荣耀key
    public const int DEFAULT_HONOR_KEY = 13;
    /////第三方账号登陆/////
    public const int DEFAULT_OTHERLOGIN = 14;
    ///////在线礼包KEY//////
    public const int DEFAULT_SPECIALBOX = 18;
    ///////消防队KEY//////
    public const int DEFAULT_FIREHALL_KEY = 20;

    //////分享key/////////
    public const int DEFAULT_INVITESHARE_KEY = 22;

    //////组队赛key/////////
    public const int DEFAULT_GROUPWAR_KEY = 23;

    //////魅力值key/////////
    public const int DEFAULT_CHARMACTIVTY_KEY = 26;
}
/// <summary>
/// 展示的物品数据类
/// </summary>
public class ShowItem
{
    public int nID = 0;
    public int nNum = 0;
    public bool bExchange = false;
    public uint nMoney = 0;
    /// <summary>
    /// The enum member is cast to uint, so the field's default follows any renumbering of
    /// eMoneyType.
    /// </summary>
    public uint nMoneyType = (uint)eMoneyType.eMoneyType_Hy;
}
/// <summary>
/// 每个阶梯中变化数据
/// </summary>
public class GradeChangeData
{
    //原阶梯
    public ushort origrade = 0;
    //现阶梯
    public ushort crugrade = 0;
    //原星级
    public ushort oritstar = 0;
    //现星级
    public ushort curstar = 0;
}
/// <summary>
/// 事件统计时的id
/// </summary>
public class LogEventID
{
    // App
    public const string LogEventID_ApplicationFocus = "ApplicationFocus";

    //游戏状态事件
    public const string LogEventID_GameStateAwake = "GameStateAwake";
    public const string LogEventID_ChangeGameState = "ChangeGameState";
    public const string LogEventID_GameStateStart = "GameStateStart";

    //ResDownMgr
    //抽取资源
    public const string LogEventID_ResDownMgrCheckExtract = "CheckExtract";
    /// <summary>
    /// Several event string values drop the ResDownMgr prefix of their constant names, and
    /// ResDownMgrUpdateResource sends "CheckUpdate". To find an event in logged data, search for
    /// its value rather than its name.
    /// </summary>
    public const string LogEventID_ResDownMgrRealExtractRes = "RealExtractRes";

    //资源更新
    public const string LogEventID_ResDownMgrUpdateResource = "CheckUpdate";
    //公告
    public const string LogEventID_ResDownMgrDownNoticeFile = "DownNoticeFile";
    public const string LogEventID_ResDownMgrDownNoticeFileOK = "DownNoticeFileOk";
    public const string LogEventID_ResDownMgrDownNoticeJsonData = "NoticeJsonData";
    //资源列表
    //资源下载
    public const string LogEventID_ResDownMgrDownFileList = "DownFileList";
    public const string LogEventID_ResDownMgrDownFileListOK = "DownFileListOK";
    public const string LogEventID_ResDownMgrDownCheckDownFileInfo = "CheckDownFileInfo";
    public const string LogEventID_ResDownMgrDownAllFileBegin = "DownAllFileBegin";
    public const string LogEventID_ResDownMgrDownAllFileOK = "DownAllFileOK";


    //ResLoadMgr
    public const string LogEventID_ResLoadMgrInit = "LoadInit";
    public const string LogEventID_ResLoadMgrInitOK = "LoadInitOK";

    //RebuildHttpOK
    public const string LogEventID_RebuildHttpOK = "RebuildHttpOK";

    //Config
    public const string LogEventID_ConfigOK = "ConfigOK";

    //Focus
    public const string LogEventID_FocusInitOk = "FocusInitOk";

    //ProtoManager
    public const string LogEventID_ProtoInitOk = "ProtoInitOk";

    //UI,预加载列表
    public const string LogEventID_UIOK = "UIOK";

    //UIElementManager
    public const string LogEventID_ElementInitOK = "ElementInitOK";

    //PhysicMaterials
    public const string LogEventID_PhysicMaterialsInitOK = "PhysicMaterialsInitOK";

    //NoticeInitOK
    public const string LogEventID_NoticeInitOK = "NoticeInitOK";

    //账号相关配置
    public const string LogEventID_AccountInfoOK = "AccountInfoOK";

    //ItemBase & Item
    public const string LogEventID_BulletinInitOK = "BulletinInitOK";

    //BaiduIf
    public const string LogEventID_ThirdInterFaceInitOK = "ThirdInterFaceInitOK";

    //ItemsInit
    public const string LogEventID_ItemsInitOK = "ItemsInitOK";

    //所有初始化完成，公告界面第一次显示
    public const string LogEventID_ServerNoticePanelEnable = "ServerNoticePanelEnable";
}

public class BD_ProductMap
{
    /// <summary>
    /// Built once when the class is first used. Because it is private, GetCountPointID is the only
    /// way to read it.
    /// </summary>
    private static Dictionary<string, string> m_dicPro = new Dictionary<string, string>
    {
	    {"mivenix.xxballmove_1","28721"},
	    {"mivenix.xxballmove_2","28722"},
	    {"mivenix.xxballmove_3","28723"},
	    {"mivenix.xxballmove_4","28724"},
	    {"mivenix.xxballmove_5","28725"},
		{"mivenix.xxballmove_6","28726"}
    };

    /// <summary>
    /// Returns the mapped ID, or string.Empty for an unknown key. A null key makes ContainsKey
    /// throw ArgumentNullException.
    /// </summary>
    public static string GetCountPointID(string strID)
    {
        if (m_dicPro.ContainsKey(strID))
        {
            return m_dicPro[strID];
        }
        return string.Empty;
    }
}

/// <summary>
/// Only ReadLine is overridden. The base TextReader Read and Peek return -1, so callers must read
/// this table line by line.
/// </summary>
public class DataTabelReader : TextReader
{
    bool m_bEncryption = false;
    string[] allLine;
    int index;
    char[] splitString = new char[] { '\n' };
    /// <summary>
    /// The params array shadows the field of the same name. When no separators are passed, the
    /// default '\n' is kept. Because splitting on '\n' alone leaves any '\r' of a CRLF file at the
    /// end of each line, and passing several characters splits on any one of them.
    /// </summary>
    public DataTabelReader(string fileName, params char[] splitString)
    {
        if (splitString.Length != 0)
            this.splitString = splitString;

        // The whole table is loaded and split here in the constructor, so every later ReadLine
        // call only indexes the array.
        Initialize(fileName);
    }
    private void Initialize(string fileName)
    {
        AssetBundle ab = null;
        if (m_bEncryption)
        {
        }
        else
        {
            // A new asset bundle is created from ConfigMgr's bytes each time a reader is
            // constructed.
            ab = AssetBundle.LoadFromMemory(ConfigMgr.Instance().GetConfigMember());
        }

        string content = ((TextAsset)ab.LoadAsset(fileName)).ToString();

        allLine = content.Split(splitString);
        // The text has already been copied into allLine by Split, so unloading the bundle along
        // with its loaded assets leaves the lines intact.
        ab.Unload(true);

        content = null;
        ab = null;
    }

    /// <summary>
    /// Hands out lines in order and returns null once the array is used up. It also returns null
    /// for an empty entry, such as a blank line or the trailing "" left by a final '\n', yet still
    /// advances the index. So "a\n\nb" reads as "a", null, "b", and a loop that stops at the first
    /// null misses every line after a blank one.
    /// </summary>
    public override string ReadLine()
    {
        if (allLine == null) return null;
        if (index == allLine.Length) return null;
        string value = allLine[index];
        index++;

        if (string.IsNullOrEmpty(value))
            return null;
        return value;
    }
}

/// <summary>
/// One captured log entry: the message, its stack trace, its Unity LogType and a time already
/// formatted as a string.
/// </summary>
public class LogInfo
{
    public LogType lt;
    public string str;
    public string stackTrace;
    public string time;
}
