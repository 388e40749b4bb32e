/*
 * Places one selectable icon cell in a three-column grid and loads its sprite by name
 * asynchronously. Awake caches the Image, the Toggle and the cell's own rect size. SetData then
 * stores the id and sprite name, positions the cell from its index and calls Refresh, which swaps
 * the icon in when the texture arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadContainer :MonoBehaviour {

	private Image m_imgIcon;
	private Toggle m_togSelf;

	private string m_strSprite;
	private int m_nID;
	private float m_fWidth;
	private float m_fHeight;

	public EventSelectChange m_eventSelectChange;
	public delegate void EventSelectChange(int nID,bool bSelect);

	private void Awake()
	{
		m_imgIcon = transform.Find("Background/Icon").GetComponent<Image>();
		m_togSelf = gameObject.GetComponent<Toggle>();
		RectTransform rtmSelf = transform.GetComponent<RectTransform>();
		m_fWidth = rtmSelf.rect.width;
		m_fHeight = rtmSelf.rect.height;
	}

	public void SetEnable(bool bEnable)
	{
		gameObject.SetActive(bEnable);
	}

	public void SetSelect(bool bSelect)
	{
		if(m_togSelf.isOn != bSelect)
			m_togSelf.isOn = bSelect;
	}

	public bool IsSelected()
	{
		return m_togSelf.isOn;
	}

	public void SetData(int nID,string strSprite,int nIndex)
	{
		m_nID = nID;
		m_strSprite = strSprite;
		
		// Spacing is the cell size plus 50. Index 4 gives column 1 and row 1, so x = width + 50
		// and y = -(height + 50).
		transform.localPosition = new Vector3((m_fWidth + 50) * (nIndex % 3), -(m_fHeight + 50) * (nIndex / 3), 0);

		Refresh();
	}

	private void Refresh()
	{
		if(m_strSprite == string.Empty)
			return;

		ResLoadMgr.Instance().LoadRes(m_strSprite, BundleResType.BundleResType_Icon, delegate(BundleRes br)
		                           {
			Texture2D tex = br.m_resObj as Texture2D;
			if(tex == null)
				return;
			
			m_imgIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));});

		
	}

	public void SetGroup(ToggleGroup tg)
	{
		m_togSelf.group = tg;
	}
}
