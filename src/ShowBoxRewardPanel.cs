using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The items a chest gave; OK closes it.
/// </summary>
public class ShowBoxRewardPanel : UIPanel
{
    static ShowBoxRewardPanel m_instance = null;

    public static ShowBoxRewardPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        Button btnOK = transform.Find("ButtonOK").GetComponent<Button>();
        btnOK.onClick.AddListener(() =>
        {
            SetEnable(false);
        });
    }
}
