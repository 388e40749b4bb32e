using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Covers the hall while the room connection and the match load; shows the room name the player
/// enters with and the seconds waited.
/// </summary>
public class GameLoadingPanel : UIPanel
{
    static GameLoadingPanel m_instance = null;

    Text m_textName;
    Text m_textTime;
    float m_fStartTime = 0f;

    public static GameLoadingPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
        m_textName = transform.Find("TextName").GetComponent<Text>();
        m_textTime = transform.Find("TextTime").GetComponent<Text>();
    }

    void Update()
    {
        m_textTime.text = ((int)(Time.realtimeSinceStartup - m_fStartTime)).ToString() + "s";
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            m_fStartTime = Time.realtimeSinceStartup;
            m_textTime.text = "0s";
            m_textName.text = AccountInfoMgr.Instance().RoomName;
        }
    }
}
