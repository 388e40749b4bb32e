/*
 * On Start, tweens this object in local space to a target set through SetTarget, aiming at the
 * centre of the target's rect when it has a RectTransform.
 */
using UnityEngine;

public class EffectMove : MonoBehaviour {
    private Transform m_tfTraget;
    public float m_fRunTime = 0.5f;

    void Start () {
        if (m_tfTraget != null)
        {
            Vector3 vTargetPos = m_tfTraget.localPosition;
            RectTransform rectTarget = m_tfTraget.GetComponent<RectTransform>();
            if (rectTarget != null)
            {
                Vector2 vPivot = rectTarget.pivot;
                // Shifts from the pivot to the rect centre; with pivot (0, 0) and width 100, x
                // grows by 50.
                vTargetPos.x += (0.5f - vPivot.x) * rectTarget.rect.width;
                vTargetPos.y += (0.5f - vPivot.y) * rectTarget.rect.height;
            }
            iTween.MoveTo(gameObject, iTween.Hash("position", vTargetPos, "islocal", true, "time", m_fRunTime));
        }
    }

    void Update () {
    }

    /// <summary>
    /// This must be called before Start runs, or the object never moves.
    /// </summary>
    public void SetTarget(Transform tfTarget)
    {
        m_tfTraget = tfTarget;
    }
}
