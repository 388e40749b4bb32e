/*
 * Scrolling list of exchange records. Awake clones six hidden FireChangeItem rows from the
 * RecordItem template. Enabling the panel hides the template and asks FireHallMgr for the records.
 * RefreshData later shows one row per record, up to six, and resizes the scroll content.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FireChangeRecordPanel : UIPanel
{
    private static FireChangeRecordPanel m_instance;

    private const int m_nRecordCount = 6;           // 显示记录行数
    /// <summary>
    /// Height of one row, read from the template's RectTransform in Awake and used for both row
    /// spacing and content height.
    /// </summary>
    private float m_fItemHeight;

    private Transform m_tfParent;                   // 滚动列表的父节点
    private Transform m_tfRecordItem;
    private Text m_textMoney;
    private Text m_textChangeCode;
    private Button m_btnClose;
    private Transform m_tfNoneFlag;

    private List<FireChangeItem> m_listFireChangeItems = new List<FireChangeItem>();

    public static FireChangeRecordPanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        m_textMoney = transform.Find("BackGround/SubTitle/Money").GetComponent<Text>();
        m_textChangeCode = transform.Find("BackGround/SubTitle/ExchangeCode").GetComponent<Text>();

        m_btnClose = transform.Find("BackGround/BtnClose").GetComponent<Button>();
        m_btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });

        m_tfNoneFlag = transform.Find("BackGround/NoneDataTip");

        m_tfParent = transform.Find("BackGround/ScrollView/Viewport/Content");
        m_tfRecordItem = m_tfParent.Find("RecordItem");

        m_fItemHeight = m_tfRecordItem.GetComponent<RectTransform>().sizeDelta.y;

        RectTransform rect = m_tfParent.GetComponent<RectTransform>();
        Vector2 viewportSizeDelta = rect.sizeDelta;
        // The starting content height fits all six rows: with an item height of 50 it becomes 6 *
        // 50 = 300.
        float fScrollRectHeight = m_nRecordCount * m_fItemHeight;
        viewportSizeDelta.y = fScrollRectHeight;
        rect.sizeDelta = viewportSizeDelta;

        m_tfParent.localPosition = Vector3.zero;

        for (int i = 0; i < m_nRecordCount; i++)
        {
            GameObject objRecord = Instantiate(m_tfRecordItem.gameObject) as GameObject;
            objRecord.transform.SetParent(m_tfParent, false);
            objRecord.transform.localScale = Vector3.one;
            RectTransform trans = objRecord.GetComponent<RectTransform>();
            // A top pivot makes localPosition the row's top edge. Rows start 30 units down and
            // step by one item height, so with a height of 50, row 2 sits at y = -130.
            trans.pivot = new Vector2(0.5f, 1);
            objRecord.transform.localPosition = new Vector3(0, -1 * m_fItemHeight * i - 30, 0);

            // Rows stay hidden until RefreshData fills them.
            objRecord.SetActive(false);
            FireChangeItem recordItem = objRecord.AddComponent<FireChangeItem>();
            m_listFireChangeItems.Add(recordItem);
        }
    }

    void Start()
    {
        GameDefine.UIScreenReset(transform);
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);

        if (bEnable)
        {
            m_tfRecordItem.gameObject.SetActive(false);
            RequestFireChangeLog();
        }
    }

    private void RequestFireChangeLog()
    {
        FireHallMgr.Instance().RequestFireChangeData();
    }

    public void RefreshData(List<FireChangeRecord> listData)
    {
        // The no-data tip shows only for a null list; an empty list hides it and shows no rows.
        m_tfNoneFlag.gameObject.SetActive(listData == null);

        int nListCount = 0;
        for (int i = 0; i < m_listFireChangeItems.Count; i++)
        {
            m_listFireChangeItems[i].gameObject.SetActive(false);
        }

        if (listData != null)
        {
            nListCount = listData.Count;

            // Records beyond the pool of six rows are not displayed.
            for (int i = 0; i < listData.Count && i < m_listFireChangeItems.Count; i++)
            {
                m_listFireChangeItems[i].gameObject.SetActive(true);
                m_listFireChangeItems[i].RefreshData(listData[i]);
            }
        }

        RectTransform rect = m_tfParent.GetComponent<RectTransform>();
        Vector2 viewportSizeDelta = rect.sizeDelta;
        // Content height uses the full record count plus half a row, so 3 records at height 50
        // give 175; the list is then moved back to the top.
        float fScrollRectHeight = (nListCount + 0.5f) * m_fItemHeight;
        viewportSizeDelta.y = fScrollRectHeight;
        rect.sizeDelta = viewportSizeDelta;

        m_tfParent.localPosition = Vector3.zero;
    }
}
