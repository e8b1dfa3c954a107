/*
 * Base for object components, each set up through OnStartObject.
 */
using UnityEngine;

namespace Interactable
{
    public abstract class ObjectComponent : MonoBehaviour
    {
        public abstract void OnStartObject();
    }
}
