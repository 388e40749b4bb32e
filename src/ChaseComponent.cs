/*
 * Moves this object in a straight line toward a target point at a fixed speed, set so the trip
 * takes the time given to SetTarget, and stops once the target is reached or passed. Each frame it
 * keeps the position inside the scene bounds and uses the RoomBall's PosZ for depth.
 */
using UnityEngine;

public class ChaseComponent : MonoBehaviour {
	public RoomBall m_roomBall;

	Vector2 m_targetPosition = Vector2.zero;
	Vector2 m_v2CurrentDir = Vector2.zero;
	Vector2 m_currentPosition = Vector2.zero;
	Vector3 m_finalPos = Vector3.zero;
	/// <summary>
	/// Units per second; SetTarget sets it to distance / time, so 6 units in 2 s gives 3.
	/// </summary>
	float m_fSpeed = 0;
	bool m_bStop;

	// Use this for initialization
	public void Initialize () {
		m_targetPosition = Vector2.zero;
	}

	void Start () {
	}

	public void LateStart() {
		m_bStop = false;
		m_currentPosition.Set (transform.position.x, transform.position.y);
	}

	void Update () {
		if (m_bStop) {
			return;
		}

		m_currentPosition.x = transform.position.x;
		m_currentPosition.y = transform.position.y;

		Vector2 v2Sum = (m_targetPosition - m_currentPosition).normalized * m_fSpeed * Time.deltaTime;

		m_finalPos.Set (m_currentPosition.x + v2Sum.x, m_currentPosition.y + v2Sum.y, m_roomBall.PosZ);
		transform.position = m_finalPos;

		Vector2 vSub = m_targetPosition - m_currentPosition;
		// m_v2CurrentDir is the direction fixed at SetTarget. When the direction from this frame's
		// starting point no longer matches it (dot at most 0.1), the target was passed, so
		// movement stops one frame after overshooting. A zero offset normalizes to zero and also
		// stops.
		if (Vector2.Dot (vSub.normalized, m_v2CurrentDir) <= 0.1f) {
			m_bStop = true;
		}

		// Out-of-range coordinates are clamped to 0..SCENE_WITH and 0..SCENE_HEIGHT, with the
		// other coordinates taken from m_roomBall's transform.
		if (transform.position.x < 0f) {
			transform.position = new Vector3 (0f, m_roomBall.transform.position.y, m_roomBall.transform.position.z);
		}
		if (transform.position.x > GameDefine.SCENE_WITH) {
			transform.position = new Vector3 (GameDefine.SCENE_WITH, m_roomBall.transform.position.y, m_roomBall.transform.position.z);
		}
		if (transform.position.y > GameDefine.SCENE_HEIGHT ) {
			transform.position = new Vector3 (m_roomBall.transform.position.x, GameDefine.SCENE_HEIGHT , m_roomBall.transform.position.z);
		}
		if (transform.position.y < 0f) {
			transform.position = new Vector3 (m_roomBall.transform.position.x, 0f,  m_roomBall.transform.position.z);
		}
	}

	public void SetTarget(Vector2 targetPosition, float fUseTime) {

		Vector2 currentPosition = new Vector2(transform.position.x, transform.position.y);

		m_roomBall.CurrentForceDir = (targetPosition - currentPosition);

		float fDistance = Vector2.Distance (currentPosition, targetPosition);
		// fUseTime must be positive; zero gives an infinite or NaN speed.
		m_fSpeed = fDistance / fUseTime;
		m_targetPosition = targetPosition;

		m_v2CurrentDir = (m_targetPosition - (Vector2)transform.position).normalized;

		m_bStop = false;
    }

	void OnDrawGizmos()
	{
		Gizmos.DrawLine (transform.position, m_targetPosition);
	}
}
