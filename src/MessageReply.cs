/*
 * Shows one entry in the list of replies. SetData stores a LeaveMessage, and RefreshData fills in
 * the author, sex flag, date, head icon and content, always using the Ctrl2 layout. Its ButtonView
 * closes the reply panel. For another player's message it also opens the rank info page on the
 * message tab with this message's ID preset.
 */
using UnityEngine;
using UnityEngine.UI;
public class MessageReply : MonoBehaviour {
    
	Image m_imgHeadIcon;
    Transform m_tfBoyFlag;
    Transform m_tfGirlFlag;
    Text m_textPlayerName;
    Text m_textLeaveDate;
    

    Transform m_tfCtrl2;
    Text m_textCtrl2;
    Text m_textCtrl2ForReturn;

    Button m_btnView;

    Transform m_tfPrivceFlag;
    /// <summary>
    /// Must be set through SetData before RefreshData, a view click or GetDataID.
    /// </summary>
    LeaveMessage m_stData;

	/// <summary>
	/// MessageReplyPanel adds this component to an already active clone, so this runs at once and
	/// the references resolve before SetData.
	/// </summary>
	void Awake () {
        m_imgHeadIcon = transform.Find("HeadIcon").GetComponent<Image>();
        m_tfBoyFlag = transform.Find("SexFlag/Boy");
        m_tfGirlFlag = transform.Find("SexFlag/Girl");
        m_textPlayerName = transform.Find("PlayerName").GetComponent<Text>();
        m_textLeaveDate = transform.Find("LeaveDate").GetComponent<Text>();

        m_tfCtrl2 = transform.Find("Ctrl2");
        m_textCtrl2ForReturn = m_tfCtrl2.Find("BgReturn/Text").GetComponent<Text>();
        m_textCtrl2 = m_tfCtrl2.Find("Text").GetComponent<Text>(); 

        m_btnView = transform.Find("ButtonView").GetComponent<Button>();
        m_btnView.onClick.AddListener(OnClickView);
        
        m_tfPrivceFlag = transform.Find("PrivateFlag");
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    

    /// <summary>
    /// Sends a like change only when the toggle state differs from the manager's record.
    /// </summary>
    void OnFabulousChange(bool bSelect)
    {
        if (bSelect)
        {
            if (!LeaveMessageMgr.Instance().IsMyFabalousItem(m_stData.strID))
            {
                ServerMsgMgr.Instance().FabulousMessage(m_stData.strID, true);
            }
        }
        else
        {
            if (LeaveMessageMgr.Instance().IsMyFabalousItem(m_stData.strID))
            {
                ServerMsgMgr.Instance().FabulousMessage(m_stData.strID, false);
            }
        }
    }
    /// <summary>
    /// The reply panel closes in every case; for the local player's own message nothing else opens.
    /// </summary>
    void OnClickView()
    {
        //外面不能移除
        MessageReplyPanel.Instance().SetEnable(false);
        if (m_stData.uPlayerID == AccountInfoMgr.Instance().PlayerID)
        {
            //自己等着看
            
        }
        else
        {
            AccountInfoPanel.Instance().SetEnable(false);
            RankInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Message);
            RankLeaveMessagePanel.Instance().PreSetReplyID(m_stData.strID);
            // Asks the server for the author's data so the opened page can show their board.
            ServerMsgMgr.Instance().RequestViewRole(m_stData.uPlayerID);
        }
    }
    /// <summary>
    /// Ctrl2 is shown either way; without a reply the quoted line is cleared, so a reused row keeps
    /// no old reply text.
    /// </summary>
    public void RefreshData()
    {
        SetIcon((short)m_stData.uIcon);
        m_textPlayerName.text = m_stData.strName;
        m_tfBoyFlag.gameObject.SetActive((m_stData.uBoyOrGirl == 0));
        m_tfGirlFlag.gameObject.SetActive((m_stData.uBoyOrGirl == 1));
        m_textLeaveDate.text = GetDateTime(m_stData.uDate);      
        if (m_stData.bReply)
        {
            m_tfCtrl2.gameObject.SetActive(true);
            string s = string.Format("\"<Color=#{0:s}><B>{1:s}:</B></Color>{2:s}\"", GameDefine.REPLY_NAME_COLOR,
                                            m_stData.strReplyName, m_stData.strReplyContent);
            m_textCtrl2ForReturn.text = s;
            m_textCtrl2.text = m_stData.strContent;
        }
        else
        {
            m_tfCtrl2.gameObject.SetActive(true);
            m_textCtrl2ForReturn.text = string.Empty;
            m_textCtrl2.text = m_stData.strContent;
        }
        m_tfPrivceFlag.gameObject.SetActive(m_stData.bPrivce);
    }
    public void SetData(LeaveMessage data)
    {
        m_stData = data;
    }
    /// <summary>
    /// Reads uTime as seconds since 1970-01-01 UTC and formats it in the local zone; for example, 0
    /// in UTC+8 gives "1970/01/01 08:00:00".
    /// </summary>
    string GetDateTime(ulong uTime)
    {
        string strTime = string.Empty;
        System.DateTime dtTemp = new System.DateTime(1970, 1, 1);
        System.DateTime dtMoment = System.TimeZone.CurrentTimeZone.ToLocalTime(dtTemp).AddSeconds(uTime);
        strTime = dtMoment.ToString("yyyy/MM/dd HH:mm:ss");
        return strTime;
    }
    /// <summary>
    /// Loads the head picture in a callback, from PhotoLoadMgr for custom heads and otherwise from
    /// the icon table's bundle sprite; a null texture keeps the previous sprite.
    /// </summary>
    void SetIcon(short sID)
    {
        if (sID == GameDefine.CustomHeadIcon)
        {
            PhotoLoadMgr.Instance().LoadCustomHead(m_stData.uPlayerID,
                delegate(string strName, Texture tex)
                {
                    if (tex == null)
                    {
                        return;
                    }
                    m_imgHeadIcon.sprite = Sprite.Create(tex as Texture2D,
                        new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                });
        }
        else
        {
            Protoheadicon proto = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get(sID);
            ResLoadMgr.Instance().LoadRes(proto.sprite, BundleResType.BundleResType_Icon, delegate(BundleRes br)
            {
                Texture2D texture = br.m_resObj as Texture2D;
                if (texture == null)
                {
                    return;
                }
                m_imgHeadIcon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            });
        }
    }
    
    /// <summary>
    /// Has no fallback for missing data, so SetData must have been called first.
    /// </summary>
    public string GetDataID()
    {
        return m_stData.strID;
    }
}
