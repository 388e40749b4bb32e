/*
 * Lists mails from MailMgr in a scroll view backed by a fixed pool of 100 MailItem rows, built in
 * Awake from a template. RefreshUI binds the first mails to rows in order, clears the other rows,
 * updates the count text and the empty marker, and sizes the scroll content. It runs on Start,
 * whenever the panel is shown, and on MailMgr's mail-info event. The mail-state event only
 * restyles rows whose id matches. Handlers are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MailPanel : UIPanel
{
    /// <summary>
    /// Pool size and upper bound on rows shown. Mails beyond the first 100 from MailMgr are not
    /// displayed.
    /// </summary>
    const int m_nMailListCount = 100;

    static MailPanel m_instance = null;
    Transform m_tfParent;
    Transform m_tfMailItemTemplate;
    Transform m_tfNoneFlag;
    Text m_textCount;
    List<MailItem> m_listMailItems = new List<MailItem>();

    static public MailPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
        var btn = transform.Find("bg/OpenAllMail");
        Button buttonOpenAll = btn.GetComponent<Button>();
        buttonOpenAll.onClick.AddListener(OnOpenAllMails);

        Button buttonClose = transform.Find("ButtonClose").GetComponent<Button>();
        buttonClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });

        m_tfParent = transform.Find("bg/Scroll View/Viewport/Content");
        m_tfMailItemTemplate = m_tfParent.Find("MailItemTemplate");

        m_tfNoneFlag = transform.Find("bg/none");

        // Clones are made while the template is still active, so adding MailItem runs its Awake at
        // once and SetMailID can use its fields. The template is hidden only after this loop.
        for (int i = 0; i < m_nMailListCount; ++i )
        {
            GameObject go = Instantiate(m_tfMailItemTemplate.gameObject) as GameObject;
            go.transform.SetParent(m_tfParent, false);
            go.transform.localScale = Vector3.one;
            RectTransform tf = go.GetComponent<RectTransform>();

            // A top pivot lets MailItem's negative y offsets stack rows downward from the top of
            // the content.
            tf.pivot = new Vector2(0.5f, 1.0f);

            MailItem script = go.AddComponent<MailItem>();
            // Rows start unbound with id 0. SetIndex fixes each row's slot for later positioning.
            script.SetMailID(0);
            script.SetIndex(i);
            m_listMailItems.Add(script);
        }

        m_tfMailItemTemplate.gameObject.SetActive(false);

        m_tfNoneFlag.gameObject.SetActive(false);

        m_textCount = transform.Find("bg/TextCount").GetComponent<Text>();
    }

    // Use this for initialization
    void Start ()
    {
        RefreshUI();

        MailMgr.Instance().m_eventMailInfoChange += EventMailInfoChange;
        MailMgr.Instance().m_eventMailStateChange += EventMailStateChange;
    }

    void OnDestroy()
    {
        MailMgr.Instance().m_eventMailInfoChange -= EventMailInfoChange;
        MailMgr.Instance().m_eventMailStateChange -= EventMailStateChange;
    }

    void RefreshUI()
    {
        m_tfMailItemTemplate.gameObject.SetActive(false);
        List<MailInfo> listMails = MailMgr.Instance().GetMails();
        // Binds at most 100 mails, filling rows in MailMgr's list order.
        int count = Mathf.Min(listMails.Count, m_nMailListCount);

        int nHasItemCount = 0;
        for (int i = 0; i < count; ++i)
        {
            MailItem script = m_listMailItems[i];
            script.SetMailID(listMails[i].m_nMainID);
            
            // Only mails not in the DELETE state count toward the shown total and the content
            // height.
            if (listMails[i].m_eMailState != eMailState.eMailState_DELETE)
            {
                ++nHasItemCount;
            }
        }

        // Rows past the bound mails are reset with id 0, which clears rows left over from a longer
        // earlier list.
        for (int i = count; i < m_listMailItems.Count; ++i)
        {
            m_listMailItems[i].SetMailID(0);
        }

        m_tfNoneFlag.gameObject.SetActive(nHasItemCount == 0);
        // Shows the count against 100, the pool size; for example, 7 live mails gives "7/100".
        m_textCount.text = nHasItemCount + "/100";

        RectTransform rf = m_tfParent.GetComponent<RectTransform>();
        Vector2 vSize = rf.sizeDelta;
        // Content height is 130 per counted mail, matching MailItem's row pitch, so 7 mails give
        // 910. The content is then moved back to the top.
        vSize.y = nHasItemCount * 130;
        rf.sizeDelta = vSize;
        m_tfParent.localPosition = Vector3.zero;
    }

    void OnOpenAllMails()
    {
        MailMgr.Instance().OpenAllMails();
    }

    override public void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            RefreshUI();
        }
    }

    void EventMailInfoChange()
    {
        RefreshUI();
    }

    void EventMailStateChange(ulong nID, eMailState state)
    {
        // Only the matching row changes. The count text and content height stay as they are until
        // the next RefreshUI.
        for (int i = 0; i < m_listMailItems.Count; ++i )
        {
            if (m_listMailItems[i].GetMailID() == nID)
            {
                m_listMailItems[i].ChangeState(state);
            }
        }
    }
}
