/*
 * Blocks every WaterNeed object whose position lies inside the well's Area collider, then frees
 * them all on any state change of the well.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    public class Well : ObjectComponent
    {
        [SerializeField]
        private Sprite BlockSprite;
        [SerializeField]
        private List<WaterNeed> dependentObjects = new List<WaterNeed>();

        public override void OnStartObject()
        {
        }

        private void Start()
        {
            // Scene objects are added to any set in the inspector, and the area filter then
            // applies to both.
            dependentObjects.AddRange(FindObjectsOfType<WaterNeed>());

            // retrieve all dependent object using an area
            var area = transform.Find("Area").GetComponent<Collider2D>();
            // The area collider is switched on only for the overlap test.
            area.enabled = true;
            dependentObjects.RemoveAll(o => !area.OverlapPoint(o.transform.position));
            area.enabled = false;

            dependentObjects.ForEach(o => {
                o.BlockObject(BlockSprite);
            });

            GetComponent<InteractableObject>().OnStateChange.AddListener(FixWhell);
        }

        private void FixWhell(EventInfo info)
        {
            dependentObjects.ForEach(o => {
                o.FreeObject();
            });
        }
    }
}
