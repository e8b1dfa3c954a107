/*
 * Fills an object's bubble with its income sprite and a pair of texts, now and after, taken from
 * Texts at Index and Index + 1.
 */
using UnityEngine;
using game;

namespace Interactable
{
    public class GiveBubble : ObjectComponent
    {
        [SerializeField] private Sprite BuildingIncom;
        [SerializeField] private string[] Texts = new[] {string.Empty, string.Empty};
        private int Index;

        private InteractableObject self;

        public void IndexUpdate(int inc)
        {
            // Index is clamped to 0..Length-2 so that Texts[Index + 1] exists, which means Texts
            // needs at least two entries. With four texts, Index 2 plus 1 is pulled back to 2.
            Index += inc;
            if (Index < 0)
                Index = 0;
            else if (Index >= Texts.Length - 1)
                Index = Texts.Length - 2;
        }

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.OnBubbleInfoUpdate.AddListener(OnBubbleInfoUpdate);
        }

        void OnBubbleInfoUpdate(BubbleInfo info)
        {
            info.buildingIncom = BuildingIncom;
            info.nowText = Texts[Index];
            info.afterText = Texts[Index + 1];
        }
    }
}
