/*
 * Plays an array of UnityEvents in order, waiting before each one, and can loop. Start scales the
 * per-event delays so that one pass lasts FullTime. StartInteraction runs the chain as a
 * coroutine, and StopInteraction halts it. StartCurrent and JustRunAll fire events without delays.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class ChainOfInteraction : MonoBehaviour
    {
        public bool IsLoop;
        public float FullTime = 1;
        public UnityEvent[] Interactions;
        public float[] Times;
        private Coroutine chain;
        private int CurrentIndex;
        /// <summary>
        /// This steps through the events one per call, on its own index separate from the
        /// coroutine, and wraps back to the first.
        /// </summary>
        public void StartCurrent()
        {
            Interactions[CurrentIndex].Invoke();
            CurrentIndex++;
            if (CurrentIndex >= Interactions.Length)
                CurrentIndex = 0;
        }


        private void Start()
        {
            if (Interactions.Length <= 0) { return; }
            // Missing delays are filled with 1: with Times {2} and three events, the delays become
            // {2, 1, 1}.
            if (Times.Length < Interactions.Length)
            {
                var tempArrey = new float[Interactions.Length];
                Times.CopyTo(tempArrey, 0);
                for (int i = Times.Length; i < Interactions.Length; i++)
                    tempArrey[i] = 1;
                Times = tempArrey;
            }
            float fullTime = 0;
            for (int i = 0; i < Interactions.Length; i++)
            {
                fullTime += Times[i];
            }
            // When every delay is zero there is nothing to scale, and the delays stay as they are.
            if (fullTime < float.Epsilon) { return; }

            // For example, Times {1, 3} and a FullTime of 2 become {0.5, 1.5}.
            float normal = FullTime / fullTime;
            for (int i = 0; i < Interactions.Length; i++)
            {
                Times[i] *= normal;
            }
        }
        public void StartInteraction(float fullTIme)
        {
            FullTime = fullTIme;
            // The delays already in place are rescaled to the new total. Their proportions are
            // kept, because they were scaled in proportion before.
            Start();
            chain = StartCoroutine(StartChain());
        }
        public void StartInteraction()
        {
            chain = StartCoroutine(StartChain());
        }

        public void JustRunAll() {
            foreach (var Item in Interactions)
                Item.Invoke();
        }
        public void StopInteraction()
        {

            // Calling this before any chain has started does nothing.
            if (chain == null) { return; }
            StopCoroutine(chain);
        }
        private IEnumerator StartChain()
        {
            do
            {
                for (int i = 0; i < Interactions.Length; i++)
                {
                    // Each delay comes before its event, so the first event waits Times[0].
                    if (Times[i] > float.Epsilon)
                        yield return new WaitForSeconds(Times[i]);
                    Interactions[i].Invoke();
                }
                // A pass with no delay still waits a frame, so a loop never holds the frame.
                yield return null;
            }
            while (IsLoop);
        }
    }
}
