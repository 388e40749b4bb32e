// Stand-in for UnityEngine.UI.RawImage: the texture it shows.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;

        /// <summary>
        /// Unlike Unity, setting marks nothing dirty.
        /// </summary>
        public Texture texture { get => m_Texture; set => m_Texture = value; }

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            m_Texture = ((RawImage)source).m_Texture;
        }
    }
}
