// Stand-in for the Unity engine: Resources.Load from the project's Resources/ folder, and TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                // A UTF-8 byte order mark is not part of the text.
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes => (byte[])m_Bytes.Clone();
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] s_TextExt = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg" };

        // path is relative to Resources/ and has no extension; nothing there (or of that kind) gives null.
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only the one Resources folder under Host.ProjectRoot is searched, while Unity merges
            // every folder named Resources in the project.
            string root = Path.Combine(Host.ProjectRoot ?? "", "Resources", path ?? "");
            string assetName = Path.GetFileName(path ?? "");
            bool image = systemTypeInstance.IsAssignableFrom(typeof(Sprite)) || systemTypeInstance.IsAssignableFrom(typeof(Texture2D));
            bool sprite = systemTypeInstance.IsAssignableFrom(typeof(Sprite));
            if (image)
                foreach (string ext in s_ImageExt)
                {
                    string file = root + ext;
                    if (!File.Exists(file)) continue;
                    if (!ImageConversion.ReadSize(File.ReadAllBytes(file), out int w, out int h, out bool jpeg)) continue;
                    Texture2D tex = new Texture2D(w, h, jpeg ? TextureFormat.RGB24 : TextureFormat.RGBA32, true) { name = assetName };
                    if (!sprite) return tex;
                    // The sprite always gets a centred pivot and 100 pixels per unit, where Unity
                    // takes these from the asset's import settings.
                    Sprite s = Sprite.Create(tex, new Rect(0f, 0f, w, h), new Vector2(0.5f, 0.5f), 100f);
                    s.name = assetName;
                    return s;
                }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in s_TextExt)
                {
                    string file = root + ext;
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = assetName };
                }
            return null;
        }

        // Nothing is cached: an asset loaded again is read again.
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
