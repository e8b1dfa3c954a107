/*
 * Keeps the level's list of walking workers and hands queued jobs to them. Callers queue a
 * WorkerTarget with AddWorkerTarget. Each Update asks GetFreeHero for the nearest free worker of
 * the first type, then of the fallback type, gives it the target, drops the entry and refreshes
 * the active/total worker text. Distance comes from the weights that
 * CWaypoints.MarkAllReachablePointFrom writes onto the shared Point graph, so each search
 * overwrites the weights left by the one before. LevelStart needs CWaypoints to have built its
 * points, and OnWorkerCountChange fires when workers are created, added or adopted and when a job
 * marks a worker inactive.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace game
{
    public class CUnitController : MonoBehaviour
    {
        /// <summary>
        /// Minimum gap, in seconds, between two workers leaving home; Update moves
        /// nextWorkerCanLeaveHomeAt forward by this each time it sends off a worker that is at
        /// home.
        /// </summary>
        private const float workersTimeSpace = 0.1f;

        /// <summary>
        /// Set in OnEnable, so the most recently enabled controller is the one reached through it.
        /// </summary>
        public static CUnitController Instance { get; private set; }
        public Point place_pos;
        public Vector3 DoorPosition { get; private set; }

        [SerializeField]
        private CWorker WorkerPrefrab;
        [SerializeField]
        private bool IsSadEnd;

        /// <summary>
        /// Starts at initialWorkersNumber in LevelStart and grows by one with each AddWorker call.
        /// </summary>
        private int UpgradeIndex;
        private readonly List<CWorker> workers = new List<CWorker>(20);
        private List<WorkerTarget> workerTargets;
        private int upgrade_stage;
        private Button upgrade_button;

        //audio
        public AudioClip add_worker_sound;
        private AudioSource audio;
        [SerializeField]
        private int initialWorkersNumber = 1;
        private Text WorkerText;
        public AudioClip putRes;

        #region Speed

        public float default_speed = 0.04f;
        public float slow_speed = 0.02f;
        public float debug_default_speed = 0.08f;

        #endregion

        /// <summary>
        /// A worker still at home is not picked until Time.time is strictly past this, which spaces
        /// departures by workersTimeSpace.
        /// </summary>
        private float nextWorkerCanLeaveHomeAt;
        /// <summary>
        /// Road point nearest this object's own position, unlike place_pos, which is taken from the
        /// door; WorkerStart gives it to every adopted worker.
        /// </summary>
        private Point homePoint;

        public UnityEvent OnWorkerCountChange = new UnityEvent();

        void OnEnable()
        {
            Instance = this;
        }
        public void AddRes(ResourceList add)
        {
            CLevelController.Instance.AddResource(add);
        }
        void Awake()
        {
            workerTargets = new List<WorkerTarget>(10);

            // The source is created at runtime rather than serialized; AddWorker plays
            // add_worker_sound through it.
            audio = gameObject.AddComponent<AudioSource>();
            audio.loop = false;
            audio.clip = add_worker_sound;

            nextWorkerCanLeaveHomeAt = Time.time;

            // Finds the counter label by scene object name, so that object must exist when this
            // component wakes; Update writes to it every frame.
            WorkerText = GameObject.Find("resourse_text_6").GetComponent<Text>();
        }
        private List<RefiningBuilding> processingBuildings = new List<RefiningBuilding>();

        /// <summary>
        /// Fixes the home and door points, fills processingBuildings, spawns the initial workers
        /// and sets their speed; processingBuildings is appended to rather than replaced.
        /// </summary>
        public void LevelStart()
        {
            homePoint = CWaypoints.Instance.GetNearPoint(transform.position);

            processingBuildings.AddRange(FindObjectsOfType<RefiningBuilding>());

            Vector3 door = transform.position;
            // A child named waypoint sets the door if present; otherwise the door is this object's
            // own position.
            var waypoint = transform.Find("waypoint");
            if (waypoint)
                door = waypoint.position;

            DoorPosition = door;

            place_pos = CWaypoints.Instance.GetNearPoint(door);
            UpgradeIndex = initialWorkersNumber;

            InstantiateWorkers();

            // Without a profile the debug speed replaces default_speed, which SlowUnit and
            // SpeedUpByPercent then also use.
            if (!CProfileManager.isExist())
                default_speed = debug_default_speed;

            foreach (CWorker worker in workers)
            {
                worker.speed = default_speed;
            }
        }

        private void InstantiateWorker()
        {
            CWorker worker = Instantiate<CWorker>(WorkerPrefrab, transform.position, WorkerPrefrab.transform.rotation);

            worker.StarActive = false;
            worker.isInactive = false;
            workers.Add(worker);
        }

        private void InstantiateWorkers()
        {
            for (int i = 0; i < initialWorkersNumber; i++)
            {
                InstantiateWorker();
            }

            // Fires once for the whole initial batch, not once per worker.
            OnWorkerCountChange.Invoke();
        }

        public void AddWorker()
        {
            CSoundManager.StartSound(this, audio, add_worker_sound);

            InstantiateWorker();

            UpgradeIndex++;

            OnWorkerCountChange.Invoke();
        }

        public IList<CWorker> GetWorkers()
        {
            // Read-only wrapper over the live list, so later additions show through it.
            return workers.AsReadOnly();
        }

        public void SpeedUp(float delta_speed)
        {
            // Every worker gets the same delta; the fast particle effect is on for a positive
            // delta and off for zero or a negative one.
            foreach (CWorker worker in workers)
            {
                worker.SetEffectByName("fast_particle", delta_speed > 0);
                worker.ChangeRunSpeed(delta_speed);
            }
        }

        public void SpeedUpByPercent(int percent)
        {
            // A percent of default_speed, not of each worker's current speed: with default_speed
            // 0.04 and percent 50 each worker gets 0.02. Unlike SpeedUp, no particle effect
            // changes.
            float deltaSpeed = default_speed * (percent / 100f);

            workers.ForEach(w => w.ChangeRunSpeed(deltaSpeed));
        }

        void Update()
        {
            if (workerTargets == null)
                return;
            // Entries are served in queue order; an entry with no free worker stays queued and is
            // tried again next frame.
            for (int i = 0; i < workerTargets.Count; i++)
            {
                Point target = workerTargets[i].target.PlacePos;
                // The fallback type is tried only when no worker of the first type is free and
                // reachable.
                CWorker hero = GetFreeHero(workerTargets[i].firstWorkerType, target);
                if (hero == null)
                    hero = GetFreeHero(workerTargets[i].secondWorkerType, target);

                if (hero != null)
                {
                    // Only a departure from home starts the workersTimeSpace wait; a worker
                    // already on the road is taken without delay.
                    if (hero.IsInHome())
                        nextWorkerCanLeaveHomeAt = Time.time + workersTimeSpace;

                    hero.AddTarget(workerTargets[i].target);
                    hero.isInactive = workerTargets[i].isHardWork;
                    // Removing at i and stepping i back stops the next entry, which moves into
                    // slot i, from being skipped.
                    workerTargets.RemoveAt(i);
                    i--;

                    // A hard-work job marks the worker inactive and lowers the active count, so
                    // listeners are told.
                    if (hero.isInactive) OnWorkerCountChange.Invoke();
                }
            }

            //update counter other
            // x counts active workers of the worker type and y counts all of them; shown as "active/total".
            Vector2 c = workers.Aggregate(new Vector2(), (currRes, w) => currRes + new Vector2(w.hero_type == E_PEOPLE_TYPE.E_WORKER && !w.isInactive ? 1 : 0, w.hero_type == E_PEOPLE_TYPE.E_WORKER ? 1 : 0));

            // Example: three workers of the worker type, one of them on hard work, show as 2/3.
            WorkerText.text = $"{c.x:0}/{c.y:0}";
        }
        /// <summary>
        /// Returns the building whose refined resource is in the bag and whose place is the fewest
        /// road steps from roadPoint, or null when none qualifies. It reruns
        /// MarkAllReachablePointFrom, which replaces the graph's weights. On a tie the earlier
        /// building wins, because equal weights are skipped.
        /// </summary>
        public RefiningBuilding GetNearestProcessingBuilding(Point roadPoint, ResourceList bag)
        {
            CWaypoints.Instance.MarkAllReachablePointFrom(roadPoint);

            RefiningBuilding result = null;
            int minWeight = int.MaxValue;
            foreach (var building in processingBuildings)
            {
                if (building.GetRefiningResours() == null)
                    continue;
                if (bag.ContainsKey(building.GetRefiningResours()) == false)
                    continue;

                // An unreachable point has weight -1, so a building cut off by danger is skipped.
                if (building.PlacePos.weight < 0 || minWeight <= building.PlacePos.weight)
                    continue;

                result = building;
                minWeight = building.PlacePos.weight;
            }

            return result;
        }
        /// <summary>
        /// It marks reachability from the target and picks the worker whose last road point has
        /// the smallest weight.
        /// </summary>
        CWorker GetFreeHero(E_PEOPLE_TYPE type, Point targetIndex)
        {
            // Types are matched with CommonIncludes.IsPeopleTypesEqual rather than plain equality.
            List<CWorker> free = workers.FindAll(worker => CommonIncludes.IsPeopleTypesEqual(type, worker.hero_type));
            free = free.FindAll(worker => worker.IsFreeState() && (!worker.IsInHome() || nextWorkerCanLeaveHomeAt < Time.time));
            // With no candidate no graph search is done.
            if (free.Count < 1)
                return null;

            // Weights become hop counts from the target, so a worker's lastRoadPoint weight is its
            // road distance to the job, and -1 marks a worker cut off by a dangerous point.
            CWaypoints.Instance.MarkAllReachablePointFrom(targetIndex);

            free.RemoveAll(w => w.lastRoadPoint.weight < 0);
            // A single candidate is returned directly; with none, ElementAtOrDefault gives null.
            if (free.Count < 2)
                return free.ElementAtOrDefault(0);

            // Keeps the smaller weight and the earlier worker on a tie. Example: weights 4, 2, 2
            // pick the second worker.
            return free.Aggregate((CWorker curMin, CWorker x) => curMin == null || x.lastRoadPoint.weight < curMin.lastRoadPoint.weight ? x : curMin);
        }

        /// <summary>
        /// secondType is E_TIME when no fallback is given. The achievement moves on each time an
        /// addition brings the queue to exactly five entries.
        /// </summary>
        public void AddWorkerTarget(Interactable.WorkerController _target, E_PEOPLE_TYPE type, bool isHardWork = false, E_PEOPLE_TYPE secondType = E_PEOPLE_TYPE.E_TIME)
        {
            workerTargets.Add(new WorkerTarget(_target, type, secondType, isHardWork));
            if (CInGameAwards.Instance && workerTargets.Count == 5)
            {
                CInGameAwards.Instance.addProgress("ach_wreath", 1);
            }
        }
        /// <summary>
        /// Progress is added on every call, whether or not the target was queued. The target is
        /// dropped from the queue and from every worker that already holds it.
        /// </summary>
        public void RemoveWorkerTarget(Interactable.WorkerController _target)
        {
            if (CInGameAwards.Instance)
            {
                CInGameAwards.Instance.addProgress("ach_heand", 1);
            }
            workerTargets.RemoveAll(el => el.target == _target);
            workers.ForEach(worker => worker.RemoveTarget(_target));
        }

#region Unit  Speed

        public void SlowUnit(People unit, bool b)
        {
            // Sets an absolute speed; default_speed is the debug speed if LevelStart found no
            // profile.
            unit.speed = (b) ? slow_speed : default_speed;
        }

#endregion
        public bool EndLevelDance()
        {
            // With the queue empty, Update sends out no further jobs; targets already handed to
            // workers are not touched here.
            workerTargets.Clear();
            return IsSadEnd;
        }

        /// <summary>
        /// Collects every object tagged WorkerOnScene and adopts through WorkerStart each one that
        /// is visible, whose home differs from the first listed worker's home, and whose home is
        /// neither dangerous nor left at -1 by the latest reachability marking. The worker list
        /// must not be empty.
        /// </summary>
        internal void OnChangeRoadDanger()
        {
            List<CWorker> newHomelessWorkers = GameObject.FindGameObjectsWithTag("WorkerOnScene")
                .Select(w => w.GetComponent<CWorker>())
                .ToList();
            newHomelessWorkers.RemoveAll(w => !w.IsVisible() || w.homePoint == workers[0].homePoint || w.homePoint.weight < 0 || w.homePoint.IsDangerous);
            newHomelessWorkers.ForEach(w =>
            {
                WorkerStart(w);
            });
        }

        /// <summary>
        /// Rehomes a worker to this controller: it joins the list, takes homePoint and the first
        /// worker's invisible_wait_state, and is freed and shown. The list must already hold a
        /// worker for workers[0].
        /// </summary>
        public void WorkerStart(CWorker worker)
        {
            workers.Add(worker);
            worker.homePoint = homePoint;
            worker.isInactive = false;
            worker.invisible_wait_state = workers[0].invisible_wait_state;
            worker.FreeMe();
            worker.SetVisible(true);
            OnWorkerCountChange.Invoke();
        }

        public CWorker GetWorkerByType(E_PEOPLE_TYPE type)
        {
            return workers.Find(worker => CommonIncludes.IsPeopleTypesEqual(type, worker.hero_type));
        }
        /// <summary>
        /// E_TIME and E_CLICK need no walker and always pass. Otherwise the first worker of a
        /// matching type is checked for a dangerous point strictly between its home and the target.
        /// With isAlarm, a missing hero or the blocking point is reported to CLevelController.
        /// </summary>
        public bool HeroCanCame(E_PEOPLE_TYPE type, Point to, bool isAlarm = false)
        {
            if (type == E_PEOPLE_TYPE.E_TIME || type == E_PEOPLE_TYPE.E_CLICK)
                return true;
            CWorker worker = GetWorkerByType(type);
            if (worker == null)
            {
                if (isAlarm)
                    CLevelController.Instance.AlarmBuildingContainsHero(type);
                return false;
            }

            Point dangerPoint = CWaypoints.Instance.GetRoadDangerousPoint(worker.homePoint, to, isAlarm);
            if (dangerPoint != null && isAlarm)
                CLevelController.Instance.ShowDanger(dangerPoint);

            return dangerPoint == null;
        }
        /// <summary>
        /// The road is checked once, from the first worker's home, for all types, so the worker
        /// list must not be empty; HeroesExist checks the counts only after the road is clear.
        /// </summary>
        public bool HeroesCanCame(List<E_PEOPLE_TYPE> types, Point to, bool isAlarm = false)
        {
            Point dangerPoint = CWaypoints.Instance.GetRoadDangerousPoint(workers[0].homePoint, to, isAlarm);
            if (dangerPoint != null && isAlarm)
                CLevelController.Instance.ShowDanger(dangerPoint);
            if (dangerPoint != null)
                return false;

            return HeroesExist(types, isAlarm);
        }
        /// <summary>
        /// Counts exact type matches among active workers, unlike the type-equivalence check in
        /// GetWorkerByType and GetFreeHero.
        /// </summary>
        public int HeroesCounts(E_PEOPLE_TYPE type)
        {
            return workers.FindAll(w => !w.isInactive && w.hero_type == type).Count();
        }
        /// <summary>
        /// Removes E_TIME and E_CLICK from the caller's own list, then checks that active workers
        /// cover each remaining type as many times as it appears. Example: types worker, worker,
        /// hero against active worker, hero leave one worker short, so with isAlarm the worker type
        /// is alarmed once.
        /// </summary>
        public bool HeroesExist(List<E_PEOPLE_TYPE> types, bool isAlarm = false)
        {
            types.RemoveAll(type => type == E_PEOPLE_TYPE.E_TIME || type == E_PEOPLE_TYPE.E_CLICK);
            List<E_PEOPLE_TYPE> freeTypesOnScene = workers.FindAll(w => !w.isInactive).Select(w => w.hero_type).ToList();

            List<E_PEOPLE_TYPE> deficit = ExceptAll(types, freeTypesOnScene).Distinct().ToList();
            if (deficit.Count <= 0)
                return true;

            if (isAlarm)
                deficit.ForEach(type => CLevelController.Instance.AlarmBuildingContainsHero(type));
            return false;
        }

        /// <summary>
        /// Multiset difference: each item of b cancels one equal item of a, so a = [W, W, H] and b
        /// = [W] give [W, H]. The result is lazy and uses up its copy of b while enumerated, so it
        /// should be enumerated once.
        /// </summary>
        static IEnumerable<T> ExceptAll<T>(IEnumerable<T> a, IEnumerable<T> b)
        {
            List<T> _b = b.ToList();
            return a.Where(t => !_b.Remove(t));
        }

        public void AddHero(CWorker hero)
        {
            workers.Add(hero);
            OnWorkerCountChange.Invoke();
        }

        public CHero GetHero(E_PEOPLE_TYPE type)
        {
            CWorker hero = workers.Find(worker => worker.hero_type == type);
            // Null when the first worker of that type is not a CHero.
            return hero as CHero;
        }

        public void ReplaceHero(CWorker hero, CWorker to)
        {
            int ind = workers.FindIndex((CWorker h) => { return hero == h; });
            // The replacement takes the old slot and keeps the list order; nothing happens if hero
            // is absent, and no count-change event fires.
            if (ind >= 0) workers[ind] = to;
        }

        public List<CWorker> GetWorkersInZone(Bounds zone, bool onlyWorkers = true)
        {
            // Invisible workers are skipped; with onlyWorkers false, every hero type counts.
            return workers.FindAll(w => (onlyWorkers == false || w.hero_type == E_PEOPLE_TYPE.E_WORKER) && w.IsVisible() && IsWorkerInZone(w, zone));
        }

        private bool IsWorkerInZone(CWorker worker, Bounds zone)
        {
            Vector3 pos = worker.transform.position;
            // Depth is set to the zone's centre so that only x and y decide containment.
            pos.z = zone.center.z;
            return zone.Contains(pos);
        }
    }

    /// <summary>
    /// A queued job: the target, the preferred worker type, the fallback type tried when none of
    /// the first is free, and whether taking it marks the worker inactive.
    /// </summary>
    struct WorkerTarget
    {
        public Interactable.WorkerController target;
        public E_PEOPLE_TYPE firstWorkerType;
        public E_PEOPLE_TYPE secondWorkerType;
        public bool isHardWork;

        public WorkerTarget(Interactable.WorkerController _target, E_PEOPLE_TYPE _firstWorkerType, E_PEOPLE_TYPE _secondWorkerType, bool _isHardWork = false)
        {
            target = _target;
            firstWorkerType = _firstWorkerType;
            secondWorkerType = _secondWorkerType;
            isHardWork = _isHardWork;
        }

        public void SetSecondWorkerType(E_PEOPLE_TYPE _secondWorkerType)
        {
            secondWorkerType = _secondWorkerType;
        }
    }
}
