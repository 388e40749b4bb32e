/*
 * Login queue display. RefreshNum shows the panel, shows the queue position and starts polling.
 * While polling, Update calls QueueLogin every QUEUEQUERYTIME seconds. The cancel button leaves
 * the queue and hides the panel, and any SetEnable(false) stops polling.
 */
using UnityEngine;
using UnityEngine.UI;

public class QueuePanel : UIPanel {
    private static QueuePanel m_instance = null;
    public static QueuePanel Instance()
    {
        return m_instance;
    }

    private Text m_textNum = null;
    private float m_fRunTime = 0f;
    /// <summary>
    /// Polling flag. RefreshNum sets it and SetEnable(false) clears it.
    /// </summary>
    private bool m_bQuery = false;

    void Awake() {
        m_instance = this;

        m_textNum = transform.Find("QueueNum").GetComponent<Text>();

        Button cacelBtn = transform.Find("Button").GetComponent<Button>();
        cacelBtn.onClick.AddListener(delegate ()
        {
            ServerMsgMgr.Instance().QuitQueue();
            SetEnable(false);
            
        });
    }

    void Update() {
        if (!m_bQuery)
            return;

        m_fRunTime += Time.deltaTime;

        if (m_fRunTime > GameDefine.QUEUEQUERYTIME)
        {
            // Subtracting the interval carries any overshoot into the next poll.
            m_fRunTime -= GameDefine.QUEUEQUERYTIME;

            ServerMsgMgr.Instance().QueueLogin();
        }
    }

    public override void SetEnable(bool bEnable)
    {
        if (bEnable == false)
        {
            m_bQuery = false;
        }
        base.SetEnable(bEnable);
    }

    public void RefreshNum(int nNum) {
        if (gameObject.activeSelf == false)
            SetEnable(true);

        // Each fresh queue count restarts the wait, so the next poll comes a full interval after
        // this update.
        m_fRunTime = 0;

        m_bQuery = true;
        m_textNum.text = nNum.ToString();
    }
}
