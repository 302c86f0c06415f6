// Stand-in for UnityEngine.UI's graphics (Graphic, MaskableGraphic, Text, Image, RawImage): they keep their values and draw nothing.
namespace UnityEngine.UI
{
    /// <summary>Base of every UI graphic: colour, material and whether it takes pointer hits.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get; set; }
        /// <summary>False: pointer events pass through this graphic.</summary>
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    /// <summary>Graphic that a Mask may clip.</summary>
    public abstract class MaskableGraphic : Graphic { }

    /// <summary>A text label.</summary>
    public class Text : MaskableGraphic
    {
        private string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        protected internal override string ShownValue { get { return m_Text; } }
    }

    /// <summary>Shows a sprite, possibly partly filled.</summary>
    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        /// <summary>Sizes the rect to the sprite's texture.</summary>
        public void SetNativeSize()
        {
            if (sprite != null && sprite.texture != null) rectTransform.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }
        protected internal override string ShownValue { get { return sprite != null ? sprite.name : null; } }
    }

    /// <summary>Shows a texture.</summary>
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        /// <summary>Sizes the rect to the texture.</summary>
        public void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
        protected internal override string ShownValue { get { return texture != null ? texture.name : null; } }
    }
}
