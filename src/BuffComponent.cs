/*
 * Keeps the timed buffs of one RoomBall. AddBuff and AddEffect look up an effect prototype and
 * queue a new BuffIns. Update ticks the active buffs, ends the expired ones, then starts each
 * queued buff and moves it into the active list. DelBuff removes a buff by ID from either list,
 * and ends it only if it had already started. Initialize empties both lists without calling End on
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffComponent : MonoBehaviour {
	public RoomBall m_roomBall;

	/// <summary>
	/// Started buffs; End is called on a buff when Update or DelBuff removes it from here.
	/// </summary>
	List<BuffIns> m_listBuffs = new List<BuffIns>();
	/// <summary>
	/// Buffs not yet started; Start runs on them at the end of the next Update, after the pass over
	/// the active buffs.
	/// </summary>
	List<BuffIns> m_listDelayedBuffs = new List<BuffIns>();
	// Use this for initialization
	void Start () {
	}

	public void Initialize() {
		m_listBuffs.Clear ();
		m_listDelayedBuffs.Clear ();
	}

	// Update is called once per frame
	void Update () {
		for (int i = 0; i < m_listBuffs.Count; i++) {
			BuffIns bi = m_listBuffs [i];

			bi.Update ( Time.deltaTime);

			// A buff whose time ran out is ended in the same frame its Update queued any follow-up
			// effect, so that follow-up is started by the second loop of this same Update.
			if (bi.IsEnd ()) {
				bi.End ();
				m_listBuffs.Remove (bi);
				// Step back so the buff that moved into this slot is still updated this frame.
				i--;
			}
		}

		//由于两个List同时会去遍历BuffIns的Update，所以会严重bug，故将New状态归类到一旁
		for(int i = 0; i < m_listDelayedBuffs.Count; i++) {
			m_listDelayedBuffs[i].Start();
			m_listBuffs.Add(m_listDelayedBuffs[i]);
		}
		m_listDelayedBuffs.Clear();
	}

	public void AddBuff(uint buffID, ushort effectID) {
        Protoeffect temp = Singleton<ProtoManager>.instance.ProtoEffectMgrTable.get ((short)effectID);
		if (temp == null) {
			return;
		}
		BuffIns bi = new BuffIns ();
		bi.m_nBuffID = buffID;
		bi.m_roomBall = m_roomBall;
		bi.m_ptEffect = temp;
		m_listDelayedBuffs.Add (bi);
	}

	public void DelBuff(uint buffID) {
		// ID 0 marks buffs made by AddEffect, so those can't be removed here and only leave
		// through expiry.
		if (buffID == 0) {
			return;
		}

		BuffIns bi = m_listBuffs.Find ((BuffIns o) => {
			return (o.m_nBuffID == buffID);
		});

		// A queued buff never ran Start, so it is dropped without End and no speed or weight
		// change is undone.
		if (bi != null) {
			bi.End ();
			m_listBuffs.Remove (bi);
		} else {
			BuffIns bin = m_listDelayedBuffs.Find ((BuffIns o) => {
				return (o.m_nBuffID == buffID);
			});
			if (bin != null) {
				m_listDelayedBuffs.Remove (bin);
			}
		}
	}

	/// <summary>
	/// Same as AddBuff but with buff ID 0; BuffIns.Update calls this with the prototype's endNew
	/// value to chain the next effect.
	/// </summary>
	public void AddEffect(short buffID) {
		Protoeffect temp = Singleton<ProtoManager>.instance.ProtoEffectMgrTable.get ((short)buffID);
		if (temp == null) {
			return;
		}
		BuffIns bi = new BuffIns ();
		bi.m_nBuffID = 0;
		bi.m_roomBall = m_roomBall;
		bi.m_ptEffect = temp;
		m_listDelayedBuffs.Add (bi);
	}
}
