using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Interactable;

namespace game
{
    /// <summary>
    /// Singleton of a level scene: starts the level's objects, holds the resource stock with its
    /// income bonuses, and completes the level when the goals of CLevelConfig are met.
    /// </summary>
    public class CLevelController : MonoBehaviour
    {
        /// <summary>
        /// Amount of the resource given by AddRandomRes.
        /// </summary>
        private const int RandomResCount = 3;

        public static CLevelController Instance { get; private set; }

        public CBubble Bubble;
        public GameObject defaultCheckMark;
        public InteractableObject defaultDropRes;
        /// <summary>
        /// Inactive template of the income pop-up; a clone shows each change at its place.
        /// </summary>
        public CIncomeText incomeText;
        public CLevelResult levelResult;

        public UnityEvent OnResourceCountChange = new UnityEvent();

        private readonly ResourceList resources = new ResourceList();
        private readonly ResourceList bonusIncome = new ResourceList();
        private readonly ResourceList bonusIncomePercent = new ResourceList();
        private bool isLevelComplete;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Objects first (they start inactive and get their PlacePos), then the railroad, then the
        /// workers, who need the PlacePos of the objects.
        /// </summary>
        void Start()
        {
            foreach (var obj in FindObjectsOfType<InteractableObject>(true))
            {
                obj.OnLevelStart();
            }
            foreach (var obj in FindObjectsOfType<CInteractableObject>(true))
            {
                obj.OnLevelStart();
            }
            foreach (var railroad in FindObjectsOfType<Railroad>())
            {
                railroad.OnLevelStart();
            }
            CUnitController.Instance.LevelStart();
        }

        #region Resources
        /// <summary>
        /// Adds the shown resources of the list; hidden ones are counted by AddHiddenResources.
        /// </summary>
        public void AddResource(ResourceList res)
        {
            foreach (var pair in res)
            {
                if (pair.Value == 0 || !ResourceList.IsNeedShow(pair.Key))
                    continue;
                resources.AddResource(pair.Key, pair.Value);
                CUIinventory.ChangeInventoryObject(pair.Key, pair.Value);
            }
            if (CInGameAwards.Instance)
                CInGameAwards.Instance.addProgress(res, false);
            OnResourceCountChange.Invoke();
            // A bag delivered after its stage has changed can be the last thing a goal needs.
            CheckObjectives();
        }

        /// <summary>
        /// Same as AddResource, and each change pops up at the given world position.
        /// </summary>
        public void AddResource(ResourceList res, Vector3 position)
        {
            AddResource(res);
            foreach (var pair in res)
            {
                if (pair.Value == 0 || !ResourceList.IsNeedShow(pair.Key))
                    continue;
                CIncomeText text = Instantiate(incomeText, incomeText.transform.parent);
                StartCoroutine(text.show((pair.Value > 0 ? "+" : "") + pair.Value, pair.Key, position, true));
            }
        }

        /// <summary>
        /// Counts the hidden resources of the list (a stage's income); the shown ones come through
        /// AddResource.
        /// </summary>
        public void AddHiddenResources(ResourceList res)
        {
            foreach (var pair in res)
            {
                if (ResourceList.IsNeedShow(pair.Key))
                    continue;
                resources.AddResource(pair.Key, pair.Value);
            }
            if (CInGameAwards.Instance)
                CInGameAwards.Instance.addProgress(res, true);
            OnResourceCountChange.Invoke();
        }

        public void AddRandomRes(Vector3 position)
        {
            Sprite res = ResourceList.BaseResources[Random.Range(0, ResourceList.BaseResources.Length)];
            AddResource(new ResourceList(new KeyValuePair<Sprite, int>(res, RandomResCount)), position);
        }

        /// <summary>
        /// Pays the whole price, or nothing when some resource is short.
        /// </summary>
        public bool PayPrice(ResourceList price)
        {
            if (!EnoughResources(price, false))
                return false;
            foreach (var pair in price)
            {
                resources.AddResource(pair.Key, -pair.Value);
                if (ResourceList.IsNeedShow(pair.Key))
                    CUIinventory.ChangeInventoryObject(pair.Key, -pair.Value);
            }
            OnResourceCountChange.Invoke();
            return true;
        }

        public bool EnoughResource(Sprite res, int count)
        {
            return resources[res] >= count;
        }

