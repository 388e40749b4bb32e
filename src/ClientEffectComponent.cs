/*
 * Attaches effect prefabs by client-effect ID to given transforms, loading each prefab through
 * ResLoadMgr and instantiating it in the load callback. Effects with a positive duration are
 * destroyed once it runs out; others stay until DelEffect or Initialize. DelEffect either destroys
 * a live instance or, while that ID's load is pending, marks it so the callback discards the
 * result.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClientEffectIns {
	public int m_nID;
	public GameObject m_objEffect;
	public bool m_bAutoEnd;
	public float m_fDestroyTime;
}

public class ClientEffectComponent : MonoBehaviour {
	public RoomBall m_roomBall;
	List<ClientEffectIns> m_listClientEffectIns = new List<ClientEffectIns>();
	/// <summary>
	/// IDs to discard when their load finishes; one entry cancels one pending load.
	/// </summary>
	List<int> m_listWaitDel = new List<int>();
	/// <summary>
	/// Holds IDs whose prefab load has been requested but whose callback has not run yet.
	/// </summary>
	List<int> m_listLoading = new List<int>();
    // Use this for initialization
    void Start () {
	}

	public void Initialize() {
		for (int i = 0; i < m_listClientEffectIns.Count; i++) {
			Destroy (m_listClientEffectIns [i].m_objEffect);
		}

		m_listClientEffectIns.Clear ();
		m_listWaitDel.Clear ();
	}

	// Update is called once per frame
	void Update () {
		for (int i = 0; i < m_listClientEffectIns.Count; i++) {
			if (m_listClientEffectIns [i].m_bAutoEnd) {
				m_listClientEffectIns [i].m_fDestroyTime -= Time.deltaTime;
				if (m_listClientEffectIns [i].m_fDestroyTime	<= 0.0f) {
					Destroy (m_listClientEffectIns [i].m_objEffect);
					m_listClientEffectIns.RemoveAt (i);
					// Only one expired effect is removed per frame; the break also keeps the
					// element that shifts into slot i from being skipped.
					break;
				}
			}
		}
	}

	public void DelEffect(int nID) {
		// Removes only the first instance with this ID; returning right after Remove stops the
		// foreach before it continues over the changed list.
		foreach (ClientEffectIns cei in m_listClientEffectIns) {
			if (cei.m_nID == nID) {
				Destroy (cei.m_objEffect);
				m_listClientEffectIns.Remove (cei);
				return;
			}
		}

		// No live instance while a load is in flight means the delete is recorded for
		// the load callback.
		if (m_listLoading.Contains (nID)) {
			m_listWaitDel.Add (nID);
		}
    }

	public void AddEffect(int nID, Transform tfTag, Quaternion rotation, Vector3 scale, Vector3 position) {
		if (nID == 0) {
			return;
		}

		Protoclienteffect effct = Singleton<ProtoManager>.instance.ProtoClientEffectTable.get (nID);
		if (effct == null) {
			return;
		}

		Transform tfT = tfTag;
		Quaternion localRotation = rotation;
		Vector3 localScale = scale;
		Vector3 localPosition = position;
		// Recorded before the request so a DelEffect arriving before the callback can cancel it.
		m_listLoading.Add (nID);
        ResLoadMgr.Instance().LoadRes(effct.prefab, BundleResType.BundleResType_Prefab, (BundleRes br)
			=> {
				m_listLoading.Remove(nID);
				if(m_listWaitDel.Contains(nID)) {
					m_listWaitDel.Remove(nID);
					return;
				}

				GameObject effectgo = Object.Instantiate(br.m_resObj) as GameObject;
				// Setting the parent first makes the position, scale and rotation below relative
				// to tfTag.
				effectgo.transform.parent = tfT;
				effectgo.transform.localPosition = localPosition;
				effectgo.transform.localScale = localScale;
				effectgo.transform.localRotation = localRotation;

				ClientEffectIns cei = new ClientEffectIns();
				cei.m_nID = nID;
				cei.m_objEffect = effectgo;
				if(effct.duration > 0) {
					cei.m_bAutoEnd = true;
				}else{
					cei.m_bAutoEnd = false;
				}
				// duration is in milliseconds, so 1500 becomes 1.5 s.
				cei.m_fDestroyTime = effct.duration / 1000f;
				m_listClientEffectIns.Add(cei);
			}
			);
    }
}
