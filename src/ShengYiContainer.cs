/*
 * Drives one card in a horizontal carousel of clothes entries. SetData stores a Protoclothes
 * record and registers a red-dot notice checked by CheckShengYiNotice. It then calls RefreshData,
 * which fills the name, level, in-use flag and progress bar, and requests the record's prefab;
 * OnLoad instantiates that prefab as a child model. Whether the account owns the clothes decides
 * what is shown: owned entries show their level and evolution progress, unowned ones show level 0
 * and synthesis progress. Clicks and drags go to ShengYiPanel to slide the carousel or open
 * ChildShengYiPanel, and a drag blocks further move requests until the panel raises
 * m_eventMoveEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShengYiContainer : MonoBehaviour,IDragHandler {
    private Transform m_tfUseFlag;
    private Text m_textName;
    private Text m_textLevel;
    private Transform m_tfProgress;
    private Text m_textProgress;
    private Image m_imgProgressFilled;

    /// <summary>
    /// Gate for OnDrag: cleared once a drag has requested a move and set again by OnMoveEnd, so one
    /// swipe issues one MoveDir call while the panel is still moving.
    /// </summary>
    private bool m_bReceiveMove = true;
    private bool m_bAddedCallback = false;
    /// <summary>
    /// Starts as an empty instance, so GetDataId and CheckShengYiNotice have an object to read
    /// before SetData runs.
    /// </summary>
    private Protoclothes m_data = new Protoclothes();
    /// <summary>
    /// Handle from FocusMgr.RegisterFocusNotice; 0 means no notice is registered.
    /// </summary>
    private uint m_uNoticeID = 0;

    /// <summary>
    /// Model instantiated by OnLoad; RefreshData destroys it first, so each refresh replaces the
    /// previous model.
    /// </summary>
    private Transform m_tfCamreChild = null;
    /// <summary>
    /// Caches child widgets by name, so these child paths must exist under this object; the Button
    /// on the same object routes clicks to OnClick.
    /// </summary>
    void Awake()
    {
        m_tfUseFlag = transform.FindChild("UseFlag");
        m_textName = transform.FindChild("Name").GetComponent<Text>();
        m_textLevel = transform.FindChild("Level").GetComponent<Text>();
        m_tfProgress = transform.FindChild("Progress");
        m_imgProgressFilled = transform.FindChild("Progress/Filled").GetComponent<Image>();
        m_textProgress = transform.FindChild("Progress/Text").GetComponent<Text>();
        Button button = transform.GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }
	void OnDestroy () {
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    /// <summary>
    /// Synthesis counts only while the clothes are not owned and evolution only once they are, so
    /// for one id just one of the two tests can light the dot; null data gives no dot.
    /// </summary>
    bool CheckShengYiNotice()
    {
        if(m_data == null)
        {
            return false;
        }
        bool bSynRed = ItemsMgr.Instance().CanSynthsisItem(m_data.id);
        if(AccountInfoMgr.Instance().HasClothes((ushort)m_data.id))
        {
            bSynRed = false;
        }

        bool bEvoRed = ItemsMgr.Instance().CanEvolutionItem(m_data.id);
        if (!AccountInfoMgr.Instance().HasClothes((ushort)m_data.id))
        {
            bEvoRed = false;
        }
        return bSynRed | bEvoRed;
    }
    /// <summary>
    /// The previous notice is removed before a new one is registered, so a card keeps one notice;
    /// it hangs on the FocusTag child and polls CheckShengYiNotice against the new m_data.
    /// </summary>
    public void SetData(Protoclothes ptData)
    {
        m_data = ptData;

        if(m_uNoticeID != 0)
        {
            FocusMgr.Instance().RemoveFocusNotice(m_uNoticeID);
            m_uNoticeID = 0;
        }
        m_uNoticeID = FocusMgr.Instance().RegisterFocusNotice(transform.Find("FocusTag"), CheckShengYiNotice, FocusType.eFocusType_RedDot);

        RefreshData(m_data);
    }

    /// <summary>
    /// Removes the notice and resets the handle to 0, so a later SetData does not try to remove it
    /// again.
    /// </summary>
    public void WillDel()
    {
        if (m_uNoticeID != 0)
        {
            FocusMgr.Instance().RemoveFocusNotice(m_uNoticeID);
            m_uNoticeID = 0;
        }
    }
    public short GetDataId()
    {
        if(m_data != null)
        {
            return m_data.id;
        }
        return 0;
    }
    
    /// <summary>
    /// The parameter supplies only the prefab name; the text and progress fields read m_data, which
    /// is why SetData passes m_data here.
    /// </summary>
    private void RefreshData(Protoclothes data)
    {
        if(m_tfCamreChild != null)
        {
            GameObject.Destroy(m_tfCamreChild.gameObject);
            m_tfCamreChild = null;
        }
        ResLoadMgr.Instance().LoadRes(data.prefab, BundleResType.BundleResType_Prefab, OnLoad);
        
        m_textName.text = m_data.name;
        if(AccountInfoMgr.Instance().HasClothes((ushort)m_data.id))
        {
            m_textLevel.text = m_data.level.ToString();
        }
        else
        {
            m_textLevel.text = "0";
        }
       
        // The used cloth id is cast to short to match the type of m_data.id before comparing.
        if(m_data.id == (short)AccountInfoMgr.Instance().GetUsedClothID())
        {
            m_tfUseFlag.gameObject.SetActive(true);
        }
        else
        {
            m_tfUseFlag.gameObject.SetActive(false);
        }
        if(AccountInfoMgr.Instance().HasClothes((ushort)m_data.id))
        {
            SetEvolutionProgress();
        }
        else
        {
            SetSynthesisProgress();
        }
    }

    /// <summary>
    /// Puts the model 28.2 units above the card's pivot, on the UI layer, with a UIDepth order one
    /// above SHENGYI_CONTAINER_ORDER. A null resource leaves the card without a model.
    /// </summary>
    void OnLoad(BundleRes br)
    {
        if(br.m_resObj == null)
        {
            return;
        }
        GameObject objSY = GameObject.Instantiate(br.m_resObj as GameObject);
        objSY.transform.SetParent(this.transform);
        objSY.transform.localScale = GameDefine.SCALE_PROJECTION_SHENGYI;
        objSY.transform.localPosition = Vector3.up * 28.2f;
        GameDefine.SetObjsLayer(objSY, "UI");
        UIDepth depth = objSY.AddComponent<UIDepth>();
        depth.isUI = false;
        depth.order = GameDefine.SHENGYI_CONTAINER_ORDER + 1;

        m_tfCamreChild = objSY.transform;
    }
    void OnClickButton()
    {
        ServerMsgMgr.Instance().UseClothes((ushort)m_data.id, true);
    }

    public void SetEnable(bool bEnable)
    {
        this.gameObject.SetActive(bEnable);
        if(bEnable)
        {
            m_bAddedCallback = true;
        }
    }

    void OnDisable()
    {
        if(m_bAddedCallback)
        {
            m_bAddedCallback = false;
        }
    }
    public void RefreshFlag()
    {
        if (m_data.id == (short)AccountInfoMgr.Instance().GetUsedClothID())
        {
            m_tfUseFlag.gameObject.SetActive(true);
        }
        else
        {
            m_tfUseFlag.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Cards sit 1100 units apart on x: index 0 at x = 0, index 2 at x = 2200, negative indexes to
    /// the left.
    /// </summary>
    public void SetIndexPos(int nIndex)
    {
        this.transform.localPosition = new Vector3(1100 * nIndex,0,0);
    }
    /// <summary>
    /// Each required item counts as min(owned, needed), so a surplus of one item cannot cover
    /// another. For example, needing 10 and 5 while owning 12 and 2 gives (10 + 2) / 15 = 80%. A
    /// missing entry, a tid of -1 or a zero total shows MAX with a full bar.
    /// </summary>
    void SetEvolutionProgress()
    {
        Protoevolution protoEvolution = EvolutionMgr.Instance().GetEvolutionInfo(m_data.id);
        int nTotalNum = 0;
        int nCurNum = 0;
        if (protoEvolution != null)
        {
            if(protoEvolution.tid == -1)
            {
                m_imgProgressFilled.fillAmount = 1;
                m_textProgress.text = "MAX";
                return;
            }
            for (int i = 0; i < protoEvolution.needsid.Count; ++i)
            {
                nTotalNum += protoEvolution.needsnum[i];
                int nCount = ItemsMgr.Instance().GetItemCount(protoEvolution.needsid[i]);
                if (nCount >= protoEvolution.needsnum[i])
                {
                    nCount = protoEvolution.needsnum[i];
                }
                nCurNum += nCount;
            }
            if (nTotalNum != 0)
            {
                float fNow = (float)nCurNum / (float)nTotalNum;
                m_imgProgressFilled.fillAmount = (float)nCurNum / (float)nTotalNum;
                // The ratio is truncated to an int before formatting, so 0.799 shows as 79%.
                m_textProgress.text = string.Format("{0:D}%", (int)(fNow * 100));
            }
            else
            {
                m_imgProgressFilled.fillAmount = 1;
                m_textProgress.text = "MAX";
            }
        }
        else
        {
            m_imgProgressFilled.fillAmount = 1;
            m_textProgress.text = "MAX";
        }
    }

    /// <summary>
    /// Uses the same capped sum over the synthesis recipe; a missing recipe or a zero total shows
    /// FULL rather than MAX.
    /// </summary>
    void SetSynthesisProgress()
    {
        Protosynthesis protoSyn= SynthesisMgr.Instance().GetSynthesisInfo(m_data.id);
        int nTotalNum = 0;
        int nCurNum = 0;
        if(protoSyn != null)
        {
            for(int i = 0; i < protoSyn.needsid.Count; ++i)
            {
                nTotalNum += protoSyn.needsnum[i];
                int nCount = ItemsMgr.Instance().GetItemCount(protoSyn.needsid[i]);
                if(nCount >= protoSyn.needsnum[i])
                {
                    nCount = protoSyn.needsnum[i];
                }
                nCurNum += nCount;
            }
        }
        if(nTotalNum != 0)
        {
            float fNow = (float)nCurNum / (float)nTotalNum;
            m_imgProgressFilled.fillAmount = (float)nCurNum / (float)nTotalNum;
            m_textProgress.text = string.Format("{0:D}%", (int)(fNow * 100));
        }
        else
        {
            m_imgProgressFilled.fillAmount = 1;
            m_textProgress.text = "FULL";
        }
    }

    /// <summary>
    /// Only a card whose local x lies within ±100 opens the detail panel; any other card slides the
    /// carousel instead, passing true when x is beyond +100.
    /// </summary>
    void OnClick()
    {
        float fPos = this.transform.localPosition.x;
        if (fPos < -100 || fPos > 100)
        {
            //移动
            ShengYiPanel.Instance().MoveDir(fPos > 100);
        }
        else
        {
            //进入详情界面
            AudioMgr.Instance().PlayAudio(GameDefine.SOUNDBUTTONID);

            ChildShengYiPanel.Instance().SetEnable(true);
            ChildShengYiPanel.Instance().SetData(m_data);
        }
    }

    /// <summary>
    /// A dragging pointer is made ineligible for click, so releasing after a swipe does not also
    /// run OnClick. A negative delta.x calls MoveDir(true) and a positive one calls MoveDir(false);
    /// a zero delta does nothing. After a move, the rest of the drag is ignored until
    /// m_eventMoveEnd fires.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.dragging)
        {
            eventData.eligibleForClick = false;
        }
        else
        {
            eventData.eligibleForClick = true;
        }
        if(!m_bReceiveMove)
        {
            return;
        }

        if (eventData.delta.x < 0)
        {
            ShengYiPanel.Instance().MoveDir(true);
            m_bReceiveMove = false;
            ShengYiPanel.Instance().m_eventMoveEnd += OnMoveEnd;
        }
        else if(eventData.delta.x > 0)
        {
            ShengYiPanel.Instance().MoveDir(false);
            m_bReceiveMove = false;
            ShengYiPanel.Instance().m_eventMoveEnd += OnMoveEnd;
        }

    }
    /// <summary>
    /// Unsubscribes itself, so each drag's subscription fires only once.
    /// </summary>
    void OnMoveEnd()
    {
        m_bReceiveMove = true;
        ShengYiPanel.Instance().m_eventMoveEnd -= OnMoveEnd;
    }
}
