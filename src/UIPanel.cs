/*
 * Base panel: showing activates the GameObject and plays the Animator state "open" each time;
 * hiding only deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanel : MonoBehaviour
{
    Animator m_animator = null;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnEnable()
    {

    }

    public virtual void SetEnable(bool bEnable)
    {
        if (bEnable)
        {
            gameObject.SetActive(true);
            if (m_animator == null)
            {
                // The Animator is looked up on the first show and cached. If none is found, the
                // lookup repeats on each show.
                m_animator = transform.GetComponent<Animator>();
            }
            if (m_animator != null)
            {
                m_animator.Play("open");
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
