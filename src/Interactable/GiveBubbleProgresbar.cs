/*
 * Shows another object's work progress in this object's bubble, once that object has reported any.
 */
using game;
using UnityEngine;

namespace Interactable
{
    public class GiveBubbleProgresbar : ObjectComponent
    {
        [SerializeField] InteractableObject targetObject;
        InteractableObject self;
        /// <summary>
        /// -1 means no progress has been received yet, and in that case the bubble is left
        /// unchanged.
        /// </summary>
        float progres = -1;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.OnBubbleInfoUpdate.AddListener(OnBubbleInfoUpdate);
            targetObject.OnStateProgress.AddListener(i => progres = i.f);
        }

        void OnBubbleInfoUpdate(BubbleInfo info)
        {
            if (progres >= 0)
                info.getLoad = () => progres;
        }
    }
}
