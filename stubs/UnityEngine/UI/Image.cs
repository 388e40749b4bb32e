// Stand-in for UnityEngine.UI.Image: the sprite it shows and its fill amount.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        // The sprite shown: the override when set, else sprite.
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set => m_OverrideSprite = value; }

        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var s = (Image)source;
            m_Sprite = s.m_Sprite;
            m_OverrideSprite = s.m_OverrideSprite;
            m_FillAmount = s.m_FillAmount;
        }
    }
}
