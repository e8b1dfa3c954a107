using UnityEngine;

namespace Example
{
    /// <summary>Missing art is a blank placeholder: a sprite of the given size with no pixels drawn.</summary>
    public static class Art
    {
        public static Sprite Blank(string name, int w = 64, int h = 64)
        {
            Sprite sprite = Sprite.Create(new Texture2D(w, h, TextureFormat.DXT1, false), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
