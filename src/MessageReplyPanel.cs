/*
 * Runs the scrolling list of replies to the local player as a pool of MessageReply rows filled
 * from LeaveMessageMgr. Opening the panel requests the newest replies. LeaveMessageMgr events then
 * either replace the list (Refresh) or append to it (OnAddNewData). Scrolling to the bottom asks
 * for the next page and scrolling to the top reloads the newest data, with a three-second cooldown
 * between such requests. Each fill ends in ShowData, which waits for the end of the frame before
 * updating the bottom hint and redrawing every row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MessageReplyPanel : UIPanel
{
    /// <summary>
    /// Set in Awake; Instance returns null before that.
    /// </summary>
    static MessageReplyPanel m_instance;
    //池
    List<MessageReply> m_listMessageItem = new List<MessageReply>();

    Transform m_tfItemParent;
    /// <summary>
    /// Inactive prefab row under the content, cloned for each entry.
    /// </summary>
    Transform m_tfTemplete;

    ScrollRect m_sr;
    ScrollRectHelper m_srHelp;
    Transform m_tfNoneFlag;
    Button m_btnClose;

    Text m_textTitle;

    /// <summary>
    /// False for three seconds after DoCD; during that time the scroll edges trigger nothing.
    /// </summary>
    bool m_bCooled=true;
    public static MessageReplyPanel Instance()
    {
        return m_instance;
    }
    //刷新数据 自己的留言板/指定人的留言板
	void Awake () {
        m_instance = this; 
        m_sr = transform.Find("one/SV").GetComponent<ScrollRect>();
        m_sr.onValueChanged.AddListener(OnScrollValueChange);
        m_srHelp = m_sr.transform.GetComponent<ScrollRectHelper>();
        m_tfItemParent = transform.Find("one/SV/Viewport/Content");  
        m_tfTemplete = m_tfItemParent.Find("MessageReply");
        // Hiding the template keeps it out of the list, and clones made from it start inactive.
        m_tfTemplete.gameObject.SetActive(false);
        m_tfNoneFlag = transform.Find("one/SV/bg/none");

        m_btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        m_btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });

        m_textTitle = transform.Find("one/Titile").GetComponent<Text>();


        //creat 问题
        for (int i = 0; i < GameDefine.NUM_SCROLLSIGMENT; ++i)
        {
            // Pre-creates GameDefine.NUM_SCROLLSIGMENT hidden rows for Refresh to reuse.
            MessageReply item = NewMessageReply();
            item.gameObject.SetActive(false);
            m_listMessageItem.Add(item);
        }

        
    }

    /// <summary>
    /// Starts the cooldown; a non-repeating timer sets m_bCooled back after 3 seconds.
    /// </summary>
    void DoCD()
    {
        m_bCooled = false;
        Timer.Instance().AddTimer(3f, false, delegate()
        {
            m_bCooled = true;
        }, eTimerType.eTimerType_Normal);
    }

    /// <summary>
    /// v2 is the normalized scroll position: y 0 is the bottom edge and y 1 the top edge.
    /// </summary>
    void OnScrollValueChange(Vector2 v2)
    {
        if (!m_bCooled)
        {
            return;
        }
        if (v2.y <= 0)
        {
            DoCD();
            //请求更多
            if (m_listMessageItem.Count >= (int)LeaveMessageMgr.Instance().GetTotalReplyMeCount())
            {
                // When every reply is already listed (for example 20 rows out of a total of 20),
                // only notice 5104 is shown and nothing is requested.
                m_srHelp.NoticeString(NoticeMgr.Instance().GetNoticeString(5104));
            }
            else
            {
                m_srHelp.ShowLoadingInfo();
                LeaveMessageMgr.Instance().RequestReplyNextData();
            }
        }
        else if (v2.y >= 1)
        {
            DoCD();

            //请求最新下载下来的数据
            m_srHelp.ShowLoadingInfo();
            // Replaces the list with the newest reply data the manager holds.
            Refresh(LeaveMessageMgr.Instance().GetNewReplyData());
        }
    }
	// Use this for initialization
    //事件处理。1提取。2新
	void Start () {

        // Subscribed in Start and removed in OnDestroy, so events arrive even while the panel is
        // hidden; the handlers return early in that case.
        LeaveMessageMgr.Instance().m_eventInserNewReply += OnDataChange;
        LeaveMessageMgr.Instance().m_eventNewReplyData += OnAddNewData;
	}
    void OnDestroy()
    {
        LeaveMessageMgr.Instance().m_eventInserNewReply -= OnDataChange;
        LeaveMessageMgr.Instance().m_eventNewReplyData -= OnAddNewData;

    }
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// On opening, the empty flag shows until data arrives, the cooldown blocks scroll-edge loads
    /// for three seconds, and the newest replies are requested.
    /// </summary>
    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            m_tfNoneFlag.gameObject.SetActive(true);
            m_srHelp.JudgeBottomShowOrHide();//设置状态没法
          
            DoCD();
            m_textTitle.text = "留言回复";

            LeaveMessageMgr.Instance().RequestReplyNewData();//请求最新数据
           
            
        }
    }
   
    MessageReply NewMessageReply()
    {
        // The clone starts inactive like the template and is activated before AddComponent, so
        // MessageReply.Awake runs immediately and finds its children.
        GameObject go = Instantiate(m_tfTemplete.gameObject) as GameObject;
        go.transform.SetParent(m_tfItemParent);
        go.transform.localScale = Vector3.one;
        go.gameObject.SetActive(true);
        MessageReply item = go.AddComponent<MessageReply>();
        return item;
    }
    /// <summary>
    /// Replaces the list: rows for indexes 0 to n-1 are reused or created, and surplus rows are
    /// destroyed. For example, with 10 pooled rows and 4 messages, rows 0-3 are reused and rows 4-9
    /// destroyed. The call is ignored while the panel is inactive or when listData is null.
    /// </summary>
    public void Refresh(List<LeaveMessage> listData)
    {
        //此时留言回复保未显示，不需要刷新
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (listData == null)
        {
            return;
        }
        m_textTitle.text = string.Format("留言回复(<size=50>{0:d}</size>)", LeaveMessageMgr.Instance().GetTotalReplyMeCount());
        
        int nO = m_listMessageItem.Count;
        int i = 0;
        for (; i < listData.Count; ++i)
        {
            if (i < nO)
            {
                m_listMessageItem[i].gameObject.SetActive(true);
                m_listMessageItem[i].SetData(listData[i]);
            }
            else
            {
                MessageReply item = NewMessageReply();
                item.SetData(listData[i]);
                m_listMessageItem.Add(item);
            }
        }
        // RemoveRange(i, nO - i) drops the destroyed rows so that list indexes keep matching
        // listData.
        if (i < nO)
        {
            for (int nDel = i; nDel < nO; ++nDel)
            {
                Destroy(m_listMessageItem[nDel].gameObject);
            }
            m_listMessageItem.RemoveRange(i, nO - i);
        }
        m_tfNoneFlag.gameObject.SetActive((m_listMessageItem.Count <= 0));
        // Rows only receive data here; they draw in ShowData.
        StartCoroutine(ShowData());
    }
    void OnDataChange(List<LeaveMessage> list)
    {
        Refresh(list);
    }
   
   /// <summary>
   /// Appends one newly created row per message after the existing rows, without reusing pooled
   /// ones.
   /// </summary>
   void OnAddNewData(List<LeaveMessage> listData)
    {
        //此时留言回复保未显示，不需要刷新
        if (!gameObject.activeSelf)
        {
            return;
        }
        m_textTitle.text = string.Format("留言回复(<size=50>{0:d}</size>)", LeaveMessageMgr.Instance().GetTotalReplyMeCount());
       
        //池中一直空着那自己new吧== 
        //添加成功后再看下，是否到低了
        for (int i = 0; i < listData.Count; ++i)
        {
            MessageReply item = NewMessageReply();
            item.SetData(listData[i]);
            m_listMessageItem.Add(item);
        }
        m_tfNoneFlag.gameObject.SetActive((m_listMessageItem.Count <= 0));
        StartCoroutine(ShowData());
    }
    /// <summary>
    /// Waits for the end of the frame so the new rows are laid out before the bottom hint is
    /// judged, then redraws every row, including rows already shown.
    /// </summary>
    IEnumerator ShowData()
    {
        yield return new WaitForEndOfFrame();
    
        m_srHelp.JudgeBottomShowOrHide();
        for (int i = 0; i < m_listMessageItem.Count; ++i)
        {
            m_listMessageItem[i].RefreshData();
        }


    }
}
