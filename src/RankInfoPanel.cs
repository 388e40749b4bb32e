/*
 * Hosts the player details window, with five child panels loaded from Resources under the "one"
 * node and one toggle for each panel. When a toggle changes, its panel is enabled or disabled
 * through that panel's static Instance(). SetEnable(true, tab) puts this window above
 * AccountInfoPanel, turns on the toggle for the requested tab and fills the money texts from
 * AccountInfoMgr. Disabling turns every toggle off, which disables the open child panel, and then
 * hides the window. The listeners rely on the child panels added in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


//个人游戏统计  玩家详细信息面板
public class RankInfoPanel : MonoBehaviour
{

 
    static RankInfoPanel m_instance;

    /// <summary>
    /// These texts sit under MoneyInfo, which Awake hides, but RefreshMoney still fills them.
    /// </summary>
    Text m_textMoney;
    Text m_textGold;
    Text m_textToken;

    Toggle m_togPerson;
    Toggle m_togGame;
    Toggle m_togLeaveMsg;
    Toggle m_togPhoto;
    Toggle m_togCharm;

    Transform m_tfParent;
    /// <summary>
    /// Null when the object has no UIDepth component; SetUIDepth then does nothing.
    /// </summary>
    UIDepth m_dtp;



    public static RankInfoPanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        m_textMoney = transform.Find("MoneyInfo/Money/Text").GetComponent<Text>();
        m_textGold = transform.Find("MoneyInfo/Gold/Text").GetComponent<Text>();
        m_textToken = transform.Find("MoneyInfo/Token/Text").GetComponent<Text>();

        m_dtp = transform.GetComponent<UIDepth>();
        Transform t = transform.Find("MoneyInfo");
        t.gameObject.SetActive(false);

        // Parent of all child panels; AddChildPanel needs this set before it runs.
        m_tfParent = transform.Find("one");
        AddChildPanel<RankGameInfoPanel>("UI/RankGameInfoPanel");
        AddChildPanel<RankPersonPanel>("UI/RankPersonPanel");
        AddChildPanel<RankLeaveMessagePanel>("UI/RankLeaveMessagePanel");
        AddChildPanel<RankPersonPhotoPanel>("UI/RankPersonPhotoPanel");
        AddChildPanel<RankCharmPanel>("UI/RankCharmPanel");

        //增加money按钮
        Button btnAddMomey = transform.Find("MoneyInfo/Money/AddButton").GetComponent<Button>();
        btnAddMomey.onClick.AddListener(() =>
        {
        });
        Button btnAddGold = transform.Find("MoneyInfo/Gold/AddButton").GetComponent<Button>();
        btnAddGold.onClick.AddListener(() =>
        {
            // Opens the gold purchase panel on top of this one.
            BuyGoldPanel.Instance().SetEnable(true);
        });
        Button btnAddToken = transform.Find("MoneyInfo/Token/AddButton").GetComponent<Button>();
        btnAddToken.onClick.AddListener(() =>
        {
        });


        m_togPerson = transform.Find("one/Select/TogglePerson").GetComponent<Toggle>();
        m_togPerson.onValueChanged.AddListener((bool bSelect) =>
        {
            RankPersonPanel.Instance().SetEnable(bSelect);

        });

        m_togGame = transform.Find("one/Select/ToggleGame").GetComponent<Toggle>();
        m_togGame.onValueChanged.AddListener((bool bSelect) =>
        {

            RankGameInfoPanel.Instance().SetEnable(bSelect);
        });

        m_togLeaveMsg = transform.Find("one/Select/ToggleMessage").GetComponent<Toggle>();
        m_togLeaveMsg.onValueChanged.AddListener((bool bSelect) =>
        {
            if (bSelect)
            {
                // The owner is set before the panel is enabled, so the panel sees the viewed
                // player's ID when it turns on; deselecting leaves the owner unchanged.
                LeaveMessageMgr.Instance().CurOwner = RankPersonInfoMgr.Instance().PlayerID;
            }
            RankLeaveMessagePanel.Instance().SetEnable(bSelect);
        });

        m_togPhoto = transform.Find("one/Select/TogglePhoto").GetComponent<Toggle>();
        m_togPhoto.onValueChanged.AddListener((bool bSelect) =>
        {
            RankPersonPhotoPanel.Instance().SetEnable(bSelect);
        });

        m_togCharm = transform.Find("one/Select/ToggleCharm").GetComponent<Toggle>();
        m_togCharm.onValueChanged.AddListener((bool bSelect) =>
        {
            RankCharmPanel.Instance().SetEnable(bSelect);
        });

        Button btnReturn = transform.Find("ButtonReturn").GetComponent<Button>();
        btnReturn.onClick.AddListener(() =>
        {
            // Closing goes through SetEnable(false), so the toggles are cleared before the window
            // hides.
            SetEnable(false);
        });

        // The listeners are already attached here, so any toggle that starts on fires with false
        // and disables its child panel.
        _initOpen();
    }

    void _initOpen()
    {
        // Setting isOn to false fires a listener only for a toggle that is currently on, so this
        // shuts the open child panel.
        m_togPerson.isOn = false;
        m_togGame.isOn = false;
        m_togLeaveMsg.isOn = false;
        m_togPhoto.isOn = false;
        m_togCharm.isOn = false;
    }

    void RefreshShowPanel(PageTab eTab)
    {
        switch (eTab)
        {
            // Leaves every toggle as it is, so the last shown panel stays open.
            case PageTab.PageTab_Old:
                break;
            case PageTab.PageTab_Person:
                m_togPerson.isOn = true;
                m_togGame.isOn = false;
                m_togLeaveMsg.isOn = false;
                m_togPhoto.isOn = false;
                m_togCharm.isOn = false;
                break;
            case PageTab.PageTab_Game:
                m_togPerson.isOn = false;
                m_togGame.isOn = true;
                m_togLeaveMsg.isOn = false;
                m_togPhoto.isOn = false;
                m_togCharm.isOn = false;
                break;
            case PageTab.PageTab_Message:
                m_togPerson.isOn = false;
                m_togGame.isOn = false;
                m_togLeaveMsg.isOn = true;
                m_togPhoto.isOn = false;
                m_togCharm.isOn = false;
                break;
            case PageTab.PageTab_Photo:
                m_togPerson.isOn = false;
                m_togGame.isOn = false;
                m_togLeaveMsg.isOn = false;
                m_togPhoto.isOn = true;
                m_togCharm.isOn = false;
                break;
            case PageTab.PageTab_Charm:
                m_togPerson.isOn = false;
                m_togGame.isOn = false;
                m_togLeaveMsg.isOn = false;
                m_togPhoto.isOn = false;
                // Setting isOn to true on a toggle that is already on fires no event, so the charm
                // panel is enabled directly in that case.
                if (m_togCharm.isOn)
                {
                    RankCharmPanel.Instance().SetEnable(true);
                }
                else
                {
                    m_togCharm.isOn = true;
                }
                break;
            default:
                UnityEngine.Debug.LogError("error pageTab is " + eTab);
                break;
        }
    }

    void Start()
    {
        GameDefine.UIScreenReset(transform);
    }
    /// <summary>
    /// No-op when the window has no UIDepth component.
    /// </summary>
    public void SetUIDepth(int nDepth)
    {
        if (m_dtp==null)
        {
            return;
        }
        m_dtp.SetOrder(nDepth);
    }

    /// <summary>
    /// Instantiates a prefab, adds the panel component T to it, puts it under "one" and leaves it
    /// inactive until its toggle turns on.
    /// </summary>
    void AddChildPanel<T>(string strPanelName) where T:  Component
    {
        UnityEngine.Object obj = UnityEngine.Resources.Load(strPanelName);
        GameObject objGame = UnityEngine.GameObject.Instantiate<GameObject>(obj as GameObject);
        objGame.AddComponent<T>();

        // SetParent keeps world placement by default, which changes local values, so the prefab's
        // local position, scale and rotation are saved here and restored after parenting.
        Vector3 vt = objGame.transform.localPosition;
        Vector3 vtScale = objGame.transform.localScale;
        Vector3 vtAngle = objGame.transform.localEulerAngles;

        objGame.transform.SetParent(m_tfParent);
        objGame.transform.localScale = vtScale;
        objGame.transform.localPosition = vt;
        objGame.transform.localEulerAngles = vtAngle;
        objGame.SetActive(false);
    }
    /// <summary>
    /// Refreshes four of the child panels; the charm panel is not included.
    /// </summary>
    public void Refresh()
    {
        RankGameInfoPanel.Instance().Refresh();
        RankPersonPanel.Instance().Refresh();
        RankPersonPhotoPanel.Instance().Refresh();
        RankLeaveMessagePanel.Instance().Refresh();
    }

    public void SetEnable(bool bEnable)
    {
        if (bEnable)
        {
            // Opening without a tab shows the person page.
            SetEnable(bEnable, PageTab.PageTab_Person);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SetEnable(bool bEnable, PageTab eTab)
    {
        if (bEnable)
        {
            // This window's order is raised and the account panel's is lowered so that this window
            // draws on top.
            SetUIDepth(GameDefine.PANEL_HIGH_ORDER);
            AccountInfoPanel.Instance().SetUIDepth(GameDefine.PANEL_LOW_ORDER);

            // The toggles switch the child panels before the window itself becomes active at the
            // end of this method.
            RefreshShowPanel(eTab);
            RefreshMoney();
        }
        else
        {
            _initOpen();
        }

        gameObject.SetActive(bEnable);
    }

    void RefreshMoney()
    {
        m_textMoney.text = AccountInfoMgr.Instance().Money.ToString();
        m_textGold.text = AccountInfoMgr.Instance().Gold.ToString();
        m_textToken.text = AccountInfoMgr.Instance().Token.ToString();
    }
}
