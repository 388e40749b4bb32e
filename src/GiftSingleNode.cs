/*
 * Fills one gift tile from a gift prototype: name, charm gain, price and two icons loaded
 * asynchronously. Clicking the tile sends one of that gift to the player held by GiveGiftPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftSingleNode : MonoBehaviour
{
	private Image m_giftImage;

	private Text m_name;

	private Text m_charm;

	private Text m_textPrice;

	private Image m_imagePrice;

	private Transform m_tfHave;

	/// <summary>
	/// Gift prototype id saved by SetData, which OnClickGift uses when it sends the gift.
	/// </summary>
	private int m_nProtoKey;

	private void Awake()
	{
		m_giftImage = base.transform.Find("Gift").GetComponent<Image>();
		Button component = m_giftImage.GetComponent<Button>();
		component.onClick.AddListener(OnClickGift);
		m_name = base.transform.Find("Gift/name").GetComponent<Text>();
		m_charm = base.transform.Find("Gift/charm").GetComponent<Text>();
		m_textPrice = base.transform.Find("Gift/oneprice").GetComponent<Text>();
		m_imagePrice = base.transform.Find("Gift/oneprice/Image").GetComponent<Image>();
		m_tfHave = base.transform.Find("Gift/have");
		// The have marker starts hidden and nothing in this class shows it.
		m_tfHave.gameObject.SetActive(false);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetData(Protogift ptgift)
	{
		m_nProtoKey = ptgift.id;
		ResLoadMgr.Instance().LoadRes(ptgift.picture, BundleResType.BundleResType_Icon, LoadResOK);
		m_name.text = ptgift.name;
		m_charm.text = ptgift.add_charm.ToString();
		m_textPrice.text = ptgift.price.ToString();
		// The currency icon is picked by indexing GameDefine.MoneyIcon with the gift's money type.
		ResLoadMgr.Instance().LoadRes(GameDefine.MoneyIcon[ptgift.moneytype], BundleResType.BundleResType_Icon, LoadMoneyTypeOk);
	}

	private void LoadResOK(BundleRes br)
	{
		Texture2D texture2D = br.m_resObj as Texture2D;
		// A load that yields no texture leaves the previous sprite in place.
		if (!texture2D)
		{
			return;
		}
		m_giftImage.sprite = Sprite.Create(texture2D, new Rect(0f, 0f, (float)texture2D.width, (float)texture2D.height), new Vector2(0.5f, 0.5f));
	}

	private void LoadMoneyTypeOk(BundleRes br)
	{
		Texture2D texture2D = br.m_resObj as Texture2D;
		if (!texture2D)
		{
			return;
		}
		m_imagePrice.sprite = Sprite.Create(texture2D, new Rect(0f, 0f, (float)texture2D.width, (float)texture2D.height), new Vector2(0.5f, 0.5f));
	}

	private void OnClickGift()
	{
		Protogift protogift = Singleton<ProtoManager>.instance.ProtoGiftMgr.get(m_nProtoKey);
		// Always sends a count of 1, to the target player held by GiveGiftPanel.
		ServerMsgMgr.Instance().SendGift(GiveGiftPanel.Instance().ToPlayerID, m_nProtoKey, 1);
	}
}
