// Stand-in for the Unity engine: Texture, Texture2D, Sprite and ImageConversion (sizes read from PNG/JPEG headers; no pixels are decoded).
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public sealed class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
        }

        // What LoadImage does: the texture takes the image's size; a decoded image is RGBA32 (RGB24 for JPEG).
        internal void Reinitialize(int width, int height, TextureFormat textureFormat)
        {
            bool mips = mipmapCount > 1;
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            mipmapCount = mips ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);

        /// <summary>
        /// markNonReadable is ignored here; in Unity, true drops the CPU copy so the texture can no
        /// longer be read from script.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (tex == null) throw new NullReferenceException("tex");
            // Data that is not a PNG or JPEG leaves the texture unchanged here, while Unity
            // replaces it with a small red question-mark image before returning false.
            if (!ReadSize(data, out int w, out int h, out bool jpeg)) return false;
            tex.Reinitialize(w, h, jpeg ? TextureFormat.RGB24 : TextureFormat.RGBA32);
            return true;
        }

        // Width and height from a PNG (IHDR) or JPEG (SOFn) header.
        internal static bool ReadSize(byte[] d, out int width, out int height, out bool jpeg)
        {
            width = height = 0;
            jpeg = false;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return width > 0 && height > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                jpeg = true;
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte m = d[i + 1];
                    if (m == 0xFF) { i++; continue; }
                    if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        height = (d[i + 5] << 8) | d[i + 6];
                        width = (d[i + 7] << 8) | d[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;
        float m_PixelsPerUnit;
        Vector2[] m_Vertices;
        ushort[] m_Triangles;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        // pivot is relative to the rect (0..1); Sprite.pivot answers it in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) return null;
            Sprite s = new Sprite { m_Texture = texture, m_Rect = rect, m_PixelsPerUnit = pixelsPerUnit };
            s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            // The starting mesh is always the full rect as two triangles, while Unity's
            // Sprite.Create defaults to a tight mesh traced from the texture's alpha, so Unity's
            // vertices and triangles can differ.
            s.m_Vertices = new[] { new Vector2(0f, 0f), new Vector2(0f, rect.height), new Vector2(rect.width, rect.height), new Vector2(rect.width, 0f) };
            s.m_Triangles = new ushort[] { 0, 1, 2, 2, 3, 0 };
            return s;
        }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PixelsPerUnit;

        // Local bounds in world units, around the pivot.
        public Bounds bounds => new Bounds(
            new Vector3((m_Rect.width / 2f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height / 2f - m_Pivot.y) / m_PixelsPerUnit, 0f),
            new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f));

        // Mesh vertices in world units relative to the pivot, as Unity answers them.
        public Vector2[] vertices
        {
            get
            {
                Vector2[] v = new Vector2[m_Vertices.Length];
                for (int i = 0; i < v.Length; i++) v[i] = (m_Vertices[i] - m_Pivot) / m_PixelsPerUnit;
                return v;
            }
        }

        public ushort[] triangles => (ushort[])m_Triangles.Clone();

        // vertices are in pixels, relative to the rect's corner.
        public void OverrideGeometry(Vector2[] vertices, ushort[] triangles)
        {
            if (vertices == null || triangles == null) throw new ArgumentNullException(vertices == null ? "vertices" : "triangles");
            if (triangles.Length % 3 != 0) throw new ArgumentException("The number of triangle indices must be a multiple of 3.");
            foreach (ushort t in triangles)
                if (t >= vertices.Length) throw new ArgumentException("Triangle index " + t + " is out of the vertex range.");
            m_Vertices = (Vector2[])vertices.Clone();
            m_Triangles = (ushort[])triangles.Clone();
        }
    }
}
