using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class SharePanel : UIPanel {

	public class ShareDataSettlement
	{
		public string 	m_strNickName = string.Empty;
		public int 		m_nDevourCount;
		public uint 	m_nFinalWeight;
		public uint 	m_nFinalRanking;
	}
	
	private static SharePanel m_instance;

	private Transform m_tfpSettlementShare;
 	private Transform m_tfpInviteShare;

	private Transform m_tfShareToWeixinFriend;
	private Transform m_tfShareToWeixinCircle;
	private Transform m_tfpShareButton;

	private Image m_imgPShareBtns;

	private Text m_textIntroduce;
	private Text m_textLink;

	private Text m_textTodayShare;
	private Text m_textTotalShare;

	private bool isShareOpen = true;

	private Text m_txtSettlementNickname;
	private Text m_txtSettlementDevour;
	private Text m_txtSettlementWeight;
	private Text m_txtSettlementRanking;

	private string m_strURL = string.Empty;
	private string m_strText = string.Empty;

	private Transform[] m_tfShareTypes = new Transform[(int)eSharePanelType.eSharePanelType_Max];

    void Awake()
    {
        m_instance = this;

		GameDefine.UIScreenReset(transform);

		m_tfpSettlementShare = transform.Find ("SettlementShare");
		m_tfpSettlementShare.gameObject.SetActive (false);

		m_tfpInviteShare = transform.Find ("InviteShare");
		m_tfpInviteShare.gameObject.SetActive (false);

		Button btnClose = transform.Find("BtnClose").GetComponent<Button>();
		btnClose.onClick.AddListener(Close);

		m_tfpShareButton = transform.Find ("Button");
		Button btnShareButton = m_tfpShareButton.GetComponent<Button>();
		btnShareButton.onClick.AddListener(CloseShare);
		m_imgPShareBtns = m_tfpShareButton.GetComponent<Image> ();


		m_tfShareToWeixinFriend = transform.Find ("Button/ShareToWeixinFriend");
		Button btnShareToWeixinFriend = m_tfShareToWeixinFriend.GetComponent<Button>();
		btnShareToWeixinFriend.onClick.AddListener(ShareToWeixinFriend);
		
		m_tfShareToWeixinCircle = transform.Find ("Button/ShareToWeixinCircle");
		Button btnShareToWeixinCircle = m_tfShareToWeixinCircle.GetComponent<Button>();
		btnShareToWeixinCircle.onClick.AddListener(ShareToWeixinCircle);


		for (int nType = 0; nType < (int)eSharePanelType.eSharePanelType_Max; nType++) 
		{
			m_tfShareTypes[nType] = transform.Find("SettlementShare/ShareType"+nType.ToString());		
		}

		// 图片结算
		Transform tf = m_tfShareTypes [(int)eSharePanelType.eSharePanelType_Settlement].Find("Nickname");
		m_txtSettlementNickname = tf.GetComponent<Text>();
		
		tf = m_tfShareTypes [(int)eSharePanelType.eSharePanelType_Settlement].Find("Devour");
		m_txtSettlementDevour = tf.GetComponent<Text>();
		
		tf = m_tfShareTypes [(int)eSharePanelType.eSharePanelType_Settlement].Find("Weight");
		m_txtSettlementWeight = tf.GetComponent<Text>();

		tf = m_tfShareTypes[(int)eSharePanelType.eSharePanelType_Settlement].Find("Ranking");
		m_txtSettlementRanking = tf.GetComponent<Text>();

		Button btnInviteShare = transform.Find("InviteShare/BtnShare").GetComponent<Button>();
		btnInviteShare.onClick.AddListener(OpenShare);
		
		Button btnCopy = transform.Find("InviteShare/BtnCopy").GetComponent<Button>();
		btnCopy.onClick.AddListener(CopyLink);
		
		m_textIntroduce = transform.Find("InviteShare/Image/Text").GetComponent<Text>();
		
		m_textLink = transform.Find("InviteShare/TextLink/Text").GetComponent<Text>();
		m_textTodayShare = transform.Find("InviteShare/TextTodayShare").GetComponent<Text>();
		m_textTotalShare = transform.Find("InviteShare/TextTotalShare").GetComponent<Text>();
		m_textTodayShare.gameObject.SetActive (false);
		m_textTotalShare.gameObject.SetActive (false);
    }

    public static SharePanel Instance()
    {
        return m_instance;
    }

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable (bEnable);
		if (bEnable) 
		{
			DownLoadTexture();
		}

	
	}
	
	// 设置面板激活
	public void SetEnable(eSharePanelType type, object data)
	{
		SetEnable (true);

		m_tfpSettlementShare.gameObject.SetActive (true);
		m_tfpInviteShare.gameObject.SetActive (false);

		m_tfpShareButton.gameObject.SetActive (true);
		m_imgPShareBtns.raycastTarget = false;


		for (int nType = 0; nType < (int)eSharePanelType.eSharePanelType_Max; nType++) 
		{
			m_tfShareTypes[nType].gameObject.SetActive(nType == (int)type);		
		}
		
		switch(type)
		{
		case eSharePanelType.eSharePanelType_Settlement:
			{
				ShareDataSettlement shareData = (ShareDataSettlement)data;
				m_txtSettlementNickname.text = shareData.m_strNickName;
				m_txtSettlementDevour.text = shareData.m_nDevourCount.ToString();
				m_txtSettlementRanking.text = shareData.m_nFinalRanking.ToString();
				m_txtSettlementWeight.text = shareData.m_nFinalWeight.ToString();
			}
			break;
		}
	}

	public void RefreshInViteDate(string url)
	{		
		SetEnable (true);

		m_tfpSettlementShare.gameObject.SetActive (false);
		m_tfpInviteShare.gameObject.SetActive (true);
		m_tfpShareButton.gameObject.SetActive (false);

		Prototips tip = Singleton<ProtoManager>.instance.ProtoTipsTable.get((int)GameDefine.TipType.eTipType_ShareIntroduce);
		if(tip == null)
		{
			Debug.LogError("Can not find Tip Info ID = " + (int)GameDefine.TipType.eTipType_ShareIntroduce);
			return;
		}
		
		Prototips tipText = Singleton<ProtoManager>.instance.ProtoTipsTable.get((int)GameDefine.TipType.eTipType_ShareText);
		if(tipText == null)
		{
			Debug.LogError("Can not find Tip Info ID = " + (int)GameDefine.TipType.eTipType_ShareText);
			return;
		}

		tip.info = tip.info.Replace("\\n", "\n");
		m_textIntroduce.text = tip.info;
		m_textLink.text = url;
		m_strURL = url;
		m_strText = tipText.info;
	}		
	

	
	public void InviteShare()
	{
		ServerMsgMgr.Instance().ShareWeb();
	}

	
	void ShareToWeixinFriend()
	{
		PublicSdkManager.Instance.ShareToWeixinFriend(m_strURL, m_strText);
	}
	
	void ShareToWeixinCircle()
	{
		PublicSdkManager.Instance.ShareToWeixinCircle(m_strURL, m_strText);
	}
	
	
	
	void CopyLink()
	{
		#if UNITY_ANDROID && !UNITY_EDITOR_WIN 
		AndroidInterface.CopyToClipboard(m_strURL);
		#endif
	}
	
	void OpenShare()
	{
		m_tfpShareButton.gameObject.SetActive (true);
		m_imgPShareBtns.raycastTarget = true;
	}
	
	void Close()
	{
		SetEnable(false);
	}
	
	void CloseShare()
	{
		m_tfpShareButton.gameObject.SetActive (false);
		m_imgPShareBtns.raycastTarget = false;
	}
	
	public void DownLoadTexture()
	{
		string urlImage = "http://resources.example/share.png";
		string urlImageThumb = "http://resources.example/share_thumb.png";
		
		
		if (System.IO.File.Exists(Application.persistentDataPath+ "/share.png"))
		{
			//如果资源已经存在就删除，从服务器上下载最新的资源
			System.IO.File.Delete(Application.persistentDataPath+ "/share.png");
		}
		StartCoroutine(StartDownTexture(urlImage,"share"));
		
		
		if (System.IO.File.Exists(Application.persistentDataPath+ "/share_thumb.png"))
		{
			//如果资源已经存在就删除，从服务器上下载最新的资源
			System.IO.File.Delete(Application.persistentDataPath+ "/share_thumb.png");
		}
		StartCoroutine(StartDownTexture(urlImageThumb,"share_thumb"));
	}
	
	IEnumerator StartDownTexture(string url,string fileName)
	{
		WWW www = new WWW(url);
		yield return www;
		string imageSuffix = ".png";
		if (www.isDone && www.error == null)
		{
			Texture2D newTexture = www.texture;
			byte[] pngData = newTexture.EncodeToJPG();
			Destroy(newTexture);
			try
			{
				if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				{
					System.IO.File.WriteAllBytes(Application.persistentDataPath+ "/" + fileName + imageSuffix, pngData);
				}
				else
				{
					System.IO.File.WriteAllBytes(Application.dataPath + "/" + fileName + imageSuffix, pngData);
				}
			}
			catch(System.IO.IOException e)
			{
				Debug.Log(e);
			}
			
		}
		www.Dispose();
	}
}
