/*
 * Prompt with three buttons. OK opens RegisterPhonePanel in bind mode with operation type 0 and
 * hides this panel. Cancel and Close only hide it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class GuestNoticePanel : UIPanel
{
	private static GuestNoticePanel m_instance;

	public static GuestNoticePanel Instance()
	{
		return m_instance;
	}

	private void Awake()
	{
		m_instance = this;
		Button component = base.transform.Find("ButtonOK").GetComponent<Button>();
		component.onClick.AddListener(OnOK);
		Button component2 = base.transform.Find("ButtonCancel").GetComponent<Button>();
		component2.onClick.AddListener(OnCancel);
		Button component3 = base.transform.Find("ButtonClose").GetComponent<Button>();
		component3.onClick.AddListener(delegate
		{
			SetEnable(false);
		});
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
	}

	private void OnOK()
	{
		// The bind flag and operation type are set on the phone panel around enabling it, and this
		// prompt closes afterwards.
		RegisterPhonePanel.Instance().SetDoBind(true);
		RegisterPhonePanel.Instance().SetEnable(true);
		RegisterPhonePanel.Instance().SetOperType(0);
		SetEnable(false);
	}

	private void OnCancel()
	{
		SetEnable(false);
	}
}
