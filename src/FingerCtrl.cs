/*
 * Polls touches each frame and raises m_eventFingerStateChange with true when a touch starts and
 * false when all touches end, keeping the held state in FingerDown. The last instance to run Awake
 * becomes the one returned by Instance. MouseInput is a mouse equivalent that Update does not
 * call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FingerCtrl : MonoBehaviour {
    public delegate void EventFingerStateChange(bool bDown);
    private static FingerCtrl m_instance;
    private bool m_bFingerDown = false;
    public EventFingerStateChange m_eventFingerStateChange = null;
    public static FingerCtrl Instance() { return m_instance; }
    public bool FingerDown { get { return m_bFingerDown; } }
    public Vector2 MousePosition
    {
        get
        {
            // Returns the first touch position, or (0, 0) when nothing touches.
            if (Input.touchCount > 0)
            {
                return Input.GetTouch(0).position;
            }
            return new Vector2(0, 0);
        }
    }
	// Use this for initialization
    void Awake()
    {
        m_instance = this;
    }

    void Start () {
	}	
	// Update is called once per frame
	void Update () {
        FingerInput();
    }

    void FingerInput() {
        bool bBlockByCanvas = false;
        // A selected UI object blocks a new press from being reported.
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            bBlockByCanvas = true;
        }
        if (Input.touchCount > 0)
        {
            // Only the up-to-down transition fires, so a held touch raises one event rather than
            // one per frame.
            if (!bBlockByCanvas && !m_bFingerDown)
            {
                m_bFingerDown = true;
                OnFingerDown();
            }
        } else {
            // Release fires only after a reported press, so a press blocked by the canvas produces
            // neither event.
            if (m_bFingerDown)
            {
                m_bFingerDown = false;
                OnFingerUp();
            }
        }
    }
    void OnFingerDown()
    {
        if(m_eventFingerStateChange != null)
        {
            m_eventFingerStateChange(true);
        }
    }
    void OnFingerUp()
    {
        if (m_eventFingerStateChange != null)
        {
            m_eventFingerStateChange(false);
        }
    }

    void MouseInput()
    {
        if (!m_bFingerDown && Input.GetMouseButtonDown(0)) {
            m_bFingerDown = true;
            OnFingerDown();
        }
        if(m_bFingerDown && Input.GetMouseButtonUp(0)) {
            m_bFingerDown = false;
            OnFingerUp();
        }
    }
}
