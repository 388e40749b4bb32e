// Stand-in for UnityEngine.UI.Selectable: base of the controls, with interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>
        /// Unlike Unity, parent CanvasGroups are not consulted here.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            m_Interactable = ((Selectable)source).m_Interactable;
        }
    }
}
