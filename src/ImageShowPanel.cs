/*
 * Shows a horizontally scrolling gallery of skin models with a name label and page dots.
 * SetImageShow replaces the recorded skin ids, lays out one dot and one slot per id, and loads
 * each skin prefab into its slot asynchronously. Scroll events hide the name while the scroll
 * moves; on reset end they show the current skin's name and tick its dot.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ImageShowPanel : MonoBehaviour 
{
	static float m_fModelScale = 400f;
	private static ImageShowPanel m_instance;
	public static ImageShowPanel Instance()
	{
		return m_instance;
	}
	
	private UIHorScroll m_horScroll;
	RectTransform m_tfContent;

	Text m_textName;

	Object m_objImageItem;

	public float m_fImageItemSize = 3000;
	private List<int> m_listAllInfos = new List<int>();

	private float m_fPagNumInterval = 30f;
	private List<RectTransform> m_listTfPagNums = new List<RectTransform>();
	private List<Transform> m_listTfPagNumChecks = new List<Transform>();
	private void Awake()
	{
		m_instance = this;

		Transform tfContainer = transform.Find("ScrollCamera/Scroll");
		if(tfContainer != null)
		{
			m_horScroll = tfContainer.GetComponent<UIHorScroll>();
			m_tfContent = m_horScroll.m_rtfContent;

			m_horScroll.m_eventMoveBegin += ScrollMoveBegin;
			m_horScroll.m_eventResetEnd += ScrollMoveEnd;
		}

		m_objImageItem = Resources.Load("UI/ImageItemContainer");

		Transform tfName = transform.Find("Name");
		m_textName = tfName.GetComponent<Text>();

		Transform tfClose = transform.Find("ButtonClose");
		Button btnClose = tfClose.GetComponent<Button>();
		btnClose.onClick.AddListener(delegate(){ SetEnable(false);});

		Transform tfPagNums = transform.Find("PagNum");
		// Each child of PagNum is one dot and its first child is the check mark, so both lists
		// share the same index.
		for(int i = 0;i < tfPagNums.childCount; i++)
		{
			m_listTfPagNums.Add(tfPagNums.GetChild(i).GetComponent<RectTransform>());
			m_listTfPagNumChecks.Add(m_listTfPagNums[i].GetChild(0));
		}
	}

	private void ScrollMoveBegin()
	{
		m_textName.gameObject.SetActive(false);
	}

	private void ScrollMoveEnd(int nCurrent)
	{
		// A page past the recorded ids returns with the name still hidden. A missing skin entry
		// shows the label with its earlier text and leaves the dots as they were.
		if(nCurrent >= m_listAllInfos.Count)
			return;
		m_textName.gameObject.SetActive(true);
		Protoskin ps = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get((int)(short)m_listAllInfos[nCurrent]);
		if(ps == null)
			return;
		m_textName.text = ps.name;
		for(int i = 0;i < m_listTfPagNumChecks.Count; i++)
		{
			m_listTfPagNumChecks[i].gameObject.SetActive(i == nCurrent);
		}
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void SetEnable(bool bEnable)
	{
		gameObject.SetActive(bEnable);
	}

	public void SetImageShow(List<int> images)
	{
		ClearItmes();
	

		for(int i = 0;i < images.Count; i++)
		{
			m_listAllInfos.Add(images[i]);
		}

		// Logs; images beyond the available page dots get no dot.
		if(m_listAllInfos.Count > m_listTfPagNums.Count)
			Debug.LogError("Image Show ShowNum Out Of PagNums Range");
		int nDots = Mathf.Min(m_listAllInfos.Count, m_listTfPagNums.Count);

		// Dots are centered on zero. With 3 dots at interval 30, posX is -45 and the dots sit at
		// -30, 0 and 30.
		float posX = nDots*m_fPagNumInterval*-0.5f;
		for(int i = 0; i < nDots; i++)
		{
			m_listTfPagNums[i].anchoredPosition = new Vector2(posX + m_fPagNumInterval * (i + 0.5f), 0);
			m_listTfPagNums[i].gameObject.SetActive(true);
			m_listTfPagNumChecks[i].gameObject.SetActive(false);
		}
		for(int i = m_listAllInfos.Count; i < m_listTfPagNums.Count; i++)
		{
			m_listTfPagNums[i].gameObject.SetActive(false);
		}

		m_horScroll.ContentChildSizeX = images.Count;

		m_tfContent.sizeDelta = new Vector2(images.Count*m_fImageItemSize, m_tfContent.sizeDelta.y);

		for(int i = 0;i < images.Count; i++)
		{
			GameObject go = Instantiate(m_objImageItem)as GameObject;
			go.transform.SetParent(m_tfContent);
			go.transform.localScale = Vector3.one;
			
			RectTransform rtf = go.GetComponent<RectTransform>();
			// Slots are centered across the content. With 3 items of 3000, the width is 9000 and
			// the slots sit at -3000, 0 and 3000.
			rtf.anchoredPosition = new Vector2(m_fImageItemSize*i - m_tfContent.sizeDelta.x * 0.5f + m_fImageItemSize * 0.5f, 0);

			Protoskin ps = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get((int)(short)images[i]);
			if(ps == null)
				continue;
		
		// rtf and ps are declared inside the loop, so each callback parents its model to its own
		// slot even when the loads finish after the loop.
		ResLoadMgr.Instance().LoadRes(ps.prefab, BundleResType.BundleResType_Prefab, delegate(BundleRes br)
		                              {
				GameObject pre = Instantiate(br.m_resObj) as GameObject;
				pre.transform.SetParent(rtf);
				GameDefine.SetObjsLayer(pre, "ImageShow");
				pre.transform.localScale = Vector3.one * m_fModelScale;
				
				pre.transform.localRotation = Quaternion.Euler(0,0,0);
				pre.transform.localPosition = new Vector3(0, 200, 0);
		});
		}
		// Resets to page 0 and runs the end handler directly, so the first name and dot appear
		// without waiting for a scroll event.
		m_horScroll.ResetStep(0);
		m_listTfPagNumChecks[0].gameObject.SetActive(true);
		ScrollMoveEnd(0);
	}

	void ClearItmes()
	{
		for(int i = 0;i < m_tfContent.childCount; i++)
		{
			// Object.Destroy takes effect at the end of the frame, so childCount stays fixed while
			// this loop runs.
			Destroy(m_tfContent.GetChild(i).gameObject);
		}
		m_listAllInfos.Clear();
	}
}
