using System.Collections;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Makes an object (a drop) jump in an arc to a point.
    /// </summary>
    public class Moover : MonoBehaviour
    {
        public float jumpTime = 0.5f;
        public float jumpHeight = 1f;

        /// <summary>
        /// Lands on the point's x and y; the object keeps its own depth.
        /// </summary>
        public void Jumping(Vector3 to)
        {
            StartCoroutine(Jump(to));
        }

        private IEnumerator Jump(Vector3 to)
        {
            Vector3 from = transform.position;
            to.z = from.z;
            for (float t = 0; t < 1f; t += Time.deltaTime / jumpTime)
            {
                // The arc is a parabola, highest (jumpHeight) at half the time.
                transform.position = Vector3.Lerp(from, to, t) + Vector3.up * (jumpHeight * 4f * t * (1f - t));
                yield return null;
            }
            transform.position = to;
        }
    }
}
