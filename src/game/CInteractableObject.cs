using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    /// <summary>
    /// Older clickable object of a level, stepped through its list of Stage: a click pays the
    /// current stage's price, its work runs for WorkTime, then it gives its income and the next
    /// stage becomes current.
    /// </summary>
    public class CInteractableObject : MonoBehaviour
    {
        [System.Serializable]
        public class BubbleInfoEvent : UnityEvent<BubbleInfo>
        {
        }

        public List<Stage> stages = new List<Stage>();
        /// <summary>
        /// Index into stages; past the last stage there is no current stage.
        /// </summary>
        public int currentStageIndex;
        public Point PlacePos;

        /// <summary>
        /// Listeners fill a bubble's info in place before it is shown.
        /// </summary>
        [HideInInspector]
        public BubbleInfoEvent OnBubbleInfoUpdate = new BubbleInfoEvent();

        /// <summary>
        /// True from a successful click until the stage's work ends.
        /// </summary>
        [HideInInspector]
        public bool isWorkTarget;

        protected Transform mainImage;
        protected CInteractableObject res;

        public List<Stage> Stages
        {
            get
            {
                return stages;
            }
        }

        public Stage CurrentStage
        {
            get
            {
                return (currentStageIndex >= 0 && currentStageIndex < stages.Count) ? stages[currentStageIndex] : null;
            }
        }

        /// <summary>
        /// Clicks are not taken while the object works.
        /// </summary>
        public bool InteractionDisabled
        {
            get
            {
                return isWorkTarget;
            }
        }

        protected void Awake()
        {
            mainImage = GetComponentInChildren<SpriteRenderer>().transform;
        }

        /// <summary>
        /// Shows the object and snaps it to the nearest waypoint, which is its position for the
        /// workers.
        /// </summary>
        public virtual void OnLevelStart()
        {
            gameObject.SetActive(true);
            PlacePos = CWaypoints.Instance.GetNearPoint(transform.position);
        }

        /// <summary>
        /// The workers must be able to reach the object and the price is paid, then the work
        /// starts.
        /// </summary>
        public void HandleInteraction()
        {
            Stage stage = CurrentStage;
            if (stage == null || isWorkTarget)
            {
                return;
            }
            CBubble bubble = CLevelController.Instance.Bubble;

            List<E_PEOPLE_TYPE> workers_types = stage.RequiredWorkers.Select(w => w.workerType).ToList();
            if (!CUnitController.Instance.HeroesCanCame(workers_types, PlacePos, true))
            {
                bubble.BadClickSound();
                return;
            }
            // A stage with a special requirement is not started by a click, as in StateController.
            if (stage.Price.SpecialRequirementsSprite || !CLevelController.Instance.PayPrice(stage.Price.Resources))
            {
                bubble.NeedResourcesSound();
                return;
            }

            bubble.ClickSound();
            isWorkTarget = true;
            StartCoroutine(WorkInProgress(stage));
        }

        /// <summary>
        /// Progress goes to the stage's StartInteraction each frame, then its income is given and
        /// the object moves to its next stage.
        /// </summary>
        private IEnumerator WorkInProgress(Stage stage)
        {
            for (float t = 0; t < 1f; t += Time.deltaTime / stage.WorkTime)
            {
                stage.interaction.StartInteraction.Invoke(t);
                yield return null;
            }
            stage.interaction.StartInteraction.Invoke(1f);
            stage.interaction.EndInteraction.Invoke();

            CLevelController.Instance.AddHiddenResources(stage.Incom.Resources);
            CLevelController.Instance.AddResource(CLevelController.Instance.UseAllIncomeResourcesBonus(stage.Incom.Resources), transform.position);

            isWorkTarget = false;
            MoveToNextStage(1);
        }

        public virtual void MoveToNextStage(int inc)
        {
            currentStageIndex += inc;
            if (currentStageIndex >= stages.Count)
            {
                OnObjectStagesComplete();
            }
        }

        /// <summary>
        /// Called once the last stage is done; the object then has no current stage unless an
        /// override starts it again.
        /// </summary>
        protected virtual void OnObjectStagesComplete()
        {
        }
    }
}
