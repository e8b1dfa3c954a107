// Stand-in for the Unity engine: 2D colliders (Collider2D, BoxCollider2D, PolygonCollider2D) with their world bounds and point tests.
namespace UnityEngine
{
    // A plain Collider2D is a 1x1 box around its offset; BoxCollider2D sets the size, PolygonCollider2D the outline.
    public class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;

        public Vector2 offset { get => m_Offset; set => m_Offset = value; }

        // The shape in local space (without the offset).
        internal virtual Vector2[] LocalShape()
        {
            return new[] { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };
        }

        Vector2[] WorldShape()
        {
            Vector2[] s = LocalShape();
            Transform t = transform;
            for (int i = 0; i < s.Length; i++) s[i] = t.TransformPoint(s[i] + m_Offset);
            return s;
        }

        public Bounds bounds
        {
            get
            {
                if (!isActiveAndEnabled) return default(Bounds);
                Vector2[] s = WorldShape();
                Bounds b = new Bounds(new Vector3(s[0].x, s[0].y, transform.position.z), Vector3.zero);
                foreach (Vector2 p in s) b.Encapsulate(new Vector3(p.x, p.y, b.center.z));
                return b;
            }
        }

        // Even-odd test of the point against the world outline; a disabled collider overlaps nothing.
        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled) return false;
            Vector2[] s = WorldShape();
            bool inside = false;
            for (int i = 0, j = s.Length - 1; i < s.Length; j = i++)
            {
                if ((s[i].y > point.y) != (s[j].y > point.y)
                    && point.x < (s[j].x - s[i].x) * (point.y - s[i].y) / (s[j].y - s[i].y) + s[i].x)
                    inside = !inside;
            }
            return inside;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override Vector2[] LocalShape()
        {
            float x = m_Size.x / 2f, y = m_Size.y / 2f;
            return new[] { new Vector2(-x, -y), new Vector2(-x, y), new Vector2(x, y), new Vector2(x, -y) };
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points =
            { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };

        public Vector2[] points { get => (Vector2[])m_Points.Clone(); set => m_Points = (Vector2[])(value ?? new Vector2[0]).Clone(); }

        internal override Vector2[] LocalShape() => m_Points.Length > 0 ? (Vector2[])m_Points.Clone() : new[] { Vector2.zero };
    }
}
