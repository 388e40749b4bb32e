/*
 * One row in the gift record list: the sender's head icon and name, the first gift's picture and
 * count, the gift time, a button that opens that player's profile, and Up/Down buttons for records
 * holding several gifts. SetData stores the record and fills the row. Down asks GiftRecordPanel to
 * show this record in detail and Up clears that detail. ReCheckToggle picks which button is
 * visible from the gift count and whether the panel's current detailed node is this one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GiftRecordNode : MonoBehaviour 
{
    Image m_imageIcon;
    Text m_textName;
    Image m_imageGift;
    Text m_textGiftCount;
    Text m_textGiftTime;
    Button m_btnUp;
    Button m_btnDown;
    Button m_btnPersonalInfo;
    /// <summary>
    /// Latest record given to SetData; the Down and info handlers read it at click time, so SetData
    /// must run before either button is used.
    /// </summary>
    CharmDataComponent.GiftRecordInfo m_tempData;

	// Use this for initialization
	void Awake () 
    {
        m_imageIcon = transform.Find("HeadIcon").GetComponent<Image>();
        m_textName = transform.Find("Name").GetComponent<Text>();
        m_imageGift = transform.Find("Gift").GetComponent<Image>();
        m_textGiftCount = transform.Find("Count").GetComponent<Text>();
        m_textGiftTime = transform.Find("Time").GetComponent<Text>();
        m_btnUp = transform.Find("Up").GetComponent<Button>();
        m_btnUp.onClick.AddListener(() => GiftRecordPanel.Instance().ClearDetailed());
        m_btnDown = transform.Find("Down").GetComponent<Button>();
        m_btnDown.onClick.AddListener(() => GiftRecordPanel.Instance().SetDetailed(this,m_tempData));
        // Down stays hidden until ReCheckToggle decides from loaded data.
        m_btnDown.gameObject.SetActive(false);

        m_btnPersonalInfo = transform.Find("ButtonInfo").GetComponent<Button>();
        m_btnPersonalInfo.onClick.AddListener(() => OnClick());
	}
	
    void Start()
    {
    }
	// Update is called once per frame
	void Update () 
    {
	}
    public void SetData(CharmDataComponent.GiftRecordInfo recordInfo)
    {
        m_tempData = recordInfo;
        // A custom head is fetched by player ID; any other icon value is looked up in the head
        // icon table, and a missing entry or texture leaves the previous sprite.
        if (recordInfo.m_nIcon == GameDefine.CustomHeadIcon)
        {
            PhotoLoadMgr.Instance().LoadCustomHead(recordInfo.m_lPlayerID, (strName,tex)=> 
            {
                if (tex != null)
                {
                    m_imageIcon.sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
            });
        }
        else
        {
            Protoheadicon protoIcon = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((int)recordInfo.m_nIcon);
            if (protoIcon != null)
            {
                ResLoadMgr.Instance().LoadRes(protoIcon.sprite,BundleResType.BundleResType_Icon, LoadHeadOK);
            }
        }

        m_textName.text = recordInfo.m_strName;
        // Only the first gift is shown in the row, so the record must hold at least one gift.
        m_textGiftCount.text = recordInfo.m_listGifts[0].m_nGiftCount.ToString();
        m_textGiftTime.text = GameDefine.GetDateTime(recordInfo.m_giftTime);
        Protogift giftProto = Singleton<ProtoManager>.instance.ProtoGiftMgr.get(recordInfo.m_listGifts[0].m_nGiftID);
        if (giftProto != null)
        {
            ResLoadMgr.Instance().LoadRes(giftProto.picture, BundleResType.BundleResType_Icon, LoadGiftImageOk);
        }
        ReCheckToggle();
    }
    void SetNoneButton()
    {		
        m_btnUp.gameObject.SetActive(false);
        m_btnDown.gameObject.SetActive(false);
    }
    void SetUpVisible()
    {
        m_btnUp.gameObject.SetActive(true);
        m_btnDown.gameObject.SetActive(false);
    }
    void SetDownVisible()
    {
        m_btnUp.gameObject.SetActive(false);
        m_btnDown.gameObject.SetActive(true);
    }

    public void ReCheckToggle()
    {
        // Zero or one gift leaves nothing to expand, so both buttons hide; with more, Up shows on
        // the node the panel is currently detailing and Down on every other node.
        if (m_tempData.m_listGifts.Count <= 1)
        {
			SetNoneButton();
        }
        else if(GiftRecordPanel.Instance().m_currentShowRecordNode == this)
        {
            SetUpVisible();
        }
        else
        {
            SetDownVisible();
        }
    }
    public void CloseUp()
    {
        // Returns this node to its collapsed state, showing Down again.
        SetDownVisible();
    }
    private void LoadHeadOK(BundleRes br)
    {
        Texture2D texture = br.m_resObj as Texture2D;
        if (texture == null)
        {
            return;
        }
        m_imageIcon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
    private void LoadGiftImageOk(BundleRes br)
    {
        Texture2D texture = br.m_resObj as Texture2D;
        if (texture == null)
        {
            return;
        }
        m_imageGift.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
    void OnClick()
    {
        // A zero player ID does nothing; the player's own ID opens the personal tab of the account
        // panel, any other ID requests that player's profile from the server, and in both cases
        // the record panel then closes.
        if (m_tempData.m_lPlayerID != 0)
        {
            if (m_tempData.m_lPlayerID == AccountInfoMgr.Instance().PlayerID)
            {
                AccountInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Person);
            }
            else
            {
                ServerMsgMgr.Instance().RequestViewRole(m_tempData.m_lPlayerID);
            }
            GiftRecordPanel.Instance().SetEnable(false);
        }
    }
}
