/*
 * A single shared IUniversalWorker with no scene object: it reports the E_TIME type and ignores
 * work animation and stop requests.
 */
using UnityEngine;
using game;

namespace game
{
    public class UniversalWorkerTime : IUniversalWorker
    {
        /// <summary>
        /// Private, so instance is the only object.
        /// </summary>
        private UniversalWorkerTime()
        {

        }

        public static UniversalWorkerTime instance = new UniversalWorkerTime();
        public E_PEOPLE_TYPE worker_type
        {
            get
            {
                return E_PEOPLE_TYPE.E_TIME;
            }
        }

        public void SetWorkAnimation(string animationName, float animationTime)
        {
            
        }

        public void StopWorking(Interactable.WorkerController obj, bool isFirst = true)
        {
            
        }
    }
}
