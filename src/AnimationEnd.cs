using UnityEngine;

/// <summary>
/// Raises m_endEvent each time the Animation on this object stops playing.
/// </summary>
public class AnimationEnd : MonoBehaviour
{
    public delegate void EndEvent();
    public EndEvent m_endEvent;

    Animation m_anim;
    bool m_bPlaying;

    void Awake()
    {
        m_anim = GetComponent<Animation>();
    }

    void LateUpdate()
    {
        bool bPlaying = m_anim != null && m_anim.isPlaying;
        if (m_bPlaying && !bPlaying && m_endEvent != null)
        {
            m_endEvent();
        }
        m_bPlaying = bPlaying;
    }
}
