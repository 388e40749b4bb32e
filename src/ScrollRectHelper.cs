using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Footer of a paged scroll list (child "Bottom" with its "Text"): "loading" while the next page is
/// asked for, or a notice such as "no more".
/// </summary>
public class ScrollRectHelper : MonoBehaviour
{
    ScrollRect m_sr;
    Transform m_tfBottom;
    Text m_textBottom;

    void Awake()
    {
        m_sr = GetComponent<ScrollRect>();
        m_tfBottom = transform.Find("Bottom");
        m_textBottom = m_tfBottom.Find("Text").GetComponent<Text>();
    }

    // After a refresh: the footer stays under a list that has rows, with its text cleared.
    public void JudgeBottomShowOrHide()
    {
        bool bShow = m_sr != null && m_sr.content != null && m_sr.content.childCount > 0;
        m_textBottom.text = string.Empty;
        m_tfBottom.gameObject.SetActive(bShow);
    }

    public void ShowLoadingInfo()
    {
        NoticeString("加载中...");
    }

    public void NoticeString(string strNotice)
    {
        m_tfBottom.gameObject.SetActive(true);
        m_textBottom.text = strNotice;
    }
}
