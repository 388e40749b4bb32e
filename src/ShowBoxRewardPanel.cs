using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The items a chest gave, one UIItem cell each; OK closes it.
/// </summary>
public class ShowBoxRewardPanel : UIPanel
{
    static ShowBoxRewardPanel m_instance = null;

    Transform m_tfParent;
    Transform m_tfTemplate;
    List<UIItem> m_listCell = new List<UIItem>();

    public static ShowBoxRewardPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        m_tfParent = transform.Find("BG/Content");
        m_tfTemplate = m_tfParent.Find("UIItem");
        m_tfTemplate.gameObject.SetActive(false);

        Button btnOK = transform.Find("ButtonOK").GetComponent<Button>();
        btnOK.onClick.AddListener(() =>
        {
            SetEnable(false);
        });
    }

    /// <summary>
    /// Shows the reward of an opened chest; entries with no count are left out.
    /// </summary>
    public void SetReward(List<ShowItem> listItem)
    {
        SetEnable(true);
        int nShow = 0;
        for (int i = 0; i < listItem.Count; ++i)
        {
            if (listItem[i].nNum <= 0)
            {
                continue;
            }
            if (nShow >= m_listCell.Count)
            {
                GameObject go = Instantiate(m_tfTemplate.gameObject) as GameObject;
                go.transform.SetParent(m_tfParent, false);
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                m_listCell.Add(go.AddComponent<UIItem>());
            }
            m_listCell[nShow].gameObject.SetActive(true);
            // Ids from 10000 up are skins, shown through their item row.
            Protoitem item = listItem[i].nID < 10000 ? ItemsMgr.Instance().GetItemData(listItem[i].nID) : ItemsMgr.Instance().GetVirtulItemWithSkinID(listItem[i].nID);
            m_listCell[nShow].SetItemData(listItem[i].nNum, item);
            ++nShow;
        }
        for (int i = nShow; i < m_listCell.Count; ++i)
        {
            m_listCell[i].gameObject.SetActive(false);
        }
    }
}
