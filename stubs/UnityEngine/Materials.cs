// Stand-in for the Unity engine: Shader property ids, Material and MaterialPropertyBlock (property stores), Mesh and MeshFilter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        // The same name always gives the same id.
        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id)) { id = s_Ids.Count + 1; s_Ids[name] = id; s_Names[id] = name; }
                return id;
            }
        }

        internal static string NameOf(int id) { lock (s_Ids) return s_Names.TryGetValue(id, out string name) ? name : id.ToString(); }
    }

    // The values a Material or a MaterialPropertyBlock holds, by property id.
    internal sealed class PropertyStore
    {
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        internal readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        internal readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        internal readonly Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();

        internal void Clear() { floats.Clear(); colors.Clear(); textures.Clear(); offsets.Clear(); }

        // The values held (by a property block or a material), as "name=value".
        internal string[] Describe()
        {
            List<string> list = new List<string>();
            foreach (var kv in floats) list.Add(Shader.NameOf(kv.Key) + "=" + kv.Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
            foreach (var kv in colors) list.Add(Shader.NameOf(kv.Key) + "=" + kv.Value);
            foreach (var kv in textures) list.Add(Shader.NameOf(kv.Key) + "=" + (kv.Value != null ? kv.Value.name : "none"));
            foreach (var kv in offsets) list.Add(Shader.NameOf(kv.Key) + " offset=" + kv.Value);
            return list.ToArray();
        }

        internal void CopyFrom(PropertyStore o)
        {
            Clear();
            foreach (var kv in o.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in o.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in o.textures) textures[kv.Key] = kv.Value;
            foreach (var kv in o.offsets) offsets[kv.Key] = kv.Value;
        }
    }

    public class Material : Object
    {
        internal readonly PropertyStore m_Props = new PropertyStore();

        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Props.CopyFrom(source.m_Props);
        }

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => m_Props.floats.TryGetValue(nameID, out float v) ? v : 0f;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) { m_Props.floats[nameID] = value; }

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => m_Props.colors.TryGetValue(nameID, out Color v) ? v : Color.white;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) { m_Props.colors[nameID] = value; }

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => m_Props.textures.TryGetValue(nameID, out Texture v) ? v : null;
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) { m_Props.textures[nameID] = value; }

        public void SetTextureOffset(string name, Vector2 value) { m_Props.offsets[Shader.PropertyToID(name)] = value; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyStore m_Props = new PropertyStore();

        public void SetFloat(int nameID, float value) { m_Props.floats[nameID] = value; }
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) { m_Props.colors[nameID] = value; }
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public Color GetColor(int nameID) => m_Props.colors.TryGetValue(nameID, out Color v) ? v : default(Color);
        public void SetTexture(int nameID, Texture value) { m_Props.textures[nameID] = value; }
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];

        public Mesh() { }

        /// <summary>
        /// Unity logs an error when a new vertex array is too short for the indices in triangles,
        /// but this stub takes an array of any length.
        /// </summary>
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        /// <summary>
        /// This stub keeps normals and uv arrays of any length, while Unity logs an error when
        /// either length differs from the vertex count.
        /// </summary>
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])(value ?? new Vector2[0]).Clone(); }

        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            set
            {
                int[] t = value ?? new int[0];
                foreach (int i in t)
                    if (i < 0 || i >= m_Vertices.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
                m_Triangles = (int[])t.Clone();
                RecalculateBounds();
            }
        }

        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default(Bounds); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        // Per-vertex normals: the normalized sum of the normals of the triangles around each vertex.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]).normalized;
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        /// <summary>
        /// This stub offers only sharedMesh, while Unity's MeshFilter also has mesh, which gives
        /// the filter its own copy of the shared mesh.
        /// </summary>
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
    }
}
