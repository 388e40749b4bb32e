/*
 * Renders one row of the mail list. MailPanel gives the row an index and a mail id; the row looks
 * the mail up in MailMgr to place itself, set its title and remaining time, and show its state
 * flags. Clicking the row fetches the mail again by id and opens it in MailItemPanel. MailPanel
 * also calls ChangeState directly when a mail's state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailItem : MonoBehaviour {

    Transform tfFlagNew;
    Transform tfFlagOpend;
    Transform tfFlagHasItem;
    Text m_textTitle;
    Text m_textLeftTime;
    ulong m_nMailID;
    int m_nIndex;

    void Awake()
    {
        tfFlagNew = transform.Find("State/Flag0");
        tfFlagOpend = transform.Find("State/Flag1");
        tfFlagHasItem = transform.Find("State/Flag2");
        m_textTitle = transform.Find("Title").GetComponent<Text>();
        m_textLeftTime = transform.Find("LeftTime").GetComponent<Text>();

        Button btnThis = transform.GetComponent<Button>();

        btnThis.onClick.AddListener(() =>
        {
            OnClickItem();
        });
    }

    void OnClickItem()
    {
        // Looks the mail up again at click time so the panel shows current data. A click on an id
        // MailMgr no longer has does nothing.
        MailInfo info = MailMgr.Instance().GetMail(m_nMailID);
        if (info != null)
        {
            MailItemPanel.Instance().ShowMail(info);
        }
    }

    public void SetIndex(int nIndex)
    {
        m_nIndex = nIndex;
    }

    public void SetMailID(ulong nID)
    {
        m_nMailID = nID;
        MailInfo mailInfo = MailMgr.Instance().GetMail(nID);
        // MailPanel passes 0 for unused rows. Any id MailMgr cannot find hides the row through the
        // DELETE state and skips the layout below.
        if (mailInfo == null)
        {
            ChangeState(eMailState.eMailState_DELETE);
            return;
        }

        Vector3 vPos = transform.localPosition;
        // Rows stack by index at a fixed 130-unit pitch from y = 0 downward; for example, index 3
        // sits at y = -390. SetIndex must be called before this for the position to be right.
        vPos.y = -130 * m_nIndex;
        transform.localPosition = vPos;

        ChangeState(mailInfo.m_eMailState);
        m_textTitle.text = mailInfo.m_strMailTitle;
        m_textLeftTime.text = "";
        // Remaining time is shown in whole days when at least one day remains, otherwise in whole
        // hours: 100000 s gives 1 day and 7200 s gives 2 hours. A zero time leaves the text empty.
        if (mailInfo.m_uDelTimeInSec > 0)
        {
            ulong uTime = mailInfo.m_uDelTimeInSec;
            ulong day = uTime / 3600 / 24;
            ulong hour = uTime / 3600 % 24;
            if (day > 0)
            {
                m_textLeftTime.text = day + "天";
            }
            else
            {
                m_textLeftTime.text = hour + "小时";
            }
        }
    }

    public ulong GetMailID()
    {
        return m_nMailID;
    }

    public void ChangeState(eMailState state)
    {
        // The row is re-activated and all flags cleared first, so each state only turns on its own
        // flags. DELETE then hides the whole row again.
        gameObject.SetActive(true);
        tfFlagNew.gameObject.SetActive(false);
        tfFlagOpend.gameObject.SetActive(false);
        tfFlagHasItem.gameObject.SetActive(false);
        switch (state)
        {
            case eMailState.eMailState_NEW:
                {
                    tfFlagNew.gameObject.SetActive(true);

                    MailInfo info = MailMgr.Instance().GetMail(m_nMailID);
                    // A new mail also shows the item flag when it carries attachments.
                    if (info.m_listItems.Count > 0)
                    {
                        tfFlagHasItem.gameObject.SetActive(true);
                    }
                }
                break;
            case eMailState.eMailState_READ_NO_DELETE:
                {
                    tfFlagOpend.gameObject.SetActive(true);
                }
                break;
            case eMailState.eMailState_OPEN_NOGETITEM:
                {
                    tfFlagOpend.gameObject.SetActive(true);
                    tfFlagHasItem.gameObject.SetActive(true);
                }
                break;
            case eMailState.eMailState_DELETE:
                {
                    gameObject.SetActive(false);
                }
                break;
            default:break;
        }
    }
}
