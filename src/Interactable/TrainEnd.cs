/*
 * A train that runs no station cycle of its own; when the level's end event fires, it sends every
 * active Train under its parent, itself included, to the edge, and its own edge is always the path
 * end.
 */
using UnityEngine;
using game;

namespace Interactable
{
    public class TrainEnd : Train
    {
        private new void Start()
        {
            base.Start();
            StopAllCoroutines();
            FindObjectOfType<CLevelConfig>().EndLevelEvent.AddListener(LevelEnd);
        }

        public void LevelEnd()
        {
            foreach (Train train in transform.parent.GetComponentsInChildren<Train>())
            {
                train.MoveToEdge();
            }
        }

        public override void MoveToEdge()
        {
            StopAllCoroutines();
            Railroad railroad = GetComponentInParent<Railroad>();
            int stopStation = railroad.GetPathEndIndex();
            StartCoroutine(MoveToStation(stopStation, railroad, true));
        }
    }
}
