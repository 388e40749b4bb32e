/*
 * Awake wires the currency texts and the add-gold button, then attaches PiFuPanel to its child
 * object and hides it. While the frame is active it follows AccountInfoMgr's money, skin-use and
 * skin-add events, so the balances and the skin shop's used flags stay current. SetEnable passes
 * its state on to the skin shop, so the two open and close together.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop frame: the currency bar and the skin shop (PiFuPanel), which lives on its child
/// "PiFuPanel".
/// </summary>
public class ExtendPanel : UIPanel
{
    static ExtendPanel m_instance = null;

    Text m_textMoney;
    Text m_textGold;
    Text m_textToken;
    PiFuPanel m_piFuPanel;

    public static ExtendPanel Instance()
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

        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });

        GameObject objPiFu = transform.Find("PiFuPanel").gameObject;
        // Set in Awake, which runs before OnEnable, so the subscriptions there find the skin shop.
        m_piFuPanel = objPiFu.AddComponent<PiFuPanel>();
        objPiFu.SetActive(false);
    }

    void OnEnable()
    {
        AccountInfoMgr.Instance().m_eventMoneyChange += RefreshMoney;
        AccountInfoMgr.Instance().m_eventUseSkin += m_piFuPanel.RefreshUsedFlag;
        AccountInfoMgr.Instance().m_eventAddSkin += OnAddSkin;
    }

    void OnDisable()
    {
        AccountInfoMgr.Instance().m_eventMoneyChange -= RefreshMoney;
        AccountInfoMgr.Instance().m_eventUseSkin -= m_piFuPanel.RefreshUsedFlag;
        AccountInfoMgr.Instance().m_eventAddSkin -= OnAddSkin;
    }

    /// <summary>
    /// The added skin's id is ignored; the used flags are just redrawn.
    /// </summary>
    void OnAddSkin(ushort uID)
    {
        m_piFuPanel.RefreshUsedFlag();
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            // The texts are read fresh on opening, since money events were not followed while the
            // frame was hidden.
            RefreshMoney();
        }
        // Called on both opening and closing, unlike the money refresh above.
        m_piFuPanel.SetEnable(bEnable);
    }

    void RefreshMoney()
    {
        m_textMoney.text = AccountInfoMgr.Instance().Money.ToString();
        m_textGold.text = AccountInfoMgr.Instance().Gold.ToString();
        m_textToken.text = AccountInfoMgr.Instance().Token.ToString();
    }
}
