/*
 * Lets the player pick one of two payment methods for a charge package. Select stores the package
 * ID and opens the panel. Each method button sets its own payment-type code on AccountInfoMgr,
 * requests an order for the stored ID and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChargeSelectPanel : UIPanel
{
    private static ChargeSelectPanel m_instance;

    /// <summary>
    /// Package ID kept from Select until a method button is pressed.
    /// </summary>
    private ushort m_uProjectID;

    public static ChargeSelectPanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        Button buttonZFB = transform.Find("ButtonZFB").GetComponent<Button>();
        buttonZFB.onClick.AddListener(OnZFB);
        Button buttonWX = transform.Find("ButtonWX").GetComponent<Button>();
        buttonWX.onClick.AddListener(OnWX);
        Button buttonClose = transform.Find("ButtonClose").GetComponent<Button>();
        buttonClose.onClick.AddListener(OnClose);
    }

    //打开面板
    public void Select(ushort uID)
    {
        m_uProjectID = uID;
        SetEnable(true);
    }

    //支付宝支付
    private void OnZFB()
    {
        // The payment type is set before the order request, so it is in place when RequestOrderID
        // is called.
        AccountInfoMgr.Instance().PaymentType = "388";
        ServerMsgMgr.Instance().RequestOrderID(m_uProjectID);
        SetEnable(false);
    }

    //微信支付
    private void OnWX()
    {
        AccountInfoMgr.Instance().PaymentType = "387";
        ServerMsgMgr.Instance().RequestOrderID(m_uProjectID);
        SetEnable(false);
    }

    //取消
    private void OnClose()
    {
        SetEnable(false);
    }

    //设置开关
    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
    }
}
