/*
 * Shows a modal message: OK hides the panel and runs the pending callback once, then clears it,
 * while the close button only hides the panel. SetContent replaces the text and callback and opens
 * the panel if it is hidden; opening moves it to the last sibling so it draws on top.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PersonChildInfoPanel : UIPanel {

	static PersonChildInfoPanel m_instance = null;

	Text m_content;

	Button m_btnClose;
	Button m_btnOK;

	Action m_func;

	public static PersonChildInfoPanel Instance()
    {
        return m_instance;
    }

	void Awake()
    {
        m_instance = this;

		m_content = transform.Find("Text").GetComponent<Text>();

		m_btnOK = transform.Find("Button").GetComponent<Button>();
		m_btnOK.onClick.AddListener(()=> {
			SetEnable(false);
			if (m_func != null)
			{
				m_func();
				m_func = null;
			}
		});
		m_btnClose = transform.Find("ButtonClose").GetComponent<Button>();

		m_btnClose.onClick.AddListener(OnClose);
    }
    
	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);

		if (bEnable)
			transform.SetAsLastSibling();

	}

	public void SetContent(string content,Action fun)
	{
		m_content.text = content;
		m_func = fun;

		if (!gameObject.activeSelf)
			SetEnable(true);
	}


	void OnClose()
	{
		SetEnable(false);
	}

}
