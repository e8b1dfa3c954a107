/*
 * Base behaviour for objects bound to railroad parts. It subscribes to its InteractableObject's
 * stage-complete event, marks bound rail parts with the price of blocking or slowing objects, and
 * clears them when the stages are done. OnStartObject must run before AttachToRail, which reads
 * self.
 */
using System.Collections.Generic;
using UnityEngine;
using game;

namespace Interactable
{
    public class RailObject : ObjectComponent
    {
        protected InteractableObject self;

        [SerializeField] protected E_RAIL_OBJECT_STATE state;
        public E_RAIL_OBJECT_STATE State { get { return state; } set { state = value; } }

        /// <summary>
        /// How many consecutive rail parts Railroad binds to this object, centred on the nearest
        /// part.
        /// </summary>
        public int ConnectedRailPartConut = 1;

        protected List<RailPart> ConnectedRailParts = new List<RailPart>(3);


        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.OnObjectStagesComplete.AddListener(OnObjectStagesComplete);

            if (state == E_RAIL_OBJECT_STATE.SPEED_DOWN)
                self.mainImage.gameObject.SetActive(false);
        }

        internal virtual void TrainArrived(Train train) { }

        internal virtual void AttachToRail(RailPart railPart)
        {
            ConnectedRailParts.Add(railPart);

            if (state == E_RAIL_OBJECT_STATE.BLOCK || state == E_RAIL_OBJECT_STATE.SPEED_DOWN)
            {
                railPart.SetState(self.CurrentState.Price.Resources);

                // A slowing object's click target becomes the HitImage on the rail part; its own
                // image was hidden in OnStartObject.
                if (state == E_RAIL_OBJECT_STATE.SPEED_DOWN)
                    self.mainImage = railPart.GetComponentInChildren<HitImage>();
            }
        }

        internal virtual void OnObjectStagesComplete(EventInfo info)
        {            
            state = E_RAIL_OBJECT_STATE.FREE;
            foreach (var rp in ConnectedRailParts)
                rp.SetState(ResourceList.EmptyResourceList);
        }
    }
}
