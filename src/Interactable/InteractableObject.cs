/*
 * Acts as the hub of an interactive level object: it owns the events its other components talk
 * through and wires them together. A click goes through HandleInteraction to OnHandleInteraction.
 * Its listeners check workers, pay the price, animate and dispatch workers, sharing one EventInfo
 * whose isAllTrue the checks can clear. State changes raised by the StateController are reported
 * to the level controller. OnLevelStart places the object on a waypoint and starts its components.
 */
using UnityEngine;
using System.Linq;
using CommonPlugins;
using UnityEngine.Events;
using game;

namespace Interactable
{
    public class InteractableObject : MonoBehaviour
    {
        /// <summary>
        /// Object Name
        /// </summary>
        public string Name;
        [SerializeField]
        private string nameTitle;
        /// <summary>
        /// Object Position
        /// </summary>
        public Point PlacePos;

        /// <summary>
        /// Call it from certain event regardless of interaction with the object
        /// </summary>
        [SerializeField]
        internal UnityEvent StartupInteraction = new UnityEvent();
        /// <summary>
        /// Weight this object adds to the level's danger; 0 also keeps it off its waypoint in
        /// OnLevelStart.
        /// </summary>
        [SerializeField]
        private int dangerWeight = 1;

        [System.Serializable]
        internal class BubbleInfoEvent : UnityEvent<BubbleInfo>
        {
        }

        [System.Serializable]
        internal class InteractableObjectEvent : UnityEvent<EventInfo>
        {
        }

        #region events
        [HideInInspector]
        internal BubbleInfoEvent OnBubbleInfoUpdate = new BubbleInfoEvent();

        [HideInInspector]
        internal InteractableObjectEvent OnHandleInteraction = new InteractableObjectEvent();

        [HideInInspector]
        internal InteractableObjectEvent OnResetObject = new InteractableObjectEvent();

        [HideInInspector]
        internal InteractableObjectEvent OnStateProgress = new InteractableObjectEvent();

        [HideInInspector]
        internal InteractableObjectEvent OnStateChange = new InteractableObjectEvent();

        [HideInInspector]
        internal InteractableObjectEvent BeforStateChange = new InteractableObjectEvent();

        [HideInInspector]
        internal InteractableObjectEvent OnObjectStagesComplete = new InteractableObjectEvent();
        #endregion

        #region object components
        internal HitImage mainImage;
        internal StateController stateController;
        internal WorkerController workerController;
        #endregion

        #region public parameters
        public string NameTitle
        {
            get
            {
                return nameTitle;
            }
            set
            {
                // The setter stores the text found for the given key, not the key itself.
                nameTitle = TextReplaceController.GetTextByKey(value);
            }
        }
        public bool IsWorkInProgress
        {
            get
            {
                return workerController.IsWorkInProgress;
            }
        }

        public int DangerWeight {
            get {
                // An object with no current state adds no danger, whatever the stored weight.
                return CurrentState == null ? 0 : dangerWeight;
            }
            set {
                dangerWeight = value;
                CLevelController.Instance.ChangeDanger();
            }
        }
        #endregion

        #region Screen management
        /// <summary>
        /// UI input processing
        /// </summary>
        public void HandleInteraction()
        {
            // Objects whose stages are all done ignore interaction.
            if (CurrentState == null)
            {
                return;
            }
            // A fresh EventInfo starts with isAllTrue true; each check listener may clear it to
            // stop the later ones.
            EventInfo info = new EventInfo();
            OnHandleInteraction.Invoke(info);
        }

        /// <summary>
        /// Reset object
        /// </summary>
        internal void ResetObject()
        {
            OnResetObject.Invoke(new EventInfo());
        }
        #endregion

        #region Setting/Getting Parameters
        internal State CurrentState
        {
            get
            {
                return stateController.CurrentState;
            }
        }
        public bool IsWorkTarget
        {
            get
            {
                return workerController.IsWorkTarget;
            }
        }

        public void StageProgress(float progress)
        {
            OnStateProgress.Invoke(new EventInfo { f = progress });
        }
        #endregion

        private void Awake()
        {
            mainImage = GetComponentInChildren<HitImage>();

            stateController = GetComponent<StateController>();
            workerController = GetComponent<WorkerController>();

            // The worker check runs first, so the price is not paid when heroes cannot reach the
            // object, and targets are added only after payment succeeded.
            OnHandleInteraction.AddListener(workerController.CheckWorkerInteraction);
            OnHandleInteraction.AddListener(stateController.CheckAndPayPrice);
            OnHandleInteraction.AddListener(mainImage.OnClickAnimation);
            OnHandleInteraction.AddListener(workerController.AddWorkerTarget);

            OnStateChange.AddListener(_ => { CLevelController.Instance.OnObjectStageChange(this); });
        }

        internal void StartAlarm()
        {
            mainImage.Highlight(Color.white);
            mainImage.JumpEffect();
        }

        /// <summary>
        /// Display object activation and its subsequent unlocking
        /// At level loading
        /// </summary>
        public void OnLevelStart()
        {
            gameObject.SetActive(true);
            PlacePos = CWaypoints.Instance.GetNearPoint(transform.position);

            // Uses the field, not DangerWeight, so registration does not depend on the current
            // state.
            if (dangerWeight != 0)
            {
                PlacePos.AddObject(this);
            }
            OnBubbleInfoUpdate.AddListener(AddBubbleInfo);

            // Components start in a fixed order, then the ObjectComponents on this object and on
            // its direct children only. Each call adds its listeners again.
            workerController.OnStartObject();
            stateController.OnStartObject();
            GetComponent<InteractionController>().OnStartObject();
            GetComponents<ObjectComponent>().ToList().ForEach(c => c.OnStartObject());
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponents<ObjectComponent>().ToList().ForEach(c => c.OnStartObject());
            }

            StartupInteraction.Invoke();
            OnObjectStagesComplete.AddListener(ChangeDanger);
        }

        private void AddBubbleInfo(BubbleInfo info)
        {
            info.title = nameTitle;
            info.position = mainImage.transform.position;
        }

        private void ChangeDanger(EventInfo info)
        {
            // Runs after the index has wrapped to CycleIndex, so a null state here means the
            // object has ended and the level is told to update danger.
            if (CurrentState == null && dangerWeight != 0)
            {
                CLevelController.Instance.ChangeDanger();
            }
        }
    }
}
