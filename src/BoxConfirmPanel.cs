/*
 * Shows the chest in one slot and lets the player either start unlocking it or open it at once for
 * diamonds. ConfirmBox fills the icon, reward counts and costs from the box and box-rule tables,
 * and picks which of two button groups to show. It also stores the slot, the rule type and the
 * cost in fields. The OpenCost and UnLock click handlers read those fields to send the matching
 * server request and then close the panel. The static instance is set in Awake, so Instance()
 * returns null before the panel has woken.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宝箱解锁界面
/// </summary>
public class BoxConfirmPanel : UIPanel
{
    private static BoxConfirmPanel m_instance;

    private Transform m_tfParent;
    private Image m_imgBoxIcon;
    private Transform m_tfStateChest;
    private Transform m_tfStateOpening;
    private Text m_textCostInChest;
    private Text m_textCostInOpening;
    private Transform m_tfInfoTotal;
    private Transform m_tfInfoHigh;
    private Transform m_tfInfoMiddle;
    private Text m_textTotal;
    private Text m_textHigh;
    private Text m_textMiddle;

    /// <summary>
    /// Rule type taken from the box-rule table in ConfirmBox; OpenCost sends it as the item ID of
    /// the purchase report.
    /// </summary>
    private int m_nBoxType;
    /// <summary>
    /// Diamond cost of an immediate open. ConfirmBox works it out from the full unlock time when
    /// the end time has passed, and from the seconds left otherwise.
    /// </summary>
    private double m_lfCost;
    /// <summary>
    /// Slot of the chest on show; both server requests act on this slot, so it must be set by
    /// ConfirmBox before either button is pressed.
    /// </summary>
    private ushort m_uSlot;

    public static BoxConfirmPanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        m_tfParent = transform.Find("Frame");
        m_imgBoxIcon = transform.Find("Frame/BoxIcon").GetComponent<Image>();

        m_tfStateChest = transform.Find("StateChest");
        m_tfStateOpening = transform.Find("StateOpening");

        // Both state groups have a cost button wired to OpenCost, so opening at once is offered in
        // either state, while only the chest group has the unlock button.
        Button buttonChange = transform.Find("StateChest/ButtonCost").GetComponent<Button>();
        buttonChange.onClick.AddListener(OpenCost);
        Button buttonUnlock = transform.Find("StateChest/ButtonUnLock").GetComponent<Button>();
        buttonUnlock.onClick.AddListener(UnLock);
        m_textCostInChest = transform.Find("StateChest/ButtonCost/TextCost").GetComponent<Text>();

        Button buttonOpening = transform.Find("StateOpening/ButtonCost").GetComponent<Button>();
        buttonOpening.onClick.AddListener(OpenCost);
        m_textCostInOpening = transform.Find("StateOpening/ButtonCost/TextCost").GetComponent<Text>();

        Button buttonClose = transform.Find("ButtonClose").GetComponent<Button>();
        buttonClose.onClick.AddListener(
            () =>
            {
                SetEnable(false);
            });

        m_tfInfoTotal = transform.Find("Info/Total");
        m_textTotal = m_tfInfoTotal.FindChild("Text").GetComponent<Text>();
        m_tfInfoHigh = transform.Find("Info/High");
        m_textHigh = m_tfInfoHigh.FindChild("Text").GetComponent<Text>();
        m_tfInfoMiddle = transform.Find("Info/Middle");
        m_textMiddle = m_tfInfoMiddle.FindChild("Text").GetComponent<Text>();
    }

    /// <summary>
    /// uID keys the box table, and that row's type keys the box-rule table, which supplies the
    /// icon, the rule type and the unlock time (boxtime).
    /// </summary>
    public void ConfirmBox(uint uID, eChestState eState, uint uEndTime, ushort uSlot)
    {
        Protobox data = Singleton<ProtoManager>.instance.ProtoBoxMgr.get((int)uID);
        if (null == data)
        {
            return;
        }
        m_uSlot = uSlot;
        SetEnable(true);

        Protoboxrule dataRule = Singleton<ProtoManager>.instance.ProtoBoxRuleTable.get((int)data.type);

        m_nBoxType = dataRule.type;

        if (null != data)
        {
            // The icon loads asynchronously and is swapped in by the callback; until then, or if
            // the result is not a Texture2D, the image keeps its previous sprite.
            ResLoadMgr.Instance().LoadRes(dataRule.icon, BundleResType.BundleResType_Icon,
                (br) =>
                {
                    Texture2D tex = br.m_resObj as Texture2D;
                    if (tex == null)
                    {
                        return;
                    }
                    m_imgBoxIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                });
        }

        // The total counts all three grades, but only high and middle have their own rows, each
        // hidden at zero; for example high 0, middle 2, low 3 gives a total of 5, the high row
        // hidden and the middle row showing 2.
        int nTotalNumber = data.high_num + data.middle_num + data.low_num;
        m_textTotal.text = nTotalNumber.ToString();
        if (data.high_num > 0)
        {
            m_tfInfoHigh.gameObject.SetActive(true);
            m_textHigh.text = data.high_num.ToString();
        }
        else
        {
            m_tfInfoHigh.gameObject.SetActive(false);
        }
        if (data.middle_num > 0)
        {
            m_tfInfoMiddle.gameObject.SetActive(true);
            m_textMiddle.text = data.middle_num.ToString();
        }
        else
        {
            m_tfInfoMiddle.gameObject.SetActive(false);
        }

        // The chest-state button always shows the price for the full unlock time, whatever the end
        // time.
        m_textCostInChest.text = GameDefine.GetCostOfTime(dataRule.boxtime).ToString();
        // When uEndTime is already below ServerTime, the chest is forced to the not-yet-unlocking
        // state and the opening-state price also uses the full unlock time.
        if (uEndTime < TimeSynchronization.ServerTime)
        {
            eState = eChestState.eChestState_Chest;
            m_textCostInOpening.text = GameDefine.GetCostOfTime(dataRule.boxtime).ToString();
            m_lfCost = GameDefine.GetCostOfTime(dataRule.boxtime);
        }
        else
        {
            // Seconds left are uEndTime minus ServerTimestamp, cast to int; for example an end of
            // 1000 with a timestamp of 940 prices 60 seconds.
            m_lfCost = GameDefine.GetCostOfTime((int)(uEndTime - TimeSynchronization.ServerTimestamp));
            m_textCostInOpening.text = GameDefine.GetCostOfTime((int)(uEndTime - TimeSynchronization.ServerTimestamp)).ToString();
        }

        // A chest that is not unlocking offers the unlock button only when ChestPanel reports no
        // other chest opening; otherwise only the pay-to-open group is shown. A chest that is
        // already unlocking always gets the opening group.
        if (eState == eChestState.eChestState_Chest)
        {
            if (ChestPanel.Instance().HasOpening())
            {
                m_tfStateChest.gameObject.SetActive(false);
                m_tfStateOpening.gameObject.SetActive(true);
            }
            else
            {
                m_tfStateChest.gameObject.SetActive(true);
                m_tfStateOpening.gameObject.SetActive(false);
            }
        }
        else
        {
            m_tfStateChest.gameObject.SetActive(false);
            m_tfStateOpening.gameObject.SetActive(true);
        }
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
    }

    private void OpenCost()
    {
        // The purchase report sends quantity "1" and the stored cost as text before the open
        // request goes out.
        ThirdInterFace.Instance().PurChase("开宝箱", m_nBoxType.ToString(), "1", m_lfCost.ToString(), "钻石");

        // The panel closes straight after sending, without waiting for the server's reply.
        ServerMsgMgr.Instance().OpenBoxImmediate(m_uSlot);
        SetEnable(false);
    }

    private void UnLock()
    {
        // Asks the server to start unlocking the stored slot, then closes without waiting for a
        // reply.
        ServerMsgMgr.Instance().StartUnLockBox(m_uSlot);
        SetEnable(false);
    }
}
