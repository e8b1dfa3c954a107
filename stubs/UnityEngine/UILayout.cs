// Stand-in for the Unity engine: ScrollRect (UnityEngine.UI) and CanvasGroup (UnityEngine) as plain state.

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        Vector2 m_Velocity;

        public float scrollSensitivity { get => m_ScrollSensitivity; set => m_ScrollSensitivity = value; }
        /// <summary>
        /// Plain state here; Unity's ScrollRect changes and decays velocity itself while scrolling.
        /// </summary>
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
    }
}
