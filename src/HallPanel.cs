using UnityEngine;

/// <summary>
/// The hall's outer frame that MainPanel lives in. It is hidden while a match loads and shown again
/// on return; MainPanel is shown and hidden with it, so MainPanel's subscriptions stay paired.
/// </summary>
public class HallPanel : UIPanel
{
    static HallPanel m_instance = null;

    public static HallPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        // MainPanel may sit inside this frame or beside it; it is switched only when its state
        // differs, so a repeated call does not subscribe its events twice.
        MainPanel mainPanel = MainPanel.Instance();
        if (mainPanel != null && mainPanel.gameObject.activeSelf != bEnable)
        {
            mainPanel.SetEnable(bEnable);
        }
    }
}
