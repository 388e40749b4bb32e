/*
 * Pulls this object in the XY plane toward either a transform, which it follows as it moves, or a
 * fixed position, keeping its own z. Each frame it lerps from the current position toward the
 * target by the fraction of m_fTrackTime elapsed, so early frames cover only part of the remaining
 * gap; once the fraction reaches 1, it lands on the target, disables itself and calls
 * m_eventMoveEnd. The static helpers add the component if missing or reset it with Init, so only
 * the newly passed callback remains.
 */
using UnityEngine;


public class TrackPlayer : MonoBehaviour
{
    public delegate void MoveEnd();

    public MoveEnd m_eventMoveEnd;
    /// <summary>
    /// Seconds elapsed since the current track started; compared against m_fTrackTime.
    /// </summary>
    public float m_fHasTrackTime;
    public float m_fTrackTime = 0.3f;

    Transform m_tfTarget;
    Vector3 m_lastTargetPosition = Vector3.zero;
    Vector2 m_currentPos = Vector2.zero;
    Vector2 m_v2lastTargetPosition = Vector2.zero;

    void Start()
    {
    }

    public void Init()
    {
        enabled = true;

        m_fHasTrackTime = 0;
        m_tfTarget = null;
        m_lastTargetPosition = Vector3.zero;
        m_eventMoveEnd = null;
    }

    /// <summary>
    /// Attaches the component when absent; a freshly added one keeps its field defaults instead of
    /// going through Init.
    /// </summary>
    public static void TrackTransform(GameObject self, Transform tf, float fUseTime, MoveEnd actionMoveEnd)
    {
        TrackPlayer tp = self.GetComponent<TrackPlayer>();
        if (null == tp)
        {
            tp = self.AddComponent<TrackPlayer>();
        }
        else
        {
            tp.Init();
        }

        tp.SetTarget(tf, fUseTime, actionMoveEnd);
    }

    public static void TrackPosition(GameObject self, Vector3 position, float fUseTime, MoveEnd actionMoveEnd)
    {
        TrackPlayer tp = self.GetComponent<TrackPlayer>();
        if (null == tp)
        {
            tp = self.AddComponent<TrackPlayer>();
        }
        else
        {
            tp.Init();
        }

        tp.TargetPosition(position, fUseTime, actionMoveEnd);
    }

    /// <summary>
    /// Disabling halts Update, so the callback is not invoked.
    /// </summary>
    public static void Stop(GameObject self)
    {
        TrackPlayer tp = self.GetComponent<TrackPlayer>();
        if (null != tp)
        {
            tp.enabled = false;
        }
    }

    void Update()
    {
        UpdatePosition();

        m_fHasTrackTime += Time.deltaTime;
        m_currentPos.Set(transform.position.x, transform.position.y);
        m_v2lastTargetPosition.Set(m_lastTargetPosition.x, m_lastTargetPosition.y);
        // Example: with m_fTrackTime 0.3, after 0.1 s the object moves a third of the way from
        // where it is now to the target.
        Vector2 vv = Vector2.Lerp(m_currentPos, m_v2lastTargetPosition, m_fHasTrackTime / m_fTrackTime);
        transform.position = new Vector3(vv.x, vv.y, transform.position.z);

        if (m_fHasTrackTime >= m_fTrackTime)
        {
            enabled = false;

            if (null != m_eventMoveEnd)
            {
                m_eventMoveEnd();
            }
        }
    }

    public void SetTarget(Transform tf, float fTrackTime, MoveEnd actionMoveEnd)
    {
        m_fTrackTime = fTrackTime;
        m_tfTarget = tf;
        m_lastTargetPosition = m_tfTarget.position;

        m_eventMoveEnd += actionMoveEnd;
    }

    /// <summary>
    /// m_tfTarget is left as it is; after Init it is null, so the target stays fixed.
    /// </summary>
    public void TargetPosition(Vector3 pos, float fTrackTime, MoveEnd actionMoveEnd)
    {
        m_fTrackTime = fTrackTime;
        m_lastTargetPosition = pos;

        m_eventMoveEnd += actionMoveEnd;
    }

    /// <summary>
    /// Re-reads the followed transform each frame so a moving target is tracked.
    /// </summary>
    private void UpdatePosition()
    {
        if (null != m_tfTarget)
        {
            m_lastTargetPosition = m_tfTarget.position;
        }
    }
}
