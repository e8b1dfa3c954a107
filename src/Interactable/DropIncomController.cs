/*
 * Turns an object's stage income into collectable drop objects that jump out around it. Just
 * before a state change, the current state's income is split into piles of at most maxResInPile.
 * Each pile is spawned from the level's default drop prefab, given one resource and its count, and
 * sent to a random nearby point, one pile every 0.2 seconds. Subclasses reuse DropAllIncom and
 * read self, which Awake sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using game;

namespace Interactable
{
    public class DropIncomController : MonoBehaviour
    {
        protected InteractableObject self;
        private Transform DropHolder;
        [SerializeField]
        private int maxResInPile = 10;

        internal void Awake()
        {
            self = GetComponent<InteractableObject>();
            self.BeforStateChange.AddListener(BeforStateChange);
            // The holder is created at the scene root, so drops parented to it do not follow this
            // object's transform.
            GameObject g = new GameObject();
            g.name = "dropHolder";
            DropHolder = g.transform;
            DropHolder.localPosition = Vector3.zero;
        }

        internal virtual void BeforStateChange(EventInfo info)
        {
            StartCoroutine(DropAllIncom(self.CurrentState.Incom.Resources.Copy()));
        }

        protected IEnumerator DropAllIncom(ResourceList incom, bool isBonus = false)
        {
            // The 1x1 scatter box sits on the side facing the world origin: an object at x 3, y -2
            // gets dx in [-1, 0] and dy in [0, 1].
            Rect Delta = new Rect(0f, 0f, 1f, 1f);
            Delta.center = new Vector2(
                transform.position.x < 0 ? 0.5f : -0.5f,
                transform.position.y < 0 ? 0.5f : -0.5f
            );

            foreach (var pair in incom)
            {
                if (!ResourceList.IsNeedShow(pair.Key))
                {
                    continue;
                }

                // Full piles come first, then the remainder: 23 with a pile size of 10 gives 10,
                // 10, 3, and 20 gives 10, 10 and a skipped empty remainder. maxResInPile must be
                // above zero because it divides.
                int pile_count = pair.Value / maxResInPile;
                for (; pile_count >= 0; pile_count--)
                {
                    int count = pile_count > 0 ? maxResInPile : pair.Value % maxResInPile;
                    if (count <= 0)
                    {
                        continue;
                    }

                    var drop = Instantiate(CLevelController.Instance.defaultDropRes, transform.position + Vector3.back * 5f, Quaternion.identity, DropHolder);
                    drop.OnLevelStart();

                    float dx = Random.Range(Delta.xMin, Delta.xMax);
                    float dy = Random.Range(Delta.yMin, Delta.yMax);

                    drop.GetComponent<Moover>().Jumping(transform.position + new Vector3(dx, dy));

                    drop.CurrentState.Incom.Resources = new ResourceList(new KeyValuePair<Sprite, int>(pair.Key, count));
                    drop.GetComponentInChildren<SpriteRenderer>().sprite = pair.Key;

                    // Bonus gold piles show the sprite of the prefab's second sprite renderer
                    // instead of the resource sprite.
                    if (isBonus && pair.Key.name.Contains("gold"))
                    {
                        drop.GetComponentInChildren<SpriteRenderer>().sprite = drop.GetComponentsInChildren<SpriteRenderer>()[1].sprite;
                    }

                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
    }
}
