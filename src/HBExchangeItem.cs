/*
 * Shows one exchange option's two table values on its button and, when clicked, sends an exchange
 * request carrying that option's id.
 */
using UnityEngine;
using msg_class;
using UnityEngine.UI;
using UnityEngine.Events;

public class HBExchangeItem : MonoBehaviour 
{
	Text							m_textMoney;
	Text							m_textCost;

	Protohbexchange_data			m_data;

	/// <summary>
	/// Must run after Awake, because it writes into the two text fields that Awake looks up.
	/// </summary>
	public void SetID(int nID)
	{
		Protohbexchange_data data = Singleton<ProtoManager>.instance.ProtoHbDataTable.get(nID);
		m_data = data;
		m_textMoney.text = data.rmb.ToString();
		m_textCost.text = data.hbbi.ToString();
	}

	void Awake()
	{
		Button btnExchange = transform.GetComponent<Button>();
		btnExchange.onClick.AddListener(OnExchange);

		m_textMoney = transform.Find("money").GetComponent<Text>();
		m_textCost = transform.Find("cost").GetComponent<Text>();
	}

	void OnExchange()
	{
		ServerMsgMgr.Instance().RequestExchangeHBB((ushort)m_data.id);
	}
}