        /// <summary>
        /// With isAlarm a shortage also shows the deficit in the bubble.
        /// </summary>
        public bool EnoughResources(ResourceList price, bool isAlarm)
        {
            foreach (var pair in price)
            {
                if (!EnoughResource(pair.Key, pair.Value))
                {
                    if (isAlarm)
                        Bubble.ShowDeficit();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// What is missing to pay the price, as positive counts.
        /// </summary>
        public ResourceList GetResourcesDeficit(ResourceList price)
        {
            ResourceList deficit = new ResourceList();
            foreach (var pair in price)
            {
                int missing = pair.Value - resources[pair.Key];
                if (missing > 0)
                    deficit.Add(pair.Key, missing);
            }
            return deficit;
        }
        #endregion

        #region Income bonus
        /// <summary>
        /// Each income of res gives count more (a negative count takes a bonus back).
        /// </summary>
        public void AddBonusIncomeResource(Sprite res, int count)
        {
            bonusIncome.AddResource(res, count);
        }

        /// <summary>
        /// Each income of res gives percent more, e.g. 20 turns 10 into 12.
        /// </summary>
        public void AddBonusIncomeResourcePercent(Sprite res, int percent)
        {
            bonusIncomePercent.AddResource(res, percent);
        }

        /// <summary>
        /// A new list of the income with the bonuses; the argument is not changed.
        /// </summary>
        public ResourceList UseAllIncomeResourcesBonus(ResourceList incom)
        {
            ResourceList result = new ResourceList();
            foreach (var pair in incom)
            {
                result.Add(pair.Key, UseAllIncomeResourcesBonus(pair.Key, pair.Value));
            }
            return result;
        }

        /// <summary>
        /// The income count of res with the bonuses; only a positive income gets them.
        /// </summary>
        public int UseAllIncomeResourcesBonus(Sprite res, int count)
        {
            if (count <= 0)
                return count;
            return count + bonusIncome[res] + count * bonusIncomePercent[res] / 100;
        }
        #endregion

        #region Danger
        /// <summary>
        /// Marks the points reachable from the workers' home and lets the workers whose home has
        /// just become reachable join.
        /// </summary>
        public void ChangeDanger()
        {
            var workers = CUnitController.Instance.GetWorkers();
            if (workers.Count == 0)
                return;
            CWaypoints.Instance.MarkAllReachablePointFrom(workers[0].homePoint);
            CUnitController.Instance.OnChangeRoadDanger();
        }

        /// <summary>
        /// The object that makes the point dangerous, or null.
        /// </summary>
        public InteractableObject GetObjectByPlacePos(Point point)
        {
            return point.objects.Find(obj => obj.DangerWeight > 0);
        }

        public void ShowDanger(Point point)
        {
            InteractableObject obj = GetObjectByPlacePos(point);
            if (obj)
                obj.StartAlarm();
        }

        /// <summary>
        /// Alarms the objects where the busy workers of that type are.
        /// </summary>
        public void AlarmBuildingContainsHero(E_PEOPLE_TYPE type)
        {
            foreach (var worker in CUnitController.Instance.GetWorkers())
            {
                if (worker.hero_type != type || !worker.isInactive || !worker.GetTarget())
                    continue;
                worker.GetTarget().GetComponent<InteractableObject>().StartAlarm();
            }
        }
        #endregion

        #region Level end
        public void OnObjectStageChange(InteractableObject obj)
        {
            CheckObjectives();
        }

        /// <summary>
        /// The level completes once, when every goal's resource has reached its count.
        /// </summary>
        private void CheckObjectives()
        {
            List<CObective> objectives = CLevelConfig.Instance.objectives;
            if (isLevelComplete || objectives.Count == 0)
                return;
            if (objectives.TrueForAll(o => resources[o.resource] >= o.need_count))
                SetLevelComplete();
        }

        public void SetLevelComplete()
        {
            if (isLevelComplete)
                return;
            isLevelComplete = true;
            if (CLevelTiming.Instance)
                CLevelTiming.Instance.StopTimer();

            bool isSad = CUnitController.Instance.EndLevelDance();
            foreach (var worker in CUnitController.Instance.GetWorkers())
            {
                worker.SetDanceState(!isSad);
            }

            CLevelConfig.Instance.EndLevelEvent.Invoke();
            levelResult.show();
        }
        #endregion
    }
}
