/*
 * Runs the in-match HUD as a single scene-wide instance: Awake caches every child widget by path
 * and hides the panel, and SetEnable(true) then configures it for the current room type and starts
 * repeating in-room timers that poll RoomPlayerMgr for rankings, weight, lives and the room clock.
 * Pointer events on the panel drive a floating joystick that converts drag offsets into movement
 * force on the main player, while skill, split and spit buttons call straight into MainRoomPlayer.
 * External message handlers push red-envelope countdowns, rewards, notices, latency and voice-talk
 * events in through the public methods. Timer ids kept in fields let a restarted countdown replace
 * its previous timer; zero means no timer is held.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



/// <summary>
/// 游戏界面
/// </summary>
public class GamePanel : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// Chooses, once a red-envelope reward's opening effect completes, whether the large notice
    /// shows the local player's banner (true) or another player's (false).
    /// </summary>
    bool isShowSelf = true;
    /// <summary>
    /// Cleared by HongBaoNotice so the small envelope animation is skipped for a reward that gets
    /// the large banner; set back to true afterwards by GetHongBao or PlayBigHongBaoEffect.
    /// </summary>
    bool isShowSmallHongBao = true;
    private static GamePanel m_instance = null;
    private RectTransform m_tfJoystick;
    private RectTransform m_tfJoystickBar;
    /// <summary>
    /// Last offset sent to the main player as force; OnDrag compares against it so SetForce runs
    /// only when the direction or length actually changes.
    /// </summary>
    private Vector2 m_originalOffset = Vector2.zero;
    private Text m_textRoomLeftTime;
    private Text m_textWeight; //体重
    private Text m_textWeightDescribe; //体重:或者豆子
    private Transform m_tfGameNotice;
    private Text m_textGameNotice; //游戏弹幕提示

    private Transform m_tfHongBaoNotice;
    private Text m_textHongBaoNotice; //红包弹幕提示,排行榜
    Animation aniBigHongBao;

    private Transform m_tfHongBaoNoticeNormal;
    private Text m_textHongBaoNoticeNormal; //红包弹幕提示,v红包

    private Transform m_tfHongBaoOther;
    private Text m_textHongBaoOther; //别人的红包弹幕

    /// <summary>
    /// One leaderboard row: its root, the name text, and the Xin child with its count text, which
    /// shows lives. Team-rank rows fill only the first two fields.
    /// </summary>
    private class Entries
    {
        public Transform m_transform;
        public Text m_text;

        public Transform m_tfXin;
        public Text m_textXinShu;
    }

    private List<Entries> m_listRankEntries = new List<Entries>();

    private Transform m_parentSelfHp;
    private Text m_textSelfHp;
    private Transform m_tfRrank;

    private Transform m_tfHongBao;
    private Text m_textHongBaoTime;
    private Text m_textTotalHongBao;
    /// <summary>
    /// Remaining room time in milliseconds, set by SetRoomTime and counted down by one second per
    /// RefreshRoomLeftTime tick.
    /// </summary>
    private uint m_uRoomTime;
    /// <summary>
    /// Remaining red-envelope countdown in milliseconds, counted down by TickHongBao.
    /// </summary>
    private uint m_uHongBaoLeftTime;
    private int m_nTimerForHongBao = 0;
    private int m_nTimerRoom = 0;
    private int m_nTimerNotice = 0;
    private int m_nTimerHongBaoNotice = 0;
    private List<Entries> m_listFactionRank = new List<Entries>();

    private Transform m_tfTalkFlag;
    /// <summary>
    /// Seconds left in the local player's own voice message, counted down by OnTalkTimer.
    /// </summary>
    private int m_nTalkTime = 0;
    private int m_nTimerID = 0;

    private Vector2 m_originalLocalPointerPosition;
    private Vector2 m_currentLocalPosinterPosition;
    /// <summary>
    /// Pointer-down position and time, kept so OnPointerUp can tell a short tap from a drag.
    /// </summary>
    private Vector2 m_fingerDownPosition;
    private float m_fFingerDownTime;

    private Text m_textMathNum;
    private Text m_textSelfRank;
    private Text m_textSelfName;

    private Transform m_tfFactionRank;

    /// <summary>
    /// Id of the player whose voice message the receive button will play, set by ReceiveTalkData.
    /// </summary>
    private ulong m_nReceiveTalkPlayer = 0;

    private Button m_btnStartTalk;
    private Text m_textLeftTime;
    private Button m_btnReceiveTalk;
    private Text m_textReceiveName;

    private Transform m_tfActiveSkill;
    private UISkill m_uiSkillExtend;
    private UISwitchSkill m_uiSwitchSkill;

    //延时
    private Image m_imageRoomDelay;
    private Text m_textRoomDelay;
    private Transform m_tfDelay1;
    private Transform m_tfDelay2;
    private Transform m_tfDelay3;

    //喷孢子
    private PressButton m_pbtnSpit;
    private ButtonExp m_btnSpit;

    //网络状况标志
    private Transform m_tfNetType0;
    private Transform m_tfNetType1;
    private Transform m_tfNetType2;

    private Transform m_tfRecordFeedback;
    private List<Transform> m_listFeedbackFlag = new List<Transform>();

    /// <summary>
    /// Set by either notice method to request a large banner for the next reward; GetHongBao's
    /// effect callback consumes it and clears it.
    /// </summary>
    bool isDaHongBao;

    /// <summary>
    /// Per-refresh snapshot of one room player, so sorting works on copied values rather than live
    /// player objects.
    /// </summary>
    class RoleInfo
    {
        public ulong playerID;
        public float weight;
        public string name;
        public ushort factionid;
        public ushort lifes;
    }
    /// <summary>
    /// Reused buffer for RefreshRank; cleared and refilled every refresh to avoid allocating a new
    /// list each time.
    /// </summary>
    List<GamePanel.RoleInfo> m_listTempRoleInfos = new List<RoleInfo>();

    private Animator m_hbAnimator;

    private Text m_textHongBaoBi;

    public static GamePanel Instance()
    {
        return GamePanel.m_instance;
    }

    /// <summary>
    /// Must run before any other script calls Instance(), since the static reference is assigned
    /// here. Every Find path below has to exist in the prefab; most are dereferenced without a null
    /// check, so a renamed child throws here.
    /// </summary>
    void Awake()
    {

        GamePanel.m_instance = this;

        this.m_tfJoystick = this.transform.Find("Joystick") as RectTransform;
        this.m_tfJoystickBar = this.transform.Find("Joystick/JoystickBar") as RectTransform;
        this.m_tfJoystick.gameObject.SetActive(false);

        this.m_textRoomLeftTime = this.transform.Find("LeftTime").GetComponent<Text>();

        this.m_tfTalkFlag = this.transform.Find("ButtonTalk/Flag");
        this.m_tfTalkFlag.gameObject.SetActive(false);


        Transform tf = this.transform.Find("MemberPointerComponent");
        m_teamPointer = tf.gameObject.AddComponent<MemberPointerComponent>();

        this.m_tfActiveSkill = this.transform.Find("Skills/ActiveSkills");
        Transform tfSkill = this.m_tfActiveSkill.Find("Extend");
        this.m_uiSkillExtend = tfSkill.gameObject.AddComponent<UISkill>();
        this.m_uiSkillExtend.SetEnable(false);
        Transform tfSwitchSkill = this.m_tfActiveSkill.Find("SwithSkill");
        this.m_uiSwitchSkill = tfSwitchSkill.gameObject.AddComponent<UISwitchSkill>();
        this.m_uiSwitchSkill.SetEnable(false);
        this.m_tfActiveSkill.gameObject.SetActive(false);

        ButtonExp btnDivision = this.transform.Find("Skills/Division").GetComponent<ButtonExp>();
        btnDivision.OnClickExp.AddListener(OnDivision);
        this.m_btnSpit = this.transform.Find("Skills/Spit").GetComponent<ButtonExp>();
        this.m_btnSpit.OnClickExp.AddListener(OnSpit);
        this.m_pbtnSpit = this.m_btnSpit.gameObject.GetComponent<PressButton>();
        this.m_pbtnSpit.onTrigger.AddListener(this.OnContinuitySpit);
        this.m_pbtnSpit.OneceActionTime = GameDefine.CONTINUITYDIVISIONONCETIME;

        this.m_btnStartTalk = this.transform.Find("ButtonTalk").GetComponent<Button>();
        this.m_btnStartTalk.onClick.AddListener(
            () =>
            {
                if (AccountInfoMgr.Instance().IsCanVoice())
                {
                    ServerMsgMgr.Instance().RequestStartTalk();
                }
            });

        this.m_textLeftTime = this.transform.Find("ButtonTalk/Text").GetComponent<Text>();
        this.m_btnReceiveTalk = this.transform.Find("ButtonReceive").GetComponent<Button>();
        this.m_btnReceiveTalk.onClick.AddListener(this.OnReceiveTalk);
        this.m_textReceiveName = this.transform.Find("ButtonReceive/Text").GetComponent<Text>();

        this.m_textWeightDescribe = this.transform.Find("Weightbg/Text").GetComponent<Text>();

        this.m_textWeight = this.transform.Find("Weight").GetComponent<Text>();
        //排行榜
        this.m_tfRrank = this.transform.Find("Rank");
        // The leaderboard prefab is expected to have exactly ten rows, Entries0 through Entries9;
        // RefreshRank writes into these same ten indices.
        for (int i = 0; i < 10; ++i)
        {
            Entries temp = new Entries();
            temp.m_transform = this.transform.Find("Rank/Entries" + i);
            temp.m_text = this.transform.Find("Rank/Entries" + i + "/Text").GetComponent<Text>();

            temp.m_tfXin = this.transform.Find("Rank/Entries" + i + "/Xin");
            temp.m_textXinShu = this.transform.Find("Rank/Entries" + i + "/Xin/Text").GetComponent<Text>();
            temp.m_tfXin.gameObject.SetActive(false);

            temp.m_transform.gameObject.SetActive(false);
            this.m_listRankEntries.Add(temp);
        }
        m_parentSelfHp = this.transform.Find("Rank/EntriesSelf/Xin").transform;
        m_textSelfHp = this.transform.Find("Rank/EntriesSelf/Xin/Text").GetComponent<Text>();
        m_parentSelfHp.gameObject.SetActive(false);
        this.m_textSelfRank = this.transform.FindChild("Rank/EntriesSelf/TextNUM").GetComponent<Text>();
        this.m_textSelfRank.text = string.Empty;
        this.m_textSelfName = this.transform.FindChild("Rank/EntriesSelf/Text").GetComponent<Text>();

        this.m_textMathNum = this.transform.FindChild("Rank/MatchInfo/TextNUM").GetComponent<Text>();
        this.m_textMathNum.text = "0";

        // The panel starts hidden; it is shown through SetEnable(true), which also runs
        // InitShowData. The rest of Awake still runs after this call because it is plain method
        // code.
        this.gameObject.SetActive(false);


        // Latency and network widgets are looked up with null checks, so a prefab without them
        // still loads.
        Transform tfRoomDelay = this.transform.Find("RoomDelay");
        if (tfRoomDelay != null)
        {
            m_imageRoomDelay = tfRoomDelay.GetComponent<Image>();
            Transform tfText = tfRoomDelay.Find("Text");
            if (tfText != null)
            {
                m_textRoomDelay = tfText.GetComponent<Text>();
            }
            this.m_tfDelay1 = tfRoomDelay.Find("Delay_1");
            this.m_tfDelay2 = tfRoomDelay.Find("Delay_2");
            this.m_tfDelay3 = tfRoomDelay.Find("Delay_3");
            this.m_tfDelay3.gameObject.SetActive(false);
            this.m_tfDelay2.gameObject.SetActive(false);
            this.m_tfDelay1.gameObject.SetActive(false);
        }

        Transform tfNetType = this.transform.Find("NetType");
        if (tfNetType != null)
        {
            this.m_tfNetType0 = tfNetType.Find("Type0");
            this.m_tfNetType1 = tfNetType.Find("Type1");
            this.m_tfNetType2 = tfNetType.Find("Type2");
            this.m_tfNetType0.gameObject.SetActive(false);
            this.m_tfNetType1.gameObject.SetActive(false);
            this.m_tfNetType2.gameObject.SetActive(false);
        }

        //红包
        this.m_tfHongBao = this.transform.Find("HongBao");
        this.m_textHongBaoTime = this.transform.Find("HongBao/hb/Text").GetComponent<Text>();
        this.m_textTotalHongBao = this.transform.Find("HongBao/Total").GetComponent<Text>();
        this.m_hbAnimator = this.transform.Find("HongBao/hb").GetComponent<Animator>();
        this.m_textHongBaoBi = this.transform.Find("HongBao/hb/HongBaoBi").GetComponent<Text>();

        this.m_tfFactionRank = this.transform.FindChild("TeamRank");
        // The team leaderboard also expects ten rows, TeamRank/Entries0 to Entries9, matching the
        // loop bound in RefreshForcesRank.
        for (int i = 0; i < 10; ++i)
        {
            Entries temp = new Entries();
            temp.m_transform = this.transform.Find("TeamRank/Entries" + i);
            temp.m_text = this.transform.Find("TeamRank/Entries" + i + "/Text").GetComponent<Text>();
            temp.m_transform.gameObject.SetActive(false);
            this.m_listFactionRank.Add(temp);
        }

        //反馈
        this.m_tfRecordFeedback = this.transform.Find("RecordFeedback");
        // Five feedback flags, indexed 0 to 4, which OnRecordFeedback lights as a level bar.
        for (int i = 0; i < 5; ++i)
        {
            Transform tf1 = this.m_tfRecordFeedback.FindChild("Flag" + i);
            this.m_listFeedbackFlag.Add(tf1);
        }
        this.m_tfRecordFeedback.gameObject.SetActive(false);

        //设置按钮
        Button btnSet = this.transform.Find("ButtonSet").GetComponent<Button>();
        btnSet.onClick.AddListener(
            () =>
            {
                InnerSetPanel.Instance().SetEnable(true);
            });

        //游戏弹幕
        this.m_tfGameNotice = this.transform.Find("Notice");
        this.m_textGameNotice = this.m_tfGameNotice.Find("Text").GetComponent<Text>();
        this.m_tfGameNotice.gameObject.SetActive(false);

        //红包弹幕
        this.m_tfHongBaoNotice = this.transform.Find("HongBaoNotice");
        this.aniBigHongBao = this.m_tfHongBaoNotice.GetComponent<Animation>();
        this.m_textHongBaoNotice = this.m_tfHongBaoNotice.Find("Text").GetComponent<Text>();
        this.m_tfHongBaoNotice.gameObject.SetActive(false);

        //别人的红包弹幕
        this.m_tfHongBaoOther = this.transform.Find("HongBaoOtherShow");
        this.m_textHongBaoOther = this.m_tfHongBaoOther.Find("Text").GetComponent<Text>();
        this.m_tfHongBaoOther.gameObject.SetActive(false);


        //红包弹幕小
        this.m_tfHongBaoNoticeNormal = this.transform.Find("HongBaoXiao");
        this.m_textHongBaoNoticeNormal = this.m_tfHongBaoNoticeNormal.Find("zhengti/Text").GetComponent<Text>();
    }
    Color m_lastColor;
    /// <summary>
    /// Assigning a blank Color first and then the detected color makes Graphic.color's setter see a
    /// real change, because that setter ignores an unchanged value. The text is therefore marked
    /// for rebuild with its new color even if the earlier change did not pass through the setter.
    /// </summary>
    void LateUpdate()
    {
        if (m_textHongBaoNotice.color != m_lastColor)
        {
            m_lastColor = m_textHongBaoNotice.color;
            m_textHongBaoNotice.color = new Color();
            m_textHongBaoNotice.color = m_lastColor;
        }
    }
	
	void Start()
    {
        // Caches the notice color here so the first LateUpdate does not treat the prefab's color
        // as a change.
        GameDefine.UIScreenReset(this.transform);
        m_lastColor = m_textHongBaoNotice.color;
    }

    //设置网络连接类型
    public void SetNetType(short sType)
    {
        // All three indicators are hidden first, so a value outside 0 to 2 leaves none visible.
        // InitShowData passes Application.internetReachability, whose values are NotReachable = 0,
        // carrier data = 1 and local network = 2.
        this.m_tfNetType0.gameObject.SetActive(false);
        this.m_tfNetType1.gameObject.SetActive(false);
        this.m_tfNetType2.gameObject.SetActive(false);

        switch (sType)
        {
            case 0:
                this.m_tfNetType0.gameObject.SetActive(true);
                break;
            case 1:
                this.m_tfNetType1.gameObject.SetActive(true);
                break;
            case 2:
                this.m_tfNetType2.gameObject.SetActive(true);
                break;
        }
    }

    //主角技能设置
    private void InitSkillData()
    {
        // Chooses which skill widget to show from the skill's releasetype: 0 shows the cooldown
        // widget UISkill, 1 shows the switch widget UISwitchSkill, and a missing player, a missing
        // skill or any other value hides both.
        MainRoomPlayer mainPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();
        if (mainPlayer == null)
        {
            this.m_uiSkillExtend.gameObject.SetActive(false);
            this.m_uiSwitchSkill.gameObject.SetActive(false);
            return;
        }

        Protoskill protoskill = mainPlayer.Skill;
        if (protoskill == null)
        {
            //主角没有技能
            this.m_uiSkillExtend.gameObject.SetActive(false);
            this.m_uiSwitchSkill.gameObject.SetActive(false);
        }
        else if (protoskill.releasetype == 0)
        {
            //带cd技能
            this.m_uiSkillExtend.gameObject.SetActive(true);
            this.m_uiSkillExtend.SetSkillData(protoskill);

            this.m_uiSwitchSkill.gameObject.SetActive(false);
        }
        else if (protoskill.releasetype == 1)
        {
            //带转换技能
            this.m_uiSkillExtend.gameObject.SetActive(false);
            this.m_uiSwitchSkill.gameObject.SetActive(true);
            this.m_uiSwitchSkill.SetSkillData(protoskill);
        }
        else
        {//有技能，但并不是带CD的，也不是带转换的技能
            Debug.LogError("InitSkillUI eSkillReleaseType Error");
            this.m_uiSkillExtend.gameObject.SetActive(false);
            this.m_uiSwitchSkill.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Showing the panel always re-runs InitShowData, which adds a fresh set of repeating timers
    /// each time.
    /// </summary>
    public void SetEnable(bool b)
    {
        this.gameObject.SetActive(b);

        if (b)
        {
            this.InitShowData();
        }
    }

    //初始化界面显示
    private void InitShowData()
    {
        MainRoomPlayer mainPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();
        if (mainPlayer != null)
        {
            // Skill activation events toggle the whole active-skill group; OnPlayerCreate also
            // subscribes when the main player is spawned later.
            mainPlayer.m_eventSkillActive += this.OnSkillActive;
        }

        this.ControlPanelWithType();

        //延时
        TimeSynchronization.m_eventRoomDelay -= this.RoomDelay;
        TimeSynchronization.m_eventRoomDelay += this.RoomDelay;

        //主角体重
        this.m_textWeight.text = "";
        this.m_btnReceiveTalk.gameObject.SetActive(false);
        // Repeating in-room timers: the solo leaderboard every 2 s, weight and lives every 0.5 s,
        // and the team leaderboard every 1 s in team rooms only. Their ids are not stored, so only
        // the room-time timer below can be replaced by a later call.
        Timer.Instance().AddTimer(2.0f, true, this.RefreshRank, eTimerType.eTimerType_InRoom);
        Timer.Instance().AddTimer(0.5f, true, this.RefreshWeight, eTimerType.eTimerType_InRoom);

        if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_TEAM)
        {
            //组队
            this.m_tfFactionRank.gameObject.SetActive(true);
            this.m_tfRrank.gameObject.SetActive(false);
            Timer.Instance().AddTimer(1.0f, true, this.RefreshForcesRank, eTimerType.eTimerType_InRoom);
        }
        else
        {
            //个人模式
            this.m_tfFactionRank.gameObject.SetActive(false);
            this.m_tfRrank.gameObject.SetActive(true);
        }
        // Exactly one spit component stays enabled: the press-and-hold PressButton when continuous
        // spraying is on, otherwise the single-click ButtonExp.
        this.m_pbtnSpit.enabled = AccountInfoMgr.Instance().ContinuitySpray;
        this.m_btnSpit.enabled = !AccountInfoMgr.Instance().ContinuitySpray;

        // Removes any previous room-clock timer before adding a new one, so repeated SetEnable
        // calls keep only one clock running.
        if (m_nTimerRoom != 0)
        {
            Timer.Instance().RemoveTimer(m_nTimerRoom);
            m_nTimerRoom = 0;
        }
        m_nTimerRoom = Timer.Instance().AddTimer(1.0f, true, this.RefreshRoomLeftTime, eTimerType.eTimerType_InRoom);

        for (int i = 0; i < m_listRankEntries.Count; ++i)
        {
            this.m_listRankEntries[i].m_text.text = string.Empty;
        }

        SetNetType((short)Application.internetReachability);
        // Puts the joystick back at the panel origin and hides it, so it reappears only where the
        // next touch lands.
        this.m_tfJoystick.localPosition = Vector3.zero;
        this.m_tfJoystickBar.localPosition = Vector3.zero;
        this.m_tfJoystick.gameObject.SetActive(false);

        this.m_uiSwitchSkill.ResetCD();
        this.m_uiSkillExtend.ResetCD();

        // Resets the red-envelope total that GetHongBao adds to, so each match counts from zero.
        AccountInfoMgr.Instance().CurHongBao = 0;
        this.m_textTotalHongBao.text = AccountInfoMgr.Instance().CurHongBao.ToString();

        this.m_tfHongBaoNoticeNormal.gameObject.SetActive(false);
        this.m_textHongBaoNoticeNormal.text = string.Empty;
    }

    void Update()
    {
    }

    /// <summary>
    /// Lights the first nLevel of the five flags. For example nLevel 3 shows flags 0, 1 and 2 and
    /// hides 3 and 4; 0 or less hides all five, and 5 or more shows all five.
    /// </summary>
    private void OnRecordFeedback(int nLevel)
    {
        for (int i = 0; i < 5; ++i)
        {
            this.m_listFeedbackFlag[i].gameObject.SetActive(i < nLevel);
        }
    }

    /// <summary>
    ///初始化界面，v红包模式，生存模式
    /// </summary>
    private void ControlPanelWithType()
    {
        // Lives are hidden first and shown again only in the red-envelope branch. The talk button
        // is offered only in the default room type, and the weight label is set to "体重:" only
        // there, so the other modes keep the prefab's label text.
        this.m_parentSelfHp.gameObject.SetActive(false);
        if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_HONGBAO)
        {
            this.m_btnStartTalk.gameObject.SetActive(false);
            this.m_tfHongBao.gameObject.SetActive(true);
            this.m_parentSelfHp.gameObject.SetActive(true);
        }
        else if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SHENGCUN)
        {
            this.m_btnStartTalk.gameObject.SetActive(false);
            this.m_tfHongBao.gameObject.SetActive(false);
        }
        else
        {
            this.m_textWeightDescribe.text = "体重:";
            this.m_btnStartTalk.gameObject.SetActive(true);
            this.m_tfHongBao.gameObject.SetActive(false);
        }
        this.m_tfGameNotice.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Subscriptions are made in OnEnable and removed in OnDisable, so talk and player-spawn
        // events reach the panel only while it is visible.
        YWSoundMgr.Instance().m_evnetStartTalk += this.OnStartTalk;
        RoomPlayerMgr.Instance().m_eventPlayerCreate += this.OnPlayerCreate;
        RoomPlayerMgr.Instance().m_eventPlayerDestroy += this.OnPlayerDestroy;

    }

    //阵营排行
    private void RefreshForcesRank()
    {
        // Fills up to ten team rows in the order FactionMgr returns and hides the rows past the
        // list's length; only each faction's name is shown.
        List<FactionInfo> list = FactionMgr.GetFactionRankList();
        for (int i = 0; i < 10; ++i)
        {
            if (i < list.Count)
            {
                this.m_listFactionRank[i].m_transform.gameObject.SetActive(true);
                this.m_listFactionRank[i].m_text.text = list[i].strName;
            }
            else
            {
                this.m_listFactionRank[i].m_transform.gameObject.SetActive(false);
            }
        }
    }

    //刷新体重
    private void RefreshWeight()
    {
        MainRoomPlayer mainPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();
        if (mainPlayer != null)
        {
            // Weight is truncated, not rounded, for display: a SumWeight of 152.9 shows as "152".
            this.m_textWeight.text = ((int)mainPlayer.SumWeight).ToString();
            if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_HONGBAO ||
                AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SHENGCUN)
            {
                this.m_parentSelfHp.gameObject.SetActive(true);
                this.m_textSelfHp.text = mainPlayer.Lifes.ToString();
            }
            else
            {
                this.m_parentSelfHp.gameObject.SetActive(false);
            }
        }
    }

    //延时变化
    private void RoomDelay(float fDelay)
    {
        // fDelay is in seconds. For example 0.0876 s shows as "87ms", because the cast truncates
        // 87.6. The three GameDefine thresholds pick one tier icon, and any delay above
        // DELAYTIMENORMAL shows Delay_1.
        if (this.m_textRoomDelay != null)
        {
            this.m_textRoomDelay.text = ((int)(fDelay * 1000)).ToString() + "ms";
        }

        if (fDelay <= GameDefine.DELAYTIMEGOOD)
        {
            this.m_tfDelay3.gameObject.SetActive(true);
            this.m_tfDelay2.gameObject.SetActive(false);
            this.m_tfDelay1.gameObject.SetActive(false);
        }
        else if (fDelay <= GameDefine.DELAYTIMENORMAL)
        {
            this.m_tfDelay3.gameObject.SetActive(false);
            this.m_tfDelay2.gameObject.SetActive(true);
            this.m_tfDelay1.gameObject.SetActive(false);
        }
        else if (fDelay <= GameDefine.DELAYTIMEBAD)
        {
            this.m_tfDelay3.gameObject.SetActive(false);
            this.m_tfDelay2.gameObject.SetActive(false);
            this.m_tfDelay1.gameObject.SetActive(true);
        }
        else
        {
            this.m_tfDelay3.gameObject.SetActive(false);
            this.m_tfDelay2.gameObject.SetActive(false);
            this.m_tfDelay1.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        YWSoundMgr.Instance().m_evnetStartTalk -= this.OnStartTalk;
        RoomPlayerMgr.Instance().m_eventPlayerCreate -= this.OnPlayerCreate;
        RoomPlayerMgr.Instance().m_eventPlayerDestroy -= this.OnPlayerDestroy;

        // Only the room-clock timer is removed here, together with the event unsubscriptions; the
        // team pointer component is reset for the next match.
        if (this.m_nTimerRoom != 0)
        {
            Timer.Instance().RemoveTimer(m_nTimerRoom);
            m_nTimerRoom = 0;
        }

        m_teamPointer.Reset();
    }

    /// <summary>
    /// Skill and hide-state events are wired only for the local player's own spawn, because other
    /// players' spawns do not affect this HUD's skills.
    /// </summary>
    private void OnPlayerCreate(ulong playerID)
    {
        if (playerID == AccountInfoMgr.Instance().PlayerID)
        {
            MainRoomPlayer mainPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();
            mainPlayer.m_eventSkillChange += this.OnMainPlayerSkillChange;
            mainPlayer.m_eventSkillActive += this.OnSkillActive;
            mainPlayer.m_eventHideStateOperate += this.OnMainPlayerHideStateChange;
        }
    }

    private void OnPlayerDestroy(ulong playerID)
    {
    }

    void OnDestroy()
    {
        TimeSynchronization.m_eventRoomDelay -= this.RoomDelay;
    }

    private void OnSkillActive(bool bActive)
    {
        this.m_tfActiveSkill.gameObject.SetActive(bActive);
    }

    private void OnMainPlayerSkillChange(Protoskill ps)
    {
        this.InitSkillData();
    }

    private void OnMainPlayerHideStateChange(bool bHide)
    {
        if (this.m_uiSwitchSkill != null)
        {
            this.m_uiSwitchSkill.CheckOpenClose();
        }
    }

    //滑块按下
    public void OnPointerDown(PointerEventData data)
    {
        // The touch point is converted into the panel's local space and used both as the joystick
        // centre and as the origin for drag offsets and tap detection.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, data.position, data.enterEventCamera, out m_originalLocalPointerPosition);
        m_currentLocalPosinterPosition = m_originalLocalPointerPosition;
        this.m_tfJoystick.gameObject.SetActive(true);
        this.m_tfJoystick.anchoredPosition = m_originalLocalPointerPosition;
        m_fingerDownPosition = m_originalLocalPointerPosition;
        this.m_fFingerDownTime = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        this.m_tfJoystick.gameObject.SetActive(false);
        this.m_tfJoystickBar.anchoredPosition = Vector2.zero;

        // The release point overwrites the drag origin, which is safe because the next press sets
        // it again. A release within 10 local units of the press and within 0.3 s counts as a tap
        // and stops the player's movement.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_originalLocalPointerPosition);

        if (Vector2.Distance(m_originalLocalPointerPosition, m_fingerDownPosition) < 10f
            && Time.time - this.m_fFingerDownTime < 0.3f)
        {
            MainRoomPlayer mainPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();
            if (mainPlayer != null)
            {
                mainPlayer.StopForce();
            }
        }
    }

    //拖动遥感
    public void OnDrag(PointerEventData data)
    {
        // The drag is ignored whenever the event carries a lastPress object.
        if (data.lastPress != null)
            return;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, data.position, data.enterEventCamera, out m_currentLocalPosinterPosition);

        // The offset from the press point is clamped to JOYSTICK_MAX_DISTANCE. The knob moves by
        // the clamped vector, and the force strength is the clamped length divided by the maximum:
        // a drag of half the maximum gives 0.5, and any drag beyond it gives 1.
        Vector2 vTempPos = m_currentLocalPosinterPosition - m_originalLocalPointerPosition;
        Vector2 vTempDir = vTempPos.normalized;

        float fLen = Mathf.Min(vTempPos.magnitude, GameDefine.JOYSTICK_MAX_DISTANCE);
        this.m_tfJoystickBar.anchoredPosition = vTempDir * fLen;

        // Compares against the last sent offset so an unchanged position does not call SetForce
        // again on every drag event.
        if (this.m_originalOffset.normalized != vTempDir || this.m_originalOffset.magnitude != fLen)
        {
            this.m_originalOffset.x = vTempDir.x * fLen;
            this.m_originalOffset.y = vTempDir.y * fLen;

            MainRoomPlayer mainRoomPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();
            if (mainRoomPlayer != null)
            {
                mainRoomPlayer.SetForce(vTempDir, fLen / GameDefine.JOYSTICK_MAX_DISTANCE);
            }
        }
    }

    //点击分裂
    private void OnDivision()
    {
        MainRoomPlayer mainPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();
        if (mainPlayer != null)
        {
            mainPlayer.UseDivision();
        }
    }

    //点击连续喷孢子
    private void OnContinuitySpit()
    {
        MainRoomPlayer mainPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();
        if (mainPlayer != null)
        {
            mainPlayer.UseSpitSpore();
        }
    }

    //点击喷孢子
    private void OnSpit()
    {
        MainRoomPlayer mainPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();
        if (mainPlayer != null)
        {
            mainPlayer.UseSpitSpore();
        }
    }


    /// <summary>
    /// Snapshots every room player, then sorts descending by lives in red-envelope and survival
    /// rooms and by weight otherwise; negating CompareTo turns the ascending order into a
    /// descending one. For example weights 30, 80 and 50 list as 80, 50, 30. List.Sort is not
    /// stable, so tied players may swap places between refreshes.
    /// </summary>
    private void RefreshRank()
    {
        m_listTempRoleInfos.Clear();
        Dictionary<ulong, RoomPlayer> dic = RoomPlayerMgr.Instance().GetAllRoomPlayer();
        foreach (var item in dic)
        {
            RoleInfo rf = new RoleInfo();
            rf.playerID = item.Key;
            rf.name = item.Value.StrName;
            rf.weight = item.Value.SumWeight;
            rf.factionid = item.Value.FactionID;
            rf.lifes = (ushort)item.Value.Lifes;

            m_listTempRoleInfos.Add(rf);
        }
        if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_HONGBAO ||
               AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SHENGCUN)
        {
            m_listTempRoleInfos.Sort(delegate(RoleInfo x, RoleInfo y)
            {
                return -x.lifes.CompareTo(y.lifes);
            });
        }
        else
        {
            m_listTempRoleInfos.Sort(delegate(RoleInfo x, RoleInfo y)
            {
                return -x.weight.CompareTo(y.weight);
            });
        }


        // The local player's rank is their 1-based position in the full sorted list, so it can
        // exceed 10. If they are absent from the dictionary, the previous rank text stays.
        for (int i = 0; i < m_listTempRoleInfos.Count; ++i)
        {
            if (m_listTempRoleInfos[i].playerID == AccountInfoMgr.Instance().PlayerID)
            {
                this.m_textSelfRank.text = (i + 1).ToString();
                MainRoomPlayer tempPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();
                if(tempPlayer != null)
                {
                    this.m_textSelfName.text = tempPlayer.StrName;
                }
                else
                {
                    this.m_textSelfName.text = string.Empty;
                }
            }
        }

        // Shows the top ten rows, labelled with faction-formatted names, and hides the rows past
        // the player count; life counts appear only in the two lives-based room types.
        for (int i = 0; i < 10; ++i)
        {
            if (i < m_listTempRoleInfos.Count)
            {
                this.m_listRankEntries[i].m_transform.gameObject.SetActive(true);

                this.m_listRankEntries[i].m_text.text = FactionMgr.GetFactionString(m_listTempRoleInfos[i].factionid, m_listTempRoleInfos[i].name);
                if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_HONGBAO ||
               AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SHENGCUN)
                {
                    this.m_listRankEntries[i].m_tfXin.gameObject.SetActive(true);
                    this.m_listRankEntries[i].m_textXinShu.text = m_listTempRoleInfos[i].lifes.ToString();
                }
                else
                {
                    this.m_listRankEntries[i].m_tfXin.gameObject.SetActive(false);
                }
            }
            else
            {
                this.m_listRankEntries[i].m_transform.gameObject.SetActive(false);
            }
        }
    }

    private void RefreshRankSelfInfo()
    {
    }

    /// <summary>
    /// Runs once per second during the local player's own message. Starting from 5, it shows 4, 3,
    /// 2 and 1, then at 0 ends the talk, restores the button and removes its own timer.
    /// </summary>
    private void OnTalkTimer()
    {
        this.m_nTalkTime--;
        this.m_textLeftTime.text = m_nTalkTime.ToString();
        if (m_nTalkTime <= 0)
        {
            this.m_btnStartTalk.interactable = true;
            this.m_textLeftTime.text = string.Empty;
            this.m_tfTalkFlag.gameObject.SetActive(false);
            this.m_tfRecordFeedback.gameObject.SetActive(false);
            YWSoundMgr.Instance().EndTalk();
            Timer.Instance().RemoveTimer(this.m_nTimerID);
            this.m_nTimerID = 0;
        }
    }
    //开始讲话
    private void OnStartTalk(ulong uPlayerID)
    {
        // In both branches the talk button stays locked for five seconds. The local player's talk
        // gets a visible per-second countdown; another player's talk shows the flag and unlocks
        // the button with a one-shot 5 s timer.
        this.m_nTalkTime = 5;
        if (uPlayerID == AccountInfoMgr.Instance().PlayerID)
        {
            this.m_textLeftTime.text = m_nTalkTime.ToString();
            this.m_tfTalkFlag.gameObject.SetActive(false);
            // Any earlier countdown timer is removed first, so a second talk start does not run
            // two countdowns.
            if (m_nTimerID != 0)
            {
                Timer.Instance().RemoveTimer(m_nTimerID);
                m_nTimerID = 0;
            }
            m_nTimerID = Timer.Instance().AddTimer(1.0f, true, this.OnTalkTimer, eTimerType.eTimerType_InRoom);
        }
        else
        {
            this.m_tfTalkFlag.gameObject.SetActive(true);
            Timer.Instance().AddTimer(5.0f, false, () =>
             {
                 this.m_btnStartTalk.interactable = true;
                 this.m_textLeftTime.text = string.Empty;
                 this.m_tfTalkFlag.gameObject.SetActive(false);
             }, eTimerType.eTimerType_InRoom);
        }
        this.m_btnStartTalk.interactable = false;
    }


    //响应按下接受发言按钮
    public void OnReceiveTalk()
    {
        // Plays the stored player's message and keeps the button locked for 6 s, after which the
        // button is hidden and playback is stopped regardless of the message's length.
        this.m_btnReceiveTalk.interactable = false;
        YWSoundMgr.Instance().PlayPlayerTalk(this.m_nReceiveTalkPlayer);
        Timer.Instance().AddTimer(6.0f, false, () =>
        {
            this.m_btnReceiveTalk.interactable = true;
            this.m_btnReceiveTalk.gameObject.SetActive(false);
            YWSoundMgr.Instance().StopPlayTalk();
        }, eTimerType.eTimerType_InRoom);
    }

    //接受语音数据
    public void ReceiveTalkData(ulong nPlayerID)
    {
        this.m_nReceiveTalkPlayer = nPlayerID;
        this.m_btnReceiveTalk.gameObject.SetActive(true);
        this.m_btnReceiveTalk.interactable = true;
        // The player is looked up by id and its name is read without a null check, so the sender
        // has to be present in RoomPlayerMgr.
        RoomPlayer rp = RoomPlayerMgr.Instance().GetRoomPlayer(nPlayerID);
        this.m_textReceiveName.text = rp.StrName;
    }

    //红包
    void TickHongBao()
    {
        // Subtracts one second and floors at zero, since the unsigned value cannot go negative.
        // For example 65500 ms becomes 64500, giving 64500/1000/60 = 1 minute and 64 % 60 = 4
        // seconds, shown as "01:04". From 800 ms it goes to 0 and shows "00:00".
        if (m_uHongBaoLeftTime > 1000)
        {
            m_uHongBaoLeftTime -= 1000; // 减少一秒
        }
        else
        {
            m_uHongBaoLeftTime = 0;
        }
        uint nMin = m_uHongBaoLeftTime / 1000 / 60;
        uint nSec = m_uHongBaoLeftTime / 1000 % 60;

        this.m_textHongBaoTime.text = string.Format("{0:d2}:{1:d2}", nMin, nSec);
    }

    //红包------------显示红包倒计时，定时器在GetHongBao时被清除。
    public void StartHongBao(uint uLeftTime)
    {
        // uLeftTime is in milliseconds. Any running countdown is replaced, the time is shown
        // immediately, and the one-second ticks start after that.
        if (m_nTimerForHongBao != 0)
        {
            Timer.Instance().RemoveTimer(m_nTimerForHongBao);
            m_nTimerForHongBao = 0;
        }
        m_uHongBaoLeftTime = uLeftTime;

        uint nMin = m_uHongBaoLeftTime / 1000 / 60;
        uint nSec = m_uHongBaoLeftTime / 1000 % 60;
        this.m_textHongBaoTime.text = string.Format("{0:d2}:{1:d2}", nMin, nSec);
        m_nTimerForHongBao = Timer.Instance().AddTimer(1.0f, true, this.TickHongBao, eTimerType.eTimerType_InRoom);
    }
    //红包------------获得红包，干掉红包倒计时的定时器
    public void GetHongBao(ushort uLevel, uint uHongBao)
    {
        // Stops the countdown, adds the reward to the running total and plays effect 4006 near the
        // top of the panel, half the panel's height above its local origin. The flags set by
        // HongBaoNotice or HongBaoOtherNotice are read only when that effect completes, so those
        // calls must arrive before then to affect this reward.
        if (m_nTimerForHongBao != 0)
        {
            Timer.Instance().RemoveTimer(m_nTimerForHongBao);
            m_nTimerForHongBao = 0;
        }

        m_textHongBaoBi.text = uHongBao.ToString();

        AccountInfoMgr.Instance().CurHongBao += uHongBao;
        // The per-level effect id is 4100 plus the level, for example level 2 gives 4102.
        int uEffectID = 4100 + uLevel;
        float offsetPYTopMargin = this.GetComponent<RectTransform>().sizeDelta.y / 2f;
        float hongBaoEffectOffsetX = this.m_tfHongBao.GetComponent<RectTransform>().sizeDelta.x / 2f;
        float hongBaoEffectOffsetY = -this.m_tfHongBao.GetComponent<RectTransform>().sizeDelta.y / 2f;
        this.m_textHongBaoTime.gameObject.SetActive(false);
        UIEffectMgr.Instance().AddEffect(4006, this.transform, Vector3.one, new Vector3(0, offsetPYTopMargin, 1), () =>
            {
                if (isDaHongBao)
                {
                    if (isShowSelf)
                    {
                        this.ShowBigHongBao();
                    }
                    else
                    {
                        this.ShowOtherBigHongBao();
                    }
                    isDaHongBao = false;
                }
                // If the large banner suppressed the small animation, the total is not refreshed
                // here; PlayBigHongBaoEffect updates it when the banner's effect ends. The flag is
                // reset so the next reward animates normally.
                if (isShowSmallHongBao)
                {
                    m_hbAnimator.Play("hbopen");
                    UIEffectMgr.Instance().AddEffect(uEffectID, this.m_tfHongBao, Vector3.one, new Vector3(hongBaoEffectOffsetX, hongBaoEffectOffsetY, 0f), () =>
                        {
                            this.m_textHongBaoTime.gameObject.SetActive(true);
                            this.m_textTotalHongBao.text = AccountInfoMgr.Instance().CurHongBao.ToString();
                        });
                }
                else
                {
                    this.m_textHongBaoTime.gameObject.SetActive(true);
                    isShowSmallHongBao = true;
                }
            }
        );
    }

    //设置房间剩余时间
    public void SetRoomTime(uint uRoomTime)
    {
        // uRoomTime is in milliseconds and is stored for RefreshRoomLeftTime to count down. Only
        // red-envelope and survival rooms display it: 125000 ms gives 125 s, shown as "02:05".
        // Other room types show "00:00" until the next clock tick.
        m_uRoomTime = uRoomTime;
        float fLeftTime = 0;
        if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_HONGBAO || AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SHENGCUN)
        {
            fLeftTime = (int)(m_uRoomTime / 1000);
            if (fLeftTime < 0)
            {
                fLeftTime = 0;
            }
        }
        uint nMin = (uint)fLeftTime / 60u;
        uint nSec = (uint)fLeftTime % 60u;

        string strTemp = string.Format("{0:D2}", nMin) + ":" + string.Format("{0:D2}", nSec);
        this.m_textRoomLeftTime.text = strTemp;
    }
    #region
    //游戏弹幕
    public void GameNotice(string strNotice)
    {
        // A new notice replaces the current one and restarts its 2 s hide timer, so notices that
        // arrive close together do not hide each other early.
        if (m_nTimerNotice != 0)
        {
            Timer.Instance().RemoveTimer(m_nTimerNotice);
            m_nTimerNotice = 0;
        }
        this.m_tfGameNotice.gameObject.SetActive(true);
        this.m_textGameNotice.text = strNotice;
        m_nTimerNotice = Timer.Instance().AddTimer(2f, false, () =>
        {
            this.m_tfGameNotice.gameObject.SetActive(false);
        }, eTimerType.eTimerType_InRoom);
    }

    //红包别人弹幕
    public void HongBaoOtherNotice(string strNotice)
    {
        // Stores the text and arms a large banner for another player's reward; the banner itself
        // appears only after the next GetHongBao effect completes.
        this.m_textHongBaoOther.text = strNotice;
        isShowSelf = false;
        isDaHongBao = true;
    }

    private void ShowOtherBigHongBao()
    {
        // The 5 s hide timer is replaced on each banner, so the latest banner stays up for its
        // full time.
        if (m_nTimerHongBaoNotice != 0)
        {
            Timer.Instance().RemoveTimer(m_nTimerHongBaoNotice);
            m_nTimerHongBaoNotice = 0;
        }
        this.m_tfHongBaoOther.gameObject.SetActive(true);
        m_nTimerHongBaoNotice = Timer.Instance().AddTimer(5f, false, () =>
        {
            this.m_tfHongBaoOther.gameObject.SetActive(false);
        }, eTimerType.eTimerType_InRoom);
    }

    //红包弹幕
    public void HongBaoNotice(string strNotice)
    {
        // Arms the local player's large banner for the next GetHongBao and suppresses its small
        // envelope animation.
        this.m_textHongBaoNotice.text = strNotice;
        isShowSmallHongBao = false;
        isShowSelf = true;
        isDaHongBao = true;
    }

    private void ShowBigHongBao()
    {
        this.m_tfHongBaoNotice.gameObject.SetActive(true);
        this.aniBigHongBao.Play("bighbopen");
    }

    /// <summary>
    /// Plays effect 4007 over the large banner; when it ends, the banner is hidden, the small
    /// animation is re-enabled and the shown total is refreshed.
    /// </summary>
    public void PlayBigHongBaoEffect()
    {

        UIEffectMgr.Instance().AddEffect(4007, this.m_tfHongBaoNotice.transform, Vector3.one, Vector3.zero, () =>
        {
            this.m_tfHongBaoNotice.gameObject.SetActive(false);
            this.isShowSmallHongBao = true;
            this.m_textTotalHongBao.text = AccountInfoMgr.Instance().CurHongBao.ToString();
        });
    }
    #endregion

    private MemberPointerComponent m_teamPointer;
	
	
    //刷新房间剩余时间
    private void RefreshRoomLeftTime()
    {
        // Default room types count down from 720 s of server time, so a ServerTime of 100.4 shows
        // 619.6, truncated to 619 s, "10:19". After 720 s it stays at zero.
        float fLeftTime = 0;
        if (720f > TimeSynchronization.ServerTime)
        {
            fLeftTime = 720f - TimeSynchronization.ServerTime;
        }

        if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_HONGBAO ||
            AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SHENGCUN)
        {
            // Lives-based rooms use their own clock instead. The value shown is one second below
            // the stored time, which is then reduced by 1000 ms: 125000 ms shows "02:04" and
            // leaves 124000. Below 1000 ms, the unsigned subtraction wraps in the default
            // unchecked context and the int cast gives -1, which is clamped to 0.
            fLeftTime = (int)(m_uRoomTime / 1000u - 1u);
            if (m_uRoomTime > 1000)
            {
                m_uRoomTime -= 1000u;
            }
            else
            {
                m_uRoomTime = 0;
            }

            if (fLeftTime < 0)
            {
                fLeftTime = 0;
            }
        }

        uint nMin = (uint)fLeftTime / 60u;
        uint nSec = (uint)fLeftTime % 60u;

        string strTemp = string.Format("{0:D2}", nMin) + ":" + string.Format("{0:D2}", nSec);
        this.m_textRoomLeftTime.text = strTemp;
    }

	
}
