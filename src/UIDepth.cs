using UnityEngine;

public class UIDepth : MonoBehaviour
{
    public int order = 0;
    public bool isUI = true;

    void Start()
    {
        Refresh();
    }

    public void SetOrder(int or)
    {
        order = or;
        Refresh();
    }

    /// <summary>
    /// UI mode gives this object its own sorting canvas plus a raycaster so it still receives
    /// clicks. Otherwise every child renderer gets the order.
    /// </summary>
    void Refresh()
    {
        if (isUI)
        {
            Canvas cas = GetComponent<Canvas>();
            if (cas == null)
            {
                cas = gameObject.AddComponent<Canvas>();
            }
            cas.overrideSorting = true;
            cas.sortingOrder = order;
            UnityEngine.UI.GraphicRaycaster graphicRaycaster = GetComponent<UnityEngine.UI.GraphicRaycaster>();
            if (graphicRaycaster == null)
            {
                graphicRaycaster = gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();                
            }
            graphicRaycaster.ignoreReversedGraphics = true;//用看的见的相机来判断点击
            // Offset accumulates: each call moves the object 3 units per order along -Z again,
            // e.g. order 2 shifts -6 per call.
            transform.localPosition -= Vector3.forward * 3 * order;
        }
        else
        {
            Renderer[] rrs = GetComponentsInChildren<Renderer>();
            foreach (Renderer rr in rrs)
            {
                rr.sortingOrder = order;
            }
        }

    }
}
