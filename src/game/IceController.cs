/*
 * Defines two components. IceController gathers the objects tagged can_freeze once and, every
 * freezeInterval seconds starting at once, spawns an ice prefab at a random object that is still
 * active. BaseAnimal takes a rectangle once in Start and then loops forever: it walks straight to
 * a random point at speed units per second, then idles for 1 to 3 seconds; subclasses can replace
 * the area and how points are picked.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace game
{
    public class IceController : MonoBehaviour
    {
        [SerializeField]
        GameObject IcePrefab;
        List<GameObject> freezableObjects;

        public int freezeInterval = 5;

        void Start()
        {
            // Tagged objects are gathered only here and the list is never refreshed, so objects
            // tagged after Start are never frozen.
            freezableObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("can_freeze"));
            StartCoroutine(FreezeCycle());
        }

        IEnumerator FreezeCycle()
        {
            while (true)
            {
                FreezeRandomObject();
                yield return new WaitForSeconds(freezeInterval);
            }
        }

        void FreezeRandomObject()
        {
            if (freezableObjects.Count == 0)
            {
                return;
            }
            int freezedIdx = UnityEngine.Random.Range(0, freezableObjects.Count);
            GameObject freezedObj = freezableObjects[freezedIdx];
            // A picked object that is now inactive is dropped for good and the pick is retried.
            // The recursion ends because each retry shrinks the list, down to the empty check
            // above.
            if (!freezedObj.activeSelf)
            {
                freezableObjects.Remove(freezedObj);
                FreezeRandomObject();
                return;
            }
            Vector3 freezedObjPos = freezedObj.transform.position;
            freezedObjPos.z -= 1;

            GameObject iceObj = GameObject.Instantiate(IcePrefab);
            iceObj.transform.position = freezedObjPos;
        }
    }
}

namespace game 
{
    public class BaseAnimal : MonoBehaviour
    {
        public float speed = 1f / 3f;

        public float width;
        public float height;

        private Animator animator;

        protected void Start()
        {
            animator = GetComponent<Animator>();

            StartCoroutine(LiveCicle(GetRect()));
        }

        /// <summary>
        /// By default, returns a width by height box centred on the position at the time Start
        /// calls this. For example, position (1, 1) with width 4 and height 2 gives x from -1 to 3
        /// and y from 0 to 2.
        /// </summary>
        protected virtual Rect GetRect()
        {
            Vector3 pos = transform.localPosition;
            return new Rect(pos - new Vector3(width, height) * 0.5f, new Vector2(width, height));
        }

        private void SetOrientation(Vector3 from, Vector3 to)
        {
            Vector2 direction = to - from;
            direction.Normalize();
            if (animator != null)
            {
                // Each orientation parameter is set only if the Animator defines it; after
                // normalising, the values range from -2 to 2.
                if (animator.parameters.Any(p => p != null && p.name=="v_orientation"))
                {
                    animator.SetFloat("v_orientation", direction.y * 2);
                }
            }
            if (animator != null)
            {
                if (animator.parameters.Any(p => p != null && p.name == "h_orientation"))
                {
                    animator.SetFloat("h_orientation", direction.x * 2);
                }
            }
        }

        private IEnumerator LiveCicle(Rect rectangle)
        {
            while (true)
            {
                Vector3 randomPoint = getRandomPoint(rectangle);
                randomPoint.z = transform.localPosition.z;

                Vector3 startPos = transform.localPosition;

                SetOrientation(startPos, randomPoint);
                if (animator != null)
                    animator.SetFloat("speed", speed);

                // t advances by speed / distance per second, so a leg takes distance / speed
                // seconds: 2 units at 1/3 takes 6 s. A zero-length leg makes the rate infinite,
                // and the leg ends after one frame.
                for (float t = 0, time = speed / (startPos - randomPoint).magnitude; t < 1; t += Time.deltaTime * time)
                {
                    transform.localPosition = Vector3.Lerp(startPos, randomPoint, t);

                    yield return null;
                }
                // Snaps to the target, because the last lerp step stops short of t = 1.
                transform.localPosition = randomPoint;
                if (animator != null)
                    animator.SetFloat("speed", 0f);
                
                yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
            }
        }

        protected virtual Vector3 getRandomPoint(Rect rectangle)
        {
            float x = UnityEngine.Random.Range(rectangle.min.x, rectangle.max.x);
            float y = UnityEngine.Random.Range(rectangle.min.y, rectangle.max.y);

            return new Vector3(x,y);
        }
    }
}
