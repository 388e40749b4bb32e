/*
 * Draws this week's charm ranking as up to 30 pre-built player columns inside a horizontal scroll
 * view. Each column shows a name, a head icon, the raw charm value and a slider scaled against the
 * first entry's value. Columns are placed at fixed 200-unit steps, and the content width grows
 * with the entry count but never shrinks below 1700. Refreshes are triggered by
 * GiftRankingDataMgr's this-week event or by SetEnable(true). Every refresh scrolls back to the
 * left edge.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CharmThisWeek : MonoBehaviour
{
    private RectTransform m_tfContent;
    /// <summary>
    /// The horizontal spacing of one player column.
    /// </summary>
    private static float m_fStandardWidth = 200;
    /// <summary>
    /// This must match the number of Player0..Player29 children under the scroll content.
    /// </summary>
    private static int m_nPlayerMaxCount = 30;
    /// <summary>
    /// A minimum width so that short lists still fill the scroll view.
    /// </summary>
    private static float m_fMinContentWidth = 1700;
    List<RectTransform> m_listTf = new List<RectTransform>();
    List<Slider> m_listCharmValues = new List<Slider>();
    List<Text> m_listCharmValuesText = new List<Text>();
    List<Image> m_listHeadIcons = new List<Image>();
    List<Text> m_listNames = new List<Text>();
    List<ulong> m_listPlayerID = new List<ulong>();

    private Transform m_tfNone;
    private ScrollRect m_scroll;

    void Awake()
    {
        for (int i = 0; i < m_nPlayerMaxCount; ++i)
        {
            m_scroll = transform.Find("Scroll View").GetComponent<ScrollRect>();
            Transform tf = transform.Find("Scroll View/Viewport/Content/Player" + i.ToString());
            m_listTf.Add(tf.GetComponent<RectTransform>());
            m_listCharmValues.Add(tf.Find("CharmValue").GetComponent<Slider>());
            m_listHeadIcons.Add(tf.Find("HeadIcon").GetComponent<Image>());
            m_listNames.Add(tf.Find("Name").GetComponent<Text>());
            m_listCharmValuesText.Add(tf.Find("CharmN").GetComponent<Text>());
            // Copied per iteration so each click lambda captures its own index, not the shared
            // loop variable.
            int nIndex = i;
            var btn = tf.Find("HeadIcon").GetComponent<Button>();
            btn.onClick.AddListener(() => { OnClickHeadIcon(nIndex); });
        }
        m_tfNone = transform.Find("none");
        m_tfContent = transform.Find("Scroll View/Viewport/Content").GetComponent<RectTransform>();
    }

    void Start()
    {
        GiftRankingDataMgr.Instance().m_eventThisWeekReceive += RefreshUI;
    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
        if (bEnable == true)
        {
            RefreshUI();
        }
    }

    private void RefreshUI()
    {
        m_listPlayerID.Clear();
        var listCharmThisWeek = GiftRankingDataMgr.Instance().GetThisWeekCharm();
        if (listCharmThisWeek != null && listCharmThisWeek.Count > 0)
        {
            // The first entry's value is the divisor for every bar, so that entry's bar is full.
            // For example, with a first value of 500, an entry of 250 sets its slider to 0.5.
            float fMaxCharm = (float)listCharmThisWeek[0].m_nCharmValue;
            for (int i = 0; i < listCharmThisWeek.Count; ++i)
            {
                m_listPlayerID.Add(listCharmThisWeek[i].m_lPlayerID);
                m_listTf[i].gameObject.SetActive(true);
                // Centres column i in its 200-unit step while keeping its y position. For example,
                // i = 3 sits at x = 700.
                m_listTf[i].anchoredPosition = new Vector2(m_fStandardWidth * (i + 0.5f), m_listTf[i].anchoredPosition.y);
                m_listNames[i].text = listCharmThisWeek[i].m_strName;
                m_listCharmValues[i].value = listCharmThisWeek[i].m_nCharmValue / fMaxCharm;
                m_listCharmValuesText[i].text = listCharmThisWeek[i].m_nCharmValue.ToString();
                if(listCharmThisWeek[i].m_nHeadIcon == GameDefine.CustomHeadIcon)
                {
                    int localIndex = i;
                    // The object name is the key that LoadHeadIcon matches against loaded resource
                    // names. Table icons use the sprite name as the key.
                    m_listHeadIcons[i].name = GameDefine.GetHeadIconName(listCharmThisWeek[i].m_lPlayerID);
                    PhotoLoadMgr.Instance().LoadCustomHead(listCharmThisWeek[i].m_lPlayerID,
                    (strName, tex) =>
                    {
                        if (tex == null)
                        {
                            return;
                        }
                        m_listHeadIcons[localIndex].sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    });
                }
                else
                {
                    Protoheadicon protoheadicon = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get(listCharmThisWeek[i].m_nHeadIcon);
                    if (protoheadicon != null)
                    {
                        m_listHeadIcons[i].name = protoheadicon.sprite;
                        ResLoadMgr.Instance().LoadRes(protoheadicon.sprite, BundleResType.BundleResType_Icon, LoadHeadIcon);
                    }
                }
             
            }
            // Columns past the entry count stay hidden.
            for (int i = listCharmThisWeek.Count; i < m_nPlayerMaxCount; ++i)
            {
                m_listTf[i].gameObject.SetActive(false);
            }
            // The count is positive in this branch, so this hides the placeholder.
            m_tfNone.gameObject.SetActive(listCharmThisWeek.Count == 0 ? true : false);
            // Five entries give 200 × 5.5 = 1100, which is raised to 1700. Twelve entries give
            // 2500.
            m_tfContent.sizeDelta = new Vector2(Mathf.Max(m_fStandardWidth * (listCharmThisWeek.Count + 0.5f), m_fMinContentWidth), m_tfContent.sizeDelta.y);
        }
        else
        {
            // A null or empty list hides every column and shows only the placeholder.
            for (int i = 0; i < m_nPlayerMaxCount; ++i)
            {
                m_listTf[i].gameObject.SetActive(false);
            }
            m_tfNone.gameObject.SetActive(true);
        }
        m_scroll.horizontalNormalizedPosition = 0;
    }

    private void LoadHeadIcon(BundleRes br)
    {
        // Shared by all columns, so the target is found by name containment. Every column whose
        // name matches gets the sprite. A non-texture result stops the search.
        for (int i = 0; i < m_listHeadIcons.Count; ++i)
        {
            if (br.m_strResName.Contains(m_listHeadIcons[i].name))
            {
                Texture2D texture2D = br.m_resObj as Texture2D;
                if (texture2D == null)
                {
                    return;
                }
                m_listHeadIcons[i].sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            }
                      
        }
    }

    void OnClickHeadIcon(int nIndex)
    {
        // The id list holds only this refresh's entries, so hidden or stale columns do nothing
        // when clicked.
        if (nIndex >= 0 && nIndex < m_listPlayerID.Count)
        {
            ServerMsgMgr.Instance().RequestViewRole(m_listPlayerID[nIndex]);
        }
    }
}
