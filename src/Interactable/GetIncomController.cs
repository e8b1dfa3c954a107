/*
 * Makes a spawned drop hand its income to the level. After LiveTime seconds it triggers its own
 * interaction, and when its state then changes, whether from that or from an earlier interaction,
 * the income is added at the drop's position.
 */
using UnityEngine;
using System.Collections;
using game;

namespace Interactable
{
    public class GetIncomController : MonoBehaviour
    {
        private InteractableObject self;
        [SerializeField]
        private float LiveTime = 5f;

        internal void Awake()
        {
            self = GetComponent<InteractableObject>();
            self.BeforStateChange.AddListener(BeforStateChange);

            StartCoroutine(Live(LiveTime));
        }

        private IEnumerator Live(float liveTime)
        {
            yield return new WaitForSeconds(liveTime);
            self.HandleInteraction();
        }

        private void BeforStateChange(EventInfo info)
        {
            // Stops the timer so the drop does not interact with itself again later.
            StopAllCoroutines();
            CLevelController.Instance.AddResource(self.CurrentState.Incom.Resources, transform.position);
        }
    }
}
