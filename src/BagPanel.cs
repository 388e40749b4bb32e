/*
 * Rebuilds the cells from ItemsMgr when the panel opens and, while it is shown, whenever the
 * player's items change. Refresh keeps only items with a positive count and a table row, sorts
 * them with ItemsMgr.CompareByItem, then fills cells by index, cloning the hidden template for any
 * extra and hiding the leftovers. m_listShow and m_listCell share indices, so cell i shows
 * m_listShow[i], and m_nSelect indexes both.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The player's items from ItemsMgr, one UIItem cell each in the item table's order; clicking a
/// cell selects it and shows its name and description.
/// </summary>
public class BagPanel : UIPanel
{
    static BagPanel m_instance = null;

    Transform m_tfParent;
    Transform m_tfTemplate;
    Transform m_tfNoneFlag;
    Text m_textName;
    Text m_textInfo;
    /// <summary>
    /// Hidden cells are kept so a later Refresh reuses them instead of cloning again.
    /// </summary>
    List<UIItem> m_listCell = new List<UIItem>();
    List<Protoitem> m_listShow = new List<Protoitem>();
    /// <summary>
    /// -1 means nothing is selected, and the detail texts are then empty.
    /// </summary>
    int m_nSelect = -1;

    public static BagPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        m_tfParent = transform.Find("Scroll View/Viewport/Content");
        m_tfTemplate = m_tfParent.Find("UIItem");
        // The template stays hidden as the source for clones; each clone is activated on its own.
        m_tfTemplate.gameObject.SetActive(false);
        m_tfNoneFlag = transform.Find("none");
        m_textName = transform.Find("Detail/TextName").GetComponent<Text>();
        m_textInfo = transform.Find("Detail/TextInfo").GetComponent<Text>();

        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });
    }

    void OnEnable()
    {
        ItemsMgr.Instance().m_evnetMyItemChange += Refresh;
    }

    void OnDisable()
    {
        ItemsMgr.Instance().m_evnetMyItemChange -= Refresh;
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            // Each opening starts with no selection.
            m_nSelect = -1;
            Refresh();
        }
    }

    void Refresh()
    {
        // The loop reads each pair as an item id and its count.
        Dictionary<int, int> dicItem = ItemsMgr.Instance().GetItemsID(ItemType.eItemType_Count);
        m_listShow.Clear();
        foreach (KeyValuePair<int, int> pair in dicItem)
        {
            Protoitem item = ItemsMgr.Instance().GetItemData(pair.Key);
            if (pair.Value > 0 && item != null)
            {
                m_listShow.Add(item);
            }
        }
        m_listShow.Sort(ItemsMgr.CompareByItem);

        for (int i = 0; i < m_listShow.Count; ++i)
        {
            if (i >= m_listCell.Count)
            {
                // A new cell is cloned only when the list has grown past the cells made so far.
                GameObject go = Instantiate(m_tfTemplate.gameObject) as GameObject;
                go.transform.SetParent(m_tfParent, false);
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                UIItem cell = go.AddComponent<UIItem>();
                // The index is copied so each listener keeps its own value instead of sharing the
                // loop variable.
                int nIndex = i;
                go.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Select(nIndex);
                });
                m_listCell.Add(cell);
            }
            m_listCell[i].gameObject.SetActive(true);
            // The count is read back from the dictionary by the row's id, the same key the row was
            // found under.
            m_listCell[i].SetItemData(dicItem[m_listShow[i].id], m_listShow[i]);
        }
        for (int i = m_listShow.Count; i < m_listCell.Count; ++i)
        {
            m_listCell[i].gameObject.SetActive(false);
        }
        m_tfNoneFlag.gameObject.SetActive(m_listShow.Count == 0);
        // A selection past the new end falls back to -1: index 4 after the list shrank to 3 items
        // clears the selection.
        Select(m_nSelect < m_listShow.Count ? m_nSelect : -1);
    }

    void Select(int nIndex)
    {
        m_nSelect = nIndex;
        // Only the visible cells are updated; hidden ones keep whatever select state they had.
        for (int i = 0; i < m_listShow.Count; ++i)
        {
            m_listCell[i].SetSelect(i == nIndex);
        }
        m_textName.text = nIndex >= 0 ? m_listShow[nIndex].name : string.Empty;
        m_textInfo.text = nIndex >= 0 ? m_listShow[nIndex].info : string.Empty;
    }
}
