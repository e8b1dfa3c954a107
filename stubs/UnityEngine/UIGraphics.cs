// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, Text); plain state, nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        // The rect takes the sprite's size in pixels (at 100 reference pixels per unit).
        public void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (m_Sprite == null || rt == null) return;
            rt.sizeDelta = m_Sprite.rect.size * (100f / m_Sprite.pixelsPerUnit);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] float m_LineSpacing = 1f;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
    }
}
