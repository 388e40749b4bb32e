/*
 * Creates, tracks and recycles Element objects by ushort ID. InitRes requests 35 element prefabs
 * and, once all callbacks have arrived, lets Update fill a pool of inactive elements.
 * CreateElement takes from the pool or builds a new element. DestroyElement and ClearAll return
 * elements to the pool, and ResetRes destroys them all and clears the loaded prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElementMgr : MonoBehaviour {
	/// <summary>
	/// Also the number of prefab names InitRes builds: element0 up to element34 for 35.
	/// </summary>
	public static int m_elementTypeCount = 35;
	static ElementMgr m_instance;

	Dictionary<ushort, Element> m_dicElements = new Dictionary<ushort, Element>();
	List<Element> m_listPool = new List<Element>();

	List<Object> m_listRes = new List<Object> ();

	public static ElementMgr Instance(){
		return m_instance;
	}

	public List<Object> ResList
	{
		get{ return m_listRes; }
	}

	bool m_bCanPreLoad = false;

	void Awake () {
		m_instance = this;
	}

	// Update is called once per frame
	void Update () {

		// Tops up the pool until pooled plus active elements reach MAX_ELEMENT_NUM; each call adds
		// 100, so the total can end up to 99 past the limit.
		if (m_bCanPreLoad && m_listPool.Count + m_dicElements.Count < GameDefine.MAX_ELEMENT_NUM) {
			PreLoadToPool();
		}
	}

	void PreLoadToPool(){
		for (int i = 0; i < 100; i ++) {
			GameObject goE = new GameObject ();
			goE.tag = GameDefine.TAG_ELEMENT;
			goE.transform.SetParent (transform);
			Element e = goE.AddComponent<Element> ();
			e.BallID = 0;
			goE.SetActive (false);
			m_listPool.Add (e);
		}
	}
    

	public void ResetRes() {
		// ClearAll first moves every active element into the pool, so the loop below destroys all
		// elements; InitRes must run again before preloading resumes.
		ClearAll ();
		m_listRes.Clear ();
		foreach (Element e in m_listPool) {
			if(e != null){
				Destroy(e.gameObject);
			}
		}
		m_listPool.Clear ();
		m_bCanPreLoad = false;
    }

	public void InitRes() {
        string[] elementType = new string[m_elementTypeCount];
		for(int i = 0; i < m_elementTypeCount; i++) {
			elementType[i] = "element" + i;
		}

		int nTotal = elementType.Length;
		for (int i = 0; i < nTotal; i ++) {
            ResLoadMgr.Instance().LoadRes(elementType[i], BundleResType.BundleResType_Prefab, (BundleRes br) =>
            {
                m_listRes.Add(br.m_resObj);
                // Counts arrivals, not specific names; preloading starts only after all nTotal
                // loads have returned.
                if (m_listRes.Count >= nTotal)
                {
                    m_bCanPreLoad = true;
                }
            }
			);
		}
	}

	public Element CreateElement(ushort nID) {
		if (m_dicElements.ContainsKey (nID)) {
			// A duplicate ID returns null and leaves the existing element in place.
			return null;
		}

		if (m_listPool.Count > 0) {
			// Pooled elements are reused from the front and initialized before activation; a fresh
			// GameObject below is active at once, so its Start runs.
			Element e = m_listPool[0];
			m_listPool.RemoveAt(0);
			e.BallID = nID;
			e.Initialize();
			e.gameObject.SetActive(true);
			m_dicElements.Add(e.BallID, e);

			return e;
		}

		GameObject goE = new GameObject ();
		goE.tag = GameDefine.TAG_ELEMENT;
		goE.transform.SetParent (transform);
		Element e2 = goE.AddComponent<Element> ();
		e2.BallID = nID;
		m_dicElements.Add (e2.BallID, e2);

		return e2;
	}

	public void DestroyElement(ushort nID) {
		if (m_dicElements.ContainsKey (nID)) {
			// Element.Destroy puts the element back into the pool through AddToPool and
			// deactivates it.
			m_dicElements[nID].Destroy();
			m_dicElements.Remove(nID);
		}
	}

	public void AddToPool(Element e) {
		m_listPool.Add (e);
	}

	public void ClearAll()
	{
		foreach (KeyValuePair<ushort, Element> kvp in m_dicElements) {
			// Deactivated and pooled directly rather than through Element.Destroy.
			kvp.Value.gameObject.SetActive(false);
			m_listPool.Add(kvp.Value);
		}

		m_dicElements.Clear ();
	}
}
