/*
 * Defines a stage of an object (price, income, required workers and work time), a named-stage
 * config, and StateController, which walks an object through its list of states. Progress events
 * drive it. Each tick calls the state's StartInteraction, and a tick of 1 ends the interaction and
 * calls NextState. NextState raises BeforStateChange on the old state, then OnStateChange with the
 * new index. CheckAndPayPrice is one step of the click chain and either pays the current price or
 * vetoes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using game;

namespace Interactable
{
    [Serializable]
    public class State
    {
        public string StateName;

        [Header("Price & Income")]
        public StagePrice Price;
        public StageIncom Incom;

        [Header("Workers")]
        public List<RequiredWorker> RequiredWorkers;
        public float WorkTime;

        [Header("Stage Sprite")]
        [Tooltip("If set, this sprite would be set after stage completion")]
        public Sprite StateSprite;

        [Header("Interaction")]
        public Interaction interaction;

        /// <summary>
        /// Copies everything but StateName and StateSprite. RequiredWorkers ends up as the same
        /// list object, so later slot changes show in both states.
        /// </summary>
        public void OverrideState(State s)
        {
            Price = s.Price;
            Incom = s.Incom;
            RequiredWorkers = s.RequiredWorkers;
            WorkTime = s.WorkTime;
            interaction = s.interaction;
        }
    }

    [Serializable]
    public class CObjectConfig
    {
        public UnityEvent DefaultInteraction;
        /// <summary>
        /// 1-based: 1 means stages[0], and any value outside 1..Count gives no current stage.
        /// </summary>
        public int current_stage = 1;
        public List<Stage> stages = new List<Stage>() { new Stage() };

        public Stage GetStageByName (string _name) {
            return stages.Find(stage => stage.StageName == _name);
        }

        public void SetStageByName (string _name) {
            int index = stages.FindIndex(stage => stage.StageName == _name);
            if (index >= 0) {
                // Stores the 1-based position: for stages A, B, C, the name B gives 2. An unknown
                // name leaves the stage unchanged.
                current_stage = (index+1);
            }
        }

        public Stage GetCurrentStage () {
            return (current_stage > 0 && current_stage <= stages.Count) ? stages [current_stage - 1] : null;
        }
    }

    [Serializable]
    public class UnityEventFloat : UnityEvent<float> { }

    public class StateController : MonoBehaviour
    {
        private InteractableObject self;

        [SerializeField]
        internal List<State> states;

        /// <summary>
        /// Starts at 0, the first state; a negative value means no current state.
        /// </summary>
        internal int currentStateIndex;

        [SerializeField]
        internal int CycleIndex = -1;

        internal void OnStartObject()
        {
            self = GetComponent<InteractableObject>();

            self.OnStateProgress.AddListener(CheckProgressStartEnd);
            self.OnBubbleInfoUpdate.AddListener(AddBubbleInfo);
            // Reports the finishing state's income to the level before the index moves on.
            self.BeforStateChange.AddListener(_ => { CLevelController.Instance.AddHiddenResources(CurrentState.Incom.Resources); });
        }

        private void AddBubbleInfo(BubbleInfo info)
        {
            var state = CurrentState;
            if (state == null)
            {
                return;
            }
            info.needRes = state.Price.Resources;
            info.incomRes = state.Incom.Resources;
            info.hero = E_PEOPLE_TYPE.E_TIME;
            info.bigSprite = state.Price.SpecialRequirementsSprite;
        }

        private void CheckProgressStartEnd(EventInfo info)
        {
            // Called for every progress tick, including the final 1.
            CurrentState.interaction.StartInteraction.Invoke(info.f);
            if (info.f == 1f)
            {
                CurrentState.interaction.EndInteraction.Invoke();
                NextState(1);
            }
        }

        public List<State> States
        {
            get
            {
                return states;
            }
        }

        public virtual State CurrentState
        {
            get
            {
                if (currentStateIndex < 0)
                {
                    return null;
                }
                else
                {
                    return states[currentStateIndex];
                }
            }
        }

        public virtual void NextState(int i)
        {
            var info = new EventInfo();
            // Listeners see the state that is finishing, since the index changes only afterwards.
            self.BeforStateChange.Invoke(info);

            currentStateIndex+=1;
            // With 3 states, leaving index 2 gives 3, which wraps to CycleIndex and reports all
            // stages complete.
            if (currentStateIndex >= States.Count)
            {
                currentStateIndex = CycleIndex;
                self.OnObjectStagesComplete.Invoke(new EventInfo());
            }

            info = new EventInfo() { i = currentStateIndex };
            self.OnStateChange.Invoke(info);
        }

        internal void CheckAndPayPrice(EventInfo info)
        {
            if (!info.isAllTrue)
            {
                return;
            }
            // no need to check for a resource, if a stage has an arbitrary requirement
            var condition = !CurrentState.Price.SpecialRequirementsSprite;
            // Because of the short-circuit, a set special requirement sprite fails the check
            // without PayPrice being called.
            condition = condition && CLevelController.Instance.PayPrice(CurrentState.Price.Resources);
            
            info.isAllTrue &= condition;
            if (!condition)
            {
                OnFailToMatchObjectStageRequirements();
            }
        }

        private void OnFailToMatchObjectStageRequirements()
        {
            CLevelController.Instance.Bubble.NeedResourcesSound();
            CLevelController.Instance.Bubble.ShowDeficit();
        }

        internal void CancelInteraction()
        {
            CLevelController.Instance.AddResource(CurrentState.Price.Resources, transform.position);
        }
    }
}
