/*
 * Drives one chest slot through its states: none, locked, opening and opened. SetChest and DelBox
 * store the end timestamp, chest id and state, then call RefreshState. RefreshState looks up the
 * chest and its rule in the proto tables, starts the icon load, hides all three state panels,
 * resets the open animation and shows the panel for the current state. While opening, Update
 * counts down against the server timestamp each frame and switches to opened at zero. A click
 * either goes to the confirmation panel or asks the server to open the chest.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestItem : MonoBehaviour
{

    /// <summary>
    /// The slot index passed to BoxConfirmPanel and ServerMsgMgr.OpenBox.
    /// </summary>
    private ushort m_slot;
    public ushort Slot
    {
        get { return m_slot; }
        set { m_slot = value; }
    }
    private Transform m_tfClosed;
    private Transform m_tfOpening;
    private Transform m_tfComplete;


    //状态对应的图片
    private Image m_imgIcon;
    private Animation m_aniBox;
    //立即开启需要消耗的钟石
    private Text m_textOpenCost;
    //开启箱子剩余的时间
    private Text m_textOpenLeft;


    //状态对应那个几个界面
    private eChestState m_chestState;

    public eChestState ChestState
    {
        get { return m_chestState; }
    }

    //开始打开箱子时得到的时间
    private float m_fLeftTime;
    //保存箱子ID，用于查询刷新界面需要的数据
    private uint m_chestID;

    public uint GetEndTimeSnap()
    {
        return m_uEndTime;
    }
    #region Get_Set


    public uint BoxID
    {
        get { return m_chestID; }
    }


    /// <summary>
    /// Server timestamp at which opening finishes. Zero in the opening state means the chest is
    /// already finished.
    /// </summary>
    private uint m_uEndTime;

    #endregion

    void Awake()
    {
        m_tfClosed = transform.Find("State_lock");
        m_tfOpening = transform.Find("State_Opening");
        m_tfComplete = transform.Find("State_Complete");
        var btn = transform.Find("Button").GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
        m_imgIcon = transform.Find("Icon").GetComponent<Image>();
        m_aniBox = transform.Find("Icon").GetComponent<Animation>();
        m_textOpenCost = transform.Find("State_Opening/Cost/ImmediatelyOpenCost").GetComponent<Text>();
        m_textOpenLeft = transform.Find("State_Opening/LeftTime").GetComponent<Text>();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_chestState == eChestState.eChestState_Opening)
        {
            // The comparison keeps the subtraction from going below zero, so an expired timer
            // reads 0.
            if (m_uEndTime > TimeSynchronization.ServerTimestamp)
                m_fLeftTime = m_uEndTime - TimeSynchronization.ServerTimestamp;
            else
                m_fLeftTime = 0f;
            Protobox chestInfo = Singleton<ProtoManager>.instance.ProtoBoxMgr.get((int)m_chestID);
            if (chestInfo == null)
            {
                Debug.LogError("Can not Get Chest ID = " + m_chestID.ToString());
                return;
            }
            Protoboxrule pbr = Singleton<ProtoManager>.instance.ProtoBoxRuleTable.get((int)chestInfo.type);
            if (pbr == null)
            {
                Debug.LogError("Can not Get ChestRule, chestID = " + m_chestID.ToString());
                return;
            }
            // Reaching zero switches to opened and redraws. The rest of this frame still writes
            // 00:00:00 to the hidden opening panel.
            int nLeftTime = (int)m_fLeftTime;
            if (nLeftTime <= 0)
            {
                nLeftTime = 0;
                m_chestState = eChestState.eChestState_Opened;
                RefreshState();
            }
            // The displayed time never exceeds the configured duration. For example, with boxtime
            // 3600 and 3700 seconds left, the label shows 01:00:00.
            if (nLeftTime > pbr.boxtime)
            {
                nLeftTime = pbr.boxtime;
            }

            // Splits seconds into hours, minutes and seconds. For example, 3725 becomes 01:02:05.
            m_textOpenLeft.text = string.Format("{0:d2}:{1:d2}:{2:d2}", nLeftTime / 3600, (nLeftTime / 60) % 60, nLeftTime % 60);
            m_textOpenCost.text = GameDefine.GetCostOfTime(nLeftTime).ToString();
        }
        else if (m_chestState == eChestState.eChestState_Opened)
        {
            // Runs every frame while the chest is opened, which keeps the open animation playing
            // at normal speed.
            m_aniBox.Play("boxopenui");
            m_aniBox["boxopenui"].speed = 1;
        }
    }

    public void DelBox()
    {
        // The none state skips the table lookups in RefreshState and deactivates the whole item.
        m_chestState = eChestState.eChestState_None;
        RefreshState();
    }

    public void SetChest(uint endTime, uint chestID, eChestState state)
    {
        m_uEndTime = endTime;
        m_chestID = chestID;
        m_chestState = state;
        // An opening chest whose end time is zero or already past goes straight to opened. An end
        // time equal to the server time stays opening with 0 left, and Update flips it on the next
        // frame.
        if (m_chestState == eChestState.eChestState_Opening)
        {
            if (m_uEndTime == 0)
            {
                m_chestState = eChestState.eChestState_Opened;//开启时间结束
            }
            else if (m_uEndTime < TimeSynchronization.ServerTimestamp)
            {
                m_fLeftTime = 0f;
                m_chestState = eChestState.eChestState_Opened;//开启时间结束
            }
            else
            {
                m_fLeftTime = m_uEndTime - TimeSynchronization.ServerTimestamp;
            }
        }
        RefreshState();
    }
    //宝箱开启需要的符文万能石
    private uint GetCost()
    {
        // Whole minutes left, rounded down, plus one. For example, 150 seconds cost 3, and 0
        // seconds still cost 1.
        uint nCost = (uint)(m_fLeftTime / 60f);
        ++nCost;
        return nCost;
    }
    #region 刷新界面
    private void RefreshUnLock(Protoboxrule pbr, Protobox pb)
    {
        m_tfClosed.gameObject.SetActive(true);
        Text textTime = transform.FindChild("State_lock/OpenNeedTime").GetComponent<Text>();
        Text textLevel = transform.FindChild("State_lock/Level").GetComponent<Text>();
        textLevel.text = pb.level + "级宝箱";
        // Picks one unit using integer division. For example, 45 shows as 45 seconds, 150 as 2
        // minutes and 7200 as 2 hours.
        int nTime = pbr.boxtime;
        if (nTime < 60)
        {
            textTime.text = nTime + "秒";
        }
        else if (nTime < 60 * 60)
        {
            textTime.text = nTime / 60 + "分钟";
        }
        else
        {
            textTime.text = nTime / 3600 + "小时";
        }
    }
    private void RefreshOpening(Protoboxrule pbr, Protobox pb)
    {
        m_tfOpening.gameObject.SetActive(true);
        // Shows the full configured duration. Update replaces it with the live remaining time on
        // the next frame.
        m_textOpenCost.text = GameDefine.GetCostOfTime(pbr.boxtime).ToString();
        m_textOpenLeft.text = string.Format("{0:d2}:{1:d2}:{2:d2}", pbr.boxtime / 3600, (pbr.boxtime / 60) % 60, pbr.boxtime % 60);
    }
    private void RefreshComplete(Protoboxrule pbr, Protobox pb)
    {
        m_tfComplete.gameObject.SetActive(true);
    }

    private void RefreshState()
    {
        Protobox pb = null;
        Protoboxrule pbr = null;
        // In the none state pb and pbr stay null, and only the None case, which does not use them,
        // is reached. A missing table entry logs an error and returns before any panel is reset.
        if (m_chestState != eChestState.eChestState_None)
        {
            pb = Singleton<ProtoManager>.instance.ProtoBoxMgr.get((int)m_chestID);
            if (pb == null)
            {
                Debug.LogError("Can not Get Chest ID = " + m_chestID.ToString());
                return;
            }
            pbr = Singleton<ProtoManager>.instance.ProtoBoxRuleTable.get((int)pb.type);
            if (pbr == null)
            {
                Debug.LogError("Can not Get ChestRule, chestID = " + m_chestID.ToString());
                return;
            }
            // The icon arrives asynchronously and replaces the sprite whenever it loads. A
            // non-texture result is ignored.
            ResLoadMgr.Instance().LoadRes( pbr.icon, BundleResType.BundleResType_Icon, (BundleRes br) =>
                 {
                     Texture2D texture2D = br.m_resObj as Texture2D;
                     if(texture2D == null)
                     {
                         return;
                     }
                     m_imgIcon.sprite = Sprite.Create( texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
                 });

        }
       
        

        m_tfClosed.gameObject.SetActive(false);
        m_tfComplete.gameObject.SetActive(false);
        m_tfOpening.gameObject.SetActive(false);
        // The open animation is rewound and frozen on every refresh. Only the opened case starts
        // it again.
        m_aniBox["boxopenui"].speed = 0;
        m_aniBox["boxopenui"].time = 0;
        switch (m_chestState)
        {
            case eChestState.eChestState_None:
                SetEnable(false);
                break;
            case eChestState.eChestState_Chest:
                SetEnable(true);

                RefreshUnLock(pbr, pb);
                break;
            case eChestState.eChestState_Opening:
                SetEnable(true);

                RefreshOpening(pbr, pb);
                break;
            case eChestState.eChestState_Opened:
                SetEnable(true);

                RefreshComplete(pbr, pb);
                m_aniBox.Play("boxopenui");
                m_aniBox["boxopenui"].speed = 1;
                break;
            default:
                break;
        }
    }
    #endregion

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
    }

    void OnClick()
    {
        // Locked and opening chests both go through the confirmation panel with their end time and
        // slot. An opened chest is requested directly, and the none state ignores clicks.
        if (m_chestState == eChestState.eChestState_Chest)
        {
            BoxConfirmPanel.Instance().ConfirmBox(m_chestID, m_chestState, m_uEndTime, m_slot);

            
        }
        else if (m_chestState == eChestState.eChestState_Opening)
        {
            BoxConfirmPanel.Instance().ConfirmBox(m_chestID, m_chestState, m_uEndTime, m_slot);
        }
        else if (m_chestState == eChestState.eChestState_Opened)
        {
            ServerMsgMgr.Instance().OpenBox(Slot);
        }
    }

}
