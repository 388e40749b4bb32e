using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start. In Unity the first scene holds the object that boots the game; here this component
/// does it: it adds the managers, creates the camera and the UI root with every panel from its
/// prefab, and hands over to GameStateMgr's loading state (which loads the config tables once
/// the resources are checked).
/// </summary>
public class GameMain : MonoBehaviour
{
    // Managers first: the panels reach them through Instance() while they wake.
    static readonly Type[] Managers =
    {
        typeof(Timer), typeof(NetManager), typeof(MessageManager), typeof(ServerMsgMgr), typeof(ProtoManager),
        typeof(ResLoadMgr), typeof(ResDownMgr), typeof(GameStateMgr), typeof(AudioMgr),
        typeof(AccountInfoMgr), typeof(MailMgr), typeof(BulletinMgr), typeof(FireHallMgr), typeof(GiftRankingDataMgr),
        typeof(RankMgr), typeof(RankPersonInfoMgr), typeof(RelationshipMgr), typeof(SeasonMatchMgr),
        typeof(ProceduresSettlementMgr), typeof(PhotoLoadMgr), typeof(GameVersionHttp), typeof(OSInterface),
        typeof(TestDelayMgr), typeof(UIEffectMgr),
        typeof(SceneMgr), typeof(RoomPlayerMgr), typeof(ElementMgr), typeof(SporeMgr),
        typeof(SurpriseMgr), typeof(SkinNeedlingMgr), typeof(FingerCtrl), typeof(UICamera),
    };

    static readonly Type[] Panels =
    {
        typeof(LoadingPanel), typeof(ServerNoticePanel), typeof(LoginPanel), typeof(RegisterPanel),
        typeof(RegisterPhonePanel), typeof(RegisterPasswordPanel), typeof(QueuePanel), typeof(GuestNoticePanel),
        typeof(HallPanel), typeof(MainPanel), typeof(GameLoadingPanel), typeof(GamePanel), typeof(InnerSetPanel),
        typeof(ShowRecordPanel), typeof(EndPanel), typeof(FireEndPanel), typeof(GradeChangePanel),
        typeof(SeasonSettlementPanel), typeof(BoxNoticePanel), typeof(ShowBoxRewardPanel), typeof(ShowGetitemPanel),
        typeof(AccountInfoPanel), typeof(PersonChildInfoPanel), typeof(SetPersonInfoPanel),
        typeof(SelectHeadIconPanel), typeof(AllLogResultPanel),
        typeof(RankPanel), typeof(RankInfoPanel),
       
        typeof(MessageReplyPanel), typeof(RelationPanel), typeof(RelationFindFriendPanel), typeof(OrganizePanel),
        typeof(GiveGiftPanel), typeof(GiftRecordPanel), typeof(GiftRankingPanel), typeof(GiftActivityPanel),
        typeof(ExtendPanel), typeof(ChildPifuPanel), typeof(ImageShowPanel), typeof(ShengYiPanel),
        typeof(ChildShengYiPanel), typeof(VestmentShowPanel), typeof(BaoXiangPanel), typeof(HuiYuanPanel),
        typeof(BagPanel), typeof(ChestPanel), typeof(BoxConfirmPanel), typeof(BuyGoldPanel), typeof(ChargeSelectPanel),
        typeof(FirstChargePanel), typeof(ExchangePanel), typeof(ExchangeCodePanel), typeof(MyHongBaoPanel),
        typeof(FireChangeRecordPanel), typeof(FireHallPanel), typeof(MailPanel), typeof(MailItemPanel),
        typeof(BulletinPanel), typeof(SharePanel), typeof(SetUpPanel), typeof(ModifyPanel), typeof(GuidePanel),
        typeof(ChatPanel), typeof(ReLinkPanel), typeof(ReconnectPanel), typeof(DiscontinuedPanel), typeof(QuitPanel),
        typeof(InviteNotice), typeof(Broadcast), typeof(BroadHB), typeof(NoticePanel), typeof(SurePanel),
        typeof(WaitPanel), typeof(QueryWaitPanel),
    };

