/*
 * Clicking the ice spawns its particle prefab at the ice's position, plays the break clip at the
 * main camera's position, and destroys the ice object.
 */
using UnityEngine;

namespace game
{
	public class Ice : MonoBehaviour
	{
		[SerializeField]
		private GameObject IceParticles;

        [SerializeField]
        private AudioClip IceBreakSound;

        void OnMouseDown()
		{
			CreateIceParticles();
            PlayIceBreakSound();
            Destroy(gameObject);
        }

        void PlayIceBreakSound()
        {
            AudioSource.PlayClipAtPoint(IceBreakSound, Camera.main.transform.position);
        }

        void CreateIceParticles()
		{
			GameObject particles = Instantiate(IceParticles);

			particles.transform.position = transform.position;
		}
	}
}
