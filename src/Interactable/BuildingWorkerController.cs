/*
 * Runs a building that takes several workers at once and shows one icon per worker slot, laid out
 * left to right. CallWorkerCount counts workers requested through AddWorkerTarget, and
 * ArrivedWorkersCount counts those that have reached the site. StartWorking and CancelInteraction
 * move both counters and fill or clear entries of the current state's RequiredWorkers list. The
 * WorkInProgress coroutine advances progress only while at least one worker is present, then fires
 * OnWorkEnd. A click on the building picks a slot from the cursor position and either calls
 * another worker or sends one away. OnStartObject has to run before Upgrade and Update, which
 * index the icon list it seeds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using game;

namespace Interactable
{
    public class BuildingWorkerController : WorkerController
    {
		/// <summary>
		/// The serialized value is the target slot count; at start it is reset to 1 and built back
		/// up one Upgrade at a time.
		/// </summary>
		[SerializeField] private int MaxWorkerCount = 1;
        [SerializeField] UnityEvent OnWorkEnd = new UnityEvent();

        List<SpriteRenderer> WorkersIcons = new List<SpriteRenderer>();

        int CallWorkerCount;

        Collider2D Collider2D;

        internal override void OnStartObject()
        {
            base.OnStartObject();
            // The icon found in the main image is the template that every later icon is cloned
            // from, and it stays at index 0.
            WorkersIcons.Add(self.mainImage.transform.Find("WorkerIcon").GetComponent<SpriteRenderer>());
            // Example: MaxWorkerCount 3 in the inspector gives two Upgrade calls and three icons.
            var upgrades = MaxWorkerCount;
            MaxWorkerCount = 1;
            while (upgrades > MaxWorkerCount)
                Upgrade();
            // Unity also calls Update every frame, so icon visibility keeps following the
            // counters; this call sets it right away.
            Update();
            Collider2D = GetComponent<Collider2D>();
        }

        internal override void AddBubbleInfo(BubbleInfo info)
        {
            base.AddBubbleInfo(info);
            // Only the first resource entry of needWorkers is overwritten, and it gets the slot
            // count.
            info.needWorkers[info.needWorkers.GetFirstResource()] = MaxWorkerCount;
        }

        public void Upgrade()
        {
            var newWorkerIcon = Instantiate(WorkersIcons[0], WorkersIcons[0].transform.parent);

            // The icon width in pixels divided by 100 gives the step in units, so a 64 pixel wide
            // icon sits 0.64 to the right of the previous one.
            var oneIconWidth = WorkersIcons[0].sprite.rect.width / 100;
            newWorkerIcon.transform.localPosition = WorkersIcons[WorkersIcons.Count - 1].transform.localPosition + new Vector3(oneIconWidth, 0);

            WorkersIcons.Add(newWorkerIcon);
            MaxWorkerCount++;
            Update();
        }

        internal override void CheckWorkerInteraction(EventInfo info)
        {
            // Once an earlier listener has failed the check, this one skips it, so no extra sound
            // or unreachable callback fires.
            if (!info.isAllTrue)
                return;

            var canGo2NextWorker = IsNextWorkerCanCame(true);
            info.isAllTrue &= canGo2NextWorker;

            if (!canGo2NextWorker)
                OnObjectUnreachable();
        }

        internal override void AddWorkerTarget(EventInfo info)
        {
            if (!info.isAllTrue)
                return;
            // The slot index is stored before the request so that the called worker takes the
            // offset of its own slot.
            base.workersOffsetIndex = CallWorkerCount;
            // RequiredWorkers is indexed by call order here, so it needs at least MaxWorkerCount
            // entries.
            CUnitController.Instance.AddWorkerTarget(this, self.CurrentState.RequiredWorkers[CallWorkerCount].workerType, true);
            CallWorkerCount++;
        }

        internal bool IsNextWorkerCanCame(bool isAlarm)
        {
            // Once every slot has been called, no further worker is requested.
            if (MaxWorkerCount <= CallWorkerCount)
                return false;
            var nextWorkerNeeded = self.CurrentState.RequiredWorkers[CallWorkerCount];
            var result = CUnitController.Instance.HeroCanCame(nextWorkerNeeded.workerType, self.PlacePos, isAlarm);
            if (!result)
                CLevelController.Instance.Bubble.BadClickSound();
            return result;
        }

        public void StartWorking()
        {
            ArrivedWorkersCount++;

            if (animator != null)
                animator.SetFloat("Speed", 1);

            // Only the first arrival starts the coroutine; later arrivals just raise the count
            // that it waits on.
            if (Work == null)
                StartWork();
        }


        public override void StartWorking(IUniversalWorker worker)
        {
            var requirements = self.CurrentState.RequiredWorkers;
            // The match is by worker type, not call order, so a worker takes the first empty
            // requirement of its type. A worker with no free matching slot is ignored and is not
            // counted as arrived.
            var first_worker_index = requirements.FindIndex(w => w.Worker == null && CommonIncludes.IsPeopleTypesEqual(w.workerType, worker.worker_type));
            if (first_worker_index < 0)
                return;

            var requirement = requirements[first_worker_index];
            requirement.Worker = worker;
            // The changed entry is written back into the list.
            requirements[first_worker_index] = requirement;


            worker.SetWorkAnimation(requirement.Animation, self.CurrentState.WorkTime);
            StartWorking();
        }

        public override void CancelInteraction()
        {
            var requirements = self.CurrentState.RequiredWorkers;
            if (ArrivedWorkersCount <= 0)
                return;

            ArrivedWorkersCount--;

            if (animator != null)
                animator.SetFloat("Speed", 0);

            // Cancelling releases both an arrival and a call. The worker released is the one in
            // the last filled requirement (requirements fill by worker type, not in order).
            CallWorkerCount--;

            var index = requirements.FindLastIndex(w => w.Worker != null);
            var requirement = requirements[index];
            // The worker is told to stop before its slot is cleared.
            requirement.Worker.StopWorking(this, false);
            requirement.Worker = null;
            requirements[index] = requirement;
        }

		public Animator animator { get; set; }

        protected override IEnumerator WorkInProgress()
        {
            var workTime = self.CurrentState.WorkTime;
            // t runs from 0 to 1 over WorkTime seconds; with WorkTime 4, each second adds 0.25.
            for (var t = 0f; t < 1.0f; )
            {
                // show progress bar with percentage t
                self.OnStateProgress.Invoke(new EventInfo { f = t });
                yield return null;
                // While nobody is on site the loop waits without adding time, so progress pauses
                // rather than resets.
                while (ArrivedWorkersCount <= 0)
                    yield return null;

                t += Time.deltaTime / workTime;
            }
            // Progress is reported as exactly 1 at the end, because the last step can overshoot.
            self.OnStateProgress.Invoke(new EventInfo { f = 1 });
            // Work is cleared before OnWorkEnd, so a listener or the next arrival can start new
            // work.
            Work = null;

            OnWorkEnd.Invoke();
        }

        void Update()
        {
            for (int i = 0; i < MaxWorkerCount; i++)
            {
                // Arrived slots get alpha 1, and called slots whose worker is still absent get
                // alpha 0.
                Color color = i < ArrivedWorkersCount ? new Color(.5f, .5f, .5f, 1) : new Color(.5f, .5f, .5f, 0);
                // Slots beyond the number of calls are hidden.
                WorkersIcons[i].enabled = i < CallWorkerCount;
                WorkersIcons[i].color = color;
            }
        }

        public void Click()
        {
            var mousePos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // The collider width is split into MaxWorkerCount equal sections, and sec is the
            // section under the cursor. With 3 slots over a collider from x 0 to 3, a click at 1.5
            // gives sec 1.
            var sec = Mathf.FloorToInt(MaxWorkerCount * (mousePos.x - Collider2D.bounds.min.x)/Collider2D.bounds.size.x);

            // With 2 workers arrived, a click on section 1 cancels the last worker, while a click
            // on section 2 calls another one.
            if (ArrivedWorkersCount > sec)
                CancelInteraction();
            else
                self.HandleInteraction();
        }

        public void HilightWorkers()
        {
            // The alarm is raised only when a worker is on site.
            if (ArrivedWorkersCount > 0)
                self.StartAlarm();
        }
    }
}
