using UnityEngine;

namespace Example
{
    /// <summary>Missing art is a blank placeholder: a sprite of the given size with no pixels drawn, a silent clip.</summary>
    public static class Art
    {
        public static Sprite Blank(string name, int w = 64, int h = 64)
        {
            Sprite sprite = Sprite.Create(new Texture2D(w, h, TextureFormat.DXT1, false), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        public static AudioClip Clip(string name, float seconds = 1)
        {
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }
    }
}
