/*
 * Shows a paged relation list chosen by three toggles, filling a fixed pool of cloned rows from
 * answers that RelationshipMgr delivers through callbacks. Turning a toggle on sets m_curModel and
 * loads page 1; the prev and next buttons, Refresh and the search button all go through LoadPage
 * or RequestSearched. ShowList is the one place that writes the rows, the two counts and the page
 * number. Each request captures the list it was made for, so an answer that arrives after the user
 * switched lists is dropped, and m_uPage moves only when a page is actually shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Friends panel: the following list, the fans list and the block list, one page of
/// RelationshipMgr.uItemPerPage rows at a time, plus a name search inside the shown list.
/// </summary>
public class RelationPanel : UIPanel
{
    /// <summary>
    /// Set in Awake; Instance returns null until the panel has woken.
    /// </summary>
    static RelationPanel m_instance = null;

    /// <summary>
    /// The list shown: 0 following, 1 fans, 2 blocked. RelationItem reads it to pick its buttons.
    /// </summary>
    public int m_curModel = 0;

    /// <summary>
    /// Page shown, starting at 1; changed only by the block-list reset or when an answer is shown,
    /// so a failed or empty request leaves it as it was.
    /// </summary>
    uint m_uPage = 1;

    Toggle m_togFollow;
    Toggle m_togFans;
    Toggle m_togBlack;
    Text m_textFollowCount;
    Text m_textFansCount;
    Text m_textPage;
    InputField m_inputSearch;
    Transform m_tfParent;
    Transform m_tfTemplate;
    Transform m_tfNoneFlag;
    List<RelationItem> m_listItem = new List<RelationItem>();

    public static RelationPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        m_togFollow = transform.Find("Select/ToggleFollow").GetComponent<Toggle>();
        // Each toggle handler acts only when its toggle turns on, so the off half of a switch
        // between lists loads nothing.
        m_togFollow.onValueChanged.AddListener((bool bSelect) =>
        {
            if (bSelect)
            {
                ShowModel(0);
            }
        });
        m_togFans = transform.Find("Select/ToggleFans").GetComponent<Toggle>();
        m_togFans.onValueChanged.AddListener((bool bSelect) =>
        {
            if (bSelect)
            {
                ShowModel(1);
            }
        });
        m_togBlack = transform.Find("Select/ToggleBlack").GetComponent<Toggle>();
        m_togBlack.onValueChanged.AddListener((bool bSelect) =>
        {
            if (bSelect)
            {
                ShowModel(2);
            }
        });

        m_textFollowCount = transform.Find("Select/ToggleFollow/Count").GetComponent<Text>();
        m_textFansCount = transform.Find("Select/ToggleFans/Count").GetComponent<Text>();
        m_textPage = transform.Find("Page/TextPage").GetComponent<Text>();

        Button btnPrev = transform.Find("Page/ButtonPrev").GetComponent<Button>();
        // Prev stops at page 1; next always asks, and LoadPage ignores an empty page past the
        // first, so the panel stays on the last page that had rows.
        btnPrev.onClick.AddListener(() =>
        {
            if (m_uPage > 1)
            {
                LoadPage(m_uPage - 1);
            }
        });
        Button btnNext = transform.Find("Page/ButtonNext").GetComponent<Button>();
        btnNext.onClick.AddListener(() =>
        {
            LoadPage(m_uPage + 1);
        });

        m_inputSearch = transform.Find("InputSearch").GetComponent<InputField>();
        Button btnSearch = transform.Find("InputSearch/ButtonSearch").GetComponent<Button>();
        btnSearch.onClick.AddListener(OnSearch);

        Button btnFind = transform.Find("ButtonFindFriend").GetComponent<Button>();
        btnFind.onClick.AddListener(() =>
        {
            RelationFindFriendPanel.Instance().SetEnable(true);
        });

        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });

        // One row per slot of a page is cloned from the template up front; the template is then
        // hidden, and afterwards rows are only shown, hidden and refilled.
        m_tfParent = transform.Find("List/Viewport/Content");
        m_tfTemplate = m_tfParent.Find("RelationItem");
        for (int i = 0; i < RelationshipMgr.uItemPerPage; ++i)
        {
            GameObject go = Instantiate(m_tfTemplate.gameObject) as GameObject;
            go.transform.SetParent(m_tfParent, false);
            go.transform.localScale = Vector3.one;
            m_listItem.Add(go.AddComponent<RelationItem>());
            go.SetActive(false);
        }
        m_tfTemplate.gameObject.SetActive(false);
        m_tfNoneFlag = transform.Find("List/none");
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            // A search left from the last opening is cleared so the list shown matches the empty
            // field.
            m_inputSearch.text = string.Empty;
            // Setting an off toggle on raises ShowModel; an already selected one is shown directly.
            if (m_togFollow.isOn)
            {
                ShowModel(0);
            }
            else
            {
                m_togFans.isOn = false;
                m_togBlack.isOn = false;
                m_togFollow.isOn = true;
            }
        }
    }

    void ShowModel(int nModel)
    {
        m_curModel = nModel;
        // Counts are refreshed here before the request and again in ShowList once an answer
        // arrives.
        m_textFollowCount.text = RelationshipMgr.Instance().RelationFollow.ToString();
        m_textFansCount.text = RelationshipMgr.Instance().RelationFocused.ToString();
        LoadPage(1);
    }

    RelationType GetRelationType()
    {
        // Any m_curModel other than 0 or 1 asks for RelationType_Enemy.
        switch (m_curModel)
        {
            case 0:
                return RelationType.RelationType_Follow;
            case 1:
                return RelationType.RelationType_Focused;
            default:
                return RelationType.RelationType_Enemy;
        }
    }

    void LoadPage(uint uPage)
    {
        // The block list has no server list, so it is always empty.
        if (m_curModel == 2)
        {
            m_uPage = 1;
            ShowList(new List<RelationInfo>());
            return;
        }
        // The model is captured so the callback can tell whether the user has switched lists while
        // the request was out.
        int nModel = m_curModel;
        RelationshipMgr.Instance().RequestRelations(true, GetRelationType(), RelationOrderType.RelationOrderType_Normal, uPage, (List<RelationInfo> list) =>
        {
            // An answer for a list no longer shown, or for a page past the end, changes nothing.
            if (nModel != m_curModel || list == null)
            {
                return;
            }
            // For example, pressing next on page 3 when page 4 is empty gets an empty list with
            // uPage 4, so nothing changes and page 3 stays shown; an empty page 1 is still shown,
            // which turns on the none flag.
            if (list.Count == 0 && uPage > 1)
            {
                return;
            }
            m_uPage = uPage;
            ShowList(list);
        });
    }

    /// <summary>
    /// Shows the current page again, after a row left the list.
    /// </summary>
    public void Refresh()
    {
        // If the stored page has become empty and is past page 1, the old rows stay, since
        // LoadPage ignores that answer.
        LoadPage(m_uPage);
    }

    void OnSearch()
    {
        string strName = m_inputSearch.text;
        // An empty search, or any search on the block list, falls back to page 1 of the plain
        // list.
        if (strName == string.Empty || m_curModel == 2)
        {
            LoadPage(1);
            return;
        }
        int nModel = m_curModel;
        RelationshipMgr.Instance().RequestSearched(GetRelationType(), RelationOrderType.RelationOrderType_Normal, strName, (List<RelationInfo> list) =>
        {
            if (nModel != m_curModel || list == null)
            {
                return;
            }
            // Search results are shown as page 1 and are not paged.
            m_uPage = 1;
            ShowList(list);
        });
    }

    void ShowList(List<RelationInfo> list)
    {
        // Rows past the list's length are hidden; entries past the pool's size are not shown at
        // all.
        for (int i = 0; i < m_listItem.Count; ++i)
        {
            bool bShow = i < list.Count;
            m_listItem[i].gameObject.SetActive(bShow);
            if (bShow)
            {
                m_listItem[i].SetData(list[i]);
            }
        }
        m_tfNoneFlag.gameObject.SetActive(list.Count == 0);
        m_textFollowCount.text = RelationshipMgr.Instance().RelationFollow.ToString();
        m_textFansCount.text = RelationshipMgr.Instance().RelationFocused.ToString();
        m_textPage.text = m_uPage.ToString();
    }

    /// <summary>
    /// Opens a listed player's profile: your own locally, anyone else's from the server.
    /// </summary>
    public void OpenPlayerInfo(ulong uPlayerID, string strName)
    {
        // Only the local player's own id opens the account panel; any other id sends a view
        // request and shows nothing here.
        if (uPlayerID == AccountInfoMgr.Instance().PlayerID)
        {
            AccountInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Person);
        }
        else
        {
            ServerMsgMgr.Instance().RequestViewRole(uPlayerID);
        }
    }
}
