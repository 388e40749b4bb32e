/*
 * Restart fills the page list from the guide table and shows the first page. Every page move then
 * goes through ShowPage, which clamps the index and keeps m_nCurPage, the page text, the counter
 * and the previous button's state in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The beginner's guide: the guide table's pages in id order, with previous / next; next on the
/// last page closes it.
/// </summary>
public class GuidePanel : UIPanel
{
    static GuidePanel m_instance = null;

    List<Protoguide> m_listPage = new List<Protoguide>();
    /// <summary>
    /// Zero-based index into m_listPage; the counter shows it plus one.
    /// </summary>
    int m_nCurPage = 0;

    Text m_textContent;
    Text m_textPage;
    Button m_btnPrev;

    public static GuidePanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        m_textContent = transform.Find("TextContent").GetComponent<Text>();
        m_textPage = transform.Find("TextPage").GetComponent<Text>();

        m_btnPrev = transform.Find("ButtonPrev").GetComponent<Button>();
        m_btnPrev.onClick.AddListener(() =>
        {
            ShowPage(m_nCurPage - 1);
        });
        Button btnNext = transform.Find("ButtonNext").GetComponent<Button>();
        btnNext.onClick.AddListener(() =>
        {
            // The check comes before the move, so next on the last page closes the panel; with no
            // pages, 0 + 1 >= 0 also closes it.
            if (m_nCurPage + 1 >= m_listPage.Count)
            {
                SetEnable(false);
            }
            else
            {
                ShowPage(m_nCurPage + 1);
            }
        });
        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });
    }

    /// <summary>
    /// Reloads the pages and starts again from the first.
    /// </summary>
    public void Restart()
    {
        // Cleared first, so a second Restart does not add every page twice.
        m_listPage.Clear();
        m_listPage.AddRange(Singleton<ProtoManager>.instance.ProtoGuideTabe.get().Values);
        m_listPage.Sort((Protoguide a, Protoguide b) => a.id.CompareTo(b.id));
        ShowPage(0);
    }

    void ShowPage(int nPage)
    {
        // Without this return, Mathf.Clamp(0, 0, -1) would give -1 and the index would be out of
        // range.
        if (m_listPage.Count == 0)
        {
            m_textContent.text = string.Empty;
            m_textPage.text = string.Empty;
            return;
        }
        m_nCurPage = Mathf.Clamp(nPage, 0, m_listPage.Count - 1);
        m_textContent.text = m_listPage[m_nCurPage].content;
        // For example, index 2 of 5 pages shows "3/5".
        m_textPage.text = (m_nCurPage + 1) + "/" + m_listPage.Count;
        // Only previous is disabled on the first page; next stays usable because on the last page
        // it closes the panel.
        m_btnPrev.interactable = m_nCurPage > 0;
    }
}
