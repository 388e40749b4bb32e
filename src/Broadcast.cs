/*
 * Scrolls a one-line message from right to left across a masked strip, using iTween to move the
 * Text at a constant speed. The text starts just past the right edge and ends just past the left
 * edge. BroadString sizes and places the text and starts the first pass. iTween calls DoReset when
 * each pass completes, and DoReset repeats the move until the repeat count is reached, then hides
 * the strip and fires m_eventEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class Broadcast : MonoBehaviour
{
    public delegate void EventEnd();

    private Text m_text;
    private float m_fTextLength;
    private float m_fMaskLength;

    private int m_nRepet = 1;                                      //重复次数
    private ushort m_uDoCount;                                      //已经执行次数

    //单例实现
    private static Broadcast m_instance;

    public EventEnd m_eventEnd;

    private bool m_bBusy = false;

    public static Broadcast Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        m_text = transform.Find("Text").GetComponent<Text>();
        RectTransform tfMask = GetComponent<RectTransform>();
        // The mask width is the strip's own RectTransform width, read once here and used for every
        // pass.
        m_fMaskLength = tfMask.sizeDelta.x;
    }

    private void Update()
    {
    }

    public void BroadString(string strNotice, int nRepet)
    {
        m_nRepet = nRepet;

        int length = strNotice.Length;
        if (strNotice.Length <= 0)
        {
            m_bBusy = false;
            EndEvent();
            return;
        }
        m_bBusy = true;

        RectTransform tfBroadText = m_text.rectTransform;
        Vector2 vSize = tfBroadText.sizeDelta;
        // The text width is estimated as font size times character count; for example 30 times 10
        // characters gives 300.
        vSize.x = (int)m_text.fontSize * length;
        tfBroadText.sizeDelta = vSize;
        m_fTextLength = vSize.x;

        m_text.text = strNotice;

        if (!gameObject.activeSelf)
        {
            SetEnable(true);
        }


        // Both end points keep the text fully outside the mask; with a mask of 800 and text of 300
        // the start is x 550, the end is x -550 and the travel is 1100.
        Vector3 vFront = new Vector3(m_fMaskLength / 2 + m_fTextLength / 2, 0, 0);
        Vector3 vBack = new Vector3(-m_fTextLength / 2 - m_fMaskLength / 2, 0, 0);
        m_text.transform.localPosition = vFront;

        m_uDoCount = 0;
        // Duration is distance divided by BROADCAST_SPEED with linear easing, so every message
        // moves at the same speed whatever its length. oncompletetarget makes iTween call DoReset
        // on this object.
        iTween.MoveTo(m_text.gameObject, iTween.Hash(
                "position", vBack,
                "islocal", true,
                "time", (m_fMaskLength + m_fTextLength) / GameDefine.BROADCAST_SPEED,
                "oncomplete", "DoReset",
                "EaseType", "linear",
                "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Public because iTween calls it by name; renaming it stops the repeats and the end event.
    /// </summary>
    public void DoReset()
    {
        m_uDoCount++;
        // The pass counting matches BroadHB: nRepet 2 gives two passes, and 0 or 1 gives one.
        if (m_uDoCount < m_nRepet)
        {
            Vector3 vFront = new Vector3(m_fMaskLength / 2 + m_fTextLength / 2, 0, 0);
            Vector3 vBack = new Vector3(-m_fTextLength / 2 - m_fMaskLength / 2, 0, 0);
            m_text.transform.localPosition = vFront;
            iTween.MoveTo(m_text.gameObject, iTween.Hash(
                "position", vBack,
                "islocal", true,
                "time", (m_fMaskLength + m_fTextLength) / GameDefine.BROADCAST_SPEED,
                "oncomplete", "DoReset",
                "EaseType", "linear",
                "oncompletetarget", gameObject));
        }
        else
        {
            SetEnable(false);
            EndEvent();
        }
    }

    private void EndEvent()
    {
        if (null != m_eventEnd)
        {
            m_bBusy = false;
            m_eventEnd();
        }
    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
    }

    //请求显示动画
    public void RequestShow()
    {
        if (!m_bBusy)
        {
            EndEvent();
        }
    }
}
