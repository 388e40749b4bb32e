/*
 * Shows a reconnect notice panel whose Info text is hidden on Awake; hiding the panel through
 * SetEnable also clears the stored info string.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReconnectPanel : UIPanel
{
    private Text m_textInfo;
    private string m_strInfo;
    private static ReconnectPanel m_instance;

    public static ReconnectPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
        m_textInfo = transform.Find("Info").GetComponent<Text>();
        m_textInfo.gameObject.SetActive(false);
    }

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (!bEnable)
            m_strInfo = string.Empty;
    }
}
