/*
 * Cuts an object's state list to the number of upgrades the level allows for its type, appends a
 * final state, and then destroys itself, so it runs only once.
 */
using UnityEngine;
using game;

namespace Interactable
{
    public class UpgradeLimiter : ObjectComponent
    {
        [SerializeField] private E_UPGRADE_TYPE type;
        [SerializeField] private State FinalState;

        public override void OnStartObject()
        {
            int upgradesCount = CLevelConfig.Instance.GetUprgadeCountByType(type);
            var states = GetComponent<StateController>().States;
            if (states.Count > upgradesCount)
                states.RemoveRange(upgradesCount + 1, states.Count - upgradesCount - 1);

            states.Add(FinalState);

            // Count is at most 1 only when the list was empty before the final state was added,
            // and in that case the stage is completed at once.
            if (states.Count <= 1)
                GetComponent<InteractableObject>().StageProgress(1f);

            Destroy(this);
        }
    }
}