    void Awake()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMgr>();

        GameObject managers = (GameObject)Instantiate(Resources.Load("Managers"));
        managers.name = "Managers";
        foreach (Type type in Managers)
        {
            managers.AddComponent(type);
        }

        Transform uiRoot = ((GameObject)Instantiate(Resources.Load("UIRoot"))).transform;
        uiRoot.name = "UIRoot";
        uiRoot.gameObject.AddComponent<UIMgr>();
        TabRow("UI/RankPanel", "one/CtrlRank", "Toggle0", "Toggle1", "Toggle2");
        TabRow("UI/RankPanel", "one/CtrlChild", "Child0", "Child1", "Child2");
        TabRow("UI/PersonCharmPanel", "InfoBK", "Weak", "Sum");
        TabRow("UI/RankCharmPanel", "InfoBK", "Weak", "LastWeak");
        TabRow("UI/RankInfoPanel", "one/Select", "TogglePerson", "ToggleGame", "ToggleMessage", "TogglePhoto", "ToggleCharm");
        TabRow("UI/RelationPanel", "Select", "ToggleFollow", "ToggleFans", "ToggleBlack");
        // The gift ranking's tab contents start hidden: its toggles show one at a time.
        foreach (string tab in new[] { "UI/CharmLastWeek", "UI/CharmThisWeek", "UI/CharmHallOfFame" })
        {
            ((GameObject)Resources.Load(tab)).SetActive(false);
        }
        foreach (Type type in Panels)
        {
            AddPanel(uiRoot, type);
        }

    }

    static void AddPanel(Transform uiRoot, Type type)
    {
        GameObject panel = (GameObject)Instantiate(Resources.Load("UI/" + type.Name));
        panel.name = type.Name;
        panel.transform.SetParent(uiRoot, false);
        if (type == typeof(ImageShowPanel) || type == typeof(VestmentShowPanel))
        {
            ShowcasePrefab(panel.transform);
        }
        panel.AddComponent(type);
        panel.SetActive(false);
    }

    // The panels whose tabs subscribe once, in Start, to events that AccountInfoMgr.LogOut clears:
    // made anew at log out, so that the next login finds them as the first one does.
    static readonly Type[] SessionPanels = { typeof(AccountInfoPanel), typeof(RankInfoPanel), typeof(GiftRankingPanel), typeof(GiftRecordPanel) };
    public static void RenewSessionPanels()
    {
        Transform uiRoot = UIMgr.Instance().transform;
        foreach (Type type in SessionPanels)
        {
            Destroy(uiRoot.Find(type.Name).gameObject);
            AddPanel(uiRoot, type);
        }
    }

    // A tab row of a prefab: its toggles in the one ToggleGroup the prefab holds them in.
    static void TabRow(string prefab, string row, params string[] tabs)
    {
        Transform panel = ((GameObject)Resources.Load(prefab)).transform;
        ToggleGroup group = panel.Find(row).GetComponent<ToggleGroup>();
        foreach (string tab in tabs)
        {
            panel.Find(row + "/" + tab).GetComponent<Toggle>().group = group;
        }
    }

    // The showcases' prefab parts that the scripts take from a wired field or by index, not by name:
    // the pager with its content and its return speed (a 3000-wide page in half a second), and the
    // page dots, each with its tick.
    const int ShowcasePageDots = 5;
    const float ShowcaseReboundSpeed = 6000f;
    static void ShowcasePrefab(Transform panel)
    {
        Transform scroll = panel.Find("ScrollCamera/Scroll");
        UIHorScroll pager = scroll.gameObject.AddComponent<UIHorScroll>();
        pager.m_rtfContent = (RectTransform)scroll.Find("Content");
        pager.m_fReboundSpeed = ShowcaseReboundSpeed;
        for (int i = 0; i < ShowcasePageDots; i++)
        {
            panel.Find("PagNum/Dot" + i + "/Check");
        }
    }

    void Start()
    {
        GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Loading);
    }
}
