/*
 * Runs the main hall screen: it finds its child widgets once in Awake by fixed paths and wires
 * buttons that mostly open other panels through their Instance() accessors. SetEnable(true) fills
 * the view from AccountInfoMgr and subscribes to attribute, money and activity-box events. It also
 * registers red-dot and tag checks with FocusMgr, keeping each returned id in a field so a later
 * enable replaces the registration and SetEnable(false) can remove it. Joining a room uses the
 * dropdown index m_nCurSelect into ServerMsgMgr.ServerList, connects with JoinRoom and finishes in
 * OnConnect. The room-name field is filtered on each change and validated when editing ends. Awake
 * must run before SetEnable, because every widget field is assigned there.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainPanel : UIPanel {
    /// <summary>
    /// Number of star slots. Awake looks them up as Star0 to Star4 under the progress node, and
    /// SetGradeInfo walks the same range, so both star lists hold exactly this many entries.
    /// </summary>
    const int MaxStar = 5;
    /// <summary>
    /// Assigned in Awake. Instance() returns null until a MainPanel has woken.
    /// </summary>
    static MainPanel m_instance = null;

    Image m_imgHeadIcon = null;
    Text m_textAccountName = null;
    Image m_imgGradeIcon = null;
    InputField m_inputCtrl = null;

    Dropdown m_dpCtrl = null;
    /// <summary>
    /// Index into ServerMsgMgr.ServerList chosen in the dropdown. It starts at 0, the first server,
    /// and is read by JoinRoom and GetServerGateId.
    /// </summary>
    int m_nCurSelect = 0;

    Text m_LevelNum = null;
    Text m_textMoney = null;
    Text m_textGold = null;
    Text m_textToken = null;

    Transform m_tfGradeProgress = null;
    Transform m_tfFull = null;
    Text m_textGradeName = null;
    Text m_textFullStarNum = null;
    
    /// <summary>
    /// m_listStar and m_listFlag are parallel: index i holds the Star i node and its Flag child,
    /// filled together in Awake.
    /// </summary>
    List<Transform> m_listStar = new List<Transform>();
    List<Transform> m_listFlag = new List<Transform>();

    Button m_btnChest = null;
    Button m_btnShop = null;
    Button m_btnShengYi = null;

    Button m_btnE0 = null;
    Button m_btnE1 = null;
    Button m_btnE2 = null;
    Button m_btnE3 = null;
    Button m_btnE4 = null;
    Button m_btnE5 = null;
    Button m_btnE6 = null;
    Button m_btnE7 = null;
    Button m_btnTotalExDown = null;
    Button m_btnTotalExUp = null;
    Button m_btnActivty = null;
    Button m_btnRela = null;
    Button m_btnCharmActivty = null;
    Button m_btnNewGift = null;
    Button m_btnSurvial = null;
    Button m_btnFireHall = null;
    Button m_btnGroup = null;

    /// <summary>
    /// FocusMgr registration ids. Zero means nothing is registered. SetEnable(true) removes a
    /// nonzero id before registering again, and SetEnable(false) removes every id and resets it to
    /// zero.
    /// </summary>
    uint m_uChestID = 0;
    uint m_uShengYiID = 0;
    uint m_uExtendID = 0;
    uint m_uMailID = 0;
    uint m_uFireHallID = 0;
    uint m_uFireHallGuideID = 0;
    uint m_uSurvialHallID = 0;
    uint m_uChargeID = 0;
    uint m_uTotalId = 0;
    uint m_uLimitBuyID = 0;
    uint m_uDiscountID = 0;
    uint m_uRelationID = 0;
    /// <summary>
    /// Whether the ExCtrl background is expanded; toggled by OnExtend. It starts false, matching
    /// Awake, which hides the background and the up button.
    /// </summary>
    bool m_bExtend = false;
    List<Texture2D> te = new List<Texture2D>();
    Transform m_tfExbg;
    public MainPanel()
    {
        
    }

    public static MainPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        // Set first, so Instance() returns this panel as soon as Awake starts.
        m_instance = this;

        //货币
        m_textMoney = transform.Find("MoneyInfo/Money/Text").GetComponent<Text>();
        m_textGold = transform.Find("MoneyInfo/Gold/Text").GetComponent<Text>();
        m_textToken = transform.Find("MoneyInfo/Token/Text").GetComponent<Text>();

        // The money and token add buttons get empty listeners, so clicking them does nothing. Only
        // the gold add button opens BuyGoldPanel.
        Button btnMoneyAdd = transform.Find("MoneyInfo/Money/AddButton").GetComponent<Button>();
        btnMoneyAdd.onClick.AddListener(() => {
        });
        Button btnGoldAdd = transform.Find("MoneyInfo/Gold/AddButton").GetComponent<Button>();
        btnGoldAdd.onClick.AddListener(() => {
            BuyGoldPanel.Instance().SetEnable(true);
        });
        Button btnTokenAdd = transform.Find("MoneyInfo/Token/AddButton").GetComponent<Button>();
        btnTokenAdd.onClick.AddListener(() => {
        });



        // Both ExCtrl buttons call OnExtend, which shows one button and hides the other. The up
        // button and the background start hidden, which is the collapsed state.
        m_btnTotalExDown = transform.Find("ExCtrl/ButtonDown").GetComponent<Button>();
        m_btnTotalExDown.onClick.AddListener(OnExtend);
        m_btnTotalExUp = transform.Find("ExCtrl/ButtonUp").GetComponent<Button>();
        m_btnTotalExUp.onClick.AddListener(OnExtend);
        m_btnTotalExUp.gameObject.SetActive(false);
        m_tfExbg  = transform.Find("ExCtrl/parent/bg");
        m_tfExbg.gameObject.SetActive(false);
        Button btnJoin = transform.Find("one/JoinRoom").GetComponent<Button>();
        btnJoin.onClick.AddListener(JoinRoom);

        m_btnChest = transform.Find("ButtonChest").GetComponent<Button>();
        m_btnChest.onClick.AddListener(OnClickChest);


        Button btnInfo = transform.Find("ButtonInfo").GetComponent<Button>();
        btnInfo.onClick.AddListener(OnClickInfo);

        //生存模式
        m_btnSurvial = transform.Find("one/ButtonSurvivalMode").GetComponent<Button>();
        m_btnSurvial.onClick.AddListener(OnClickSurvial);
        m_btnSurvial.gameObject.SetActive(true);

        //烽火大厅
        m_btnFireHall = transform.Find("one/ButtonFireHall").GetComponent<Button>();
        m_btnFireHall.onClick.AddListener(OnClickFireHall);
        m_btnFireHall.gameObject.SetActive(true);


        m_btnGroup = transform.Find("one/ButtonModel0").GetComponent<Button>();
        m_btnGroup.onClick.AddListener(OnClickModel0);

        //魅力赛跑
        Button btnCharm = transform.Find("ButtonCharm").GetComponent<Button>();
        btnCharm.onClick.AddListener(OnClickCharm);
        //好友管理
        m_btnRela = transform.Find("ButtonRelation").GetComponent<Button>();
        m_btnRela.onClick.AddListener(OnClickRelation);
        //排行榜
        Button btnRank = transform.Find("ButtonRank").GetComponent<Button>();
        btnRank.onClick.AddListener(OnClickRank);
        //商城
        m_btnShop = transform.Find("ButtonShop").GetComponent<Button>();
        m_btnShop.onClick.AddListener(OnClickShop);
        //升宜
        m_btnShengYi = transform.Find("ButtonShengYi").GetComponent<Button>();
        m_btnShengYi.onClick.AddListener(OnClickShengYi);
        //扩展1 推广
        m_btnE0 = transform.Find("ExCtrl/parent/bg/ButtonExtend0").GetComponent<Button>();
        // Hidden here; InitData later shows or hides it by the InviteSharePanel flag.
        m_btnE0.onClick.AddListener(OnClickExtend0);
        m_btnE0.gameObject.SetActive(false);
        //扩展2 邮件
        m_btnE1 = transform.Find("ExCtrl/parent/bg/ButtonExtend1").GetComponent<Button>();
        m_btnE1.onClick.AddListener(OnClickExtend1);
        //扩展3 首充
        m_btnE2 = transform.Find("ButtonExtend2").GetComponent<Button>();
        m_btnE2.onClick.AddListener(OnClickExtend2);
        //扩展4 充值兑换
        m_btnE3 = transform.Find("ExCtrl/parent/bg/ButtonExtend3").GetComponent<Button>();
        m_btnE3.onClick.AddListener(OnClickExtend3);
        //扩展5 新手指导
        m_btnE4 = transform.Find("ExCtrl/parent/bg/ButtonExtend4").GetComponent<Button>();
        m_btnE4.onClick.AddListener(OnClickExtend4);
        //扩展6 切换账号
        m_btnE5 = transform.Find("ExCtrl/parent/bg/ButtonExtend5").GetComponent<Button>();
        m_btnE5.onClick.AddListener(OnClickExtend5);
        //扩展7 快捷充值
        m_btnE6 = transform.Find("ExCtrl/parent/bg/ButtonExtend6").GetComponent<Button>();
        m_btnE6.onClick.AddListener(OnClickExtend6);
        //扩展8 群好运
        m_btnE7 = transform.Find("ButtonExtend3").GetComponent<Button>();
        m_btnE7.onClick.AddListener(OnClickEntend7);
        //魅力赛跑
        m_btnCharmActivty = transform.Find("ButtonCharmActivity").GetComponent<Button>();
        m_btnCharmActivty.onClick.AddListener(OnClickCharmActivty);
        //新好礼
        m_btnNewGift = transform.Find("Buttonactivity").GetComponent<Button>();
        m_btnNewGift.onClick.AddListener(OnClickNewGift);
        m_btnNewGift.gameObject.SetActive(false);

        Transform tfSetUp = transform.Find("ExCtrl/parent/bg/SetUp");
        // This child may be absent, so its button is wired only when found. The other lookups here
        // call GetComponent on the Find result without a check.
        if (tfSetUp != null)
        {
            Button btnSetUp = tfSetUp.GetComponent<Button>();
            btnSetUp.onClick.AddListener(OnClickSetUp);
        }
        //改名
        Button btnRandomName = transform.Find("one/InputField/Button").GetComponent<Button>();
        btnRandomName.onClick.AddListener(OnClickRandomName);
        //等级
        m_imgHeadIcon = transform.FindChild("ButtonInfo/Icon").GetComponent<Image>();
        m_textAccountName = transform.FindChild("ButtonInfo/Text").GetComponent<Text>();
        m_imgGradeIcon = transform.FindChild("ButtonInfo/GradeIcon").GetComponent<Image>();
        // Kept hidden until SetGradeInfo has loaded a grade texture.
        m_imgGradeIcon.gameObject.SetActive(false);
        m_LevelNum = transform.Find("ButtonInfo/Icon/GradeImage/GradeNum").GetComponent<Text>();

        //房间名
        m_inputCtrl = transform.FindChild("one/InputField").GetComponent<InputField>();
        // OnNameChange trims a disallowed last character on every edit. OnEndEditName checks the
        // whole name once editing finishes.
        m_inputCtrl.onValueChanged.AddListener(OnNameChange);
        m_inputCtrl.onEndEdit.AddListener(OnEndEditName);

        //服务器列表
        m_dpCtrl = transform.FindChild("one/Dropdown").GetComponent<Dropdown>();
        m_dpCtrl.onValueChanged.AddListener(OnDropValueChanged);

        //个人信息进度条
        m_tfGradeProgress = transform.Find("ButtonInfo/GradeStar/Progress");
        m_tfFull = transform.Find("ButtonInfo/GradeStar/Full");
        m_textFullStarNum = m_tfFull.Find("Text").GetComponent<Text>();
        // Looks up Star0 to Star4 under Progress and the Flag child of each. A missing Star node
        // leaves tfStar null, and the Find call on it throws.
        for (int i = 0; i < MaxStar; ++i)
        {
            Transform tfStar = m_tfGradeProgress.Find("Star" + i);
            Transform tfFlag = tfStar.Find("Flag");

            m_listStar.Add(tfStar);
            m_listFlag.Add(tfFlag);
        }
        // SetGradeInfo decides later whether the Full node or the progress stars are shown.
        m_tfFull.gameObject.SetActive(false);

        Transform tfNotice = transform.Find("ButtonNotice");
        InternalPushMgr.Instance().BindShow(tfNotice);
    }

    void Start()
    {
        
    }

    void OnDestroy()
    {

    }
    /// <summary>
    /// Callback given to ConnectServer by JoinRoom. On failure it returns to the Hall state, hides
    /// the loading panel, shows HallPanel again and raises notice 5008.
    /// </summary>
    void OnConnect(bool bConnect)
    {
        if (bConnect == false)
        {
            GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Hall);
            GameLoadingPanel.Instance().SetEnable(false);
            HallPanel.Instance().SetEnable(true);
            Debug.LogError("JoinRoom connect but not ok");
            NoticeMgr.Instance().Notice(5008);
        }
        else
        { 
            // JoinRoomKey is cleared just before it is tested, so a successful connection sends
            // ServerMsgMgr.JoinRoom(0).
            AccountInfoMgr.Instance().JoinRoomKey = string.Empty;
            if (AccountInfoMgr.Instance().JoinRoomKey == string.Empty)
            {
                ServerMsgMgr.Instance().JoinRoom(0);
            }
            else
            {  
                GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Game);
                ServerMsgMgr.Instance().ReconnectRoom(true);
            } 
        }
    }

    /// <summary>
    /// Marks the room as single-type and drops any live connection with DisConnectActive(8). It
    /// then connects to the selected server and shows the loading panel in place of HallPanel until
    /// OnConnect reports back.
    /// </summary>
    void JoinRoom()
    {
        AccountInfoMgr.Instance().RoomType = GameDefine.ROOMTYPE_SINGLE;
        //之前在room界面
        if (NetManager.Instance().OnLineState == NetManager.eLineState.eLineState_Connected)
        {
            ServerMsgMgr.Instance().DisConnectActive(8);
        }

        // Guards the list index. With 3 servers and m_nCurSelect at 3, only an error is logged and
        // no panel changes.
        if (m_nCurSelect < ServerMsgMgr.Instance().ServerList.Count)
        {
            msg_class.server item = ServerMsgMgr.Instance().ServerList[m_nCurSelect];
            ServerMsgMgr.Instance().ConnectServer(item.serverip, item.port, OnConnect);

            GameLoadingPanel.Instance().SetEnable(true);
            HallPanel.Instance().SetEnable(false);
        }
        else
        {
            Debug.LogError("m_nCurSelect > serverlist.cout" + m_nCurSelect + "and count is " + ServerMsgMgr.Instance().ServerList.Count);
        }
        
    }

    /// <summary>
    /// Returns true when the character is not allowed, meaning it is not a letter, not a digit and
    /// not an underscore. Char.IsLetter accepts any Unicode letter, so CJK characters pass.
    /// </summary>
    bool CheckSingleChar(char c)
    {
        bool bHave = false;
        if (System.Char.IsLetter(c) == false && System.Char.IsNumber(c) == false && c != '_')
        {
            bHave = true;
        }
        return bHave;
    }

    /// <summary>
    /// Checks only the last character, which matches typing one character at a time. Typing "ab!"
    /// leaves "ab". A pasted "a!b" keeps its "!", and OnEndEditName rejects it later.
    /// </summary>
    void OnNameChange(string strName)
    {
        if (strName == string.Empty || strName == string.Empty)
        {
            return;
        }
        int nLength = strName.Length; 
        // The empty check above ensures nLength is at least 1, so nLength - 1 is a valid index.
        char lastChar = strName.ToCharArray()[nLength - 1];
        if (CheckSingleChar(lastChar))
        {
            strName = strName.Substring(0, nLength - 1);
            m_inputCtrl.text = strName;
        }
    }

    /// <summary>
    /// Returns true if any character in the string is disallowed, using the same rule as
    /// CheckSingleChar over the whole string. An empty string returns false.
    /// </summary>
    bool CheckOtherChar(string strCheck)
    {
        if(strCheck == string.Empty || strCheck == string.Empty)
        {
            return false;
        }
        bool CheckHave = false;
        foreach (char c in strCheck)
        {
            if (System.Char.IsLetter(c) == false && System.Char.IsNumber(c) == false && c != '_')
            {
                CheckHave = true;
            }
        }
        return CheckHave;
    }

    /// <summary>
    /// Returns false as soon as the name contains any word from ProtoMaskwordTable as a substring.
    /// With a masked word "ab", the name "xaby" is rejected. An empty name counts as acceptable.
    /// </summary>
    bool CheckMaskingwordOK(string strName)
    {
        if(strName == string.Empty || strName == string.Empty)
        {
            return true;
        }

        Dictionary<int, Protomaskingword> mapData = Singleton<ProtoManager>.instance.ProtoMaskwordTable.get();
        foreach (var v in mapData)
        {
            if (strName.Contains(v.Value.word))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// For an invalid name it raises a notice and puts the last stored RoomName back in the field.
    /// A valid name becomes the new RoomName. An empty name is ignored, so the stored RoomName
    /// stays as it was.
    /// </summary>
    void OnEndEditName(string strname)
    {
        if (strname == string.Empty || strname == string.Empty)
        {
            return;
        }
        bool bOtherChar = CheckOtherChar(strname);
        // The character check wins: notice 6002 is shown for bad characters, and the masked-word
        // table is only scanned when the characters pass, because || short-circuits.
        if (bOtherChar || CheckMaskingwordOK(strname) == false)
        {
            NoticeMgr.Instance().Notice(bOtherChar ? 6002 : 6017);
            m_inputCtrl.text = AccountInfoMgr.Instance().RoomName;
        }
        else
        {
            AccountInfoMgr.Instance().RoomName = strname;
        }
    }

    /// <summary>
    /// Stores the new index and shows that server's name in the item text. It drops any live
    /// connection with DisConnectActive(6), so no session stays open to the previously selected
    /// server.
    /// </summary>
    void OnDropValueChanged(int nCurSelect)
    {
        m_nCurSelect = nCurSelect;
        m_dpCtrl.itemText.text = ServerMsgMgr.Instance().ServerList[m_nCurSelect].servername;
        if (NetManager.Instance().OnLineState == NetManager.eLineState.eLineState_Connected)
        {
            ServerMsgMgr.Instance().DisConnectActive(6);
        }
    }

    /// <summary>
    /// Returns 0 and logs an error for an empty server list. A selection past the end is reset to 0
    /// for good: if the list shrinks from 4 to 2 entries while index 3 is selected, server 0
    /// becomes the selection.
    /// </summary>
    public ushort GetServerGateId()
    {
        if (ServerMsgMgr.Instance().ServerList.Count <= 0)
        {
            Debugger.LogError("ServerList is empty");
            return 0;
        }
        if (ServerMsgMgr.Instance().ServerList.Count <= m_nCurSelect)
        {
            m_nCurSelect = 0;
        }
        return ServerMsgMgr.Instance().ServerList[m_nCurSelect].servergateid;
    }
    //开箱子
    void OnClickChest()
    {
        ChestPanel.Instance().SetEnable(true);
    }

    void OnClickBag()
    {
        // Toggles the bag panel, using its GameObject's activeSelf as the current state.
        if (BagPanel.Instance().gameObject.activeSelf == true)
        {
            BagPanel.Instance().SetEnable(false);
        }
        else
        {
            BagPanel.Instance().SetEnable(true);
        }
    }

    void OnClickInfo()
    {
        AccountInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Person);
    }
    //生存模式
    void OnClickSurvial()
    {
        // Survival mode and the fire hall open the same FireHallPanel. The argument, 0 here and 1
        // in OnClickFireHall, selects which one.
        FireHallPanel.Instance().RefreshData(0);
    }
    
    //烽火界面
    void OnClickFireHall()
    {
        FireHallPanel.Instance().RefreshData(1);
    }

    void OnClickSetUp()
    {
        // Toggles the settings panel by its own IsEnable state.
        SetUpPanel.Instance().SetEnable(!SetUpPanel.Instance().IsEnable());
    }

    void OnClickModel0()
    {
        OrganizePanel.Instance().SetEnable(true);
    }

    //活动
    void OnClickActivty()
    {
        // Asks the server to open the fixed activity box slot. The button that calls this is
        // created lazily in OnAddActivityBox.
        ServerMsgMgr.Instance().OpenBox(GameDefine.ACTIVITY_BOX_SLOT);
    }

    void OnClickCharm()
    {
        GiftRankingPanel.Instance().SetEnable(true);
    }

    void OnClickRelation()
    {
        RelationPanel.Instance().SetEnable(true);
    }

    void OnClickRank()
    {
        RankPanel.Instance().SetEnable(true);
    }

    void OnClickShop()
    {
        // The shop button opens ExtendPanel; its red dot comes from CheckExtendNotice.
        ExtendPanel.Instance().SetEnable(true);
    }

    void OnClickShengYi()
    {
        ShengYiPanel.Instance().SetEnable(true);
    }

    void OnClickExtend0()
    {
        SharePanel.Instance().InviteShare();
    }

    void OnClickExtend1()
    {
        MailPanel.Instance().SetEnable(true);
    }

    void OnClickExtend2()
    {
        FirstChargePanel.Instance().SetEnable(true);
    }

    void OnClickExtend3()
    {
        ExchangePanel.Instance().SetEnable(true);
    }

    void OnClickExtend4()
    {
        GuidePanel.Instance().SetEnable(true);
        GuidePanel.Instance().Restart();
    }

    void OnClickExtend5()
    {
        // old版登出
        if (AccountInfoMgr.Instance().LoginModel == GameDefine.LOGIN_TAG_PLATFORM)
        {
            // A platform login also signs out through ThirdInterFace first. The server logout
            // request below is sent for every login model.
            ThirdInterFace.Instance().LoginOut();
        }
        // new版登出
        ServerMsgMgr.Instance().RequestLogOut();
    }

    //快捷兑换
    void OnClickExtend6()
    {
        BuyGoldPanel.Instance().SetEnable(true);
    }
    //我的红包
    void OnClickEntend7()
    {
        MyHongBaoPanel.Instance().SetEnable(true);
    }
    //魅力赛跑
    void OnClickCharmActivty()
    {
        GiftActivityPanel.Instance().SetEnable(true);
    }

    void OnClickNewGift()
    {
        // The button hides itself when clicked and opens the charm tab of AccountInfoPanel. Only a
        // call to NewGift shows it again.
        m_btnNewGift.gameObject.SetActive(false);
        AccountInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Charm);
    }

    public void NewGift()
    {
        m_btnNewGift.gameObject.SetActive(true);
    }

    void OnClickRandomName()
    {
        Dictionary<int, Protothird_name> m_mapName = Singleton<ProtoManager>.instance.ProtoThirdNameTable.get();
        int nMaxId = m_mapName.Count - 1;
        // Random.Range with int arguments excludes the upper bound, so one is added to it. With a
        // table of 10 entries, nMaxId is 9, so ids 1 through 9 can be drawn. Two parts of the name
        // come from the third-name table and one from the second-name table.
        int nCenterId = Random.Range(1, nMaxId + 1);
        int nFirtId = Random.Range(1, nMaxId + 1);

        // Both tables are indexed by key, so each must hold keys 1 to Count - 1, or the lookups
        // below throw KeyNotFoundException.
        Dictionary<int, Protosecond_name> m_mapNameSecond = Singleton<ProtoManager>.instance.ProtoSecondNameTable.get();
        int nMaxSecondName = m_mapNameSecond.Count - 1;
        int nLastId = Random.Range(1, nMaxSecondName + 1);
        // The name is a third-name entry, then a second-name entry, then another third-name entry;
        // the two third-name picks are drawn separately and may match.
        string strName = m_mapName[nCenterId].name + m_mapNameSecond[nLastId].name + m_mapName[nFirtId].name;
        m_inputCtrl.text = strName;
        // Stored at once, unlike typed names, which are stored only after OnEndEditName validates
        // them. A generated name is not checked against the masked-word table.
        AccountInfoMgr.Instance().RoomName = strName;
    }

    bool CheckChestNotice()
    {
        bool bNotice = true;
        //箱子数量判断
        bool bCanOpen = ChestPanel.Instance().HasCanOpen();
        //宝箱解密
        bool bHasCanUnLock = ChestPanel.Instance().HasCanUnLock();

        // The chest red dot shows when any chest can be opened or unlocked; the initial true is
        // always overwritten.
        bNotice = bCanOpen || bHasCanUnLock;
        return bNotice;
    }

    //扩展统一检测 兑换膜按钮检测
    bool CheckExtendNotice()
    {
        // Item type 1 drives the shop button's dot and type 2 drives the ShengYi button's dot.
        // Either a possible synthesis or a possible evolution is enough.
        List<int> listType1 = ItemsMgr.Instance().GetCanSynthesisWithType(1);
        List<int> listType2 = ItemsMgr.Instance().GetCanEvolutionWithType(1);
        if (listType1.Count > 0 || listType2.Count > 0)
        {
            return true;
        }
        return false;
    }

    //升宜统一检测 属性
    bool CheckShengYiNotice()
    {
        List<int> listType1 = ItemsMgr.Instance().GetCanSynthesisWithType(2);
        List<int> listType2 = ItemsMgr.Instance().GetCanEvolutionWithType(2);
        if (listType1.Count > 0 || listType2.Count > 0)
        {
            return true;
        }
        return false;
    }

    bool CheckTotal()
    {
        // Drives the dot on the collapsed ExCtrl button. The mail button sits inside the
        // collapsible background, so the dot stays visible while it is hidden.
        return MailMgr.Instance().HasNewMail();
    }

    bool CheckMailNotice()
    {
        return MailMgr.Instance().HasNewMail();
    }

    bool CheckLimitBuyActive()
    {
        return MallMgr.Instance().CheckLimitTimeNotice();
    }

    bool CheckDiscountActive()
    {
        // Limit-buy and discount share the shop's LimitBuyTag. Discount is active only while
        // limit-buy is not, so at most one of the two applies.
        return !MallMgr.Instance().CheckLimitTimeNotice() && MallMgr.Instance().CheckDiscountTimeNotice();
    }

    /// <summary>
    /// A state of 1 shows the dot. A state of 2 hides the whole first-charge button in InitData and
    /// UpdateAttr.
    /// </summary>
    bool CheckFirstChargeState()
    {
        //可领取
        return AccountInfoMgr.Instance().m_attr.sFirstChargeState == 1;
        
    }




    public override void SetEnable(bool bEnable)
    {
        // The base panel is enabled first, then the view is filled, then events are subscribed.
        // RefreshMoney runs once directly, because the money event fires only on later changes.
        base.SetEnable(bEnable);
        if(bEnable)
        {
            InitData();
            // Subscriptions are removed only by SetEnable(false); two enables in a row attach each
            // handler twice.
            AccountInfoMgr.Instance().m_eventAttrChange += UpdateAttr;

            AccountInfoMgr.Instance().m_eventAddActivity += OnAddActivityBox;
            AccountInfoMgr.Instance().m_eventDelActivity += OnDelActivityBox;

            AccountInfoMgr.Instance().m_eventMoneyChange += RefreshMoney;
            RefreshMoney();

            ChestPanel.Instance().CheckNowOpening();

            if (m_uChestID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uChestID);
                m_uChestID = 0;
            }
            // Each registration pairs a FocusTag child with a check delegate and a display type.
            // The returned id is kept so it can be removed later.
            m_uChestID = FocusMgr.Instance().RegisterFocusNotice(m_btnChest.transform.Find("FocusTag"), CheckChestNotice, FocusType.eFocusType_RedDot);

            if (m_uExtendID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uExtendID);
                m_uExtendID = 0;
            }
            m_uExtendID = FocusMgr.Instance().RegisterFocusNotice(m_btnShop.transform.Find("FocusTag"), CheckExtendNotice, FocusType.eFocusType_RedDot);

            if (m_uLimitBuyID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uLimitBuyID);
                m_uLimitBuyID = 0;
            }
            // Both the limit-buy and discount registrations target the same LimitBuyTag node with
            // different types.
            m_uLimitBuyID = FocusMgr.Instance().RegisterFocusNotice(m_btnShop.transform.Find("LimitBuyTag"), CheckLimitBuyActive, FocusType.eFocusType_LimitBuy);

            if (m_uDiscountID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uDiscountID);
                m_uDiscountID = 0;
            }
            m_uDiscountID = FocusMgr.Instance().RegisterFocusNotice(m_btnShop.transform.Find("LimitBuyTag"), CheckDiscountActive, FocusType.eFocusType_Discount);

            if (m_uShengYiID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uShengYiID);
                m_uShengYiID = 0;
            }
            m_uShengYiID = FocusMgr.Instance().RegisterFocusNotice(m_btnShengYi.transform.Find("FocusTag"), CheckShengYiNotice, FocusType.eFocusType_RedDot);

            if (m_uMailID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uMailID);
                m_uMailID = 0;
            }
            m_uMailID = FocusMgr.Instance().RegisterFocusNotice(m_btnE1.transform.Find("FocusTag"), CheckMailNotice, FocusType.eFocusType_RedDot);

            if (m_uTotalId != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uTotalId);
                m_uTotalId = 0;
            }
            m_uTotalId = FocusMgr.Instance().RegisterFocusNotice(m_btnTotalExDown.transform.Find("FocusTag"), CheckTotal, FocusType.eFocusType_RedDot);

            if (m_uSurvialHallID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uSurvialHallID);
                m_uSurvialHallID = 0;
            }
            // Survival and fire hall use the select-style registration, which takes no FocusType,
            // with checks supplied by FireHallMgr.
            m_uSurvialHallID = FocusMgr.Instance().RegisterFocusSelectNotice(m_btnSurvial.transform.Find("FocusTag"),FireHallMgr.Instance().CheckSurvial);


            if (m_uFireHallID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uFireHallID);
                m_uFireHallID= 0;
            }
            m_uFireHallID = FocusMgr.Instance().RegisterFocusSelectNotice(m_btnFireHall.transform.Find("FocusTag"), FireHallMgr.Instance().CheckFireHall);
            
            
            if (m_uFireHallGuideID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uFireHallGuideID);
                m_uFireHallGuideID = 0;
            }
            // A second registration on the fire hall button targets its GuideTag node with the
            // effect type.
            m_uFireHallGuideID = FocusMgr.Instance().RegisterFocusNotice(m_btnFireHall.transform.Find("GuideTag"), FireHallMgr.Instance().CheckActiveFire,FocusType.eFocusType_Effect);
            
            if (m_uChargeID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uChargeID);
                m_uChargeID = 0;
            }
            m_uChargeID= FocusMgr.Instance().RegisterFocusNotice(m_btnE2.transform.Find("FocusTag"),CheckFirstChargeState,FocusType.eFocusType_RedDot);
            if (m_uRelationID != 0)
            {
                FocusMgr.Instance().RemoveFocusNotice(m_uRelationID);
                m_uRelationID = 0;
            }
            m_uRelationID = FocusMgr.Instance().RegisterFocusNotice(m_btnRela.transform.Find("FocusTag"), RelationshipMgr.Instance().CheckNew, FocusType.eFocusType_RedDot);

        }
        else
        {
            // Undoes the enable path: it removes all four event handlers and all twelve FocusMgr
            // ids, then zeroes the ids so the next enable starts clean.
            AccountInfoMgr.Instance().m_eventAttrChange -= UpdateAttr;
            AccountInfoMgr.Instance().m_eventAddActivity -= OnAddActivityBox;
            AccountInfoMgr.Instance().m_eventDelActivity -= OnDelActivityBox;
            AccountInfoMgr.Instance().m_eventMoneyChange -= RefreshMoney;
            
            FocusMgr.Instance().RemoveFocusNotice(m_uChestID);
            FocusMgr.Instance().RemoveFocusNotice(m_uExtendID);
            FocusMgr.Instance().RemoveFocusNotice(m_uShengYiID);
            FocusMgr.Instance().RemoveFocusNotice(m_uMailID);
            FocusMgr.Instance().RemoveFocusNotice(m_uTotalId);
            FocusMgr.Instance().RemoveFocusNotice(m_uFireHallID);
            FocusMgr.Instance().RemoveFocusNotice(m_uLimitBuyID);
            FocusMgr.Instance().RemoveFocusNotice(m_uDiscountID);
            FocusMgr.Instance().RemoveFocusNotice(m_uChargeID);
            FocusMgr.Instance().RemoveFocusNotice(m_uRelationID);
            FocusMgr.Instance().RemoveFocusNotice(m_uSurvialHallID);
            FocusMgr.Instance().RemoveFocusNotice(m_uFireHallGuideID);

            m_uChestID = 0;
            m_uExtendID = 0;
            m_uShengYiID = 0;
            m_uMailID = 0;
            m_uTotalId = 0;
            m_uFireHallID = 0;
            m_uLimitBuyID = 0;
            m_uDiscountID = 0;
            m_uChargeID = 0;
            m_uRelationID = 0;
            m_uSurvialHallID = 0;
            m_uFireHallGuideID = 0;
        }
    }

    void InitData()
    {
        // Room name, icon, grade and server list are refreshed on every enable, so changes made
        // while the panel was hidden appear.
        m_textAccountName.text = AccountInfoMgr.Instance().Name;
        if(AccountInfoMgr.Instance().RoomName != string.Empty)
        {
            m_inputCtrl.text = AccountInfoMgr.Instance().RoomName;
        }
        else
        {
            // With no stored room name, a random one is generated, which also stores it in
            // RoomName.
            OnClickRandomName();
        }
        SetIcon(AccountInfoMgr.Instance().m_attr.sIconID);
        SetGradeInfo(AccountInfoMgr.Instance().m_attr.sGrade, AccountInfoMgr.Instance().m_attr.sStar);
        
        // The options are rebuilt from ServerList each time and the first name is written to
        // itemText; m_nCurSelect is not reset here.
        m_dpCtrl.ClearOptions();
        List<string> listServer = new List<string>();
        List<msg_class.server> list = ServerMsgMgr.Instance().ServerList;
        for(int i = 0; i < list.Count; ++i)
        {
            listServer.Add(list[i].servername);
        }
        m_dpCtrl.AddOptions(listServer);
        if(list.Count > 0)
        {
            m_dpCtrl.itemText.text = listServer[0];
        }

        List<ushort> listSlot = AccountInfoMgr.Instance().GetActivityBoxSlotList();
        if (listSlot.Count > 0)
        {
            // Only the first slot is passed, and OnAddActivityBox ignores the slot and just shows
            // the button.
            OnAddActivityBox(listSlot[0]);
        }
        
        if(AccountInfoMgr.Instance().m_attr.sFirstChargeState == 2)
        {
            m_btnE2.gameObject.SetActive(false);
        }
        else
        {
            m_btnE2.gameObject.SetActive(true);
        }

        // The exchange, share, fire hall, group war, E7 and charm activity buttons follow
        // ProtoManager flags. E7 uses the same FireHall flag as the fire hall button.
        m_btnE3.gameObject.SetActive(Singleton<ProtoManager>.instance.ExchangeEnable);
        // SelfPackage hides the switch-account button, E5.
        if(!ThirdInterFace.Instance().SelfPackage)
        {
            m_btnE5.gameObject.SetActive(true);
        }
        else
        {
            m_btnE5.gameObject.SetActive(false);
        }
        m_btnE0.gameObject.SetActive(Singleton<ProtoManager>.instance.InviteSharePanel);
        m_btnFireHall.gameObject.SetActive(Singleton<ProtoManager>.instance.FireHall);
        m_btnGroup.gameObject.SetActive(Singleton<ProtoManager>.instance.GroupWar);
        m_btnE7.gameObject.SetActive(Singleton<ProtoManager>.instance.FireHall);
        //魅力赛跑
        m_btnCharmActivty.gameObject.SetActive(Singleton<ProtoManager>.instance.CharmActivty);
    }

    /// <summary>
    /// Looks up "ButtonActivity" on first use and wires it once; the null check stops a second
    /// listener. Transform.Find is case-sensitive, so this is a different node from
    /// "Buttonactivity", the new-gift button.
    /// </summary>
    void OnAddActivityBox(ushort uSlot)
    {
        if (m_btnActivty == null)
        {
            m_btnActivty = transform.Find("ButtonActivity").GetComponent<Button>();
            m_btnActivty.onClick.AddListener(OnClickActivty);
        }
        m_btnActivty.gameObject.SetActive(true);
    }

    void OnDelActivityBox(ushort uSlot)
    {
        // Hides the button only once no activity box slots remain.
        if (m_btnActivty != null && AccountInfoMgr.Instance().GetActivityBoxSlotList().Count == 0)
        {
            m_btnActivty.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A grade of 0 logs a warning and returns before the level, icon or stars are touched.
    /// </summary>
    void SetGradeInfo(short sGrade, int nStar)
    {
        if(sGrade == 0)
        {
            sGrade = 1;
            Debug.LogWarning("Get sGrade is 0 and modify to 1");
            return;
        }

        // The level text comes from m_attr.sLevel, not from the parameters.
        m_LevelNum.text = AccountInfoMgr.Instance().m_attr.sLevel.ToString();

        //段位名称
        Protograde grade = Singleton<ProtoManager>.instance.ProtoGradeTable.get(sGrade);
        if (grade != null)
        {
            // The grade icon loads asynchronously and appears only once a Texture2D arrives. Any
            // other loaded object is ignored and the icon stays hidden.
            ResLoadMgr.Instance().LoadRes(grade.icon, BundleResType.BundleResType_Icon, (BundleRes br) =>
            {
                Texture2D tex = br.m_resObj as Texture2D;
                if (tex == null)
                {
                    return;
                }

                m_imgGradeIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                m_imgGradeIcon.gameObject.SetActive(true);
            });
        }
        //星星
        short nMaxGrade = Singleton<ProtoManager>.instance.GetMaxGrade();
        // At or above the maximum grade, the Full node shows the star count as a number. Below it,
        // stars are drawn. With grade.starnum 4 and nStar 2, Star0 to Star3 are shown and Flag0
        // and Flag1 are on. Flags are children of stars, so a flag on a hidden star is not
        // visible.
        if(sGrade >= nMaxGrade)
        {
            m_tfFull.gameObject.SetActive(true);
            m_tfGradeProgress.gameObject.SetActive(false);
            m_textFullStarNum.text = nStar.ToString();
        }
        else
        {
            m_tfFull.gameObject.SetActive(false);
            m_tfGradeProgress.gameObject.SetActive(true);
            for (int i = 0; i < MaxStar; ++i)
            {
                m_listFlag[i].gameObject.SetActive(i < nStar);
                m_listStar[i].gameObject.SetActive(i < grade.starnum);
            }
        }
    }

    /// <summary>
    /// Handles one changed attribute per message. Name and head icon use values from the message.
    /// Star and grade changes recompute from m_attr. First-charge state can only hide the button
    /// here, never show it again.
    /// </summary>
    void UpdateAttr(msg_class.kv msgKV)
    {
        switch (msgKV.key)
        {
            case (int)eRoleAttr.eRoleAttr_Name:
                m_textAccountName.text = msgKV._value_string;
                break;
            case (int)eRoleAttr.eRoleAttr_HeadIcon:
                {
                    SetIcon(msgKV._value_short);
                }
                break;
            case (int)eRoleAttr.eRoleAttr_Star:
                {
                    SetGradeInfo(AccountInfoMgr.Instance().m_attr.sGrade,AccountInfoMgr.Instance().m_attr.sStar);
                }
                break;
            case (int)eRoleAttr.eRoleAttr_Grade:
                SetGradeInfo(AccountInfoMgr.Instance().m_attr.sGrade, AccountInfoMgr.Instance().m_attr.sStar);
                break;
            case (int)eRoleAttr.eRoleAttr_FirstChargeState:
                if (AccountInfoMgr.Instance().m_attr.sFirstChargeState == 2)
                {
                    m_btnE2.gameObject.SetActive(false);
                }
                break;
        }
    }   

    void SetIcon(short sID)
    {
        // The custom-head id loads the player's own photo through PhotoLoadMgr. Any other id takes
        // its sprite name from ProtoHeadIconTable. In both cases a null texture leaves the current
        // icon in place.
        if (sID == GameDefine.CustomHeadIcon)
        {
            PhotoLoadMgr.Instance().LoadCustomHead(AccountInfoMgr.Instance().PlayerID, delegate (string strName, Texture tex)
            {
                if (tex == null)
                {
                    return;
                }
                m_imgHeadIcon.sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            });
        }
        else
        {
            Protoheadicon hi = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((int)sID);

            ResLoadMgr.Instance().LoadRes(hi.sprite, BundleResType.BundleResType_Icon, (BundleRes br) =>
            {
                Texture2D tex = br.m_resObj as Texture2D;
                if (tex == null)
                {
                    return;
                }
                m_imgHeadIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            });
        }

    }

    void OnExtend()
    {
        // Flips the expanded state. Going from false to true shows the background, hides the down
        // button and shows the up button.
        m_bExtend = !m_bExtend;
        m_tfExbg.gameObject.SetActive(m_bExtend);
        m_btnTotalExDown.gameObject.SetActive(!m_bExtend);
        m_btnTotalExUp.gameObject.SetActive(m_bExtend);
    }

    void RefreshMoney()
    {
        // Reads all three currencies together; this is called on enable and on every money change
        // event.
        m_textMoney.text = AccountInfoMgr.Instance().Money.ToString();
        m_textGold.text = AccountInfoMgr.Instance().Gold.ToString();
        m_textToken.text = AccountInfoMgr.Instance().Token.ToString();
    }
}
