/*
 * Shows the local player's profile: account id, head icon, VIP flag, name, sex, age, area,
 * signature, and follow and fan counts. SetEnable(true) subscribes to attribute changes and fills
 * every field from AccountInfoMgr.m_attr, and closing unsubscribes, so UpdateAttr pushes in only
 * changes made while the panel is open. The signature is sent to the server when editing ends, and
 * the head and set buttons open their own panels.
 */
using UnityEngine;
using UnityEngine.UI;


// 个人信息页面
public class PersonInfoPanel : MonoBehaviour
{
	// 静态变量
	private static PersonInfoPanel m_instance = null;

	private Text m_textAccount = null;

	private Image m_imgHeadFrame = null;
	private Image m_imgHeadIcon = null;
	private Transform m_tfVipFlag = null;

	private Text m_textName = null;
	private Transform m_tfSex0 = null;
	private Transform m_tfSex1 = null;
	private Text m_textAge = null;
	private Text m_textArea = null;
	private Button m_btnSet = null;
	private InputField m_inputfSigture = null;

	private Text m_textAttention = null;
	private Text m_textFans = null;


	// 获得面板实例
	public static PersonInfoPanel Instance()
	{
		return m_instance;
	}

	void Awake()
	{
		m_instance = this;

		m_textAccount = transform.Find("AccountID").GetComponent<Text>();

		m_imgHeadFrame = transform.Find("HeadContainer/Frame").GetComponent<Image>();
		m_imgHeadIcon = transform.Find("HeadContainer/Frame/Icon").GetComponent<Image>();
		Button btnHead = transform.Find("HeadContainer").GetComponent<Button>();
		btnHead.onClick.AddListener(() => { 
			SelectHeadIconPanel.Instance().SetEnable(true);
		});

		m_tfVipFlag = transform.Find("FlagVip");

		m_textName = transform.Find("Name").GetComponent<Text>();

		m_tfSex0 = transform.Find("FlagSex0");
		m_tfSex1 = transform.Find("FlagSex1");

		m_textAge = transform.Find("Age").GetComponent<Text>();

		m_textArea = transform.Find("Area").GetComponent<Text>();

		m_btnSet = transform.Find("ButtonSet").GetComponent<Button>();
		m_btnSet.onClick.AddListener(() => { 
			SetPersonInfoPanel.Instance().SetEnable(true);
		});

		m_inputfSigture = transform.Find("Sigture").GetComponent<InputField>();
		m_inputfSigture.onEndEdit.AddListener(OnEditEnd);

		m_textAttention = transform.Find("AttentionText").GetComponent<Text>();

		m_textFans = transform.Find("FansText").GetComponent<Text>();
		

		return;
	}


	/// <summary>
	/// Sends the signature text each time editing ends, whether or not it changed.
	/// </summary>
	private void OnEditEnd(string strEdit)
	{
		ServerMsgMgr.Instance().RequetUpdateSigture(strEdit);
	}


	// 打开/关闭页面
	public void SetEnable(bool bEnable)
	{
		gameObject.SetActive(bEnable);

		if (bEnable == true)
		{
			// Adding on each open and removing on each close keeps a single handler as long as
			// opens and closes alternate.
			AccountInfoMgr.Instance().m_eventAttrChange += UpdateAttr;

			Refresh();
		}
		else
		{
			AccountInfoMgr.Instance().m_eventAttrChange -= UpdateAttr;
		}
	}


	/// <summary>
	/// Updates only the field named by the key; keys without a case are ignored. A sex of 0 shows
	/// the first flag, and any other value shows the second.
	/// </summary>
	private void UpdateAttr(msg_class.kv msgKV)
	{
		switch (msgKV.key)
		{
			case GameDefine.m_nKeyName:
				{
					m_textName.text = msgKV._value_string;
				}
				break;

			case GameDefine.m_nKeySex:
				{
					int nSex = msgKV._value_short;
					if (nSex == 0)
					{
						m_tfSex0.gameObject.SetActive(true);
						m_tfSex1.gameObject.SetActive(false);
					}
					else
					{
						m_tfSex0.gameObject.SetActive(false);
						m_tfSex1.gameObject.SetActive(true);
					}
				}
				break;
			case GameDefine.m_nKeyAge:
				{
					m_textAge.text = msgKV._value_short.ToString();
				}
				break;
			case GameDefine.m_nKeySigture:
				{
					m_inputfSigture.text = msgKV._value_string;
				}
				break;
			case GameDefine.m_nKeyHeadicon:
				{
					SetIcon(msgKV._value_short);
					
				}
				break;
		}
	}


	/// <summary>
	/// Custom icons load the player's own uploaded head; other ids look up a sprite name in the
	/// head icon table and load it from the icon bundle. A null texture leaves the current sprite
	/// in place.
	/// </summary>
	private void SetIcon(short sID)
	{
		// 自定义头像
		if (sID == GameDefine.CustomHeadIcon)
		{
			PhotoLoadMgr.Instance().LoadCustomHead(AccountInfoMgr.Instance().PlayerID, (string strName, Texture tex)=> {
				if (tex == null)
					return;
				m_imgHeadIcon.sprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			});
		}
		else
		{
			Protoheadicon iconHead = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((int)sID);
			ResLoadMgr.Instance().LoadRes(iconHead.sprite, BundleResType.BundleResType_Icon, delegate (BundleRes br) {
				Texture2D texture = br.m_resObj as Texture2D;
				if (texture == null)
					return;

				m_imgHeadIcon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

			});
		}
	}


	/// <summary>
	/// Fills every field from the cached attributes; the signature is written only when it is
	/// non-empty, otherwise the field keeps its current text.
	/// </summary>
	private void Refresh()
	{
		ATTR attr = AccountInfoMgr.Instance().m_attr;

		m_textAccount.text = AccountInfoMgr.Instance().PlayerID.ToString();

		m_textAttention.text = attr.nAttention.ToString();
		m_textFans.text = attr.nFans.ToString();

		SetIcon(attr.sIconID);

		m_tfVipFlag.gameObject.SetActive(attr.bVIP);

		m_textName.text = attr.strName;

		if (attr.sSex == 0)
		{
			m_tfSex0.gameObject.SetActive(true);
			m_tfSex1.gameObject.SetActive(false);
		}
		else
		{
			m_tfSex0.gameObject.SetActive(false);
			m_tfSex1.gameObject.SetActive(true);
		}

		m_textAge.text = attr.sAge.ToString();

		m_textArea.text = attr.strArea;

		if (attr.strSignature != string.Empty && attr.strSignature != string.Empty)
			m_inputfSigture.text = attr.strSignature;
	}

}
