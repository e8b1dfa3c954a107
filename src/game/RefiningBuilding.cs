using UnityEngine;
using Interactable;

namespace game
{
    /// <summary>
    /// A building beside a WorkerController that takes the workers' bags holding its resource:
    /// a delivered bag becomes the level's income there.
    /// </summary>
    public class RefiningBuilding : MonoBehaviour
    {
        public Sprite refiningResource;

        public Point PlacePos
        {
            get
            {
                return GetComponent<InteractableObject>().PlacePos;
            }
        }

        public Sprite GetRefiningResours()
        {
            return refiningResource;
        }

        public void AddRes(ResourceList bag)
        {
            CLevelController.Instance.AddResource(bag, transform.position);
        }
    }
}
