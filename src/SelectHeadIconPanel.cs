/*
 * Lets the player choose a head icon from the head icon table or a custom slot. On the first
 * enable it builds one container per table entry, then the custom one, and sizes the scroll
 * content to fit. On every enable it re-marks the account's current icon. OK reads which container
 * is selected. The custom id starts the photo flow, and any other id sends an icon update to the
 * server. The panel then closes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SelectHeadIconPanel : UIPanel
{
	private static SelectHeadIconPanel m_instance;
	public static SelectHeadIconPanel Instance()
	{
		return m_instance;
	}

	private Transform m_tfPanrent;
	Dictionary<int, Protoheadicon> m_data = new Dictionary<int, Protoheadicon>();
	Dictionary<int, HeadContainer> m_dicContainer = new Dictionary<int, HeadContainer> ();
	Object m_objHead;

	int m_nCurSelect;

	ToggleGroup m_togGroup;



	/// <summary>
	/// The containers are built only once. Later enables just update which one is selected.
	/// </summary>
	bool m_bInit;

	private void Awake()
	{
		m_instance = this;

		m_tfPanrent = transform.Find ("Scroll View/Viewport/Content");
		m_togGroup = m_tfPanrent.GetComponent<ToggleGroup> ();

		Button btnOK = transform.Find("ButtonOK").GetComponent<Button>();
		btnOK.onClick.AddListener(OnOK);

		Button btnCancel = transform.Find("ButtonCanel").GetComponent<Button>();
		btnCancel.onClick.AddListener(OnCancel);

		m_objHead = Resources.Load ("UI/HeadContainer");

		m_nCurSelect = AccountInfoMgr.Instance ().m_attr.sIconID;
	}
		
	private void AddCustomContainer()
	{
		int nContainerMax = m_dicContainer.Count;

		HeadContainer hc = NewContainer();
		if (hc != null) {
			hc.SetEnable (true);
			// The custom slot's index is the number of containers already made, which places it
			// after the table icons.
			hc.SetData (GameDefine.CustomHeadIcon, "touxiang_custom", nContainerMax);
			hc.SetSelect (AccountInfoMgr.Instance ().m_attr.sIconID == GameDefine.CustomHeadIcon);
			hc.SetGroup(m_togGroup);
			// A table key equal to CustomHeadIcon would make this Add throw, because the key would
			// already be present.
			m_dicContainer.Add ((int)GameDefine.CustomHeadIcon, hc);
		}

	}
	private void InitData()
	{
		m_data = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get ();
		int nContainerMax = 0;
		foreach (var item in m_data) {
			HeadContainer hc = NewContainer ();
			if (hc != null) {
				hc.SetEnable (true);
				hc.SetData (item.Value.id, item.Value.sprite, nContainerMax);
				nContainerMax += 1;
				hc.SetSelect (AccountInfoMgr.Instance ().m_attr.sIconID == item.Key);
				hc.SetGroup(m_togGroup);
				m_dicContainer.Add (item.Key, hc);
			}
		}

		AddCustomContainer ();

		RectTransform rt = m_tfPanrent.GetComponent<RectTransform> ();
		Vector2 v2 = rt.sizeDelta;
		// Content height is 350 per row of 3, rounded up. Example: 7 icons give 3 rows, 1050. The
		// custom slot is counted too.
		v2.y = (m_dicContainer.Count / 3 + (m_dicContainer.Count % 3 == 0 ? 0 : 1)) * 350;
		rt.sizeDelta = v2;
		m_tfPanrent.localPosition = Vector3.zero;
	}
	/// <summary>
	/// Copies the prefab loaded in Awake and adds a HeadContainer to it. SetParent keeps the world
	/// transform, so the scale is reset to one afterwards.
	/// </summary>
	private HeadContainer NewContainer()
	{
		GameObject go = GameObject.Instantiate (m_objHead as GameObject);
		HeadContainer hc = go.AddComponent<HeadContainer> ();
		hc.transform.SetParent (m_tfPanrent);
		hc.transform.localScale = Vector3.one;
		return hc;
	}

	/// <summary>
	/// The first selected container in dictionary order wins. If none is selected, the id set on
	/// enable, the account's icon, is used.
	/// </summary>
	private void OnOK()
	{
		foreach (var item in m_dicContainer) {
			if (item.Value.IsSelected ()) {
				m_nCurSelect = item.Key;
				break;
			}
		}

		if (m_nCurSelect == GameDefine.CustomHeadIcon) {
			PhotoLoadMgr.Instance ().TakeHeadIcon ();
		} else {
			ServerMsgMgr.Instance ().RequetUpdateIcon ((ushort)m_nCurSelect);
		}

		SetEnable (false);
	}

	private void OnCancel()
	{
		SetEnable (false);
	}
	private void Refresh()
	{
		if (!m_bInit) {
			m_bInit = true;
			InitData ();
		}
		foreach (var item in m_dicContainer) {
			item.Value.SetSelect (m_nCurSelect == item.Key);
		}
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		if (bEnable) {
			m_nCurSelect = AccountInfoMgr.Instance ().m_attr.sIconID;
			Refresh ();
		}
	}
}
