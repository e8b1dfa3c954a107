/*
 * Turns mouse input on an object's 2D collider into inspector-configured events, and fills and
 * shows the level's info bubble. Disabling the collider switches interaction off and also stops
 * Unity from sending mouse messages. OnStartObject must run first, because the handlers read that
 * collider.
 */
using UnityEngine;
using extension_methods;
using UnityEngine.Events;
using game;

namespace Interactable
{
    public class InteractionController : MonoBehaviour
    {
        private InteractableObject self;
        private Collider2D collider;
        public bool IsInteractionDisabled
        {
            get
            {
                return !collider.enabled;
            }
            set
            {
                collider.enabled = !value;
            }
        }

        [SerializeField]
        protected UnityEvent MouseEnterInteraction;
        [SerializeField]
        protected UnityEvent MouseLeftDownInteraction;
        [SerializeField]
        protected UnityEvent MouseRightDownInteraction;
        [SerializeField]
        protected UnityEvent MouseExitInteraction;

        internal void OnStartObject()
        {
            collider = GetComponent<Collider2D>();
            IsInteractionDisabled = false;

            self = GetComponent<InteractableObject>();
        }

        protected void OnMouseEnter()
        {
            if (IsInteractionDisabled)
            {
                return;
            }
            MouseEnterInteraction.Invoke();
        }
        public void OnMouseOver()
        {
            if (IsInteractionDisabled)
            {
                return;
            }

            // The left and right events fire on button release, not on press; this check runs
            // every frame while the pointer is over the collider.
            if (Input.GetMouseButtonUp(0))
            {
                MouseLeftDownInteraction.Invoke();
            }
            if (Input.GetMouseButtonUp(1))
            {
                MouseRightDownInteraction.Invoke();
            }
        }

        protected void OnMouseExit()
        {
            if (IsInteractionDisabled)
            {
                return;
            }
            MouseExitInteraction.Invoke();
        }

        public void ShowBubble()
        {
            // Listeners fill the blank info with title, position, workers, price and income before
            // it is shown.
            var info = new BubbleInfo();
            self.OnBubbleInfoUpdate.Invoke(info);
            CLevelController.Instance.Bubble.ShowBubble(info);
        }
        public void HideBubble()
        {
            CLevelController.Instance.Bubble.HideBubble();
        }
    }

    /// <summary>
    /// Storage class for passing arguments to events
    /// </summary>
    class EventInfo
    {
        /// <summary>
        /// Veto flag shared along a listener chain: it starts true, and a failing check sets it
        /// false so later checks skip.
        /// </summary>
        public bool isAllTrue = true;
        public bool isAllFalse = false;
        /// <summary>
        /// f carries work progress from 0 to 1; i carries the new state index.
        /// </summary>
        public float f;
        public int i;

        /// <summary>
        /// One shared instance: anything written to it is seen by every later user.
        /// </summary>
        internal static readonly EventInfo Empty = new EventInfo();
    }
}
