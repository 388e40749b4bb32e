/*
 * Shows the hall-of-fame charm entries as a horizontal strip of node prefabs, one per entry. Data
 * comes from GiftRankingDataMgr, either when the manager raises its hall-of-fame event or when
 * SetEnable(true) turns the panel on. RefreshUI sizes the node pool through _setNodeCount and then
 * fills each node in list order. Nodes are kept between refreshes: surplus ones are hidden and
 * only missing ones are instantiated.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CharmHallOfFame : MonoBehaviour
{
    RectTransform m_tfContent;
    private ScrollRect m_scrollRect;
    UnityEngine.Object m_tfCharmHallOfFameNode;
    Transform m_tfNone;
    /// <summary>
    /// Used as the horizontal width of each node slot. It sets both node positions and the content
    /// width.
    /// </summary>
    private static float m_charmHallOfFameNodeHeight = 900;
    private List<CharmHallOfFameNode> m_listCharmHallOfFameNodes = new List<CharmHallOfFameNode>();

    void Awake()
    {
        m_scrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
        m_tfContent = transform.Find("Scroll View/Viewport/Content").GetComponent<RectTransform>();
        m_tfCharmHallOfFameNode = Resources.Load("UI/CharmHallOfFameNode");
        m_tfNone = transform.Find("none");
    }

    void Start()
    {
        GiftRankingDataMgr.Instance().m_eventHallOfFameReceive += RefreshUI;
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the manager's event from calling RefreshUI on a destroyed component.
        GiftRankingDataMgr.Instance().m_eventHallOfFameReceive -= RefreshUI;
        m_listCharmHallOfFameNodes.Clear();
    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
        if (bEnable == true)
        {
            RefreshUI();
        }
    }

    void RefreshUI()
    {
        // A null list only turns on the "none" placeholder. An empty list gives zero active nodes
        // and also shows the placeholder.
        var listData = GiftRankingDataMgr.Instance().GetHallOfFameCharm();
        if (listData != null)
        {
            _setNodeCount(listData.Count);
            for (int i = 0; i < listData.Count; i++)
            {
                m_listCharmHallOfFameNodes[i].SetNodeData(listData[i]);
            }
            m_tfNone.gameObject.SetActive(listData.Count == 0 ? true : false);
        }
        else
        {
            m_tfNone.gameObject.SetActive(true);
        }
    }

    void _setNodeCount(int nCount)
    {
        // The pool only grows. Nodes past nCount are deactivated, never destroyed, so a later
        // larger list reuses them before instantiating more.
        if(m_listCharmHallOfFameNodes.Count > nCount)
        {
            for(int i = nCount;i < m_listCharmHallOfFameNodes.Count; ++i)
            {
                m_listCharmHallOfFameNodes[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for(int i = m_listCharmHallOfFameNodes.Count;i < nCount;++i)
            {
                // Clones the prefab loaded in Awake under the scroll content. Local position,
                // scale and rotation are reset so the parent's transform does not distort the
                // clone.
                GameObject obj = Instantiate(m_tfCharmHallOfFameNode) as GameObject;
                obj.transform.SetParent(m_tfContent);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.identity;
                m_listCharmHallOfFameNodes.Add( obj.GetComponent<CharmHallOfFameNode>() );
            }
            
        }
        for(int i = 0;i < nCount;++i)
        {
            m_listCharmHallOfFameNodes[i].gameObject.SetActive(true);
            // Centres node i in its slot. For example, i = 0 sits at x = 450 and i = 2 at x =
            // 2250.
            m_listCharmHallOfFameNodes[i].gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_charmHallOfFameNodeHeight * (i + 0.5f), 0);
        }
        // The content width covers all slots exactly (three nodes give 2700). The rebuild then
        // updates the scroll view for the new size.
        m_tfContent.sizeDelta = new Vector2(m_charmHallOfFameNodeHeight * nCount, m_tfContent.sizeDelta.y);
        m_scrollRect.Rebuild(CanvasUpdate.PostLayout);
    }
}
