/*
 * A paged horizontal scroller. Dragging moves the content along X from m_posContentStart. On
 * release, a tween in Update moves it to the next page in the drag direction at m_fReboundSpeed
 * units per second, then fires m_eventResetEnd with the page index. Pages are equal slices of the
 * content width, m_nXContentChildSize of them, and GetStepPos maps an index to an anchored X.
 * Pressing stops any tween and fires m_eventMoveBegin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIHorScroll : MonoBehaviour , IPointerUpHandler, IDragHandler, IPointerDownHandler, IPointerExitHandler
{    
    public delegate void EventResetEnd(int current);
    public delegate void EventMoveBegin();
    public RectTransform m_rtfMask = null;
    public RectTransform m_rtfContent = null;    
    public float m_fReboundSpeed = 100f;
	public int m_nXContentChildSize = 1;
    public EventResetEnd m_eventResetEnd = null;
    public EventMoveBegin m_eventMoveBegin = null;//开始移动事件       
    /// <summary>
    /// The current page index, kept within 0 to m_nXContentChildSize - 1.
    /// </summary>
    int m_nCurrent = 0;
    bool m_bResting = false;
    float m_fRestInitPosition = 0f;
    float m_fRestTargetPosition = 0f;
    float m_fUseTime = 0f;
    float m_fHasUseTime = 0f;
    /// <summary>
    /// Sign of the last drag offset: 1 for rightward and -1 for leftward or zero movement.
    /// </summary>
    float m_fDir = 1f;
    Vector2 m_originalLocalPointerPosition = Vector2.zero;
    Vector2 m_currentLocalPosinterPosition = Vector2.zero;
    /// <summary>
    /// The content position each drag offset is added to. It is refreshed on every tween frame, on
    /// exit and on release.
    /// </summary>
    Vector2 m_posContentStart = Vector2.zero;
	float m_fOffsetParam = 1f;

    public int ContentChildSizeX
    {
        get
        {
            return m_nXContentChildSize;
        }
        set
        {
            // Zero is rejected because GetStepPos divides by this value.
            if (value == 0)
            {
                Debug.LogError("ContentChildSizeX Can not == 0!!!");
                return;
            }
            m_nXContentChildSize = value;
        }
    }
	
	// Use this for initialization
	void Start () 
	{
        if (m_rtfContent != null)
        {
            m_posContentStart = m_rtfContent.anchoredPosition;
        }
        else
        {
            Debug.LogError("ScrollView Can not find Content, Gameobject = " + this.name);
        }
    }
    
	void Update () 
	{
        if (m_bResting == true)
        {
            m_fHasUseTime += Time.deltaTime;
            // Mathf.Lerp clamps t to 0..1. A zero duration makes t infinite, which clamps to 1, so
            // the tween ends in one frame.
            float pos = Mathf.Lerp(m_fRestInitPosition, m_fRestTargetPosition, m_fHasUseTime / m_fUseTime);
            m_rtfContent.anchoredPosition = new Vector2(pos, m_rtfContent.anchoredPosition.y);
            if (m_fHasUseTime >= m_fUseTime)
            {
                m_rtfContent.anchoredPosition = new Vector2(m_fRestTargetPosition, m_rtfContent.anchoredPosition.y);
                if (m_eventResetEnd != null)
                {
                    m_eventResetEnd(m_nCurrent);
                }
                m_bResting = false;
            }
            // Keeping the start in step with the tween lets a new press freeze the content where
            // the tween left it.
            m_posContentStart = m_rtfContent.anchoredPosition;
        }
	}    

    public void OnPointerDown(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_originalLocalPointerPosition);

        m_currentLocalPosinterPosition = m_originalLocalPointerPosition;
        if (m_eventMoveBegin != null)
        {
            m_eventMoveBegin();
        }
        // Here the current and original points are equal, so SetToCurrent puts the content exactly
        // at m_posContentStart.
        m_bResting = false;
        SetToCurrent();
    }
    public void OnPointerExit(PointerEventData eventData)//添加这个，然后手指在控件上拉动的时候，控件就不会跟随移动。
    {
        // Moving both the origin and the start to the exit point keeps later OnDrag offsets
        // continuous from the content's present position.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_originalLocalPointerPosition);

        m_posContentStart = m_rtfContent.anchoredPosition;

    }
    public void OnPointerUp(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_currentLocalPosinterPosition);
        SetToCurrent();

        // Rebases the start before the tween so the next drag begins from the tween's final
        // position.
        m_posContentStart = m_rtfContent.anchoredPosition;
        ResetToNearest();
    }
    public void OnDrag(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_currentLocalPosinterPosition);
        SetToCurrent();
    }

    void SetToCurrent()
    {
        Vector2 posOffset = m_currentLocalPosinterPosition - m_originalLocalPointerPosition;
        posOffset *= m_fOffsetParam;
        posOffset.y = 0f;
        // A release with no horizontal movement gives -1, and ResetToNearest then moves forward
        // one page.
        m_fDir = posOffset.x > 0f ? 1f : -1f;
        m_rtfContent.anchoredPosition = m_posContentStart + posOffset;
    }

    public float GetStepPos(int n)
    {
        // Example: content width 900 and 3 pages give a step of 300 and fMin = 1.5 * 300 - 150 =
        // 300, so pages 0, 1 and 2 sit at 300, 0 and -300.
        float fStep = (m_rtfContent.sizeDelta.x / ContentChildSizeX);                
        float fMin = ((ContentChildSizeX / 2f) * fStep - fStep * 0.5f);
        return fMin - fStep * n;
    }

    /// <summary>
    /// Snaps to page n with no tween and makes n the current index.
    /// </summary>
    public void ResetStep(int n)
    {
        float xTarget = GetStepPos(n);        
        m_rtfContent.anchoredPosition = new Vector2(xTarget, m_rtfContent.anchoredPosition.y);

        m_fDir = 1f;
        // Clearing the tween state stops Update from resuming an earlier tween.
        m_bResting = false;
        m_fRestInitPosition = 0f;
        m_fRestTargetPosition = 0f;
        m_fUseTime = 0f;
        m_fHasUseTime = 0f;
        m_nCurrent = n;
        m_posContentStart = m_rtfContent.anchoredPosition;
    }

    /// <summary>
    /// Moves exactly one page against the drag sign, whatever the drag distance: a rightward drag
    /// goes back a page and a leftward drag goes forward one, held within the page range.
    /// </summary>
    void ResetToNearest()
    {        
        if (m_fDir > 0f)
        {
            m_nCurrent--;
            if (m_nCurrent < 0)
            {
                m_nCurrent = 0;
            }
        }
        else
        {
            m_nCurrent++;
            if (m_nCurrent > (m_nXContentChildSize - 1))
            {
                m_nCurrent = m_nXContentChildSize - 1;
            }
        }
        // With a single page, both this and the branches above give index 0.
        m_nCurrent = Mathf.Clamp(m_nCurrent, 0, m_nXContentChildSize - 1);
        float xFixedTarget = GetStepPos(m_nCurrent);
        
        m_fRestTargetPosition = xFixedTarget;
        m_fRestInitPosition = m_rtfContent.anchoredPosition.x;
        m_bResting = true;

        // Duration is distance over speed: 300 units at speed 100 takes 3 seconds.
        m_fUseTime = Mathf.Abs(m_fRestTargetPosition - m_fRestInitPosition) / (m_fReboundSpeed);
        m_fHasUseTime = 0f;
    }
}
