/*
 * Manages the heroes an object needs for its current state. It checks they can reach the object,
 * requests them from the unit controller and fills one slot per arriving hero. Once every slot is
 * filled, it runs the timed work that drives the state's progress. A check mark child shows the
 * object is waiting for workers, and Work holds the running work coroutine. When work ends, the
 * slots are released before the final progress tick advances the state, and a following
 * time-driven state starts by itself.
 */
using UnityEngine;
using extension_methods;
using System.Collections;
using System.Linq;

namespace Interactable
{
    public class WorkerController : MonoBehaviour
    {
        protected InteractableObject self;

        /// <summary>
        /// Set when work starts and cleared when it ends; IsWorkInProgress reads it.
        /// </summary>
        protected Coroutine Work;

        protected GameObject CheckMarker;

        /// <summary>
        /// Number of filled required-worker slots in the current state.
        /// </summary>
        protected int ArrivedWorkersCount;
        public game.Point PlacePos
        {
            get
            {
                return self.PlacePos;
            }
        }
        public bool IsWorkInProgress
        {
            get
            {
                return Work != null;
            }
        }

        public bool IsWorkTarget
        {
            get
            {
                return CheckMarker.activeSelf;
            }
            private set
            {
                CheckMarker.SetActive(value);
            }
        }

        internal virtual void OnStartObject()
        {
            self = GetComponent<InteractableObject>();

            self.OnResetObject.AddListener(ResetArrivedWorkers);
            self.OnBubbleInfoUpdate.AddListener(AddBubbleInfo);

            CheckMarker = Instantiate(game.CLevelController.Instance.defaultCheckMark, self.transform);
            // Placed one unit toward negative z from the main image. The x scale is multiplied by
            // the sign of the world x scale, so a mirrored object does not flip the mark.
            CheckMarker.transform.position = self.mainImage.transform.position + Vector3.back;
            Vector3 scale = CheckMarker.transform.localScale;
            scale.Scale(new Vector3(Mathf.Sign(CheckMarker.transform.lossyScale.x),1f,1f));
            CheckMarker.transform.localScale = scale;
            CheckMarker.SetActive(false);
        }

        internal virtual void AddBubbleInfo(game.BubbleInfo info)
        {
            if (self.CurrentState == null)
            {
                return;
            }

            var workers_required = new game.ResourceList();
            var workers_missing = new game.ResourceList();

            foreach (var worker in self.CurrentState.RequiredWorkers.GroupBy(w => (int)w.workerType, (t, w_s) => new ct<int, int>(t, w_s.Count())))
            {
                var heroes_count = game.CUnitController.Instance.HeroesCounts((game.E_PEOPLE_TYPE)worker.type);
                // Positive when enough heroes exist, negative otherwise: 3 heroes of a type needed
                // with 2 available gives -3 in the required list and 1 in the deficit list.
                int signed_count = worker.count * (worker.count <= heroes_count ? 1 : -1);

                if (worker.count > heroes_count)
                {
                    workers_missing.Add(game.CLevelController.Instance.Bubble.PeopleTypeToSprite[worker.type], worker.count - heroes_count);
                }

                workers_required.Add(game.CLevelController.Instance.Bubble.PeopleTypeToSprite[worker.type], signed_count);
            }

            info.needWorkers = workers_required;
            info.needWorkersDeficit = workers_missing;
        }

        internal int arrivedWorkersCount
        {
            get
            {
                return ArrivedWorkersCount;
            }
        }

        /// <summary>
        /// Check if the object can interact
        /// </summary>
        internal virtual void CheckWorkerInteraction(EventInfo info)
        {
            if (!info.isAllTrue)
            {
                return;
            }
            // Refuses an object that is already waiting for or doing work, or whose heroes cannot
            // all reach it.
            var condition = !IsWorkTarget && !IsWorkInProgress;
            condition &= IsAllWorkerCanCame(true);
            info.isAllTrue &= condition;
            if (!condition)
            {
                OnObjectUnreachable();
            }
        }
        /// <summary>
        /// Add object as a worker target
        /// </summary>
        /// <param name="info"></param>
        internal virtual void AddWorkerTarget(EventInfo info)
        {
            if (!info.isAllTrue)
            {
                return;
            }

            game.CLevelController.Instance.Bubble.ClickSound();

            IsWorkTarget = true;
            if (self.CurrentState.RequiredWorkers.Count <= 0)
            {
                Work = StartCoroutine(WorkInProgress());
            }
            // ToList iterates a copy, because StartWorking writes slots back into the list, which
            // would break a live enumeration.
            foreach (var r in self.CurrentState.RequiredWorkers.ToList())
            {
                // One request per required worker, so duplicate types ask for several heroes; the
                // time slot, which no walking worker fills, takes the time worker at once.
                if (r.workerType == game.E_PEOPLE_TYPE.E_TIME)
                    StartWorking(game.UniversalWorkerTime.instance);
                else
                    game.CUnitController.Instance.AddWorkerTarget(this, r.workerType);
            }
        }

