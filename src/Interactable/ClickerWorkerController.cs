/*
 * Drives an object's work by player clicks instead of workers: the worker hooks do nothing, and
 * CheckWorkerInteraction always fails the check. The first click of a cycle pays the state price
 * and blocks the bubble. Each click advances progress by one step, and the final click resets the
 * count and hands over to TryStartTimeWork.
 */
using game;
using UnityEngine;

namespace Interactable
{
    public class ClickerWorkerController : WorkerController
    {
        protected int clickLeft;
        protected ParticleSystem ClickFX;

        int ClickCount;

        internal override void OnStartObject()
        {
            base.OnStartObject();
            ClickFX = transform.Find("ClickFX").GetComponent<ParticleSystem>();
        }

        internal override void AddBubbleInfo(BubbleInfo info)
        {
            base.AddBubbleInfo(info);
        }

        internal override void CheckWorkerInteraction(EventInfo info)
        {
            // Forcing false stops any worker from being called to this object.
            info.isAllTrue = false;
        }

        internal override void AddWorkerTarget(EventInfo info) { }

        public override void StartWorking(IUniversalWorker worker)
        {
        }

        public override void CancelInteraction()
        {
        }

        public void OnClick()
        {
            // Clicks are ignored when there is no state or when the price has a special
            // requirement.
            if (self.CurrentState == null || self.CurrentState.Price.SpecialRequirementsSprite != null)
                return;

            if (ClickCount == 0)
            {
                // If the price cannot be paid, the click is dropped and the count stays at 0.
                if (!CLevelController.Instance.PayPrice(self.CurrentState.Price.Resources))
                {
                    return;
                }

                self.OnBubbleInfoUpdate.AddListener(BlockBubble);
            }


            ClickCount++;

            // Progress needs WorkTime + 1 clicks; with WorkTime 4, the fifth click reaches 1.
            var t = ClickCount / (self.CurrentState.WorkTime + 1);
            if (t >= 1)
            {
                t = 1;
                // The count is reset so that the next click starts a new paid cycle.
                ClickCount = 0;
            }

            self.OnStateProgress.Invoke(new EventInfo { f = t });

            PlayClickFX();

            if (t >= 1)
                TryStartTimeWork();
        }

        protected virtual void BlockBubble(BubbleInfo Info)
        {
            // A very large deltaTime is written into the bubble info.
            Info.deltaTime = 100000f;
        }

        protected void PlayClickFX()
        {
            ClickFX.Play();
        }

        public override Vector3 GetWorkersOffset()
        {
            return Vector3.zero;
        }
    }
}
