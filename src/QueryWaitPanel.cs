/*
 * Singleton wait indicator. SetEnable(true) shows it and schedules a one-shot 3-second hall timer
 * that hides it again, provided the instance still exists when the timer fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class QueryWaitPanel : MonoBehaviour {
    private static QueryWaitPanel m_instance = null;
    public static QueryWaitPanel Instance()
    {
        return m_instance;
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
	    
	}

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);

        if (bEnable)
        {
            Timer.Instance().AddTimer(3.0f, false, delegate(){
                // Skips hiding if Instance() has become null before the timer fires.
                if (Instance() != null)
                    SetEnable(false);
            }, eTimerType.eTimerType_InHall);
        }
    }

    /// <summary>
    /// Reports the panel's own active flag, ignoring whether its parents are active.
    /// </summary>
    public bool IsShow()
    {
        return gameObject.activeSelf;
    }
}
