/*
 * Moves a character along waypoint roads from CWaypoints, one coroutine step per segment,
 * interpolating position each frame and easing its rotation towards the heading. Each step asks
 * GetNextTarget for a destination, taken from a followed person, from random wandering or from the
 * stored road; reaching the road's end sets the arrived state and calls the Arrived hook. While
 * walking it scans the rest of the road for dangerous points, reports the blocking object once,
 * and waits in place while paused or force-stopped until resumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Interactable;
using UnityEngine;

namespace game
{
    public class People : MonoBehaviour
    {
        /// <summary>
        /// Distance per second: a segment's time is its length divided by this, and a turn takes
        /// 0.72 / speed seconds, which is 24 at the default.
        /// </summary>
        public float speed = 0.03f;
        private readonly List<Renderer> AllRenderer = new List<Renderer>();

        public Point lastRoadPoint { get; protected set; }
        public Point nextRoadPoint { get; protected set; }
        public bool isMoving { get; private set; }
        public bool isForceStop { get; private set; }
        public bool isArrived { get; private set; }        
        public Point homePoint { get; set; }

        private bool isActivRoadProperty;
 
        protected People peopleTarget;
        [NonSerialized]
        protected bool isFly; //true если не учитывать коллизию
        private bool isRandomMove;

        private List<Point> road = new List<Point>();
        /// <summary>
        /// Index of the road point being walked towards; -1 before the first step.
        /// </summary>
        private int currentRoadIndex = -1;

        private Interactable.InteractableObject currentProblemObject;

        private Coroutine lastMove;
        /// <summary>
        /// Frame time left over from the previous segment, spent at the start of the next so the
        /// walk keeps its pace across points.
        /// </summary>
        private float startShift;

        protected Transform rotationTransform;
        private Quaternion startRotation;
        private Coroutine curentRotation;

        /// <summary>
        /// Added to the final road point only; zero unless set by the offset overload of MoveTo.
        /// </summary>
        private Vector3 finalPointOffset;

        protected void Start()
        {
            if (rotationTransform == null)
                rotationTransform = transform;

            startRotation = rotationTransform.rotation;

            isMoving = false;
            isForceStop = false;
            isArrived = true;
            homePoint = CWaypoints.Instance.GetNearPoint(transform.position);

            SetCurrentPosition(transform.position);
            lastRoadPoint = homePoint;
            nextRoadPoint = homePoint;            
        }

        //переносим объект в нужные координаты, в том числе высоту
        public void SetCurrentPosition(Vector3 _position)
        {
            // Depth comes from height: z is replaced by y times PlaneAngle.
            _position.z = _position.y * CommonIncludes.PlaneAngle;
            transform.position = _position;
        }

        public void SetCurrentPosition(Point point)
        {
            var _position = point.position; 
            // Here the depth is added to the point's own z instead of replacing it.
            _position.z += _position.y * CommonIncludes.PlaneAngle;
            transform.position = _position;
        }

        protected void Awake()
        {
            Transform image = transform.Find("image");
            AllRenderer.AddRange(image.GetComponentsInChildren<Renderer>());
            Renderer r = image.GetComponent<Renderer>();
            if (r) AllRenderer.Add(r);
        }

        void StartCoroutineMove()
        {
            StopCoroutineMove();
            lastMove = StartCoroutine(Move());
        }
        void StopCoroutineMove()
        {
            if (lastMove != null)
                StopCoroutine(lastMove);
        }        

        protected virtual void Update()
        {

        }

        IEnumerator Move()
        {            
            // StartMoving runs synchronously inside StartCoroutine. The following yield gives
            // callers one frame to set peopleTarget or the final offset before the first target is
            // read.
            StartMoving();

            yield return null;
            while (true)
            {                                                
                Vector3 nextTarget = GetNextTarget();                

                if (isArrived)
                    yield break;                


                NextDirection(nextTarget);
                //если точка дороги изменилась и она многопользовательская то ставим режим его
                if ((lastRoadPoint != null ) && (lastRoadPoint.property.Length>0) && (lastRoadPoint != nextRoadPoint))
                {
                    isActivRoadProperty = (nextRoadPoint.property.Length > 0);

                    if (isActivRoadProperty)                    
                        SetRoadProperty(lastRoadPoint.property);                    
                }

                //  двигаемся к точке назначения
                Vector3 delta = nextTarget - transform.position;
                // Vertical distance also counts in depth, so the segment time includes the z
                // change.
                delta.z = delta.y * CommonIncludes.PlaneAngle;

                float length = delta.magnitude;                
                if (length > float.Epsilon)
                {
                    float moveTime = length / speed;
                    yield return MoveDirectlyTo(nextTarget, moveTime);
                }
            }
        }

        IEnumerator MoveDirectlyTo(Vector3 targetPos, float moveTime)
        {
            Vector3 startPos = transform.position;
            float allTime = moveTime;
            
            // A segment shorter than the leftover time is skipped in one jump, and the leftover
            // shrinks.
            if (moveTime <= startShift)
            {
                startShift -= moveTime;
                transform.position = targetPos;
                yield break;
            }

            moveTime -= startShift;
            // Lerp runs from the target back to the start, so the ratio of remaining time to total
            // time falls from 1 to 0. With 1 s total and 0.2 s leftover, the first frame lands 20%
            // along.
            transform.position = Vector3.Lerp(targetPos, startPos, moveTime / allTime);
            yield return null;

            while (moveTime > Time.deltaTime)
            {
                if (!isFly)
                    SearchColliders();                                

                moveTime -= Time.deltaTime;

                transform.position = Vector3.Lerp(targetPos, startPos, moveTime / allTime);

                // Holds here while force-stopped or paused, checking each frame whether the
                // blocking object has stopped being dangerous.
                do
                {
                    if (currentProblemObject && !currentProblemObject.PlacePos.IsDangerous)                    
                        ProblemIsSolved();
                        
                    yield return null;
                } while (isForceStop || !isMoving);
            }

            transform.position = targetPos;
            // The part of the last frame not needed to reach the target carries into the next
            // segment.
            startShift = Time.deltaTime - moveTime;
        }

        void StartMoving()
        {
            currentRoadIndex = -1;
            isMoving = true;
            isArrived = false;
            peopleTarget = null;
            startShift = 0;

            // When already on the first segment of this road, or standing still, road[0] is where
            // the person is. It is skipped, and the walk begins at road[1].
            if (!isActivRoadProperty && (road.Count > 1))
                if (((lastRoadPoint == road[0]) && (nextRoadPoint == road[1])) || (lastRoadPoint == nextRoadPoint))
                {
                    currentRoadIndex++;
                    lastRoadPoint = road[1];
                }
        }
        protected virtual void SwapDirection()
        {

        }

        Vector3 GetNextTarget()
        {
            Vector3 next;
            // A followed person takes priority over wandering, and wandering over the stored road.
            if (peopleTarget != null)
                next = NextTargetFollow();
            else
            if (isRandomMove)
                next = NextTargetRandom();
            else
                next = NextTargetRoad();

            next.z += next.y * CommonIncludes.PlaneAngle;

            // Recurses until a target differs from the current position; on arrival the position
            // itself is returned.
            if (next == transform.position && !isArrived)
                return GetNextTarget();
            else
                return next;
        }

        protected virtual void SetRoadProperty(string property)
        {

        }

        Vector3 NextTargetRoad()
        {
            currentRoadIndex++;
            if (currentRoadIndex >= road.Count)
            {                
                isMoving = false;
                isArrived = true;
                currentProblemObject = null;
                peopleTarget = null;  
                
                Arrived();
                // Standing at home resets the last point to the home point exactly.
                if(IsInHome()) 
                {
                    lastRoadPoint = homePoint;
                }

                // Returning the current position with isArrived set ends GetNextTarget's recursion
                // and the Move loop.
                return transform.position;
            }
            else
            {
                // For indices 0 and 1, the previous point is taken from nextRoadPoint as it stood
                // before this step rather than from the road.
                lastRoadPoint = (currentRoadIndex > 1)
                    ? road[currentRoadIndex - 1]
                    : nextRoadPoint;
                
                nextRoadPoint = road[currentRoadIndex];
                
                if (currentRoadIndex < road.Count - 1)
                    return road[currentRoadIndex].position;
                else
                    return road[currentRoadIndex].position + finalPointOffset;
            }
        }

        Vector3 NextTargetRandom()
        {
            // Random wandering keeps a single road entry, the current point, which each step
            // replaces with a random neighbour that is not dangerous.
            Point p = road[0];

            if (road[0] != null)
                lastRoadPoint = road[0];

            List<Point> points = new List<Point>();

            for (int i = 0; i < p.neighbours.Count; i++)
                if (!p.neighbours[i].IsDangerous)
                    points.Add(p.neighbours[i]);

            Point res = points[UnityEngine.Random.Range(0, points.Count)];

            road[0] = res;
            nextRoadPoint = res;

            return res.position;
        }

        public void MoveFromTo(Point from, Point to)
        {
            road = CWaypoints.Instance.GetPath(from, to);
            if (road.Count > 0)
                StartCoroutineMove();
        }

        public void MoveTo(Point to, Vector2 offset, Vector3 targetPosition)
        {
            MoveTo(to);
            // With no road there is nothing to walk, and the offset stays zero.
            if (road.Count == 0)
                return;

            // The sideways offset runs along the left perpendicular of the last leg's heading and
            // the forward offset along the heading. Heading (1,0) gives perpendicular (0,1), so
            // offset (0.5,0.2) becomes (0.2,0.5). If the road ends on to itself, the heading is
            // zero and so is the offset.
            Vector2 direction = (to.position - road[road.Count - 1].position);
            direction.Normalize();
            Vector2 directionRight = new Vector2(-direction.y, direction.x);

            this.finalPointOffset = offset.x * directionRight + offset.y * direction;            
        }

        public void MoveTo(Point to)
        {
            road.Clear();

            // Plans from the point being approached if it is not dangerous, otherwise from the
            // last point, otherwise from the current world position.
            if ((nextRoadPoint != null) && (!nextRoadPoint.IsDangerous))
                road = CWaypoints.Instance.GetPath(nextRoadPoint, to);
            else if (!lastRoadPoint.IsDangerous)
                road = CWaypoints.Instance.GetPath(lastRoadPoint, to);
            else
                road = CWaypoints.Instance.GetPath(this.transform.position, to);

            if (road.Count > 0)
            {
                int indexForCheck = road.Count - 1;
                // A dangerous final point is dropped unless it is the only point.
                if (indexForCheck > 0 && road[indexForCheck].IsDangerous)
                    road.RemoveAt(indexForCheck);
                
                StartCoroutineMove();
            }

            // Reset after the walk has started, which is why the offset overload sets its own
            // value after this call returns.
            finalPointOffset = Vector3.zero;
        }

        public void MoveMaxTo(Point to)
        {
            road = CWaypoints.Instance.GetPath(lastRoadPoint, to);
            int dngIndex = CWaypoints.Instance.GetRoadDangerousPointIndex(road);

            // The road is cut at the dangerous index CWaypoints reports, but only when that index
            // is above zero. An empty road counts as immediate arrival.
            if (dngIndex > 0)
                road.RemoveRange(dngIndex, road.Count - dngIndex);

            if (road.Count == 0)
                Arrived();
            else
                StartCoroutineMove();
        }

        public virtual void NextDirection(Vector3 p_next_position, bool immediately = false)     //show the next direction to the person
        {
            Vector2 delta = p_next_position - transform.position;
            if (delta.sqrMagnitude <= float.Epsilon)
                return;

            // The heading is applied on top of the rotation captured in Start, and any turn
            // already running is stopped first.
            Quaternion target_rot = startRotation * CommonIncludes.DirectionByVector2(delta);

            if (curentRotation != null)
                StopCoroutine(curentRotation);

            if (immediately)
                rotationTransform.rotation = target_rot;
            else
                curentRotation = StartCoroutine(smoothlyRotation(rotationTransform.rotation, target_rot));
        }

        IEnumerator smoothlyRotation(Quaternion from_rot, Quaternion to_rot)
        {
            float elapsed_time = 0, rot_time = 0.72f/speed;

            while (elapsed_time < rot_time)
            {
                elapsed_time += Time.deltaTime;

                rotationTransform.rotation = Quaternion.Lerp(from_rot, to_rot, elapsed_time / rot_time);

                yield return null;
            }

            rotationTransform.rotation = to_rot;
        }

        public void FollowTo(People _target)
        {
            int targetRoadIndex = _target.currentRoadIndex;
            // Aims at the point the target is walking towards, or at the waypoint nearest it when
            // the target has no current road point.
            Point point = (targetRoadIndex >= 0 && targetRoadIndex < _target.road.Count)
                ? _target.road[targetRoadIndex]
                : CWaypoints.Instance.GetNearPoint(_target.transform.position);

            road = CWaypoints.Instance.GetPath(lastRoadPoint, point);
            StartCoroutineMove();

            // Set after StartCoroutineMove because StartMoving clears peopleTarget.
            peopleTarget = _target;
        }

        Vector3 NextTargetFollow()
        {
            int targetRoadIndex = peopleTarget.currentRoadIndex;

            // Once its own road is used up, it replans towards the target's current point, or to
            // the point before it when already heading there, so it stays one point behind. The
            // index is reset to -1 so that NextTargetRoad advances to 0.
            if (currentRoadIndex >= road.Count - 1 &&
                targetRoadIndex >= 0 && targetRoadIndex < peopleTarget.road.Count)
            {
                Point newTarget =
                    (nextRoadPoint == peopleTarget.road[targetRoadIndex] && targetRoadIndex != 0)
                        ? peopleTarget.road[targetRoadIndex - 1]
                        : peopleTarget.road[targetRoadIndex];

                road = CWaypoints.Instance.GetPath(transform.position, newTarget);
                currentRoadIndex = -1;
            }

            return NextTargetRoad();
        }

        protected void RandomMove()
        {
            road.Clear();
            road.Add(lastRoadPoint);
            StartCoroutineMove();
            // StartMoving leaves this flag unchanged, and the first target is read a frame later,
            // so wandering applies from the first step.
            isRandomMove = true;
        }


        public virtual void SetVisible(bool b)
        {
            foreach (var r in AllRenderer)
                r.enabled = b;

            Transform fast = transform.Find("fast_particle");
            if (fast)
            {
                ParticleSystem particles = fast.GetComponent<ParticleSystem>();
                if (b)
                    particles.Play();
                else
                    particles.Stop();
            }
        }

        public bool IsVisible()
        {
            // Reads only the first renderer, so the image needs at least one.
            return AllRenderer[0].enabled;
        }

        public void SetEffectByName(string _name, bool b)
        {
            Transform particle = transform.Find(_name);
            if (!particle) return;

            particle.gameObject.SetActive(b);

            // An effect turned on while hidden is stopped straight away.
            if (!IsVisible())
                particle.GetComponent<ParticleSystem>().Stop();
        }

        public void PauseMove(bool b)
        {
            if (isArrived)
                return;

            isMoving = !b;

            if (isMoving)
            {
                // Stepping back one index makes NextTargetRoad resume the same waypoint instead of
                // skipping it; random wandering heads for its single road point.
                if (!isRandomMove)
                    currentRoadIndex--;
                Vector3 next = NextTargetRoad();
                NextDirection(next);
            }
            else
                NextDirection(transform.position - Vector3.up);
        }

        public void GoHome()
        {
            if (IsInHome())
            {
                Arrived();
                return;
            }
            MoveTo(homePoint);
        }

        public bool IsInHome()
        {
            // Compared in x and y only, within a squared distance of 0.1.
            Vector3 a = transform.position - homePoint.position;
            a.z = 0;

            return a.sqrMagnitude < 0.1f;
        }

        protected virtual void Arrived()
        {

        }
             

        void SearchColliders()
        {
            if (road.Count == 0 || currentRoadIndex < 0 || currentRoadIndex >= road.Count)
                return;

            // Checks from the current point up to, but not including, the final point.
            for (int i = currentRoadIndex; i < road.Count - 1; i++)
                if (road[i].IsDangerous)
                {
                    InteractableObject obj = CLevelController.Instance.GetObjectByPlacePos(road[i]);
                    // Reported once per object while it blocks the road.
                    if (obj != currentProblemObject)
                    {
                        currentProblemObject = obj;
                        ProblemOnRoad(obj);
                    }
                    return;
                }
                    

            // No danger ahead clears any earlier problem.
            currentProblemObject = null;
        }

        protected virtual void ProblemOnRoad(InteractableObject problem)
        {
            print("PEOPLE IN PROBLEM ZONE!!!!!!");
        }

        protected virtual void ProblemIsSolved()
        {
            print("PROBLEM IS SOLVED!!!!!!");
            currentProblemObject = null;

            // Resumes the walk if it is paused.
            if (!isMoving)
                PauseMove(false);
        }

        public void ForceStop(bool isStop)
        {
            // MoveDirectlyTo holds its position while this is set.
            isForceStop = isStop;
        }
    }
}
