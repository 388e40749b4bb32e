/*
 * In-game settings panel. Two toggles mirror AudioMgr's sound and music mute flags, where a toggle
 * that is on means not muted. The exit button asks for confirmation before requesting to leave the
 * room.
 */
using UnityEngine;
using UnityEngine.UI;

public class InnerSetPanel : UIPanel
{
	Toggle m_tgSound;
	Toggle m_tgMusic;

	private static InnerSetPanel m_instance;
	public static InnerSetPanel Instance()
	{
		return m_instance;
	}
	
	private void Awake()
	{
		m_instance = this;

		Transform tfClose = transform.Find("one/ButtonClose");
		Button btnClose = tfClose.GetComponent<Button>();
		btnClose.onClick.AddListener(delegate(){ SetEnable(false);});

		Transform tfExit = transform.Find("one/ButtonExit");
		Button btnExit = tfExit.GetComponent<Button>();
		btnExit.onClick.AddListener( OnExitClick );

		Transform tfContinue = transform.Find("one/ButtonContinue");
		Button btnContinue = tfContinue.GetComponent<Button>();
		btnContinue.onClick.AddListener(delegate(){ SetEnable(false);});

		m_tgSound = transform.Find("one/ToggleSound").GetComponent<Toggle>();
		m_tgSound.onValueChanged.AddListener(OnSoundValueChanged);
		
		m_tgMusic = transform.Find("one/ToggleMusic").GetComponent<Toggle>();
		m_tgMusic.onValueChanged.AddListener(OnMusicValueChanged);
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnSoundValueChanged(bool bSelect)
	{
		AudioMgr.Instance().SoundMute = !bSelect;

	}
	
	void OnMusicValueChanged(bool bSelect)
	{
		AudioMgr.Instance().MusicMute = !bSelect;
	}

	
	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		// Runs on both show and hide, pulling the current mute flags into the toggles. Assigning
		// isOn raises onValueChanged only when the value changes, and that writes the same flag
		// back.
		Refresh();
	}

	void Refresh()
	{
		m_tgMusic.isOn = !AudioMgr.Instance().MusicMute;
		m_tgSound.isOn = !AudioMgr.Instance().SoundMute;
	}

	void OnExitClick()
	{
		// The two branches differ only in the message id given to SurePanel; confirming in either
		// one sends RequestLeaveRoom.
		if(AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_HONGBAO||AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SHENGCUN)
		{
			SurePanel.Instance().SetInfo(7004, delegate
				{
					ServerMsgMgr.Instance().RequestLeaveRoom();
				});
			// This panel hides itself before the confirmation panel is shown.
			SetEnable(false);
			SurePanel.Instance().SetEnable(true);  

		}
		else
		{
			SurePanel.Instance().SetInfo(7009, delegate
				{
					ServerMsgMgr.Instance().RequestLeaveRoom();
				});
			SetEnable(false);
			SurePanel.Instance().SetEnable(true);  
		}
	}
}
