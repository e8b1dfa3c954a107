/*
 * Covers an area with tree objects placed at stored positions and removes them when the owning
 * object runs out of states. At Start, each tree gets two waypoint leaves hanging off the first
 * neighbour of the object's place, and the tree is then spawned under a holder. When the state
 * changes to none, interaction is disabled and the trees fade and drift away one after another in
 * random order. The bubble always reports zero times left.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using game;
using UnityEngine;

namespace Interactable
{
    public class Fog : ObjectComponent
    {
        protected InteractableObject self;

        [SerializeField] [HideInInspector]
        private List<Vector3> TreePositions;
        [SerializeField] private InteractableObject TreePrefab;
        [SerializeField] [HideInInspector] protected int TreeCount = 1;
        protected List<InteractableObject> Trees = new List<InteractableObject>();

        public override void OnStartObject()
        {
            // The owner is taken from the parent, so this component can sit on a child object.
            self = GetComponentInParent<InteractableObject>();
            self.OnBubbleInfoUpdate.AddListener(BubbleInfoAdd);
            self.OnStateChange.AddListener(OnObjectStagesComplete);
        }

        protected void Start()
        {
            // PlacePos needs at least one neighbour; the offset points half a unit from the place
            // toward that neighbour.
            var parent = self.PlacePos.neighbours[0];
            var offset = (parent.position - self.PlacePos.position).normalized * .5f;

            var treeHolder = new GameObject().transform;
            treeHolder.name = "TreeHolder";
            treeHolder.parent = transform;
            treeHolder.localPosition = Vector3.zero;

            foreach (var pos in TreePositions)
            {
                var globalPos = transform.TransformPoint(pos);
                globalPos.z = 0;
                // Each tree is reached through a middle leaf shifted by the offset, then a leaf at
                // the tree itself. With the neighbour straight above and a tree at (3,0), the
                // leaves are at (3,0.5) and (3,0).
                var middlePoint = CWaypoints.Instance.AddLeaf(parent, globalPos + offset);
                CWaypoints.Instance.AddLeaf(middlePoint, globalPos);
                // The holder sits at local zero, so each tree lands at the same x and y as its
                // waypoint leaf.
                var Tree = Instantiate(TreePrefab, treeHolder.TransformPoint(pos), Quaternion.identity, treeHolder);
                Trees.Add(Tree);
                Tree.OnLevelStart();
            }
        }

        protected virtual void BubbleInfoAdd(BubbleInfo Info)
        {
            Info.timesLeft = 0;
        }

        internal virtual void OnObjectStagesComplete(EventInfo Info)
        {
            // This reacts only once no state is left; ordinary state changes are ignored.
            if (self.CurrentState != null)
                return;

            GetComponent<InteractionController>().IsInteractionDisabled = true;
            StartCoroutine(ClearAllFog());
        }

        IEnumerator ClearAllFog()
        {
            // Sorting by fresh Guids shuffles the order.
            foreach (var tree in Trees.OrderBy(_ => System.Guid.NewGuid()))
            {
                StartCoroutine(ClearFog(tree));
                // Random.Range with ints excludes the upper bound, so the next tree starts 0 to 9
                // frames later.
                var timeLeft = Random.Range(0, 10);
                while (timeLeft > 0)
                {
                    yield return null;
                    timeLeft--;
                }
            }
        }

        IEnumerator ClearFog(InteractableObject fog)
        {
            var startPosition = fog.transform.position;
            var endPosition = fog.transform.position + (Vector3)Random.insideUnitCircle.normalized;
            var spriteRenderer = fog.GetComponentInChildren<SpriteRenderer>();
            var startColor = spriteRenderer.color;
            var endColor = startColor;
            endColor.a = 0;
            // t drops by deltaTime/2 each frame, so a fade lasts about two seconds.
            for (var t = 1f; t > 0; t -= Time.deltaTime / 2)
            {
                spriteRenderer.color = Color.Lerp(endColor, startColor, t);
                fog.transform.position = Vector3.Lerp(endPosition, startPosition, t);
                yield return null;
            }
            // The final values are set explicitly because the loop stops before t reaches exactly
            // 0.
            spriteRenderer.color = endColor;
            fog.transform.position = endPosition;
            // Disabling the collider stops the faded tree from taking clicks.
            fog.GetComponent<Collider2D>().enabled = false;
        }
    }
}
