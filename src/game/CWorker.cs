/*
 * Drives a worker character through an Animator-based job cycle. AddTarget sends it to a work
 * object, Arrived starts the work there, and StopWorking either takes the object's income into a
 * bag and heads for the nearest processing building, or idles and then walks home. Arriving at a
 * refining building hands the bag over. Arriving home deposits any remaining bag through
 * CUnitController, clears panic and can hide the worker. ScareMe, ProblemOnRoad and SetDanceState
 * interrupt this cycle, and the trigger methods rely on the Animator, tools activator and run
 * speed set up in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game
{
    public class CWorker : People, IUniversalWorker
    {
        /// <summary>
        /// Pending IdleWate run started by StopWorking; AddTarget stops it so a new job is not
        /// followed by a delayed walk home.
        /// </summary>
        private Coroutine IdleCoroutine;
        /// <summary>
        /// Work or refining object the worker is heading to or working at; null while free, going
        /// home or panicking.
        /// </summary>
        private Interactable.WorkerController target;
        /// <summary>
        /// Copy of the resources taken from a work target; non-null means the worker is carrying
        /// them, which changes what AddTarget and Arrived do.
        /// </summary>
        private ResourceList bag;
        private Slider timing_slider;
        /// <summary>
        /// Work duration and its start time, both set by SetWorkAnimation; Update turns them into
        /// the timing slider's fraction.
        /// </summary>
        private float workTime;
        private float startWorkTime;
        private GameObject starRenderer;

        private Animator StateMashine;
        protected ToolsActivator toolsActivator;

        public bool walking_wait_state;
        public bool invisible_wait_state = true;

        /// <summary>
        /// Animator parameter ids are hashed once, so each SetTrigger, SetBool or SetFloat call
        /// does not hash the name again.
        /// </summary>
        public static readonly int trigerGoToWork = Animator.StringToHash("GoToWork");
        public static readonly int trigerResetTask = Animator.StringToHash("ResetTask");
        public static readonly int trigerFinishWork = Animator.StringToHash("FinishWork");
        public static readonly int trigerEnemyHit = Animator.StringToHash("EnemyHit");
        public static readonly int trigerEnemyMagick = Animator.StringToHash("EnemyMagick");
        public static readonly int trigerArived = Animator.StringToHash("Arived");
        public static readonly int trigerArivedHome = Animator.StringToHash("ArivedHome");
        public static readonly int trigerKill = Animator.StringToHash("Kill");
        public static readonly int trigerEnemyFree = Animator.StringToHash("EnemyFree");
        public static readonly int trigerWin = Animator.StringToHash("Win");
        public static readonly int trigerSadWin = Animator.StringToHash("SadWin");
        public static readonly int trigerFight = Animator.StringToHash("Fight");

        public static readonly int boolLadderUp = Animator.StringToHash("isLadderUp");
        public static readonly int boolLadderDown = Animator.StringToHash("isLadderDown");


        public static readonly int floatSpeed = Animator.StringToHash("Speed");
        public static readonly int floatBag = Animator.StringToHash("isBag");
        public static readonly int floatDirection = Animator.StringToHash("Direction");
        public static readonly int boolPortal = Animator.StringToHash("isPortal");


        /// <summary>
        /// Short-name hashes of Animator states, compared with the current state in IsFreeState and
        /// IsWorkerInSave.
        /// </summary>
        public static readonly int stateGoBack = Animator.StringToHash("GoBack");
        public static readonly int stateInHome = Animator.StringToHash("InHome");

        public readonly bool is_bag = true;
        [SerializeField]
        private float walk_speed;
        /// <summary>
        /// Running speed, taken from the base speed in Start and changed by ChangeRunSpeed; used
        /// for jobs and panic, while walk_speed is used for roaming and the delayed walk home.
        /// </summary>
        private float run_speed;
        public float idle_after_work_time;
        public bool isInactive = true;

        public E_PEOPLE_TYPE hero_type;

    

        /// <summary>
        /// Hash of the last road property set by SetRoadProperty, toggled between the ladder ids by
        /// SwapDirection.
        /// </summary>
        private int lastPropertyHash = int.MinValue;

        protected override void SetRoadProperty(string property)
        {  
            lastPropertyHash = Animator.StringToHash(property);
            StateMashine.SetTrigger(lastPropertyHash);
        }

        protected override void SwapDirection()
        {
            // Acts only on a ladder: flipping both bools turns climbing up into climbing down and
            // back; a last property other than the up id becomes the up id.
            if (StateMashine.GetBool(boolLadderUp) || StateMashine.GetBool(boolLadderDown))
            {
                InvertStateMashineBool(boolLadderUp);
                InvertStateMashineBool(boolLadderDown);
                lastPropertyHash = lastPropertyHash == boolLadderUp ? boolLadderDown : boolLadderUp;
            }
        }

        protected void InvertStateMashineBool(int id)
        {
            bool value = !StateMashine.GetBool(id);
            StateMashine.SetBool(id, value);
        }

        /// <summary>
        /// Free only if active, not panicking, without a target, carrying no bag (Bag float below
        /// 1), and with Animator layer 1 in GoBack or InHome.
        /// </summary>
        public bool IsFreeState()
        {
            AnimatorStateInfo asi = StateMashine.GetCurrentAnimatorStateInfo(1);

            return !isInactive
                && !IsWorkerInPanic()
                && target == null
                && (asi.shortNameHash == stateGoBack || asi.shortNameHash == stateInHome)
                && StateMashine.GetFloat(floatBag) < 1.0f;
        }

        protected bool isScary = false;

        public bool IsWorkerInPanic()
        {
            // Panic ends once the worker is home: the flag is cleared here as a side effect, so
            // later calls return false even after the worker leaves home.
            isScary &= !IsWorkerInSave();
            return isScary;
        }

        public bool IsWorkerInSave()
        {
            return StateMashine.GetCurrentAnimatorStateInfo(0).fullPathHash == stateInHome;
        }

        public AnimatorStateInfo GetCurrentStateInfo()
        {
            return StateMashine.GetCurrentAnimatorStateInfo(0);
        }

        public void SetStateTrigger(int t)
        {
            // Every trigger sent through this method also readies the tools; toolsActivator is
            // only assigned at the end of Start.
            toolsActivator.SetReady();  
            StateMashine.SetTrigger(t);
        }

        private bool isDance = false;

        public bool StarActive
        {
            get
            {
                return starRenderer && starRenderer.activeSelf;
            }
            set
            {
                if (starRenderer)
                {
                    starRenderer.SetActive(value);
                }
            }
        }

        E_PEOPLE_TYPE IUniversalWorker.worker_type
        {
            get
            {
                return this.hero_type;
            }
        }

        public void ChangeRunSpeed(float delta)
        {
            run_speed += delta;
            // A free roaming worker keeps its walk speed in the Animator; the new run speed takes
            // effect at the next AddTarget or scare.
            if (!walking_wait_state || !IsFreeState())
            {
                StateMashine.SetFloat(floatSpeed, run_speed);
            }
        }

        private AudioSource audioSorce;

        private void Awake()
        {
            // Optional child named star; when it is absent, StarActive reads false and both its
            // setter and SetVisible skip it.
            Transform starTransform = transform.Find("star");
            if (starTransform != null)
            {
                starRenderer = starTransform.gameObject;
            }

            base.Awake();
        }

        protected void Start()
        {
            StateMashine = GetComponentInChildren<Animator>();
            audioSorce = gameObject.AddComponent<AudioSource>();

            base.Start();

            if (transform.Find("timing"))
            {
                timing_slider = transform.Find("timing").GetComponent<Slider>();
                timing_slider.gameObject.SetActive(false);
            }
            if (invisible_wait_state)
            {
                SetVisible(false);
            }

            // Faces the worker downward, toward a point one unit below it.
            NextDirection(transform.position - Vector3.up, true);

            // run_speed takes the speed value left after base.Start. speed then drops to a
            // near-zero value so a non-roaming worker stands still, while a roaming one walks to a
            // random free waypoint at walk_speed.
            run_speed = speed;
            speed = 0.0000001f;
            if (walking_wait_state)
            {
                speed = walk_speed;
                MoveTo(CWaypoints.Instance.GetRandomFreePoint());
            }

            StateMashine.SetFloat(floatSpeed, speed);

            toolsActivator = gameObject.GetComponentInChildren<ToolsActivator>();
        }

        private void Update()
        {
            if (timing_slider && timing_slider.IsActive() )
            {
                // Fraction of the work done: with workTime 4 and 1 second elapsed, the slider
                // shows 0.25.
                timing_slider.value = (Time.time - startWorkTime) / workTime;
            }

            base.Update();
        }

        public void SetDanceState(bool isHappy)
        {
            // isDance makes the GoHome below do nothing from now on, so the worker stays put for
            // the win or sad-win animation; ResetTask fires first to leave any task state.
            ForceStop(true);
            isDance = true;
            PauseMove(true);
            NextDirection(transform.position - Vector3.up, false);

            SetStateTrigger(trigerResetTask);
            if (isHappy)
            {
                SetStateTrigger(trigerWin);
            }
            else {
                SetStateTrigger(trigerSadWin);
            }
        }

        public void AddTarget(Interactable.WorkerController _target, bool isOffset = false)
        {
            // A worker with a bag is already on a job, carrying it to a building, so GoToWork
            // fires only when the bag is empty.
            if(bag == null) {
                SetStateTrigger(trigerGoToWork);
            }

            // Cancels a pending delayed walk home so it cannot pull the worker away from the new
            // target.
            if (IdleCoroutine != null)
            {   
                StopCoroutine(IdleCoroutine);
            }

            target = _target;

            speed = run_speed;
            StateMashine.SetFloat(floatSpeed, speed);

            // With isOffset the target supplies a per-worker offset around its place position, and
            // its own position is passed as well.
            if (isOffset)
            {
                MoveTo(target.PlacePos, target.GetWorkersOffset(), target.transform.position);
            }
            else
            {
                MoveTo(target.PlacePos);
            }

            SetVisible(true);
        }

        public Interactable.WorkerController GetTarget()
        {
            return target;
        }

        public void RemoveTarget(Interactable.WorkerController _target)
        {
            // Calls for any object other than the current target are ignored.
            if (target != _target)
            {   
                return;
            }

            if (timing_slider)
            {
                timing_slider.gameObject.SetActive(false);
            }

            SetStateTrigger(trigerResetTask);

            target = null;

            GoHome();
        }

        public void StopWorking(Interactable.WorkerController obj, bool isFirst = true)
        {
            // Ignored for an inactive GameObject or a stale object. The first completed job marks
            // the worker active and notifies listeners that the worker count changed.
            if (!gameObject.activeSelf || obj != target)
            {   
                return;
            }
            if (isInactive)
            {
                isInactive = false;
                CUnitController.Instance.OnWorkerCountChange.Invoke();
            }
            if (timing_slider != null)
            {
                timing_slider.gameObject.SetActive(false);
            }

            // With isFirst and income taken, the bag is shown and the worker goes to the nearest
            // processing building found from its last road point; otherwise it idles for
            // idle_after_work_time before walking home.
            if (isFirst && GetResoursesFromTarget())
            {
                StateMashine.SetFloat(floatBag, 1);

                // Without a refining building for the bag the lookup gives null and the bag goes home.
                Interactable.WorkerController building = CUnitController.Instance.GetNearestProcessingBuilding(lastRoadPoint, bag)?.GetComponent<Interactable.WorkerController>();

                if (building)
                {
                    AddTarget(building);
                }
                else {  
                    speed = run_speed;
                    GoHome();
                    target = null;
                }
            }
            else
            {   
                IdleCoroutine = StartCoroutine(IdleWate(idle_after_work_time));
                target = null;
            }

            // Fired on every path that got past the checks at the top.
            SetStateTrigger(trigerFinishWork);
        }

        /// <summary>
        /// Delayed walk home at walking pace; StopWorking starts it and AddTarget stops it.
        /// </summary>
        private IEnumerator IdleWate(float second)
        {
            yield return new WaitForSeconds(second);

            speed = walk_speed;
            StateMashine.SetFloat(floatSpeed, speed);
            GoHome();
        }

        public virtual void ScareMe(CWorker _enemy = null)
        {
            // Already scared or at home means nothing to do; the small and big hero types never
            // panic.
            if(isScary || IsInHome())
            {
                return;
            }

            if (hero_type == E_PEOPLE_TYPE.E_HERO_SMALL)
            {   
                return;
            }
            if (hero_type == E_PEOPLE_TYPE.E_HERO_BIG)
            {
                return;
            }


            speed = run_speed;
            StateMashine.SetFloat(floatSpeed, speed);

            isScary = true;
            // Clears any pending EnemyFree before MoveBackPanic fires EnemyHit and then EnemyFree
            // again, so only the new pair is queued.
            StateMashine.ResetTrigger(trigerEnemyFree);
            // Releases the current target through the unit controller before fleeing home at run
            // speed.
            CUnitController.Instance.RemoveWorkerTarget(target);
            MoveBackPanic();
        }

        public virtual void FreeMe()
        {   
            SetStateTrigger(trigerResetTask);
            speed = run_speed;
            StateMashine.SetFloat(floatSpeed, speed);
            GoHome();
        }

        protected void MoveBackPanic()
        {
            SetStateTrigger(trigerEnemyHit);
            SetStateTrigger(trigerEnemyFree);



            // The scary particle effect stays on until Arrived at home turns it off.
            SetEffectByName("scary_particle", true);
            GoHome();
        }

        /// <summary>
        /// Also switches the star's renderer, separately from whether the star object is active
        /// (StarActive).
        /// </summary>
        public override void SetVisible(bool b)
        {
            base.SetVisible(b);

            if (starRenderer)
            {
                starRenderer.GetComponent<Renderer>().enabled = b;
            }
        }

        private bool GetResoursesFromTarget()
        {
            if (!target)
            {
                return false;
            }

            // Reads the income of the target's current stage; a null or empty income yields false
            // and no bag.
            ResourceList pr = target.GetComponent<Interactable.StateController>().CurrentState.Incom.Resources;
            if (pr == null || pr.IsEmpty())
            {
                return false;
            }
            if (!is_bag)
            {   
                CLevelController.Instance.AddResource(CLevelController.Instance.UseAllIncomeResourcesBonus(pr));
            }
            else {
                // With is_bag true, the income is copied into the bag and the method returns true;
                // the other branch adds the income with its bonus straight to the level.
                bag = pr.Copy();
            }

            return is_bag;
        }

        public void SetWorkAnimation(string animationName, float animationTime)
        {
            toolsActivator.SetReady();
            // Plays the named state on Animator layer 2 and records the timing that Update's
            // slider uses.
            StateMashine.Play(animationName, 2);
            startWorkTime = Time.time;
            workTime = animationTime;
        }

        /// <summary>
        /// Handles three arrival cases. At a target while carrying a bag, the bag (with income
        /// bonus) goes to the refining building and the worker heads home. At a work target, work
        /// starts. At home with no target, the bag is deposited, panic and its effect end, and
        /// visibility follows invisible_wait_state.
        /// </summary>
        protected override void Arrived()
        {
            if(bag != null && target) {
                CSoundManager.StartSound(this, audioSorce, CUnitController.Instance.putRes, 0);
                RefiningBuilding building = target.GetComponent<RefiningBuilding>();
                building.AddRes(CLevelController.Instance.UseAllIncomeResourcesBonus(bag));
                target = null;
                bag = null;
                StateMashine.SetFloat(floatBag, 0);

                SetStateTrigger(trigerFinishWork);
                GoHome();
                return;
            }
            else if (target)
            {
                target.StartWorking(this);
                SetStateTrigger(trigerArived);
                NextDirection(target.transform.position, false);
            }

            if (IsInHome() && !target)
            {
                StateMashine.SetFloat(floatBag, 0);
                SetEffectByName("scary_particle", false);
                SetVisible(!invisible_wait_state);
                if(bag != null)
                {
                    CUnitController.Instance.AddRes(CLevelController.Instance.UseAllIncomeResourcesBonus(bag));
                }
                bag = null;
                isScary = false;

                NextDirection(transform.position - Vector3.up, false);
                // ArivedHome fires only when layer 0 is not already in InHome, so repeated
                // arrivals do not trigger it again.
                if (!GetCurrentStateInfo().IsName("InHome"))
                {
                    SetStateTrigger(trigerArivedHome);
                }
            }

            // A roaming worker picks a new random free waypoint after every arrival that did not
            // return early.
            if (walking_wait_state)
            {
                speed = walk_speed;
                MoveTo(CWaypoints.Instance.GetRandomFreePoint());
            }
            else
            {
                speed = 0.0000001f;
            }

            StateMashine.SetFloat(floatSpeed, speed);
        }

        protected override void ProblemOnRoad(Interactable.InteractableObject problem)
        {
            // With a target, the obstacle makes the controller drop the job; without one, the
            // worker panics and the base handling runs.
            if (target)
            {
                CUnitController.Instance.RemoveWorkerTarget(target);
            }
            else
            {
                MoveBackPanic();
                base.ProblemOnRoad(problem);
            }
        }

        public bool BagContainsKey(Sprite key)
        {
            return bag != null && bag.ContainsKey(key);
        }

        public void ResetBag()
        {
            bag = null;
        }

        public int GetBagProductCount(Sprite key)
        {
            int val = 0;
            // Leaves 0 when the key is absent; the bag must be non-null here.
            bag.TryGetValue(key, out val);
            return val;
        }

        /// <summary>
        /// Blocked while dancing. This hides the base method rather than overriding it, so calls
        /// made through a People reference reach base.GoHome directly.
        /// </summary>
        public new void GoHome()
        {
            if (!isDance)
            {
                base.GoHome();
            }
        }


    }
}
