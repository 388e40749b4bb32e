/*
 * Shows the first top-up offer with one action that follows the account's first-charge state: buy
 * gold, claim the reward, or view. Enabling the panel copies that state from the account
 * attributes into m_eState. Both buttons run OnDo, which acts on the stored state and then closes
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstChargePanel : UIPanel
{
	public enum StateFirstCharge
	{
		StateFirstCharge_NO,
		StateFirstCharge_GetReward,    //充值完成，领取奖励
		StateFirstCharge_Complete,     //奖励已经领取
	};

	static private FirstChargePanel m_instance = null;

	private StateFirstCharge m_eState = StateFirstCharge.StateFirstCharge_NO;

	Button m_btnClose = null;
	Button m_btnDo = null;
	Button m_btnGet = null;

	Text m_textDoInfo = null;

	static public FirstChargePanel Instance()
	{
		return m_instance;
	}

	void Awake()
	{
		m_instance = this;

		m_btnClose = transform.Find("ButtonClose").GetComponent<Button>();
		m_btnDo = transform.Find("ButtonCharge").GetComponent<Button>();
		m_btnGet = transform.Find("ButtonGet").GetComponent<Button>();

		m_textDoInfo = transform.Find("ButtonCharge/Text").GetComponent<Text>();

		m_btnClose.onClick.AddListener (OnClose);

		m_btnDo.onClick.AddListener (OnDo);
		m_btnGet.onClick.AddListener (OnDo);
	}
		
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{		
	}

	void RefreshPanel()
	{
		// Any value past the enum's last member falls to the else branch and is handled like the
		// completed state.
		m_eState = (StateFirstCharge)AccountInfoMgr.Instance().m_attr.sFirstChargeState;

		if(m_eState == StateFirstCharge.StateFirstCharge_NO) 
		{
			m_btnDo.gameObject.SetActive(true);
			m_btnGet.gameObject.SetActive(false);
			m_textDoInfo.text = "充 值";
		}
		else if(m_eState == StateFirstCharge.StateFirstCharge_GetReward) 
		{
			// Only the charge button's text is rewritten, switching between the buy and view
			// labels; the claim button keeps its own.
			m_btnDo.gameObject.SetActive(false);
			m_btnGet.gameObject.SetActive(true);
		}
		else 
		{
			m_btnDo.gameObject.SetActive(true);
			m_btnGet.gameObject.SetActive(false);
			m_textDoInfo.text = "查 看";
		}
	}

	void OnClose()
	{
		SetEnable(false);
	}

	void OnDo()
	{
		if(m_eState == StateFirstCharge.StateFirstCharge_NO) {
			BuyGoldPanel.Instance().SetEnable(true);
		}
		else if(m_eState == StateFirstCharge.StateFirstCharge_GetReward) {
			ServerMsgMgr.Instance().RequestFirstChargeReward();
		}
		else {
			ShengYiPanel.Instance().SetEnable(true);
		}

		// Every branch closes this panel, so after a claim the new state shows only when the panel
		// is enabled again.
		SetEnable(false);
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);

		if(bEnable) {
			RefreshPanel();
		}
	}
}
