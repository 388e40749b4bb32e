/*
 * Shows a popup grid of reward items. SetReward stores an optional callback, enables the panel and
 * passes the list to Refresh, which lays out one UIItem per entry with a positive count. UIItems
 * are pooled in m_listCurShowItem: ClearItemArea hides them all, Refresh reuses them in order, and
 * the hidden template is cloned only when the pool runs short. A click whose lastPress is null
 * closes the panel and runs the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ShowGetitemPanel : UIPanel, IPointerClickHandler
{
    /// <summary>
    /// Set in Awake, so Instance() returns null until then.
    /// </summary>
    static ShowGetitemPanel m_instance;

    Transform m_tfParent;
    Transform m_objItem;

    public float ITEM_WITH = 250;
    public float ITEM_HEIGHT = 250;

    public int COLUME_NUM = 5;

    private List<UIItem> m_listCurShowItem = new List<UIItem>();
    public static ShowGetitemPanel Instance() { return m_instance; }

    public delegate void CallBack();

    private CallBack m_fun;

    /// <summary>
    /// Half the content width, used to centre rows shorter than COLUME_NUM.
    /// </summary>
    private float m_fMiddleStand = 0;
    private float m_fStart = 0;
    void Awake()
    {
        m_instance = this;

        // The template item is a child of the content named UIItem.
        m_tfParent = transform.FindChild("BG/Scroll View/Viewport/Content");
        m_objItem = m_tfParent.Find("UIItem");
        RectTransform rt = m_tfParent.GetComponent<RectTransform>();
        m_fMiddleStand = rt.rect.width / 2;
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
    }

    /// <summary>
    /// This overload clears any callback stored by an earlier call.
    /// </summary>
    public void SetReward(List<ShowItem> dicData)
    {
        m_fun = null;
        SetEnable(true);
        Refresh(dicData);
    }
    public void SetReward(List<ShowItem> dicData, CallBack fn)
    {
        m_fun = fn;
        SetEnable(true);
        Refresh(dicData);
    }

    /// <summary>
    /// The clone is created without a parent; Refresh parents and positions it.
    /// </summary>
    UIItem NewUIItem()
    {
        GameObject obj = GameObject.Instantiate(m_objItem.gameObject);
        UIItem ele = obj.AddComponent<UIItem>()as UIItem;

        ele.transform.localScale = Vector3.one;
        obj.gameObject.SetActive(true);
        return ele;
    }
    void Refresh(List<ShowItem> listData)
    {
        if(listData == null)
        {
            return;
        }
        // Hides the template so it is not shown as a cell; each clone is activated in NewUIItem.
        m_objItem.gameObject.SetActive(false);

        ClearItemArea();

        int nActureItemNum = 0;

        int nSize = listData.Count;
        // Lists of COLUME_NUM or more entries start at x = 0. Shorter ones are centred using
        // integer halving: width 1000, 3 entries and ITEM_WITH 250 give 500 − 1·250 − 125 = 125,
        // so cells land at 125, 375 and 625. nSize also counts entries that are skipped below.
        if(nSize >= COLUME_NUM)
        {
            m_fStart = 0;
        }
        else
        {
            m_fStart = m_fMiddleStand - nSize / 2 * ITEM_WITH - ITEM_WITH / 2;
        }

        foreach (ShowItem rItem in listData)
        {
            if(rItem.nNum <= 0)
            {
                continue;
            }
            Protoitem tbItem = null;
            // Ids below 10000 are looked up as items and others as skin-based virtual items; a
            // null result is logged and still passed to SetItemData.
            if(rItem.nID < 10000)
            {
                tbItem = ItemsMgr.Instance().GetItemData(rItem.nID);
            }
            else
            {
                tbItem = ItemsMgr.Instance().GetVirtulItemWithSkinID(rItem.nID);
            }
           

            if (tbItem == null)
            {
               Debugger.LogError("boxreward get item is null with id = " + rItem.nID);
            }

            if (nActureItemNum < m_listCurShowItem.Count)
            {
                m_listCurShowItem[nActureItemNum].gameObject.SetActive(true);
                m_listCurShowItem[nActureItemNum].SetItemData(rItem.nNum, tbItem);

                // Cells are placed from the shown-item index: the column is index % COLUME_NUM and
                // the row is index / COLUME_NUM, going downward. Index 7 with 5 columns lands in
                // column 2, row 1, at y = −250.
                float fxPos = m_fStart + nActureItemNum % COLUME_NUM * ITEM_WITH;
                m_listCurShowItem[nActureItemNum].transform.localPosition = new Vector3(fxPos, -1 * (nActureItemNum / COLUME_NUM) * ITEM_HEIGHT, 0);
            }
            else
            {
                UIItem obj = NewUIItem();
                obj.transform.SetParent(m_tfParent);
                obj.transform.localScale = Vector3.one;

                float fxPos= m_fStart + nActureItemNum % COLUME_NUM * ITEM_WITH;
                obj.transform.localPosition = new Vector3(fxPos, -1 * (nActureItemNum / COLUME_NUM) * ITEM_HEIGHT, 0);

                obj.SetItemData(rItem.nNum, tbItem);
                m_listCurShowItem.Add(obj);
            }

            ++nActureItemNum;
        }
        if (m_listCurShowItem.Count > 0)
        {
            m_listCurShowItem[0].SetSelect(true);
        }
        RectTransform prt = m_tfParent.GetComponent<RectTransform>();
        Vector2 v2 = prt.sizeDelta;
        // The row count rounds up from listData.Count: 6 entries with 5 columns give 2 rows, a
        // height of 500.
        v2.y = ((listData.Count / COLUME_NUM) + ((listData.Count % COLUME_NUM) == 0 ? 0 : 1)) * ITEM_HEIGHT;
        prt.sizeDelta = v2;

        // Resets the content to the top after each refresh.
        m_tfParent.localPosition = Vector3.zero;
    }

    void ClearItemArea()
    {
        if (m_listCurShowItem.Count > 0)
        {
            for (int i = 0; i < m_listCurShowItem.Count; i++)
            {
                m_listCurShowItem[i].SetSelect(false);
                m_listCurShowItem[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The panel is disabled before the callback runs, so the callback sees it closed.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.lastPress == null)
        {
            SetEnable(false);
            if (m_fun != null)
            {
                m_fun();
            }
        }
    }
}
