/*
 * Shows the server notice from the downloaded version data before fast login. DoStart opens the
 * panel with the "notice" text when it is non-empty. Otherwise it moves straight to the fast login
 * state. A click anywhere closes the panel, and disabling it changes to fast login.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ServerNoticePanel : UIPanel, IPointerClickHandler
{
	private static ServerNoticePanel m_instance;
	public static ServerNoticePanel Instance()
	{
		return m_instance;
	}

	Text m_text;
	RectTransform m_content;
	int m_offsetContentY = 20;
	private void Awake()
	{
		m_instance = this;

		Transform t = transform.Find ("ScrollView/Viewport/Content/Text");
		m_text = t.GetComponent<Text>();

		m_content = transform.Find ("ScrollView/Viewport/Content").GetComponent<RectTransform>();
	}
	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		if (bEnable) {
			Refresh ();
		}else{
			GameStateMgr.Instance ().ChangeGameState (eGameState.eGameState_FastLogin);
		}
	}
	private void Refresh()
	{
		
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		SetEnable (false);
	}

	public void DoStart()
	{
		if (ResDownMgr.Instance ().VersionData.ContainsKey ("notice")) {
			string strNotice = ResDownMgr.Instance ().VersionData ["notice"];
			if (strNotice != string.Empty && strNotice!= string.Empty) {
				SetEnable (true);
				m_text.text = strNotice;
			} else {
				GameStateMgr.Instance ().ChangeGameState (eGameState.eGameState_FastLogin);
			}
		}else{
			GameStateMgr.Instance ().ChangeGameState (eGameState.eGameState_FastLogin);
		}

		// The content height becomes the text's preferred height plus 20, so 400 gives 420, which
		// lets the scroll view cover the whole notice. The width follows the text's own width.
		m_content.sizeDelta = new Vector2 (m_text.rectTransform.sizeDelta.x, m_text.preferredHeight + m_offsetContentY);
	}
}
