/*
 * Queues positions for this object to visit in turn, handing each to TrackPlayer with MoveComplete
 * as the callback that starts the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChasePos{
	public Vector3 pos;
	public float useTime;
}

public class ChaseList : MonoBehaviour {
	Queue<ChasePos> m_queueChase = new Queue<ChasePos>(); 
	ChasePos m_currentChase;

	public void AddChase(Vector3 pos, float fUseTime) {

		ChasePos temp = new ChasePos ();
		temp.pos = pos;
		temp.useTime = fUseTime;
		m_queueChase.Enqueue(temp);

		// Starts moving at once only when idle; otherwise the point waits its turn.
		if (m_currentChase == null) {
			MoveComplete ();
		}
	}

	void MoveComplete() {
		if (m_queueChase.Count > 0) {
			m_currentChase = m_queueChase.Dequeue ();
			TrackPlayer.TrackPosition (gameObject, m_currentChase.pos, m_currentChase.useTime, MoveComplete);
		} else {
			m_currentChase = null;
		}
	}

	public void ClearChase() {
		// The move in progress keeps running; only the queued points are dropped.
		m_queueChase.Clear ();
	}

	public void StopCurrentChase() {
		// Queued points remain and resume with the next AddChase.
		m_currentChase = null;
		TrackPlayer.Stop (gameObject);
	}
}
