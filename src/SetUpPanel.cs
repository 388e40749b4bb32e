/*
 * Builds a settings panel with an account tab and a game tab. Awake looks up each widget by path
 * under this transform and wires it to a click handler. Each game-setting handler flips or sets a
 * value held on AudioMgr or AccountInfoMgr, then calls a matching Check method that redraws its
 * widget from that value, so the managers hold the state and the panel keeps no copy.
 * SetEnable(true) resets to the game tab and reruns all four Check methods, so the display catches
 * up with values changed while the panel was hidden. Account actions hand off to
 * RegisterPhonePanel, ModifyPanel, ThirdInterFace and ServerMsgMgr.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetUpPanel : UIPanel
{
	void Awake()
	{
		// Stored first so Instance() returns this panel once Awake has run; before that it returns
		// null.
		m_instance = this;

		Transform tfCancel = transform.Find("Cancel");
		// Optional children are guarded by null checks; the tab toggles, the Account and Game
		// panels and the account widgets are looked up without checks, so those paths must exist.
		if(tfCancel != null)
		{		
			Button btn = tfCancel.GetComponent<Button>();
			btn.onClick.AddListener(Cancel);
		}


		m_togAccount = transform.Find("SelectSet/ToggleAccount").GetComponent<Toggle>();
		// Only selection acts; turning the toggle off runs nothing.
		m_togAccount.onValueChanged.AddListener((bool bSelect)=>
		                                        {
			if(bSelect)
			{
				OnAccountClick();
			}
		});


		m_togGame = transform.Find("SelectSet/ToggleGame").GetComponent<Toggle>();
		m_togGame.onValueChanged.AddListener((bool bSelect)=>
		                                     {
			if(bSelect)
			{
				OnGameClick();
			}
		});


		m_tfAccountPanel = transform.Find("Account");
		m_tfGamePanel = transform.Find("Game");
		

		Transform tfAudioBkCheck = transform.Find("Game/Audio/AudioBkCheckBox");
		if(tfAudioBkCheck != null)
		{		
			Button btn = tfAudioBkCheck.GetComponent<Button>();
			btn.onClick.AddListener(OnClickAudioBk);
		}
		
		Transform tfAudioSoundCheck = transform.Find("Game/Audio/AudioSoundCheckBox");
		if(tfAudioSoundCheck != null)
		{		
			Button btn = tfAudioSoundCheck.GetComponent<Button>();
			btn.onClick.AddListener(OnClickAudioSound);
		}

		// These Check children are the visible ticks; only the Check methods set their active
		// state, never these buttons directly.
		m_tfAudioBkCheck = transform.Find("Game/Audio/AudioBkCheckBox/Check");
		m_tfAudioSoundCheck = transform.Find("Game/Audio/AudioSoundCheckBox/Check");

		Transform tfContinuitySpray = transform.Find("Game/Btn/ContinuitySpray");
		if(tfContinuitySpray != null)
		{		
			Button btn = tfContinuitySpray.GetComponent<Button>();
			btn.onClick.AddListener(OnClickContinuitySpray);
		}
		
		m_tfContinuitySprayCheck = transform.Find("Game/Btn/ContinuitySpray/Check");


		Transform tfVoiceCombox = transform.Find("Game/Voice/VoiceCombox");
		if(tfVoiceCombox != null)
		{		
			Button btn = tfVoiceCombox.GetComponent<Button>();
			// The combo box's own Image shows the current choice; CheckVoiceType copies onto it
			// the sprite of the matching list entry captured below.
			m_imageVoice = tfVoiceCombox.GetComponent<Image>();

			btn.onClick.AddListener(OnClickVoiceCombox);
		}


		m_tfVoiceComboxList = transform.Find("Game/Voice/VoiceComboxList");

		// m_tfVoiceComboxList is used without a null check, so the VoiceComboxList child must
		// exist.
		Transform tfVoiceOpen = m_tfVoiceComboxList.Find("Open");
		if(tfVoiceOpen != null)
		{		
			Button btn = tfVoiceOpen.GetComponent<Button>();
			m_imageVoiceOpen = tfVoiceOpen.GetComponent<Image>();
			btn.onClick.AddListener(OnClickVoiceOpen);
		}

		Transform tfVoiceWifi = m_tfVoiceComboxList.Find("Wifi");
		if(tfVoiceWifi != null)
		{		
			Button btn = tfVoiceWifi.GetComponent<Button>();
			m_imageVoiceWifi = tfVoiceWifi.GetComponent<Image>();
			btn.onClick.AddListener(OnClickVoiceWifi);
		}

		Transform tfVoiceClose = m_tfVoiceComboxList.Find("Close");
		if(tfVoiceClose != null)
		{		
			Button btn = tfVoiceClose.GetComponent<Button>();
			m_imageVoiceClose = tfVoiceClose.GetComponent<Image>();
			btn.onClick.AddListener(OnClickVoiceClose);
		}

		// The drop-down starts hidden; only OnClickVoiceCombox opens it.
		m_tfVoiceComboxList.gameObject.SetActive(false);



		m_inputAccount = m_tfAccountPanel.Find("InputAccount").GetComponent<InputField>();
		m_inputPassword = m_tfAccountPanel.Find("InputPassword").GetComponent<InputField>();
		m_btnReg = m_tfAccountPanel.Find("ButtonRegist").GetComponent<Button>();
		m_btnReg.onClick.AddListener(OnRegister);

		m_btnModify = m_tfAccountPanel.Find("ButtonModify").GetComponent<Button>();
		m_btnModify.onClick.AddListener(OnModify);

		m_btnLogOff = m_tfAccountPanel.Find("ButtonLogOff").GetComponent<Button>();
		m_btnLogOff.onClick.AddListener(OnLogOff);

		// The account tab starts hidden; SetPanel decides whether its toggle is shown at all.
		m_tfAccountPanel.gameObject.SetActive(false);
	}

	public static SetUpPanel Instance()
	{
		return m_instance;
	}

	//================================================================================================================
	void Cancel()
	{
		SetEnable (false);
	}

	void OnAccountClick()
	{
		m_tfAccountPanel.gameObject.SetActive(true);
		m_tfGamePanel.gameObject.SetActive(false);

		// Reloads the fields on every tab switch so they show AccountInfoMgr's current login
		// state.
		RefreshAccount();
	}

	public void RefreshAccount()
	{
		// 刷新账号的绑定状态
		m_inputAccount.text = AccountInfoMgr.Instance().AccountID;

		// Guest and platform logins get the same layout: register on, modify off, password
		// cleared. Any other LoginModel value counts as a bound account and shows the stored
		// password.
		if(AccountInfoMgr.Instance().LoginModel == GameDefine.LOGIN_TAG_GUEST)
		{
			// 游客状态
			m_btnReg.interactable = true;
			m_btnModify.interactable = false;
			m_inputPassword.text = string.Empty;
		}
		else if(AccountInfoMgr.Instance().LoginModel == GameDefine.LOGIN_TAG_PLATFORM)
		{
			// 第三方登陆
			m_btnReg.interactable = true;
			m_btnModify.interactable = false;
			m_inputPassword.text = string.Empty;
		}
		else
		{
			// 账号绑定
			m_btnReg.interactable = false;
			m_btnModify.interactable = true;
			m_inputPassword.text = AccountInfoMgr.Instance().MemberPwd;
		}
	}

	void OnRegister()
	{
		RegisterPhonePanel.Instance().SetDoBind(true);
		RegisterPhonePanel.Instance().SetEnable(true);
		RegisterPhonePanel.Instance().SetOperType(0);
	}

	void OnModify()
	{		
		ModifyPanel.Instance().SetEnable(true); 
	}

	void OnLogOff()
	{
		// Third-party sessions are ended through ThirdInterFace first; every login model then
		// sends the server logout request and closes this panel.
		if(AccountInfoMgr.Instance().LoginModel == GameDefine.LOGIN_TAG_PLATFORM)
		{
			ThirdInterFace.Instance().LoginOut();	
		}
		ServerMsgMgr.Instance().RequestLogOut();
		
		SetEnable(false);
	}

	void OnGameClick()
	{
		m_tfAccountPanel.gameObject.SetActive(false);
		m_tfGamePanel.gameObject.SetActive(true);
	}

	void OnClickAudioBk()
	{
		// The tick is redrawn by reading the flag back from AudioMgr, not from a local value.
		AudioMgr.Instance().MusicMute = !AudioMgr.Instance().MusicMute;
		CheckMusicMute();
	}

	private void CheckMusicMute()
	{		
		// The tick is inverted against the flag: MusicMute false shows the tick, so it marks music
		// as on.
		m_tfAudioBkCheck.gameObject.SetActive(!AudioMgr.Instance().MusicMute);
	}

	void OnClickAudioSound()
	{
		AudioMgr.Instance().SoundMute = !AudioMgr.Instance().SoundMute;
		CheckSoundMute();
	}

	private void CheckSoundMute()
	{
		m_tfAudioSoundCheck.gameObject.SetActive(!AudioMgr.Instance().SoundMute);
	}

	void OnClickContinuitySpray()
	{
		AccountInfoMgr.Instance().ContinuitySpray = !AccountInfoMgr.Instance().ContinuitySpray;
		CheckContinuitySpray();
	}

	private void CheckContinuitySpray()
	{
		// Unlike the audio ticks, this one is not inverted: it shows when ContinuitySpray is true.
		m_tfContinuitySprayCheck.gameObject.SetActive(AccountInfoMgr.Instance().ContinuitySpray);
	}

	void OnClickVoiceCombox()
	{
		// Opens or closes the list based on its own current active state.
		m_tfVoiceComboxList.gameObject.SetActive(!m_tfVoiceComboxList.gameObject.activeSelf);
	}

	void OnClickVoiceOpen()
	{
		// Each list entry stores its choice, redraws the combo box and then closes the list.
		AccountInfoMgr.Instance().VoiceListenType = eVoiceListenType.eVoiceListenType_Open;
		CheckVoiceType();
		m_tfVoiceComboxList.gameObject.SetActive(false);
	}

	void OnClickVoiceWifi()
	{
		AccountInfoMgr.Instance().VoiceListenType = eVoiceListenType.eVoiceListenType_Wifi;
		CheckVoiceType();
		m_tfVoiceComboxList.gameObject.SetActive(false);
	}

	void OnClickVoiceClose()
	{
		AccountInfoMgr.Instance().VoiceListenType = eVoiceListenType.eVoiceListenType_Close;
		CheckVoiceType();
		m_tfVoiceComboxList.gameObject.SetActive(false);
	}

	private void CheckVoiceType()
	{
		// Any VoiceListenType value other than these three cases leaves the current sprite
		// unchanged.
		switch (AccountInfoMgr.Instance().VoiceListenType)
		{
		case eVoiceListenType.eVoiceListenType_Open:
			m_imageVoice.sprite = m_imageVoiceOpen.sprite;
			break;
		case eVoiceListenType.eVoiceListenType_Close:
			m_imageVoice.sprite = m_imageVoiceClose.sprite;
			break;
		case eVoiceListenType.eVoiceListenType_Wifi:
			m_imageVoice.sprite = m_imageVoiceWifi.sprite;
			break;
		}
		
	}
	

	void SetPanel()
	{
		// The account tab toggle is shown only when ThirdInterFace reports SelfPackage.
		bool bHideAccount = !ThirdInterFace.Instance().SelfPackage;
		if( bHideAccount )
		{
			m_togAccount.gameObject.SetActive(false);
		}
		else
		{
			m_togAccount.gameObject.SetActive(true);
		}

		// Setting isOn raises onValueChanged only when the value changes. OnGameClick therefore
		// runs only if the game tab was off. The direct SetActive calls cover the case where it
		// was already on.
		m_togGame.isOn = true;
		m_togAccount.isOn = false;
		m_tfGamePanel.gameObject.SetActive(true);
		m_tfAccountPanel.gameObject.SetActive(false);
	}

	// 当面板激活
	public override void SetEnable(bool bEnable)
	{
		// Base activation runs first, then the widgets are refreshed from the managers; disabling
		// does no refresh.
		base.SetEnable(bEnable);

		if(bEnable)
		{
			SetPanel();
			CheckContinuitySpray();
			CheckMusicMute();
			CheckSoundMute();
			CheckVoiceType();
		}
	}

	public bool IsEnable()
	{
		// Reads activeSelf, so this is true even when a parent object is inactive.
		return gameObject.activeSelf;
	}


	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// These tab containers are swapped by OnAccountClick, OnGameClick and SetPanel.
	/// </summary>
	private Transform m_tfAccountPanel;
	private Transform m_tfGamePanel;

	private Transform m_tfAudioBkCheck;
	private Transform m_tfAudioSoundCheck;
	private Transform m_tfContinuitySprayCheck;

	/// <summary>
	/// These hold the voice drop-down; the three entry Images only supply sprites for m_imageVoice.
	/// </summary>
	private Transform m_tfVoiceComboxList;
	private Image m_imageVoice;
	private Image m_imageVoiceOpen;
	private Image m_imageVoiceClose;
	private Image m_imageVoiceWifi;


	private InputField m_inputAccount;
	private InputField m_inputPassword;

	private Button m_btnReg;
	private Button m_btnModify;
	private Button m_btnLogOff;

	private Toggle m_togGame;
	private Toggle m_togAccount;

	/// <summary>
	/// Set in Awake; a later instance's Awake would replace it.
	/// </summary>
	private static SetUpPanel m_instance;

}
