/*
 * Runs the message board for the player picked from the rankings: it shows that player's messages
 * in a scroll list and lets the local player post new messages or replies, optionally private.
 * LeaveMessageMgr holds the message data. The panel asks it for pages and rebuilds or extends its
 * pool of MessageItem rows when the manager raises its data-change or new-data events. Pulling the
 * list past its bottom loads the next page, and pulling past its top redraws from the cached list;
 * a shared three-second cooldown flag limits both. A reply ID set through PreSetReplyID is taken
 * up on the next Refresh, which puts the input field into reply mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文件说明：   特定玩家排行榜留言板处理器
/// </summary>
public class RankLeaveMessagePanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance() returns null until a panel has woken, and the most recently
    /// woken panel afterwards.
    /// </summary>
    static RankLeaveMessagePanel m_instance;
    Text m_textTotalMessage;        //当前留言数目
    InputField m_input;             //输入框
    Text m_textPre;                 //输入框的前置文本
    Button m_btnCancelInput;        //取消键
    Toggle m_togPrivce;             //隐私开启
    Button m_btnSend;               //发送
    /// <summary>
    /// Empty means the next send creates a new message; any other value makes OnSend reply to the
    /// cached message with this ID.
    /// </summary>
    string m_strReplyID = string.Empty;        //待回复留言的ID
    Text m_textOwner;                           //所属玩家

    Transform m_tfItemParent;
    Transform m_tfTemplete;
    ScrollRect m_sr;
    ScrollRectHelper m_srHelp;
    Transform m_tfNoneFlag;     //无评论

    /// <summary>
    /// Row pool: Awake fills it with NUM_SCROLLSIGMENT hidden rows, Refresh grows or trims it to
    /// the data length, and OnAddNewData appends to it.
    /// </summary>
    List<MessageItem> m_listMessageItem = new List<MessageItem>();

    

    string m_strInput;                  //输入留言
    bool m_bPrivce;                     //发送留言隐私
    ulong m_uPlayerID;                      //当前留言板的玩家
    /// <summary>
    /// Cleared by DoCD and set again by its timer; while false, OnScrollValueChange ignores scroll
    /// movement.
    /// </summary>
    bool m_bCooled = true;          //冷却是否完成
    public static RankLeaveMessagePanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;
        m_textTotalMessage = transform.Find("Count/LabelNum").GetComponent<Text>();
        m_textOwner = transform.Find("Count/OwnerName").GetComponent<Text>();
        //Input
        m_input = transform.Find("Operator/InputField").GetComponent<InputField>();
        // The end-edit handler restores the normal character limit after a reply; the value-change
        // handler toggles the prefix label and cancel button.
        m_input.onEndEdit.AddListener(OnInputEnd);
        m_input.onValueChanged.AddListener(OnInputChange);

        m_textPre = transform.Find("Operator/InputField/PreText").GetComponent<Text>();
        m_textPre.gameObject.SetActive(false);

        m_btnCancelInput = transform.Find("Operator/InputField/ButtonCanel").GetComponent<Button>();
        m_btnCancelInput.onClick.AddListener(CancelInput);
        //Privce
        m_togPrivce = transform.Find("Operator/Privacy").GetComponent<Toggle>();
        m_togPrivce.onValueChanged.AddListener(OnPrivce);
        // The privacy toggle starts hidden, so m_bPrivce only changes if the toggle is shown
        // elsewhere.
        m_togPrivce.gameObject.SetActive(false);
        //Send
        m_btnSend = transform.Find("Operator/ButtonSend").GetComponent<Button>();
        m_btnSend.onClick.AddListener(OnSend);

        m_tfNoneFlag = transform.Find("SV0/bg/none");
        //Scrollview && Item
        m_sr = transform.Find("SV0").GetComponent<ScrollRect>();
        m_sr.onValueChanged.AddListener(OnScrollValueChange);
        m_srHelp = m_sr.transform.GetComponent<ScrollRectHelper>();
        m_tfItemParent = transform.Find("SV0/Viewport/Content");
        m_tfTemplete = m_tfItemParent.Find("MessageItem");
        // The template stays inactive and only serves as the source that NewMessageItem clones.
        m_tfTemplete.gameObject.SetActive(false);
        for (int i = 0; i < GameDefine.NUM_SCROLLSIGMENT; i++)
        {
            MessageItem item = NewMessageItem();
            item.gameObject.SetActive(false);
            m_listMessageItem.Add(item);
        }
    }

    /// <summary>
    /// Blocks scroll-triggered loads for three seconds; each call starts a separate timer that sets
    /// the flag back to true.
    /// </summary>
    void DoCD()
    {
        m_bCooled = false;
        Timer.Instance().AddTimer(3f, false, () =>
        {
            m_bCooled = true;
        }, eTimerType.eTimerType_Normal);
    }
    /// <summary>
    /// v2 is the ScrollRect normalized position, where y is 0 at the bottom and 1 at the top, so
    /// values beyond that range mean the user has dragged past an end.
    /// </summary>
    private void OnScrollValueChange(Vector2 v2)
    {
        if (!m_bCooled)
            return;

        if (v2.y < -GameDefine.SCROLL_DETA)
        {
            DoCD();
            // When every message the manager reports is already in rows, no request is made and
            // only the "all shown" notice appears.
            if (m_listMessageItem.Count >= (int)LeaveMessageMgr.Instance().GetCurTotoalCount())
            {
                m_srHelp.NoticeString(NoticeMgr.Instance().GetNoticeString(5104));  //已经显示全部评论
                return;
            }

            m_srHelp.ShowLoadingInfo();
            // The answer is expected through the new-data event, which lets OnAddNewData append
            // the rows.
            LeaveMessageMgr.Instance().RequestPlayerNextData(m_uPlayerID);
        }
        else if (v2.y > 1 + GameDefine.SCROLL_DETA)
        {
            // A pull past the top redraws from the manager's cached list without a server request.
            DoCD();
            m_srHelp.ShowLoadingInfo();
            Refresh(LeaveMessageMgr.Instance().GetPlayerLeaveMessages(m_uPlayerID));
        }
    }

    private void OnMyFabulousChange(string strID, bool bLike)
    {
        // Like-state changes are not shown on the local player's own board.
        if(LeaveMessageMgr.Instance().CurOwner == AccountInfoMgr.Instance().PlayerID)
            return;
        for (int i = 0; i < m_listMessageItem.Count; i++)
        {
            if(m_listMessageItem[i].GetDataID() == strID)
            {
                m_listMessageItem[i].RefreshLikeState(bLike);
                break;
            }
        }
    }
    private void OnSend()
    {
        m_strInput = m_input.text;
        // Only public messages go through the manager's send cooldown; a private message skips
        // both the check and the timer.
        if (!m_bPrivce)
        {
            if (LeaveMessageMgr.Instance().IsInCD())
            {
                NoticeMgr.Instance().Notice(5107);      //留言发送太快，请稍后片刻
                return;
            }
            LeaveMessageMgr.Instance().DoCD();
        }
        if (m_strReplyID != string.Empty && m_strReplyID != "")
        {
            // The reply needs the original message's author, privacy flag, name and text, so
            // nothing is sent if the ID is no longer in the cache.
            LeaveMessage leaveMessage = LeaveMessageMgr.Instance().GetLeaveMessage(m_uPlayerID, m_strReplyID);
            if (leaveMessage != null)
                ServerMsgMgr.Instance().ReplyMessage(leaveMessage.uPlayerID, m_bPrivce, leaveMessage.bPrivce, m_strReplyID, leaveMessage.strName, leaveMessage.strContent, m_strInput);
        }
        else
        {
           ServerMsgMgr.Instance().CreateNewMessage(m_uPlayerID,m_bPrivce, m_strInput);
        }
        // The form is reset whether or not a message went out, and the toggle is turned off before
        // the flag is cleared.
        m_togPrivce.isOn = false;
        m_bPrivce = false;
        m_strInput = string.Empty;
        m_strReplyID = string.Empty;
        m_input.text = string.Empty;
        m_btnCancelInput.gameObject.SetActive(false);
    }

    private void OnPrivce(bool bSelect)
    {
        // Turning privacy on needs at least 1 gold; otherwise the toggle is forced back off and
        // m_bPrivce stays unchanged.
        if(AccountInfoMgr.Instance().Gold < 1 && bSelect)
        {
            NoticeMgr.Instance().Notice(102);       //金币不足
            m_togPrivce.isOn = false;
            return;
        }
        m_bPrivce = bSelect;
    }
    void OnInputChange(string str)
    {
        // The cancel button appears on any edit, including one that empties the field, while the
        // prefix label shows only when the field is empty.
        m_btnCancelInput.gameObject.SetActive(true);
        if (str.Length > 0)
        {
            m_textPre.gameObject.SetActive(false);
        }
        else
        {
            m_textPre.gameObject.SetActive(true);
        }
    }

    private void CancelInput()
    {
        m_input.text = string.Empty;
        m_strReplyID = string.Empty;
        m_input.DeactivateInputField();     //ios 不触发OnInputEnd，所以需要手动结束输入
        m_textPre.gameObject.SetActive(false);
        m_btnCancelInput.gameObject.SetActive(false);
        
    }
    /// <summary>
    /// The reply length limit set in OnInputStart lasts only until editing ends.
    /// </summary>
    void OnInputEnd(string str)
    {
        m_strInput = str;
        m_textPre.text = string.Empty;
        m_input.characterLimit = GameDefine.LIMIT_SEND_NUM;
    }
    private void OnInputStart(string strID)
    {
        // The ID is stored before the checks and is cleared again when the reply is refused below.
        m_strReplyID = strID;
        LeaveMessage leaveMessage = LeaveMessageMgr.Instance().GetLeaveMessage(m_uPlayerID,strID);
        if (leaveMessage == null)
            return;

        // A private message may be answered only by its author or by the player it replied to.
        if (leaveMessage.bPrivce && (AccountInfoMgr.Instance().PlayerID != leaveMessage.uPlayerID && AccountInfoMgr.Instance().PlayerID != leaveMessage.uReplyPlayID))
        {
            NoticeMgr.Instance().Notice(5103);        //回复为隐私留言
            m_strReplyID = string.Empty;
            return;
        }
        
        string strPreText = string.Format("@{0}:",leaveMessage.strName);
        m_textPre.text = strPreText;
        m_input.ActivateInputField();
        // The limit is raised to the reply value only while replying, and any text already typed
        // is discarded.
        m_input.characterLimit = GameDefine.LIMIT_REPLY_NUM;
        m_input.text = string.Empty;
        // Waits a frame so the label and cancel button match the field after activation.
        StartCoroutine(OnStartInputEvent());
    }
    IEnumerator OnStartInputEvent()
    {
        yield return new WaitForEndOfFrame();
        OnInputChange(m_input.text);
    }
    /// <summary>
    /// These subscriptions are paired with the removals in OnDestroy, which keeps the manager from
    /// calling a destroyed panel.
    /// </summary>
    void Start()
    {
        LeaveMessageMgr.Instance().m_eventMyFabulousChange += OnMyFabulousChange;
        LeaveMessageMgr.Instance().m_eventDataChange += OnDataChange;
        LeaveMessageMgr.Instance().m_eventNewData += OnAddNewData;
    }
    private void OnDestroy()
    {
        LeaveMessageMgr.Instance().m_eventMyFabulousChange -= OnMyFabulousChange;
        LeaveMessageMgr.Instance().m_eventDataChange -= OnDataChange;
        LeaveMessageMgr.Instance().m_eventNewData -= OnAddNewData;

    }
    private void Update()
    {
        
    }

    void InitListItem()
    {
        for (int i = 0; i < m_listMessageItem.Count; i++)
        {
            m_listMessageItem[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opening reads the target player from RankPersonInfoMgr, hides old rows and asks for fresh
    /// data. Closing clears only the draft state, not the field text.
    /// </summary>
    public void SetEnable(bool bEnable)
    {
        this.gameObject.SetActive(bEnable);
        if (bEnable)
        {
            InitListItem();
            m_srHelp.JudgeBottomShowOrHide();
            m_uPlayerID = RankPersonInfoMgr.Instance().PlayerID;
            m_tfNoneFlag.gameObject.SetActive(true);
            // Starts the cooldown so scroll movement during the first three seconds after opening
            // triggers no loads.
            DoCD();
            m_textTotalMessage.text = string.Empty;
            m_togPrivce.isOn = false;
            m_textPre.gameObject.SetActive(false);
            m_btnCancelInput.gameObject.SetActive(false);
            m_textOwner.text = RankPersonInfoMgr.Instance().Name+ "的留言板";
            LeaveMessageMgr.Instance().RequestPlayerNewData();
        }
        else
        {
            m_strInput = string.Empty;
            m_bPrivce = false;
            m_strReplyID = string.Empty;
        }
    }

    MessageItem NewMessageItem()
    {
        GameObject playerDetailComment = GameObject.Instantiate(m_tfTemplete.gameObject);
        playerDetailComment.transform.SetParent(m_tfItemParent);
        playerDetailComment.transform.localScale = Vector3.one;
        playerDetailComment.gameObject.SetActive(true);
        // Each clone gets a new MessageItem component, because the template is an ordinary
        // GameObject.
        MessageItem item = playerDetailComment.AddComponent<MessageItem>();
        return item;
    }
    public void Refresh()
    {
    }
    /// <summary>
    /// Matches the pool to listData by index. For example, with 10 rows and 7 messages, rows 0 to 6
    /// are reused, and rows 7 to 9 are destroyed and removed. A null list leaves everything
    /// untouched.
    /// </summary>
    public void Refresh(List<LeaveMessage> listData)
    {
        if (listData == null)
            return;
        m_textTotalMessage.text = LeaveMessageMgr.Instance().GetCurTotoalCount().ToString();

        int nMessageCount = m_listMessageItem.Count;
        int i = 0;
        for (; i < listData.Count; i++)
        {
            if (i < nMessageCount)
            {
                m_listMessageItem[i].gameObject.SetActive(true);
                m_listMessageItem[i].SetData(listData[i]);
            }
            else
            {
                // For data longer than the pool, the extra rows are created here and keep the
                // active state from NewMessageItem.
                MessageItem item = NewMessageItem();
                item.SetData(listData[i]);
                m_listMessageItem.Add(item);

            }
        }
        // Surplus rows are destroyed, not hidden, so after a shorter list the pool is smaller than
        // its Awake size.
        if (i < nMessageCount)
        {
            for (int j = i; j < nMessageCount; j++)
            {
                GameObject.Destroy(m_listMessageItem[j].gameObject);
            }
            m_listMessageItem.RemoveRange(i, nMessageCount - i);
        }
        // A reply ID set by PreSetReplyID or left from before the refresh reopens reply mode once
        // the rows exist.
        if (m_strReplyID != string.Empty && m_strReplyID != "")
        {
            OnInputStart(m_strReplyID);
        }
        m_srHelp.JudgeBottomShowOrHide();
        // Row contents and the bottom marker are finalised one frame later, after layout.
        StartCoroutine(ShowData());
    }

    void OnDataChange(ulong uPlayerID)
    {
        if(uPlayerID != m_uPlayerID)
            return;
        Refresh(LeaveMessageMgr.Instance().GetPlayerLeaveMessages(m_uPlayerID));
    }

    /// <summary>
    /// 增加新数据
    /// </summary>
    void OnAddNewData(ulong uPlayerID,List<LeaveMessage> listData)
    {
        // Events for other players' boards are ignored. Each new message gets a newly created row
        // appended at the end of the list.
        if(uPlayerID != m_uPlayerID)
            return;
        m_textTotalMessage.text = LeaveMessageMgr.Instance().GetCurTotoalCount().ToString();

        for (int i = 0; i < listData.Count; i++)
        {
            MessageItem item = NewMessageItem();
            item.SetData(listData[i]);
            m_listMessageItem.Add(item);
        }

        // The empty-board marker follows the row count, not the count of visible rows.
        m_tfNoneFlag.gameObject.SetActive(m_listMessageItem.Count <= 0);
        StartCoroutine(ShowData());
    }
    /// <summary>
    /// Running at end of frame lets the helper check the bottom and the rows redraw after Unity has
    /// laid out any rows just added.
    /// </summary>
    IEnumerator ShowData()
    {
        yield return new WaitForEndOfFrame();
        m_srHelp.JudgeBottomShowOrHide();
        for (int i = 0; i < m_listMessageItem.Count; i++)
        {
            m_listMessageItem[i].RefreshData();
        }
    }

    /// <summary>
    /// Only stores the ID; reply mode starts when Refresh next runs.
    /// </summary>
    public void PreSetReplyID(string strReplyID)
    {
        m_strReplyID = strReplyID;
    }
}
