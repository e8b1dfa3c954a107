using UnityEngine;

namespace game
{
    /// <summary>
    /// Base of the components that pass a click on to the CInteractableObject they belong to.
    /// </summary>
    public class CInteraction : MonoBehaviour
    {
        protected CInteractableObject interactableObject;

        protected void Awake()
        {
            interactableObject = GetComponentInParent<CInteractableObject>();
        }
    }
}
