using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The gift list shown over the panel that opened it; a GiftSingleNode click sends that gift to
/// ToPlayerID.
/// </summary>
public class GiveGiftPanel : UIPanel
{
    static GiveGiftPanel m_instance = null;

    ulong m_uToPlayerID = 0;

    Transform m_tfParent;
    Transform m_tfTemplate;
    List<GiftSingleNode> m_listNode = new List<GiftSingleNode>();

    public static GiveGiftPanel Instance()
    {
        return m_instance;
    }

    /// <summary>
    /// The player the gifts go to.
    /// </summary>
    public ulong ToPlayerID
    {
        get { return m_uToPlayerID; }
    }

    void Awake()
    {
        m_instance = this;

        m_tfParent = transform.Find("Scroll View/Viewport/Content");
        m_tfTemplate = m_tfParent.Find("GiftSingleNode");
        m_tfTemplate.gameObject.SetActive(false);

        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });
    }

    /// <summary>
    /// Opens the list inside tfParent (drawn above that panel's content) for the given player.
    /// </summary>
    public void SetEnable(bool bEnable, Transform tfParent, ulong uToPlayerID)
    {
        m_uToPlayerID = uToPlayerID;
        if (tfParent != null)
        {
            transform.SetParent(tfParent, false);
            transform.SetAsLastSibling();
        }
        SetEnable(bEnable);
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            Refresh();
        }
    }

    /// <summary>
    /// One node per gift-table row in id order; nodes are created once and reused.
    /// </summary>
    void Refresh()
    {
        List<Protogift> listGift = new List<Protogift>(Singleton<ProtoManager>.instance.ProtoGiftMgr.get().Values);
        listGift.Sort((Protogift a, Protogift b) => a.id.CompareTo(b.id));
        for (int i = 0; i < listGift.Count; ++i)
        {
            if (i >= m_listNode.Count)
            {
                GameObject go = Instantiate(m_tfTemplate.gameObject) as GameObject;
                go.transform.SetParent(m_tfParent, false);
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                m_listNode.Add(go.AddComponent<GiftSingleNode>());
            }
            m_listNode[i].gameObject.SetActive(true);
            m_listNode[i].SetData(listGift[i]);
        }
        for (int i = listGift.Count; i < m_listNode.Count; ++i)
        {
            m_listNode[i].gameObject.SetActive(false);
        }
    }
}
