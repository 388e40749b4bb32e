using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's own profile: tabs for the person info, photos, charm and message board, each a
/// child panel created here. RankInfoPanel is its counterpart for other players.
/// </summary>
public class AccountInfoPanel : UIPanel
{
    static AccountInfoPanel m_instance = null;

    Text m_textMoney;
    Text m_textGold;
    Text m_textToken;

    Toggle m_togPerson;
    Toggle m_togPhoto;
    Toggle m_togCharm;
    Toggle m_togLeaveMsg;

    Transform m_tfParent;
    UIDepth m_dtp;

    public static AccountInfoPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        m_textMoney = transform.Find("MoneyInfo/Money/Text").GetComponent<Text>();
        m_textGold = transform.Find("MoneyInfo/Gold/Text").GetComponent<Text>();
        m_textToken = transform.Find("MoneyInfo/Token/Text").GetComponent<Text>();
        Button btnAddGold = transform.Find("MoneyInfo/Gold/AddButton").GetComponent<Button>();
        btnAddGold.onClick.AddListener(() =>
        {
            BuyGoldPanel.Instance().SetEnable(true);
        });

        m_dtp = transform.GetComponent<UIDepth>();

        // The tab panels must exist before the toggle listeners call their Instance().
        m_tfParent = transform.Find("one");
        AddChildPanel<PersonInfoPanel>("UI/PersonInfoPanel");
        AddChildPanel<PersonPhotoPanel>("UI/PersonPhotoPanel");
        AddChildPanel<PersonCharmPanel>("UI/PersonCharmPanel");
        AddChildPanel<LeaveMessagePanel>("UI/LeaveMessagePanel");

        // Each toggle shows or hides its tab panel, so only a change of state opens or closes one.
        m_togPerson = transform.Find("one/Select/TogglePerson").GetComponent<Toggle>();
        m_togPerson.onValueChanged.AddListener((bool bSelect) =>
        {
            PersonInfoPanel.Instance().SetEnable(bSelect);
        });
        m_togPhoto = transform.Find("one/Select/TogglePhoto").GetComponent<Toggle>();
        m_togPhoto.onValueChanged.AddListener((bool bSelect) =>
        {
            PersonPhotoPanel.Instance().SetEnable(bSelect);
        });
        m_togCharm = transform.Find("one/Select/ToggleCharm").GetComponent<Toggle>();
        m_togCharm.onValueChanged.AddListener((bool bSelect) =>
        {
            PersonCharmPanel.Instance().SetEnable(bSelect);
        });
        m_togLeaveMsg = transform.Find("one/Select/ToggleMessage").GetComponent<Toggle>();
        m_togLeaveMsg.onValueChanged.AddListener((bool bSelect) =>
        {
            if (bSelect)
            {
                // The board shown is the player's own.
                LeaveMessageMgr.Instance().CurOwner = AccountInfoMgr.Instance().PlayerID;
            }
            LeaveMessagePanel.Instance().SetEnable(bSelect);
        });
        // The tabs are one group: selecting one turns the others off.
        ToggleGroup tg = transform.Find("one/Select").GetComponent<ToggleGroup>();
        m_togPerson.group = tg;
        m_togPhoto.group = tg;
        m_togCharm.group = tg;
        m_togLeaveMsg.group = tg;

        Button btnReturn = transform.Find("ButtonReturn").GetComponent<Button>();
        btnReturn.onClick.AddListener(() =>
        {
            SetEnable(false);
        });

        _initOpen();
    }

    // The money bar follows the balances while the profile is open.
    void OnEnable()
    {
        AccountInfoMgr.Instance().m_eventMoneyChange += RefreshMoney;
    }

    void OnDisable()
    {
        AccountInfoMgr.Instance().m_eventMoneyChange -= RefreshMoney;
    }

    void _initOpen()
    {
        m_togPerson.isOn = false;
        m_togPhoto.isOn = false;
        m_togCharm.isOn = false;
        m_togLeaveMsg.isOn = false;
    }

    void AddChildPanel<T>(string strPanelName) where T : Component
    {
        Object obj = Resources.Load(strPanelName);
        GameObject objGame = GameObject.Instantiate<GameObject>(obj as GameObject);
        // Added while active so the child's Awake sets its instance at once.
        objGame.AddComponent<T>();
        objGame.transform.SetParent(m_tfParent, false);
        objGame.SetActive(false);
    }

    void RefreshShowPanel(PageTab eTab)
    {
        switch (eTab)
        {
            // Old keeps the tab that is already selected.
            case PageTab.PageTab_Old:
                break;
            case PageTab.PageTab_Person:
                SelectTab(m_togPerson);
                break;
            case PageTab.PageTab_Photo:
                SelectTab(m_togPhoto);
                break;
            case PageTab.PageTab_Charm:
                SelectTab(m_togCharm);
                break;
            case PageTab.PageTab_Message:
                SelectTab(m_togLeaveMsg);
                break;
            default:
                Debug.LogError("error pageTab is " + eTab);
                break;
        }
    }

    void SelectTab(Toggle tog)
    {
        if (tog != m_togPerson) m_togPerson.isOn = false;
        if (tog != m_togPhoto) m_togPhoto.isOn = false;
        if (tog != m_togCharm) m_togCharm.isOn = false;
        if (tog != m_togLeaveMsg) m_togLeaveMsg.isOn = false;
        tog.isOn = true;
    }

    public void SetUIDepth(int nDepth)
    {
        if (m_dtp == null)
        {
            return;
        }
        m_dtp.SetOrder(nDepth);
    }

    public override void SetEnable(bool bEnable)
    {
        if (bEnable)
        {
            SetEnable(bEnable, PageTab.PageTab_Person);
        }
        else
        {
            SetEnable(bEnable, PageTab.PageTab_Old);
        }
    }

    public void SetEnable(bool bEnable, PageTab eTab)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            // Raised above the other player's profile, which is lowered.
            SetUIDepth(GameDefine.PANEL_HIGH_ORDER);
            if (RankInfoPanel.Instance() != null)
            {
                RankInfoPanel.Instance().SetUIDepth(GameDefine.PANEL_LOW_ORDER);
            }
            RefreshShowPanel(eTab);
            RefreshMoney();
        }
        else
        {
            // Clearing every tab hides every child panel through the listeners.
            _initOpen();
        }
    }

    void RefreshMoney()
    {
        m_textMoney.text = AccountInfoMgr.Instance().Money.ToString();
        m_textGold.text = AccountInfoMgr.Instance().Gold.ToString();
        m_textToken.text = AccountInfoMgr.Instance().Token.ToString();
    }
}
