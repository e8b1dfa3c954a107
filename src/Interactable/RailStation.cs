/*
 * A rail object that acts as a station. Activate switches it to its configured station state, an
 * arriving train is stored and announced through OnTrainArrived, and FreeTrain sends it off again.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class RailStation : RailObject
    {
        Train ArrivedTrain;

        [SerializeField]
        UnityEvent OnTrainArrived = new UnityEvent();
        [SerializeField]
        E_RAIL_OBJECT_STATE ActiveState = E_RAIL_OBJECT_STATE.STATION;

        public override void OnStartObject()
        {
            base.OnStartObject();
        }

        public void Activate()
        {
            state = ActiveState;
        }

        /// <summary>
        /// Left empty so that finishing the stages keeps the station state instead of freeing it.
        /// </summary>
        internal override void OnObjectStagesComplete(EventInfo info)
        {
           
        }

        internal override void TrainArrived(Train train)
        {            
            ArrivedTrain = train;            

            OnTrainArrived.Invoke();
        }

        /// <summary>
        /// Needs a train stored by TrainArrived; otherwise ArrivedTrain is null.
        /// </summary>
        public void FreeTrain()
        {
            ArrivedTrain.LeaveStation();
            ArrivedTrain = null;
        }
    }
}
