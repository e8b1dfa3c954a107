/*
 * Limits how many times an object's stages can complete, using Count as the remaining budget and
 * swapping the holder sprite to match.
 */
using UnityEngine;
using UnityEngine.Events;
using game;

namespace Interactable
{
    public class CycleLimiter : ObjectComponent
    {
        private InteractableObject self;

        private CImageHolder Holder;

        [SerializeField] private int Count = 1;
        [SerializeField] private UnityEvent OnLimitReach = new UnityEvent();

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            Holder = GetComponentInChildren<CImageHolder>();
            // This call at start uses up one unit of Count. With Count 1, the sprite shows 1,
            // Count drops to 0 and the cycle index becomes -1; the next completion then invokes
            // OnLimitReach.
            OnObjectStagesComplete(null);
            self.OnObjectStagesComplete.AddListener(OnObjectStagesComplete);
        }

        void OnObjectStagesComplete(EventInfo info)
        {
            // The sprite is chosen from the value before the decrement.
            if (Holder)
                Holder.SetSpriteBy(Count);
            Count--;
            if (Count == 0)
                GetComponent<StateController>().CycleIndex = -1;
            if (Count < 0)
                OnLimitReach.Invoke();
        }
    }
}
