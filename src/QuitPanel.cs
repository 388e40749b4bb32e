/*
 * Quit confirmation dialog. OK sends a leave-room request and closes the dialog when the game
 * state is in-game; in any other state it quits the application. Cancel and Close only hide the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitPanel : UIPanel
{
    private static QuitPanel m_instance = null;
    public static QuitPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        Button btnOk = transform.Find("ButtonOK").GetComponent<Button>();
        btnOk.onClick.AddListener(delegate()
        {
            if (GameStateMgr.Instance().CurrentGameState == eGameState.eGameState_Game)
            {
                ServerMsgMgr.Instance().RequestLeaveRoom();
                SetEnable(false);
            }
            else
            {
                Application.Quit();
            }
        });

        Button btnCancel = transform.Find("ButtonCancel").GetComponent<Button>();
        btnCancel.onClick.AddListener(delegate()
        {
            SetEnable(false);
        });

		Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
		btnClose.onClick.AddListener(delegate()
		{
			SetEnable(false);
		});

    }

    /// <summary>
    /// Only forwards to UIPanel.SetEnable; it adds no behaviour of its own.
    /// </summary>
    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
    }
}
