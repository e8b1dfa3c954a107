/*
 * Publishes the sprites set in the inspector to the static ResourceList.BaseResources each time
 * this component is deserialized. Other code can then read them without a reference to this
 * component.
 */
using UnityEngine;
using UnityEngine.Events;
using game;

namespace game
{
    public class LoadResourcesList : MonoBehaviour, ISerializationCallbackReceiver
    {   
        
        [SerializeField] Sprite[] BaseResources;
        public void OnAfterDeserialize()
        {
            ResourceList.BaseResources = BaseResources;
        }

        public void OnBeforeSerialize()
        {
        }
    }
}
