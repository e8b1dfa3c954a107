/*
 * Blocks an object's current stage behind a requirement sprite, which makes the price check fail,
 * and shows its Stop child until the object is freed.
 */
using UnityEngine;

namespace Interactable
{
    public class WaterNeed : ObjectComponent
    {
        private InteractableObject self;

        public override void OnStartObject()
        {
        }

        public void BlockObject(Sprite BlockSprite)
        {
            self = GetComponent<InteractableObject>();
            self.CurrentState.Price.SpecialRequirementsSprite = BlockSprite;
            transform.Find("Stop").gameObject.SetActive(true);
        }

        public void FreeObject()
        {
            // Relies on self being set by BlockObject, so BlockObject must run first.
            self.CurrentState.Price.SpecialRequirementsSprite = null;
            transform.Find("Stop").gameObject.SetActive(false);
        }
    }
}
