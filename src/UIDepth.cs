/*
 * Controls draw order. In UI mode it makes sure a Canvas with overriding sorting and a
 * GraphicRaycaster are present, and it moves the object along local Z by the order. Otherwise it
 * sets sortingOrder on the renderers under it. Start applies the order set in the inspector, and
 * SetOrder changes the order and applies it again.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour
{
    public int order = 0;
    public bool isUI = true;
    private float? baseZ;

    void Start()
    {
        Refresh();
    }

    public void SetOrder(int or)
    {
        order = or;
        Refresh();
    }

    void Refresh()
    {
        if (isUI)
        {
            Canvas cas = GetComponent<Canvas>();
            if (cas == null)
            {
                cas = gameObject.AddComponent<Canvas>();
            }
            // With overrideSorting on, this nested canvas uses its own order instead of the parent
            // canvas's order.
            cas.overrideSorting = true;
            cas.sortingOrder = order;
            UnityEngine.UI.GraphicRaycaster graphicRaycaster = GetComponent<UnityEngine.UI.GraphicRaycaster>();
            if (graphicRaycaster == null)
            {
                graphicRaycaster = gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();                
            }
            graphicRaycaster.ignoreReversedGraphics = true;//用看的见的相机来判断点击
            // Offset is relative to the original Z: the object sits 3 units per order along -Z,
            // e.g. order 2 sits at -6 from its original depth.
            if (baseZ == null)
            {
                // Recorded only once, so repeated SetOrder calls do not stack their Z offsets.
                baseZ = transform.localPosition.z;
            }
            Vector3 pos = transform.localPosition;
            pos.z = baseZ.Value - 3 * order;
            transform.localPosition = pos;
        }
        else
        {
            // Collected at call time and excluding inactive children, so renderers added or
            // activated later need another SetOrder.
            Renderer[] rrs = GetComponentsInChildren<Renderer>();
            foreach (Renderer rr in rrs)
            {
                rr.sortingOrder = order;
            }
        }

    }
}
