/*
 * Spawns Target waves on a repeating timer from digit-coded Pattern entries, placing each target
 * on a random free slot. It has no countdown, score or pause, and it runs from the first frame.
 * Targets that block a slot give it back through FreePlace; a Target falls back to this class when
 * no BangGameController is present.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;
using MiniGame;

namespace BangGame
{
    public class TargetController : MonoBehaviour
    {
        public List<int> Pattern;
        /// <summary>
        /// One flag per entry of Positions, set in Start; Positions must be filled before that.
        /// </summary>
        bool[] isFreePosition;
        public List<Target> TargetPrefab;
        int patternIndex = 0;
        Transform TargetsConteiner;
        public List<Transform> Positions = new List<Transform>();
        public float PatternTime = 2;
        /// <summary>
        /// Starts at 0, so the first wave spawns on the first frame.
        /// </summary>
        public float PatternTimeLeft { get; private set; }
        void Start()
        {
            TargetsConteiner = transform.Find("Targets");
            isFreePosition = new bool[Positions.Count];
            for (int i = 0; i < isFreePosition.Length; i++)
            {
                isFreePosition[i] = true;
            }
        }

        void Update()
        {            
            PatternTimeLeft -= Time.deltaTime;
            if (PatternTimeLeft <= 0)
            {
                PatternTimeLeft = PatternTime;

                List<int> FreeIndex = new List<int>();
                for (int i = 0; i < Positions.Count; i++)
                {
                    if (!isFreePosition[i])
                        continue;
                    FreeIndex.Add(i);
                }

                // Decimal digits of the entry pick 1-based prefab indices, lowest digit first; a zero
                // digit ends the entry.
                int flowerPattern = Pattern[patternIndex];

                patternIndex++;
                if (patternIndex >= Pattern.Count)
                    patternIndex = 0;
                float pauseBetweenSpawn = 0;
                // A wave also ends early when every free slot has been taken.
                while (flowerPattern % 10 > 0 && FreeIndex.Count > 0)
                {
                    Target T = Instantiate(TargetPrefab[(flowerPattern % 10) - 1]);
                    flowerPattern /= 10;

                    // Removes the chosen slot from this wave's list, so two targets of one wave
                    // never land on the same slot.
                    int curentIndex = getFreeIndex(FreeIndex);

                    T.transform.position = Positions[curentIndex].position;
                    T.transform.localScale = Positions[curentIndex].localScale;

                    // Only blocking targets mark their slot as taken; a non-blocking one leaves it
                    // open for later waves.
                    isFreePosition[curentIndex] &= !T.isBlockPlace;
                    T.ControllerStart(curentIndex, pauseBetweenSpawn);
                    T.transform.SetParent(TargetsConteiner);
                    T.gameObject.SetActive(true);

                    // Each target of a wave starts 0.1 to 0.2 seconds after the previous one, so
                    // they appear one after another.
                    pauseBetweenSpawn += Random.Range(0.1f, 0.2f);
                }
            }
        }

        internal void FreePlace(int placeIndex)
        {
            // Reopens a slot for the next wave. This is called by a blocking Target when it is
            // clicked or when its life ends.
            isFreePosition[placeIndex] = true;
        }
        private int getFreeIndex(List<int> indexes)
        {
            if (indexes.Count <= 0)
                return -1;
            var randomIndex = Random.Range(0, indexes.Count);
            var result = indexes[randomIndex];
            indexes.RemoveAt(randomIndex);
            return result;
        }
    }
}
