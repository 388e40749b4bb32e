/*
 * Shows one mail in a popup. MailItem calls ShowMail, which fills the title and content, rebuilds
 * one UIItem per attached item from the UI/UIItem resource, and picks the button label by whether
 * items exist. The action button and the close button both send the mail to
 * ServerMsgMgr.OperateMailList as a one-element list, each with its own operation code, and then
 * hide the panel. m_info holds the mail shown last, and both buttons act on it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MailItemPanel : UIPanel {

    Transform m_tfItemParent;
    Transform m_tfButtonFlagHas;
    Transform m_tfButtonFlagNo;
    MailInfo m_info = null;
    Text m_textTitle, m_textContent;
    Object m_objItem;

    static MailItemPanel m_instance = null;

    static public MailItemPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
        // Loaded once here and reused as the prefab for every attachment slot.
        m_objItem = Resources.Load("UI/UIItem");

        Button btn = transform.Find("ButtonDo").GetComponent<Button>();
        btn.onClick.AddListener(OnDo);

        m_tfButtonFlagHas = transform.Find("ButtonDo/LabelHasItem");
        m_tfButtonFlagNo = transform.Find("ButtonDo/LabelNoItem");


        Button btmClose = transform.Find("ButtonClose").GetComponent<Button>();
        btmClose.onClick.AddListener(OnClose);

        m_textTitle = transform.Find("bg/Title").GetComponent<Text>();
        m_textContent = transform.Find("bg/Content").GetComponent<Text>();

        m_tfItemParent = transform.Find("bg/ItemContainer");
    }

    void OnDo()
    {
        List<ulong> listMails = new List<ulong>();
        // Operation 0 is sent for the shown mail whether or not it has items.
        listMails.Add(m_info.m_nMainID);

        ServerMsgMgr.Instance().OperateMailList(listMails, 0);

        SetEnable(false);
    }

    void OnClose()
    {
        List<ulong> listMails = new List<ulong>();
        listMails.Add(m_info.m_nMainID);

        // Closing sends operation 1 for a mail with items and operation 2 for one without.
        if (m_info.m_listItems.Count > 0)
        {
            ServerMsgMgr.Instance().OperateMailList(listMails, 1);
        }
        else
        {
            ServerMsgMgr.Instance().OperateMailList(listMails, 2);
        }

        SetEnable(false);
    }

    UIItem NewUIItem()
    {
        // Clones the loaded prefab and adds a new UIItem component to it. The caller parents and
        // positions the result.
        GameObject go = Instantiate(m_objItem as GameObject) as GameObject;
        UIItem script = go.AddComponent<UIItem>();
        script.transform.localScale = Vector3.one;
        return script;
    }

    override public void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
    }

    public void ShowMail(MailInfo info)
    {
        m_info = info;
        m_textTitle.text = info.m_strMailTitle;
        m_textContent.text = info.m_strMailMainInfo;
        // Old slots are destroyed from the last child back to the first. Destroy takes effect at
        // the end of the frame, so they are removed only then.
        for (int i = m_tfItemParent.childCount; i >  0 ; --i)
        {
            Destroy(m_tfItemParent.GetChild(i-1).gameObject);
        }
        for (int i = 0; i < info.m_listItems.Count; ++i)
        {
            UIItem item = NewUIItem();
            item.transform.SetParent(m_tfItemParent);
            item.transform.localScale = Vector3.one;
            // Slots are laid out left to right, 180 units apart; for example, the third item sits
            // at x = 360.
            item.transform.localPosition = new Vector3(i * 180, 0, 0);
            // Each slot gets the item count and the item data that ItemsMgr returns for the item
            // id.
            item.SetItemData(info.m_listItems[i].nNum, ItemsMgr.Instance().GetItemData(info.m_listItems[i].nID));
        }
        // The button shows either the has-items label or the no-items label, never both.
        if (info.m_listItems.Count > 0)
        {
            m_tfButtonFlagHas.gameObject.SetActive(true);
            m_tfButtonFlagNo.gameObject.SetActive(false);
        }
        else
        {
            m_tfButtonFlagHas.gameObject.SetActive(false);
            m_tfButtonFlagNo.gameObject.SetActive(true);
        }

        SetEnable(true);
    }
}
