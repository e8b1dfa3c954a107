/*
 * Treats the trees spawned by Fog as a forest that is clicked as a whole. The forest sprite and
 * the tree colliders are turned off, and the trees are ordered nearest first from the first
 * neighbour waypoint. TreeCount tracks alive trees that have no worker assigned yet. Click assigns
 * the nearest idle tree, RightClick withdraws the farthest pending one, and ActivateAllTree
 * restarts trees that are not alive. The bubble shows the nearest alive tree's price and income
 * and the remaining count.
 */
using game;
using System;
using System.Linq;
using UnityEngine;

namespace Interactable
{
    public class Forest : Fog
    {
        readonly string ActiveStateName = "Alive";

        public override void OnStartObject()
        {
            base.OnStartObject();
            self.mainImage.GetComponent<SpriteRenderer>().enabled = false;
        }

        /// <summary>
        /// This hides Fog.Start and runs it first, so Trees is filled before sorting.
        /// </summary>
        protected new void Start()
        {
            base.Start();

            var parent = self.PlacePos.neighbours[0].position;
            Trees.ForEach(t => t.GetComponentInChildren<Collider2D>().enabled = false);
            // Squared distance gives the same order without square roots, so the first alive tree
            // is the nearest one.
            Trees = Trees.OrderBy(t => ((Vector2)t.transform.position - (Vector2)parent).sqrMagnitude).ToList();
            TreeCount = GetActiveTreeCount();
        }

        int GetActiveTreeCount()
        {
            return Trees.Count(t => t.CurrentState.StateName == ActiveStateName);
        }

        protected override void BubbleInfoAdd(BubbleInfo Info)
        {
            if (TreeCount <= 0)
            {
                // With no trees left, the bubble shows no workers and the forest's own state
                // sprite.
                Info.needWorkers = ResourceList.EmptyResourceList;
                Info.bigSprite = self.CurrentState.StateSprite;
                return;
            }

            var first = Trees.First(t => t.CurrentState.StateName == ActiveStateName);
            Info.incomRes = first.CurrentState.Incom.Resources;
            Info.needRes = first.CurrentState.Price.Resources;

            Info.timesLeft = TreeCount;
            Info.bigSprite = null;
        }

        public void Click()
        {
            int workingCount = 0;
            foreach (var tree in Trees)
            {
                if (tree.CurrentState.StateName != ActiveStateName)
                    continue;

                if (tree.IsWorkTarget || tree.IsWorkInProgress)
                {
                    workingCount++;
                    // Up to three alive trees can be busy at once; when the third busy one is
                    // reached, the click does nothing.
                    if (workingCount >= 3)
                        return;
                    continue;
                }

                tree.HandleInteraction();
                // The count drops only if the interaction actually produced a work target.
                if (tree.workerController.IsWorkTarget)
                    TreeCount--;
                // One click handles at most one tree.
                return;
            }
        }

        public void RightClick()
        {
            // Only a tree whose worker has been called but is not yet working can be withdrawn.
            var cancelableTree = Trees.LastOrDefault(t => t.CurrentState.StateName == ActiveStateName && t.IsWorkTarget && !t.IsWorkInProgress);
            if (cancelableTree)
            {
                cancelableTree.GetComponent<WorkerController>().CancelInteraction();
                TreeCount++;
            }
        }

        public void ActivateAllTree()
        {
            foreach (var tree in Trees)
            {
                if (tree.CurrentState.StateName == ActiveStateName)
                    continue;

                if (tree.IsWorkTarget || tree.IsWorkInProgress)
                    continue;

                // Idle trees that are not alive get their work started directly and are counted
                // again.
                tree.workerController.StartWork();
                TreeCount++;
            }
        }
    }
}
