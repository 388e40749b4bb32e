/*
 * Drives one row of a message board list. SetData stores a LeaveMessage, and RefreshData, which
 * must follow it, fills in the name, sex flag, date, like count, head icon and content block,
 * picking the plain layout or the reply layout. The row compares the message author and the board
 * owner (LeaveMessageMgr.CurOwner) with the local player. That comparison decides what the action
 * dropdown offers, which panel a click opens and whether private content is masked. Listeners
 * wired in Awake forward toggle, head, row and dropdown actions to ServerMsgMgr or to other
 * panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MessageItem : MonoBehaviour
{
    /// <summary>
    /// Head image; the Button on the same object opens the author's profile.
    /// </summary>
    Image m_imgHeadIcon;
    Transform m_tfBoyFlag;
    Transform m_tfGirlFlag;
    Text m_textPlayerName;
    Text m_textLeaveDate;
    //赞
    Toggle m_togFabulous;
    /// <summary>
    /// Count text is found by the name "Text" directly under the row, not under the toggle.
    /// </summary>
    Text m_textFabulousNum;
    /// <summary>
    /// Per-message action menu; entry 0 maps to no action, and SetDropList rebuilds the entries on
    /// every RefreshData.
    /// </summary>
    Dropdown m_dpMoreOp;

    //内容1
    Transform m_tfCtrl1_NoReturn;
    /// <summary>
    /// Content text for messages without a reply; only one of Ctrl1 and Ctrl2 is active at a time.
    /// </summary>
    Text m_textCtrl1;
    
    //内容2
    Transform m_tfCtrl2;
    Text m_textCtrl2;
    /// <summary>
    /// Quoted reply line, shown in the BgReturn area of Ctrl2.
    /// </summary>
    Text m_textCtrl2ForReturn;
    /// <summary>
    /// Button on the row itself; clicking it starts reply input for this message.
    /// </summary>
    Button m_btnSelf;

    //以下都是
    Transform m_tfPrivceFlag;
    /// <summary>
    /// Overlay covering private content for readers who may not see it.
    /// </summary>
    Transform m_tfC1DisableFlag;
    Transform m_tfC2DisableContentFlag;
    Transform m_tfC2DisableReplyFlag;
    /// <summary>
    /// Message shown by this row; it must be set before RefreshData or any click handler runs.
    /// </summary>
    LeaveMessage m_stData;

    Button m_btnHeadIcon;
	void Awake()
    {
        // Lookups assume the prefab's child names; if a child is missing, Find returns null and
        // the GetComponent call after it throws.
        m_imgHeadIcon = transform.Find("HeadIcon").GetComponent<Image>();
        m_btnHeadIcon = m_imgHeadIcon.transform.GetComponent<Button>();
        m_btnHeadIcon.onClick.AddListener(OnClickHead);
        m_tfBoyFlag = transform.Find("SexFlag/Boy");
        m_tfGirlFlag = transform.Find("SexFlag/Girl");
        m_textPlayerName = transform.Find("PlayerName").GetComponent<Text>();
        m_textLeaveDate = transform.Find("LeaveDate").GetComponent<Text>();
        m_togFabulous = transform.Find("ToggleFabulous").GetComponent<Toggle>();
        m_togFabulous.onValueChanged.AddListener(OnFabulousChange);
        m_textFabulousNum = transform.Find("Text").GetComponent<Text>();
        m_dpMoreOp = transform.Find("MoreOper").GetComponent<Dropdown>();
        m_dpMoreOp.onValueChanged.AddListener(OnSelectMoreOper);

        m_tfCtrl1_NoReturn = transform.Find("Ctrl1");
        m_textCtrl1 = m_tfCtrl1_NoReturn.Find("Text").GetComponent<Text>();
        
        m_tfCtrl2 = transform.Find("Ctrl2");
        m_textCtrl2ForReturn = m_tfCtrl2.Find("BgReturn/Text").GetComponent<Text>();
        m_textCtrl2 = m_tfCtrl2.Find("Text").GetComponent<Text>(); 

        m_btnSelf = transform.GetComponent<Button>();
        m_btnSelf.onClick.AddListener(OnClickSelf);

        m_tfPrivceFlag = transform.Find("PrivateFlag");
        m_tfC1DisableFlag = m_tfCtrl1_NoReturn.Find("DisableFlag");
        m_tfC2DisableContentFlag = m_tfCtrl2.Find("DisableFlag");
        m_tfC2DisableReplyFlag = m_tfCtrl2.Find("BgReturn/DisableFlag");
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Sends a like or unlike only when the toggle differs from what LeaveMessageMgr records.
    /// Setting isOn in code to the recorded state, as RefreshData does, therefore reaches this
    /// listener without sending a request.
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
    /// Opens reply input on LeaveMessagePanel when the local player owns the board, otherwise on
    /// RankLeaveMessagePanel, calling OnInputStart by name through Unity SendMessage with the
    /// message ID.
    /// </summary>
    void OnClickSelf()
    {
        if (LeaveMessageMgr.Instance().CurOwner == AccountInfoMgr.Instance().PlayerID)
        {
            LeaveMessagePanel.Instance().SendMessage("OnInputStart", m_stData.strID);
        }
        else
        {
            RankLeaveMessagePanel.Instance().SendMessage("OnInputStart", m_stData.strID);
        }
    }
    /// <summary>
    /// For one's own message this opens the local account page; for another player's it opens the
    /// rank info page on its personal tab and requests that player's data.
    /// </summary>
    void OnClickHead()
    {
        if (m_stData.uPlayerID == AccountInfoMgr.Instance().PlayerID)
        {
            AccountInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Person);
        }
        else
        {
            RankInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Person);
            ServerMsgMgr.Instance().RequestViewRole(m_stData.uPlayerID);
        }
    }
    /// <summary>
    /// Builds the dropdown for the owner/author case and records in m_eOper which flags the entries
    /// after the first stand for. Those entries must be listed in ascending flag order, because
    /// FindRealOperIndex maps the nth entry to the nth set bit. The template height grows with the
    /// entry count: 100 for two, 210 for three, 300 for four.
    /// </summary>
    void SetDropList()
    {
        // Clearing first keeps options from piling up across refreshes.
        m_dpMoreOp.ClearOptions();
        if (LeaveMessageMgr.Instance().CurOwner == AccountInfoMgr.Instance().PlayerID)
        {
            if (m_stData.uPlayerID == AccountInfoMgr.Instance().PlayerID)
            {
                List<string> data = new List<string>
                {
                    "返回",
                    "删除",
                    "删除此人全部",
                };
                m_dpMoreOp.AddOptions(data);
                RectTransform rtf = m_dpMoreOp.template;
                rtf.sizeDelta = new Vector2(120, 210);
                // Owner reading their own message: delete (bit 0) and delete-all (bit 3), in that
                // order.
                m_eOper = DP_Mode.DP_Mode1 | DP_Mode.DP_Mode4;
            }
            else
            {
                List<string> data = new List<string>
                {
                    "返回",
                    "删除",
                    "举报",
                    "删除此人全部",
                };
                m_dpMoreOp.AddOptions(data);
                RectTransform rtf = m_dpMoreOp.template;
                rtf.sizeDelta = new Vector2(120, 300);
                // Owner reading another player's message: delete, report and delete-all, which are
                // bits 0, 1 and 3.
                m_eOper = DP_Mode.DP_Mode1 | DP_Mode.DP_Mode2 | DP_Mode.DP_Mode4;
            }
            
        }
        else
        {
            if (m_stData.uPlayerID == AccountInfoMgr.Instance().PlayerID)
            {
                List<string> data = new List<string>
                {
                    "返回",
                    "删除",
                };
                m_dpMoreOp.AddOptions(data);
                RectTransform rtf = m_dpMoreOp.template;
                rtf.sizeDelta = new Vector2(120, 100);
                // Visitor's own message on another player's board: delete only.
                m_eOper = DP_Mode.DP_Mode1;
            }
            else
            {
                List<string> data = new List<string>
                {
                    "返回",
                    "举报",
                };
                m_dpMoreOp.AddOptions(data);
                RectTransform rtf = m_dpMoreOp.template;
                rtf.sizeDelta = new Vector2(120, 100);
                // Visitor reading another player's message: report only.
                m_eOper = DP_Mode.DP_Mode2;
            }
        }
       
    }
    /// <summary>
    /// Redraws everything from m_stData, including the dropdown, so it can be called again after
    /// the data object changes.
    /// </summary>
    public void RefreshData()
    {
        SetDropList();
        SetIcon((short)m_stData.uIcon);
        m_textPlayerName.text = m_stData.strName;
        // uBoyOrGirl 0 shows the boy flag and 1 the girl flag; any other value hides both.
        m_tfBoyFlag.gameObject.SetActive((m_stData.uBoyOrGirl == 0));
        m_tfGirlFlag.gameObject.SetActive((m_stData.uBoyOrGirl == 1));
        m_textLeaveDate.text = GameDefine.GetDateTime(m_stData.uDate);
        m_textFabulousNum.text = m_stData.uFabulousNum.ToString();
        if (m_stData.bReply)
        {
            m_tfCtrl1_NoReturn.gameObject.SetActive(false);
            m_tfCtrl2.gameObject.SetActive(true);
            // Yields a rich-text line wrapped in literal double quotes: name N and text T give
            // "<Color=#...><B>N:</B></Color>T". The :s specifiers have no effect on strings.
            string s = string.Format("\"<Color=#{0:s}><B>{1:s}:</B></Color>{2:s}\"", GameDefine.REPLY_NAME_COLOR,
                                            m_stData.strReplyName, m_stData.strReplyContent);
            m_textCtrl2ForReturn.text = s;
            m_textCtrl2.text = m_stData.strContent;
            // Content exactly equal to "****" counts as masked and shows the content overlay.
            if (m_stData.strContent == "****")
            {
                m_tfC2DisableContentFlag.gameObject.SetActive(true);
            }
            else
            {
                m_tfC2DisableContentFlag.gameObject.SetActive(false);
            }

            // The reply counts as masked only when it equals GameDefine.MASKWORD_SERVER exactly.
            if (m_stData.strReplyContent == GameDefine.MASKWORD_SERVER)
            {
                m_tfC2DisableReplyFlag.gameObject.SetActive(true);
            }
            else
            {
                m_tfC2DisableReplyFlag.gameObject.SetActive(false);
            }
        }
        else
        {
            m_tfCtrl1_NoReturn.gameObject.SetActive(true);
            m_tfCtrl2.gameObject.SetActive(false);
            m_textCtrl1.text = m_stData.strContent;

            // Private content stays readable (overlay hidden) for its author and the board owner;
            // for anyone else the overlay covers it.
            if (m_stData.bPrivce)
            {
                bool bPass = false;
                if ((m_stData.uPlayerID == AccountInfoMgr.Instance().PlayerID) ||
                    (AccountInfoMgr.Instance().PlayerID == LeaveMessageMgr.Instance().CurOwner)
                    )
                {
                    bPass = true;
                }
                m_tfC1DisableFlag.gameObject.SetActive(!bPass);
            }
            else
            {
                m_tfC1DisableFlag.gameObject.SetActive(false);
            }
        }

        // Setting isOn fires OnFabulousChange, which sends nothing because the state now matches
        // the manager.
        m_togFabulous.isOn = LeaveMessageMgr.Instance().IsMyFabalousItem(m_stData.strID);

        m_tfPrivceFlag.gameObject.SetActive(m_stData.bPrivce);
    }
    /// <summary>
    /// Only stores the reference; RefreshData must be called to show it.
    /// </summary>
    public void SetData(LeaveMessage data)
    {
        m_stData = data;
    }
    /// <summary>
    /// Custom heads load through PhotoLoadMgr by player ID; any other sID is looked up in the head
    /// icon table and its sprite loaded from a bundle. Both loads answer in a callback, and a null
    /// texture keeps the current sprite.
    /// </summary>
    void SetIcon(short sID)
    {
        if (sID == GameDefine.CustomHeadIcon)
        {
            PhotoLoadMgr.Instance().LoadCustomHead(m_stData.uPlayerID,
                delegate(string strName, Texture tex) {
                        if (tex == null)
                        {
                            return;
                        }
                        // The sprite covers the whole texture and uses a centred pivot.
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
    /// Returns an empty string before SetData, so callers can match rows by message ID without a
    /// null check.
    /// </summary>
    public string GetDataID()
    {
        if (m_stData == null)
        {
            return string.Empty;
        }
        return m_stData.strID;
    }
    /// <summary>
    /// Sets the toggle and moves the shown count by one; a decrement stops at zero, so 0 stays 0.
    /// The toggle change also reaches OnFabulousChange, which sends only if the manager's record
    /// differs.
    /// </summary>
    public void RefreshLikeState(bool bLike)
    {
        if (m_stData == null)
        {
            return;
        }
        m_togFabulous.isOn = bLike;
        if (bLike)
        {
            ++m_stData.uFabulousNum;
        }
        else
        {

            if (m_stData.uFabulousNum > 0)
            {
                --m_stData.uFabulousNum;
            }
        }
        m_textFabulousNum.text = m_stData.uFabulousNum.ToString();
    }
  

    /// <summary>
    /// Each value is a single bit in declaration order. FindRealOperIndex relies on bit i being the
    /// i-th member and checks as many bits as there are names, six.
    /// </summary>
    [System.Flags]
    enum DP_Mode
    {
        DP_Mode1=1,//自己的留言，删除
        DP_Mode2=2,//别人的留言， 举报
        DP_Mode3=4,//主人的留言。 删除 屏蔽
        DP_Mode4=8,//他人的留言，删除，举报，屏
        DP_Mode5=16,//主人的留言。 删除
        DP_Mode6=32,//他人的留言，删除，举报，屏
    }
    /// <summary>
    /// Holds the modes chosen by SetDropList, one flag an action, for the current option list.
    /// </summary>
    DP_Mode m_eOper;
    /// <summary>
    /// //所选择的下拉
    /// </summary>
    int FindRealOperIndex(int nSelect)
    {
        // Entry 0 is the placeholder and maps to no action.
        if (nSelect < 1)
        {
            return -1;
        }

        // Collects set bit positions in ascending order; for example, m_eOper 1|2|8 = 11 gives [0,
        // 1, 3].
        List<int> listBitIndex = new List<int>();
        int nLen = System.Enum.GetNames(typeof(DP_Mode)).GetLength(0);
        for (int i = 0; i < nLen; ++i)
        {
            if (((1 << i) & ((int)m_eOper)) == (1 << i))
            {
                listBitIndex.Add(i);
            }
        }
        // With [0, 1, 3], nSelect 2 returns 1; a selection past the end of the list returns -1.
        if (nSelect <= listBitIndex.Count)
        {
            return listBitIndex[nSelect - 1];
        }
        return -1;
    }
    /// <summary>
    /// Entry 0 is ignored, so the reset to 0 at the end triggers no second action.
    /// </summary>
    void OnSelectMoreOper(int nSelect)
    {
        if (nSelect <= 0)
        {
            return;
        }

        int nOpt = FindRealOperIndex(nSelect);

        if (nOpt < 0)
        {
            return;
        }

        // Turns the bit index back into its flag value, so index 3 becomes 8 (DP_Mode4).
        int nValue = (int)Mathf.Pow(2, nOpt);
        switch (nValue)     
        {
            case 0:
                break;
            // Delete is refused with notice 5101 unless the local player owns the board or wrote
            // the message.
            case (int)DP_Mode.DP_Mode1:
                if (LeaveMessageMgr.Instance().CurOwner != AccountInfoMgr.Instance().PlayerID&&
                    m_stData.uPlayerID!= AccountInfoMgr.Instance().PlayerID)
                {
                    NoticeMgr.Instance().Notice(5101);
                    return ;
                }
                ServerMsgMgr.Instance().RequestDelLeaveMessage(LeaveMessageMgr.Instance().CurOwner, m_stData.strID);
                break;
            // Reporting one's own message is refused with notice 5102.
            case (int)DP_Mode.DP_Mode2:
                if (m_stData.uPlayerID == AccountInfoMgr.Instance().PlayerID)
                {
                    NoticeMgr.Instance().Notice(5102);
                    return;
                }
                ServerMsgMgr.Instance().ComplaintPlayerMessage(LeaveMessageMgr.Instance().CurOwner, m_stData.strID);
                break;
            case (int)DP_Mode.DP_Mode3:
                ServerMsgMgr.Instance().SetBlack(m_stData.uPlayerID);
                break;
            case (int)DP_Mode.DP_Mode4:
                // Requests deletion of every message by this message's author.
                ServerMsgMgr.Instance().RequestDelAllMessageWithPlayerID(m_stData.uPlayerID);
                break;
            default:
                break;
        }

        // Resetting the selection lets the same entry raise onValueChanged again the next time it
        // is picked.
        m_dpMoreOp.value = 0; 
    }
}
