// Stand-in for the Unity engine: Renderer, MeshRenderer, SpriteRenderer and SpriteMask (nothing is drawn; they keep what they would draw).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        bool m_Owned;
        internal readonly PropertyStore m_Block = new PropertyStore();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Material sharedMaterial { get => m_Material; set { m_Material = value; m_Owned = false; } }

        // The first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_Owned)
                {
                    m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material((Shader)null) { name = "Default-Material (Instance)" };
                    m_Owned = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_Owned = true; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) { properties.m_Props.CopyFrom(m_Block); }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) m_Block.Clear(); else m_Block.CopyFrom(properties.m_Props);
        }
    }

    // Draws the mesh of the MeshFilter beside it.
    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;
        [SerializeField] Vector2 m_Size = Vector2.one;

        // Setting a sprite makes size the sprite's size in world units.
        public Sprite sprite
        {
            get => m_Sprite;
            set { m_Sprite = value; if (value != null) m_Size = value.bounds.size; }
        }

        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
    }

    public sealed class SpriteMask : Renderer
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }
}
