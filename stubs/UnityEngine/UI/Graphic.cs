// Stand-in for UnityEngine.UI.Graphic/MaskableGraphic: colour and raycast target of a drawn UI element.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        /// <summary>
        /// Unlike Unity, setting the colour only stores it; nothing is marked for redraw.
        /// </summary>
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var s = (Graphic)source;
            m_Color = s.m_Color;
            m_RaycastTarget = s.m_RaycastTarget;
        }
    }

    public abstract class MaskableGraphic : Graphic { }
}
