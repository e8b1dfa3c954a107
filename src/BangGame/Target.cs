/*
 * Drives one spawned target. After a start pause the target moves out from its slot and waits. If
 * it was not clicked, it plays a bang, costs time and returns to its slot. A click instead fires
 * the Effect event and removes the target. ControllerStart must be called after the target is
 * positioned, because it records that position as the point to return to. The slot is handed back
 * to whichever spawner exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BangGame
{
    public class Target : MonoBehaviour
    {
        public UnityEvent Effect;
        private BangGameController controller;
        private int PlaceIndex;
        public Vector3 Delta = Vector3.up;
        public float Speed = 1f;
        public bool isBlockPlace=true;
        protected Vector3 startPosition;

        public void ControllerStart(int _placeIndex, float startPause=0)
        {
            startPosition = transform.position;
            // This may find nothing when only a TargetController is in the scene; time penalties
            // are then skipped.
            controller = FindObjectOfType<BangGameController>();
            PlaceIndex = _placeIndex;
            StartCoroutine(Life(startPause));
        }

        IEnumerator Life(float startPause)
        {
            var collider = GetComponent<Collider2D>();            
            // The target can't be clicked before it appears.
            collider.enabled = false;
            yield return new WaitForSeconds(startPause);
            collider.enabled = true;
            // The offset is scaled per axis: a Delta of (0,1,0) with a scale of (2,2,1) moves the
            // target 2 units up.
            yield return Move(startPosition + Vector3.Scale(Delta, transform.localScale), Speed);

            // Speed has already been divided by the path length in Move, so this wait uses the
            // reduced value.
            yield return new WaitForSeconds(2 / Speed);
            collider.enabled = false;
            GetComponentInChildren<Animator>().SetTrigger("bang");
            if(isBlockPlace && controller)
                controller.ChangeTime(-10);
            yield return Move(startPosition, Speed);
            FreePlace();
            Destroy(this.gameObject);
        }


        /// <summary>
        /// Only a blocking target holds its spot, so only it frees the spot, on the game controller
        /// or, without one, on the standalone TargetController.
        /// </summary>
        void FreePlace()
        {
            if (!isBlockPlace)
                return;
            if (controller)
                controller.FreePlace(PlaceIndex);
            else
                FindObjectOfType<TargetController>().FreePlace(PlaceIndex);
        }

        private void OnMouseUp()
        {
            Effect.Invoke();            
            FreePlace();
            GetComponent<Collider2D>().enabled = false;
            // Ends Life, so a clicked target never triggers the time penalty or the return move.
            StopAllCoroutines();
            Destroy(gameObject, 2f);
        }

        public void AddScore()
        {
            controller.ChangeScore(1);
        }
        public void SubScore()
        {
            controller.ChangeScore(-1);
        }

        protected virtual IEnumerator Move(Vector3 to, float speed)
        {
            var start = transform.position;
            // This turns the Speed field from units per second into a fraction of the path per
            // second, and the field keeps the new value. For example, a Speed of 1 over 2 units
            // becomes 0.5, and the path takes 2 seconds.
            Speed /= (start-to).magnitude;
            for (float t = 0; t < 1;)
            {
                transform.position = Vector3.Lerp(start, to, t);
                yield return null;
                t += Time.deltaTime * Speed;
            }            
            // Snaps to the exact end, since the last step may stop short of t = 1.
            transform.position = to;
        }
    }
}
