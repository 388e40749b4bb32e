using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Outfit carousel: one ShengYiContainer card per outfit line, the selected card in the centre and
/// the others CardSpace apart to each side. MoveDir slides the row by one card and raises
/// m_eventMoveEnd when the slide is over.
/// </summary>
public class ShengYiPanel : UIPanel
{
    const float CardSpace = 300f;
    const float MoveTime = 0.2f;

    static ShengYiPanel m_instance = null;

    public delegate void EventMoveEnd();
    public EventMoveEnd m_eventMoveEnd;

    Transform m_tfContent;
    Transform m_tfTemplate;
    List<ShengYiContainer> m_listCard = new List<ShengYiContainer>();
    int m_nCardCount = 0;
    int m_nCurIndex = 0;
    bool m_bMoving = false;
    float m_fMoveLeft = 0f;

    public static ShengYiPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        // PiFuPanel also wakes one on its child "ShengYiPanel"; that nested one takes the instance
        // only when there is no other.
        bool bInSkinPanel = PiFuPanel.Instance() != null && transform.parent == PiFuPanel.Instance().transform;
        if (m_instance == null || !bInSkinPanel)
        {
            m_instance = this;
        }

        m_tfContent = transform.Find("Content");
        m_tfTemplate = m_tfContent.Find("ShengYiContainer");
        m_tfTemplate.gameObject.SetActive(false);

        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });
        Button btnLeft = transform.Find("ButtonLeft").GetComponent<Button>();
        btnLeft.onClick.AddListener(() =>
        {
            MoveDir(false);
        });
        Button btnRight = transform.Find("ButtonRight").GetComponent<Button>();
        btnRight.onClick.AddListener(() =>
        {
            MoveDir(true);
        });
    }

    void OnEnable()
    {
        AccountInfoMgr.Instance().m_eventAddClothes += OnAddClothes;
        AccountInfoMgr.Instance().m_eventUseClothes += OnUseClothes;
    }

    void OnDisable()
    {
        AccountInfoMgr.Instance().m_eventAddClothes -= OnAddClothes;
        AccountInfoMgr.Instance().m_eventUseClothes -= OnUseClothes;
        // A slide cut short by closing still ends, so no card waits for it.
        if (m_bMoving)
        {
            EndMove();
        }
    }

    void OnAddClothes(ushort uID)
    {
        Refresh();
    }

    void OnUseClothes()
    {
        for (int i = 0; i < m_nCardCount; ++i)
        {
            m_listCard[i].RefreshFlag();
        }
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
    /// One card per outfit line (an outfit that is no evolution target), showing the highest stage
    /// the player owns, sorted by id. Cards are reused by index.
    /// </summary>
    void Refresh()
    {
        Dictionary<short, Protoclothes> mapClothes = Singleton<ProtoManager>.instance.ProtoClothesMrgTable.get();
        List<short> listID = new List<short>();
        foreach (KeyValuePair<short, Protoclothes> kv in mapClothes)
        {
            if (EvolutionMgr.Instance().IsEvolutionTarget(kv.Key))
            {
                continue;
            }
            short sUpID = EvolutionMgr.Instance().GetClothesUpLeveID(kv.Key);
            listID.Add(mapClothes.ContainsKey(sUpID) ? sUpID : kv.Key);
        }
        listID.Sort();

        for (int i = 0; i < listID.Count; ++i)
        {
            if (i >= m_listCard.Count)
            {
                GameObject go = Instantiate(m_tfTemplate.gameObject) as GameObject;
                go.transform.SetParent(m_tfContent, false);
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                m_listCard.Add(go.AddComponent<ShengYiContainer>());
            }
            m_listCard[i].SetEnable(true);
            m_listCard[i].SetData(mapClothes[listID[i]]);
        }
        for (int i = listID.Count; i < m_listCard.Count; ++i)
        {
            m_listCard[i].WillDel();
            m_listCard[i].SetEnable(false);
        }
        m_nCardCount = listID.Count;
        if (m_nCurIndex >= m_nCardCount)
        {
            m_nCurIndex = Mathf.Max(0, m_nCardCount - 1);
        }
        PlaceCards(1f);
    }

    /// <summary>
    /// Forward brings the next card (the one on the right) to the centre. At either end the row
    /// stays, but the slide still ends on a later frame, so a caller that subscribes to
    /// m_eventMoveEnd after calling this always hears the end.
    /// </summary>
    public void MoveDir(bool bForward)
    {
        if (bForward && m_nCurIndex < m_nCardCount - 1)
        {
            ++m_nCurIndex;
        }
        else if (!bForward && m_nCurIndex > 0)
        {
            --m_nCurIndex;
        }
        m_bMoving = true;
        m_fMoveLeft = MoveTime;
    }

    void Update()
    {
        if (!m_bMoving)
        {
            return;
        }
        m_fMoveLeft -= Time.deltaTime;
        if (m_fMoveLeft <= 0f)
        {
            PlaceCards(1f);
            EndMove();
        }
        else
        {
            PlaceCards(Mathf.Clamp01(Time.deltaTime / (m_fMoveLeft + Time.deltaTime)));
        }
    }

    void EndMove()
    {
        m_bMoving = false;
        if (m_eventMoveEnd != null)
        {
            m_eventMoveEnd();
        }
    }

    /// <summary>
    /// Moves each card the given fraction of the way to its place; 1 puts it there.
    /// </summary>
    void PlaceCards(float fRate)
    {
        for (int i = 0; i < m_nCardCount; ++i)
        {
            Transform tf = m_listCard[i].transform;
            Vector3 vTarget = new Vector3((i - m_nCurIndex) * CardSpace, 0f, 0f);
            tf.localPosition = tf.localPosition + (vTarget - tf.localPosition) * fRate;
        }
    }
}
