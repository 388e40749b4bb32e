/*
 * One gold-package card in the shop grid. SetData copies a charge record, fills the labels and
 * icon, and places the card in a three-column layout. The card's button asks the server for a
 * payment order for that package ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyGoldContainer : MonoBehaviour
{
    private Text m_textPrice;                                                   //价格
    private Text m_textGet;                                                     //获得
    private Text m_textGift;                                                    //赠送
    private Text m_textDes;                                                     //描述
    private Image m_imgIcon;                                                    //图标

    /// <summary>
    /// A private copy, filled field by field in SetData, which DoCharge and Refresh read later.
    /// </summary>
    private Protocharge m_ptData = new Protocharge();

    //组件初始化
    private void Awake()
    {
        m_textPrice = transform.Find("Button/Text").GetComponent<Text>();
        m_textGet = transform.Find("TextGet").GetComponent<Text>();
        m_textGift = transform.Find("TextGift").GetComponent<Text>();
        m_textDes = transform.Find("TextDescribe").GetComponent<Text>();
        m_imgIcon = transform.Find("Icon").GetComponent<Image>();
        Button btn = transform.Find("Button").GetComponent<Button>();
        btn.onClick.AddListener(DoCharge);
    }

    //设置数据
    public void SetData(Protocharge data, int nIndex)
    {
        m_ptData.id = data.id;
        m_ptData.icon = data.icon;
        m_ptData.gold = data.gold;
        m_ptData.gift_gold = data.gift_gold;
        m_ptData.sell_rmb = data.sell_rmb;
        m_ptData.describe = data.describe;
        // Refresh runs first, then the card is placed in a three-column grid of 580 by 390 cells;
        // index 4 is column 1, row 1, at (580, -390).
        Refresh();
        //设置排列位置
        transform.localPosition = new Vector3(580 * (nIndex % 3), -390 * (nIndex / 3), 0);
    }

    private void DoCharge()
    {
        // In builds that are not self packages, the payment type is first set from the channel ID.
        // Self packages request the order with whatever payment type is already set.
        if (!ThirdInterFace.Instance().SelfPackage)
        {
            AccountInfoMgr.Instance().PaymentType = GameDefine.GetChannelPayType(ThirdInterFace.Instance().GetChannelID());
            ServerMsgMgr.Instance().RequestOrderID((ushort)m_ptData.id);
        }
        else
        {
            ServerMsgMgr.Instance().RequestOrderID((ushort)m_ptData.id);
        }
    }

    private void Refresh()
    {
        m_textDes.text = m_ptData.describe;
        m_textGet.text = m_ptData.gold.ToString();
        // The gift label is hidden when gift_gold is zero or negative.
        if (m_ptData.gift_gold <= 0)
        {
            m_textGift.gameObject.SetActive(false);
        }
        else
        {
            m_textGift.gameObject.SetActive(true);
            m_textGift.text = m_ptData.gift_gold.ToString();
        }
        m_textPrice.text = m_ptData.sell_rmb.ToString();

        // The icon loads asynchronously; a result that is not a Texture2D leaves the current
        // sprite.
        ResLoadMgr.Instance().LoadRes(m_ptData.icon, BundleResType.BundleResType_Icon,
                (br) =>
                {
                    Texture2D tex = br.m_resObj as Texture2D;
                    if (tex == null)
                    {
                        return;
                    }
                    m_imgIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                });
    }
}
