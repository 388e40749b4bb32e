/*
 * Moves this object in a straight line at constant speed to a target over a given time. When the
 * time runs out, it snaps exactly onto the target and invokes m_eventTrack. The velocity is fixed
 * when TrackPosition is called, so later changes to the target have no effect.
 */
using UnityEngine;

public class TrackComponent : MonoBehaviour
{
    public RoomBall m_roomBall;

    public delegate void EventTrack();
    public EventTrack m_eventTrack;

    /// <summary>
    /// Seconds of travel remaining; movement runs only while this is positive.
    /// </summary>
    float m_fLeftTime;
    Vector3 m_targetPosition = Vector3.zero;
    Vector3 m_vSpeed = Vector3.zero;

    public void Initialize()
    {
        m_eventTrack = null;
        m_targetPosition = Vector3.zero;
        m_vSpeed = Vector3.zero;
        m_fLeftTime = 0;
    }

    void Start()
    {
    }

    void Update()
    {
        if (m_fLeftTime > 0)
        {
            m_fLeftTime -= Time.deltaTime;
            transform.position += m_vSpeed * Time.deltaTime;

            if (m_fLeftTime <= 0)
            {
                // Snapping corrects any overshoot from the last frame's step. m_eventTrack stays
                // attached after firing.
                transform.position = m_targetPosition;
                if (null != m_eventTrack)
                {
                    m_eventTrack();
                }
            }
        }
    }

    public void TrackPosition(Vector3 position, float useTime)
    {
        m_eventTrack = null;
        m_targetPosition = position;
        // Example: from (0,0,0) to (2,0,0) with useTime 0.5 gives a speed of (4,0,0) per second.
        m_vSpeed = (m_targetPosition - transform.position) / useTime;
        m_fLeftTime = useTime;
    }

    /// <summary>
    /// Unlike the two-argument overload, this adds et to any callbacks already attached instead of
    /// clearing them. Repeated calls without Initialize therefore invoke every earlier callback
    /// too.
    /// </summary>
    public void TrackPosition(Vector3 position, float useTime, EventTrack et)
    {
        m_eventTrack += et;
        m_targetPosition = position;
        m_vSpeed = (m_targetPosition - transform.position) / useTime;
        m_fLeftTime = useTime;
    }
}
