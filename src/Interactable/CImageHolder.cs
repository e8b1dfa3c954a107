using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// Shows one sprite of its list on the SpriteRenderer of its object.
    /// </summary>
    public class CImageHolder : MonoBehaviour
    {
        public List<Sprite> sprites = new List<Sprite>();

        private int index;

        /// <summary>
        /// An index past either end shows the first or the last sprite.
        /// </summary>
        public void SetSpriteBy(int i)
        {
            index = Mathf.Clamp(i, 0, sprites.Count - 1);
            GetComponent<SpriteRenderer>().sprite = sprites[index];
        }

        public void NextSprite()
        {
            SetSpriteBy(index + 1);
        }
    }
}