        /// <summary>
        /// Check if all workers required for interaction can reach the object
        /// </summary>
        internal bool IsAllWorkerCanCame(bool isAlarm)
        {
            var workers = self.CurrentState.RequiredWorkers;
            var workers_types = new System.Collections.Generic.List<game.E_PEOPLE_TYPE>(workers.Count);
            foreach (var w in workers)
            {
                workers_types.Add(w.workerType);
            }
            bool result = game.CUnitController.Instance.HeroesCanCame(workers_types, self.PlacePos, isAlarm);

            // play sound in case click is unreachable
            if (!result)
            {
                game.CLevelController.Instance.Bubble.BadClickSound();
            }

            return result;
        }
        /// <summary>
        /// If the object is unreachable
        /// </summary>
        protected void OnObjectUnreachable()
        {
            game.CLevelController.Instance.Bubble.BadClickSound();
            game.CLevelController.Instance.Bubble.ShowDeficit();
        }
        /// <summary>
        /// Start object automatically (without workers)
        /// </summary>
        public void StartWork()
        {
            Work = StartCoroutine(WorkInProgress());
        }

        /// <summary>
        /// Add worker to object
        /// </summary>
        /// <param name="worker"></param>
        public virtual void StartWorking(game.IUniversalWorker worker)
        {
            var workers = self.CurrentState.RequiredWorkers;
            // Takes the first empty slot whose type matches; an arrival with no free slot of its
            // type is ignored.
            int index = workers.FindIndex(w => w.Worker == null && game.CommonIncludes.IsPeopleTypesEqual(w.workerType, worker.worker_type));
            if (index < 0)
            {
                return;
            }
            var wr = workers[index];
            wr.Worker = worker;
            // The slot is read, changed and written back, which keeps the change even if the
            // element is a value type.
            workers[index] = wr;
            ArrivedWorkersCount++;

            // Work starts only when every slot is filled: with 2 slots, the second arrival starts
            // it.
            if (ArrivedWorkersCount >= workers.Count)
            {
                workers.ForEach(w => w.Worker.SetWorkAnimation(w.Animation, self.CurrentState.WorkTime));

                Work = StartCoroutine(WorkInProgress());
            }
        }
        /// <summary>
        /// Stop the object's work if it is required (before the worker get's there)
        /// </summary>
        public virtual void CancelInteraction()
        {
            // Only a pending request can be cancelled; once work runs, nothing is refunded.
            if (!IsWorkTarget || IsWorkInProgress)
            {
                return;
            }
            self.stateController.CancelInteraction();
            game.CUnitController.Instance.RemoveWorkerTarget(this);
            ResetArrivedWorkers(new EventInfo());
        }
        /// <summary>
        /// Object task
        /// </summary>
        protected virtual IEnumerator WorkInProgress()
        {
            IsWorkTarget = false;
            float workTime = self.CurrentState.WorkTime;

            // t grows by deltaTime / workTime each frame, so it reaches 1 after about workTime
            // seconds; at 2 seconds and 60 frames per second that is about 120 ticks. The first
            // tick reports 0.
            for (float t = 0; t < 1f; t += Time.deltaTime / workTime)
            {
                self.OnStateProgress.Invoke(new EventInfo() { f = t });
                yield return null;
            }
            // Slots are released while CurrentState is still the finished state; the tick of 1
            // after it makes the StateController move to the next state.
            ResetArrivedWorkers(EventInfo.Empty);
            self.OnStateProgress.Invoke(new EventInfo() { f = 1f });
            Work = null;

            // Runs after Work is cleared and checks the new state.
            TryStartTimeWork();
        }

        protected void TryStartTimeWork()
        {
            if (self.CurrentState != null && self.CurrentState.RequiredWorkers.Count > 0)
            {
                // Only the first slot decides whether the state is time-driven.
                if (self.CurrentState.RequiredWorkers[0].workerType == game.E_PEOPLE_TYPE.E_TIME)
                {
                    Work = StartCoroutine(WorkInProgress());
                }
            }
        }

        private void ResetArrivedWorkers(EventInfo info)
        {
            IsWorkTarget = false;
            var workers = self.CurrentState.RequiredWorkers;
            // Slots fill by worker type, not in order, so every slot is checked.
            for (int i = 0; i < workers.Count; i++)
            {
                var wr = workers[i];
                if (wr.Worker == null)
                    continue;
                wr.Worker.StopWorking(this);
                wr.Worker = null;
                workers[i] = wr;
            }
            ArrivedWorkersCount = 0;
            // Zeroing this makes the next offsets start again from 0.
            workersOffsetIndex = 0;
        }

        protected int workersOffsetIndex;
        public virtual Vector3 GetWorkersOffset()
        {
            workersOffsetIndex += 1;
            // Integer halving gives offsets that alternate sides: calls 1 to 5 give 0, -0.5, 0.5,
            // -1, 1, and Vector3.left turns these into x shifts of 0, 0.5, -0.5, 1, -1.
            float Offset = workersOffsetIndex / 2 * (workersOffsetIndex % 2 - 0.5f);
            return Vector3.left * Offset;
        }
    }
}
