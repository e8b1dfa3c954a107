/*
 * Drives a train along its parent Railroad. A coroutine started in Start waits until a station can
 * be reached from part 0, then moves from station to station, staying at each until LeaveStation
 * is called. When no further station is reachable, it returns to part 0 with a pause.
 * MoveToStation sets the speed each frame with limited acceleration and steps the wagon chain
 * through the Wagon base methods, while MoveToEdge cancels the cycle and sends the train to an end
 * of the track.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using game;

namespace Interactable
{
    public class Train : Wagon
    {

        [SerializeField]
        private float stationStopTime = 1;
        [SerializeField]
        private float stopTime = 10;
        [SerializeField]
        private float maxSpeed = 6;

        [SerializeField]
        float maxAccelerationUp = 1;
        [SerializeField]
        float maxAccelerationDown = 3;
        private float trainSpeed;

        private static readonly int floatSpeed = Animator.StringToHash("speed");
        private static readonly int stateStart = Animator.StringToHash("start");
        private Animator animator;
        private bool isStationStopFlag;

        [SerializeField]
        private AudioClip StopAC;
        [SerializeField]
        private AudioClip StartAC;
        [SerializeField]
        private AudioClip LoopAC;
        private AudioSource AudioSource;
        private AudioSource AudioSourceLoop;
        protected void Start()
        {
            AudioSource = gameObject.AddComponent<AudioSource>();

            animator = GetComponentInChildren<Animator>();
            StartCoroutine(LiveCycle(GetComponentInParent<Railroad>()));
            base.Start();
        }

        IEnumerator LiveCycle(Railroad railroad)
        {
            // The first yield defers the cycle to the next frame, so base.Start and other objects'
            // Start methods run before the railroad is queried.
            yield return null;
            while (railroad.GetNextAchievableStation(0) < 0)
            {
                yield return null;
            }
            transform.position = railroad.GetPart(0).transform.position;
            CSoundManager.StartSound(this,AudioSource, LoopAC, 6f);
            while (true)
            {
                int stationIndex = railroad.GetNextAchievableStation(currentIndex);
                // A result of zero or below means no station lies ahead; the train goes back to
                // part 0 with the chain re-laid from its current part, then waits stopTime before
                // looking again.
                if (stationIndex <= 0)
                {
                    yield return MoveToStation(0, railroad, true);
                    yield return new WaitForSeconds(stopTime);
                    while (railroad.GetNextAchievableStation(0) < 0)
                    {
                        yield return null;
                    }
                    CSoundManager.StartSound(this,AudioSource, LoopAC, 6f);
                }
                else
                {
                    // The chain is re-laid only when the train starts from part 0 or behind it.
                    yield return MoveToStation(stationIndex, railroad, currentIndex <= 0);
                    isStationStopFlag = true;
                    railroad.TrainAchievStation(stationIndex, this);
                    // The railroad is told of the arrival, and the train stays until LeaveStation
                    // clears the flag.
                    while (isStationStopFlag)
                        yield return null;
                    yield return new WaitForSeconds(stationStopTime);
                    CSoundManager.StartSound(this, AudioSource, StartAC);
                }
            }
        }

        public void LeaveStation()
        {
            isStationStopFlag = false;
        }

        public virtual void MoveToEdge()
        {
            StopAllCoroutines();
            Railroad railroad = GetComponentInParent<Railroad>();
            // A train before part 5 goes back to part 0 and any other goes to the path end; for
            // example, currentIndex 3 stops at 0 and currentIndex 7 stops at GetPathEndIndex.
            int stopStation = currentIndex < 5 ? 0 : railroad.GetPathEndIndex();
            StartCoroutine(MoveToStation(stopStation, railroad, true));
        }

        protected IEnumerator MoveToStation(int stopIndex, Railroad railroad, bool isReset = false)
        {
            int inc = System.Math.Sign(stopIndex - currentIndex);
            if (inc == 0)
                yield break;
            trainSpeed = 0;
            animator.Play(stateStart);
            float dstSpeed = maxSpeed;
            transform.GetChild(0).gameObject.SetActive(false);

            if (isReset)
            {
                WagonStartMove(inc, railroad, currentIndex);
                // WagonUpdate returns true only when the call reaches the last wagon, which needs
                // every wagon ahead to have moved far enough. This loop therefore steps the whole
                // chain at crawl speed within one frame until the wagons are spaced out.
                while(!WagonUpdate(0.1f))
                { }
            }
            else
                WagonStartMove(inc, railroad, -1);
            transform.GetChild(0).gameObject.SetActive(true);

            while (true)
            {
                float delta = dstSpeed - trainSpeed;
                // Speed moves toward dstSpeed at maxAccelerationUp per second when rising and
                // maxAccelerationDown when falling, and snaps to it once within one rising step;
                // for example, dst 6, speed 5.99 and deltaTime 0.02 give a step of 0.02, so speed
                // becomes 6.
                if (Mathf.Abs(delta) < maxAccelerationUp * Time.deltaTime)
                {
                    trainSpeed = dstSpeed;
                }
                else if (delta > 0)
                {
                    trainSpeed += maxAccelerationUp * Time.deltaTime;
                }
                else
                {
                    trainSpeed -= maxAccelerationDown * Time.deltaTime;
                }

                animator.SetFloat(floatSpeed, trainSpeed);

                WagonUpdate(trainSpeed);


                if (currentIndex == stopIndex)
                {
                    animator.SetFloat(floatSpeed, 0);
                    yield break;
                }
                else if (currentIndex == stopIndex - inc)
                {
                    // One part before the stop, the target drops to a crawl of 0.1, and the stop
                    // sound plays once because the crawl value itself guards it.
                    if (dstSpeed != 0.1f)
                    {
                        CSoundManager.StartSound(this,AudioSource, StopAC);
                        dstSpeed = 0.1f;
                    }
                    
                }
                else
                {
                    // Elsewhere, the target is maxSpeed scaled by the railroad's factor for the
                    // next part.
                    dstSpeed = maxSpeed * railroad.GetSpeedByPoint(currentIndex + inc);
                }
                yield return null;
            }
        }
    }
}
