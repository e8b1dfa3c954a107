/*
 * Plays a sound and a particle effect each time the object's stages complete. The effect prefab is
 * cloned as a child at start. The listener is registered only when an effect is assigned, so
 * without one neither the sound nor the particles play.
 */
using game;
using UnityEngine;

namespace Interactable
{
    public class FXActivator : ObjectComponent
    {
        [SerializeField] private ParticleSystem OnStagesCompleteFX;
        [SerializeField] private AudioClip OnStagesCompleteClip;
        AudioSource audioSorce;

        InteractableObject self;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            // The AudioSource is added at runtime, one per component.
            audioSorce = gameObject.AddComponent<AudioSource>();

            if (OnStagesCompleteFX)
            {
                // The clone is placed 10 units along negative z from the object.
                OnStagesCompleteFX = Instantiate(OnStagesCompleteFX, transform.position + Vector3.back * 10, Quaternion.identity, transform);
                self.OnObjectStagesComplete.AddListener(OnObjectStagesComplete);
            }
        }

        void OnObjectStagesComplete(EventInfo info)
        {

            CSoundManager.StartSound(this, audioSorce, OnStagesCompleteClip);

            OnStagesCompleteFX.Play();
        }
    }
}
