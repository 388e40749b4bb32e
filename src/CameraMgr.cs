/*
 * While tracking is on, moves this object to the tracked MainRoomPlayer's Center each frame and
 * eases the main camera's orthographic size toward a target. The target comes from the player's
 * bounding rectangle when its count is not one, and from its total weight otherwise.
 * SetTrackMainPlayer turns tracking on or off, and Reset returns to the origin and the default
 * size.
 */
using UnityEngine;

public class CameraMgr : MonoBehaviour {
	static CameraMgr m_instance;
	Camera m_mainCamera;

	MainRoomPlayer m_trackMainRoomPlayer = null;
	bool m_bTrackMainPlayer = false;

    /// <summary>
    /// Default size, also restored by Reset.
    /// </summary>
    float m_fTargetOrthographicSize = 11.414f;

	public float smoothCameraSizeTime = 0.3f;

	/// <summary>
	/// Kept as a field so OnDrawGizmos can outline the last rectangle in the scene view.
	/// </summary>
	Rect rect = new Rect();

	public static CameraMgr Instance() {
		return m_instance;
	}

	public float GetCameraOrthographicSize
	{
		get{ return m_mainCamera.orthographicSize ;}
	}

	void Awake() {
		m_instance = this;
	}

	// Use this for initialization
	void Start () {
		m_mainCamera = Camera.main;
	}

    public void SetTrackMainPlayer(bool b, MainRoomPlayer mrp) {
		m_bTrackMainPlayer = b;
        m_trackMainRoomPlayer = mrp;
    }

	// Update is called once per frame
	void Update () {

		if (!m_bTrackMainPlayer) {
			return;
		}

		if (m_trackMainRoomPlayer == null) {
			return;
		}
        
		// A dead player leaves the camera where it last was.
		if (m_trackMainRoomPlayer.Die) {
			return;
		}

        transform.position = m_trackMainRoomPlayer.Center;

		float dampVelocity = 0f;
		UpdateCamera();

		m_mainCamera.orthographicSize = Mathf.SmoothDamp(m_mainCamera.orthographicSize, m_fTargetOrthographicSize, ref dampVelocity, smoothCameraSizeTime);
	}

	void UpdateCamera() {
        if (m_trackMainRoomPlayer.GetPlayerCount() != 1) {
            rect = m_trackMainRoomPlayer.Rect;
            // Largest side plus a margin of 10; a 10 by 6 rectangle gives 20.
            m_fTargetOrthographicSize = Mathf.Max(rect.width, rect.height) + 10f;
        }
        else
        {
			float weight = m_trackMainRoomPlayer.SumWeight;
            // Grows slower than weight: weight 100 gives 100^0.43 ≈ 7.24, plus 4.5 ≈ 11.74.
            m_fTargetOrthographicSize = Mathf.Pow(weight, 0.43f) + 4.5f;
        }
	}

	public void Reset() {
		
		transform.position = Vector3.zero;
		m_fTargetOrthographicSize = 11.414f;
        m_mainCamera.orthographicSize = m_fTargetOrthographicSize;
	}

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawLine(new Vector3(rect.xMin, rect.yMin, 0f), new Vector3(rect.xMax, rect.yMin, 0f));
        Gizmos.DrawLine(new Vector3(rect.xMin, rect.yMax, 0f), new Vector3(rect.xMax, rect.yMax, 0f));
        Gizmos.DrawLine(new Vector3(rect.xMin, rect.yMin, 0f), new Vector3(rect.xMin, rect.yMax, 0f));
        Gizmos.DrawLine(new Vector3(rect.xMax, rect.yMin, 0f), new Vector3(rect.xMax, rect.yMax, 0f));
    }
}
