/*
 * Shows the ranking lists in a fixed pool of 100 rows that Awake positions by hand. Three toggle
 * groups choose a mode, a ranking category and a period tab. Their values are packed into one
 * ushort as mode*100 + category*10 + tab and sent to RankMgr as the requested type. RefreshData
 * takes a type, ignores it unless it matches the current selection, fills the rows, marks the
 * local player's position, and sizes the scroll content to fit. Changing the category resets the
 * period tab and relabels the tabs and column titles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 文件说明：   排行榜界面
/// </summary>
public class RankPanel : UIPanel
{
    /// <summary>
    /// Also the number of pooled rows and the multiplier for the mode in the packed request type.
    /// </summary>
    const int m_nRankCount = 100;
    static RankPanel m_instance;
    Transform m_tfParent;
    Transform m_tfTemplate;

    Toggle m_tgModel1;      //Model
    Toggle m_tgModel2;

    Toggle m_tgRank1;       //Rank Selected
    Toggle m_tgRank2;
    Toggle m_tgRank3;

    Toggle m_tgChild1;      //rank child
    Toggle m_tgChild2;
    Toggle m_tgChild3;

    Text m_textChildInfo1;  //rank child text
    Text m_textChildInfo2;
    Text m_textChildInfo3;

    Text m_tfTitleAdd;      //title 积分增加
    Text m_tfTitleTotal;    //title 积分总和
    Transform m_tfTitileGrade;      //Title段位文字

    Transform m_tfNoneFlag;         //没有数据的提示

    Text m_textMyRank;
    private List<RankItem> m_listRankItems = new List<RankItem>();
    /// <summary>
    /// Vertical step between rows; the 14700 set in Awake is 100 rows times this height.
    /// </summary>
    const float fItemHeight = 147f;
    /// <summary>
    /// Current selections, each starting at 1, with the first toggle of each group on. Every
    /// listener returns early when its value is already set, so setting isOn in code does not send
    /// a second request.
    /// </summary>
    ushort m_uCtrlModel = 1;
    ushort m_uCtrlRank = 1;
    ushort m_uCtrlChild = 1;
    public static RankPanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;
        m_textMyRank = transform.Find("one/MyRank/Text").GetComponent<Text>();

        Button btnClose = transform.Find("ButtonBack").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });

        m_tgModel1 = transform.Find("CtrlModel/ToggleSingle").GetComponent<Toggle>();
        // The mode toggles are hidden right after setup, so the mode stays 1 unless it is set
        // another way.
        m_tgModel1.onValueChanged.AddListener((bool bSelected) =>
        {
            if (bSelected)
            {
                if (m_uCtrlModel == 1)
                    return;
                m_uCtrlModel = 1;
                RequestRank();
            }
        });
        // m_uCtrlModel is already 1 here, so the listener returns without a request.
        m_tgModel1.isOn = true;
        m_tgModel1.gameObject.SetActive(false);
        m_tgModel2 = transform.Find("CtrlModel/ToggleGroup").GetComponent<Toggle>();
        m_tgModel2.onValueChanged.AddListener((bool bSelected) =>
        {
            if (bSelected)
            {
                if (m_uCtrlModel == 2)
                    return;
                m_uCtrlModel = 2;
                RequestRank();
            }
        });
        m_tgModel2.isOn = false;
        m_tgModel2.gameObject.SetActive(false);

        m_tgRank1 = transform.Find("one/CtrlRank/Toggle0").GetComponent<Toggle>();
        m_tgRank1.onValueChanged.AddListener((bool bSelected) =>
        {
            if (bSelected)
            {
                if (m_uCtrlRank == 1)
                    return;
                m_uCtrlRank = 1;
                // A new category resets the period tab to 1 before the request, so the packed type
                // always uses tab 1 after a category switch.
                RefreshChildInfo();
                RequestRank();
            }
        });
        m_tgRank1.isOn = true;

        m_tgRank2 = transform.Find("one/CtrlRank/Toggle1").GetComponent<Toggle>();
        m_tgRank2.onValueChanged.AddListener((bool bSelected) =>
        {
            if (bSelected)
            {
                if (m_uCtrlRank == 2)
                    return;
                m_uCtrlRank = 2;
                RefreshChildInfo();
                RequestRank();
            }
        });
        m_tgRank2.isOn = false;
        m_tgRank3 = transform.Find("one/CtrlRank/Toggle2").GetComponent<Toggle>();
        m_tgRank3.onValueChanged.AddListener((bool bSelected) =>
        {
            if (bSelected)
            {
                if (m_uCtrlRank == 3)
                    return;
                m_uCtrlRank = 3;
                RefreshChildInfo();
                RequestRank();
            }
        });
        m_tgRank3.isOn = false;
        // The third category is hidden and has no labels in RefreshChildInfo.
        m_tgRank3.gameObject.SetActive(false);

        m_tgChild1 = transform.Find("one/CtrlChild/Child0").GetComponent<Toggle>();
        m_tgChild1.onValueChanged.AddListener((bool bSelected) =>
        {
            if (bSelected)
            {
                if (m_uCtrlChild == 1)
                    return;
                m_uCtrlChild = 1;
                RefreshChildTitle();
                RequestRank();
            }
        });
        m_tgChild1.isOn = true;
        m_textChildInfo1 = m_tgChild1.transform.Find("Label").GetComponent<Text>();

        m_tgChild2 = transform.Find("one/CtrlChild/Child1").GetComponent<Toggle>();
        m_tgChild2.onValueChanged.AddListener((bool bSelected) =>
        {
            if (bSelected)
            {
                if (m_uCtrlChild == 2)
                    return;
                m_uCtrlChild = 2;
                RefreshChildTitle();
                RequestRank();
            }
        });
        m_tgChild2.isOn = false;
        m_textChildInfo2 = m_tgChild2.transform.Find("Label").GetComponent<Text>();

        m_tgChild3 = transform.Find("one/CtrlChild/Child2").GetComponent<Toggle>();
        m_tgChild3.onValueChanged.AddListener((bool bSelected) =>
        {
            if (bSelected)
            {
                if (m_uCtrlChild == 3)
                    return;
                m_uCtrlChild = 3;
                RefreshChildTitle();
                RequestRank();
            }
        });
        m_tgChild3.isOn = false;
        m_textChildInfo3 = m_tgChild3.transform.Find("Label").GetComponent<Text>();

        m_tfTitileGrade = this.transform.Find("one/Title/Grade");
        m_tfTitleAdd = transform.Find("one/Title/DataText").GetComponent<Text>();
        m_tfTitleTotal = transform.Find("one/Title/Total").GetComponent<Text>();

        m_tfNoneFlag = transform.Find("one/NoneDataTip");
        m_tfParent = transform.Find("one/Scroll View/Viewport/Content");
        m_tfTemplate = m_tfParent.Find("Template");

        // Starting height for a full list of 100 rows; RefreshData later replaces it with the
        // height for the actual count.
        RectTransform rectTransform = m_tfParent.GetComponent<RectTransform>();
        Vector2 sizeDelta = rectTransform.sizeDelta;
        sizeDelta.y = 14700f;
        rectTransform.sizeDelta = sizeDelta;
        m_tfParent.localPosition = Vector3.zero;
        for (int i = 0; i < m_nRankCount; i++)
        {
            GameObject playerDetailInfo = GameObject.Instantiate(m_tfTemplate.gameObject);
            // worldPositionStays false keeps the clone's local layout values.
            playerDetailInfo.transform.SetParent(m_tfParent, false);

            playerDetailInfo.transform.localScale = Vector3.one;

            RectTransform rt = playerDetailInfo.GetComponent<RectTransform>();
            rt.pivot = new Vector2(0.5f, 1);
            // The top pivot and a 30-unit top margin place each row's top edge at -147*i - 30; for
            // example, row 2 sits at -324.
            playerDetailInfo.transform.localPosition = new Vector3(0, -fItemHeight * i-30, 0);
            playerDetailInfo.SetActive(false);
            RankItem pPlayerDetailInfo = playerDetailInfo.AddComponent<RankItem>();
            m_listRankItems.Add(pPlayerDetailInfo);
        }
    }

    void Start ()
    {
        GameDefine.UIScreenReset(transform);
    }

    /// <summary>
    /// Opening hides the template, shows the "not ranked" text until data says otherwise, resets
    /// the tabs and requests the current selection.
    /// </summary>
    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            m_tfTemplate.gameObject.SetActive(false);
            m_textMyRank.text = "未上榜";
            RefreshChildInfo();
            RequestRank();
        }
    }

    /// <summary>
    /// m_uCtrlChild is set before the toggle changes, so turning tab 1 on does not trigger its own
    /// request.
    /// </summary>
    void ResetChildSelect()
    {
        m_uCtrlChild = 1;
        m_tgChild1.isOn = true;
        m_tgChild3.isOn = false;
        m_tgChild2.isOn = false;
    }
    /// <summary>
    /// Only category 2 shows score titles: tabs 1 and 2 (daily and weekly) show the gain title, tab
    /// 3 (total) shows the total title, and other categories hide both.
    /// </summary>
    void RefreshChildTitle()
    {
        if(m_uCtrlRank == 2)
        {
            if (m_uCtrlChild == 1)
            {
                m_tfTitleAdd.gameObject.SetActive(true);
                m_tfTitleTotal.gameObject.SetActive(false);
            }
            else if (m_uCtrlChild == 2)
            {
                m_tfTitleAdd.gameObject.SetActive(true);
                m_tfTitleTotal.gameObject.SetActive(false);
            }
            else if (m_uCtrlChild == 3)
            {

                m_tfTitleAdd.gameObject.SetActive(false);
                m_tfTitleTotal.gameObject.SetActive(true);
            }
            // The title texts are reloaded from notice strings each time category 2 is shown.
            m_tfTitleAdd.text = NoticeMgr.Instance().GetNoticeString(10005);
            m_tfTitleTotal.text = NoticeMgr.Instance().GetNoticeString(10006);

        }
        else
        {

                m_tfTitleAdd.gameObject.SetActive(false);
                m_tfTitleTotal.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 刷新横向页签的信息
    /// </summary>
    void RefreshChildInfo()
    {
        m_tfTitileGrade.gameObject.SetActive(false);        //TitleText 默认关闭
        m_tfTitleAdd.gameObject.SetActive(false);
        m_tfTitleTotal.gameObject.SetActive(false);
        // Runs after the titles are hidden, so RefreshChildTitle decides which score title is
        // shown again.
        ResetChildSelect();
        RefreshChildTitle();
        switch (m_uCtrlRank)
        {
            // Category 1 has only two tabs and shows the grade title; category 2 shows all three
            // tabs.
            case 1:
                m_tgChild3.gameObject.SetActive(false);
                m_textChildInfo1.text = "当前赛季";
                m_textChildInfo2.text = "历史赛季";
                m_tfTitileGrade.gameObject.SetActive(true);
                break;
            case 2:
                m_tgChild3.gameObject.SetActive(true);
                m_textChildInfo1.text = "日排行"; 
                m_textChildInfo2.text = "周排行";
                m_textChildInfo3.text = "总排行";
                break;
            case 3:
                break;
            // Any category outside 1 to 3 is only logged, and the tabs keep their previous labels.
            default:
                Debug.LogError("Get Error CtrlRank Index is " + m_uCtrlRank);
                break;
        }
    }

    void RequestRank()
    {
        // Example: mode 1, category 2, tab 3 gives 100 + 20 + 3 = 123.
        ushort uType = (ushort)(m_uCtrlModel * m_nRankCount + m_uCtrlRank * 10 + m_uCtrlChild);
        RankMgr.Instance().RequestRankData(uType);
    }
    public void RefreshData( ushort uType)
    {
        ushort uCombineType = (ushort)(m_uCtrlModel * m_nRankCount + m_uCtrlRank * 10 + m_uCtrlChild);
        // Drops any reply whose type no longer matches the toggles, such as one for a tab the user
        // has already left.
        if (uCombineType != uType)
            return;
        //刷新RankData
        List<RankDataBase> listRankData = RankMgr.Instance().GetData(uType);
        // The "no data" tip appears only for a null list; an empty list leaves it hidden and shows
        // no rows.
        m_tfNoneFlag.gameObject.SetActive(listRankData == null);

        int nCount = 0;
        bool bIncludeMyRank = false;

        for (int i = 0; i < m_listRankItems.Count; i++)
        {
            m_listRankItems[i].gameObject.SetActive(false);
        }
        if (listRankData != null)
        {
            nCount = listRankData.Count;
            // Rows are filled by index, so the list can hold at most m_nRankCount entries.
            for (int i = 0; i < listRankData.Count; i++)
            {
                m_listRankItems[i].gameObject.SetActive(true);
                m_listRankItems[i].RefreshData(listRankData[i], m_uCtrlRank, m_uCtrlChild);
                if (listRankData[i].uRoleID == AccountInfoMgr.Instance().PlayerID)
                {
                    bIncludeMyRank = true;
                    // The displayed rank is the 1-based position in the returned list, not a field
                    // of the entry.
                    m_textMyRank.text = (i + 1).ToString();
                }
            }
        }
        if(!bIncludeMyRank)
        {
            m_textMyRank.text = "未上榜";
        }
        RectTransform rectTransform = m_tfParent.GetComponent<RectTransform>();
        Vector2 sizeDelta = rectTransform.sizeDelta;
        // Content height leaves half a row of slack; for example, 10 entries give 10.5 * 147 =
        // 1543.5.
        sizeDelta.y = (nCount+0.5f) * fItemHeight;
        rectTransform.sizeDelta = sizeDelta;
        // Resetting the content position returns the list to the top each time new data arrives.
        m_tfParent.localPosition = Vector3.zero;
    }


}
