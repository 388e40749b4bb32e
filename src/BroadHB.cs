/*
 * Plays a two-field banner a set number of times through an Animation on its "wenzi" child,
 * counting passes with the AnimationEnd callback. BroadString fills the fields, marks the banner
 * busy and starts the first pass. When the last pass ends, the banner hides and m_eventEnd fires.
 * RequestShow fires m_eventEnd directly only when no run is in progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class BroadHB : MonoBehaviour
{
    public delegate void EventEnd();

    private Text m_textName;
    private Text m_textHB;

    private int m_nRepet = 1;                                      //重复次数
    private ushort m_uDoCount;                                      //已经执行次数

    //单例实现
    private static BroadHB m_instance;

    private Animation m_anima;
    private AnimationEnd m_animaEndEvent;

    public EventEnd m_eventEnd;

    private bool m_bBusy = false;

    public static BroadHB Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        Transform tfRoot = transform.Find("wenzi");

        m_textName = tfRoot.Find("01/TextName").GetComponent<Text>();
        m_textHB = tfRoot.Find("01/TextHB").GetComponent<Text>();

        m_anima = tfRoot.GetComponent<Animation>();
        m_animaEndEvent = tfRoot.GetComponent<AnimationEnd>();
        // Each finished animation pass calls OnAnimaEnd, which either replays or ends the run.
        m_animaEndEvent.m_endEvent += new AnimationEnd.EndEvent(OnAnimaEnd);
    }

    private void Update()
    {
    }

    /// <summary>
    /// strNotice must contain a '|': the part before it becomes the name and the part after it the
    /// second field, so "A|100" shows "A" and "100". Without a '|', strInfo[1] is out of range.
    /// </summary>
    public void BroadString(string strNotice, int nRepet)
    {
        m_bBusy = true;
        m_nRepet = nRepet;

        string[] strInfo = strNotice.Split('|');
        m_textName.text = strInfo[0];
        m_textHB.text = strInfo[1];

        if (!gameObject.activeSelf)
        {
            SetEnable(true);
        }

        // The pass counter resets on every call, so a new broadcast during a run starts its count
        // again from zero.
        m_uDoCount = 0;
        if (null != m_anima)
        {
            m_anima.Play();
        }
    }

    public void OnAnimaEnd()
    {
        m_uDoCount++;
        // With nRepet 3 the animation plays three times; with 0 or 1 the run ends after the first
        // pass.
        if (m_uDoCount < m_nRepet)
        {
            if (null != m_anima)
            {
                m_anima.Play();
            }
        }
        else
        {
            SetEnable(false);
            EndEvent();
        }
    }

    private void EndEvent()
    {
        // Busy is cleared before the handler runs, so a BroadString issued from inside the handler
        // sets it again.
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
        // While a run is busy this does nothing; the end of the run fires m_eventEnd instead.
        if (!m_bBusy)
        {
            if (m_eventEnd != null)
            {
                m_eventEnd();
            }
        }
    }
}
