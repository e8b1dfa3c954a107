/*
 * Lets the player pick which of several case states an object runs next, through the building
 * panel. The state named by OverrideStateName is the slot that gets overwritten, and a copy of it
 * is kept at start. Choice writes the picked case into that slot. OnTargetStateEnd writes the copy
 * back one frame after the case's interaction ends, or right after a choice that started no work.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using game;

namespace Interactable
{
    public class MultipleStateChoice : ObjectComponent, IBuildingPanelUser
    {
        [SerializeField] private string OverrideStateName = "override";
        State TargetState;
        State CopyTargetState = new State();

        [SerializeField] private List<State> Cases = new List<State>();
        [SerializeField] private bool isIncomShow;

        private InteractableObject self;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();

            foreach (var state in GetComponent<StateController>().States)
            {
                if (state.StateName == OverrideStateName)
                {
                    // Only the first state with the matching name is used.
                    TargetState = state;
                    CopyTargetState.OverrideState(state);
                    break;
                }
            }
            foreach (var state in Cases)
                state.interaction.EndInteraction.AddListener(() => StartCoroutine(OnTargetStateEnd()));
        }

        public void ShowBuildingPanel()
        {
            // No new choice is offered while a worker is on the way or at work.
            if (self.IsWorkTarget || self.IsWorkInProgress)
                return;

            var bubbleInfos = new List<BubbleInfo>();

            foreach (var c in Cases)
            {
                // The icon is either the first income resource or the first price resource,
                // depending on isIncomShow.
                var icon = isIncomShow ? c.Incom.Resources.GetFirstResource() : c.Price.Resources.GetFirstResource();
                var info = new BubbleInfo(c.StateName, transform.position, c.Price.Resources, c.Incom.Resources, E_PEOPLE_TYPE.E_TIME, icon);
                bubbleInfos.Add(info);
            }

            BuildingPanel.Instance.ShowPanel(bubbleInfos, this);
        }

        public void Choice(int i)
        {
            TargetState.OverrideState(Cases[i]);
            // The choice acts at once only when the object is currently in the slot state;
            // otherwise the written case waits there until that state is reached.
            if (self.CurrentState == TargetState)
            {
                self.HandleInteraction();
                if (!self.IsWorkTarget)
                    StartCoroutine(OnTargetStateEnd());
            }
        }

        internal IEnumerator OnTargetStateEnd()
        {
            // One frame of delay lets code running this frame still see the chosen case.
            yield return null;
            TargetState.OverrideState(CopyTargetState);
        }
    }
}
