using System;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Resource sprite to count map in a stable order. It is kept as two parallel lists so that
    /// Unity can serialize it. A missing resource counts 0.
    /// </summary>
    [Serializable]
    public class ResourceList
    {
        /// <summary>
        /// The level's main resources, set by LoadResourcesList. They are the ones the HUD shows.
        /// </summary>
        public static Sprite[] BaseResources { get; set; }

        private static readonly ResourceList emptyResourceList = new ResourceList();

        /// <summary>
        /// One shared empty list.
        /// </summary>
        public static ResourceList EmptyResourceList
        {
            get
            {
                return emptyResourceList;
            }
        }

        [SerializeField]
        private List<Sprite> resources = new List<Sprite>();
        [SerializeField]
        private List<int> counts = new List<int>();

        public ResourceList()
        {
        }

        /// <summary>
        /// Counts per BaseResources index, e.g. { 3, 3 } gives 3 of the first two base resources.
        /// </summary>
        public ResourceList(int[] baseCounts)
        {
            for (int i = 0; i < baseCounts.Length; i++)
            {
                AddResource(BaseResources[i], baseCounts[i]);
            }
        }

        public ResourceList(KeyValuePair<Sprite, int> pair)
        {
            Add(pair.Key, pair.Value);
        }

        /// <summary>
        /// The level's base resources and the worker icons of its bubble are shown (HUD, drops,
        /// bubble rows); any other resource is hidden: counted by the level but never shown.
        /// </summary>
        public static bool IsNeedShow(Sprite res)
        {
            return isBase(res) || (CLevelController.Instance && Array.IndexOf(CLevelController.Instance.Bubble.PeopleTypeToSprite, res) >= 0);
        }

        public static bool isBase(Sprite res)
        {
            return Array.IndexOf(BaseResources, res) >= 0;
        }

        public int this[Sprite res]
        {
            get
            {
                int index = resources.IndexOf(res);
                return index < 0 ? 0 : counts[index];
            }
            set
            {
                int index = resources.IndexOf(res);
                if (index < 0)
                {
                    resources.Add(res);
                    counts.Add(value);
                }
                else
                {
                    counts[index] = value;
                }
            }
        }

        /// <summary>
        /// Adds a new resource; a resource already in the list throws, as Dictionary.Add does.
        /// </summary>
        public void Add(Sprite res, int count)
        {
            if (resources.Contains(res))
            {
                throw new ArgumentException("The resource is already in the list: " + res);
            }
            resources.Add(res);
            counts.Add(count);
        }

        /// <summary>
        /// Adds count to the resource, which is added to the list when missing.
        /// </summary>
        public void AddResource(Sprite res, int count)
        {
            this[res] = this[res] + count;
        }

        public bool ContainsKey(Sprite res)
        {
            return resources.Contains(res);
        }

        public bool TryGetValue(Sprite res, out int count)
        {
            int index = resources.IndexOf(res);
            count = index < 0 ? 0 : counts[index];
            return index >= 0;
        }

        /// <summary>
        /// The first resource in list order, or null for an empty list.
        /// </summary>
        public Sprite GetFirstResource()
        {
            return resources.Count > 0 ? resources[0] : null;
        }

        /// <summary>
        /// True when no resource has a count other than 0.
        /// </summary>
        public bool IsEmpty()
        {
            return counts.TrueForAll(c => c == 0);
        }

        public void Clear()
        {
            resources.Clear();
            counts.Clear();
        }

        public void RemoveNegativeValues()
        {
            RemoveAll(c => c < 0);
        }

        public void RemovePositiveValues()
        {
            RemoveAll(c => c > 0);
        }

        private void RemoveAll(Predicate<int> match)
        {
            for (int i = counts.Count - 1; i >= 0; i--)
            {
                if (match(counts[i]))
                {
                    resources.RemoveAt(i);
                    counts.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// A new, writable list with the same resources in the same order.
        /// </summary>
        public ResourceList Copy()
        {
            ResourceList copy = new ResourceList();
            copy.resources.AddRange(resources);
            copy.counts.AddRange(counts);
            return copy;
        }

        public IEnumerator<KeyValuePair<Sprite, int>> GetEnumerator()
        {
            for (int i = 0; i < resources.Count; i++)
            {
                yield return new KeyValuePair<Sprite, int>(resources[i], counts[i]);
            }
        }

        /// <summary>
        /// Sum per resource, in the order of a then of the resources only b has.
        /// </summary>
        public static ResourceList operator +(ResourceList a, ResourceList b)
        {
            ResourceList result = a.Copy();
            foreach (var pair in b)
            {
                result.AddResource(pair.Key, pair.Value);
            }
            return result;
        }

        /// <summary>
        /// Difference per resource; a resource only b has gives a negative count.
        /// </summary>
        public static ResourceList operator -(ResourceList a, ResourceList b)
        {
            ResourceList result = a.Copy();
            foreach (var pair in b)
            {
                result.AddResource(pair.Key, -pair.Value);
            }
            return result;
        }
    }
}
