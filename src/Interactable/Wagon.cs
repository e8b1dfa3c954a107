/*
 * Moves a chain of wagons along a Railroad one part at a time, with each wagon linked to the one
 * behind it through PreviousWagon. Each wagon keeps its own Move enumerator, which the caller
 * advances one frame at a time through WagonUpdate instead of running it as a coroutine. A wagon
 * behind starts only once the one ahead has moved half their combined length. Straight parts are
 * interpolated linearly, while curved parts replay a path animation on a helper object and mirror
 * it to fit the curve.
 */
using System.Collections;
using UnityEngine;

namespace Interactable
{
    public class Wagon : MonoBehaviour{
        
        [SerializeField]
        float Lengh = 1;
        [SerializeField]
        private Wagon PreviousWagon;
        float speed;
        protected int currentIndex = 0;


        [SerializeField]
        AnimationClip UpRightRotation; 

        [SerializeField]
        AnimationClip UpToRightUpRotation;

        [SerializeField]
        AnimationClip UpRightToRightRotation;

        [SerializeField]
        float DstFromStart;

        struct LerpConfig
        {
            public float x, y, t;
            public AnimationClip clip;
        }
        GameObject go;
        protected IEnumerator SelfMove;

       
        protected void Start()
        {
            go = new GameObject("trainGo");
            // Length becomes world units here, so the spacing check in WagonUpdate uses scaled
            // sizes.
            Lengh *= transform.lossyScale.x;
        }
        protected void WagonStartMove(int inc, Railroad railroad, int startRailroad)
        {
            // A new path starts only when a start part is given or none exists yet; otherwise, the
            // wagon keeps going from where its current path left off.
            if (startRailroad>=0 || SelfMove == null)
            {
                DstFromStart = 0;
                SelfMove = Move(inc, railroad, startRailroad);
            }
            if(PreviousWagon)
                PreviousWagon.WagonStartMove(inc, railroad, startRailroad);
        }
        protected bool WagonUpdate(float speed)
        {
            this.speed = speed;
            SelfMove.MoveNext();
            if (PreviousWagon)
            {
                // For example, lengths 1 and 1.2 let the wagon behind start after this one has
                // moved 1.1 since its path began.
                if (DstFromStart > (Lengh + PreviousWagon.Lengh)/2)
                    return PreviousWagon.WagonUpdate(speed);
                return false;
            }
            return true;
        }
       

        IEnumerator Move(int inc, Railroad railroad, int startRailroad)
        {
            if (inc == 0)
                yield break;
            if (startRailroad >= 0)
            {
                transform.position = railroad.GetPart(startRailroad).transform.position;
                currentIndex = startRailroad;
            }
            Vector3 startPosition = transform.position;
            // When moving backward, the part being crossed is the one stored at currentIndex minus
            // 1.
            RailPart currentPart = railroad.GetPart(currentIndex + (inc < 0 ? -1 : 0));
            Vector3 endPosition = railroad.GetPart(currentIndex + inc).transform.position;
            endPosition.z = railroad.GetPart(currentIndex + inc).Center.z;

            float distance = currentPart.GetLength();
            float travel = 0;
            LerpConfig config = GetLerpConfig(currentPart, endPosition - startPosition, inc);
            while (true)
            {
                
                transform.position = GetLerp(config, startPosition, endPosition, travel / distance);
                transform.GetChild(0).localRotation = GetRotation(config, currentPart.GetDirection(inc), inc);
                travel += Time.deltaTime * speed;
                DstFromStart += Time.deltaTime * speed;
                if (travel >= distance)
                {
                    // Leftover travel carries into the next part; for example, travel 2.3 on a
                    // part of length 2 starts the next part at 0.3.
                    travel -= distance;
                    currentIndex+= inc;
                    startPosition = endPosition;
                    currentPart = railroad.GetPart(currentIndex + (inc < 0 ? -1 : 0));
                    endPosition = railroad.GetPart(currentIndex + inc).transform.position;
                    endPosition.z = railroad.GetPart(currentIndex + inc).Center.z;
                    distance = currentPart.GetLength();
                    config = GetLerpConfig(currentPart, endPosition - startPosition, inc);
                }
                yield return null;
            }
        }

        private Vector3 GetLerp(LerpConfig config, Vector3 startPosition, Vector3 endPosition, float v)
        {
            if (config.clip == null)
            {
                var pos = Vector3.Lerp(startPosition, endPosition, v);
                pos.z = pos.y * game.CommonIncludes.PlaneAngle + endPosition.z;
                return pos;
            }

            Vector3 newPos = new Vector3();
            if (config.t < 0)
            {
                // A reversed curve samples the animation backward and is offset from the end point
                // instead of the start.
                v = 1 - v;
            }
            config.clip.SampleAnimation(go, v);
            newPos = go.transform.localPosition * transform.lossyScale.x;
            newPos.Scale(new Vector3(config.x, config.y, 0));
            if (config.t < 0)
            {
                newPos += endPosition;
            }
            else
            {
                newPos += startPosition;
            }
            newPos.z = newPos.y * game.CommonIncludes.PlaneAngle + endPosition.z;
            return newPos;
        }

        private LerpConfig GetLerpConfig(RailPart part, Vector3 delta, int inc)
        {
            LerpConfig config = new LerpConfig();
            // A part with the same direction at both ends is straight and gets an empty config,
            // whose null clip means linear motion.
            if (part.GetDirection(1) == part.GetDirection(-1))
            {
                return config;
            }
            
            if (Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
            {
                config.clip = UpToRightUpRotation;
            }
            else
            {
                config.clip = UpRightToRightRotation;
            }
                

            if (RailroadBuilder.IsVertical(part.GetDirection(inc)) || RailroadBuilder.IsHorizontal(part.GetDirection(-inc)))
            {
                config.t = -1;
            }
            else
            {
                config.t = 1;
            }

            // The signs mirror the sampled path onto the direction of the move; for example, delta
            // (2,-1) with t 1 gives x 1 and y -1.
            config.x = Mathf.Sign(delta.x)*config.t;
            config.y = Mathf.Sign(delta.y)*config.t;
            return config;
        }
        private Quaternion GetRotation(LerpConfig config, RailroadBuilder.Direction nextDirection, int inc)
        {
            if (config.clip == null)
                return Quaternion.Euler(0, RailroadBuilder.GetAngle(nextDirection) - 90 * inc, 0);
            // On curves, the angle left on the helper by the last sample is mirrored the same way
            // as the position.
            float angle = go.transform.localRotation.eulerAngles.y;
            if (config.y < 0)
                angle = 180 - angle;
            if (config.x < 0)
                angle = -angle;
            if (config.t < 0)
                angle = 180 + angle;
            return Quaternion.Euler(0, angle, 0);
        }
    }
}
