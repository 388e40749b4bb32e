/*
 * Base sub-panel: SetEnable toggles the GameObject, and RefreshUsedFlag does nothing unless a
 * subclass overrides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SubPanel : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    public virtual void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
    }

    public virtual void RefreshUsedFlag()
    {

    }
}
