/*
 * Shows a scrollable list of received gift records with an expandable detail strip under one
 * selected record. Fifty record nodes are pooled up front. Opening the panel asks the charm data
 * component for server data, and that component's gift-record event calls RefreshData, which fills
 * and shows one node per record. Record nodes call SetDetailed and ClearDetailed to open or close
 * the strip. ReSort then re-stacks the visible nodes and makes room for the strip under the
 * selected one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class GiftRecordPanel : UIPanel
{
	private static GiftRecordPanel m_instance;

	private RectTransform m_tfContent;

	private ScrollRect m_scrollRect;

	/// <summary>
	/// Pooled record nodes, created once in Awake; index i shows record i.
	/// </summary>
	private List<GiftRecordNode> m_listGiftRecordNodes = new List<GiftRecordNode>();

	private RectTransform m_tfDetailed;

	/// <summary>
	/// Icon slots giftName0..giftName15 in the detail strip, with the matching count labels in the
	/// list below, kept index for index.
	/// </summary>
	private List<Image> m_listGiftImage = new List<Image>();

	private List<Text> m_listGiftCount = new List<Text>();

	/// <summary>
	/// The record whose detail strip is open, or null; ReSort leaves space for the strip only under
	/// this node.
	/// </summary>
	public GiftRecordNode m_currentShowRecordNode;

	private static int m_nRecordMaxCount = 50;

	private static float m_fRecordHeight = 120f;

	private static int m_nDetailedMax = 16;

	public static GiftRecordPanel Instance()
	{
		return m_instance;
	}

	private void Awake()
	{
		m_instance = this;
		m_scrollRect = base.transform.Find("Scroll View").GetComponent<ScrollRect>();
		m_scrollRect.onValueChanged.AddListener(OnScroll);
		Object original = Resources.Load("UI/GiftRecordNode");
		m_tfContent = base.transform.Find("Scroll View/Viewport/Content").GetComponent<RectTransform>();
		Button component = base.transform.Find("Button").GetComponent<Button>();
		component.onClick.AddListener(Close);
		m_tfDetailed = base.transform.Find("Scroll View/Viewport/Content/Detailed").GetComponent<RectTransform>();
		m_tfDetailed.gameObject.SetActive(false);
		// Each node starts at its row centre: i = 0 gives y = -60 and i = 1 gives y = -180 with
		// 120-unit rows. ReSort later replaces these positions.
		for (int i = 0; i < m_nRecordMaxCount; i++)
		{
			GameObject gameObject = Object.Instantiate(original) as GameObject;
			gameObject.transform.SetParent(m_tfContent.transform);
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localRotation = Quaternion.identity;
			RectTransform component2 = gameObject.GetComponent<RectTransform>();
			component2.anchoredPosition = new Vector2(0f, 0f - m_fRecordHeight * ((float)i + 0.5f));
			m_listGiftRecordNodes.Add(gameObject.GetComponent<GiftRecordNode>());
			gameObject.SetActive(false);
		}
		_setDataCount(m_nRecordMaxCount);
		// Moving the strip to the last sibling draws it above every pooled node that shares the
		// content parent.
		m_tfDetailed.SetAsLastSibling();
		for (int j = 0; j < m_nDetailedMax; j++)
		{
			Transform transform = m_tfDetailed.Find("giftName" + j.ToString());
			Image component3 = transform.GetComponent<Image>();
			m_listGiftImage.Add(component3);
			transform = transform.Find("Text");
			Text component4 = transform.GetComponent<Text>();
			m_listGiftCount.Add(component4);
		}
	}

	private void ReSort()
	{
		// Running cursor for the next node's centre, starting half a row below the top (-60).
		Vector2 anchoredPosition = new Vector2(0f, 0f - m_fRecordHeight * 0.5f);
		int num = 0;
		bool flag = false;
		for (int i = 0; i < m_listGiftRecordNodes.Count; i++)
		{
			RectTransform component = m_listGiftRecordNodes[i].GetComponent<RectTransform>();
			if (component.gameObject.activeSelf)
			{
				num++;
				component.anchoredPosition = anchoredPosition;
				// Under the selected node the cursor drops half a row to the node's bottom edge,
				// the strip is centred half its height below that, and the cursor skips the strip
				// plus half a row. With a 160-high strip and the node at -60, the strip lands at
				// -200 and the next node at -340.
				if (m_currentShowRecordNode == m_listGiftRecordNodes[i])
				{
					anchoredPosition += new Vector2(0f, (0f - m_fRecordHeight) / 2f);
					m_tfDetailed.anchoredPosition = anchoredPosition + new Vector2(0f, (0f - m_tfDetailed.sizeDelta.y) / 2f);
					anchoredPosition += new Vector2(0f, (0f - m_tfDetailed.sizeDelta.y) - m_fRecordHeight / 2f);
					flag = true;
				}
				else
				{
					anchoredPosition += new Vector2(0f, 0f - m_fRecordHeight);
				}
			}
		}
		// Content height is 120 per visible node plus the strip height, but only when the selected
		// node was among the active nodes.
		m_tfContent.sizeDelta = new Vector2(m_tfContent.sizeDelta.x, m_fRecordHeight * (float)num + ((!flag) ? 0f : m_tfDetailed.sizeDelta.y));
	}

	private void Start()
	{
		// Unsubscribed in OnDestroy so the data component keeps no handler for a destroyed panel.
		AccountInfoMgr.Instance().GetCharmDataComponent().m_eventGiftRecord += RefreshData;
	}

	private void OnDestroy()
	{
		AccountInfoMgr.Instance().GetCharmDataComponent().m_eventGiftRecord -= RefreshData;
	}

	private void Update()
	{
	}

	private void Close()
	{
		SetEnable(false);
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		if (bEnable)
		{
			// Only asks for data; the list is filled later, when the gift-record event calls
			// RefreshData.
			AccountInfoMgr.Instance().GetCharmDataComponent().GetServerGiftRecordData();
		}
	}

	private void RefreshData()
	{
		List<CharmDataComponent.GiftRecordInfo> giftRecordData = AccountInfoMgr.Instance().GetCharmDataComponent().GetGiftRecordData();
		// With a null list the nodes keep their previous contents, but they are still re-laid out.
		if (giftRecordData != null)
		{
			for (int i = 0; i < giftRecordData.Count; i++)
			{
				m_listGiftRecordNodes[i].SetData(giftRecordData[i]);
				m_listGiftRecordNodes[i].gameObject.SetActive(true);
			}
			_setDataCount(giftRecordData.Count);
			for (int j = giftRecordData.Count; j < m_nRecordMaxCount; j++)
			{
				m_listGiftRecordNodes[j].gameObject.SetActive(false);
			}
		}
		ReSort();
	}

	private void _setDataCount(int nCount)
	{
		// Hides every pooled node from nCount up, then rebuilds the scroll rect so its layout
		// matches the new content.
		for (int i = nCount; i < m_nRecordMaxCount; i++)
		{
			m_listGiftRecordNodes[i].gameObject.SetActive(false);
		}
		m_scrollRect.Rebuild(CanvasUpdate.LatePreRender);
	}

	public void SetDetailed(GiftRecordNode grn, CharmDataComponent.GiftRecordInfo info)
	{
		if (info == null)
		{
			return;
		}
		// Only one strip can be open, so a different previously selected node is collapsed first.
		if (m_currentShowRecordNode != null && m_currentShowRecordNode != grn)
		{
			m_currentShowRecordNode.CloseUp();
		}
		m_currentShowRecordNode = grn;
		m_tfDetailed.gameObject.SetActive(true);
		RectTransform component = grn.GetComponent<RectTransform>();
		for (int i = 0; i < info.m_listGifts.Count; i++)
		{
			Protogift protogift = Singleton<ProtoManager>.instance.ProtoGiftMgr.get(info.m_listGifts[i].m_nGiftID);
			if (protogift != null)
			{
				// The slot object is renamed to the icon name so that LoadIconEnd can find which
				// slots an arriving texture belongs to.
				m_listGiftImage[i].gameObject.name = protogift.picture;
				ResLoadMgr.Instance().LoadRes(protogift.picture, BundleResType.BundleResType_Icon, LoadIconEnd);
			}
			m_listGiftImage[i].gameObject.SetActive(true);
			m_listGiftCount[i].text = info.m_listGifts[i].m_nGiftCount.ToString();
		}
		for (int j = info.m_listGifts.Count; j < m_nDetailedMax; j++)
		{
			m_listGiftImage[j].gameObject.SetActive(false);
		}
		if (m_currentShowRecordNode != null)
		{
			m_currentShowRecordNode.ReCheckToggle();
		}
		// Strip height grows by 80 for each further group of six gifts: 1 to 6 gifts give 160, 7
		// to 12 give 240, and more give 320.
		if (info.m_listGifts.Count <= 6)
		{
			m_tfDetailed.sizeDelta = new Vector2(m_tfDetailed.sizeDelta.x, 160f);
		}
		else if (info.m_listGifts.Count <= 12)
		{
			m_tfDetailed.sizeDelta = new Vector2(m_tfDetailed.sizeDelta.x, 240f);
		}
		else
		{
			m_tfDetailed.sizeDelta = new Vector2(m_tfDetailed.sizeDelta.x, 320f);
		}
		ReSort();
		m_scrollRect.Rebuild(CanvasUpdate.LatePreRender);
	}

	private void LoadIconEnd(BundleRes br)
	{
		Texture2D texture2D = br.m_resObj as Texture2D;
		if (!texture2D)
		{
			return;
		}
		// One sprite is built per loaded texture and given to every slot whose name appears in the
		// resource name, so slots that share a picture share the sprite.
		Sprite sprite = Sprite.Create(texture2D, new Rect(0f, 0f, (float)texture2D.width, (float)texture2D.height), new Vector2(0.5f, 0.5f));
		for (int i = 0; i < m_listGiftImage.Count; i++)
		{
			if (br.m_strResName.Contains(m_listGiftImage[i].gameObject.name))
			{
				m_listGiftImage[i].sprite = sprite;
			}
		}
	}

	private void OnScroll(Vector2 v)
	{
	}

	public void ClearDetailed()
	{
		// Collapses the selected node and hides the strip, then re-stacks the rows with no gap.
		if (m_currentShowRecordNode != null)
		{
			m_currentShowRecordNode.CloseUp();
			m_currentShowRecordNode = null;
		}
		m_tfDetailed.gameObject.SetActive(false);
		ReSort();
		m_scrollRect.Rebuild(CanvasUpdate.LatePreRender);
	}
}
