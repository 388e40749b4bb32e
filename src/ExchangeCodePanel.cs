/*
 * Popup that displays the code passed to ShowExchangeCode, lets the player copy it to the
 * clipboard through AndroidInterface, and hides itself on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExchangeCodePanel : UIPanel
{
    private static ExchangeCodePanel m_instance;

    private Text m_textCode;

    /// <summary>
    /// Kept alongside the label so OnCopy copies exactly the string that was shown; it stays null
    /// until ShowExchangeCode runs.
    /// </summary>
    private string m_strCode;

    public static ExchangeCodePanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        Button btnCopy = transform.Find("bg/ButtonCopy").GetComponent<Button>();
        btnCopy.onClick.AddListener(OnCopy);

        Button btnClose = transform.Find("bg/ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClose);

        m_textCode = transform.Find("bg/LabelCode").GetComponent<Text>();
    }

    public void ShowExchangeCode(string strCode)
    {
        m_strCode = strCode;
        m_textCode.text = m_strCode;

        SetEnable(true);
    }

    private void OnCopy()
    {
        AndroidInterface.CopyToClipboard(m_strCode);
    }

    private void OnClose()
    {
        SetEnable(false);
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
    }
}
