/*
 * One row of the exchange-record list. RefreshData writes a record's amount and code into the
 * row's labels and keeps the code so the copy button can put it on the clipboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireChangeItem : MonoBehaviour
{
    private Text m_textMoney;
    private Text m_textExchangeCode;
    private Button m_btnCopy;
    private string m_strCode = string.Empty;

    private void Awake()
    {
        m_textMoney = transform.Find("Money").GetComponent<Text>();
        m_textExchangeCode = transform.Find("ExchangeCode").GetComponent<Text>();
        m_btnCopy = transform.Find("BtnCopy").GetComponent<Button>();
        m_btnCopy.onClick.AddListener(Copy);
    }

    public void RefreshData(FireChangeRecord data)
    {
        m_textMoney.text = data.dMoney.ToString();
        m_textExchangeCode.text = data.uChangeCode;
        m_strCode = data.uChangeCode;
    }

    private void Copy()
    {
        AndroidInterface.CopyToClipboard(m_strCode);
    }
}
