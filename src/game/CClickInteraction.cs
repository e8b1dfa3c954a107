/*
 * A mouse release on the object hands the interaction to the object, unless its interaction is
 * disabled.
 */
using UnityEngine;

namespace game
{
    public class CClickInteraction : CInteraction
    {
        private void OnMouseUp()
        {
            if (!interactableObject.InteractionDisabled)
            {
                interactableObject.HandleInteraction();
            }
        }
    }
}
