/*
 * On a mouse release, and only while the interactable object's interaction is enabled, this takes
 * the object's first numberOfChoices stages.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class CChoiceInteraction : CInteraction
    {
        public int numberOfChoices = 3;
        private void OnMouseUp()
        {
            if (!interactableObject.InteractionDisabled)
            {
                IEnumerable<Stage> top_stages = interactableObject.Stages.Take(numberOfChoices);
            }
        }
    }
}
