/*
 * Displays one skin card in a grid of four columns. SetData stores a Protoskin, replaces the
 * card's red-dot notice, cancels any running sale countdown and calls RefreshData. RefreshData
 * fills in the name, price and currency icon, starts an asynchronous icon load, then sets the
 * ownership and progress flags in RefreshFlag before the mall markers in RefreshMallFlag. That
 * order matters, because an out-of-print item hides controls that RefreshFlag showed. Clicking the
 * card, or the button once the balance check passes, opens ChildPifuPanel with the same data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class PiFuContainer : MonoBehaviour, IPointerClickHandler{
    /// <summary>
    /// Cell pitch in local units and the column count used by SetIndexPos.
    /// </summary>
    const int m_nWidth = 450;
    const int m_nHeight = 530;
    const int m_nColNum = 4;
    Transform m_tfUsedFlag = null;
    Transform m_tfHasFlag = null;

    Transform m_tfOutPrintFlag = null;
    Text m_textDescribe = null;
    Transform m_tfExchangeFlag = null;

    Transform m_tfProgress = null;
    Text m_textProgress = null;
    Image m_imgProgressFilled = null;

    Image m_Icon = null;
    Text m_textName = null;

    Text m_textPrice = null;

    Transform m_tfDiscountFlag = null;
    Transform m_tfDiscountCtrl = null;
    Text m_textDiscountPrice = null;

    Transform m_tfLimitSaleFlag = null;
    Transform m_tfLimitTimeFlag = null;

    Text m_textSaleTime = null;
    Text m_textLifeTime = null;
    /// <summary>
    /// Handle of the repeating sale-countdown timer; 0 means no timer is running.
    /// </summary>
    int m_nSaleTimer = 0;

    Transform m_tfMoney1 = null;
    Transform m_tfMoney2 = null;
    Transform m_tfMoney3 = null;

    Button m_btnDo = null;

    Protoskin m_data = null;
    void Awake()
    {
        m_Icon = transform.FindChild("Iconbg/Icon").GetComponent<Image>();
        m_textName = transform.FindChild("Name").GetComponent<Text>();
        m_btnDo = transform.FindChild("Button").GetComponent<Button>();
        m_btnDo.onClick.AddListener(OnClickButton);
        m_textPrice = transform.FindChild("Button/Price").GetComponent<Text>();



        m_tfUsedFlag = transform.FindChild("UseFlag");
        m_tfUsedFlag.gameObject.SetActive(false);

        m_tfHasFlag = transform.FindChild("HasFlag");
        m_tfHasFlag.gameObject.SetActive(false);


        m_tfExchangeFlag = transform.FindChild("ExChangeFlag");
        m_tfExchangeFlag.gameObject.SetActive(false);




        m_tfOutPrintFlag = transform.Find("OutPrintCtrl");
        m_tfOutPrintFlag.gameObject.SetActive(false);
        m_textDescribe = m_tfOutPrintFlag.Find("Text").GetComponent<Text>();



        m_tfProgress = transform.FindChild("Progress");
        m_tfProgress.gameObject.SetActive(false);
        m_imgProgressFilled = transform.FindChild("Progress/Filled").GetComponent<Image>();
        m_textProgress = transform.FindChild("Progress/Text").GetComponent<Text>();



        m_tfMoney1 = transform.FindChild("Button/Image1");
        m_tfMoney2 = transform.FindChild("Button/Image2");
        m_tfMoney3 = transform.FindChild("Button/Image3");

        m_tfLimitTimeFlag = transform.Find("LimitTimeFlag");
        m_textLifeTime = transform.Find("LifeTime").GetComponent<Text>();

        m_tfLimitSaleFlag = transform.Find("LimitSaleFlag");
        m_textSaleTime = transform.Find("SaleTime").GetComponent<Text>();

        m_tfDiscountFlag = transform.Find("DiscountFlag");
        m_tfDiscountCtrl = transform.Find("DiscountCtrl");
        m_textDiscountPrice = transform.Find("DiscountCtrl/Text").GetComponent<Text>();


    }



	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}


    /// <summary>
    /// FocusMgr registration for the red dot; 0 means nothing is registered.
    /// </summary>
    uint m_uNoticeID = 0;
    /// <summary>
    /// The red dot counts synthesis only for an unowned skin and evolution only for an owned one.
    /// Returns false when no data is set.
    /// </summary>
    bool CheckPifuNotice()
    {
        if (m_data == null)
        {
            return false;
        }

        bool bHasSynthesis= ItemsMgr.Instance().CanSynthsisItem(m_data.id);
        if (AccountInfoMgr.Instance().IsHasSkin((ushort)m_data.id))
        {
            bHasSynthesis = false;
        }

        bool bCanEvolution = ItemsMgr.Instance().CanEvolutionItem(m_data.id);
        if (!AccountInfoMgr.Instance().IsHasSkin((ushort)m_data.id))
        {
            bCanEvolution = false;
        }
        return bHasSynthesis || bCanEvolution;
    }

    public void SetData(Protoskin data)
    {
        m_data = data;

        // The previous registration is removed first so repeated SetData calls don't pile up
        // notices on the same FocusTag.
        if (m_uNoticeID != 0)
        {
            FocusMgr.Instance().RemoveFocusNotice(m_uNoticeID);
            m_uNoticeID = 0;
        }
        m_uNoticeID = FocusMgr.Instance().RegisterFocusNotice(transform.Find("FocusTag"), CheckPifuNotice, FocusType.eFocusType_RedDot);


        // The timer must be cancelled before RefreshData, which may start a new one. Otherwise the
        // old timer keeps running, its handle is lost, and its callback reads the new m_data.
        if (m_nSaleTimer != 0)
        {
            Timer.Instance().RemoveTimer(m_nSaleTimer);
            m_nSaleTimer = 0;
        }
        RefreshData();
    }

    void RefreshMoneyTag()
    {
        m_tfMoney1.gameObject.SetActive(false);
        m_tfMoney2.gameObject.SetActive(false);
        m_tfMoney3.gameObject.SetActive(false);
        // Codes 1, 2 and 3 show the matching icon, and any other value shows none. OnClickButton
        // uses the same codes for Money, Gold and Token.
        switch (m_data.moneytype)
        {
            case 1:
                {
                    m_tfMoney1.gameObject.SetActive(true);
                }
                break;
            case 2:
                {
                    m_tfMoney2.gameObject.SetActive(true);
                }
                break;
            case 3:
                {
                    m_tfMoney3.gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }
    }
    void CalculateLeftTime()
    {
        // Compares the linked timed skin's limit_time with the elapsed time in whole minutes. A
        // start time of 0 shows the full limit.
        Protoskin skinInfo = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_data.time_skinid);
        uint uStartTime = TimerSkinMgr.Instance().GetStartTime(skinInfo.id);
        if(uStartTime == 0)
        {
            m_textLifeTime.text = skinInfo.limit_time + "分钟";
        }
        else
        {
            uint uCurTime = 0;
            // The guard stops the unsigned subtraction from wrapping when server time is behind
            // the start. With a limit of 30 and a start 600 s ago, 10 minutes have passed and the
            // text shows 20. Any elapsed time beyond the limit shows 0.
            if (TimeSynchronization.ServerTimestamp > uStartTime)
            {
                uCurTime = (uint)TimeSynchronization.ServerTimestamp - uStartTime;
            }
            uCurTime = uCurTime / 60;
            if (uCurTime > skinInfo.limit_time)
            {
                 m_textLifeTime.text = "0分钟";
            }
            else
            {
                m_textLifeTime.text = string.Format("{0}分钟", skinInfo.limit_time - uCurTime);
            }
        }

    }
    void CalculateSaleTime()
    {
        int nMallID = MallMgr.Instance().GetMallIDWithItemID(m_data.id);
        SaleProduct product = MallMgr.Instance().GetSaleProduct(nMallID);
        uint uRemainTime = 0;
        // The same unsigned guard applies here; a sale end at or before now shows the expired text
        // and returns.
        if (product.timeEnd > TimeSynchronization.ServerTimestamp)
        {
            uRemainTime = product.timeEnd - (uint)TimeSynchronization.ServerTimestamp;
        }
        else{
            m_textSaleTime.text = "已过期";
            return;
        }
        
        // With 90061 s left there are 25 hours and 1 day, so the day count is shown. At 5400 s
        // there are 0 days and 1 hour, which shows "01" with the hour suffix. At 3599 s the text
        // is "59:59".
        uint nHour = uRemainTime / 3600;
        uint nDay = nHour / 24;
        uint nMin = (uRemainTime / 60) % 60;
        uint nSec = uRemainTime % 60;
        if (nDay > 0)
        {
            m_textSaleTime.text = string.Format("{0}天", nDay);
        }
        else if (uRemainTime < 3600)
        {
            m_textSaleTime.text = string.Format("{0:d2}:{1:d2}", nMin, nSec);
        }
        else
        {
            m_textSaleTime.text = string.Format("{0:d2}小时", nHour);
        }
    }
    void RefreshLimitTime()
    {
        int nLimitID = m_data.time_skinid;
        if (nLimitID == 0)
        {
            m_tfLimitTimeFlag.gameObject.SetActive(false);
            m_textLifeTime.gameObject.SetActive(false);
            return;
        }

        // The limit flag and remaining time appear only while the player owns the linked timed
        // skin.
        if (AccountInfoMgr.Instance().IsHasSkin(nLimitID))
        {
            m_tfLimitTimeFlag.gameObject.SetActive(true);
            m_textLifeTime.gameObject.SetActive(true);
            CalculateLeftTime();
        }
        else
        {
            m_tfLimitTimeFlag.gameObject.SetActive(false);
            m_textLifeTime.gameObject.SetActive(false);
        }
    }
    void RefreshMallFlag()
    {
        // All mall markers are hidden first. Owned skins, and items with mall ID 0, keep none.
        m_tfOutPrintFlag.gameObject.SetActive(false);
        m_tfDiscountFlag.gameObject.SetActive(false);
        m_tfDiscountCtrl.gameObject.SetActive(false);
        m_tfLimitSaleFlag.gameObject.SetActive(false);
        m_textSaleTime.gameObject.SetActive(false);

        if (AccountInfoMgr.Instance().IsHasSkin(m_data.id))
        {
            return;
        }

        int nMallID = MallMgr.Instance().GetMallIDWithItemID(m_data.id);
        if (nMallID == 0)
        {
            return;
        }


        // The discount and time-limit markers are independent. Out-of-print is checked only when
        // the item is not time-limited.
        if (MallMgr.Instance().IsDiscountValued(nMallID))
        {
            m_tfDiscountFlag.gameObject.SetActive(true);
            m_tfDiscountCtrl.gameObject.SetActive(true);
            m_textDiscountPrice.text = MallMgr.Instance().GetSaleProduct(nMallID).money.ToString();
        }
        if (MallMgr.Instance().IsTimeLimitAndValued(nMallID))
        {
            m_tfLimitSaleFlag.gameObject.SetActive(true);
            m_textSaleTime.gameObject.SetActive(true);
            CalculateSaleTime();
            // The repeating timer keeps the countdown text current, and its handle is stored so
            // SetData and OnDisable can remove it.
            m_nSaleTimer = Timer.Instance().AddTimer(1, true, () =>
            {
                CalculateSaleTime();
            }, eTimerType.eTimerType_InHall);
        }
        else if (MallMgr.Instance().IsOutPrint(nMallID))
        {
            m_tfOutPrintFlag.gameObject.SetActive(true);
            m_textDescribe.text = m_data.describe;
            // This hides the button, exchange flag and progress bar that RefreshFlag may have
            // shown, which is why RefreshMallFlag must run after it.
            m_btnDo.gameObject.SetActive(false);
            m_tfExchangeFlag.gameObject.SetActive(false);
            m_tfProgress.gameObject.SetActive(false);
        }
    }
    void RefreshData()
    {
        m_textName.text = m_data.name;
        RefreshMoneyTag();

        m_textPrice.text = m_data.price.ToString();
        // The sprite is set only if the loaded resource is a Texture2D; otherwise the previous
        // icon stays.
        ResLoadMgr.Instance().LoadRes(m_data.icon, BundleResType.BundleResType_Icon, delegate( BundleRes br )
            {   
                Texture2D tex2d = br.m_resObj as Texture2D;
                if (tex2d == null)
                {
                    return;
                }
                m_Icon.sprite = Sprite.Create(tex2d, new Rect(0,0,tex2d.width,tex2d.height), new Vector2(0.5f,0.5f));
            });


        RefreshFlag();

        RefreshMallFlag();
    }
    void SetEvolutionProgress()
    {
        Protoevolution evolutionInfo = EvolutionMgr.Instance().GetEvolutionInfo(m_data.id);
        int nMaxNum = 0;
        int nHarveNum = 0;
        if (evolutionInfo != null)
        {
            // A tid of -1 marks a fully evolved skin, which shows MAX with a full bar. Null
            // evolution info leaves the progress text and fill unchanged.
            if (evolutionInfo.tid == -1)
            {
                m_textProgress.text = "MAX";
                m_imgProgressFilled.fillAmount = 1.0f;
                return;
            }
            // 需求的物品个数.
            for (int i = 0; i < evolutionInfo.needsid.Count; ++i)
            {
                nMaxNum += evolutionInfo.needsnum[i];
                nHarveNum += ItemsMgr.Instance().GetItemCount(evolutionInfo.needsid[i]);
            }
            m_textProgress.text = string.Format("{0:D}/{1:D}", nHarveNum, nMaxNum);
            if (nMaxNum != 0)
            {
                m_imgProgressFilled.fillAmount = nHarveNum / (nMaxNum * 1.0f);
            }
            else
            {
                m_imgProgressFilled.fillAmount = 0.0f;
            }
        }

    }
    void SetSynthesisProgress()
    {
        Protosynthesis synthesisInfo = SynthesisMgr.Instance().GetSynthesisInfo(m_data.id);
        int nMaxNum = 0;
        int nHarveNum = 0;
        if (m_data != null)
        {
            // 需求的物品个数.
            for (int i = 0; i < synthesisInfo.needsid.Count; ++i)
            {
                nMaxNum += synthesisInfo.needsnum[i];
                nHarveNum += ItemsMgr.Instance().GetItemCount(synthesisInfo.needsid[i]);
            }
        }
        // Same summing as evolution; a zero total shows the count text with an empty bar.
        m_textProgress.text = string.Format("{0:D}/{1:D}", nHarveNum, nMaxNum);
        if (nMaxNum != 0)
        {
            m_imgProgressFilled.fillAmount = nHarveNum / (nMaxNum * 1.0f);
        }
        else
        {
            m_imgProgressFilled.fillAmount = 0.0f;
        }
    }
    void OnClickButton()
    {
        // Checks the balance in the skin's own currency and shows that currency's notice when it
        // is short. Unknown currency codes skip the check, and the button only opens the detail
        // panel.
        if (m_data.moneytype == 1)
        {
            if (AccountInfoMgr.Instance().Money < m_data.price)
            {
                NoticeMgr.Instance().Notice(103);
                return;
            }
        }
        else if (m_data.moneytype == 2)
        {
            if (AccountInfoMgr.Instance().Gold < m_data.price)
            {
                NoticeMgr.Instance().Notice(102);
                return;
            }
        }
        else if (m_data.moneytype == 3)
        {
            if (AccountInfoMgr.Instance().Token < m_data.price)
            {
                NoticeMgr.Instance().Notice(104);
                return;
            }
        }
        
        ChildPifuPanel.Instance().SetEnable(true);
        ChildPifuPanel.Instance().SetData(m_data);
    }
    void OnDisable()
    {
        // Disabling stops the countdown, and it restarts only on the next SetData.
        if (m_nSaleTimer != 0)
        {
            Timer.Instance().RemoveTimer(m_nSaleTimer);
            m_nSaleTimer = 0;
        }
    }
    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
    }

    public void SetIndexPos(int nIndex)
    {
        // Cells are placed row by row. Index 5 falls in column 1, row 1, giving (450, -535), where
        // the extra -5 is a fixed offset.
        transform.localPosition = new Vector3(nIndex % m_nColNum * m_nWidth, -1 * (nIndex / m_nColNum) * m_nHeight - 5);
    }
    void RefreshLimitFlag()
    {
        // Used only for unowned cards. When a timed version exists, the used flag shows whether
        // that version is in use, and its remaining time is refreshed.
        int nLimitID = m_data.time_skinid;
        if (nLimitID == 0)
        {
            return;
        }

        if (AccountInfoMgr.Instance().IsUsedSkin(nLimitID))
        {
            m_tfUsedFlag.gameObject.SetActive(true);
        }
        else
        {
            m_tfUsedFlag.gameObject.SetActive(false);
        }
        RefreshLimitTime();
    }
    public void RefreshFlag()
    {
        // Every flag and the button are reset so nothing lingers from the previous data. The
        // progress bar is instead set explicitly in each branch below.
        m_tfHasFlag.gameObject.SetActive(false);
        m_tfUsedFlag.gameObject.SetActive(false);

        m_btnDo.gameObject.SetActive(false);
        m_tfExchangeFlag.gameObject.SetActive(false);

        m_tfLimitTimeFlag.gameObject.SetActive(false);
        m_textLifeTime.gameObject.SetActive(false);


        if (AccountInfoMgr.Instance().IsHasSkin(m_data.id))
        {
            m_tfHasFlag.gameObject.SetActive(true);

          

            if (EvolutionMgr.Instance().Has(m_data.id))
            {
                m_tfProgress.gameObject.SetActive(true);
                SetEvolutionProgress();
            }
            else
            {
                m_tfProgress.gameObject.SetActive(false);
            }

            if (AccountInfoMgr.Instance().IsUsedSkin(m_data.id))
            {
                m_tfUsedFlag.gameObject.SetActive(true);
            }
        }
        else
        {
            // When a skin can be synthesised, the buy button is replaced by the exchange flag and
            // progress. Otherwise the buy button shows.
            if (SynthesisMgr.Instance().Has(m_data.id))
            {
                SetSynthesisProgress();
                m_tfProgress.gameObject.SetActive(true);
                m_tfExchangeFlag.gameObject.SetActive(true);
                m_btnDo.gameObject.SetActive(false);
            }
            else
            {
                m_tfProgress.gameObject.SetActive(false);
                m_btnDo.gameObject.SetActive(true);
            }
            RefreshLimitFlag();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {

        // A press that landed on the buy button is left to its own onClick, so the detail panel
        // doesn't open twice.
        if (eventData.lastPress != null && eventData.lastPress == m_btnDo.gameObject)
        {
            return;
        }
        AudioMgr.Instance().PlayAudio(GameDefine.SOUNDBUTTONID);
        ChildPifuPanel.Instance().SetEnable(true);
        ChildPifuPanel.Instance().SetData(m_data);
    }

    public int GetDataID()
    {
        // Returns 0 when no data has been set, as does GetTimerLimitID.
        if (m_data != null)
        {
            return m_data.id;
        }
        return 0;
    }

    public int GetTimerLimitID()
    {
        if (m_data != null)
        {
            return m_data.time_skinid;
        }
        return 0;
    }
}
