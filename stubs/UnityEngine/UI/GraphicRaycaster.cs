// Stand-in for UnityEngine.UI.GraphicRaycaster: the canvas raycaster's settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's, no Raycast override tests graphics here.
    /// </summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        private bool m_IgnoreReversedGraphics = true;

        public bool ignoreReversedGraphics { get => m_IgnoreReversedGraphics; set => m_IgnoreReversedGraphics = value; }

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            m_IgnoreReversedGraphics = ((GraphicRaycaster)source).m_IgnoreReversedGraphics;
        }
    }
}
