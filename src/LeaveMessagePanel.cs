/*
 * Shows the logged-in player's message board as a pool of MessageItem rows that is rebuilt from
 * LeaveMessageMgr data. Opening the panel with SetEnable(true) requests the newest messages.
 * Results arrive through manager events: a full list goes to Refresh, which replaces the rows, and
 * a further page goes to OnAddNewData, which appends them. Dragging past the bottom asks for the
 * next page and pulling down from the top reloads the cached list, and a three-second cooldown
 * flag shared by both throttles these triggers. Sending posts either a reply to m_strReplyID or a
 * new message, then resets the input state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class LeaveMessagePanel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so Instance() returns null before any panel has woken and otherwise
    /// returns the most recently woken one.
    /// </summary>
    private static LeaveMessagePanel m_instance;
    //留言数量
    private Text m_textTotalMessage;

    private InputField m_input;
    private Text m_textPre;
    private Button m_btnCancelInput;
    private Toggle m_togPrivce;
    private Button m_btnSend;
    private Text m_textOwner;

    /// <summary>
    /// Row pool in which, after Refresh, row i shows message i. It grows by appending new rows and
    /// shrinks by destroying trailing rows, so its count always equals the number of messages
    /// shown.
    /// </summary>
    private List<MessageItem> m_listMessageItem = new List<MessageItem>();

    private Transform m_tfItemParent;
    private Transform m_tfTemplete;
    private ScrollRect m_sr;
    private ScrollRectHelper m_srHelp;
    private string m_strInput;
    /// <summary>
    /// Id of the message being replied to. When it is empty, OnSend posts a new message instead of
    /// a reply.
    /// </summary>
    private string m_strReplyID = string.Empty;

    private bool m_bPrivce = false;
    /// <summary>
    /// Owner of the board. It is used for requests and lookups and to filter manager events, and
    /// SetEnable sets it to the logged-in player.
    /// </summary>
    private ulong m_uPlayerID;

    private Transform m_tfNoneFlag;

    //查看自己的回复按钮
    private Button m_btnViewReply;

    //防止一直刷新的CD
    private bool m_bCooled = true;

    public static LeaveMessagePanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
        m_textTotalMessage = transform.Find("Count/LabelNum").GetComponent<Text>();
        m_textOwner = transform.Find("Count/OwnerName").GetComponent<Text>();
        m_input = transform.Find("Operator/InputField").GetComponent<InputField>();
        // New messages use LIMIT_SEND_NUM. Reply mode switches the limit to LIMIT_REPLY_NUM, and
        // cancelling or ending the edit restores it.
        m_input.characterLimit = GameDefine.LIMIT_SEND_NUM;
        m_textPre = transform.Find("Operator/InputField/PreText").GetComponent<Text>();
        m_textPre.gameObject.SetActive(false);
        m_input.onEndEdit.AddListener(OnInputEnd);
        m_input.onValueChanged.AddListener(OnInputChange);
        m_btnCancelInput = transform.Find("Operator/InputField/ButtonCanel").GetComponent<Button>();
        m_btnCancelInput.onClick.AddListener(CancelInput);
        m_togPrivce = transform.Find("Operator/Privacy").GetComponent<Toggle>();
        m_togPrivce.onValueChanged.AddListener(OnPrivce);
        m_togPrivce.gameObject.SetActive(false);
        m_btnSend = transform.Find("Operator/ButtonSend").GetComponent<Button>();
        m_btnSend.onClick.AddListener(OnSend);

        m_tfNoneFlag = transform.Find("SV0/bg/none");

        //为了响应点击的效果 不影响空白区域的点击
        m_sr = transform.Find("SV0").GetComponent<ScrollRect>();
        m_sr.onValueChanged.AddListener(OnScrollValueChange);
        m_srHelp = m_sr.transform.GetComponent<ScrollRectHelper>();
        m_tfItemParent = transform.Find("SV0/Viewport/Content");
        // The template stays inactive and is only used as the source that NewMessageItem clones.
        m_tfTemplete = m_tfItemParent.Find("MessageItem");
        m_tfTemplete.gameObject.SetActive(false);

        m_btnViewReply = transform.Find("Count/ButtonViewReply").GetComponent<Button>();
        m_btnViewReply.onClick.AddListener(OnClickViewMyReply);

        // Pre-creates NUM_SCROLLSIGMENT hidden rows so the first Refresh can reuse them instead of
        // instantiating new ones.
        for (int nCanuse = 0; nCanuse < GameDefine.NUM_SCROLLSIGMENT; ++nCanuse)
        {
            MessageItem item = NewMessageItem();
            item.gameObject.SetActive(false);
            m_listMessageItem.Add(item);
        }
    }

    /// <summary>
    /// Clears m_bCooled and starts a one-shot 3-second timer that sets it back. While it is false,
    /// OnScrollValueChange ignores all scrolling, including during the first 3 seconds after
    /// SetEnable(true).
    /// </summary>
    void DoCD()
    {
        m_bCooled = false;

        Timer.Instance().AddTimer(3.0f, false, () =>
        {
            m_bCooled = true;
        }, eTimerType.eTimerType_Normal);
    }
    
    void OnScrollValueChange(Vector2 v2)
    {
        if (!m_bCooled)
            return;

        // A vertical normalized position below -SCROLL_DETA means the content was dragged past its
        // bottom edge.
        if (v2.y < -GameDefine.SCROLL_DETA)
        {
            DoCD();
            //上拉
            if (m_listMessageItem.Count >= (int)LeaveMessageMgr.Instance().GetCurTotoalCount())
            {
                // Every message the manager counts is already shown, for example 20 rows against a
                // total of 20, so a notice replaces the request.
                m_srHelp.NoticeString(NoticeMgr.Instance().GetNoticeString(5104));
            }
            else
            {
                m_srHelp.ShowLoadingInfo();
                //请求后续数据
                LeaveMessageMgr.Instance().RequestPlayerNextData(m_uPlayerID);
            }
        }
        else if (v2.y >= 1.0f)
        {
            //下拉
            if (m_sr.content.localPosition.y < -50.0f)
            {
                DoCD();
                //请求最新数据
                m_srHelp.ShowLoadingInfo();
                // Reloads from the manager's cached list for this player; no new server request is
                // made here.
                Refresh(LeaveMessageMgr.Instance().GetPlayerLeaveMessages(m_uPlayerID));
            }
        }
    }

    void OnClickViewMyReply()
    {
        MessageReplyPanel.Instance().SetEnable(true);
    }

    /// <summary>
    /// Acts only on the logged-in player's own board and updates the first row whose data id
    /// matches.
    /// </summary>
    void OnMyFabulousChange(string strID, bool bLike)
    {
        //必须是留言板主人自己的留言板
        if (LeaveMessageMgr.Instance().CurOwner != AccountInfoMgr.Instance().PlayerID)
            return;

        for (int nCnt = 0; nCnt < m_listMessageItem.Count; ++nCnt)
        {
            if (m_listMessageItem[nCnt].GetDataID() == strID)
            {
                m_listMessageItem[nCnt].RefreshLikeState(bLike);
                break;
            }
        }
    }

    void OnSend()
    {
        m_strInput = m_input.text;
        //不是私密留言才进行CD判断
        if(!m_bPrivce)
        {
            //加CD
            if (LeaveMessageMgr.Instance().IsInCD())
            {
                NoticeMgr.Instance().Notice(5107);
                return;
            }
            else
            {
                LeaveMessageMgr.Instance().DoCD();
            }
        }
        
        if (m_strReplyID != string.Empty && m_strReplyID != String.Empty)
        {
            //发送回复
            LeaveMessage lm = LeaveMessageMgr.Instance().GetLeaveMessage(m_uPlayerID, m_strReplyID);
            if(lm != null)
            {
                // Sends the replier's privacy choice together with the original message's author,
                // privacy, name and content.
                ServerMsgMgr.Instance().ReplyMessage(lm.uPlayerID, m_bPrivce, lm.bPrivce, m_strReplyID, lm.strName, lm.strContent, m_strInput);
            }
        }
        else
        {
            //发送新的留言
            ServerMsgMgr.Instance().CreateNewMessage(m_uPlayerID, m_bPrivce, m_strInput);
        }

        //关闭私密点击
        m_togPrivce.isOn = false;
        m_bPrivce = false;
        m_strInput = string.Empty;
        m_strReplyID = string.Empty;
        m_input.text = string.Empty;
        m_btnCancelInput.gameObject.SetActive(false);
    }

    void OnPrivce(bool bSelect)
    {
        m_bPrivce = bSelect;
    }

    void OnInputChange(string str)
    {
        // The cancel button appears on any change, even one that leaves the field empty. The @name
        // prefix is shown only while the field is empty.
        m_btnCancelInput.gameObject.SetActive(true);

        if(str.Length > 0)
        {
            m_textPre.gameObject.SetActive(false);
        }
        else
        {
            m_textPre.gameObject.SetActive(true);
        }
    }

    void CancelInput()
    {
        m_input.text = string.Empty;
        m_strReplyID = string.Empty;
        m_input.DeactivateInputField();
        m_btnCancelInput.gameObject.SetActive(false);
        m_input.characterLimit = GameDefine.LIMIT_SEND_NUM;
    }

    void OnInputEnd(string str)
    {
        m_strInput = str;
        m_textPre.text = string.Empty;
        m_input.characterLimit = GameDefine.LIMIT_SEND_NUM;
    }

    /// <summary>
    /// Enters reply mode for strID. A private message is refused when the current player is neither
    /// its author nor its nonzero reply target.
    /// </summary>
    void OnInputStart(string strID)
    {
        //设置激活的是哪个回复
        m_strReplyID = strID;
        //拿到这个回复
        LeaveMessage lm = LeaveMessageMgr.Instance().GetLeaveMessage(m_uPlayerID, strID);
        //如果不是自己留言板 并且不是自己的留言 并且回复的不是我 并且回复的对象不是自己 则为秘密不能回复
        if(lm.bPrivce && AccountInfoMgr.Instance().PlayerID != lm.uPlayerID && AccountInfoMgr.Instance().PlayerID != lm.uReplyPlayID && lm.uReplyPlayID != 0)
        {
            NoticeMgr.Instance().Notice(5103);
            m_strReplyID = string.Empty;
            return;
        }
        // The @name: prefix only lives in PreText and is never part of the text that gets sent.
        string strPre = "@" + lm.strName + ":";
        
        m_textPre.text = strPre;
        m_input.ActivateInputField();
        m_input.characterLimit = GameDefine.LIMIT_REPLY_NUM;
        m_input.text = string.Empty;

        // Waits until the end of the frame so that OnInputChange sees the cleared field and shows
        // the prefix and the cancel button.
        StartCoroutine(OnStartInputEvent());
    }

    IEnumerator OnStartInputEvent()
    {
        yield return new WaitForEndOfFrame();
        OnInputChange(m_input.text);
    }

    void Start()
    {
        LeaveMessageMgr.Instance().m_eventMyFabulousChange += OnMyFabulousChange;
        LeaveMessageMgr.Instance().m_eventDataChange += OnDataChange;
        LeaveMessageMgr.Instance().m_eventNewData += OnAddNewData;
    }

    /// <summary>
    /// Removes the handlers that Start added, so the manager does not keep calling into a destroyed
    /// panel.
    /// </summary>
    void OnDestroy()
    {
        LeaveMessageMgr.Instance().m_eventMyFabulousChange -= OnMyFabulousChange;
        LeaveMessageMgr.Instance().m_eventDataChange -= OnDataChange;
        LeaveMessageMgr.Instance().m_eventNewData -= OnAddNewData;
    }

    void Update()
    {

    }

    /// <summary>
    /// Opening resets the panel to the current player's board, shows the empty marker until data
    /// arrives and starts the scroll cooldown. The data itself comes back through the manager
    /// events.
    /// </summary>
    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
        if(bEnable)
        {
            m_srHelp.JudgeBottomShowOrHide();
            //什么都不显示
            m_tfNoneFlag.gameObject.SetActive(true);
            m_uPlayerID = AccountInfoMgr.Instance().PlayerID;
            DoCD();
            m_textTotalMessage.text = string.Empty;
            m_togPrivce.isOn = false;
            m_textOwner.text = AccountInfoMgr.Instance().Name + "的留言板";
            //请求留言
            LeaveMessageMgr.Instance().RequestPlayerNewData();
            m_btnCancelInput.gameObject.SetActive(false);
        }
        else
        {
            //创建了一个 刷新数据完成后 这个留言板可能已经被关闭 会导致协程销毁 内存不会释放
            m_strInput = string.Empty;
            m_bPrivce = false;
            m_strReplyID = string.Empty;
        }
    }
    #region Panel/Item
    /// <summary>
    /// Clones the template under the content node, activates it and adds MessageItem at runtime.
    /// </summary>
    MessageItem NewMessageItem()
    {
        GameObject result = GameObject.Instantiate(m_tfTemplete.gameObject) as GameObject;
        result.gameObject.SetActive(true);
        result.transform.SetParent(m_tfItemParent);
        result.transform.localScale = Vector3.one;
        MessageItem comp = result.AddComponent<MessageItem>();
        return comp;
    }

    /// <summary>
    /// Does nothing while the panel is inactive or when the list is null. With 10 pooled rows and 7
    /// messages, rows 0–6 are reused and rows 7–9 are destroyed. With 12 messages, all 10 are
    /// reused and 2 new rows are created.
    /// </summary>
    public void Refresh(List<LeaveMessage> listData)
    {
        if (!transform.gameObject.activeSelf)
            return;
        if (listData == null)
            return;

        m_textTotalMessage.text = LeaveMessageMgr.Instance().GetCurTotoalCount().ToString();

        int nSize = m_listMessageItem.Count;
        int i = 0;
        for (; i < listData.Count; ++i)
        {
            if (i < nSize)
            {
                //一部分用上一次的
                m_listMessageItem[i].gameObject.SetActive(true);
                m_listMessageItem[i].SetData(listData[i]);
            }
            else
            {
                //不够了新建
                MessageItem item = NewMessageItem();
                item.SetData(listData[i]);
                m_listMessageItem.Add(item);
            }
        }
        //上一次有多余的销毁掉
        if(i < nSize)
        {
            for(int j = i; j < nSize; ++j)
            {
                GameObject.Destroy(m_listMessageItem[j].gameObject);
            }
            // Removes the destroyed rows from the pool so that its count matches the data.
            m_listMessageItem.RemoveRange(i, nSize - i);
        }

        m_tfNoneFlag.gameObject.SetActive(m_listMessageItem.Count <= 0);

        StartCoroutine(ShowData());
    }

    void OnDataChange(ulong uPlayerID)
    {
        if(uPlayerID != m_uPlayerID)
            return;
        // Filters on m_uPlayerID but reloads the list of the manager's CurOwner.
        Refresh(LeaveMessageMgr.Instance().GetPlayerLeaveMessages(LeaveMessageMgr.Instance().CurOwner));
    }

    /// <summary>
    /// Appends a further page after the existing rows without touching them. Like Refresh, it is
    /// ignored while the panel is inactive.
    /// </summary>
    void OnAddNewData(ulong uPlayerID, List<LeaveMessage> listData)
    {
        if (!transform.gameObject.activeSelf)
            return;
        if(uPlayerID != m_uPlayerID)
            return;
        m_textTotalMessage.text = LeaveMessageMgr.Instance().GetCurTotoalCount().ToString();
        for(int nCnt = 0; nCnt < listData.Count; ++nCnt)
        {
            MessageItem item = NewMessageItem();
            item.SetData(listData[nCnt]);
            m_listMessageItem.Add(item);
        }
        m_tfNoneFlag.gameObject.SetActive(m_listMessageItem.Count <= 0);

        StartCoroutine(ShowData());
    }

    IEnumerator ShowData()
    {
        // Waits for the end of the frame so the layout already holds the new rows before the
        // bottom indicator is judged and each row redraws.
        yield return new WaitForEndOfFrame();

        m_srHelp.JudgeBottomShowOrHide();

        for (int nCnt = 0; nCnt < m_listMessageItem.Count; ++nCnt)
            m_listMessageItem[nCnt].RefreshData();
    }
    #endregion
}
